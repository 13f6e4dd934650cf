using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace RenbeTor
{
    /// <summary>
    /// Список строк раздела отчёта-ЭВФ
    /// </summary>
    public class SectionRowList : IEnumerable<List<SectionRow>>
    {
        // ---------------------------------- Поля ------------------------------------------
        private readonly SortedList<int, List<SectionRow>> _items = new SortedList<int, List<SectionRow>>();

        private readonly Section _ownerSection;


        // ---------------------------------- Свойства --------------------------------------
        /// <summary>
        /// Возвращает отчёт-ЭВФ
        /// </summary>
        public Report OwnerReport { get { return _ownerSection.OwnerReport; } }


        /// <summary>
        /// Возвращает секцию отчёта
        /// </summary>
        public Section OwnerSection { get { return _ownerSection; } }


        // ---------------------------------- Конструкторы ----------------------------------
        /// <summary>
        /// Конструктор нового списка строк
        /// </summary>
        /// <param name="ownerSection">Секция отчёта-ЭВФ, которой принадлежит список строк</param>
        internal SectionRowList(Section ownerSection)
        {
            if (ownerSection == null)
                throw new ArgumentNullException("ownerSection", "Не передан родительский отчёт");

            // The empty list is built from the template alone, so a template is required.
            if (ownerSection.TemplateSection == null)
                throw new ArgumentException("Для родительской секции не задан шаблон", "ownerSection");

            _ownerSection = ownerSection;

            // Adds one empty row per template row code. See AddRow for which template rows are
            // skipped.
            foreach (TemplateSectionRow templateRow in ownerSection.TemplateSection.Rows)
                AddRow(templateRow);
        }

        /// <summary>
        /// Конструктор списка строк раздела на основе отчёта-ЭВФ
        /// </summary>
        /// <param name="ownerSection">Секция отчёта-ЭВФ, которой принадлежит список строк</param>
        /// <param name="reader">Читатель XML-данных для загрузки строк раздела отчёта-ЭВФ</param>
        /// <param name="ignoreStructureErrors">Параметр, если он равен true, ошибки структуры отчёта  
        /// приводят к созданию предупреждения, если false - ошибки структуры отчёта приводят к созданию исключения</param>
        public SectionRowList(Section ownerSection, XmlReader reader, bool ignoreStructureErrors = false)
        {
            if (ownerSection == null)
                throw new ArgumentNullException("ownerSection", "Не передана родительская секция");

            if (reader == null)
                throw new ArgumentNullException("reader", "Не переданы данные для загрузки");

            _ownerSection = ownerSection;
            // If the reader is not on a section element, nothing is read and only the template
            // fill below runs.
            string sectionLiteral = String.Format("Раздел {0}. ", ownerSection.Code);

            // последовательно получаем строки, используя шаблоны для проверки атрибутов строк
            if (reader.Name == "section")
                if (reader.ReadToDescendant("row"))
                {
                    // проверяем, что строка в отчёте корректна
                    int code;
                    bool rowsEnded = false;
                    // The loop stops at the first row whose code is missing or not an integer.
                    // That row and every row after it are not loaded, and the error below is
                    // reported.
                    while (Int32.TryParse(reader.GetAttribute("code"), out code))
                    {
                        TemplateSectionRow templateRow = null;

                        if (ownerSection.TemplateSection != null)
                        {
                            templateRow = ownerSection.TemplateSection.Rows.GetByCode(code);
                            if (templateRow == null)
                            {
                                string msg = sectionLiteral + "В шаблоне не определена строка отчёта с кодом " + code;

                                // If the error is ignored, the row is still loaded below with a
                                // null template.
                                ownerSection.OwnerReport.handleStructError(msg, ignoreStructureErrors);
                            }
                            else if (templateRow.RowType == TemplateSectionRowType.SingleInput && ContainsCode(code))
                            {
                                // если строка является уникальной одиночной, проверяем её уникальность при загрузке из файла
                                string msg = sectionLiteral + "В отчёте для строки " + code + " задано более одного значения (строка в шаблоне НЕ множественная)";
                                // A repeated single-input row is skipped entirely and the first
                                // occurrence is kept. ContainsCode sees only the rows loaded so
                                // far, because template rows are added after the loop.
                                ownerSection.OwnerReport.handleStructError(msg, ignoreStructureErrors);
                                if (!reader.ReadToNextSibling("row"))
                                {
                                    rowsEnded = true;
                                    break;
                                }

                                // continue re-evaluates the loop test on the sibling just reached,
                                // so that row's code is checked like any other.
                                continue;
                            }
                        }

                        // если ошибки структуры пропущены, все равно создаем данные без шаблонов
                        SectionRow sectionRow = new SectionRow(ownerSection, templateRow, reader);
                        // Rows keep file order within a code, and MultilineSeqNo depends on that
                        // order.
                        if (!_items.ContainsKey(sectionRow.Code))
                            _items.Add(sectionRow.Code, new List<SectionRow>());
                        _items[sectionRow.Code].Add(sectionRow);

                        if (!reader.ReadToNextSibling("row"))
                        {
                            rowsEnded = true;
                            break;
                        }
                    }

                    // rowsEnded stays false only when the loop ended on a row without a valid
                    // code, including a first row that has none.
                    if (!rowsEnded)
                    {
                        string msg = "Раздел " + ownerSection.Code + ". " + "Отчёт содержит строку, код которой не указан";
                        ownerSection.OwnerReport.handleStructError(msg, ignoreStructureErrors);
                    }
                }

            // The template fill comes last, so it adds empty rows only for codes the data did not
            // supply.
            if (ownerSection.TemplateSection == null)
                return;

            // дополняем отчёт данными, которые есть в шаблоне, 
            // но которых нет в отчёте по результатам проверки документа на основе отчёта-ЭВФ
            foreach (TemplateSectionRow templateRow in ownerSection.TemplateSection.Rows)
                AddRow(templateRow);
        }

        // ----------------------------------- Методы ---------------------------------------
        /// <summary>
        /// Возвращает последовательный перечислитель для списка множественных строк раздела отчёта-ЭВФ
        /// </summary>
        /// <returns>Последовательный перечислитель для списка множественных строк раздела отчёта-ЭВФ</returns>
        public IEnumerator<List<SectionRow>> GetEnumerator()
        {
            return _items.Values.GetEnumerator();
        }

        /// <summary>
        /// Возвращает последовательный перечислитель для списка множественных строк раздела отчёта-ЭВФ
        /// </summary>
        /// <returns>Последовательный перечислитель для списка множественных строк раздела отчёта-ЭВФ</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Добавляет строку отчёта в список множественных строк
        /// </summary>
        /// <param name="sectionRow">Строка раздела отчёта-ЭВФ</param>
        internal void Add(SectionRow sectionRow)
        {
            if (sectionRow == null)
                throw new ArgumentNullException("sectionRow", "Не передана строка отчёта-ЭВФ");

            // The same row may not be added twice. A new row goes to the end and takes the last
            // multiline position.
            if (_items.ContainsKey(sectionRow.Code) && _items[sectionRow.Code].Contains(sectionRow))
                throw new ArgumentException("Секция отчёта-ЭВФ уже содержит данную строку", "sectionRow");

            if (!_items.ContainsKey(sectionRow.Code))
                _items.Add(sectionRow.Code, new List<SectionRow>());

            _items[sectionRow.Code].Add(sectionRow);
        }

        /// <summary>
        /// Удаляет строку отчёта из списка множественных строк
        /// </summary>
        /// <param name="sectionRow">Строка раздела отчёта-ЭВФ</param>
        internal void Remove(SectionRow sectionRow)
        {
            if (sectionRow == null)
                throw new ArgumentNullException("sectionRow", "Не передана строка отчёта-ЭВФ");

            // Only multiline rows can be removed.
            if (!sectionRow.IsMultiline)
                throw new ArgumentException("Удаляемая строка не является множественной строкой");

            List<SectionRow> sectionRows = _items[sectionRow.Code];

            if (sectionRows == null || !sectionRows.Contains(sectionRow))
                throw new ArgumentException("Секция отчёта-ЭВФ не содержит данной строки", "sectionRow");

            sectionRows.Remove(sectionRow);

            // согласно ТЗ (пункты 1080-1081), когда удаляем все строки, следует закрыть возможность 
            // удаления строк (оставить кнопку "Добавить строку", даже единственную в списке кнопку 
            // "Удалить строку" при этом скрыть), т.е. добавить новую пустую строку для единственной 
            // строки раздела шаблона отчёта
            if (!sectionRow.IsMultiline || _ownerSection.TemplateSection == null || ContainsCode(sectionRow.Code))
                return;

            // When the last row of a code is removed, a fresh empty row from the template takes
            // its place, so a multiple-input code is never left without rows.
            TemplateSectionRow templateRow = _ownerSection.TemplateSection.Rows.GetByCode(sectionRow.Code);
            if (templateRow == null)
                return;

            AddRow(templateRow);
        }

        /// <summary>
        /// Удаляет все множественные строки отчёта
        /// </summary>
        internal void RemoveAllMultiline()
        {
            // Whether a code is multiline is judged by its first row. The lists are emptied but
            // their keys stay, and unlike Remove, no template row is added back.
            foreach (KeyValuePair<int, List<SectionRow>> kvp in _items)
                if (kvp.Value.Count > 0 && kvp.Value[0].IsMultiline)
                    kvp.Value.Clear();
        }

        /// <summary>
        /// Очищает все строки для текущего раздела
        /// </summary>
        internal void Clear()
        {
            // The keys stay with empty lists, so ContainsCode then reports false for every code.
            foreach (KeyValuePair<int, List<SectionRow>> kvp in _items)
                kvp.Value.Clear();
        }


        /// <summary>
        /// Определяет, содержит ли список строки с указанным кодом
        /// </summary>
        /// <param name="code">Код строки раздела</param>
        /// <returns><value>true</value> - если таблица содержит строки с таким кодом, в противном случае <value>false</value></returns>
        public bool ContainsCode(int code)
        {
            // An empty list counts as absent.
            if (_items.ContainsKey(code))
                return _items[code].Count > 0;
            
            return false;
        }

        /// <summary>
        /// Возвращает список строк раздела по коду или пустой массив
        /// </summary>
        /// <param name="code">Код строки раздела</param>
        /// <returns>Список строк раздела</returns>
        public SectionRow[] GetByCode(int code)
        {
            // Returns a copy, so changing the array does not change the list.
            return (_items.ContainsKey(code)) ? _items[code].ToArray() : new SectionRow[0];
        }


        /// <summary>
        /// Добавляет пустую строку по шаблону, если в списке ещё нет строк с кодом шаблона
        /// </summary>
        /// <param name="templateRow">Шаблон строки</param>
        private void AddRow(TemplateSectionRow templateRow)
        {
            // ?: binds looser than &&, so this reads (has code and type is SingleInput or
            // MultipleInput) ? ContainsCode : true. Rows with no code or with another type are
            // always skipped. Other rows are skipped only when rows with the code already exist.
            if (templateRow.Code.HasValue
                && (templateRow.RowType == TemplateSectionRowType.SingleInput
                    || templateRow.RowType == TemplateSectionRowType.MultipleInput)
                    ? ContainsCode(templateRow.Code.Value)
                    : true)
                return;

            // An emptied list left by Clear or Remove is reused.
            if (!_items.ContainsKey(templateRow.Code.Value))
                _items.Add(templateRow.Code.Value, new List<SectionRow>());

            _items[templateRow.Code.Value].Add(new SectionRow(_ownerSection, templateRow));
        }
    }
}
