/*
 * Fills a read-only CSLA list with every fuel markup value row. GetInfoList routes the fetch
 * through DataPortalCache. DataPortal_Fetch briefly unlocks the list, adds one item per reader row
 * through the item's reader constructor, and locks it again.
 */
using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup {
    /// <summary>
    /// Get information about a Fuel Markup Value's data
    /// </summary>
    [Serializable()]
    public class IXLATOFuelMarkupValueInfoList : ReadOnlyListBase<IXLATOFuelMarkupValueInfoList, IXLATOFuelMarkupValueInfo>
    {
        #region Authorization Rules
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods
        private IXLATOFuelMarkupValueInfoList()
        { /* Require use of factory methods */ }

        public static IXLATOFuelMarkupValueInfoList GetInfoList()
        {
            // The check always passes, because CanGetObject returns true.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOFuelMarkupValueInfoList"));

            return DataPortalCache.DataPortalFetch<IXLATOFuelMarkupValueInfoList>();
        }
        #endregion

        #region Data Access
        private void DataPortal_Fetch()
        {
            // Stops a ListChanged event from firing for each Add while loading.
            RaiseListChangedEvents = false;
            // Add throws on a read-only ReadOnlyListBase, so the flag must be off during the load.
            IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Calls the single-item procedure with no ID parameter.
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOFuelMarkupValueGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        while (dr.Read())
                            this.Add(new IXLATOFuelMarkupValueInfo(dr));
                }
            }

            // Set back only after every row is added; an empty result still yields a locked, empty
            // list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
