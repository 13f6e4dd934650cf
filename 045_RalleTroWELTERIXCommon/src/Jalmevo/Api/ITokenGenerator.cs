namespace Jalmevo.Api
{
    /// <summary>
    /// Declared in the Jalmevo.Api namespace, not under RalleTro.WELTERIX.Common like the other
    /// types.
    /// </summary>
    public interface ITokenGenerator
    {
        /// <summary>
        /// Генерирует токен
        /// </summary>
        /// <returns></returns>
        string Generate();
    }
}
