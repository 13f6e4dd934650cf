/*
 * Builds CertificateDetails for a certificate id from either the raw certificate bytes or a
 * subject string.
 */
using System;

namespace RalleTro.WELTERIX.Common.Interfaces
{
    public interface ICertificateInfoParser
    {
        CertificateDetails ParseCertificate(byte[] certificateBin, Guid certId);

        CertificateDetails ParseCertificate(string certificateSubject, Guid certId);
    }
}
