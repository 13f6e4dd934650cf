/*
 * Holds one section of a report and its row list, bound to the owning report and, when one is
 * available, to the matching section of the report template. One constructor builds an empty
 * section from a template section, which must belong to the report's own template. The other reads
 * the section code from XML, looks up the template section by that code, and hands the same reader
 * on to the row list.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace RenbeTor
{
    public class Section
    {
        internal const string _XML_ELEMENT_NAME = "section";
        internal const string _XML_CODE_ATTRIBUTE_NAME = "code";

        private readonly int _code;
        private readonly Report _ownerReport;
        private readonly TemplateSection _templateSection;
        private readonly SectionRowList _rows;

        /// <summary>
        /// Родительский отчёт-ЭВФ
        /// </summary>
        public Report OwnerReport { get { return _ownerReport; } }

        /// <summary>
        /// Шаблон, описывающий состав и характер данных раздела
        /// </summary>
        public TemplateSection TemplateSection { get { return _templateSection; } }

        /// <summary>
        /// Код секции, определённый в шаблоне отчёта-ЭВФ
        /// </summary>
        public int Code { get { return _code; } }

        /// <summary>
        /// Список строк отчёта-ЭВФ
        /// </summary>
        public SectionRowList Rows { get { return _rows; } }

        internal Section(Report ownerReport, TemplateSection templateSection)
        {
            if (ownerReport == null)
                throw new ArgumentNullException("ownerReport", "Не передан родительский отчёт");

            if (templateSection == null)
                throw new ArgumentNullException("templateSection", "Не передан шаблон секции");

            // This stops a section from being paired with a template section from another
            // template. The section code is then taken from the template section.
            if (ownerReport.Template != templateSection.OwnerTemplate)
                throw new ArgumentException("Шаблон секции задан в шаблоне отчёта, отличном от шаблона родительского отчёта");

            _ownerReport = ownerReport;
            _templateSection = templateSection;
            _code = templateSection.Code;
            _rows = new SectionRowList(this);
        }

        internal Section(Report ownerReport, XmlReader reader, bool ignoreStructureErrors = false)
        {
            if (ownerReport == null)
                throw new ArgumentNullException("ownerReport", "Не передан родительский отчёт");

            if (reader == null)
                throw new ArgumentNullException("reader", "Не переданы данные для загрузки");

            _ownerReport = ownerReport;

            // A missing, blank or non-numeric code throws ArgumentException. For example, "02"
            // loads as 2 while "A" is rejected.
            string sectionCode = (reader.GetAttribute(_XML_CODE_ATTRIBUTE_NAME) ?? string.Empty).Trim();
            if (sectionCode == string.Empty)
                throw new ArgumentException("Данные для загрузки раздела не содержат кода раздела");
            if (!int.TryParse(sectionCode, out _code))
                throw new ArgumentException("У данных, переданных для загрузки, значение атрибута @code не является числом: " + sectionCode);

            // Without a report template, the section keeps no template section. With
            // ignoreStructureErrors, an unknown code also leaves it null instead of throwing.
            if (_ownerReport.Template != null)
            {
                _templateSection = _ownerReport.Template.Sections.GetByCode(_code);
                if (_templateSection == null && !ignoreStructureErrors)
                    throw new Exception("Раздел отчёта с кодом " + _code + " не описан в шаблоне");
            }

            // The code and template are assigned before this section is passed on, so both are
            // already set when the row list receives it.
            _rows = new SectionRowList(this, reader, ignoreStructureErrors);
        }

        /// <summary>
        /// Очищает отчёт-ЭВФ от данных всех строк секции
        /// </summary>
        public void Clear()
        {
            _rows.Clear();
        }
    }
}
