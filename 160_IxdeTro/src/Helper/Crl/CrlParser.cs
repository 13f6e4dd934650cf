/*
 * Turns raw CRL bytes into an X509Crl2 through the native crypto API. Parse pins the input, wraps
 * it in a CRYPTOAPI_BLOB and asks CryptQueryObject for a CRL context. It then marshals the
 * CRL_CONTEXT and CRL_INFO structures and hands CRL_INFO to fill methods that copy the issuer,
 * dates, signature algorithm, extensions, type and revoked entries into managed values. The
 * finally block releases the pins and the CRL context, so the fill methods copy every value out
 * instead of keeping pointers.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using IxdeTro.Helper.Static;
using IxdeTro.Interface.Crl.Entities;
using IxdeTro.InternalInterfaces;
using IxdeTro.InternalInterfaces.Crl;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject;
using CommonStructure = NativeLibs.Interfaces.CommonObject.CommonStructure;
using static NativeLibs.Interfaces.CommonObject.StructMapping;
using IxdeTro.Interface.Exceptions;

namespace IxdeTro.Helper.Crl
{
    internal class CrlParser : ICrlParser
    {
        /// <summary>
        /// Every native call goes through this API; the logger is used only when Parse throws.
        /// </summary>
        private readonly ITxCryptoNativeApi _cryptoNativeApi;
        private readonly ILoggerAdapter _logger;

        public CrlParser(ITxCryptoNativeApi cryptoNativeApi, ILoggerAdapter logger)
        {
            _cryptoNativeApi = cryptoNativeApi;
            _logger = logger;
        }

        /// <summary>
        /// Throws IxdeTroException with TX_CRYPTO_CRL_MANAGER_CONTEXT_INVALID and the native last
        /// error when the bytes are not a CRL in any format CryptQueryObject accepts.
        /// </summary>
        public X509Crl2 Parse(byte[] rawData)
        {
            var x509Crl2 = new X509Crl2();
            var pAbContext = IntPtr.Zero;
            GCHandle pinnedArray = new GCHandle();
            GCHandle gcHandle = new GCHandle();
            try
            {
                // The array is pinned so the address stored in the blob stays valid while native
                // code reads it.
                pinnedArray = GCHandle.Alloc(rawData, GCHandleType.Pinned);
                IntPtr pointerToRawData = pinnedArray.AddrOfPinnedObject();
                CRYPTOAPI_BLOB cRyptBlob = new CRYPTOAPI_BLOB
                {
                    cbData = rawData.Length,
                    pbData = pointerToRawData
                };

                // Allocating a GCHandle on the struct pins a boxed copy, and that copy is what
                // CryptQueryObject receives as pvObject. The blob must be complete before this
                // point, because later changes to cRyptBlob would not reach the copy.
                gcHandle = GCHandle.Alloc(cRyptBlob, GCHandleType.Pinned);
                var gcHandlePointerToCryptBlob = gcHandle.AddrOfPinnedObject();

                var fReturn = _cryptoNativeApi.CryptQueryObject(
                    CertQueryObjectType.CERT_QUERY_OBJECT_BLOB,       // [IN]      dwObjectType
                    gcHandlePointerToCryptBlob,                       // [IN]      pvObject
                    ExpectedContentTypeFlags.CERT_QUERY_CONTENT_FLAG_CRL,
                    // [IN]      dwExpectedContentTypeFlags    
                    ExpectedFormatTypeFlags.CERT_QUERY_FORMAT_FLAG_ALL, //   [IN]      dwExpectedFormatTypeFlags,
                    0, //                  dwFlags ,
                    IntPtr.Zero,                                      // pdwMsgAndCertEncodingType,
                    IntPtr.Zero,                                      //pdwContentType
                    IntPtr.Zero,                                      //pdwFormatType
                    IntPtr.Zero,                                      //phCertStore
                    IntPtr.Zero,                                      // phMsg
                    ref pAbContext
                );


                if (!fReturn)
                {
                    throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.TX_CRYPTO_CRL_MANAGER_CONTEXT_INVALID, "Unable to retieve context. The data is invalid.", _cryptoNativeApi.GetLastError), _logger);
                }
                CRL_CONTEXT stCrlContext = (CRL_CONTEXT)Marshal.PtrToStructure(pAbContext, typeof(CRL_CONTEXT));
                CRL_INFO stCrlInfo = (CRL_INFO)Marshal.PtrToStructure(stCrlContext.pCrlInfo, typeof(CRL_INFO));

                FillIssuer(stCrlInfo, x509Crl2);
                FillDate(x509Crl2, stCrlInfo);
                FillSignatureAlgorithm(stCrlInfo, x509Crl2);
                FillExtensions(x509Crl2, stCrlInfo);
                // FillType reads the Extensions collection built by FillExtensions, so this order
                // must be kept.
                FillType(x509Crl2);
                FillRevokedCertificates(x509Crl2, stCrlInfo);
                // The native version is zero-based, so dwVersion 1 is reported as Version 2.
                x509Crl2.Version = stCrlInfo.dwVersion + 1;
                x509Crl2.RawData = rawData;

                return x509Crl2;
            }
            finally
            {
                if (pinnedArray.IsAllocated)
                {
                    pinnedArray.Free();
                }
                if (gcHandle.IsAllocated)
                {
                    gcHandle.Free();
                }
                // The context is released last, after the pins, and only if CryptQueryObject set
                // it.
                if (!pAbContext.Equals(IntPtr.Zero))
                {
                    _cryptoNativeApi.CertFreeCRLContext(pAbContext);
                }
            }
        }

        /// <summary>
        /// Entries are keyed by upper-case hex serial, and Dictionary.Add throws if two entries
        /// share a serial. A non-positive count leaves the dictionary empty rather than null.
        /// </summary>
        private void FillRevokedCertificates(X509Crl2 x509Crl2, CRL_INFO stCrlInfo)
        {
            x509Crl2.X509CrlEntries = new System.Collections.Generic.Dictionary<string, X509CrlEntry>();
            IntPtr pMem = stCrlInfo.rgCRLEntry;
            int iCount = stCrlInfo.cCRLEntry;
            if (iCount <= 0)
            {
                return;
            }
            for (int i = 0; i < iCount; i++)
            {
                CRL_ENTRY gCrlEntry = (CRL_ENTRY)Marshal.PtrToStructure(pMem, typeof(CRL_ENTRY));
                string serialNumber = GetSerialNumber(gCrlEntry).ToUpper();
                // FromFileTime converts the FILETIME to local time.
                DateTime revocationDate = DateTime.FromFileTime(gCrlEntry.RevocationDate);
                int reasonCode = GetReasonCode(gCrlEntry);
                X509CrlEntry x509CrlEntry = new X509CrlEntry { SerialNumber = serialNumber, RevocationDate = revocationDate, ReasonCode = reasonCode };
                x509Crl2.X509CrlEntries.Add(serialNumber, x509CrlEntry);

                // rgCRLEntry is a contiguous array, so the next entry starts one CRL_ENTRY size
                // further on.
                pMem = (IntPtr)(pMem.ToInt64() + Marshal.SizeOf(typeof(CRL_ENTRY)));
            }
        }

        private int GetReasonCode(CRL_ENTRY cRlEntry)
        {
            IntPtr pPointer = _cryptoNativeApi.CertFindExtension("2.5.29.21",
                                                  cRlEntry.cExtension,
                                                  cRlEntry.rgExtension);
            int reasonCode;
            if (!pPointer.Equals(IntPtr.Zero))
            {
                CERT_EXTENSION gStuctureExtension = (CERT_EXTENSION)Marshal.PtrToStructure(pPointer, typeof(CERT_EXTENSION));
                IntPtr pMem = gStuctureExtension.Value.pbData;
                byte[] valueInArray = new byte[gStuctureExtension.Value.cbData];


                for (int j = 0; j < gStuctureExtension.Value.cbData; j++)
                {
                    valueInArray[j] = Marshal.ReadByte(pMem);
                    pMem += Marshal.SizeOf(typeof(byte));
                }
                reasonCode = valueInArray[2];
            }
            else
            {
                reasonCode = 0;
            }
            return reasonCode;
        }
        /// <summary>
        /// Each byte is prepended, which reverses the native order: bytes 01 A2 read as "a201",
        /// which the caller upper-cases to "A201". A zero-length serial gives an empty string.
        /// </summary>
        private static string GetSerialNumber(CRL_ENTRY cRlEntry)
        {
            IntPtr pMem = cRlEntry.SerialNumber.pbData;

            string valueString = "";
            for (int j = 0; j < cRlEntry.SerialNumber.cbData; j++)
            {
                valueString = Marshal.ReadByte(pMem).ToString("x2") + valueString;
                pMem += Marshal.SizeOf(typeof(byte));
            }

            return valueString;
        }

        private static void FillDate(X509Crl2 x509Crl2, CRL_INFO stCrlInfo)
        {
            x509Crl2.ThisUpdate = DateTime.FromFileTime(stCrlInfo.ThisUpdate);
            x509Crl2.NextUpdate = DateTime.FromFileTime(stCrlInfo.NextUpdate);
        }

        private static void FillType(X509Crl2 x509Crl2)
        {
            x509Crl2.Type = "Base CRL";

            if (x509Crl2.Extensions.Count != 0)
            {
                for (int i = 0; i < x509Crl2.Extensions.Count; i++)
                {
                    if (x509Crl2.Extensions[i].Oid.Value == "2.5.29.27")
                    {
                        x509Crl2.Type = "Delta CRL";
                    }
                }
            }
        }

        private void FillExtensions(X509Crl2 x509Crl2, CRL_INFO stCrlInfo)
        {
            // The collection is created even when there are no extensions, so FillType can always
            // read Count.
            x509Crl2.Extensions = new X509ExtensionCollection();
            int extensionCount = stCrlInfo.cExtension;
            if (extensionCount <= 0)
            {
                return;
            }

            IntPtr pMem = stCrlInfo.rgExtension;
            for (int i = 0; i < extensionCount; i++)
            {
                CERT_EXTENSION gStuctureExtension = (CERT_EXTENSION)Marshal.PtrToStructure(pMem, typeof(CERT_EXTENSION));
                // pMem moves to the extension that CertFindExtension finds for this OID and then
                // steps one CERT_EXTENSION further, so the next read follows that match rather
                // than the entry just read.
                pMem = _cryptoNativeApi.CertFindExtension(gStuctureExtension.pszObjId,
                                                                  stCrlInfo.cExtension,
                                                                  stCrlInfo.rgExtension);
                IntPtr pValueByte = gStuctureExtension.Value.pbData;
                byte[] valueInArray = new byte[gStuctureExtension.Value.cbData];
                for (int j = 0; j < gStuctureExtension.Value.cbData; j++)
                {
                    valueInArray[j] = Marshal.ReadByte(pValueByte);
                    pValueByte += Marshal.SizeOf(typeof(byte));
                }
                // The value bytes are copied out so the extension survives freeing the context.
                X509Extension x509Extension = new X509Extension
                     (gStuctureExtension.pszObjId, valueInArray, gStuctureExtension.fCritical);
                x509Crl2.Extensions.Add(x509Extension);
                pMem += Marshal.SizeOf(typeof(CERT_EXTENSION));
            }
        }

        private void FillSignatureAlgorithm(CRL_INFO stCrlInfo, X509Crl2 x509Crl2)
        {
            // CryptFindOIDInfo takes an ANSI pointer, so the OID string is copied to unmanaged
            // memory and freed after either branch.
            var pszObjId = Marshal.StringToHGlobalAnsi(stCrlInfo.SignatureAlgorithm.pszObjId);
            var oidPointer = _cryptoNativeApi.CryptFindOIDInfo(CommonStructure.CryptOIDInfo.CRYPT_OID_INFO_OID_KEY, pszObjId, CommonStructure.CryptOIDGroupId.CRYPT_SIGN_ALG_OID_GROUP_ID);
            if (!oidPointer.Equals(IntPtr.Zero))
            {
                CommonStructure.CRYPT_OID_INFO stOid = (CommonStructure.CRYPT_OID_INFO)Marshal.PtrToStructure(oidPointer, typeof(CommonStructure.CRYPT_OID_INFO));

                var oid = new Oid(stOid.pszOID, MarshalHelper.ReadWideString(stOid.pwszName));
                // Only the dotted OID is kept; the friendly name read from pwszName is not stored.
                x509Crl2.SignatureAlgorithm = oid.Value;
            }
            else
            {
                // With no registered info, the raw OID string from the CRL is used as it stands.
                var oid = new Oid(stCrlInfo.SignatureAlgorithm.pszObjId);
                x509Crl2.SignatureAlgorithm = oid.Value;
            }
            Marshal.FreeHGlobal(pszObjId);
        }

        private static void FillIssuer(CRL_INFO stCrlInfo, X509Crl2 x509Crl2)
        {
            // The Issuer blob holds the encoded name, which X500DistinguishedName decodes;
            // IssuerName is its string form.
            byte[] signerSubjectPublicKey = new byte[stCrlInfo.Issuer.cbData];
            Marshal.Copy(stCrlInfo.Issuer.pbData, signerSubjectPublicKey, 0, stCrlInfo.Issuer.cbData);
            x509Crl2.IssuerDn = new X500DistinguishedName(signerSubjectPublicKey);
            x509Crl2.IssuerName = x509Crl2.IssuerDn.Name;
        }
    }
}
