/*
 * Common packaging settings for notice document types: SOAP XML content, PKCS7 signature, Ace
 * compression and no encryption. Subclasses supply the document type, and the file name is derived
 * from it.
 */
using Common.Interfaces.Enums;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using Helper.Static.Serialization.Converter;
using TransactionBuilder.Interfaces.Dto.AppendData;

namespace TransactionBuilder.Dep.Fss.SubNoticeFss.Docs.DocDesc
{
    /// <summary>
    /// Базовый класс описания документов
    /// </summary>
    public abstract class BaseDocDescInfo: IBaseDataForDoc<SubNotifyFssDocType>
    {
        public abstract SubNotifyFssDocType TypeForOperate { get; }

        public string ContentType => "SOAP_XML";
        /// <summary>
        /// Besides the type, only compression may be overridden. The other settings are fixed for
        /// every subclass.
        /// </summary>
        public virtual bool ToCompress => true;
        public bool ToEncrypt => false;
        public SignFormat SignFormat => SignFormat.PKCS7;
        public ZipContentType CompressFormat => ZipContentType.Ace;
        /// <summary>
        /// Computed on each read from the subclass's type, so every subclass gets its own file name
        /// without overriding this property.
        /// </summary>
        public string OriginalFileName => $"{XmlSerialConverter.XmlEnumToString(TypeForOperate)}.xml";
    }
}
