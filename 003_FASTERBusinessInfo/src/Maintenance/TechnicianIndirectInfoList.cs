/*
 * Builds a read-only list of technician indirect records for the shop floor manager from
 * Maint.SFMTechnicianIndirectGet, either with no parameter or filtered by a maintenance shop ID.
 * Each DataPortal_Fetch unlocks the list, adds one item per row through the item's internal reader
 * constructor using the wide layout, then locks it again.
 */
namespace FASTER.BusinessInfo.Maintenance
{
    using System;
    using Csla;
    using System.Security;
    using System.Data;
    using FASTER.Application.Common;
    
    [Serializable]
    public class TechnicianIndirectInfoList : ReadOnlyListBase<TechnicianIndirectInfoList, TechnicianIndirectInfo>
    {
        #region Factory Methods

        private TechnicianIndirectInfoList()
        { /* require use of factory methods */ }

        /// <summary>
        /// Always true, so the checks in both factories never throw as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static TechnicianIndirectInfoList GetInfoListForShopFloorManager()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TechnicianIndirectInfoList"));

            // With no argument the portal calls the parameterless fetch, which sends the procedure
            // no parameters.
            return DataPortal.Fetch<TechnicianIndirectInfoList>();
        }

        public static TechnicianIndirectInfoList GetInfoListForShopFloorManager( int maintShopID )
        {
            if ( !CanGetObject() )
                throw new SecurityException( string.Format( ExceptionResources.ObjectViewNotAllowed, "TechnicianIndirectInfoList" ) );

            // The int routes the portal to DataPortal_Fetch(int), where it is sent as
            // @p_MaintShopID.
            return DataPortal.Fetch<TechnicianIndirectInfoList>( maintShopID );
        }
        #endregion

        #region Data Access
        /// <summary>
        /// Load object with data
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Change events are suspended and the read-only lock lifted so that Add can run
            // without notifying bound listeners for every row; both are restored after the loop.
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;

            using ( ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager( null ) )
                using ( CommandWrapper cmWrapper = zennotiaConnectionManager.CreateCommand( CommandType.StoredProcedure, "Maint.SFMTechnicianIndirectGet" ) )
                {
                    // An empty result gives an empty list, unlike the single-item fetch, which
                    // throws.
                    using ( NullableDataReader rdr = new NullableDataReader( cmWrapper.ExecuteReader( true ) ) )
                        while ( rdr.Read() )
                            Add( new TechnicianIndirectInfo( rdr, true ) );
                }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch( int criteria )
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;

            using ( ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager( null ) )
                using ( CommandWrapper cmWrapper = zennotiaConnectionManager.CreateCommand( CommandType.StoredProcedure, "Maint.SFMTechnicianIndirectGet" ) )
                {
                    cmWrapper.Parameters.Add( zennotiaConnectionManager.CreateParameter( "@p_MaintShopID", criteria ) );
                    using ( NullableDataReader rdr = new NullableDataReader( cmWrapper.ExecuteReader( true ) ) )
                        while ( rdr.Read() )
                            Add( new TechnicianIndirectInfo( rdr, true ) );
                }

            // Restored in the reverse order they were changed, leaving the list locked for
            // callers.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
