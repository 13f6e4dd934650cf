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
        NotStaff,
        DocFlowCreated,
        Approved,
        Warning,
        PackageRejected,
        InnerError,
        Error,
        ERROR,
        NoActual,

        // Other names under which 110 stores or reads a state and 134 describes it: running, done, with a warning, with an error.
        NotSetted = NotDefined,
        Processing = NotDefined,
        Success = Approved,
        OK = Approved,
        Positive = Approved,
        Complete = Approved,
        ProcessedWithSuccess = Approved,
        Variety = Warning,
        ProcessedWithWarning = Warning,
        ProcessedWithError = Error
    }
}
