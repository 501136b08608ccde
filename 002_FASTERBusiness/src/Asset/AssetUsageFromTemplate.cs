/*
 * Represents one usage code attached to an asset, as a child item of AssetUsageListFromTemplate,
 * and writes it to or removes it from the database through stored procedures. Items come either
 * from the two NewAssetUsageFromTemplate factories as new objects, or from a NullableDataReader as
 * objects marked already stored, so the list's save pass skips them. On save, the parent list
 * calls Insert with the owning asset's ID for each new item. For each removed item it calls
 * DeleteSelf with the asset ID and usage code.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using Csla;
using Csla.Validation;
using Csla.Data;
using FASTER.Application.Resources;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// AssetUsage (editable child object).<br/>
    /// This is a generated <see cref="AssetUsage"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is an item of <see cref="AssetUsageListFromTemplate"/> collection.
    /// </remarks>
    [Serializable]
    public class AssetUsageFromTemplate : BusinessBase<AssetUsageFromTemplate>
    {
        /// <summary>
        /// Maintains metadata about <see cref="AssetID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> AssetIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("AssetID", "Asset ID"));
        /// <summary>
        /// Gets or sets the value of the <see cref="AssetID"/> property.
        /// </summary>
        public int? AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AssetUsage"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> AssetUsageProperty = RegisterProperty<string>(new PropertyInfo<string>("AssetUsage", "Asset Usage"));
        /// <summary>
        /// Gets or sets the value of the <see cref="AssetUsage"/> property.
        /// </summary>
        public string AssetUsage
        {
            get { return GetProperty(AssetUsageProperty); }
            set { SetProperty(AssetUsageProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AssetUsageDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> AssetUsageDescProperty = RegisterProperty<string>(new PropertyInfo<string>("AssetUsageDesc", "Asset Usage Description"));
        /// <summary>
        /// Gets or sets the value of the <see cref="AssetUsageDesc"/> property.
        /// </summary>
        public string AssetUsageDesc
        {
            get { return GetProperty(AssetUsageDescProperty); }
            set { SetProperty(AssetUsageDescProperty, value); }
        }

        protected override object GetIdValue()
        {
            // Builds the identity from both key parts joined by a colon: AssetID 7 with usage "A"
            // gives "7:A". A null AssetID, as on items from the single-argument factory, gives
            // ":A".
            return string.Format("{0}:{1}", ReadProperty(AssetIDProperty), ReadProperty(AssetUsageProperty));
        }


        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        #region Constructors

        private AssetUsageFromTemplate()
        {
            // Every constructor marks the object as a child, so it is saved through its parent
            // list rather than on its own.
            MarkAsChild();
        }

        private AssetUsageFromTemplate(string assetUsage)
        {
            MarkAsChild();

            // Leaves AssetID null; Insert supplies the asset ID later.
            LoadProperty(AssetUsageProperty, assetUsage);
        }

        private AssetUsageFromTemplate(int assetID, string assetUsage)
        {
            MarkAsChild();

            LoadProperty(AssetIDProperty, assetID);
            LoadProperty(AssetUsageProperty, assetUsage);
        }

        private AssetUsageFromTemplate(NullableDataReader dr)
        {
            MarkAsChild();
            // Fetch runs before MarkOld so the loaded row counts as already stored, and the list's
            // Insert and Update, which act only on IsNew items, do not write it again.
            Fetch(dr);
            MarkOld();
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Public entry for an item whose asset is not yet known; the internal overload below also
        /// sets the asset ID.
        /// </summary>
        public static AssetUsageFromTemplate NewAssetUsageFromTemplate(string assetUsage)
        {
            return new AssetUsageFromTemplate(assetUsage);
        }

        internal static AssetUsageFromTemplate NewAssetUsageFromTemplate(int assetID, string assetUsage)
        {
            return new AssetUsageFromTemplate(assetID, assetUsage);
        }

        internal static AssetUsageFromTemplate GetAssetUsageFromTemplate(NullableDataReader dr)
        {
            return new AssetUsageFromTemplate(dr);
        }

        private void Fetch(NullableDataReader rdr)
        {
            //sets up the actual business object's properties and fields
            LoadProperty(AssetIDProperty, rdr.GetNullableInt32("AssetID"));
            LoadProperty(AssetUsageProperty, rdr.GetNullableString("AssetUsage"));
            LoadProperty(AssetUsageDescProperty, rdr.GetNullableString("AssetUsageDesc"));
        }

        #endregion

        #region Data Access

        internal void Insert(int assetID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetUsageInsert"))
                {
                    // The parent's asset ID is sent instead of the item's own AssetID property,
                    // which may still be null for items built from a usage code alone;
                    // AssetUsageDesc is not sent.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetUsage", ReadProperty(AssetUsageProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetUsageNew, this);
                    // Once the write has gone through, the item records the asset ID and is marked
                    // old, so a later Update on the list skips it instead of inserting it twice.
                    LoadProperty(AssetIDProperty, assetID);
                    MarkOld();
                }
            }
        }

        internal void DeleteSelf(int assetID, string assetUsage)
        {
            Delete(assetID, assetUsage);
        }
        
        /// <summary>
        /// Deletes by the key pair the caller passes, not by this item's properties; the list
        /// passes the removed item's own AssetID and AssetUsage.
        /// </summary>
        internal void Delete(int assetID, string assetUsage)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetUsageDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetUsage", assetUsage));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetUsageDelete, this);
                }
            }
        }
        #endregion
    }
}
