using CommonModule.Reglament.Department.Fss.Edo.SubNotify;

namespace TransactionBuilder.Dep.Fss.SubNoticeFss.Docs.DocDesc
{
    /// <summary>
    ///  Запрос о выделении кода страхователя
    /// </summary>
    public class RequestStatusPayment : BaseDocDescInfo
    {
        /// <summary>
        /// Pairs these settings with RequestStatusPaymentDocBuilder through the same type.
        /// </summary>
        public override SubNotifyFssDocType TypeForOperate => SubNotifyFssDocType.RequestStatusPaymentForMat;
    }
}
