using CryptoOperations.Interface.Enum;

namespace CryptoOperations.Interface.Sup
{
    /// <summary>
    /// Параметры для поиска по отпечатку сертификата
    /// </summary>
    public interface ICertFindParam
    {
        /// <summary>
        /// Тип поиска
        /// </summary>
        CertFindType CertFindType { get; }

        /// <summary>
        /// Данные для поиска сертификата. Необходимо помнить о том, что поиск отпечатка происходит по удаленному ключу
        /// </summary>
        string CertFindData { get; }

        /// <summary>
        /// pin-token
        /// </summary>
        string PinToken { get; }
    }
}
