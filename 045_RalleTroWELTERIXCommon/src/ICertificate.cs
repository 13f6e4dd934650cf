/*
 * Describes a certificate: the X509Certificate2 and its raw bytes, plus string forms of
 * identifiers, validity dates, subject attributes and three flags.
 */
using System.Security.Cryptography.X509Certificates;

namespace RalleTro.WELTERIX.Common
{
    public interface ICertificate
    {
        X509Certificate2 X509Certificate2 { get; }
        byte[] CertificateData { get; }
        string CertificateThumbprintString { get; }
        string CertificateSerialNumberString { get; }
        string CertificatePublicKeyString { get; }
        string CertificateSubject { get; }
        string CertificateIssuer { get; }
        /// <summary>
        /// Validity dates are strings here, so callers must parse them before comparing.
        /// </summary>
        string BeforeDate { get; }
        string ExpireDate { get; }
        bool IsFl63 { get; }
        bool IsCloud { get; }
        bool PinRequired { get; }

        string CertificateOwner { get; }
        string CertificateSurName { get; }
        string CertificateGivenName { get; }
        string CertificateCountryName { get; }
        string CertificateLocalityName { get; }
        string CertificateStreetAddress { get; }
        string CertificateStateOrProvinceName { get; }
        string CertificateInn { get; }
        string CertificateOgrn { get; }
        string Snils { get; }
    }
}
