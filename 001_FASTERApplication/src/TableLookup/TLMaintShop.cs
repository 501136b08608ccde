/*
 * Represents one maintenance shop lookup row as an editable CSLA business object: a code, a
 * description, rates, appointment settings, a time zone and opening hours for each weekday.
 * Objects come from the data portal factories, and both fetch paths, by id and by code, read one
 * row through the TLMaintShopGet procedure and hand it to the shared Fetch. Fetch derives the day
 * times, the day flags, the original-value snapshots and a checksum. Save routes to insert, update
 * or self-delete: insert first rejects a duplicate code or description, update checks both
 * staleness and duplicates, and delete checks staleness and referencing rows. Insert and update
 * write through SetParameters and then refresh the snapshots and the checksum from the stored row.
 * Two nested commands call their own procedures: one shifts unavailability slots after a zone
 * change, the other counts appointments in a range.
 */
using System;
using System.Linq;
using System.Text;
using Csla;
using Csla.Data;

//managed by CSLA Scaffolding

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// A LT_MaintShop contains the definition and key associated with a
    /// LT_MaintShop. 
	/// A LT_MaintShop object was developed following the Business Object guidelines in the System Development Methodology.
	/// </summary>
	/// <remarks>
    /// Inherits from <see cref="Csla.BusinessBase{T}">BusinessBase<(Of<<(T>)></see>
	/// </remarks>
	[Serializable()]
	public class TLMaintShop : BusinessBase<TLMaintShop>
	{
		#region Business Methods
		
		#region Property Declarations
		
		/// <summary>
		/// Primary key. It has no public setter: Fetch loads it from the row, DataPortal_Insert
		/// loads it from the insert's output parameter, and GetIdValue hands it to the base class
		/// as the identity value.
		/// </summary>
		private static readonly PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>(typeof(TLMaintShop), new PropertyInfo<int>("MaintShopID", "Maint Shop ID"));
		/// <summary>
		/// The shop code, required and limited to three characters by AddBusinessRules; CheckInsert
		/// and CheckUpdate refuse a save when a lookup by this code returns a row.
		/// </summary>
		private static readonly PropertyInfo<string> MaintShopProperty = RegisterProperty<string>(typeof(TLMaintShop), new PropertyInfo<string>("MaintShop", "Maint Shop Code"));
		/// <summary>
		/// The description, required and limited to 60 characters; it takes part in the same
		/// duplicate lookups as the code.
		/// </summary>
		private static readonly PropertyInfo<string> MaintShopDescProperty = RegisterProperty<string>(typeof(TLMaintShop), new PropertyInfo<string>("MaintShopDesc", "Maint Shop Description"));
        /// <summary>
        /// These four are public, unlike most property infos here. Fetch fills them through their
        /// setters inside BypassPropertyChecks rather than through LoadProperty, and SetParameters
        /// sends them as the MaintShopSpecialUse parameters.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty<string>(typeof(TLMaintShop), new PropertyInfo<string>("SpecialUse1", "Special Use 1"));
        public static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty<string>(typeof(TLMaintShop), new PropertyInfo<string>("SpecialUse2", "Special Use 2"));
        public static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty<string>(typeof(TLMaintShop), new PropertyInfo<string>("SpecialUse3", "Special Use 3"));
        public static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty<string>(typeof(TLMaintShop), new PropertyInfo<string>("SpecialUse4", "Special Use 4"));
        /// <summary>
        /// Registered through a lambda, so the name comes from the ProductivityPercentage member;
        /// AddBusinessRules bounds it to 0 through 99.99.
        /// </summary>
        private static readonly PropertyInfo<Decimal> ProductivityPercentageProperty = RegisterProperty<Decimal>(c => c.ProductivityPercentage);
        /// <summary>
        /// Bounded to 0 through 9999999.99 by AddBusinessRules; a value of 10000000 breaks the
        /// MaxValue rule and leaves the object invalid.
        /// </summary>
        private static readonly PropertyInfo<Decimal> ApprovalThresholdAmountProperty = RegisterProperty<Decimal>(c => c.ApprovalThresholdAmount);
        private static readonly PropertyInfo<Boolean> IsObsoleteProperty = RegisterProperty<Boolean>(typeof(TLMaintShop), new PropertyInfo<Boolean>("IsObsolete", "Obsolete Flag"));
		/// <summary>
		/// Snapshots of the code and description as last read or saved. CheckUpdate compares them
		/// with the current values to choose which duplicate lookups to run; Fetch,
		/// DataPortal_Insert and DataPortal_Update refresh them.
		/// </summary>
		private static readonly PropertyInfo<string> OriginalMaintShopProperty = RegisterProperty<string>(typeof(TLMaintShop), new PropertyInfo<string>("OriginalMaintShop", "Original Maint Shop"));
		private static readonly PropertyInfo<string> OriginalMaintShopDescProperty = RegisterProperty<string>(typeof(TLMaintShop), new PropertyInfo<string>("OriginalMaintShopDesc", "Original MaintShop Description"));
        /// <summary>
        /// Loaded from the row and sent on save; no rule in this class limits its range.
        /// </summary>
        private static readonly PropertyInfo<Int32> AppointmentDefaultDurationProperty = RegisterProperty<Int32>(p => p.AppointmentDefaultDuration);
        private static readonly PropertyInfo<bool> IncludeHolidaysProperty = RegisterProperty<bool>(p => p.IncludeHolidays);
        private static readonly PropertyInfo<bool> AllowAfterHoursDropOffProperty = RegisterProperty<bool>(p => p.AllowAfterHoursDropOff);
        /// <summary>
        /// Resolved in Fetch from KeyName with TimeZoneInfo.FindSystemTimeZoneById. It is not sent
        /// on save and does not pick the zone used for saving; the plain day-time getters use it
        /// when they return a value.
        /// </summary>
        private static readonly PropertyInfo<TimeZoneInfo> MaintenanceShopTimeZoneProperty = RegisterProperty<TimeZoneInfo>(p => p.MaintenanceShopTimeZone);
        /// <summary>
        /// Day times as callers read them. Fetch fills each from the matching ForShop value with
        /// the date dropped, or with a midnight-to-midnight span when the day is flagged all hours.
        /// SetParameters does not send them, so changing only these leaves the stored hours as they
        /// were.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> MonStartTimeProperty = RegisterProperty<DateTime?>(p => p.MonStartTime);
        private static readonly PropertyInfo<DateTime?> MonEndTimeProperty = RegisterProperty<DateTime?>(p => p.MonEndTime);
        private static readonly PropertyInfo<DateTime?> TueStartTimeProperty = RegisterProperty<DateTime?>(p => p.TueStartTime);
        private static readonly PropertyInfo<DateTime?> TueEndTimeProperty = RegisterProperty<DateTime?>(p => p.TueEndTime);
        private static readonly PropertyInfo<DateTime?> WedStartTimeProperty = RegisterProperty<DateTime?>(p => p.WedStartTime);
        private static readonly PropertyInfo<DateTime?> WedEndTimeProperty = RegisterProperty<DateTime?>(p => p.WedEndTime);
        private static readonly PropertyInfo<DateTime?> ThuStartTimeProperty = RegisterProperty<DateTime?>(p => p.ThuStartTime);
        private static readonly PropertyInfo<DateTime?> ThuEndTimeProperty = RegisterProperty<DateTime?>(p => p.ThuEndTime);
        private static readonly PropertyInfo<DateTime?> FriStartTimeProperty = RegisterProperty<DateTime?>(p => p.FriStartTime);
        private static readonly PropertyInfo<DateTime?> FriEndTimeProperty = RegisterProperty<DateTime?>(p => p.FriEndTime);
        private static readonly PropertyInfo<DateTime?> SatStartTimeProperty = RegisterProperty<DateTime?>(p => p.SatStartTime);
        private static readonly PropertyInfo<DateTime?> SatEndTimeProperty = RegisterProperty<DateTime?>(p => p.SatEndTime);
        private static readonly PropertyInfo<DateTime?> SunStartTimeProperty = RegisterProperty<DateTime?>(p => p.SunStartTime);
        private static readonly PropertyInfo<DateTime?> SunEndTimeProperty = RegisterProperty<DateTime?>(p => p.SunEndTime);
        /// <summary>
        /// Day times as Fetch gets them from Common.Function.ToLocalTime with the shop zone,
        /// keeping the date the row carries. These, not the plain day-time properties, are what
        /// SetParameters passes through ToUtc and saves.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> MonStartTimeForShopProperty = RegisterProperty<DateTime?>(p => p.MonStartTimeForShop);
        private static readonly PropertyInfo<DateTime?> MonEndTimeForShopProperty = RegisterProperty<DateTime?>(p => p.MonEndTimeForShop);
        private static readonly PropertyInfo<DateTime?> TueStartTimeForShopProperty = RegisterProperty<DateTime?>(p => p.TueStartTimeForShop);
        private static readonly PropertyInfo<DateTime?> TueEndTimeForShopProperty = RegisterProperty<DateTime?>(p => p.TueEndTimeForShop);
        private static readonly PropertyInfo<DateTime?> WedStartTimeForShopProperty = RegisterProperty<DateTime?>(p => p.WedStartTimeForShop);
        private static readonly PropertyInfo<DateTime?> WedEndTimeForShopProperty = RegisterProperty<DateTime?>(p => p.WedEndTimeForShop);
        private static readonly PropertyInfo<DateTime?> ThuStartTimeForShopProperty = RegisterProperty<DateTime?>(p => p.ThuStartTimeForShop);
        private static readonly PropertyInfo<DateTime?> ThuEndTimeForShopProperty = RegisterProperty<DateTime?>(p => p.ThuEndTimeForShop);
        private static readonly PropertyInfo<DateTime?> FriStartTimeForShopProperty = RegisterProperty<DateTime?>(p => p.FriStartTimeForShop);
        private static readonly PropertyInfo<DateTime?> FriEndTimeForShopProperty = RegisterProperty<DateTime?>(p => p.FriEndTimeForShop);
        private static readonly PropertyInfo<DateTime?> SatStartTimeForShopProperty = RegisterProperty<DateTime?>(p => p.SatStartTimeForShop);
        private static readonly PropertyInfo<DateTime?> SatEndTimeForShopProperty = RegisterProperty<DateTime?>(p => p.SatEndTimeForShop);
        private static readonly PropertyInfo<DateTime?> SunStartTimeForShopProperty = RegisterProperty<DateTime?>(p => p.SunStartTimeForShop);
        private static readonly PropertyInfo<DateTime?> SunEndTimeForShopProperty = RegisterProperty<DateTime?>(p => p.SunEndTimeForShop);
        /// <summary>
        /// The zone identifier that is saved. Insert and update look the zone for the day times up
        /// from this value through IXLATOTimeZoneInfo, not from KeyName or MaintenanceShopTimeZone,
        /// so after a change the times go to ToUtc with the new zone.
        /// </summary>
        private static readonly PropertyInfo<int> TimeZoneIDProperty = RegisterProperty<int>(c => c.TimeZoneID);
        /// <summary>
        /// Read from the row and used in Fetch only to resolve MaintenanceShopTimeZone; it is not
        /// sent on save.
        /// </summary>
        private static readonly PropertyInfo<string> KeyNameProperty = RegisterProperty<string>(c => c.KeyName);
        /// <summary>
        /// Derived on fetch: a day's flag turns true when the row has both its start and end time,
        /// or when its all-hours flag is set. These flags are not sent on save, and Fetch does not
        /// set them false, so they keep the default false otherwise.
        /// </summary>
        private static readonly PropertyInfo<bool> IsMondayCheckedProperty = RegisterProperty<bool>(p => p.IsMondayChecked);
        private static readonly PropertyInfo<bool> IsTuesdayCheckedProperty = RegisterProperty<bool>(p => p.IsTuesdayChecked);
        private static readonly PropertyInfo<bool> IsWednesdayCheckedProperty = RegisterProperty<bool>(p => p.IsWednesdayChecked);
        private static readonly PropertyInfo<bool> IsThursdayCheckedProperty = RegisterProperty<bool>(p => p.IsThursdayChecked);
        private static readonly PropertyInfo<bool> IsFridayCheckedProperty = RegisterProperty<bool>(p => p.IsFridayChecked);
        private static readonly PropertyInfo<bool> IsSaturdayCheckedProperty = RegisterProperty<bool>(p => p.IsSaturdayChecked);
        private static readonly PropertyInfo<bool> IsSundayCheckedProperty = RegisterProperty<bool>(p => p.IsSundayChecked);
        /// <summary>
        /// Stored flags, sent on save. When one is set, Fetch overrides that day's plain times with
        /// a midnight-to-midnight span but leaves its ForShop times as read.
        /// </summary>
        private static readonly PropertyInfo<bool> IsAllHoursMondayProperty = RegisterProperty<bool>(p => p.IsAllHoursMonday);
        private static readonly PropertyInfo<bool> IsAllHoursTuesdayProperty = RegisterProperty<bool>(p => p.IsAllHoursTuesday);
        private static readonly PropertyInfo<bool> IsAllHoursWednesdayProperty = RegisterProperty<bool>(p => p.IsAllHoursWednesday);
        private static readonly PropertyInfo<bool> IsAllHoursThursdayProperty = RegisterProperty<bool>(p => p.IsAllHoursThursday);
        private static readonly PropertyInfo<bool> IsAllHoursFridayProperty = RegisterProperty<bool>(p => p.IsAllHoursFriday);
        private static readonly PropertyInfo<bool> IsAllHoursSaturdayProperty = RegisterProperty<bool>(p => p.IsAllHoursSaturday);
        private static readonly PropertyInfo<bool> IsAllHoursSundayProperty = RegisterProperty<bool>(p => p.IsAllHoursSunday);
        private static readonly PropertyInfo<decimal> ShopDefaultSubletMarkupProperty = RegisterProperty<decimal>(c => c.ShopDefaultSubletMarkup);
        /// <summary>
        /// Nullable int; Fetch fills it from GetNullableInt32 and SetParameters sends whatever it
        /// holds, null included.
        /// </summary>
        public static readonly PropertyInfo<int?> AppointmentCapacityProperty = RegisterProperty<int?>(c => c.AppointmentCapacity);
        public static readonly PropertyInfo<bool> IsAutoApproveAppointmentProperty = RegisterProperty<bool>(c => c.IsAutoApproveAppointment);
        /// <summary>
        /// Set in Fetch from the row's TimeZoneID and reset to the current TimeZoneID after insert
        /// and update; DataPortal_Update compares the two to decide whether the unavailability-slot
        /// command runs.
        /// </summary>
        public static readonly PropertyInfo<int> OriginalTimeZoneIDProperty = RegisterProperty<int>(c => c.OriginalTimeZoneID);

        /// <summary>
        /// Checksum taken from the field manager in Fetch and refreshed after saves;
        /// CheckConcurrency compares it with a freshly fetched copy to detect a row changed since
        /// this object was loaded.
        /// </summary>
        [NotUndoable()]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLMaintShop), new PropertyInfo<uint>("Crc32", "Checksum"));
		
		#endregion
		
		#region Validation Rules
		
		/// <summary>
		/// Registers the validation rules for the type. CSLA evaluates them when a property is set
		/// through SetProperty and when CheckObjectRules runs, so a value outside these limits
		/// marks the object invalid instead of throwing, and base.Save refuses an invalid object.
		/// </summary>
		protected override void AddBusinessRules()
		{
			// Keeps whatever rules the base class registers before these are added.
			base.AddBusinessRules();
			
            // Required fails on a null or empty string, so a new object is invalid until both code
            // and description are filled.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(MaintShopProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(MaintShopDescProperty));
            // MaxLength counts characters: a code of AB1 passes, ABCD breaks the rule.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(MaintShopProperty, 3));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(MaintShopDescProperty, 60));

            // Both bounds are allowed values: 0 and 99.99 pass, while -0.01 and 100 break a rule.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<Decimal>(ProductivityPercentageProperty, 0.0m));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<Decimal>(ProductivityPercentageProperty, 99.99m));

            // Same inclusive pattern: 9999999.99 passes and 10000000 breaks the rule.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<Decimal>(ApprovalThresholdAmountProperty, 0.0m));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<Decimal>(ApprovalThresholdAmountProperty, 9999999.99m));
        }
		
		#endregion

        #region Factory Methods

        /// <summary>
        /// Permission hook consulted by NewTLMaintShop and by Save for a new object; it returns
        /// true with no condition.
        /// </summary>
        public static bool CanAddObject()
		{
			return true;
		}

        /// <summary>
        /// Consulted by both Get overloads before any fetch is started.
        /// </summary>
        public static bool CanGetObject()
		{
			return true;
		}
		
		/// <summary>
		/// Consulted by Save when the object is marked deleted, and by the static Delete.
		/// </summary>
		public static bool CanDeleteObject()
		{
			return true;
		}
        
        /// <summary>
        /// Consulted by Save on every save, whether the object is new, changed or deleted.
        /// </summary>
        public static bool CanEditObject()
		{
			return true;
		}
		
        /// <summary>
        /// Private so that callers go through the factory methods and the data portal, which
        /// construct the object themselves.
        /// </summary>
        private TLMaintShop()
		{ /* require use of factory methods */ }

        /// <summary>
        /// Creates an existing <see cref="TLMaintShop"/> object from the current row of the given reader.
        /// </summary>
        /// <param name="rdr">The reader positioned on the row to load.</param>
        internal TLMaintShop(Common.NullableDataReader rdr)
        {
            // MarkOld sets IsNew false, so a later Save of this object would update or delete the
            // row instead of inserting it. CheckConcurrency builds its comparison copy through
            // this constructor.
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Creates an existing <see cref="TLMaintShop"/> object from the current row of the given reader, optionally as a child object.
        /// </summary>
        /// <param name="rdr">The reader positioned on the row to load.</param>
        /// <param name="isChild">True to mark the object as a child.</param>
        internal TLMaintShop(Common.NullableDataReader rdr, bool isChild)
        {
            // Same steps as the single-argument constructor, then MarkAsChild when asked; a child
            // object cannot be saved on its own and is saved through the parent that holds it.
            MarkOld();
            Fetch(rdr);
            if (isChild)
                MarkAsChild();
        }


        /// <summary>
        /// Factory method. Creates a new <see cref="TLMaintShop"/> object, which is saved to the database once Save() is called.
        /// </summary>
        /// <returns>A <see cref="TLMaintShop"/> object.</returns>
        public static TLMaintShop NewTLMaintShop()
		{
			// DataPortal.Create reaches DataPortal_Create, which runs locally and evaluates the
			// rules, so the returned object already reports its broken Required rules.
			if (!CanAddObject())
				throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectAddNotAllowed, "TLMaintShop"));			
			return DataPortal.Create<TLMaintShop>();
		}

        /// <summary>
        /// Factory method. Loads a <see cref="TLMaintShop"/> object identified by the given MaintShopID.
        /// </summary>
        /// <param name="maintShopID">Maintenance Shop Identifier used to find and return a <see cref="TLMaintShop"/> object.</param>
        /// <returns>A <see cref="TLMaintShop"/> object.</returns>
        public static TLMaintShop Get(int maintShopID)
		{
			// DataPortal.Fetch picks the DataPortal_Fetch overload whose parameter type matches
			// the criteria, so an int goes to the lookup by MaintShopID; when no row comes back
			// the fetch throws instead of returning an empty object.
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "TLMaintShop"));			
			return DataPortal.Fetch<TLMaintShop>(maintShopID);
		}
        
        /// <summary>
        /// Factory method. Load a <see cref="TLMaintShop"/> object, based on given parameters.
        /// </summary>
        /// <param name="maintShop">The MaintShop of the TLMaintShop to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TLMaintShop"/> object.</returns>
        public static TLMaintShop Get(string maintShop)
        {
            // A string criteria selects DataPortal_Fetch(string), which looks the shop up by its
            // code rather than its id.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "TLMaintShop"));
            return DataPortal.Fetch<TLMaintShop>(maintShop);
        }


		/// <summary>
		/// Factory method. Deletes a <see cref="TLMaintShop"/> object, based on given parameters.
		/// </summary>
        /// <param name="maintShopID">The Primary Key of the TLMaintShop to delete.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int maintShopID)
		{
			// The Obsolete attribute has its error flag set, so any call to this method fails to
			// compile; deletion goes through marking the object deleted and calling Save, which
			// reaches DataPortal_DeleteSelf.
			if (!CanDeleteObject())
				throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectDeleteNotAllowed, "TLMaintShop"));
            DataPortal.Delete<TLMaintShop>(new SingleCriteria<TLMaintShop, int>(maintShopID));
		}
		
		/// <summary>
		/// Factory method. Saves a <see cref="TLMaintShop"/> object, based on given parameters.
		/// </summary>
		/// <returns>A reference to the fetched <see cref="TLMaintShop"/> object.</returns>
		public TLMaintShop Save()
		{
			// The checks run in this order: a deleted object needs delete permission, a new one
			// add permission, and every object edit permission, so a new object must pass both the
			// add and the edit check.
			if (IsDeleted && !CanDeleteObject())
				throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectDeleteNotAllowed, "TLMaintShop"));
            if (IsNew && !CanAddObject())
				throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectAddNotAllowed, "TLMaintShop"));
			if (!CanEditObject())
				throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectUpdateNotAllowed, "TLMaintShop"));

            // base.Save sends the object through the data portal, which calls DataPortal_Insert,
            // DataPortal_Update or DataPortal_DeleteSelf according to its state; callers should go
            // on with the returned object rather than the one they saved.
            return base.Save();
		}

		#endregion
		
		#region Data Access
		
		
		/// <summary>
		/// Create a new object.
		/// </summary>
		[RunLocal]
		protected override void  DataPortal_Create()
        {
            // RunLocal keeps creation on the calling side with no database access; the only work
            // is evaluating every rule, so a fresh object reports its missing code and description
            // at once.
            CheckObjectRules();
        }

        /// <summary>
        /// Fetch an existing object identified by the given MaintShopID.
        /// </summary>
        /// <param name="criteria">Maintenance Shop Identifier value used to find and fetch an object.</param>
        private void DataPortal_Fetch(int criteria)
		{
			// Each fetch opens its own multi-tenant connection manager; the using blocks dispose
			// the reader, command and manager in reverse order even when an exception is thrown.
			using ( Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager() )
			using ( Common.CommandWrapper cmd = ctx.CreateCommand( System.Data.CommandType.StoredProcedure, "faster.TLMaintShopGet" ) )
			{
				// Only the id parameter is sent on this path; the by-code fetch uses the same
				// procedure with @p_MaintShop instead.
				cmd.Parameters.Add( ctx.CreateParameter( "@p_MaintShopID", criteria ));
				using ( Common.NullableDataReader rdr = new Common.NullableDataReader( cmd.ExecuteReader( true ) ) )
				{
					// Only the first row is read; when there is none, the fetch fails with the
					// TLMaintShopGet message.
					if ( rdr.Read() )
					{
                        Fetch(rdr);
					}
					else
					{
                        // Passing this to the exception lets the data portal carry the object's
                        // state back with the error.
                        throw new DataPortalException(Common.ExceptionResources.TLMaintShopGet, this);
                    }
				}
            }
        }


        /// <summary>
        /// Fetch an existing object identified by the given MaintShop.
        /// </summary>
        /// <param name="criteria">The MaintShop of the TLMaintShop to find and fetch.</param>
        private void DataPortal_Fetch(string criteria)
        {
            // Same shape as the by-id fetch: open a manager, call TLMaintShopGet, read one row or
            // throw.
            using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager())

            using (Common.CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLMaintShopGet"))
            {
                // Only the code parameter is sent, so the row is chosen by its code.
                cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShop", criteria));
                using (Common.NullableDataReader rdr = new Common.NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (rdr.Read())
                    {
                        Fetch(rdr);
                    }
                    else
                    {
                        // A code with no matching row fails the same way as an unknown id.
                        throw new DataPortalException(Common.ExceptionResources.TLMaintShopGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Fills every property from the current reader row; both DataPortal_Fetch overloads and
        /// the reader constructors share it. LoadProperty sets values without running rules or
        /// marking the object dirty, so a fetched object starts clean. Order matters: the snapshots
        /// and checksum use values loaded above them, and the day blocks need the zone resolved
        /// first.
        /// </summary>
        private void Fetch(Common.NullableDataReader rdr)
        {
            LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty(MaintShopProperty, rdr.GetString("MaintShop"));
            LoadProperty(MaintShopDescProperty, rdr.GetString("MaintShopDesc"));
            LoadProperty(ProductivityPercentageProperty, rdr.GetDecimal("ProductivityPercentage"));
            LoadProperty(ApprovalThresholdAmountProperty, rdr.GetDecimal("ApprovalThresholdAmount"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            // The snapshots must follow the loads of the code and description they copy.
            LoadProperty(OriginalMaintShopProperty, ReadProperty(MaintShopProperty));
            LoadProperty(OriginalMaintShopDescProperty, ReadProperty(MaintShopDescProperty));
            // The checksum is taken at this point of the sequence, from whatever GetChecksum reads
            // from FieldManager now. CheckConcurrency builds its copy through this same method, so
            // both checksums come from the same step and compare like with like; moving this line
            // changes what every checksum covers.
            LoadProperty(Crc32Property, Common.Function.GetChecksum(FieldManager));
            LoadProperty(AppointmentDefaultDurationProperty, rdr.GetInt32("AppointmentDefaultDuration"));
            LoadProperty(IncludeHolidaysProperty, rdr.GetBoolean("IncludeHolidays"));
            LoadProperty(AllowAfterHoursDropOffProperty, rdr.GetBoolean("AllowAfterHoursDropOff"));
            LoadProperty(IsAllHoursMondayProperty, rdr.GetBoolean("IsAllHoursMonday"));
            LoadProperty(IsAllHoursTuesdayProperty, rdr.GetBoolean("IsAllHoursTuesday"));
            LoadProperty(IsAllHoursWednesdayProperty, rdr.GetBoolean("IsAllHoursWednesday"));
            LoadProperty(IsAllHoursThursdayProperty, rdr.GetBoolean("IsAllHoursThursday"));
            LoadProperty(IsAllHoursFridayProperty, rdr.GetBoolean("IsAllHoursFriday"));
            LoadProperty(IsAllHoursSaturdayProperty, rdr.GetBoolean("IsAllHoursSaturday"));
            LoadProperty(IsAllHoursSundayProperty, rdr.GetBoolean("IsAllHoursSunday"));
            // Loaded before KeyName and the day blocks; it is the value SetParameters later sends
            // as @p_TimeZoneID.
            LoadProperty(TimeZoneIDProperty, rdr.GetInt32("TimeZoneID"));
            LoadProperty(KeyNameProperty, rdr.GetString("KeyName"));
            // FindSystemTimeZoneById throws when the key name is not a zone known to the machine,
            // which fails the whole fetch; every day block below depends on this zone.
            TimeZoneInfo timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(KeyName);
            LoadProperty(MaintenanceShopTimeZoneProperty, timeZoneInfo);
            // A NULL column comes back as DBNull, whose ToString is empty, so an empty string here
            // means the day has no stored time and the matching block is skipped.
            string monStartTime = rdr["MonStartTime"].ToString();
            string monEndTime = rdr["MonEndTime"].ToString();
            if (!string.IsNullOrEmpty(monStartTime))
            {
                // The ForShop value keeps the date from the row after ToLocalTime with the shop
                // zone; the plain property, set on the next line, keeps only its time of day.
                LoadProperty(MonStartTimeForShopProperty, Common.Function.ToLocalTime(Convert.ToDateTime(monStartTime), timeZoneInfo));
                // Formatting as HH:mm:ss and parsing back drops the date: Convert.ToDateTime of a
                // time-only string gives today's date at that time, so a ForShop value of 07:30 on
                // any date becomes today at 07:30.
                LoadProperty(MonStartTimeProperty, Convert.ToDateTime(MonStartTimeForShop.Value.ToString("HH:mm:ss")));
            }
            if (!string.IsNullOrEmpty(monEndTime))
            {
                LoadProperty(MonEndTimeForShopProperty, Common.Function.ToLocalTime(Convert.ToDateTime(monEndTime), timeZoneInfo));
                LoadProperty(MonEndTimeProperty, Convert.ToDateTime(MonEndTimeForShop.Value.ToString("HH:mm:ss")));
            }
            // Runs after the stored times were loaded, so the all-hours flag wins for the plain
            // properties; the ForShop values stay as read.
            if (IsAllHoursMonday)
            {
                // Start becomes today at 00:00; the end becomes today at 23:59 plus one minute,
                // which is tomorrow at 00:00, so the span covers the full 24 hours rather than
                // stopping a minute short.
                LoadProperty(MonStartTimeProperty, Convert.ToDateTime("00:00"));
                LoadProperty(MonEndTimeProperty, Convert.ToDateTime("23:59").AddMinutes(1));
            }
            // A day counts as checked when both its times are present or it is all hours; a start
            // with no end leaves the flag at its default false.
            if ((!string.IsNullOrEmpty(monStartTime) && !string.IsNullOrEmpty(monEndTime)) || IsAllHoursMonday)
            {
                LoadProperty(IsMondayCheckedProperty, true);
            }

            // Tuesday repeats the Monday steps with its own columns and properties; each day block
            // stands alone, so a missing value affects only that day.
            string tueStartTime = rdr["TueStartTime"].ToString();
            string tueEndTime = rdr["TueEndTime"].ToString();
            if (!string.IsNullOrEmpty(tueStartTime))
            {
                LoadProperty(TueStartTimeForShopProperty, Common.Function.ToLocalTime(Convert.ToDateTime(tueStartTime), timeZoneInfo));
                LoadProperty(TueStartTimeProperty, Convert.ToDateTime(TueStartTimeForShop.Value.ToString("HH:mm:ss")));
            }
            if (!string.IsNullOrEmpty(tueEndTime))
            {
                LoadProperty(TueEndTimeForShopProperty, Common.Function.ToLocalTime(Convert.ToDateTime(tueEndTime), timeZoneInfo));
                LoadProperty(TueEndTimeProperty, Convert.ToDateTime(TueEndTimeForShop.Value.ToString("HH:mm:ss")));
            }
            // Overrides TueStartTime and TueEndTime with today 00:00 through tomorrow 00:00, as
            // for Monday.
            if (IsAllHoursTuesday)
            {
                LoadProperty(TueStartTimeProperty, Convert.ToDateTime("00:00"));
                LoadProperty(TueEndTimeProperty, Convert.ToDateTime("23:59").AddMinutes(1));
            }
            // Checked only when both Tuesday times are present or the day is all hours.
            if ((!string.IsNullOrEmpty(tueStartTime) && !string.IsNullOrEmpty(tueEndTime)) || IsAllHoursTuesday)
            {
                LoadProperty(IsTuesdayCheckedProperty, true);
            }

            // Wednesday block, the same steps as Monday.
            string wedStartTime = rdr["WedStartTime"].ToString();
            string wedEndTime = rdr["WedEndTime"].ToString();
            if (!string.IsNullOrEmpty(wedStartTime))
            {
                LoadProperty(WedStartTimeForShopProperty, Common.Function.ToLocalTime(Convert.ToDateTime(wedStartTime), timeZoneInfo));
                LoadProperty(WedStartTimeProperty, Convert.ToDateTime(WedStartTimeForShop.Value.ToString("HH:mm:ss")));
            }
            if (!string.IsNullOrEmpty(wedEndTime))
            {
                LoadProperty(WedEndTimeForShopProperty, Common.Function.ToLocalTime(Convert.ToDateTime(wedEndTime), timeZoneInfo));
                LoadProperty(WedEndTimeProperty, Convert.ToDateTime(WedEndTimeForShop.Value.ToString("HH:mm:ss")));
            }
            // The same override as Monday, for the Wednesday plain times only.
            if (IsAllHoursWednesday)
            {
                LoadProperty(WedStartTimeProperty, Convert.ToDateTime("00:00"));
                LoadProperty(WedEndTimeProperty, Convert.ToDateTime("23:59").AddMinutes(1));
            }
            if ((!string.IsNullOrEmpty(wedStartTime) && !string.IsNullOrEmpty(wedEndTime)) || IsAllHoursWednesday)
            {
                LoadProperty(IsWednesdayCheckedProperty, true);
            }

            // Thursday block, the same steps as Monday.
            string thuStartTime = rdr["ThuStartTime"].ToString();
            string thuEndTime = rdr["ThuEndTime"].ToString();
            if (!string.IsNullOrEmpty(thuStartTime))
            {
                LoadProperty(ThuStartTimeForShopProperty, Common.Function.ToLocalTime(Convert.ToDateTime(thuStartTime), timeZoneInfo));
                LoadProperty(ThuStartTimeProperty, Convert.ToDateTime(ThuStartTimeForShop.Value.ToString("HH:mm:ss")));
            }
            if (!string.IsNullOrEmpty(thuEndTime))
            {
                LoadProperty(ThuEndTimeForShopProperty, Common.Function.ToLocalTime(Convert.ToDateTime(thuEndTime), timeZoneInfo));
                LoadProperty(ThuEndTimeProperty, Convert.ToDateTime(ThuEndTimeForShop.Value.ToString("HH:mm:ss")));
            }
            // The same override as Monday, for the Thursday plain times only.
            if (IsAllHoursThursday)
            {
                LoadProperty(ThuStartTimeProperty, Convert.ToDateTime("00:00"));
                LoadProperty(ThuEndTimeProperty, Convert.ToDateTime("23:59").AddMinutes(1));
            }
            if ((!string.IsNullOrEmpty(thuStartTime) && !string.IsNullOrEmpty(thuEndTime)) || IsAllHoursThursday)
            {
                LoadProperty(IsThursdayCheckedProperty, true);
            }

            // Friday block, the same steps as Monday.
            string friStartTime = rdr["FriStartTime"].ToString();
            string friEndTime = rdr["FriEndTime"].ToString();
            if (!string.IsNullOrEmpty(friStartTime))
            {
                LoadProperty(FriStartTimeForShopProperty, Common.Function.ToLocalTime(Convert.ToDateTime(friStartTime), timeZoneInfo));
                LoadProperty(FriStartTimeProperty, Convert.ToDateTime(FriStartTimeForShop.Value.ToString("HH:mm:ss")));
            }
            if (!string.IsNullOrEmpty(friEndTime))
            {
                LoadProperty(FriEndTimeForShopProperty, Common.Function.ToLocalTime(Convert.ToDateTime(friEndTime), timeZoneInfo));
                LoadProperty(FriEndTimeProperty, Convert.ToDateTime(FriEndTimeForShop.Value.ToString("HH:mm:ss")));
            }
            // The same override as Monday, for the Friday plain times only.
            if (IsAllHoursFriday)
            {
                LoadProperty(FriStartTimeProperty, Convert.ToDateTime("00:00"));
                LoadProperty(FriEndTimeProperty, Convert.ToDateTime("23:59").AddMinutes(1));
            }
            if ((!string.IsNullOrEmpty(friStartTime) && !string.IsNullOrEmpty(friEndTime)) || IsAllHoursFriday)
            {
                LoadProperty(IsFridayCheckedProperty, true);
            }

            // Saturday block, the same steps as Monday.
            string satStartTime = rdr["SatStartTime"].ToString();
            string satEndTime = rdr["SatEndTime"].ToString();
            if (!string.IsNullOrEmpty(satStartTime))
            {
                LoadProperty(SatStartTimeForShopProperty, Common.Function.ToLocalTime(Convert.ToDateTime(satStartTime), timeZoneInfo));
                LoadProperty(SatStartTimeProperty, Convert.ToDateTime(SatStartTimeForShop.Value.ToString("HH:mm:ss")));
            }
            if (!string.IsNullOrEmpty(satEndTime))
            {
                LoadProperty(SatEndTimeForShopProperty, Common.Function.ToLocalTime(Convert.ToDateTime(satEndTime), timeZoneInfo));
                LoadProperty(SatEndTimeProperty, Convert.ToDateTime(SatEndTimeForShop.Value.ToString("HH:mm:ss")));
            }
            // The same override as Monday, for the Saturday plain times only.
            if (IsAllHoursSaturday)
            {
                LoadProperty(SatStartTimeProperty, Convert.ToDateTime("00:00"));
                LoadProperty(SatEndTimeProperty, Convert.ToDateTime("23:59").AddMinutes(1));
            }
            if ((!string.IsNullOrEmpty(satStartTime) && !string.IsNullOrEmpty(satEndTime)) || IsAllHoursSaturday)
            {
                LoadProperty(IsSaturdayCheckedProperty, true);
            }

            // Sunday block, the same steps as Monday.
            string sunStartTime = rdr["SunStartTime"].ToString();
            string sunEndTime = rdr["SunEndTime"].ToString();
            if (!string.IsNullOrEmpty(sunStartTime))
            {
                LoadProperty(SunStartTimeForShopProperty, Common.Function.ToLocalTime(Convert.ToDateTime(sunStartTime), timeZoneInfo));
                LoadProperty(SunStartTimeProperty, Convert.ToDateTime(SunStartTimeForShop.Value.ToString("HH:mm:ss")));
            }
            if (!string.IsNullOrEmpty(sunEndTime))
            {
                LoadProperty(SunEndTimeForShopProperty, Common.Function.ToLocalTime(Convert.ToDateTime(sunEndTime), timeZoneInfo));
                LoadProperty(SunEndTimeProperty, Convert.ToDateTime(SunEndTimeForShop.Value.ToString("HH:mm:ss")));
            }
            // The same override as Monday, for the Sunday plain times only.
            if (IsAllHoursSunday)
            {
                LoadProperty(SunStartTimeProperty, Convert.ToDateTime("00:00"));
                LoadProperty(SunEndTimeProperty, Convert.ToDateTime("23:59").AddMinutes(1));
            }
            if ((!string.IsNullOrEmpty(sunStartTime) && !string.IsNullOrEmpty(sunEndTime)) || IsAllHoursSunday)
            {
                LoadProperty(IsSundayCheckedProperty, true);
            }

            // The remaining fields go through their setters inside BypassPropertyChecks, under
            // which CSLA's SetProperty loads the value without authorization, rules or dirty
            // marking, so these assignments also leave the object clean.
            using (BypassPropertyChecks)
            {
                ShopDefaultSubletMarkup = rdr.GetDecimal("ShopDefaultSubletMarkup");
                SpecialUse1 = rdr.GetNullableString("SpecialUse1");
                SpecialUse2 = rdr.GetNullableString("SpecialUse2");
                SpecialUse3 = rdr.GetNullableString("SpecialUse3");
                SpecialUse4 = rdr.GetNullableString("SpecialUse4");
                // GetNullableInt32 is used for the nullable capacity, while the other reads use
                // the non-nullable getters.
                AppointmentCapacity = rdr.GetNullableInt32("AppointmentCapacity");
                IsAutoApproveAppointment = rdr.GetBoolean("IsAutoApproveAppointment");
                // Read from the same TimeZoneID column, so right after a fetch the two are equal
                // and DataPortal_Update runs the slot command only if TimeZoneID is changed
                // afterwards.
                OriginalTimeZoneID = rdr.GetInt32("TimeZoneID");
            }
        }

        /// <summary>
        /// Persists a new unsaved object to the database, using insert.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			// Runs under a TransactionScope, so database work opened inside this method joins one
			// ambient transaction and an exception before it completes rolls the insert back.
			using ( Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager() )
            {
                // Throws EntityExist before anything is written when a lookup by the code, or then
                // by the description, returns a row.
                CheckInsert(MaintShop, MaintShopDesc);
                // The zone is looked up from TimeZoneID through IXLATOTimeZoneInfo's key name, not
                // taken from MaintenanceShopTimeZone, so the TimeZoneID on this object decides how
                // the day times are passed to ToUtc.
                TimeZoneInfo timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(IXLATOTimeZoneInfo.GetInfo(ReadProperty(TimeZoneIDProperty)).KeyName);
                using (Common.CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLMaintShopInsert"))
                {
                    SetParameters(ctx, cmd, timeZoneInfo);
                    // The new key comes back in this output parameter and is loaded just below, so
                    // a new object's MaintShopID holds its default zero until the insert succeeds.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_MaintShopID", System.Data.DbType.Int32));
                    // CheckRowsAffected receives the row count and the TLMaintShopNew message; the
                    // steps below run only once it returns.
                    Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, Common.ExceptionResources.TLMaintShopNew, this);
                    LoadProperty(MaintShopIDProperty, (int)cmd.Parameters["@p_MaintShopID"].Value);
                    // The snapshots now match what was saved, so the next update's CheckUpdate and
                    // zone comparison start from these values.
                    LoadProperty(OriginalMaintShopProperty, ReadProperty(MaintShopProperty));
                    LoadProperty(OriginalMaintShopDescProperty, ReadProperty(MaintShopDescProperty));
                    LoadProperty(OriginalTimeZoneIDProperty, ReadProperty(TimeZoneIDProperty));
                    // The checksum is read back from the stored row: the saved object does not hold
                    // every field Fetch fills (the zone's key name, the day times, rounded amounts).
                    LoadProperty(Crc32Property, Get(ReadProperty(MaintShopIDProperty)).Crc32);
                }
            }
        }
		
		/// <summary>
		/// Update an existing object in the database, using update.
		/// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			// Order: staleness check, then duplicate check, then the write; the slot command and
			// the snapshot refresh come only after the row update has passed its row-count check.
			using ( Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager() )
			{
                // Compares this object's Crc32 with a fresh copy of the stored row and throws when
                // the row is gone or its checksum differs, before any write.
                CheckConcurrency(ReadProperty(MaintShopIDProperty));
                // Skips the lookups entirely when neither the code nor the description changed
                // since load.
                CheckUpdate(MaintShop, MaintShopDesc);
                // As on insert, the zone for the day times follows TimeZoneID, so a zone changed
                // on this object is already in effect for this write.
                TimeZoneInfo timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(IXLATOTimeZoneInfo.GetInfo(ReadProperty(TimeZoneIDProperty)).KeyName);
				using ( Common.CommandWrapper cmd = ctx.CreateCommand( System.Data.CommandType.StoredProcedure, "faster.TLMaintShopUpdate" ) )
				{
                    SetParameters(ctx, cmd, timeZoneInfo);
					// The key is added after the shared parameters; SetParameters does not send
					// it, since insert receives the key as an output instead.
					cmd.Parameters.Add( ctx.CreateParameter( "@p_MaintShopID", ReadProperty( MaintShopIDProperty ) ) );
					// A row count that CheckRowsAffected rejects stops the update here, before the
					// slot command and snapshot refresh.
					Common.Function.CheckRowsAffected( cmd.ExecuteNonQuery( true ), true, Common.ExceptionResources.TLMaintShopUpdate, this );
					// This checksum is replaced at the end of the method by the one read back from
					// the stored row.
					LoadProperty( Crc32Property, Common.Function.GetChecksum(FieldManager));
                }

                using (BypassPropertyChecks)
                {
                    // OriginalTimeZoneID keeps the zone read at load time or last saved. When the shop has moved
                    // to another zone, the unavailability slots are shifted by a separate command,
                    // and only after the row update has succeeded.
                    if (OriginalTimeZoneID != TimeZoneID)
                    {
                        // Example: loaded with TimeZoneID 5 and changed to 7, the command runs
                        // with 5, 7 and this shop's id; once the lines below set
                        // OriginalTimeZoneID to 7, a second save without a zone change does not
                        // run it again.
                        UpdateMaintShopUnavailabilitySlotBasedOnTimeZone(OriginalTimeZoneID, TimeZoneID, MaintShopID);
                    }
                }
                // Refreshing the snapshots after the write makes the next CheckUpdate compare
                // against the values just stored.
                LoadProperty(OriginalMaintShopProperty, ReadProperty(MaintShopProperty));
                LoadProperty(OriginalMaintShopDescProperty, ReadProperty(MaintShopDescProperty));
                LoadProperty(OriginalTimeZoneIDProperty, ReadProperty(TimeZoneIDProperty));
                LoadProperty(Crc32Property, Get(ReadProperty(MaintShopIDProperty)).Crc32);
			}
		}

        /// <summary>
        /// Shared by insert and update; it adds every stored column except the key. Day times come
        /// from the ForShop properties, each passed through Common.Function.ToUtc with the zone the
        /// caller resolved from TimeZoneID; a null ForShop value is handed to ToUtc as it is.
        /// </summary>
        private void SetParameters(Common.ZennotiaConnectionManager ctx, Common.CommandWrapper cmd, TimeZoneInfo timeZoneInfo)
        {
            // ReadProperty reads the field directly, skipping the authorization check that the
            // public getters make.
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShop", ReadProperty(MaintShopProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopDesc", ReadProperty(MaintShopDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ProductivityPercentage", ReadProperty(ProductivityPercentageProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ApprovalThresholdAmount", ReadProperty(ApprovalThresholdAmountProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AppointmentDefaultDuration", ReadProperty(AppointmentDefaultDurationProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IncludeHolidays", ReadProperty(IncludeHolidaysProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AllowAfterHoursDropOff", ReadProperty(AllowAfterHoursDropOffProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsAllHoursMonday", ReadProperty(IsAllHoursMondayProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsAllHoursTuesday", ReadProperty(IsAllHoursTuesdayProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsAllHoursWednesday", ReadProperty(IsAllHoursWednesdayProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsAllHoursThursday", ReadProperty(IsAllHoursThursdayProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsAllHoursFriday", ReadProperty(IsAllHoursFridayProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsAllHoursSaturday", ReadProperty(IsAllHoursSaturdayProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsAllHoursSunday", ReadProperty(IsAllHoursSundayProperty)));
            // The id sent here is the one the caller already used to pick timeZoneInfo, so the
            // zone and the times stay in step.
            cmd.Parameters.Add(ctx.CreateParameter("@p_TimeZoneID", ReadProperty(TimeZoneIDProperty)));
            // Only ForShop values are read for the day times; the plain day-time properties and
            // the checked flags are not sent.
            cmd.Parameters.Add(ctx.CreateParameter("@p_MonStartTime", Common.Function.ToUtc(ReadProperty(MonStartTimeForShopProperty), timeZoneInfo)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MonEndTime", Common.Function.ToUtc(ReadProperty(MonEndTimeForShopProperty), timeZoneInfo)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TueStartTime", Common.Function.ToUtc(ReadProperty(TueStartTimeForShopProperty), timeZoneInfo)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TueEndTime", Common.Function.ToUtc(ReadProperty(TueEndTimeForShopProperty), timeZoneInfo)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_WedStartTime", Common.Function.ToUtc(ReadProperty(WedStartTimeForShopProperty), timeZoneInfo)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_WedEndTime", Common.Function.ToUtc(ReadProperty(WedEndTimeForShopProperty), timeZoneInfo)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ThuStartTime", Common.Function.ToUtc(ReadProperty(ThuStartTimeForShopProperty), timeZoneInfo)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ThuEndTime", Common.Function.ToUtc(ReadProperty(ThuEndTimeForShopProperty), timeZoneInfo)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FriStartTime", Common.Function.ToUtc(ReadProperty(FriStartTimeForShopProperty), timeZoneInfo)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FriEndTime", Common.Function.ToUtc(ReadProperty(FriEndTimeForShopProperty), timeZoneInfo)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SatStartTime", Common.Function.ToUtc(ReadProperty(SatStartTimeForShopProperty), timeZoneInfo)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SatEndTime", Common.Function.ToUtc(ReadProperty(SatEndTimeForShopProperty), timeZoneInfo)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SunStartTime", Common.Function.ToUtc(ReadProperty(SunStartTimeForShopProperty), timeZoneInfo)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SunEndTime", Common.Function.ToUtc(ReadProperty(SunEndTimeForShopProperty), timeZoneInfo)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ShopDefaultSubletMarkup", ReadProperty(ShopDefaultSubletMarkupProperty)));

            // These fields are read through their getters inside BypassPropertyChecks, so the
            // reads skip the authorization checks the getters would otherwise make.
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopSpecialUse1", SpecialUse1));
                cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopSpecialUse2", SpecialUse2));
                cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopSpecialUse3", SpecialUse3));
                cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopSpecialUse4", SpecialUse4));
                // AppointmentCapacity may be null here and is passed on as a null value.
                cmd.Parameters.Add(ctx.CreateParameter("@p_AppointmentCapacity", AppointmentCapacity));
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsAutoApproveAppointment", IsAutoApproveAppointment));
            }
        }

		/// <summary>
		/// Self deletion.
		/// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
            // Self-deletion uses the id this object holds and goes through the same path as the
            // criteria delete, with its staleness and reference checks.
            DataPortal_Delete(ReadProperty(MaintShopIDProperty));
		}


        /// <summary>
        /// Delete an existing object, based on given criteria.
        /// </summary>
        /// <param name="criteria">MaintShopID of the object to be deleted.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
		{
			using ( Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager() )
			{
                // The staleness check runs first, so a row changed or removed by someone else
                // fails before the reference count is looked up.
                CheckConcurrency(criteria);
                // The count is looked up for this object's MaintShopID property; any count above
                // zero stops the delete with DatabaseForeignKeyError before the delete procedure
                // runs.
                if (Security.ForeignKeyInfoList.GetForeignKeyCount("MaintShopID", MaintShopID) > 0)
                    throw new Csla.DataPortalException(Common.ExceptionResources.DatabaseForeignKeyError, this);
				using ( Common.CommandWrapper cmd = ctx.CreateCommand( System.Data.CommandType.StoredProcedure, "faster.TLMaintShopDelete" ) )
				{
					cmd.Parameters.Add( ctx.CreateParameter( "@p_MaintShopID", criteria ) );
					// CheckRowsAffected receives the delete's row count and the TLMaintShopDelete
					// message.
					Common.Function.CheckRowsAffected( cmd.ExecuteNonQuery( true ), true, Common.ExceptionResources.TLMaintShopDelete, this );
				}
			}
		}
		
		#endregion
		
		#region Helpers
		
		/// <summary>
		/// Duplicate check for a new row. The first lookup sends only the code; ExecuteScalar
		/// returns null when no row comes back, so any non-null result counts as a match. Only when
		/// the code is free does a second lookup send the description with the code parameter's
		/// value set to null.
		/// </summary>
		private void CheckInsert(string maintShop, string maintShopDesc)
		{
			bool result = false;
			using ( Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager() )
			using ( Common.CommandWrapper cmd = ctx.CreateCommand( System.Data.CommandType.StoredProcedure, "faster.TLMaintShopGet" ) )
			{
				cmd.Parameters.Add( ctx.CreateParameter( "@p_MaintShop", maintShop ) );
				// object.Equals(x, null).Equals(false) is true exactly when the scalar result is
				// not null.
				result = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
				if (result.Equals(false))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopDesc", maintShopDesc));
                    // The code parameter stays on the command but carries null, so the second
                    // lookup is driven by the description.
                    cmd.Parameters["@p_MaintShop"].Value = null;
                    result = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
			}
            // Example: inserting code AB1 while a row with AB1 exists throws after the first
            // lookup, without the description being looked up.
            if (result)
                throw new DataPortalException(Common.StringResources.EntityExist, this);
		}
		
		/// <summary>
		/// Duplicate check for an existing row, limited to values that changed since load, so an
		/// unchanged code or description is not looked up.
		/// </summary>
		private void CheckUpdate(string maintShop, string maintShopDesc)
		{
			bool result = false;
			// GetChangeState receives the original and current code, then the original and current
			// description; below, ParamOneOnly leads to a code lookup, ParamTwoOnly to a
			// description lookup, and any other state to both in turn.
			Common.ChangeState changeState = Common.Function.GetChangeState(
				ReadProperty( OriginalMaintShopProperty ),
				maintShop,
                ReadProperty(OriginalMaintShopDescProperty),
				maintShopDesc	);
            // With neither value changed there is nothing to look up and no database call is made.
            if (changeState.Equals(Common.ChangeState.NoChange))
                return;
			using ( Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager() )
			using ( Common.CommandWrapper cmd = ctx.CreateCommand( System.Data.CommandType.StoredProcedure, "faster.TLMaintShopGet" ) )
			{
				if (changeState.Equals(Common.ChangeState.ParamOneOnly))
                {
					// Only the code changed, so only the new code is looked up.
					cmd.Parameters.Add( ctx.CreateParameter( "@p_MaintShop", maintShop ) );
					result = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
				}
				else if (changeState.Equals(Common.ChangeState.ParamTwoOnly))
                {
					// Example: changing only the description sends just the new description, so
					// the shop's own unchanged code is not looked up.
					cmd.Parameters.Add( ctx.CreateParameter( "@p_MaintShopDesc", maintShopDesc ) );
					result = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
				}
				else
                {
					// Any other state runs the same two-step lookup as CheckInsert: the code
					// first, then, if that found nothing, the description with the code value set
					// to null.
					cmd.Parameters.Add( ctx.CreateParameter( "@p_MaintShop", maintShop ) );
					result = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
					if (result.Equals(false))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopDesc", maintShopDesc));
                        cmd.Parameters["@p_MaintShop"].Value = null;
                        result = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
				}
			}
            // A match from any lookup above ends the update with EntityExist before anything is
            // written.
            if (result)
                throw new DataPortalException(Common.StringResources.EntityExist, this);
		}

        /// <summary>
        /// Loads the stored row by id into a separate object through the reader constructor, which
        /// runs the same Fetch and therefore the same checksum step, then compares that checksum
        /// with this object's.
        /// </summary>
        private void CheckConcurrency(int maintShopID)
		{
            TLMaintShop current = null;
			using ( Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager() )
			using ( Common.CommandWrapper cmd = ctx.CreateCommand( System.Data.CommandType.StoredProcedure, "faster.TLMaintShopGet" ) )
			{
                cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopID", maintShopID ) );
                using (Common.NullableDataReader rdr = new Common.NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (rdr.Read())
                    {
                        current = new TLMaintShop(rdr);
                    }
                }
			}
			// No row means the shop was removed and is reported as EntityNotExist; a different
			// checksum means the stored row no longer matches what this object was loaded from.
			// Example: two users load the shop, one saves, and the other's later update or delete
			// fails here.
			if (object.Equals(current, null))
                throw new Csla.DataPortalException(string.Format(Common.StringResources.EntityNotExist, "TLMaintShop"), this);
			else if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
                throw new Csla.DataPortalException(string.Format(Common.StringResources.ConcurrencyException, "TLMaintShop"), this);
		}

        #endregion

        #region Object Authorization

        #endregion

        #region Exists Commands

        #endregion

        #endregion //Business Methods

        /// <summary>
        /// Command that runs the TLMaintShopDateUpdate procedure with the old zone, the new zone
        /// and the shop id. The values are loaded in the constructor and travel with the serialized
        /// command through the data portal; DataPortal_Update runs it only after a zone change.
        /// </summary>
        [Serializable()]
        private class UpdateMaintShopUnavailabilitySlotBasedOnTimeZoneCommand : CommandBase<UpdateMaintShopUnavailabilitySlotBasedOnTimeZoneCommand>
        {
            /// <summary>
            /// The zone the row had before the update, taken from OriginalTimeZoneID.
            /// </summary>
            public static readonly PropertyInfo<int> OldTimeZoneIDProperty = RegisterProperty<int>(c => c.OldTimeZoneID);
            public int OldTimeZoneID
            {
                get { return ReadProperty(OldTimeZoneIDProperty); }
                private set { LoadProperty(OldTimeZoneIDProperty, value); }
            }

            /// <summary>
            /// The zone the row has after the update, taken from TimeZoneID.
            /// </summary>
            public static readonly PropertyInfo<int> NewTimeZoneIDProperty = RegisterProperty<int>(c => c.NewTimeZoneID);
            public int NewTimeZoneID
            {
                get { return ReadProperty(NewTimeZoneIDProperty); }
                private set { LoadProperty(NewTimeZoneIDProperty, value); }
            }

            public static readonly PropertyInfo<int> MaintenanceShopIDProperty = RegisterProperty<int>(c => c.MaintenanceShopID);
            public int MaintenanceShopID
            {
                get { return ReadProperty(MaintenanceShopIDProperty); }
                private set { LoadProperty(MaintenanceShopIDProperty, value); }
            }

            /// <summary>
            /// The private setters use LoadProperty, so the three ids are fixed once the command is
            /// built.
            /// </summary>
            public UpdateMaintShopUnavailabilitySlotBasedOnTimeZoneCommand(int originalTimeZoneID, int newTimeZoneID, int maintShopID)
            {
                OldTimeZoneID = originalTimeZoneID;
                NewTimeZoneID = newTimeZoneID;
                MaintenanceShopID = maintShopID;
            }

            /// <summary>
            /// The scalar result is not kept; the procedure is called only for what it does to the
            /// stored data.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager())
                using (Common.CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLMaintShopDateUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OriginalTimeZoneID", OldTimeZoneID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_NewTimeZoneID", NewTimeZoneID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopID", MaintenanceShopID));
                    cmd.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// Public entry point: DataPortal.Execute runs the command's DataPortal_Execute, and any
        /// exception from the procedure reaches the caller, which in DataPortal_Update is inside
        /// the update's transaction.
        /// </summary>
        public static void UpdateMaintShopUnavailabilitySlotBasedOnTimeZone(int originalTimeZoneID, int newTimeZoneID, int maintShopID)
        {
            DataPortal.Execute(new UpdateMaintShopUnavailabilitySlotBasedOnTimeZoneCommand(originalTimeZoneID, newTimeZoneID, maintShopID));
        }

        /// <summary>
        /// Command that asks the AppointmentCountGet procedure for a count of appointments for one
        /// shop over a time range and keeps the result in UtilizedCapacity.
        /// </summary>
        [Serializable()]
        private class AppointmentCount : CommandBase<AppointmentCount>
        {
            /// <summary>
            /// Output of the command, set only in DataPortal_Execute.
            /// </summary>
            public static readonly PropertyInfo<int> UtilizedCapacityProperty = RegisterProperty<int>(c => c.UtilizedCapacity);
            public int UtilizedCapacity
            {
                get { return ReadProperty(UtilizedCapacityProperty); }
                private set { LoadProperty(UtilizedCapacityProperty, value); }
            }

            public static readonly PropertyInfo<DateTime> StartDateTimeProperty = RegisterProperty<DateTime>(c => c.StartDateTime);
            public DateTime StartDateTime
            {
                get { return ReadProperty(StartDateTimeProperty); }
                private set { LoadProperty(StartDateTimeProperty, value); }
            }

            public static readonly PropertyInfo<DateTime> EndDateTimeProperty = RegisterProperty<DateTime>(c => c.EndDateTime);
            public DateTime EndDateTime
            {
                get { return ReadProperty(EndDateTimeProperty); }
                private set { LoadProperty(EndDateTimeProperty, value); }
            }


            public static readonly PropertyInfo<int> CurrentMaintShopIDProperty = RegisterProperty<int>(c => c.CurrentMaintShopID);
            public int CurrentMaintShopID
            {
                get { return ReadProperty(CurrentMaintShopIDProperty); }
                private set { LoadProperty(CurrentMaintShopIDProperty, value); }
            }

            /// <summary>
            /// Chooses which ToUtc overload DataPortal_Execute uses for the range.
            /// </summary>
            public static readonly PropertyInfo<bool> UseMaintShopTimezoneProperty = RegisterProperty<bool>(c => c.UseMaintShopTimezone);
            public bool UseMaintShopTimezone
            {
                get { return ReadProperty(UseMaintShopTimezoneProperty); }
                private set { LoadProperty(UseMaintShopTimezoneProperty, value); }
            }

            public static readonly PropertyInfo<int?> AppointmentIDProperty = RegisterProperty<int?>(c => c.AppointmentID);
            public int? AppointmentID
            {
                get { return ReadProperty(AppointmentIDProperty); }
                private set { LoadProperty(AppointmentIDProperty, value); }
            }

            /// <summary>
            /// Stores the arguments through the private setters, which use LoadProperty, so the
            /// command carries them unchanged to DataPortal_Execute.
            /// </summary>
            public AppointmentCount(DateTime startDateTime, DateTime endDateTime, int maintShopID, int? appointmentID, bool useMaintShopTimezone)
            {
                StartDateTime = startDateTime;
                EndDateTime = endDateTime;
                CurrentMaintShopID = maintShopID;
                UseMaintShopTimezone = useMaintShopTimezone;
                AppointmentID = appointmentID;
            }

            protected override void DataPortal_Execute()
            {
                using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager())
                using (Common.CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "maint.AppointmentCountGet"))
                {
                    // With UseMaintShopTimezone set, both ends of the range go to ToUtc together
                    // with the zone GetMaintShopTimeZone returns for this shop; otherwise both use
                    // the single-argument ToUtc.
                    if (UseMaintShopTimezone)
                    {
                        TimeZoneInfo maintShopTimeZone = Common.Function.GetMaintShopTimeZone(CurrentMaintShopID);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_StartDate", Common.Function.ToUtc(StartDateTime, maintShopTimeZone)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_EndDate", Common.Function.ToUtc(EndDateTime, maintShopTimeZone)));
                    }
                    else
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_StartDate", Common.Function.ToUtc(StartDateTime)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_EndDate", Common.Function.ToUtc(EndDateTime)));
                    }
                    // The shop id and the optional appointment id are added after the range,
                    // whichever branch ran.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopID", CurrentMaintShopID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CustomerAppointmentID", AppointmentID));
                    // ExecuteScalar gives null when no row comes back, and Convert.ToInt32 turns
                    // null into 0.
                    UtilizedCapacity = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
        }

        /// <summary>
        /// Reads UtilizedCapacity from the command DataPortal.Execute returns, not from the
        /// instance passed in, because the data portal hands back the command as it stands after
        /// running. By default no appointment id is sent and the range goes to ToUtc without a shop
        /// zone.
        /// </summary>
        public static int GetAppointmentCount(DateTime startDateTime, DateTime endDateTime,int maintShopID,int? appointmentID = null,bool useMaintShopTimezone = false)
        {
            return DataPortal.Execute(new AppointmentCount(startDateTime,endDateTime, maintShopID,appointmentID, useMaintShopTimezone)).UtilizedCapacity;
        }

        /// <summary>
        /// Formats the code and description as [code || description], for example [AB1 || Body
        /// Shop]; ReadProperty skips the authorization checks the public getters make.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[{0} || {1}]", this.ReadProperty(MaintShopProperty), this.ReadProperty(MaintShopDescProperty));
        }

        #region IBusinessBase Members

        /// <summary>
        /// Maintenance Shop Identifier
        /// </summary>
        public int MaintShopID
        {
            get 
            {
                // Read-only from outside; the value is set only through LoadProperty in Fetch and
                // after insert.
                return GetProperty(MaintShopIDProperty); 
            }
        }

        /// <summary>
        /// Maint Shop Code
        /// </summary>
        public string MaintShop
        {
            get 
            {
                return GetProperty(MaintShopProperty); 
            }
            set
            {
                // SetProperty runs the rules for the code, so a four-character value is stored but
                // leaves the object invalid until corrected.
                SetProperty(MaintShopProperty, value);
            }
        }

        /// <summary>
        /// Maint Shop Description
        /// </summary>
        public string MaintShopDesc
        {
            get 
            {
                return GetProperty(MaintShopDescProperty); 
            }
            set
            {
                // Runs the Required and MaxLength 60 rules for the description on each assignment.
                SetProperty(MaintShopDescProperty, value);
            }
        }

        /// <summary>
        /// Special Use 1
        /// </summary>
        public string SpecialUse1
        {
            get
            {
                return GetProperty(SpecialUse1Property);
            }
            set
            {
                // Fetch also sets this through the setter, but inside BypassPropertyChecks, so a
                // fetched value does not mark the object dirty.
                SetProperty(SpecialUse1Property, value);
            }
        }

        /// <summary>
        /// Special Use 2
        /// </summary>
        public string SpecialUse2
        {
            get
            {
                return GetProperty(SpecialUse2Property);
            }
            set
            {
                SetProperty(SpecialUse2Property, value);
            }
        }

        /// <summary>
        /// Special Use 3
        /// </summary>
        public string SpecialUse3
        {
            get
            {
                return GetProperty(SpecialUse3Property);
            }
            set
            {
                SetProperty(SpecialUse3Property, value);
            }
        }

        /// <summary>
        /// Special Use 4
        /// </summary>
        public string SpecialUse4
        {
            get
            {
                return GetProperty(SpecialUse4Property);
            }
            set
            {
                SetProperty(SpecialUse4Property, value);
            }
        }
        /// <summary>
        /// Overall Productivity Percentage
        /// </summary>
        public decimal ProductivityPercentage
        {
            get
            {
                return GetProperty(ProductivityPercentageProperty);
            }
            set
            {
                // Assigning a value outside 0 through 99.99 is accepted by the setter but breaks a
                // rule.
                SetProperty(ProductivityPercentageProperty, value);
            }
        }
        
        
        /// <summary>
        /// Dispatch appointment approval threshold amount
        /// </summary>
        public decimal ApprovalThresholdAmount
        {
            get
            {
                return GetProperty(ApprovalThresholdAmountProperty);
            }
            set
            {
                // Assigning a value outside 0 through 9999999.99 is accepted by the setter but
                // breaks a rule.
                SetProperty(ApprovalThresholdAmountProperty, value);
            }
        }

        /// <summary>
        /// Obsolete Flag
        /// </summary>
        public bool IsObsolete
        {
            get 
            {
                return GetProperty(IsObsoleteProperty); 
            }
            set
            {
                SetProperty(IsObsoleteProperty, value);
            }
        }

        /// <summary>
        /// Gets the Original Maint Shop.
        /// </summary>
        /// <value>A <see cref="System.String">String</see> type representing the OriginalMaintShop.</value>
        public string OriginalMaintShop
        {
            get 
            {
                // Changing MaintShop does not change this snapshot; only a fetch or a successful
                // save refreshes it.
                return GetProperty(OriginalMaintShopProperty); 
            }
        }

        /// <summary>
        /// Gets the Original MaintShop Description.
        /// </summary>
        /// <value>A <see cref="System.String">String</see> type representing the OriginalMaintShopDesc.</value>
        public string OriginalMaintShopDesc
        {
            get 
            {
                // Refreshed together with OriginalMaintShop, never separately.
                return GetProperty(OriginalMaintShopDescProperty); 
            }
        }


        /// <summary>
        /// Gets the Checksum.
        /// Used for concurrency check.
        /// </summary>
        /// <value>The checksum as a <see cref="System.UInt32">UInt32</see>.</value>
        public uint Crc32
        {
            get 
            {
                // Read-only from outside; CheckConcurrency compares it with the checksum of the
                // stored row.
                return GetProperty(Crc32Property); 
            }
        }

        #endregion
        
        #region IIdentityBusinesBase Members

        protected override object GetIdValue()
        {
            // Gives the base class MaintShopID as this object's identity value.
            return  MaintShopID;
        }

        #endregion
        public int AppointmentDefaultDuration
        {
            get
            {
                return GetProperty(AppointmentDefaultDurationProperty);
            }
            set
            {
                SetProperty(AppointmentDefaultDurationProperty, value);
            }
        }

        public bool IncludeHolidays
        {
            get
            {
                return GetProperty(IncludeHolidaysProperty);
            }
            set
            {
                SetProperty(IncludeHolidaysProperty, value);
            }
        }

        public bool AllowAfterHoursDropOff
        {
            get
            {
                return GetProperty(AllowAfterHoursDropOffProperty);
            }
            set
            {
                SetProperty(AllowAfterHoursDropOffProperty, value);
            }
        }

        /// <summary>
        /// The setter changes only the zone the day-time getters use; saving resolves the zone from
        /// TimeZoneID instead, so setting this alone does not change how the stored hours are
        /// written.
        /// </summary>
        public TimeZoneInfo MaintenanceShopTimeZone
        {
            get
            {
                return GetProperty(MaintenanceShopTimeZoneProperty);
            }
            set
            {
                SetProperty(MaintenanceShopTimeZoneProperty, value);
            }
        }

        /// <summary>
        /// Reading passes the stored value through ToUserTime with MaintenanceShopTimeZone; writing
        /// stores the result of ToUtc(value) instead of value itself, and the property is not
        /// saved.
        /// </summary>
        public DateTime? MonStartTime
        {
            get
            {
                return Common.Function.ToUserTime(GetProperty(MonStartTimeProperty), MaintenanceShopTimeZone);
            }
            set
            {
                SetProperty(MonStartTimeProperty, Common.Function.ToUtc(value));
            }
        }

        public DateTime? MonEndTime
        {
            get
            {
                return Common.Function.ToUserTime(GetProperty(MonEndTimeProperty), MaintenanceShopTimeZone);
            }
            set
            {
                SetProperty(MonEndTimeProperty, Common.Function.ToUtc(value));
            }
        }
        /// <summary>
        /// Same read and write pattern as MonStartTime; like every plain day time, it is not sent
        /// on save.
        /// </summary>
        public DateTime? TueStartTime
        {
            get
            {
                return Common.Function.ToUserTime(GetProperty(TueStartTimeProperty), MaintenanceShopTimeZone);
            }
            set
            {
                SetProperty(TueStartTimeProperty, Common.Function.ToUtc(value));
            }
        }

        public DateTime? TueEndTime
        {
            get
            {
                return Common.Function.ToUserTime(GetProperty(TueEndTimeProperty), MaintenanceShopTimeZone);
            }
            set
            {
                SetProperty(TueEndTimeProperty, Common.Function.ToUtc(value));
            }
        }
        /// <summary>
        /// Same pattern as MonStartTime, for Wednesday.
        /// </summary>
        public DateTime? WedStartTime
        {
            get
            {
                return Common.Function.ToUserTime(GetProperty(WedStartTimeProperty), MaintenanceShopTimeZone);
            }
            set
            {
                SetProperty(WedStartTimeProperty, Common.Function.ToUtc(value));
            }
        }

        public DateTime? WedEndTime
        {
            get
            {
                return Common.Function.ToUserTime(GetProperty(WedEndTimeProperty), MaintenanceShopTimeZone);
            }
            set
            {
                SetProperty(WedEndTimeProperty, Common.Function.ToUtc(value));
            }
        }

        /// <summary>
        /// Same pattern as MonStartTime, for Thursday.
        /// </summary>
        public DateTime? ThuStartTime
        {
            get
            {
                return Common.Function.ToUserTime(GetProperty(ThuStartTimeProperty), MaintenanceShopTimeZone);
            }
            set
            {
                SetProperty(ThuStartTimeProperty, Common.Function.ToUtc(value));
            }
        }

        public DateTime? ThuEndTime
        {
            get
            {
                return Common.Function.ToUserTime(GetProperty(ThuEndTimeProperty), MaintenanceShopTimeZone);
            }
            set
            {
                SetProperty(ThuEndTimeProperty, Common.Function.ToUtc(value));
            }
        }

        /// <summary>
        /// Same pattern as MonStartTime, for Friday.
        /// </summary>
        public DateTime? FriStartTime
        {
            get
            {
                return Common.Function.ToUserTime(GetProperty(FriStartTimeProperty), MaintenanceShopTimeZone);
            }
            set
            {
                SetProperty(FriStartTimeProperty, Common.Function.ToUtc(value));
            }
        }

        public DateTime? FriEndTime
        {
            get
            {
                return Common.Function.ToUserTime(GetProperty(FriEndTimeProperty), MaintenanceShopTimeZone);
            }
            set
            {
                SetProperty(FriEndTimeProperty, Common.Function.ToUtc(value));
            }
        }

        /// <summary>
        /// Same pattern as MonStartTime, for Saturday.
        /// </summary>
        public DateTime? SatStartTime
        {
            get
            {
                return Common.Function.ToUserTime(GetProperty(SatStartTimeProperty), MaintenanceShopTimeZone);
            }
            set
            {
                SetProperty(SatStartTimeProperty, Common.Function.ToUtc(value));
            }
        }

        public DateTime? SatEndTime
        {
            get
            {
                return Common.Function.ToUserTime(GetProperty(SatEndTimeProperty), MaintenanceShopTimeZone);
            }
            set
            {
                SetProperty(SatEndTimeProperty, Common.Function.ToUtc(value));
            }
        }

        /// <summary>
        /// Same pattern as MonStartTime, for Sunday.
        /// </summary>
        public DateTime? SunStartTime
        {
            get
            {
                return Common.Function.ToUserTime(GetProperty(SunStartTimeProperty), MaintenanceShopTimeZone);
            }
            set
            {
                SetProperty(SunStartTimeProperty, Common.Function.ToUtc(value));
            }
        }
        public DateTime? SunEndTime
        {
            get
            {
                return Common.Function.ToUserTime(GetProperty(SunEndTimeProperty), MaintenanceShopTimeZone);
            }
            set
            {
                SetProperty(SunEndTimeProperty, Common.Function.ToUtc(value));
            }
        }
        /// <summary>
        /// ForShop values have a plain get and set with no conversion; setting these is what
        /// changes the hours sent on the next save.
        /// </summary>
        public DateTime? MonStartTimeForShop
        {
            get
            {
                return GetProperty(MonStartTimeForShopProperty);
            }
            set
            {
                SetProperty(MonStartTimeForShopProperty, value);
            }
        }

        public DateTime? MonEndTimeForShop
        {
            get
            {
                return GetProperty(MonEndTimeForShopProperty);
            }
            set
            {
                SetProperty(MonEndTimeForShopProperty, value);
            }
        }

        public DateTime? TueStartTimeForShop
        {
            get
            {
                return GetProperty(TueStartTimeForShopProperty);
            }
            set
            {
                SetProperty(TueStartTimeForShopProperty, value);
            }
        }

        public DateTime? TueEndTimeForShop
        {
            get
            {
                return GetProperty(TueEndTimeForShopProperty);
            }
            set
            {
                SetProperty(TueEndTimeForShopProperty, value);
            }
        }

        public DateTime? WedStartTimeForShop
        {
            get
            {
                return GetProperty(WedStartTimeForShopProperty);
            }
            set
            {
                SetProperty(WedStartTimeForShopProperty, value);
            }
        }

        public DateTime? WedEndTimeForShop
        {
            get
            {
                return GetProperty(WedEndTimeForShopProperty);
            }
            set
            {
                SetProperty(WedEndTimeForShopProperty, value);
            }
        }

        public DateTime? ThuStartTimeForShop
        {
            get
            {
                return GetProperty(ThuStartTimeForShopProperty);
            }
            set
            {
                SetProperty(ThuStartTimeForShopProperty, value);
            }
        }

        public DateTime? ThuEndTimeForShop
        {
            get
            {
                return GetProperty(ThuEndTimeForShopProperty);
            }
            set
            {
                SetProperty(ThuEndTimeForShopProperty, value);
            }
        }

        public DateTime? FriStartTimeForShop
        {
            get
            {
                return GetProperty(FriStartTimeForShopProperty);
            }
            set
            {
                SetProperty(FriStartTimeForShopProperty, value);
            }
        }

        public DateTime? FriEndTimeForShop
        {
            get
            {
                return GetProperty(FriEndTimeForShopProperty);
            }
            set
            {
                SetProperty(FriEndTimeForShopProperty, value);
            }
        }

        public DateTime? SatStartTimeForShop
        {
            get
            {
                return GetProperty(SatStartTimeForShopProperty);
            }
            set
            {
                SetProperty(SatStartTimeForShopProperty, value);
            }
        }

        public DateTime? SatEndTimeForShop
        {
            get
            {
                return GetProperty(SatEndTimeForShopProperty);
            }
            set
            {
                SetProperty(SatEndTimeForShopProperty, value);
            }
        }

        public DateTime? SunStartTimeForShop
        {
            get
            {
                return GetProperty(SunStartTimeForShopProperty);
            }
            set
            {
                SetProperty(SunStartTimeForShopProperty, value);
            }
        }
        public DateTime? SunEndTimeForShop
        {
            get
            {
                return GetProperty(SunEndTimeForShopProperty);
            }
            set
            {
                SetProperty(SunEndTimeForShopProperty, value);
            }
        }

        /// <summary>
        /// Changing it changes the zone used for the day times on the next save and, for an
        /// existing row, makes DataPortal_Update run the unavailability-slot command; the setter
        /// leaves MaintenanceShopTimeZone and KeyName as they were.
        /// </summary>
        public int TimeZoneID
        {
            get
            {
                return GetProperty(TimeZoneIDProperty);
            }
            set
            {
                SetProperty(TimeZoneIDProperty, value);
            }
        }

        /// <summary>
        /// Settable, but only Fetch reads it, to resolve the zone; it is not saved.
        /// </summary>
        public string KeyName
        {
            get
            {
                return GetProperty(KeyNameProperty);
            }
            set
            {
                SetProperty(KeyNameProperty, value);
            }
        }
        /// <summary>
        /// Settable, but not saved; in this class only Fetch sets it from the data.
        /// </summary>
        public bool IsMondayChecked
        {
            get
            {
                return GetProperty(IsMondayCheckedProperty);
            }
            set
            {
                SetProperty(IsMondayCheckedProperty, value);
            }
        }

        public bool IsTuesdayChecked
        {
            get
            {
                return GetProperty(IsTuesdayCheckedProperty);
            }
            set
            {
                SetProperty(IsTuesdayCheckedProperty, value);
            }
        }

        public bool IsWednesdayChecked
        {
            get
            {
                return GetProperty(IsWednesdayCheckedProperty);
            }
            set
            {
                SetProperty(IsWednesdayCheckedProperty, value);
            }
        }

        public bool IsThursdayChecked
        {
            get
            {
                return GetProperty(IsThursdayCheckedProperty);
            }
            set
            {
                SetProperty(IsThursdayCheckedProperty, value);
            }
        }

        public bool IsFridayChecked
        {
            get
            {
                return GetProperty(IsFridayCheckedProperty);
            }
            set
            {
                SetProperty(IsFridayCheckedProperty, value);
            }
        }

        public bool IsSaturdayChecked
        {
            get
            {
                return GetProperty(IsSaturdayCheckedProperty);
            }
            set
            {
                SetProperty(IsSaturdayCheckedProperty, value);
            }
        }

        public bool IsSundayChecked
        {
            get
            {
                return GetProperty(IsSundayCheckedProperty);
            }
            set
            {
                SetProperty(IsSundayCheckedProperty, value);
            }
        }

        public bool IsAllHoursMonday
        {
            get
            {
                return GetProperty(IsAllHoursMondayProperty);
            }
            set
            {
                SetProperty(IsAllHoursMondayProperty, value);
            }
        }

        public bool IsAllHoursTuesday
        {
            get
            {
                return GetProperty(IsAllHoursTuesdayProperty);
            }
            set
            {
                SetProperty(IsAllHoursTuesdayProperty, value);
            }
        }

        public bool IsAllHoursWednesday
        {
            get
            {
                return GetProperty(IsAllHoursWednesdayProperty);
            }
            set
            {
                SetProperty(IsAllHoursWednesdayProperty, value);
            }
        }

        public bool IsAllHoursThursday
        {
            get
            {
                return GetProperty(IsAllHoursThursdayProperty);
            }
            set
            {
                SetProperty(IsAllHoursThursdayProperty, value);
            }
        }

        public bool IsAllHoursFriday
        {
            get
            {
                return GetProperty(IsAllHoursFridayProperty);
            }
            set
            {
                SetProperty(IsAllHoursFridayProperty, value);
            }
        }

        public bool IsAllHoursSaturday
        {
            get
            {
                return GetProperty(IsAllHoursSaturdayProperty);
            }
            set
            {
                SetProperty(IsAllHoursSaturdayProperty, value);
            }
        }

        public bool IsAllHoursSunday
        {
            get
            {
                return GetProperty(IsAllHoursSundayProperty);
            }
            set
            {
                SetProperty(IsAllHoursSundayProperty, value);
            }
        }

        public decimal ShopDefaultSubletMarkup
        {
            get
            {
                return GetProperty(ShopDefaultSubletMarkupProperty);
            }
            set
            {
                SetProperty(ShopDefaultSubletMarkupProperty, value);
            }
        }

        /// <summary>
        /// Null is an allowed value here and is saved as null.
        /// </summary>
        public int? AppointmentCapacity
        {
            get
            {
                return GetProperty(AppointmentCapacityProperty);
            }
            set
            {
                SetProperty(AppointmentCapacityProperty, value);
            }
        }

        public bool IsAutoApproveAppointment
        {
            get
            {
                return GetProperty(IsAutoApproveAppointmentProperty);
            }
            set
            {
                SetProperty(IsAutoApproveAppointmentProperty, value);
            }
        }

        /// <summary>
        /// The setter is private. The value is loaded from the row and refreshed after each save,
        /// so it keeps the zone the record last had in the database.
        /// </summary>
        public int OriginalTimeZoneID
        {
            get
            {
                return GetProperty(OriginalTimeZoneIDProperty);
            }
            private set
            {
                // This setter is used only inside BypassPropertyChecks in Fetch; after insert and
                // update the class sets the value with LoadProperty instead.
                SetProperty(OriginalTimeZoneIDProperty, value);
            }
        }
    }
	
}
