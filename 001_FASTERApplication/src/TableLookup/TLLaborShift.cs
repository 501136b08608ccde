/*
 * Holds one labor shift row as an editable CSLA business object: a description, start and end
 * times, seven per-day flags, two overtime flags and an obsolete flag. Every read goes through the
 * stored procedure faster.TLLaborShiftGet, and every write goes through the insert, update or
 * delete procedure. The static factories and Save reach these through the CSLA DataPortal. Fetch,
 * insert and update each end by snapshotting the Original* fields and recomputing Crc32. Update
 * and delete then compare that checksum with a freshly read copy of the row to reject stale edits,
 * and insert and update ask faster.TLLaborShiftGet for a matching description or schedule before
 * writing.
 */
using System;
using System.Net.Http;
using System.Security;
using System.Text;
using System.Data;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System.Linq;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// TLLaborShift Editable Business Object
	/// </summary>
	[Serializable]
	public class TLLaborShift : BusinessBase<TLLaborShift>
	{
		// Define properties.
		#region Properties
		/// <summary>
		/// Labor Shift ID
		/// </summary>
		private static readonly PropertyInfo<Int32> LaborShiftIDProperty = RegisterProperty<Int32>(
			new PropertyInfo<Int32>("LaborShiftID", "Labor Shift ID"));
		/// <summary>
		/// Has no setter; the value is written only through LoadProperty, either from the reader in
		/// Fetch or from the insert procedure's output parameter, so a new object reports 0 until
		/// its insert completes.
		/// </summary>
		public Int32 LaborShiftID 
		{
			get 
			{
				return GetProperty(LaborShiftIDProperty);
			}
		}

		/// <summary>
		/// Labor Shift Description
		/// </summary>
		
		private static readonly PropertyInfo<string> LaborShiftDescProperty = RegisterProperty<string>(
			new PropertyInfo<string>("LaborShiftDesc", "Labor Shift Description"));
		/// <summary>
		/// Must be non-empty and at most 60 characters under the rules added in AddBusinessRules; a
		/// failing value is still stored but leaves the object invalid.
		/// </summary>
		public string LaborShiftDesc
		{
			get
			{
				return GetProperty(LaborShiftDescProperty);
			}
			set
			{
				SetProperty(LaborShiftDescProperty, value);
			}
		}

		/// <summary>
		/// Labor Shift Start Time
		/// </summary>
		
		private static readonly PropertyInfo<DateTime> LaborShiftStartTimeProperty = RegisterProperty<DateTime>(
			new PropertyInfo<DateTime>("LaborShiftStartTime", "Labor Shift Start Time"));
		/// <summary>
		/// The stored field and the value callers see differ: the getter passes the field through
		/// Function.ToLocalTime and the setter passes the incoming value through Function.ToUtc.
		/// SetParameters reads the field with ReadProperty and sends the stored form, while code
		/// using this property gets the form the getter returns.
		/// </summary>
		public DateTime LaborShiftStartTime 
		{ 
			get
			{
				return FASTER.Application.Common.Function.ToLocalTime(GetProperty(LaborShiftStartTimeProperty));
			}
			set
			{
				SetProperty(LaborShiftStartTimeProperty, FASTER.Application.Common.Function.ToUtc(value));
			}
		} 
  
		/// <summary>
		/// Labor Shift End Time
		/// </summary>
		
		private static readonly PropertyInfo<DateTime> LaborShiftEndTimeProperty = RegisterProperty<DateTime>(
			new PropertyInfo<DateTime>("LaborShiftEndTime", "Labor Shift End Time"));
		/// <summary>
		/// Stored and exposed the same way as LaborShiftStartTime, with the same pair of conversion
		/// calls.
		/// </summary>
		public DateTime LaborShiftEndTime 
		{ 
			get
			{
				return FASTER.Application.Common.Function.ToLocalTime(GetProperty(LaborShiftEndTimeProperty));
			}
			set
			{
				SetProperty(LaborShiftEndTimeProperty, FASTER.Application.Common.Function.ToUtc(value));
			}
		} 
  
		/// <summary>
		/// Is Labor Shift Sunday
		/// </summary>
		
		private static readonly PropertyInfo<Boolean> IsLaborShiftSunProperty = RegisterProperty<Boolean>(
			new PropertyInfo<Boolean>("IsLaborShiftSun", "Is Labor Shift Sunday"));
		/// <summary>
		/// One of seven per-day flags, Sun through Sat; all seven go together to the duplicate
		/// checks, and on update a change to any one of them triggers the schedule lookup.
		/// </summary>
		public Boolean IsLaborShiftSun
		{
			get
			{
				return GetProperty(IsLaborShiftSunProperty);
			}
			set
			{
				SetProperty(IsLaborShiftSunProperty, value);
			}
		}

		/// <summary>
		/// Is Labor Shift Monday
		/// </summary>
		
		private static readonly PropertyInfo<Boolean> IsLaborShiftMonProperty = RegisterProperty<Boolean>(
			new PropertyInfo<Boolean>("IsLaborShiftMon", "Is Labor Shift Monday"));
		public Boolean IsLaborShiftMon
		{
			get
			{
				return GetProperty(IsLaborShiftMonProperty);
			}
			set
			{
				SetProperty(IsLaborShiftMonProperty, value);
			}
		}

		/// <summary>
		/// Is Labor Shift Tuesday
		/// </summary>
		
		private static readonly PropertyInfo<Boolean> IsLaborShiftTueProperty = RegisterProperty<Boolean>(
			new PropertyInfo<Boolean>("IsLaborShiftTue", "Is Labor Shift Tuesday"));
		public Boolean IsLaborShiftTue
		{
			get
			{
				return GetProperty(IsLaborShiftTueProperty);
			}
			set
			{
				SetProperty(IsLaborShiftTueProperty, value);
			}
		}

		/// <summary>
		/// Is Labor Shift Wednesday
		/// </summary>
		
		private static readonly PropertyInfo<Boolean> IsLaborShiftWedProperty = RegisterProperty<Boolean>(
			new PropertyInfo<Boolean>("IsLaborShiftWed", "Is Labor Shift Wednesday"));
		public Boolean IsLaborShiftWed
		{
			get
			{
				return GetProperty(IsLaborShiftWedProperty);
			}
			set
			{
				SetProperty(IsLaborShiftWedProperty, value);
			}
		}

		/// <summary>
		/// Is Labor Shift Thursday
		/// </summary>
		
		private static readonly PropertyInfo<Boolean> IsLaborShiftThuProperty = RegisterProperty<Boolean>(
			new PropertyInfo<Boolean>("IsLaborShiftThu", "Is Labor Shift Thursday"));
		public Boolean IsLaborShiftThu
		{
			get
			{
				return GetProperty(IsLaborShiftThuProperty);
			}
			set
			{
				SetProperty(IsLaborShiftThuProperty, value);
			}
		}

		/// <summary>
		/// Is Labor Shift Friday
		/// </summary>
		
		private static readonly PropertyInfo<Boolean> IsLaborShiftFriProperty = RegisterProperty<Boolean>(
			new PropertyInfo<Boolean>("IsLaborShiftFri", "Is Labor Shift Friday"));
		public Boolean IsLaborShiftFri
		{
			get
			{
				return GetProperty(IsLaborShiftFriProperty);
			}
			set
			{
				SetProperty(IsLaborShiftFriProperty, value);
			}
		}

		/// <summary>
		/// Is Labor Shift Saturday
		/// </summary>
		
		private static readonly PropertyInfo<Boolean> IsLaborShiftSatProperty = RegisterProperty<Boolean>(
			new PropertyInfo<Boolean>("IsLaborShiftSat", "Is Labor Shift Saturday"));
		public Boolean IsLaborShiftSat
		{
			get
			{
				return GetProperty(IsLaborShiftSatProperty);
			}
			set
			{
				SetProperty(IsLaborShiftSatProperty, value);
			}
		}

		/// <summary>
		/// Is Labor Shift Charge Over Time
		/// </summary>
		
		private static readonly PropertyInfo<Boolean> IsLaborShiftChargeOverTimeProperty = RegisterProperty<Boolean>(
			new PropertyInfo<Boolean>("IsLaborShiftChargeOverTime", "Is Labor Shift Charge Over Time"));
		/// <summary>
		/// Saved through SetParameters but not passed to CheckInsert or CheckUpdate, so changing it
		/// alone never triggers a duplicate lookup.
		/// </summary>
		public Boolean IsLaborShiftChargeOverTime
		{
			get
			{
				return GetProperty(IsLaborShiftChargeOverTimeProperty);
			}
			set
			{
				SetProperty(IsLaborShiftChargeOverTimeProperty, value);
			}
		}

		/// <summary>
		/// Is Labor Shift Prompt Over Time
		/// </summary>
		
		private static readonly PropertyInfo<Boolean> IsLaborShiftPromptOverTimeProperty = RegisterProperty<Boolean>(
			new PropertyInfo<Boolean>("IsLaborShiftPromptOverTime", "Is Labor Shift Prompt Over Time"));
		/// <summary>
		/// Like IsLaborShiftChargeOverTime, written on save and left out of both duplicate checks.
		/// </summary>
		public Boolean IsLaborShiftPromptOverTime
		{
			get
			{
				return GetProperty(IsLaborShiftPromptOverTimeProperty);
			}
			set
			{
				SetProperty(IsLaborShiftPromptOverTimeProperty, value);
			}
		}

		/// <summary>
		/// Is Obsolete
		/// </summary>
		private static readonly PropertyInfo<Boolean> IsObsoleteProperty = RegisterProperty<Boolean>(
			new PropertyInfo<Boolean>("IsObsolete", "Is Obsolete"));
		/// <summary>
		/// Written on save and not passed to either duplicate check.
		/// </summary>
		public Boolean IsObsolete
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
		/// Checksum
		/// </summary>
		[NotUndoable()]
		
		private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(
			new PropertyInfo<UInt32>("Crc32", "Checksum"));
		/// <summary>
		/// Read-only checksum set by Function.GetChecksum over the FieldManager at the end of
		/// Fetch, insert and update. CheckConcurrency compares it with the checksum of a freshly
		/// read copy, so it reflects the row as last loaded or saved, not later edits.
		/// </summary>
		public UInt32 Crc32 
		{
			get 
			{
				return GetProperty(Crc32Property);
			}
		}

		/// <summary>
		/// Original Labor Shift Description
		/// </summary>
		
		private static readonly PropertyInfo<string> OriginalLaborShiftDescProperty = RegisterProperty<string>(
			new PropertyInfo<string>("OriginalLaborShiftDesc", "Original Labor Shift Description"));
		/// <summary>
		/// Read-only snapshot filled by LoadOriginalValues; CheckUpdate reads the backing field
		/// with ReadProperty rather than this getter.
		/// </summary>
		public string OriginalLaborShiftDesc
		{
			get
			{
				return GetProperty(OriginalLaborShiftDescProperty);
			}
		}

		/// <summary>
		/// Original Labor Shift Start Time
		/// </summary>
		
		private static readonly PropertyInfo<DateTime> OriginalLaborShiftStartTimeProperty = RegisterProperty<DateTime>(
			new PropertyInfo<DateTime>("OriginalLaborShiftStartTime", "Original Labor Shift Start Time"));
		/// <summary>
		/// CheckUpdate compares start times against the backing field read with ReadProperty, not
		/// against this getter.
		/// </summary>
		public DateTime OriginalLaborShiftStartTime 
		{ 
			get
			{
				return FASTER.Application.Common.Function.ToLocalTime(GetProperty(OriginalLaborShiftStartTimeProperty));
			}
		} 
  
		/// <summary>
		/// Original Labor Shift End Time
		/// </summary>
		
		private static readonly PropertyInfo<DateTime> OriginalLaborShiftEndTimeProperty = RegisterProperty<DateTime>(
			new PropertyInfo<DateTime>("OriginalLaborShiftEndTime", "Original Labor Shift End Time"));
		public DateTime OriginalLaborShiftEndTime 
		{ 
			get
			{
				return FASTER.Application.Common.Function.ToLocalTime(GetProperty(OriginalLaborShiftEndTimeProperty));
			}
		} 
  
		/// <summary>
		/// Original Is Labor Shift Sunday
		/// </summary>
		
		private static readonly PropertyInfo<Boolean> OriginalIsLaborShiftSunProperty = RegisterProperty<Boolean>(
			new PropertyInfo<Boolean>("OriginalIsLaborShiftSun", "Original Is Labor Shift Sunday"));
		/// <summary>
		/// One of seven per-day snapshots; CheckUpdate compares each one with the matching current
		/// flag to decide whether the schedule lookup is needed.
		/// </summary>
		public Boolean OriginalIsLaborShiftSun
		{
			get
			{
				return GetProperty(OriginalIsLaborShiftSunProperty);
			}
		}

		/// <summary>
		/// Original Is Labor Shift Monday
		/// </summary>
		
		private static readonly PropertyInfo<Boolean> OriginalIsLaborShiftMonProperty = RegisterProperty<Boolean>(
			new PropertyInfo<Boolean>("OriginalIsLaborShiftMon", "Original Is Labor Shift Monday"));
		public Boolean OriginalIsLaborShiftMon
		{
			get
			{
				return GetProperty(OriginalIsLaborShiftMonProperty);
			}
		}

		/// <summary>
		/// Original Is Labor Shift Tuesday
		/// </summary>
		
		private static readonly PropertyInfo<Boolean> OriginalIsLaborShiftTueProperty = RegisterProperty<Boolean>(
			new PropertyInfo<Boolean>("OriginalIsLaborShiftTue", "Original Is Labor Shift Tuesday"));
		public Boolean OriginalIsLaborShiftTue
		{
			get
			{
				return GetProperty(OriginalIsLaborShiftTueProperty);
			}
		}

		/// <summary>
		/// Original Is Labor Shift Wednesday
		/// </summary>
		
		private static readonly PropertyInfo<Boolean> OriginalIsLaborShiftWedProperty = RegisterProperty<Boolean>(
			new PropertyInfo<Boolean>("OriginalIsLaborShiftWed", "Original Is Labor Shift Wednesday"));
		public Boolean OriginalIsLaborShiftWed
		{
			get
			{
				return GetProperty(OriginalIsLaborShiftWedProperty);
			}
		}

		/// <summary>
		/// Original Is Labor Shift Thursday
		/// </summary>
		
		private static readonly PropertyInfo<Boolean> OriginalIsLaborShiftThuProperty = RegisterProperty<Boolean>(
			new PropertyInfo<Boolean>("OriginalIsLaborShiftThu", "Original Is Labor Shift Thursday"));
		public Boolean OriginalIsLaborShiftThu
		{
			get
			{
				return GetProperty(OriginalIsLaborShiftThuProperty);
			}
		}

		/// <summary>
		/// Original Is Labor Shift Friday
		/// </summary>
		
		private static readonly PropertyInfo<Boolean> OriginalIsLaborShiftFriProperty = RegisterProperty<Boolean>(
			new PropertyInfo<Boolean>("OriginalIsLaborShiftFri", "Original Is Labor Shift Friday"));
		public Boolean OriginalIsLaborShiftFri
		{
			get
			{
				return GetProperty(OriginalIsLaborShiftFriProperty);
			}
		}

		/// <summary>
		/// Original Is Labor Shift Saturday
		/// </summary>
		
		private static readonly PropertyInfo<Boolean> OriginalIsLaborShiftSatProperty = RegisterProperty<Boolean>(
			new PropertyInfo<Boolean>("OriginalIsLaborShiftSat", "Original Is Labor Shift Saturday"));
		public Boolean OriginalIsLaborShiftSat
		{
			get
			{
				return GetProperty(OriginalIsLaborShiftSatProperty);
			}
		}
 #endregion

		#region Private Constructor

		/// <summary>
		/// Constructor 
		/// </summary>
        /// 
        private TLLaborShift()
        {
			/* require use of factory methods */
        }

		/// <summary>
		/// Constructor, takes NullableDataReader
		/// </summary>
		/// <param name="rdr">
		/// NullableDataReader instance
		/// </param>
		internal TLLaborShift(NullableDataReader rdr)
        {
			// Builds the comparison copy used by CheckConcurrency. MarkOld flags it as an existing
			// row, and Fetch loads its fields and computes its Crc32 the same way a normal fetch
			// does.
			MarkOld();
			Fetch(rdr);
        }
		#endregion

		#region Factory Methods

		/// <summary>
		/// Override this method to return a unique identifier for this BusinessBase object
		/// based on it's bussiness data. 
		/// </summary>
		/// <returns>A uniqe identifier.</returns>
		protected override object GetIdValue()
		{
			// Identity used by CSLA; an unsaved object returns 0 here, so every unsaved instance
			// has the same id value until its insert loads the real ID.
			return LaborShiftID;
		}

		/// <summary>
		/// Override this method to add your own custom validation rules.
		/// </summary>
		protected override void AddBusinessRules()
		{
			// Keeps any rules registered by the base class before the description rules are added.
			base.AddBusinessRules();

			// Required fails on a null or empty description, and DataPortal_Create runs the rules,
			// so a new object starts invalid until a description is set.
			BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(LaborShiftDescProperty));

			// 60 characters is the longest description accepted; a 61-character value makes the
			// object invalid, and CSLA refuses to save an invalid object.
			BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(LaborShiftDescProperty, 60));
		}

		/// <summary>
		/// Instance level add permission check.
		/// Controls if display add button
		/// </summary>
		public static bool CanAddObject()
        {
			// Returns true unconditionally, so NewTLLaborShift and the IsNew branch of Save never
			// throw because of it; the same holds for the three permission checks below.
			return true;
        }

		/// <summary>
		/// Instance level get permission check.
		/// Controls if display grid
		/// </summary>
		public static bool CanGetObject()
        {
            return true;
        }

		/// <summary>
		/// Instance level delete permission check.
		/// Controls if display delete checkbox
		/// </summary>
        public static bool CanDeleteObject()
        {
            return true;
        }

		/// <summary>
		/// Instance level edit permission check.
		/// Controls if user is allowed to edit 
		/// Disabled attribute in grid view
		/// </summary>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="TLLaborShift"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="TLLaborShift"/> object.</returns>
        public static TLLaborShift NewTLLaborShift()
        {
			// The permission check comes before DataPortal.Create, so a refusal throws
			// SecurityException before any object is created.
			if(!CanAddObject())
			{
				throw new System.Security.SecurityException(string.Format(
                ExceptionResources.ObjectAddNotAllowed,
                "TLLaborShift"));
			}
			
            // DataPortal.Create runs DataPortal_Create, which is RunLocal and touches no database.
            return DataPortal.Create<TLLaborShift>();
        }

		/// <summary>
		/// Factory method. Loads an <see cref="TLLaborShift"/> object, based on given parameters.
		/// </summary>
		/// <param name="laborShiftID">
		/// The LaborShiftID parameter of the TLLaborShift to fetch.
		/// </param>
		/// <returns>A reference to the fetched <see cref="TLLaborShift"/> object.</returns>
		public static TLLaborShift Get(Int32 laborShiftID)
		{
			// Same guard pattern as NewTLLaborShift, using the view-not-allowed message.
			if(!CanGetObject())
			{
				throw new System.Security.SecurityException(string.Format(
                ExceptionResources.ObjectViewNotAllowed,
                "TLLaborShift"));
			}
			
            // Reaches DataPortal_Fetch with the ID as its Int32 criteria; a missing row surfaces
            // as the DataPortalException thrown there.
            return DataPortal.Fetch<TLLaborShift>(laborShiftID);
		}
		
		/// <summary>
		/// Factory method. Deletes a <see cref="TLLaborShift"/> object, based on given parameters.
		/// </summary>
		/// <param name="laborShiftID">
		/// The LaborShiftID of the TLLaborShift to delete.
		/// </param>
                [Obsolete("Invoke Delete_Self() instead", true)]

		public static void Delete(Int32 laborShiftID)
		{
			// The true flag on the Obsolete attribute makes any call to this method a compile
			// error. To delete, mark an instance deleted and save it, which reaches
			// DataPortal_DeleteSelf.
			if(!CanDeleteObject())
			{
				throw new System.Security.SecurityException(string.Format(
                ExceptionResources.ObjectDeleteNotAllowed,
                "TLLaborShift"));
			}
			
            DataPortal.Delete<TLLaborShift>(new SingleCriteria<TLLaborShift, Int32>(laborShiftID));
		}

		/// <summary>
		/// Factory method. Saves a <see cref="TLLaborShift"/> object.
		/// </summary>
		/// <exception cref="System.Exception">
		/// If user is not allowed to delete this object.
		/// </exception>
        public new TLLaborShift Save()
		{
			// Declared with new, so it hides BusinessBase.Save only for callers holding a
			// TLLaborShift reference; a call through a base-class reference skips these checks.
			// The checks run in the order delete, add, edit, and the edit check applies to every
			// save, inserts and deletes included.
			if(this.IsDeleted && !CanDeleteObject())
			{
				throw new System.Security.SecurityException(string.Format(
                ExceptionResources.ObjectDeleteNotAllowed,
                "TLLaborShift"));
			}
			if(this.IsNew && !CanAddObject())
			{
				throw new System.Security.SecurityException(string.Format(
                ExceptionResources.ObjectAddNotAllowed,
                "TLLaborShift"));
			}
			if(!CanEditObject())
			{
				throw new System.Security.SecurityException(string.Format(
                ExceptionResources.ObjectUpdateNotAllowed,
                "TLLaborShift"));
			}
			
            // base.Save validates the object and routes to DataPortal_Insert, DataPortal_Update or
            // DataPortal_DeleteSelf according to IsNew and IsDeleted. It returns the object that
            // came back from the data portal, which callers should use in place of this one.
            return base.Save();
		}
		#endregion

        #region Data Access

		/// <summary>
		/// Initializes a new object and checks its rules.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			// Only runs the business rules; no row is read, so all fields keep their defaults and
			// LaborShiftID stays 0.
			base.CheckObjectRules();
		}

		/// <summary>
		/// Populates business object with parameters given.
		/// </summary>
		/// <param name="criteria">
		/// LaborShiftID
		/// </param>
		private void DataPortal_Fetch(Int32 criteria)
		{
            // Each data-access method opens its own manager in a using block, so the command and
            // reader are disposed whether the method returns or throws.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborShiftGet"))
                {
                    // Looked up by ID only; CheckInsert and CheckUpdate call the same procedure
                    // with description or schedule parameters instead.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftID", criteria));

                    using (NullableDataReader dbReader = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; an ID with no row throws rather than leaving
                        // an empty object.
                        if (dbReader.Read())
                        {
                            Fetch(dbReader);
                        }
                        else
                        {
                            throw new DataPortalException(
                                    ExceptionResources.TLLaborShiftGet, this);
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Fetch
        /// </summary>
        /// <param name="rdr">NullableDataReader</param>

        private void Fetch(NullableDataReader rdr)
		{
			// Value properties
            LoadProperty(LaborShiftIDProperty, rdr.GetInt32("LaborShiftID"));
            // LoadProperty bypasses the setters, so the times are stored exactly as the reader
            // returns them, without the Function.ToUtc call, and no rule runs and no dirty flag is
            // set.
            LoadProperty(LaborShiftDescProperty, rdr.GetString("LaborShiftDesc"));
            LoadProperty(LaborShiftStartTimeProperty, rdr.GetDateTime("LaborShiftStartTime"));
            LoadProperty(LaborShiftEndTimeProperty, rdr.GetDateTime("LaborShiftEndTime"));
            LoadProperty(IsLaborShiftSunProperty, rdr.GetBoolean("IsLaborShiftSun"));
            LoadProperty(IsLaborShiftMonProperty, rdr.GetBoolean("IsLaborShiftMon"));
            LoadProperty(IsLaborShiftTueProperty, rdr.GetBoolean("IsLaborShiftTue"));
            LoadProperty(IsLaborShiftWedProperty, rdr.GetBoolean("IsLaborShiftWed"));
            LoadProperty(IsLaborShiftThuProperty, rdr.GetBoolean("IsLaborShiftThu"));
            LoadProperty(IsLaborShiftFriProperty, rdr.GetBoolean("IsLaborShiftFri"));
            LoadProperty(IsLaborShiftSatProperty, rdr.GetBoolean("IsLaborShiftSat"));
            LoadProperty(IsLaborShiftChargeOverTimeProperty, rdr.GetBoolean("IsLaborShiftChargeOverTime"));
            LoadProperty(IsLaborShiftPromptOverTimeProperty, rdr.GetBoolean("IsLaborShiftPromptOverTime"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            // The Original* values are snapshots taken at fetch time. CheckUpdate compares against
            // them to decide which duplicate lookups are needed. These copies read the public
            // getters. The description is copied as is; the times go through ToLocalTime here,
            // while the setters store UTC.
            LoadOriginalValues();

            // Taken after every field above, the Original* snapshots included, has been loaded.
            // CheckConcurrency builds its fresh copy through this same Fetch, so both checksums
            // come from the same sequence of loads.
            LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
        }

        /// <summary>
		/// Inserts the object into the database.
		/// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
            // The Transactional attribute runs the duplicate check and the insert inside one
            // TransactionScope, so an exception anywhere in the method rolls back the insert.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                    // The duplicate check runs before the insert command is built. Because it
                    // receives the public getters, the two times arrive after
                    // Function.ToLocalTime, whereas SetParameters sends the stored fields.
                    CheckInsert(LaborShiftDesc, LaborShiftStartTime, LaborShiftEndTime, IsLaborShiftSun, IsLaborShiftMon, IsLaborShiftTue, IsLaborShiftWed, IsLaborShiftThu, IsLaborShiftFri, IsLaborShiftSat);

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborShiftInsert"))
                {
                    SetParameters(ctx, cmd);
                    // Added after the value parameters; the procedure fills it with the new row's
                    // ID.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_LaborShiftID", DbType.Int32));
                    // CheckRowsAffected receives the ExecuteNonQuery count and the TLLaborShiftNew
                    // message used to report a failed insert.
                    FASTER.Application.Common.Function.CheckRowsAffected(
                        cmd.ExecuteNonQuery(true), true,
                        ExceptionResources.TLLaborShiftNew, this);
                    // The cast expects the output parameter to hold an Int32 after the call; the
                    // ID is loaded before the checksum below is taken.
                    LoadProperty(LaborShiftIDProperty, (Int32)cmd.Parameters["@p_LaborShiftID"].Value);
                    // Refreshing the snapshots and the checksum here makes a later update compare
                    // against the values just inserted, not the defaults from DataPortal_Create.
                    LoadOriginalValues();
                    LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
                }
            }
		}

        /// <summary>
		/// Updates the object in the database.
		/// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Both checks run before the update command is built and inside the same
            // TransactionScope. The concurrency check comes first, so a stale or missing row is
            // reported before any duplicate lookup.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                    CheckConcurrency(ReadProperty(LaborShiftIDProperty));
                    // Receives the getter values, which are compared with Original* fields that
                    // hold the same getter results taken at load time, so unchanged times compare
                    // equal.
                    CheckUpdate(LaborShiftDesc, LaborShiftStartTime, LaborShiftEndTime, IsLaborShiftSun, IsLaborShiftMon, IsLaborShiftTue, IsLaborShiftWed, IsLaborShiftThu, IsLaborShiftFri, IsLaborShiftSat);

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborShiftUpdate"))
                {
                    SetParameters(ctx, cmd);
                    // The ID is added last and read from the field; LaborShiftID has no setter, so
                    // it still matches the loaded row.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftID", ReadProperty(LaborShiftIDProperty)));
                    FASTER.Application.Common.Function.CheckRowsAffected(
                        cmd.ExecuteNonQuery(true), true,
                        ExceptionResources.TLLaborShiftUpdate, this);
                    // Taken only after the update succeeds, so the next Save's CheckConcurrency
                    // and CheckUpdate start from the values just written.
                    LoadOriginalValues();
                    LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
                }
            }
		}

        /// <summary>
        /// SetParameters
        /// </summary>
        /// <param name="ctx">ZennotiaConnectionManager</param>
        /// <param name="cmd">CommandWrapper</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Reads each field with ReadProperty, skipping the getters, so the two times go out in
            // the form the setters stored rather than the Function.ToLocalTime form. Insert
            // appends the output ID parameter after these, and update appends the input ID.
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftDesc", ReadProperty(LaborShiftDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftStartTime", ReadProperty(LaborShiftStartTimeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftEndTime", ReadProperty(LaborShiftEndTimeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsLaborShiftSun", ReadProperty(IsLaborShiftSunProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsLaborShiftMon", ReadProperty(IsLaborShiftMonProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsLaborShiftTue", ReadProperty(IsLaborShiftTueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsLaborShiftWed", ReadProperty(IsLaborShiftWedProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsLaborShiftThu", ReadProperty(IsLaborShiftThuProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsLaborShiftFri", ReadProperty(IsLaborShiftFriProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsLaborShiftSat", ReadProperty(IsLaborShiftSatProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsLaborShiftChargeOverTime", ReadProperty(IsLaborShiftChargeOverTimeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsLaborShiftPromptOverTime", ReadProperty(IsLaborShiftPromptOverTimeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

		/// <summary>
		/// Deletes the object from the database.
		/// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
            // Passes the ID held in the field, so the criteria given to DataPortal_Delete and the
            // LaborShiftID used in its foreign-key count are the same value.
            DataPortal_Delete(ReadProperty(LaborShiftIDProperty));
		}

		/// <summary>
		/// Deletes a <see cref="TLLaborShift"/> object with given parameters.
		/// </summary>
		/// <param name="criteria">
		/// Criteria holding Name of the object to Delete in database
		/// </param>
        [Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(Int32 criteria)
		{
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                    // Compares this object's checksum with a freshly read row before anything
                    // else, so deleting a row that changed or disappeared since load fails with a
                    // concurrency or not-exist error.
                    CheckConcurrency(criteria);

                // Counts references to this ID under the column name LaborShiftID; any count above
                // zero stops the delete before the delete procedure runs.
                int cnt = ForeignKeyInfoList.GetForeignKeyCount("LaborShiftID", LaborShiftID);
                if (cnt > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborShiftDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftID", criteria));
                    FASTER.Application.Common.Function.CheckRowsAffected(
                            cmd.ExecuteNonQuery(true), true,
                            ExceptionResources.TLLaborShiftDelete, this);
                }
            }
		}


        #endregion  // Data Access

		#region Private Method

        /// <summary>
        /// Takes the Original* snapshots from the current values, for Fetch and after each save.
        /// </summary>
        private void LoadOriginalValues()
        {
            // No snapshot is kept for the two overtime flags or IsObsolete; neither duplicate
            // check reads them.
            LoadProperty(OriginalLaborShiftDescProperty, LaborShiftDesc);
            LoadProperty(OriginalLaborShiftStartTimeProperty, LaborShiftStartTime);
            LoadProperty(OriginalLaborShiftEndTimeProperty, LaborShiftEndTime);
            LoadProperty(OriginalIsLaborShiftSunProperty, IsLaborShiftSun);
            LoadProperty(OriginalIsLaborShiftMonProperty, IsLaborShiftMon);
            LoadProperty(OriginalIsLaborShiftTueProperty, IsLaborShiftTue);
            LoadProperty(OriginalIsLaborShiftWedProperty, IsLaborShiftWed);
            LoadProperty(OriginalIsLaborShiftThuProperty, IsLaborShiftThu);
            LoadProperty(OriginalIsLaborShiftFriProperty, IsLaborShiftFri);
            LoadProperty(OriginalIsLaborShiftSatProperty, IsLaborShiftSat);
        }

        /// <summary>
		/// Validates on insert.
		/// </summary>
        private void CheckInsert(string laborShiftDesc, DateTime laborShiftStartTime, DateTime laborShiftEndTime, Boolean isLaborShiftSun, Boolean isLaborShiftMon, Boolean isLaborShiftTue, Boolean isLaborShiftWed, Boolean isLaborShiftThu, Boolean isLaborShiftFri, Boolean isLaborShiftSat)
		{
			// Makes two lookups on the same procedure: first by description, then, only if that
			// finds nothing, by times and day flags. Example: inserting "Night" when a "Night" row
			// exists stops after the first query. A new name with the start, end and days of an
			// existing shift passes the first query and reaches the second, which decides by the
			// schedule parameters.
			bool isDuplicate = false;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborShiftGet"))
				{

					
					cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftDesc", laborShiftDesc));
					
					// Any non-null scalar returned by the procedure counts as a match.
					isDuplicate = (cmd.ExecuteScalar() != null).Equals(true);
                    if (isDuplicate.Equals(false))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftStartTime", laborShiftStartTime));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftEndTime", laborShiftEndTime));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsLaborShiftSun", isLaborShiftSun));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsLaborShiftMon", isLaborShiftMon));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsLaborShiftTue", isLaborShiftTue));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsLaborShiftWed", isLaborShiftWed));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsLaborShiftThu", isLaborShiftThu));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsLaborShiftFri", isLaborShiftFri));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsLaborShiftSat", isLaborShiftSat));
                        // The description parameter stays on the command but is set to null, so
                        // the second call passes the schedule values without the description used
                        // in the first.
                        cmd.Parameters["@p_LaborShiftDesc"].Value = null; 

                        isDuplicate = (cmd.ExecuteScalar() != null).Equals(true);
                    }
                }
			}

			// Thrown after the command and connection are disposed; it aborts DataPortal_Insert
			// before the insert command is built.
			if(isDuplicate)
			{
				throw new DataPortalException(StringResources.EntityExist, this);
			}
		}

        /// <summary>
		/// Validates on update.
		/// </summary>
        private void CheckUpdate(string laborShiftDesc, DateTime laborShiftStartTime, DateTime laborShiftEndTime, Boolean isLaborShiftSun, Boolean isLaborShiftMon, Boolean isLaborShiftTue, Boolean isLaborShiftWed, Boolean isLaborShiftThu, Boolean isLaborShiftFri, Boolean isLaborShiftSat)
		{
			// Runs no query when nothing it checks has changed, and otherwise runs only the
			// lookups whose inputs changed.
			bool isDuplicate = false;
			// The description is compared with its snapshot through Function.GetChangeState; the
			// times and flags are compared directly with Equals.
			ChangeState fieldNameTransition = FASTER.Application.Common.Function.GetChangeState(ReadProperty(OriginalLaborShiftDescProperty), laborShiftDesc);
			
			// Fast path: if the description state is NoChange and all nine schedule values equal
			// their snapshots, the method returns without opening a connection. A save that
			// changes only the overtime flags or IsObsolete takes this path.
			if (fieldNameTransition.Equals(ChangeState.NoChange))
			{
			    if (laborShiftStartTime.Equals(ReadProperty(OriginalLaborShiftStartTimeProperty)).Equals(true))
			    {
			        if (laborShiftEndTime.Equals(ReadProperty(OriginalLaborShiftEndTimeProperty)).Equals(true))
			        {
			            if (isLaborShiftSun.Equals(ReadProperty(OriginalIsLaborShiftSunProperty)).Equals(true))
			            {
			                if (isLaborShiftMon.Equals(ReadProperty(OriginalIsLaborShiftMonProperty)).Equals(true))
			                {
			                    if (isLaborShiftTue.Equals(ReadProperty(OriginalIsLaborShiftTueProperty)).Equals(true))
			                    {
			                        if (isLaborShiftWed.Equals(ReadProperty(OriginalIsLaborShiftWedProperty)).Equals(true))
			                        {
			                            if (isLaborShiftThu.Equals(ReadProperty(OriginalIsLaborShiftThuProperty)).Equals(true))
			                            {
			                                if (isLaborShiftFri.Equals(ReadProperty(OriginalIsLaborShiftFriProperty)).Equals(true))
			                                {
			                                    if (isLaborShiftSat.Equals(ReadProperty(OriginalIsLaborShiftSatProperty)).Equals(true))
			                                    {
			                                        return;
			                                    }
			                                }
			                            }
			                        }
			                    }
			                }
			            }
			        }
			    }
			}
			
			// Reached when the description state is not NoChange or at least one schedule value
			// differs from its snapshot.
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborShiftGet"))
				{
					// Only ParamOneOnly triggers the description lookup. Any other state that is
					// not NoChange skips it and leaves the decision to the schedule check below.
					if (fieldNameTransition.Equals(ChangeState.ParamOneOnly))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftDesc", laborShiftDesc));
						isDuplicate = (cmd.ExecuteScalar() != null).Equals(true);
					}
					
					// Repeats the nine comparisons from the fast path, so if only the description
					// changed this is false and only the lookup above ran. Example: turning on
					// IsLaborShiftSat with the same description skips the description lookup and
					// runs this one.
					if (laborShiftStartTime.Equals(ReadProperty(OriginalLaborShiftStartTimeProperty)).Equals(false) || 
					    laborShiftEndTime.Equals(ReadProperty(OriginalLaborShiftEndTimeProperty)).Equals(false) || 
					    isLaborShiftSun.Equals(ReadProperty(OriginalIsLaborShiftSunProperty)).Equals(false) || 
					    isLaborShiftMon.Equals(ReadProperty(OriginalIsLaborShiftMonProperty)).Equals(false) || 
					    isLaborShiftTue.Equals(ReadProperty(OriginalIsLaborShiftTueProperty)).Equals(false) || 
					    isLaborShiftWed.Equals(ReadProperty(OriginalIsLaborShiftWedProperty)).Equals(false) || 
					    isLaborShiftThu.Equals(ReadProperty(OriginalIsLaborShiftThuProperty)).Equals(false) || 
					    isLaborShiftFri.Equals(ReadProperty(OriginalIsLaborShiftFriProperty)).Equals(false) || 
					    isLaborShiftSat.Equals(ReadProperty(OriginalIsLaborShiftSatProperty)).Equals(false))
					{
						// Skipped once the description lookup has found a match. If that lookup
						// ran without a match, its description parameter is still on the command,
						// so this call carries all ten parameters, unlike CheckInsert, which sets
						// it to null.
						if (!isDuplicate)
						{
					        cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftStartTime", laborShiftStartTime));
					        cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftEndTime", laborShiftEndTime));
					        cmd.Parameters.Add(ctx.CreateParameter("@p_IsLaborShiftSun", isLaborShiftSun));
					        cmd.Parameters.Add(ctx.CreateParameter("@p_IsLaborShiftMon", isLaborShiftMon));
					        cmd.Parameters.Add(ctx.CreateParameter("@p_IsLaborShiftTue", isLaborShiftTue));
					        cmd.Parameters.Add(ctx.CreateParameter("@p_IsLaborShiftWed", isLaborShiftWed));
					        cmd.Parameters.Add(ctx.CreateParameter("@p_IsLaborShiftThu", isLaborShiftThu));
					        cmd.Parameters.Add(ctx.CreateParameter("@p_IsLaborShiftFri", isLaborShiftFri));
					        cmd.Parameters.Add(ctx.CreateParameter("@p_IsLaborShiftSat", isLaborShiftSat));
					        isDuplicate = (cmd.ExecuteScalar() != null).Equals(true);
			    		}
			    	}
				}
			}
			// Thrown from DataPortal_Update after CheckConcurrency has passed, so the update
			// command is never built.
			if (isDuplicate)
			{
				throw new DataPortalException(StringResources.EntityExist, this);
			}
		}


		/// <summary>
		/// Validates on update and delete.
		/// </summary>
		private void CheckConcurrency(Int32 laborShiftID)
		{
			// Builds a second TLLaborShift from the current row, so its checksum is computed by
			// the same Fetch path as this object's.
			TLLaborShift compareMe = null;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborShiftGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftID", laborShiftID));

					using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (rdr.Read())
						{
							compareMe = new TLLaborShift(rdr);
						}
					}
				}
			}

			// No row for the ID is reported as EntityNotExist before any checksum comparison.
			if (object.Equals(compareMe, null))
			{
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLLaborShift"), this);
			}

            // This object's Crc32 was last set at fetch or save and does not change with edits, so
            // it stands for the row as this object last saw it. Example: two users load the same
            // shift and the first one saves a change. The re-read copy's checksum then differs
            // from the one the second user's object holds, and that user's update or delete throws
            // ConcurrencyException.
            if (ReadProperty(Crc32Property).Equals(compareMe.Crc32).Equals(false))
			{
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLLaborShift"), this);
			}
		}
		#endregion // Private methods
	}
}
