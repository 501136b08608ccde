/*
 * Loads one transmission record attached to an asset as a read-only CSLA business object. GetInfo
 * sends the record ID through the CSLA data portal to DataPortal_Fetch, which runs
 * faster.AssetTransmissionGet and passes the first row to Fetch to fill the registered properties.
 * AssetTransmissionInfoList builds its items through the internal constructor, which runs the same
 * Fetch on an already positioned reader. Once loaded, the values can only be read.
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
    /// Serializable lets the data portal carry the object between tiers. ReadOnlyBase exposes the
    /// values through getters only.
    /// </summary>
    [Serializable()] public class AssetTransmissionInfo : ReadOnlyBase<AssetTransmissionInfo>
    {
        #region Business Properties

        /// <summary>
        /// Each registration gives a property name, a display name and a type. FluidID and
        /// FluidUnitID are int? and are filled from the Nullable reader getters. The two IDs and
        /// FluidCapacity are non-nullable value types.
        /// </summary>
        private static readonly PropertyInfo<int> AssetTransmissionIDProperty = RegisterProperty<int>(typeof(AssetTransmissionInfo), new PropertyInfo<int>("AssetTransmissionID", "Asset Transmission ID"));
        private static readonly PropertyInfo<string> TransmissionProperty = RegisterProperty<string>(typeof(AssetTransmissionInfo), new PropertyInfo<string>("Transmission", "Transmission"));
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTransmissionInfo), new PropertyInfo<int>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<decimal> FluidCapacityProperty = RegisterProperty<decimal>(typeof(AssetTransmissionInfo), new PropertyInfo<decimal>("FluidCapacity", "Fluid Capacity"));
        private static readonly PropertyInfo<int?> FluidIDProperty = RegisterProperty<int?>(typeof(AssetTransmissionInfo), new PropertyInfo<int?>("FluidID", "Fluid ID"));
        private static readonly PropertyInfo<int?> FluidUnitIDProperty = RegisterProperty<int?>(typeof(AssetTransmissionInfo), new PropertyInfo<int?>("FluidUnitID", "Fluid Unit ID"));
        private static readonly PropertyInfo<string> TransmissionSerialNumberProperty = RegisterProperty<string>(typeof(AssetTransmissionInfo), new PropertyInfo<string>("TransmissionSerialNumber", "Transmission Serial Number"));
        private static readonly PropertyInfo<string> TransmissionDescProperty = RegisterProperty<string>(typeof(AssetTransmissionInfo), new PropertyInfo<string>("TransmissionDesc", "Transmission Description"));
        private static readonly PropertyInfo<string> FluidProperty = RegisterProperty<string>(typeof(AssetTransmissionInfo), new PropertyInfo<string>("Fluid", "Fluid"));
        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(typeof(AssetTransmissionInfo), new PropertyInfo<string>("UnitMeasure", "Unit Measure"));

        /// <summary>
        /// GetProperty reads through CSLA, which also applies any read authorization rule set for
        /// the property.
        /// </summary>
        public int AssetTransmissionID
        {
            get { return GetProperty(AssetTransmissionIDProperty); }
        }

        public string Transmission
        {
            get { return GetProperty(TransmissionProperty); }
        }

        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        /// <summary>
        /// A plain decimal, read with GetDecimal, so it always holds a number and cannot be null.
        /// </summary>
        public Decimal FluidCapacity
        {
            get { return GetProperty(FluidCapacityProperty); }
        }

        public int? FluidID
        {
            get { return GetProperty(FluidIDProperty); }
        }

        public int? FluidUnitID
        {
            get { return GetProperty(FluidUnitIDProperty); }
        }

        public string TransmissionSerialNumber
        {
            get { return GetProperty(TransmissionSerialNumberProperty); }
        }

        public string TransmissionDesc
        {
            get { return GetProperty(TransmissionDescProperty); }
        }

        public string Fluid
        {
            get { return GetProperty(FluidProperty); }
        }

        public string UnitMeasure
        {
            get { return GetProperty(UnitMeasureProperty); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// The data portal creates the instance through this non-public constructor before loading
        /// it, so callers must go through GetInfo or the list.
        /// </summary>
        private AssetTransmissionInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Used by AssetTransmissionInfoList for each row. The reader must already be positioned on
        /// a row by a successful Read.
        /// </summary>
        internal AssetTransmissionInfo(FASTER.Application.Common.NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// The transmission-record ID serves as identity. ReadProperty skips the authorization
        /// check that GetProperty performs.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetTransmissionIDProperty);
        }

        /// <summary>
        /// Returns true in every case, so GetInfo's SecurityException branch is not reached as
        /// written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// The record ID is passed as the criteria of DataPortal_Fetch(int) below, and the loaded
        /// object is returned.
        /// </summary>
        public static AssetTransmissionInfo GetInfo(int assetTransmissionID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTransmissionInfo"));
            return DataPortal.Fetch<AssetTransmissionInfo>(assetTransmissionID);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            using (Zennotia.ZennotiaConnectionManager connectionManager = Zennotia.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (Zennotia.CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetTransmissionGet"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_AssetTransmissionID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
                    {
                        // Only the first row is used. An empty result means no record has this ID,
                        // and it is reported as an exception instead of an object with default
                        // values.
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
        /// Columns are looked up by name, so each must exist in the result set. LoadProperty stores
        /// values without authorization checks or change notification.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetTransmissionIDProperty, rdr.GetInt32("AssetTransmissionID"));
            LoadProperty(TransmissionProperty, rdr.GetString("Transmission"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(FluidCapacityProperty, rdr.GetDecimal("FluidCapacity"));
            LoadProperty(FluidIDProperty, rdr.GetNullableInt32("FluidID"));
            LoadProperty(FluidUnitIDProperty, rdr.GetNullableInt32("FluidUnitID"));
            // The serial number uses the plain string getter, unlike the description, fluid and
            // unit text, which use the Nullable getter.
            LoadProperty(TransmissionSerialNumberProperty, rdr.GetString("TransmissionSerialNumber"));
            LoadProperty(TransmissionDescProperty, rdr.GetNullableString("TransmissionDesc"));
            LoadProperty(FluidProperty, rdr.GetNullableString("Fluid"));
            LoadProperty(UnitMeasureProperty, rdr.GetNullableString("UnitMeasure"));
        }

        #endregion
    }
}
