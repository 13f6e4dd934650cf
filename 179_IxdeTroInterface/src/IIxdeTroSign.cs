using System.Collections.Generic;
using System.IO;
using IxdeTro.Interface.Data;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Data.ReenroleManager;

namespace IxdeTro.Interface
{
    public interface IIxdeTroSign
    {
        IIxdeTroSignRaw Raw { get; }
        IIxdeTroSignPkcs7 Pkcs7 { get; }
        IIxdeTroSignXml Xml { get; }
        IIxdeTroSignSoap Soap { get; }
    }

    /// <summary>
    /// Подпись без оболочки: в поток пишется только значение подписи.
    /// </summary>
    public interface IIxdeTroSignRaw
    {
        void SignData(Stream contentToSign, Stream signedData, X509Certificate2Tx certificate);
    }

    /// <summary>
    /// Подпись PKCS#7 (CMS), присоединенная или отсоединенная.
    /// </summary>
    public interface IIxdeTroSignPkcs7
    {
        void Sign(Stream contentToSign, Stream signedData, X509Certificate2Tx certificate, bool Attached = false);

        void Sign(Stream contentToSign, Stream signedData, IEnumerable<X509Certificate2Tx> certificates, bool Attached = false);

        void SignAttachByCategory(Stream contentToSign, Stream signedData, X509Certificate2Tx certificate, CspParams cspParams = null);

        void SignByHash(byte[] contentHash, Stream signedData, X509Certificate2Tx certificate);
    }

    /// <summary>
    /// Подпись XML-документа (XMLDSig, подпись вложена в корневой элемент).
    /// </summary>
    public interface IIxdeTroSignXml
    {
        void Sign(Stream contentToSign, Stream signedData, X509Certificate2Tx certificate);
    }

    /// <summary>
    /// Подпись SOAP-сообщения (WS-Security), по одному блоку Security на подписанта.
    /// </summary>
    public interface IIxdeTroSignSoap
    {
        void Sign(Stream contentToSign, Stream signedData, IEnumerable<XmlSigner> signers);
    }
}
