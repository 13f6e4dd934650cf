using System.Xml.Serialization;

namespace CommonModule.Reglament.Department.Fss.Edo.ErrorFss
{
    /// <summary>
    /// Документы уведомления об ошибке.
    /// </summary>
    public enum ErrorFssDocType
    {
        [XmlEnum("описаниеОшибки")]
        DescInfo = 1,

        [XmlEnum("описаниеОшибочногоПакета")]
        PackageDesc = 2
    }
}
