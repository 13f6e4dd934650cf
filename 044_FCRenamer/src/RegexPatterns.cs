/*
 * Reads two XML reference files from a Metadata folder: one lists rename formats per file type,
 * the other lists where identifying values sit inside a document. A format mask holds %NAME%
 * placeholders and one bracketed part. ProcessPattern turns the mask into a regex in which the
 * bracketed part becomes the replace group and %UID% becomes the id group. IdentificateDocument
 * collects document values into a dictionary. The CalcNewFile methods fill those values into the
 * bracket alternatives to build a new name, and CreateItem writes values into an XML tree. The
 * static helpers are shared with Pattern; the XML roots and the TXT counter belong to each
 * instance.
 */
namespace FCRenamer
{
    #region using directives

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using System.Xml.XPath;
    using Delimon.Win32.IO;

    #endregion

    internal class RegexPatterns
    {
        #region Settings

        #region Public

        /// <summary>
        /// Chooses what GetInnRegex puts in place of %INN%: 10 to 12 digits, exactly 12, or exactly
        /// 10.
        /// </summary>
        public enum ePatMod
        {
            NoMod = 0,

            ModInnFizik = 1,

            ModInnJurik = 2
        }

        #endregion

        #region Private

        /// <summary>
        /// Accepts 32 hex digits in 8-4-4-4-12 groups with an optional brace at either end. Only
        /// IsGuid uses it.
        /// </summary>
        private static readonly Regex isGuid = new Regex(@"^(\{){0,1}[0-9a-fA-F]{8}\-[0-9a-fA-F]{4}\-[0-9a-fA-F]{4}\-[0-9a-fA-F]{4}\-[0-9a-fA-F]{12}(\}){0,1}$", RegexOptions.Compiled);

        /// <summary>
        /// Root of identificate.xml, searched by IdentificateDocument.
        /// </summary>
        private XElement IdentificateXML;

        /// <summary>
        /// Root of ListOfModename.xml, the rename formats queried by GetPatterns, GetPatternsExcl
        /// and GetModifyParameters.
        /// </summary>
        private XElement RenameXML;

        /// <summary>
        /// Per-instance count of CalcNewFileNameTxt calls. It starts at zero, so the first
        /// generated name ends in 00000001.
        /// </summary>
        private int TXTFileLastIndex;

        #endregion

        #region Constructors and Destructors

        public RegexPatterns()
        {
            // The CodeBase URI is turned into a local path, so both files are looked up in a
            // Metadata folder next to the assembly.
            var path = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            IdentificateXML = XmlHelper.LoadDocByPath(path + "/Metadata/identificate.xml").Root;
            RenameXML = XmlHelper.LoadDocByPath(path + "/Metadata/ListOfModename.xml").Root;
        }

        #endregion

        #endregion

        #region Properties

        public List<Pattern> GetPatternsExcl(string extension)
        {
            // Each child element's "type" attribute is used as an unanchored regex against the
            // lowered extension without its dot, so an entry is selected when its type is found
            // anywhere in the extension. Single throws when an element lacks the "type" attribute.
            // Each selected entry becomes a Pattern whose mask is its "pattern" attribute (null if
            // absent) and whose exclusions come from its "excluded" children.
            extension = extension.TrimStart('.')
                .ToLower();
            return RenameXML.Nodes()
                .Where(node => node is XElement)
                .Cast<XElement>()
                .Where(node => Regex.IsMatch(extension, node.Attributes().Single(vxx => vxx.Name == "type").Value))
                .Select(
                    node =>
                        new Pattern(
                            node.Attribute("pattern")?.Value,
                            node.Elements("excluded")
                                .Select(exclude => exclude.Attribute("pattern").Value)
                                .ToArray()))
                .ToList();
        }

        /// <summary>
        ///     Метод возвращает зарегистрированные для документов паттерны переименования и исключения.
        /// </summary>
        /// <param name="extension"> Тип документа. </param>
        /// <returns> </returns>
        public IEnumerable<string> GetPatterns(string extension)
        {
            // Makes the same selection as GetPatternsExcl but yields only the pattern strings. The
            // result is lazy: RenameXML is queried when it is enumerated, and an entry without a
            // "pattern" attribute throws at that point.
            extension = extension.TrimStart('.')
                .ToLower();
            return RenameXML.Nodes()
                .Where(node => node is XElement)
                .Cast<XElement>()
                .Where(node => Regex.IsMatch(extension, node.Attributes().Single(vxx => vxx.Name == "type").Value))
                .Select(node => node.Attributes().Single(vxx => vxx.Name == "pattern").Value);
        }

        #endregion

        #region Public Methods and Operators

        public static string ProcessPattern(string Pattern, ePatMod PatternMod = ePatMod.NoMod)
        {
            // Placeholders are replaced with regex fragments. Any %NAME% not listed here stays as
            // literal text.
            Pattern = Pattern.Replace("%PREFIX%", "NO_.+");
            Pattern = Pattern.Replace("%INN%", GetInnRegex(PatternMod));
            Pattern = Pattern.Replace("%KPP%", @"\d{4}\w{2}\d{3}");
            Pattern = Pattern.Replace("%SONO%", @"\d{4}");
            Pattern = Pattern.Replace("%YEAR%", @"\d{4}");
            Pattern = Pattern.Replace("%SHORTYEAR%", @"\d{2}");
            Pattern = Pattern.Replace("%MONTH%", @"\d{1,2}");
            Pattern = Pattern.Replace("%DAY%", @"\d{1,2}");
            Pattern = Pattern.Replace("%GUID%", @".+");
            // %UID% is the only placeholder that produces the named group id, which
            // CalcNewFileNameTxt uses to locate the end of the kept text.
            Pattern = Pattern.Replace("%UID%", @"(?<id>.+)");
            Pattern = Pattern.Replace("%UPFR%", @"\d{6}");

            Pattern = Pattern.Replace("[", @"(?<replace>");
            Pattern = Pattern.Replace("]", ")");
            return Pattern;
        }

        public ModParams GetModifyParameters(string pattern)
        {
            // Reads the modify_content and check_guid attributes of the format entry whose pattern
            // attribute equals the given text exactly. SingleOrDefault throws if two entries
            // match.
            var nodeString =
                ((IEnumerable)RenameXML.XPathEvaluate($"format[@pattern=\"{pattern}\"]/@modify_content"))
                    .Cast<XAttribute>()
                    .Select(vx => vx.Value)
                    .SingleOrDefault();
            var checkGuidString =
                ((IEnumerable)RenameXML.XPathEvaluate($"format[@pattern=\"{pattern}\"]/@check_guid"))
                    .Cast<XAttribute>()
                    .Select(vx => vx.Value)
                    .SingleOrDefault();
            int modifyContent;
            // A missing or non-integer value counts as 1, so both flags default to true. Only an
            // explicit 0 turns a flag off; any other integer, such as 2, reads as true.
            if (!int.TryParse(nodeString, out modifyContent))
            {
                modifyContent = 1;
            }
            int checkGuid;
            if (!int.TryParse(checkGuidString, out checkGuid))
            {
                checkGuid = 1;
            }
            return new ModParams { Modify = modifyContent != 0, CheckGuid = checkGuid != 0 };
        }

        public Dictionary<string, string> IdentificateDocument(XElement documentRoot, string extension)
        {
            extension = extension.TrimStart('.')
                .ToLower();
            // Picks the document entries whose type equals the lowered extension and evaluates
            // each param path as XPath on the document. It keeps the first entry in which every
            // path found something; First throws if none qualifies. A key takes the param's own
            // value attribute if present, otherwise the value of the first node found, read as
            // attribute or element text. A repeated param name makes ToDictionary throw.
            return
                IdentificateXML.XPathSelectElements("document[@type=\"" + extension + "\"]")
                    .Select(vx => vx.Descendants("param").Select(vxx => new { Key = vxx.Attribute("name").Value, Path = vxx.Attribute("path").Value, Value = ((IEnumerable<object>)documentRoot.XPathEvaluate(vxx.Attribute("path").Value)).ToArray(), ExplicitValue = vxx.Attribute("value") }))
                    .First(vx => vx.All(vxx => vxx.Value.Any()))
                    .ToDictionary(
                        vx => vx.Key,
                        vy => vy.ExplicitValue != null ? vy.ExplicitValue.Value : (vy.Value.First() is XAttribute ? ((XAttribute)vy.Value.First()).Value : ((XElement)vy.Value.First()).Value));
        }

        public string CalcNewFileNameTxt(IDictionary<string, string> information, string originFileName, string usedPattern, Match match)
        {
            // The match must contain both the replace and id groups. Text before replace is kept,
            // and text from the end of replace to the start of id becomes replaceEnd.
            var idgroup = match.Groups["id"];
            var replaceGroup = match.Groups["replace"];
            var replaceStart = originFileName.Substring(0, replaceGroup.Index);
            var replaceEnd = originFileName.Substring(
                replaceGroup.Index + replaceGroup.Length,
                idgroup.Index - replaceGroup.Index - replaceGroup.Length);

            // The replacement comes from the first bracket pair of the unprocessed pattern, so the
            // same alternatives that matched the old name produce the new one.
            var replacementMatch = Regex.Match(usedPattern, @"\[(?<replacement>[^\]]*)\]", RegexOptions.IgnoreCase);

            var replacement = replacementMatch.Groups["replacement"].Value;
            // Alternatives are split on '|' and stripped of parentheses. When KPP is empty only
            // alternatives without %KPP% remain; otherwise only those with it remain. Single
            // demands exactly one survivor, and information must hold a KPP key. Example: pattern
            // "[%INN%|%INN%%KPP%]_%UID%", INN "0987654321", KPP empty: "%INN%" survives and
            // becomes "0987654321".
            var expandedReplacement =
                replacement.Split('|')
                    .Select(vx => vx.Replace("(", "")
                        .Replace(")", ""))
                    .Where(vx => string.IsNullOrEmpty(information["KPP"]) ^ vx.Contains("%KPP%"))
                    .Select(vx => ProcessVariables(vx, information))
                    .Single();
            // The counter advances even when the name is returned unchanged below, so skipped
            // files also use up a number.
            TXTFileLastIndex++;
            // The comparison ignores case; a match returns the original name with no counter
            // appended.
            if (replaceGroup.Value.Equals(expandedReplacement, StringComparison.InvariantCultureIgnoreCase))
            {
                Logger.Log("Переименование для файла проводиться не будет [" + originFileName + "]");
                return originFileName;
            }

            // The id part and everything after it are dropped and replaced by the counter padded
            // to eight digits. Continuing the example with name "1234567890_abc": replaceStart is
            // empty, replaceEnd is "_", and the first call returns "0987654321_00000001".
            return replaceStart + expandedReplacement + replaceEnd + TXTFileLastIndex.ToString("00000000");
        }

        /// <summary>
        ///     Метод формирует имя выходного файла в соответствии с заданным форматом и исходными параметрами.
        /// </summary>
        public static string CalcNewFileNonTxt(IDictionary<string, string> information, string fileName, string usedPattern, Match match, bool refreshGuid)
        {
            // Формирование выходного имени файла.
            var replacementMatch = Regex.Match(usedPattern, @"\[(?<replacement>[^\]]*)\]", RegexOptions.IgnoreCase);

            var replacement = replacementMatch.Groups["replacement"].Value;
            // Unlike the TXT variant, First takes the earliest surviving alternative, so several
            // survivors are allowed; none still throws.
            var expandedReplacement =
                replacement.Split('|')
                    .Select(vx => vx.Replace("(", "")
                        .Replace(")", ""))
                    .Where(vx => string.IsNullOrEmpty(information["KPP"]) ^ vx.Contains("%KPP%"))
                    .Select(vx => ProcessVariables(vx, information))
                    .First();

            // Переносим всю часть имени, которая совпадает в заменяемом паттерном фрагментом
            // в выходное имя.
            var replaceGroup = match.Groups["replace"];

            // Если флаг перегенерации GUID установлен, то проверяем, что имя файла
            // завершается GUID, и формируем его, если его нет.
            string newFileName;
            // expandedReplacement is already set at this point, so a GUID stored here reaches only later
            // readers of information and not this replacement. The caller's dictionary is
            // modified.
            if (refreshGuid)
            {
                Guid outGuid;
                // CheckEndGuid keeps a name whose suffix after the last underscore is a GUID and
                // otherwise swaps that suffix for a new one. outGuid is the GUID the name now ends
                // in.
                newFileName = CheckEndGuid(fileName, out outGuid);
                information["GUID"] = outGuid.ToString();
            }
            else
            {
                newFileName = fileName;
            }

            // string.Replace substitutes every occurrence of the matched replace text anywhere in
            // the name, not only at the matched position.
            newFileName = newFileName.Replace(replaceGroup.Value, expandedReplacement);
            return newFileName;
        }

        public static string ProcessVariables(string v, IDictionary<string, string> Information)
        {
            // Each key is tried as %key%, and placeholders with no key stay as they are. A value
            // that itself contains %key% text can be expanded by a key visited later.
            foreach (var pair in Information)
            {
                v = v.Replace("%" + pair.Key + "%", pair.Value);
            }

            return v;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Walks items one path step per recursion level, reusing children that match and creating
        /// missing ones. At the last step it sets an attribute or adds an element carrying value
        /// with variables expanded. sPos places each newly created element: appended when empty,
        /// after the last child when "all", otherwise after the first child with that name.
        /// </summary>
        private static void CreatePlainSubtree(XElement element, IEnumerable<string> items, XAttribute value, IDictionary<string, string> information, string sPos)
        {
            var firstToken = items.First();
            var condition = XPathExpressionParser.SplitExpression(firstToken);
            if (items.Count() > 1)
            {
                IEnumerable<XElement> childs;
                // With a condition, only children whose attribute compares as required are used; a
                // child lacking the attribute passes every condition except Equals. firstToken is
                // reset to the bare element name so a created element gets that name.
                if (condition._condition != XPathCondition.Condition.None)
                {
                    // Здесь у нас появляется условие по нахождению субузла. Необходимо задействовать
                    // инфрастуктуру поиска субэлементов по условию.
                    firstToken = condition._xpath;
                    childs =
                        element.Elements(condition._xpath)
                            .Where(
                                x =>
                                    {
                                        var attr = x.Attribute(condition._attribute);
                                        if (attr == null)
                                        {
                                            return condition._condition != XPathCondition.Condition.Equals;
                                        }
                                        if (condition._condition == XPathCondition.Condition.Equals)
                                        {
                                            return attr.Value == condition._value;
                                        }
                                        return attr.Value != condition._value;
                                    })
                            .ToList();
                }
                else
                {
                    childs = element.Elements(firstToken);
                }

                // Every matching child receives the rest of the path, so a step that matches
                // several children extends all of them.
                if (childs.Any())
                {
                    foreach (var e in childs)
                    {
                        CreatePlainSubtree(e, items.Skip(1), value, information, sPos);
                    }
                }
                else
                {
                    // Если нужно создать тег с атрибутом, то мы указываем второстепенный атрибут.
                    var item = condition._condition == XPathCondition.Condition.Equals
                                   ? new XElement(firstToken, new XAttribute(condition._attribute, condition._value))
                                   : new XElement(firstToken);
                    // The new element's subtree is built before the element is inserted. Only an
                    // Equals condition gives the new element its attribute.
                    CreatePlainSubtree(item, items.Skip(1), value, information, sPos);
                    if (string.IsNullOrEmpty(sPos))
                    {
                        element.Add(item);
                    }
                    else
                    {
                        // With a named anchor, First throws when no such child exists, so the null
                        // check below only catches "all" on an element with no children.
                        var posElement = sPos == "all" ? element.Elements().LastOrDefault() : element.Elements(sPos).First();

                        if (posElement == null)
                        {
                            throw new Exception("Не удалось найти место вставки " + sPos + " для атрибута " + firstToken);
                        }

                        posElement.AddAfterSelf(item);
                    }
                }
            }
            else
            {
                // A last step starting with @ sets that attribute on the current element,
                // overwriting any existing value, and requires value.
                if (firstToken.StartsWith("@"))
                {
                    if (value == null)
                    {
                        throw new Exception("Справочник содержит третью ошибку");
                    }

                    element.SetAttributeValue(firstToken.Substring(1), ProcessVariables(value.Value, information));
                }
                else
                {
                    // A last element step always adds a new element, even if one with that name
                    // exists; without value it stays empty.
                    var item = condition._condition == XPathCondition.Condition.Equals
                                   ? new XElement(condition._xpath, new XAttribute(condition._attribute, condition._value))
                                   : new XElement(condition._condition == XPathCondition.Condition.None ? firstToken : condition._xpath);
                    if (value != null)
                    {
                        item.SetValue(ProcessVariables(value.Value, information));
                    }

                    if (string.IsNullOrEmpty(sPos))
                    {
                        element.Add(item);
                    }
                    else
                    {
                        var posElement = sPos == "all" ? element.Elements().LastOrDefault() : element.Elements(sPos).First();

                        if (posElement == null)
                        {
                            throw new Exception("Не удалось найти место вставки " + sPos + " для атрибута " + firstToken);
                        }

                        posElement.AddAfterSelf(item);
                    }
                }
            }
        }

        public static string GetItem(XDocument document, string path)
        {
            try
            {
                // The path must select exactly one attribute. No match, several matches or an
                // invalid expression all surface as one exception naming the path.
                return ((IEnumerable)document.XPathEvaluate(path))
                    .OfType<XAttribute>()
                    .Single()
                    .Value;
            }
            catch
            {
                throw new Exception("В документе не найдено данных по следующему пути: " + path);
            }
        }

        public static void CreateItem(XDocument document, string path, XAttribute value, IDictionary<string, string> information, string sPos)
        {
            // Splits path at one optional colon: the part before it is an XPath choosing elements
            // to extend, the part after it is the slash-separated chain to create. A path with two
            // colons fails the match and throws below.
            var m = Regex.Match(path, @"^((?<select>[^:]+):)?(?<creation>[^:]+)$");
            if (m.Success)
            {
                var cg = m.Groups["creation"];
                if (cg.Success)
                {
                    var sg = m.Groups["select"];
                    if (sg.Success)
                    {
                        // Selected elements are copied to an array first so the tree can change
                        // while they are processed; each one receives the whole chain.
                        foreach (var element in document.XPathSelectElements(sg.Value)
                            .ToArray())
                        {
                            CreatePlainSubtree(element, cg.Value.Split('/'), value, information, sPos);
                        }
                    }
                    else
                    {
                        // Without a selector the chain starts at the root element and its first
                        // segment is dropped. For example, "/Child/@a" becomes Child, then @a,
                        // under the root.
                        CreatePlainSubtree(document.Root, cg.Value.Split('/')
                            .Skip(1), value, information, sPos);
                    }

                    return;
                }
            }

            throw new Exception("Опять ошибка в справочнике");
        }

        private static string GetInnRegex(ePatMod patternMod)
        {
            switch (patternMod)
            {
                case ePatMod.NoMod:
                    return @"\d{10,12}"; // Стандартный формат ИНН - 10 или 12 цифр.

                case ePatMod.ModInnFizik:
                    return @"\d{12}"; // Исправленный формат ИНН для физ. лиц.

                case ePatMod.ModInnJurik:
                    return @"\d{10}"; // Исправленный формат ИНН для юр. лиц.

                // A value outside the three defined ones yields an empty fragment, so %INN% then
                // matches nothing.
                default:
                    return "";
            }
        }

        private static bool IsGuid(string candidate, out Guid output)
        {
            bool isValid = false;
            output = Guid.Empty;

            // A null candidate returns false with Guid.Empty. A non-GUID returns false with a
            // freshly generated GUID, which CheckEndGuid appends.
            if (candidate != null)
            {
                if (isGuid.IsMatch(candidate))
                {
                    output = new Guid(candidate);
                    isValid = true;
                }
                else
                {
                    output = Guid.NewGuid();
                }
            }

            return isValid;
        }

        /// <summary>
        ///     Метод проверяет, является ли завершение имени файла GUID, при необходимости
        ///     добавляя новый GUID.
        /// </summary>
        /// <param name="sFilename"> Имя файла. </param>
        /// <param name="outGuid"> </param>
        /// <returns> Трансформированное имя файла с добавленным случайным guid'ом. </returns>
        private static string CheckEndGuid(string sFilename, out Guid outGuid)
        {
            int cutStart = 0;
            int pos;
            string endToken = sFilename;
            // Each pass skips past the next underscore. Afterwards cutStart is the index just
            // after the last underscore and endToken is the suffix; for example, "NO_A_x" gives
            // cutStart 5 and endToken "x".
            while ((pos = endToken.IndexOf('_')) != -1)
            {
                cutStart += pos + 1;
                endToken = endToken.Substring(pos + 1);
            }

            // A name with no underscore leaves cutStart at 0 and throws.
            if (cutStart == 0)
            {
                throw new Exception("невозможно выделить суффикс в имени файла: \"" + sFilename + "\"");
            }

            var result = sFilename;
            // A non-GUID suffix is cut off and replaced with the new GUID, giving "NO_A_" followed
            // by it. A GUID suffix leaves the name unchanged.
            if (!IsGuid(endToken, out outGuid))
            {
                result = result.Substring(0, cutStart);
                result += outGuid.ToString();
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Flags GetModifyParameters reads from a format entry.
        /// </summary>
        public class ModParams
        {
            public bool Modify { get; set; }

            public bool CheckGuid { get; set; }
        }
    }
}
