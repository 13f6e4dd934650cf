/*
 * Packaging settings for the description file that goes with each notice transaction: plain xml,
 * zipped, unencrypted and unsigned, under a fixed file name. The transaction builder finds these
 * settings under SubNoticeFssDesc, the same key the description builder reports.
 */
using Common.Interfaces.Enums;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using TransactionBuilder.Interfaces.Dto.AppendData;

namespace TransactionBuilder.Dep.Fss.SubNoticeFss.Docs.DocDesc
{
    /// <summary>
    /// Описание конкретного документа
    /// </summary>
    public class BaseDataForDescDocSubNotice : IBaseDataForDoc<SubNotifyFssDocType>
    {
        public SubNotifyFssDocType TypeForOperate => SubNotifyFssDocType.SubNoticeFssDesc;

        public string ContentType => "xml";
        public bool ToCompress => true;
        public bool ToEncrypt => false;
        public SignFormat SignFormat => SignFormat.NonSign;
        public ZipContentType CompressFormat => ZipContentType.Zip;
        public string OriginalFileName => "описание.xml";
    }
}
