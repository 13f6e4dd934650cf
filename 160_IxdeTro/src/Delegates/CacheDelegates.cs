using Microsoft.Extensions.Caching.Memory;
using System.Collections.Generic;
using IxdeTro.SignHashHelper.Hash;

namespace IxdeTro.Delegates;

/// <summary>
/// Делегаты для кэширования
/// </summary>
internal class CacheDelegates
{
    /// <summary>
    /// Освободить ресурсы при отдалении из кэша (применяется для IncrementalHash) 
    /// </summary>
    public static void OnRemovalCallBack(object key, object value, EvictionReason reason, object state)
    {
        // Exceptions are swallowed so they never escape the cache's eviction callback.
        try
        {

            // Only a Dictionary<int, IncrementalHash> value is disposed; any other value is
            // ignored.
            Dictionary<int, IncrementalHash> dict = value as Dictionary<int, IncrementalHash>;
            if (dict != null)
            {
                foreach (var incr in dict)
                {
                    incr.Value.Dispose();
                }
            }
        }
        catch
        {
            //код не важен, т.к. мы тут просто освобождаем память
        }
    }
}
