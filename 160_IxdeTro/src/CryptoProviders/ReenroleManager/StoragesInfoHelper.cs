/*
 * Builds the list of key storages the reenrollment code can offer, drawing on two sources.
 * AddTokenStorages reads the native token list with a size-then-fill call pair and adds one Token
 * entry per token. AddStoragesForCspType gets a provider's readers from EnumerateReaders and
 * probes each one by creating a throwaway keyset under a fresh GUID name. The outcome of that
 * create decides HasSpace, the unique container name the provider reports decides the storage
 * type, and a keyset that was created is deleted again. Both public methods only append to the
 * caller's list.
 */
using System;
using System.Collections.Generic;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.Handles;
using IxdeTro.Extensions;
using IxdeTro.Helper.ReenroleManager;
using IxdeTro.Helper.Static;
using IxdeTro.Interface.Enums;
using IxdeTro.Model;
using IxdeTro.Model.ReenroleManager;
using Storages = NativeLibs.Interfaces.CommonObject.CommonStructure.Storages;
using NativeStorageInfo = NativeLibs.Interfaces.CommonObject.CommonStructure.StorageInfo;


namespace IxdeTro.CryptoProviders.ReenroleManager
{
    internal class StoragesInfoHelper
    {
        /// <summary>
        /// Each probe call ORs CryptSilent with either CryptNewKeyset (create the probe keyset) or
        /// CryptDeleteKeyset (remove it), so the provider is asked to do this without showing any
        /// UI.
        /// </summary>
        private const uint CryptNewKeyset = 0x8;
        private const uint CryptDeleteKeyset = 0x10;
        private const uint CryptSilent = 0x40;
        /// <summary>
        /// unchecked turns the HRESULT into the negative int that GetLastError is compared against;
        /// a create failure with this code keeps the reader in the list as full instead of skipping
        /// it.
        /// </summary>
        private const int NteTokenKeysetStorageFull = unchecked((int)0x80090023);

        private readonly ITxCryptoNativeApi _cryptoNativeApi;
        private readonly ITxCryptoTokenLogon _tokenLogon;

        public StoragesInfoHelper(ITxCryptoNativeApi cryptoNativeApi, ITxCryptoTokenLogon tokenLogon)
        {
            _cryptoNativeApi = cryptoNativeApi;
            _tokenLogon = tokenLogon;
        }

        /// <summary>
        /// ?????????? TokenStorage
        /// </summary>
        /// <param name="listStorages">??? ?????? ??????????? ?????????</param>
        public void AddTokenStorages(List<StorageInfo> listStorages)
        {
            // The first call passes a null buffer so that bufLen only receives the needed size,
            // and the second call fills a buffer of that size; a failed or zero-size query adds
            // nothing.
            int bufLen = 0;
            if (_cryptoNativeApi.GetTokenStorages(IntPtr.Zero, ref bufLen) && (bufLen > 0))
            {
                var ptrBuf = new SafeLocalAllocHandle(bufLen);
                if (_cryptoNativeApi.GetTokenStorages(ptrBuf.DangerousGetHandle(), ref bufLen))
                {
                    // The buffer starts with a Storages header whose StorageInfo pointer and Count
                    // describe an unmanaged array, which is then copied into managed
                    // NativeStorageInfo structs.
                    var storages = (Storages)System.Runtime.InteropServices.Marshal.PtrToStructure(ptrBuf.DangerousGetHandle(), typeof(Storages));
                    if (storages.Count > 0)
                    {
                        CertHelper.MarshalUnmanagedArray2Struct(storages.StorageInfo, storages.Count, out NativeStorageInfo[] stInfos);
                        foreach (var st in stInfos)
                        {
                            // Token entries are marked HasSpace without any probe and carry the
                            // slot and token type later used to open the token.
                            listStorages.Add(new StorageInfo
                            {
                                Name = st.TokenName.ToStringUtf8(),
                                Type = (int)CspType.Token,
                                HasSpace = true,
                                TokenInfo = new TokenInfo
                                {
                                    SlotId = st.TokenInfo.SlotId,
                                    TokenType = st.TokenInfo.TokenType
                                }
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ?????????? ???????????? ????? ??????????? ???????????? ??????????? ???????????? 
        /// </summary>
        /// <param name="listStorages">??? ?????? ??????????? ?????????</param>
        /// <param name="localCspType">??? ??????????? ???????????? (??? ? ??????????? ???????????? ??????????? ???????????)</param>
        public void AddStoragesForCspType(List<StorageInfo> listStorages, CspType localCspType)
        {
            // ???? ??????? ???? ??? ???? ????????? ???????????
            var (providerType, providerName) = ReenrollManagerHelper.TranslateCryptoProviderCategory(localCspType);
            // A null result means the provider context or the size query failed; the method then
            // adds nothing instead of throwing.
            var olReaders = EnumerateReaders(providerType, providerName);
            if (olReaders == null)
                return;
            foreach (var localReaderName in olReaders)
            {
                // The C# literal yields a \\.\ prefix, so reader R gets probe container
                // \\.\R\{guid}; the fresh GUID keeps the probe from hitting an existing container.
                var storageName = "\\\\.\\" + localReaderName + "\\" + Guid.NewGuid();
                var temporaryStorage = new StorageInfo { HasSpace = true, Name = localReaderName };
                if (!_cryptoNativeApi.CryptAcquireContext(out SafeCryptProvHandle hProv,
                    storageName,
                    providerName,
                    providerType,
                    CryptSilent | CryptNewKeyset,
                    _tokenLogon))
                {
                    // Only the storage-full error keeps the reader, with HasSpace false; any other
                    // failure skips it via continue, so it is neither listed nor deleted.
                    switch (_cryptoNativeApi.GetLastError)
                    {
                        case NteTokenKeysetStorageFull:
                            temporaryStorage.HasSpace = false;
                            break;
                        default:
                            continue;
                    }
                }
                using (hProv)
                {
                    // ?????? ??????? ?? ??????? ????????????
                    int pdSize = 1000;
                    var szProviderType = new System.Text.StringBuilder(1000);
                    _cryptoNativeApi.CryptGetProvParam(hProv,
                        CryptProvParam.UNIQUE_CONTAINER,
                        szProviderType,
                        ref pdSize,
                        0);

                    var cryptoProviderName = szProviderType.ToString();

                    // An empty name counts as SmartCard only when the keyset was full; any
                    // unmatched name leaves Type unassigned.
                    if (cryptoProviderName.StartsWith("FAT12"))
                        temporaryStorage.Type = (int)CspType.Disk;
                    else if (cryptoProviderName.StartsWith("DS"))
                        temporaryStorage.Type = (int)CspType.Ds;
                    else if (cryptoProviderName.StartsWith("REGISTRY"))
                        temporaryStorage.Type = (int)CspType.Registry;
                    else if (cryptoProviderName.StartsWith("HDIMAGE"))
                        temporaryStorage.Type = (int)CspType.Directory;
                    else if (cryptoProviderName.StartsWith("SCARD"))
                        temporaryStorage.Type = (int)CspType.SmartCard;
                    else if (cryptoProviderName == "" && !temporaryStorage.HasSpace)
                        temporaryStorage.Type = (int)CspType.SmartCard;

                    // For disk storages the reader name from index 6 on is used as a drive letter:
                    // a 7-character name ending in E gives root E:\ and its volume label. Names of
                    // 6 characters or fewer get no label.
                    if (temporaryStorage.Type == (int)CspType.Disk && temporaryStorage.Name.Length > 6)
                    {
                        var fi = new System.IO.FileInfo(temporaryStorage.Name.Substring(6) + ":\\");
                        temporaryStorage.VolumeLabel = new System.IO.DriveInfo(
                            System.IO.Path.GetPathRoot(fi.FullName)).VolumeLabel;
                    }
                    listStorages.Add(temporaryStorage);
                }
                // HasSpace is still true only when the create call succeeded, so only a probe
                // keyset that was actually made is deleted; the delete result is not checked.
                if (temporaryStorage.HasSpace)
                {
                    _cryptoNativeApi.CryptAcquireContext(out SafeCryptProvHandle hDelete,
                        storageName,
                        providerName,
                        providerType,
                        CryptSilent | CryptDeleteKeyset,
                        _tokenLogon);
                    hDelete?.Dispose();
                }
            }
        }

        /// <summary>
        /// ?????????? ???? ??????????????? ?? ???????? ????
        /// </summary>
        private IEnumerable<string> EnumerateReaders(int providerType, string providerName)
        {
            var daReaders = new List<string>();

            // The first READER_NAMES query uses firstReaderFlags and every later one
            // nextReaderFlags, so each call returns the next reader until a call fails and ends
            // the loop.
            const int firstReaderFlags = 33;
            const int nextReaderFlags = 32;
            var reader = firstReaderFlags;

            var hProv = new SafeCryptProvHandle();
            if (!_cryptoNativeApi.CryptAcquireContext(ref hProv,
                null,
                providerName,
                providerType,
                CryptAcquireContextFlags.VerifyContext,
                _tokenLogon))
            {
                return null;
            }
            using (hProv)
            {
                // ???????? ?? ???-?? ???????????
                var dwReaderLen = 0;
                if (!_cryptoNativeApi.CryptGetProvParam(hProv,
                    CryptProvParam.READER_NAMES,
                    IntPtr.Zero,
                    ref dwReaderLen,
                    reader))
                {
                    return null;
                }
                // ?????? ?? ???????? ????? ??????????
                var msz = new byte[dwReaderLen];
                while (_cryptoNativeApi.CryptGetProvParam(hProv,
                    CryptProvParam.READER_NAMES,
                    msz,
                    ref dwReaderLen,
                    reader))
                {
                    // The reader name is the second NUL-terminated string in the result. For bytes
                    // A\0B\0 the start index is 2, the end index 3, and B is added.
                    var startIndex = FindStringEnd(msz, 0) + 1;
                    var endIndex = FindStringEnd(msz, startIndex);
                    daReaders.Add(System.Text.Encoding.ASCII.GetString(msz, startIndex, endIndex - startIndex));
                    // The call overwrites dwReaderLen with the actual length, so it is restored to
                    // the full buffer size; clearing stops a shorter next result from picking up
                    // stale bytes.
                    Array.Clear(msz, 0, msz.Length);
                    dwReaderLen = msz.Length;
                    reader = nextReaderFlags;
                }
                return daReaders;
            }
        }

        /// <summary>
        /// Returns the index of the first zero byte at or after startInd and depends on the buffer
        /// holding one.
        /// </summary>
        private static int FindStringEnd(byte[] str, int startInd)
        {
            var end = startInd;
            while (str[end] != '\0') end++;
            return end;
        }
    }
}
