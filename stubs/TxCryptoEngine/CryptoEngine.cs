// Stand-in for the native crypto engine (a CryptoAPI-like library with GOST algorithms and token support) that
// 121_NativeLibs loads and starts; the engine itself cannot be had here. A managed implementation of
// NativeLibs.Interfaces.ITxCryptoNativeApi (part 180) with the calls that 160_IxdeTro makes to find certificates in
// stores, hash, sign and check signatures, and encode and decode signed and enveloped CMS messages; its structures
// are laid out in unmanaged memory as 160 reads them. Certificate stores are folders under the folder named by the
// environment variable TX_CRYPTO_STORE (see CertStores.cs); a key container is the private key file beside its
// certificate. The algorithms are those of GostCms.cs. Token devices are not present here: the engine finds no
// token. Every other call reports failure, as the engine does for an unsupported call: false (or an empty handle)
// with ERROR_CALL_NOT_IMPLEMENTED at GetLastError.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using NativeLibs.Interfaces.CommonObject.Enums;
using NativeLibs.Interfaces.Enums;
using NativeLibs.Interfaces.Handles;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Security;

namespace TxCryptoEngine
{
    public unsafe partial class CryptoEngine : ITxCryptoNativeApi
    {
        public const string ProviderName = "TxCryptoEngine";
        public const int ProviderType = 80;

        private const int ERROR_CALL_NOT_IMPLEMENTED = 120;
        private const int E_INVALIDARG = unchecked((int)0x80070057);
        private const int NTE_BAD_ALGID = unchecked((int)0x80090008);
        private const int NTE_BAD_SIGNATURE = unchecked((int)0x80090006);
        private const int NTE_BAD_DATA = unchecked((int)0x80090005);
        private const int NTE_NO_KEY = unchecked((int)0x8009000D);
        private const int CRYPT_E_NOT_FOUND = unchecked((int)0x80092004);
        private const int CRYPT_E_STREAM_MSG_NOT_READY = unchecked((int)0x80091010);
        private const int CRYPT_E_INVALID_MSG_TYPE = unchecked((int)0x80091004);
        private const int CRYPT_E_SIGNER_NOT_FOUND = unchecked((int)0x8009100E);
        private const int CRYPT_E_ASN1_ERROR = unchecked((int)0x80093100);

        [ThreadStatic]
        private static int _lastError;

        private readonly object _lock = new object();
        private bool _initialized;

        public int GetLastError => _lastError;

        private static bool Fail(int error)
        {
            _lastError = error;
            return false;
        }

        private static bool NotSupported() => Fail(ERROR_CALL_NOT_IMPLEMENTED);

        /// <summary>
        /// Engine objects other than certificate contexts are handed out as GC handles.
        /// </summary>
        private static IntPtr NewHandle(object value) => GCHandle.ToIntPtr(GCHandle.Alloc(value));

        private static T Target<T>(IntPtr handle) where T : class =>
            handle == IntPtr.Zero ? null : GCHandle.FromIntPtr(handle).Target as T;

        private static bool FreeHandle(IntPtr handle)
        {
            if (handle != IntPtr.Zero)
                GCHandle.FromIntPtr(handle).Free();
            return true;
        }

        #region Инициализация ядра

        public bool Tx_CryptoInitialized() => _initialized;

        public bool Tx_InitializeCrypto(string configPath, IntPtr pvArg, CryptoNativeDelegate.WriteLogCallback writeLog, IntPtr reserved)
        {
            _initialized = true;
            if (writeLog != null)
            {
                var message = Marshal.StringToCoTaskMemUTF8($"{ProviderName}: certificate stores under {CertStore.Root}");
                try
                {
                    writeLog(pvArg, 2, message);
                }
                finally
                {
                    Marshal.FreeCoTaskMem(message);
                }
            }
            return true;
        }

        public void Tx_DeinitializeCrypto() => _initialized = false;

        #endregion

        #region Провайдер и ключи

        /// <summary>
        /// A provider context: without a key (verify context) or with the private key of a key container.
        /// </summary>
        private sealed class Provider
        {
            public AsymmetricKeyParameter Key { get; init; }
        }

        public bool CryptAcquireContext(ref SafeCryptProvHandle hProv, string container, string provider, int provType, CryptAcquireContextFlags flags, ITxCryptoTokenLogon tokenLogon)
        {
            // This stub accepts only CRYPT_VERIFYCONTEXT and never reads the container, provider
            // or provType arguments, so the context it returns holds no key. CryptoAPI would open
            // the named key container; here CryptSignHash fails with NTE_NO_KEY for hashes made
            // with such a context.
            if (!flags.HasFlag(CryptAcquireContextFlags.CRYPT_VERIFYCONTEXT))
                return NotSupported();
            hProv = new SafeCryptProvHandle(NewHandle(new Provider()), true);
            return true;
        }

        public bool CryptReleaseContext(IntPtr hProv, int flags) => FreeHandle(hProv);

        public bool CryptAcquireCertificatePrivateKey(SafeCertContextHandle cert, CryptAcquireCertificatePrivateKeyFlags flags, IntPtr reserved, ref IntPtr hProv, ref CryptKeySpec keySpec, ref bool callerFreeProv, ITxCryptoTokenLogon tokenLogon) =>
            CryptAcquireCertificatePrivateKey(cert.DangerousGetHandle(), flags, reserved, ref hProv, ref keySpec, ref callerFreeProv, tokenLogon);

        public bool CryptAcquireCertificatePrivateKey(IntPtr cert, CryptAcquireCertificatePrivateKeyFlags flags, IntPtr reserved, ref IntPtr hProv, ref CryptKeySpec keySpec, ref bool callerFreeProv, ITxCryptoTokenLogon tokenLogon)
        {
            var keyPath = Context(cert)?.Entry.KeyPath;
            if (keyPath == null || !File.Exists(keyPath))
                return Fail(NTE_NO_KEY);

            // The flags are not read, and the key file is parsed again on every call, so
            // callerFreeProv is always true and keySpec is always AT_KEYEXCHANGE. With
            // CRYPT_ACQUIRE_CACHE_FLAG, CryptoAPI keeps one handle per certificate and reports
            // callerFreeProv as false.
            hProv = NewHandle(new Provider { Key = PrivateKeyFactory.CreateKey(File.ReadAllBytes(keyPath)) });
            keySpec = CryptKeySpec.AT_KEYEXCHANGE;
            callerFreeProv = true;
            return true;
        }

        public bool CryptAcquireCertificatePrivateKey(IntPtr cert, int flags, IntPtr reserved, ref SafeCryptProvHandle hProv, ref uint keySpec, ref bool callerFreeProv, ITxCryptoTokenLogon tokenLogon)
        {
            var handle = IntPtr.Zero;
            var spec = CryptKeySpec.AT_NONE;
            if (!CryptAcquireCertificatePrivateKey(cert, (CryptAcquireCertificatePrivateKeyFlags)flags, reserved, ref handle, ref spec, ref callerFreeProv, tokenLogon))
                return false;
            hProv = new SafeCryptProvHandle(handle, true);
            keySpec = (uint)spec;
            return true;
        }

        public bool CryptAcquireContext(out SafeCryptProvHandle hProv, string container, string provider, int provType, uint flags, ITxCryptoTokenLogon tokenLogon)
        {
            hProv = new SafeCryptProvHandle();
            return NotSupported();
        }

        public bool CryptGetProvParam(SafeCryptProvHandle hProv, CryptProvParam param, StringBuilder data, ref int dataLen, uint flags) => NotSupported();
        public bool CryptGetProvParam(SafeCryptProvHandle hProv, CryptProvParam param, byte[] data, ref int dataLen, int flags) => NotSupported();
        public bool CryptGetProvParam(SafeCryptProvHandle hProv, CryptProvParam param, IntPtr data, ref int dataLen, int flags) => NotSupported();
        public bool CryptGetProvParam(SafeCryptProvHandle hProv, uint param, byte[] data, ref uint dataLen, uint flags) => NotSupported();
        public bool CryptSetProvParam(SafeCryptProvHandle hProv, CryptProvParam param, byte[] data, uint flags) => NotSupported();

        public bool CryptGetUserKey(SafeCryptProvHandle hProv, CryptKeySpec keySpec, out SafeKeyHandle hKey)
        {
            hKey = new SafeKeyHandle();
            return NotSupported();
        }

        public bool CryptGenKey(SafeCryptProvHandle hProv, int algId, CryptGenKeyTypes flags, out SafeKeyHandle hKey)
        {
            hKey = new SafeKeyHandle();
            return NotSupported();
        }

        public bool CryptImportKey(SafeCryptProvHandle hProv, byte[] data, int dataLen, SafeKeyHandle hPubKey, int flags, out SafeKeyHandle hKey)
        {
            hKey = new SafeKeyHandle();
            return NotSupported();
        }

        public bool CryptExportKey(SafeKeyHandle hKey, SafeKeyHandle hExpKey, CryptExportKeyBlobType blobType, CryptExportKeyTypes flags, byte[] data, ref int dataLen) => NotSupported();
        public bool CryptImportPublicKeyInfo(SafeCryptProvHandle hProv, MsgEncodingType encoding, IntPtr pInfo, ref SafeKeyHandle hKey) => NotSupported();

        public bool CryptImportPublicKeyInfo(SafeCryptProvHandle hProv, uint encoding, IntPtr pInfo, out SafeKeyHandle hKey)
        {
            hKey = new SafeKeyHandle();
            return NotSupported();
        }

        public bool CryptExportPublicKeyInfo(IntPtr hProv, int keySpec, int encoding, IntPtr pInfo, ref int infoLen) => NotSupported();
        public bool CryptGetKeyParam(SafeKeyHandle hKey, CryptGetKeyParamFlags param, byte[] data, ref int dataLen, int flags) => NotSupported();
        public bool CryptSetKeyParam(SafeKeyHandle hKey, CryptGetKeyParamFlags param, byte[] data, uint flags) => NotSupported();
        public bool CryptDestroyKey(IntPtr hKey) => NotSupported();
        public bool CryptEncrypt(SafeKeyHandle hKey, SafeKeyHandle hHash, bool final, int flags, byte[] data, ref int dataLen, int bufLen) => NotSupported();
        public bool CryptDecrypt(SafeKeyHandle hKey, SafeKeyHandle hHash, bool final, int flags, byte[] data, ref int dataLen) => NotSupported();

        #endregion

        #region Хэш и подпись

        /// <summary>
        /// A hash object; its value, once taken, ends it.
        /// </summary>
        private sealed class Hash
        {
            public IDigest Digest { get; init; }

            /// <summary>
            /// The private key of the provider that made the hash, if it has one.
            /// </summary>
            public AsymmetricKeyParameter Key { get; init; }

            public byte[] Value { get; set; }
        }

        public bool CryptCreateHash(SafeCryptProvHandle hProv, int algId, SafeKeyHandle hKey, CryptCreateHashFlags flags, out SafeHashHandle hHash)
        {
            var digest = GostCms.Digest(algId);
            hHash = digest == null ? new SafeHashHandle() : new SafeHashHandle(NewHandle(new Hash { Digest = digest, Key = Target<Provider>(hProv.DangerousGetHandle())?.Key }));
            return digest != null || Fail(NTE_BAD_ALGID);
        }

        public bool CryptHashData(SafeHashHandle hHash, byte[] data, int dataLen, int flags)
        {
            var hash = Target<Hash>(hHash.DangerousGetHandle());
            // Once the value has been taken, further data fails here with E_INVALIDARG, whereas
            // CryptoAPI reports NTE_BAD_HASH_STATE.
            if (hash == null || hash.Value != null)
                return Fail(E_INVALIDARG);
            hash.Digest.BlockUpdate(data, 0, dataLen);
            return true;
        }

        public bool CryptGetHashParam(SafeHashHandle hHash, int param, byte[] data, ref int dataLen, int flags)
        {
            const int HP_HASHVAL = 2;
            var hash = Target<Hash>(hHash.DangerousGetHandle());
            // Only HP_HASHVAL is served here; CryptoAPI also answers HP_ALGID and HP_HASHSIZE.
            if (hash == null || param != HP_HASHVAL)
                return Fail(E_INVALIDARG);
            if (hash.Value == null)
            {
                hash.Value = new byte[hash.Digest.GetDigestSize()];
                hash.Digest.DoFinal(hash.Value, 0);
            }
            return CopyOut(hash.Value, data, ref dataLen);
        }

        public bool CryptDestroyHash(IntPtr hHash) => FreeHandle(hHash);

        /// <summary>
        /// Signs the hash value with the key of the provider that made the hash: s and r, each of the key's size, in
        /// the engine's little-endian order.
        /// </summary>
        public bool CryptSignHash(SafeHashHandle hHash, CryptKeySpec keySpec, string description, CryptSignAndVerifyHashFlags flags, byte[] signature, ref int signatureLen)
        {
            var hash = Target<Hash>(hHash.DangerousGetHandle());
            // The keySpec, description and flags arguments are not read: the key used is always
            // the one the hash's provider brought. CryptoAPI chooses between the AT_SIGNATURE and
            // AT_KEYEXCHANGE keys by keySpec.
            if (hash?.Key is not ECPrivateKeyParameters key)
                return Fail(NTE_NO_KEY);
            var size = (key.Parameters.N.BitLength + 7) / 8;
            var sr = new byte[2 * size];
            if (signature != null)
            {
                var value = new byte[hash.Digest.GetDigestSize()];
                var valueLen = value.Length;
                CryptGetHashParam(hHash, 2, value, ref valueLen, 0);
                var signer = new ECGost3410Signer();
                signer.Init(true, key);
                var rs = signer.GenerateSignature(value);
                rs[1].ToByteArrayUnsigned().CopyTo(sr, size - rs[1].ToByteArrayUnsigned().Length);
                rs[0].ToByteArrayUnsigned().CopyTo(sr, 2 * size - rs[0].ToByteArrayUnsigned().Length);
                Array.Reverse(sr);
            }
            return CopyOut(sr, signature, ref signatureLen);
        }

        public bool CryptVerifySignature(SafeHashHandle hHash, byte[] signature, int signatureLen, SafeKeyHandle hPubKey, string description, CryptSignAndVerifyHashFlags flags) => NotSupported();

        public byte[] GetEncodedDateTime(DateTime dateTime) =>
            new Org.BouncyCastle.Asn1.Cms.Time(dateTime.ToUniversalTime()).GetDerEncoded();

        #endregion

        /// <summary>
        /// A value for a caller's buffer: with no buffer only its size, with too small a buffer a failure.
        /// </summary>
        private static bool CopyOut(byte[] value, byte[] data, ref int dataLen)
        {
            var size = dataLen;
            dataLen = value.Length;
            if (data == null)
                return true;
            if (size < value.Length)
                return Fail(234); // ERROR_MORE_DATA
            Buffer.BlockCopy(value, 0, data, 0, value.Length);
            return true;
        }

        #region Токены

        public bool GetTokenStorages(IntPtr storages, ref int storagesLen)
        {
            // No token devices here: nothing to list.
            storagesLen = 0;
            return true;
        }

        public SafeCertContextHandle GetFirstTokenCertificate(ref TokenInfo tokenInfo)
        {
            Fail(CRYPT_E_NOT_FOUND);
            return new SafeCertContextHandle();
        }

        public StoreHandle OpenSingleTokenStore(ref TokenInfo tokenInfo)
        {
            Fail(CRYPT_E_NOT_FOUND);
            return new StoreHandle();
        }

        public bool TokenAcquireContext(ref SafeCryptProvHandle hProv, ref TokenInfo tokenInfo, ITxCryptoTokenLogon tokenLogon) => Fail(CRYPT_E_NOT_FOUND);
        public bool TokenFindKeyById(SafeCryptProvHandle hProv, string keyId) => Fail(CRYPT_E_NOT_FOUND);

        public bool TokenGenerateKeyPair(SafeCryptProvHandle hProv, int algId, string keyId, out SafeKeyHandle hKey)
        {
            hKey = new SafeKeyHandle();
            return Fail(CRYPT_E_NOT_FOUND);
        }

        public bool TokenCreateCSR(SafeKeyHandle hKey, IntPtr dn, int dnCount, IntPtr attributes, int attributeCount, IntPtr extensions, int extensionCount, ref IntPtr request, ref int requestLen) => Fail(CRYPT_E_NOT_FOUND);
        public bool TokenInstallCertificate(SafeCryptProvHandle hProv, string keyId, IntPtr certContext) => Fail(CRYPT_E_NOT_FOUND);
        public bool TokenDeleteObjectsExceptForOne(SafeCryptProvHandle hProv, string keyId) => Fail(CRYPT_E_NOT_FOUND);

        #endregion
    }
}
