/*
 * Root "пакет" using the FSS document type, with "ФСС:1.0" preset.
 */
using System.Xml.Serialization;

namespace ZalneTro.PackageDescription.Xml.Fss
{
    [System.Serializable]
    [XmlRoot(ElementName = "пакет")]
    public class Package : Base.Package<Document>
    {
        public Package()
        {
            VersionFormat = "ФСС:1.0";
        }
    }
}
