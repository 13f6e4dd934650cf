namespace Common.Interfaces.Enums
{
    /// <summary>
    /// Видимое пользователю состояние документооборота; lists are sorted by it.
    /// </summary>
    public enum DocFlowVisibleState
    {
        Undefined,
        Information,
        InProgress,
        SentSuccessfully,
        Success,
        Succeeded,
        Completed,
        SuccessWithWarning,
        Error
    }
}
