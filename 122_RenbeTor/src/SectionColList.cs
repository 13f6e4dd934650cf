using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;

namespace RenbeTor
{
    /// <summary>
    /// Коллекция ячеек строки раздела отчёта-ЭВФ
    /// </summary>
    public class SectionColList : IEnumerable<SectionCol>
    {
        // ---------------------------------- Константы -------------------------------------
        internal const string _XML_SPECIFIC_ATTRIBUTE_REGEX = "^s(?<number>[1-3])$";

        /// <summary>
        /// Matches only the attribute names s1, s2 and s3. The number group is one digit from 1 to
        /// 3, so parsing it below cannot fail or overflow.
        /// </summary>
        internal static readonly Regex XmlSpecificAttributeRegex = new Regex(_XML_SPECIFIC_ATTRIBUTE_REGEX, RegexOptions.Compiled);


        // ---------------------------------- Поля ------------------------------------------
        private readonly SectionRow _ownerRow;
        /// <summary>
        /// The constructors fix the order: specific cells first, then the template's Value and View
        /// cells in template column order.
        /// </summary>
        private readonly List<SectionCol> _cols = new List<SectionCol>(); // упорядоченный набор ячеек


        // ---------------------------------- Свойства --------------------------------------
        /// <summary>
        /// Отчёт-ЭВФ, которому принадлежит данная строка раздела
        /// </summary>
        public Report OwnerReport { get { return _ownerRow.OwnerReport; } }

        /// <summary>
        /// Секция отчёта-ЭВФ, которой принадлежит данный набор заголовков
        /// </summary>
        public Section OwnerSection { get { return _ownerRow.OwnerSection; } }

        /// <summary>
        /// Строка отчёта-ЭВФ, которой принадлежит данный заголовок элементов данных
        /// </summary>
        public SectionRow OwnerSectionRow { get { return _ownerRow; } }

        public int Count { get { return _cols.Count; } }

        public SectionCol this[int index] { get { return _cols[index]; } }


        // --------------------------------- Конструкторы -----------------------------------
        /// <summary>
        /// Конструктор пустого набора заголовков элементов данных из шаблона
        /// </summary>
        /// <param name="ownerRow">Строка отчёта-ЭВФ, которой принадлежит данный набор</param>
        internal SectionColList(SectionRow ownerRow)
        {
            if (ownerRow == null)
                throw new ArgumentNullException("ownerRow", "Не передана родительская строка");

            // This constructor builds cells from the template alone, so it cannot be used for a
            // row without a template.
            if (ownerRow.TemplateRow == null)
                throw new ArgumentException("У родительской строки отсутствует шаблон", "ownerRow");

            _ownerRow = ownerRow;

            if (ownerRow.TemplateRow.Specifics != null)
            {
                // если в строке шаблона уточняются возможные варианты специфик, добавляем по порядку
                for (int i = 0; i < ownerRow.TemplateRow.Specifics.Length; i++)
                {
                    // A specific code that the section template does not define is a template
                    // error, so it throws instead of being reported as a structure error.
                    TemplateSectionColumn col = ownerRow.TemplateRow.OwnerSection.Columns.GetByCode(ownerRow.TemplateRow.Specifics[i]);
                    if (col == null)
                        throw new FormatException("Указанный в шаблоне строки в качестве специфики столбец отсутствует в секции шаблона");

                    _cols.Add(new SectionCol(ownerRow, col));
                }
            }

            // Only Value and View columns get cells here. Specific columns reach the list only
            // through the row's Specifics.
            foreach (TemplateSectionColumn col in ownerRow.TemplateRow.OwnerSection.Columns)
                if (col.ColumnType == TemplateSectionColumnType.Value || col.ColumnType == TemplateSectionColumnType.View)
                    _cols.Add(new SectionCol(ownerRow, col));
        }

        /// <summary>
        /// Конструктор набора заголовков элементов данных строки раздела отчёта-ЭВФ
        /// </summary>
        /// <param name="ownerRow">Строка отчёта-ЭВФ, которой принадлежит данный набор</param>
        /// <param name="reader">Читатель XML-данных для загрузки заголовка элементов данных строки раздела отчёта-ЭВФ</param>
        internal SectionColList(SectionRow ownerRow, XmlReader reader)
        {
            if (ownerRow == null)
                throw new ArgumentNullException("ownerRow", "Не передана родительская строка");

            if (reader == null)
                throw new ArgumentNullException("reader", "Не переданы данные для загрузки ячеек строки");

            // If the reader is not on a row element, the list is left empty and no error is
            // reported.
            _ownerRow = ownerRow;

            // проверяем корректность передачи данных
            if (reader.Name != "row")
                return;

            // данные ячеек до формирования упорядоченного списка ячеек со списком для правильного заполнения
            Dictionary<int, SectionCol> specifics = new Dictionary<int,SectionCol>();
            Dictionary<string, SectionCol> columns = new Dictionary<string,SectionCol>();

            // flag-атрибуты
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    // Attributes other than s1-s3, such as the row code, are skipped.
                    Match match = XmlSpecificAttributeRegex.Match(reader.Name);
                    if (match.Success)
                    {
                        // спец-атрибут для задания значения спецификации
                        int idx = Int32.Parse(match.Groups["number"].Value);
                        // A repeated specific number throws at once, whatever the report's
                        // structure error setting is.
                        if (specifics.ContainsKey(idx))
                            throw new ArgumentException(
                                String.Format("В строке {0} секции {1} дублируется колонка специфика {2}", _ownerRow.Code, _ownerRow.OwnerSection.Code, idx));
                        SectionCol sc = new SectionCol(ownerRow, idx, reader.Value);
                        specifics.Add(sc.SpecificIndex, sc);
                    }
                }
                // Moves the reader from the last attribute back to the row element.
                // ReadToDescendant below has to start from there.
                reader.MoveToElement();
            }

            // дочерние ячейки
            if (reader.ReadToDescendant("col"))
            {
                do
                {
                    // создаём ячейку в соответствии с ключом и шаблоном
                    SectionCol sc;
                    // A cell that fails to load is reported as a warning (true) and skipped. In a
                    // do-while, continue jumps to the ReadToNextSibling test, so reading goes on
                    // with the next col.
                    try
                    {
                        sc = new SectionCol(ownerRow, reader);
                    }
                    catch (Exception ex)
                    {
                        OwnerReport.handleStructError(ex.Message, true);
                        continue;
                    }
                    // For duplicate codes the first cell is kept. Later ones are only reported,
                    // again always as warnings.
                    if (columns.ContainsKey(sc.Code))
                    {
                        string errStr = String.Format("В строке {0} секции {1} дублируется колонка {2}", _ownerRow.Code, _ownerRow.OwnerSection.Code, sc.Code);
                        OwnerReport.handleStructError(errStr, true);
                    }
                    else
                        columns.Add(sc.Code, sc);
                }
                while (reader.ReadToNextSibling("col"));
            }

            // если есть шаблон строки, заполняем данные по шаблону порядка вывода ячеек
            if (ownerRow.TemplateRow != null)
            {
                // указанные в шаблоне специфики заполняются в первую очередь
                if (ownerRow.TemplateRow.Specifics != null)
                {
                    // Loaded specifics are matched by position: the template's i-th specific takes
                    // attribute s{i+1}, or an empty template cell if that attribute is absent.
                    // Example: a template with two specifics and data with s1 and s3 gives s1 and
                    // an empty second cell, and s3 is dropped.
                    for (int i = 0; i < ownerRow.TemplateRow.Specifics.Length; i++)
                    {
                        TemplateSectionColumn col = ownerRow.TemplateRow.OwnerSection.Columns.GetByCode(ownerRow.TemplateRow.Specifics[i]);
                        if (col == null)
                            throw new FormatException("Указанный в шаблоне строки в качестве специфики столбец отсутствует в секции шаблона");

                        _cols.Add(specifics.ContainsKey(i + 1) ? specifics[i + 1] : new SectionCol(ownerRow, col));
                    }
                }
                // Loaded cells whose code is not a Value or View column of the template are
                // dropped without a report. Template cells missing from the data are created
                // empty.
                foreach (TemplateSectionColumn col in ownerRow.TemplateRow.OwnerSection.Columns)
                    if (col.ColumnType == TemplateSectionColumnType.Value || col.ColumnType == TemplateSectionColumnType.View)
                        _cols.Add(columns.ContainsKey(col.Code) ? columns[col.Code] : new SectionCol(ownerRow, col));
            }
            else
            {
                // если шаблона строки нет, заполняем по порядку загруженными ячейками специфик и ячейками данных

                // ячейки специфик
                foreach (SectionCol col in specifics.Values)
                    _cols.Add(col);

                // ячейки данных
                foreach (SectionCol col in columns.Values)
                    _cols.Add(col);
            }
        }


        // ----------------------------------- Методы ---------------------------------------
        /// <summary>
        /// Возвращает последовательный перечислитель для списка заголовков столбцов элементов данных
        /// </summary>
        /// <returns>Последовательный перечислитель для списка заголовков столбцов элементов данных</returns>
        public IEnumerator<SectionCol> GetEnumerator()
        {
            return _cols.GetEnumerator();
        }

        /// <summary>
        /// Возвращает последовательный перечислитель для списка заголовков столбцов элементов данных
        /// </summary>
        /// <returns>Последовательный перечислитель для списка заголовков столбцов элементов данных</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _cols.GetEnumerator();
        }


        /// <summary>
        /// Определяет, содержится ли в данном наборе заголовок столбца, имеющий указанный код
        /// </summary>
        /// <param name="code">Код заголовка столбца</param>
        /// <returns><value>true</value> - если в данном наборе содержится заголовок столбца, имеющий указанный код</returns>
        public bool ContainsCode(string code)
        {
            return (GetByCode(code) != null);
        }

        /// <summary>
        /// Находит заданный по коду заголовок столбца данных
        /// </summary>
        /// <param name="code">Код заголовка столбца</param>
        /// <returns>Заголовок столбца данных, имеющий заданный код</returns>
        public SectionCol GetByCode(string code)
        {
            // This is a linear search that returns the first match, or null when no cell has the
            // code.
            foreach (SectionCol col in _cols)
                if (col.Code == code)
                    return col;

            return null;
        }
    }
}
