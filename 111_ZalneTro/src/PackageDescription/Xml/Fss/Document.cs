/*
 * FSS document element: the base document plus repeated PKCS7 elements, each naming a signature
 * file. The XmlType name FssDocument keeps it distinct from Base.Document in the serializer.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ZalneTro.PackageDescription.Xml.Base;

namespace ZalneTro.PackageDescription.Xml.Fss
{
    [System.Serializable]
    [XmlType(TypeName = "FssDocument")]
    public class Document : Base.Document
    {
        [XmlElement(ElementName = "PKCS7")]
        public List<Pkcs7DigitalSignature> Pkcs7DigitalSignature { get; set; }
    }

    [System.Serializable]
    [XmlType]
    public class Pkcs7DigitalSignature
    {
        [XmlAttribute(AttributeName = "имяФайла")]
        public string FileName { get; set; }
    }
}
