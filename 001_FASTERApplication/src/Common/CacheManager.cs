/*
 * Lazily creates one process-wide FasterCache by finding cache add-ins through the System.AddIn
 * pipeline and activating the one named in configuration. Instance is the entry point. On first
 * use it reads the CacheAddinFolder setting, rebuilds the add-in store under that folder, finds
 * FasterCache add-ins, picks one by the CacheAddinComponent setting and activates it in the
 * current AppDomain. Both singletons use double-checked locking on one shared lock, and the
 * volatile fields stop other threads from seeing a half-published object. A failure during
 * creation is logged and rethrown, leaving the instance null so the next access tries again.
 */
using System;
using System.AddIn.Hosting;
using System.Collections.ObjectModel;
using System.Configuration;

using FASTER.Host.View;

namespace FASTER.Application.Common
{
    /// <summary>
    /// Singleton pattern
    /// </summary>
    public sealed class CacheManager
    {
        #region Singleton Pattern Implementation

        private static volatile CacheManager instanceManager;
        private static volatile FasterCache instance;
        private static readonly object syncRoot = new object();

        public static CacheManager InstanceManager
        {
            get
            {
                // The unlocked check keeps the common path free of locking. The second check
                // inside the lock stops two threads that both saw null from each creating a
                // manager.
                if (instanceManager == null)
                {
                    lock (syncRoot)
                    {
                        if (instanceManager == null)
                        {
                            instanceManager = new CacheManager();
                            Logger.Comment("Cache Manager Initialized ");
                        }
                    }
                }

                return instanceManager;
            }
        }

        public static FasterCache Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            // Creates the manager as well, so it exists whenever the cache does,
                            // but without the initialization log message that InstanceManager
                            // writes.
                            if (instanceManager == null)
                            {
                                instanceManager = new CacheManager();
                            }

                            // If this throws, instance stays null and the exception reaches the
                            // caller, so the next access attempts initialization again.
                            instance = InitailizeFasterCache();
                        }
                    }
                }

                return instance;
            }
        }

        #endregion

        #region Constructor
        private CacheManager()
        {
        }
        #endregion

        /// <summary>
        /// This method is public, so calling it directly activates a new add-in each time instead
        /// of reusing the cached Instance.
        /// </summary>
        public static FasterCache InitailizeFasterCache()
        {
            try
            {
                return ActivateCacheAddIn(GetToken());
            }
            catch (System.Threading.ThreadAbortException te)
            {
                Logger.Error(te);
                throw;
            }
            catch (System.CannotUnloadAppDomainException cnue)
            {
                Logger.Error(cnue);
                throw;
            }
            catch (Exception te)
            {
                Logger.Error(te);
                throw;
            }
        }

        private static FasterCache ActivateCacheAddIn(AddInToken cacheToken)
        {
            try
            {
                // ChooseFasterCache returns null when no token matches the configured type, and
                // that case surfaces here as this exception.
                if (cacheToken != null)
                {
                    Logger.Comment(String.Format("Domain : {0}", AppDomain.CurrentDomain.FriendlyName));
                    // Activating in the current AppDomain loads the add-in in-process rather than
                    // in a separate domain.
                    return cacheToken.Activate<FasterCache>(AppDomain.CurrentDomain);
                }
                else
                {
                    throw new Exception("Cache Not Initialized.");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private static AddInToken GetToken()
        {
            // Throws NullReferenceException if the CacheAddinFolder setting is missing. The
            // pipeline root is the folder itself, and add-ins are rebuilt from its AddIns
            // subfolder.
            string cacheAddinFolder = ConfigurationManager.AppSettings["CacheAddinFolder"].ToString();
            string addInPath = cacheAddinFolder + "\\AddIns";
            Logger.Comment(String.Format("Loaded from : {0}", cacheAddinFolder));
            // Update refreshes the pipeline segments and RebuildAddIns refreshes the add-in cache.
            // Both must run before FindAddIns so newly deployed assemblies are found. Rebuild
            // errors are only logged, not thrown.
            AddInStore.Update(cacheAddinFolder);
            string[] errors = AddInStore.RebuildAddIns(addInPath);

            foreach (string str in errors)
            {
                Logger.Info(String.Format("Error While Loading Addin : {0}", str));
            }

            Collection<AddInToken> tokens = AddInStore.FindAddIns(typeof(FasterCache), cacheAddinFolder);

            if (tokens.Count == 0)
            {
                throw new Exception("Cache Add - In Not Initialized.");
            }

            return ChooseFasterCache(tokens);
        }

        private static string GetAssemblyName(FasterCacheAddInType addingType)
        {
            switch (addingType)
            {
                case FasterCacheAddInType.WebCache:
                    return "FASTER.WebCacheAddIn.WebCacheAddIn";

                case FasterCacheAddInType.AppFabricCache:
                    return "FASTER.AppFabricCacheAddIn.AppFabricCacheAddIn";

                default:
                    return "FASTER.WebCacheAddIn.WebCacheAddIn";
            }
        }

        /// <summary>
        /// Matches the configured component name case-insensitively. For example, "appfabriccache"
        /// selects the AppFabric add-in, and a missing or empty setting selects the web cache. Any
        /// other value leaves addKey empty rather than defaulting to the web cache.
        /// </summary>
        private static AddInToken ChooseFasterCache(Collection<AddInToken> tokens)
        {
            string addKey = string.Empty;
            string cacheAddinType = ConfigurationManager.AppSettings["CacheAddinComponent"];

            if (String.IsNullOrEmpty(cacheAddinType))
            {
                addKey = GetAssemblyName(FasterCacheAddInType.WebCache);
            }
            else if (cacheAddinType.ToLower().Equals(FasterCacheAddInType.WebCache.ToString().ToLower()))
            {
                addKey = GetAssemblyName(FasterCacheAddInType.WebCache);
            }
            else if (cacheAddinType.ToLower().Equals(FasterCacheAddInType.AppFabricCache.ToString().ToLower()))
            {
                addKey = GetAssemblyName(FasterCacheAddInType.AppFabricCache);
            }

            // Returns the first token whose full name equals the chosen key, using an ordinal,
            // case-sensitive comparison.
            foreach (AddInToken s in tokens)
            {
                if (addKey.Equals(s.AddInFullName))
                {
                    Logger.Info(String.Format("Selected Cache Token : {0}", s.AddInFullName));
                    return s;
                }
            }
            return null;
        }

        /// <summary>
        /// Selection compares the enum names as text against the setting. GetAssemblyName maps each
        /// member to its add-in type name.
        /// </summary>
        private enum FasterCacheAddInType
        {
            WebCache,
            AppFabricCache = 2
        }
    }
}
