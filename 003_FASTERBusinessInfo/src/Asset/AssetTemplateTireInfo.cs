using System;
using System.Linq;
using System.Text;
using System.Security;
using System.Data;
using FASTER.Application;
using FASTER.Application.Common;
using FASTER.BusinessInfo;
using Csla;
using Csla.Data;
using Csla.Validation;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// <see cref="AssetTemplateTireInfo"/> read-only business object.
    /// </summary>
    [Serializable]
    public class AssetTemplateTireInfo : ReadOnlyBase<AssetTemplateTireInfo>
    {
        #region BusinessStatePropertyDefinitions
        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the AssetTireID property.
        /// </summary>
        private static readonly PropertyInfo<Int32> AssetTireIDProperty = RegisterProperty<Int32>(typeof(AssetTemplateTireInfo), new PropertyInfo<Int32>("AssetTireID", "Asset Tire ID"));
        /// <summary>
        /// Gets the Asset Tire ID.
        /// </summary>
        /// <value>The Asset Tire ID.</value>
        public Int32 AssetTireID
        {
            get
            {
                return GetProperty<Int32>(AssetTireIDProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the AssetID property.
        /// </summary>
        private static readonly PropertyInfo<Int32> AssetIDProperty = RegisterProperty<Int32>(typeof(AssetTemplateTireInfo), new PropertyInfo<Int32>("AssetID", "Asset ID"));
        /// <summary>
        /// Gets the Asset ID.
        /// </summary>
        /// <value>The Asset ID.</value>
        public Int32 AssetID
        {
            get
            {
                return GetProperty<Int32>(AssetIDProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the TirePositionID property.
        /// </summary>
        private static readonly PropertyInfo<Int32?> TirePositionIDProperty = RegisterProperty<Int32?>(typeof(AssetTemplateTireInfo), new PropertyInfo<Int32?>("TirePositionID", "Tire Position ID"));
        /// <summary>
        /// Gets the Tire Position ID.
        /// </summary>
        /// <value>The Tire Position ID.</value>
        public Int32? TirePositionID
        {
            get
            {
                return GetProperty<Int32?>(TirePositionIDProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the AirPressure property.
        /// </summary>
        private static readonly PropertyInfo<Int32> AirPressureProperty = RegisterProperty<Int32>(typeof(AssetTemplateTireInfo), new PropertyInfo<Int32>("AirPressure", "Air Pressure"));
        /// <summary>
        /// Gets the Air Pressure.
        /// </summary>
        /// <value>The Air Pressure.</value>
        public Int32 AirPressure
        {
            get
            {
                return GetProperty<Int32>(AirPressureProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the AirPressureUnitID property.
        /// </summary>
        private static readonly PropertyInfo<Int32?> AirPressureUnitIDProperty = RegisterProperty<Int32?>(typeof(AssetTemplateTireInfo), new PropertyInfo<Int32?>("AirPressureUnitID", "Air Pressure Unit ID"));
        /// <summary>
        /// Gets the Air Pressure Unit ID.
        /// </summary>
        /// <value>The Air Pressure Unit ID.</value>
        public Int32? AirPressureUnitID
        {
            get
            {
                return GetProperty<Int32?>(AirPressureUnitIDProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the TireID property.
        /// </summary>
        private static readonly PropertyInfo<Int32> TireIDProperty = RegisterProperty<Int32>(typeof(AssetTemplateTireInfo), new PropertyInfo<Int32>("TireID", "Tire ID"));
        /// <summary>
        /// Gets the Tire ID.
        /// </summary>
        /// <value>The Tire ID.</value>
        public Int32 TireID
        {
            get
            {
                return GetProperty<Int32>(TireIDProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the TireSerialNumber property.
        /// </summary>
        private static readonly PropertyInfo<string> TireSerialNumberProperty = RegisterProperty<string>(typeof(AssetTemplateTireInfo), new PropertyInfo<string>("TireSerialNumber", "Tire Serial Number"));
        /// <summary>
        /// Gets the Tire Serial Number.
        /// </summary>
        /// <value>The Tire Serial Number.</value>
        public string TireSerialNumber
        {
            get
            {
                return GetProperty<string>(TireSerialNumberProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the TreadDepth property.
        /// </summary>
        private static readonly PropertyInfo<Decimal> TreadDepthProperty = RegisterProperty<Decimal>(typeof(AssetTemplateTireInfo), new PropertyInfo<Decimal>("TreadDepth", "Tread Depth"));
        /// <summary>
        /// Gets the Tread Depth.
        /// </summary>
        /// <value>The Tread Depth.</value>
        public Decimal TreadDepth
        {
            get
            {
                return GetProperty<Decimal>(TreadDepthProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the TirePosition property.
        /// </summary>
        private static readonly PropertyInfo<string> TirePositionProperty = RegisterProperty<string>(typeof(AssetTemplateTireInfo), new PropertyInfo<string>("TirePosition", "Tire Position"));
        /// <summary>
        /// Gets the Tire Position.
        /// </summary>
        /// <value>The Tire Position.</value>
        public string TirePosition
        {
            get
            {
                return GetProperty<string>(TirePositionProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the UnitMeasure property.
        /// </summary>
        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(typeof(AssetTemplateTireInfo), new PropertyInfo<string>("UnitMeasure", "Unit Measure"));
        /// <summary>
        /// Gets the Unit Measure.
        /// </summary>
        /// <value>The Unit Measure.</value>
        public string UnitMeasure
        {
            get
            {
                return GetProperty<string>(UnitMeasureProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the Tire property.
        /// </summary>
        private static readonly PropertyInfo<string> TireProperty = RegisterProperty<string>(typeof(AssetTemplateTireInfo), new PropertyInfo<string>("Tire", "Tire"));
        /// <summary>
        /// Gets the Tire.
        /// </summary>
        /// <value>The Tire.</value>
        public string Tire
        {
            get
            {
                return GetProperty<string>(TireProperty);
            }
        }
        #endregion
        #region Create Methods
        private AssetTemplateTireInfo()
        { /* require use of factory method */ }

        /// <summary>
        /// Used by AssetTemplateTireInfoList to build one item from the row the reader is currently
        /// on.
        /// </summary>
        internal AssetTemplateTireInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Returns the value that identifies this object.
        /// </summary>
        /// <returns>The objects unique ID value.</returns>
        protected override object GetIdValue()
        {
            // AssetTireID is the identity CSLA uses for equality and list lookups.
            return ReadProperty<Int32>(AssetTireIDProperty);
        }

        #endregion
        #region Authorization Rules
        /// <summary>
        /// Determines whether this instance can get the object.
        /// </summary>
        /// <returns>A value indicating whether the user can get the object
        /// <c>true</c> if the user can get the object; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            // This always returns true, so the SecurityException in GetInfo never fires while it
            // stays unchanged.
            return true;
        }
        #endregion
        #region Factory Methods
        /// <summary>
        /// Factory method. Loads a <see cref="AssetTemplateTireInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="assetTireID">The AssetTireID parameter of the AssetTemplateTireInfo to fetch.</param>
        /// <returns>A reference to the fetched <see cref="AssetTemplateTireInfo"/> object.</returns>
        public static AssetTemplateTireInfo GetInfo(Int32 assetTireID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateTireInfo"));
            return DataPortal.Fetch<AssetTemplateTireInfo>(new object[] { assetTireID });
        }
        #endregion
        #region Data Access
        /// <summary>
        /// Loads a <see cref="AssetTemplateTireInfo"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Asset Tire ID.</param>
        private void DataPortal_Fetch(Int32 criteria)
        {
            // The tenant database comes from the multi-tenant manager, so the same ID is resolved
            // per tenant.
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetTireGet"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_AssetTireID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is used.
                        if (dr.Read())
                        {
                            Fetch(dr);

                        }
                        else
                        {
                            // A missing AssetTireID raises a DataPortalException carrying the
                            // AssetTireInfoGet message.
                            throw new DataPortalException(ExceptionResources.AssetTireInfoGet, this);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Loads a <see cref="AssetTemplateTireInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Optional columns use the GetNullable readers, so a database NULL becomes null in the
            // Int32? and string properties. AirPressure, TireID and TreadDepth have non-nullable
            // types, so the procedure is expected to always return a value for them.
            LoadProperty<Int32>(AssetTireIDProperty, rdr.GetInt32("AssetTireID"));
            LoadProperty<Int32?>(TirePositionIDProperty, rdr.GetNullableInt32("TirePositionID"));
            LoadProperty<Int32>(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty<Int32>(AirPressureProperty, rdr.GetInt32("AirPressure"));
            LoadProperty<Int32?>(AirPressureUnitIDProperty, rdr.GetNullableInt32("AirPressureUnitID"));
            LoadProperty<Int32>(TireIDProperty, rdr.GetInt32("TireID"));
            LoadProperty<string>(TireSerialNumberProperty, rdr.GetNullableString("TireSerialNumber"));
            LoadProperty<Decimal>(TreadDepthProperty, rdr.GetDecimal("TreadDepth"));
            LoadProperty<string>(TirePositionProperty, rdr.GetNullableString("TirePosition"));
            LoadProperty<string>(UnitMeasureProperty, rdr.GetNullableString("UnitMeasure"));
            // Tire is read with GetString, unlike the other text columns, which use the nullable
            // form.
            LoadProperty<string>(TireProperty, rdr.GetString("Tire"));
        }
        #endregion
    }
}
