using CommonModule.Interfaces.CalcInfo.Support;

namespace CommonModule.Reglament.Department.Fss.Edo.SubNotify
{
    /// <summary>
    /// Транзакции документооборота "ПодпискаФСС" (код 6).
    /// </summary>
    public enum SubNotifyFssTransType
    {
        /// <summary>
        /// 1 - ЗапросФСС, исходящая
        /// </summary>
        [IsOutTrans]
        SubNotFssConfSender = 1,

        /// <summary>
        /// 2 - ПодтверждениеОператора
        /// </summary>
        SubNotFssConfOperator = 2,

        /// <summary>
        /// 3 - КвитанцияОДоставке
        /// </summary>
        DeliveryRecNotFssConfOrOperator = 3,

        /// <summary>
        /// 4 - РезультатЗапроса
        /// </summary>
        RequestResultSubNotFss = 4
    }
}
