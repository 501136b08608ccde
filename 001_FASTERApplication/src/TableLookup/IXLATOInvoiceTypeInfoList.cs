/*
 * Loads every invoice type row into a read-only CSLA list. GetInfoList fetches through
 * DataPortalCache. DataPortal_Fetch unlocks the list, adds one item per reader row through the
 * item's reader constructor, and locks the list again.
 */
using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Get information about a Invoice type's data
    /// </summary>
    [Serializable()]
    public class IXLATOInvoiceTypeInfoList : ReadOnlyListBase<IXLATOInvoiceTypeInfoList, IXLATOInvoiceTypeInfo>
    {
        #region Authorization Rules
        public static bool CanGetObject()
        {
            // Unconditionally true, so GetInfoList never throws.
            return true;
        }
        #endregion

        #region Factory Methods
        private IXLATOInvoiceTypeInfoList()
        { /* Require use of factory methods */ }

        public static IXLATOInvoiceTypeInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOInvoiceTypeInfoList"));

            // Goes through DataPortalCache rather than DataPortal.Fetch directly.
            return DataPortalCache.DataPortalFetch<IXLATOInvoiceTypeInfoList>();
        }
        #endregion

        #region Data Access
        private void DataPortal_Fetch()
        {
            // Suppresses a ListChanged event for each added row.
            RaiseListChangedEvents = false;
            // ReadOnlyListBase refuses Add while read-only, so it is unlocked for the load.
            IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Runs the single-item procedure with no code parameter.
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOInvoiceTypeGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        while (dr.Read())
                            this.Add(new IXLATOInvoiceTypeInfo(dr));
                }
            }

            // Flags are restored after all rows are in; with zero rows, the list stays empty and
            // read-only.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
