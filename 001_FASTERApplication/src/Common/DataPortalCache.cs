/*
 * Wraps CSLA DataPortal.Fetch calls in a read-through cache backed by CacheManager.Instance. Every
 * key is prefixed with the current connection string name and a colon, keeping entries for
 * different connection strings apart. The fetch overloads either derive the key from the type
 * name, plus the criteria's ToString text, or take a key from the caller. Invalidate and
 * InvalidateAny add the same prefix, so the keys passed to them must match the suffix used when
 * fetching. When the cache is null, each method logs a warning: fetches go straight to the data
 * portal uncached, and invalidations return false. InvalidateWebApiCache separately asks the web
 * API, in the background, to drop its own cache.
 */
using System;
using System.Net.Http;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.Hosting;

using Csla;

using FASTER.Host.View;

namespace FASTER.Application.Common
{
    [Serializable]
    public class DataPortalCache
    {
        public static T DataPortalFetch<T>() where T : class
        {
            // Reading Instance triggers add-in activation on first use and lets its exceptions
            // propagate to the caller.
            FasterCache cacheManager = CacheManager.Instance;

            if (cacheManager == null)
            {
                Logger.Warning("CacheManager.Instance: null");
            }

            // Key example: with connection name "Main" and T = Parts.PartList, the key is
            // "Main:Parts.PartList".
            string cacheKey = new StringBuilder(ZennotiaConnectionManager.ConnectionStringName).Append(String.Format(":{0}", typeof(T))).ToString();
            object cached = cacheManager?.Get(cacheKey);

            // A null from Get is treated as a miss, so the data portal is called and its result is
            // added. Without a cache, this path runs on every call.
            if (cached == null)
            {
                T value = DataPortal.Fetch<T>();
                cacheManager?.Add(cacheKey, value, true);
                return value;
            }
            return (T)cached;
        }
        
        public static T DataPortalFetch<T, K>(K criteria) where T : class
        {
            FasterCache cacheManager = CacheManager.Instance;

            if (cacheManager == null)
            {
                Logger.Warning("CacheManager.Instance: null");
            }

            // The criteria become part of the key through their ToString text, e.g.
            // "Main:Parts.PartList:42" for an int criteria of 42. A criteria object that does not
            // override ToString contributes only its type name, so all its instances map to one
            // key.
            string cacheKey = new StringBuilder(ZennotiaConnectionManager.ConnectionStringName).Append(String.Format(":{0}:{1}", typeof(T), criteria)).ToString();
            object cached = cacheManager?.Get(cacheKey);

            if (cached == null)
            {
                T value = DataPortal.Fetch<T>(new object[] { criteria });
                cacheManager?.Add(cacheKey, value, true);
                return value;
            }
            return (T)cached;
        }
        
        /// <summary>
        /// With a caller-supplied key, only the connection prefix is added, so "Parts" becomes
        /// "Main:Parts". The caller must keep keys distinct per returned type, and this fetch takes
        /// no criteria.
        /// </summary>
        public static T DataPortalFetch<T>(string cacheKey) where T : class
        {
            FasterCache cacheManager = CacheManager.Instance;

            if (cacheManager == null)
            {
                Logger.Warning("CacheManager.Instance: null");
            }

            cacheKey = new StringBuilder(ZennotiaConnectionManager.ConnectionStringName).Append(':').Append(cacheKey).ToString();

            object cached = cacheManager?.Get(cacheKey);
            if (cached == null)
            {
                T value = DataPortal.Fetch<T>();
                cacheManager?.Add(cacheKey, value, true);
                return value;
            }
            return (T)cached;
        } 
  
        /// <summary>
        /// Works like the previous overload but passes criteria to the fetch. The criteria are not
        /// part of the key, so different criteria need different cacheKey values.
        /// </summary>
        public static T DataPortalFetch<T, K>(string cacheKey, K criteria) where T : class
        {
            FasterCache cacheManager = CacheManager.Instance;

            if (cacheManager == null)
            {
                Logger.Warning("CacheManager.Instance: null");
            }

            cacheKey = new StringBuilder(ZennotiaConnectionManager.ConnectionStringName).Append(':').Append(cacheKey).ToString();

            object cached = cacheManager?.Get(cacheKey);
            if (cached == null)
            {
                T value = DataPortal.Fetch<T>(new object[] { criteria });
                cacheManager?.Add(cacheKey, value, true);
                return value;
            }
            return (T)cached;
        }

        public static bool Invalidate(string cacheKey, params object[] args)
        {
            bool isInvalidated = false;

            // The prefix is applied before formatting, so Invalidate("Part:{0}", 7) with
            // connection "Main" removes "Main:Part:7". Placeholders are filled only when a cache
            // exists.
            cacheKey = new StringBuilder(ZennotiaConnectionManager.ConnectionStringName).Append(':').Append(cacheKey).ToString();

            FasterCache cacheManager = CacheManager.Instance;

            if (cacheManager == null)
            {
                Logger.Warning("CacheManager.Instance: null");
            }
            else
            {
                cacheKey = String.Format(cacheKey, args);
                cacheManager.Remove(cacheKey);
                isInvalidated = true;
            }

            return isInvalidated;
        }
        
        /// <summary>
        /// Removes every entry whose key contains the prefixed fragment, and returns whatever
        /// RemoveContaining reports.
        /// </summary>
        public static bool InvalidateAny(string partialKey)
        {
            bool isInvalidated = false;

            FasterCache cacheManager = CacheManager.Instance;

            if (cacheManager == null)
            {
                Logger.Warning("CacheManager.Instance: null");
            }
            else
            {
                partialKey = new StringBuilder(ZennotiaConnectionManager.ConnectionStringName).Append(':').Append(partialKey).ToString();

                isInvalidated = cacheManager.RemoveContaining(partialKey);
            }

            return isInvalidated;
        }

        public static void InvalidateWebApiCache(string businessObject, string value1, string value2 = null)
        {
            try
            {
                string webApiUrl = Function.ApplicationSettings(ApplicationSetting.FasterWebApiUrl);
                string currentURL = HttpContext.Current.Request.Url.Scheme;
                string hostName = HttpContext.Current.Request.Url.Host;
                string apiURI = currentURL + Uri.SchemeDelimiter + hostName + "/" + webApiUrl;
                string apiMethod = string.Empty;
                if (value2 == null)
                {
                    apiMethod = StringResources.SystemCacheApiMethod + "/" + businessObject + "/" + value1;
                }
                else
                {
                    apiMethod = StringResources.SystemCacheApiMethod + "/" + businessObject + "/" + value1 + "/" + value2;
                }

                // Builds a Basic authentication value from the current Windows identity name and
                // the configured credential, joined by a colon, UTF-8 encoded and Base64-encoded.
                string userKey = WindowsIdentity.GetCurrent().Name + ":" + StringResources.SystemCachePassword;
                string credentialValue = "Basic " + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(userKey));

                string baseAddress = apiURI + "/" + apiMethod;
                // The work is queued with the hosting environment, so the current request does not
                // wait for the DELETE and ASP.NET tracks the work during shutdown. The
                // cancellation token is not used.
                HostingEnvironment.QueueBackgroundWorkItem(async fasterWebApi => await DeleteSystemCache(baseAddress, credentialValue));
            }
            catch (Exception ex)
            {
                Logger.Warning(ex);
            }
        }

        /// <summary>
        /// EnsureSuccessStatusCode throws on a non-success status code. That error, like network
        /// errors, is only logged as a warning, and nothing reaches the caller.
        /// </summary>
        private static async Task DeleteSystemCache(string baseAddress, string credentialValue)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Clear();
                    client.DefaultRequestHeaders.Add("User-Agent", StringResources.SystemCacheUserAgent);
                    client.DefaultRequestHeaders.Add("Authorization", credentialValue);

                    var result = await client.DeleteAsync(new Uri(baseAddress));
                    result.EnsureSuccessStatusCode();
                }
            }
            catch (Exception ex)
            {
                Logger.Warning(ex);
            }
        }
    }
}
