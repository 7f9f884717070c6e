/*
 * Holds objects in one shared in-memory cache by string key, each expiring 30 minutes after it is
 * stored, and clearing swaps in a new cache.
 */
using System;
using System.Runtime.Caching;

namespace TranssmartV2.Shared.Helpers
{
    public static class CacheHelper
    {
        private static MemoryCache _cache = new MemoryCache("TranssmartV2");

        public static T GetCachedObject<T>(string key) where T : class
        {
            // Yields null when the key is absent, expired, or holds an object that is not a T.
            return _cache.Get(key) as T;
        }

        public static void StoreCacheObject(string key, object value)
        {
            if (!string.IsNullOrWhiteSpace(key) && value != null)
            {
                _cache.Set(key, value, new DateTimeOffset(DateTime.UtcNow.AddMinutes(30)));
            }
        }

        public static void ClearCache()
        {
            // Replaces the instance instead of removing keys, and disposes the old one.
            var oldCache = _cache;
            _cache = new MemoryCache("TranssmartV2");
            oldCache.Dispose();
        }
    }
}
