/*
 * Root "пакет" with base documents. The constructor presets "Стат:1.0", which a parsed version
 * attribute overwrites.
 */
using System.Xml.Serialization;
using ZalneTro.PackageDescription.Xml.Base;

namespace ZalneTro.PackageDescription.Xml.Cyrovel
{
    [System.Serializable]
    [XmlRoot(ElementName = "пакет")]
    public class Package : Base.Package<Base.Document>
    {
        public Package()
        {
            VersionFormat = "Стат:1.0";
        }
    }
}
