namespace OnlineMkProxy.CommonInterfaces.BaseTypes.Enums
{
    /// <summary>
    /// Тип операции в сервисе авторизации
    /// </summary>
    public enum AuthOperationType
    {
        /// <summary>
        /// Базовая авторизация
        /// </summary>
        Auth,

        /// <summary>
        /// Обновление токена
        /// </summary>
        Refresh,
    }
}
