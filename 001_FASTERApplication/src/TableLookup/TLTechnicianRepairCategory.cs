/*
 * Represents one link between a technician and a repair category as an editable CSLA object that
 * loads, inserts, updates and deletes its row through faster.TLTechnicianRepairCategory stored
 * procedures. The factory methods go through the data portal, which calls the DataPortal_ methods,
 * or calls the Child_ methods when a parent list saves the object. Every load computes Crc32 over
 * the loaded field values, and before an update or delete CheckConcurrency reloads the row and
 * compares checksums, so a row changed elsewhere is rejected. Insert first refuses a technician
 * and category pair that already has a row, then reads back the generated ID by that pair. The
 * EnableDeadlockRetry flag set by the Child_ methods is passed to each write command.
 */
namespace FASTER.Application.TableLookup
{
	using System;
	using System.Data;
	using System.Runtime.Serialization;
	using System.Security.Principal;
	using Csla;
	using Csla.Core;
	using Csla.Rules;
	using Csla.Rules.CommonRules;
	using FASTER.Application.Common;

	[Serializable()]
	public class TLTechnicianRepairCategory : DeadlockRetryBusinessBase<TLTechnicianRepairCategory>
	{
		private static int _forceInit = 0;

		#region Business Properties and Methods

		/// <summary>
		/// Key value with no setter; it is filled only by LoadProperty, either from a fetched row
		/// or from the ID read back after an insert.
		/// </summary>
		private static readonly PropertyInfo<int> TechnicianRepairCategoryIDProperty = RegisterProperty<int>(c => c.TechnicianRepairCategoryID);
		public int TechnicianRepairCategoryID
		{
			get { return GetProperty(TechnicianRepairCategoryIDProperty); }
		}

		private static readonly PropertyInfo<int> RepairCategoryIDProperty = RegisterProperty<int>(c => c.RepairCategoryID);
		public int RepairCategoryID
		{
			get { return GetProperty(RepairCategoryIDProperty); }
			set { SetProperty(RepairCategoryIDProperty, value); }
		}

		private static readonly PropertyInfo<int> TechnicianIDProperty = RegisterProperty<int>(c => c.TechnicianID);
		public int TechnicianID
		{
			get { return GetProperty(TechnicianIDProperty); }
			set { SetProperty(TechnicianIDProperty, value); }
		}

		private static readonly PropertyInfo<bool> IsAssignedProperty = RegisterProperty<bool>(c => c.IsAssigned);
		public bool IsAssigned
		{
			get { return GetProperty(IsAssignedProperty); }
			set { SetProperty(IsAssignedProperty, value); }
		}
		/// <summary>
		/// Checksum of the field values as last read or written, which CheckConcurrency compares
		/// with a fresh checksum of the stored row; it has no setter and is filled only through
		/// LoadProperty.
		/// </summary>
		[NotUndoableAttribute]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
		public uint Crc32
		{
			get { return GetProperty(Crc32Property); }
		}
		protected override void OnDeserialized(StreamingContext context) {
			_forceInit = 0;
		}
		#endregion

		#region Constructors
		private TLTechnicianRepairCategory()
		{
			_forceInit = 0;
			/* Force use of factory methods. */
		}

		/// <summary>
		/// Builds an existing object from the reader's current row, and MarkOld makes a later Save
		/// take the update or delete path instead of insert. CheckConcurrency uses this constructor
		/// to get a fresh copy of the stored row along with its checksum.
		/// </summary>
		internal TLTechnicianRepairCategory(NullableDataReader dr)
		{
			MarkOld();
			Fetch(dr);
		}

		/// <summary>
		/// Works like the one-argument constructor, and when isChild is true it also marks the
		/// object as a child, so the parent list saves it through the Child_ methods instead of the
		/// object saving itself.
		/// </summary>
		internal TLTechnicianRepairCategory(NullableDataReader dr, bool isChild)
		{
			MarkOld();
			Fetch(dr);
			if (isChild == true)
			{
				MarkAsChild();
			}
		}
		#endregion

		#region Validation Rules
		/// <summary>
		/// Both IDs must be at least 1, so a new object that still holds the default 0 for either
		/// is invalid until the caller sets it; for example, TechnicianID 0 breaks the rule and 1
		/// passes.
		/// </summary>
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();
			BusinessRules.AddRule(new MinValue<int>(TechnicianIDProperty, 1));
			BusinessRules.AddRule(new MinValue<int>(RepairCategoryIDProperty, 1));
		}
		#endregion

		#region Object Authorization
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

		public static TLTechnicianRepairCategory NewTLTechnicianRepairCategory()
		{
			if (!CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLTechnicianRepairCategory"));
			return DataPortal.Create<TLTechnicianRepairCategory>();
		}

		[RunLocal()]
		public static TLTechnicianRepairCategory NewChildTLTechnicianRepairCategory()
		{
			return DataPortal.CreateChild<TLTechnicianRepairCategory>();
		}
		public static TLTechnicianRepairCategory Get(int technicianRepairCategoryID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTechnicianRepairCategory"));
			return DataPortal.Fetch<TLTechnicianRepairCategory>(technicianRepairCategoryID);
		}
		/// <summary>
		/// The checks run in the order delete, add, edit, and the edit check is reached whenever an
		/// earlier one does not throw. A new object that passes CanAddObject, or a deleted one that
		/// passes CanDeleteObject, must therefore also pass CanEditObject. The new modifier hides
		/// the base Save for callers that hold this type.
		/// </summary>
		public new TLTechnicianRepairCategory Save()
		{
			if (IsDeleted && !CanDeleteObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLTechnicianRepairCategory"));
			else if (IsNew && !CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLTechnicianRepairCategory"));
			else if (!CanEditObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLTechnicianRepairCategory"));
			return base.Save();
		}

		/// <summary>
		/// Lets a caller turn an object made by a root factory into a child, for example before
		/// adding it to TLTechnicianRepairCategoryList.
		/// </summary>
		public void SetAsChild()
		{
			MarkAsChild();
		}

		#endregion

		#region Data Access

		/// <summary>
		/// Runs the rules at creation, so the broken MinValue rules for unset IDs are reported at
		/// once.
		/// </summary>
		[RunLocal()]
		protected override void DataPortal_Create()
		{
			CheckObjectRules();
		}


		/// <summary>
		/// Loads the row by TechnicianRepairCategoryID; if the procedure returns no row, a
		/// DataPortalException is thrown instead of returning an object with default values.
		/// </summary>
		private void DataPortal_Fetch(int criteria) {

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTechnicianRepairCategoryGet")) {
					cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianRepairCategoryID", criteria));

					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader())) {
						if (dr.Read()) {
							Fetch(dr);
						}
						else {
							throw new DataPortalException(ExceptionResources.TLTechnicianRepairCategoryGet, this);
						}
					}
				}
			}
		}

		/// <summary>
		/// Maps the columns to properties and computes the checksum last, after the other values
		/// are loaded, so it covers what was just read.
		/// </summary>
		private void Fetch(NullableDataReader dr) {
			LoadProperty(TechnicianRepairCategoryIDProperty, dr.GetInt32("TechnicianRepairCategoryID"));
			LoadProperty(TechnicianIDProperty, dr.GetInt32("TechnicianID"));
			LoadProperty(RepairCategoryIDProperty, dr.GetInt32("RepairCategoryID"));
			LoadProperty(IsAssignedProperty, dr.GetBoolean("IsAssigned"));
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Runs before the insert command and throws EntityExist if the technician and
				// category pair already has a row, so a duplicate stops here.
				CheckInsert(this.TechnicianID, this.RepairCategoryID);

				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTechnicianRepairCategoryInsert"))
				{
					SetParameters(ctx, cmd);

					// The affected-row count and this operation's message resource go to
					// Function.CheckRowsAffected, and EnableDeadlockRetry is passed to the
					// command.
					using (BypassPropertyChecks)
					{
						Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true,
							ExceptionResources.TLTechnicianRepairCategoryNew, this);
					}

					// Load the generated ID by the technician and category pair just written.
					using (CommandWrapper idCmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTechnicianRepairCategoryGet"))
					{
						// ExecuteNonQuery yields only a row count, so the new key is looked up by
						// the same pair inside the same transaction; if no row comes back, the ID
						// keeps its previous value.
						idCmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", this.ReadProperty(TechnicianIDProperty)));
						idCmd.Parameters.Add(ctx.CreateParameter("@p_RepairCategoryID", this.ReadProperty(RepairCategoryIDProperty)));
						using (NullableDataReader dr = new NullableDataReader(idCmd.ExecuteReader()))
						{
							if (dr.Read())
								LoadProperty(TechnicianRepairCategoryIDProperty, dr.GetInt32("TechnicianRepairCategoryID"));
						}
					}

					// Renews the checksum from the values just written, so a later update or
					// delete of this object compares against this saved state.
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}

			}
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Throws before any write happens if the row is gone or its stored checksum
				// differs from this object's Crc32.
				CheckConcurrency(ReadProperty(TechnicianRepairCategoryIDProperty));

				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTechnicianRepairCategoryUpdate"))
				{
					SetParameters(ctx, cmd);

					using (BypassPropertyChecks)
					{
						Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true,
							ExceptionResources.TLTechnicianRepairCategoryUpdate, this);
					}

					// As after an insert, the checksum is renewed so the next save compares
					// against the row just written.
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		/// <summary>
		/// Deletes by ID after the same concurrency check that update uses; DataPortal_DeleteSelf
		/// and Child_DeleteSelf both route here with this object's ID.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int criteria)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				CheckConcurrency(criteria);

				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTechnicianRepairCategoryDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianRepairCategoryID", criteria));

					using (BypassPropertyChecks)
					{
						Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true,
							ExceptionResources.TLTechnicianRepairCategoryDelete, this);
					}
				}
			}
		}
		/// <summary>
		/// Called when the parent list saves a new child. The list's deadlock-retry flag is stored
		/// first and the normal insert then runs, so the flag reaches the command.
		/// </summary>
		private void Child_Insert(bool enableDeadlockRetry) {
			using (BypassPropertyChecks) {
				EnableDeadlockRetry = enableDeadlockRetry;
			}
			DataPortal_Insert();
		}

		private void Child_Update(bool enableDeadlockRetry)
		{
			using (BypassPropertyChecks)
			{
				EnableDeadlockRetry = enableDeadlockRetry;
			}
			DataPortal_Update();
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			DataPortal_Delete(this.ReadProperty(TechnicianRepairCategoryIDProperty));
		}
		[Transactional(TransactionalTypes.TransactionScope)]
		private void Child_DeleteSelf(bool enableDeadlockRetry) {
			using (BypassPropertyChecks) {
				EnableDeadlockRetry = enableDeadlockRetry;
			}
			DataPortal_Delete(this.ReadProperty(TechnicianRepairCategoryIDProperty));
		}

		#endregion

		#region Helper Methods
		/// <summary>
		/// Adds the three editable values without the key, and the insert and update procedures
		/// both receive this same set of parameters.
		/// </summary>
		private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", this.ReadProperty(TechnicianIDProperty)));

			cmd.Parameters.Add(ctx.CreateParameter("@p_RepairCategoryID", this.ReadProperty(RepairCategoryIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsAssigned", this.ReadProperty(IsAssignedProperty)));
		}
		/// <summary>
		/// Uses its own connection manager and the Get procedure with the pair as parameters, and a
		/// null scalar result is taken to mean that no row exists.
		/// </summary>
		private void CheckInsert(int technicianID, int repairCategoryID)
		{
			bool exist = false;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTechnicianRepairCategoryGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", technicianID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_RepairCategoryID", repairCategoryID));
					exist = !Object.Equals(cmd.ExecuteScalar(), null);
				}
			}

			if (exist)
			{
				throw new DataPortalException(StringResources.EntityExist, this);
			}
		}

		/// <summary>
		/// Builds a fresh object from the stored row, whose Fetch computes its checksum, and
		/// compares that checksum with this object's Crc32. If another save changed IsAssigned
		/// after this object was loaded, the two checksums come from different values.
		/// </summary>
		private void CheckConcurrency(int technicianRepairCategoryID)
		{
			TLTechnicianRepairCategory tLTechnicianRepairCategory = null;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTechnicianRepairCategoryGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianRepairCategoryID", technicianRepairCategoryID));

					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (dr.Read())
						{
							tLTechnicianRepairCategory = new TLTechnicianRepairCategory(dr);
						}
					}
				}
			}
			// No row for the ID means it was deleted or never existed, so EntityNotExist is
			// thrown.
			if (Object.Equals(tLTechnicianRepairCategory, null))
			{
				throw new DataPortalException(String.Format(StringResources.EntityNotExist, "TLTechnicianRepairCategory"), this);
			}
			if (ReadProperty(Crc32Property).Equals(tLTechnicianRepairCategory.Crc32).Equals(false))
			{
				throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "TLTechnicianRepairCategory"), this);
			}
		}

		#endregion
	}

}
