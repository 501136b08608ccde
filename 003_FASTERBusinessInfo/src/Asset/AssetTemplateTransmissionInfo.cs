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
    /// <see cref="AssetTemplateTransmissionInfo"/> read-only business object.
    /// </summary>
    [Serializable]
    public class AssetTemplateTransmissionInfo : ReadOnlyBase<AssetTemplateTransmissionInfo>
    {
        #region BusinessStatePropertyDefinitions
        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the AssetTransmissionID property.
        /// </summary>
        private static readonly PropertyInfo<Int32> AssetTransmissionIDProperty = RegisterProperty<Int32>(typeof(AssetTemplateTransmissionInfo), new PropertyInfo<Int32>("AssetTransmissionID", "Asset Transmission ID"));
        /// <summary>
        /// Gets the Asset Transmission ID.
        /// </summary>
        /// <value>The Asset Transmission ID.</value>
        public Int32 AssetTransmissionID
        {
            get
            {
                return GetProperty<Int32>(AssetTransmissionIDProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the Transmission property.
        /// </summary>
        private static readonly PropertyInfo<string> TransmissionProperty = RegisterProperty<string>(typeof(AssetTemplateTransmissionInfo), new PropertyInfo<string>("Transmission", "Transmission"));
        /// <summary>
        /// Gets the Transmission.
        /// </summary>
        /// <value>The Transmission.</value>
        public string Transmission
        {
            get
            {
                return GetProperty<string>(TransmissionProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the AssetID property.
        /// </summary>
        private static readonly PropertyInfo<Int32> AssetIDProperty = RegisterProperty<Int32>(typeof(AssetTemplateTransmissionInfo), new PropertyInfo<Int32>("AssetID", "Asset ID"));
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
        /// <see cref="PropertyInfo{P}"/> registration for the FluidCapacity property.
        /// </summary>
        private static readonly PropertyInfo<Decimal> FluidCapacityProperty = RegisterProperty<Decimal>(typeof(AssetTemplateTransmissionInfo), new PropertyInfo<Decimal>("FluidCapacity", "Fluid Capacity"));
        /// <summary>
        /// Gets the Fluid Capacity.
        /// </summary>
        /// <value>The Fluid Capacity.</value>
        public Decimal FluidCapacity
        {
            get
            {
                return GetProperty<Decimal>(FluidCapacityProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the FluidID property.
        /// </summary>
        private static readonly PropertyInfo<Int32?> FluidIDProperty = RegisterProperty<Int32?>(typeof(AssetTemplateTransmissionInfo), new PropertyInfo<Int32?>("FluidID", "Fluid ID"));
        /// <summary>
        /// Gets the Fluid ID.
        /// </summary>
        /// <value>The Fluid ID.</value>
        public Int32? FluidID
        {
            get
            {
                return GetProperty<Int32?>(FluidIDProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the FluidUnitID property.
        /// </summary>
        private static readonly PropertyInfo<Int32?> FluidUnitIDProperty = RegisterProperty<Int32?>(typeof(AssetTemplateTransmissionInfo), new PropertyInfo<Int32?>("FluidUnitID", "Fluid Unit ID"));
        /// <summary>
        /// Gets the Fluid Unit ID.
        /// </summary>
        /// <value>The Fluid Unit ID.</value>
        public Int32? FluidUnitID
        {
            get
            {
                return GetProperty<Int32?>(FluidUnitIDProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the TransmissionSerialNumber property.
        /// </summary>
        private static readonly PropertyInfo<string> TransmissionSerialNumberProperty = RegisterProperty<string>(typeof(AssetTemplateTransmissionInfo), new PropertyInfo<string>("TransmissionSerialNumber", "Transmission Serial Number"));
        /// <summary>
        /// Gets the Transmission Serial Number.
        /// </summary>
        /// <value>The Transmission Serial Number.</value>
        public string TransmissionSerialNumber
        {
            get
            {
                return GetProperty<string>(TransmissionSerialNumberProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the TransmissionDesc property.
        /// </summary>
        private static readonly PropertyInfo<string> TransmissionDescProperty = RegisterProperty<string>(typeof(AssetTemplateTransmissionInfo), new PropertyInfo<string>("TransmissionDesc", "Transmission Description"));
        /// <summary>
        /// Gets the Transmission Description.
        /// </summary>
        /// <value>The Transmission Description.</value>
        public string TransmissionDesc
        {
            get
            {
                return GetProperty<string>(TransmissionDescProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the Fluid property.
        /// </summary>
        private static readonly PropertyInfo<string> FluidProperty = RegisterProperty<string>(typeof(AssetTemplateTransmissionInfo), new PropertyInfo<string>("Fluid", "Fluid"));
        /// <summary>
        /// Gets the Fluid.
        /// </summary>
        /// <value>The Fluid.</value>
        public string Fluid
        {
            get
            {
                return GetProperty<string>(FluidProperty);
            }
        }

        /// <summary>
        /// <see cref="PropertyInfo{P}"/> registration for the UnitMeasure property.
        /// </summary>
        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(typeof(AssetTemplateTransmissionInfo), new PropertyInfo<string>("UnitMeasure", "Unit Measure"));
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
        #endregion
        #region Create Methods
        private AssetTemplateTransmissionInfo()
        { /* require use of factory method */ }

        /// <summary>
        /// Used by AssetTemplateTransmissionInfoList to build one item from the current row of the
        /// reader.
        /// </summary>
        internal AssetTemplateTransmissionInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Returns the value that identifies this object.
        /// </summary>
        /// <returns>The objects unique ID value.</returns>
        protected override object GetIdValue()
        {
            // AssetTransmissionID is the identity CSLA uses for equality.
            return ReadProperty<Int32>(AssetTransmissionIDProperty);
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
            // This always returns true, so the guard in GetInfo never throws while it stays
            // unchanged.
            return true;
        }
        #endregion
        #region Factory Methods
        /// <summary>
        /// Factory method. Loads a <see cref="AssetTemplateTransmissionInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="assetTransmissionID">The AssetTransmissionID parameter of the AssetTemplateTransmissionInfo to fetch.</param>
        /// <returns>A reference to the fetched <see cref="AssetTemplateTransmissionInfo"/> object.</returns>
        public static AssetTemplateTransmissionInfo GetInfo(Int32 assetTransmissionID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateTransmissionInfo"));
            return DataPortal.Fetch<AssetTemplateTransmissionInfo>(new object[] { assetTransmissionID });
        }
        #endregion
        #region Data Access
        /// <summary>
        /// Loads a <see cref="AssetTemplateTransmissionInfo"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Asset Transmission ID.</param>
        private void DataPortal_Fetch(Int32 criteria)
        {
            // Rows are read from the current tenant's database through the multi-tenant manager.
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetTransmissionGet"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_AssetTransmissionID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is read; when there is no row, a DataPortalException
                        // with AssetTransmissionInfoGet is thrown.
                        if (dr.Read())
                        {
                            Fetch(dr);

                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetTransmissionInfoGet, this);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Loads a <see cref="AssetTemplateTransmissionInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Transmission and FluidCapacity are read with non-nullable readers, so a NULL in
            // either column fails the load. FluidID, FluidUnitID and the descriptive text columns
            // may be null.
            LoadProperty<Int32>(AssetTransmissionIDProperty, rdr.GetInt32("AssetTransmissionID"));
            LoadProperty<string>(TransmissionProperty, rdr.GetString("Transmission"));
            LoadProperty<Int32>(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty<Decimal>(FluidCapacityProperty, rdr.GetDecimal("FluidCapacity"));
            LoadProperty<Int32?>(FluidIDProperty, rdr.GetNullableInt32("FluidID"));
            LoadProperty<Int32?>(FluidUnitIDProperty, rdr.GetNullableInt32("FluidUnitID"));
            LoadProperty<string>(TransmissionSerialNumberProperty, rdr.GetNullableString("TransmissionSerialNumber"));
            LoadProperty<string>(TransmissionDescProperty, rdr.GetNullableString("TransmissionDesc"));
            LoadProperty<string>(FluidProperty, rdr.GetNullableString("Fluid"));
            LoadProperty<string>(UnitMeasureProperty, rdr.GetNullableString("UnitMeasure"));
        }
        #endregion
    }
}
