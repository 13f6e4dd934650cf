/*
 * Finds which document definition a file body matches and reads named parameters from it. On first
 * use, the singleton loads identificate.xml into a list of DocumentDefinition objects, one or two
 * per document node depending on the namespace mode. GetDocumentStructure wraps the body as an
 * XPath-based XmlDocumentStructure or a key/value TxtDocumentStructure. It then attaches the first
 * definition whose VersForm and KND fields resolve and match, and callers read values through
 * GetParamValue. The constructor copies the two static parameters, so they must be set before
 * Instance is first read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
namespace Jalmevo.WELTERIX.KndVersionIdentification
{
    public class KndVersionIdentificateManager
    {
        /// <summary>
        /// This file is resolved next to the executing assembly by ResourceGetter and read once,
        /// the first time Definitions is used.
        /// </summary>
        private const    string                                     ConfigurationFileName = "identificate.xml";
        /// <summary>
        /// A definition must have fields with both of these names, and both must resolve in a
        /// document for it to match.
        /// </summary>
        private static readonly string[]               FieldsToMatch = new[]{"VersForm", "KND"};
        /// <summary>
        /// These are defaults copied by the constructor; changing them after Instance exists does
        /// not affect that instance.
        /// </summary>
        public static NamespaceManagerMode NamespaceManagerModeParam = NamespaceManagerMode.Classic;
        public static Boolean        TryFixWrongFnsEncodingParam     = false;
        private static Encoding       Encoding1251     = Encoding.GetEncoding(1251);
        protected NamespaceManagerMode NamespaceManagerMode;
        protected Boolean              TryFixWrongFnsEncoding;
        private readonly Lazy<List<DocumentDefinition>>    _definitions;
        private static readonly Regex                      RemoveNamespacesFromXPathRegex = new Regex("='[A-zА-я0-9]+:");
        private const           string                     RemoveNamespacesFromXPathPReplacement = "='";
        protected List<DocumentDefinition> Definitions
        {
            get { return _definitions.Value; }
        }
        /// <summary>
        /// Descriptor order is kept, and matching later tries the definitions in that order.
        /// </summary>
        private List<DocumentDefinition> CreateDocumentDefinitions()
        {
            var definitions = new List<DocumentDefinition>();
            foreach (XmlNode node in GetIdentificateDescriptor().SelectNodes("./documents/document"))
            {
                definitions.AddRange(DocumentDefinition.BuildDocumentDefinition(node, NamespaceManagerMode));
            }
            return definitions;
        }

        /// <summary>
        /// Virtual, so a subclass can load the descriptor from another source; the default opens
        /// identificate.xml and throws if the file cannot be opened.
        /// </summary>
        protected virtual XmlDocument GetIdentificateDescriptor()
        {
            var descriptor = new XmlDocument();
            using (var descriptorStream = new FileStream(ResourceGetter.Get(ConfigurationFileName), FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var descriptorReader = new StreamReader(descriptorStream))
            {
                descriptor.Load(descriptorReader);
            }

            return descriptor;
        }

        protected KndVersionIdentificateManager()
        {
            // The factory reads NamespaceManagerMode, which is assigned on the next line. That
            // works only because Lazy defers the call until Definitions is first read, and
            // ExecutionAndPublication runs it once even when several threads read at the same
            // time.
            _definitions = new Lazy<List<DocumentDefinition>>(CreateDocumentDefinitions, LazyThreadSafetyMode.ExecutionAndPublication);
            this.NamespaceManagerMode = NamespaceManagerModeParam;
            TryFixWrongFnsEncoding = TryFixWrongFnsEncodingParam;
        }

        private static KndVersionIdentificateManager _instance;

        public static KndVersionIdentificateManager Instance
        {
            get { return _instance ?? (_instance = new KndVersionIdentificateManager()); }
        }

        /// <summary>
        /// A parsed file body whose values are looked up by path; CheckDocumentStructureMatch fills
        /// in Definition when a definition matches.
        /// </summary>
        public abstract class DocumentStructure
        {
            public abstract string GetFieldValue(string path);

            public string GetParamValue(string paramName)
            {
                // A structure built directly rather than returned by GetDocumentStructure has no
                // definition attached, so reading a parameter from it throws.
                if (Definition == null)
                {
                    throw new Exception("Отсутствует описатель этого типа файла");
                }

                return Definition.GetDocumentParameter(this, paramName);
            }

            public DocumentDefinition Definition { get; set; }
        }

        public class XmlDocumentStructure : DocumentStructure
        {
            private readonly XPathNavigator     _document;

            /// <summary>
            /// If the body does not parse and tryFixWrongFnsEncoding is set, it is re-encoded by
            /// RepairWrongFnsEncoding and parsed once more; a failure of that second parse
            /// propagates.
            /// </summary>
            public XmlDocumentStructure(byte[] fileBody, Boolean removeNamespaces, Boolean tryFixWrongFnsEncoding)
            {
                try
                {

                    _document = BuildStructure(fileBody, removeNamespaces);
                }
                catch (XmlException)
                {
                    if (tryFixWrongFnsEncoding)
                    {
                        _document = BuildStructure(RepairWrongFnsEncoding(fileBody), removeNamespaces);
                    }
                    else
                    {
                        throw;
                    }
                }
            }

            private static XPathNavigator BuildStructure(byte[] fileBody, bool removeNamespaces)
            {
                // With Namespaces false the reader does no namespace processing, so a name such as
                // ns:Root stays a literal element name. With true, prefixes resolve and
                // RemoveAllNamespaces then strips them. A null XmlResolver stops external
                // resources from being fetched.
                using (var ms = new MemoryStream(fileBody))
                using (var reader = new XmlTextReader(ms) {Namespaces = removeNamespaces, XmlResolver = null})
                {
                    var xmlDocument = new XmlDocument();
                    xmlDocument.Load(reader);
                    if (removeNamespaces)
                    {
                        xmlDocument = RemoveAllNamespaces(xmlDocument);
                    }

                    return xmlDocument.CreateNavigator();
                }
            }

            /// <summary>
            /// Reads the body as UTF-16 text and rewrites every encoding="..." occurrence to
            /// windows-1251. It then drops a leading U+FEFF and encodes the text in code page 1251,
            /// so the declaration agrees with the bytes parsed next.
            /// </summary>
            private byte[] RepairWrongFnsEncoding(Byte[] body)
            {
                var encoding = Encoding.GetEncoding("utf-16");
                String xmlText = encoding.GetString(body);
                const String replacement = "encoding=\"windows-1251\"";
                String processedXml = Regex.Replace(xmlText, "encoding=\\\"[^\"]*\\\"", replacement);
                return Encoding1251.GetBytes(processedXml.TrimStart('\uFEFF'));
            }

            /// <summary>
            /// Removes namespace declaration attributes from every element below the root and
            /// renames every element, the root included, to its local name; attribute names are
            /// left as they are.
            /// </summary>
            public static XmlDocument RemoveAllNamespaces(XmlDocument document)
            {
                XDocument xdocument;
                using (var reader = new XmlNodeReader(document))
                {
                    xdocument = XDocument.Load(reader);
                }

                xdocument.Root.Descendants().Attributes().Where(x => x.IsNamespaceDeclaration).Remove();
                foreach (var element in xdocument.Descendants())
                {
                    element.Name = element.Name.LocalName;
                }

                var cleanDocument = new XmlDocument();
                using (var reader = xdocument.CreateReader())
                {
                    cleanDocument.Load(reader);
                }
                return cleanDocument;
            }

            /// <summary>
            /// An expression that evaluates to a string, such as string(...), returns that string.
            /// Otherwise the first selected node answers: an attribute gives its value and any
            /// other node its inner markup, and no match gives null.
            /// </summary>
            public override string GetFieldValue(string path)
            {
                var xpathResult = _document.Evaluate(path);
                if (xpathResult is string)
                {
                    return xpathResult as string;
                }

                var xPathNavigator = _document.SelectSingleNode(path);
                if ((xPathNavigator == null) || !xPathNavigator.IsNode)
                {
                    return null;
                }

                if (xPathNavigator.NodeType != XPathNodeType.Attribute)
                {
                    return xPathNavigator.InnerXml;
                }

                return xPathNavigator.Value;
            }
        }

        /// <summary>
        /// Holds key/value pairs read line by line from a text body decoded as code page 866. Each
        /// line is read by the first of three patterns it matches, and lines matching none are
        /// skipped. For a repeated key the first value is kept.
        /// </summary>
        public class TxtDocumentStructure : DocumentStructure
        {
            private static readonly Regex               FnsTxtRegEx = new Regex(@"[А-я]+\:[^\:]*");
            private static readonly Regex PfrTxtRegEx     = new Regex(@"\""[А-я]+\"",.*");
            private static readonly Regex               CsvRegEx    = new Regex(@"([А-я]+=\""[^\""]*\"",)*[А-я]+=\""[^\""]*\""");
            private readonly IDictionary<String, String> _values     = new Dictionary<String, String>();

            public TxtDocumentStructure(byte[] fileBody)
            {
                using (var ms = new MemoryStream(fileBody))
                using (TextReader reader = new StreamReader(ms, Encoding.GetEncoding(866)))
                using (var stringReader = new StringReader(reader.ReadToEnd()))
                {
                    String line;
                    while ((line = stringReader.ReadLine()) != null)
                    {
                        // For a Cyrillic key followed by a colon, the key is the text before the
                        // first colon and the value runs up to the next colon, so Абв:1:2 stores
                        // Абв → 1.
                        if (FnsTxtRegEx.IsMatch(line))
                        {
                            var lineValues = line.Split(':');
                            if (!_values.ContainsKey(lineValues[0]))
                            {
                                _values.Add(lineValues[0], lineValues[1]);
                            }
                        }
                        else if (CsvRegEx.IsMatch(line))
                        {
                            // For key="value" pairs, the line is turned back into its 866 bytes
                            // and decoded as code page 1251. It is then split at commas and at
                            // each part's first '=', and the quotes are trimmed, so К="a",Л="b"
                            // stores К → a and Л → b.
                            String[] parts = Encoding1251.GetString(Encoding.GetEncoding(866).GetBytes(line)).Split(',');
                            foreach (String part in parts)
                            {
                                if (part.Contains("="))
                                {
                                    var codePair = part.Split('=');
                                    if (!_values.ContainsKey(codePair[0]))
                                    {
                                        _values.Add(codePair[0], codePair[1].Trim('"'));
                                    }
                                }
                            }
                        }
                        else if (PfrTxtRegEx.IsMatch(line))
                        {
                            // For a quoted Cyrillic word followed by a comma, the first field
                            // without its quotes becomes both key and value, so "Абв",1 stores Абв
                            // → Абв.
                            String PfrName = line.Split(',')[0].Trim('"');
                            if (!_values.ContainsKey(PfrName))
                            {
                                _values.Add(PfrName, PfrName);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Here the path is an exact dictionary key, not XPath.
            /// </summary>
            public override string GetFieldValue(string path)
            {
                if (_values.ContainsKey(path))
                {
                    return _values[path];
                }
                return null;
            }
        }

        public virtual DocumentStructure GetDocumentStructure(byte[] fileBody, Boolean isXml)
        {
            return GetDocumentStructure(fileBody, isXml, null);
        }
        
        protected virtual DocumentStructure BuildXmlDocumentStructure(byte[] fileBody, bool removeNamespace)
        {
            return new XmlDocumentStructure(fileBody, removeNamespace, TryFixWrongFnsEncoding);
        }

        /// <summary>
        /// Text bodies are tried only as TxtDocumentStructure. For XML, Classic parses with
        /// prefixed names kept as literal names and Advanced parses with namespaces stripped; in
        /// Both mode the second parse runs only if the first finds nothing. Null means no
        /// definition matched.
        /// </summary>
        public DocumentStructure GetDocumentStructure(byte[] fileBody, Boolean isXml, Boolean? isFormated)
        {
            DocumentStructure document;
            if (!isXml)
            {
                if ((document = CheckDocumentStructureMatch(new TxtDocumentStructure(fileBody), isFormated)) != null)
                {
                    return document;
                }
            }
            else
            {
                if (NamespaceManagerMode.IsClassic())
                {
                    if ((document = CheckDocumentStructureMatch(BuildXmlDocumentStructure(fileBody, false), isFormated)) != null)
                    {
                        return document;
                    }
                }

                if (NamespaceManagerMode.IsAdvanced())
                {
                    if ((document = CheckDocumentStructureMatch(BuildXmlDocumentStructure(fileBody, true), isFormated)) != null)
                    {
                        return document;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first matching definition in descriptor order, after attaching it to the
        /// structure.
        /// </summary>
        private DocumentStructure CheckDocumentStructureMatch(DocumentStructure structure, Boolean? isFormated)
        {
            foreach (var definition in Definitions.Where(definition => definition.IsDocumentMatches(structure, isFormated)))
            {
                structure.Definition = definition;
                return structure;
            }

            return null;
        }

        private static String RemoveNamespacesFromXPath(string input)
        {
            return RemoveNamespacesFromXPathRegex.Replace(input, RemoveNamespacesFromXPathPReplacement);
        }

        private static Boolean IsPathContainsNamespaces(string input)
        {
            return RemoveNamespacesFromXPathRegex.IsMatch(input);
        }
        /// <summary>
        /// Built from one document node: whether it describes XML or text, whether it is the
        /// default format (custom not "true"), and its param fields keyed by name.
        /// </summary>
        public class DocumentDefinition : ICloneable
        {
            private Boolean                                                       _isXml;
            private Boolean                                                       _isFnsFormat;
            private Dictionary<String, FieldDefinition>                           _fields;

            /// <summary>
            /// This is a value type, so an entry read from the dictionary is a copy and must be
            /// written back after it is changed.
            /// </summary>
            private struct FieldDefinition
            {
                public string Path          { get; set; }
                public string DesiredValue  { get; set; }
                public string Value         { get; set; }
            }

            private DocumentDefinition()
            {
                _isXml       = false;
                _isFnsFormat = true;
                _fields      = new Dictionary<string, FieldDefinition>();
            }

            /// <summary>
            /// Builds a new field dictionary, so rewriting paths on the copy leaves the original
            /// unchanged.
            /// </summary>
            public object Clone()
            {
                return new DocumentDefinition
                {
                    _isXml       = _isXml,
                    _isFnsFormat = _isFnsFormat,
                    _fields      = _fields.Select(f => new KeyValuePair<String, FieldDefinition>(f.Key, Clone(f.Value))).ToDictionary(d => d.Key, d => d.Value)
                };
            }

            private FieldDefinition Clone(FieldDefinition fieldDefinition)
            {
                return new FieldDefinition
                {
                    DesiredValue = fieldDefinition.DesiredValue,
                    Path         = fieldDefinition.Path,
                    Value        = fieldDefinition.Value
                };
            }

            /// <summary>
            /// Each param becomes a field, and a repeated name makes Dictionary.Add throw. Classic
            /// returns the definition as read. Advanced also returns it when no path holds a
            /// prefixed literal, and otherwise a copy with the prefixes removed. In Both mode that
            /// gives the original plus the copy, or only the original.
            /// </summary>
            public static IList<DocumentDefinition> BuildDocumentDefinition(XmlNode node, NamespaceManagerMode namespaceManagerMode)
            {
                var definition = new DocumentDefinition();
                if ((node.Attributes["type"] != null) && (node.Attributes["type"].Value == "xml"))
                {
                    definition._isXml = true;
                }
                if ((node.Attributes["custom"] != null) && (node.Attributes["custom"].Value == "true"))
                {
                    definition._isFnsFormat = false;
                }
                Boolean containsNamspaces        = false;
                Boolean loadAdvancedDefinitions = namespaceManagerMode.IsAdvanced();

                foreach (XmlNode param in node.SelectNodes("./param"))
                {
                    var field = default(FieldDefinition);
                    string name = string.Empty;

                    if (param.Attributes["name"] != null)
                    {
                        name = param.Attributes["name"].Value;
                    }
                    if (param.Attributes["path"] != null)
                    {
                        field.Path = param.Attributes["path"].Value;
                    }
                    if (loadAdvancedDefinitions)
                    {
                        containsNamspaces |= IsPathContainsNamespaces(field.Path);
                    }

                    if (param.Attributes["desiredvalue"] != null)
                    {
                        field.DesiredValue = param.Attributes["desiredvalue"].Value;
                    }
                    field.Value = param.Attributes["value"] != null ? param.Attributes["value"].Value : null;

                    definition._fields.Add(name, field);
                }

                var definitions = new List<DocumentDefinition>();
                if (namespaceManagerMode.IsClassic())
                {
                    definitions.Add(definition);
                }

                if (namespaceManagerMode.IsAdvanced())
                {
                    if (!containsNamspaces)
                    {
                        if (definitions.Count == 0)
                        {
                            definitions.Add(definition);
                        }
                    }
                    else
                    {
                        var copy = (DocumentDefinition) definition.Clone();
                        // The keys are copied to a list first because assigning to the dictionary
                        // while enumerating its key collection would throw.
                        foreach (var field in copy._fields.Keys.Select(item => (string) item.Clone()).ToList())
                        {
                            FieldDefinition tempDefinition = copy._fields[field];
                            tempDefinition.Path = RemoveNamespacesFromXPath(tempDefinition.Path);
                            copy._fields[field] = tempDefinition;
                        }

                        definitions.Add(copy);
                    }
                }
                return definitions;
            }

            /// <summary>
            /// Runtime types are compared exactly, so a subclass of either structure passes both
            /// type checks. A non-null isFormated must equal _isFnsFormat. Then each required field
            /// must resolve to non-null and, if it has a desiredvalue, equal it exactly: 5.01
            /// accepts 5.01 but not 5.02.
            /// </summary>
            public Boolean IsDocumentMatches(DocumentStructure document, Boolean? isFormated)
            {
                if ((document.GetType() == typeof (TxtDocumentStructure)) && _isXml)
                {
                    return false;
                }

                if ((document.GetType() == typeof (XmlDocumentStructure)) && !_isXml)
                {
                    return false;
                }

                if ((isFormated != null) && (isFormated != _isFnsFormat))
                {
                    return false;
                }

                foreach (string fieldName in FieldsToMatch)
                {
                    if (!_fields.ContainsKey(fieldName))
                    {
                        return false;
                    }
                    FieldDefinition field = _fields[fieldName];
                    if (document.GetFieldValue(field.Path) == null)
                    {
                        return false;
                    }
                    if(!String.IsNullOrEmpty(field.DesiredValue) && !String.Equals(document.GetFieldValue(field.Path), field.DesiredValue))
                    {
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// Returns an empty string when the name is undefined or its path finds nothing.
            /// Otherwise a fixed value attribute wins: a param with value X returns X whenever its
            /// path resolves.
            /// </summary>
            public string GetDocumentParameter(DocumentStructure document, string fieldName)
            {
                if (!_fields.ContainsKey(fieldName))
                {
                    return string.Empty;
                }

                var field = _fields[fieldName];

                string documentValue = document.GetFieldValue(field.Path);
                if (documentValue == null)
                {
                    return string.Empty;
                }

                if (!string.IsNullOrEmpty(field.Value))
                {
                    return field.Value;
                }
                
                return documentValue;
            }
        }
    }
}
