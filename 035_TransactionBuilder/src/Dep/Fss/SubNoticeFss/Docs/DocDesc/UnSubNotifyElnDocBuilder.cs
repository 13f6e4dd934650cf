using CommonModule.Reglament.Department.Fss.Edo.SubNotify;

namespace TransactionBuilder.Dep.Fss.SubNoticeFss.Docs.DocDesc
{
    /// <summary>
    /// Описание док Уведомления об отмене ЭЛН
    /// </summary>
    public class UnSubNotifyElnDocBuilder : BaseDocDescInfo
    {
        /// <summary>
        /// Pairs these settings with the envelope builder of the same name.
        /// </summary>
        public override SubNotifyFssDocType TypeForOperate => SubNotifyFssDocType.UnSubNotifyElnDoc;
     
    }
}
