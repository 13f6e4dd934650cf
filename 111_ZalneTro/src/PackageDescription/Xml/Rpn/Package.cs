/*
 * Root "пакет" with "РПН:1.0" preset, sharing that version string with OldPackage.
 */
using System.Xml.Serialization;
using ZalneTro.PackageDescription.Xml.Base;

namespace ZalneTro.PackageDescription.Xml.Rpn
{
    [System.Serializable]
    [XmlRoot(ElementName = "пакет")]
    public class Package : Base.Package<Base.Document>
    {
        public Package()
        {
            VersionFormat = "РПН:1.0";
        }
    }
}
