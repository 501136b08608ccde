/*
 * Loads every row that the part price get procedure returns for one part ID as a PartPriceSetting
 * item, each built through the item's reader constructor so it starts out existing and unchanged.
 * Delete removes the items from the database one by one, each through its own Delete and Save.
 */
#region Using

using System;
using Csla;
using System.Data;
using FASTER.Application.Common;
using System.Security;

#endregion

namespace FASTER.Business.Part
{
    [Serializable()]
    public class PartPriceSettingList : BusinessListBase<PartPriceSettingList, PartPriceSetting>
    {
        #region Constructor

        private PartPriceSettingList()
        {
            /* require use of factory methods */
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Unlike PartPriceSetting.Get, this makes no permission check before fetching.
        /// </summary>
        public static PartPriceSettingList GetPartPriceSettingList(int partID)
        {
            return DataPortal.Fetch<PartPriceSettingList>(new object[] { partID });
        }

        #endregion

        #region Data Access

        /// <summary>
        /// List-changed events are off during the load so that adding each row raises none. Every
        /// returned row becomes an item, so an empty result gives an empty list.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager cnx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cnx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartPriceSettingGet"))
                {
                    cmd.Parameters.Add(cnx.CreateParameter("@p_PartID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new PartPriceSetting(dr));
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Moves every item into the deleted list, clears that list, then marks each item still
        /// held in this list for deletion and saves it.
        /// </summary>
        internal void Delete()
        {
            foreach (PartPriceSetting item in this)
            {
                DeletedList.Add(item);
            }
            DeletedList.Clear();
            foreach (PartPriceSetting item in this)
            {
                // Saving an item marked as deleted runs its edit-permission check and then
                // DataPortal_DeleteSelf with its concurrency check. The object that Save returns
                // is not kept.
                item.Delete();
                item.Save();
            }
        }

        #endregion

    }
}
