/*
 * Holds one availability lookup row as an editable CSLA business object: a short code, a
 * description, a start and end time, weekday flags, holiday exclusion, obsolete, downtime tracking
 * and all-hours flags. Callers go through the static factory methods and Save. These check the
 * permission methods and then pass through DataPortal, which runs DataPortal_Create,
 * DataPortal_Fetch, DataPortal_Insert, DataPortal_Update or DataPortal_DeleteSelf. After a fetch,
 * insert or update, the current code and description are copied into the Original* properties and
 * a checksum over the fields is stored in Crc32. Update and delete re-read the stored row and
 * compare checksums to reject stale objects, and insert and update look up the code and
 * description first to refuse duplicates. Start and end times are held in UTC and converted to
 * local time only by the public getters.
 */
using System;
using Csla;
using Csla.Data;
using System.Data;
using System.Data.SqlClient;
using FASTER.Application.Common;
using System.ComponentModel.DataAnnotations;
using FASTER.Application.Security;
using System.Linq.Expressions;
using Csla.Rules;
using Csla.Rules.CommonRules;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// CSLA's data portal serializes business objects when moving them between client and server,
	/// so the type must carry this attribute.
	/// </summary>
	[Serializable]
	public class TLAvailability : BusinessBase<TLAvailability>
    {
		#region Business Methods

		/// <summary>
		/// Read-only to callers: it is set only by LoadProperty, from the reader in Fetch or from
		/// the insert procedure's output parameter.
		/// </summary>
		private static readonly PropertyInfo<int> AvailabilityIDProperty = RegisterProperty<int>(typeof(TLAvailability), new PropertyInfo<int>("AvailabilityID", "Availability ID"));
		public int AvailabilityID
		{
			get { return GetProperty(AvailabilityIDProperty); }
		}

		/// <summary>
		/// The short code, required and at most 4 characters under AddBusinessRules. GetIdValue
		/// reports it as the object's identity, and uniqueness checks look it up.
		/// </summary>
		private static readonly PropertyInfo<string> AvailabilityProperty = RegisterProperty<string>(typeof(TLAvailability), new PropertyInfo<string>("Availability", "Availability"));
		public string Availability
		{
			get { return GetProperty(AvailabilityProperty); }
			set { SetProperty(AvailabilityProperty, value); }
		}

		private static readonly PropertyInfo<string> AvailabilityDescProperty = RegisterProperty<string>(typeof(TLAvailability), new PropertyInfo<string>("AvailabilityDesc", "Availability Description"));
		public string AvailabilityDesc
		{
			get { return GetProperty(AvailabilityDescProperty); }
			set { SetProperty(AvailabilityDescProperty, value); }
		}

		/// <summary>
		/// Registered with the lambda overload, so it gets no separate friendly name. Unlike its
		/// neighbours, this PropertyInfo is public.
		/// </summary>
		public static readonly PropertyInfo<bool> IsAllHoursProperty = RegisterProperty<bool>(c => c.IsAllHours);
		public bool IsAllHours
		{
			get { return GetProperty(IsAllHoursProperty); }
			set { SetProperty(IsAllHoursProperty, value); }
		}

		/// <summary>
		/// Holds the UTC value. The getter converts to local time and the setter converts back, so
		/// callers see local time while ReadProperty in SetParameters sends the stored UTC value.
		/// Fetch uses LoadProperty, so the database value is stored without passing through the
		/// setter.
		/// </summary>
		private static readonly PropertyInfo<System.DateTime> StartTimeProperty = RegisterProperty<System.DateTime>(typeof(TLAvailability), new PropertyInfo<System.DateTime>("StartTime", "Start Time"));
		public System.DateTime StartTime
		{
			get { return Function.ToLocalTime(GetProperty(StartTimeProperty)); }
			set { SetProperty(StartTimeProperty, Function.ToUtc(value)); }
		}

		/// <summary>
		/// Same UTC storage and local-time getter/setter conversion as StartTime.
		/// </summary>
		private static readonly PropertyInfo<System.DateTime> EndTimeProperty = RegisterProperty<System.DateTime>(typeof(TLAvailability), new PropertyInfo<System.DateTime>("EndTime", "End Time"));
		public System.DateTime EndTime
		{
			get { return Function.ToLocalTime(GetProperty(EndTimeProperty)); }
			set { SetProperty(EndTimeProperty, Function.ToUtc(value)); }
		}

		private static readonly PropertyInfo<bool> IsAvailableSunProperty = RegisterProperty<bool>(typeof(TLAvailability), new PropertyInfo<bool>("IsAvailableSun", "Is Available Sunday"));
		public bool IsAvailableSun
		{
			get { return GetProperty(IsAvailableSunProperty); }
			set { SetProperty(IsAvailableSunProperty, value); }
		}

		private static readonly PropertyInfo<bool> IsAvailableMonProperty = RegisterProperty<bool>(typeof(TLAvailability), new PropertyInfo<bool>("IsAvailableMon", "Is Available Monday"));
		public bool IsAvailableMon
		{
			get { return GetProperty(IsAvailableMonProperty); }
			set { SetProperty(IsAvailableMonProperty, value); }
		}

		private static readonly PropertyInfo<bool> IsAvailableTueProperty = RegisterProperty<bool>(typeof(TLAvailability), new PropertyInfo<bool>("IsAvailableTue", "Is Available Tuesday"));
		public bool IsAvailableTue
		{
			get { return GetProperty(IsAvailableTueProperty); }
			set { SetProperty(IsAvailableTueProperty, value); }
		}

		private static readonly PropertyInfo<bool> IsAvailableWedProperty = RegisterProperty<bool>(typeof(TLAvailability), new PropertyInfo<bool>("IsAvailableWed", "Is Available Wednesday"));
		public bool IsAvailableWed
		{
			get { return GetProperty(IsAvailableWedProperty); }
			set { SetProperty(IsAvailableWedProperty, value); }
		}

		private static readonly PropertyInfo<bool> IsAvailableThuProperty = RegisterProperty<bool>(typeof(TLAvailability), new PropertyInfo<bool>("IsAvailableThu", "Is Available Thursday"));
		public bool IsAvailableThu
		{
			get { return GetProperty(IsAvailableThuProperty); }
			set { SetProperty(IsAvailableThuProperty, value); }
		}

		private static readonly PropertyInfo<bool> IsAvailableFriProperty = RegisterProperty<bool>(typeof(TLAvailability), new PropertyInfo<bool>("IsAvailableFri", "Is Available Friday"));
		public bool IsAvailableFri
		{
			get { return GetProperty(IsAvailableFriProperty); }
			set { SetProperty(IsAvailableFriProperty, value); }
		}

		private static readonly PropertyInfo<bool> IsAvailableSatProperty = RegisterProperty<bool>(typeof(TLAvailability), new PropertyInfo<bool>("IsAvailableSat", "Is Available Saturday"));
		public bool IsAvailableSat
		{
			get { return GetProperty(IsAvailableSatProperty); }
			set { SetProperty(IsAvailableSatProperty, value); }
		}

		private static readonly PropertyInfo<bool> IsExcludeHolidayProperty = RegisterProperty<bool>(typeof(TLAvailability), new PropertyInfo<bool>("IsExcludeHoliday", "Is Exclude Holiday"));
		public bool IsExcludeHoliday
		{
			get { return GetProperty(IsExcludeHolidayProperty); }
			set { SetProperty(IsExcludeHolidayProperty, value); }
		}

		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLAvailability), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
			set { SetProperty(IsObsoleteProperty, value); }
		}

		private static readonly PropertyInfo<bool?> DowntimeTrackProperty = RegisterProperty<bool?>(c => c.DowntimeTrack);
		public bool? DowntimeTrack
		{
			get { return GetProperty(DowntimeTrackProperty); }
			set { SetProperty(DowntimeTrackProperty, value); }
		}

		/// <summary>
		/// Snapshot of the code as last read from or written to the database. It has no setter.
		/// CheckUpdate compares it with the current code to decide which duplicate lookups to run.
		/// </summary>
		private static readonly PropertyInfo<string> OriginalAvailabilityProperty = RegisterProperty<string>(typeof(TLAvailability), new PropertyInfo<string>("OriginalAvailability", "Original Availability"));
		public string OriginalAvailability
		{
			get { return GetProperty(OriginalAvailabilityProperty); }
		}

		/// <summary>
		/// Description counterpart of OriginalAvailability, refreshed at the same points and used
		/// the same way in CheckUpdate.
		/// </summary>
		private static readonly PropertyInfo<string> OriginalAvailabilityDescProperty = RegisterProperty<string>(typeof(TLAvailability), new PropertyInfo<string>("OriginalAvailabilityDesc", "Original Availability Description"));
		public string OriginalAvailabilityDesc
		{
			get { return GetProperty(OriginalAvailabilityDescProperty); }
		}

		/// <summary>
		/// Checksum of the field values taken when the object last matched the database.
		/// CheckConcurrency compares it with a checksum computed the same way from a freshly read
		/// row.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLAvailability), new PropertyInfo<uint>("Crc32", "Checksum"));
		public uint Crc32 { get { return GetProperty(Crc32Property); } }

		/// <summary>
		/// The identity reported to CSLA is the code, not the numeric AvailabilityID.
		/// </summary>
		protected override object GetIdValue()
		{
			return ReadProperty(AvailabilityProperty);
		}
        #endregion

        #region Constructor

        /// <summary>
        /// Private so that instances come only from the factory methods and the data portal.
        /// </summary>
        private TLAvailability()
        { /* require use of factory methods */ }

        /// <summary>
        /// Builds an instance from a reader row that already exists in the database; MarkOld keeps
        /// it from being treated as new. Only CheckConcurrency uses it, to compare checksums.
        /// </summary>
        private TLAvailability(NullableDataReader dr)
        {
            this.MarkOld();
            Fetch(dr);
        }

        #endregion
        #region Business Rules

        /// <summary>
        /// A missing code or description, a code longer than 4 characters (for example "ABCDE") or
        /// a description longer than 60 breaks a rule. CSLA then marks the object invalid, and Save
        /// refuses an invalid object.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Required(AvailabilityProperty));
            BusinessRules.AddRule(new Required(AvailabilityDescProperty));
            BusinessRules.AddRule(new MaxLength(AvailabilityProperty, 4));
            BusinessRules.AddRule(new MaxLength(AvailabilityDescProperty, 60));
        }

        #endregion
        #region Authorization Rules

        /// <summary>
        /// All four permission checks return true, so the SecurityException branches in the factory
        /// methods and Save are not reached as written.
        /// </summary>
        public static bool CanAddObject()
        {
            return (true);
        }

        public static bool CanGetObject()
        {
            return (true);
        }

        public static bool CanDeleteObject()
        {
            return (true);
        }

        public static bool CanEditObject()
        {
            return (true);
        }

        #endregion


        #region Factory Methods

        /// <summary>
        /// DataPortal.Create runs DataPortal_Create, which is marked RunLocal and only evaluates
        /// rules.
        /// </summary>
        public static TLAvailability NewTLAvailability()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAvailability"));

            return DataPortal.Create<TLAvailability>();
        }

        /// <summary>
        /// Fetches by code through DataPortal_Fetch, which throws a DataPortalException when no row
        /// matches.
        /// </summary>
        public static TLAvailability Get(string availability)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAvailability"));

            return DataPortal.Fetch<TLAvailability>(availability);
        }

        /// <summary>
        /// The true argument makes any call to this method a compile error. Deletion instead goes
        /// through Delete on the object and then Save, which reaches DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(string availability)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAvailability"));

            DataPortal.Delete<TLAvailability>(new SingleCriteria<TLAvailability, string>(availability));
        }
        /// <summary>
        /// The branches are tested in order, and each is reached only when the earlier conditions
        /// are false. A deleted or new object that passes its own check must therefore also pass
        /// CanEditObject.
        /// </summary>
        public TLAvailability Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAvailability"));
            else if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAvailability"));
            else if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLAvailability"));

            // CSLA's Save returns the saved instance, which can be a different object from this
            // one, so callers should keep the returned reference.
            return base.Save();
        }
        #endregion

        #region Data Access methods


		[RunLocal]
        protected override void DataPortal_Create()
        {
			// Running every rule right away means a fresh object starts out reporting its
			// required-field errors for the empty code and description.
			CheckObjectRules();
        }
		
		/// <summary>
		/// Looks up by code. The reader must yield a row; otherwise the fetch fails with
		/// TLAvailabilityGet rather than returning an empty object.
		/// </summary>
		private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAvailabilityGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_Availability", criteria));
                using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    if (dr.Read())
                        Fetch(dr);
                    else
                        throw new DataPortalException(ExceptionResources.TLAvailabilityGet, this);
                }
            }
        }

        /// <summary>
        /// Order matters here. The Original* snapshots are copied only after the code and
        /// description are loaded. The checksum is taken last, after IsAllHours, so it covers every
        /// field loaded above.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
			LoadProperty(AvailabilityIDProperty, dr.GetInt32("AvailabilityID"));
            LoadProperty(AvailabilityProperty, dr.GetString("Availability"));
			LoadProperty(AvailabilityDescProperty, dr.GetString("AvailabilityDesc"));
			LoadProperty(StartTimeProperty, dr.GetDateTime("StartTime"));
			LoadProperty(EndTimeProperty, dr.GetDateTime("EndTime"));
			LoadProperty(IsAvailableSunProperty, dr.GetBoolean("IsAvailableSun"));
			LoadProperty(IsAvailableMonProperty, dr.GetBoolean("IsAvailableMon"));
			LoadProperty(IsAvailableTueProperty, dr.GetBoolean("IsAvailableTue"));
			LoadProperty(IsAvailableWedProperty, dr.GetBoolean("IsAvailableWed"));
			LoadProperty(IsAvailableThuProperty, dr.GetBoolean("IsAvailableThu"));
			LoadProperty(IsAvailableFriProperty, dr.GetBoolean("IsAvailableFri"));
			LoadProperty(IsAvailableSatProperty, dr.GetBoolean("IsAvailableSat"));
			LoadProperty(IsExcludeHolidayProperty, dr.GetBoolean("IsExcludeHoliday"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));			
			LoadProperty(DowntimeTrackProperty, dr.GetBoolean("DowntimeTrack"));
			LoadProperty(OriginalAvailabilityProperty, ReadProperty(AvailabilityProperty));
			LoadProperty(OriginalAvailabilityDescProperty, ReadProperty(AvailabilityDescProperty));
			LoadProperty(IsAllHoursProperty, dr.GetBoolean("IsAllHours"));
			// CheckConcurrency recomputes this value on a freshly read copy and requires both to
			// match, so any field set before this line affects the concurrency comparison.
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));


			using (BypassPropertyChecks)
			{
				IsAllHours = dr.GetBoolean("IsAllHours");
			}
        }

		/// <summary>
		/// Runs inside a TransactionScope, so the duplicate lookups and the insert share one
		/// transaction. If the insert fails, the transaction rolls back.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The duplicate check runs before the command is built, so a clash on code or
                // description throws before anything is written.
                CheckInsert(ReadProperty(AvailabilityProperty), ReadProperty(AvailabilityDescProperty));
            	using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAvailabilityInsert"))
                {
                    SetParameters(ctx, cmd);
					// An output parameter; after ExecuteNonQuery it holds the ID assigned by the
					// database, which the next line casts to int.
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_AvailabilityID", DbType.Int32));
                
					// Passes the affected-row count to CheckRowsAffected along with the
					// TLAvailabilityNew message resource.
					FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLAvailabilityNew, this);
					LoadProperty(AvailabilityIDProperty, (int)cmd.Parameters["@p_AvailabilityID"].Value);
					// Refreshes the snapshots and the checksum so that a later update of this
					// instance compares against what was just saved.
					LoadProperty(OriginalAvailabilityProperty, ReadProperty(AvailabilityProperty));
					LoadProperty(OriginalAvailabilityDescProperty, ReadProperty(AvailabilityDescProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Availability", ReadProperty(AvailabilityProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AvailabilityDesc", ReadProperty(AvailabilityDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_StartTime", ReadProperty(StartTimeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_EndTime", ReadProperty(EndTimeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsAvailableSun", ReadProperty(IsAvailableSunProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsAvailableMon", ReadProperty(IsAvailableMonProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsAvailableTue", ReadProperty(IsAvailableTueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsAvailableWed", ReadProperty(IsAvailableWedProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsAvailableThu", ReadProperty(IsAvailableThuProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsAvailableFri", ReadProperty(IsAvailableFriProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsAvailableSat", ReadProperty(IsAvailableSatProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsExcludeHoliday", ReadProperty(IsExcludeHolidayProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DowntimeTrack", ReadProperty(DowntimeTrackProperty)));

			// IsAllHours is read through its public getter. BypassPropertyChecks keeps CSLA's
			// property checks out of that read.
			using (BypassPropertyChecks)
			{
				cmd.Parameters.Add(ctx.CreateParameter("@p_IsAllHours", IsAllHours));
			}

        }

		/// <summary>
		/// The concurrency check runs before the duplicate check, so a stale object is rejected
		/// before any uniqueness lookup. Both run before the update procedure, within one
		/// transaction.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("Availability DataPortal_Update");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                CheckConcurrency(ReadProperty(AvailabilityIDProperty));
                // Passes the new code and description. CheckUpdate compares them with the
                // Original* snapshots and skips the lookups when neither changed.
                CheckUpdate(ReadProperty(AvailabilityProperty), ReadProperty(AvailabilityDescProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAvailabilityUpdate"))
                {
                    SetParameters(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateParameter("@p_AvailabilityID", ReadProperty(AvailabilityIDProperty)));
                    
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLAvailabilityUpdate, this);
                    

					// After a successful update, the snapshots and checksum are re-taken so that a
					// second save of the same instance does not fail the concurrency check against
					// its own changes.
					LoadProperty(OriginalAvailabilityProperty, ReadProperty(AvailabilityProperty));
					LoadProperty(OriginalAvailabilityDescProperty, ReadProperty(AvailabilityDescProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

		[Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("Availability DataPortal_Delete");

            // Deletion is keyed by the numeric ID, not the code.
            DataPortal_Delete(ReadProperty(AvailabilityIDProperty));
        }

		/// <summary>
		/// Checks run in order: first the stored checksum must still match, then no rows may
		/// reference this code. For example, a foreign-key count of 2 for the code throws
		/// DatabaseForeignKeyError and the delete procedure never runs.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                CheckConcurrency(criteria);

                 if (ForeignKeyInfoList.GetForeignKeyCount("Availability", ReadProperty(AvailabilityProperty)) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAvailabilityDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AvailabilityID", criteria));
                    
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLAvailabilityDelete, this);
                }
            }
        }

		#region Checks

		/// <summary>
		/// Rejects an insert whose code or description already exists. The first lookup sends only
		/// the code. Only when it finds nothing is the description added and the code value
		/// cleared, so the second lookup searches by description. A non-null scalar result counts
		/// as a match. Example: inserting "AM"/"Morning" while "MO"/"Morning" exists finds nothing
		/// on "AM", then matches on "Morning" and throws EntityExist.
		/// </summary>
		private void CheckInsert(string availability, string availabilityDesc)
		{
			bool isExist = false;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAvailabilityGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_Availability", availability));
					isExist = !object.Equals(cmd.ExecuteScalar(), null);
					if (!isExist)
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_AvailabilityDesc", availabilityDesc));
						cmd.Parameters["@p_Availability"].Value = null;
						isExist = !object.Equals(cmd.ExecuteScalar(), null);
					}
				}
			}
			if (isExist)
				throw new DataPortalException(StringResources.EntityExist, this);
		}

		/// <summary>
		/// Reads the stored row by ID and builds a TLAvailability from it through the reader
		/// constructor, whose Fetch computes a checksum the same way. A missing row throws
		/// EntityNotExist. A checksum differing from this object's Crc32 throws
		/// ConcurrencyException. Example: if another user changed the description after this object
		/// was loaded, the stored row's checksum no longer equals the one kept here.
		/// </summary>
		private void CheckConcurrency(int availabilityID)
		{
			TLAvailability currentTLAvailability = null;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAvailabilityGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AvailabilityID", availabilityID));
					using (var dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (dr.Read())
							currentTLAvailability = new TLAvailability(dr);
					}
				}
			}
			if (object.Equals(currentTLAvailability, null))
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLAvailability"), this);
			if (!ReadProperty(Crc32Property).Equals(currentTLAvailability.Crc32))
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLAvailability"), this);
		}

		/// <summary>
		/// Runs lookups only for values that changed. The change state comes from comparing each
		/// Original* snapshot with the new value. NoChange returns at once. ParamOneOnly looks up
		/// the code only, and ParamTwoOnly looks up the description only. Any other state checks
		/// the code first, then the description with the code cleared, as CheckInsert does. Any
		/// match throws EntityExist.
		/// </summary>
		private void CheckUpdate(string availability, string availabilityDesc)
		{
			bool isExist = false;
			ChangeState changeState = Function.GetChangeState(ReadProperty(OriginalAvailabilityProperty), availability,
				ReadProperty(OriginalAvailabilityDescProperty), availabilityDesc);
			if (changeState.Equals(ChangeState.NoChange))
				return;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAvailabilityGet"))
				{
					if (changeState.Equals(ChangeState.ParamOneOnly))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_Availability", availability));
						isExist = !object.Equals(cmd.ExecuteScalar(), null);
					}

					else if (changeState.Equals(ChangeState.ParamTwoOnly))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_AvailabilityDesc", availabilityDesc));
						isExist = !object.Equals(cmd.ExecuteScalar(), null);
					}
					else
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_Availability", availability));
						isExist = !object.Equals(cmd.ExecuteScalar(), null);

						if (!isExist)
						{
							cmd.Parameters.Add(ctx.CreateParameter("@p_AvailabilityDesc", availabilityDesc));
							cmd.Parameters["@p_Availability"].Value = null;
							isExist = !object.Equals(cmd.ExecuteScalar(), null);
						}
					}
				}
			}
			if (isExist)
				throw new DataPortalException(StringResources.EntityExist, this);
		}
		#endregion
        #endregion

    }
}
