namespace CommonModule.Interfaces.Base
{
    /// <summary>
    /// Pairs the current strategy name with the log of operations already done.
    /// </summary>
    public interface IMsgHistory
    {
        /// <summary>
        /// Get strategy name that work with document
        /// </summary>
        string StrategyName { get; }

        /// <summary>
        /// History about used strategies
        /// </summary>
        IHistory HistoryOfOperation { get; }
    }
}
