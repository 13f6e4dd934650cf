// Stand-in for the native crypto engine (see CryptoEngine.cs): certificate stores and contexts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using NativeLibs.Interfaces.CommonObject.Enums;
using NativeLibs.Interfaces.CommonObject.UnsafeStructVersion.UnsafeCommonStructure;
using NativeLibs.Interfaces.Handles;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;

namespace TxCryptoEngine
{
    public unsafe partial class CryptoEngine
    {
        private const uint CERT_STORE_PROV_MSG = 1;
        private const uint CERT_STORE_PROV_SYSTEM = 10;
        private const int CERT_NAME_ATTR_TYPE = 3;
        private const int CERT_NAME_SIMPLE_DISPLAY_TYPE = 4;
        private const int CERT_NAME_ISSUER_FLAG = 1;

        /// <summary>
        /// Live contexts by CERT_CONTEXT and by CERT_INFO pointer.
        /// </summary>
        private readonly Dictionary<IntPtr, CertContext> _contexts = new Dictionary<IntPtr, CertContext>();
        private readonly Dictionary<IntPtr, CertContext> _certInfos = new Dictionary<IntPtr, CertContext>();

        private CertContext Context(IntPtr handle)
        {
            lock (_lock)
                return _contexts.TryGetValue(handle, out var context) ? context : null;
        }

        private CertContext ContextOfCertInfo(IntPtr certInfo)
        {
            lock (_lock)
                return _certInfos.TryGetValue(certInfo, out var context) ? context : null;
        }

        private IntPtr NewContext(StoreEntry entry, int index)
        {
            var context = new CertContext(entry, index);
            lock (_lock)
            {
                _contexts[context.Handle] = context;
                _certInfos[context.CertInfo] = context;
            }
            return context.Handle;
        }

        /// <summary>
        /// A system store (provider 10) by name, in the location of the flags: a folder under the store root.
        /// </summary>
        public IntPtr CertOpenStore(IntPtr storeProvider, uint encoding, IntPtr hProv, uint flags, string storeName)
        {
            if ((uint)storeProvider != CERT_STORE_PROV_SYSTEM || string.IsNullOrEmpty(storeName))
            {
                NotSupported();
                return IntPtr.Zero;
            }

            var location = (flags & 0x00FF0000) switch
            {
                CommonConst.CERT_SYSTEM_STORE_CURRENT_USER => "CurrentUser",
                CommonConst.CERT_SYSTEM_STORE_LOCAL_MACHINE => "LocalMachine",
                _ => null
            };
            if (location == null)
            {
                Fail(E_INVALIDARG);
                return IntPtr.Zero;
            }
            return NewHandle(CertStore.OpenFolder(location, storeName));
        }

        /// <summary>
        /// The certificates of a signed message (provider 1, the message handle as parameter).
        /// </summary>
        public StoreHandle CertOpenStore(IntPtr storeProvider, uint encoding, IntPtr hProv, uint flags, IntPtr para)
        {
            var message = (uint)storeProvider == CERT_STORE_PROV_MSG ? Target<CryptMsg>(para) : null;
            if (message?.Signed == null)
            {
                Fail((uint)storeProvider == CERT_STORE_PROV_MSG ? CRYPT_E_INVALID_MSG_TYPE : ERROR_CALL_NOT_IMPLEMENTED);
                return new StoreHandle();
            }
            return new StoreHandle(NewHandle(new CertStore(message.Signed.GetCertificates().EnumerateMatches(null)
                .Select(c => new StoreEntry(c.GetEncoded(), null)))));
        }

        public bool CertCloseStore(IntPtr hStore, int flags) => FreeHandle(hStore);

        /// <summary>
        /// The certificate after prevCertContext (the first for none); the previous context is freed.
        /// </summary>
        public IntPtr CertEnumCertificatesInStore(IntPtr hStore, IntPtr prevCertContext)
        {
            var store = Target<CertStore>(hStore);
            var index = prevCertContext == IntPtr.Zero ? 0 : (Context(prevCertContext)?.Index ?? int.MaxValue - 1) + 1;
            if (prevCertContext != IntPtr.Zero)
                CertFreeCertificateContext(prevCertContext);
            if (store == null || index >= store.Entries.Count)
            {
                Fail(CRYPT_E_NOT_FOUND);
                return IntPtr.Zero;
            }
            return NewContext(store.Entries[index], index);
        }

        /// <summary>
        /// The first certificate whose SHA-1 hash is the blob (CERT_FIND_HASH), or whose subject or issuer name holds
        /// the wide string (CERT_FIND_SUBJECT_STR, CERT_FIND_ISSUER_STR), case ignored.
        /// </summary>
        public bool CertFindCertificateInStore(StoreHandle hStore, CertFindType findType, void* findPara, ref SafeCertContextHandle certContext)
        {
            var store = Target<CertStore>(hStore.DangerousGetHandle());
            if (store == null || findPara == null)
                return Fail(E_INVALIDARG);

            Func<StoreEntry, bool> match;
            switch (findType)
            {
                case CertFindType.CERT_FIND_HASH:
                    var blob = (CRYPTOAPI_BLOB_unsafe*)findPara;
                    var hash = new ReadOnlySpan<byte>(blob->pbData, blob->cbData).ToArray();
                    match = e => e.Thumbprint.AsSpan().SequenceEqual(hash);
                    break;
                case CertFindType.CERT_FIND_SUBJECT_STR:
                case CertFindType.CERT_FIND_ISSUER_STR:
                    var text = NativeBlocks.ReadWide((IntPtr)findPara);
                    match = e => (findType == CertFindType.CERT_FIND_SUBJECT_STR ? e.Cert.SubjectDN : e.Cert.IssuerDN)
                        .ToString().Contains(text, StringComparison.OrdinalIgnoreCase);
                    break;
                default:
                    return NotSupported();
            }

            // The search always starts at the first entry, and the incoming certContext is neither
            // read nor freed before it is overwritten. CryptoAPI's CertFindCertificateInStore
            // continues after a non-null previous context and frees that context.
            var index = store.Entries.FindIndex(e => match(e));
            if (index < 0)
                return Fail(CRYPT_E_NOT_FOUND);
            certContext = new SafeCertContextHandle(NewContext(store.Entries[index], index));
            return true;
        }

        /// <summary>
        /// The certificate of the store with the issuer and serial number of certInfo (a CERT_INFO).
        /// </summary>
        public IntPtr CertGetSubjectCertificateFromStore(IntPtr hStore, uint encoding, IntPtr certInfo)
        {
            var store = Target<CertStore>(hStore);
            var info = Marshal.PtrToStructure<CERT_INFO>(certInfo);
            var issuer = X509Name.GetInstance(Asn1Object.FromByteArray(NativeBlocks.Read(info.Issuer)));
            var serial = CertContext.SerialFromBlob(NativeBlocks.Read(info.SerialNumber));
            var index = store?.Entries.FindIndex(e => e.Cert.SerialNumber.Equals(serial) && e.Cert.IssuerDN.Equivalent(issuer)) ?? -1;
            if (index < 0)
            {
                Fail(CRYPT_E_NOT_FOUND);
                return IntPtr.Zero;
            }
            return NewContext(store.Entries[index], index);
        }

        public SafeCertContextHandle CertCreateCertificateContext(CertEncodingType encoding, byte[] encoded, int encodedLen)
        {
            try
            {
                return new SafeCertContextHandle(NewContext(new StoreEntry(encoded.AsSpan(0, encodedLen).ToArray(), null), 0));
            }
            catch (Exception)
            {
                Fail(CRYPT_E_ASN1_ERROR);
                return new SafeCertContextHandle();
            }
        }

        public SafeCertContextHandle CertDuplicateCertificateContext(IntPtr certContext)
        {
            lock (_lock)
            {
                if (_contexts.TryGetValue(certContext, out var context))
                    context.References++;
            }
            return new SafeCertContextHandle(certContext);
        }

        public bool CertFreeCertificateContext(IntPtr certContext)
        {
            CertContext freed = null;
            lock (_lock)
            {
                if (_contexts.TryGetValue(certContext, out var context) && --context.References == 0)
                {
                    _contexts.Remove(context.Handle);
                    _certInfos.Remove(context.CertInfo);
                    freed = context;
                }
            }
            freed?.Dispose();
            return true;
        }

        /// <summary>
        /// Only the key container of the certificate (CERT_KEY_PROV_INFO_PROP_ID) is kept as a property.
        /// </summary>
        public bool CertGetCertificateContextProperty(IntPtr certContext, int propId, byte[] data, ref int dataLen)
        {
            // Any other property id fails here with CRYPT_E_NOT_FOUND. That includes the hash ids,
            // such as CERT_SHA1_HASH_PROP_ID, which CryptoAPI computes from the encoded
            // certificate when they are asked for.
            var value = propId == CommonConstants.CertContextProperty.CERT_KEY_PROV_INFO_PROP_ID ? Context(certContext)?.KeyProvInfo : null;
            return value == null ? Fail(CRYPT_E_NOT_FOUND) : CopyOut(value, data, ref dataLen);
        }

        /// <summary>
        /// The value of the name attribute typePara (an OID; for the simple display name the common name) of the subject,
        /// or of the issuer with CERT_NAME_ISSUER_FLAG.
        /// </summary>
        public string CertGetNameString(IntPtr certContext, int type, int flags, string typePara)
        {
            var cert = Context(certContext)?.Entry.Cert;
            if (cert == null || type is not (CERT_NAME_ATTR_TYPE or CERT_NAME_SIMPLE_DISPLAY_TYPE))
            {
                NotSupported();
                return string.Empty;
            }
            var name = (flags & CERT_NAME_ISSUER_FLAG) != 0 ? cert.IssuerDN : cert.SubjectDN;
            // For the simple display name this stub reads only the common name and returns an
            // empty string when there is none. CryptoAPI instead falls back to other attributes,
            // such as the organizational unit, the organization or the e-mail address.
            var oid = type == CERT_NAME_ATTR_TYPE ? new DerObjectIdentifier(typePara) : X509Name.CN;
            return name.GetValueList(oid).FirstOrDefault() ?? string.Empty;
        }

        public bool CertAddCertificateContextToStore(IntPtr hStore, IntPtr certContext, uint addDisposition, IntPtr storeContext) => NotSupported();
        public bool CertSetCertificateContextProperty(IntPtr certContext, int propId, int flags, ref CRYPT_KEY_PROV_INFO data) => NotSupported();

        public bool CertGetEnhancedKeyUsage(IntPtr certContext, int flags, IntPtr usage, out int usageLen)
        {
            usageLen = 0;
            return NotSupported();
        }

        public bool CertGetIntendedKeyUsage(int encoding, IntPtr certInfo, ref byte keyUsage, int keyUsageLen) => NotSupported();
        public bool CertComparePublicKeyInfo(int encoding, ref CERT_PUBLIC_KEY_INFO first, ref CERT_PUBLIC_KEY_INFO second) => NotSupported();
        public bool CertGetCertificateChain(IntPtr hChainEngine, IntPtr certContext, IntPtr time, IntPtr hAdditionalStore, ref CERT_CHAIN_PARA chainPara, uint flags, IntPtr reserved, ref ChainContextHandle chainContext, NativeLibs.Interfaces.ITxCryptoTokenLogon tokenLogon) => NotSupported();
        public bool CertFreeCertificateChain(IntPtr chainContext) => NotSupported();

        public IntPtr CertFindExtension(string objId, int extensionCount, IntPtr extensions)
        {
            NotSupported();
            return IntPtr.Zero;
        }

        public string CertAlgIdToOID(uint algId)
        {
            NotSupported();
            return null;
        }

        public IntPtr CryptFindOIDInfo(CryptOIDInfo keyType, IntPtr key, CryptOIDGroupId groupId)
        {
            NotSupported();
            return IntPtr.Zero;
        }

        public bool CryptQueryObject(CertQueryObjectType objectType, IntPtr obj, ExpectedContentTypeFlags expectedContentType, ExpectedFormatTypeFlags expectedFormatType, int flags, IntPtr msgAndCertEncodingType, IntPtr contentType, IntPtr formatType, IntPtr hCertStore, IntPtr hMsg, ref IntPtr context) => NotSupported();
        public bool CertFreeCRLContext(IntPtr crlContext) => NotSupported();
        public bool CryptEncodeObject(int encoding, int structType, IntPtr structInfo, byte[] encoded, ref int encodedLen) => NotSupported();
        public bool CryptEncodeObject(int encoding, string structType, IntPtr structInfo, byte[] encoded, ref int encodedLen) => NotSupported();
        public bool CryptSignAndEncodeCertificate(SafeCryptProvHandle hProv, int keySpec, int encoding, int structType, IntPtr structInfo, IntPtr signatureAlgorithm, IntPtr hashAuxInfo, byte[] encoded, ref int encodedLen) => NotSupported();
        public bool CryptUIWizImport(int flags, IntPtr hwndParent, IntPtr wizardTitle, ref CRYPTUI_WIZ_IMPORT_SRC_INFO importSrc, StoreHandle hDestCertStore) => NotSupported();
    }
}
