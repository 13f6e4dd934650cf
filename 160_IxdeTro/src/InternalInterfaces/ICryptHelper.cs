/*
 * Wraps native cryptographic calls behind managed signatures. It covers certificate context checks
 * on raw pointers, provider, key and message handles held in handle types, and streaming of data
 * through message and key operations. Methods taking IntPtr work on unmanaged certificate
 * structures that must stay valid for the duration of the call.
 */
namespace IxdeTro.InternalInterfaces
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Interface.Data.InternalAbstract;
    using NativeLibs.Interfaces.CommonObject.CommonStructure;
    using NativeLibs.Interfaces.CommonObject;
    using NativeLibs.Interfaces.CommonObject.Enums;
    using NativeLibs.Interfaces.Handles;
    using NativeLibs.Interfaces.Enums;

    internal interface ICryptHelper
    {
        /// <summary>
        /// The provider handle stays owned by the caller; IxdeTroEncryptPkcs7 disposes it
        /// after this returns.
        /// </summary>
        void Encrypt(Stream source, Stream dest, SafeCryptProvHandle provider, IList<X509Certificate2Tx> certsContext);
        bool CheckChainForCert(IntPtr pcertPtr);
        bool CertCheckPrivateKey(IntPtr pcertPtr);

        bool CheckCertForNotSignByHimSelft(IntPtr pCertInfo);

        SafeCertContextHandle CreateCertFromByteArray(byte[] inputBytes);

        void FreeCertContext(IntPtr certPtr);

        string GetCertEkuInfoByCertContextPtr(IntPtr pCertInfo);

        void MakeRootCertAction(IntPtr certInf, Action<IntPtr> rootCertAction);

        /// <summary>
        /// Takes the total source length up front, together with the stream that receives the
        /// output.
        /// </summary>
        CMSG_STREAM_INFO CreateStreamInfo(long sourceStreamLength, Stream destenyStream);

        /// <summary>
        /// Whole-stream counterpart of ProcessNextOneBlockOfData; both take a message handle and
        /// sourceStream.
        /// </summary>
        void ProcessAllStreamByCryptMsgUpdate(SafeCryptMsgHandle cryptMsgHandle, Stream sourceStream);

        bool ProcessNextOneBlockOfData(SafeCryptMsgHandle msgSafeKeyHandle, Stream sourceStream);

        bool TryFindAlgoritmForMessage(SafeCryptMsgHandle safeCryptMsgHandle, Stream sourceStream);

        /// <summary>
        /// Decrypt and encrypt counterparts with the same shape: a key handle, a source stream and
        /// a destination stream.
        /// </summary>
        void CryptDecryptProcessForStream(SafeKeyHandle exchangeHandler, Stream sourceStream, Stream destenyStream);
        void CryptEncryptProcessForStream(SafeKeyHandle hSessionKey, Stream sourceStream, Stream destenyStream);

        /// <summary>
        /// nameOfFunc and the similar string parameters name the operation in error messages.
        /// </summary>
        byte[] CryptExportKeySupport(SafeKeyHandle hKey, SafeKeyHandle hExpKey, CryptExportKeyBlobType dwBlobType, CryptExportKeyTypes dwFlags, string nameOfFunc);
        void CryptSetKeyParamSupport(SafeKeyHandle hKey, CryptGetKeyParamFlags dwParam, byte[] pbData, uint dwFlags, string nameOfValue);

        byte[] CryptGetKeyParamSupport(SafeKeyHandle hKey, CryptGetKeyParamFlags dwParam, int dwFlags, string nameOfPrametr);

        byte[] CryptMsgGetParamSupport(SafeCryptMsgHandle hMsg, CryptMsgParamType paramType, int index, string nameOfValue);
        /// <summary>
        /// dwFlags defaults to 0, so callers may pass only the provider handle and parameter id.
        /// </summary>
        byte[] CryptGetProvParamSupport(SafeCryptProvHandle hProv, uint dwParam, uint dwFlags = 0);
    }
}
