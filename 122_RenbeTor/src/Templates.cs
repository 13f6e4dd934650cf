/*
 * Holds the deserialized form of a report template: lists of sections, rows and title fields,
 * template settings, and TermId, a comparable identifier for dictionary entries. After
 * XmlSerializer fills the objects, the UpdateInternalLinks methods must run from the top down so
 * that each list and item gets its owner reference. Lookups such as OwnerTemplate, GetDictionary
 * and Dictionary read through those links. Rows work out, for a given year and period, which
 * columns accept input or dictionary values. They do this by combining section columns, their
 * default cells, per-row cell overrides and period clauses evaluated through Rule.
 */
namespace RenbeTor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Serialization;

    #region TemplateSectionList

    /// <summary>
    /// Ordered collection of sections with linear lookup by numeric code; when codes repeat, the
    /// first section with a matching code wins.
    /// </summary>
    [Serializable]
    public class TemplateSectionList : IEnumerable<TemplateSection>
    {
        public IEnumerator<TemplateSection> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        /// <summary>
        /// Takes object, so null or any value that is not a TemplateSection is dropped silently
        /// instead of throwing.
        /// </summary>
        public void Add(object obj)
        {
            var item = obj as TemplateSection;
            if (item == null) return; _items.Add(item);
        }

        public bool ContainsCode(int code)
        {
            foreach (var item in _items) if (item.Code == code) return true; return false;
        }

        public TemplateSection GetByCode(int code)
        {
            foreach (var item in _items) if (item.Code == code) return item; return null;
        }

        /// <summary>
        /// Sets the owner template, then pushes it to every section, so it has to run before
        /// anything reads a section's template links.
        /// </summary>
        internal void UpdateInternalLinks(Template Template)
        {
            OwnerTemplate = Template;    foreach (var item in this) item.UpdateInternalLinks(Template);
        }

        public Template OwnerTemplate { get; set; }

        public int Count { get { return _items.Count;} }
        public TemplateSection this[int index] { get { return _items[index]; } }

        private readonly List<TemplateSection> _items = new List<TemplateSection>();
    }

    #endregion

    #region TemplateSectionRow

    /// <summary>
    /// One row of a template section, read from a "row" element; its cells override the column
    /// defaults for this row only.
    /// </summary>
    [XmlRoot("row")]
    public class TemplateSectionRow
    {
        /// <summary>
        /// Dereferences OwnerSection, so it throws until UpdateInternalLinks has set the section.
        /// </summary>
        [XmlIgnore]
        public Template OwnerTemplate { get { return OwnerSection.OwnerTemplate; } }

        [XmlIgnore]
        public TemplateSection OwnerSection { get; set; }

        [XmlElement("cell")]
        public TemplateSectionCellList Cells { get; set; }

        [XmlIgnore]
        public int? Code { get; private set; } // Будет null, если код не является числом (например, "Итого").

        /// <summary>
        /// The raw "code" attribute is kept as given; Code is assigned only when the text parses as
        /// an int, so "12" gives 12, while a text code leaves Code as it was (null on a new row).
        /// </summary>
        [XmlAttribute("code")]
        public string CodeSurrogate
        {
            get { return _codeSurrogate; }
            set
            {
                _codeSurrogate = value;
                int tmp;
                if (string.IsNullOrEmpty(_codeSurrogate) || !int.TryParse(_codeSurrogate, out tmp)) return;
                Code = tmp;
            }
        }

        [XmlAttribute("type")]
        public TemplateSectionRowType RowType { get; set; }

        /// <summary>
        /// Comma-separated column codes that this row treats as specific. On set, each piece is
        /// trimmed, so " 3, 5 " becomes ["3","5"], and the getter writes it back as "3,5". Null or
        /// empty text clears the list, giving SpecificColumnCount 0.
        /// </summary>
        [XmlAttribute("grv")]
        public string KeyColumnCodes
        {
            get
            {
                return _specifics == null ? null : string.Join(",", _specifics);
            }
            set
            {
                _specifics = string.IsNullOrEmpty(value) ? null : value.Split(new [] { ',' });
                if (_specifics == null) return;
                for (var i = 0; i < _specifics.Length; i++) _specifics[i] = _specifics[i].Trim();
            }
        }

        [XmlIgnore]
        public string[] Specifics
        {
            get { return _specifics; }
        }

        [XmlIgnore]
        public int SpecificColumnCount
        {
            get { return _specifics != null ? _specifics.Length : 0; }
        }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("pr_inp")]
        public string InactiveClause { get; set; }

        /// <summary>
        /// Case-insensitive ordinal match of the trimmed name against the list; name must not be
        /// null, since Trim runs before the empty-list check.
        /// </summary>
        public bool ContainsSpecifics(string name)
        {
            var normalized = name.Trim();
            if (_specifics == null) return false;
            foreach (var num in _specifics) if (string.Compare(num, normalized, StringComparison.OrdinalIgnoreCase) == 0) return true;
            return false;
        }

        /// <summary>
        /// A missing list or an out-of-range index yields null rather than an exception.
        /// </summary>
        public string GetSpecificColumn(int index)
        {
            return (_specifics == null || index < 0 || index >= _specifics.Length) ? null : _specifics[index];
        }

        /// <summary>
        /// Returns the position of the trimmed code in the specifics list, compared
        /// case-insensitively, or -1 for a null, blank or absent code; both HasSpecificColumn
        /// overloads rely on it.
        /// </summary>
        public int GetSpecificIndex(string code)
        {
            if (_specifics == null || string.IsNullOrEmpty(code)) return -1;
            code = code.Trim();
            if (code == string.Empty) return -1;
            for (var i = 0; i < _specifics.Length; i++) if (string.Compare(_specifics[i], code, StringComparison.OrdinalIgnoreCase) == 0) return i; return -1;
        }

        public bool HasSpecificColumn(string columnCode)
        {
            return GetSpecificIndex(columnCode) >= 0;
        }

        public bool HasSpecificColumn(TemplateSectionColumn column)
        {
            return HasSpecificColumn(column.Code);
        }

        /// <summary>
        /// Only SingleInput and MultipleInput rows return codes, and none when the row's own period
        /// clause evaluates to RunResult.True for the given year and period. Candidates come from
        /// section columns that pass isInputColumn. The row's cells can then only remove a code,
        /// never add one. Example: columns A and B pass, and the row has a Forbidden cell for B, so
        /// the result is [A].
        /// </summary>
        public List<string> GetInputColumnsCodes(int year, int periodNumber)
        {
            var codes = new List<string>();
            if (RowType != TemplateSectionRowType.SingleInput && RowType != TemplateSectionRowType.MultipleInput) return codes;
            var periodSource = new PeriodCheckSource(year, periodNumber);
            if (!string.IsNullOrEmpty(InactiveClause) && (new Rule(InactiveClause, GrammarType.PeriodClause)).Run(periodSource, null, true) == RunResult.True) return codes;
            foreach (var item in OwnerSection.Columns) if (item.ColumnType != TemplateSectionColumnType.None && isInputColumn(item, periodSource)) codes.Add(item.Code);
            foreach (var item in Cells) if (codes.Contains(item.ColumnCode) && !isInputCell(item, periodSource)) codes.Remove(item.ColumnCode);
            return codes;
        }

        /// <summary>
        /// A column is input when its type is not None, its period clause is not RunResult.True,
        /// and its default cell, if any, is not Forbidden. A Specific column must also have its
        /// code in this row's specifics list.
        /// </summary>
        private bool isInputColumn(TemplateSectionColumn col, PeriodCheckSource periodSource)
        {
            var result = col.ColumnType != TemplateSectionColumnType.None;
            if (result && !string.IsNullOrEmpty(col.InactiveClause)) result = !((new Rule(col.InactiveClause, GrammarType.PeriodClause)).Run(periodSource, null, true) == RunResult.True);
            if (result && col.DefaultCell != null) result = col.DefaultCell.InputType != TemplateSectionCellInputType.Forbidden;
            if (result && col.ColumnType == TemplateSectionColumnType.Specific) result = HasSpecificColumn(col.Code);
            return result;
        }

        /// <summary>
        /// Cell-level version of the same test: a Forbidden cell fails at once, otherwise the
        /// cell's own clause and the Specific-column rule apply. The cell's Column link must
        /// already be set.
        /// </summary>
        private bool isInputCell(TemplateSectionCell cell, PeriodCheckSource periodSource)
        {
            var result = cell.InputType != TemplateSectionCellInputType.Forbidden;
            if (result)
            {
                if (!string.IsNullOrEmpty(cell.InactiveClause)) result = !((new Rule(cell.InactiveClause, GrammarType.PeriodClause)).Run(periodSource, null, true) == RunResult.True);
                if (result && cell.Column.ColumnType == TemplateSectionColumnType.Specific) result = HasSpecificColumn(cell.ColumnCode);
            }

            return result;
        }

        /// <summary>
        /// Same filtering as GetInputColumnsCodes but without the row type check. A column counts
        /// only if its default cell names a dictionary, and a cell that is not input or has no
        /// dictionary removes the code.
        /// </summary>
        public List<string> GetDictionaryColumnsCodes(int year, int periodNumber)
        {
            var codes = new List<string>();
            var periodSource = new PeriodCheckSource(year, periodNumber);
            if (!string.IsNullOrEmpty(InactiveClause) && (new Rule(InactiveClause, GrammarType.PeriodClause)).Run(periodSource, null, true) == RunResult.True) return codes;
            foreach (var item in OwnerSection.Columns) if (item.ColumnType != TemplateSectionColumnType.None && isInputColumn(item, periodSource) && (item.DefaultCell != null) && (item.DefaultCell.Dictionary != null)) codes.Add(item.Code);
            foreach (var item in Cells) if (codes.Contains(item.ColumnCode) && (!isInputCell(item, periodSource) || (item.Dictionary == null))) codes.Remove(item.ColumnCode);
            return codes;
        }

        #region GetDictionaryId

        /// <summary>
        /// A cell in this row for the column wins even when its DictionaryId is empty. The column's
        /// default cell is consulted only when the row has no such cell, and string.Empty comes
        /// back when neither exists.
        /// </summary>
        public string GetDictionaryId(string columnCode)
        {
            var result = string.Empty;
            var cell = Cells.GetByCode(columnCode);
            if(cell != null)
            {
                result = cell.DictionaryId;
            }
            else
            {
                var col = OwnerSection.Columns.GetByCode(columnCode);
                if (col != null && col.DefaultCell != null) result = col.DefaultCell.DictionaryId;
            }

            return result;
        }

        #endregion

        #region GetDictionary

        /// <summary>
        /// Resolves the id through the owner template's dictionary list, so it needs the links set
        /// by UpdateInternalLinks.
        /// </summary>
        public TemplateDictionary GetDictionary(string columnCode)
        {
            return OwnerTemplate.Dictionaries.GetById(GetDictionaryId(columnCode));
        }

        #endregion

        #region GetMasterDictionaries

        /// <summary>
        /// Null when no dictionary resolves for the column, otherwise the masters reported by that
        /// dictionary.
        /// </summary>
        public List<TemplateDictionary> GetMasterDictionaries(string columnCode)
        {
            var dic = GetDictionary(columnCode);
            return dic != null ? dic.GetMasters() : null;
        }

        #endregion

        #region GetMasterColumns

        /// <summary>
        /// Scans every section column and keeps those whose resolved dictionary is one of the
        /// masters of this column's dictionary. Returns null when that column has no dictionary and
        /// an empty list when no column matches.
        /// </summary>
        public List<TemplateSectionColumn> GetMasterColumns(string columnCode)
        {
            var masterDicList = GetMasterDictionaries(columnCode);
            if (masterDicList == null) return null;
            var list = new List<TemplateSectionColumn>();
            
            foreach (var item in OwnerSection.Columns)
            {
                if (masterDicList.Contains(GetDictionary(item.Code))) list.Add(item);
            }
            return list;
        }

        #endregion


        /// <summary>
        /// Sets the owner section, then rejects the row if two cells share a column code. The first
        /// dictionary records codes already seen and the second collects each repeated code once,
        /// so codes 1, 2, 1, 1 report only "1" in the FormatException. Cells are linked only after
        /// the check passes.
        /// </summary>
        internal void UpdateInternalLinks(TemplateSection section)
        {
            OwnerSection = section; var repeatedCodes = new Dictionary<string, string>(); var duplicatedCodes = new Dictionary<string, string>();
            foreach (var item in Cells)
            {
                if (!duplicatedCodes.ContainsKey(item.ColumnCode)) duplicatedCodes.Add(item.ColumnCode, string.Empty); 
                else if (!repeatedCodes.ContainsKey(item.ColumnCode)) repeatedCodes.Add(item.ColumnCode, string.Empty);
            }

            if (repeatedCodes.Count > 0)
            {
                var arr = new string[repeatedCodes.Keys.Count];
                repeatedCodes.Keys.CopyTo(arr, 0);
                throw new FormatException(string.Format("В строке {0}, секции {1} содержатся одинаковые ячейки с кодами колонок {2}", Code, section.Code, string.Join(", ", arr)));
             }
            Cells.UpdateInternalLinks(this);
        }

        #region Private

        private string[] _specifics;
        private string _codeSurrogate;

        [XmlAttribute("nb")]
        public string _Nb { get; set; }

        [XmlAttribute("id")]
        public string _Id { get; set; }

        #endregion
    }

    /// <summary>
    /// Row collection of a section with the same object-typed Add and first-match lookup; rows
    /// whose Code is null never match ContainsCode or GetByCode.
    /// </summary>
    public class TemplateSectionRowList : IEnumerable<TemplateSectionRow>
   {
       public IEnumerator<TemplateSectionRow> GetEnumerator()
       {
           return _items.GetEnumerator();
       }

       IEnumerator IEnumerable.GetEnumerator()
       {
           return _items.GetEnumerator();
       }

       public void Add(object obj)
       {
          var item = obj as TemplateSectionRow;
          if (item == null) return; _items.Add(item);
       }

        public bool ContainsCode(int code)
       {
           foreach (var item in _items) if (item.Code == code) return true; return false;
       }

        public TemplateSectionRow GetByCode(int code)
       {
           foreach (var item in _items) if (item.Code == code) return item; return null;
       }

        public TemplateSection OwnerSection { get; set; }

        /// <summary>
        /// Sets the owner section on the list and each row; a row with duplicate cell column codes
        /// throws from here.
        /// </summary>
        internal void UpdateInternalLinks(TemplateSection owner)
        {
            OwnerSection = owner; foreach (var item in _items) item.UpdateInternalLinks(owner);
        }

        [XmlIgnore]
        public int Count { get { return _items.Count;} }

        [XmlIgnore]
        public TemplateSectionRow this[int index] { get { return _items[index]; } }

        private readonly List<TemplateSectionRow> _items = new List<TemplateSectionRow>();
    }

    #endregion

    #region TemplateSettings

    /// <summary>
    /// Template-wide flags. The constructor defaults Sign and NotEmpty to true and Validation to
    /// Always, so elements absent from the XML keep those values.
    /// </summary>
    public class TemplateSettings
    {
        [XmlIgnore]
        public Template OwnerTemplate { get; set; }

        [XmlElement("sign")]
        public  bool Sign { get; set; }

        [XmlIgnore]
        public TemplateValidation Validation { get; set; }

        [XmlElement("validation")]
        public string ValidationSurrogate
        {
            get { return Validation.ToString(); }
            // Empty text keeps the current value; other text is parsed case-insensitively by enum
            // name, and Enum.Parse throws for an unknown name.
            set
            {
                if (string.IsNullOrEmpty(value)) return;
                Validation = (TemplateValidation)Enum.Parse(typeof(TemplateValidation), value, true);
            }
        }

        [XmlElement("notEmpty")]
        public bool NotEmpty { get; set; }

        public TemplateSettings()
        {
            Sign = true;
            Validation = TemplateValidation.Always;
            NotEmpty = true;
        }
    }

    #endregion

    #region TemplateTitleItem

    /// <summary>
    /// A title-page field definition; its dictionary is resolved lazily through the owner template
    /// that UpdateInternalLinks sets.
    /// </summary>
    public class TemplateTitleItem
    {
        [XmlAttribute("field")]
        public string FieldId
        {
            get { return _fieldId; }
            // Null, empty or whitespace-only ids throw; the stored id is trimmed.
            set
            {
                if (string.IsNullOrEmpty(value)) throw new Exception("В шаблоне задано титульное поле без идентификатора");
                _fieldId = value.Trim(); if (string.IsNullOrEmpty(_fieldId)) throw new Exception("В шаблоне задано титульное поле без идентификатора");
            }
        }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("dic")]
        public string DictionaryId { get; set; }

        [XmlIgnore]
        public TemplateDictionary Dictionary
        {
            // The cached dictionary is looked up again whenever its Id differs from DictionaryId.
            // With no owner template or no DictionaryId, no lookup happens and the cached value,
            // possibly null, is returned.
            get
            {
                if ((_dictionary == null || _dictionary.Id != DictionaryId) && !string.IsNullOrEmpty(DictionaryId) 
                    && !string.IsNullOrEmpty(DictionaryId) && OwnerTemplate != null) _dictionary = OwnerTemplate.Dictionaries.GetById(DictionaryId);
                return _dictionary;
            }
        }

        [XmlIgnore]
        public Template OwnerTemplate { get; set; }

        #region Private

        private TemplateDictionary _dictionary;
        private string _fieldId;

        #endregion

        internal void UpdateInternalLinks(Template Template)
        {
            OwnerTemplate = Template;
        }
    }

    public class TemplateTitleItemList : IEnumerable<TemplateTitleItem>
    {
        public IEnumerator<TemplateTitleItem> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        public void Add(object obj)
        {
            var item = obj as TemplateTitleItem;
            if (item == null)return;_items.Add(item);
        }

        internal void UpdateInternalLinks(Template Template)
        {
            OwnerTemplate = Template;foreach (var item in _items) item.UpdateInternalLinks(Template);
        }

        public Template OwnerTemplate { get; set; }

        public TemplateTitleItem this[int index] { get { return _items[index]; } }

        /// <summary>
        /// Null or blank ids return null; the argument is compared case-insensitively but as
        /// passed, while FieldId is stored trimmed.
        /// </summary>
        public TemplateTitleItem this[string fieldId]
        {
            get { if (string.IsNullOrEmpty((fieldId ?? string.Empty).Trim())) return null;foreach (var item in _items) if (string.Compare(item.FieldId, fieldId, StringComparison.OrdinalIgnoreCase) == 0) return item; return null;}
        }

        public int Count { get { return _items.Count; } }
        private readonly List<TemplateTitleItem> _items = new List<TemplateTitleItem>();
    }

    #endregion

    /// <summary>
    /// Plain key and value pair with a parameterless constructor.
    /// </summary>
    public class TermData
    {

        public string Key { get; set; }

        public string Value { get; set; }

        public TermData() { }

        public TermData(string key, string value)
        {
            Key = key; Value = value;
        }
    }

    /// <summary>
    /// Identifier of a dictionary entry, stored in one of three forms chosen from the text: a
    /// digit-only string as a number, a dotted numeric path as an int array, and anything else as
    /// an interned string. Leading zeros are kept by prefixing each number with "1", so equality,
    /// ordering and hashing treat "07" and "7" as different values.
    /// </summary>
    public class TermId : IEquatable<TermId>, IComparable<TermId>
    {

       private enum ValueType
        {
           String,
           Long,
           IntArray
        }

        /// <summary>
        /// Matches two or more dot-separated digit groups, optionally ended by one group of
        /// letters, e.g. "1.2", "01.2.3" or "1.2.a".
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex ArrayPattern = new System.Text.RegularExpressions.Regex(@"^\d+\.\d+(\.\d+)*(\.\p{L}+)?$");
        private const string LEADING_ZERO_HOLDER = "1";
        private const char INT_ARRAY_DELIMITER = '.';

        private readonly ValueType _valueType;
        private readonly long? _lId;
        private readonly string _sId;
        private readonly int[] _aiId;

        public TermId() { _valueType = ValueType.String; _sId = string.Empty; }

        public TermId(string value)
        {
            _sId = string.Empty; long tmpL;
            if(!string.IsNullOrEmpty(value) && long.TryParse(value, NumberStyles.None, null, out tmpL)) 
            {
                // NumberStyles.None accepts digits only, so "007" is stored as 1007 and ToString
                // drops the leading 1. For a 19-digit input that fits a long, the prefixed text
                // exceeds the long range and long.Parse throws.
                _lId = tmpL >= 0 ? long.Parse(LEADING_ZERO_HOLDER + value) : tmpL; _valueType = ValueType.Long;
            }
            else if (!string.IsNullOrEmpty(value) && ArrayPattern.IsMatch(value))
            {
                var rawIdParts = value.Split(INT_ARRAY_DELIMITER);_aiId = new int[rawIdParts.Length];
                for (var i = 0; i < rawIdParts.Length; i++)
                {
                    // Example "01.2.a": the parts become 101 and 12, and "1a" fails to parse, so
                    // "a" is kept as the suffix. A part that fails anywhere but last throws; a
                    // last part too large for an int is kept as text too.
                    if (!int.TryParse(LEADING_ZERO_HOLDER + rawIdParts[i], out _aiId[i]))
                    {
                        if(i != rawIdParts.Length - 1) throw new Exception("Неверный формат элемента справочника: " + value);
                        _sId = rawIdParts[i];
                    }

                }
                // Drops the last array slot, which only holds the 0 left by the failed parse of
                // the suffix.
                if (!string.IsNullOrEmpty(_sId)) { var tmp = new int[rawIdParts.Length - 1];System.Array.Copy(_aiId, tmp, rawIdParts.Length - 1); _aiId = tmp; }
                _valueType = ValueType.IntArray;
            }
            else { _sId = string.Intern(value ?? string.Empty); _valueType = ValueType.String; }
        }

        public static bool operator ==(TermId a, TermId b)
        {
            return TermId.Equals(a, b);
        }

        public static bool operator !=(TermId a, TermId b)
        {
            return !TermId.Equals(a, b);
        }

        /// <summary>
        /// Orders first by form (String, then Long, then IntArray), then within the form. Prefixed
        /// values make longer digit strings sort later: "9" (19) comes before "10" (110), but "009"
        /// (1009) comes after "10". Arrays compare element by element, then the shorter first, then
        /// the suffix ordinally; other must not be null.
        /// </summary>
        public int CompareTo(TermId other)
        {
            int rs;
            if ((rs = _valueType.CompareTo(other._valueType)) != 0) return rs;
            switch (_valueType)
            {
                case ValueType.String:
                    return string.CompareOrdinal(_sId, other._sId);
                case ValueType.Long:
                    return Nullable.Compare(_lId, other._lId);
                case ValueType.IntArray:
                    for (var i = 0; i < Math.Min(_aiId.Length, other._aiId.Length); i++) { int rsInt; if ((rsInt = _aiId[i].CompareTo(other._aiId[i])) != 0) return rsInt; }
                    int tmpLen; int tmpInt; if ((tmpInt = (tmpLen = _aiId.Length).CompareTo(other._aiId.Length)) != 0) return tmpInt;
                    if ((rs = string.CompareOrdinal(_sId, other._sId)) != 0) return rs;
                    break;
            }

            return rs;
        }

        /// <summary>
        /// Rebuilds the text by removing the "1" prefix from each number, so "007" and "01.2.a"
        /// come back unchanged.
        /// </summary>
        public override string ToString()
        {
            switch (_valueType)
            {
                case ValueType.String:
                    return _sId ?? string.Empty;
                
                case ValueType.Long:
                    if (_lId != null) return _lId.ToString().Remove(0, 1);
                    break;
                
                case ValueType.IntArray:
                    var tmp = new System.Text.StringBuilder();
                    for (var i = 0; i < _aiId.Length; i++)
                    {
                        if (tmp.Length > 0) tmp.Append(INT_ARRAY_DELIMITER); tmp.Append(_aiId[i].ToString().Remove(0, 1));
                    }
                    if (!string.IsNullOrEmpty(_sId)) { tmp.Append(INT_ARRAY_DELIMITER); tmp.Append(_sId); }
                    return tmp.ToString();

            }

            return string.Empty;
        }

        /// <summary>
        /// Forms must match; arrays are equal only with the same length, elements and suffix.
        /// </summary>
        public bool Equals(TermId other)
        {
            if (other == null) return false; if (ReferenceEquals(this, other)) return true; if (this._valueType != other._valueType) return false;
            switch (_valueType)
            {
                case ValueType.String:
                    return _sId.Equals(other._sId);
                    
                case ValueType.Long:
                    return _lId.Equals(other._lId);
                    
                case ValueType.IntArray:
                    if(this._aiId.Length == other._aiId.Length) 
                    {
                        for (var i = 0; i < _aiId.Length; i++) if (!_aiId[i].Equals(other._aiId[i])) return false;return _sId.Equals(other._sId); 
                    }
                    break;
            }
            return false;
        }

        public static bool Equals(TermId a, TermId b)
        {
            return (Object.ReferenceEquals(a, null)) ? Object.ReferenceEquals(b, null) : a.Equals(b);
        }

        /// <summary>
        /// A string argument is parsed into a TermId first, so new TermId("07").Equals("07") is
        /// true; any other non-TermId type is unequal.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj == null || (GetType() != obj.GetType() && !(obj is string))) return false;
            return this.Equals((obj is TermId) ? (TermId)obj : new TermId((string)obj));
        }

        /// <summary>
        /// Combines element hashes with a multiplier that changes per element, so order matters.
        /// Arithmetic wraps silently in the unchecked block, and null elements are skipped.
        /// </summary>
        private static Int32 RsHash(params object[] input)
        {
        unchecked
        {
            const Int32 factor = 378551;
            var prime = 63689;
            var hash = 0;
            foreach (var o in input) if (o != null) { hash = hash * prime + o.GetHashCode(); prime *= factor; }
            return hash;
        }
        }

        /// <summary>
        /// Follows the same forms as Equals; when a suffix exists, the array hash is combined with
        /// the suffix hash by XOR.
        /// </summary>
        public override int GetHashCode()
        {
            switch (_valueType)
            {
                case ValueType.String:
                    return _sId.GetHashCode();

                case ValueType.Long:
                    return _lId.GetHashCode();

                case ValueType.IntArray:
                    if (_aiId == null || _aiId.Length == 0) break;
                   var res = RsHash(_aiId.Cast<object>().ToArray());if (!string.IsNullOrEmpty(_sId)) res = res ^ _sId.GetHashCode();return res;

            }

            return string.Empty.GetHashCode();
        }
    }
}
