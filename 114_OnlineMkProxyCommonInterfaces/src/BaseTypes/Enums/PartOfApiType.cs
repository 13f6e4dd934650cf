namespace OnlineMkProxy.CommonInterfaces.BaseTypes.Enums
{
    /// <summary>
    /// Типы внешних сервисов
    /// </summary>
    public enum PartOfApiType
    {
        /// <summary>
        /// Валидация
        /// </summary>
        Validate =1,

        /// <summary>
        /// Авторизация
        /// </summary>
        Auth =2,

        /// <summary>
        /// Работа с облачным хранилищем
        /// </summary>
        MitaTro = 3
    }
}
