namespace OnlineMkProxy.CommonInterfaces.BaseTypes.Enums
{
    /// <summary>
    /// Источник данных результата проверки
    /// </summary>
    public enum ValidResultSrc
    {
        /// <summary>
        /// Произошла ошибка
        /// </summary>
        Error,

        /// <summary>
        /// Нет сети интернет
        /// </summary>
        NoInternet,

        /// <summary>
        /// Сервис недоступен
        /// </summary>
        ServiceUnavailable,

        /// <summary>
        /// Stream провайдер поломался
        /// </summary>
        StreamProviderError,

        /// <summary>
        /// Ошибка при сборки версии
        /// </summary>
        VersionCollectError,

        /// <summary>
        /// Ответ был получен с онлайн сервиса проверки но содержал техническую ошибку
        /// </summary>
        OriginalDataWithTechnicalError,

        /// <summary>
        /// Пользовать прервал запрос
        /// </summary>
        UserCancelRequest,

        /// <summary>
        /// Ответ получен из кэша
        /// </summary>
        Cache,

        /// <summary>
        /// Ответ оригинальный получен с сервера
        /// </summary>
        OriginalData,

        /// <summary>
        /// Авторизация не прошла из за неверных логина и пароля
        /// </summary>
        BadAuthInfo,

        /// <summary>
        /// Закрытая авторизация запрещена
        /// </summary>
        AccessDenied
    }

}
