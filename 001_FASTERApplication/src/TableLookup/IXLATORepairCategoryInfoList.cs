/*
 * Loads every repair category into a read-only list in one database call, building each item from
 * the reader through IXLATORepairCategoryInfo's internal constructor.
 */
using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
   /// Provides the IXLATORepairCategoryInfoList business class
   /// information.
   /// </summary>
    [Serializable]
    public class IXLATORepairCategoryInfoList : ReadOnlyListBase<IXLATORepairCategoryInfoList, IXLATORepairCategoryInfo>
    {
        #region Constructors

        private IXLATORepairCategoryInfoList()
        { /* require use of factory methods */ }

        #endregion //Constructors

        #region Factory Methods
        public static bool CanGetObject()
        {
            return true;
        }

        public static IXLATORepairCategoryInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATORepairCategoryInfoList"));

            // Routed through DataPortalCache.DataPortalFetch with no criteria, which leads to the
            // parameterless DataPortal_Fetch.
            return DataPortalCache.DataPortalFetch<IXLATORepairCategoryInfoList>();
        }

        #endregion //Factory Methods

        #region Data Access

        /// <summary>
        /// Runs IXLATORepairCategoryGet without a parameter to load all categories.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Change events are muted while rows are added, so ListChanged listeners are not
            // notified once per row.
            this.RaiseListChangedEvents = false;
            // Add is refused while the list is read-only, so the lock is lifted for loading and
            // restored at the end.
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATORepairCategoryGet"))
                {

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // An empty result set gives an empty list.
                        while (dr.Read())
                        {
                            this.Add(new IXLATORepairCategoryInfo(dr));
                        }
                    }
                }
            }
            // The lock and events are restored in reverse order once the reader, command and
            // connection are disposed.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion //Data Access
    }

}
