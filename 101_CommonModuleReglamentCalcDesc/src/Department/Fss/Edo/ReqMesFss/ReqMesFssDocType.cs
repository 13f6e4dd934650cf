using System.Xml.Serialization;

namespace CommonModule.Reglament.Department.Fss.Edo.ReqMesFss
{
    /// <summary>
    /// Документы документооборота "ЗапросСообщенияФСС".
    /// </summary>
    public enum ReqMesFssDocType
    {
        [XmlEnum("ЗапросСообщенияФСС")]
        RequestMessageFss = 1
    }
}
