/*
 * Represents one warranty record attached to an asset as read-only CSLA data. GetInfo fetches a
 * single record by warranty id through the data portal and the faster.AssetWarrantyGet procedure.
 * The internal reader constructor lets a list build one instance per row of a result it is already
 * reading. Both routes fill every property through the same Fetch method, so a change to the
 * column mapping affects single and list loads alike.
 */
using System;
using System.Text;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable()]
    public class AssetTemplateWarrantyInfo : ReadOnlyBase<AssetTemplateWarrantyInfo>
    {
        /// <summary>
        /// Each property is registered with an explicit name string and a friendly display label
        /// rather than a lambda, so renaming a property does not update its string automatically.
        /// </summary>
        private static readonly PropertyInfo<int> AssetWarrantyIDProperty = RegisterProperty<int>(typeof(AssetTemplateWarrantyInfo), new PropertyInfo<int>("AssetWarrantyID", "Asset Warranty ID"));
        public int AssetWarrantyID
        {
            get { return GetProperty(AssetWarrantyIDProperty); }
        }

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTemplateWarrantyInfo), new PropertyInfo<int>("AssetID", "Asset ID"));
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        private static readonly PropertyInfo<int> AssetWarrantyTypeIDProperty = RegisterProperty<int>(typeof(AssetTemplateWarrantyInfo), new PropertyInfo<int>("AssetWarrantyTypeID", "Asset Warranty Type ID"));
        public int AssetWarrantyTypeID
        {
            get { return GetProperty(AssetWarrantyTypeIDProperty); }
        }

        private static readonly PropertyInfo<int> AssetWarrantyCategoryIDProperty = RegisterProperty<int>(typeof(AssetTemplateWarrantyInfo), new PropertyInfo<int>("AssetWarrantyCategoryID", "Asset Warranty Category ID"));
        public int AssetWarrantyCategoryID
        {
            get { return GetProperty(AssetWarrantyCategoryIDProperty); }
        }

        private static readonly PropertyInfo<string> AssetWarrantyTypeProperty = RegisterProperty<string>(typeof(AssetTemplateWarrantyInfo), new PropertyInfo<string>("AssetWarrantyType", "Asset Warranty Type"));
        public string AssetWarrantyType
        {
            get { return GetProperty(AssetWarrantyTypeProperty); }
        }

        private static readonly PropertyInfo<string> AssetWarrantyCategoryProperty = RegisterProperty<string>(typeof(AssetTemplateWarrantyInfo), new PropertyInfo<string>("AssetWarrantyCategory", "Asset Warranty Category"));
        public string AssetWarrantyCategory
        {
            get { return GetProperty(AssetWarrantyCategoryProperty); }
        }

        /// <summary>
        /// Warranty cost and deductible are plain decimals read with non-nullable getters, unlike
        /// the description and vendor fields.
        /// </summary>
        private static readonly PropertyInfo<decimal> AssetWarrantyCostProperty = RegisterProperty<decimal>(typeof(AssetTemplateWarrantyInfo), new PropertyInfo<decimal>("AssetWarrantyCost", "Asset Warranty Cost"));
        public decimal AssetWarrantyCost
        {
            get { return GetProperty(AssetWarrantyCostProperty); }
        }

        private static readonly PropertyInfo<string> AssetWarrantyDescProperty = RegisterProperty<string>(typeof(AssetTemplateWarrantyInfo), new PropertyInfo<string>("AssetWarrantyDesc", "Asset Warranty Description"));
        public string AssetWarrantyDesc
        {
            get { return GetProperty(AssetWarrantyDescProperty); }
        }

        private static readonly PropertyInfo<decimal> DeductibleCostProperty = RegisterProperty<decimal>(typeof(AssetTemplateWarrantyInfo), new PropertyInfo<decimal>("DeductibleCost", "Deductible Cost"));
        public decimal DeductibleCost
        {
            get { return GetProperty(DeductibleCostProperty); }
        }

        /// <summary>
        /// Nullable and filled from the VendorID column, not from a column named after the
        /// property; it is read with the nullable integer getter.
        /// </summary>
        private static readonly PropertyInfo<int?> AssetWarrantyVendorIDProperty = RegisterProperty<int?>(typeof(AssetTemplateWarrantyInfo), new PropertyInfo<int?>("AssetWarrantyVendorID", "Asset Warranty Vendor ID"));
        public int? AssetWarrantyVendorID
        {
            get { return GetProperty(AssetWarrantyVendorIDProperty); }
        }

        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(AssetTemplateWarrantyInfo), new PropertyInfo<string>("VendorName", "Vendor Name"));
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }

        private static readonly PropertyInfo<string> ReferenceNumberProperty = RegisterProperty<string>(typeof(AssetTemplateWarrantyInfo), new PropertyInfo<string>("ReferenceNumber", "Reference Number"));
        public string ReferenceNumber
        {
            get { return GetProperty(ReferenceNumberProperty); }
        }

        #region Constructors
        private AssetTemplateWarrantyInfo() { }

        /// <summary>
        /// Expects a reader already positioned on a row. The warranty list calls it once for each
        /// row it reads.
        /// </summary>
        internal AssetTemplateWarrantyInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Supplies AssetWarrantyID as this object's id value for the CSLA base. ReadProperty is
        /// used so this internal read runs no authorization check.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetWarrantyIDProperty);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Always returns true, so the permission check in GetInfo passes.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static AssetTemplateWarrantyInfo GetInfo(int assetWarrantyID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateWarrantyInfo"));

            // The bare int criteria goes to the DataPortal_Fetch(int) overload below.
            return DataPortal.Fetch<AssetTemplateWarrantyInfo>(assetWarrantyID);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyGet"))
                {
                    command.Parameters.Add(connMgr.CreateParameter("@p_AssetWarrantyID", criteria));

                    // Only the first row is read. If there is no row, it raises
                    // DataPortalException with the AssetTemplateWarrantyInfoGet resource message
                    // rather than returning an empty record.
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.AssetTemplateWarrantyInfoGet, this);
                }
            }

        }

        /// <summary>
        /// Maps columns to properties one to one. The ids, type, category, cost and deductible
        /// columns use non-nullable getters, while description, vendor id, vendor name and
        /// reference number use nullable getters, so only those four properties may hold no value.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(AssetWarrantyIDProperty, dr.GetInt32("AssetWarrantyID"));
            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
            LoadProperty(AssetWarrantyTypeIDProperty, dr.GetInt32("AssetWarrantyTypeID"));
            LoadProperty(AssetWarrantyTypeProperty, dr.GetString("AssetWarrantyType"));
            LoadProperty(AssetWarrantyCategoryIDProperty, dr.GetInt32("AssetWarrantyCategoryID"));
            LoadProperty(AssetWarrantyCategoryProperty, dr.GetString("AssetWarrantyCategory"));
            LoadProperty(AssetWarrantyCostProperty, dr.GetDecimal("AssetWarrantyCost"));
            LoadProperty(AssetWarrantyDescProperty, dr.GetNullableString("AssetWarrantyDesc"));
            LoadProperty(DeductibleCostProperty, dr.GetDecimal("DeductibleCost"));
            LoadProperty(AssetWarrantyVendorIDProperty, dr.GetNullableInt32("VendorID"));
            LoadProperty(VendorNameProperty, dr.GetNullableString("VendorName"));
            LoadProperty(ReferenceNumberProperty, dr.GetNullableString("ReferenceNumber"));

        }

        #endregion

    }
}
