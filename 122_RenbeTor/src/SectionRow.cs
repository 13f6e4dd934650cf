using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;

namespace RenbeTor
{
    /// <summary>
    /// Строка раздела отчёта-ЭВФ
    /// </summary>
    public class SectionRow
    {
        // ---------------------------------- Константы -------------------------------------
        internal const string _XML_CODE_ATTRIBUTE_NAME = "code";

        internal const string _XML_ELEMENT_NAME = "row";

        internal const string _XML_SPECIFIC_NAME_PREFIX = "n";

        internal const string _XML_SPECIFIC_CAPTION_PREFIX = "caption";


        // ---------------------------------- Поля ------------------------------------------
        private readonly int _code; // код/номер строки, 1-999
        /// <summary>
        /// This count comes from the template. Without a template, it is the number of loaded
        /// specific cells.
        /// </summary>
        private readonly int _specificsCount; // строки с кодами/номерами 701-799 требуют указания 1-3 спецификаций

        /// <summary>
        /// Holds only cells whose SpecificIndex is above 0, keyed and ordered by that index. Add
        /// throws if two cells share an index.
        /// </summary>
        private readonly SortedList<int, SectionCol> _specifics = new SortedList<int, SectionCol>();

        private readonly Section _ownerSection;
        private readonly TemplateSectionRow _templateRow;
        private readonly SectionColList _cols;


        // ---------------------------------- Свойства --------------------------------------
        /// <summary>
        /// Код строки раздела отчёта-ЭВФ
        /// </summary>
        public int Code { get { return _code; } }

        /// <summary>
        /// Количество специфик строки
        /// </summary>
        public int SpecificsCount { get { return _specificsCount; } }

        /// <summary>
        /// Данные заголовка столбцов, по которым в строке раздела отчёта размещаются элементы данных 
        /// </summary>
        public SectionColList Cols { get { return _cols; } }


        /// <summary>
        /// Отчёт-ЭВФ, которому принадлежит данная строка раздела отчёта
        /// </summary>
        public Report OwnerReport { get { return _ownerSection.OwnerReport; } }

        /// <summary>
        /// Секция отчёта-ЭВФ, которой принадлежит данная строка раздела отчёта
        /// </summary>
        public Section OwnerSection { get { return _ownerSection; } }

        /// <summary>
        /// Шаблон строки раздела, по которому заполняется данная строка
        /// </summary>
        public TemplateSectionRow TemplateRow { get { return _templateRow; } }

        /// <summary>
        /// Способ формализованной идентификации строки раздела отчёта (адрес строки раздела).
        /// Элементы формализованного адреса отделены друг от друга границами в виде квадратных скобок, вместе со скобками 
        /// имеют точно определённый порядок и количество: секция-код строки-спецификация 1-спецификация 2-спецификация 3
        /// </summary>
        public string Address
        {
            get
            {
                StringBuilder address = new StringBuilder();
                // The address has a fixed shape: section, row code, a literal *, then for
                // multiline rows an empty slot and the position. Example: section 2, row 701, the
                // second row with that code gives "[2][701][*][][1]". A single-input row gives
                // "[2][701][*]".
                address.AppendFormat("[{0}][{1}][*]", _ownerSection.Code, _code);
                if (IsMultiline)
                    address.AppendFormat("[][{0}]", MultilineSeqNo);
                
                return address.ToString();
            }
        }

        /// <summary>
        /// Способ формализованной идентификации строки раздела отчёта (адрес строки раздела) для предупреждений и ошибок проверки
        /// </summary>
        public string FriendlyAddress
        {
            get
            {
                StringBuilder address = new StringBuilder();
                address.AppendFormat(" Раздел: {0}, Строка: {1}", _ownerSection.Code, _code);
                // The index shown to users is 1-based, while Address uses the 0-based
                // MultilineSeqNo.
                if (IsMultiline)
                    address.AppendFormat(", Индекс строки {0}", MultilineSeqNo + 1);

                return address.ToString();
            }
        }

        /// <summary>
        /// Полный код строки раздела отчёта для дальнейшей передачи в Хранилище 
        /// (состоит из номера строки и уточняющих специфик в том порядке, в котором они следуют в отчёте)
        /// </summary>
        public string FullCode
        {
            get
            {
                StringBuilder tryCode = new StringBuilder();
                // Invariant culture keeps the stored code free of culture-specific number
                // formatting.
                tryCode.Append(_code.ToString(CultureInfo.InvariantCulture));

                if (TemplateRow != null && TemplateRow.RowType == TemplateSectionRowType.SingleInput)
                {
                    // в обычных строках - только уточнения специфик в том порядке, в котором они следуют в отчёте

                    TemplateSectionColumn[] specifics = OwnerSection.TemplateSection.Columns.GetSpecificColumns();

                    // OTCHET-1296 Если хоть что-то есть в спецификах, то надо выдать все специфики
                    //             включая дефолтные и пустые
                    StringBuilder code10kInternalInit = new StringBuilder();
                    // For single-input rows every specific column of the section template takes a
                    // slot. The slots are written only if at least one value is non-empty.
                    // Example: row 710 with values "A", empty, and a third column that has no cell
                    // but a default of "B" gives "710,A,,B". With all three empty, the result is
                    // just "710".
                    bool nonEmptySpecifics = false;
                    foreach (TemplateSectionColumn col in specifics)
                    {
                        // A null column is skipped without adding a comma, so it takes no slot.
                        if (col != null)
                        {
                            // OTCHET-1272/OTCHET-1250/OTCHET-1273 если колонка не заполнена, то надо брать значение по умолчанию как для одиночной так и для множественных строк
                            TemplateSectionColumnDefaultCell defaultCell = TemplateRow.Cells.GetByCode(col.Code);
                            // Если явное значение не указано, то ищем значение по умолчанию в колонке
                            if(defaultCell != null && defaultCell.DefaultValue == null)
                                defaultCell = defaultCell.Column.DefaultCell;

                            // The row's own cell wins even when its value is empty. The default
                            // applies only when the row has no cell with that code. A row default
                            // with a null value falls back to the column's default cell.
                            string value = Cols.ContainsCode(col.Code)
                                ? Cols.GetByCode(col.Code).Value
                                : (defaultCell != null
                                    ? defaultCell.DefaultValue
                                    : null);
                            code10kInternalInit.Append(",");
                            if (!String.IsNullOrEmpty(value))
                            {
                                code10kInternalInit.Append(value);
                                nonEmptySpecifics = true;
                            }
                        }
                    }

                    if (nonEmptySpecifics)
                        tryCode.Append(code10kInternalInit);
                }
                else if (_cols != null && _cols.Count > 0)
                {
                    // в множественных строках и строках с неизвестными кодами - то, что задано в ячейках специфик, в том порядке, в котором они следуют в отчёте
                    int maxNumber = 0; // 0, если специфик в строке нет или вообще нет ни одной ячейки
                    // Here slots run from 1 to the highest specific index present, and they are
                    // kept even when every value is empty. Example: row 701 with specific 1 = "X"
                    // and specific 3 = "Z" gives "701,X,,Z". Specifics 1 and 2 both empty give
                    // "701,,". Add throws if two cells share a SpecificIndex.
                    SortedList<int, string> specificValues = new SortedList<int, string>();

                    foreach (SectionCol col in _cols)
                    {
                        // специфик в любой строке отчёта всегда 1-3
                        if (col.SpecificIndex > 0) // undefined, extra и уточнения специфик содержат в SpecificIndex 0
                        {
                            specificValues.Add(col.SpecificIndex, col.Value);
                            if (maxNumber < col.SpecificIndex)
                                maxNumber = col.SpecificIndex;
                        }
                    }

                    // With no specific cells, the result is the bare row code.
                    if (maxNumber != 0)
                    {
                        for (int specNumber = 1; specNumber <= maxNumber; specNumber++)
                        {
                            tryCode.Append(",");
                            if (specificValues.ContainsKey(specNumber) && !String.IsNullOrEmpty(specificValues[specNumber]))
                                tryCode.Append(specificValues[specNumber]);
                        }
                    }
                }

                return tryCode.ToString();
            }
        }

        /// <summary>
        /// Индекс строки в списке множественных строк, имеющих общий код
        /// </summary>
        public int MultilineSeqNo
        {
            get
            {
                if (!IsMultiline)
                    throw new InvalidOperationException("Номер строки в списке множественных строк с одинаковым кодом доступен только для множественных строк");

                // The position is found by reference in the section's list for this code. It is
                // 0-based, follows list order, and costs a full walk on every call, including each
                // read of Address. If the row is no longer in the list, the result equals the list
                // length.
                int i = 0;
                SectionRow[] rows = OwnerSection.Rows.GetByCode(Code);
                while (i < rows.Length && this != rows[i])
                    i++;

                return i;
            }
        }

        /// <summary>
        /// Проверяет, что данная строка множественная
        /// </summary>
        public bool IsMultiline
        {
            get
            {
                // A row loaded without a template is never multiline.
                if (_templateRow == null)
                    return false;

                return _templateRow.RowType == TemplateSectionRowType.MultipleInput;
            }
        }

        /// <summary>
        /// Проверяет, что строка пуста (заполнена, но не содержит значимых данных)
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // A row with no cells counts as empty.
                bool hasValues = false;
                foreach(SectionCol col in Cols)
                {
                    if (col.HasValue)
                    {
                        // возможны два варианта пустоты:
                        // 1) в случае множественных строк, когда пользователь создал строку, но ничего не написал - когда все значения колонок равны дефолтным
                        // 2) в случае пустых строк - не заполнено ни одно значение колонки

                        if (TemplateRow != null
                            && TemplateRow.RowType == TemplateSectionRowType.MultipleInput
                            && col.TemplateColumn != null)
                        {
                            // ищем ячейку для заданной колонки - для несвязанных шаблонов колонки также могут быть не заданы
                            TemplateSectionColumnDefaultCell defaultCell = TemplateRow.Cells.GetByCode(col.Code);
                            // Если явное значение не указано, то ищем значение по умолчанию в колонке
                            if(defaultCell != null && defaultCell.DefaultValue == null)
                                defaultCell = defaultCell.Column.DefaultCell;

                            // In multiple-input rows, a value equal to the default (ordinal string
                            // equality) does not count, so a newly added, untouched row is empty.
                            // In other rows any cell with HasValue makes the row non-empty, even
                            // if it holds the default.
                            if (defaultCell != null && col.Value == defaultCell.DefaultValue)
                                continue;
                        }
                        hasValues = true;
                        break;
                    }
                }
                return !hasValues;
            }
        }


        // --------------------------------- Конструкторы -----------------------------------
        /// <summary>
        /// Конструктор пустой строки раздела отчёта-ЭВФ по шаблону строки
        /// </summary>
        /// <param name="ownerSection">Секция отчёта-ЭВФ, которой принадлежит строка</param>
        /// <param name="templateRow">Шаблон строки раздела</param>
        internal SectionRow(Section ownerSection, TemplateSectionRow templateRow)
        {
            if (ownerSection == null)
                throw new ArgumentNullException("ownerSection", "Не передана родительская секция отчёта");

            if (templateRow == null)
                throw new ArgumentNullException("templateRow", "Не передан шаблон строки");

            // Template sections are compared by reference, so an equal but separate template
            // object is rejected.
            if (!ReferenceEquals(ownerSection.TemplateSection, templateRow.OwnerSection))
                throw new ArgumentException("Шаблон строки задан в шаблоне секции, отличном от шаблона родительской секции");

            // The code must come from the template, because this constructor has no data to read
            // it from.
            if (!templateRow.Code.HasValue)
                throw new ArgumentException("Шаблон строки не задаёт код строки", "templateRow");

            _ownerSection = ownerSection;
            _templateRow = templateRow;
            _specificsCount = templateRow.SpecificColumnCount;
            _code = templateRow.Code.Value;
            // This must follow the assignments above, because SectionColList reads TemplateRow
            // through this row.
            _cols = new SectionColList(this);

            foreach (SectionCol col in _cols)
                if (col.SpecificIndex > 0)
                    _specifics.Add(col.SpecificIndex, col);
        }

        /// <summary>
        /// Конструктор строки раздела отчёта-ЭВФ из XML-данных
        /// </summary>
        /// <param name="ownerSection">Секция отчёта-ЭВФ, которой принадлежит строка</param>
        /// <param name="templateRow">Шаблон строки раздела или null, если шаблон не определён</param>
        /// <param name="reader">Читатель XML-данных для загрузки строки раздела отчёта-ЭВФ</param>
        internal SectionRow(Section ownerSection, TemplateSectionRow templateRow, XmlReader reader)
        {
            if (ownerSection == null)
                throw new ArgumentNullException("ownerSection", "Не передана родительская секция отчёта");

            if (reader == null)
                throw new ArgumentNullException("reader", "Не переданы данные для загрузки");

            if (templateRow != null)
            {
                if (ownerSection.TemplateSection == null)
                    throw new ArgumentException("Отсутствует обязательная привязка строки отчёта-ЭВФ к соответствующему шаблону секции отчёта-ЭВФ");

                if (!ReferenceEquals(ownerSection.TemplateSection, templateRow.OwnerSection))
                    throw new ArgumentException("Шаблон строки задан в шаблоне секции, отличном от шаблона родительской секции");

                if (!templateRow.Code.HasValue)
                    throw new ArgumentException("Шаблон строки не задаёт код строки", "templateRow");
            }

            _ownerSection = ownerSection;
            _templateRow = templateRow;

            // A missing code attribute is treated like an empty one. Surrounding spaces are
            // allowed.
            string codeValue = (reader.GetAttribute(_XML_CODE_ATTRIBUTE_NAME) ?? String.Empty).Trim();
            if (codeValue == String.Empty)
                throw new ArgumentException("Данные для загрузки строки не содержат кода строки");

            if (!Int32.TryParse(codeValue, out _code))
                throw new ArgumentException("У данных, переданных для загрузки, значение атрибута @code не является числом: " + codeValue);

            if (templateRow != null)
            {
                // With a template, the loaded code must equal the template code exactly.
                if (_code != templateRow.Code.Value)
                    throw new ArgumentException("Код строки в данных для загрузки отличается от кода строки шаблона");

                _specificsCount = templateRow.SpecificColumnCount;
                _code = templateRow.Code.Value;
            }

            // The reader must still be on the row element here, or SectionColList returns an empty
            // list.
            _cols = new SectionColList(this, reader);

            foreach (SectionCol col in _cols)
                if (col.SpecificIndex > 0)
                    _specifics.Add(col.SpecificIndex, col);

            // без шаблона количество специфик определяется загруженными данными
            if (templateRow == null)
                _specificsCount = _specifics.Count;
        }


        // ------------------------------------- Методы --------------------------------------
        /// <summary>
        /// Возвращает определения столбцов таблиц, указанных в шаблоне, которые определяют отображаемые списки значений кодов/номеров строк,
        /// с учётом устанавливаемых групп строк (отмеченных R802 и т.п.)
        /// </summary>
        /// <param name="columnCode">Код столбца, для которого надо найти фильтрующий словарь</param>
        /// <returns>Набор термов, описываемых справочником, который должен подходить под текущие условия выбора</returns>
        public TemplateDictionaryTermList FilterDictionary(string columnCode)
        {
            TemplateDictionary dict = TemplateRow.GetDictionary(columnCode);

            // If the column has no dictionary, the result is null.
            if (dict == null)
                return null;

            List<TemplateSectionColumn> masterCode = TemplateRow.GetMasterColumns(columnCode);
            // Without master columns, the whole term list is returned unfiltered.
            if (masterCode == null)
                return dict.Terms;

            TemplateDictionaryTermList filterTerms = new TemplateDictionaryTermList();
            foreach (TemplateSectionColumn master in masterCode)
            {
                SectionCol col = Cols.GetByCode(master.Code);
                TemplateDictionary masterDict = TemplateRow.GetDictionary(master.Code);
                // If any master cell is missing or empty, or holds a value with no matching term,
                // the result is null rather than the unfiltered list.
                if (col == null || String.IsNullOrEmpty(col.Value))
                    return null;

                TemplateDictionaryTerm term = masterDict.Terms[new TermId(col.Value)];
                if (term == null)
                    return null;

                filterTerms.Add(term);
            }

            // The dictionary is filtered by the terms of all master columns together.
            return dict.Filter(filterTerms);
        }

        /// <summary>
        /// Возвращает набор спецификаций строки в виде пар индекс спецификации - значение
        /// </summary>
        public SpecificData[] GetSpecificsData()
        {
            // Pairs come in ascending index order, and their values may be null.
            return
                _specifics
                .Select(a => new SpecificData(a.Key, a.Value.Value))
                .ToArray();
        }

        /// <summary>
        /// Возвращает значение спецификации строки раздела
        /// </summary>
        /// <param name="i">Индекс спецификации строки раздела (1-3)</param>
        /// <returns>Значение спецификации строки раздела</returns>
        public string GetSpecific(int i)
        {
            // Returns null both for an absent specific and for one whose cell value is null.
            if (!_specifics.ContainsKey(i))
                return null;

            return _specifics[i].Value;
        }

        /// <summary>
        /// Возвращает заголовок ячейки строки раздела
        /// </summary>
        /// <param name="i">Индекс спецификации строки раздела (1-3)</param>
        /// <returns>Значение спецификации строки раздела</returns>
        public SectionCol GetSpecificColumn(int i)
        {
            if (!_specifics.ContainsKey(i))
                return null;

            return _specifics[i];
        }

        /// <summary>
        /// Возвращает представление строки, используемое в качестве заголовка строки в зависимости от значения специфик данной строки
        /// </summary>
        /// <returns>Строка, используемая в качестве заголовка строки</returns>
        public string GetCaptionForMultiLine()
        {
            // Only multiple-input rows get a caption. Other rows return an empty string.
            if (TemplateRow == null || TemplateRow.RowType != TemplateSectionRowType.MultipleInput)
                return String.Empty;

            StringBuilder caption = new StringBuilder();

            for (int i = 0; i < SpecificsCount; i++)
            {
                SectionCol col = GetSpecificColumn(i + 1);
                // A specific is included when its Value is non-empty, but what gets appended is
                // its trimmed SpecificValue. Empty specifics add no separator.
                if (!String.IsNullOrEmpty(col.Value))
                {
                    if (caption.Length > 0)
                        caption.Append(", ");

                    caption.Append(col.SpecificValue.Trim());
                }
            }

            return caption.ToString();
        }

        /// <summary>
        /// Записывает атрибут, определяющий спецификацию индекса спецификации
        /// </summary>
        /// <param name="writer">XML-писатель, с помощью которого записывается атрибут</param>
        /// <param name="writeSpecificNames">Атрибут записывает, что она еще определяет описание спецификации</param>
        /// <param name="specificIndex">Индекс спецификации</param>
        /// <param name="value">Значение спецификации строки отчёта</param>
        /// <param name="specificValue">Значение описание спецификации</param>
        private static void WriteSpecificValue(XmlWriter writer, bool writeSpecificNames, int specificIndex, string value, string specificValue)
        {
            // The names match the s1-s3 pattern that SectionColList reads back. The s attribute is
            // always written. The n attribute is written only when names are requested and the
            // description is non-empty.
            writer.WriteAttributeString(String.Format("s{0}", specificIndex), value);
            if (!writeSpecificNames || String.IsNullOrEmpty(specificValue))
                return;

            writer.WriteAttributeString(String.Format("n{0}", specificIndex), specificValue);
        }
    }
}
