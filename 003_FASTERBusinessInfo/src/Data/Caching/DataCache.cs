using System;
using System.Text;

using FASTER.Application.Common;
using FASTER.Host.View;

namespace FASTER.Data.Caching
{
    /// <summary>
    /// Small values the business info objects keep between calls (the note and attachment
    /// "exists" answers), held in the application cache. Keys get the connection name in front,
    /// as DataPortalCache does, so each database keeps its own answers.
    /// </summary>
    public static class DataCache
    {
        /// <summary>
        /// True when a value is cached under the key.
        /// </summary>
        public static bool Exists(string key)
        {
            FasterCache cache = CacheManager.Instance;
            return cache != null && cache.Exists(GetKey(key));
        }

        /// <summary>
        /// Returns the value cached under the key, or null.
        /// </summary>
        public static object Get(string key)
        {
            return CacheManager.Instance?.Get(GetKey(key));
        }

        /// <summary>
        /// Stores the value under the key; a sliding entry stays while it is read.
        /// </summary>
        public static void Add(string key, object value, bool isSliding)
        {
            CacheManager.Instance?.Add(GetKey(key), value, isSliding);
        }

        /// <summary>
        /// Removes the value cached under the key.
        /// </summary>
        public static void Remove(string key)
        {
            CacheManager.Instance?.Remove(GetKey(key));
        }

        private static string GetKey(string key)
        {
            return new StringBuilder(ZennotiaConnectionManager.ConnectionStringName).Append(':').Append(key).ToString();
        }
    }
}
