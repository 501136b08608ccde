/*
 * Loads every fuel markup type row into a read-only CSLA list in one call. GetInfoList hands the
 * fetch to DataPortalCache. DataPortal_Fetch unlocks the list, turns each reader row into an item
 * through the item's reader constructor, and locks the list again.
 */
using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup {
    /// <summary>
    /// Get information about a Fuel Markup Type's data
    /// </summary>
    [Serializable()]
    public class IXLATOFuelMarkupTypeInfoList : ReadOnlyListBase<IXLATOFuelMarkupTypeInfoList, IXLATOFuelMarkupTypeInfo>
    {
        #region Authorization Rules
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods
        private IXLATOFuelMarkupTypeInfoList()
        { /* Require use of factory methods */ }

        public static IXLATOFuelMarkupTypeInfoList GetInfoList()
        {
            // CanGetObject always returns true, so this throw is not reached as written.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOFuelMarkupTypeInfoList"));

            return DataPortalCache.DataPortalFetch<IXLATOFuelMarkupTypeInfoList>();
        }
        #endregion

        #region Data Access
        private void DataPortal_Fetch()
        {
            // Stops a ListChanged event from firing for every Add during the load.
            RaiseListChangedEvents = false;
            // ReadOnlyListBase rejects Add while IsReadOnly is true, so it is lifted for the load.
            IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Uses the same procedure as the single-item fetch, but without the ID parameter.
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOFuelMarkupTypeGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        while (dr.Read())
                            this.Add(new IXLATOFuelMarkupTypeInfo(dr));
                }
            }

            // Restores the flags in reverse order; with no rows, the list is left empty and
            // read-only.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
