/*
 * Defines the shared XML shape of a package description for the department formats. Attributes
 * carry the format version, document flow type and id, transaction type and their codes. Child
 * elements carry five participants and the repeated documents. The generic document type lets one
 * format extend the document element, as Fss does with PKCS7 entries, while reusing everything
 * else. Derived classes give the root element name and preset VersionFormat. The two small classes
 * below pair a root element name with a version string, and a department with such a version.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZalneTro.PackageDescription.Xml.Base
{
    /// <summary>
    /// The new() constraint requires the document type to have a parameterless constructor, so the
    /// serializer can create each "документ" element.
    /// </summary>
    [System.Serializable]
    public class Package<TXmlDocument> where TXmlDocument : Document, new()
    {
        /// <summary>
        /// Версия формата контейнера.
        /// </summary>
        [XmlAttribute(AttributeName = "версияФормата")]
        public string VersionFormat { get; set; }

        /// <summary>
        /// Тип документооборота.
        /// </summary>
        [XmlAttribute(AttributeName = "типДокументооборота")]
        public string DocFlowType { get; set; }

        /// <summary>
        /// Идентификатор документооборота.
        /// </summary>
        [XmlAttribute(AttributeName = "идентификаторДокументооборота")]
        public string DocFlowId { get; set; }

        /// <summary>
        /// Тип транзакции.
        /// </summary>
        [XmlAttribute(AttributeName = "типТранзакции")]
        public string TransactionType { get; set; }

        /// <summary>
        /// Код типа документооборота.
        /// </summary>
        [XmlAttribute(AttributeName = "кодТипаДокументооборота")]
        public string DocFlowTypeCode { get; set; }

        /// <summary>
        /// Код типа транзакции.
        /// </summary>
        [XmlAttribute(AttributeName = "кодТипаТранзакции")]
        public string TransactionTypeCode { get; set; }

        /// <summary>
        /// КЛ 149 Данные отправителя фвйлов
        /// </summary>
        [XmlElement(ElementName = "отправитель")]
        public Subject Sender { get; set; }

        /// <summary>
        /// КЛ 149 Данные получателя фвйлов
        /// </summary>
        [XmlElement(ElementName = "получатель")]
        public Subject Receiver { get; set; }

        /// <summary>
        /// КЛ 149 Данные отправляющей файлы системы
        /// </summary>
        [XmlElement(ElementName = "системаОтправителя")]
        public Subject SystemSender { get; set; }

        /// <summary>
        /// КЛ 149 Данные получающей файлы системы
        /// </summary>
        [XmlElement(ElementName = "системаПолучателя")]
        public Subject SystemReceiver { get; set; }

        /// <summary>
        /// КЛ 149 Данные спецоператора связи
        /// </summary>
        [XmlElement(ElementName = "спецоператор")]
        public Subject SpecialOperator { get; set; }

        /// <summary>
        /// The repeated document elements are read into this list, typed by the format's document
        /// class.
        /// </summary>
        [XmlElement(ElementName = "документ")]
        public List<TXmlDocument> Docs { get; set; }
    }

    /// <summary>
    /// Immutable pair of a root element name and a format version string, both set only through the
    /// constructor.
    /// </summary>
    public class PackageFormatVersionInfo : Abstractions.Container.PackageDescription.IPackageFormatVersionInfo
    {
        public string ElementName { get; }
        public string FormatVersion { get; }

        public PackageFormatVersionInfo(string elementName, string formatVersion)
        {
            ElementName = elementName;
            FormatVersion = formatVersion;
        }
    }

    /// <summary>
    /// Immutable pairing of a department with a package format version, set once in the
    /// constructor.
    /// </summary>
    public class PackageInfo : Abstractions.Container.PackageDescription.IPackageInfo
    {
        public Abstractions.Abstract.DepartmentType Department { get; }
        public Abstractions.Container.PackageDescription.IPackageFormatVersionInfo PackageFormatVersion { get; }

        public PackageInfo(Abstractions.Abstract.DepartmentType department, Abstractions.Container.PackageDescription.IPackageFormatVersionInfo version)
        {
            Department = department;
            PackageFormatVersion = version;
        }
    }
}
