/*
 * Represents one editable repair reason row and persists it through CSLA data portal methods
 * backed by the faster.TLRepairReason stored procedures. Loading fills the properties from a
 * reader, keeps a copy of Reason as OriginalReason and stores a checksum of the field values as
 * Crc32. Insert and update first reject a Reason already present in the table; update and
 * loaded-object delete also re-read the row and compare its checksum with this instance's to
 * detect changes saved since it was loaded. After a successful insert or update the object fetches
 * its row again to refresh Crc32, so the next save compares against the stored state.
 */
namespace FASTER.Application.TableLookup
{
    using System;
    using System.Text;
    using Csla;
    using FASTER.Application.Common;
    using System.Data;

	[Serializable()]
	public class TLRepairReason : BusinessBase<TLRepairReason>
	{
		#region Property Declarations

		#region RepairReasonID

		/// <summary>
		/// No setter: the ID is only loaded from a reader or from the insert procedure's output
		/// parameter, and GetIdValue returns it as the object's identity.
		/// </summary>
		private static readonly PropertyInfo<Int32> RepairReasonIDProperty = RegisterProperty<int>( typeof(TLRepairReason), new PropertyInfo<int>("RepairReasonID", "ID"));
		public Int32 RepairReasonID { get { return GetProperty( RepairReasonIDProperty ); } }

		#endregion

		#region Reason

		public static readonly PropertyInfo<string> ReasonProperty = RegisterProperty<string>( typeof(TLRepairReason), new PropertyInfo<string>("Reason", "Reason"));
		public string Reason
		{
			get { return GetProperty( ReasonProperty ); }
			set { SetProperty( ReasonProperty, value ); }
		}

		#endregion

		#region SpecialUse1

		public static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty<string>(c => c.SpecialUse1);
		public string SpecialUse1
		{
			get { return GetProperty( SpecialUse1Property ); }
			set { SetProperty( SpecialUse1Property, value ); }
		}

		#endregion

		#region SpecialUse2

		public static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty<string>(c => c.SpecialUse2);
		public string SpecialUse2
		{
			get { return GetProperty( SpecialUse2Property ); }
			set { SetProperty( SpecialUse2Property, value ); }
		}

		#endregion

		#region SpecialUse3

		public static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty<string>(c => c.SpecialUse3);
		public string SpecialUse3
		{
			get { return GetProperty( SpecialUse3Property ); }
			set { SetProperty( SpecialUse3Property, value ); }
		}

		#endregion

		#region SpecialUse4

		public static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty<string>(c => c.SpecialUse4);
		public string SpecialUse4
		{
			get { return GetProperty( SpecialUse4Property ); }
			set { SetProperty( SpecialUse4Property, value ); }
		}

		#endregion

		#region IsObsolete

		public static readonly PropertyInfo<Boolean> IsObsoleteProperty = RegisterProperty<bool>( typeof(TLRepairReason), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		public Boolean IsObsolete
		{
			get { return GetProperty( IsObsoleteProperty ); }
			set { SetProperty( IsObsoleteProperty, value ); }
		}

		#endregion
		
		#region IsBillable

		public static readonly PropertyInfo<Boolean> IsBillableProperty = RegisterProperty<bool>( typeof(TLRepairReason), new PropertyInfo<bool>("IsBillable", "Is Billable"));
		public Boolean IsBillable
		{
			get { return GetProperty( IsBillableProperty ); }
			set { SetProperty( IsBillableProperty, value ); }
		}

		#endregion

        #region	RepairScheduleID

        public static readonly PropertyInfo<Int32> RepairScheduleIDProperty = RegisterProperty<Int32>( typeof(TLRepairReason), new PropertyInfo<int>("RepairScheduleID", "Schedule ID"));
        public Int32 RepairScheduleID
		{
			get { return GetProperty( RepairScheduleIDProperty ); }
			set { SetProperty( RepairScheduleIDProperty, value ); }
		}
        #endregion
        
		#region Crc32

		[NotUndoable()]
		private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>( typeof(TLRepairReason), new PropertyInfo<UInt32>("Crc32", "Checksum"));
		/// <summary>
		/// Read-only checksum of the loaded field values; CheckConcurrency compares it with the
		/// checksum of a fresh read of the same row.
		/// </summary>
		public UInt32 Crc32
		{
			get { return GetProperty( Crc32Property ); }
		}

		#endregion

		#region OriginalReason

		public static readonly PropertyInfo<String> OriginalReasonProperty = RegisterProperty<String>( typeof(TLRepairReason), new PropertyInfo<String>("OriginalReason", "Original Reason"));
		/// <summary>
		/// Reason as last loaded or saved; CheckUpdate compares the current Reason with it to
		/// decide whether a duplicate lookup is needed.
		/// </summary>
		public String OriginalReason
		{
			get { return GetProperty( OriginalReasonProperty ); }
		}

		#endregion

		#region Schedule

		public static readonly PropertyInfo<String> ScheduleProperty = RegisterProperty<String>( typeof(TLRepairReason), new PropertyInfo<String>("Schedule", "Schedule"));
		/// <summary>
		/// Loaded from the reader only; SetValues never sends it back, so changes to the schedule
		/// go through RepairScheduleID.
		/// </summary>
		public String Schedule
		{
			get { return GetProperty( ScheduleProperty ); }
		}

		#endregion
		#endregion
		#region Constructors

		private TLRepairReason() { /* require use of factory methods */ }
		
		/// <summary>
		/// Builds an already-persisted instance straight from a reader without the data portal;
		/// MarkOld makes IsNew false so a later save goes to update or delete rather than insert.
		/// CheckConcurrency uses this to load the current stored copy.
		/// </summary>
		internal TLRepairReason(NullableDataReader rdr)
		{
			this.MarkOld();
			Fetch(rdr);
		}
		
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();

			// A new or edited object is invalid until Reason is non-empty and at most 40
			// characters long.
			BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(ReasonProperty));
			BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(ReasonProperty, 40));
		}

		#endregion

		#region Authorization

		public static bool CanAddObject()
		{
			return true;
		}

        public static bool CanGetObject()
        {
            return true;
        }

		public static bool CanDeleteObject()
		{
			return true;
		}
        
		public static bool CanEditObject()
		{
			return true;
		}

		#endregion

		#region Factory Methods

		public static TLRepairReason NewTLRepairReason( )
		{
			if( !CanAddObject() )
				throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed,"TLRepairReason"));

			return DataPortal.Create<TLRepairReason>();
		}

		public static TLRepairReason Get(Int32 repairReasonID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairReason"));

			return DataPortal.Fetch<TLRepairReason>(repairReasonID);
		}

		/// <summary>
		/// Deletes by ID without loading first; the portal runs DataPortal_Delete on a fresh
		/// instance, so the concurrency check there is skipped.
		/// </summary>
		public static void Delete(Int32 repairReasonID)
		{
			if (!CanDeleteObject())
				throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLRepairReason"));

			DataPortal.Delete<TLRepairReason>(repairReasonID);
		}

		/// <summary>
		/// Checks run in the order delete, add, edit, and the edit check applies to every save
		/// including inserts and deletes; all four Can methods return true, so none of them throws.
		/// </summary>
		public TLRepairReason Save()
		{
			if ( this.IsDeleted && !CanDeleteObject() )
				throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLRepairReason"));

			if( this.IsNew && !CanAddObject() )
				throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed,"TLRepairReason"));

			if ( !CanEditObject() )
				throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLRepairReason"));

			return base.Save();
		}
		#endregion
		#region Data Access

		#region Create

		/// <summary>
		/// RunLocal keeps creation on the caller's side with no database trip; CheckObjectRules
		/// runs the rules at once so a fresh object reports the missing Reason immediately.
		/// </summary>
		[RunLocal()]
		protected override void DataPortal_Create()
		{
			CheckObjectRules();
		}

		#endregion

		#region Fetch

		private void DataPortal_Fetch(Int32 criteria)
		{
			using( var ctx = ZennotiaConnectionManager.GetMultiTennantManager() )
			using( var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairReasonGet") )
			{
				cmd.Parameters.Add( ctx.CreateParameter("@p_RepairReasonID", criteria) );

		        using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
				{
					// Only the first row is read; an unknown ID raises a DataPortalException
					// instead of returning an empty object.
					if( rdr.Read() )
						Fetch( rdr );
					else
						throw new DataPortalException( ExceptionResources.TLRepairReasonGet, this );
				}
			}
		}

        private void Fetch(NullableDataReader rdr)
		{
			LoadProperty(RepairReasonIDProperty, rdr.GetInt32("RepairReasonID"));
			LoadProperty(ReasonProperty, rdr.GetString("Reason"));
			LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
			LoadProperty(IsBillableProperty, rdr.GetBoolean("IsBillable"));
			LoadProperty(RepairScheduleIDProperty, rdr.GetInt32("RepairScheduleID"));
			// OriginalReason copies the value just loaded into Reason, so the two start equal and
			// CheckUpdate skips the duplicate lookup until Reason changes.
			LoadProperty(OriginalReasonProperty, this.Reason);
			LoadProperty(ScheduleProperty, rdr.GetString("Schedule"));
			// The checksum is taken at this point, before the SpecialUse values below are
			// assigned.
			LoadProperty(Crc32Property, Function.GetChecksum( FieldManager ));

			// BypassPropertyChecks lets the setters store the loaded values without running
			// business rules or authorization during the load.
			using (BypassPropertyChecks)
			{
				SpecialUse1 = rdr.GetNullableString("SpecialUse1");
				SpecialUse2 = rdr.GetNullableString("SpecialUse2");
				SpecialUse3 = rdr.GetNullableString("SpecialUse3");
				SpecialUse4 = rdr.GetNullableString("SpecialUse4");
			}
		}
		#endregion
		#region Transactional Methods

		#region Insert

		[Transactional( TransactionalTypes.TransactionScope )]
		protected override void DataPortal_Insert()
		{
			using( var ctx = ZennotiaConnectionManager.GetMultiTennantManager() )
			{
				// The duplicate check runs before the insert command and raises EntityExist when
				// any row already has this Reason.
				CheckInsert(Reason);

				using( var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairReasonInsert") )
				{
					SetValues( ctx, cmd );
					// The new ID comes back through this output parameter and is loaded into
					// RepairReasonID once the command has run.
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_RepairReasonID", DbType.Int32));

					// Expect 1 row added.
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLRepairReasonNew, this );

					// Propagate core properties.
					LoadProperty(RepairReasonIDProperty, (Int32) cmd.Parameters["@p_RepairReasonID"].Value);
					LoadProperty(OriginalReasonProperty, ReadProperty(ReasonProperty));
					// Get runs a full fetch of the new row, so Crc32 matches what CheckConcurrency
					// will read on the next update or delete of this instance.
					LoadProperty(Crc32Property, Get(ReadProperty(RepairReasonIDProperty)).Crc32);
				}
			}
		}

		#endregion
		#region Update

		[Transactional( TransactionalTypes.TransactionScope )]
		protected override void DataPortal_Update()
		{
			using( var ctx = ZennotiaConnectionManager.GetMultiTennantManager() )
			{
				// Concurrency is checked first, so a stale or missing row stops the save before
				// the duplicate lookup and the update run.
				CheckConcurrency(this.ReadProperty(RepairReasonIDProperty));
				CheckUpdate( Reason );

				using( var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairReasonUpdate") )
				{
					SetValues( ctx, cmd );
					cmd.Parameters.Add( ctx.CreateParameter( "@p_RepairReasonID", ReadProperty(RepairReasonIDProperty) ) );

					// Expect 1 row updated.
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLRepairReasonUpdate, this );

					// Propagate core properties.
					LoadProperty(OriginalReasonProperty, ReadProperty(ReasonProperty));
					// Refreshing Crc32 from a new fetch lets the same instance be saved again;
					// without it the next CheckConcurrency would compare against the pre-update
					// checksum.
					LoadProperty(Crc32Property, Get(ReadProperty(RepairReasonIDProperty)).Crc32);
				}
			}
		}

		#endregion

		#region ExecuteGet

		void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_Reason", ReadProperty(ReasonProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillable", ReadProperty(IsBillableProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_RepairScheduleID", ReadProperty(RepairScheduleIDProperty)));

			// The SpecialUse values are read through their getters inside BypassPropertyChecks,
			// matching how Fetch set them.
			using (BypassPropertyChecks)
			{
				cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonSpecialUse1", SpecialUse1));
				cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonSpecialUse2", SpecialUse2));
				cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonSpecialUse3", SpecialUse3));
				cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonSpecialUse4", SpecialUse4));
			}
		}
		#endregion

		#region Delete

		[Transactional( TransactionalTypes.TransactionScope )]
		protected override void DataPortal_DeleteSelf()
		{
			// A loaded object deletes itself through the ID-based delete using its own ID; since
			// it is not new, the concurrency check runs.
			DataPortal_Delete(ReadProperty(RepairReasonIDProperty));
		}

		[Transactional( TransactionalTypes.TransactionScope )]
		private void DataPortal_Delete(Int32 criteria)
		{
			using( var ctx = ZennotiaConnectionManager.GetMultiTennantManager() )
			{
				// The comparison uses this instance's checksum, so only a loaded object is checked;
				// deleting by ID from a fresh instance has no checksum to compare.
				if (!IsNew)
					CheckConcurrency(criteria);

				using( var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairReasonDelete") )
				{
					cmd.Parameters.Add( ctx.CreateParameter("@p_RepairReasonID", criteria) );

					// Expect 1 row deleted.
					Function.CheckRowsAffected( cmd.ExecuteNonQuery(), true, ExceptionResources.TLRepairReasonDelete, this );
				}
			}
		}
		#endregion

		#endregion
		#endregion
		#region Check Rules

		private void CheckInsert(string reason)
		{
			bool exists = false;

			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairReasonGet"))
			{
				cmd.Parameters.Add(ctx.CreateParameter("@p_Reason", reason));

				// A null scalar means the lookup returned no row, so any other result, including a
				// database null, counts as the Reason already existing.
				exists = !object.Equals(cmd.ExecuteScalar(), null);
			}
			if (exists == true)
				throw new DataPortalException(StringResources.EntityExist, this);
		}

		private void CheckUpdate(string reason)
		{
			bool exists = false;

			// An unchanged Reason skips the lookup, which would otherwise find this object's own
			// row and reject the save.
			if (Function.GetChangeState(ReadProperty(OriginalReasonProperty), reason).Equals(ChangeState.NoChange))
				return;

			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairReasonGet"))
			{
				cmd.Parameters.Add(ctx.CreateParameter("@p_Reason", reason));

				exists = !object.Equals(cmd.ExecuteScalar(), null);
			}
			if (exists == true)
				throw new DataPortalException(StringResources.EntityExist, this);
		}

		private void CheckConcurrency(int repairReasonID)
		{
			TLRepairReason current = null;

			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairReasonGet"))
			{
				cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonID",repairReasonID));

				using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
					if (rdr.Read())
						current = new TLRepairReason(rdr);
			}

			// A row that can no longer be read for this ID raises EntityNotExist.
			if (object.Equals(current, null))
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLRepairReason"),this);

			// Checksum equality is the concurrency test: for example a loaded Crc32 of 1234
			// against a stored 1250 raises ConcurrencyException, while equal values let the save
			// continue.
			if(ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLRepairReason"),this);
		}
		#endregion
		#region Child Business Object Methods

		/// <summary>
		/// The base class uses this value as the object's identity, so it depends on RepairReasonID
		/// being loaded.
		/// </summary>
		protected override object GetIdValue()
		{
			return RepairReasonID;
		}
		#endregion
	}
}
