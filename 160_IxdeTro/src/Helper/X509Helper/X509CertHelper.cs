/*
 * Reads the encoded bytes of a crypto-core certificate context via CertHelper and loads them into
 * a new X509Certificate2 that does not hold the context.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using IxdeTro.Helper.Static;

namespace IxdeTro.Helper.X509Helper
{
    internal static class X509CertHelper
    {
        /// <summary>
        /// Независимая копия сертификата из контекста криптоядра.
        /// </summary>
        public static X509Certificate2 CreateX509Cert2(IntPtr certContext) =>
            X509CertificateLoader.LoadCertificate(CertHelper.GetArrayFromCert(certContext));
    }
}
