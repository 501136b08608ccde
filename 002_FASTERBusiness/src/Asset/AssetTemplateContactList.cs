using System;
using Csla;
using Csla.Serialization;
using FASTER.Application.Common;
using System.Data;
using System.Data.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// AssetTemplateContactList (editable child list).
    /// </summary>
    [Serializable]
    public class AssetTemplateContactList : BusinessListBase<AssetTemplateContactList, AssetTemplateContact>
    {
        #region Factory Methods
        /// <summary>
        /// Prevents a default instance of the <see cref="AssetTemplateContactList"/> class
        /// from being created.
        /// </summary>
        private AssetTemplateContactList()
        { /* Prevent direct creation */ }

        /// <summary>
        /// Factory method. Loads a <see cref="AssetTemplateContactList"/> collection.
        /// </summary>
        public static AssetTemplateContactList GetAssetTemplateContactList(int assetID)
        {
            // The asset ID is the fetch criteria; the list holds all contacts for that asset.
            return DataPortal.Fetch<AssetTemplateContactList>(assetID);
        }
        #endregion

        #region Data Access
        /// <summary>
        /// Called when [fetch].
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        protected void DataPortal_Fetch(int assetID)
        {
            // List change events are turned off while rows are added, so bound controls are not
            // refreshed once per row, and turned back on afterwards.
            this.RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactGet"))
                {
                    // The same stored procedure as a single contact fetch, called with an asset ID
                    // instead of a contact ID, returns every contact row for that asset.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        this.Fetch(rdr);

                    }
                }
            }
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Fetches the specified REDR.
        /// </summary>
        /// <param name="rdr">The REDR.</param>
        protected void Fetch(NullableDataReader rdr)
        {

            while (rdr.Read())
            {
                // Each row is loaded as a child, so contacts are saved through this list and not
                // one by one.
                Add(new AssetTemplateContact(rdr, true));
            }
        }


        /// <summary>
        /// Called when [update].
        /// </summary>
        protected override void DataPortal_Update()
        {
            this.RaiseListChangedEvents = false;
            // Child_Update saves deleted, new and changed children in turn; events are off
            // meanwhile so the list does not refresh on each change.
            Child_Update();
            this.RaiseListChangedEvents = true;
        }
        #endregion
    }
}
