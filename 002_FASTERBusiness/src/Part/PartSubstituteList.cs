/*
 * Holds substitute links read from Inventory.PartSubstituteGet, either every link or only those
 * for one PartID, and builds each one as a child through PartSubstitute.NewPartSubstitute(dr).
 * Items leave the list through RemovePartSubstituteItem or are queued with Delete. Update(partID)
 * then deletes the queued items and writes the rest through PartSubstitute's internal Update and
 * DeleteSelf, outside the data portal. Saving the list itself goes through DataPortal_Update and
 * Csla's child update instead.
 */
#region

using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

#endregion

namespace FASTER.Business.Part
{
    /// <summary>
    /// PartSubstitute Collection
    /// </summary>
    [Serializable]
    public class PartSubstituteList : BusinessListBase<PartSubstituteList, PartSubstitute>
    {
        private PartSubstituteList()
        {
        }

        public static PartSubstituteList GetPartSubstituteList()
        {
            return DataPortal.Fetch<PartSubstituteList>();
        }

        public static PartSubstituteList GetPartSubstituteList(int partID)
        {
            return DataPortal.Fetch<PartSubstituteList>(partID);
        }
        #region overrides

        /// <summary>
        /// Called by the server-side DataPortal to create a new object.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // The empty argument array means Csla's child update passes no parent or extra values
            // to each child.
            Child_Update(new object[] { });
        }

        #region read

        private void DataPortal_Fetch()
        {
            // List-changed events are switched off while rows are added and switched back on
            // afterwards, so no event is raised for each added row.
            RaiseListChangedEvents = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartSubstituteGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Each row passes through NewPartSubstitute, which throws
                        // SecurityException when CanAddObject is false, so reading the list needs
                        // the add permission.
                        while (dr.Read())
                            Add(PartSubstitute.NewPartSubstitute(dr));
                    }
                }
            }

            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartSubstituteGet"))
                {
                    // Only @p_PartID is sent here; the overload without arguments sends no
                    // parameters at all.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            Add(PartSubstitute.NewPartSubstitute(dr));
                    }
                }
            }

            RaiseListChangedEvents = true;
        }

        #endregion

        /// <summary>
        /// Throws a plain Exception when no item matches. Otherwise Remove hands the item to Csla's
        /// list base, which tracks removed children for deletion.
        /// </summary>
        public void RemovePartSubstituteItem(int partSubstituteID)
        {
            PartSubstitute item = GetPartSubstituteItem(partSubstituteID);
            if (Equals(item, null))
                throw new Exception(string.Format(StringResources.EntityNotExist, typeof(PartSubstitute).Name));
            else
                Remove(item);
        }

        private PartSubstitute GetPartSubstituteItem(int partSubstituteID)
        {
            // Matches on PartSubstituteID alone and returns the first hit, so when links of
            // several parts are loaded, the earliest link to that substitute is the one chosen.
            foreach (var item in this)
                if (item.PartSubstituteID.Equals(partSubstituteID))
                    return item;
            return null;
        }

        public void Delete(PartSubstitute partSubstitute)
        {
            // Adds the item to DeletedList without removing it from the list, which is why Update
            // skips items that DeletedList contains.
            DeletedList.Add(partSubstitute);
        }

        /// <summary>
        /// Deletes the items queued by Delete first; the others are then updated one by one when
        /// the given id matches either side of the link, and the pending deletes are cleared.
        /// </summary>
        public void Update(int partID)
        {
            RaiseListChangedEvents = false;
            foreach (PartSubstitute item in DeletedList)
                item.DeleteSelf();
            foreach (PartSubstitute item in this)
                if (!DeletedList.Contains(item))
                {
                    // Example: for Update(7), a link with PartID 7 and substitute 9 is updated, a
                    // link with PartID 3 and substitute 7 is updated, and a link with PartID 3 and
                    // substitute 9 is skipped.
                    if (item.PartID == partID || item.PartSubstituteID == partID)
                        item.Update();
                }
            // Clearing after both loops means each queued delete runs only once, in the first call
            // to Update.
            DeletedList.Clear();

            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
