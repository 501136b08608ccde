#region using directives

using System;
using System.Data;
using System.Linq;
using System.Security;

using Csla;

using FASTER.Application.Common;

#endregion

namespace FASTER.Business.Part
{
    /// <summary>
    /// List of Part List Make Model objects
    /// </summary>
    [Serializable]
    public class PartListMakeModelList : BusinessListBase<PartListMakeModelList, PartListMakeModel>
    {
        #region Permissions

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }
        /// <summary>
        /// Checks to see if user has permissions to add a make and model
        /// </summary>
        /// <returns><c>true</c> if a make and model may be added; otherwise, <c>false</c>.</returns>
        public static bool CanAddObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Internal so a parent object can hold this list as a child collection.
        /// </summary>
        internal static PartListMakeModelList NewChildPartListMakeModelList()
        {
            return DataPortal.CreateChild<PartListMakeModelList>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="PartListMakeModelList" /> object, based on given criteria.
        /// </summary>
        /// <param name="partListID">The Part ID parameter of the PartListMakeModelList to fetch.</param>
        /// <returns>A reference to the fetched <see cref="PartListMakeModelList" /> object.</returns>
        public static PartListMakeModelList GetPartListMakeModelList(int partListID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "PartListMakeModelList"));

            return DataPortal.Fetch<PartListMakeModelList>(partListID);
        }

        /// <summary>
        /// The failure text uses the view message though this is an add check.
        /// </summary>
        public static PartListMakeModelList NewPartListMakeModelList()
        {
            if (!CanAddObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "PartListMakeModelList"));

            return DataPortal.Create<PartListMakeModelList>();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal keeps the save on the client side; the transaction scope wraps all child
        /// changes so a failed item rolls back the rest.
        /// </summary>
        [RunLocal]
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Child_Update();
        }

        /// <summary>
        /// Retrieves the makes and models of the given part list into this <see cref="PartListMakeModelList" />.
        /// </summary>
        /// <param name="criteria">The Part List ID to use to fetch the <see cref="PartListMakeModelList" />.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Events are off during loading so bound controls refresh once; they must be turned
            // back on afterwards.
            RaiseListChangedEvents = false;
            
            using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                
                using (CommandWrapper command = conn.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListMakeModelGet"))
                {
                    command.Parameters.Add(conn.CreateParameter("@p_PartListID", criteria));
                    
                    using (NullableDataReader rdr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            // Fetched items are marked old, so loading leaves the list clean.
                            Add(PartListMakeModel.NewPartListMakeModel(rdr));
                        }
                    }
                }
            }
            // Not in a finally block, so a read failure leaves events switched off.
            RaiseListChangedEvents = true;
        }

        #endregion
        /// <summary>
        /// Returns an empty string when the item is added, otherwise a message saying the
        /// combination already exists in the database or in the list, saved or not.
        /// </summary>
        public string Add(int partListID, int makeID, int modelID, int? engineID, short year, int repairGroupComponentID, int associationTypeID)
        {
            var itemExistsOnThisList = false;
            var itemExistsInDatabase = false;
                // The engine is not part of either duplicate check, so two links differing only by
                // engine count as duplicates.
                if (CheckInsert(partListID, makeID, modelID, year, repairGroupComponentID, associationTypeID)) // check to see if record exists in the database..
                {
                    itemExistsInDatabase = true;
                }
                else
                {
                    // Reached only when the database check found nothing, so at most one flag ends
                    // up true.
                    itemExistsOnThisList = CheckInsert(partListID, makeID, modelID, year)
                        || this.Any(item => item.PartListID == partListID && item.MakeID == makeID && item.ModelID == modelID && item.Year == year);
                    if (!itemExistsOnThisList)
                    {
                        var newItem = PartListMakeModel.NewChildPartListMakeModel();
                        newItem.PartListID = partListID;
                        newItem.MakeID = makeID;
                        newItem.ModelID = modelID;
                        // Left unset when null, so the new item keeps the default null EngineID.
                        if(engineID != null)
                            newItem.EngineID = engineID.Value;
                        newItem.Year = year;
                        // Added unsaved; the row is written only when the list is saved.
                        Add(newItem);
                    }
                }
            // A database match takes priority over a list match in the returned message.
            if (itemExistsInDatabase)
                return StringResources.RecordExistsOnMultipleItemList;
            if (itemExistsOnThisList)
                    return StringResources.RecordExistsOnSingleItemList;
            return string.Empty;
        }

        /// <summary>
        /// Removes the first item with this detail ID; unsaved items all have 0, so passing 0
        /// removes the first of them.
        /// </summary>
        public void Remove(int partListAssetDetailID)
        {
            var partListMakeModel = this.FirstOrDefault(partMakeModel => Object.Equals(partMakeModel.PartListAssetDetailID, partListAssetDetailID));

            if (partListMakeModel != null)
                Remove(partListMakeModel);
        }

        private bool CheckInsert(int partListID, int makeID, int modelID, short year, int repairGroupComponentID, int associationTypeID)
        {
            bool exists = false;
            using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper command = conn.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListMakeModelIsExists"))
                {
                    command.Parameters.Add(conn.CreateParameter("@p_PartListID", partListID));
                    command.Parameters.Add(conn.CreateParameter("@p_Year", year));
                    command.Parameters.Add(conn.CreateParameter("@p_MakeID", makeID));
                    command.Parameters.Add(conn.CreateParameter("@p_ModelID", modelID));
                    command.Parameters.Add(conn.CreateParameter("@p_RepairGroupComponentID", repairGroupComponentID));
                    command.Parameters.Add(conn.CreateParameter("@P_AssociationTypeID", associationTypeID));
                    // Any non-null first column of the first row counts as existing; no rows gives
                    // null.
                    exists = (!Object.Equals(command.ExecuteScalar(), null));
                }
            }
            return exists;
        }

        private bool CheckInsert(int partListID, int makeID, int modelID, short year)
        {
            bool exists = false;
            using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                // Queries the database get procedure, so items added to this list but not saved
                // are not found.
                using (CommandWrapper command = conn.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListMakeModelGet"))
                {
                    command.Parameters.Add(conn.CreateParameter("@p_PartListID", partListID));
                    command.Parameters.Add(conn.CreateParameter("@p_Year", year));
                    command.Parameters.Add(conn.CreateParameter("@p_MakeID", makeID));
                    command.Parameters.Add(conn.CreateParameter("@p_ModelID", modelID));
                    exists = (!Object.Equals(command.ExecuteScalar(), null));
                }
            }
            return exists;
        }
    }
}
