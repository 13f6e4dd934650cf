/*
 * Creates a new key container with a freshly generated key pair through the native crypto API,
 * then builds, signs and encodes a certificate request with that key. CreateCertificateRequest
 * runs CreateContainer first, which acquires the provider handle and works out container, storage
 * and volume names. CreateRequest then sets the signature PIN, reads the public key, encodes the
 * subject and attributes, and signs with the same handle. The Create* helpers allocate every
 * native structure from the one HeapBlockRetainer opened in CreateRequest and return structures
 * pointing into it. The handle travels in an IntermediateResult that is disposed after the request
 * bytes exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using NativeLibs.Interfaces.CommonObject.Enums;
using NativeLibs.Interfaces.Handles;
using IxdeTro.Extensions;
using IxdeTro.Helper;
using IxdeTro.Helper.ReenroleManager;
using IxdeTro.Interface.Data.ReenroleManager;
using IxdeTro.Interface.Enums;
using IxdeTro.Interface.Exceptions;
using IxdeTro.InternalInterfaces;
using IxdeTro.Model.ReenroleManager;
using IxdeTro.SignHashHelper;

namespace IxdeTro.CryptoProviders.ReenroleManager
{
    /// <summary>
    /// Builds certificate requests for new key containers. Its native calls go through the injected
    /// API wrapper, token logon and logger, and it keeps no state between calls beyond those three.
    /// </summary>
    internal class CertRequestCreator
    {
        private readonly ITxCryptoNativeApi _cryptoNativeApi;
        private readonly ITxCryptoTokenLogon _tokenLogon;
        private readonly ILoggerAdapter _logger;
        /// <summary>
        /// Error text for failed encodings; each encoder fills the placeholder with a label naming
        /// the object that failed.
        /// </summary>
        private readonly string _errorEncodingObjTemplate = "Не удалось закодировать объект {0}";
        public CertRequestCreator(ITxCryptoNativeApi cryptoNativeApi, ITxCryptoTokenLogon tokenLogon, ILoggerAdapter logger)
        {
            _cryptoNativeApi = cryptoNativeApi;
            _tokenLogon = tokenLogon;
            _logger = logger;
        }
        /// <summary>
        /// Container creation must come first because the request is signed with the key generated
        /// there. The using block disposes the provider handle after CreateRequest finishes,
        /// whether it returns or throws.
        /// </summary>
        public ICertRequestResult CreateCertificateRequest(CertRequestParams requestParams)
        {
            using (var intermediateRslt = CreateContainer(requestParams))
            {
                return CreateRequest(requestParams, intermediateRslt);
            }
        }

        private unsafe CertRequestResult CreateRequest(CertRequestParams requestParams, IntermediateResult interData)
        {
            CERT_REQUEST_INFO certReqInfo = new CERT_REQUEST_INFO();
            // The password is set again as the signature PIN, in native ASCII form, before the
            // public key is exported and before signing.
            _cryptoNativeApi.CryptSetProvParam(interData.provider, CryptProvParam.PP_SIGNATURE_PIN, requestParams.Password.EncodeToNativeAscii(), 0);
            // Every native block built for the request comes from this retainer. That includes all
            // pointers placed in certReqInfo and its nested structures. It is disposed only when
            // this method returns, after the second signing call.
            using var retainBuffer = new HeapBlockRetainer();
            // Public key info is read from the container's key through the provider handle, and
            // its buffers are kept in the same retainer.
            certReqInfo.SubjectPublicKeyInfo = ReenrollManagerHelper.GetPublicKeyInfo(_cryptoNativeApi, interData.provider, retainBuffer, _logger);
            certReqInfo.dwVersion = 0;
            // Subject is the encoded name that CreateSubject produces from the DN text.
            certReqInfo.Subject = CreateSubject(requestParams.DN, retainBuffer);
            // Attributes go in this order: OS version, extensions, CSP provider, and, only for a
            // positive month count, the validity period. The request therefore carries three or
            // four attributes.
            List<CRYPT_ATTRIBUTE> attrList = new List<CRYPT_ATTRIBUTE>();
            attrList.Add(CreateOsVersionAttribute(retainBuffer));
            attrList.Add(CreateExtentionsAttribute(CreateExtentionsList(requestParams, retainBuffer), retainBuffer));
            // Key spec for the CSP attribute is the ExportableKey value cast to int, independent
            // of requestParams.ExportedKey.
            attrList.Add(CreateCspProviderAttribute((int)CryptGenKeyTypes.ExportableKey, interData.providerName, retainBuffer));
            if (requestParams.Months > 0)
            {
                attrList.Add(CreateCertPeriodAttribute(requestParams.Months, retainBuffer));
            }
            // The managed list is copied field by field into one contiguous native CRYPT_ATTRIBUTE
            // array, sized as element size times count. The request info takes a count plus a
            // pointer to such an array.
            var rgAtribtubePtr = retainBuffer.Alloc(Marshal.SizeOf(typeof(CRYPT_ATTRIBUTE)) * attrList.Count);
            CRYPT_ATTRIBUTE* curAttr = (CRYPT_ATTRIBUTE*)rgAtribtubePtr;
            foreach (var item in attrList)
            {
                curAttr->pszObjId = item.pszObjId;
                curAttr->cValue = item.cValue;
                curAttr->rgValue = item.rgValue;
                curAttr++;
            }
            certReqInfo.cAttribute = attrList.Count;
            certReqInfo.rgAttribute = rgAtribtubePtr;

            // The signature algorithm OID depends on the local provider category. A null or empty
            // result stops the request with a logged exception before any signing.
            var signatureAlg = CertRequestHelper.SignatureAlgorithmByCryptoProviderCategory(requestParams.LocalProvider);
            if (string.IsNullOrEmpty(signatureAlg))
            {
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.Undefined, "Не удалось определить хеш-метод", 0), _logger);
            }

            CRYPT_ALGORITHM_IDENTIFIER sigAlg = new CRYPT_ALGORITHM_IDENTIFIER(signatureAlg);

            // ContainerName joins the fully qualified and the unique container names with "||".
            // For example, FQCN "A" and unique name "B" give "A||B".
            var rslt = new CertRequestResult
            {
                ContainerName = interData.containerNameFQCN + "||" + interData.containerNameQnique,
                StorageName = interData.storageName,
                StorageType = interData.storageType,
                VolumeLabel = interData.volumeLabel
            };
            // Request info and algorithm identifier are marshalled into retainer memory so they
            // can be passed as pointers to the signing call.
            var pCertReqInfo = retainBuffer.AllocStruct(certReqInfo);
            var psigAlg = retainBuffer.AllocStruct(sigAlg);
            // The first call, with a null output buffer, only fills dwReqLen with the needed size.
            // The second call, with a buffer of that size, signs and encodes into it. Either
            // failure throws a logged exception carrying the native last error.
            int dwReqLen = 0;

            if (!_cryptoNativeApi.CryptSignAndEncodeCertificate(interData.provider, 1,
                                                             X509AsnEncoding.PKCS_7_ASN_ENCODING | X509AsnEncoding.X509_ASN_ENCODING, 4,
                                                             pCertReqInfo,
                                                             psigAlg, IntPtr.Zero, null, ref dwReqLen))
            {
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.PKI_CryptFuncError, _cryptoNativeApi.GetLastError), _logger);
            }

            rslt.BdRequest = new byte[dwReqLen];

            if (!_cryptoNativeApi.CryptSignAndEncodeCertificate(interData.provider, 1,
                             X509AsnEncoding.PKCS_7_ASN_ENCODING | X509AsnEncoding.X509_ASN_ENCODING, 4,
                             pCertReqInfo,
                             psigAlg, IntPtr.Zero, rslt.BdRequest, ref dwReqLen))
            {
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.PKI_CryptFuncError, _cryptoNativeApi.GetLastError), _logger);
            }

            return rslt;
        }
        /// <summary>
        /// Splits the DN into (type, value) pairs and turns each pair into a single-attribute RDN.
        /// It then encodes the resulting name with the native encoder; the returned blob points
        /// into heapBlocks.
        /// </summary>
        private unsafe CRYPTOAPI_BLOB CreateSubject(string DN, HeapBlockRetainer heapBlocks)
        {
            var splitDn = DN.SplitDN(true);
            var certRdnList = new List<CERT_RDN_ATTR>();
            foreach (var item in splitDn)
            {

                var type = item.Item1;
                var val = item.Item2;
                CERT_RDN_ATTR attr = new CERT_RDN_ATTR();
                attr.pszObjId = type;
                if (type == "1.2.643.100.1" || type == "1.2.643.100.3" || type == "1.2.643.100.5" || type == "1.2.643.3.131.1.1" ||
                    type == "1.2.643.3.141.1.1" || type == "1.2.643.3.141.1.2" || type == "1.2.643.100.4")
                {
                    attr.dwValueType = CertRdnValueType.CERT_RDN_NUMERIC_STRING;
                }
                else if (type == "2.5.4.6")
                {
                    attr.dwValueType = CertRdnValueType.CERT_RDN_PRINTABLE_STRING;
                }
                else if (type == "1.2.840.113549.1.9.1")
                {
                    attr.dwValueType = CertRdnValueType.CERT_RDN_IA5_STRING;
                }
                else
                {
                    attr.dwValueType = CertRdnValueType.CERT_RDN_UTF8_STRING;
                }
                // UTF8-typed values are passed as native Unicode bytes and the others as ASCII
                // bytes. Encoding.ASCII turns every non-ASCII character into '?'.
                var bytes = attr.dwValueType == CertRdnValueType.CERT_RDN_UTF8_STRING ? val.EncodeToNativeUnicode(false) : Encoding.ASCII.GetBytes(val);
                attr.Value = new CRYPTOAPI_BLOB
                {
                    cbData = bytes.Length,
                    pbData = heapBlocks.AllocBytes(bytes)
                };

                certRdnList.Add(attr);
            }
            // Each RDN in the native array holds exactly one attribute, marshalled into its own
            // block. The name keeps the order of the split DN, one RDN per component, and if the
            // split yields no pairs cRDN is zero.
            var certRdnAttrSize = Marshal.SizeOf(typeof(CERT_RDN_ATTR));
            var certRdnArrayPrt = heapBlocks.Alloc(certRdnAttrSize * certRdnList.Count);
            var ptr = (CERT_RDN*)certRdnArrayPrt;
            foreach (var item in certRdnList)
            {
                var ps = heapBlocks.Alloc(Marshal.SizeOf(item));
                Marshal.StructureToPtr(item, ps, false);
                ptr->cRDNAttr = 1;
                ptr->rgRDNAttr = ps;
                ptr++;
            }
            var CertNameInfo = new CERT_NAME_INFO
            {
                cRDN = certRdnList.Count,
                rgRDN = certRdnArrayPrt
            };
            IntPtr pCertNameInfo = heapBlocks.AllocStruct(CertNameInfo);
            // The subject is encoded with X509 ASN encoding only, unlike the other encodings in
            // this class, which also pass the PKCS#7 flag. The encoded bytes are copied back into
            // retainer memory for the blob.
            byte[] encodedSubject = CertRequestHelper.CryptEncodeObject(_cryptoNativeApi, X509AsnEncoding.X509_ASN_ENCODING, 7,
                pCertNameInfo, String.Format(_errorEncodingObjTemplate, "Атрибуты"), _logger);
            return new CRYPTOAPI_BLOB
            {
                cbData = encodedSubject.Length,
                pbData = heapBlocks.AllocBytes(encodedSubject)
            };
        }
        /// <summary>
        /// Alt names are encoded by the helper into one byte buffer and wrapped as a non-critical
        /// extension.
        /// </summary>
        private CERT_EXTENSION CreateCertAltNameExtension(IList<KeyValuePair<string, string>> altNames, HeapBlockRetainer heapBlocks)
        {
            byte[] altNameInfoBuf = CertRequestHelper.GetAltNameInfoBuf(_cryptoNativeApi, altNames, heapBlocks, _logger);

            return new CERT_EXTENSION
            {
                pszObjId = CertOIDs.SZ_OID_SUBJECT_ALT_NAME2,
                fCritical = false,
                Value =
                    new CRYPTOAPI_BLOB
                    {
                        cbData = altNameInfoBuf.Length,
                        pbData = heapBlocks.AllocBytes(altNameInfoBuf)
                    }
            };
        }
        /// <summary>
        /// Used when EKU holds a single entry. The template extension carries that entry as its OID
        /// with major version 1, or an empty OID string when the array is null or empty.
        /// </summary>
        private CERT_EXTENSION CreateCertTemplateExtension(string[] arrEKU, HeapBlockRetainer heapBlocks)
        {
            var certTmpl = new CERT_TEMPLATE_EXT
            {
                dwMajorVersion = 1,
                pszObjId = (arrEKU == null || arrEKU.Length == 0) ? "" : arrEKU[0]
            };
            var pCertTmpl = heapBlocks.AllocStruct(certTmpl);
            byte[] encodedCertTemlate = CertRequestHelper.CryptEncodeObject(_cryptoNativeApi,
                X509AsnEncoding.PKCS_7_ASN_ENCODING | X509AsnEncoding.X509_ASN_ENCODING,
                                            64, pCertTmpl,
                                            String.Format(_errorEncodingObjTemplate, "Шаблон"), _logger);
            return new CERT_EXTENSION
            {
                pszObjId = "1.3.6.1.4.1.311.21.7",
                fCritical = false,
                Value = new CRYPTOAPI_BLOB
                {
                    cbData = encodedCertTemlate.Length,
                    pbData = heapBlocks.AllocBytes(encodedCertTemlate)
                }
            };
        }
        private CERT_EXTENSION CreateKeyUsageExtension(HeapBlockRetainer heapBlocks)
        {
            // Four key usage flags are OR-ed into one int, and its BitConverter bytes, in machine
            // byte order, are passed as a 4-byte bit blob. The resulting extension is the only one
            // built here that is marked critical.
            int bits = (int)VB.KeyUsageFlags.CERT_DIGITAL_SIGNATURE_KEY_USAGE | (int)VB.KeyUsageFlags.CERT_NON_REPUDIATION_KEY_USAGE |
                                (int)VB.KeyUsageFlags.CERT_KEY_ENCIPHERMENT_KEY_USAGE | (int)VB.KeyUsageFlags.CERT_DATA_ENCIPHERMENT_KEY_USAGE;
            CRYPT_BIT_BLOB blobBits = new CRYPT_BIT_BLOB
            {
                cbData = 4,
                pbData = heapBlocks.AllocBytes(BitConverter.GetBytes(bits))
            };
            var pBitBlob = heapBlocks.AllocStruct(blobBits);
            byte[] encodedOID = CertRequestHelper.CryptEncodeObject(_cryptoNativeApi,
                X509AsnEncoding.PKCS_7_ASN_ENCODING | X509AsnEncoding.X509_ASN_ENCODING,
                          14, pBitBlob, String.Format(_errorEncodingObjTemplate, "Использование ключа"), _logger);

            return new CERT_EXTENSION
            {
                pszObjId = CertOIDs.szOID_KEY_USAGE,
                fCritical = true,
                Value = new CRYPTOAPI_BLOB
                {
                    cbData = encodedOID.Length,
                    pbData = heapBlocks.AllocBytes(encodedOID)
                }
            };
        }
        /// <summary>
        /// Carries a single S/MIME capability whose OID is the hash method for the local provider.
        /// A null or empty method stops the request with a logged exception.
        /// </summary>
        private CERT_EXTENSION CreateMimeCapabilitiesExtension(CspType localProvider, HeapBlockRetainer heapBlocks)
        {
            var hashMthod = CertRequestHelper.HashMethodByCryptoProviderCategory(localProvider);
            if (string.IsNullOrEmpty(hashMthod))
            {
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.Undefined, "Не удалось определить хеш-метод", 0), _logger);
            }
            var smimeCap = new CRYPT_SMIME_CAPABILITY()
            {
                pszObjId = hashMthod
            };
            var pSmimeCap = heapBlocks.AllocStruct(smimeCap);

            var smimeCapabilities = new CRYPT_SMIME_CAPABILITIES()
            {
                cCapability = 1,
                rgCapability = pSmimeCap
            };
            var pSmimeCaps = heapBlocks.AllocStruct(smimeCapabilities);

            byte[] encodedOID = CertRequestHelper.CryptEncodeObject(_cryptoNativeApi,
                X509AsnEncoding.PKCS_7_ASN_ENCODING | X509AsnEncoding.X509_ASN_ENCODING,
                42, pSmimeCaps, String.Format(_errorEncodingObjTemplate, "Возможности SMIME"), _logger);

            return new CERT_EXTENSION
            {
                pszObjId = "1.2.840.113549.1.9.15",
                fCritical = false,
                Value = new CRYPTOAPI_BLOB
                {
                    cbData = encodedOID.Length,
                    pbData = heapBlocks.AllocBytes(encodedOID)
                }
            };
        }
        /// <summary>
        /// Builds a native array of pointers to ASCII OID strings, one per EKU entry in the given
        /// order, and encodes it as an enhanced key usage extension. Here CryptEncodeObject
        /// receives an OID string as its structure type instead of a number.
        /// </summary>
        private unsafe CERT_EXTENSION CreateExtEnhKeyUsageExtension(string[] arrEKU, HeapBlockRetainer heapBlocks)
        {
            // Block size is pointer size times entry count, and each slot receives the address of
            // one ASCII string kept in heapBlocks.
            var rgPszUsageIdentifier = heapBlocks.Alloc(Marshal.SizeOf(typeof(IntPtr)) * arrEKU.Length);
            var ptr = (IntPtr*)rgPszUsageIdentifier;
            foreach (var oid in arrEKU)
            {
                *ptr = heapBlocks.AllocAsciiString(oid);
                ptr++;
            }

            var enhKeyUsage = new CERT_ENHKEY_USAGE
            {
                cUsageIdentifier = (uint)arrEKU.Length,
                rgpszUsageIdentifier = rgPszUsageIdentifier
            };
            var pEnhUsage = heapBlocks.AllocStruct(enhKeyUsage);
            byte[] encodedOID = CertRequestHelper.CryptEncodeObject(_cryptoNativeApi,
                X509AsnEncoding.PKCS_7_ASN_ENCODING | X509AsnEncoding.X509_ASN_ENCODING,
                CertOIDs.szOID_ENHANCED_KEY_USAGE, pEnhUsage,
                String.Format(_errorEncodingObjTemplate, "Улучшенный ключ"), _logger);

            return new CERT_EXTENSION
            {
                pszObjId = CertOIDs.szOID_ENHANCED_KEY_USAGE,
                fCritical = false,
                Value = new CRYPTOAPI_BLOB
                {
                    cbData = encodedOID.Length,
                    pbData = heapBlocks.AllocBytes(encodedOID)
                }
            };
        }
        /// <summary>
        /// Passes a pointer to the integer's four BitConverter bytes to the encoder as structure
        /// type 27 and wraps the result as a non-critical extension.
        /// </summary>
        private CERT_EXTENSION CreateIdentificationKindExtension(int identificationKind, HeapBlockRetainer heapBlocks)
        {
            byte[] encodedOID = CertRequestHelper.CryptEncodeObject(_cryptoNativeApi,
                X509AsnEncoding.PKCS_7_ASN_ENCODING | X509AsnEncoding.X509_ASN_ENCODING,
                27, heapBlocks.AllocBytes(BitConverter.GetBytes(identificationKind)),
                String.Format(_errorEncodingObjTemplate, "Параметр IdentificationKind"), _logger);

            return new CERT_EXTENSION
            {
                pszObjId = "1.2.643.100.114",
                fCritical = false,
                Value = new CRYPTOAPI_BLOB
                {
                    cbData = encodedOID.Length,
                    pbData = heapBlocks.AllocBytes(encodedOID)
                }
            };
        }

        /// <summary>
        /// The alt name extension comes first, and only when AltNames is non-null and non-empty.
        /// Then comes either the template extension or the key usage, S/MIME and EKU trio, and the
        /// identification kind extension is always last.
        /// </summary>
        private List<CERT_EXTENSION> CreateExtentionsList(CertRequestParams requestParams, HeapBlockRetainer heapBlocks)
        {
            var extensions = new List<CERT_EXTENSION>();

            if (requestParams.AltNames?.Count > 0)
            {
                extensions.Add(CreateCertAltNameExtension(requestParams.AltNames, heapBlocks));
            }

            // A null EKU throws NullReferenceException here. String.Split returns at least one
            // element, so "X" gives one entry and the template branch, while "X,Y" gives two
            // entries and the three-extension branch. For example, no alt names and EKU "X,Y" give
            // four extensions.
            var arrEKU = requestParams.EKU.Split(',');
            if (arrEKU != null && arrEKU.Length == 1)
            {
                extensions.Add(CreateCertTemplateExtension(arrEKU, heapBlocks));
            }
            else
            {

                extensions.Add(CreateKeyUsageExtension(heapBlocks));
                extensions.Add(CreateMimeCapabilitiesExtension(requestParams.LocalProvider, heapBlocks));
                extensions.Add(CreateExtEnhKeyUsageExtension(arrEKU, heapBlocks));
            }
            extensions.Add(CreateIdentificationKindExtension(requestParams.IdentificationKind, heapBlocks));

            return extensions;
        }
        /// <summary>
        /// Copies each managed extension into a CERT_EXTENSION_Unsafe slot, with its OID as an
        /// ASCII pointer and the bool as 1 or 0. It then encodes the CERT_EXTENSIONS array as
        /// structure type 5 and wraps it as an attribute with exactly one value.
        /// </summary>
        private unsafe CRYPT_ATTRIBUTE CreateExtentionsAttribute(List<CERT_EXTENSION> extensions, HeapBlockRetainer heapBlocks)
        {
            var rgExtsBlock = heapBlocks.Alloc(Marshal.SizeOf(typeof(CERT_EXTENSION_Unsafe)) * extensions.Count);
            var pExts = (CERT_EXTENSION_Unsafe*)rgExtsBlock;
            foreach (var item in extensions)
            {
                var ext = item;
                pExts->pszObjId = heapBlocks.AllocAsciiString(ext.pszObjId);
                pExts->fCritical = ext.fCritical ? 1 : 0;
                pExts->Value.cbData = ext.Value.cbData;
                pExts->Value.pbData = ext.Value.pbData;
                pExts++;
            }
            var cERTEXTENSIONS = new CERT_EXTENSIONS()
            {
                cExtension = extensions.Count,
                rgExtension = rgExtsBlock
            };

            var pCertExts = heapBlocks.AllocStruct(cERTEXTENSIONS);
            byte[] encodedAttr = CertRequestHelper.CryptEncodeObject(_cryptoNativeApi,
                X509AsnEncoding.PKCS_7_ASN_ENCODING | X509AsnEncoding.X509_ASN_ENCODING,
                5, pCertExts, String.Format(_errorEncodingObjTemplate, "Расширения сертификата"), _logger);

            var attrBlob = new CRYPTOAPI_BLOB()
            {
                cbData = encodedAttr.Length,
                pbData = heapBlocks.AllocBytes(encodedAttr)
            };

            return new CRYPT_ATTRIBUTE
            {
                pszObjId = heapBlocks.AllocAsciiString("1.3.6.1.4.1.311.2.1.14"),
                cValue = 1,
                rgValue = heapBlocks.AllocStruct(attrBlob)
            };
        }

        /// <summary>
        /// Encodes a fixed version string as an IA5 name value and wraps it as a one-value
        /// attribute.
        /// </summary>
        private CRYPT_ATTRIBUTE CreateOsVersionAttribute(HeapBlockRetainer heapBlocks)
        {
            string osVersion = "5.2.3790.2";
            // cbData is the character count, which equals the byte count because the string is
            // ASCII.
            var osVersBlob = new CERT_NAME_VALUE()
            {
                dwValueType = CertRdnValueType.CERT_RDN_IA5_STRING,
                Value = new CRYPTOAPI_BLOB
                {
                    cbData = osVersion.Length,
                    pbData = heapBlocks.AllocAsciiString(osVersion)
                }
            };
            var pOsVersInfo = heapBlocks.AllocStruct(osVersBlob);
            byte[] encodedOsVersOID = CertRequestHelper.CryptEncodeObject(_cryptoNativeApi,
                X509AsnEncoding.PKCS_7_ASN_ENCODING | X509AsnEncoding.X509_ASN_ENCODING,
                6, pOsVersInfo, String.Format(_errorEncodingObjTemplate, "Версия ОС"), _logger);
            var osVersByteBlob = new CRYPTOAPI_BLOB
            {
                cbData = encodedOsVersOID.Length,
                pbData = heapBlocks.AllocBytes(encodedOsVersOID)
            };
            return new CRYPT_ATTRIBUTE
            {
                pszObjId = heapBlocks.AllocAsciiString("1.3.6.1.4.1.311.13.2.3"),
                cValue = 1,
                rgValue = heapBlocks.AllocStruct(osVersByteBlob)
            };
        }
        /// <summary>
        /// Encodes the key spec and the provider name, as a wide string, with an empty signature
        /// bit blob. The result is wrapped as a one-value attribute under the same OID that
        /// selected the encoder.
        /// </summary>
        private CRYPT_ATTRIBUTE CreateCspProviderAttribute(int dwKeyType, string providerName, HeapBlockRetainer heapBlocks)
        {
            var cspProviderBlob = new CRYPT_CSP_PROVIDER()
            {
                dwKeySpec = dwKeyType,
                pwszProviderName = heapBlocks.AllocWideString(providerName),
                Signature = new CRYPT_BIT_BLOB
                {
                    cbData = 0,
                    pbData = IntPtr.Zero
                },
            };
            var pCprInfo = heapBlocks.AllocStruct(cspProviderBlob);

            byte[] encodedCpr = CertRequestHelper.CryptEncodeObject(_cryptoNativeApi,
                X509AsnEncoding.PKCS_7_ASN_ENCODING | X509AsnEncoding.X509_ASN_ENCODING,
                "1.3.6.1.4.1.311.13.2.2", pCprInfo, String.Format(_errorEncodingObjTemplate, "Крипто провайдер"), _logger);
            var rgValue = new CRYPTOAPI_BLOB
            {
                cbData = encodedCpr.Length,
                pbData = heapBlocks.AllocBytes(encodedCpr)
            };
            CRYPT_ATTRIBUTE returnValue = new CRYPT_ATTRIBUTE
            {
                pszObjId = heapBlocks.AllocAsciiString("1.3.6.1.4.1.311.13.2.2"),
                cValue = 1,
                rgValue = heapBlocks.AllocStruct(rgValue)
            };

            return returnValue;
        }

        /// <summary>
        /// Encodes the period as two name-value pairs, each into its own blob in one native array.
        /// For months 24 the pairs are CpRaCertPeriod = "24" and CpRaCertPeriodUnits = "Months",
        /// giving cValue 2. For months of zero or less no pair is added and cValue is 0, though
        /// CreateRequest only calls this for a positive count.
        /// </summary>
        private unsafe CRYPT_ATTRIBUTE CreateCertPeriodAttribute(int months, HeapBlockRetainer heapBlocks)
        {
            CRYPT_ENROLLMENT_NAME_VALUE_PAIR certPerionNameValue = new CRYPT_ENROLLMENT_NAME_VALUE_PAIR
            {
                pwszName = heapBlocks.AllocWideString("CpRaCertPeriod"),
                pwszValue = heapBlocks.AllocWideString(months > 0 ? months.ToString() : "12")
            };
            CRYPT_ENROLLMENT_NAME_VALUE_PAIR certPriodUnits = new CRYPT_ENROLLMENT_NAME_VALUE_PAIR
            {
                pwszName = heapBlocks.AllocWideString("CpRaCertPeriodUnits"),
                pwszValue = heapBlocks.AllocWideString("Months")
            };
            var attrList = new List<CRYPT_ENROLLMENT_NAME_VALUE_PAIR>();
            if (months > 0)
            {
                attrList.Add(certPerionNameValue);
                attrList.Add(certPriodUnits);
            }

            var rgValueBlock = heapBlocks.Alloc(Marshal.SizeOf(typeof(CRYPTOAPI_BLOB)) * attrList.Count);
            var ptr = (CRYPTOAPI_BLOB*)rgValueBlock;
            // Each pair is marshalled and encoded on its own, and the encoded bytes go into
            // consecutive CRYPTOAPI_BLOB slots of rgValueBlock.
            foreach (var item in attrList)
            {
                byte[] encodedValue = CertRequestHelper.CryptEncodeObject(_cryptoNativeApi,
                    X509AsnEncoding.PKCS_7_ASN_ENCODING | X509AsnEncoding.X509_ASN_ENCODING,
                    "1.3.6.1.4.1.311.13.2.1",
                    heapBlocks.AllocStruct(item), String.Format(_errorEncodingObjTemplate, "ENROLLMENT_NAME_VALUE"), _logger);
                ptr->cbData = encodedValue.Length;
                ptr->pbData = heapBlocks.AllocBytes(encodedValue);
                ptr++;
            }
            return new CRYPT_ATTRIBUTE
            {
                pszObjId = heapBlocks.AllocAsciiString("1.3.6.1.4.1.311.13.2.1"),
                cValue = (uint)attrList.Count,
                rgValue = rgValueBlock
            };

        }
        /// <summary>
        /// Creates a new key container named from the DN and generates the key pair in it. It then
        /// queries the provider for the names and storage type that end up in the request result;
        /// the caller must dispose the returned handle.
        /// </summary>
        private IntermediateResult CreateContainer(CertRequestParams requestParams)
        {
            var initDN = CertRequestHelper.ParseDn(requestParams.DN);
            var subjectSN = CertRequestHelper.GetDnField(initDN, "SN", "2.5.4.4");
            var inn = CertRequestHelper.GetDnField(initDN, "1.2.643.100.4", "1.2.643.3.131.1.1");
            var containerName = CertRequestHelper.GenContainerNameByCnAndINN(subjectSN, inn);

            // With a storage name the container name is prefixed, for example storage "R" and name
            // "N" give \\.\R\N.
            if (!string.IsNullOrEmpty(requestParams.StorageName))
            {
                containerName = "\\\\.\\" + requestParams.StorageName + "\\" + containerName;
            }

            var (provType, provName) = ReenrollManagerHelper.TranslateCryptoProviderCategory(requestParams.LocalProvider);


            // CRYPT_NEWKEYSET makes acquisition create the container, so a container that already
            // exists under that name fails. The machine keyset flag is added only for the
            // LocalMachine store location.
            var flags = CryptAcquireContextFlags.CRYPT_NEWKEYSET;
            if (requestParams.StoreLocation == System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine)
            {
                flags |= CryptAcquireContextFlags.CRYPT_MACHINE_KEYSET;
            }
            var rslt = new IntermediateResult
            {
                providerName = provName,
                provider = new SafeCryptProvHandle()
            };
            if (!_cryptoNativeApi.CryptAcquireContext(ref rslt.provider, containerName, provName, provType, flags, _tokenLogon))
            {
                var errTitle = "Не удалось создать ключевой контейнер";
                var errCode = _cryptoNativeApi.GetLastError;
                // Known error codes get their own message text, and the user-cancel code maps to
                // PKI_UserCancel. Any other code becomes a generic PKI_CryptFuncError, and each
                // one is logged before it is thrown.
                switch (errCode)
                {
                    case -2146893809:
                        throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.PKI_CryptFuncError, errTitle + ". Ключевой контейнер с таким именем уже существует", errCode), _logger);
                    case -2146893789:
                        throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.PKI_CryptFuncError, errTitle + ". Недостаточно места на носителе для сохранения информации", errCode), _logger);
                    case -2146434967:
                        throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.PKI_CryptFuncError, errTitle + ". Носитель контейнера был удален из считывателя", errCode), _logger);
                    case -2146434962:
                        throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.PKI_UserCancel, errTitle + ". Пользователь прервал операцию", errCode), _logger);
                    default:
                        throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.PKI_CryptFuncError, errTitle, errCode), _logger);
                }
            }
            // ExportedKey chooses between exportable and non-exportable generation. The PIN is set
            // before CryptGenKey, and a cancel during generation maps to PKI_UserCancel as in
            // acquisition.
            var genType = requestParams.ExportedKey ? CryptGenKeyTypes.ExportableKey : CryptGenKeyTypes.NonExportableKey;

            _cryptoNativeApi.CryptSetProvParam(rslt.provider, CryptProvParam.PP_SIGNATURE_PIN, requestParams.Password.EncodeToNativeAscii(), 0);
            if (!_cryptoNativeApi.CryptGenKey(rslt.provider, 1, genType, out SafeKeyHandle hKeypair))
            {
                var errTitle = "Не удалось сгенерировать ключевую пару";
                var errCode = _cryptoNativeApi.GetLastError;

                if (errCode == -2146434962)
                {
                    throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.PKI_UserCancel, errTitle + ". Пользователь прервал операцию", errCode), _logger);
                }
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.PKI_CryptFuncError, errTitle, errCode), _logger);
            }

            // Both name queries use a 1000-character StringBuilder, with cnt passed by reference
            // as its size.
            int cnt = 1000;

            StringBuilder name = new StringBuilder(cnt);

            // If the fully qualified name cannot be read, the built container name is used in its
            // place. If it can, it replaces containerName, so the storage parsing below works on
            // the fully qualified form.
            if (!_cryptoNativeApi.CryptGetProvParam(rslt.provider, CryptProvParam.PP_FQCN, name, ref cnt, 0))
            {
                name = new StringBuilder(containerName);
            }
            else
            {
                containerName = name.ToString();
            }
            rslt.containerNameFQCN = name.ToString();
            // The builder is cleared and cnt restored to 1000 because the first query may have
            // changed both.
            name.Length = 0;
            cnt = 1000;
            name.Capacity = cnt;

            if (_cryptoNativeApi.CryptGetProvParam(rslt.provider, CryptProvParam.PP_UNIQUE_CONTAINER, name, ref cnt, 0))
            {

                // The start of the unique container name selects the storage type. An empty name
                // is also treated as a smart card, and any unmatched prefix gives Unknown.
                var prefix = name.ToString();
                if (prefix.StartsWith("FAT12"))
                {
                    rslt.storageType = KeyStorageTypes.FatType;
                }
                else if (prefix.StartsWith("DS"))
                {
                    rslt.storageType = KeyStorageTypes.DSType;
                }
                else if (prefix.StartsWith("REGISTRY"))
                {
                    rslt.storageType = KeyStorageTypes.RegistryType;
                }
                else if (prefix.StartsWith("HDIMAGE"))
                {
                    rslt.storageType = KeyStorageTypes.HardType;
                }
                else if (prefix.StartsWith("SCARD"))
                {
                    rslt.storageType = KeyStorageTypes.ScardType;
                }
                else if (prefix == "")
                {
                    rslt.storageType = KeyStorageTypes.ScardType;
                }
                else
                {
                    rslt.storageType = KeyStorageTypes.Unknown;
                }

                // For FAT storage the character at index 10 of the container name is taken as a
                // drive letter, and that drive's volume label is read. For \\.\FAT12_E\name index
                // 10 is E, so the label of drive E: is used.
                if (rslt.storageType == KeyStorageTypes.FatType && containerName.Length > 10)
                {
                    var flInfo = new System.IO.FileInfo(containerName.Substring(10, 1) + ":\\");
                    rslt.volumeLabel = new System.IO.DriveInfo(System.IO.Path.GetPathRoot(flInfo.FullName)).VolumeLabel;
                }
                // The storage name is the text from index 4 up to the next backslash at or after
                // index 5. For \\.\FAT12_E\name that backslash is at 11, giving FAT12_E. Names of
                // five characters or fewer, or without such a backslash, leave storageName null.
                var sN = containerName.Length > 5 ? (containerName.IndexOf("\\", 5)) : (-1);
                if (sN != -1)
                    rslt.storageName = containerName.Substring(4, sN - 4);
            }
            else
            {
                // When the unique name cannot be read, the container name stands in for it and
                // storageType keeps its default of zero.
                name = new StringBuilder(containerName);
            }

            rslt.containerNameQnique = name.ToString();

            return rslt;
        }
        /// <summary>
        /// Carries the provider handle and names from CreateContainer to CreateRequest. Being a
        /// struct, it is copied when returned, and Dispose releases only the provider handle, which
        /// all copies share.
        /// </summary>
        private struct IntermediateResult : IDisposable
        {
            public string containerNameFQCN;
            public string containerNameQnique;
            public int storageType;
            public string storageName;
            public string volumeLabel;
            public SafeCryptProvHandle provider;
            public string providerName;
            public void Dispose()
            {
                provider?.Dispose();
            }
        }
    }
}
