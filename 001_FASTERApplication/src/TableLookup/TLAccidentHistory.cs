/*
 * Represents one editable accident-history row as a child object, keyed by a generated history ID
 * and holding a repair reason ID. It is either loaded from a data reader or created empty for
 * insertion. Loading copies the repair reason ID into a read-only original and stores a checksum
 * of the loaded fields. Child_Insert first rejects a repair reason that already has a row, then
 * inserts it and reads back the generated ID. Child_DeleteSelf goes through DataPortal_Delete,
 * which re-reads the row to compare checksums and refuses to delete while other rows still
 * reference the history ID.
 */
using System;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;
using Csla.Rules.CommonRules;

namespace FASTER.Application.TableLookup
{
	#region TLAccidentHistory Class

	[Serializable]
	public class TLAccidentHistory : BusinessBase<TLAccidentHistory>
	{
		private TLAccidentHistory()
		{
			/* require use of factory methods */
		}

		/// <summary>
		/// Builds a stored-row object straight from the reader's current row. MarkOld comes first
		/// so the object counts as already stored, not new, and Fetch then fills it through
		/// LoadProperty without marking it changed.
		/// </summary>
		internal TLAccidentHistory(NullableDataReader rdr)
		{
			MarkOld();
			Fetch(rdr);
		}

		#region Business Properties

		/// <summary>
		/// Set only from the reader or from the insert's output parameter, so it has no setter.
		/// </summary>
		private static readonly PropertyInfo<Int32> HistoryReasonIDProperty = RegisterProperty<Int32>(typeof(TLAccidentHistory), new PropertyInfo<Int32>("HistoryReasonID", "History Reason ID"));
		public Int32 HistoryReasonID
		{
			get { return GetProperty(HistoryReasonIDProperty); }
		}

		private static readonly PropertyInfo<Int32> RepairReasonIDProperty = RegisterProperty<Int32>(typeof(TLAccidentHistory), new PropertyInfo<Int32>("RepairReasonID", "Repair Reason ID"));
		public Int32 RepairReasonID
		{
			get { return GetProperty(RepairReasonIDProperty); }
			set { SetProperty(RepairReasonIDProperty, value); }
		}

		/// <summary>
		/// Holds the repair reason ID as last loaded or inserted, kept apart from the editable
		/// RepairReasonID.
		/// </summary>
		private static readonly PropertyInfo<Int32> OriginalRepairReasonIDProperty = RegisterProperty<Int32>(typeof(TLAccidentHistory), new PropertyInfo<Int32>("OriginalRepairReasonID", "Original Repair Reason ID"));
		public Int32 OriginalRepairReasonID
		{
			get { return GetProperty(OriginalRepairReasonIDProperty); }
		}

		/// <summary>
		/// Checksum of the field values, taken after each load or insert; CheckConcurrency compares
		/// it with the checksum of a fresh read of the row.
		/// </summary>
		[NotUndoable()]
		private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(TLAccidentHistory), new PropertyInfo<UInt32>("Crc32", "Checksum"));
		public UInt32 Crc32
		{
			get { return GetProperty(Crc32Property); }
		}

		#endregion

		#region Factory Methods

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

		public static TLAccidentHistory NewTLAccidentHistory()
		{
			if (! CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAccidentHistory"));
			// Creates a child instance with no data, ready to be filled in and inserted as a new
			// row.
			return DataPortal.CreateChild<TLAccidentHistory>();
		}

		internal static TLAccidentHistory NewTLAccidentHistory(NullableDataReader rdr)
		{
			if (! CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAccidentHistory"));
			// Passes the reader on to Child_Create(NullableDataReader), so the child comes back
			// already loaded and marked old.
			return DataPortal.CreateChild<TLAccidentHistory>(rdr);
		}

		#endregion

		#region Data Access Methods

		private void Child_Create(NullableDataReader rdr)
		{
			// Runs the parameterless create step first, then marks the object old so that the row
			// read next counts as stored data rather than a pending insert.
			Child_Create();
			MarkOld();
			Fetch(rdr);
		}

		private void Fetch(NullableDataReader dr)
		{
			LoadProperty(HistoryReasonIDProperty, dr.GetInt32("HistoryReasonID"));
			LoadProperty(RepairReasonIDProperty, dr.GetInt32("RepairReasonID"));
			// Reads the same RepairReasonID column a second time to seed the original value.
			LoadProperty(OriginalRepairReasonIDProperty, dr.GetInt32("RepairReasonID"));
			// Computed last so that the checksum covers the values loaded just above.
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}
		
		private void Child_Insert()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Throws before any insert when a row with this repair reason ID already exists.
				CheckInsert(ReadProperty(RepairReasonIDProperty));
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccidentHistoryInsert"))
				{
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_HistoryReasonID", System.Data.DbType.Int32));
					cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonID", ReadProperty(RepairReasonIDProperty)));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLAccidentHistoryNew, this);
					// The stored procedure returns the new key through the output parameter added
					// above, and the value is cast straight to int.
					LoadProperty(HistoryReasonIDProperty, (int)cmd.Parameters["@p_HistoryReasonID"].Value);
					LoadProperty(OriginalRepairReasonIDProperty, ReadProperty(RepairReasonIDProperty));
					// Refreshing the original value and the checksum after the insert lets a later
					// delete's concurrency check match the stored row.
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		private void Child_DeleteSelf()
		{
			Logger.Info("TLAccidentHistory DataPortal_DeleteSelf");
			// Deletes by this object's own history ID.
			DataPortal_Delete(ReadProperty(HistoryReasonIDProperty));
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int historyReasonID)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Throws when the row is gone or its checksum differs from the one held here,
				// before the dependent-row check or the delete runs.
				CheckConcurrency(historyReasonID);
				// Any row elsewhere that still references this history ID blocks the delete.
				if (ForeignKeyInfoList.GetForeignKeyCount("HistoryReasonID", ReadProperty(HistoryReasonIDProperty)) > 0)
					throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
		
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccidentHistoryDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_HistoryReasonID", historyReasonID));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLAccidentHistoryDelete, this);
				}
			}
		}

		private void CheckInsert(int repairReasonId)
		{
			bool exists = false;
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccidentHistoryGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonID", repairReasonId));
					// ExecuteScalar returns null when the lookup yields no rows, so any returned
					// value means the repair reason ID is already taken.
					exists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
				}
			}
			if (exists)
				throw new DataPortalException(StringResources.EntityExist, this);
		}

		private void CheckConcurrency(int historyReasonID)
		{
			TLAccidentHistory data = null;
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccidentHistoryGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_HistoryReasonID", historyReasonID));
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						// Only the first row is read. It is built through the loading constructor,
						// so its checksum is computed the same way as this object's.
						if (dr.Read())
							data = new TLAccidentHistory(dr);
					}
				}
			}
			if (object.Equals(data, null))
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLAccidentHistory"), this);
			// Different checksums mean the stored row changed after this object was loaded, so the
			// delete is refused.
			if (ReadProperty(Crc32Property).Equals(data.Crc32).Equals(false))
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLAccidentHistory"), this);
		}

		#endregion
	}

	#endregion
}
