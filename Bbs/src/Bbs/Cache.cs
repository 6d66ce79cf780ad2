/*
 * Keeps computed values for the whole process, keyed by two strings. AutoCache returns a stored
 * value when one exists; otherwise it runs the factory and stores the result only when it is
 * non-null, so a failed fetch is tried again on the next call.
 */
using System;
using System.Collections.Generic;

namespace Bbs
{
    internal class Cache
    {
        //キャッシュ主格納庫
        static Dictionary<string, object> _cache = new Dictionary<string, object>();



        /// <summary>
        /// The type's full name becomes the first key part, so each class gets its own key space.
        /// </summary>
        public static T AutoCache<T>(Type type, string key2, Func<T> createCache)
        {
            return AutoCache(type.ToString(), key2, createCache);
        }
        public static T AutoCache<T>(string key1, string key2, Func<T> createCache)
        {
            var key = CreateKey(key1, key2);
            // A hit is cast to T, so reading a key with a different T than the one it was stored
            // with throws InvalidCastException.
            if (_cache.ContainsKey(key)) { return (T)_cache[key]; }

            var value = createCache.Invoke();
            //取れなかった(null)ものは覚えずに、次に取り直す
            if (value != null) { _cache[key] = value; }

            return value;
        }

        private static string CreateKey(string key1, string key2)
        {
            // Example: CreateKey("ChRoot", "GetInfo") gives "___ChRoot___GetInfo".
            return "___{0}___{1}".Fmt(key1, key2);
        }
    }
}
