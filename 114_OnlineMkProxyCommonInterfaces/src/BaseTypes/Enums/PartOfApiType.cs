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
        PrimaryChecker =1,

        /// <summary>
        /// Авторизация
        /// </summary>
        Api_V3_Auth =2,

        /// <summary>
        /// Работа с облачным хранилищем
        /// </summary>
        ChangingNote = 3
    }
}
