using System;
using System.ComponentModel;

using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Security;
using Csla.Rules.CommonRules;

using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Usage code linked to an incoming asset. The asset ID plus the usage code identify a row;
    /// this class has no key column of its own.
    /// </summary>
    [Serializable()]
    public class IncomingAssetUsage : BusinessBase<IncomingAssetUsage>
    {
        #region Business Methods

        private static readonly PropertyInfo<int?> AssetIDProperty = RegisterProperty<int?>(typeof(IncomingAssetUsage), new PropertyInfo<int?>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<string> AssetUsageProperty = RegisterProperty<string>(typeof(IncomingAssetUsage), new PropertyInfo<string>("AssetUsage", "Asset Usage"));
        private static readonly PropertyInfo<string> AssetUsageDescProperty = RegisterProperty<string>(typeof(IncomingAssetUsage), new PropertyInfo<string>("AssetUsageDesc", "Asset Usage Description"));

        /// <summary>
        /// Gets or sets the Asset ID.
        /// </summary>
        public int? AssetID
        {
            get
            {
                return GetProperty(AssetIDProperty);
            }

            set
            {
                SetProperty(AssetIDProperty, value);
            }

        }

        /// <summary>
        /// Gets or sets the Asset Usage.
        /// </summary>
        public string AssetUsage
        {
            get
            {
                return GetProperty(AssetUsageProperty);
            }

            set
            {
                SetProperty(AssetUsageProperty, value);
            }

        }

        /// <summary>
        /// Gets or sets the Asset Usage Description.
        /// </summary>
        public string AssetUsageDesc
        {
            get
            {
                return GetProperty(AssetUsageDescProperty);
            }

            set
            {
                SetProperty(AssetUsageDescProperty, value);
            }

        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Identity is "assetID:usage", for example "12:ABC"; a null asset ID gives ":ABC", so two
        /// usages with the same code compare equal until they get an asset.
        /// </summary>
        protected override object GetIdValue()
        {
            return $"{this.ReadProperty(AssetIDProperty)}:{this.ReadProperty(AssetUsageProperty)}";
        }

        /// <summary>
        /// Determines whether the specified business type can add object.
        /// </summary>
        /// <returns><c>true</c> if this user can add a IncomingAssetUsage, <c>false</c> otherwise.</returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this user can get an object.
        /// </summary>
        /// <returns><c>true</c> if this user can get a IncomingAssetUsage, <c>false</c> otherwise.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this user can delete an object.
        /// </summary>
        /// <returns><c>true</c> if this user can delete a IncomingAssetUsage, <c>false</c> otherwise.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this user can edit an object.
        /// </summary>
        /// <returns><c>true</c> if this user can edit a IncomingAssetUsage, <c>false</c> otherwise.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="IncomingAssetUsage"/> class.
        /// </summary>
        private IncomingAssetUsage()
        {
            // Every constructor marks the object as a child, so it is saved only through its
            // parent.
            MarkAsChild();
        }

        private IncomingAssetUsage(string assetUsage)
        {
            MarkAsChild();
            // LoadProperty sets the value without running rules or marking the object dirty.
            LoadProperty(AssetUsageProperty, assetUsage);
        }

        private IncomingAssetUsage(int assetID, string assetUsage)
        {
            MarkAsChild();
            LoadProperty(AssetIDProperty, assetID);
            LoadProperty(AssetUsageProperty, assetUsage);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IncomingAssetUsage"/> class.
        /// </summary>
        /// <param name="dr">The data reader.</param>
        private IncomingAssetUsage(NullableDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
            // MarkOld comes after Fetch so that loading values does not leave a stored row marked
            // as new or changed.
            MarkOld();
        }

        /// <summary>
        /// Creates a usage with no asset ID; the ID is passed in later, when Insert is called.
        /// </summary>
        internal static IncomingAssetUsage NewIncomingAssetUsage(string assetUsage)
        {
            return new IncomingAssetUsage(assetUsage);
        }

        internal static IncomingAssetUsage NewIncomingAssetUsage(int assetID, string assetUsage)
        {
            return new IncomingAssetUsage(assetID, assetUsage);
        }

        internal static IncomingAssetUsage GetIncomingAssetUsage(NullableDataReader dr)
        {
            return new IncomingAssetUsage(dr);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads the properties from the specified reader.
        /// </summary>
        /// <param name="rdr">The data reader.</param>
        private void Fetch(NullableDataReader rdr)
        {

            // The nullable reads let empty columns load as null instead of throwing.
            this.LoadProperty(AssetIDProperty, rdr.GetNullableInt32("AssetID"));
            this.LoadProperty(AssetUsageProperty, rdr.GetNullableString("AssetUsage"));
            this.LoadProperty(AssetUsageDescProperty, rdr.GetNullableString("AssetUsageDesc"));
        }

        /// <summary>
        /// Inserts the specified asset ID.
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        internal void Insert(int assetID)
        {
            using (var ctx = Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = ctx.CreateCommand(
                    System.Data.CommandType.StoredProcedure, "faster.AssetUsageInsert"))
                {
                    // The asset ID comes from the argument, not from the AssetID property, and the
                    // description is not stored.
                    command.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    command.Parameters.Add(ctx.CreateParameter("@p_AssetUsage", this.ReadProperty(AssetUsageProperty)));

                    // Throws when no row is affected, for example when the procedure skips a
                    // duplicate pair.
                    Function.CheckRowsAffected(
                      command.ExecuteNonQuery(true), true, ExceptionResources.AssetUsageNew, this);
                    MarkOld();
                }
            }
        }

        /// <summary>
        /// Passes straight to Delete with the same arguments.
        /// </summary>
        internal void DeleteSelf(int assetID, string assetUsage)
        {
            this.Delete(assetID, assetUsage);
        }

        internal void Delete(int assetID, string assetUsage)
        {
            using (var ctx = Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = ctx.CreateCommand(
                    System.Data.CommandType.StoredProcedure, "faster.AssetUsageDelete"))
                {
                    command.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    // Deletes by the given pair, not by this object's own values, so it can remove
                    // a row other than the one this object holds.
                    command.Parameters.Add(ctx.CreateParameter("@p_AssetUsage", assetUsage));

                    // Throws when no matching row exists, so deleting a pair that is already gone
                    // fails.
                    Function.CheckRowsAffected(
                      command.ExecuteNonQuery(true), true, ExceptionResources.AssetUsageDelete, this);
                }
            }
        }
        #endregion        
    }
}
