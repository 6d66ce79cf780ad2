using System;
using System.Collections.Generic;

namespace ObviVex.Framework.Utility
{
    /// <summary>
    /// キーごとに生成結果を覚えておくキャッシュ
    /// </summary>
    public class Cache
    {
        /// <summary>
        /// キャッシュにあればそれを返し、無ければ生成して覚える
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key1"></param>
        /// <param name="key2"></param>
        /// <param name="createCache"></param>
        /// <returns></returns>
        public static T AutoCache<T>(string key1, string key2, Func<T> createCache)
        {
            // Both parts are joined as "___key1___key2", e.g. "a" and "b" give "___a___b".
            string key = CreateKey(key1, key2);
            if (_cache.ContainsKey(key))
            {
                // The cast throws if the same keys were first cached with a different type.
                return (T)_cache[key];
            }

            // The factory runs only on a miss; its result is stored and returned to every later
            // call.
            _cache[key] = createCache.Invoke();
            return (T)_cache[key];
        }

        /// <summary>
        /// キャッシュキーを作る
        /// </summary>
        /// <param name="key1"></param>
        /// <param name="key2"></param>
        /// <returns></returns>
        static string CreateKey(string key1, string key2)
        {
            return "___{0}___{1}".Fmt(key1, key2);
        }

        /// <summary>
        /// Entries are never removed and live for the whole process.
        /// </summary>
        static Dictionary<string, object> _cache = new Dictionary<string, object>();
    }
}
