/*
 * Translates optional per-item cache settings into MemoryCacheEntryOptions for the provider's Set
 * call, copying each expiration setting only when present.
 */
using System;
using Cache.Interfaces.Support;
using Microsoft.Extensions.Caching.Memory;

namespace Cache.InMemory.Ext
{
    internal static class MemoryCacheEntryOptionsExt
    {
        public static MemoryCacheEntryOptions GetNewFromRemoteSettings(CacheItemSettings itemSettings = null)
        {
            var options = new MemoryCacheEntryOptions();
            // Without settings the options carry no expiration.
            if (itemSettings == null)
            {
                return options;
            }

            if (itemSettings.AbsolutExperationTime != null)
            {
                // The absolute time counts from when the options are built, so a five-minute
                // setting expires five minutes after saving.
                options.AbsoluteExpiration = DateTimeOffset.Now.Add(itemSettings.AbsolutExperationTime.Value);
            }

            if (itemSettings.SlideExpTime != null)
            {
                options.SlidingExpiration = itemSettings.SlideExpTime;
            }

            return options;
        }
    }
}
