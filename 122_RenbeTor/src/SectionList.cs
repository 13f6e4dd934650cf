using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace RenbeTor
{
    /// <summary>
    /// Список секций отчёта-ЭВФ
    /// </summary>
    public class SectionList : IEnumerable<Section>
    {
        // ---------------------------------- Поля ------------------------------------------
        private readonly SortedList<int, Section> _items = new SortedList<int, Section>();

        internal const string _XML_CONTAINER_NAME = "sections";

        private readonly Report _ownerReport;


        // ---------------------------------- Свойства --------------------------------------
        /// <summary>
        /// Возвращает отчёт-ЭВФ, по которому создан данный список секций отчёта
        /// </summary>
        public Report OwnerReport { get { return _ownerReport; } }


        // --------------------------------- Конструкторы -----------------------------------
        /// <summary>
        /// Конструктор списка секций отчёта-ЭВФ
        /// </summary>
        /// <param name="ownerReport">Родительский отчёт-ЭВФ</param>
        /// <param name="reader">Читатель XML-данных для загрузки раздела отчёта-ЭВФ</param>
        /// <param name="ignoreStructureErrors">Параметр, если он равен true, ошибки структуры отчёта приводят 
        /// к созданию предупреждения, если false - ошибки структуры отчёта приводят к созданию исключения</param>
        internal SectionList(Report ownerReport, XmlReader reader = null, bool ignoreStructureErrors = false)
        {
            if (ownerReport == null)
                throw new ArgumentNullException("ownerReport", "Не передан родительский отчёт");

            _ownerReport = ownerReport;

            // читаем указанный элемент
            if (reader != null && reader.ReadToFollowing(_XML_CONTAINER_NAME))
            {
                if (reader.ReadToDescendant("section"))
                {
                    do
                    {
                        // Exceptions from the Section constructor are not caught here.
                        Section section = new Section(ownerReport, reader, ignoreStructureErrors);
                        // On a duplicate code the first section is kept. The report is raised as a
                        // warning or an exception according to ignoreStructureErrors.
                        if (_items.ContainsKey(section.Code))
                            OwnerReport.handleStructError(
                                String.Format("Секция с кодом {0} дублируется в отчете", section.Code),
                                ignoreStructureErrors);
                        else
                            _items.Add(section.Code, section);
                    }
                    while (reader.ReadToNextSibling("section"));
                }
            }

            // Without a template, only the loaded sections remain.
            if (ownerReport.Template == null)
                return;
            
            // This runs after loading, so a template section gets an empty Section only when the
            // data had none with that code. Sections enumerate in ascending code order, not file
            // order, because the keys are sorted.
            foreach (TemplateSection templateSection in ownerReport.Template.Sections)
                if (!ContainsCode(templateSection.Code))
                    _items.Add(templateSection.Code, new Section(ownerReport, templateSection));
        }


        // ----------------------------------- Методы ---------------------------------------
        /// <summary>
        /// Возвращает последовательный перечислитель для списка секций отчёта-ЭВФ
        /// </summary>
        /// <returns>Последовательный перечислитель для списка секций отчёта-ЭВФ</returns>
        public IEnumerator<Section> GetEnumerator()
        {
            return _items.Values.GetEnumerator();
        }

        /// <summary>
        /// Возвращает последовательный перечислитель для списка секций отчёта-ЭВФ
        /// </summary>
        /// <returns>Последовательный перечислитель для списка секций отчёта-ЭВФ</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.Values.GetEnumerator();
        }

        /// <summary>
        /// Количество секций в списке
        /// </summary>
        public int Count { get { return _items.Count; } }


        /// <summary>
        /// Возвращает секцию отчёта-ЭВФ с заданным кодом
        /// </summary>
        /// <param name="index">Код секции отчёта-ЭВФ</param>
        /// <returns>Секция отчёта-ЭВФ с заданным кодом</returns>
        public Section this[int index] { get { return _items[index]; } }


        /// <summary>
        /// Определяет, существует ли в списке секции с заданным кодом
        /// </summary>
        /// <param name="code">Код проверяемой секции</param>
        /// <returns><value>true</value>, если секция существует в списке, в противном случае <value>false</value></returns>
        public bool ContainsCode(int code)
        {
            return _items.ContainsKey(code);
        }

        /// <summary>
        /// Возвращает секцию отчёта по коду раздела
        /// </summary>
        /// <param name="code">Код секции отчёта-ЭВФ</param>
        public Section GetByCode(int code)
        {
            // Unlike the indexer, which looks up by code and throws for an unknown one, this
            // returns null.
            if (_items.ContainsKey(code))
                return _items[code];
            else
                return null;
        }
    }
}
