/*
 * Loads one engine record belonging to an asset as a read-only CSLA object, either on its own by
 * asset engine ID or one row at a time for a list. GetInfo checks CanGetObject and asks the CSLA
 * data portal for an instance. The portal runs DataPortal_Fetch, which calls the
 * faster.AssetEngineGet stored procedure and hands the first row to Fetch. The internal
 * constructor skips the database and calls Fetch on a reader its caller has already moved onto a
 * row. Fetch is the only place that copies columns into the registered properties, so both paths
 * fill objects the same way.
 */
using System;
using System.Security;
using Csla;
using Csla.Data;

using FASTER.Application.Common;


namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Serializable so the data portal can move the object between processes. Callers can only read
    /// the properties; Fetch sets them through LoadProperty.
    /// </summary>
    [Serializable()]
    public class AssetTemplateEngineInfo : ReadOnlyBase<AssetTemplateEngineInfo>
    {
        #region Fields

        /// <summary>
        /// Each registered PropertyInfo names a value stored by the base class. The int?
        /// registrations (EngineLocationID, OilID, OilUnitID) can hold null where the database has
        /// none.
        /// </summary>
        private static readonly PropertyInfo<int> AssetEngineIDProperty = RegisterProperty<int>( typeof( AssetTemplateEngineInfo ), new PropertyInfo<int>( "AssetEngineID", "Asset Engine ID" ) );
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>( typeof( AssetTemplateEngineInfo ), new PropertyInfo<int>( "AssetID", "Asset ID" ) );
        private static readonly PropertyInfo<int?> EngineLocationIDProperty = RegisterProperty<int?>( typeof( AssetTemplateEngineInfo ), new PropertyInfo<int?>( "EngineLocationID", "Engine Location ID" ) );
        private static readonly PropertyInfo<int> EngineIDProperty = RegisterProperty<int>( typeof( AssetTemplateEngineInfo ), new PropertyInfo<int>( "EngineID", "Engine ID" ) );
        private static readonly PropertyInfo<string> EngineSerialNumberProperty = RegisterProperty<string>( typeof( AssetTemplateEngineInfo ), new PropertyInfo<string>( "EngineSerialNumber", "Engine Serial Number" ) );
        private static readonly PropertyInfo<decimal> OilCapacityProperty = RegisterProperty<decimal>( typeof( AssetTemplateEngineInfo ), new PropertyInfo<decimal>( "OilCapacity", "Oil Capacity" ) );
        private static readonly PropertyInfo<int?> OilIDProperty = RegisterProperty<int?>( typeof( AssetTemplateEngineInfo ), new PropertyInfo<int?>( "OilID", "Oil ID" ) );
        private static readonly PropertyInfo<int?> OilUnitIDProperty = RegisterProperty<int?>( typeof( AssetTemplateEngineInfo ), new PropertyInfo<int?>( "OilUnitID", "Oil Unit ID" ) );
        private static readonly PropertyInfo<string> EngineProperty = RegisterProperty<string>( typeof( AssetTemplateEngineInfo ), new PropertyInfo<string>( "Engine", "Engine" ) );
        private static readonly PropertyInfo<string> EngineLocationProperty = RegisterProperty<string>( typeof( AssetTemplateEngineInfo ), new PropertyInfo<string>( "EngineLocation", "Engine Location" ) );
        private static readonly PropertyInfo<string> OilProperty = RegisterProperty<string>( typeof( AssetTemplateEngineInfo ), new PropertyInfo<string>( "Oil", "Oil" ) );
        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>( typeof( AssetTemplateEngineInfo ), new PropertyInfo<string>( "UnitMeasure", "Unit Measure" ) );

        #endregion

        #region Properties

        /// <summary>
        /// Each getter goes through GetProperty, which lets the CSLA base apply read authorization
        /// before it returns the stored value.
        /// </summary>
        public int AssetEngineID
        {
            get { return GetProperty( AssetEngineIDProperty ); }
        }

        public int AssetID
        {
            get { return GetProperty( AssetIDProperty ); }
        }

        public int? EngineLocationID
        {
            get { return GetProperty( EngineLocationIDProperty ); }
        }

        public int EngineID
        {
            get { return GetProperty( EngineIDProperty ); }
        }

        public string EngineSerialNumber
        {
            get { return GetProperty( EngineSerialNumberProperty ); }
        }

        public decimal OilCapacity
        {
            get { return GetProperty( OilCapacityProperty ); }
        }

        public int? OilID
        {
            get { return GetProperty( OilIDProperty ); }
        }

        public int? OilUnitID
        {
            get { return GetProperty( OilUnitIDProperty ); }
        }

        public string Engine
        {
            get { return GetProperty( EngineProperty ); }
        }

        public string EngineLocation
        {
            get { return GetProperty( EngineLocationProperty ); }
        }

        public string Oil
        {
            get { return GetProperty( OilProperty ); }
        }

        public string UnitMeasure
        {
            get { return GetProperty( UnitMeasureProperty ); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Private so instances are created only by the data portal or by the reader constructor.
        /// </summary>
        private AssetTemplateEngineInfo()
        {
            // prevent direct creation
        }

        /// <summary>
        /// Used when the reader already stands on a row. This constructor neither calls Read nor
        /// advances the reader, so the caller must do both.
        /// </summary>
        internal AssetTemplateEngineInfo( NullableDataReader dr )
        {
            Fetch( dr );
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Returns the identity the base class uses when comparing instances. ReadProperty reads
        /// the value without the authorization check that GetProperty makes.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty( AssetEngineIDProperty );
        }

        #endregion

        #region DataPortal Methods

        /// <summary>
        /// Returns true unconditionally, so the check in GetInfo passes for every caller.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Load an <see cref="AssetTemplateEngineInfo" />. <seealso cref="DataPortal_Fetch(int)" />
        /// </summary>
        /// <param name="assetEngineID">Asset Engine ID</param>
        /// <returns>A populated <see cref="AssetTemplateEngineInfo" />.</returns>
        public static AssetTemplateEngineInfo GetInfo( int assetEngineID )
        {
            if( !CanGetObject() )
                throw new SecurityException( string.Format( ExceptionResources.ObjectViewNotAllowed, "AssetTemplateEngineInfo" ) );

            // The portal picks DataPortal_Fetch(int) because the criteria is an int. It builds the
            // instance through the private constructor.
            return DataPortal.Fetch<AssetTemplateEngineInfo>( assetEngineID );
        }

        /// <summary>
        /// Reads at most one row. The first row is loaded and any further rows are ignored.
        /// </summary>
        private void DataPortal_Fetch( int criteria )
        {
            using( ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null) )
            using( CommandWrapper cmd = connMgr.CreateCommand( System.Data.CommandType.StoredProcedure, "faster.AssetEngineGet" ) )
            {
                cmd.Parameters.Add( connMgr.CreateParameter( "@p_AssetEngineID", criteria ) );

                using( NullableDataReader dr = new NullableDataReader( cmd.ExecuteReader( true ) ) )
                {
                    // If no row comes back, the engine does not exist. Throwing here, instead of
                    // returning, means no half-filled object reaches the caller; the data portal
                    // passes the failure back to whoever called GetInfo.
                    if( dr.Read() )
                    {
                        Fetch( dr );
                        return;
                    }
                    else
                    {
                        throw new DataPortalException( ExceptionResources.AssetEngineInfoGet, this );
                    }
                }
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Column names must match those returned by both faster.AssetEngineGet and
        /// faster.AssetEngineGetAllByAssetID, because both feed this reader. Values are read by
        /// name, so column order does not matter.
        /// </summary>
        private void Fetch( NullableDataReader dr )
        {
            // AssetEngineID, AssetID, EngineID and OilCapacity are read with plain getters and are
            // expected to hold values. The other columns use the nullable getters.
            LoadProperty( AssetEngineIDProperty, dr.GetInt32( "AssetEngineID" ) );
            LoadProperty( AssetIDProperty, dr.GetInt32( "AssetID" ) );
            LoadProperty( EngineLocationIDProperty, dr.GetNullableInt32( "EngineLocationID" ) );
            LoadProperty( EngineIDProperty, dr.GetInt32( "EngineID" ) );
            LoadProperty( EngineSerialNumberProperty, dr.GetNullableString( "EngineSerialNumber" ) );
            // OilCapacity is a non-nullable decimal, unlike OilID and OilUnitID, which are
            // nullable.
            LoadProperty( OilCapacityProperty, dr.GetDecimal( "OilCapacity" ) );
            LoadProperty( OilIDProperty, dr.GetNullableInt32( "OilID" ) );
            LoadProperty( OilUnitIDProperty, dr.GetNullableInt32( "OilUnitID" ) );
            LoadProperty( EngineProperty, dr.GetNullableString( "Engine" ) );
            LoadProperty( EngineLocationProperty, dr.GetNullableString( "EngineLocation" ) );
            LoadProperty( OilProperty, dr.GetNullableString( "Oil" ) );
            LoadProperty( UnitMeasureProperty, dr.GetNullableString( "UnitMeasure" ) );
        }

        #endregion
    }
}
