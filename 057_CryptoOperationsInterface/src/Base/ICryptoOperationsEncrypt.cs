using System.Collections.Generic;
using System.IO;
using CryptoOperations.Interface.Enum;
using CryptoOperations.Interface.Sup;

namespace CryptoOperations.Interface.Base
{
    /// <summary>
    /// The recipient is given in one of three ways: one certificate, one certificate plus a sender
    /// certificate, or a collection. Each form has an overload with context settings. EncrFormat
    /// describes Pkcs7 as unfit for block-wise encryption.
    /// </summary>
    public interface ICryptoOperationsEncrypt
    {
        /// <summary>
        /// Стартовый метод для шифрования потока
        /// </summary>
        void Encrypt(EncrFormat encrFormat, Stream sourceData, Stream encrData, ICertFindParam certToEncrypt);

        /// <summary>
        /// Стартовый метод для шифрования потока
        /// </summary>
        void Encrypt(EncrFormat encrFormat, Stream sourceData, Stream encrData, ICertFindParam certToEncrypt, IAdditCryptoParam additCryptoParam);

        /// <summary>
        /// Стартовый метод для шифрования потока
        /// </summary>
        void Encrypt(EncrFormat encrFormat, Stream sourceData, Stream encrData, ICertFindParam certToEncrypt, ICertFindParam certToEncryptSender);

        /// <summary>
        /// Стартовый метод для шифрования потока
        /// </summary>
        void Encrypt(EncrFormat encrFormat, Stream sourceData, Stream encrData, ICertFindParam certToEncrypt, ICertFindParam certToEncryptSender, IAdditCryptoParam additCryptoParam);

        /// <summary>
        /// Стартовый метод для шифрования потока
        /// </summary>
        void Encrypt(EncrFormat encrFormat, Stream sourceData, Stream encrData, IEnumerable<ICertFindParam> certsToEncrypt);

        /// <summary>
        /// Стартовый метод для шифрования потока
        /// </summary>
        void Encrypt(EncrFormat encrFormat, Stream sourceData, Stream encrData, IEnumerable<ICertFindParam> certsToEncrypt, IAdditCryptoParam additCryptoParam);
    }
}
