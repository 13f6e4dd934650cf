/*
 * Rewrites a parsed XML document or a text-form document in place, following rule sets read from
 * two metadata XML files next to the running assembly. ModifyXml finds the single "document" block
 * whose VersForm and KND match the Information dictionary and rejects excluded forms. It then
 * applies each recvisit rule in order, after its condition children pass and the rule's INN-length
 * variant fits, using mod, rename_file, addormod, add or del. ModifyTxt runs the for_all_documents
 * rules and then the optional form block through ModifyOnRecvisites. Information must hold KND and
 * VersForm; some paths also read INN, KPP and NoRename.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Text.RegularExpressions;
using System.Collections;
using System.IO;
using Path = Delimon.Win32.IO.Path;

namespace FCRenamer
{
    internal class FileProcessor
    {
        /// <summary>
        /// Root of listOfModifier.xml. It holds the document blocks and recvisit rules that
        /// ModifyXml queries.
        /// </summary>
        private XElement ModificateXML;
        /// <summary>
        /// Root of ModificationRulesTXT.xml. It holds the for_all_documents block and the per-form
        /// blocks used by ModifyTxt.
        /// </summary>
        private XElement TXTModificate;
        public FileProcessor()
        {
            // CodeBase is a URI, so Uri.LocalPath turns it into a file system path before the
            // Metadata folder is located beside the assembly.
            string assemblyFile = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath;
            string sDirPath = Path.GetDirectoryName(assemblyFile);
            // открываем лист модификации
            ModificateXML = XmlHelper.LoadDocByPath(sDirPath + "/Metadata/listOfModifier.xml").Root;
            // Both rule roots are loaded once here and then reused by every ModifyXml and
            // ModifyTxt call on this instance.
            TXTModificate = XmlHelper.LoadDocByPath(sDirPath + "/Metadata/ModificationRulesTXT.xml").Root;
        }


        /// <summary>
        /// True only when the INN value has exactly 12 characters, so a 12-digit INN gives true and
        /// a 10-digit one false. This choice selects the FL/PIP rule variants and rejects the RJ/PJ
        /// ones.
        /// </summary>
        private static bool IsFizik(IDictionary<string, string> information)
        {
            return information["INN"].Length == 12;
        }

        /// <summary>
        /// Builds a relative XPath that selects the root's "document" children whose VersForm and
        /// KND param values contain the given strings. For VersForm "5.01" and KND "1151001" it
        /// yields document[contains(...,"5.01") and contains(...,"1151001")]. Because contains is a
        /// substring test, a shorter VersForm can match several blocks, which callers then reject
        /// as ambiguous.
        /// </summary>
        private static string GetDocXpathQueryString(IDictionary<string, string> Information)
        {
            return string.Format("document[contains(identification/param[@name=\"VersForm\"]/@value, \"{0}\") and contains(identification/param[@name=\"KND\"]/@value, \"{1}\")]",
                Information["VersForm"], Information["KND"]);
        }

        /// <summary>
        /// Never returns. It always throws FormNotSupportedException, carrying the block's
        /// "message" attribute when exactly one exists. Single throws when the attribute is absent,
        /// and the catch then substitutes a fixed fallback text.
        /// </summary>
        private static void ThrowFormNotSupported(XElement docNode)
        {
            string message;
            try
            {
                message = docNode.Attributes().Single(attr => attr.Name == "message").Value;
            }
            catch
            {
                message = @"Текст сообщения не найден в метаданных";
            }
            throw new FormNotSupportedException(message);
        }

        /// <summary>
        /// The bIsFizik argument is consulted only for the excludePIP check. The addRJ, addFL and
        /// addormodFL rules use IsFizik(Information) instead. Document is changed in place, so an
        /// exception part-way leaves the earlier rules' edits applied.
        /// </summary>
        public void ModifyXml(XDocument Document, IDictionary<string, string> Information, bool bIsFizik)
        {
            string sDocXpathQueryString = GetDocXpathQueryString(Information);
            // ToList evaluates the query once, so the Any, Count and Single calls below inspect
            // the same result.
            var requiredXml = ModificateXML.XPathSelectElements(sDocXpathQueryString).ToList();
            // Zero matches and more than one match both raise FormNotSupportedException, so only
            // an exactly-matching single block goes on.
            if (!requiredXml.Any())
                throw new FormNotSupportedException("Не найдены метаданные для переименования " + Information["KND"]);
            if (requiredXml.Count() > 1)
                throw new FormNotSupportedException("Найдена неоднозначность в метаданных для переименования " + Information["KND"]);
            var requiredDoc = requiredXml.Single();

            // checks if operation exists - it exists if we don't support this form
            var operationAttr = requiredDoc.Attributes().SingleOrDefault(attr => attr.Name == "operation");
            // Because && binds tighter than ||, this reads as exclude || (excludePIP && bIsFizik).
            // "exclude" always rejects the form, and "excludePIP" rejects it only for the flagged
            // case.
            if (operationAttr != null)
            {
                if (operationAttr.Value == "exclude" ||
                    operationAttr.Value == "excludePIP" && bIsFizik)
                {
                    ThrowFormNotSupported(requiredDoc);
                }

            }

            // The rule query repeats the whole document filter from the root. Since exactly one
            // block matched above, it yields that block's recvisits.
            string recvXPath = sDocXpathQueryString + "/recvisits/recvisit";
            var recvisits = ModificateXML.XPathSelectElements(recvXPath).ToList();
            // A matched block with no recvisit rules is also reported as an unsupported form,
            // naming KND and VersForm.
            if (!recvisits.Any())
            {
                string text = Information["KND"] + " , " + Information["VersForm"] + " | ";
                throw new FormNotSupportedException("Не найдена форма " + text);

            }

            // Rules run in document order against the same Document. A later rule therefore sees
            // nodes added, changed or removed by earlier ones.
            foreach (var recvisit in recvisits)
            {
                var path = recvisit.Attribute("path");
                var previous = recvisit.Attribute("previous");
                var funcAttr = recvisit.Attribute("function");
                var valueAttr = recvisit.Attribute("value");
                var extrVAttr = recvisit.Attribute("extr_value");

                // A rule may carry value or extr_value but not both, because extr_value is turned
                // into the value further down.
                if (valueAttr != null && extrVAttr != null)
                {
                    throw new NotSupportedException("Значения value и extraValue не должны использоваться вместе.");
                }
                // Every rule must name a function; without one the whole run stops with a generic
                // exception.
                if (funcAttr == null)
                {
                    throw new Exception("Справочник содержит ошибку");
                }

                // The mere presence of the NoRename key, whatever its value, skips mod rules whose
                // value is %FILENAME% in any letter case. Such rules are only logged and left
                // unapplied.
                if (Information.ContainsKey("NoRename") && funcAttr.Value == "mod" && valueAttr != null && valueAttr.Value.Equals("%FILENAME%", StringComparison.InvariantCultureIgnoreCase))
                {
                    Logger.Log(string.Format("Замену ключа [{0}] для пути [{1}] пропустим ибо переименовывать не надо!", valueAttr.Value, path.Value));
                    continue;
                }

                // A local copy lets the RJ/FL variants below be rewritten to their base function
                // names.
                string function = funcAttr.Value;

                // conditions - if required
                {

                    // All condition children must pass for the rule to apply. Once bAll turns
                    // false it stays false, since later steps only ever set it to false.
                    var conditions = recvisit.XPathSelectElements("condition");
                    if (conditions.Any())
                    {
                        bool bAll = true;
                        foreach (var condition in conditions)
                        {
                            // bCurrent records whether the node or attribute named by the
                            // condition's path exists in Document.
                            bool bCurrent = true;

                            var pathAttr = condition.Attribute("path");
                            var existsAttr = condition.Attribute("exists");
                            //это условие для инверсии проверки существования, действует только на аттрибуты exists и value по умолчанию
                            bool existsAttrNeg = existsAttr != null && existsAttr.Value == "0";

                            if (pathAttr == null)
                            {
                                throw new Exception("Справочник содержит ошибку");
                            }

                            // The code treats a non-empty Item2 as an attribute name and Item1 as
                            // the XPath of its owning element. An empty Item2 means the path
                            // addresses an element.
                            var xPath = XPathExpressionParser.SplitXpath(pathAttr.Value);
                            string node_value = "";

                            // Only the first matching element is checked, and its Value is the
                            // concatenated text of all its descendants.
                            if (string.IsNullOrEmpty(xPath.Item2)) // xml elememt
                            {
                                var explicitPath = Document.XPathSelectElement(pathAttr.Value);
                                if (explicitPath == null)
                                {
                                    bCurrent = false;
                                }
                                else
                                {
                                    node_value = explicitPath.Value;

                                }

                            }
                            else // attribute
                            {
                                // The owning element must exist and carry the attribute; a miss on
                                // either one makes bCurrent false.
                                var explicitNode = Document.XPathSelectElement(xPath.Item1);
                                if (explicitNode != null)
                                {
                                    var explicitPath = explicitNode.Attribute(xPath.Item2);
                                    if (explicitPath != null)
                                    {
                                        node_value = explicitPath.Value;

                                    }
                                    else
                                    {
                                        bCurrent = false;
                                    }
                                }
                                else
                                    bCurrent = false;

                            }
                            //вычисляем где проверяется инверсия
                            if (bAll)
                                //если инверсия то отрицаем результат
                                bAll = existsAttrNeg ? !bCurrent : bCurrent;


                            // For an existence-only condition, such as path="a/@b" with exists="0"
                            // and no value, the rule passes only when a has no attribute b.
                            var value = condition.Attribute("value");
                            if (value != null)
                            {
                                // With exists="0", a present node fails the condition outright.
                                if (existsAttrNeg & bCurrent)
                                {
                                    //условие не выполнилось - нужное значение сущетсвует, а по условию инверсии не должно
                                    bAll = false;
                                }
                                //применяется, если exists включит в себя value или exists отрицательный
                                else if (node_value != value.Value)
                                {
                                    // Otherwise the text must equal value exactly, with case
                                    // significant. A missing node compares as "", so it passes
                                    // only when value is "".
                                    bAll = false;
                                }

                            }
                        }
                        // A failed condition skips only this rule; the loop continues with the
                        // next one.
                        if (!bAll)
                        {
                            continue;
                        }
                    }
                }


                // addRJ applies only when the INN is not 12 characters long, and then behaves as
                // add.
                if (function == "addRJ")
                {
                    if (IsFizik(Information))
                    {
                        continue;
                    }
                    function = "add";
                }

                // addFL applies only to a 12-character INN and then behaves as add.
                if (function == "addFL")
                {
                    if (!IsFizik(Information))
                    {
                        continue;
                    }
                    function = "add";
                }

                // addormodFL applies only to a 12-character INN and then behaves as addormod.
                if (function == "addormodFL")
                {
                    if (!IsFizik(Information))
                    {
                        continue;
                    }
                    function = "addormod";
                }

                // we have the extr_value
                if (extrVAttr != null)
                {
                    // The computed value keeps the extr_value name, but the cases below read only
                    // .Value, so it acts exactly like a value attribute.
                    valueAttr = new XAttribute(extrVAttr.Name, RegexPatterns.GetItem(Document, extrVAttr.Value));
                }

                // Unknown function names fall to default and are ignored, whereas
                // ModifyOnRecvisites throws for them.
                switch (function)
                {
                    case "mod":
                        // The path must be a node-set expression. XPathEvaluate then returns a
                        // sequence of nodes, and each matched element or attribute receives the
                        // value after Information variables are substituted. Setting an element's
                        // Value replaces all of its children with that text.
                        foreach (XObject p in (System.Collections.Generic.IEnumerable<object>)Document.XPathEvaluate(path.Value))
                        {
                            if (p is XElement)
                                ((XElement)p).Value = RegexPatterns.ProcessVariables(valueAttr.Value, Information);
                            else if (p is XAttribute)
                                ((XAttribute)p).Value = RegexPatterns.ProcessVariables(valueAttr.Value, Information);
                        }
                        break;
                    case "rename_file":

                        // Each matched element or attribute is renamed separately. The rule's
                        // value is a mask, and it is made concrete per node before matching.
                        foreach (XObject p in (System.Collections.Generic.IEnumerable<object>)Document.XPathEvaluate(path.Value))
                        {
                            if (p is XElement)
                            {
                                XElement element = (XElement)p;
                                string value = valueAttr.Value;
                                var recPattern = getPattern(recvisit);
                                // getPattern returns null when the rule has no mask and no
                                // exclusions. Otherwise nodes that the Pattern does not accept are
                                // skipped silently.
                                if (recPattern != null && !recPattern.Match(element.Value))
                                    continue;
                                // Each #name# token in the mask is replaced by the var value read
                                // relative to this element. For example, a var ID resolving to
                                // "42" turns "NO_#ID#" into "NO_42".
                                foreach (var varPair in getVariables(recvisit, element))
                                {
                                    value = value.Replace("#" + varPair.Key + "#", varPair.Value);
                                }

                                // The ^ and $ anchors force the whole current value to fit the
                                // mask, and the match ignores case.
                                string pattern = "^" + RegexPatterns.ProcessPattern(value, RegexPatterns.ePatMod.NoMod) + "$";
                                Match matched = Regex.Match(element.Value, pattern, RegexOptions.IgnoreCase);
                                // A value that does not fit the mask aborts the whole ModifyXml
                                // run, so earlier rules' edits stay in Document.
                                if (!matched.Success)
                                    throw new Exception("Значение \"" + element.Value + "\" не соответствует маске " + value);
                                // The new value is computed from Information, the old value, the
                                // concrete mask and the match groups.
                                element.Value = RegexPatterns.CalcNewFileNonTxt(Information, element.Value, value, matched, false);
                            }
                            else if (p is XAttribute)
                            {
                                XAttribute attr = (XAttribute)p;
                                string value = valueAttr.Value;
                                var recPattern = getPattern(recvisit);
                                if (recPattern != null && !recPattern.Match(attr.Value))
                                    continue;
                                // For attributes, var paths are evaluated relative to the
                                // attribute's owning element.
                                foreach (var varPair in getVariables(recvisit, attr.Parent))
                                {
                                    value = value.Replace("#" + varPair.Key + "#", varPair.Value);
                                }
                                string pattern = "^" + RegexPatterns.ProcessPattern(value, RegexPatterns.ePatMod.NoMod) + "$";
                                Match matched = Regex.Match(attr.Value, pattern, RegexOptions.IgnoreCase);
                                if (!matched.Success)
                                    throw new Exception("Значение \"" + attr.Value + "\" не соответствует маске " + valueAttr.Value);
                                attr.Value = RegexPatterns.CalcNewFileNonTxt(Information, attr.Value, value, matched, false);
                            }
                        }

                        break;
                    case "addormod":
                        // addormod expects the path to select only attributes. The cast is lazy
                        // and fails on enumeration if an element is matched.
                        var coll = ((IEnumerable)Document.XPathEvaluate(path.Value)).Cast<System.Xml.Linq.XAttribute>();


                        // A missing value attribute counts as the empty string, and an empty
                        // processed value means delete.
                        var sValue = valueAttr != null ? valueAttr.Value : "";

                        string sFirstValue = RegexPatterns.ProcessVariables(sValue, Information);
                        // When nothing matches, an attribute is created only for a non-empty
                        // processed value. Its position follows the rule's previous attribute, or
                        // "" when that is absent.
                        if (!coll.Any())
                        {
                            if (sFirstValue != "")
                            {
                                string pr = previous != null ? previous.Value : "";
                                RegexPatterns.CreateItem(Document, path.Value, valueAttr, Information, pr);
                            }
                            break;
                        }
                        // The matches are snapshotted first so that Remove calls do not disturb
                        // the XPath result still being enumerated.
                        foreach (var p in coll.ToList())
                        {
                            if (sFirstValue == "")
                            {
                                p.Remove();
                            }
                            else
                            {
                                p.Value = RegexPatterns.ProcessVariables(valueAttr.Value, Information);
                            }
                        }
                        break;
                    case "add":
                        // add silently does nothing for a rule without a path.
                        if (path == null)
                            break;
                        string sPrevious = previous == null ? "" : previous.Value;
                        RegexPatterns.CreateItem(Document, path.Value, valueAttr, Information, sPrevious);
                        break;
                    case "del":
                        // ToArray snapshots the matches before any removal. Using dynamic lets
                        // Remove bind at run time to XElement or XAttribute, whichever was
                        // matched.
                        var nodes = ((System.Collections.Generic.IEnumerable<object>)Document.XPathEvaluate(path.Value)).ToArray();
                        for (int i = 0; i < nodes.Length; i++)
                        {
                            dynamic p = nodes[i];
                            p.Remove();
                        }
                        break;
                    default: break;
                }
            }
        }

        /// <summary>
        /// Ensures the root has a direct child named pathString, which is an element name rather
        /// than an XPath. An existing child leaves the document unchanged. Otherwise the rule's
        /// previous or next attribute decides where the new empty element goes, and previous takes
        /// priority.
        /// </summary>
        private static void CreateNodeAtPosition(string pathString, XTextDocument Document, XElement rec)
        {
            // Добавим элемент/аттрибут, если не существует еще
            if (Document.Root.Element(pathString) == null)
            {
                // ноду, после которой надо вставить создаваемый элемент
                var sPrev = rec.Attribute("previous");
                if (sPrev != null)
                {
                    string str = sPrev.Value;
                    // previous lists "|"-separated sibling names, tried from last to first. For
                    // previous="A|B|C" with B and C present, the new element goes right after C.
                    string[] sTokens = str.Split('|');
                    int i = sTokens.Count() - 1;
                    for (; i >= 0; i--)
                    {
                        var el = Document.Root.Element(sTokens[i]);
                        if (el != null)
                        {
                            el.AddAfterSelf(new XElement(pathString));
                            break;
                        }
                    }
                    // The loop ends with i at -1 only when no listed sibling exists, and then the
                    // insertion is refused with an exception.
                    if (i == -1)
                        throw new Exception("Не найден ни один вариант из списка " + str + " для вставки ноды " + pathString);

                }
                else
                {
                    var sNext = rec.Attribute("next");
                    if (sNext != null)
                    {
                        string str = sNext.Value;
                        // next holds one name, which must be an existing root child; the new
                        // element is inserted before it.
                        Document.Root.Element(str).AddBeforeSelf(new XElement(pathString));
                    }
                    else
                    {
                        throw new Exception("Не указана позиция для вставки ноды " + pathString);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the first character of s as PREFIX1 in the caller's dictionary. An empty s makes
        /// Substring throw, and a PREFIX1 already present makes Add throw, so each call must be
        /// followed by RemovePrefixes.
        /// </summary>
        private static void AddPrefixesFromString(ref IDictionary<string, string> Information, string s)
        {
            // добавлеям префикс первого ключа
            Information.Add("PREFIX1", s.Substring(0, 1));
        }
        private static void RemovePrefixes(ref IDictionary<string, string> Information)
        {
            Information.Remove("PREFIX1");
        }
        /// <summary>
        /// Copies the tail of OldString, starting at the index where %SUFFIX% appears in s, into
        /// the tag. For s="AB%SUFFIX%" and OldString="XY123" the index is 2, giving "AB123". With
        /// no tag, or an OldString shorter than that index, s comes back unchanged.
        /// </summary>
        private static string AddSuffixFromString(string s, string OldString)
        {
            // достанем суффикс из строки и подставим вместо нужного тега
            int suffixIndex = s.IndexOf("%SUFFIX%");
            if (suffixIndex == -1) return s;
            if (OldString.Length < suffixIndex) return s;
            return s.Replace("%SUFFIX%", OldString.Substring(suffixIndex));
        }

        private static string ProcessSmartExpression(string v, IDictionary<string, string> Information)
        {
            // Takes the text between the first pair of brackets. "X[a|b]Y" splits into "X", "a|b"
            // and "Y", so s is "a|b". A v without '[' yields one piece, and index 1 throws.
            string s = v.Split(']', '[')[1];
            string[] vars = s.Split('|');
            // Using XOR keeps the options containing %KPP% when KPP is non-empty, and those
            // without it when KPP is empty. When no option qualifies, every option stays in play.
            var matchingOptions = vars.Where(vx => string.IsNullOrEmpty(Information["KPP"]) ^ vx.Contains("%KPP%"));
            if (!matchingOptions.Any())
            {
                // скорее всего инн фл
                matchingOptions = vars;
            }
            string toReplace = "";
            if (matchingOptions.Count() > 1)
            {
                // Among several candidates, an empty KPP picks the second one and a non-empty KPP
                // the first. For "[%INN%%KPP%|%INN%]" with KPP "123", only "%INN%%KPP%" qualifies
                // and replaces the bracketed part.
                toReplace = string.IsNullOrEmpty(Information["KPP"]) ? matchingOptions.Skip(1).First() : matchingOptions.First();
            }
            else
            {
                toReplace = matchingOptions.Single();
            }
            return v.Replace("[" + s + "]", toReplace);
        }

        /// <summary>
        /// Applies text-form rules to the direct children of Document.Root. An element's value
        /// lives in its "value" attribute, and written values are upper-cased. The modtxt and
        /// addtxt PJ/PIP variants use the caller's bWasFizik flag, while the modpath variants use
        /// IsFizik(Information).
        /// </summary>
        private static void ModifyOnRecvisites(IDictionary<string, string> Information, XTextDocument Document,
            System.Collections.Generic.IEnumerable<XElement> recvisites, bool bWasFizik)
        {
            foreach (var rec in recvisites)
            {
                var pat = rec.Attribute("path");
                if (rec.Attribute("function").Value == null) throw new Exception("Справочник содержит ошибку");
                string sFunction = rec.Attribute("function").Value;
                var val = rec.Attribute("value");

                var vers = rec.Attribute("vers");
                // A vers attribute limits the rule to forms whose VersForm appears inside it as a
                // substring. For example, vers="5.01 5.02" applies to VersForm "5.02".
                if (vers != null && !vers.Value.Contains(Information["VersForm"]))
                {
                    continue;
                }

                // PJ variants run only when bWasFizik is false and PIP variants only when it is
                // true. Each is then handled as the base function.
                if (sFunction == "modtxtPJ")
                {
                    if (bWasFizik)
                    {
                        continue;
                    }
                    sFunction = "modtxt";
                }
                if (sFunction == "modtxtPIP")
                {
                    if (!bWasFizik)
                    {
                        continue;
                    }
                    sFunction = "modtxt";
                }
                // These modpath variants decide by the 12-character INN test rather than by
                // bWasFizik.
                if (sFunction == "modpathPJ")
                {
                    if (IsFizik(Information))
                    {
                        continue;
                    }
                    sFunction = "modpath";
                }
                if (sFunction == "modpathPIP")
                {
                    if (!IsFizik(Information))
                    {
                        continue;
                    }
                    sFunction = "modpath";
                }

                if (sFunction == "addtxtPJ")
                {
                    if (bWasFizik)
                    {
                        continue;
                    }
                    sFunction = "addtxt";
                }
                if (sFunction == "addtxtPIP")
                {
                    if (!bWasFizik)
                    {
                        continue;
                    }
                    sFunction = "addtxt";
                }

                switch (sFunction)
                {

                    // Creates the element when it is missing and then sets its value attribute.
                    // The re-read throws if the element still cannot be found.
                    case "addtxt":
                        {
                            string pathString = pat.Value;
                            CreateNodeAtPosition(pathString, Document, rec);
                            var valNode = Document.Root.Element(pathString);
                            if (valNode == null)
                                throw new Exception("Не удалось создать элемент " + pathString);

                            valNode.SetAttributeValue("value", RegexPatterns.ProcessVariables(val.Value, Information).ToUpper());
                            break;
                        }
                    case "modtxt":
                        {
                            // The path is normalised to address the value attribute, so both "X"
                            // and "X/@value" target X's value.
                            string valuePathString = pat.Value.EndsWith("/@value") ? pat.Value : pat.Value + "/@value";
                            try
                            {
                                foreach (var p in ((IEnumerable)Document.Root.XPathEvaluate(valuePathString)).Cast<System.Xml.Linq.XAttribute>())
                                {
                                    p.Value = RegexPatterns.ProcessVariables(val.Value, Information).ToUpper();
                                }
                            }
                            catch (Exception e)
                            {
                                // Any failure is rethrown as a new exception whose message names
                                // the path and includes the original message.
                                throw new Exception("Ошибка modtxt по пути " + valuePathString + ": " + e.Message + ".");
                            }
                            break;
                        }
                    // For each matched value attribute, PREFIX1 is taken from the old value's
                    // first character before option selection and variable substitution, so
                    // substitution can see it. The old value's suffix is then carried over, since
                    // p.Value is still the old text when AddSuffixFromString reads it. PREFIX1 is
                    // removed before the next attribute, so the next Add does not collide.
                    case "modtxt_smart":
                        {
                            string valuePathString = pat.Value.EndsWith("/@value") ? pat.Value : pat.Value + "/@value";

                            foreach (var p in ((IEnumerable)Document.Root.XPathEvaluate(valuePathString)).Cast<System.Xml.Linq.XAttribute>())
                            {
                                // достаем то, что было до этого
                                string sOldValue = p.Value;

                                AddPrefixesFromString(ref Information, sOldValue);
                                // фильтруем префиксы
                                string sNewValue = ProcessSmartExpression(val.Value, Information);
                                // заменяем теги
                                sNewValue = RegexPatterns.ProcessVariables(sNewValue, Information).ToUpper();
                                // сохраняем старый суффикс
                                p.Value = AddSuffixFromString(sNewValue, p.Value);
                                // удаляем префиксы
                                RemovePrefixes(ref Information);

                            }
                            break;
                        }
                    case "delete":
                        {
                            // Only elements may be matched here, and they are snapshotted before
                            // removal.
                            foreach (var p in ((IEnumerable)Document.Root.XPathEvaluate(pat.Value)).Cast<System.Xml.Linq.XElement>().ToList())
                            {
                                p.Remove();
                            }
                            break;
                        }
                    case "addtxt_JF":
                        {
                            string[] pathes = pat.Value.Split('|');
                            // The path and value hold "|"-separated pairs, and index 1 is chosen
                            // for a 12-character INN, otherwise index 0. With path "A|B" and value
                            // "x|y", a 12-character INN sets B's value to "Y".
                            string pathString = pathes[IsFizik(Information) ? 1 : 0];
                            string valuePart = val.Value.Split('|')[IsFizik(Information) ? 1 : 0];
                            CreateNodeAtPosition(pathString, Document, rec);
                            var valNode = Document.Root.Element(pathString);
                            if (valNode == null)
                                throw new Exception("Не удалось создать элемент " + pathString);

                            valNode.SetAttributeValue("value", RegexPatterns.ProcessVariables(valuePart, Information).ToUpper());
                            break;
                        }
                    case "modpath":
                        {
                            // Each matched element is renamed to the rule's value; the string
                            // converts implicitly to an XName.
                            foreach (var p in ((IEnumerable)Document.Root.XPathEvaluate(pat.Value)).Cast<System.Xml.Linq.XElement>())
                            {
                                p.Name = val.Value;
                            }
                            break;
                        }
                    // An unrecognised function stops processing, unlike ModifyXml, which ignores
                    // it.
                    default: throw new Exception("Неизвестная функция " + sFunction);
                }
            }
        }

        /// <summary>
        /// The common for_all_documents rules run first, before any form lookup or exclusion check.
        /// A form without a block therefore returns after the common rules without error. The
        /// exclusion checks run only after those common edits are already in Document.
        /// </summary>
        public void ModifyTxt(XTextDocument Document, IDictionary<string, string> Information, bool bIsFizik)
        {
            System.Collections.Generic.IEnumerable<XElement> recvisits =
                TXTModificate.XPathSelectElements("for_all_documents/recvisits/recvisit");
            ModifyOnRecvisites(Information, Document, recvisits, bIsFizik);

            string sDocXpathQueryString = GetDocXpathQueryString(Information);
            var requiredNodes = TXTModificate.XPathSelectElements(sDocXpathQueryString);
            // More than one matching block is an error, while none simply ends processing.
            if (requiredNodes.Count() > 1)
                throw new Exception(@"Найдено более одного блока ""document"". Допускается не более 1 блока.");
            if (requiredNodes.Count() < 1)
                return;
            var requiredNode = requiredNodes.Single();
            // checks if operation exists - it exists if we don't support this form
            var operationAttr = requiredNode.Attributes().SingleOrDefault(attr => attr.Name == "operation");
            var ignorePJ = requiredNode.Attributes().SingleOrDefault(attr => attr.Name == "excludePJ");
            // excludePJ lists VersForm values for which a non-12-character INN is rejected; the
            // match uses substring containment.
            if (ignorePJ != null)
            {
                if (ignorePJ.Value.Contains(Information["VersForm"]) && !IsFizik(Information))
                {
                    throw new FormNotSupportedException(@"Данная форма не может иметь Уп.Пред. - Юр.Лицо из-за ограничений её формата");
                }
            }
            // The same exclude/excludePIP rule as in ModifyXml applies, with && binding before ||.
            if (operationAttr != null)
            {
                if (operationAttr.Value == "exclude" ||
                    operationAttr.Value == "excludePIP" && bIsFizik)
                {
                    ThrowFormNotSupported(requiredNode);
                }
            }


            string recvXPath = sDocXpathQueryString + @"/recvisits/recvisit";
            recvisits = TXTModificate.XPathSelectElements(recvXPath);
            ModifyOnRecvisites(Information, Document, recvisits, bIsFizik);
        }

        /// <summary>
        /// Builds the #name# substitutions for rename_file from the rule's var children. Each var
        /// needs name and path, and path must select at least one node relative to element, whose
        /// first node's value is used. With a regex, group 1 of the first match is used, which is
        /// "" when nothing matches. A repeated name makes Dictionary.Add throw.
        /// </summary>
        private Dictionary<string, string> getVariables(XElement recvisit, XElement element)
        {
            Dictionary<string, string> vars = new Dictionary<string, string>();
            foreach (var varNode in recvisit.Elements("var"))
            {
                var nameAttr = varNode.Attribute("name");
                var pathAttr = varNode.Attribute("path");
                var regexAttr = varNode.Attribute("regex");
                if (nameAttr == null || pathAttr == null)
                {
                    throw new Exception("Справочник содержит ошибку");
                }
                var pathResult = ((IEnumerable)element.XPathEvaluate(pathAttr.Value)).Cast<XObject>();
                if (pathResult == null || !pathResult.Any())
                {
                    throw new Exception("Справочник содержит ошибку");
                }
                var pathObject = pathResult.FirstOrDefault();
                // Any first node that is not an element is read as an attribute.
                var pathString = pathObject is XElement ? ((XElement)pathObject).Value : ((XAttribute)pathObject).Value;
                if (regexAttr == null)
                {
                    vars.Add(nameAttr.Value, pathString);
                }
                else
                {
                    vars.Add(nameAttr.Value, Regex.Match(pathString, regexAttr.Value).Groups[1].Value);
                }
            }
            return vars;
        }

        /// <summary>
        /// The default mask is ^.*$. Each excluded child must carry a mask attribute. Null is
        /// returned when the mask is the default and there are no exclusions, which tells callers
        /// not to filter at all.
        /// </summary>
        private Pattern getPattern(XElement rec)
        {
            string mask = "^.*$";
            var maskAttr = rec.Attribute("mask");
            if (maskAttr != null)
            {
                mask = maskAttr.Value;
            }
            var excludes = rec.Elements("excluded").Select(exclude => exclude.Attribute("mask").Value).ToArray();
            if (mask == "^.*$" && !excludes.Any())
            {
                return null;
            }
            return new Pattern(mask, excludes);
        }

    }
}
