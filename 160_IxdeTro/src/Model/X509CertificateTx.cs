/*
 * Wraps a certificate context handle as an X509Certificate2Tx: the base class gets the encoded
 * bytes, while the handle stays available to native calls through InnerHandle. The three
 * constructors lead to one: raw bytes become a context via CertCreateCertificateContext, a bare
 * pointer becomes a SafeCertContextHandle, and that handle is stored.
 */
using System;
using System.Runtime.InteropServices;
using NativeLibs.Interfaces.CommonObject.Enums;
using NativeLibs.Interfaces.Handles;
using NativeLibs.Interfaces.Init;
using IxdeTro.Helper.Static;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Support.CertInfo;

namespace IxdeTro.Model
{
    /// <summary>
    /// Сертификат, который владеет своим контекстом в криптоядре. Сведения о владельце заполняются при
    /// первом обращении.
    /// </summary>
    internal class X509CertificateTx : X509Certificate2Tx
    {
        private readonly SafeCertContextHandle _innerHandle;
        private readonly ICertInfoCreator _creator;
        private ICertInfo _certInfo;

        public X509CertificateTx(SafeCertContextHandle handle, ICertInfoCreator creator)
            : base(CertHelper.GetArrayFromCert(handle.DangerousGetHandle()))
        {
            _innerHandle = handle;
            _creator = creator;
        }

        public X509CertificateTx(IntPtr handle, ICertInfoCreator creator)
            : this(new SafeCertContextHandle(handle), creator)
        {
        }

        /// <summary>
        /// rawData must not be null, since its Length is read for the native call.
        /// </summary>
        public X509CertificateTx(byte[] rawData, ICertInfoCreator creator)
            : this(CryptoInit.NativeApi.CertCreateCertificateContext(CertEncodingType.X509_ASN_ENCODING_GOST, rawData, rawData.Length), creator)
        {
        }

        public override SafeHandle InnerHandle => _innerHandle;

        /// <summary>
        /// CertCreateCertificateContext returns a null context on failure, so this lets callers
        /// check the handle before using it in native calls.
        /// </summary>
        public bool HandleIsInvalid => _innerHandle.IsInvalid;

        protected override ICertInfo CertInfo => _certInfo ??= _creator.CreateCertInfo(this, false);
    }
}
