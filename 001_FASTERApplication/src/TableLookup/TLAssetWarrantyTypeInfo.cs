/*
 * Provides a read-only view of one asset warranty type row for display and lookups. GetInfo
 * fetches by ID through DataPortal_Fetch, while TLAssetWarrantyTypeInfoList builds instances
 * straight from its own reader through the internal constructor. Both paths fill the properties
 * with the same Fetch method, which also derives a display label that combines the name and the
 * ID.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System.Security;

namespace FASTER.Application.TableLookup {
    ///<summary>
    /// TLAssetWarrantyTypeInfo
    ///</summary>
    [Serializable()]
    public class TLAssetWarrantyTypeInfo : ReadOnlyBase<TLAssetWarrantyTypeInfo> {
        #region Properties

        #region Name PropertyDefinitions

        private static readonly PropertyInfo<int> AssetWarrantyTypeIDProperty =
            RegisterProperty<int>(typeof(TLAssetWarrantyTypeInfo),
            new PropertyInfo<int>("AssetWarrantyTypeID", "Asset Warranty Type ID"));

        private static readonly PropertyInfo<string> AssetWarrantyTypeProperty =
            RegisterProperty<string>(typeof(TLAssetWarrantyTypeInfo),
            new PropertyInfo<string>("AssetWarrantyType", "Asset Warranty Type"));

        private static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty<bool>(typeof(TLAssetWarrantyTypeInfo),
            new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        /// <summary>
        /// Derived in Fetch rather than read from the database; no column of this name is read.
        /// </summary>
        private static readonly PropertyInfo<string> AssetWarrantyTypeExProperty =
            RegisterProperty<string>(typeof(TLAssetWarrantyTypeInfo),
            new PropertyInfo<string>("AssetWarrantyTypeEx", "Asset Warranty Type Extended"));
        #endregion // Name PropertyDefinitions

        ///<summary>
        /// int
        ///</summary>
        public int AssetWarrantyTypeID {
            get { return GetProperty(AssetWarrantyTypeIDProperty); }
        }

        ///<summary>
        /// string
        ///</summary>
        public string AssetWarrantyType {
            get { return GetProperty(AssetWarrantyTypeProperty); }
        }

        ///<summary>
        /// bool
        ///</summary>
        public bool IsObsolete {
            get { return GetProperty(IsObsoleteProperty); }
        }

        ///<summary>
        /// string
        ///</summary>
        public string AssetWarrantyTypeEx {
            get { return GetProperty(AssetWarrantyTypeExProperty); }
        }

        #endregion // Properties

        #region Constructors
        private TLAssetWarrantyTypeInfo() {
        }
        /// <summary>
        /// Internal so the list can build items from rows it is already reading, with no extra
        /// query per item.
        /// </summary>
        internal TLAssetWarrantyTypeInfo(NullableDataReader dr) {
            Fetch(dr);
        }
        #endregion // Constructors
        /// <summary>
        /// Supplies the database ID as the identity value.
        /// </summary>
        protected override object GetIdValue() {
            return ReadProperty(AssetWarrantyTypeIDProperty);
        }

        #region Factory Methods
        /// <summary>
        /// Returns true unconditionally, so the guard in GetInfo never throws as written.
        /// </summary>
        public static bool CanGetObject() {
            return true;
        }

        ///<summary>
        /// Get TLAssetWarrantyTypeInfo
        ///</summary>
        public static TLAssetWarrantyTypeInfo GetInfo(int assetWarrantyTypeID) {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetWarrantyTypeInfo"));

            return DataPortal.Fetch<TLAssetWarrantyTypeInfo>(assetWarrantyTypeID);
        }
        #endregion // Factory Methods

        #region Data Access

        #region Fetch

        /// <summary>
        /// Reads one row by ID; an unknown ID throws DataPortalException with the
        /// TLAssetWarrantyTypeInfoGet message.
        /// </summary>
        private void DataPortal_Fetch(int criteria) {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (var cmd =
                    ctx.CreateCommand(
                    CommandType.StoredProcedure, "faster.TLAssetWarrantyTypeGet")) {
                    cmd.Parameters.Add(
                        ctx.CreateParameter("@p_AssetWarrantyTypeID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader())) {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw
                                new DataPortalException(
                                ExceptionResources.TLAssetWarrantyTypeInfoGet, this);
                    }
                }
            }
        }
        #endregion // Fetch

        private void Fetch(NullableDataReader dr) {
            LoadProperty(AssetWarrantyTypeIDProperty,
                            dr.GetInt32("AssetWarrantyTypeID"));
            LoadProperty(AssetWarrantyTypeProperty,
                            dr.GetString("AssetWarrantyType"));
            LoadProperty(IsObsoleteProperty,
                            dr.GetBoolean("IsObsolete"));
            // Must run after the name and ID are loaded, because it reads them back. For example,
            // name "Standard" with ID 7 gives "Standard [7]".
            LoadProperty(AssetWarrantyTypeExProperty, string.Format("{0} [{1}]",
                            ReadProperty(AssetWarrantyTypeProperty),
                            ReadProperty(AssetWarrantyTypeIDProperty)));
        }
        #endregion // Data Access
    }
}
