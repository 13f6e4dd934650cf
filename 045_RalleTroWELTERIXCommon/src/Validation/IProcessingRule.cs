using System.Collections.Generic;

namespace RalleTro.WELTERIX.Common.Validation
{
    /// <summary>
    /// TContext is contravariant, so a rule written for a base context type also applies to derived
    /// contexts.
    /// </summary>
    public interface IProcessingRule<in TContext, TError>
    {
        /// <summary>
        ///     Выполняет правило для указанного контекста.
        /// </summary>
        /// <param name="context">Проверяемый контекст.</param>
        /// <returns>Коллекция ошибок</returns>
        /// <remarks>Если проверяемый контекст не проходит проверку, возвращает коллекцию ошибок, полученную в результате проверки.</remarks>
        IList<TError> Apply(TContext context);
    }
}
