/*
 * Keeps the application's cache entries in the process-wide MemoryCache.Default. Plain entries
 * have no expiry set, sliding ones expire after 20 minutes unread, and adding a null removes the
 * key. Both GetFromSlidingCache overloads build a key of the form _name::values_ and go through
 * GetOrLoad. On a miss, GetOrLoad uses reflection to find a public static method on T whose name
 * and arguments fit, converts the arguments, invokes it and stores the result as a sliding entry.
 */
using System;
using System.AddIn;
using System.Linq;
using System.Reflection;
using System.Runtime.Caching;
using FASTER.Application.Common;
using FASTER.Host.View;

namespace FASTER.WebCacheAddIn
{
    /// <summary>
    /// The web cache add-in: the application's cache (<see cref="FasterCache"/>) kept in the
    /// process's MemoryCache. Sliding entries stay while they are read; the others stay until
    /// removed.
    /// </summary>
    [AddIn("WebCache")]
    public class WebCacheAddIn : FasterCache
    {
        /// <summary>How long a sliding entry stays without being read.</summary>
        private static readonly TimeSpan SlidingExpiration = TimeSpan.FromMinutes(20);

        /// <summary>
        /// MemoryCache.Default is shared by every instance in the process, so all add-in instances
        /// see the same entries.
        /// </summary>
        private readonly MemoryCache _cache = MemoryCache.Default;

        public override void Add(string key, object value)
        {
            Add(key, value, false);
        }

        public override void Add(string key, object value, bool isSliding)
        {
            // MemoryCache holds no nulls; a null value removes the entry.
            if (value == null)
            {
                Remove(key);
                return;
            }

            // A policy with no expiry set keeps the entry until it is removed or MemoryCache
            // evicts it under memory pressure.
            var policy = new CacheItemPolicy();
            if (isSliding)
            {
                policy.SlidingExpiration = SlidingExpiration;
            }
            // Set replaces any existing entry under the key, policy included.
            _cache.Set(key, value, policy);
        }

        public override object Get(string key)
        {
            return _cache.Get(key);
        }

        public override bool Exists(string key)
        {
            return _cache.Contains(key);
        }

        public override void Remove(string key)
        {
            _cache.Remove(key);
        }

        public override bool RemoveContaining(string partialKey)
        {
            // The matching keys are copied to an array before removal, so the cache is not changed
            // while it is being enumerated. The match is an ordinal, case-sensitive substring
            // test.
            string[] keys = _cache.Select(entry => entry.Key).Where(key => key.Contains(partialKey)).ToArray();
            foreach (string key in keys)
            {
                _cache.Remove(key);
            }
            // Returns true only if at least one key matched.
            return keys.Length > 0;
        }

        public override T GetFromSlidingCache<T>(string keyName, object keyValue, string methodName)
        {
            // The key has the form _<key name>::<value>_ (e.g. _PersonID::12_), which callers
            // remove by name.
            return GetOrLoad<T>(string.Format("_{0}::{1}_", keyName, keyValue), methodName, new[] { keyValue });
        }

        public override T GetFromSlidingCache<T>(string keyName, string methodName, bool isDatabaseSpecific = false, params object[] args)
        {
            // An explicit null array becomes empty, so the key is "_Role::_" for keyName Role,
            // while args (3, "A") give "_Role::3::A_".
            args = args ?? new object[0];
            string key = string.Format("_{0}::{1}_", keyName, string.Join("::", args));
            if (isDatabaseSpecific)
            {
                // The connection string name is put in front, so the same arguments on different
                // databases get separate entries.
                key = ZennotiaConnectionManager.ConnectionStringName + key;
            }
            return GetOrLoad<T>(key, methodName, args);
        }

        /// <summary>
        /// The cached object, or on a miss the result of T's public static method of that name
        /// taking the arguments, cached as a sliding entry.
        /// </summary>
        private T GetOrLoad<T>(string key, string methodName, object[] args) where T : class
        {
            // An entry of another type counts as a miss and gets reloaded. A null result is never
            // stored, because Add with null removes the key, so its method runs again on every
            // call.
            var cached = _cache.Get(key) as T;
            if (cached != null)
            {
                return cached;
            }

            // FlattenHierarchy includes inherited public statics. Among methods with the right
            // name and parameter count, the first whose every parameter accepts its argument is
            // taken.
            MethodInfo method = typeof(T).GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                .Where(m => m.Name == methodName && m.GetParameters().Length == args.Length)
                .FirstOrDefault(m => m.GetParameters().Select((p, i) => Fits(p.ParameterType, args[i])).All(fits => fits));
            if (method == null)
            {
                throw new MissingMethodException(typeof(T).FullName, methodName);
            }

            // Arguments are converted to the parameter types; for example, a long 12 for an int
            // parameter becomes an int, and a value out of int range throws OverflowException.
            object[] values = method.GetParameters().Select((p, i) => Convert(p.ParameterType, args[i])).ToArray();
            T value;
            try
            {
                value = (T)method.Invoke(null, values);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                // The method's own exception is rethrown, so callers don't see the reflection
                // wrapper.
                throw ex.InnerException;
            }

            Add(key, value, true);
            return value;
        }

        private static bool Fits(Type parameterType, object arg)
        {
            if (arg == null)
            {
                // Null fits reference types and Nullable types, but not plain value types.
                return !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null;
            }
            Type type = Nullable.GetUnderlyingType(parameterType) ?? parameterType;
            // An int 12 fits a long parameter because long is primitive and int is IConvertible; a
            // string "12" fits an int parameter too, and Convert parses it later.
            return type.IsInstanceOfType(arg) || (type.IsPrimitive && arg is IConvertible);
        }

        private static object Convert(Type parameterType, object arg)
        {
            if (arg == null)
            {
                return null;
            }
            Type type = Nullable.GetUnderlyingType(parameterType) ?? parameterType;
            // An argument already of the type passes through unchanged; anything else goes through
            // ChangeType.
            return type.IsInstanceOfType(arg) ? arg : System.Convert.ChangeType(arg, type);
        }
    }
}
