/*
 * Loads one tire record attached to an asset as a read-only CSLA business object. GetInfo asks the
 * CSLA data portal for a fetch by tire-record ID, and the portal creates the object through its
 * private constructor and runs DataPortal_Fetch. That method calls the stored procedure
 * faster.AssetTireGet and hands the first row to Fetch, which copies each column into a registered
 * property. AssetTireInfoList reuses the same Fetch through the internal constructor, so both
 * paths load identical columns. After loading, values are exposed only through getters.
 */
using System;
using System.Data;
using System.Security.Permissions;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using Zennotia = FASTER.Application.Common;


namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// ReadOnlyBase supplies getters but no setters. Serializable is required so the data portal
    /// can move the loaded object between tiers.
    /// </summary>
    [Serializable()] public class AssetTireInfo : ReadOnlyBase<AssetTireInfo>
    {
        #region Business Properties

        /// <summary>
        /// Each registration pairs a property name with a display name and a type. The nullable
        /// ones (int?, decimal?) and the text ones other than Tire are filled by Fetch through the
        /// Nullable reader getters. AssetTireID, AssetID and TireID are read as plain ints.
        /// </summary>
        private static readonly PropertyInfo<int> AssetTireIDProperty = RegisterProperty<int>(typeof(AssetTireInfo), new PropertyInfo<int>("AssetTireID", "Asset Tire ID"));
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTireInfo), new PropertyInfo<int>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<int> TireIDProperty = RegisterProperty<int>(typeof(AssetTireInfo), new PropertyInfo<int>("TireID", "Tire ID"));
        private static readonly PropertyInfo<int?> TirePositionIDProperty = RegisterProperty<int?>(typeof(AssetTireInfo), new PropertyInfo<int?>("TirePositionID", "Tire Position ID"));
        private static readonly PropertyInfo<int?> AirPressureProperty = RegisterProperty<int?>(typeof(AssetTireInfo), new PropertyInfo<int?>("AirPressure", "Air Pressure"));
        private static readonly PropertyInfo<int?> AirPressureUnitIDProperty = RegisterProperty<int?>(typeof(AssetTireInfo), new PropertyInfo<int?>("AirPressureUnitID", "Air Pressure Unit ID"));
        private static readonly PropertyInfo<string> TireSerialNumberProperty = RegisterProperty<string>(typeof(AssetTireInfo), new PropertyInfo<string>("TireSerialNumber", "Tire Serial Number"));
        private static readonly PropertyInfo<decimal?> TreadDepthProperty = RegisterProperty<decimal?>(typeof(AssetTireInfo), new PropertyInfo<decimal?>("TreadDepth", "Tread Depth"));
        private static readonly PropertyInfo<string> TirePositionProperty = RegisterProperty<string>(typeof(AssetTireInfo), new PropertyInfo<string>("TirePosition", "Tire Position"));
        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(typeof(AssetTireInfo), new PropertyInfo<string>("UnitMeasure", "Unit Measure"));
        private static readonly PropertyInfo<string> TireProperty = RegisterProperty<string>(typeof(AssetTireInfo), new PropertyInfo<string>("Tire", "Tire"));

        /// <summary>
        /// GetProperty returns the loaded value through CSLA, which also applies any read
        /// authorization rule defined for the property.
        /// </summary>
        public int AssetTireID
        {
            get { return GetProperty(AssetTireIDProperty); }
        }

        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        public int TireID
        {
            get { return GetProperty(TireIDProperty); }
        }

        public int? TirePositionID
        {
            get { return GetProperty(TirePositionIDProperty); }
        }

        public int? AirPressure
        {
            get { return GetProperty(AirPressureProperty); }
        }

        public int? AirPressureUnitID
        {
            get { return GetProperty(AirPressureUnitIDProperty); }
        }

        public string TireSerialNumber
        {
            get { return GetProperty(TireSerialNumberProperty); }
        }

        public decimal? TreadDepth
        {
            get { return GetProperty(TreadDepthProperty); }
        }

        public string TirePosition
        {
            get { return GetProperty(TirePositionProperty); }
        }

        public string UnitMeasure
        {
            get { return GetProperty(UnitMeasureProperty); }
        }

        public string Tire
        {
            get { return GetProperty(TireProperty); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// The data portal builds the object through this non-public constructor before calling
        /// DataPortal_Fetch, so outside code cannot create an unloaded instance directly.
        /// </summary>
        private AssetTireInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// AssetTireInfoList uses this to build an item from the row the reader is currently on,
        /// with no extra database call. The caller must already have called Read and gotten true.
        /// </summary>
        internal AssetTireInfo(FASTER.Application.Common.NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Returns the tire-record ID as the object's identity. ReadProperty reads it without the
        /// authorization check that GetProperty applies.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetTireIDProperty);
        }

        /// <summary>
        /// Returns true in every case, so the guard in GetInfo does not throw as the code stands.
        /// Changing this method is the place to restrict viewing.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// DataPortal.Fetch passes assetTireID as the criteria to the DataPortal_Fetch(int)
        /// overload below and returns the loaded object.
        /// </summary>
        public static AssetTireInfo GetInfo(int assetTireID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTireInfo"));
            return DataPortal.Fetch<AssetTireInfo>(assetTireID);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            using (Zennotia.ZennotiaConnectionManager connectionManager = Zennotia.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (Zennotia.CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetTireGet"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_AssetTireID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
                    {
                        // No row means the ID matched nothing. Throwing here keeps the caller from
                        // receiving an object whose properties are all defaults.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetTireInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads columns by name, so the order of the LoadProperty calls does not matter, but every
        /// named column must be in the result set. LoadProperty stores values directly, without
        /// authorization checks or change notification.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetTireIDProperty, rdr.GetInt32("AssetTireID"));
            LoadProperty(TirePositionIDProperty, rdr.GetNullableInt32("TirePositionID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(AirPressureProperty, rdr.GetNullableInt32("AirPressure"));
            LoadProperty(AirPressureUnitIDProperty, rdr.GetNullableInt32("AirPressureUnitID"));
            LoadProperty(TireIDProperty, rdr.GetInt32("TireID"));
            LoadProperty(TireSerialNumberProperty, rdr.GetNullableString("TireSerialNumber"));
            LoadProperty(TreadDepthProperty,rdr.GetNullableDecimal("TreadDepth"));
            LoadProperty(TirePositionProperty, rdr.GetNullableString("TirePosition"));
            LoadProperty(UnitMeasureProperty, rdr.GetNullableString("UnitMeasure"));
            // Tire is read with the plain string getter, unlike the other text columns, which use
            // the Nullable getter.
            LoadProperty(TireProperty, rdr.GetString("Tire"));
        }

        #endregion
    }
}
