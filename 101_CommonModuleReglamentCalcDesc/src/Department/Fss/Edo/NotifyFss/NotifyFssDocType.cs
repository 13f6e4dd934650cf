using System.Xml.Serialization;

namespace CommonModule.Reglament.Department.Fss.Edo.NotifyFss
{
    /// <summary>
    /// Документы документооборота "ИзвещениеФСС"; XmlEnum - тип документа по регламенту.
    /// </summary>
    public enum NotifyFssDocType
    {
        [XmlEnum("ИзвещениеФСС")]
        BaseDelivery = 1,

        [XmlEnum("ПодтверждениеПрочтения")]
        ConfirmRead = 4
    }
}
