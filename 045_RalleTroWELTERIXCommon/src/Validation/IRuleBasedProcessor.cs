namespace RalleTro.WELTERIX.Common.Validation
{
    /// <summary>
    /// Both type parameters are invariant, unlike IProcessingRule. Rules run one after another, so
    /// the order of AddRule calls can change the result.
    /// </summary>
    public interface IRuleBasedProcessor<TContext, TError>
    {
        /// <summary>
        ///     Добавляет указанное правило к коллекции правил.
        /// </summary>
        /// <param name="rule">Правило, добавляемое к коллекции</param>
        void AddRule(IProcessingRule<TContext, TError> rule);

        /// <summary>
        ///     Выполняет проверку указанного контекста в соответствии с содержащимися в используемом списке правилами.
        /// </summary>
        /// <param name="context"></param>
        /// <returns>
        ///     Результат проверки
        /// </returns>
        IProcessingResult<TError> Process(TContext context);
    }
}
