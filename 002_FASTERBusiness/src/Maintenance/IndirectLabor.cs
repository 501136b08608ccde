/*
 * Defines a CSLA business object that loads, validates and saves one row through the
 * Maint.IndirectLabor stored procedures, with static factory methods and a Save override that
 * check permissions before each data portal call. Date fields are stored in the form returned by
 * Function.ToUtc, and their public getters convert them back through Function.ToLocalTime. Fetch
 * loads a row, records the original repair, technician and transaction date, derives the end time
 * and stores a checksum. Insert and Update first reject duplicates and, when CheckWarning is set,
 * time conflicts; they then recompute the shift fields and the regular/overtime split before
 * writing. Update and Delete re-read the row and compare checksums so that a stale copy is
 * rejected.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Security;
using System.Runtime.Serialization;
using System.Linq.Expressions;

using Csla;

using FASTER.Application;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Application.TableLookup;

namespace FASTER.Business.Maintenance
{
	/// <summary>
	/// Serializable so the data portal can move instances between client and server. Every
	/// persisted field is a registered PropertyInfo, so LoadProperty and ReadProperty can bypass
	/// rules and authorization inside the data portal methods.
	/// </summary>
	[Serializable()]
	public class IndirectLabor : DeadlockRetryBusinessBase<IndirectLabor>
	{
		#region Private Members

		private static int _forceInit = 0;

		#region Data Fields

		#region IndirectLaborID

		private static readonly PropertyInfo<int> IndirectLaborIDProperty = RegisterProperty<int>(typeof(IndirectLabor), new PropertyInfo<int>("IndirectLaborID", "Indirect Labor ID"));

		public int IndirectLaborID
		{
			get { return GetProperty(IndirectLaborIDProperty); }
		}

		#endregion //IndirectLaborID

		#region IndirectRepairID

		private static readonly PropertyInfo<int> IndirectRepairIDProperty = RegisterProperty<int>(typeof(IndirectLabor), new PropertyInfo<int>("IndirectRepairID", "Indirect Repair ID"));

		public int IndirectRepairID
		{
			get { return GetProperty(IndirectRepairIDProperty); }
			set { SetProperty(IndirectRepairIDProperty, value); }
		}

		#endregion //IndirectRepairID

		#region TransactionDate

		/// <summary>
		/// Holds the value after ToUtc. ReadProperty returns this stored form, and that form is
		/// what is sent to the stored procedures and used in the checks that read fields directly.
		/// </summary>
		private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(typeof(IndirectLabor), new PropertyInfo<DateTime>("TransactionDate", "Transaction Date"));

		/// <summary>
		/// The setter and getter convert in opposite directions, so a value that is set and read
		/// back goes through ToUtc and then ToLocalTime.
		/// </summary>
		public DateTime TransactionDate
		{
			get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(TransactionDateProperty)); }
			set { SetProperty(TransactionDateProperty, FASTER.Application.Common.Function.ToUtc(value)); }
		}

		#endregion //TransactionDate

		#region TechnicianID

		private static readonly PropertyInfo<int> TechnicianIDProperty = RegisterProperty<int>(typeof(IndirectLabor), new PropertyInfo<int>("TechnicianID", "Technician ID"));

		public int TechnicianID
		{
			get { return GetProperty(TechnicianIDProperty); }
			set { SetProperty(TechnicianIDProperty, value); }
		}

		#endregion //TechnicianID

		#region LaborShiftID

		private static readonly PropertyInfo<int> LaborShiftIDProperty = RegisterProperty<int>(typeof(IndirectLabor), new PropertyInfo<int>("LaborShiftID", "Labor Shift ID"));

		public int LaborShiftID
		{
			get { return GetProperty(LaborShiftIDProperty); }
			set { SetProperty(LaborShiftIDProperty, value); }
		}

		#endregion //LaborShiftID

		#region LaborShiftStartTime

		/// <summary>
		/// Overwritten from the labor shift lookup in SetIndirectLaborValues on every insert and
		/// update, so any value a caller sets here is replaced before the write.
		/// </summary>
		private static readonly PropertyInfo<DateTime> LaborShiftStartTimeProperty = RegisterProperty<DateTime>(typeof(IndirectLabor), new PropertyInfo<DateTime>("LaborShiftStartTime", "Labor Shift Start Time"));

		public DateTime LaborShiftStartTime
		{
			get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(LaborShiftStartTimeProperty)); }
			set { SetProperty(LaborShiftStartTimeProperty, FASTER.Application.Common.Function.ToUtc(value)); }
		}

		#endregion //LaborShiftStartTime

		#region LaborShiftEndTime

		private static readonly PropertyInfo<DateTime> LaborShiftEndTimeProperty = RegisterProperty<DateTime>(typeof(IndirectLabor), new PropertyInfo<DateTime>("LaborShiftEndTime", "Labor Shift End Time"));

		public DateTime LaborShiftEndTime
		{
			get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(LaborShiftEndTimeProperty)); }
			set { SetProperty(LaborShiftEndTimeProperty, FASTER.Application.Common.Function.ToUtc(value)); }
		}

		#endregion //LaborShiftEndTime

		#region LaborShiftBitMask

		/// <summary>
		/// Recomputed by BussinessInfoHelper.CalculateLaborShiftBitMask from the shift in
		/// SetIndirectLaborValues, and persisted as a plain integer.
		/// </summary>
		private static readonly PropertyInfo<int> LaborShiftBitMaskProperty = RegisterProperty<int>(typeof(IndirectLabor), new PropertyInfo<int>("LaborShiftBitMask", "Labor Shift Bit Mask"));

		public int LaborShiftBitMask
		{
			get { return GetProperty(LaborShiftBitMaskProperty); }
			set { SetProperty(LaborShiftBitMaskProperty, value); }
		}

		#endregion //LaborShiftBitMask

		#region MaintShopID

		private static readonly PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>(typeof(IndirectLabor), new PropertyInfo<int>("MaintShopID", "Maint Shop ID"));

		public int MaintShopID
		{
			get { return GetProperty(MaintShopIDProperty); }
			set { SetProperty(MaintShopIDProperty, value); }
		}

		#endregion //MaintShopID

		#region Hours

		private static readonly PropertyInfo<decimal> HoursProperty = RegisterProperty<decimal>(typeof(IndirectLabor), new PropertyInfo<decimal>("Hours", "Hours"));

		/// <summary>
		/// Both accessors round to 5 decimal places. For example, setting 1.234567 stores 1.23457.
		/// LoadProperty skips this rounding, so values from the reader or computed in
		/// SetIndirectLaborValues are stored as they are.
		/// </summary>
		public decimal Hours
		{
			get { return Math.Round(GetProperty(HoursProperty), 5); }
			set { SetProperty(HoursProperty, Math.Round(value, 5)); }
		}

		#endregion //Hours

		#region OvertimeHours

		/// <summary>
		/// On update this field is reset to 0 before SetIndirectLaborValues runs, so on that path
		/// its value is recomputed rather than kept from the fetched row.
		/// </summary>
		private static readonly PropertyInfo<decimal> OvertimeHoursProperty = RegisterProperty<decimal>(typeof(IndirectLabor), new PropertyInfo<decimal>("OvertimeHours", "Overtime Hours"));

		public decimal OvertimeHours
		{
			get { return Math.Round(GetProperty(OvertimeHoursProperty), 5); }
			set { SetProperty(OvertimeHoursProperty, Math.Round(value, 5)); }
		}

		#endregion //OvertimeHours

		#region LaborRateID

		private static readonly PropertyInfo<int> LaborRateIDProperty = RegisterProperty<int>(typeof(IndirectLabor), new PropertyInfo<int>("LaborRateID", "Labor Rate ID"));

		public int LaborRateID
		{
			get { return GetProperty(LaborRateIDProperty); }
			set { SetProperty(LaborRateIDProperty, value); }
		}

		#endregion //LaborRateID

		#region HourlyRate

		private static readonly PropertyInfo<decimal> HourlyRateProperty = RegisterProperty<decimal>(typeof(IndirectLabor), new PropertyInfo<decimal>("HourlyRate", "Hourly Rate"));

		public decimal HourlyRate
		{
			get { return GetProperty(HourlyRateProperty); }
			set { SetProperty(HourlyRateProperty, value); }
		}

		#endregion //HourlyRate

        #region OvertimeMultiplier

        /// <summary>
        /// Nullable because Fetch reads it with GetNullableDecimal. It is overwritten from
        /// IndirectLaborOvertimeMultiplier only when overtime hours end up above zero.
        /// </summary>
        private static readonly PropertyInfo<decimal?> OvertimeMultiplierProperty = RegisterProperty<decimal?>(typeof(IndirectLabor), new PropertyInfo<decimal?>("OvertimeMultiplier", "Overtime Multiplier"));

        public decimal? OvertimeMultiplier
        {
            get { return GetProperty(OvertimeMultiplierProperty); }
            set { SetProperty(OvertimeMultiplierProperty, value); }
        }

        #endregion //OvertimeMultiplier
        #region ChargeOvertime

        /// <summary>
        /// Compared against the ChargeOvertimeOptions values BasedOnShift, AllHoursAsOvertime and
        /// NoHoursAsOvertime; any other value leaves Hours and OvertimeHours as they are.
        /// </summary>
        private static readonly PropertyInfo<int> ChargeOvertimeProperty = RegisterProperty<int>(typeof(IndirectLabor), new PropertyInfo<int>("ChargeOvertime", "Charge Overtime"));

		public int ChargeOvertime
		{
			get { return GetProperty(ChargeOvertimeProperty); }
			set { SetProperty(ChargeOvertimeProperty, value); }
		}

		#endregion //ChargeOvertime

		#region CreatedDate

		private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(IndirectLabor), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));

		public DateTime CreatedDate
		{
			get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
		}

		#endregion //CreatedDate

		#region CreatedUserID

		private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(IndirectLabor), new PropertyInfo<int>("CreatedUserID", "Created User ID"));

		public int CreatedUserID
		{
			get { return GetProperty(CreatedUserIDProperty); }
		}

		#endregion //CreatedUserID

		#region ModifiedDate

		private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(IndirectLabor), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));

		public DateTime ModifiedDate
		{
			get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
		}

		#endregion //ModifiedDate

		#region ModifiedUserID

		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(IndirectLabor), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));

		public int ModifiedUserID
		{
			get { return GetProperty(ModifiedUserIDProperty); }
		}

		#endregion //ModifiedUserID

		#region IsObsolete

		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(IndirectLabor), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
			set { SetProperty(IsObsoleteProperty, value); }
		}

		#endregion //IsObsolete

		#region IsExternalHours

		/// <summary>
		/// When true, SetIndirectLaborValues leaves Hours and OvertimeHours untouched. It is
		/// neither loaded in Fetch nor sent to the database.
		/// </summary>
		private static readonly PropertyInfo<bool> IsExternalHoursProperty = RegisterProperty<bool>(typeof(IndirectLabor), new PropertyInfo<bool>("IsExternalHours", "Is External Hours"));

		public bool IsExternalHours
		{
			get { return GetProperty(IsExternalHoursProperty); }
			set { SetProperty(IsExternalHoursProperty, value); }
		}

		#endregion //IsExternalHours

		#region IsExternalValues

		/// <summary>
		/// When true, SetIndirectLaborValues does not copy IndirectLaborOvertimeMultiplier into
		/// OvertimeMultiplier. It is not persisted.
		/// </summary>
		private static readonly PropertyInfo<bool> IsExternalValuesProperty = RegisterProperty<bool>(typeof(IndirectLabor), new PropertyInfo<bool>("IsExternalValues", "Is External Values"));

		public bool IsExternalValues
		{
			get { return GetProperty(IsExternalValuesProperty); }
			set { SetProperty(IsExternalValuesProperty, value); }
		}

		#endregion //IsExternalValues

		#region IndirectLaborOvertimeMultiplier

		/// <summary>
		/// Used only as the source value copied into OvertimeMultiplier when overtime hours are
		/// positive. It is not read from or written to the database.
		/// </summary>
		private static readonly PropertyInfo<decimal> IndirectLaborOvertimeMultiplierProperty = RegisterProperty<decimal>(typeof(IndirectLabor), new PropertyInfo<decimal>("IndirectLaborOvertimeMultiplier", "Indirect Labor Overtime Multiplier"));

		public decimal IndirectLaborOvertimeMultiplier
		{
			get { return GetProperty(IndirectLaborOvertimeMultiplierProperty); }
			set { SetProperty(IndirectLaborOvertimeMultiplierProperty, value); }
		}

        #endregion //IndirectLaborOvertimeMultiplier

        #region IndirectLaborEndDateTime

        /// <summary>
        /// Not a database column. Fetch derives it from the transaction date plus all hours, and
        /// the duplicate, conflict and overtime calculations use it as the end of the worked
        /// interval.
        /// </summary>
        private static readonly PropertyInfo<DateTime> IndirectLaborEndDateTimeProperty = RegisterProperty<DateTime>(typeof(IndirectLabor), new PropertyInfo<DateTime>("IndirectLaborEndDateTime", "Indirect Labor End Date Time"));

        public DateTime IndirectLaborEndDateTime
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(IndirectLaborEndDateTimeProperty)); }
            set { SetProperty(IndirectLaborEndDateTimeProperty, FASTER.Application.Common.Function.ToUtc(value)); }
        }

		#endregion //IndirectLaborEndDateTime

		#region OriginalIndirectRepairID

		/// <summary>
		/// Snapshot of IndirectRepairID taken after each fetch, insert and update. CheckUpdate
		/// compares against it to decide whether the duplicate check must run again.
		/// </summary>
		private static readonly PropertyInfo<int> OriginalIndirectRepairIDProperty = RegisterProperty<int>(typeof(IndirectLabor), new PropertyInfo<int>("OriginalIndirectRepairID", "Original Indirect Repair ID"));

        public int OriginalIndirectRepairID
        {
            get { return GetProperty(OriginalIndirectRepairIDProperty); }
        }

        #endregion //OriginalIndirectRepairID

		#region OriginalTransactionDate

		private static readonly PropertyInfo<DateTime> OriginalTransactionDateProperty = RegisterProperty<DateTime>(typeof(IndirectLabor), new PropertyInfo<DateTime>("OriginalTransactionDate", "Original Transaction Date"));

        public DateTime OriginalTransactionDate
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(OriginalTransactionDateProperty)); }
        }

        #endregion //OriginalTransactionDate

		#region OriginalTechnicianID

		private static readonly PropertyInfo<int> OriginalTechnicianIDProperty = RegisterProperty<int>(typeof(IndirectLabor), new PropertyInfo<int>("OriginalTechnicianID", "Original Technician ID"));

        public int OriginalTechnicianID
        {
            get { return GetProperty(OriginalTechnicianIDProperty); }
        }

        #endregion //OriginalTechnicianID

        #region Crc32

        /// <summary>
        /// Holds Function.GetChecksum of the field manager, taken as the last step of Fetch, Insert
        /// and Update. CheckConcurrency compares it with a freshly read copy.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(IndirectLabor), new PropertyInfo<uint>("Crc32", "Checksum"));

		public uint Crc32
		{
			get { return GetProperty(Crc32Property); }
		}

		#endregion //Crc32

		#endregion //Data Fields

		#region Business Rules

		/// <summary>
		/// The defaults make a new object invalid. All five ID fields start at 0 and must be at
		/// least 1, and Hours must lie between 0 and 9999999.9999, so every ID has to be assigned
		/// before the object becomes valid.
		/// </summary>
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();
			BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<System.Int32>(IndirectRepairIDProperty, 1));
			BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<System.Int32>(TechnicianIDProperty, 1));
			BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<System.Int32>(MaintShopIDProperty, 1));
			BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<System.Int32>(LaborShiftIDProperty, 1));
			BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<System.Int32>(LaborRateIDProperty, 1));
			BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<System.Decimal>(HoursProperty, 0));
			BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<System.Decimal>(HoursProperty, 9999999.9999m));
		}

		#endregion //Business Rules

		#endregion //Private Members

		#region Constructor
		/// <summary>
		/// Only resets the static counter. It calls no base implementation after deserialization.
		/// </summary>
		protected override void OnDeserialized(StreamingContext context)
		{
			IndirectLabor._forceInit = 0;
		}

		private IndirectLabor()
		{
			IndirectLabor._forceInit = 0;
		}

		/// <summary>
		/// Used by CheckConcurrency. MarkOld comes before Fetch so the instance counts as an
		/// existing, unchanged row, and Fetch gives it its own Crc32 to compare against.
		/// </summary>
		internal IndirectLabor(NullableDataReader rdr) :
			base()
		{
			MarkOld();
			this.Fetch(rdr);
		}

		#endregion //Constructor

		#region Authorization

		/// <summary>
		/// Each Can* method is a single MaintenancePermission.Check. The static factories and Save
		/// call them before touching the data portal.
		/// </summary>
		public static bool CanAddObject()
		{
			return FASTER.Application.Security.MaintenancePermission.Check(FASTER.Application.Security.MaintenancePerm.IndirectLabor_Add);
		}

		public static bool CanGetObject()
		{
			return FASTER.Application.Security.MaintenancePermission.Check(FASTER.Application.Security.MaintenancePerm.IndirectLabor_View);
		}

		public static bool CanDeleteObject()
		{
			return FASTER.Application.Security.MaintenancePermission.Check(FASTER.Application.Security.MaintenancePerm.IndirectLabor_Delete);
		}

		/// <summary>
		/// Checks the IndirectLabor_Add permission, the same one CanAddObject checks. There is no
		/// separate update permission here.
		/// </summary>
		public static bool CanEditObject()
		{
			return FASTER.Application.Security.MaintenancePermission.Check(FASTER.Application.Security.MaintenancePerm.IndirectLabor_Add);
		}

		#endregion //Authorization

		#region Factory Methods

        /// <summary>
        /// Not loaded in Fetch or sent in SetParameters, so it is a per-save switch set by the
        /// caller. When it is true, Insert and Update run the time-conflict check.
        /// </summary>
        public static readonly PropertyInfo<bool> CheckWarningProperty = RegisterProperty<bool>(c => c.CheckWarning);

        public bool CheckWarning
        {
            get { return GetProperty(CheckWarningProperty); }
            set { SetProperty(CheckWarningProperty, value); }
        }

        /// <summary>
        /// Throws SecurityException without an Add permission. Otherwise DataPortal_Create runs
        /// locally and fills CreatedUserID.
        /// </summary>
        public static IndirectLabor NewIndirectLabor()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IndirectLabor"));

            return DataPortal.Create<IndirectLabor>();
        }

        /// <summary>
        /// Child variant for use inside a parent object. Child_Create performs the same setup as
        /// DataPortal_Create.
        /// </summary>
        public static IndirectLabor NewChildIndirectLabor()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IndirectLabor"));

            return DataPortal.CreateChild<IndirectLabor>();
        }

        /// <summary>
        /// Throws SecurityException without the View permission. DataPortal_Fetch throws when no
        /// row matches the ID.
        /// </summary>
        public static IndirectLabor Get(int indirectLaborID)
		{
			if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IndirectLabor"));

            return DataPortal.Fetch<IndirectLabor>(indirectLaborID);
		}

		/// <summary>
		/// Checks in order: delete permission if the object is marked deleted, add permission if it
		/// is new, then CanEditObject for every save, deletes included. Any failure throws
		/// SecurityException before base.Save is reached.
		/// </summary>
		public new IndirectLabor Save()
		{
			if (base.IsDeleted && !CanDeleteObject()) { throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "IndirectLabor")); }
			if (base.IsNew && !CanAddObject()) { throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IndirectLabor")); }
			if (!CanEditObject()) { throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "IndirectLabor")); }

			return base.Save();
		}

		/// <summary>
		/// Marked Obsolete with error set to true, so any call to it fails to compile. Deletion
		/// goes through marking the object deleted and saving it, which reaches
		/// DataPortal_DeleteSelf.
		/// </summary>
		[Obsolete("Invoke Delete_Self() instead", true)]
		public static void DeleteIndirectLabor(int indirectLaborID)
		{
			if (!CanDeleteObject()) { throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "IndirectLabor")); }

			SingleCriteria<IndirectLabor, int> criteria = new SingleCriteria<IndirectLabor, int>(indirectLaborID);
			DataPortal.Delete<IndirectLabor>(criteria);
		}

		#endregion //Factory Methods

		#region DataPortal Methods

		#region Create

		/// <summary>
		/// RunLocal keeps creation on the client, since no database call is needed.
		/// CheckObjectRules runs the MinValue rules right away so the new object reports its zero
		/// IDs as broken.
		/// </summary>
		[RunLocal()]
        protected override void DataPortal_Create()
        {			
			this.CheckObjectRules();
			// Casts the current identity to ZENNOTIAIdentity, so creation requires a principal of
			// that type. The user id is kept and sent as @p_CreatedUserID on insert.
			this.LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
        }

		[RunLocal()]
		protected override void Child_Create()
		{
			this.CheckObjectRules();
			this.LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
		}

		#endregion //Create

		#region Fetch

		/// <summary>
		/// Reads a single row through Maint.IndirectLaborGet. When the reader returns no row, it
		/// throws DataPortalException with the IndirectLaborGet message instead of returning an
		/// empty object.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{			
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
			using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint" + "." + "IndirectLaborGet"))
			{

				cmd.Parameters.Add(ctx.CreateParameter("@p_IndirectLaborID",criteria));

				using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(enableDeadlockRetry: true)))
				{
					if (rdr.Read())
					{					
						this.Fetch(rdr);						
					}
					else
						throw new DataPortalException(ExceptionResources.IndirectLaborGet, this);
				}
			}
			}
		}

		/// <summary>
		/// The order matters: the Original* snapshots, the end time and the checksum are derived
		/// from values already loaded above, so the checksum must stay the last step.
		/// </summary>
		private void Fetch (NullableDataReader rdr)
		{
			this.LoadProperty(IndirectLaborIDProperty, rdr.GetInt32("IndirectLaborID"));
			this.LoadProperty(IndirectRepairIDProperty, rdr.GetInt32("IndirectRepairID"));
			this.LoadProperty(TransactionDateProperty, rdr.GetDateTime("TransactionDate"));
			this.LoadProperty(TechnicianIDProperty, rdr.GetInt32("TechnicianID"));
			this.LoadProperty(LaborShiftIDProperty, rdr.GetInt32("LaborShiftID"));
			this.LoadProperty(LaborShiftStartTimeProperty, rdr.GetDateTime("LaborShiftStartTime"));
			this.LoadProperty(LaborShiftEndTimeProperty, rdr.GetDateTime("LaborShiftEndTime"));
			this.LoadProperty(LaborShiftBitMaskProperty, rdr.GetInt32("LaborShiftBitMask"));
			this.LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
			this.LoadProperty(HoursProperty, rdr.GetDecimal("Hours"));
			this.LoadProperty(OvertimeHoursProperty, rdr.GetDecimal("OvertimeHours"));
			this.LoadProperty(LaborRateIDProperty, rdr.GetInt32("LaborRateID"));
            this.LoadProperty(OvertimeMultiplierProperty, rdr.GetNullableDecimal("OvertimeMultiplier"));
            this.LoadProperty(HourlyRateProperty, rdr.GetDecimal("HourlyRate"));
			this.LoadProperty(ChargeOvertimeProperty, rdr.GetInt32("ChargeOvertime"));
			this.LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
			this.LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
			this.LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
			this.LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
			this.LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
			// These three snapshots are the baseline CheckUpdate compares against. They are
			// refreshed after every successful insert or update.
			this.LoadProperty(OriginalIndirectRepairIDProperty, this.ReadProperty(IndirectRepairIDProperty));
			this.LoadProperty(OriginalTransactionDateProperty, this.ReadProperty(TransactionDateProperty));
			this.LoadProperty(OriginalTechnicianIDProperty, this.ReadProperty(TechnicianIDProperty));
			// Adds regular and overtime hours to the stored transaction date. For example, 08:00
			// with 7.5 hours and 1.5 overtime hours gives an end time of 17:00.
			this.LoadProperty(IndirectLaborEndDateTimeProperty, this.ReadProperty(TransactionDateProperty).AddHours(Convert.ToDouble(this.ReadProperty(HoursProperty) + this.ReadProperty(OvertimeHoursProperty))));
			// Computed after every field is loaded, so both this object and the copy built in
			// CheckConcurrency take their checksums over the same set of loaded values.
			this.LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
		}

		#endregion //Fetch

		#region Save

		/// <summary>
		/// Shared by insert and update. It stamps ModifiedUserID from the current identity first,
		/// so the parameter below sends the saving user and not the fetched value.
		/// </summary>
		private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			this.LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

			// Output parameter. The stored procedure returns the modification time, which Insert
			// and Update read back into ModifiedDate after executing.
			cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IndirectRepairID", this.ReadProperty(IndirectRepairIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionDate", this.ReadProperty(TransactionDateProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", this.ReadProperty(TechnicianIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftID", this.ReadProperty(LaborShiftIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftStartTime", this.ReadProperty(LaborShiftStartTimeProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftEndTime", this.ReadProperty(LaborShiftEndTimeProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_LaborShiftBitMask", this.ReadProperty(LaborShiftBitMaskProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopID", this.ReadProperty(MaintShopIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_Hours", this.ReadProperty(HoursProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_OvertimeHours", this.ReadProperty(OvertimeHoursProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_LaborRateID", this.ReadProperty(LaborRateIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_HourlyRate", this.ReadProperty(HourlyRateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OvertimeMultiplier", this.ReadProperty(OvertimeMultiplierProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ChargeOvertime", this.ReadProperty(ChargeOvertimeProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", this.ReadProperty(ModifiedUserIDProperty)));
		}

		/// <summary>
		/// TransactionScope runs the checks, the recalculation and the insert in one ambient
		/// transaction. The order is duplicate check, optional conflict check, recomputing hours
		/// and shift fields, then the write.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// Uses the stored values from ReadProperty. When the check procedure returns any
				// value, CheckInsert throws EntityExist and nothing is written.
				CheckInsert(this.ReadProperty(IndirectRepairIDProperty), this.ReadProperty(TechnicianIDProperty), this.ReadProperty(TransactionDateProperty), this.ReadProperty(IndirectLaborEndDateTimeProperty));
                if (CheckWarning)
                    CheckIndirectLaborConflictsWithOthertransaction();
                // Must run before SetParameters so the recomputed shift times, bit mask, hours and
                // multiplier are the values sent to the procedure.
                SetIndirectLaborValues();
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint" + "." + "IndirectLaborInsert"))
				{
					SetParameters(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_IndirectLaborID", DbType.Int32));
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", this.ReadProperty(CreatedUserIDProperty)));
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
        			// Wraps the call in BypassPropertyChecks, and Function.CheckRowsAffected
        			// receives the affected-row count together with the IndirectLaborNew message.
        			using (BypassPropertyChecks)
        			{
        				Function.CheckRowsAffected(cmd.ExecuteNonQuery(this.EnableDeadlockRetry), true, ExceptionResources.IndirectLaborNew, this);
        			}
        			// The new ID and timestamps exist only after ExecuteNonQuery, so they are read
        			// from the output parameters here. The Original* snapshots and the checksum
        			// are then reset to match the saved state.
        			this.LoadProperty(IndirectLaborIDProperty, (int)cmd.Parameters["@p_IndirectLaborID"].Value);
					this.LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
					this.LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
					this.LoadProperty(OriginalIndirectRepairIDProperty, this.ReadProperty(IndirectRepairIDProperty));
					this.LoadProperty(OriginalTransactionDateProperty, this.ReadProperty(TransactionDateProperty));
					this.LoadProperty(OriginalTechnicianIDProperty, this.ReadProperty(TechnicianIDProperty));
					this.LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
				}
			}
        }

		/// <summary>
		/// Runs in one TransactionScope. It checks concurrency first, then duplicates only if the
		/// key fields changed, then the optional conflict check, then the recalculation and the
		/// write.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
			Logger.Info("Indirect Labor DataPortal_Update");
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// Runs before any field is altered below. Any mismatch between the stored checksum
				// and the current database row throws ConcurrencyException.
				CheckConcurrency(this.ReadProperty(IndirectLaborIDProperty));
				CheckUpdate(this.ReadProperty(IndirectRepairIDProperty), this.ReadProperty(TechnicianIDProperty), this.ReadProperty(TransactionDateProperty));
                if (CheckWarning)
                    CheckIndirectLaborConflictsWithOthertransaction();
                // Zeroes overtime so SetIndirectLaborValues starts from the regular hours. In the
                // BasedOnShift case with no overtime found, and when IsExternalHours is true,
                // overtime is saved as 0.
                LoadProperty(OvertimeHoursProperty, 0m);
                SetIndirectLaborValues();
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint" + "." + "IndirectLaborUpdate"))
				{
					// Unlike insert, update sends the row ID and IsObsolete as inputs in addition
					// to the shared parameters.
					cmd.Parameters.Add(ctx.CreateParameter("@p_IndirectLaborID", this.ReadProperty(IndirectLaborIDProperty)));
					cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", this.ReadProperty(IsObsoleteProperty)));

					SetParameters(ctx, cmd);

        			using (BypassPropertyChecks)
        			{
        				Function.CheckRowsAffected(cmd.ExecuteNonQuery(this.EnableDeadlockRetry), true, ExceptionResources.IndirectLaborUpdate, this);
        			}

					// After the write, ModifiedDate, the Original* snapshots and the checksum are
					// refreshed so a later save of this same instance passes CheckConcurrency.
					this.LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
					this.LoadProperty(OriginalIndirectRepairIDProperty, this.ReadProperty(IndirectRepairIDProperty));
					this.LoadProperty(OriginalTransactionDateProperty, this.ReadProperty(TransactionDateProperty));
					this.LoadProperty(OriginalTechnicianIDProperty, this.ReadProperty(TechnicianIDProperty));
					this.LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
				}
			}
        }

        /// <summary>
        /// Reached when a deleted-marked object is saved. It deletes by this object's own ID.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
			Logger.Info("IndirectLabor DataPortal_DeleteSelf");
            DataPortal_Delete(this.ReadProperty(IndirectLaborIDProperty));
        }

		/// <summary>
		/// CheckConcurrency uses this instance's Crc32, so the delete succeeds only when the row
		/// still matches the checksum held in memory.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
        protected void DataPortal_Delete(int criteria)
        {
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
			CheckConcurrency(criteria);
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint" + "." + "IndirectLaborDelete"))
            {
				cmd.Parameters.Add(ctx.CreateParameter("@p_IndirectLaborID",criteria));

    			using(BypassPropertyChecks)
    			{
    				Function.CheckRowsAffected(cmd.ExecuteNonQuery(this.EnableDeadlockRetry), true, ExceptionResources.IndirectLaborDelete, this);
    			}
			}
			}
		}

		/// <summary>
		/// Calls Maint.IndirectLaborCheck with the repair, technician and time range. A non-null
		/// scalar result means a matching row exists, and the method throws EntityExist; a null
		/// result lets the save continue.
		/// </summary>
		private void CheckInsert(int indirectRepairID, int technicianID, DateTime transactionDate, DateTime indirectLaborEndDateTime)
        {
            bool exist = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint" + "." + "IndirectLaborCheck"))
            {
				cmd.Parameters.Add(ctx.CreateParameter("@p_IndirectRepairID", indirectRepairID));
				cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", technicianID));
				cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionDate", transactionDate));
				cmd.Parameters.Add(ctx.CreateParameter("@p_IndirectLaborEndDateTime", indirectLaborEndDateTime));

				exist = (cmd.ExecuteScalar() != null ? true : false);
            }
			}

            if (exist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }
        /// <summary>
        /// Passes a one-item technician list plus this record's ID, and the TransactionDate and
        /// IndirectLaborEndDateTime public getters, which are the ToLocalTime forms. Any returned
        /// item throws TransactionTimeConflictsWarning.
        /// </summary>
        private void CheckIndirectLaborConflictsWithOthertransaction()
        {
            var conflicts = FASTER.BusinessInfo.Maintenance.IndirectLaborInfo.IndirectLaborIsExists(new List<int>
            {
                TechnicianID
            },
                IndirectLaborID,
                 TransactionDate,
                 IndirectLaborEndDateTime, null);
            if (conflicts.Count > 0)
                throw new DataPortalException(StringResources.TransactionTimeConflictsWarning, this);
        }
        /// <summary>
        /// Skips the duplicate query for updates that keep the same repair, technician and
        /// transaction date, since that combination was already accepted when the row was saved.
        /// </summary>
        private void CheckUpdate(int indirectRepairID, int technicianID, DateTime transactionDate)
		{
			ChangeState ch1 = Function.GetChangeState(this.ReadProperty(OriginalIndirectRepairIDProperty), indirectRepairID, this.ReadProperty(OriginalTechnicianIDProperty), technicianID);

			ChangeState ch2 = Function.GetChangeState(this.ReadProperty(OriginalTransactionDateProperty), transactionDate);


			// Both comparisons must report NotChanged to skip the check. A change in any one of
			// the three fields reruns CheckInsert with the current end time.
			if (ch1.Equals(ChangeState.NotChanged) && ch2.Equals(ChangeState.NotChanged))
				return;

			CheckInsert(indirectRepairID, technicianID, transactionDate, this.ReadProperty(IndirectLaborEndDateTimeProperty));
		}

		/// <summary>
		/// Child save path; it runs the same insert logic as a root insert.
		/// </summary>
		private void Child_Insert()
		{
			DataPortal_Insert();
		}

		/// <summary>
		/// Re-reads the row through the same procedure as DataPortal_Fetch. A missing row throws
		/// EntityNotExist, and a different checksum throws ConcurrencyException.
		/// </summary>
		private void CheckConcurrency(int indirectLaborID)
		{
			IndirectLabor current = null;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
			using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint" + "." + "IndirectLaborGet"))
			{

				cmd.Parameters.Add(ctx.CreateParameter("@p_IndirectLaborID",indirectLaborID));

				using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(enableDeadlockRetry: true)))
				{
					if (rdr.Read())
					{					
						// The internal constructor runs Fetch, so current.Crc32 is computed
						// exactly as this object's was when it was loaded or last saved.
						current = new IndirectLabor(rdr);						
					}
				}
			}
			}
			
			if (Object.Equals(current, null))
				throw new DataPortalException(String.Format(StringResources.EntityNotExist, "IndirectLabor"), this);

			if (this.ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
				throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "IndirectLabor"), this);
        }

        /// <summary>
        /// Public, and called by Insert and Update after validation. It reloads shift data by
        /// LaborShiftID and rewrites shift times, bit mask, the regular/overtime split and the
        /// multiplier using LoadProperty, which skips the rounding and rules of the property
        /// setters.
        /// </summary>
        public void SetIndirectLaborValues()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Looks up the shift by its ID. Start and end times are run through Function.ToUtc
                // before storing, like values given to the date setters.
                TLLaborShiftInfo laborShift = TLLaborShiftInfo.GetInfo(this.ReadProperty(LaborShiftIDProperty));

                LoadProperty(LaborShiftStartTimeProperty, Function.ToUtc(laborShift.LaborShiftStartTime));
                LoadProperty(LaborShiftEndTimeProperty, Function.ToUtc(laborShift.LaborShiftEndTime));
                LoadProperty(LaborShiftBitMaskProperty, FASTER.BusinessInfo.Helper.BussinessInfoHelper.CalculateLaborShiftBitMask(laborShift));

                // The split between regular and overtime hours below applies only when hours are
                // not marked external.
                if (!IsExternalHours)
                {
                    // BasedOnShift: a shift that does not charge overtime gets zero overtime.
                    // Otherwise the hours inside the shift are measured and everything past them
                    // in the interval becomes overtime.
                    if (ChargeOvertime == (int)ChargeOvertimeOptions.BasedOnShift)
                    {
                        if (!laborShift.IsLaborShiftChargeOverTime)
                            LoadProperty(OvertimeHoursProperty, 0);
                        else
                        {
                            double standardHours = 0;
                            double overtimeHours = 0;
                            // Standard hours come from CalcLaborHours over the shift and interval.
                            // Overtime is the full interval length from CalculateHours minus those
                            // standard hours.
                            standardHours = BusinessInfo.Helper.BussinessInfoHelper.CalcLaborHours(laborShift, TransactionDate, IndirectLaborEndDateTime, true);
                            overtimeHours = Convert.ToDouble(BusinessInfo.Helper.BussinessInfoHelper.CalculateHours(TransactionDate, IndirectLaborEndDateTime) - Convert.ToDecimal(standardHours));
                            // If no time falls in the shift, the whole interval becomes overtime.
                            // For example, 19:00–21:00 outside an 08:00–17:00 shift gives 2
                            // overtime hours and 0 regular hours.
                            if (standardHours == 0)
                            {
                                LoadProperty(OvertimeHoursProperty, Convert.ToDecimal(overtimeHours));
                                LoadProperty(HoursProperty, 0);
                            }
                            else
                            {
                                // Subtracts overtime from the current Hours. For example, 10 hours
                                // with 8 in the shift gives overtime 2 and Hours 8. When overtime
                                // is 0, both values are left as they are.
                                if (overtimeHours != 0)
                                {
                                    LoadProperty(HoursProperty, ReadProperty(HoursProperty) - Convert.ToDecimal(overtimeHours));
                                    LoadProperty(OvertimeHoursProperty, Convert.ToDecimal(overtimeHours));
                                }
                            }
                        }
                    }
                    else if (ChargeOvertime == (int)ChargeOvertimeOptions.AllHoursAsOvertime)
                    {
                        // AllHoursAsOvertime moves the whole regular amount into overtime. For
                        // example, Hours 6 becomes OvertimeHours 6 and Hours 0.
                        LoadProperty(OvertimeHoursProperty, ReadProperty(HoursProperty));
                        LoadProperty(HoursProperty, 0);
                    }
                    else if (ChargeOvertime == (int)ChargeOvertimeOptions.NoHoursAsOvertime)
                    {
                        // NoHoursAsOvertime keeps Hours and zeroes overtime.
                        LoadProperty(OvertimeHoursProperty, 0);
                    }
                }

                // The check runs after the split, so it sees the recomputed overtime. When
                // overtime is 0, OvertimeMultiplier keeps its previous value, which may be null.
                if (!IsExternalValues)
                {
                    if (ReadProperty(OvertimeHoursProperty) > 0)
                    {
                        LoadProperty(OvertimeMultiplierProperty, ReadProperty(IndirectLaborOvertimeMultiplierProperty));
                    }
                }
            }
        }

        #endregion //Save

		#endregion //DataPortal Methods

	}
}
