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
    /// List of Part List Asset objects
    /// </summary>
    [Serializable]
    public class PartListAssetList : BusinessListBase<PartListAssetList, PartListAsset>
    {
        #region Factory Methods

        /// <summary>
        /// Private so lists come only from the factory methods through the data portal.
        /// </summary>
        private PartListAssetList()
        { /* require use of factory methods */ }
        #endregion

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
        /// Checks to see if user has permissions to add an asset
        /// </summary>
        /// <returns><c>true</c> if an asset may be added; otherwise, <c>false</c>.</returns>
        public static bool CanAddObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Internal so a parent object can own this list as a child collection.
        /// </summary>
        internal static PartListAssetList NewChildPartListAssetList()
        {
            return DataPortal.CreateChild<PartListAssetList>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="PartListAssetList" /> object, based on given criteria.
        /// </summary>
        /// <param name="partListID">The Part ID parameter of the PartListAssetList to fetch.</param>
        /// <returns>A reference to the fetched <see cref="PartListAssetList" /> object.</returns>
        public static PartListAssetList GetPartListAssetList(int partListID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "PartListAssetList"));

            return DataPortal.Fetch<PartListAssetList>(partListID);
        }

        /// <summary>
        /// The failure text uses the view message even though this is an add check.
        /// </summary>
        public static PartListAssetList NewPartListAssetList()
        {
            if (!CanAddObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "PartListAssetList"));

            return DataPortal.Create<PartListAssetList>();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal keeps the save on the client side; the transaction scope wraps every child
        /// insert, update and delete so one failure rolls all of them back.
        /// </summary>
        [RunLocal]
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // CSLA walks deleted items first, then new and dirty items, calling each child's
            // Child_ method.
            Child_Update();
        }

        /// <summary>
        /// Retrieves the assets of the given part list into this <see cref="PartListAssetList" />.
        /// </summary>
        /// <param name="criteria">The Part List ID to use to fetch the <see cref="PartListAssetList" />.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Suppressed while loading so bound controls do not redraw once per row; it must be
            // restored at the end.
            RaiseListChangedEvents = false;
            
            using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                
                using (CommandWrapper command = conn.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListAssetGet"))
                {
                    command.Parameters.Add(conn.CreateParameter("@p_PartListID", criteria));
                    
                    using (NullableDataReader rdr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            // Items built from the reader are marked old, so fetching does not
                            // make the list dirty.
                            Add(PartListAsset.NewPartListAsset(rdr));
                        }
                    }
                }
            }
            // Not in a finally block, so an exception during the read leaves events switched off.
            RaiseListChangedEvents = true;
        }

        #endregion
        /// <summary>
        /// Returns an empty string on success, or a message when the pair already exists in the
        /// database for this component and association type, or in the part list, saved or not.
        /// </summary>
        public string Add(int partListID, int assetID, int repairGroupComponentID, int associationTypeID)
        {
            var itemExistsOnThisList = false;
            var itemExistsInDatabase = false;
                // check to see if record exists in the database..
            itemExistsInDatabase = CheckInsert(partListID, assetID, repairGroupComponentID, associationTypeID);
            
            // The list check runs only when the database check found nothing, so at most one of
            // the two flags is ever true.
            if (!itemExistsInDatabase)
            {
                itemExistsOnThisList =  CheckInsert(partListID, assetID)
                    || this.Any(partAsset => Object.Equals(partAsset.PartListID, partListID) && Object.Equals(partAsset.AssetID, assetID));
                if (!itemExistsOnThisList)
                {
                    PartListAsset item = PartListAsset.NewChildPartListAsset();
                    item.PartListID = partListID;
                    item.AssetID = assetID;
                    // The new child is added unsaved; nothing reaches the database until the list
                    // is saved.
                    Add(item);
                }
            }
            // The database match takes priority over the list match in the returned message.
            if (itemExistsInDatabase)
                return StringResources.RecordExistsOnMultipleItemList;
            if (itemExistsOnThisList)
                    return StringResources.RecordExistsOnSingleItemList;
            return string.Empty;
        }

        /// <summary>
        /// Removes only the first match; no match leaves the list unchanged.
        /// </summary>
        public void Remove(int assetID)
        {
            var partListAsset = this.FirstOrDefault(partAsset => Object.Equals(partAsset.AssetID, assetID));

            if (partListAsset != null)
                Remove(partListAsset);
        }

        /// <summary>
        /// Queries the stored get procedure, not the in-memory items, so unsaved additions are not
        /// detected here.
        /// </summary>
        private Boolean CheckInsert(int partListID, int assetID)
        {
            bool exists = false;
            using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper command = conn.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListAssetGet"))
                {
                    command.Parameters.Add(conn.CreateParameter("@p_PartListID", partListID));
                    command.Parameters.Add(conn.CreateParameter("@p_AssetID", assetID));
                    // Any non-null first column of the first row counts as a match; an empty
                    // result gives null.
                    exists = (!Object.Equals(command.ExecuteScalar(), null));
                }
            }
            return exists;
        }
        /// <summary>
        /// Uses the component and association type IDs, which are never stored on the item itself.
        /// </summary>
        private bool CheckInsert(int partListID, int assetID, int repairGroupComponentID, int associationTypeID)
        {
            bool exists = false;
            using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper command = conn.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListAssetIsExists"))
                {
                    command.Parameters.Add(conn.CreateParameter("@p_PartListID", partListID));
                    command.Parameters.Add(conn.CreateParameter("@p_AssetID", assetID));
                    command.Parameters.Add(conn.CreateParameter("@p_RepairGroupComponentID", repairGroupComponentID));
                    command.Parameters.Add(conn.CreateParameter("@P_AssociationTypeID", associationTypeID));
                    exists = (!Object.Equals(command.ExecuteScalar(), null));
                }
            }
            return exists;
        }
    }
}
