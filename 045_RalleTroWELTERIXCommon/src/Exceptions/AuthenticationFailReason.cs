namespace RalleTro.WELTERIX.Common.Exceptions
{

    /// <summary>
    /// Причина отказа в аутентификации
    /// </summary>
    public enum AuthenticationFailReason
    {
        /// <summary>
        /// Причина неизвестна (или невыяснена)
        /// </summary>
        Generic = 0,

        /// <summary>
        /// Абонент заблокирован
        /// </summary>
        AbonentBlocked,

        /// <summary>
        /// Отказ сервиса аутентификации в доступе к услуге
        /// </summary>
        AccessDenied,

        /// <summary>
        /// Неизвестный сертификат
        /// </summary>
        UnknowCertificate,

        /// <summary>
        /// Неизвестный Идентификатор участника ЭДО
        /// </summary>
        UnknowEdxClientId,

        /// <summary>
        /// Сертификат (уже, еще) не действителен
        /// </summary>
        NotActiveCertificate,

        /// <summary>
        /// Сертификат не находится на доверенной CA цепочке
        /// </summary>
        NotTrustedCertificate,

        /// <summary>
        /// Сертификат отозван
        /// </summary>
        RevokedCertificate,

        /// <summary>
        /// Метод аутентификации не разрешен для данного абонента
        /// </summary>
        BadMethod,

        /// <summary>
        /// Неверный Токен
        /// </summary>
        InvalidToken,

        /// <summary>
        /// Неопределенный владелец сертификата
        /// </summary>
        AmbiguousCertificateOwner,

        /// <summary>
        /// Неверный логин или пароль
        /// </summary>
        BadLoginPassword,

        /// <summary>
        /// Неподдерживаемый тип сертификата
        /// </summary>
        UnsupportedCertificateType
    }
}
