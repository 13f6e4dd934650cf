/*
 * XML mapping of the ОСП package section: the operator, the policyholder, the described document,
 * and the encryption flag and certificate file, both kept as plain strings.
 */
using System.Xml.Serialization;

namespace EdoHandler.MessageHandler.Preparer.ForRefact.Xml
{
    public class Osp
    {
        [XmlElement(ElementName = "Оператор")]
        public PackageInventoryOperator Operator { get; set; }

        [XmlElement(ElementName = "Страхователь")]
        public Representative Representative { get; set; }

        [XmlElement(ElementName = "Документ")]
        public PackageInventoryDocument Document { get; set; }

        [XmlElement(ElementName = "Зашифровано")]
        public string Encrypted { get; set; }

        [XmlElement(ElementName = "ФайлСерт")]
        public string FileCert { get; set; }
    }
}
