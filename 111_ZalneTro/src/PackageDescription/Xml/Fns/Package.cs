/*
 * Root "ТрансИнф" with base documents. The constructor presets "ФНС:1.0", which a parsed attribute
 * overwrites.
 */
using System.Xml.Serialization;
using ZalneTro.PackageDescription.Xml.Base;

namespace ZalneTro.PackageDescription.Xml.Fns
{
    [System.Serializable]
    [XmlRoot(ElementName = "ТрансИнф")]
    public class Package : Base.Package<Base.Document>
    {
        public Package()
        {
            VersionFormat = "ФНС:1.0";
        }
    }
}
