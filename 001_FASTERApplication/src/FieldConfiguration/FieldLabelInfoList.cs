using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Csla;
using System.Web;
using FASTER.Host.View;
using FASTER.Application.Common;

namespace FASTER.Application.FieldConfiguration
{
    /// <summary>
    /// A List of Field Label Objects
    /// </summary>
    [Serializable]
    public class FieldLabelInfoList : ReadOnlyListBase<FieldLabelInfoList, FieldLabelInfo>
    {
        #region Constructors
        /// <summary>
        /// Empty constructor
        /// </summary>
        private FieldLabelInfoList() { /* require use of factory methods */ }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // Always true, so GetInfoList never throws its SecurityException as written.
            return true;
        }

        /// <summary>
        /// Gets the field lables
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.Security.SecurityException">FieldInfo Not Found</exception>
        public static FieldLabelInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "FieldLabelInfoList"));

            // Each call goes to the database and builds a new list; GetInfoListFromCache is the
            // path that reuses a stored result.
            return DataPortal.Fetch<FieldLabelInfoList>();
        }

        /// <summary>
        /// Gets the field lables from cache. Should probably be most calls.
        /// </summary>
        /// <returns></returns>
        public static FieldLabelInfoList GetInfoListFromCache()
        {
            // When no cache manager is available this method returns null instead of falling back
            // to the database, so callers must handle a null list.
            var cache = CacheManager.Instance;

            if (cache != null)
            {
                Common.Logger.RegressionTest("FieldLabelInfoList GetInfoList() Called");
                // The type and method name passed here are how the cache finds and calls
                // GetInfoList on a miss, so renaming GetInfoList would break this lookup.
                return cache.GetFromSlidingCache<FieldLabelInfoList>("FieldLabelInfoList", "GetInfoList");
            }
            return null;
        }
      #endregion


        #region DataPortal_X
        /// <summary>
        /// Called by the server-side DataPortal to create a list of all Field Labels
        /// </summary>
        private void DataPortal_Fetch()
        {
            // List change events are turned off while the list is filled, so bound controls are
            // not told about each row one by one.
            this.RaiseListChangedEvents = false;
            // The read-only lock must be lifted before adding items, or Add would throw on a
            // read-only list.
            this.IsReadOnly = false;  // remove the 'lock' before adding items
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FieldLabelGetAll"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Rows are kept in the order the stored procedure returns them; no
                            // sorting or removal of duplicates happens here.
                            this.Add(new FieldLabelInfo(dr));
                        }
                    }
                }
            }
            // The lock and the change events are put back only on the normal path; if the query
            // throws, the half-built list is dropped by the data portal and never reaches a
            // caller.
            this.IsReadOnly = true; // mark it read only
            this.RaiseListChangedEvents = true;
            Common.Logger.RegressionTest($"Initializing Field Label Infolist");

        }
        #endregion

    }
}
