/*
 * Computes GOST hashes through the crypto core one chunk at a time. CreateHash maps an algorithm
 * name to an algorithm id and provider type, acquires a verify-only provider context and builds
 * the hash object. AppendData feeds bytes in, and GetHashAndReset reads the value and replaces the
 * hash object with a fresh one on the same provider. The instance owns both handles and releases
 * them in Dispose.
 */
using System;
using System.Collections.Generic;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.Handles;
using NativeLibs.Interfaces.Init;
using IxdeTro.Helper;
using IxdeTro.Interface.Exceptions;
using IxdeTro.InternalInterfaces;

namespace IxdeTro.SignHashHelper.Hash
{
    /// <summary>
    /// Хэш ГОСТ Р 34.11, накапливаемый по частям в криптоядре.
    /// </summary>
    internal sealed class IncrementalHash : IDisposable
    {
        /// <summary>
        /// CryptoAPI parameter id for reading the hash value with CryptGetHashParam.
        /// </summary>
        private const int HP_HASHVAL = 2;

        /// <summary>
        /// Имя алгоритма: идентификатор алгоритма и тип провайдера, который его поддерживает.
        /// </summary>
        private static readonly Dictionary<string, (int AlgId, int ProvType)> Algorithms = new()
        {
            { "Gost3411", (0x801E, 75) },
            { "Gost3411_2012_256", (0x8021, 80) },
            { "Gost3411_2012_512", (0x8022, 81) }
        };

        private readonly ITxCryptoNativeApi _nativeApi;
        private readonly ILoggerAdapter _logger;
        private readonly SafeCryptProvHandle _provider;
        private readonly int _algId;
        /// <summary>
        /// Not readonly because GetHashAndReset swaps it for a new hash object after each result.
        /// </summary>
        private SafeHashHandle _hash;

        private IncrementalHash(ITxCryptoNativeApi nativeApi, SafeCryptProvHandle provider, int algId, ILoggerAdapter logger)
        {
            _nativeApi = nativeApi;
            _provider = provider;
            _algId = algId;
            _logger = logger;
            _hash = CreateHashObject();
        }

        public static IncrementalHash CreateHash(string algName, ITxCryptoTokenLogon tokenLogon, ILoggerAdapter logger)
        {
            // The dictionary uses the default comparer, so names match exactly and
            // case-sensitively; an unknown name fails before any native resource is taken.
            if (!Algorithms.TryGetValue(algName, out var alg))
                throw new TxArgumentException($"Неизвестный алгоритм хэширования [{algName}]").LogException(logger);

            var nativeApi = CryptoInit.NativeApi;
            var provider = new SafeCryptProvHandle();
            if (!nativeApi.CryptAcquireContext(ref provider, null, null, alg.ProvType,
                    CryptAcquireContextFlags.CRYPT_VERIFYCONTEXT, tokenLogon))
                throw new CryptoProviderNotFoundException(nativeApi.GetLastError).LogException(logger);

            // From here the provider handle is owned locally: if creating the hash object throws,
            // the handle is released before rethrowing.
            try
            {
                return new IncrementalHash(nativeApi, provider, alg.AlgId, logger);
            }
            catch
            {
                provider.Dispose();
                throw;
            }
        }

        public void AppendData(byte[] data, int offset, int count)
        {
            var block = data;
            // The native call hashes from the start of the buffer, so a non-zero offset copies the
            // range into a new array; for example offset 4, count 10 copies data[4..14]. With
            // offset 0 the original array is passed and only its first count bytes are hashed.
            if (offset != 0)
            {
                block = new byte[count];
                Buffer.BlockCopy(data, offset, block, 0, count);
            }

            if (!_nativeApi.CryptHashData(_hash, block, count, 0))
                throw new IxdeTroException(ErrorCodes.HASH_DATA_NATIVE_ERROR, "Ошибка при хэшировании данных",
                    _nativeApi.GetLastError).LogException(_logger);
        }

        /// <summary>
        /// Значение хэша накопленных данных; после него хэширование начинается заново.
        /// </summary>
        public byte[] GetHashAndReset()
        {
            var size = 0;
            // The first call passes a null buffer and only learns the size; for a 32-byte hash it
            // sets size to 32, and the second call fills a buffer of that length.
            if (!_nativeApi.CryptGetHashParam(_hash, HP_HASHVAL, null, ref size, 0))
                throw new IxdeTroException(ErrorCodes.HASH_NATIVE_ERROR, "Не удалось получить значение хэша",
                    _nativeApi.GetLastError).LogException(_logger);

            var value = new byte[size];
            if (!_nativeApi.CryptGetHashParam(_hash, HP_HASHVAL, value, ref size, 0))
                throw new IxdeTroException(ErrorCodes.HASH_NATIVE_ERROR, "Не удалось получить значение хэша",
                    _nativeApi.GetLastError).LogException(_logger);

            // Once its value is read, the native hash object is finalized and takes no more data,
            // so a new object is made to start hashing again.
            _hash.Dispose();
            _hash = CreateHashObject();
            return value;
        }

        private SafeHashHandle CreateHashObject()
        {
            // No key is passed, so this is a plain hash, not a keyed one.
            if (!_nativeApi.CryptCreateHash(_provider, _algId, SafeKeyHandle.InvalidHandle, 0, out var hash))
                throw new IxdeTroException(ErrorCodes.CannotCreateHashObject, "Не удалось создать объект хэширования",
                    _nativeApi.GetLastError).LogException(_logger);
            return hash;
        }

        public void Dispose()
        {
            // The hash is released before the provider context it was created from.
            _hash?.Dispose();
            _provider.Dispose();
        }
    }
}
