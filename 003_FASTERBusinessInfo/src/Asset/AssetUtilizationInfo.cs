/*
 * A read-only CSLA object that holds one asset utilization record and is filled from a single row
 * of the stored procedure asset.UtilizationGet. There are two ways to load it. Get checks
 * CanGetObject and calls DataPortal.Fetch with an Int32, which routes to DataPortal_Fetch(Int32);
 * that method runs the procedure for one UtilizationID and copies the first row. The internal
 * constructor is used for the other path: it takes a reader another class has already positioned
 * on a row. Both paths end in the same private Fetch, so there is one column-to-property mapping.
 * Every property has a private setter backed by LoadProperty, so values are only set while
 * loading.
 */
using System;
using System.Data;
using System.Linq;
using System.Security;
using Csla;
using Csla.Security;
using FASTER.Application.Common;


namespace FASTER.BusinessInfo.Asset
{
	/// <summary>
	/// Serializable because the CSLA data portal may move the object between the side that runs
	/// DataPortal_Fetch and the caller.
	/// </summary>
	[Serializable]
	public class AssetUtilizationInfo : ReadOnlyBase<AssetUtilizationInfo>
	{
		#region PropertyDefinitions

		/// <summary>
		/// Each static PropertyInfo registers a managed property with CSLA. GetProperty reads its
		/// value, and LoadProperty writes it without property authorization or change notification,
		/// which is why the private setters used by Fetch can load values freely.
		/// </summary>
		public static readonly PropertyInfo<Int32> UtilizationIDProperty = RegisterProperty<Int32>(c => c.UtilizationID);
		public Int32 UtilizationID
		{
			get { return GetProperty(UtilizationIDProperty); }
			private set { LoadProperty(UtilizationIDProperty, value); }
		}

		public static readonly PropertyInfo<Int32> AssetIDProperty = RegisterProperty<Int32>(c => c.AssetID);
		public Int32 AssetID
		{
			get { return GetProperty(AssetIDProperty); }
			private set { LoadProperty(AssetIDProperty, value); }
		}

		/// <summary>
		/// Holds the value after Function.ToLocalTime has converted the database value, not the raw
		/// column. Being a non-nullable DateTime, it keeps DateTime's default when no row is
		/// loaded.
		/// </summary>
		public static readonly PropertyInfo<DateTime> DateTimeInProperty = RegisterProperty<DateTime>(c => c.DateTimeIn);
		public DateTime DateTimeIn
		{
			get { return GetProperty(DateTimeInProperty); }
			private set { LoadProperty(DateTimeInProperty, value); }
		}

		/// <summary>
		/// Converted with Function.ToLocalTime in Fetch, the same way as DateTimeIn.
		/// </summary>
		public static readonly PropertyInfo<DateTime> DateTimeOutProperty = RegisterProperty<DateTime>(c => c.DateTimeOut);
		public DateTime DateTimeOut
		{
			get { return GetProperty(DateTimeOutProperty); }
			private set { LoadProperty(DateTimeOutProperty, value); }
		}

		public static readonly PropertyInfo<Int32> UtilizationAccountCodeIDProperty = RegisterProperty<Int32>(c => c.UtilizationAccountCodeID);
		public Int32 UtilizationAccountCodeID
		{
			get { return GetProperty(UtilizationAccountCodeIDProperty); }
			private set { LoadProperty(UtilizationAccountCodeIDProperty, value); }
		}

		public static readonly PropertyInfo<String> RateTypeProperty = RegisterProperty<String>(c => c.RateType);
		public String RateType
		{
			get { return GetProperty(RateTypeProperty); }
			private set { LoadProperty(RateTypeProperty, value); }
		}

		/// <summary>
		/// Non-nullable decimal read with GetDecimal. The string form of the rate is carried
		/// separately in RateEx.
		/// </summary>
		public static readonly PropertyInfo<Decimal> RateProperty = RegisterProperty<Decimal>(c => c.Rate);
		public Decimal Rate
		{
			get { return GetProperty(RateProperty); }
			private set { LoadProperty(RateProperty, value); }
		}

		/// <summary>
		/// Nullable because Fetch reads it with GetNullableDecimal, so a null column stays null
		/// instead of becoming 0.
		/// </summary>
		public static readonly PropertyInfo<Decimal?> BreakHoursProperty = RegisterProperty<Decimal?>(c => c.BreakHours);
		public Decimal? BreakHours
		{
			get { return GetProperty(BreakHoursProperty); }
			private set { LoadProperty(BreakHoursProperty, value); }
		}

		/// <summary>
		/// Nullable and read with GetNullableInt32. Driver and EmployeeNumber are separate string
		/// columns and are not derived from this value.
		/// </summary>
		public static readonly PropertyInfo<Int32?> PersonIDProperty = RegisterProperty<Int32?>(c => c.PersonID);
		public Int32? PersonID
		{
			get { return GetProperty(PersonIDProperty); }
			private set { LoadProperty(PersonIDProperty, value); }
		}

		public static readonly PropertyInfo<String> DriverProperty = RegisterProperty<String>(c => c.Driver);
		public String Driver
		{
			get { return GetProperty(DriverProperty); }
			private set { LoadProperty(DriverProperty, value); }
		}

		public static readonly PropertyInfo<String> PassengersProperty = RegisterProperty<String>(c => c.Passengers);
		public String Passengers
		{
			get { return GetProperty(PassengersProperty); }
			private set { LoadProperty(PassengersProperty, value); }
		}

		public static readonly PropertyInfo<String> TripPurposeProperty = RegisterProperty<String>(c => c.TripPurpose);
		public String TripPurpose
		{
			get { return GetProperty(TripPurposeProperty); }
			private set { LoadProperty(TripPurposeProperty, value); }
		}

		public static readonly PropertyInfo<String> DestinationProperty = RegisterProperty<String>(c => c.Destination);
		public String Destination
		{
			get { return GetProperty(DestinationProperty); }
			private set { LoadProperty(DestinationProperty, value); }
		}

		/// <summary>
		/// MeterID, BeginMeterReading and EndMeterReading are all nullable ints read with
		/// GetNullableInt32, so a record without meter data keeps null in all three.
		/// </summary>
		public static readonly PropertyInfo<Int32?> MeterIDProperty = RegisterProperty<Int32?>(c => c.MeterID);
		public Int32? MeterID
		{
			get { return GetProperty(MeterIDProperty); }
			private set { LoadProperty(MeterIDProperty, value); }
		}

		public static readonly PropertyInfo<Int32?> BeginMeterReadingProperty = RegisterProperty<Int32?>(c => c.BeginMeterReading);
		public Int32? BeginMeterReading
		{
			get { return GetProperty(BeginMeterReadingProperty); }
			private set { LoadProperty(BeginMeterReadingProperty, value); }
		}

		public static readonly PropertyInfo<Int32?> EndMeterReadingProperty = RegisterProperty<Int32?>(c => c.EndMeterReading);
		public Int32? EndMeterReading
		{
			get { return GetProperty(EndMeterReadingProperty); }
			private set { LoadProperty(EndMeterReadingProperty, value); }
		}

		public static readonly PropertyInfo<String> RegionProperty = RegisterProperty<String>(c => c.Region);
		public String Region
		{
			get { return GetProperty(RegionProperty); }
			private set { LoadProperty(RegionProperty, value); }
		}

		public static readonly PropertyInfo<String> DivisionProperty = RegisterProperty<String>(c => c.Division);
		public String Division
		{
			get { return GetProperty(DivisionProperty); }
			private set { LoadProperty(DivisionProperty, value); }
		}

		public static readonly PropertyInfo<String> NotesProperty = RegisterProperty<String>(c => c.Notes);
		public String Notes
		{
			get { return GetProperty(NotesProperty); }
			private set { LoadProperty(NotesProperty, value); }
		}

		public static readonly PropertyInfo<String> SpecialUse1Property = RegisterProperty<String>(c => c.SpecialUse1);
		public String SpecialUse1
		{
			get { return GetProperty(SpecialUse1Property); }
			private set { LoadProperty(SpecialUse1Property, value); }
		}

		public static readonly PropertyInfo<String> SpecialUse2Property = RegisterProperty<String>(c => c.SpecialUse2);
		public String SpecialUse2
		{
			get { return GetProperty(SpecialUse2Property); }
			private set { LoadProperty(SpecialUse2Property, value); }
		}

		public static readonly PropertyInfo<String> SpecialUse3Property = RegisterProperty<String>(c => c.SpecialUse3);
		public String SpecialUse3
		{
			get { return GetProperty(SpecialUse3Property); }
			private set { LoadProperty(SpecialUse3Property, value); }
		}

		public static readonly PropertyInfo<String> SpecialUse4Property = RegisterProperty<String>(c => c.SpecialUse4);
		public String SpecialUse4
		{
			get { return GetProperty(SpecialUse4Property); }
			private set { LoadProperty(SpecialUse4Property, value); }
		}

		public static readonly PropertyInfo<Int32> AssetUtilizationStatusIDProperty = RegisterProperty<Int32>(c => c.AssetUtilizationStatusID);
		public Int32 AssetUtilizationStatusID
		{
			get { return GetProperty(AssetUtilizationStatusIDProperty); }
			private set { LoadProperty(AssetUtilizationStatusIDProperty, value); }
		}

		public static readonly PropertyInfo<String> CommentsProperty = RegisterProperty<String>(c => c.Comments);
		public String Comments
		{
			get { return GetProperty(CommentsProperty); }
			private set { LoadProperty(CommentsProperty, value); }
		}

		public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
		public DateTime CreatedDate
		{
			get { return GetProperty(CreatedDateProperty); }
			private set { LoadProperty(CreatedDateProperty, value); }
		}

		public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
		public DateTime ModifiedDate
		{
			get { return GetProperty(ModifiedDateProperty); }
			private set { LoadProperty(ModifiedDateProperty, value); }
		}

		public static readonly PropertyInfo<Int32> CreatedUserIDProperty = RegisterProperty<Int32>(c => c.CreatedUserID);
		public Int32 CreatedUserID
		{
			get { return GetProperty(CreatedUserIDProperty); }
			private set { LoadProperty(CreatedUserIDProperty, value); }
		}

		public static readonly PropertyInfo<Int32> ModifiedUserIDProperty = RegisterProperty<Int32>(c => c.ModifiedUserID);
		public Int32 ModifiedUserID
		{
			get { return GetProperty(ModifiedUserIDProperty); }
			private set { LoadProperty(ModifiedUserIDProperty, value); }
		}

        /// <summary>
        /// The properties from here on are string columns that come back in the same result row as
        /// the numeric ids above, such as UtilizationAccountCode alongside
        /// UtilizationAccountCodeID.
        /// </summary>
        public static readonly PropertyInfo<String> OrganizationExProperty = RegisterProperty<String>(c => c.OrganizationEx);
        public String OrganizationEx
        {
            get { return GetProperty(OrganizationExProperty); }
            private set { LoadProperty(OrganizationExProperty, value); }
        }

        public static readonly PropertyInfo<String> DepartmentExProperty = RegisterProperty<String>(c => c.DepartmentEx);
        public String DepartmentEx
        {
            get { return GetProperty(DepartmentExProperty); }
            private set { LoadProperty(DepartmentExProperty, value); }
        }

        public static readonly PropertyInfo<String> UtilizationAccountCodeProperty = RegisterProperty<String>(c => c.UtilizationAccountCode);
        public String UtilizationAccountCode
        {
            get { return GetProperty(UtilizationAccountCodeProperty); }
            private set { LoadProperty(UtilizationAccountCodeProperty, value); }
        }

        public static readonly PropertyInfo<String> AssetNumberProperty = RegisterProperty<String>(c => c.AssetNumber);
        public String AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
            private set { LoadProperty(AssetNumberProperty, value); }
        }

        public static readonly PropertyInfo<String> EmployeeNumberProperty = RegisterProperty<String>(c => c.EmployeeNumber);
        public String EmployeeNumber
        {
            get { return GetProperty(EmployeeNumberProperty); }
            private set { LoadProperty(EmployeeNumberProperty, value); }
        }

        public static readonly PropertyInfo<String> AssetUtilizationStatusProperty = RegisterProperty<String>(c => c.AssetUtilizationStatus);
        public String AssetUtilizationStatus
        {
            get { return GetProperty(AssetUtilizationStatusProperty); }
            private set { LoadProperty(AssetUtilizationStatusProperty, value); }
        }

        /// <summary>
        /// Read with GetNullableString, as is BeginMeterReadingEx, while the other string columns
        /// use GetString.
        /// </summary>
        public static readonly PropertyInfo<String> EndMeterReadingExProperty = RegisterProperty<String>(c => c.EndMeterReadingEx);
        public String EndMeterReadingEx
        {
            get { return GetProperty(EndMeterReadingExProperty); }
            private set { LoadProperty(EndMeterReadingExProperty, value); }
        }

        public static readonly PropertyInfo<String> BeginMeterReadingExProperty = RegisterProperty<String>(c => c.BeginMeterReadingEx);
        public String BeginMeterReadingEx
        {
            get { return GetProperty(BeginMeterReadingExProperty); }
            private set { LoadProperty(BeginMeterReadingExProperty, value); }
        }

        public static readonly PropertyInfo<String> RateExProperty = RegisterProperty<String>(c => c.RateEx);
        public String RateEx
        {
            get { return GetProperty(RateExProperty); }
            private set { LoadProperty(RateExProperty, value); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Even though it is private, the data portal can still create an instance through this
        /// constructor before it calls DataPortal_Fetch.
        /// </summary>
        private AssetUtilizationInfo() { /* require use of factory methods */ }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetUtilizationInfo"/> class.
        /// </summary>
        /// <param name="dr">The DataReader to use when filling this instance.</param>
		internal AssetUtilizationInfo(NullableDataReader dr)
        {
            // The caller must already have called Read on dr and must check that it returned true.
            // This constructor only copies the current row and does not advance the reader.
            Fetch(dr);
        }

        #endregion

        #region Factory methods

        /// <summary>
        /// Determines whether the current user has read permissions for this type
        /// </summary>
		public static Boolean CanGetObject()
		{
			// Always returns true, so the SecurityException branch in Get is never reached for any
			// caller.
			return true;
		}

        /// <summary>
        /// Returns the record whose UtilizationID matches the argument, loading it through the data
        /// portal.
        /// </summary>
        public static AssetUtilizationInfo Get(Int32 utilizationID)
        {
			if (!CanGetObject())
				throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "AssetUtilization"));

            // Passing an Int32 makes the data portal choose the DataPortal_Fetch(Int32) overload
            // below.
            return DataPortal.Fetch<AssetUtilizationInfo>(utilizationID);
        }

        /// <summary>
        /// Loads a <see cref="AssetUtilizationInfo"/> object from the database.
        /// </summary>
        /// <param name="criteria">The UtilizationID</param>
        private void DataPortal_Fetch(Int32 criteria)
        {
			// The nested using blocks dispose the reader, the command and the connection manager
			// in reverse order once the row has been copied, including when Fetch throws.
			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "asset.UtilizationGet"))
				{
					// Add parameters
                    cmd.Parameters.Add(cm.CreateParameter("@p_UtilizationID", criteria));
					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						// Only the first row is copied and any further rows are ignored. If no row
						// comes back, Fetch is not called, and the object is returned with
						// defaults: 0 for the ints, null for the nullable values, and DateTime's
						// default for the dates.
						if (dr.Read())
							Fetch(dr);
					}
				}
			}
        }

        #endregion

        #region Data Access & Helpers

        /// <summary>
        /// Loads a <see cref="AssetUtilizationInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="reader">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader reader)
        {
            // Every column named here must be present in the row. The same mapping serves Get and
            // each item built by AssetUtilizationInfoList, so adding a property means adding both
            // a read here and the column to the procedure's result.
            UtilizationID = reader.GetInt32("UtilizationID");
            AssetID = reader.GetInt32("AssetID");
            // The four DateTime columns (DateTimeIn, DateTimeOut, CreatedDate and ModifiedDate)
            // all go through Function.ToLocalTime, so callers always see the converted values.
            DateTimeIn = Function.ToLocalTime(reader.GetDateTime("DateTimeIn"));
            DateTimeOut = Function.ToLocalTime(reader.GetDateTime("DateTimeOut"));
            UtilizationAccountCodeID = reader.GetInt32("UtilizationAccountCodeID");
            RateType = reader.GetString("RateType");
            Rate = reader.GetDecimal("Rate");
            // The Nullable reader methods keep database nulls as null for BreakHours, PersonID and
            // the meter fields. The non-nullable reads on the other lines have no null case in
            // this code.
            BreakHours = reader.GetNullableDecimal("BreakHours");
            PersonID = reader.GetNullableInt32("PersonID");
            Driver = reader.GetString("Driver");
            Passengers = reader.GetString("Passengers");
            TripPurpose = reader.GetString("TripPurpose");
            Destination = reader.GetString("Destination");
            MeterID = reader.GetNullableInt32("MeterID");
            BeginMeterReading = reader.GetNullableInt32("BeginMeterReading");
            EndMeterReading = reader.GetNullableInt32("EndMeterReading");
            Region = reader.GetString("Region");
            Division = reader.GetString("Division");
            Notes = reader.GetString("Notes");
            SpecialUse1 = reader.GetString("SpecialUse1");
            SpecialUse2 = reader.GetString("SpecialUse2");
            SpecialUse3 = reader.GetString("SpecialUse3");
            SpecialUse4 = reader.GetString("SpecialUse4");
            AssetUtilizationStatusID = reader.GetInt32("AssetUtilizationStatusID");
            Comments = reader.GetString("Comments");
            CreatedUserID = reader.GetInt32("CreatedUserID");
            ModifiedUserID = reader.GetInt32("ModifiedUserID");
            CreatedDate = Function.ToLocalTime(reader.GetDateTime("CreatedDate"));
            ModifiedDate = Function.ToLocalTime(reader.GetDateTime("ModifiedDate"));
            OrganizationEx = reader.GetString("OrganizationEx");
            DepartmentEx = reader.GetString("DepartmentEx");
            UtilizationAccountCode = reader.GetString("UtilizationAccountCode");
            AssetNumber = reader.GetString("AssetNumber");
            EmployeeNumber = reader.GetString("EmployeeNumber");
            AssetUtilizationStatus = reader.GetString("AssetUtilizationStatus");
            // These two meter strings use GetNullableString, unlike RateEx and the other string
            // columns, which use GetString.
            EndMeterReadingEx = reader.GetNullableString("EndMeterReadingEx");
            BeginMeterReadingEx = reader.GetNullableString("BeginMeterReadingEx");
            RateEx = reader.GetString("RateEx");
		}
		#endregion
	}
}
