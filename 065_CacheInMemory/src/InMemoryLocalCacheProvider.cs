/*
 * Wraps an IMemoryCache as a local cache that stores values by string key with optional
 * expiration, reads them with or without removal, and waits for them by polling. Reads go through
 * TryReceive, which rejects null or empty keys. The throwing variants turn a miss into
 * ItemNotFoundException, while the OrDefault variants return default. Read-and-remove runs under
 * the same lock as saving, so two read-and-remove callers cannot both receive one stored value.
 * The retry methods hand a polling loop to FuncExt.EvaluateAsync, which runs it in the background
 * and cancels it once the time limit passes.
 */
using System;
using System.Threading;
using Cache.Interfaces;
using Cache.Interfaces.Exc;
using Cache.Interfaces.Support;
using Cache.InMemory.Ext;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;

namespace Cache.InMemory
{
    public class InMemoryLocalCacheProvider : ILocalCacheProvider
    {
        private readonly IMemoryCache _memoryCache;
        private readonly ILogger<InMemoryLocalCacheProvider> _logger;
        /// <summary>
        /// Taken by save and by read-and-remove, so a lookup and its removal cannot interleave with
        /// either of those. Plain reads and RemoveEntryFromCache do not take it.
        /// </summary>
        private readonly object _syncRoot = new object();

        public InMemoryLocalCacheProvider(IMemoryCache memoryCache, ILogger<InMemoryLocalCacheProvider> logger)
        {
            _memoryCache = memoryCache;
            _logger = logger;
        }
        
        public void SaveDataToCache<TValue>(string key, TValue objectToSave, CacheItemSettings itemSettings = null)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException($"{nameof(key)}");
            }

            // Null values are refused because the OrDefault read methods return null for "not found".
            if (objectToSave == null)
            {
                throw new ArgumentException($"{nameof(objectToSave)}");
            }
            
            var entryOptions = MemoryCacheEntryOptionsExt.GetNewFromRemoteSettings(itemSettings);
            lock (_syncRoot)
            {
                _memoryCache.Set(key, objectToSave, entryOptions);
            }
        }

        public TValue ReceiveDataFromCache<TValue>(string key)
        {
            if (!TryReceive(key, out TValue entry))
            {
                throw new ItemNotFoundException(key);
            }

            return entry;
        }

        public TValue ReceiveDataFromCacheOrDefault<TValue>(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException($"{nameof(key)}");
            }

            var exists = _memoryCache.TryGetValue(key, out TValue value);
            // The generic TryGetValue also reports a miss when the stored object is not a TValue,
            // so a type mismatch reads as default here.
            return exists ? value : default;
        }

        public TValue ReceiveDataFromCacheAndRemove<TValue>(string key)
        {
            if (!TryReceiveAndRemove(key, out TValue entry))
            {
                throw new ItemNotFoundException(key);
            }

            return entry;
        }

        public TValue ReceiveDataFromCacheOrDefaultAndRemove<TValue>(string key)
        {
            if (TryReceiveAndRemove(key, out TValue data))
            {
                return data;
            }

            return default;
        }

        /// <summary>
        /// Removing a key that is absent has no effect.
        /// </summary>
        public void RemoveEntryFromCache(string key)
        {
            _memoryCache.Remove(key);
        }

        private bool TryReceive<TValue>(string key, out TValue value)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException($"{nameof(key)}");
            }

            // A stored object of another type counts as a miss here too.
            return _memoryCache.TryGetValue(key, out value);
        }

        private bool TryReceiveAndRemove<TValue>(string key, out TValue value)
        {
            lock (_syncRoot)
            {
                if (!TryReceive(key, out value))
                {
                    return false;
                }

                // The value read just above is removed before the lock is released.
                RemoveEntryFromCache(key);
                return true;
            }
        }

        public TValue GetFromCacheWithRetryInTime<TValue>(string key, TimeSpan maxTimeToRetry)
        {
            // A value found in time is returned. Otherwise the caller gets a TimeoutException
            // rather than default.
            return FuncExt.EvaluateAsync<TValue>(TryGetData<TValue>, key, maxTimeToRetry);
        }
        
        public TValue GetFromCacheWithRetryInTimeAndRemove<TValue>(string key, TimeSpan maxTimeToRetry)
        {
            return FuncExt.EvaluateAsync<TValue>(TryGetDataWithRemove<TValue>, key, maxTimeToRetry);
        }

        private TValue TryGetData<TValue>(string key, CancellationToken cancellationToken)
        {
            // The loop ends when a value appears or when EvaluateAsync's wait has timed out.
            while (!cancellationToken.IsCancellationRequested)
            {
                if (TryReceive(key, out TValue data))
                {
                    return data;
                }
                
                // Thread.Yield returns false when no other thread is ready to run. Only then does
                // the loop sleep for 10 ms, so an idle system is polled about a hundred times a
                // second rather than spun.
                if (!Thread.Yield())
                {
                    Thread.Sleep(TimeSpan.FromMilliseconds(10));
                }
            }

            // Reached only after cancellation, which happens after EvaluateAsync has already
            // thrown, so this default does not reach a caller.
            return default;
        }
        
        private TValue TryGetDataWithRemove<TValue>(string key, CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                // With several waiters polling one key, the locked read-and-remove lets only one
                // of them receive the value.
                if (TryReceiveAndRemove(key, out TValue data))
                {
                    return data;
                }
                
                if (!Thread.Yield())
                {
                    Thread.Sleep(TimeSpan.FromMilliseconds(10));
                }
            }

            return default;
        }
    }
}
