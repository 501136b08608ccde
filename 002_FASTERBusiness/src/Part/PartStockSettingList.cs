/*
 * Loads every row that Inventory.PartStockSettingGet returns for one part into an editable list of
 * PartStockSetting items. Each item is built through the reader constructor, which marks it old
 * and stores its checksum for later concurrency checks.
 */
using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Part
{
    /// <summary>
    /// A editable root collection.
    /// </summary>
    [Serializable]
    public class PartStockSettingList : BusinessListBase<PartStockSettingList, PartStockSetting>
    {
        #region Constructors
        private PartStockSettingList() { /* require use of factory methods */ }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Gets the part stock setting list.
        /// </summary>
        /// <param name="partID">The part ID.</param>
        /// <returns></returns>
        public static PartStockSettingList GetPartStockSettingList(int partID)
        {
            return DataPortal.Fetch<PartStockSettingList>(partID);
        }
        #endregion

        #region Data Access
        /// <summary>
        /// Loads a <see cref="PartStockSettingList"/> collection from the database.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Turns off list-change notifications during the bulk load so bound views refresh
            // once, not once per row.
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = connection.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartStockSettingGet"))
            {
                cmd.Parameters.Add(connection.CreateParameter("@p_PartID", criteria));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    // Zero rows gives an empty list rather than the exception PartStockSetting.Get
                    // raises when isLegacy is true.
                    while (dr.Read())
                        this.Add(new PartStockSetting(dr));
                }
            }
            RaiseListChangedEvents = true;
        }
        #endregion

        #region Delete Self
        internal void Delete()
        {
            foreach (PartStockSetting wg in this)
                DeletedList.Add(wg);
            DeletedList.Clear();

            // Each Save passes the edit-permission check and then deletes through
            // DataPortal_DeleteSelf, which compares the stored checksum with the current database
            // row.
            foreach (PartStockSetting wg in this) { wg.Delete(); wg.Save(); }
        }
        #endregion

    }
}
