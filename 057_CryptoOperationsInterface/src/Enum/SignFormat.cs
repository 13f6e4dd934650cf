using System;

namespace CryptoOperations.Interface.Enum
{
    /// <summary>
    /// Перечисление для форматов подписи
    /// </summary>
    public enum SignFormat
    {
        /// <summary>
        /// Подпись с присоединенными данными, формат CADES-BES, PKCS7
        /// </summary>
        ClassicalAttach,

        /// <summary>
        /// Подпись с отсоединенными данными (Detached), формат CADES-BES, PKCS7
        /// </summary>
        ClassicalDetach,

        /// <summary>
        /// Подпись с присоединенными данными, формат CAdES-BES, основанная на подписываемом хэше
        /// </summary>
        ByHash,

        /// <summary>
        /// Подпись в формате XML
        /// </summary>
        Xml
    }
}
