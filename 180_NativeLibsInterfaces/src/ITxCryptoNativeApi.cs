/*
 * Declares the native crypto-core calls that this library routes through: core start-up, provider
 * and key work, hashing and signing, cryptographic messages, certificate stores, and tokens. An
 * implementation is stored in CryptoInit.NativeApi. The handle classes call back into its release
 * methods, which is why those methods take raw IntPtr values. Calls that may reach a token also
 * receive an ITxCryptoTokenLogon, whose callback supplies the PIN.
 */
using System;
using System.Text;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using NativeLibs.Interfaces.CommonObject.Enums;
using NativeLibs.Interfaces.Enums;
using NativeLibs.Interfaces.Handles;

namespace NativeLibs.Interfaces
{
    /// <summary>
    /// Функции криптоядра. Повторяют функции CryptoAPI с тем же смыслом параметров; вызовы, которым может
    /// понадобиться PIN токена, получают обработчик запроса PIN. Функции с буфером null возвращают
    /// требуемый размер. Код последней ошибки - <see cref="GetLastError"/>.
    /// </summary>
    public unsafe interface ITxCryptoNativeApi
    {
        /// <summary>
        /// Reflects the most recent failing call, so read it before making another call.
        /// </summary>
        int GetLastError { get; }

        #region Инициализация ядра

        bool Tx_CryptoInitialized();
        /// <summary>
        /// Keep the writeLog delegate referenced while the core runs. Native code keeps only its
        /// function pointer, and a delegate that has been garbage-collected cannot be called back.
        /// </summary>
        bool Tx_InitializeCrypto(string configPath, IntPtr pvArg, CryptoNativeDelegate.WriteLogCallback writeLog, IntPtr reserved);
        void Tx_DeinitializeCrypto();

        #endregion

        #region Провайдер и ключи

        bool CryptAcquireContext(ref SafeCryptProvHandle hProv, string container, string provider, int provType, CryptAcquireContextFlags flags, ITxCryptoTokenLogon tokenLogon);
        /// <summary>
        /// The flags overloads are interchangeable by value because CryptAcquireContextFlags is
        /// uint-backed. For example, (uint)CryptAcquireContextFlags.CRYPT_VERIFYCONTEXT equals
        /// 0xF0000000.
        /// </summary>
        bool CryptAcquireContext(out SafeCryptProvHandle hProv, string container, string provider, int provType, uint flags, ITxCryptoTokenLogon tokenLogon);
        /// <summary>
        /// Takes a raw IntPtr so that SafeCryptProvHandle.ReleaseHandle can call it, passing 0 as
        /// the flags.
        /// </summary>
        bool CryptReleaseContext(IntPtr hProv, int flags);
        /// <summary>
        /// To find the needed size, pass a null buffer and read the length from dataLen, then
        /// allocate that many bytes and call again.
        /// </summary>
        bool CryptGetProvParam(SafeCryptProvHandle hProv, CryptProvParam param, StringBuilder data, ref int dataLen, uint flags);
        bool CryptGetProvParam(SafeCryptProvHandle hProv, CryptProvParam param, byte[] data, ref int dataLen, int flags);
        bool CryptGetProvParam(SafeCryptProvHandle hProv, CryptProvParam param, IntPtr data, ref int dataLen, int flags);
        /// <summary>
        /// The raw uint param allows queries for values not listed in CryptProvParam.
        /// </summary>
        bool CryptGetProvParam(SafeCryptProvHandle hProv, uint param, byte[] data, ref uint dataLen, uint flags);
        bool CryptSetProvParam(SafeCryptProvHandle hProv, CryptProvParam param, byte[] data, uint flags);
        bool CryptAcquireCertificatePrivateKey(SafeCertContextHandle cert, CryptAcquireCertificatePrivateKeyFlags flags, IntPtr reserved, ref IntPtr hProv, ref CryptKeySpec keySpec, ref bool callerFreeProv, ITxCryptoTokenLogon tokenLogon);
        bool CryptAcquireCertificatePrivateKey(IntPtr cert, CryptAcquireCertificatePrivateKeyFlags flags, IntPtr reserved, ref IntPtr hProv, ref CryptKeySpec keySpec, ref bool callerFreeProv, ITxCryptoTokenLogon tokenLogon);
        /// <summary>
        /// callerFreeProv reports whether the caller must release hProv. When it is false, wrap the
        /// raw handle with ownsHandle false so that it is not released by this side.
        /// </summary>
        bool CryptAcquireCertificatePrivateKey(IntPtr cert, int flags, IntPtr reserved, ref SafeCryptProvHandle hProv, ref uint keySpec, ref bool callerFreeProv, ITxCryptoTokenLogon tokenLogon);
        /// <summary>
        /// keySpec selects one of the container's key pairs: AT_KEYEXCHANGE (1) or AT_SIGNATURE
        /// (2).
        /// </summary>
        bool CryptGetUserKey(SafeCryptProvHandle hProv, CryptKeySpec keySpec, out SafeKeyHandle hKey);
        bool CryptGenKey(SafeCryptProvHandle hProv, int algId, CryptGenKeyTypes flags, out SafeKeyHandle hKey);
        bool CryptImportKey(SafeCryptProvHandle hProv, byte[] data, int dataLen, SafeKeyHandle hPubKey, int flags, out SafeKeyHandle hKey);
        /// <summary>
        /// Pass SafeKeyHandle.InvalidHandle as hExpKey when the blob type needs no wrapping key,
        /// such as PUBLICKEYBLOB.
        /// </summary>
        bool CryptExportKey(SafeKeyHandle hKey, SafeKeyHandle hExpKey, CryptExportKeyBlobType blobType, CryptExportKeyTypes flags, byte[] data, ref int dataLen);
        bool CryptImportPublicKeyInfo(SafeCryptProvHandle hProv, MsgEncodingType encoding, IntPtr pInfo, ref SafeKeyHandle hKey);
        bool CryptImportPublicKeyInfo(SafeCryptProvHandle hProv, uint encoding, IntPtr pInfo, out SafeKeyHandle hKey);
        bool CryptExportPublicKeyInfo(IntPtr hProv, int keySpec, int encoding, IntPtr pInfo, ref int infoLen);
        bool CryptGetKeyParam(SafeKeyHandle hKey, CryptGetKeyParamFlags param, byte[] data, ref int dataLen, int flags);
        bool CryptSetKeyParam(SafeKeyHandle hKey, CryptGetKeyParamFlags param, byte[] data, uint flags);
        bool CryptDestroyKey(IntPtr hKey);
        /// <summary>
        /// dataLen holds the input length on entry and the output length on return. bufLen is the
        /// array capacity and must leave room for the padding added when final is true.
        /// </summary>
        bool CryptEncrypt(SafeKeyHandle hKey, SafeKeyHandle hHash, bool final, int flags, byte[] data, ref int dataLen, int bufLen);
        /// <summary>
        /// Decrypts in place. When final strips padding, dataLen shrinks to the plaintext length.
        /// </summary>
        bool CryptDecrypt(SafeKeyHandle hKey, SafeKeyHandle hHash, bool final, int flags, byte[] data, ref int dataLen);

        #endregion

        #region Хэш и подпись

        /// <summary>
        /// hKey is used only by keyed hash algorithms; otherwise pass SafeKeyHandle.InvalidHandle.
        /// </summary>
        bool CryptCreateHash(SafeCryptProvHandle hProv, int algId, SafeKeyHandle hKey, CryptCreateHashFlags flags, out SafeHashHandle hHash);
        bool CryptHashData(SafeHashHandle hHash, byte[] data, int dataLen, int flags);
        bool CryptGetHashParam(SafeHashHandle hHash, int param, byte[] data, ref int dataLen, int flags);
        bool CryptDestroyHash(IntPtr hHash);
        /// <summary>
        /// Signs with the key that keySpec selects in the provider the hash was created on. Call
        /// first with a null signature to learn signatureLen.
        /// </summary>
        bool CryptSignHash(SafeHashHandle hHash, CryptKeySpec keySpec, string description, CryptSignAndVerifyHashFlags flags, byte[] signature, ref int signatureLen);
        bool CryptVerifySignature(SafeHashHandle hHash, byte[] signature, int signatureLen, SafeKeyHandle hPubKey, string description, CryptSignAndVerifyHashFlags flags);

        /// <summary>
        /// Время подписи (signing-time), закодированное для атрибута подписи.
        /// </summary>
        byte[] GetEncodedDateTime(DateTime dateTime);

        #endregion

        #region Сообщения

        SafeCryptMsgHandle CryptMsgOpenToEncode(uint encoding, uint flags, uint msgType, ref CMSG_ENVELOPED_ENCODE_INFO encodeInfo, string innerContentObjId, ref CMSG_STREAM_INFO streamInfo);
        /// <summary>
        /// The encode overloads differ only in the encode-info structure, which selects enveloped
        /// or signed output. streamInfo sends the output through a callback instead of into a
        /// single buffer.
        /// </summary>
        SafeCryptMsgHandle CryptMsgOpenToEncode(uint encoding, uint flags, uint msgType, ref CMSG_SIGNED_ENCODE_INFO encodeInfo, string innerContentObjId, ref CMSG_STREAM_INFO streamInfo);
        SafeCryptMsgHandle CryptMsgOpenToDecode(MsgEncodingType encoding, uint flags, uint msgType, IntPtr hProv, IntPtr recipientInfo, ref CMSG_STREAM_INFO streamInfo, ITxCryptoTokenLogon tokenLogon);
        /// <summary>
        /// This IntPtr overload accepts IntPtr.Zero for non-streamed decoding. In that case the
        /// whole message goes through CryptMsgUpdate and the content is read back with
        /// CryptMsgGetParam.
        /// </summary>
        SafeCryptMsgHandle CryptMsgOpenToDecode(MsgEncodingType encoding, uint flags, uint msgType, IntPtr hProv, IntPtr recipientInfo, IntPtr streamInfo, ITxCryptoTokenLogon tokenLogon);
        /// <summary>
        /// Feed chunks in order and set final only on the last one. Message parameters become
        /// readable after that.
        /// </summary>
        bool CryptMsgUpdate(SafeCryptMsgHandle hMsg, IntPtr data, int dataLen, bool final);
        bool CryptMsgUpdate(SafeCryptMsgHandle hMsg, byte[] data, int dataLen, bool final);
        /// <summary>
        /// index picks a signer or recipient for per-item parameters such as SignerCertInfo, and is
        /// 0 for message-wide ones such as Type.
        /// </summary>
        bool CryptMsgGetParam(SafeCryptMsgHandle hMsg, CryptMsgParamType param, int index, IntPtr data, ref int dataLen);
        bool CryptMsgGetParam(SafeCryptMsgHandle hMsg, CryptMsgParamType param, int index, byte[] data, ref int dataLen);
        /// <summary>
        /// Reads 4-byte values such as SignerCount, so dataLen should be sizeof(int).
        /// </summary>
        bool CryptMsgGetParam(SafeCryptMsgHandle hMsg, CryptMsgParamType param, int index, ref int data, ref int dataLen);
        bool CryptMsgGetParam(SafeCryptMsgHandle hMsg, CryptMsgParamType param, int index, ref CryptMsgType data, ref int dataLen);
        bool CryptMsgControl(SafeCryptMsgHandle hMsg, int flags, MsgControlType ctrlType, ref CERT_INFO certInfo);
        /// <summary>
        /// ctrlType is a raw int here; MsgControlType.Decrypt has the value 2.
        /// </summary>
        bool CryptMsgControl(SafeCryptMsgHandle hMsg, int flags, int ctrlType, ref CMSG_CTRL_DECRYPT_PARA decryptPara);
        /// <summary>
        /// Takes a raw IntPtr so that SafeCryptMsgHandle.ReleaseHandle can call it.
        /// </summary>
        bool CryptMsgClose(IntPtr hMsg);

        #endregion

        #region Сертификаты и хранилища

        IntPtr CertOpenStore(IntPtr storeProvider, uint encoding, IntPtr hProv, uint flags, string storeName);
        /// <summary>
        /// With the IntPtr-returning overload, the caller must close the store with CertCloseStore.
        /// This StoreHandle overload closes the store when the handle is released.
        /// </summary>
        StoreHandle CertOpenStore(IntPtr storeProvider, uint encoding, IntPtr hProv, uint flags, IntPtr para);
        bool CertCloseStore(IntPtr hStore, int flags);
        /// <summary>
        /// To enumerate, start with IntPtr.Zero and pass each result back in until IntPtr.Zero is
        /// returned. CryptoAPI frees the previous context passed in, so duplicate any certificate
        /// that must outlive the loop.
        /// </summary>
        IntPtr CertEnumCertificatesInStore(IntPtr hStore, IntPtr prevCertContext);
        /// <summary>
        /// The type of the data at findPara depends on findType, such as a CRYPTOAPI_BLOB holding
        /// the hash for CERT_FIND_HASH.
        /// </summary>
        bool CertFindCertificateInStore(StoreHandle hStore, CertFindType findType, void* findPara, ref SafeCertContextHandle certContext);
        bool CertAddCertificateContextToStore(IntPtr hStore, IntPtr certContext, uint addDisposition, IntPtr storeContext);
        IntPtr CertGetSubjectCertificateFromStore(IntPtr hStore, uint encoding, IntPtr certInfo);
        /// <summary>
        /// encodedLen is normally encoded.Length. The new context keeps its own copy of the bytes.
        /// </summary>
        SafeCertContextHandle CertCreateCertificateContext(CertEncodingType encoding, byte[] encoded, int encodedLen);
        SafeCertContextHandle CertDuplicateCertificateContext(IntPtr certContext);
        bool CertFreeCertificateContext(IntPtr certContext);
        bool CertGetCertificateContextProperty(IntPtr certContext, int propId, byte[] data, ref int dataLen);
        bool CertSetCertificateContextProperty(IntPtr certContext, int propId, int flags, ref CRYPT_KEY_PROV_INFO data);
        string CertGetNameString(IntPtr certContext, int type, int flags, string typePara);
        bool CertGetEnhancedKeyUsage(IntPtr certContext, int flags, IntPtr usage, out int usageLen);
        bool CertGetIntendedKeyUsage(int encoding, IntPtr certInfo, ref byte keyUsage, int keyUsageLen);
        bool CertComparePublicKeyInfo(int encoding, ref CERT_PUBLIC_KEY_INFO first, ref CERT_PUBLIC_KEY_INFO second);
        /// <summary>
        /// The chain comes back in a ChainContextHandle, which releases it through
        /// CertFreeCertificateChain.
        /// </summary>
        bool CertGetCertificateChain(IntPtr hChainEngine, IntPtr certContext, IntPtr time, IntPtr hAdditionalStore, ref CERT_CHAIN_PARA chainPara, uint flags, IntPtr reserved, ref ChainContextHandle chainContext, ITxCryptoTokenLogon tokenLogon);
        bool CertFreeCertificateChain(IntPtr chainContext);
        /// <summary>
        /// Returns a pointer into the extensions array, or IntPtr.Zero when objId is absent. The
        /// result owns no memory of its own.
        /// </summary>
        IntPtr CertFindExtension(string objId, int extensionCount, IntPtr extensions);
        string CertAlgIdToOID(uint algId);
        IntPtr CryptFindOIDInfo(CryptOIDInfo keyType, IntPtr key, CryptOIDGroupId groupId);
        /// <summary>
        /// With CERT_QUERY_CONTENT_FLAG_CRL, context receives a CRL context, which must be released
        /// with CertFreeCRLContext.
        /// </summary>
        bool CryptQueryObject(CertQueryObjectType objectType, IntPtr obj, ExpectedContentTypeFlags expectedContentType, ExpectedFormatTypeFlags expectedFormatType, int flags, IntPtr msgAndCertEncodingType, IntPtr contentType, IntPtr formatType, IntPtr hCertStore, IntPtr hMsg, ref IntPtr context);
        bool CertFreeCRLContext(IntPtr crlContext);
        bool CryptEncodeObject(int encoding, int structType, IntPtr structInfo, byte[] encoded, ref int encodedLen);
        bool CryptEncodeObject(int encoding, string structType, IntPtr structInfo, byte[] encoded, ref int encodedLen);
        bool CryptSignAndEncodeCertificate(SafeCryptProvHandle hProv, int keySpec, int encoding, int structType, IntPtr structInfo, IntPtr signatureAlgorithm, IntPtr hashAuxInfo, byte[] encoded, ref int encodedLen);
        bool CryptUIWizImport(int flags, IntPtr hwndParent, IntPtr wizardTitle, ref CRYPTUI_WIZ_IMPORT_SRC_INFO importSrc, StoreHandle hDestCertStore);

        #endregion

        #region Токены

        /// <summary>
        /// Follows the size-query pattern: pass IntPtr.Zero first to get the needed storagesLen.
        /// </summary>
        bool GetTokenStorages(IntPtr storages, ref int storagesLen);
        SafeCertContextHandle GetFirstTokenCertificate(ref TokenInfo tokenInfo);
        StoreHandle OpenSingleTokenStore(ref TokenInfo tokenInfo);
        bool TokenAcquireContext(ref SafeCryptProvHandle hProv, ref TokenInfo tokenInfo, ITxCryptoTokenLogon tokenLogon);
        bool TokenFindKeyById(SafeCryptProvHandle hProv, string keyId);
        bool TokenGenerateKeyPair(SafeCryptProvHandle hProv, int algId, string keyId, out SafeKeyHandle hKey);
        /// <summary>
        /// dnCount, attributeCount and extensionCount give the element counts of the native arrays
        /// at dn, attributes and extensions.
        /// </summary>
        bool TokenCreateCSR(SafeKeyHandle hKey, IntPtr dn, int dnCount, IntPtr attributes, int attributeCount, IntPtr extensions, int extensionCount, ref IntPtr request, ref int requestLen);
        bool TokenInstallCertificate(SafeCryptProvHandle hProv, string keyId, IntPtr certContext);
        bool TokenDeleteObjectsExceptForOne(SafeCryptProvHandle hProv, string keyId);

        #endregion
    }
}
