using System;

namespace FASTER.Host.View
{
    /// <summary>
    /// Host view of the cache add-in: the members the application calls on the cache that
    /// <see cref="FASTER.Application.Common.CacheManager"/> activates from the add-in folder.
    /// </summary>
    public abstract class FasterCache
    {
        /// <summary>
        /// Stores a value under the key.
        /// </summary>
        public abstract void Add(string key, object value);

        /// <summary>
        /// Stores a value under the key; a sliding entry stays while it is read.
        /// </summary>
        public abstract void Add(string key, object value, bool isSliding);

        /// <summary>
        /// Returns the value stored under the key, or null.
        /// </summary>
        public abstract object Get(string key);

        /// <summary>
        /// The value stored under the key, or null.
        /// </summary>
        public object this[string key]
        {
            get { return Get(key); }
        }

        public abstract bool Exists(string key);

        public abstract void Remove(string key);

        /// <summary>
        /// Removes every entry whose key contains the text; true when one was removed.
        /// </summary>
        public abstract bool RemoveContaining(string partialKey);

        /// <summary>
        /// Returns the object cached under the key name and value, loading it on a miss through
        /// the static factory method of that name taking the value.
        /// </summary>
        public abstract T GetFromSlidingCache<T>(string keyName, object keyValue, string methodName) where T : class;

        /// <summary>
        /// Returns the object cached under the key name and the arguments, loading it on a miss
        /// through the static factory method of that name taking the arguments; a database-specific
        /// entry is kept apart for each connection.
        /// </summary>
        public abstract T GetFromSlidingCache<T>(string keyName, string methodName, bool isDatabaseSpecific = false, params object[] args) where T : class;
    }
}
