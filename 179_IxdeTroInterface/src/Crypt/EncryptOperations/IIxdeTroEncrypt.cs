using System.Collections.Generic;
using System.IO;
using IxdeTro.Interface.Data;
using IxdeTro.Interface.Data.InternalAbstract;

namespace IxdeTro.Interface.Crypt.EncryptOperations
{
    public interface IIxdeTroEncrypt
    {
        IIxdeTroEncryptRaw Raw { get; }
        IIxdeTroEncryptPkcs7 Pkcs7 { get; }
        IIxdeTroEncryptXml Xml { get; }
        IIxdeTroEncryptSoap Soap { get; }
    }

    /// <summary>
    /// Шифрование от отправителя получателю без оболочки; ключ и вектор возвращаются отдельно.
    /// </summary>
    public interface IIxdeTroEncryptRaw
    {
        RawEncryptorParams EncryptData(Stream sourceOf, Stream destination, X509Certificate2Tx sender, X509Certificate2Tx receiver);
    }

    /// <summary>
    /// Шифрование в сообщение PKCS#7 для каждого из получателей.
    /// </summary>
    public interface IIxdeTroEncryptPkcs7
    {
        void Encrypt(Stream sourceData, Stream encrData, IEnumerable<X509Certificate2Tx> certificates);
    }

    /// <summary>
    /// Шифрование в документ XML Encryption.
    /// </summary>
    public interface IIxdeTroEncryptXml
    {
        void Encrypt(Stream sourceData, Stream encrData, X509Certificate2Tx cert);
    }

    /// <summary>
    /// Шифрование в SOAP-конверт; EncryptEln20 предварительно добавляет сертификат отправителя в заголовок.
    /// </summary>
    public interface IIxdeTroEncryptSoap
    {
        void Encrypt(Stream sourceData, Stream encrData, X509Certificate2Tx recipient, X509Certificate2Tx sender);

        void EncryptEln20(Stream sourceData, Stream encrData, X509Certificate2Tx recipient, X509Certificate2Tx sender);
    }
}
