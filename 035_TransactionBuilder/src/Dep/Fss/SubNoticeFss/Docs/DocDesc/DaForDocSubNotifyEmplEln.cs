/*
 * Packaging settings for SubNotifyEmplElnDoc documents, taken unchanged from the base description
 * and looked up under that key.
 */
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;

namespace TransactionBuilder.Dep.Fss.SubNoticeFss.Docs.DocDesc
{
    /// <summary>
    ///  Описание 6 входящих оповещений
    /// </summary>
    public class DaForDocSubNotifyEmplEln : BaseDocDescInfo
    {
        public override SubNotifyFssDocType TypeForOperate => SubNotifyFssDocType.SubNotifyEmplElnDoc;
    }
}
