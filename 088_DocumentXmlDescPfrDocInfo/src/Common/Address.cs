/*
 * Address model for XmlSerializer, holding a free-text Unstructured line alongside structured
 * parts from postal Index down to Apartment. Every property maps to an element in the shared
 * common namespace. Region through Street are TypeGeography objects, each carrying a name and an
 * abbreviation. The house-level parts are plain strings.
 */
using System;
using System.Xml.Serialization;

namespace DocumentXmlDesc.PfrDocInfo.Common
{

    public class Address
    {
        /// <summary>
        /// Like every property here, a null value produces no element at all, so unset address
        /// parts leave no empty tags in the output.
        /// </summary>
        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Неструктурированный")]
        public string Unstructured { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Индекс")]
        public string Index { get; set; }

        /// <summary>
        /// Each geographic level becomes a nested element with name and abbreviation children, and
        /// leaving it null drops the whole level.
        /// </summary>
        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Регион")]
        public TypeGeography Region { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Округ")]
        public TypeGeography County { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Район")]
        public TypeGeography Area { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Город")]
        public TypeGeography City { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "ВнутригородскойРайон")]
        public TypeGeography IntracityDistrict { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "НаселенныйПункт")]
        public TypeGeography Locality { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Улица")]
        public TypeGeography Street { get; set; }

        /// <summary>
        /// House-level parts are written exactly as assigned, with no format or length checks.
        /// </summary>
        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Дом")]
        public string House { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Строение")]
        public string Structure { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Владение")]
        public string Possession { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Корпус")]
        public string PartOfHouse { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "Квартира")]
        public string Apartment { get; set; }
    }
}
