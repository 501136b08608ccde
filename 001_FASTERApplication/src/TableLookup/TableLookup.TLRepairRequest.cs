/*
 * Keeps one repair request row editable through the CSLA data portal. Factories create or fetch an
 * instance, and Save routes it to insert, update or self-delete, each inside a transaction scope.
 * Fetch snapshots the duplicate-key columns into the Original* properties and stamps a checksum of
 * the loaded fields. Insert and update reject schedule, group-component-action and billable values
 * that another row already holds. Update and delete first reload the row by ID and compare
 * checksums to catch changes made since load. A successful insert or update refreshes the snapshot
 * and checksum, so the next save compares against what was just written.
 */
using System;
using System.Data;
using System.Security;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Security;
using System.Web.SessionState;

using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;

using FASTER.Application.Security;

namespace FASTER.Application.TableLookup {
	/// <summary>
	/// Serializable so the data portal can carry the object; all database work happens in the
	/// DataPortal_* methods and the Check* helpers they call.
	/// </summary>
	[Serializable()]
	public class TLRepairRequest : BusinessBase<TLRepairRequest> {
		#region Business Methods

		/// <summary>
		/// The identity of the row; it is set only from a fetched row or from the insert's output
		/// parameter, never through the public property.
		/// </summary>
		private static readonly PropertyInfo<int> RepairRequestIDProperty = RegisterProperty<int>(new PropertyInfo<int>("RepairRequestID", "Repair Request ID"));
		private static readonly PropertyInfo<string> PortalServiceItemDescProperty = RegisterProperty<string>(new PropertyInfo<string>("PortalServiceItemDesc", "Portal Service Item Desc"));
		private static readonly PropertyInfo<int> RepairReasonIDProperty = RegisterProperty<int>(new PropertyInfo<int>("RepairReasonID", "Repair Reason ID"));
		private static readonly PropertyInfo<int> RepairScheduleIDProperty = RegisterProperty<int>(new PropertyInfo<int>("RepairScheduleID", "Repair Schedule ID"));
		private static readonly PropertyInfo<int> RepairGroupComponentActionIDProperty = RegisterProperty<int>(new PropertyInfo<int>("RepairGroupComponentActionID", "Repair Group Component Action ID"));
		private static readonly PropertyInfo<bool> IsBillableProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsBillable", "Is Billable"));
		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		/// <summary>
		/// The Original* values are copied from the loaded row in Fetch and refreshed after insert
		/// and update, so CheckUpdate can tell whether the duplicate key changed since load.
		/// </summary>
		private static readonly PropertyInfo<int> OriginalRepairScheduleIDProperty = RegisterProperty<int>(new PropertyInfo<int>("OriginalRepairScheduleID", "Original Repair Schedule ID"));
		private static readonly PropertyInfo<int> OriginalRepairGroupComponentActionIDProperty = RegisterProperty<int>(new PropertyInfo<int>("OriginalRepairGroupComponentActionID", "Original Repair Group Component Action ID"));
		private static readonly PropertyInfo<bool> OriginalIsBillableProperty = RegisterProperty<bool>(new PropertyInfo<bool>("OriginalIsBillable", "Original Is Billable"));
		/// <summary>
		/// Holds the checksum taken when the row was loaded or last saved; CheckConcurrency
		/// compares it with the checksum of a fresh reload of the same ID.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(new PropertyInfo<uint>("Crc32", "Checksum"));

		/// <summary>
		/// The data portal builds instances through this constructor for Create and Fetch.
		/// </summary>
		private TLRepairRequest() {
			/* require use of factory methods */
		}

		/// <summary>
		/// Builds a persisted instance (MarkOld) straight from a reader row; CheckConcurrency uses
		/// it to get the current database checksum without touching the object being saved.
		/// </summary>
		private TLRepairRequest(Common.NullableDataReader rdr) {
			/* require use of factory methods */
			MarkOld();
			Fetch(rdr);
		}

		protected override void AddBusinessRules() {
			base.AddBusinessRules();

			// Both IDs default to 0, so a new object breaks these rules until values of 1 or more
			// are set; RepairScheduleID has no such rule, so 0 passes for it.
			BusinessRules.AddRule(new MinValue<int>(RepairReasonIDProperty, 1));
			BusinessRules.AddRule(new MinValue<int>(RepairGroupComponentActionIDProperty, 1));

			BusinessRules.AddRule(new Required(PortalServiceItemDescProperty));
			// A 61-character description breaks this rule, while 60 characters pass.
			BusinessRules.AddRule(new MaxLength(PortalServiceItemDescProperty, 60));
		}

		#region Factory Methods

		public static bool CanAddObject() {
			return true;
		}

		public static bool CanGetObject() {
			return true;
		}

		public static bool CanDeleteObject() {
			return true;
		}

		public static bool CanEditObject() {
			return true;
		}

		/// <summary>
		/// Runs DataPortal_Create, which validates the blank object so its broken rules are visible
		/// before any field is set.
		/// </summary>
		public static TLRepairRequest NewTLRepairRequest() {
			if (!CanAddObject()) {
				throw new SecurityException(string.Format(Common.ExceptionResources.ObjectAddNotAllowed, nameof(TLRepairRequest)));
			}

			return DataPortal.Create<TLRepairRequest>();
		}

		/// <summary>
		/// Raises a DataPortalException when no row comes back for this ID.
		/// </summary>
		public static TLRepairRequest Get(int repairRequestID) {
			if (!CanGetObject()) {
				throw new SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, nameof(TLRepairRequest)));
			}

			return DataPortal.Fetch<TLRepairRequest>(repairRequestID);
		}

		/// <summary>
		/// The true flag makes any call a compile error; deletion goes through the instance and
		/// Save, which reaches DataPortal_DeleteSelf.
		/// </summary>
		[Obsolete("Invoke Delete_Self() instead", true)]
		public static void Delete(int repairRequestID) {
			if (!CanDeleteObject()) {
				throw new SecurityException(string.Format(Common.ExceptionResources.ObjectDeleteNotAllowed, nameof(TLRepairRequest)));
			}

			DataPortal.Delete<TLRepairRequest>(new SingleCriteria<TLRepairRequest, int>(repairRequestID));
		}

		/// <summary>
		/// Checks permission for the operation the data portal will perform before handing off to
		/// base.Save, which returns the saved object; callers should keep the returned instance.
		/// </summary>
		public TLRepairRequest Save() {
			if (IsDeleted && !CanDeleteObject()) {
				throw new SecurityException(string.Format(Common.ExceptionResources.ObjectDeleteNotAllowed, nameof(TLRepairRequest)));
			}

			if (IsNew && !CanAddObject()) {
				throw new SecurityException(string.Format(Common.ExceptionResources.ObjectAddNotAllowed, nameof(TLRepairRequest)));
			}
			else if (!CanEditObject()) {
				throw new SecurityException(string.Format(Common.ExceptionResources.ObjectUpdateNotAllowed, nameof(TLRepairRequest)));
			}

			return base.Save();
		}

		/// <summary>
		/// RunLocal keeps creation on the client because it needs no database; CheckObjectRules
		/// runs every rule, so defaults such as RepairReasonID 0 are flagged at once.
		/// </summary>
		[RunLocal()]
		protected override void DataPortal_Create() {
			CheckObjectRules();
		}

		/// <summary>
		/// Uses the same Get procedure that the duplicate and concurrency checks call; only the
		/// first row is read, and an empty result raises TLRepairRequestGet.
		/// </summary>
		private void DataPortal_Fetch(int criteria) {
			using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager()) {
				using (Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.TLRepairRequestGet")) {
					cmd.Parameters.Add(ctx.CreateParameter("@p_RepairRequestID", criteria));

					using (Common.NullableDataReader rdr = new Common.NullableDataReader(cmd.ExecuteReader())) {
						if (rdr.Read()) {
							Fetch(rdr);
						}
						else {
							throw new DataPortalException(Common.ExceptionResources.TLRepairRequestGet, this);
						}
					}
				}
			}
		}

		/// <summary>
		/// Shared by DataPortal_Fetch and the reader constructor, so a normal load and a
		/// concurrency reload fill the fields the same way.
		/// </summary>
		private void Fetch(Common.NullableDataReader rdr) {
			LoadProperty(RepairRequestIDProperty, rdr.GetInt32("RepairRequestID"));
			LoadProperty(PortalServiceItemDescProperty, rdr.GetString("PortalServiceItemDesc"));
			LoadProperty(RepairReasonIDProperty, rdr.GetInt32("RepairReasonID"));
			LoadProperty(RepairScheduleIDProperty, rdr.GetInt32("RepairScheduleID"));
			LoadProperty(RepairGroupComponentActionIDProperty, rdr.GetInt32("RepairGroupComponentActionID"));
			LoadProperty(IsBillableProperty, rdr.GetBoolean("IsBillable"));
			LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));

			// The snapshot copies values already loaded above, so these lines must stay after the
			// column reads.
			LoadProperty(OriginalRepairScheduleIDProperty, ReadProperty(RepairScheduleIDProperty));
			LoadProperty(OriginalRepairGroupComponentActionIDProperty, ReadProperty(RepairGroupComponentActionIDProperty));
			LoadProperty(OriginalIsBillableProperty, ReadProperty(IsBillableProperty));

			// The checksum is computed last so it covers the fields as loaded, including the
			// snapshot.
			LoadProperty(Crc32Property, Common.Function.GetChecksum(FieldManager));
		}

		/// <summary>
		/// Adds the five editable columns that insert and update share; only update adds the ID and
		/// IsObsolete, so an insert never sends IsObsolete.
		/// </summary>
		private void SetParameters(Common.ZennotiaConnectionManager ctx, Common.CommandWrapper cmd) {
			cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonID", ReadProperty(RepairReasonIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_RepairScheduleID", ReadProperty(RepairScheduleIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_PortalServiceItemDesc", ReadProperty(PortalServiceItemDescProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", ReadProperty(RepairGroupComponentActionIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillable", ReadProperty(IsBillableProperty)));
		}

		/// <summary>
		/// TransactionScope runs the duplicate check and the insert in one transaction that rolls
		/// back if either throws.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert() {
			Common.Logger.Info("TLRepairRequest DataPortal_Insert");

			using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager()) {

				// Runs before the insert command so a taken key raises EntityExist instead of
				// writing a second row.
				CheckInsert(ReadProperty(RepairScheduleIDProperty),
					ReadProperty(RepairGroupComponentActionIDProperty),
					ReadProperty(IsBillableProperty));

				using (Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.TLRepairRequestInsert")) {
					SetParameters(ctx, cmd);
					// The new ID comes back through this output parameter and can only be read
					// after ExecuteNonQuery.
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_RepairRequestID", DbType.Int32));

					Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, Common.ExceptionResources.TLRepairRequestNew, this);

					LoadProperty(RepairRequestIDProperty, (int)cmd.Parameters["@p_RepairRequestID"].Value);
					// Refreshing the snapshot and checksum lets a later update see the
					// just-inserted key as unchanged and lets its concurrency check match the
					// stored row.
					LoadProperty(OriginalRepairScheduleIDProperty, ReadProperty(RepairScheduleIDProperty));
					LoadProperty(OriginalRepairGroupComponentActionIDProperty, ReadProperty(RepairGroupComponentActionIDProperty));
					LoadProperty(OriginalIsBillableProperty, ReadProperty(IsBillableProperty));
					LoadProperty(Crc32Property, Common.Function.GetChecksum(FieldManager));
				}
			}
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update() {
			Common.Logger.Info("TLRepairRequest DataPortal_Update");

			using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager()) {
				// Concurrency is checked first, so a row changed or removed since load is reported
				// before the duplicate lookup or the write.
				CheckConcurrency(ReadProperty(RepairRequestIDProperty));

				// Passes the current key; CheckUpdate queries only if it differs from the
				// snapshot.
				CheckUpdate(ReadProperty(RepairScheduleIDProperty),
					ReadProperty(RepairGroupComponentActionIDProperty),
					ReadProperty(IsBillableProperty));

				using (Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.TLRepairRequestUpdate")) {
					cmd.Parameters.Add(ctx.CreateParameter("@p_RepairRequestID", ReadProperty(RepairRequestIDProperty)));
					cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
					SetParameters(ctx, cmd);

					Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, Common.ExceptionResources.TLRepairRequestUpdate, this);

					// Same refresh as after insert, so another Save on the returned object
					// compares against the values just written.
					LoadProperty(OriginalRepairScheduleIDProperty, ReadProperty(RepairScheduleIDProperty));
					LoadProperty(OriginalRepairGroupComponentActionIDProperty, ReadProperty(RepairGroupComponentActionIDProperty));
					LoadProperty(OriginalIsBillableProperty, ReadProperty(IsBillableProperty));
					LoadProperty(Crc32Property, Common.Function.GetChecksum(FieldManager));
				}
			}
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf() {
			Common.Logger.Info("TLRepairRequest DataPortal_DeleteSelf");
			// Reuses the criteria delete path with this object's own ID, inside the same
			// transaction scope.
			DataPortal_Delete(ReadProperty(RepairRequestIDProperty));
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected void DataPortal_Delete(int criteria) {
			Common.Logger.Info("TLRepairRequest DataPortal_Delete");

			using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager()) {

				// The concurrency check and the foreign-key count both run before the delete, so a
				// stale object or a row still referenced elsewhere is not removed.
				CheckConcurrency(criteria);

				// Any count above 0 for this RepairRequestID stops the delete with
				// DatabaseForeignKeyError.
				if (ForeignKeyInfoList.GetForeignKeyCount("RepairRequestID", criteria) > 0) {
					throw new DataPortalException(Common.ExceptionResources.DatabaseForeignKeyError, this);
				}

				using (Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.TLRepairRequestDelete")) {
					cmd.Parameters.Add(ctx.CreateParameter("@p_RepairRequestID", criteria));

					Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, Common.ExceptionResources.TLRepairRequestDelete, this);
				}
			}
		}

		/// <summary>
		/// Asks the Get procedure for a row with this schedule, group-component-action and billable
		/// flag. ExecuteScalar returns null when no row comes back, so any returned value means the
		/// combination is taken.
		/// </summary>
		private void CheckInsert(int repairScheduleID, int repairGroupComponentActionID, bool isBillable) {
			bool exist = false;

			using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager()) {
				using (Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.TLRepairRequestGet")) {
					cmd.Parameters.Add(ctx.CreateParameter("@p_RepairScheduleID", repairScheduleID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", repairGroupComponentActionID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillable", isBillable));

					exist = !Equals(cmd.ExecuteScalar(), null);
				}
			}

			if (exist) {
				throw new DataPortalException(Common.StringResources.EntityExist, this);
			}
		}

		/// <summary>
		/// Works like CheckInsert, but runs the lookup only when GetChangeState reports a change in
		/// the schedule/action pair or the billable flag against the Original* snapshot. Without
		/// that gate, an unchanged key would find the row itself and raise EntityExist.
		/// </summary>
		private void CheckUpdate(int repairScheduleID, int repairGroupComponentActionID, bool isBillable) {
			bool exist = false;

			Common.ChangeState state1 = Common.Function.GetChangeState(ReadProperty(OriginalRepairScheduleIDProperty), repairScheduleID,
				ReadProperty(OriginalRepairGroupComponentActionIDProperty), repairGroupComponentActionID);

			Common.ChangeState state2 = Common.Function.GetChangeState(ReadProperty(OriginalIsBillableProperty), isBillable);

			if (state1.Equals(Common.ChangeState.NoChange) && state2.Equals(Common.ChangeState.NoChange)) {
				return;
			}

			using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager()) {
				using (Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.TLRepairRequestGet")) {
					cmd.Parameters.Add(ctx.CreateParameter("@p_RepairScheduleID", repairScheduleID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", repairGroupComponentActionID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillable", isBillable));

					exist = !Equals(cmd.ExecuteScalar(), null);
				}
			}

			if (exist) {
				throw new DataPortalException(Common.StringResources.EntityExist, this);
			}
		}

		/// <summary>
		/// Reloads the row by ID into a separate instance, whose Fetch computes its own checksum,
		/// and compares that with this object's. A missing row raises EntityNotExist and a
		/// different checksum raises ConcurrencyException.
		/// </summary>
		private void CheckConcurrency(int repairRequestID) {
			TLRepairRequest obj = null;

			using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager()) {
				using (Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.TLRepairRequestGet")) {
					cmd.Parameters.Add(ctx.CreateParameter("@p_RepairRequestID", repairRequestID));

					using (Common.NullableDataReader rdr = new Common.NullableDataReader(cmd.ExecuteReader())) {
						if (rdr.Read()) {
							obj = new TLRepairRequest(rdr);
						}
					}
				}
			}

			if (Equals(obj, null)) {
				throw new DataPortalException(string.Format(Common.StringResources.EntityNotExist, nameof(TLRepairRequest)), this);
			}
			else if (ReadProperty(Crc32Property).Equals(obj.Crc32).Equals(false)) {
				throw new DataPortalException(string.Format(Common.StringResources.ConcurrencyException, nameof(TLRepairRequest)), this);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Read-only; it stays 0 on a new object until the insert returns the generated ID.
		/// </summary>
		public int RepairRequestID {
			get { return GetProperty(RepairRequestIDProperty); }
		}

		public string PortalServiceItemDesc {
			get { return GetProperty(PortalServiceItemDescProperty); }
			set { SetProperty(PortalServiceItemDescProperty, value); }
		}

		public int RepairReasonID {
			get { return GetProperty(RepairReasonIDProperty); }
			set { SetProperty(RepairReasonIDProperty, value); }
		}

		public int RepairScheduleID {
			get { return GetProperty(RepairScheduleIDProperty); }
			set { SetProperty(RepairScheduleIDProperty, value); }
		}

		public int RepairGroupComponentActionID {
			get { return GetProperty(RepairGroupComponentActionIDProperty); }
			set { SetProperty(RepairGroupComponentActionIDProperty, value); }
		}

		public bool IsBillable {
			get { return GetProperty(IsBillableProperty); }
			set { SetProperty(IsBillableProperty, value); }
		}

		public bool IsObsolete {
			get { return GetProperty(IsObsoleteProperty); }
			set { SetProperty(IsObsoleteProperty, value); }
		}

		/// <summary>
		/// Read-only snapshot of the key as last loaded or saved, used by CheckUpdate.
		/// </summary>
		public int OriginalRepairScheduleID {
			get { return GetProperty(OriginalRepairScheduleIDProperty); }
		}

		public int OriginalRepairGroupComponentActionID {
			get { return GetProperty(OriginalRepairGroupComponentActionIDProperty); }
		}

		public bool OriginalIsBillable {
			get { return GetProperty(OriginalIsBillableProperty); }
		}

		/// <summary>
		/// Public so CheckConcurrency can read the reloaded instance's checksum.
		/// </summary>
		public uint Crc32 {
			get { return GetProperty(Crc32Property); }
		}

		#endregion

		#endregion
	}
}
