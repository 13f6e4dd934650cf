/*
 * Represents one cell of a report row, tied to its row, a template column and a template cell. The
 * template cell is the row's own override for that column or, failing that, the column's default.
 * Cells are made from a template column with its default value, or as a specific cell from a
 * 1-based specific number and a value. A third way reads a "col" XML element, whose code attribute
 * names the column and whose text is the value. The class also builds addresses and maps values
 * through the template dictionary.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace RenbeTor
{
    public class SectionCol : ValueContainer
    {
        internal const string _XML_CODE_ATTRIBUTE_NAME = "code";
        internal const string _XML_ELEMENT_NAME = "col";
        internal const string _XML_SPECIFIC_PREFIX = "s";

        private readonly int _specificIndex;
        private readonly string _columnCode;
        private readonly TemplateSectionColumn _templateColumn;
        private readonly TemplateSectionColumnDefaultCell _templateCell;
        private readonly SectionRow _ownerRow;
        protected List<SectionCol> _masterCells;

        private TemplateDictionaryTermList _filteredTerms;
        /// <summary>
        /// номер специфики, если ячейка содержит значения описанные в шаблоне, как специфика
        /// </summary>
        public int SpecificIndex { get { return _specificIndex; } }

        /// <summary>
        /// Родительский отчёт-ЭВФ
        /// </summary>
        public Report OwnerReport { get { return _ownerRow.OwnerReport; } }

        /// <summary>
        /// Секция отчёта-ЭВФ
        /// </summary>
        public Section OwnerSection { get { return _ownerRow.OwnerSection; } }

        /// <summary>
        /// Строка отчёта-ЭВФ
        /// </summary>
        public SectionRow OwnerRow { get { return _ownerRow; } }

        /// <summary>
        /// Шаблон, описывающий характер и тип ячейки-столбца
        /// </summary>
        public TemplateSectionColumn TemplateColumn { get { return _templateColumn; } }

        /// <summary>
        /// Шаблон, описывающий характер и тип ячейки, заданный переопределением по умолчанию
        /// </summary>
        public TemplateSectionColumnDefaultCell TemplateCell { get { return _templateCell; } }

        /// <summary>
        /// The address has the form "[section][row][column]", and multiline rows append "[][n]"
        /// with the raw sequence number. For example, section 1, row "10", column "3" and sequence
        /// number 1 give "[1][10][3][][1]".
        /// </summary>
        public override string Address
        {
            get
            {
                StringBuilder addressBuilder = new StringBuilder();
                addressBuilder.AppendFormat("[{0}][{1}][{2}]", _ownerRow.OwnerSection.Code, _ownerRow.Code, _columnCode);
                if (_ownerRow.IsMultiline)
                    addressBuilder.AppendFormat("[][{0}]", _ownerRow.MultilineSeqNo);
                return addressBuilder.ToString();
            }
        }

        public override string FriendlyName { get { return null; } }

        /// <summary>
        /// The multiline index here is the sequence number plus one, so sequence number 1 shows as
        /// "Индекс строки: 2".
        /// </summary>
        public string FriendlyAddress
        {
            get
            {
                StringBuilder addressBuilder = new StringBuilder();
                addressBuilder.AppendFormat(" Раздел: {0}, Строка: {1}, Графа: {2}", _ownerRow.OwnerSection.Code, _ownerRow.Code, _columnCode);
                if (_ownerRow.IsMultiline)
                    addressBuilder.AppendFormat(", Индекс строки: {0}", _ownerRow.MultilineSeqNo + 1);
                return addressBuilder.ToString();
            }
        }

        public string Code { get { return _columnCode; } }

        private TemplateDictionaryTerm DictionaryTerm
        {
            get
            {
                if (TemplateCell.Dictionary != null)
                    return TemplateCell.Dictionary.Terms[Value];
                return null;
            }
        }

        /// <summary>
        /// When the cell's dictionary has a term whose id equals the stored value, that term's
        /// value is returned, with null turned into an empty string. Otherwise, including when
        /// there is no template cell or dictionary, the raw stored value is returned.
        /// </summary>
        public string SpecificValue
        {
            get
            {
                if (TemplateCell != null && TemplateCell.Dictionary != null && TemplateCell.Dictionary.Terms.ContainsId(Value))
                    return TemplateCell.Dictionary.Terms[Value].Value ?? string.Empty;
                return Value;
            }
        }

        public new event EventHandler FilteredTermsChanged;
        private readonly object _filteredTermsLock = new object();

        /// <summary>
        /// Признак того, что в ячейке задано значение, включаемое в отчёт-ЭВФ
        /// </summary>
        public bool HasValue
        {
            // A null template column or cell does not block the value. Beyond that, only a
            // non-empty value counts, in a column that is neither Proprietary nor View and in a
            // cell whose input type is not Proprietary.
            get
            {
                return ((TemplateColumn == null || (TemplateColumn.ColumnType != TemplateSectionColumnType.Proprietary && TemplateColumn.ColumnType != TemplateSectionColumnType.View)) &&
                    (TemplateCell == null || TemplateCell.InputType != TemplateSectionColumnDefaultCellInputTypes.Proprietary) &&
                    !string.IsNullOrEmpty(Value));
            }
        }

        /// <summary>
        /// The template column must belong to the row template's section. The cell starts with the
        /// template cell's default value, and its specific number stays 0 unless the column code
        /// appears in the row's specifics.
        /// </summary>
        internal SectionCol(SectionRow ownerRow, TemplateSectionColumn templateColumn) : base(null)
        {
            if (ownerRow == null)
                throw new ArgumentNullException("ownerRow", "Не передана родительская строка отчёта-ЭВФ");

            if (templateColumn == null)
                throw new ArgumentNullException("templateColumn", "Не передан шаблон столбца ячейки");

            if (templateColumn.OwnerSection != ownerRow.TemplateRow.OwnerSection)
                throw new ArgumentException("Шаблон строки и шаблон столбца определены в разных секциях");

            _ownerRow = ownerRow;

            _templateColumn = templateColumn;
            _columnCode = templateColumn.Code;

            _templateCell = _ownerRow.TemplateRow.Cells.GetByCode(_columnCode) ?? _templateColumn.DefaultCell;
            if (_templateCell != null)
                _value = _templateCell.DefaultValue;

            int specificIndex = GetSpecificIndex(ownerRow.TemplateRow, _templateColumn.Code);
            if (specificIndex <= 0)
                return;
            _specificIndex = specificIndex;
        }

        /// <summary>
        /// Number 1 selects the first of the section's specific columns, because the list is
        /// indexed from zero. Without a row template, the cell keeps only its value and number,
        /// with no column or code.
        /// </summary>
        internal SectionCol(SectionRow ownerRow, int specificIndex, string value)
        {
            if (ownerRow == null)
                throw new ArgumentNullException("ownerRow", "Не передана родительская строка отчёта-ЭВФ");

            if (specificIndex <= 0)
                throw new ArgumentNullException("specificIndex", "Номер специфики должен быть больше нуля");

            _ownerRow = ownerRow;
            _value = value;

            _specificIndex = specificIndex;

            if (_ownerRow.TemplateRow == null)
                return;
            _templateColumn = _ownerRow.TemplateRow.OwnerSection.Columns.GetSpecificColumns()[_specificIndex - 1];
            if (_templateColumn == null)
                throw new ArgumentException("Переданный шаблон не содержит столбца отчёта с номером специфики " + _specificIndex);

            _columnCode = _templateColumn.Code;
            _templateCell = _ownerRow.TemplateRow.Cells.GetByCode(_columnCode) ?? _templateColumn.DefaultCell;
        }

        /// <summary>
        /// The code is trimmed and the element's text becomes the value. Without a row template the
        /// cell keeps just the code and value. With one, the column must exist and be a value or
        /// view column, or a specific column that this row template does not list among its
        /// specifics. Anything else throws ArgumentException naming the section, row and column.
        /// </summary>
        internal SectionCol(SectionRow ownerRow, XmlReader reader)
        {
            if (ownerRow == null)
                throw new ArgumentNullException("ownerRow", "Не передана родительская строка отчёта-ЭВФ");

            if (reader == null)
                throw new ArgumentNullException("reader", "Не переданы данные для загрузки ячейки-специфики");

            _ownerRow = ownerRow;
            _columnCode = (reader.GetAttribute(_XML_CODE_ATTRIBUTE_NAME) ?? string.Empty).Trim();

            string errMessagePart = string.Format("Раздел: {0}, Строка: {1}, ", ownerRow.OwnerSection.Code, ownerRow.Code);

            if (_columnCode == string.Empty)
                throw new Exception(errMessagePart + "В отчёте задан стобец без кода");

            _value = reader.ReadString();

            if (_ownerRow.TemplateRow == null)
                return;
            _templateColumn = _ownerRow.TemplateRow.OwnerSection.Columns.GetByCode(_columnCode);
            if (_templateColumn == null)
                throw new ArgumentException((errMessagePart + "Переданный шаблон не содержит столбца отчёта с кодом " + _columnCode).Trim());
            if (_templateColumn.ColumnType != TemplateSectionColumnType.Value
                && _templateColumn.ColumnType != TemplateSectionColumnType.View
                    && (_templateColumn.ColumnType != TemplateSectionColumnType.Specific || _ownerRow.TemplateRow.ContainsSpecifics(_templateColumn.Code)))
                throw new ArgumentException((errMessagePart + "Переданный шаблон столбца описывает не столбец-значение: " + _templateColumn.Code + " (" + _templateColumn.ColumnType + ")").Trim());

            _templateCell = _ownerRow.TemplateRow.Cells.GetByCode(_columnCode) ?? _templateColumn.DefaultCell;
        }

        /// <summary>
        /// Compares codes ignoring case and returns a 1-based position, or 0 when the row has no
        /// specifics or none match. For example, with specifics "A", "B" and "C", column "c" gives
        /// 3. A column missing from the section throws ArgumentException.
        /// </summary>
        private static int GetSpecificIndex(TemplateSectionRow templateRow, string columnCode)
        {
            if (templateRow == null)
                throw new ArgumentNullException("templateRow", "Не передан шаблон строки отчёта-ЭВФ");

            if (string.IsNullOrEmpty(columnCode))
                throw new ArgumentNullException("columnCode", "Не передан код столбца ячейки");

            if (!templateRow.OwnerSection.Columns.ContainsCode(columnCode))
                throw new ArgumentException(string.Format("Секция {0} шаблона отчёта-ЭВФ, в которой определена переданная строка с кодом {1}, не содержит столбца с кодом {2}", templateRow.OwnerSection.Code, templateRow.Code, columnCode));

            if (templateRow.Specifics != null)
                for (int i = 0; i < templateRow.Specifics.Length; i++)
                {
                    if (string.Compare(templateRow.Specifics[i], columnCode, StringComparison.OrdinalIgnoreCase) == 0)
                        return i + 1;
                }

            return 0;
        }
    }
}
