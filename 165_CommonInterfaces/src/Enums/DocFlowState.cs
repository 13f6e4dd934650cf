namespace Common.Interfaces.Enums
{
    /// <summary>
    /// Состояние документооборота и его транзакций.
    /// A transaction that has not happened yet is NotDefined, stored as -1.
    /// </summary>
    public enum DocFlowState
    {
        NotDefined = -1,
        INIT,
        NotSetted,
        NotStaff,
        DocFlowCreated,
        Processing,
        Success,
        OK,
        Approved,
        Positive,
        Complete,
        Variety,
        Warning,
        ProcessedWithSuccess,
        ProcessedWithWarning,
        ProcessedWithError,
        PackageRejected,
        InnerError,
        Error,
        ERROR,
        NoActual
    }
}
