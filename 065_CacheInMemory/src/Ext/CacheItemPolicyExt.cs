/*
 * Builds a CacheItemPolicy from optional settings, copying only the expiration values that are
 * set.
 */
using System;
using System.Runtime.Caching;
using Cache.Interfaces.Support;

namespace Cache.InMemory.Ext
{
    internal static class CacheItemPolicyExt
    {
        public static CacheItemPolicy GetNewFromRemoteSettings(CacheItemSettings itemSettings = null)
        {
            var policy = new CacheItemPolicy();
            // Null settings give a default policy with no expiration.
            if (itemSettings == null) return policy;

            if (itemSettings.AbsolutExperationTime.HasValue)
                policy.AbsoluteExpiration = DateTimeOffset.Now.Add(itemSettings.AbsolutExperationTime.Value);
            if (itemSettings.SlideExpTime.HasValue)
                policy.SlidingExpiration = itemSettings.SlideExpTime.Value;

            return policy;
        }
    }
}
