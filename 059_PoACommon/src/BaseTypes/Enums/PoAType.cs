namespace PoA.Common.BaseTypes.Enums
{
    /// <summary>
    /// Тип доверенности
    /// </summary>
    public enum PoAType
    {
        /// <summary>
        /// Доверенность на право действия
        /// </summary>
        Allow,
        /// <summary>
        /// Доверенность на обязательство
        /// </summary>
        Warning,
        /// <summary>
        /// Отзыв доверенности
        /// </summary>
        Deny,
    }
}
