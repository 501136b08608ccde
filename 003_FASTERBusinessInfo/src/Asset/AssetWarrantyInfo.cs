/*
 * Read-only CSLA object with one asset warranty's IDs, costs, vendor ID and reference number, plus
 * display text for type, category and vendor. It is built two ways. List loaders pass a reader row
 * to the internal constructor, whose Fetch loads every property. The static Get factories go
 * through the data portal, where the first result row is read by FetchWarranty alone, so the type,
 * category and vendor text stay unloaded. A nested command reports whether an asset is under
 * warranty by date cycle and by meter cycle, and the IsAssetUnderWarranty overloads turn its two
 * flags into an AssetUnderWarranty value.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;


namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Summary description for AssetWarrantyInfo.
    /// <remarks> 
    /// AssetWarrantyInfo is to have the minimum information regarding the Asset Warranty
    /// </remarks>
    /// </summary>
    [Serializable]
    public class AssetWarrantyInfo : ReadOnlyBase<AssetWarrantyInfo>
    {
        #region Properties

        /// <summary>
        /// Each property is registered against AssetWarrantyInfo with a friendly display name;
        /// values are written only through LoadProperty in the fetch methods.
        /// </summary>
        private static readonly PropertyInfo<int> AssetWarrantyIDProperty =
            RegisterProperty<int>((typeof(AssetWarrantyInfo)), new PropertyInfo<int>("AssetWarrantyID", "Asset Warranty ID"));

        /// <summary>
        /// Value indicating the Asset Warranty ID.
        /// </summary>
        public int AssetWarrantyID
        {
            get
            {
                return GetProperty(AssetWarrantyIDProperty);
            }
        }

        private static readonly PropertyInfo<int> AssetIDProperty =
            RegisterProperty<int>((typeof(AssetWarrantyInfo)), new PropertyInfo<int>("AssetID", "Asset ID"));
        /// <summary>
        /// Value indicating the Asset ID of the Asset.
        /// </summary>
        public int AssetID
        {
            get
            {
                return GetProperty(AssetIDProperty);
            }
        }

        private static readonly PropertyInfo<int> AssetWarrantyTypeIDProperty =
            RegisterProperty<int>((typeof(AssetWarrantyInfo)), new PropertyInfo<int>("AssetWarrantyTypeID", "Asset Warranty Type ID"));
        /// <summary>
        /// Value indicating the Asset Warrranty Type ID of the Asset Warranty.
        /// </summary>
        public int AssetWarrantyTypeID
        {
            get
            {
                return GetProperty(AssetWarrantyTypeIDProperty);
            }
        }

        private static readonly PropertyInfo<int> AssetWarrantyCategoryIDProperty =
            RegisterProperty<int>((typeof(AssetWarrantyInfo)), new PropertyInfo<int>("AssetWarrantyCategoryID", "Asset Warranty Category ID"));
        /// <summary>
        /// Value indicating the Asset Warrranty Category ID of the Asset Warranty.
        /// </summary>
        public int AssetWarrantyCategoryID
        {
            get
            {
                return GetProperty(AssetWarrantyCategoryIDProperty);
            }
        }

        private static readonly PropertyInfo<decimal> AssetWarrantyCostProperty =
            RegisterProperty<decimal>((typeof(AssetWarrantyInfo)), new PropertyInfo<decimal>("AssetWarrantyCost", "Asset Warranty Cost"));
        /// <summary>
        /// Value indicating the Asset Warrranty Cost of the Asset Warranty.
        /// </summary>
        public decimal AssetWarrantyCost
        {
            get
            {
                return GetProperty(AssetWarrantyCostProperty);
            }
        }


        private static readonly PropertyInfo<string> AssetWarrantyDescProperty =
            RegisterProperty<string>((typeof(AssetWarrantyInfo)), new PropertyInfo<string>("AssetWarrantyDesc", "Asset Warranty Description"));
        /// <summary>
        /// Value indicating the Asset Warrranty Description of the Asset Warranty.
        /// </summary>
        public string AssetWarrantyDesc
        {
            get
            {
                return GetProperty(AssetWarrantyDescProperty);
            }
        }

        private static readonly PropertyInfo<decimal> DeductibleCostProperty =
            RegisterProperty<decimal>((typeof(AssetWarrantyInfo)), new PropertyInfo<decimal>("DeductibleCost", "Deductible Cost"));
        /// <summary>
        /// Value indicating the Asset Warrranty DeductibleCost of the Asset Warranty.
        /// </summary>
        public decimal DeductibleCost
        {
            get
            {
                return GetProperty(DeductibleCostProperty);
            }
        }

        /// <summary>
        /// Nullable because the vendor column may be empty; the value comes from GetNullableInt32.
        /// </summary>
        private static readonly PropertyInfo<Nullable<int>> AssetWarrantyVendorIDProperty =
            RegisterProperty<Nullable<int>>((typeof(AssetWarrantyInfo)), new PropertyInfo<Nullable<int>>("AssetWarrantyVendorID", "Asset Warranty Vendor ID"));
        /// <summary>
        /// Value indicating the Asset Warrranty Vendor ID of the Asset Warranty.
        /// </summary>
        public Nullable<int> AssetWarrantyVendorID
        {
            get
            {
                return GetProperty(AssetWarrantyVendorIDProperty);
            }
        }

        private static readonly PropertyInfo<string> ReferenceNumberProperty =
            RegisterProperty<string>((typeof(AssetWarrantyInfo)), new PropertyInfo<string>("ReferenceNumber", "Reference Number"));
        /// <summary>
        /// Value indicating the Asset Warrranty Reference Number of the Asset Warranty.
        /// </summary>
        public string ReferenceNumber
        {
            get
            {
                return GetProperty(ReferenceNumberProperty);
            }
        }

        /// <summary>
        /// This and the next two text properties are loaded only by Fetch on the reader-constructor
        /// path, not by the data-portal fetches.
        /// </summary>
        private static readonly PropertyInfo<string> AssetWarrantyTypeProperty =
            RegisterProperty<string>((typeof(AssetWarrantyInfo)), new PropertyInfo<string>("AssetWarrantyType", "Asset Warranty Type"));
        /// <summary>
        /// Value indicating the Asset Warranty Type of the Asset Warranty.
        /// </summary>
        public string AssetWarrantyType
        {
            get
            {
                return GetProperty(AssetWarrantyTypeProperty);
            }
        }

        private static readonly PropertyInfo<string> AssetWarrantyCategoryProperty =
            RegisterProperty<string>((typeof(AssetWarrantyInfo)), new PropertyInfo<string>("AssetWarrantyCategory", "Asset Warranty Category"));
        /// <summary>
        /// Value indicating the Asset Warranty Category of the Asset Warranty.
        /// </summary>
        public string AssetWarrantyCategory
        {
            get
            {
                return GetProperty(AssetWarrantyCategoryProperty);
            }
        }

        private static readonly PropertyInfo<string> VendorNameProperty =
            RegisterProperty<string>((typeof(AssetWarrantyInfo)), new PropertyInfo<string>("VendorName", "Vendor Name"));
        /// <summary>
        /// Value indicating the Vendor Name of the Asset Warranty.
        /// </summary>
        public string VendorName
        {
            get
            {
                return GetProperty(VendorNameProperty);
            }
        }
        #endregion

        #region Factory Methods

        private AssetWarrantyInfo()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Used by list loaders; reads the current reader row, including the type, category and
        /// vendor name columns.
        /// </summary>
        internal AssetWarrantyInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The warranty ID alone identifies the object.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetWarrantyIDProperty);
        }
        #endregion

        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Data Access

        /// <summary>
        /// An int criteria routes to DataPortal_Fetch(int), which looks the warranty up by its own
        /// ID.
        /// </summary>
        public static AssetWarrantyInfo GetInfo(int assetWarrantyID)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetWarrantyInfo"));
            return DataPortal.Fetch<AssetWarrantyInfo>(assetWarrantyID);
        }

        /// <summary>
        /// Finds an asset's warranty of a given type; the Criteria object routes the call to
        /// DataPortal_Fetch(Criteria).
        /// </summary>
        public static AssetWarrantyInfo GetInfoByAssetIDWithWarrantyTypeID(int assetID, int assetWarrantyTypeID)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetWarrantyInfo"));
            return DataPortal.Fetch<AssetWarrantyInfo>(new Criteria(assetID, assetWarrantyTypeID));
        }

        [Serializable]
        private class Criteria
        {
            private readonly int _assetID;
            public int AssetID
            {
                get { return _assetID; }
            }

            private readonly int _assetWarrantyTypeID;
            public int AssetWarrantyTypeID
            {
                get { return _assetWarrantyTypeID; }
            }

            public Criteria(int assetID, int assetWarrantyTypeID)
            {
                _assetID = assetID;
                _assetWarrantyTypeID = assetWarrantyTypeID;
            }
        }

        /// <summary>
        /// Looks up by warranty ID. Only the first returned row is read, and an empty result throws
        /// a DataPortalException carrying the resource message instead of yielding an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var zennotiaCM = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = zennotiaCM.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyGet"))
                {
                    cmd.Parameters.Add(zennotiaCM.CreateParameter("@p_AssetWarrantyID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            // FetchWarranty is used rather than Fetch, so the procedure's result
                            // need not contain the display text columns, and they are not loaded.
                            FetchWarranty(dr);
                        }
                        else
                            throw new Csla.DataPortalException(ExceptionResources.AssetWarrantyInfoGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var zennotiaCM = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = zennotiaCM.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyGet"))
                {
                    cmd.Parameters.Add(zennotiaCM.CreateParameter("@p_AssetID", criteria.AssetID));
                    cmd.Parameters.Add(zennotiaCM.CreateParameter("@p_AssetWarrantyTypeID", criteria.AssetWarrantyTypeID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            FetchWarranty(dr);
                        }
                        else
                            throw new Csla.DataPortalException(ExceptionResources.AssetWarrantyInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// FetchWarranty runs first for the shared columns. The three display columns are read
        /// next, and only VendorName may be null.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            FetchWarranty(dr);
            LoadProperty(AssetWarrantyTypeProperty, dr.GetString("AssetWarrantyType"));
            LoadProperty(AssetWarrantyCategoryProperty, dr.GetString("AssetWarrantyCategory"));
            LoadProperty(VendorNameProperty, dr.GetNullableString("VendorName"));
        }

        /// <summary>
        /// Shared loader for the columns common to both paths. Description, vendor ID and reference
        /// number are read as nullable; the ID and cost columns are read as non-nullable.
        /// </summary>
        private void FetchWarranty(NullableDataReader dr)
        {
            LoadProperty(AssetWarrantyIDProperty, dr.GetInt32("AssetWarrantyID"));
            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
            LoadProperty(AssetWarrantyTypeIDProperty, dr.GetInt32("AssetWarrantyTypeID"));
            LoadProperty(AssetWarrantyCategoryIDProperty, dr.GetInt32("AssetWarrantyCategoryID"));
            LoadProperty(AssetWarrantyCostProperty, dr.GetDecimal("AssetWarrantyCost"));
            LoadProperty(AssetWarrantyDescProperty, dr.GetNullableString("AssetWarrantyDesc"));
            LoadProperty(DeductibleCostProperty, dr.GetDecimal("DeductibleCost"));
            LoadProperty(AssetWarrantyVendorIDProperty, dr.GetNullableInt32("AssetWarrantyVendorID"));
            LoadProperty(ReferenceNumberProperty, dr.GetNullableString("ReferenceNumber"));
        }

        /// <summary>
        /// Determines if the asset id is Under Warranty based on the date/meter
        /// </summary>
        /// <param name="assetID">asset id of the requested asset</param>
        /// <returns>AssetUnderWarranty Enum value</returns>
        public static AssetUnderWarranty IsAssetUnderWarranty(int assetID)
        {
            // Runs the command through the data portal and maps its flags in order. Both flags
            // true gives the combined value; otherwise the date flag is checked before the meter
            // flag. For example, date false and meter true gives MeterCycleUnderWarranty, and both
            // false gives NotUnderWarranty.
            var cmd = DataPortal.Execute(new IsAssetUnderWarrantyCommand(assetID));
            if (cmd.IsDateCycleUnderWarranty && cmd.IsMeterCycleUnderWarranty)
            {
                return AssetUnderWarranty.DateCycleAndMeterCycleUnderWarranty;
            }
            if (cmd.IsDateCycleUnderWarranty)
            {
                return AssetUnderWarranty.DateCycleUnderWarranty;
            }
            if (cmd.IsMeterCycleUnderWarranty)
            {
                return AssetUnderWarranty.MeterCycleUnderWarranty;
            }
            return AssetUnderWarranty.NotUnderWarranty;
        }

        /// <summary>
        /// Determines if the asset id is Under Warranty based on the date/meter
        /// </summary>
        /// <param name="assetID">asset id of the requested asset</param>
        /// <param name="assetWarrantyTypeID">Asset Warranty Type - mandatory/optional/available</param>
        /// <returns>AssetUnderWarranty Enum value</returns>
        public static AssetUnderWarranty IsAssetUnderWarranty(int assetID, int assetWarrantyTypeID)
        {
            // Same mapping as the one-argument overload, except that the command also sends the
            // warranty type ID to the procedure.
            var cmd = DataPortal.Execute(new IsAssetUnderWarrantyCommand(assetID, assetWarrantyTypeID));
            if (cmd.IsDateCycleUnderWarranty && cmd.IsMeterCycleUnderWarranty)
            {
                return AssetUnderWarranty.DateCycleAndMeterCycleUnderWarranty;
            }
            if (cmd.IsDateCycleUnderWarranty)
            {
                return AssetUnderWarranty.DateCycleUnderWarranty;
            }
            if (cmd.IsMeterCycleUnderWarranty)
            {
                return AssetUnderWarranty.MeterCycleUnderWarranty;
            }
            return AssetUnderWarranty.NotUnderWarranty;
        }

        [Serializable]
        private class IsAssetUnderWarrantyCommand : CommandBase<IsAssetUnderWarrantyCommand>
        {
            private readonly int _assetID;
            private readonly int? _assetWarrantyTypeID;

            private bool _isDateCycleUnderWarranty;
            public bool IsDateCycleUnderWarranty
            {
                get { return _isDateCycleUnderWarranty; }
            }

            private bool _isMeterCycleUnderWarranty;
            public bool IsMeterCycleUnderWarranty
            {
                get { return _isMeterCycleUnderWarranty; }
            }

            public IsAssetUnderWarrantyCommand(int assetID)
            {
                _assetID = assetID;
            }

            public IsAssetUnderWarrantyCommand(int assetID, int? assetWarrantyTypeID)
            {
                _assetID = assetID;
                _assetWarrantyTypeID = assetWarrantyTypeID;
            }

            // cmd execute 'new-style' server-side implementation
            protected override void DataPortal_Execute()
            {
                using (var zennotiaCM = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = zennotiaCM.CreateCommand(CommandType.StoredProcedure, "faster.AssetUnderWarrantyCheck"))
                    {
                        cmd.Parameters.Add(zennotiaCM.CreateParameter("@p_AssetID", _assetID));
                        cmd.Parameters.Add(zennotiaCM.CreateParameter("@p_AssetWarrantyTypeID", _assetWarrantyTypeID));
                        using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                        {
                            // Only the first row is read. If the procedure returns no row, the
                            // command throws rather than reporting "not under warranty", so
                            // callers of IsAssetUnderWarranty get an exception in that case.
                            if (dr.Read())
                            {
                                _isDateCycleUnderWarranty = dr.GetBoolean("IsDateCycleUnderWarranty");
                                _isMeterCycleUnderWarranty = dr.GetBoolean("IsMeterCycleUnderWarranty");
                            }
                            else
                                throw new Csla.DataPortalException(StringResources.AssetNotUnderWarranty, this);
                        }
                    }
                }
            }
        }

        #endregion

    }
}
