/*
 * Wraps an injected native crypto API for four jobs: turning streams into enveloped messages,
 * encrypting or decrypting streams block by block, checking certificates and their chains, and
 * reading key, message and provider parameters. Most stream routines read 4096-byte blocks and
 * mark a block final when the stream's Position reaches its Length after the read, so they need
 * streams that report both. Encrypt builds an unmanaged array of recipient pointers and opens an
 * encode message. The output callback from CreateStreamInfo writes into the destination, and
 * ProcessAllStreamByCryptMsgUpdate feeds in the source. Most native failures become exceptions
 * logged through LoggerHelper with GetLastError, while the Check methods return false instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using IxdeTro.Extensions;
using IxdeTro.Helper.Static;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Exceptions;
using IxdeTro.InternalInterfaces;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.CommonObject.CommonDelegate;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using NativeLibs.Interfaces.CommonObject.Enums;
using NativeLibs.Interfaces.Enums;
using NativeLibs.Interfaces.Handles;
using FILETIME = NativeLibs.Interfaces.CommonObject.CommonStructure.FILETIME;

namespace IxdeTro.Helper
{
    internal class CryptHelper : ICryptHelper
    {
        /// <summary>
        /// Every native call goes through this object, and its GetLastError is read right after a
        /// failing call, before any other native call is made.
        /// </summary>
        private readonly ITxCryptoNativeApi _cryptoNativeApi;
        /// <summary>
        /// Passed as the last argument to both chain-building calls below.
        /// </summary>
        private readonly ITxCryptoTokenLogon _tokenLogon;
        private readonly ILoggerAdapter _logger;

        public CryptHelper(ITxCryptoNativeApi cryptoNativeApi, ITxCryptoTokenLogon tokenLogon, ILoggerAdapter logger)
        {
            _cryptoNativeApi = cryptoNativeApi;
            _tokenLogon = tokenLogon;
            _logger = logger;
        }

        /// <summary>
        /// Throws if any certificate fails CheckCertificate; the message it gets names the
        /// certificate by its 1-based position, e.g. the third as 3. The source must report Length,
        /// because that value is declared to the message up front.
        /// </summary>
        public void Encrypt(Stream source, Stream dest, SafeCryptProvHandle provider, IList<X509Certificate2Tx> certs)
        {
            var pointerForCertsArray = IntPtr.Zero;
            try
            {
                // Allocates one pointer-sized slot per recipient; three certificates on a 64-bit
                // process give 3 * 8 = 24 bytes, freed in the finally block.
                pointerForCertsArray = Marshal.AllocHGlobal(Marshal.SizeOf<IntPtr>() * certs.Count);
                for (var i = 0; i < certs.Count; i++)
                {
                    certs[i].CheckCertificate($"сертификат {i + 1} из списка {nameof(certs)}", _logger);
                    // Slot i lies at base + i * pointer size, so on 64-bit the slot for i = 2 is
                    // at base + 16.
                    var pLink = new IntPtr(pointerForCertsArray.ToInt64() + Marshal.SizeOf<IntPtr>() * i);
                    // Stores the certificate's pCertInfo pointer in the slot; fDeleteOld is false
                    // because the slot holds no earlier structure to release.
                    Marshal.StructureToPtr(certs[i].GetCertContext().pCertInfo, pLink, false);
                }

                // The stream info declares the total content length and sends each encoded chunk
                // to dest through the callback.
                CMSG_STREAM_INFO sinfo = CreateStreamInfo(source.Length, dest);
                CMSG_ENVELOPED_ENCODE_INFO encInfo = new CMSG_ENVELOPED_ENCODE_INFO()
                {
                    ContentEncryptionAlgorithm = new CRYPT_ALGORITHM_IDENTIFIER()
                    {
                        pszObjId = "1.2.643.2.2.21"
                    },
                    hCryptProv = provider,
                    cRecipients = certs.Count,
                    rgpRecipients = pointerForCertsArray
                };

                // cbSize can only be set after the object exists because it is that object's
                // marshalled size; the native side reads it to know which layout it received.
                encInfo.cbSize = Marshal.SizeOf(encInfo);

                // A null inner-content identifier and the stream info make this a streaming
                // encode, so output arrives through the callback during the updates rather than
                // being fetched afterwards.
                var msgSafeKeyHandle = _cryptoNativeApi.CryptMsgOpenToEncode((uint)CertEncodingType.X509_ASN_ENCODING_GOST, 0, (uint)CryptMessageType.CMSG_ENVELOPED, ref encInfo, null, ref sinfo);
                if (msgSafeKeyHandle.IsInvalid)
                    throw LoggerHelper.LogException(new OpenMessageException(OpenMessageException.Direction.Encode, _cryptoNativeApi.GetLastError), _logger);

                // The handle is closed only after the last update, which carried the final flag.
                using (msgSafeKeyHandle)
                {
                    ProcessAllStreamByCryptMsgUpdate(msgSafeKeyHandle, source);
                }

                // The native side holds only a function pointer, so the callback delegate is
                // kept reachable until the message handle has been closed.
                GC.KeepAlive(sinfo.pfnStreamOutput);
            }
            finally
            {
                // If AllocHGlobal threw, the pointer is still Zero and nothing is freed.
                if (!pointerForCertsArray.Equals(IntPtr.Zero))
                {
                    Marshal.FreeHGlobal(pointerForCertsArray);
                }
            }
        }

        /// <summary>
        /// Builds a chain with no required usages (zero identifiers combined with AND). Returns
        /// true only when the chain's error status is exactly "no error" or exactly "bad key
        /// usage". Returns false if the chain cannot be built.
        /// </summary>
        public bool CheckChainForCert(IntPtr pcertPtr)
        {
            var enhUsage = new CERT_ENHKEY_USAGE
            {
                cUsageIdentifier = 0,
                rgpszUsageIdentifier = IntPtr.Zero
            };

            var certUsage = new CERT_USAGE_MATCH
            {
                dwType = (uint)CommonEnums.USAGE_MATCH_TYPE_AND,
                Usage = enhUsage
            };

            CERT_CHAIN_PARA pChainPara = new CERT_CHAIN_PARA
            {
                cbSize = Marshal.SizeOf(typeof(CERT_CHAIN_PARA)),
                RequestedUsage = certUsage
            };

            ChainContextHandle ppChainContext = default;
            // Zero arguments mirror CertGetCertificateChain's parameters: the default chain
            // engine, no explicit time, and no extra store.
            if (!_cryptoNativeApi.CertGetCertificateChain(IntPtr.Zero, pcertPtr, IntPtr.Zero, IntPtr.Zero, ref pChainPara, 1,
                IntPtr.Zero, ref ppChainContext, _tokenLogon))
            {
                return false;
            }

            // The chain context is released when this block ends, after its status has been read.
            using (ppChainContext)
            {
                var pChainContext = (CERT_CHAIN_CONTEXT)Marshal.PtrToStructure(ppChainContext.DangerousGetHandle(), typeof(CERT_CHAIN_CONTEXT));
                // The check compares for equality, so a status combining bad key usage with any
                // other bit matches neither value and yields false.
                if (pChainContext.dwErrorStatus != (uint)CommonEnums.CERT_TRUST_NO_ERROR && pChainContext.dwErrorStatus != (uint)CommonEnums.CERT_TRUST_IS_BAD_KEY_USAGE)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads one byte of intended key usage. Returns true only when the native call succeeds
        /// and that byte has the digital-signature bit set; a failed call or an unset bit both give
        /// false.
        /// </summary>
        public bool CheckCertForNotSignByHimSelft(IntPtr pCertInfo)
        {
            byte keyUsage = 0;
            if (!_cryptoNativeApi.CertGetIntendedKeyUsage((int)CertEncodingType.X509_ASN_ENCODING_GOST, pCertInfo,
                ref keyUsage, 1))
            {
                return false;
            }

            if ((keyUsage & (byte)CommonEnums.CERT_DIGITAL_SIGNATURE_KEY_USAGE) == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a certificate context from encoded bytes and throws if the handle is invalid; the
        /// caller owns and must dispose the returned handle.
        /// </summary>
        public SafeCertContextHandle CreateCertFromByteArray(byte[] inputBytes)
        {
            var retCert = _cryptoNativeApi.CertCreateCertificateContext(CertEncodingType.X509_ASN_ENCODING_GOST, inputBytes, inputBytes.Length);
            if (retCert.IsInvalid)
            {
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.CreateCert, $"При попытке создания сертификата из переданных данных произошла ошибка",
                    _cryptoNativeApi.GetLastError), _logger);
            }

            return retCert;
        }

        /// <summary>
        /// Returns whether the context carries a key-provider-info property. The first call, with a
        /// null buffer, only gets the size; the filled buffer is then discarded, so only the
        /// success of the second call matters.
        /// </summary>
        public bool CertCheckPrivateKey(IntPtr pcertPtr)
        {
            var cbData = 0;
            if (!_cryptoNativeApi.CertGetCertificateContextProperty(pcertPtr, (int)CommonEnums.CERT_KEY_PROV_INFO_PROP_ID,
                null, ref cbData))
            {
                return false;
            }

            var buffer = new byte[cbData];
            return _cryptoNativeApi.CertGetCertificateContextProperty(pcertPtr, (int)CommonEnums.CERT_KEY_PROV_INFO_PROP_ID,
                buffer, ref cbData);
        }

        /// <summary>
        /// Returns false without calling the native side when nothing is read, which is how looping
        /// callers detect the end. A 10000-byte stream gives blocks of 4096, 4096 and 1808, and
        /// only the third is marked final. For an 8192-byte stream the second block is final and
        /// the next read returns 0.
        /// </summary>
        public bool ProcessNextOneBlockOfData(SafeCryptMsgHandle msgSafeKeyHandle, Stream sourceStream)
        {
            var currentPacket = new byte[4096];
            var readedBytesFromStream = sourceStream.Read(currentPacket, 0, currentPacket.Length);
            if (readedBytesFromStream <= 0)
            {
                return false;
            }

            var finalBuffer = sourceStream.Position == sourceStream.Length;
            // Pinning keeps the array at a fixed address while native code reads it; the finally
            // block unpins it even when the update throws.
            var pinnedPacket = GCHandle.Alloc(currentPacket, GCHandleType.Pinned);
            try
            {
                if (!_cryptoNativeApi.CryptMsgUpdate(msgSafeKeyHandle, pinnedPacket.AddrOfPinnedObject(),
                    readedBytesFromStream, finalBuffer))
                {
                    throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.WorkingDataError, $"Ошибка при работе с данными",
                        _cryptoNativeApi.GetLastError), _logger);
                }
            }
            finally
            {
                pinnedPacket.Free();
            }

            return true;
        }

        /// <summary>
        /// Feeds the message one block at a time and, after each block, asks for the inner content
        /// identifier. One specific error code means "not available yet" and the loop continues;
        /// any other error is wrapped and thrown. Returns false if the stream ends first. On
        /// success the stream stays just past the block that made the value available, so the rest
        /// can be fed afterwards.
        /// </summary>
        public bool TryFindAlgoritmForMessage(SafeCryptMsgHandle safeCryptMsgHandle, Stream sourceStream)
        {
            var algoritmFinded = false;
            while (sourceStream.Position != sourceStream.Length)
            {
                if (!ProcessNextOneBlockOfData(safeCryptMsgHandle, sourceStream))
                    break;

                try
                {
                    // The returned bytes are ignored; the call only tests whether the value can be
                    // read yet.
                    CryptMsgGetParamSupport(safeCryptMsgHandle, CryptMsgParamType.InnerContentObjId, 0, " используемый алгоритм");
                    algoritmFinded = true;
                    break;
                }
                catch (IxdeTroException ex)
                {
                    // Only this one error code keeps the search going; every other code aborts it.
                    if (ex.CryptoErrorCode != -2146889712)
                    {
                        throw LoggerHelper.LogException(new IxdeTroException(ex, ErrorCodes.ErrorLoadingUsedAlgoritm, "Не удалось загрузить используемый алгоритм", ex.CryptoErrorCode), _logger);
                    }
                }
            }

            return algoritmFinded;
        }

        /// <summary>
        /// Rewinds a seekable source, then decrypts in place. returnedLength goes in as the number
        /// of bytes read and comes back as the plaintext length, which may be shorter on the final
        /// block. Passing an invalid hash handle means no hash is updated.
        /// </summary>
        public void CryptDecryptProcessForStream(SafeKeyHandle exchangeHandler, Stream sourceStream, Stream destenyStream)
        {
            if (sourceStream.CanSeek)
                sourceStream.Position = 0;

            var buffer = new byte[4096];
            int readed;
            while ((readed = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                var returnedLength = readed;
                var finalBuffer = sourceStream.Position == sourceStream.Length;
                if (!_cryptoNativeApi.CryptDecrypt(exchangeHandler, SafeKeyHandle.InvalidHandle, finalBuffer, 0,
                    buffer, ref returnedLength))
                {
                    throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.DecryptingData, $"Ошибка при расшифровании данных", _cryptoNativeApi.GetLastError), _logger);
                }

                destenyStream.Write(buffer, 0, returnedLength);
            }
        }
        /// <summary>
        /// Unlike decryption, this does not rewind and starts at the source's current position.
        /// Each block is encrypted in place; returnedLength goes in as the plaintext length and
        /// comes back as the ciphertext length, with buffer.Length passed as the capacity.
        /// </summary>
        public void CryptEncryptProcessForStream(SafeKeyHandle hSessionKey, Stream sourceStream, Stream destenyStream)
        {
            var buffer = new byte[4096];
            int readed;
            while ((readed = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                var returnedLength = readed;
                var finalBuffer = sourceStream.Position == sourceStream.Length;
                if (!_cryptoNativeApi.CryptEncrypt(hSessionKey, SafeKeyHandle.InvalidHandle, finalBuffer, 0,
                    buffer, ref returnedLength, buffer.Length))
                {
                    throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.EncryptingData, $"Ошибка при шифровании данных", _cryptoNativeApi.GetLastError), _logger);
                }

                destenyStream.Write(buffer, 0, returnedLength);
            }
        }

        /// <summary>
        /// Uses two calls: the first, with a null buffer, gets the blob size, and the second fills
        /// an array of exactly that size. nameOf only goes into the error message, and both
        /// failures report the same error code.
        /// </summary>
        public byte[] CryptExportKeySupport(SafeKeyHandle hKey, SafeKeyHandle hExpKey, CryptExportKeyBlobType dwBlobType,
            CryptExportKeyTypes dwFlags, string nameOf)
        {
            int sizeOfData = 0;
            if (!_cryptoNativeApi.CryptExportKey(hKey, hExpKey, dwBlobType, dwFlags, null, ref sizeOfData))
            {
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.ExportToCryptoProModule, $"Не удалось экспортировать {nameOf}",
                    _cryptoNativeApi.GetLastError), _logger);
            }

            var keyBlock = new byte[sizeOfData];

            if (!_cryptoNativeApi.CryptExportKey(hKey, hExpKey, dwBlobType, dwFlags, keyBlock, ref sizeOfData))
            {
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.ExportToCryptoProModule,
                    $"Не удалось экспортировать {nameOf}", _cryptoNativeApi.GetLastError), _logger);
            }

            return keyBlock;
        }

        /// <summary>
        /// Thin wrapper that turns a false result into a logged exception naming the parameter.
        /// </summary>
        public void CryptSetKeyParamSupport(SafeKeyHandle hKey, CryptGetKeyParamFlags dwParam, byte[] pbData, uint dwFlags, string nameOfParametr)
        {
            if (!_cryptoNativeApi.CryptSetKeyParam(hKey, dwParam, pbData, dwFlags))
            {
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.SetKeyParameters, $"Не удалось установить {nameOfParametr}",
                                                        _cryptoNativeApi.GetLastError), _logger);
            }
        }

        /// <summary>
        /// Uses the same size-then-fill pattern as the export, with the flags passed unchanged to
        /// both calls.
        /// </summary>
        public byte[] CryptGetKeyParamSupport(SafeKeyHandle hKey, CryptGetKeyParamFlags dwParam, int dwFlags, string nameOfPrametr)
        {
            int sizeOfData = 0;
            if (!_cryptoNativeApi.CryptGetKeyParam(hKey, dwParam, null, ref sizeOfData, dwFlags))
            {
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.GettingKeySettings, $"Не удалось получить {nameOfPrametr}",
                    _cryptoNativeApi.GetLastError), _logger);
            }

            var megKeyData = new byte[sizeOfData];
            if (!_cryptoNativeApi.CryptGetKeyParam(hKey, dwParam, megKeyData, ref sizeOfData, dwFlags))
            {
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.GettingKeySettings, $"Не удалось получить {nameOfPrametr}",
                    _cryptoNativeApi.GetLastError), _logger);
            }

            return megKeyData;
        }
        /// <summary>
        /// Size-then-fill read of a message parameter; dwIndex selects the element for multi-valued
        /// parameters.
        /// </summary>
        public byte[] CryptMsgGetParamSupport(SafeCryptMsgHandle hCryptMsg, CryptMsgParamType dwParamType, int dwIndex, string nameOfForError)
        {
            int sizeOfData = 0;
            if (!_cryptoNativeApi.CryptMsgGetParam(hCryptMsg, dwParamType, dwIndex, null, ref sizeOfData))
            {
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.WorkingWithMessage,
                      $"Не удалось получить данные о {nameOfForError}",
                      _cryptoNativeApi.GetLastError), _logger);
            }
            var dataBuffer = new byte[sizeOfData];

            if (!_cryptoNativeApi.CryptMsgGetParam(hCryptMsg, dwParamType, dwIndex, dataBuffer, ref sizeOfData))
            {
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.WorkingWithMessage,
                      $"Не удалось получить данные о {nameOfForError}",
                      _cryptoNativeApi.GetLastError), _logger);
            }

            return dataBuffer;
        }

        /// <summary>
        /// Makes a single call into a buffer of CommonConst.DWORD_BYTES bytes with no size probe,
        /// so it serves only parameters that fit in that size. The returned array keeps its full
        /// length whatever count the call writes back.
        /// </summary>
        public byte[] CryptGetProvParamSupport(SafeCryptProvHandle hProv, uint dwParam, uint dwFlags)
        {
            uint numOfBytes = CommonConst.DWORD_BYTES;
            byte[] data = new byte[numOfBytes];
            if (!_cryptoNativeApi.CryptGetProvParam(hProv, dwParam, data, ref numOfBytes, dwFlags))
            {
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.GettingKeySettings,
                      $"Не удалось получить параметр криптопровайдера ({dwParam})",
                      _cryptoNativeApi.GetLastError), _logger);
            }

            return data;
        }

        /// <summary>
        /// cbContent is a uint, so the length is truncated by the cast; a length above 4294967295
        /// bytes wraps.
        /// </summary>
        public CMSG_STREAM_INFO CreateStreamInfo(long sourceStreamLength, Stream destenyStream)
        {
            var cmsgStreamInfo = new CMSG_STREAM_INFO();
            {
                cmsgStreamInfo.cbContent = (uint)sourceStreamLength;
                // Copies each native chunk into a new managed array and writes it to the
                // destination. A null data pointer is skipped. Returning true every time lets the
                // native side continue.
                cmsgStreamInfo.pfnStreamOutput = new StreamOutputCallbackDelegate((pvArg, pbDataCallBack, cbData, fFinal) =>
                {
                    if (pbDataCallBack.Equals(IntPtr.Zero))
                        return true;

                    if (destenyStream != null)
                    {
                        var buff = new byte[cbData];
                        Marshal.Copy(pbDataCallBack, buff, 0, cbData);
                        destenyStream.Write(buff, 0, cbData);
                        // Clearing the captured variable after the final chunk makes later
                        // callbacks write nothing; the caller's stream variable is not affected.
                        if (fFinal)
                            destenyStream = null;
                    }
                    return true;
                });
                // No context argument is used, because the destination travels in the closure.
                cmsgStreamInfo.pvArg = IntPtr.Zero;
            };

            return cmsgStreamInfo;
        }

        /// <summary>
        /// Loops until the source yields no bytes; an empty source therefore makes no update call
        /// at all.
        /// </summary>
        public void ProcessAllStreamByCryptMsgUpdate(SafeCryptMsgHandle cryptMsgHandle, Stream sourceStream)
        {
            while (ProcessNextOneBlockOfData(cryptMsgHandle, sourceStream))
            {
            }
        }

        /// <summary>
        /// Accepts Zero and does nothing for it, so callers may pass an unset pointer.
        /// </summary>
        public void FreeCertContext(IntPtr certPtr)
        {
            if (!certPtr.Equals(IntPtr.Zero))
                _cryptoNativeApi.CertFreeCertificateContext(certPtr);
        }

        /// <summary>
        /// Uses a size query and then a fill into unmanaged memory. Produces text such as "oid1;
        /// oid2; " with a trailing separator. A failed or zero-size query gives an empty string,
        /// and any exception also gives an empty string.
        /// </summary>
        public string GetCertEkuInfoByCertContextPtr(IntPtr pCertInfo)
        {
            try
            {
                var ekuInfo = new StringBuilder();
                bool hresult = _cryptoNativeApi.CertGetEnhancedKeyUsage(pCertInfo, 0, IntPtr.Zero, out int pUsageSize);

                if (hresult && pUsageSize != 0)
                {
                    IntPtr pUsage = Marshal.AllocHGlobal(pUsageSize);
                    try
                    {
                        hresult = _cryptoNativeApi.CertGetEnhancedKeyUsage(pCertInfo, 0, pUsage, out pUsageSize);
                        if (hresult)
                        {
                            CERT_ENHKEY_USAGE usage = Marshal.PtrToStructure<CERT_ENHKEY_USAGE>(pUsage);
                            IntPtr eAp = usage.rgpszUsageIdentifier;
                            for (var n = 0; n < (long)(ulong)usage.cUsageIdentifier; n++)
                            {
                                // Identifier n's pointer sits at offset n * pointer size in the
                                // array, and each one points to an ANSI string.
                                IntPtr appPolicy = Marshal.ReadIntPtr(eAp, n * Marshal.SizeOf(eAp));
                                ekuInfo.Append(Marshal.PtrToStringAnsi(appPolicy) + "; ");
                            }
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(pUsage);
                    }
                }

                return ekuInfo.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds the chain at the current time, using only cached revocation data, and passes the
        /// context of the first simple chain's last element to the callback. The pointer is valid
        /// only during the callback, because the chain is released afterwards. Exceptions,
        /// including those thrown by the callback, are logged and swallowed.
        /// </summary>
        public void MakeRootCertAction(IntPtr certInf, System.Action<IntPtr> rootCertAction)
        {
            try
            {
                var enhUsage = new CERT_ENHKEY_USAGE
                {
                    cUsageIdentifier = 0,
                    rgpszUsageIdentifier = IntPtr.Zero
                };
                var certUsage = new CERT_USAGE_MATCH
                {
                    dwType = (uint)CommonEnums.USAGE_MATCH_TYPE_AND,
                    Usage = enhUsage
                };
                CERT_CHAIN_PARA pChainPara = new CERT_CHAIN_PARA
                {
                    cbSize = Marshal.SizeOf(typeof(CERT_CHAIN_PARA)),
                    RequestedUsage = certUsage
                };
                var dateNow = new FILETIME();
                // Splits the 64-bit UTC file time into two halves: 0x01D0000000000005 gives a high
                // part of 0x01D00000 and a low part of 5. The int casts keep the bit pattern even
                // where the value turns negative.
                long date = DateTime.Now.ToFileTimeUtc();
                dateNow.dwLowDateTime = (int)(date & 0xFFFFFFFF);
                dateNow.dwHighDateTime = (int)(date >> 32);
                using (var pTime = new SafeLocalAllocHandle(Marshal.SizeOf<FILETIME>(dateNow)))
                {
                    IntPtr ppTime = pTime.DangerousGetHandle();
                    ChainContextHandle ppChainContextHandle = default;
                    // Получение цепочки сертификатов
                    if (!_cryptoNativeApi.CertGetCertificateChain(IntPtr.Zero, certInf, ppTime,
                        IntPtr.Zero, ref pChainPara, CommonConst.CERT_CHAIN_REVOCATION_CHECK_CACHE_ONLY, IntPtr.Zero,
                        ref ppChainContextHandle, _tokenLogon))
                    {
                        // A failed build or an invalid handle ends the method without calling the
                        // callback.
                        return;
                    }
                    if (ppChainContextHandle.IsInvalid)
                        return;

                    unsafe
                    {
                        using (ppChainContextHandle)
                        {
                            var pChainContext = (CERT_CHAIN_CONTEXTUnsafe*)ppChainContextHandle.DangerousGetHandle();

                            // rgpChain[0] is the first simple chain; its elements run from the end
                            // certificate toward the root, so with three elements index 2 is the
                            // last.
                            var pCertSimpleChain0 = (CERT_SIMPLE_CHAINUnsafe*)pChainContext->rgpChain[0];

                            var rootChainItem = (CERT_CHAIN_ELEMENT*)pCertSimpleChain0->rgpElement[pCertSimpleChain0->cElement - 1];
                            rootCertAction(rootChainItem->pCertContext);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged, and the method returns normally instead of rethrowing.
                LoggerHelper.LogException(ex, _logger);
            }
        }
    }
}
