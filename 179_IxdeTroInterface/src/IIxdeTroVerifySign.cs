/*
 * Groups signature verification by format behind one entry point: the Pkcs7, Xml and Soap
 * verifiers each return an IVerifyResult, and each also has a method that writes signed content
 * into a second stream.
 */
using System.Collections.Generic;
using System.IO;
using IxdeTro.Interface.Data.CheckSignDto;
using IxdeTro.Interface.Data.InternalAbstract;

namespace IxdeTro.Interface
{
    public interface IIxdeTroVerifySign
    {
        IIxdeTroVerifySignPkcs7 Pkcs7 { get; }
        IIxdeTroVerifySignXml Xml { get; }
        IIxdeTroVerifySignSoap Soap { get; }
    }

    /// <summary>
    /// Проверка подписи PKCS#7. Сертификаты certsForCheck используются, когда сертификата подписанта нет в
    /// самой подписи.
    /// </summary>
    public interface IIxdeTroVerifySignPkcs7
    {
        IVerifyResult VerifyAttached(Stream signedContent, IEnumerable<X509Certificate2Tx> certsForCheck);

        /// <summary>
        /// For a detached signature the content and the signature come in separate streams, content
        /// first and signature second.
        /// </summary>
        IVerifyResult VerifyDetached(Stream content, Stream sign, IEnumerable<X509Certificate2Tx> certsForCheck);

        /// <summary>
        /// Извлечь подписанные данные из присоединенной подписи.
        /// </summary>
        void UnpackSignedFile(Stream signedContent, Stream unpackContent);
    }

    public interface IIxdeTroVerifySignXml
    {
        IVerifyResult Verify(Stream signedContent, Stream unpackContent);

        IVerifyResult Verify(Stream signedContent);

        /// <summary>
        /// The argument order is the reverse of VerifyDetached: the signed document comes first and
        /// the destination for the data comes second.
        /// </summary>
        void DetachSignXml(Stream signStream, Stream dataStream);
    }

    public interface IIxdeTroVerifySignSoap
    {
        IVerifyResult Verify(Stream signedContent, Stream unpackContent);

        IVerifyResult Verify(Stream signedContent);

        void DetachSignSoap(Stream signStream, Stream dataStream);
    }
}
