using System.Collections.Generic;
using System.Xml.Serialization;

namespace FCRenamer.ConfigModels
{
    /// <summary>
    /// The root must be &lt;config&gt; in no namespace, or XmlSerializer rejects the document when
    /// deserializing.
    /// </summary>
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false, ElementName = "config")]
    public class Config
    {
        [XmlElement(ElementName = "info")]
        public ConfigInfo Info { get; set; }

        [XmlArray("files")]
        [XmlArrayItem("file", IsNullable = false)]
        public List<string> Files { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class ConfigInfo
    {
        [XmlElement(ElementName = "surname")]
        public string Surname { get; set; }

        [XmlElement(ElementName = "name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "patronymic")]
        public string Patronymic { get; set; }

        [XmlElement(ElementName = "inn")]
        public string INN { get; set; }

        [XmlElement(ElementName = "kpp")]
        public string KPP { get; set; }

        [XmlElement(ElementName = "organization")]
        public string Organization { get; set; }

        [XmlElement(ElementName = "datapoa")]
        public string DataPOA { get; set; }
    }
}
