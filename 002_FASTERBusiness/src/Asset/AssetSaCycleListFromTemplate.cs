using System;
using System.Linq;
using System.Data.SqlClient;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Child list of service cycles for one asset, filled by Fetch in the order the procedure
    /// returns its rows.
    /// </summary>
    [Serializable]
    public class AssetSaCycleListFromTemplate : BusinessListBase<AssetSaCycleListFromTemplate, AssetSaCycleFromTemplate>
    {
        #region Private Constructors
        /// <summary>
        /// Private constructor.
        /// </summary>
        private AssetSaCycleListFromTemplate()
        { /* require use of factory methods */
            // Marked as a child so that it is saved and serialized as part of its parent object.
            MarkAsChild();
        }
        #endregion

        #region Business Methods

        /// <summary>
        /// The assetID argument is not used here; the new item comes back with default values.
        /// </summary>
        public void AddSaCyle(int assetID)
        {
            AssetSaCycleFromTemplate newAssetTire = AssetSaCycleFromTemplate.NewAssetSaCycle();
            // Contains compares items through their identity, which is the same for every unsaved
            // item, so a new item is added without the Contains check.
            if (newAssetTire.IsNew || !Contains(newAssetTire))
            {
                Add(newAssetTire);
            }
        }

        #endregion 

        #region Factory Methods
        internal static AssetSaCycleListFromTemplate NewAssetSaCycleList()
        {
            return new AssetSaCycleListFromTemplate();
        }
        #endregion

        #region Object Authorization

        /// <summary>
        /// Determine if the user can retrieve the objects.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
         #endregion

        #region Data Access

        /// <summary>
        /// Loads the AssetSaCycle objects of the given asset from the database.
        /// </summary>
        /// <param name="assetID">The Asset ID.</param>
        internal void Fetch(Int32 assetID)
        {
            using (ZennotiaConnectionManager lConnection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = lConnection.CreateCommand(
                   System.Data.CommandType.StoredProcedure, "faster.AssetSaCyclesGetAllByAssetID"))
                {
                    cmd.Parameters.Add(lConnection.CreateParameter("@p_AssetID", assetID));
                    // The current user ID is sent along with the asset ID, so the rows returned
                    // can depend on who is calling.
                    cmd.Parameters.Add(lConnection.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    using (var dataReader = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // One child is built per row; if there are no rows, the list stays empty.
                        while (dataReader.Read())
                            Add(new AssetSaCycleFromTemplate(dataReader));
                    }
                }
            }
        }
        #endregion 
    }
}
