using System;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Editable child list of IncomingAssetSa items; it is saved only through its parent, using the
    /// Insert or Update calls below.
    /// </summary>
    [Serializable()]
    public class IncomingAssetSaList : Csla.BusinessListBase<IncomingAssetSaList, IncomingAssetSa>
    {
        #region Business Methods

        /// <summary>
        /// Adds the sa.
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        public void AddSa(int assetID)
        {
            // The assetID argument is not used; each call adds one blank item created through the
            // data portal.
            var item = IncomingAssetSa.NewAssetSa();
            // Contains compares through the item's identity, which is 0 for every new blank item,
            // so a new item is added without the Contains check.
            if (item.IsNew || !this.Contains(item))
            {
                this.Add(item);
            }
        }

        #endregion //Business Methods

        #region Factory Methods

        /// <summary>
        /// Creates the new asset sa list.
        /// </summary>
        /// <returns>IncomingAssetSaList.</returns>
        internal static IncomingAssetSaList NewAssetSaList()
        {
            return new IncomingAssetSaList();
        }

        #endregion //Factory Methods

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="IncomingAssetSaList"/> class.
        /// </summary>
        private IncomingAssetSaList()
        {
            // Marks the list as a child so it is saved with its parent object, not on its own.
            MarkAsChild();
        }

        #endregion //Constructor

        #region Data Access

        /// <summary>
        /// Gets the specified incoming asset ID.
        /// </summary>
        /// <param name="incomingAssetID">The incoming asset ID.</param>
        /// <returns>IncomingAssetSaList.</returns>
        internal IncomingAssetSaList Get(int incomingAssetID)
        {
            // Loads rows into this same instance and returns it, so a call on a list that already
            // holds items adds to them.
            using (var ctx = Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = ctx.CreateCommand(
                    System.Data.CommandType.StoredProcedure, "faster.AssetSaGetAllByAssetID"))
                {
                    command.Parameters.Add(ctx.CreateParameter("@p_AssetID", incomingAssetID));

                    using (var dr = new Application.Common.NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new IncomingAssetSa(dr));
                        }
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// Inserts the new sa items.
        /// </summary>
        /// <param name="incomingAssetID">The incoming asset id.</param>
        /// <param name="incomingAssetMeterList">The incoming asset meter list.</param>
        internal void Insert(int incomingAssetID, IncomingAssetMeterList incomingAssetMeterList)
        {
            // Events are turned off while items are saved so bound views do not refresh for every
            // row; they come back on only if no insert throws.
            this.RaiseListChangedEvents = false;

            foreach (IncomingAssetSa item in this)
            {
                // Only new items are inserted; items loaded from the database are left as they
                // are.
                if (item.IsNew)
                {
                    item.Insert(incomingAssetID, incomingAssetMeterList);
                }
            }

            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Replaces the stored sa items with the items of this list.
        /// </summary>
        /// <param name="incomingAssetID">The incoming asset id.</param>
        /// <param name="incomingAssetMeterList">The incoming asset meter list.</param>
        internal void Update(int incomingAssetID, IncomingAssetMeterList incomingAssetMeterList)
        {
            // Replacement runs in two passes: every stored row is deleted first, then every item
            // is inserted again.
            this.RaiseListChangedEvents = false;

            // The clone is taken before the deletes, so the insert pass works on copies whose
            // state was read before any delete ran.
            var LoopList = this.Clone();

            // Items removed from the list have their stored rows deleted as well.
            foreach (var Object in DeletedList)
            {
                Object.Delete(Object.AssetSaID);
            }

            foreach (var Object in this)
            {
                // Deletes by each item's own AssetSaID, so the stored rows removed are the ones
                // this list loaded, not every row of the asset.
                Object.Delete(Object.AssetSaID);
            }

            // Every item is inserted, new or old, because its stored row was removed by the pass
            // above.
            foreach (var Object in LoopList)
            {
                Object.Insert(incomingAssetID, incomingAssetMeterList);
            }

            // The inserted copies take the place of the old items, so the list holds the stored
            // rows as they now are.
            for (int i = 0; i < LoopList.Count; i++)
            {
                this[i] = LoopList[i];
            }

            DeletedList.Clear();

            this.RaiseListChangedEvents = true;
        }

        #endregion //Data Access
    }
}
