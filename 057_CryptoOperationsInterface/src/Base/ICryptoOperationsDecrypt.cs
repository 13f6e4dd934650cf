using CryptoOperations.Interface.Enum;
using CryptoOperations.Interface.Sup;
using System.IO;

namespace CryptoOperations.Interface.Base
{
    /// <summary>
    /// Decrypt writes the plaintext into decrData. DecryptWithPull does the same and also returns
    /// data on the certificates pulled from the message. Per EncrFormat, pulling certificates is
    /// the reason the Pkcs7 format exists. Overloads with IAdditCryptoParam set the store and
    /// lookup context.
    /// </summary>
    public interface ICryptoOperationsDecrypt
    {
        /// <summary>
        /// Декодировать шифр по закрытому ключу
        /// </summary>
        /// <param name="encrData">Закодированный контент</param>
        /// <param name="decrData">Декодированный контент (его помзиция 0 устанавливается в конструкторе)</param>
        /// <param name="encrFormat">формат данных</param>
        void Decrypt(EncrFormat encrFormat, Stream encrData, Stream decrData);

        /// <summary>
        /// Декодировать шифр по закрытому ключу
        /// </summary>
        /// <param name="encrFormat">формат данных</param>
        /// <param name="encrData">Закодированный контент</param>
        /// <param name="decrData">Декодированный контент (его помзиция 0 устанавливается в конструкторе)</param>
        /// <param name="additCryptoParam">дополнительные параметры задания контекста на хранение и поиск сертификатов</param>
        void Decrypt(EncrFormat encrFormat, Stream encrData, Stream decrData, IAdditCryptoParam additCryptoParam);

        /// <summary>
        /// Декодировать шифр по закрытому ключу,
        /// Вернуть данные по сертификатам из вытянутого файла
        /// </summary>
        /// <param name="encrData">Закодированный контент</param>
        /// <param name="decrData">Декодированный контент (его помзиция 0 устанавливается в конструкторе)</param>
        /// <param name="encrFormat">формат данных</param>
        /// <returns></returns>
        ICertsData DecryptWithPull(EncrFormat encrFormat, Stream encrData, Stream decrData);

        /// <summary>
        /// Декодировать шифр по закрытому ключу,
        /// Вернуть данные по сертификатам из вытянутого файла
        /// </summary>
        /// <param name="encrFormat">формат данных</param>
        /// <param name="encrData">Закодированный контент</param>
        /// <param name="decrData">Декодированный контент (его помзиция 0 устанавливается в конструкторе)</param>
        /// <param name="additCryptoParam">дополнительные параметры задания контекста на хранение и поиск сертификатов</param>
        /// <returns></returns>
        ICertsData DecryptWithPull(EncrFormat encrFormat, Stream encrData, Stream decrData, IAdditCryptoParam additCryptoParam);
     
    }
}
