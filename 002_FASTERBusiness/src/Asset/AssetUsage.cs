using System;
using System.Data;

using Csla;

using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Asset Usage class.
    /// </summary>
    [Serializable()]
    public class AssetUsage : BusinessBase<AssetUsage>
    {
        #region Attributes

        /// <summary>
        /// AssetID is nullable, so an item can exist before its asset has been saved.
        /// </summary>
        private static readonly PropertyInfo<int?> AssetIDProperty = RegisterProperty<int?>(typeof(AssetUsage), new PropertyInfo<int?>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<String> AssetUsageCodeProperty = RegisterProperty<String>(typeof(AssetUsage), new PropertyInfo<String>("AssetUsageCode", "Asset Usage Code"));
        private static readonly PropertyInfo<String> AssetUsageDescProperty = RegisterProperty<String>(typeof(AssetUsage), new PropertyInfo<String>("AssetUsageDesc", "Asset Usage Description"));

        #endregion Attributes

        #region Properties

        /// <summary>
        /// Gets or sets the Asset ID.
        /// </summary>
        /// <value>The Asset ID.</value>
        public int? AssetID
        {
            get { return GetProperty<int?>(AssetIDProperty); }
            set { SetProperty<int?>(AssetIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Asset Usage Code.
        /// </summary>
        /// <value>The Asset Usage Code.</value>
        public String AssetUsageCode
        {
            get { return GetProperty<String>(AssetUsageCodeProperty); }
            set { SetProperty<String>(AssetUsageCodeProperty, value); }
        }

        public String AssetUsageDesc
        {
            get { return GetProperty<String>(AssetUsageDescProperty); }
            set { SetProperty<String>(AssetUsageDescProperty, value); }
        }

        #endregion Properties

        #region Factory Methods

        /// <summary>
        /// Gets the Object's "Id" Value.
        /// </summary>
        /// <returns>Asset ID: Asset Usage</returns>
        protected override object GetIdValue()
        {
            // The key joins the asset ID and the code, for example 42 and "FLT" give "42:FLT"; a
            // null asset ID gives ":FLT".
            return string.Format("{0}:{1}", ReadProperty<int?>(AssetIDProperty), ReadProperty<string>(AssetUsageCodeProperty));
        }

        /// <summary>
        /// Determines whether this instance can add an object of this type.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can create an object of ths type; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            // No permission check applies to usage items; every check here returns true.
            return true;
        }

        /// <summary>
        /// Determines whether this instance can get an object of this type.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can get an object of this type; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can delete an object of this type.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can delete an object of ths type; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can edit an object of this type.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can edit an object of ths type; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion Factory Methods

        #region Constructors

        /// <summary>
        /// Prevents a default instance of the <see cref="AssetUsage"/> class from being created. 
        /// Required by CSLA .NET for serialization.
        /// </summary>
        private AssetUsage()
        {
            // Every instance is a child, so it is saved only through AssetUsageList.Update and
            // never on its own.
            MarkAsChild();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetUsage"/> class.
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        /// <param name="assetUsage">The asset usage.</param>
        private AssetUsage(int assetID, String assetUsage)
        {
            MarkAsChild();
            LoadProperty<int?>(AssetIDProperty, assetID);
            // The description is not set here, so a newly added item has a null AssetUsageDesc
            // until it is read back.
            LoadProperty<String>(AssetUsageCodeProperty, assetUsage);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetUsage"/> class.
        /// </summary>
        /// <param name="rdr">The SqlDataReader or any KiSSDataReader object.</param>
        private AssetUsage(NullableDataReader rdr)
        {
            MarkAsChild();
            Fetch(rdr);
           // MarkOld comes after Fetch, so loaded items are not new and Update does not insert
           // them again.
           MarkOld();
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="AssetUsage"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="AssetUsage"/> object.</returns>
        internal static AssetUsage NewAssetUsage(int assetID, String assetUsage)
        {
            // Items built here stay new, which is what makes AssetUsageList.Update insert them.
            return new AssetUsage(assetID, assetUsage);
        }

        /// <summary>
        /// Factory method. Loads a <see cref="AssetUsage"/> object, based on given parameters.
        /// </summary>
        /// <param name="dr">The data reader.</param>
        /// <returns>A reference to the fetched <see cref="AssetUsage"/> object.</returns>
        internal static AssetUsage GetAssetUsage(NullableDataReader dr)
        {
            return new AssetUsage(dr);
        }

        /// <summary>
        /// Factory method. Updates a <see cref="AssetUsage"/> object from the database.
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        /// <param name="assetUsage">The asset usage.</param>
        /// <returns>A reference to the fetched <see cref="AssetUsage"/> object.</returns>
        internal static AssetUsage UpdateAssetUsage(int assetID, String assetUsage)
        {
            // This builds a new item exactly as NewAssetUsage does, so an edit saves as an insert.
            return new AssetUsage(assetID, assetUsage);
        }

        #endregion Constructors

        #region Data Access

        /// <summary>
        /// Loads a <see cref="AssetUsage"/> object from the database.
        /// </summary>
        /// <param name="rdr">The SqlDataReader or any KiSSDataReader object.</param>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int?>(AssetIDProperty, rdr.GetNullableInt32("AssetID"));
            // The column is named AssetUsage, while the property it fills is AssetUsageCode.
            LoadProperty<String>(AssetUsageCodeProperty, rdr.GetNullableString("AssetUsage"));
            LoadProperty<String>(AssetUsageDescProperty, rdr.GetNullableString("AssetUsageDesc"));
        }

        /// <summary>
        /// Inserts the <see cref="AssetUsage"/> object to the database.
        /// </summary>
        internal void Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetUsageInsert"))
                {
                    SetValues(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetUsageNew, this);
                    MarkOld();
                }
            }
        }

        /// <summary>
        /// Sets the create/update values.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Only the asset ID and the code are sent; the description is never written.
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty<int?>(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetUsage", ReadProperty<String>(AssetUsageCodeProperty)));
        }

        /// <summary>
        /// Deletes the <see cref="AssetUsage"/> object owned by the this instance of <see cref="AssetUsageList"/>.
        /// </summary>
        internal void DeleteSelf(int assetID, String assetUsage)
        {
            // The arguments are passed on to Delete, but the key sent to the procedure comes from
            // this object's own properties.
            Delete(assetID, assetUsage);
        }

        /// <summary>
        /// Delete a Asset Usage.
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        /// <param name="assetUsage">The asset usage.</param>
        internal void Delete(int assetID, String assetUsage)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetUsageDelete"))
                {
                    // The delete procedure receives the same two parameters as insert, built from
                    // this object's current values.
                    SetValues(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetUsageDelete, this);
                }
            }
        }

        #endregion Data Access
    }
}
