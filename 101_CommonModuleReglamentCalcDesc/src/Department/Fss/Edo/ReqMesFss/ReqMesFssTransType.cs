using CommonModule.Interfaces.CalcInfo.Support;

namespace CommonModule.Reglament.Department.Fss.Edo.ReqMesFss
{
    /// <summary>
    /// Транзакции документооборота "ЗапросСообщенияФСС" (код 8).
    /// </summary>
    public enum ReqMesFssTransType
    {
        /// <summary>
        /// 1 - ЗапросСообщенияФСС
        /// </summary>
        RequestMessageFsTransType = 1,

        /// <summary>
        /// 2 - ЗапросСообщенияФССПодписанный, исходящая
        /// </summary>
        [IsOutTrans]
        SignedRequestMessageFsTransType = 2
    }
}
