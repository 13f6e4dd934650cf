/*
 * Builds X509CertificateTx objects from a safe handle, a raw context pointer or encoded bytes,
 * passing the ICertInfoCreator given at construction to each.
 */
using System;
using NativeLibs.Interfaces.Handles;
using IxdeTro.InternalInterfaces;
using IxdeTro.Interface.Support.CertInfo;
using IxdeTro.Model;

namespace IxdeTro.Helper
{
    internal class X509CertificateFactory : IX509CertificateFactory
    {
        private readonly ICertInfoCreator _creator;
        /// <summary>
        /// The same creator instance is shared by every certificate this factory builds.
        /// </summary>
        public X509CertificateFactory(ICertInfoCreator creator)
        {
            _creator = creator;
        }

        public X509CertificateTx Create(SafeCertContextHandle safeCertContextHandle)
        {
            return new X509CertificateTx(safeCertContextHandle, _creator);
        }
        public X509CertificateTx Create(IntPtr handle)
        {
            return new X509CertificateTx(handle, _creator);
        }

        public X509CertificateTx Create(byte[] rawData)
        {
            return new X509CertificateTx(rawData, _creator);
        }
    }
}
