/*
 * Loads every labor flat rate type row into a read-only CSLA list. GetInfoList checks
 * CanGetObject, which always allows access, and then fetches through DataPortalCache.
 * DataPortal_Fetch unlocks the list and silences change events. It then creates one item per
 * reader row through the item's reader constructor and restores both settings.
 */
using System;
using Csla;
using Csla.Data;
using FASTER.Application.Security;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.Application.TableLookup
{

    /// <summary>
    /// Get information about the labor flat rate types' data
    /// </summary>
    [Serializable()]
    public class IXLATOLaborFlatRateTypeInfoList : ReadOnlyListBase<IXLATOLaborFlatRateTypeInfoList, IXLATOLaborFlatRateTypeInfo>
    {
        #region Authorization Rules
        public static bool CanGetObject()
        {
            // Returns true unconditionally, so the SecurityException in GetInfoList is never
            // thrown.
            return true;
        }
        #endregion

        #region Factory Methods
        private IXLATOLaborFlatRateTypeInfoList()
        { /* Require use of factory methods */ }

        public static IXLATOLaborFlatRateTypeInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOLaborFlatRateTypeInfoList"));

            // Routed through DataPortalCache instead of a direct DataPortal.Fetch call.
            return DataPortalCache.DataPortalFetch<IXLATOLaborFlatRateTypeInfoList>();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Load a IXLATOLaborFlatRateTypeInfoList collection.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Prevents a ListChanged event from firing for every Add during the load.
            RaiseListChangedEvents = false;
            // ReadOnlyListBase throws on Add while read-only, so the lock is lifted for the
            // duration of the load.
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Calls the same procedure as the single-item fetch, but passes no ID parameter.
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure,"faster.IXLATOLaborFlatRateTypeGet"))
                {
                    //execute the sp and load the data into a datareader - call the dr
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        while (dr.Read())
                            this.Add(new IXLATOLaborFlatRateTypeInfo(dr));
                }
            }

            // Relocks the list and re-enables events once all rows are added; with no rows, the
            // list stays empty and read-only.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
