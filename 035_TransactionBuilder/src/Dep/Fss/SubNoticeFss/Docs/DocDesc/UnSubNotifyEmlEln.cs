using CommonModule.Reglament.Department.Fss.Edo.SubNotify;

namespace TransactionBuilder.Dep.Fss.SubNoticeFss.Docs.DocDesc
{
    /// <summary>
    ///  Описание документа уведомления застрахованного лица об отмене ЭЛН
    /// </summary>
    public class UnSubNotifyEmlEln : BaseDocDescInfo
    {
        /// <summary>
        /// Pairs these settings with UnSubNotifyEmlpElnDocBuilder through the same type.
        /// </summary>
        public override SubNotifyFssDocType TypeForOperate => SubNotifyFssDocType.UnSubNotifyEmlpElnDoc;
       
    }
}
