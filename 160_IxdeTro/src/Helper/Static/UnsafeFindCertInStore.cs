/*
 * Finds certificates in a CryptoAPI system store through the native API. GetStoreHandle opens the
 * store for a location and name, and a hash or string search runs through CallApiFunc. The found
 * context is then wrapped by an IX509CertificateFactory or returned as a raw handle. Entry points
 * that take a location open the store in a using block, so it is closed on return. Failures are
 * logged and thrown with the native last error.
 */
using Microsoft.Extensions.Logging;
using NativeLibs.Interfaces.CommonObject.UnsafeStructVersion;
using NativeLibs.Interfaces.CommonObject.UnsafeStructVersion.UnsafeCommonStructure;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.Handles;
using NativeLibs.Interfaces.Init;
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using IxdeTro.Extensions;
using IxdeTro.Interface.Exceptions;
using IxdeTro.InternalInterfaces;
using IxdeTro.Model;

namespace IxdeTro.Helper.Static
{
    /// <summary>
    /// Класс для работы с неуправляемыми указателями на сертификаты и хранилище.
    /// </summary>
    internal static partial class UnsafeFindCertInStore
    {
        /// <summary>
        /// The runtime type must be exactly T, not a subtype, or a CryptographicException is
        /// thrown. A null value fails earlier on GetType.
        /// </summary>
        private static T ConfirmedCast<T>(object findValue)
        {
            if (findValue.GetType() != typeof(T))
            {
                throw new System.Security.Cryptography.CryptographicException("SR.Cryptography_X509_InvalidFindValue");
            }

            return (T)findValue;
        }

        public static X509CertificateTx GetCertFromStoreByString(StoreLocation storeLocation, string nameOfStore, CertFindTypeByString certFindTypeByString, string str, IX509CertificateFactory certFactory, ILoggerAdapter logger)
        {
            using (var storeHandle = GetStoreHandle(storeLocation, nameOfStore, logger))
            {
                // The result is produced before the using block closes the store. Kinds other than
                // Issuer, Subject and Thumb are logged and thrown as NotImplemented.
                return certFindTypeByString switch
                {
                    CertFindTypeByString.Issuer => GetCertFromStoreByIssuer(storeHandle, str, certFactory, logger),
                    CertFindTypeByString.Subject => GetCertFromStoreBySubject(storeHandle, str, certFactory, logger),
                    CertFindTypeByString.Thumb => GetCertFromStoreByThumb(storeHandle, str, certFactory, logger),

                    _ => throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.NotImplemented), logger)
                };
            }
        }

        public static X509CertificateTx GetCertFromStoreBySignerInfo(StoreLocation storeLocation, string nameOfStore, CMSG_SIGNER_INFO_Partial issuerAndSerial, ILoggerAdapter logger)
        {
            using (var storeHandle = GetStoreHandle(storeLocation, nameOfStore, logger))
            {
                return GetCertFromStoreBySignerInfo(storeHandle, issuerAndSerial);
            }
        }

        public static X509CertificateTx GetCertFromStoreByThumb(StoreHandle storeHandle, string thumb, IX509CertificateFactory certFactory, ILoggerAdapter logger)
        {
            return FindByThumb(storeHandle, thumb, certFactory, logger);
        }

        public static X509CertificateTx GetCertFromStoreByIssuer(StoreHandle storeHandle, string issuerName, IX509CertificateFactory certFactory, ILoggerAdapter logger)
        {
            return FindByString(storeHandle, CertFindType.CERT_FIND_ISSUER_STR, issuerName, certFactory, logger);
        }

        public static X509CertificateTx GetCertFromStoreBySubject(StoreHandle storeHandle, string subjectName, IX509CertificateFactory certFactory, ILoggerAdapter logger)
        {
            return FindByString(storeHandle, CertFindType.CERT_FIND_SUBJECT_STR, subjectName, certFactory, logger);
        }

        /// <summary>
        /// This lookup returns the native context handle itself, which the caller must dispose.
        /// </summary>
        public static SafeCertContextHandle GetCertHandleFromStoreByThumb(StoreLocation storeLocation, string nameOfStore, string thumb, ILoggerAdapter logger)
        {            
            return GetHandleByThumb(storeLocation, nameOfStore, thumb, logger);
        }

        public static X509CertificateTx GetCertFromStoreBySignerInfo(StoreHandle storeHandle, CMSG_SIGNER_INFO_Partial issuerAndSerial)
        {
            return FindBySignerInfo(storeHandle, issuerAndSerial);
        }

        private static StoreHandle GetStoreHandle(StoreLocation storeLocation, string nameOfStore, ILoggerAdapter logger)
        {
            // The flag from GetStoreLocationFlags selects the location and nameOfStore selects the
            // system store. A zero result is a failure. The StoreHandle returned on success
            // belongs to the caller.
            var certStoreHandle = CryptoInit.NativeApi.CertOpenStore(CommonConst.CERT_STORE_PROV_SYSTEM, 0,
                        IntPtr.Zero, GetStoreLocationFlags(storeLocation), nameOfStore);
            if (certStoreHandle == IntPtr.Zero)
            {
                throw LoggerHelper.LogException(new OpenCertStoreException
                                               (CryptoInit.NativeApi.GetLastError), logger);
            }

            return new StoreHandle(certStoreHandle);
        }

        private static unsafe X509CertificateTx FindByThumb(StoreHandle storeHandle, string thumb, IX509CertificateFactory certFactory, ILoggerAdapter logger)
        {
            SafeCertContextHandle safeCertContextHandle = null;

            var byteArr = ConfirmedCast<string>(thumb).DecodeHexString();
            // fixed pins byteArr, so the blob's data pointer stays valid during the native search.
            // The blob itself is a stack local whose address is passed.
            fixed (byte* p = byteArr)
            {
                var pPara = new CRYPTOAPI_BLOB_unsafe(byteArr.Length, p);

                CallApiFunc(storeHandle, CertFindType.CERT_FIND_HASH, &pPara, ref safeCertContextHandle, logger);
            }           

            // CallApiFunc throws when nothing is found, so the handle is set here. The factory
            // receives its Duplicate(), and the handle filled by the search is then disposed.
            var outCert = certFactory.Create(safeCertContextHandle.Duplicate());
            safeCertContextHandle.Dispose();

            return outCert;
        }

        private static unsafe SafeCertContextHandle GetHandleByThumb(StoreLocation storeLocation, string nameOfStore, string thumb, ILoggerAdapter logger)
        {
            using (var storeHandle = GetStoreHandle(storeLocation, nameOfStore, logger))
            {
                // This runs the same hash search as FindByThumb but returns the found handle
                // undisposed, while the store handle is closed by the using block.
                SafeCertContextHandle safeCertContextHandle = null;

                var byteArr = ConfirmedCast<string>(thumb).DecodeHexString();
                fixed (byte* p = byteArr)
                {
                    var pPara = new CRYPTOAPI_BLOB_unsafe(byteArr.Length, p);

                    CallApiFunc(storeHandle, CertFindType.CERT_FIND_HASH, &pPara, ref safeCertContextHandle, logger);
                }
                return safeCertContextHandle;
            }
        }

        private static X509CertificateTx FindBySignerInfo(StoreHandle storeHandle, CMSG_SIGNER_INFO_Partial issuerAndSerial)
        {
            throw new IxdeTroException(ErrorCodes.NotImplemented);
        }

        /// <summary>
        /// Fails when the API returns false or leaves the handle invalid, so a normal return means
        /// a certificate was found.
        /// </summary>
        public static unsafe void CallApiFunc(StoreHandle storeHandle, CertFindType dwFindType, void* pvFindPara, ref SafeCertContextHandle handle, ILoggerAdapter logger)
        {
            // Регулярная команда NativeApi.CertFindCertificateInStore вернет "FALSE with CRYPT_E_NOT_FOUND while not finding"
            if (!CryptoInit.NativeApi.CertFindCertificateInStore(storeHandle, dwFindType, pvFindPara, ref handle) || handle.IsInvalid)
            {
                throw LoggerHelper.LogException(new GetCertFromStoreException(CryptoInit.NativeApi.GetLastError), logger);
            }
        }

        public static uint GetStoreLocationFlags(StoreLocation storeLocation)
        {
            // Only CurrentUser (literal 65536u) and LocalMachine are supported. Any other location
            // throws TxArgumentException.
            return storeLocation switch
            {
                StoreLocation.CurrentUser => 65536u,
                StoreLocation.LocalMachine => CommonConst.CERT_SYSTEM_STORE_LOCAL_MACHINE,
                _ => throw new TxArgumentException($"Store location {storeLocation} not supported"),
            };
        }
    }
}
