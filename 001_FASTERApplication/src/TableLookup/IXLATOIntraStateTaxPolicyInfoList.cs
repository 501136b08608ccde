/*
 * Loads every intra-state tax policy row into a read-only CSLA list. GetInfoList first checks
 * CanGetObject, which always allows access, and then fetches through DataPortalCache.
 * DataPortal_Fetch temporarily unlocks the list and suppresses change events. It then creates one
 * item per reader row through the item's reader constructor and restores both flags.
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
    /// Get information about the intra state tax policies' data
    /// </summary>
    [Serializable()]
    public class IXLATOIntraStateTaxPolicyInfoList : ReadOnlyListBase<IXLATOIntraStateTaxPolicyInfoList, IXLATOIntraStateTaxPolicyInfo>
    {
        #region Authorization Rules
        public static bool CanGetObject()
        {
            // Returns true, so GetInfoList never throws.
            return (true);
        }
        #endregion

        #region Factory Methods
        private IXLATOIntraStateTaxPolicyInfoList()
        { /* Require use of factory methods */ }

        public static IXLATOIntraStateTaxPolicyInfoList GetInfoList()
        {
            // The check always passes, so the SecurityException is not thrown as written.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOIntraStateTaxPolicyInfoList"));

            // Uses DataPortalCache rather than calling DataPortal.Fetch directly.
            return DataPortalCache.DataPortalFetch<IXLATOIntraStateTaxPolicyInfoList>();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Loads a IXLATOIntraStateTaxPolicyInfoList collection.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Stops a ListChanged event from firing for each Add.
            RaiseListChangedEvents = false;
            // Add fails on a locked ReadOnlyListBase, so the lock is lifted while rows are added.
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Same procedure as the single-item fetch, without the ID parameter.
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOIntraStateTaxPolicyGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        while (dr.Read())
                            this.Add(new IXLATOIntraStateTaxPolicyInfo(dr));
                }
            }

            // Relocks the list and re-enables events only after every row is added; an empty
            // result yields an empty, locked list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
