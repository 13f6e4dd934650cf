using System.Xml.Serialization;

namespace FssXmlDecl.NoticeXml
{
    /// <summary>
    /// Извещение ПВСО: номер пачки и вложение (файл в base64 и его расширение).
    /// </summary>
    [XmlRoot("notice", Namespace = "")]
    public class Notice
    {
        [XmlElement("batchNum")]
        public string BatchNum { get; set; }

        [XmlElement("attachment")]
        public NoticeAttachment Attachment { get; set; }
    }

    public class NoticeAttachment
    {
        [XmlElement("content")]
        public string Content { get; set; }

        [XmlElement("ext")]
        public string Ext { get; set; }
    }
}
