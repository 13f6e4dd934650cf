/*
 * Gathers the cryptographic services behind one entry point: signing, signature checking,
 * encryption, decryption, certificate, hashing and support methods each sit behind their own
 * property, CryptoSettings holds the shared extra parameters, and InitializeByPointer takes a
 * native context pointer.
 */
using System;
using CryptoOperations.Interface.Sup;

namespace CryptoOperations.Interface.Base
{
    public interface ICryptoOperations
    {
        /// <summary>
        /// Ининциализация операций по указателю на «внутренний» контекст
        /// </summary>
        /// <param name="pCpCrypto"></param>
        public void InitializeByPointer(IntPtr pCpCrypto);

        /// <summary>
        /// Дополнительные параметры криптографических операций
        /// </summary>
        public IAdditCryptoParam CryptoSettings { get; set; }

        /// <summary>
        /// Each operation group is get-only, so callers cannot replace an implementation through
        /// this interface.
        /// </summary>
        public ICryptoOperationsSign SignOperation { get; }

        public ICryptoOperationsCheckSign CheckSignOperation { get; }

        public ICryptoOperationsEncrypt EncryptOperation { get; }

        public ICryptoOperationsDecrypt DecryptOperation { get; }

        public ICryptoOperationsCert CertOperation { get; }

        public ICryptoOperationsHash HashOperation { get; }

        public ICryptoOperationsSupport SupportMethods { get; }

    }
}
