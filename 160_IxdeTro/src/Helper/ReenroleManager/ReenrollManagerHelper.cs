/*
 * Maps a provider category (CspType) to a native provider type and name, a key-pair algorithm id
 * and an ephemeral key algorithm id. It also extracts container names and wraps two native
 * provider calls. GetPublicKeyInfo and CopyProvParam both ask for a buffer size first and then
 * fill the buffer. Their failures, and unknown categories in the algorithm mappings, are logged
 * through LoggerHelper and thrown as IxdeTroException.
 */
using System;
using System.Runtime.InteropServices;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using NativeLibs.Interfaces.Handles;
using IxdeTro.Interface.Enums;
using IxdeTro.Interface.Exceptions;

namespace IxdeTro.Helper.ReenroleManager
{
    internal static class ReenrollManagerHelper
    {
        /// <summary>
        /// Returns the provider type number and name for a category; an unlisted category returns
        /// default, (0, null), instead of throwing.
        /// </summary>
        public static (int ProviderType, string ProviderName) TranslateCryptoProviderCategory(this CspType localCspType)
        {
            switch (localCspType)
            {
                case CspType.Gost2001:
                case CspType.__PROV_GOST_94_DH:
                    return (75, "Crypto-Pro GOST R 34.10-2001 Cryptographic Service Provider");
                case CspType.Gost2012_256:
                    return (80, "Crypto-Pro GOST R 34.10-2012 Cryptographic Service Provider");
                case CspType.Gost2012_512:
                    return (81, "Crypto-Pro GOST R 34.10-2012 Strong Cryptographic Service Provider");
                case CspType.__PROV_DH_SF:
                    return (2, "Infotecs Cryptographic Service Provider");
                case CspType.__PROV_GOST_2001_DH:
                    return (77, "Infotecs GOST 2012/512 Cryptographic Service Provider");
                case CspType.__PROV_GOST_2012_256:
                    return (78, "Infotecs GOST 2012/1024 Cryptographic Service Provider");
                default:
                    return default;
            }
        }

        /// <summary>
        /// Takes the part after the first "||" when one is present. "a||b" gives "b", and "a||b||c"
        /// also gives "b". "||b" gives "b" and "a||" gives "a", because empty pieces are dropped.
        /// Strings of two characters or fewer, such as "||" itself, are returned unchanged.
        /// </summary>
        public static string ParseContainerName(this string containerName)
        {
            if (containerName.Length > 2 && containerName.Contains("||"))
            {
                var arr = containerName.Split(new[] {"||"}, StringSplitOptions.RemoveEmptyEntries);
                containerName = arr.Length > 1 ? arr[1] : arr[0];
            }

            return containerName;
        }

        /// <summary>
        /// Exports the provider's public key info into a buffer from heapBlocks, first with a null
        /// pointer to get the size in cb and then into the buffer. The returned structure is a
        /// field-by-field copy whose pointers refer into that buffer, so heapBlocks must stay alive
        /// while the result is used.
        /// </summary>
        public static CERT_PUBLIC_KEY_INFO GetPublicKeyInfo(this ITxCryptoNativeApi cryptoNativeApi,
            SafeCryptProvHandle provider,
            SignHashHelper.HeapBlockRetainer heapBlocks, InternalInterfaces.ILoggerAdapter logger)
        {
            var msgError = "Не удалось получить открытый ключ";
            var cb = 0;
            var encodingType = 65537;
            // DangerousGetHandle does not add a reference, so provider must stay open across both
            // calls.
            if (!cryptoNativeApi.CryptExportPublicKeyInfo(provider.DangerousGetHandle(), 
                1,
                encodingType,
                IntPtr.Zero, ref cb))
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.ExportPublicKeyInfoIsFailed, msgError,
                    cryptoNativeApi.GetLastError), logger);
            var ptr = heapBlocks.Alloc(cb);
            if (!cryptoNativeApi.CryptExportPublicKeyInfo(provider.DangerousGetHandle(), 
                1,
                encodingType,
                ptr, ref cb))
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.ExportPublicKeyInfoIsFailed, msgError,
                    cryptoNativeApi.GetLastError), logger);

            return Marshal.PtrToStructure<CERT_PUBLIC_KEY_INFO>(ptr);
        }

        /// <summary>
        /// Returns the key-pair algorithm id for a category, grouping the categories as the hash
        /// and signature OID mappings in CertRequestHelper do; any other category throws a logged
        /// AlgorithmIsNotFound.
        /// </summary>
        public static int KeyAlgorithmByCryptoProviderCategory(this CspType localCspType, InternalInterfaces.ILoggerAdapter logger)
        {
            switch (localCspType)
            {
                case CspType.Gost2001:
                case CspType.__PROV_GOST_94_DH:
                case CspType.__PROV_DH_SF:
                    return 43557;
                case CspType.Gost2012_256:
                case CspType.__PROV_GOST_2001_DH:
                    return 43591;
                case CspType.Gost2012_512:
                case CspType.__PROV_GOST_2012_256:
                    return 43587;
                default:
                    throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.AlgorithmIsNotFound, "Не определен алгоритм ключевой пары", 0), logger);
            }
        }

        /// <summary>
        /// Unlike the key-pair mapping, the four categories in the second group share one ephemeral
        /// key id here; unlisted categories throw a logged AlgorithmIsNotFound.
        /// </summary>
        public static int ExchangeKeyAlgorithmByCryptoProviderCategory(this CspType localCspType, InternalInterfaces.ILoggerAdapter logger)
        {
            switch (localCspType)
            {
                case CspType.Gost2001:
                case CspType.__PROV_GOST_94_DH:
                case CspType.__PROV_DH_SF:
                    return 26143;
                case CspType.Gost2012_256:
                case CspType.__PROV_GOST_2001_DH:
                case CspType.Gost2012_512:
                case CspType.__PROV_GOST_2012_256:
                    return 26145;
                default:
                    throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.AlgorithmIsNotFound, "Не определен алгоритм эфемерного ключа", 0), logger);
            }
        }

        /// <summary>
        /// Copies one provider parameter from hProvSender to hProvResponder in three steps: size
        /// query, read into a buffer of that size, then set on the responder. Each step fails with
        /// its own error code and the native last error, and the responder is only changed after
        /// the read has succeeded.
        /// </summary>
        public static void CopyProvParam(this ITxCryptoNativeApi cryptoNativeApi,
            SafeCryptProvHandle hProvSender, SafeCryptProvHandle hProvResponder,
            CryptProvParam provParam, InternalInterfaces.ILoggerAdapter logger)
        {
            var retVal = 0;
            if (!cryptoNativeApi.CryptGetProvParam(hProvSender, provParam, IntPtr.Zero, ref retVal, 0))
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.CryptGetProvParamFailed, "Ошибка вычисления размера буфера",
                    cryptoNativeApi.GetLastError), logger);
            byte[] buf = new byte[retVal];
            if (!cryptoNativeApi.CryptGetProvParam(hProvSender, provParam, buf, ref retVal, 0))
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.CryptGetProvParamFailed, "Ошибка при копировании параметров контейнера",
                    cryptoNativeApi.GetLastError), logger);

            if (!cryptoNativeApi.CryptSetProvParam(hProvResponder, provParam, buf, 0))
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.CryptSetProvParamFailed, "Ошибка при установке параметров контейнера",
                    cryptoNativeApi.GetLastError), logger);
        }
    }
}
