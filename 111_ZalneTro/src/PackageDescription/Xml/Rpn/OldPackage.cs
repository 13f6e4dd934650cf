/*
 * Root "ТрансИнф" with the same "РПН:1.0" preset as Rpn.Package. Only the root element name tells
 * the two apart.
 */
using System.Xml.Serialization;
using ZalneTro.PackageDescription.Xml.Base;

namespace ZalneTro.PackageDescription.Xml.Rpn
{
    [System.Serializable]
    [XmlRoot(ElementName = "ТрансИнф")]
    public class OldPackage : Base.Package<Base.Document>
    {
        public OldPackage()
        {
            VersionFormat = "РПН:1.0";
        }
    }
}
