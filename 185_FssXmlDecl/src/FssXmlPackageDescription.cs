/*
 * Maps the FSS package description to XML through XmlSerializer. Scalar package data are
 * attributes of the unqualified root. The sender, sender system, receiver and documents are child
 * elements built from the PackageDescPart types.
 */
using System.Xml.Serialization;
using FssXmlDecl.PackageDescPart;
using FssXmlDecl.PackageDescPart.DocPart;

namespace FssXmlDecl
{
    /// <summary>
    /// Описание пакета ФСС (packageDescription.xml в контейнере).
    /// Коды типов пишутся строкой, как в регламенте: "06", "01".
    /// </summary>
    [XmlRoot("пакет", Namespace = "")]
    public class FssXmlPackageDescription
    {
        /// <summary>
        /// Every new instance starts with "ФСС:1.0" unless it is set otherwise.
        /// </summary>
        [XmlAttribute("версияФормата")]
        public string FormatVersion { get; set; } = "ФСС:1.0";

        [XmlAttribute("типДокументооборота")]
        public string DocFlowType { get; set; }

        [XmlAttribute("идентификаторДокументооборота")]
        public string DocFlowId { get; set; }

        [XmlAttribute("типТранзакции")]
        public string TransactionTypeName { get; set; }

        [XmlAttribute("кодТипаДокументооборота")]
        public string DocFlowTypeCode { get; set; }

        [XmlAttribute("кодТипаТранзакции")]
        public string TransactionCode { get; set; }

        [XmlElement("отправитель")]
        public PackageDescriptionActor Sender { get; set; }

        [XmlElement("системаОтправителя")]
        public SenderType SenderType { get; set; }

        [XmlElement("получатель")]
        public PackageReceiver Receiver { get; set; }

        /// <summary>
        /// Each array item becomes its own &lt;документ&gt; element directly under the root, with
        /// no wrapper element; a null array writes none.
        /// </summary>
        [XmlElement("документ")]
        public PackageDescriptionDocument[] Documents { get; set; }
    }
}
