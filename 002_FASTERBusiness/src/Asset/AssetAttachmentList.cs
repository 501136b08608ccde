using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// AssetAttachmentList (editable list).
    /// </summary>
    /// <remarks>
    /// The items of the collection are <see cref="AssetAttachment"/> objects.
    /// </remarks>
    [Serializable]
    public class AssetAttachmentList : BusinessListBase<AssetAttachmentList, AssetAttachment>
    {
        #region Constructors

        /// <summary>
        /// Prevents a default instance of the <see cref="AssetAttachmentList"/> class from being created.
        /// </summary>
        private AssetAttachmentList()
        {
            // Prevent direct creation
        }

        #endregion Constructors

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="AssetAttachmentList"/> object.
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        /// <returns>A reference to the fetched <see cref="AssetAttachmentList"/> object.</returns>
        public static AssetAttachmentList GetAssetAttachmentList(int assetID)
        {
            if (!AssetAttachment.CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Asset Attachment"));

            return DataPortal.Fetch<AssetAttachmentList>(assetID);
        }

        #endregion Factory Methods

        #region Data Access

        #region Fetch

        /// <summary>
        /// Loads all <see cref="AssetAttachmentList"/> collection items of the given asset from the database.
        /// </summary>
        /// <param name="assetID">The asset identifier.</param>
        protected void DataPortal_Fetch(int assetID)
        {
            // List-change events are held back while the items are added one by one, then turned
            // back on once loading ends.
            this.RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetAttachmentGet"))
                {
                    // The same procedure as the single fetch, called here with an asset ID, so the
                    // reader can return many rows.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        Fetch(dr);
                }
            }

            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads all <see cref="AssetAttachmentList"/> collection items from the given DataReader.
        /// </summary>
        /// <param name="rdr">The DataReader used to hydrate the collection.</param>
        protected void Fetch(NullableDataReader rdr)
        {
            while (rdr.Read())
            {
                // Through the reader constructor each item is marked as existing and given its own
                // checksum.
                Add(new AssetAttachment(rdr));
            }
        }

        #endregion Fetch

        #region Update

        /// <summary>
        /// Updates in the database all changes made to the <see cref="AssetAttachmentList"/> object.
        /// </summary>
        protected override void DataPortal_Update()
        {
            RaiseListChangedEvents = false;

            // Deleted items are processed before the remaining ones are saved, and the deleted
            // list is cleared afterwards so those items are not handled again on the next save.
            foreach (AssetAttachment item in DeletedList)
                item.Delete();

            DeletedList.Clear();

            // Each item runs its own save, with its own permission, concurrency and cache
            // handling.
            foreach (AssetAttachment item in this)
                item.Save();

            RaiseListChangedEvents = true;
        }

        #endregion Update

        #endregion Data Access
    }
}
