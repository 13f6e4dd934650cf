/*
 * Builds an ICertInfo for a certificate by starting from the fields a static helper extracts, then
 * filling the rest from the native certificate context behind the wrapper. CreateCertInfo runs the
 * steps in a fixed order. It reads the provider name and extended key usage, then derives surname
 * and given name from the common name unless the record is flagged FL63. Root certificate fields
 * are filled through a callback the crypt helper invokes with the root's context, and the store
 * name comes last. Each context-property read uses two calls: one with no buffer to learn the
 * size, then one to fill a buffer of that size; either call failing yields an empty string.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using IxdeTro.Helper.Static;
using IxdeTro.Helper.X509Helper;
using IxdeTro.InternalInterfaces;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Support.CertInfo;

namespace IxdeTro.Helper
{
    /// <summary>
    /// Holds no state beyond the two injected services, so one instance can serve any number of
    /// certificates.
    /// </summary>
    internal class CertInfoCreator : ICertInfoCreator
    {
        private readonly ICryptHelper _cryptHelper;
        private readonly ITxCryptoNativeApi _cryptoNativeApi;

        public CertInfoCreator(ICryptHelper cryptHelper, ITxCryptoNativeApi cryptoNativeApi)
        {
            _cryptHelper = cryptHelper;
            _cryptoNativeApi = cryptoNativeApi;
        }

        /// <summary>
        /// With fillRootInfo false the chain lookup is skipped, and RootCn, RootThumb and
        /// RootSerialNumber keep whatever CreateCertInfoFromX509CertInfo put there.
        /// </summary>
        public ICertInfo CreateCertInfo(X509Certificate2Tx certificate, bool fillRootInfo = true)
        {
            var certInfo = CertHelper.CreateCertInfoFromX509CertInfo(certificate);
            certInfo.ProviderName = GetCertProviderName(certificate);
            // The raw context pointer is handed to native code without taking a reference, so the
            // certificate must stay undisposed until these calls return.
            certInfo.Eku = _cryptHelper.GetCertEkuInfoByCertContextPtr(certificate.InnerHandle.DangerousGetHandle());
            
            // The flag is read after the base helper has filled the record, so SurName and
            // GivenName are only derived here for records that are not flagged.
            if(!certInfo.IsFL63Cert)
                InitNameFromSubject(certificate, certInfo);

            if (fillRootInfo)
                FillRootInfo(certificate, certInfo);

            certInfo.StoreName = GetCertStoreName(certificate);

            return certInfo;
        }

        /// <summary>
        /// Public so a record built with fillRootInfo false can be completed later; how the root is
        /// found, and whether the callback runs at all, is decided inside MakeRootCertAction.
        /// </summary>
        public void FillRootInfo(X509Certificate2Tx certificate, ICertInfo certInfo)
        {
            _cryptHelper.MakeRootCertAction(certificate.InnerHandle.DangerousGetHandle(), certRootPtr =>
            {
                CompleteOutCertInfoByRootCert(certRootPtr, certInfo);
            });
        }

        /// <summary>
        /// Вытаскивает данные из поля Subject
        /// </summary>
        /// <param name="certificate"></param>
        /// <param name="certInfo"></param>
        private void InitNameFromSubject(X509Certificate2Tx certificate, ICertInfo certInfo)
        {
            var rdn = _cryptoNativeApi.CertGetNameString(certificate.InnerHandle.DangerousGetHandle(), 4, 0, NativeApiConst.szOID_COMMON_NAME);

            // A one-part name makes rdnParts[1] throw, and a null rdn makes Split throw; the catch
            // handles any exception by keeping the whole value as SurName with an empty GivenName.
            try
            {
                // The common name is split on space, semicolon, tab and newline; the first part is
                // SurName and the rest form GivenName. For "X Y Z" that gives SurName "X" and
                // GivenName "Y Z"; for "X Y" GivenName becomes "Y " with a trailing space, because
                // joining no remaining parts adds an empty string after the separator.
                var rdnParts = rdn.Split(' ', ';', '\t', '\n');
                certInfo.GivenName = rdnParts[1] + " " + string.Join(" ", rdnParts.Skip(2));
                certInfo.SurName = rdnParts[0];
            }
            catch
            {
                certInfo.SurName = rdn;
                certInfo.GivenName = string.Empty;
            }
        }

        /// <summary>
        /// Дополняет объект данными из корневого сертификата
        /// </summary>
        /// <param name="rootCertPtr"></param>
        /// <param name="outputCertInfo"></param>
        private void CompleteOutCertInfoByRootCert(IntPtr rootCertPtr, ICertInfo outputCertInfo)
        {
            // A zero pointer leaves the root fields as they were rather than clearing them.
            if (rootCertPtr == IntPtr.Zero) 
                return;

            // The common name is read straight from the native context, while thumbprint and
            // serial need a managed certificate built from the same pointer and disposed right
            // after reading.
            outputCertInfo.RootCn = _cryptoNativeApi.CertGetNameString(rootCertPtr, 4, 0, NativeApiConst.szOID_COMMON_NAME);
            using (var x509CertRoot = X509CertHelper.CreateX509Cert2(rootCertPtr))
            {
                outputCertInfo.RootThumb = x509CertRoot.Thumbprint;
                outputCertInfo.RootSerialNumber = x509CertRoot.SerialNumber;
            }
        }

        private string GetCertStoreName(X509Certificate2Tx certificate)
        {
            var dataLen = 0;

            // The first call passes no buffer, so dataLen receives the size needed; a certificate
            // without this property fails here and the store name is an empty string.
            var success = _cryptoNativeApi.CertGetCertificateContextProperty(certificate.InnerHandle.DangerousGetHandle(), 32768, null, ref dataLen);
            if (!success)
                return string.Empty;

            var data = new byte[dataLen];
            success = _cryptoNativeApi.CertGetCertificateContextProperty(
                certificate.InnerHandle.DangerousGetHandle(),
                32768, data, ref dataLen);

            if (!success)
                return string.Empty;

            unsafe
            {
                // The buffer is pinned so its address stays fixed while exactly dataLen bytes are
                // decoded as ANSI text.
                fixed(byte *ptr = &data[0])
                    return Marshal.PtrToStringAnsi((IntPtr)ptr, dataLen);
            }
        }

        /// <summary>
        /// Passes the wrapper's raw context pointer to the pointer-based variant.
        /// </summary>
        private string GetCertProviderName(X509Certificate2Tx certificate)
        {
            return GetCertProviderNameEx(certificate.InnerHandle.DangerousGetHandle());
        }

        /// <summary>
        /// Получение имени провайдера с переданного сертификата
        /// </summary>
        private string GetCertProviderNameEx(IntPtr certPtr)
        {
            var dataLen = 0;

            // Same size-then-fill sequence as GetCertStoreName; a certificate that lacks the key
            // provider info property fails here and gets an empty provider name.
            var success = _cryptoNativeApi.CertGetCertificateContextProperty(
                certPtr, 
                NativeApiConst.CERT_KEY_PROV_INFO_PROP_ID, null, ref dataLen);

            if (!success)
            {
                return string.Empty;
            }

            var pvData = new byte[dataLen];

            success = _cryptoNativeApi.CertGetCertificateContextProperty(
                certPtr, 
                NativeApiConst.CERT_KEY_PROV_INFO_PROP_ID, pvData, ref dataLen);

            if (!success)
                return string.Empty;

            CRYPT_KEY_PROV_INFO prov;

            unsafe
            {
                // Pinning keeps pvData in place while the structure is read from it.
                fixed (byte* ptr = &pvData[0])
                {
                    prov = (CRYPT_KEY_PROV_INFO)Marshal.PtrToStructure((IntPtr)ptr, typeof(CRYPT_KEY_PROV_INFO));
                    // The name's pointer points into pvData, so it is read while the buffer is
                    // pinned.
                    return MarshalHelper.ReadWideString(prov.pwszProvName);
                }
            }
        }
    }
}
