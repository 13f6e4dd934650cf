/*
 * Inspects an already opened signed cryptographic message. For each signer it locates the signing
 * certificate and reads the signing time from the signed attributes; in CheckSign it also asks the
 * message to verify that signer's signature against the certificate's info. The instance owns the
 * message handle and the handle of the store holding the message's certificates, and Dispose
 * releases both, so it must stay alive for every call. Certificate lookup tries that store first
 * and falls back to CertsForCheck when set. Failing to count signers or to find a certificate is
 * logged and thrown as IxdeTroException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using NativeLibs.Interfaces.CommonObject.UnsafeStructVersion;
using NativeLibs.Interfaces.Enums;
using NativeLibs.Interfaces.Handles;
using IxdeTro.Helper.Static;

using IxdeTro.Interface.Data.CheckSignDto;
using IxdeTro.Interface.Exceptions;

using IxdeTro.Model;

using IxdeTro.InternalInterfaces;
using IxdeTro.Interface.Data;
using IxdeTro.Interface.Data.InternalAbstract;

namespace IxdeTro.Helper
{
    internal class CheckSignHelper : IDisposable
    {
        private readonly StoreHandle _storeMsgHandle;
        private readonly SafeCryptMsgHandle _cryptMsgHandle;
        private readonly ITxCryptoNativeApi _cryptoNativeApi;
        private readonly IX509CertificateFactory _certFactory;
        private readonly ILoggerAdapter _logger;

        /// <summary>
        /// Fallback certificates searched by serial number when the message store has no match;
        /// leaving it null turns the fallback off.
        /// </summary>
        public IEnumerable<X509Certificate2Tx> CertsForCheck { get; set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        public CheckSignHelper(ITxCryptoNativeApi cryptoNativeApi, StoreHandle msgStoreMsgHandle, SafeCryptMsgHandle msgHandle, IX509CertificateFactory certFactory, ILoggerAdapter logger)
        {
            _cryptoNativeApi = cryptoNativeApi;
            _storeMsgHandle = msgStoreMsgHandle;
            _cryptMsgHandle = msgHandle;
            _certFactory = certFactory;
            _logger = logger;
        }
        
        /// <summary>
        /// The signing date comes from the first signer only. GetDateSignFromMsg returns
        /// default(DateTime) on failure instead of null, so even a failed read sets date and later
        /// signers are not asked.
        /// </summary>
        public IVerifyResult CheckSign()
        {
            var signers = new List<ISigner>();
            DateTime? date = null;
            var countSigners = GetSignersCountFromMsg();
            if (countSigners == 0)
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.CantFindCertSingInSignature,
                    "Не удалось найти сертификаты подписи в подписи", 0), _logger);

            for (var i = 0; i < countSigners; i++)
            {
                // Throws when signer i's certificate cannot be found, so one missing certificate
                // stops the whole check instead of producing an unverified signer.
                var certForCheck = GetCertForCheckByNumSigner(i);
                if (!date.HasValue)
                    date = GetDateSignFromMsg(i);
                var certInfo = certForCheck.GetCertInfo();

                // The certificate's info is passed by ref to the message control call, and its
                // boolean result is stored as it is; a failed verification shows up as a Signer
                // with verified false, not as an exception.
                var verified = _cryptoNativeApi.CryptMsgControl(_cryptMsgHandle, 0, MsgControlType.VerifyCertSing, ref certInfo);

                signers.Add(new Signer(certForCheck, verified));
            }

            return new VerifyResult(signers, date);
        }

        /// <summary>
        /// Unlike CheckSign, each signer gets its own date here and no signature is verified.
        /// </summary>
        public IEnumerable<ISignerInfo> GetSigners()
        {
            var countSigners = GetSignersCountFromMsg();
            if (countSigners == 0)
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.CantFindCertSingInSignature,
                    "Не удалось найти сертификаты подписи в подписи", 0), _logger);

            var list = new List<ISignerInfo>();
            for (var i = 0; i < countSigners; i++)
            {
                var certForCheck = GetCertForCheckByNumSigner(i);
                var date = GetDateSignFromMsg(i);

                list.Add(new SignerInfo(certForCheck, date));
            }

            return list;
        }
        
        private int GetSignersCountFromMsg()
        {
            // The length starts at 4, the size of the int that receives the count.
            var dataLenReceived = 4;
            int countSigners = 0;
            if (!_cryptoNativeApi.CryptMsgGetParam(
                _cryptMsgHandle, CryptMsgParamType.SignerCount, 0, ref countSigners, ref dataLenReceived))
            {
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.CantFindCertSingInSignature,
                    "Не удалось получить количество подписантов из сообщения", _cryptoNativeApi.GetLastError), _logger);
            }

            // A zero count is also raised as an error, so callers of this method never receive 0.
            if (countSigners == 0)
            {
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.CantFindCertSingInSignature, 
                    "Количество подписантов не определено", _cryptoNativeApi.GetLastError), _logger);
            }

            return countSigners;
        }

        /// <summary>
        /// A failure of either read, or the absence of a signing-time attribute, yields
        /// default(DateTime) rather than an exception.
        /// </summary>
        private DateTime GetDateSignFromMsg(int numSigner)
        {
            var dataLenReceived = 0;
            var success = _cryptoNativeApi.CryptMsgGetParam(
                 _cryptMsgHandle,
                 CryptMsgParamType.SignedAttributes,
                 numSigner,
                 IntPtr.Zero,
                 ref dataLenReceived
             );

            if (!success)
                return default;

            var dataExtension = new byte[dataLenReceived];

            success = _cryptoNativeApi.CryptMsgGetParam(
                _cryptMsgHandle,
                CryptMsgParamType.SignedAttributes,
                numSigner,
                dataExtension,
                ref dataLenReceived
            );

            if (!success)
                return default;

            // Pinned because the attribute structure read from these bytes holds pointers, rgAttr
            // among them, that lead back into the same buffer; the pin must hold until every
            // attribute has been converted.
            var n = GCHandle.Alloc(dataExtension, GCHandleType.Pinned);
            CRYPT_ATTRIBUTES_unsafe attr;
            try
            {
                attr = (CRYPT_ATTRIBUTES_unsafe)Marshal.PtrToStructure(n.AddrOfPinnedObject(), typeof(CRYPT_ATTRIBUTES_unsafe));
                var attributes = new CryptographicAttributeObjectCollection();
                unsafe
                {
                    // Each native attribute is converted into the managed collection so its OID
                    // and decoded values can be inspected.
                    for (int j = 0; j < attr.cAttr; ++j)
                    {
                        var pAttr = &attr.rgAttr[j];
                        Pkcs9AttributeObjectHelper.AddCryptAttributeInCollection(attributes, pAttr);
                    }
                }

                foreach (var cAttr in attributes)
                {
                    // Only the first value of the first signing-time attribute counts; returning
                    // from inside try still runs the finally that frees the pin.
                    if(cAttr.Oid.Value.Equals(NativeApiConst.szOID_PKCS_9_SIGNING_TIME))
                        return ((Pkcs9SigningTime)(cAttr.Values[0])).SigningTime;
                }
            }
            finally
            {
                n.Free();
            }

            return default;
        }        

        /// <summary>
        /// Reads the signer's CERT_INFO from the message, which identifies the certificate by
        /// issuer and serial, and returns a new wrapper created by the factory for the matching
        /// certificate.
        /// </summary>
        private X509CertificateTx GetCertForCheckByNumSigner(int numSigner)
        {
            var dataLenReceived = 0;
            if (!_cryptoNativeApi.CryptMsgGetParam(
                _cryptMsgHandle, CryptMsgParamType.SignerCertInfo, numSigner, IntPtr.Zero, ref dataLenReceived))
            {
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.CantFindCertSingInSignature,
                    "Не удалось получить размер информации о подписчике", _cryptoNativeApi.GetLastError), _logger);
            }
            var data = new byte[dataLenReceived];

            if (!_cryptoNativeApi.CryptMsgGetParam(
                _cryptMsgHandle, CryptMsgParamType.SignerCertInfo, numSigner, data, ref dataLenReceived))
            {
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.CantFindCertSingInSignature,
                    "Не удалось получить размер информации о подписчике", _cryptoNativeApi.GetLastError), _logger);
            }

            // Pinned because the CERT_INFO read from the buffer keeps pointers into it; this outer
            // finally frees the pin only after the store lookup below has used them.
            var pin = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                var infoSigner = (CERT_INFO)Marshal.PtrToStructure(pin.AddrOfPinnedObject(), typeof(CERT_INFO));
                var certSerial = CertHelper.NormalizeSerialNumber(infoSigner);

                // The store lookup takes the info by pointer, so the struct is copied into
                // unmanaged memory; its inner pointers still refer to the pinned managed buffer.
                var certForCheckInfoPtr = Marshal.AllocHGlobal(Marshal.SizeOf(infoSigner));
                try
                {
                    Marshal.StructureToPtr(infoSigner, certForCheckInfoPtr, false);

                    var ptrCertForCheck = _cryptoNativeApi.CertGetSubjectCertificateFromStore(_storeMsgHandle.DangerousGetHandle(),
                        NativeApiConst.X509_ASN_ENCODING | NativeApiConst.PKCS_7_ASN_ENCODING, certForCheckInfoPtr);

                    X509CertificateTx certForCheck;
                    if (ptrCertForCheck == IntPtr.Zero)
                    {
                        // The fallback matches on serial number alone, ignoring case, and skips
                        // entries that are not X509CertificateTx, are disposed or hold an invalid
                        // handle.
                        var certForCheck2 = CertsForCheck?.FirstOrDefault(cert => cert is X509CertificateTx x && !x.IsDisposed && !x.HandleIsInvalid && cert.SerialNumber != null && cert.SerialNumber.Equals(certSerial, StringComparison.CurrentCultureIgnoreCase));

                        if (certForCheck2 == null)
                            throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.CantFindCertSingInSignature,
                                "Не удалось найти сертификат подписи в подписи", 0), _logger);

                        // The matched context is duplicated so the new wrapper gets its own
                        // context reference instead of sharing the one held by the entry in
                        // CertsForCheck.
                        var duplicatedContextPtr = _cryptoNativeApi.CertDuplicateCertificateContext(((X509CertificateTx)certForCheck2).InnerHandle.DangerousGetHandle());
                        certForCheck = _certFactory.Create(duplicatedContextPtr);
                    }
                    else
                    {
                        certForCheck = _certFactory.Create(ptrCertForCheck);
                    }

                    return certForCheck;
                }
                finally
                {
                    // Frees only the copied struct; the memory its pointers refer to is the
                    // managed buffer, released by the outer finally.
                    Marshal.FreeHGlobal(certForCheckInfoPtr);                
                }
            }
            finally
            {
                pin.Free();
            }
        }

        #region Implementation of IDispose

        /// <summary>
        /// Реализация Dispose
        /// </summary>
        public void Dispose()
        {
            // Null-conditional calls let a helper built with either handle null still be disposed.
            _storeMsgHandle?.Dispose();
            _cryptMsgHandle?.Dispose();
        }

        #endregion Implementation of IDispose
    }
}
