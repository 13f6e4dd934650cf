/*
 * Read-only pair of a signer's certificate and signing time, both set once by the constructor.
 */
using System;
using IxdeTro.Interface.Data;
using IxdeTro.Interface.Data.InternalAbstract;

namespace IxdeTro.Helper
{
    internal class SignerInfo : ISignerInfo
    {
        public SignerInfo(X509Certificate2Tx signerCert, DateTime signTime)
        {
            SignerCert = signerCert;
            SignTime = signTime;
        }

        public X509Certificate2Tx SignerCert { get; }

        public DateTime SignTime { get; }
    }
}
