namespace CryptoOperations.Interface.Enum
{
    /// <summary>
    /// Тип данных для поиска сертификатов
    /// </summary>
    public enum CertFindType
    {
        /// <summary>
        /// По отпечатку сертификата
        /// </summary>
        Thumb,

        /// <summary>
        /// По серийному номеру
        /// </summary>
        SerialNumber,

        /// <summary>
        /// По открытму ключу в base64
        /// </summary>
        PublicKeyBase64
    }
}
