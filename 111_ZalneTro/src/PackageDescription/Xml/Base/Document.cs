using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZalneTro.PackageDescription.Xml.Base
{
    /// <summary>
    /// Shared document entry, extended per agency. If сжат or зашифрован is absent, it reads as
    /// false. Text other than true, false, 1 or 0 fails deserialization.
    /// </summary>
    [System.Serializable]
    public class Document
    {
        /// <summary>
        /// Идентификатор документа.
        /// </summary>
        [XmlAttribute(AttributeName = "идентификаторДокумента")]
        public string IdDoc { get; set; }

        /// <summary>
        /// Тип документа.
        /// </summary>
        [XmlAttribute(AttributeName = "типДокумента")]
        public string DocType { get; set; }

        /// <summary>
        /// Код типа документа.
        /// </summary>
        [XmlAttribute(AttributeName = "кодТипаДокумента")]
        public string DocTypeCode { get; set; }

        /// <summary>
        /// Тип содержимого.
        /// </summary>
        [XmlAttribute(AttributeName = "типСодержимого")]
        public string ContentType { get; set; }

        /// <summary>
        /// Признак сжатия документа.
        /// </summary>
        [XmlAttribute(AttributeName = "сжат")]
        public bool IsDocCompress { get; set; }

        /// <summary>
        /// Признак шифрования документа.
        /// </summary>
        [XmlAttribute(AttributeName = "зашифрован")]
        public bool IsDocEncrypted { get; set; }

        /// <summary>
        /// Null when the документ element has no содержимое child.
        /// </summary>
        [XmlElement(ElementName = "содержимое")]
        public DocumentContent Content { get; set; }

        /// <summary>
        /// Исходное имя файла.
        /// </summary>
        [XmlAttribute(AttributeName = "исходноеИмяФайла")]
        public string OriginalFileName { get; set; }

        /// <summary>
        /// Starts empty and stays empty when there are no подпись elements. Each element appends
        /// one entry.
        /// </summary>
        [XmlElement(ElementName = "подпись")]
        public List<DigitalSignature> DigitalSignatures { get; set; } = new();
    }

    /// <summary>
    /// Содержимое документа.
    /// </summary>
    [System.Serializable]
    public class DocumentContent
    {
        /// <summary>
        /// Имя файла.
        /// </summary>
        [XmlAttribute(AttributeName = "имяФайла")]
        public string FileName { get; set; }
    }
}
