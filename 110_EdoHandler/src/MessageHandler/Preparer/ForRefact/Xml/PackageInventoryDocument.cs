/*
 * XML mapping of one document entry in the package inventory: its code, file name, file type and
 * compression marker, all read as plain strings.
 */
using System.Xml.Serialization;

namespace EdoHandler.MessageHandler.Preparer.ForRefact.Xml
{
    public class PackageInventoryDocument
    {
        [XmlElement(ElementName = "Код")]
        public string Code { get; set; }

        [XmlElement(ElementName = "Файл")]
        public string FileName { get; set; }

        [XmlElement(ElementName = "ТипФайла")]
        public string FileType { get; set; }

        [XmlElement(ElementName = "Сжатие")]
        public string Compressed { get; set; }
    }
}
