using System;
using System.Security.Cryptography.X509Certificates;
using IxdeTro.Interface.Data.InternalAbstract;

namespace IxdeTro.Interface.Data
{
    /// <summary>
    /// Получатель зашифрованного сообщения: серийный номер и издатель его сертификата.
    /// </summary>
    public interface IRecipientInfo
    {
        string SerialNumber { get; }

        string Issuer { get; }
    }

    /// <summary>
    /// Подписант подписи PKCS#7 и время подписи (default, если атрибута нет).
    /// </summary>
    public interface ISignerInfo
    {
        X509Certificate2Tx SignerCert { get; }

        DateTime SignTime { get; }
    }

    public interface ICertificateData
    {
        X509Certificate2 Certificate { get; }
    }
}
