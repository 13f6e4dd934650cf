using CommonModule.Interfaces.CalcInfo.Support;

namespace CommonModule.Reglament.Department.Fss.Edo.NotifyFss
{
    /// <summary>
    /// Транзакции документооборота "ИзвещениеФСС" (код 7).
    /// </summary>
    public enum NotifyFssTransType
    {
        /// <summary>
        /// 1 - ИзвещениеФСС
        /// </summary>
        Notify = 1,

        /// <summary>
        /// 2 - ПодтверждениеПрочтения, исходящая
        /// </summary>
        [IsOutTrans]
        ConfRead = 2,

        /// <summary>
        /// 3 - ПодтверждениеПрочтенияРезультатДоставки
        /// </summary>
        ConfReadDeletionResult = 3,

        /// <summary>
        /// 4 - РезультатПодтвержденияПрочтения
        /// </summary>
        ConfResultRead = 4
    }
}
