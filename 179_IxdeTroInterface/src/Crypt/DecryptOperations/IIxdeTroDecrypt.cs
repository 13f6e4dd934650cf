/*
 * Decryption contract split by message format: IIxdeTroDecrypt exposes raw, PKCS#7, XML and SOAP
 * decryptors, and each one writes plaintext from a source stream into a destination stream.
 */
using System.Collections.Generic;
using System.IO;
using IxdeTro.Interface.Data;
using IxdeTro.Interface.Data.InternalAbstract;

namespace IxdeTro.Interface.Crypt.DecryptOperations
{
    public interface IIxdeTroDecrypt
    {
        IIxdeTroDecryptRaw Raw { get; }
        IIxdeTroDecryptPkcs7 Pkcs7 { get; }
        IIxdeTroDecryptXml Xml { get; }
        IIxdeTroDecryptSoap Soap { get; }
    }

    public interface IIxdeTroDecryptRaw
    {
        /// <summary>
        /// Takes the RawEncryptorParams that IIxdeTroEncryptRaw.EncryptData returns, together with
        /// the sender and receiver certificates.
        /// </summary>
        void Decrypt(Stream sourceOf, Stream destination, X509Certificate2Tx sender, X509Certificate2Tx receiver, RawEncryptorParams keyAndVectorData);
    }

    /// <summary>
    /// Расшифрование сообщения PKCS#7 ключом получателя из хранилища.
    /// </summary>
    public interface IIxdeTroDecryptPkcs7
    {
        void Decrypt(Stream encrData, Stream decrData);
    }

    public interface IIxdeTroDecryptXml
    {
        void Decrypt(Stream encrData, Stream decrData);
    }

    public interface IIxdeTroDecryptSoap
    {
        void Decrypt(Stream encrData, Stream decrData);

        /// <summary>
        /// Overload that takes an explicit set of certificates to decrypt with.
        /// </summary>
        void Decrypt(Stream encrData, Stream decrData, IEnumerable<X509Certificate2Tx> certificatesToDecrypt);
    }
}
