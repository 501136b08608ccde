/*
 * Loads the fuel record for one asset and fuel pair as a read-only CSLA object. GetInfo wraps both
 * IDs in a private serializable Criteria. The data portal routes that object to
 * DataPortal_Fetch(Criteria), which runs faster.AssetFuelGet with both parameters and loads the
 * first row through Fetch. The internal reader constructor lets a list build items from rows it
 * has already read, using the same Fetch. The identity combines the asset and fuel IDs, because
 * neither ID alone picks out one item.
 */
using System;
using System.Security;
using Csla;
using Csla.Serialization;
using Csla.Data;

using FASTER.Application.Common;


namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Serializable for the data portal. Values are set only through LoadProperty in Fetch.
    /// </summary>
    [Serializable()]
    public class AssetTemplateFuelInfo : ReadOnlyBase<AssetTemplateFuelInfo>
    {
        #region Fields

        /// <summary>
        /// FuelDesc and UnitMeasure are nullable strings. HistoryQtyReference is a short? read with
        /// GetNullableInt16.
        /// </summary>
        private static readonly PropertyInfo<string> FuelDescProperty = RegisterProperty<string>( typeof( AssetTemplateFuelInfo ), new PropertyInfo<string>( "FuelDesc", "Fuel Description" ) );
        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>( typeof( AssetTemplateFuelInfo ), new PropertyInfo<string>( "UnitMeasure", "Unit Measure" ) );
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>( typeof( AssetTemplateFuelInfo ), new PropertyInfo<int>( "AssetID", "Asset ID" ) );
        private static readonly PropertyInfo<int> FuelIDProperty = RegisterProperty<int>( typeof( AssetTemplateFuelInfo ), new PropertyInfo<int>( "FuelID", "Fuel ID" ) );
        private static readonly PropertyInfo<decimal> FuelCapacityProperty = RegisterProperty<decimal>( typeof( AssetTemplateFuelInfo ), new PropertyInfo<decimal>( "FuelCapacity", "Fuel Capacity" ) );
        private static readonly PropertyInfo<int?> FuelUnitIDProperty = RegisterProperty<int?>( typeof( AssetTemplateFuelInfo ), new PropertyInfo<int?>( "FuelUnitID", "Fuel Unit ID" ) );
        private static readonly PropertyInfo<short?> HistoryQtyReferenceProperty = RegisterProperty<short?>( typeof( AssetTemplateFuelInfo ), new PropertyInfo<short?>( "HistoryQtyReference", "History Quantity Reference" ) );

        #endregion

        #region Properties

        /// <summary>
        /// Each getter goes through GetProperty, so the base can apply read authorization.
        /// </summary>
        public string FuelDesc
        {
            get { return GetProperty( FuelDescProperty ); }
        }

        public string UnitMeasure
        {
            get { return GetProperty( UnitMeasureProperty ); }
        }

        public int AssetID
        {
            get { return GetProperty( AssetIDProperty ); }
        }

        public int FuelID
        {
            get { return GetProperty( FuelIDProperty ); }
        }

        public decimal FuelCapacity
        {
            get { return GetProperty( FuelCapacityProperty ); }
        }

        public int? FuelUnitID
        {
            get { return GetProperty( FuelUnitIDProperty ); }
        }

        public short? HistoryQtyReference
        {
            get { return GetProperty( HistoryQtyReferenceProperty ); }
        }

        #endregion

        #region Constructors

        private AssetTemplateFuelInfo()
        {
            // prevent direct creation
        }

        /// <summary>
        /// Expects a reader already on a row. It does not call Read itself.
        /// </summary>
        internal AssetTemplateFuelInfo( NullableDataReader dr )
        {
            Fetch( dr );
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Builds a composite key. For example, asset 12 with fuel 3 gives "12:3", so two items
        /// match only when both IDs are equal. ReadProperty skips the authorization check.
        /// </summary>
        protected override object GetIdValue()
        {
            return string.Format( "{0}:{1}", ReadProperty( AssetIDProperty ), ReadProperty( FuelIDProperty ) );
        }

        #endregion

        #region Criteria

        /// <summary>
        /// Carries both IDs through the data portal as one object. It must be serializable because
        /// the portal may send criteria to another process.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _assetID;
            public int AssetID
            {
                get { return _assetID; }
            }

            private readonly int _fuelID;
            public int FuelID
            {
                get { return _fuelID; }
            }

            /// <summary>
            /// The values are fixed at construction and exposed only through getters.
            /// </summary>
            public Criteria( int assetID, int fuelID )
            {
                _assetID = assetID;
                _fuelID = fuelID;
            }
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
        /// Load an <see cref="AssetTemplateFuelInfo" />. <seealso cref="DataPortal_Fetch(Criteria)" />
        /// </summary>
        /// <param name="assetID">Asset ID</param>
        /// <param name="fuelID">Fuel ID</param>
        /// <returns>A populated <see cref="AssetTemplateFuelInfo" />.</returns>
        public static AssetTemplateFuelInfo GetInfo( int assetID, int fuelID )
        {
            if( !CanGetObject() )
                throw new SecurityException( string.Format( ExceptionResources.ObjectViewNotAllowed, "AssetTemplateFuelInfo" ) );

            // Passing a Criteria instance, not an int, is what routes the portal to
            // DataPortal_Fetch(Criteria).
            return DataPortal.Fetch<AssetTemplateFuelInfo>( new Criteria( assetID, fuelID ) );
        }

        /// <summary>
        /// Only the first returned row is loaded. An empty result raises DataPortalException, which
        /// reaches the caller of GetInfo through the data portal.
        /// </summary>
        private void DataPortal_Fetch( Criteria criteria )
        {
            using( ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null) )
            using( CommandWrapper cmd = connMgr.CreateCommand( System.Data.CommandType.StoredProcedure, "faster.AssetFuelGet" ) )
            {
                cmd.Parameters.Add( connMgr.CreateParameter( "@p_AssetID", criteria.AssetID ) );
                cmd.Parameters.Add( connMgr.CreateParameter( "@p_FuelID", criteria.FuelID ) );

                using( NullableDataReader dr = new NullableDataReader( cmd.ExecuteReader( true ) ) )
                {
                    if( dr.Read() )
                    {
                        Fetch( dr );
                        return;
                    }
                    else
                    {
                        throw new DataPortalException( ExceptionResources.AssetTemplateFuelInfoGet, this );
                    }
                }
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Reads columns by name, so their order in the result set does not matter. AssetID, FuelID
        /// and FuelCapacity use non-nullable getters; the rest accept nulls.
        /// </summary>
        private void Fetch( NullableDataReader dr )
        {
            LoadProperty( FuelDescProperty, dr.GetNullableString( "FuelDesc" ) );
            LoadProperty( UnitMeasureProperty, dr.GetNullableString( "UnitMeasure" ) );
            LoadProperty( AssetIDProperty, dr.GetInt32( "AssetID" ) );
            LoadProperty( FuelIDProperty, dr.GetInt32( "FuelID" ) );
            LoadProperty( FuelCapacityProperty, dr.GetDecimal( "FuelCapacity" ) );
            LoadProperty( FuelUnitIDProperty, dr.GetNullableInt32( "FuelUnitID" ) );
            LoadProperty( HistoryQtyReferenceProperty, dr.GetNullableInt16( "HistoryQtyReference" ) );
        }

        #endregion
    }
}
