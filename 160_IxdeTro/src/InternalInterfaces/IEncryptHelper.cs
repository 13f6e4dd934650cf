/*
 * Two encryption entry points shared by the raw, SOAP and XML encryptors. EncryptData takes the
 * sender before the recipient, while EncryptWithType takes the recipient first.
 */
namespace IxdeTro.InternalInterfaces
{
    using System.IO;
    using Interface.Data;
    using Interface.Data.InternalAbstract;
    using Enums;

    internal interface IEncryptHelper
    {
        RawEncryptorParams EncryptData(Stream sourceOf, Stream destination, X509Certificate2Tx senderCertInfo, X509Certificate2Tx recipientCertData);
        void EncryptWithType(Stream sourceOf, Stream destination, X509Certificate2Tx recipientCertData, X509Certificate2Tx senderCertInfo, XmlDocType xmlDocType);
    }
}
