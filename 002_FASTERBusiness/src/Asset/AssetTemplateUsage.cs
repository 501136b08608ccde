/*
 * Represents one usage value linked to an asset, as a child object that its owning list creates,
 * loads and saves. New items are built from a usage string, with or without an asset ID, and stay
 * new until Insert writes them. Items loaded from a reader are marked old. The list calls Insert
 * for new items and Delete for removed ones, and no method here rewrites an existing row. Every
 * constructor marks the object as a child, so it is saved only through the list.
 */
using System;
using Csla;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class AssetTemplateUsage : BusinessBase<AssetTemplateUsage>
    {
        private static readonly PropertyInfo<int?> AssetIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("AssetID", "Asset ID"));
        public int? AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        private static readonly PropertyInfo<string> AssetUsageProperty = RegisterProperty<string>(new PropertyInfo<string>("AssetUsage", "Asset Usage"));
        public string AssetUsage
        {
            get { return GetProperty(AssetUsageProperty); }
            set { SetProperty(AssetUsageProperty, value); }
        }

        private static readonly PropertyInfo<string> AssetUsageDescProperty = RegisterProperty<string>(new PropertyInfo<string>("AssetUsageDesc", "Asset Usage Description"));
        public string AssetUsageDesc
        {
            get { return GetProperty(AssetUsageDescProperty); }
            set { SetProperty(AssetUsageDescProperty, value); }
        }
        /// <summary>
        /// The identity joins the asset ID and the usage with a colon. AssetID 7 with usage "Tow"
        /// gives "7:Tow", and a null AssetID gives ":Tow".
        /// </summary>
        protected override object GetIdValue()
        {
            return string.Format("{0}:{1}", ReadProperty(AssetIDProperty), ReadProperty(AssetUsageProperty));
        }

        #region Constructor

        /// <summary>
        /// All four checks return true and nothing in this class calls them.
        /// </summary>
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

        private AssetTemplateUsage()
        {
            MarkAsChild();
        }

        private AssetTemplateUsage(int assetID, string assetUsage)
        {
            MarkAsChild();

            LoadProperty(AssetIDProperty, assetID);
            LoadProperty(AssetUsageProperty, assetUsage);
        }

        /// <summary>
        /// Leaves AssetID null. Insert sets it once the owning asset's ID is known.
        /// </summary>
        private AssetTemplateUsage(string assetUsage)
        {
            MarkAsChild();

            LoadProperty(AssetUsageProperty, assetUsage);
        }

        /// <summary>
        /// MarkOld runs after Fetch, so a loaded row counts as existing and the list's Update does
        /// not insert it again.
        /// </summary>
        private AssetTemplateUsage(NullableDataReader dr)
        {
            FASTER.Application.Common.Logger.Bug("Fetching children...");
            MarkAsChild();

            Fetch(dr);
            MarkOld();
        }

        #endregion

        #region Factory Methods

        internal static AssetTemplateUsage NewAssetTemplateUsage(string assetUsage)
        {
            return new AssetTemplateUsage(assetUsage);
        }

        internal static AssetTemplateUsage NewAssetTemplateUsage(int assetID, string assetUsage)
        {
            return new AssetTemplateUsage(assetID, assetUsage);
        }

        internal static AssetTemplateUsage GetAssetTemplateUsage(NullableDataReader dr)
        {
            return new AssetTemplateUsage(dr);
        }
        #endregion

        #region DataAccess

        /// <summary>
        /// All three columns are read as nullable, so a null column leaves the property null rather
        /// than throwing.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetIDProperty, rdr.GetNullableInt32("AssetID"));
            LoadProperty(AssetUsageProperty, rdr.GetNullableString("AssetUsage"));
            LoadProperty(AssetUsageDescProperty, rdr.GetNullableString("AssetUsageDesc"));
        }

        /// <summary>
        /// Only the asset ID and the usage are sent; AssetUsageDesc is not stored. After a
        /// successful insert, the ID is copied in and the object is marked old, so a later Update
        /// of the list skips it.
        /// </summary>
        internal void Insert(int assetID)
        {
            FASTER.Application.Common.Logger.Info("Asset Template Usage Insert");
            using (ZennotiaConnectionManager zennotiaConnection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = zennotiaConnection.CreateCommand(CommandType.StoredProcedure, "faster.AssetUsageInsert"))
                {
                    cmd.Parameters.Add(zennotiaConnection.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(zennotiaConnection.CreateParameter("@p_AssetUsage", ReadProperty(AssetUsageProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetUsageNew, this);
                    LoadProperty(AssetIDProperty, assetID);
                    MarkOld();
                }
            }
        }

        /// <summary>
        /// Passes its arguments straight to Delete. The caller chooses which asset ID and usage
        /// identify the row.
        /// </summary>
        internal void DeleteSelf(int assetID, string assetUsage)
        {
            Delete(assetID, assetUsage);
        }


        /// <summary>
        /// Takes the key as arguments rather than reading the object's own properties.
        /// </summary>
        internal void Delete(int assetID, string assetUsage)
        {
            using (ZennotiaConnectionManager zennotiaConnection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = zennotiaConnection.CreateCommand(CommandType.StoredProcedure, "faster.AssetUsageDelete"))
                {
                    cmd.Parameters.Add(zennotiaConnection.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(zennotiaConnection.CreateParameter("@p_AssetUsage", assetUsage));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetUsageDelete, this);
                }
            }
        }
        #endregion
    }
}
