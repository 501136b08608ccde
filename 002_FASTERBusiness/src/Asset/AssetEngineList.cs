using System;
using System.Data;
using System.Linq.Expressions;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Represents asset engine list collection.
    /// </summary>
    [Serializable]
    public class AssetEngineList : BusinessListBase<AssetEngineList, AssetEngine>
    {
        #region Factory Methods

        /// <summary>
        /// Returns asset engine collection.
        /// </summary>
        /// <param name="assetID">The asset id.</param>
        /// <returns>A collection of asset engine.</returns>
        public static AssetEngineList GetAssetEngineList(int assetID)
        {
            if (!AssetEngine.CanGetObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "AssetEngine"));
            }

            return DataPortal.Fetch<AssetEngineList>(assetID);
        }

        /// <summary>
        /// Prevent construction out side of the class.
        /// </summary>
        private AssetEngineList()
        {
        }

        /// <summary>
        /// Loads the asset engines of the given asset.
        /// </summary>
        /// <param name="assetID">The asset id.</param>
        protected void DataPortal_Fetch(int assetID)
        {
            // Change events are suppressed while loading so bound controls are not refreshed once
            // per row.
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.AssetEngineGet"))
                {
                    // The same stored procedure used for a single engine returns all of an asset's
                    // engines when given the asset id instead.
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetID", assetID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(enableDeadlockRetry: true)))
                    {
                        Fetch(rdr);
                    }
                }
            }
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Fetch the data from the reader.
        /// </summary>
        /// <param name="rdr">Reference to reader.</param>
        protected void Fetch(NullableDataReader rdr)
        {
            // An asset with no engines yields an empty list, not an error.
            while (rdr.Read())
            {
                Add(new AssetEngine(rdr));
            }
        }
        #endregion // Factory Methods

        #region Data Access

        /// <summary>
        /// Save the data to the database.
        /// </summary>
        protected override void DataPortal_Update()
        {
            // Set raise list changed events to false.
            RaiseListChangedEvents = false;

            // Process the deleted rows by calling Delete on each child first.
            foreach (AssetEngine child in DeletedList)
            {
                // Deleted children are processed first and the deleted list is cleared so they are
                // not deleted again on a later save.
                child.Delete();
            }
            DeletedList.Clear();

            // Process the active lists by calling Save
            foreach (AssetEngine child in this)
            {
                // Each child saves itself, so each runs its own permission and concurrency checks,
                // and any failure stops the rest.
                child.Save();
            }

            // Set raise list changed events to true.
            RaiseListChangedEvents = true;
        }
        #endregion // Data Access
    }
}
