using CommonModule.Reglament.Department.Fss.Edo.SubNotify;

namespace TransactionBuilder.Dep.Fss.SubNoticeFss.Docs.DocDesc
{
    /// <summary>
    /// Описание документа: Уведомление о прекращении выплат пособий
    /// </summary>
    public class NoticeAboutTerminationAvailAboutCare :BaseDocDescInfo
    {
        /// <summary>
        /// Pairs these settings with NoticeAboutTerminationAvailAboutCareBuilder through the same
        /// type.
        /// </summary>
        public override SubNotifyFssDocType TypeForOperate => SubNotifyFssDocType.NoticeAboutTerminationAvailAboutCareForm;
        
    }
}
