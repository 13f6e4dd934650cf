/*
 * Computes GOST hashes, either in one pass over a stream or incrementally across several calls.
 * The incremental path starts with InitHashByBlock, which creates an IncrementalHash for a
 * supported algorithm and stores it in the injected memory cache under a new Guid, paired with the
 * algorithm code. HashBlockData appends stream contents to that hash, GetHash or GetHashAboutBlock
 * returns the result, and ReleaseBlockHashObject removes the entry and disposes the hash. Callers
 * must keep the Guid, since every later call finds the state only through the cache. Failures are
 * logged and rethrown as IxdeTroException with a hash error code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Extensions.Caching.Memory;
using NativeLibs.Interfaces;
using IxdeTro.Delegates;
using IxdeTro.Helper;
using IxdeTro.Helper.Static;
using IxdeTro.Interface;
using IxdeTro.Interface.Enums;
using IxdeTro.Interface.Exceptions;
using IxdeTro.InternalInterfaces;
using IxdeTro.SignHashHelper.Hash;

namespace IxdeTro.CryptoProviders
{
    /// <inheritdoc />
    internal class IxdeTroHash : IIxdeTroHash, IDisposable
    {
        private readonly ITxCryptoTokenLogon _tokenLogon;

        /// <summary>
        /// Holds every in-progress block hash started by this object, keyed by the Guid returned
        /// from InitHashByBlock.
        /// </summary>
        private readonly IMemoryCache _memoryCache;
        private readonly ILoggerAdapter _logger;

        public IxdeTroHash(IMemoryCache memoryCache, ITxCryptoTokenLogon tokenLogon, ILoggerAdapter logger)
        {
            _tokenLogon = tokenLogon;
            _memoryCache = memoryCache;
            _logger = logger;
        }

        /// <summary>
        /// Builds a new map on each call. Its keys are the only algorithms InitHashByBlock accepts.
        /// </summary>
        private Dictionary<int, string> GetHashNames() => new ()
        {
            { (int)HashAlgorithm.GOST3411, "Gost3411" },
            { (int)HashAlgorithm.GOST3411_2012_256, "Gost3411_2012_256" },
            { (int)HashAlgorithm.GOST3411_2012_512, "Gost3411_2012_512" },
        };

        /// <inheritdoc />
        public Guid InitHashByBlock(HashAlgorithm hshAlg)
        {
            var mapper = GetHashNames();
            // An unsupported code is rejected before the try, so it surfaces as
            // TxArgumentException and is not wrapped with HASH_NATIVE_ERROR.
            if (!mapper.ContainsKey((int)hshAlg))
            {
                throw LoggerHelper.LogException(
                    new TxArgumentException($"Неизвестный код типа хеш алгоритама [{hshAlg}]"), _logger);
            }
            
            
            try
            {
                var id = Guid.NewGuid();

                // The cached value is a pair of algorithm code and hash object. The readers below
                // request exactly KeyValuePair<int, IncrementalHash>, so a value of any other type
                // under the Guid would look to them like a missing entry.
                KeyValuePair<int, IncrementalHash> info =
                    new((int)hshAlg, IncrementalHash.CreateHash(mapper[(int)hshAlg], _tokenLogon, _logger));
                // The eviction callback runs whenever the entry leaves the cache, whether by
                // sliding expiry or by an explicit Remove.
                _memoryCache.Set(id, info, new MemoryCacheEntryOptions()
                {
                    PostEvictionCallbacks = { new PostEvictionCallbackRegistration { EvictionCallback = CacheDelegates.OnRemovalCallBack } },
                    // сброс на пустое значение, если оно не обновляется за указанный после добавления период
                    SlidingExpiration = TimeSpan.FromHours(3)
                });
                return id;
            }
            catch (Exception e)
            {
                throw LoggerHelper.LogException(new IxdeTroException(e, ErrorCodes.HASH_NATIVE_ERROR,
                    $"Ошибка при инициализации хэширования [{e}]"), _logger);
            }
        }

        /// <inheritdoc />
        public bool HashBlockData(Guid idBlockHash, Stream dataToAppendInHash)
        {
            try
            {
                // An unknown or expired Guid makes this method return false instead of throwing,
                // unlike the GetHash and release methods.
                if (_memoryCache.TryGetValue(idBlockHash, out KeyValuePair<int, IncrementalHash> info))
                {
                    // Reads from the stream's current position, without rewinding, in blocks of up
                    // to 4096 bytes until Read returns 0. A 10000-byte stream read in full blocks
                    // is appended as 4096, 4096 and 1808 bytes.
                    while (true)
                    {
                        var block = new byte[4096];
                        int count = dataToAppendInHash.Read(block, 0, block.Length);
                        if (count == 0)
                            break;
                        info.Value.AppendData(block, 0, count);
                    }

                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                throw LoggerHelper.LogException(new IxdeTroException(e, ErrorCodes.HASH_DATA_NATIVE_ERROR,
                    $"Ошибка при дополнении данных при хешировании [{e}]"), _logger);
            }
        }

        /// <inheritdoc />
        public byte[] GetHash(Guid idBlockHash)
        {
            return GetHashAboutBlock(idBlockHash, false);
        }

        /// <inheritdoc />
        public byte[] GetHashAboutBlock(Guid idBlockHash, bool releaseBlockHash)
        {
            try
            {
                // When releaseBlockHash is false the entry stays cached, and later HashBlockData
                // calls with the same Guid keep using this hash object.
                if (_memoryCache.TryGetValue(idBlockHash, out KeyValuePair<int, IncrementalHash> info))
                {
                    var result = info.Value.GetHashAndReset();
                    if (releaseBlockHash)
                        _memoryCache.Remove(idBlockHash);
                    return result;
                }
                // This is thrown inside the try, so callers see a IxdeTroException with
                // HASH_DATA_NATIVE_ERROR and this exception as its inner one.
                throw LoggerHelper.LogException(new TxArgumentException($"Данные по заданному id не найдены [{idBlockHash}]"), _logger);
            }
            catch (Exception e)
            {
                throw LoggerHelper.LogException(new IxdeTroException(e, ErrorCodes.HASH_DATA_NATIVE_ERROR,
                    $"Ошибка при получении данных при хешировании [{e}]"), _logger);
            }
        }

        /// <inheritdoc />
        public byte[] GetHash(Guid idBlockHash, bool releaseBlockHash)
        {
            return GetHashAboutBlock(idBlockHash, releaseBlockHash);
        }

        /// <summary>
        /// Removes the entry and then disposes its hash object. An unknown Guid throws
        /// TxArgumentException inside the try, so callers receive it wrapped in IxdeTroException
        /// with HASH_DATA_NATIVE_ERROR.
        /// </summary>
        public bool ReleaseBlockHashObject(Guid idBlockHash)
        {
            try
            {
                if (_memoryCache.TryGetValue(idBlockHash, out KeyValuePair<int, IncrementalHash> info))
                {
                    _memoryCache.Remove(idBlockHash);
                    info.Value?.Dispose();
                    return true;
                }
                throw LoggerHelper.LogException(new TxArgumentException($"Данные по заданному id не найдены [{idBlockHash}]"), _logger);
            }
            catch (Exception e)
            {
                throw LoggerHelper.LogException(new IxdeTroException(e, ErrorCodes.HASH_DATA_NATIVE_ERROR,
                    $"Ошибка при дополнении данных при хешировании [{e}]"), _logger);
            }
        }

        /// <inheritdoc />
        public byte[] CalcHash(Stream contentToHash)
        {
            return CalcHash(contentToHash, HashAlgorithm.GOST3411_2012_256);
        }

        /// <inheritdoc />
        public byte[] CalcHash(Stream contentToHash, HashAlgorithm hshAlg)
        {
            try
            {
                // Unlike InitHashByBlock, this path does not reject an unknown algorithm code:
                // GetAlgName maps any unlisted value to Gost3411_2012_256.
                var alg = GetAlgName(hshAlg);
                return HashHelper.HashDataByAlg(contentToHash, alg, _tokenLogon, _logger);
            }
            catch (Exception e)
            {
                throw LoggerHelper.LogException(new IxdeTroException(e, ErrorCodes.HASH_DATA_NATIVE_ERROR,
                    $"Ошибка при хешировании данных [{e}]"), _logger);
            }
        }

        private string GetAlgName(HashAlgorithm hashAlg)
        {
            return hashAlg switch
            {
                HashAlgorithm.GOST3411 => "Gost3411",
                HashAlgorithm.GOST3411_2012_256 => "Gost3411_2012_256",
                HashAlgorithm.GOST3411_2012_512 => "Gost3411_2012_512",
                _ => "Gost3411_2012_256"
            };
        }

        /// <summary>
        /// Disposes the injected memory cache itself, so any later call on this object that touches
        /// the cache fails.
        /// </summary>
        public void Dispose()
        {
            _memoryCache.Dispose();
        }
    }
}
