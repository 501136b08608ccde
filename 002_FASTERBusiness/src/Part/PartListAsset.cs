#region using directives

using FASTER.Application.Common;

using System;
using System.Data;
using System.Security;

using Csla;

#endregion

namespace FASTER.Business.Part
{
    /// <summary>
    /// PartListAsset
    /// </summary>
    /// <remarks>
    /// {PartListAssetInfo}
    /// </remarks>
    [Serializable]
    public class PartListAsset : BusinessBase<PartListAsset>
    {
        #region Property Definitions

        /// <summary>
        /// A link row is keyed by the pair of part list ID and asset ID; both are sent to the
        /// insert, update and delete procedures.
        /// </summary>
        static readonly PropertyInfo<int> PartListIDProperty = RegisterProperty<int>(c => c.PartListID);
        /// <summary>
        /// Gets the Part List ID value.
        /// </summary>
        /// <value>The Part List ID value.</value>
        public int PartListID
        {
            // Reads go through the registered property so CSLA field management and authorization
            // apply.
            get { return GetProperty(PartListIDProperty); }
            // SetProperty marks the object dirty, so a later save of the parent list sends it to
            // Child_Update.
            set { SetProperty(PartListIDProperty, value); }
        }

        /// <summary>
        /// Remove on the list matches on this value alone, so two rows in one list with the same
        /// asset ID cannot be told apart there.
        /// </summary>
        static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        /// <summary>
        /// Gets the Asset ID value.
        /// </summary>
        /// <value>The Asset ID value.</value>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Private so instances come only from the data portal factories, which run Child_Create or
        /// DataPortal_Create.
        /// </summary>
        private PartListAsset()
        { /* require use of factory method */ }
        #endregion

        #region Permissions

        /// <summary>
        /// No rules are registered here; the Can methods below return true unconditionally.
        /// </summary>
        private static void AddObjectAuthorizationRules()
        {
        }

        /// <summary>
        /// Determines whether this instance [can add object].
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance [can add object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            return true;
        }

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
        /// Determines whether this instance [can delete object].
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance [can delete object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can edit object].
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance [can edit object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// New Part List Asset.
        /// </summary>
        /// <param name="rdr">Contains DataReader to read</param>
        /// <returns>PartListAsset.</returns>
        public static PartListAsset NewPartListAsset(NullableDataReader rdr)
        { return DataPortal.CreateChild<PartListAsset>(rdr); }

        /// <summary>
        /// Child create method.
        /// </summary>
        protected override void Child_Create()
        { LoadProperty(PartListIDProperty, default(int)); }

        #region Data Access - Fetch, CreateChild

        /// <summary>
        /// Reached through DataPortal.CreateChild with a reader; the default create runs first so
        /// the reader values overwrite the defaults.
        /// </summary>
        private void Child_Create(NullableDataReader rdr)
        {
            Child_Create();
            // Reads the current row only; the caller advances the reader.
            Fetch(rdr);
        }

        /// <summary>
        /// Column names must match the result set of the get procedure; a missing column makes
        /// GetInt32 fail.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(PartListIDProperty, rdr.GetInt32("PartListID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));

            // A row loaded from the database is existing data, so marking it old makes a save call
            // update or delete rather than insert.
            MarkOld();
        }

        #endregion

        /// <summary>
        /// Creates a new PartListAsset.
        /// </summary>
        /// <returns>PartListAsset.</returns>
        /// <exception cref="System.Security.SecurityException">If add permission is denied.</exception>
        public static PartListAsset NewPartListAsset()
        {
            // CanAddObject always returns true, so this check never throws as written.
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartListAsset"));

            return DataPortal.Create<PartListAsset>();
        }

        /// <summary>
        /// Creates a new child PartListAsset.
        /// </summary>
        /// <returns>PartListAsset.</returns>
        /// <exception cref="System.Security.SecurityException">If add permission is denied.</exception>
        public static PartListAsset NewChildPartListAsset()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartListAsset"));

            // Created as a child, so it is saved only through its parent list and not on its own.
            return DataPortal.CreateChild<PartListAsset>();
        }

        #endregion

        #region Data Access - Insert, Update, Delete

        /// <summary>
        /// Saves the PartListAsset.
        /// </summary>
        /// <returns>Returns the updated PartListAsset business object.</returns>
        /// <exception cref="System.Security.SecurityException">If insert permission is denied.</exception>
        public new PartListAsset Save()
        {
            // Only new objects are checked for add permission; existing ones pass straight to the
            // base save.
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartListAsset"));

            return base.Save();
        }

        /// <summary>
        /// Inserts a new PartListAsset instance.
        /// </summary>
        protected override void DataPortal_Insert()
        {
            // Each insert opens its own connection from the tenant-aware manager; inside a list
            // save it runs under the list's transaction scope.
            using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = conn.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListAssetInsert"))
                {
                    command.Parameters.Add(conn.CreateParameter("@p_PartListID", ReadProperty(PartListIDProperty)));
                    command.Parameters.Add(conn.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));

                    // The true argument hands the rows-affected check a flag rather than a row
                    // count, unlike the delete, which expects exactly 1.
                    Function.CheckRowsAffected(command.ExecuteNonQuery(true),
                                               true,
                                               ExceptionResources.PartListAssetNew,
                                               this);
                }
            }
        }

        /// <summary>
        /// Update a PartListAsset instance.
        /// </summary>
        protected override void DataPortal_Update()
        {
            // Sends the same two key values as the insert, so the procedure receives no separate
            // new value to change to.
            using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = conn.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListAssetUpdate"))
                {
                    command.Parameters.Add(conn.CreateParameter("@p_PartListID", ReadProperty(PartListIDProperty)));
                    command.Parameters.Add(conn.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));

                    // The message is the insert message, so a failed update reports the insert
                    // text.
                    Function.CheckRowsAffected(command.ExecuteNonQuery(true),
                                               true,
                                               ExceptionResources.PartListAssetNew,
                                               this);
                }
            }
        }

        /// <summary>
        /// Takes the part list ID from the parent passed by CSLA so a child added before the parent
        /// had its ID still saves under the right list.
        /// </summary>
        private void Child_Insert(PartListAsset partListAsset)
        {
            LoadProperty(PartListIDProperty, partListAsset.PartListID);
            DataPortal_Insert();
        }

        /// <summary>
        /// Used when the list is the root and no parent object is supplied.
        /// </summary>
        private void Child_Insert()
        {
            DataPortal_Insert();
        }

        /// <summary>
        /// Called by CSLA for items removed from the list and moved to its deleted list.
        /// </summary>
        private void Child_DeleteSelf()
        {
            DataPortal_Delete();
        }

        /// <summary>
        /// Self Deletes the PartListAsset instance.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete()
        {
            // Deletes by the part list and asset ID pair.
            using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = conn.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListAssetDelete"))
                {
                    command.Parameters.Add(conn.CreateParameter("@p_PartListID", ReadProperty(PartListIDProperty)));
                    command.Parameters.Add(conn.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));

                    // Exactly one row must be removed; zero or more than one rows fails the check.
                    Function.CheckRowsAffected(command.ExecuteNonQuery(true), 
                                               1,
                                               ExceptionResources.PartListAssetDelete, 
                                               this);
                }
            }
        }

        /// <summary>
        /// Runs only for dirty, non-new items during the parent's child update.
        /// </summary>
        private void Child_Update()
        {
            DataPortal_Update();
        }
        #endregion
    }
}
