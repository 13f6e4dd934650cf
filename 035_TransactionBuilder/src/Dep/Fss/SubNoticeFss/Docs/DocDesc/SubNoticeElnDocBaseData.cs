using CommonModule.Reglament.Department.Fss.Edo.SubNotify;

namespace TransactionBuilder.Dep.Fss.SubNoticeFss.Docs.DocDesc
{
    /// <summary>
    /// Описание документа: Уведомление об отсутствии права на получение пособия по больничному листу
    /// </summary>
    public class SubNoticeElnDocBaseData :BaseDocDescInfo
    {
        /// <summary>
        /// Pairs these settings with SubNotifyElnDocBuilder; the two types must stay equal.
        /// </summary>
        public override SubNotifyFssDocType TypeForOperate => SubNotifyFssDocType.SubNotifyElnDoc;
        
    }
}
