/*
 * Loads one read-only technician indirect record through the data portal, mapping one of two
 * column layouts. GetInfo sends an indirect ID to the fetch that runs
 * Maint.SFMTechnicianIndirectGet and maps the wide shop-floor-manager layout.
 * GetInfoByTechnicianID wraps a technician ID in Criteria, so the portal runs
 * Maint.TechnicianIndirectGet and the narrow Fetch mapping. The list type builds instances row by
 * row through the internal constructor. Values are loaded once into registered properties and
 * exposed only through getters, with the three date properties passed through Function.ToLocalTime
 * on every read.
 */
namespace FASTER.BusinessInfo.Maintenance
{
    using System;
    using Csla;
    using System.Security;
    using System.Data;
    using FASTER.Application.Common;

    /// <summary>
    /// Nothing changes after loading: every public property is a getter over a registered field,
    /// and fields the chosen mapping does not load keep their registered defaults. For example,
    /// CreatedUserID and ModifiedUserID are set only by Fetch, while Technician, the descriptions,
    /// MaintShop, LaborShift and LaborStandards are set only by FetchForShopFloorManager.
    /// </summary>
    [Serializable]
    public class TechnicianIndirectInfo : ReadOnlyBase<TechnicianIndirectInfo>
    {
        #region Properties

        /// <summary>
        /// Gets the indirect ID.
        /// </summary>
        /// <value>
        /// The indirect ID.
        /// </value>
        public int IndirectID { get { return GetProperty( IndirectIDProperty );}}

        /// <summary>
        /// Gets the indirect repair ID.
        /// </summary>
        /// <value>
        /// The indirect repair ID.
        /// </value>
        public int IndirectRepairID { get { return GetProperty( IndirectRepairIDProperty );}}

        /// <summary>
        /// Gets the labor shift ID.
        /// </summary>
        /// <value>
        /// The labor shift ID.
        /// </value>
        public int LaborShiftID { get { return GetProperty( LaborShiftIDProperty );}}

        /// <summary>
        /// Gets the labor shift start time.
        /// </summary>
        /// <value>
        /// The labor shift start time.
        /// </value>
        public DateTime LaborShiftStartTime { get { return Function.ToLocalTime(GetProperty( LaborShiftStartTimeProperty ));}}

        /// <summary>
        /// Gets the labor shift end time.
        /// </summary>
        /// <value>
        /// The labor shift end time.
        /// </value>
        public DateTime LaborShiftEndTime { get { return Function.ToLocalTime(GetProperty( LaborShiftEndTimeProperty ));}}


        /// <summary>
        /// Gets the transaction date.
        /// </summary>
        /// <value>
        /// The transaction date.
        /// </value>
        public DateTime TransactionDate { get { return Function.ToLocalTime(GetProperty( TransactionDateProperty ));}}

        /// <summary>
        /// Gets the labor shift bit mask.
        /// </summary>
        /// <value>
        /// The labor shift bit mask.
        /// </value>
        public int LaborShiftBitMask { get { return GetProperty( LaborShiftBitMaskProperty );}}

        /// <summary>
        /// Gets the labor rate type ID.
        /// </summary>
        /// <value>
        /// The labor rate type ID.
        /// </value>
        public int LaborRateTypeID { get { return GetProperty( LaborRateTypeIDProperty );}}

        /// <summary>
        /// Gets the hourly rate.
        /// </summary>
        /// <value>
        /// The hourly rate.
        /// </value>
        public decimal HourlyRate { get { return GetProperty( HourlyRateProperty );}}

        /// <summary>
        /// Gets the overtime multiplier.
        /// </summary>
        /// <value>
        /// The overtime multiplier.
        /// </value>
        public decimal OvertimeMultiplier { get { return GetProperty( OvertimeMultiplierProperty );}}

        /// <summary>
        /// Gets the First Name of the technician.
        /// </summary>
        /// <value>
        /// The First Name of the technician.
        /// </value>
        public string TechnicianFirstName { get { return GetProperty( TechnicianFirstNameProperty );}}

        /// <summary>
        /// Gets the Last Name of the technician.
        /// </summary>
        /// <value>
        /// The Last Name of the technician.
        /// </value>
        public string TechnicianLastName { get { return GetProperty( TechnicianLastNameProperty );}}

        /// <summary>
        /// Gets the technician ID.
        /// </summary>
        /// <value>
        /// The technician ID.
        /// </value>
        public int TechnicianID { get { return GetProperty( TechnicianIDProperty );}}

        /// <summary>
        /// Gets the technician First Name and Last Name.
        /// </summary>
        /// <value>
        /// The technician First Name and Last Name.
        /// </value>
        public string Technician { get { return GetProperty( TechnicianProperty );}}

        /// <summary>
        /// Gets the group description.
        /// </summary>
        /// <value>
        /// The group description.
        /// </value>
        public string GroupDesc { get { return GetProperty( GroupDescProperty );}}

        /// <summary>
        /// Gets the component description.
        /// </summary>
        /// <value>
        /// The component description.
        /// </value>
        public string ComponentDesc { get { return GetProperty( ComponentDescProperty );}}

        /// <summary>
        /// Gets the action description.
        /// </summary>
        /// <value>
        /// The action description.
        /// </value>
        public string ActionDesc { get { return GetProperty( ActionDescProperty );}}

        /// <summary>
        /// Gets the repair description.
        /// </summary>
        /// <value>
        /// The repair description.
        /// </value>
        public string RepairDesc { get { return GetProperty( RepairDescProperty );}}

        /// <summary>
        /// Gets the Labor Standards in Hour
        /// </summary>
        /// <value>
        /// The Labor Standards in Hour.
        /// </value>
        public decimal? LaborStandards { get { return GetProperty( LaborStandardsProperty );}}

        /// <summary>
        /// Gets the maint shop ID.
        /// </summary>
        /// <value>
        /// The maint shop ID.
        /// </value>
        public int MaintShopID { get { return GetProperty( MaintShopIDProperty );}}

        /// <summary>
        /// Built at load time as the shop description followed by the shop code in square brackets,
        /// so description "North Yard" and code "NY" give "North Yard [NY]"; left at its default
        /// when the record came through Fetch.
        /// </summary>
        public string MaintShop { get { return GetProperty( MaintShopProperty ); } }

        /// <summary>
        /// Copied straight from the LaborShift column, and only by FetchForShopFloorManager.
        /// </summary>
        public string LaborShift { get { return GetProperty( LaborShiftProperty ); } }
      
        /// <summary>
        /// Loaded only by Fetch, the technician-ID path, so records from GetInfo or from the list
        /// keep 0 here.
        /// </summary>
        public int CreatedUserID { get { return GetProperty( CreatedUserIDProperty );}}

        /// <summary>
        /// Like CreatedUserID, set only by Fetch and otherwise 0.
        /// </summary>
        public int ModifiedUserID { get { return GetProperty( ModifiedUserIDProperty );}}

        #endregion

        #region Property Definitions
 
     
        /// <summary>
        /// Each registration ties a property name and display name to this type, and the getters,
        /// LoadProperty and ReadProperty all reach the stored value through these static keys; a
        /// getter returns the default for any key its fetch path never loads.
        /// </summary>
        private static readonly PropertyInfo<int> IndirectIDProperty =
            RegisterProperty<int>(typeof(TechnicianIndirectInfo), new PropertyInfo<int>("IndirectID", "Indirect ID"));
        private static readonly PropertyInfo<int> IndirectRepairIDProperty =
            RegisterProperty<int>(typeof(TechnicianIndirectInfo), new PropertyInfo<int>("IndirectRepairID", "Indirect Repair ID"));
        private static readonly PropertyInfo<int> LaborShiftIDProperty =
            RegisterProperty<int>(typeof(TechnicianIndirectInfo), new PropertyInfo<int>("LaborShiftID", "Labor Shift ID"));
        /// <summary>
        /// Start, end and transaction times are stored exactly as the reader returns them; the
        /// getters apply Function.ToLocalTime on each read, not the loaders.
        /// </summary>
        private static readonly PropertyInfo<DateTime> LaborShiftStartTimeProperty =
            RegisterProperty<DateTime>(typeof(TechnicianIndirectInfo), new PropertyInfo<DateTime>("LaborShiftStartTime", "Labor Shift Start Time"));
        private static readonly PropertyInfo<DateTime> LaborShiftEndTimeProperty =
            RegisterProperty<DateTime>(typeof(TechnicianIndirectInfo), new PropertyInfo<DateTime>("LaborShiftEndTime", "Labor Shift End Time"));
        private static readonly PropertyInfo<DateTime> TransactionDateProperty =
            RegisterProperty<DateTime>(typeof(TechnicianIndirectInfo), new PropertyInfo<DateTime>("TransactionDate", "Transaction Date"));
        private static readonly PropertyInfo<int> LaborShiftBitMaskProperty =
            RegisterProperty<int>(typeof(TechnicianIndirectInfo), new PropertyInfo<int>("LaborShiftBitMask", "Labor Shift Bit Mask"));
        private static readonly PropertyInfo<int> LaborRateTypeIDProperty =
            RegisterProperty<int>(typeof(TechnicianIndirectInfo), new PropertyInfo<int>("LaborRateTypeID", "Labor Rate Type ID"));
        private static readonly PropertyInfo<decimal> HourlyRateProperty =
            RegisterProperty<decimal>(typeof(TechnicianIndirectInfo), new PropertyInfo<decimal>("HourlyRate", "Hourly Rate"));
        private static readonly PropertyInfo<decimal> OvertimeMultiplierProperty =
            RegisterProperty<decimal>(typeof(TechnicianIndirectInfo), new PropertyInfo<decimal>("OvertimeMultiplier", "Overtime Multiplier"));
        private static readonly PropertyInfo<string> TechnicianFirstNameProperty =
            RegisterProperty<string>(typeof(TechnicianIndirectInfo), new PropertyInfo<string>("TechnicianFirstName", "Technician First Name"));
        private static readonly PropertyInfo<string> TechnicianLastNameProperty =
            RegisterProperty<string>(typeof(TechnicianIndirectInfo), new PropertyInfo<string>("TechnicianLastName", "Technician Last Name"));
        private static readonly PropertyInfo<int> TechnicianIDProperty =
            RegisterProperty<int>(typeof(TechnicianIndirectInfo), new PropertyInfo<int>("TechnicianID", "Technician ID"));
        private static readonly PropertyInfo<string> TechnicianProperty =
            RegisterProperty<string>(typeof(TechnicianIndirectInfo), new PropertyInfo<string>("Technician", "Technician"));
        private static readonly PropertyInfo<string> GroupDescProperty =
            RegisterProperty<string>(typeof(TechnicianIndirectInfo), new PropertyInfo<string>("GroupDesc", "Group Description"));
        private static readonly PropertyInfo<string> ComponentDescProperty =
            RegisterProperty<string>(typeof(TechnicianIndirectInfo), new PropertyInfo<string>("ComponentDesc", "Component Description"));
        private static readonly PropertyInfo<string> ActionDescProperty =
            RegisterProperty<string>(typeof(TechnicianIndirectInfo), new PropertyInfo<string>("ActionDesc", "Action Description"));
        private static readonly PropertyInfo<string> RepairDescProperty =
            RegisterProperty<string>(typeof(TechnicianIndirectInfo), new PropertyInfo<string>("RepairDesc", "Repair Description"));
        /// <summary>
        /// Nullable so that a NULL in the LaborStandardHours column can stay null instead of
        /// becoming a number.
        /// </summary>
        private static readonly PropertyInfo<decimal?> LaborStandardsProperty =
            RegisterProperty<decimal?>(typeof(TechnicianIndirectInfo), new PropertyInfo<decimal?>("LaborStandards", "Labor Standards"));
        private static readonly PropertyInfo<int> MaintShopIDProperty =
            RegisterProperty<int>(typeof(TechnicianIndirectInfo), new PropertyInfo<int>("MaintShopID", "Maintenance Shop ID"));
        private static readonly PropertyInfo<string> MaintShopProperty =
            RegisterProperty<string>(typeof(TechnicianIndirectInfo), new PropertyInfo<string>("MaintShop", "Maintenance Shop"));
        private static readonly PropertyInfo<string> LaborShiftProperty =
            RegisterProperty<string>(typeof(TechnicianIndirectInfo), new PropertyInfo<string>("LaborShift", "Labor Shift"));
        private static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>(typeof(TechnicianIndirectInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        private static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty<int>(typeof(TechnicianIndirectInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));

        #endregion  

        #region Constructor/Destructor

        /// <summary>
        /// Private so callers must use the factories; the data portal creates the instance and then
        /// calls the matching DataPortal_Fetch overload on it.
        /// </summary>
        private TechnicianIndirectInfo()
        {
            // force use of factory methods
        }
            
        /// <summary>
        /// Used by the list to build one item per reader row without another database call; the
        /// reader must already be positioned on a row.
        /// </summary>
        internal TechnicianIndirectInfo( NullableDataReader rdr, bool isShopFloorManager )
        {
            // True maps the wide layout with descriptions, names and shop text; false maps the
            // narrow layout that carries the user IDs instead.
            if ( isShopFloorManager )
                this.FetchForShopFloorManager( rdr );
            else 
                this.Fetch( rdr );
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// IndirectID is handed to the base class as this object's identity value for its identity
        /// comparisons.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty( IndirectIDProperty );
        }  
        /// <summary>
        /// Check whether the user has access to view the object
        /// </summary>
        public static bool CanGetObject()
        {
            // Always true, so the permission checks in GetInfo and GetInfoByTechnicianID never
            // throw as written.
            return true;
        }

        /// <summary>
        /// Factory method to reload an existing entry
        /// </summary>
        /// <param name="indirectID">Technician Indirect ID</param>
        public static TechnicianIndirectInfo GetInfo( int indirectID )
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TechnicianIndirectInfo"));

            // A bare int routes the portal to DataPortal_Fetch(int), which treats it as an
            // IndirectID and maps the shop-floor-manager layout.
            return DataPortal.Fetch<TechnicianIndirectInfo>( indirectID );
        }

        public static TechnicianIndirectInfo GetInfoByTechnicianID( int technicianID )
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TechnicianIndirectInfo"));

            // Wrapping the ID in Criteria is what separates this call from GetInfo: both IDs are
            // ints, and a bare int would reach the IndirectID overload instead of the technician
            // one.
            return DataPortal.Fetch<TechnicianIndirectInfo>( new Criteria( technicianID ) );
        }

        public static bool IsTechnicianInDirectExists( int technicianID )
        {
            CheckTechnicainInDirectExistsCommand command = new CheckTechnicainInDirectExistsCommand( technicianID );
            // The flag is set during DataPortal_Execute on the instance the portal hands back, so
            // IsExists must be read from the returned command, not the one created above.
            command = DataPortal.Execute<CheckTechnicainInDirectExistsCommand>( command );
            return command.IsExists;
        }

        #endregion

        #region [Criteria]
        /// <summary>
        /// Exists only to give the technician-ID fetch its own parameter type, which is how the
        /// portal tells the two fetch overloads apart.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _technicianID;

            public int TechnicianID { get { return _technicianID; } }

            public Criteria( int technicianID )
            {
                _technicianID = technicianID;
            }
        }
        #endregion

        #region [DataSource]
        
        /// <summary>
        /// Reads at most the first row for the given IndirectID; an empty result throws
        /// DataPortalException with the TechnicianIndirectInfoGet message, so GetInfo callers get
        /// an exception rather than an empty object.
        /// </summary>
        private void DataPortal_Fetch( int criteria )
        {
            // Connection, command and reader are each disposed by their using blocks in reverse
            // order, whether the row is mapped or the exception is thrown.
            using ( ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager( null ) )
                using ( CommandWrapper cmWrapper = zennotiaConnectionManager.CreateCommand( CommandType.StoredProcedure, "Maint.SFMTechnicianIndirectGet" ) )
                {
                    // @p_IndirectID is the only parameter sent here; the list runs the same
                    // procedure with no parameter or with @p_MaintShopID.
                    cmWrapper.Parameters.Add( zennotiaConnectionManager.CreateParameter( "@p_IndirectID", criteria ) );
                    using ( NullableDataReader rdr = new NullableDataReader( cmWrapper.ExecuteReader( true ) ) )
                    {
                        if ( rdr.Read() )
                            this.FetchForShopFloorManager( rdr );
                        else
                            throw new DataPortalException( ExceptionResources.TechnicianIndirectInfoGet, this );
                    }
                }
        }
        /// <summary>
        /// Looks up by technician ID and maps only the narrow layout, so the result has user IDs
        /// but no descriptions or names. If several rows come back, only the first is used; if none
        /// do, it throws DataPortalException.
        /// </summary>
        private void DataPortal_Fetch( Criteria criteria )
        {
            using ( ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager( null ) )
                using ( CommandWrapper cmWrapper = zennotiaConnectionManager.CreateCommand( CommandType.StoredProcedure, "Maint.TechnicianIndirectGet" ) )
                {
                    cmWrapper.Parameters.Add( zennotiaConnectionManager.CreateParameter( "@p_TechnicianID", criteria.TechnicianID ) );
                    using ( NullableDataReader rdr = new NullableDataReader( cmWrapper.ExecuteReader( true ) ) )
                    {
                        if ( rdr.Read() )
                            this.Fetch( rdr );
                        else
                            throw new DataPortalException( ExceptionResources.TechnicianIndirectInfoGet, this );
                    }
                }
        }
        /// <summary>
        /// The order matters: RepairDesc is formatted from the three description fields through
        /// ReadProperty, so those must be loaded first. Technician likewise reads both name fields
        /// and must come after them.
        /// </summary>
        private void FetchForShopFloorManager( NullableDataReader rdr )
        {
            this.LoadProperty( IndirectIDProperty, rdr.GetInt32( "IndirectID" ) );
            this.LoadProperty( IndirectRepairIDProperty, rdr.GetInt32( "IndirectRepairID" ) );
            this.LoadProperty( TechnicianIDProperty, rdr.GetInt32( "TechnicianID" ) );
            this.LoadProperty( MaintShopIDProperty, rdr.GetInt32( "MaintShopID" ) );
            this.LoadProperty( LaborShiftIDProperty, rdr.GetInt32( "LaborShiftID" ) );
            this.LoadProperty( TransactionDateProperty, rdr.GetDateTime( "TransactionDate" ) );
            this.LoadProperty( LaborShiftStartTimeProperty, rdr.GetDateTime( "LaborShiftStartTime" ) );
            this.LoadProperty( LaborShiftEndTimeProperty, rdr.GetDateTime( "LaborShiftEndTime" ) );
            this.LoadProperty( LaborShiftBitMaskProperty, rdr.GetInt32( "LaborShiftBitMask" ) );
            this.LoadProperty( LaborRateTypeIDProperty, rdr.GetInt32( "LaborRateTypeID" ) );
            this.LoadProperty( HourlyRateProperty, rdr.GetDecimal( "HourlyRate" ) );
            this.LoadProperty( OvertimeMultiplierProperty, rdr.GetDecimal( "OvertimeMultiplier" ) );
            this.LoadProperty( GroupDescProperty, rdr.GetString( "GroupDesc" ) );
            this.LoadProperty( ComponentDescProperty, rdr.GetString( "ComponentDesc" ) );
            this.LoadProperty( ActionDescProperty, rdr.GetString( "ActionDesc" ) );
            // The "\\" in this string is a single backslash, so group A, component B and action C
            // become "A \ B \ C".
            this.LoadProperty( RepairDescProperty, string.Format( "{0} \\ {1} \\ {2}", ReadProperty( GroupDescProperty ), ReadProperty( ComponentDescProperty ), ReadProperty( ActionDescProperty ) ) );
            // The names use the nullable reader calls, so either one can be null, unlike the
            // description columns above.
            this.LoadProperty( TechnicianFirstNameProperty, rdr.GetNullableString( "FirstName" ) );
            this.LoadProperty( TechnicianLastNameProperty, rdr.GetNullableString( "LastName" ) );
            // string.Format renders a null argument as empty, so a missing last name leaves a
            // trailing space: first name A alone gives "A ".
            this.LoadProperty( TechnicianProperty, string.Format( "{0} {1}", ReadProperty( TechnicianFirstNameProperty ), ReadProperty( TechnicianLastNameProperty ) ) );
            // The column name differs from the property: LaborStandardHours feeds LaborStandards.
            this.LoadProperty( LaborStandardsProperty, rdr.GetNullableDecimal( "LaborStandardHours" ) );
            // Combines two columns into display text; the numeric MaintShopID was loaded
            // separately above.
            this.LoadProperty( MaintShopProperty, string.Format( "{0} [{1}]", rdr.GetString( "MaintShopDesc" ), rdr.GetString( "MaintShop" ) ) );
            this.LoadProperty( LaborShiftProperty, rdr.GetString( "LaborShift" ) );
        }
        /// <summary>
        /// Narrow mapping for the technician-ID path: the same ID, date, shift and rate fields as
        /// the shop-floor mapping, plus the created and modified user IDs, and no derived text.
        /// </summary>
        private void Fetch( NullableDataReader rdr )
        {
            this.LoadProperty( IndirectIDProperty, rdr.GetInt32( "IndirectID" ) );
            this.LoadProperty( IndirectRepairIDProperty, rdr.GetInt32( "IndirectRepairID" ) );
            this.LoadProperty( TechnicianIDProperty, rdr.GetInt32( "TechnicianID" ) );
            this.LoadProperty( TransactionDateProperty, rdr.GetDateTime( "TransactionDate" ) );
            this.LoadProperty( MaintShopIDProperty, rdr.GetInt32( "MaintShopID" ) );
            this.LoadProperty( LaborShiftIDProperty, rdr.GetInt32( "LaborShiftID" ) );
            this.LoadProperty( LaborShiftStartTimeProperty, rdr.GetDateTime( "LaborShiftStartTime" ) );
            this.LoadProperty( LaborShiftEndTimeProperty , rdr.GetDateTime( "LaborShiftEndTime" ));
            this.LoadProperty( LaborShiftBitMaskProperty, rdr.GetInt32( "LaborShiftBitMask" ) );
            this.LoadProperty( LaborRateTypeIDProperty, rdr.GetInt32( "LaborRateTypeID" ) );
            this.LoadProperty( HourlyRateProperty, rdr.GetDecimal( "HourlyRate" ) );
            this.LoadProperty( OvertimeMultiplierProperty, rdr.GetDecimal( "OvertimeMultiplier" ) );
            this.LoadProperty( CreatedUserIDProperty, rdr.GetInt32( "CreatedUserID" ) );
            this.LoadProperty( ModifiedUserIDProperty, rdr.GetInt32( "ModifiedUserID" ) );
        }
        #endregion

        #region [Command - CheckTechnicainInDirectExistsCommand]

        /// <summary>
        /// A command that only answers whether the technician-ID procedure returns anything; it
        /// carries the ID to the data portal and the result back.
        /// </summary>
        [Serializable()]
        private class CheckTechnicainInDirectExistsCommand : CommandBase<CheckTechnicainInDirectExistsCommand>
        {
            #region properties
            private readonly int _technicianID;

            /// <summary>
            /// Set only inside DataPortal_Execute, so it reads false until the command has run
            /// through the portal.
            /// </summary>
            private bool _isExists;
            public bool IsExists { get { return _isExists; } }
            #endregion

            #region contructor
            public CheckTechnicainInDirectExistsCommand( int technicianID )
            {
                _technicianID = technicianID;
            }
            #endregion

            /// <summary>
            /// Runs the same procedure as the technician-ID fetch but takes only the scalar result
            /// instead of mapping a row.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using ( ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager( null ) )
                    using ( CommandWrapper cmWrapper = zennotiaConnectionManager.CreateCommand( CommandType.StoredProcedure, "Maint.TechnicianIndirectGet" ) )
                    {
                        cmWrapper.Parameters.Add( zennotiaConnectionManager.CreateParameter( "@p_TechnicianID", _technicianID ) );
                        // ExecuteScalar returns null when there are no rows, which gives false;
                        // any first-row value, including a database NULL that arrives as DBNull,
                        // is non-null and gives true.
                        _isExists = !object.Equals( cmWrapper.ExecuteScalar(), null );
                    }
            }
        }
        #endregion
    }
}
