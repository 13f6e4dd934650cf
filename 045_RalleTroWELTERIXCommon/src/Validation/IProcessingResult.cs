using System.Collections.Generic;

namespace RalleTro.WELTERIX.Common.Validation
{
    /// <summary>
    /// T is covariant, so a result holding derived error types can be used as a result of a base
    /// error type. IsValid can be true while Errors is not empty, because non-critical errors do
    /// not fail the check.
    /// </summary>
    public interface IProcessingResult<out T>
    {
        /// <summary>
        ///     Получает значение, сообщающее, имеет ли проверка успешный результат.
        /// </summary>
        /// <value>
        ///     Значение <c>true</c>, если контекст прошел проверку; в противном случае <c>false</c>.
        /// </value>
        /// <remarks>
        ///     Контекст проверки считается валидным, если последовательно выполненные правила не выявили ни одной ошибки
        ///     или были выявлены только ошибки некритического уровня.
        /// </remarks>
        bool IsValid { get; }

        /// <summary>
        ///     Получает коллекцию, содержащую перечисление всех, ошибок, выявленных в ходе проверки.
        /// </summary>
        IEnumerable<T> Errors { get; }
    }

    
}
