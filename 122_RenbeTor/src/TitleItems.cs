/*
 * Represents the filled-in title page of a report. Each TitleItem holds one field's value under a
 * trimmed name and, when the report has a template, the matching TemplateTitleItem. TitleItemList
 * builds the items either from the template or from a "title" XML element. When reading XML,
 * duplicate names are rejected, fields unknown to the template are dropped, and template fields
 * absent from the file are added from the template. SaveToXml writes the same element and
 * attribute names back.
 */
namespace RenbeTor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// Value holder for one title field of a report; its name also serves as Address, and
    /// FriendlyName prefers the template's display name.
    /// </summary>
    public class TitleItem : ValueContainer
    {
        #region Public

        /// <summary>
        /// Родительский отчёт.
        /// </summary>
        public Report OwnerReport { get { return _ownerReport; } }

        /// <summary>
        /// Шаблон элемента титульного листа.
        /// </summary>
        public TemplateTitleItem TemplateTitleItem { get { return _templateTitleItem; } }

        public string Name { get { return _name; } }

        public override string Address { get { return Name; } }

        public override string FriendlyName { get { if (this.TemplateTitleItem != null) return this.TemplateTitleItem.Name; return Name; } }

        #endregion

        #region Internal
        internal const string _XML_NAME_ATTRIBUTE_NAME = "name";
        internal const string _XML_VALUE_ATTRIBUTE_NAME = "value";
        internal const string _XML_ELEMENT_NAME = "item";
        #endregion

        #region Private

        private readonly Report _ownerReport;
        private readonly TemplateTitleItem _templateTitleItem;
        private readonly string _name;

        #endregion
        /// <summary>
        /// Template-side constructor: the field must belong to the same template object as the
        /// report, checked by reference, and its trimmed FieldId becomes the name.
        /// </summary>
        internal TitleItem(Report ownerReport, TemplateTitleItem templateTitleItem) : base(null, templateTitleItem)
        {
            if (ownerReport == null) throw new ArgumentNullException("ownerReport", "Не передан родительский отчёт");
            if (templateTitleItem == null) throw new ArgumentNullException("templateTitleItem", "Не передан шаблон элемента титульного листа");
            if (!ReferenceEquals(ownerReport.Template, templateTitleItem.OwnerTemplate)) throw new ArgumentException("Шаблон элемента титульного листа отличается от шаблона отчёта");
            _ownerReport = ownerReport; _templateTitleItem = templateTitleItem;
            _name = templateTitleItem.FieldId.Trim();if (_name == string.Empty) throw new Exception("В шаблоне задано титульное поле без идентификатора");
        }

        /// <summary>
        /// Reads the "name" and "value" attributes of the reader's current element; a missing or
        /// blank name throws, while a missing value stays null. The template field is found by
        /// name, case-insensitively, and validators are set up only when one matches.
        /// </summary>
        public TitleItem(Report ownerReport, XmlReader reader)
        {
            if (ownerReport == null) throw new ArgumentNullException("ownerReport", "Не передан родительский отчёт");
            if (reader == null) throw new ArgumentNullException("reader", "Не переданы данные для загрузки");
            _ownerReport = ownerReport;
            _name = (reader.GetAttribute(_XML_NAME_ATTRIBUTE_NAME) ?? string.Empty).Trim(); if (_name == string.Empty) throw new Exception("В отчёте задано титульное поле без идентификатора");
            _value = reader.GetAttribute(_XML_VALUE_ATTRIBUTE_NAME);

            // template information
            if (ownerReport.Template == null) return;
            _templateTitleItem = ownerReport.Template.TitleItems[_name];
            if (_templateTitleItem == null) return;
            InitValidators(_templateTitleItem);
        }

        /// <summary>
        /// Writes one "item" element; a null value is written as an empty attribute, so it reads
        /// back as an empty string rather than null.
        /// </summary>
        internal void SaveToXml(XmlWriter writer)
        {
            writer.WriteStartElement(_XML_ELEMENT_NAME);
            writer.WriteAttributeString(_XML_NAME_ATTRIBUTE_NAME, _name);
            writer.WriteAttributeString(_XML_VALUE_ATTRIBUTE_NAME, _value ?? string.Empty);
            writer.WriteEndElement();
        }
    }

    public class TitleItemList : IEnumerable<TitleItem>
    {
        #region Public

        /// <summary>
        /// Родительский отчёт.
        /// </summary>
        public Report OwnerReport { get { return _ownerReport; } }

        public int Count { get { return _items.Count; } }

        public TitleItem this[int index] { get { return _items[index]; } }

        public TitleItem this[string name] { get { return GetByName(name); } }
        #endregion

        #region Internal
        internal const string _XML_CONTAINER_NAME = "title";
        #endregion

        #region Private
        private readonly List<TitleItem> _items = new List<TitleItem>();
        private readonly Report _ownerReport;
        #endregion

        /// <summary>
        /// Creates one item per template title field, in template order; the report must have a
        /// template.
        /// </summary>
        internal TitleItemList(Report ownerReport)
        {
            if (ownerReport == null) throw new ArgumentNullException("ownerReport", "Не передан родительский отчёт");
            if (ownerReport.Template == null) throw new ArgumentException("У родительского отчёта отсутствует шаблон", "ownerReport");
            _ownerReport = ownerReport;
            foreach (var templateItem in ownerReport.Template.TitleItems) _items.Add(new TitleItem(ownerReport, templateItem));
        }

        /// <summary>
        /// The reader must be positioned on the "title" element; otherwise nothing is read from it
        /// and only the template fields are added.
        /// </summary>
        public TitleItemList(Report ownerReport, XmlReader reader)
        {
            if (ownerReport == null) throw new ArgumentNullException("ownerReport", "Не передан родительский отчёт");
            if (reader == null) throw new ArgumentNullException("reader", "Не переданы данные для загрузки");
            _ownerReport = ownerReport;
            
            if (reader.Name == _XML_CONTAINER_NAME)
            {
                // Находим первый элемент контейнера
                if (reader.ReadToDescendant(TitleItem._XML_ELEMENT_NAME))
                    do
                    {
                        // Duplicate names are checked case-sensitively and only against items
                        // already kept, because the check runs before the template filter below.
                        var item = new TitleItem(ownerReport, reader);
                        // Проверяем на наличие дубликатов
                        foreach (var exist in _items) if (exist.Name == item.Name) throw new FormatException(string.Format("Поле титула {0} указано в отчете более одного раза", item.Name));

                        // Добавляем, если шаблон не задан или шаблон совпадает
                        if (_ownerReport.Template == null || (item.TemplateTitleItem != null && ReferenceEquals(_ownerReport.Template, item.TemplateTitleItem.OwnerTemplate))) _items.Add(item);
                    }
                    while (reader.ReadToNextSibling(TitleItem._XML_ELEMENT_NAME));
            }
            
            // Если есть шаблон, то добавляем отсутствующие элементы титульного листа из шаблона.
            if (ownerReport.Template == null) return;
            // ContainsName compares case-insensitively, so a file field whose name differs only in
            // case from a template field prevents a second item for it.
            foreach (var templateTitleItem in ownerReport.Template.TitleItems) if (!ContainsName(templateTitleItem.FieldId)) _items.Add(new TitleItem(ownerReport, templateTitleItem));
        }

        public IEnumerator<TitleItem> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        /// <summary>
        /// Throws through GetByName for a null or empty name.
        /// </summary>
        public bool ContainsName(string name)
        {
            return (GetByName(name) != null);
        }

        /// <summary>
        /// Возвращает элемент титульного листа по его имени.
        /// </summary>
        public TitleItem GetByName(string name)
        {
            // Null or empty names throw and whitespace-only names return null; otherwise the first
            // item matching the trimmed name case-insensitively is returned.
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name", "Не передано имя титульного поля");
            name = name.Trim();
            if (!string.IsNullOrEmpty(name)) foreach (var item in _items) if (string.Compare(item.Name, name, StringComparison.OrdinalIgnoreCase) == 0) return item;
            return null;
        }
        /// <summary>
        /// Writes a "title" element holding each item in list order.
        /// </summary>
        internal void SaveToXml(XmlWriter writer)
        {
            writer.WriteStartElement(_XML_CONTAINER_NAME);
            foreach (var item in _items) item.SaveToXml(writer);
            writer.WriteEndElement();
        }
    }
}
