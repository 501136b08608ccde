/*
 * Holds one warranty date cycle row for an asset as a CSLA editable object keyed by the pair of
 * warranty ID and date cycle ID, and moves it to and from the database through stored procedures.
 * Fetch loads a row, copies the keys into the Original properties and then stores a checksum of
 * the loaded fields. Update and delete recompute that checksum from a fresh read of the row and
 * refuse to write when it differs. Insert, and an update that changes the keys, first ask the
 * database whether the target key pair already exists. After each insert or update the row is read
 * back, so the original keys and checksum follow what was stored, and Save checks permissions
 * before the data portal runs any of this.
 */
using System;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Asset
{
	[Serializable]
	public class AssetWarrantyDateCycle : BusinessBase<AssetWarrantyDateCycle>
	{
		#region Properties

		private static readonly PropertyInfo<int> AssetWarrantyIDProperty = RegisterProperty<int>(p => p.AssetWarrantyID, "Asset Warranty ID");

		public int AssetWarrantyID
		{
			get { return GetProperty(AssetWarrantyIDProperty); }
			set { SetProperty(AssetWarrantyIDProperty, value); }
		}

		private static readonly PropertyInfo<int> DateCycleIDProperty = RegisterProperty<int>(p => p.DateCycleID, "Date Cycle ID");

		public int DateCycleID
		{
			get { return GetProperty(DateCycleIDProperty); }
			set { SetProperty(DateCycleIDProperty, value); }
		}

		private static readonly PropertyInfo<int> WarrantyLengthProperty = RegisterProperty<int>(p => p.WarrantyLength, "Warranty Length");

		public int WarrantyLength
		{
			get { return GetProperty(WarrantyLengthProperty); }
			set { SetProperty(WarrantyLengthProperty, value); }
		}

		/// <summary>
		/// The start date is kept in UTC and shown in local time: the setter converts to UTC and
		/// the getter converts back. LoadProperty and ReadProperty in the data access code bypass
		/// both, so the database supplies and receives the stored UTC form.
		/// </summary>
		private static readonly PropertyInfo<DateTime> WarrantyDateStartDateProperty = RegisterProperty<DateTime>(p => p.WarrantyDateStartDate, "Warranty Date Start Date");

		public DateTime WarrantyDateStartDate
		{
			get { return Function.ToLocalTime(GetProperty(WarrantyDateStartDateProperty)); }
			set { SetProperty(WarrantyDateStartDateProperty, Function.ToUtc(value)); }
		}

		private static readonly PropertyInfo<DateTime?> WarrantyDateExpireDateProperty = RegisterProperty<DateTime?>(p => p.WarrantyDateExpireDate, "Warranty Date Expire Date");

		public DateTime? WarrantyDateExpireDate
		{
			get { return Function.ToLocalTime(GetProperty(WarrantyDateExpireDateProperty)); }
			set { SetProperty(WarrantyDateExpireDateProperty, Function.ToUtc(value)); }
		}

		private static readonly PropertyInfo<string> DateCycleDescProperty = RegisterProperty<string>(p => p.DateCycleDesc, "Date Cycle Description");

		public string DateCycleDesc
		{
			get { return GetProperty(DateCycleDescProperty); }
			set { SetProperty(DateCycleDescProperty, value); }
		}

		/// <summary>
		/// Copies of the keys as last loaded. They have no setter and change only in Fetch, so an
		/// update can still find the stored row after AssetWarrantyID or DateCycleID were edited.
		/// </summary>
		private static readonly PropertyInfo<int> OriginalAssetWarrantyIDProperty = RegisterProperty<int>(p => p.OriginalAssetWarrantyID, "Original Asset Warranty ID");

		public int OriginalAssetWarrantyID
		{
			get { return GetProperty(OriginalAssetWarrantyIDProperty); }
		}

		private static readonly PropertyInfo<int> OriginalDateCycleIDProperty = RegisterProperty<int>(p => p.OriginalDateCycleID, "Original Date Cycle ID");

		public int OriginalDateCycleID
		{
			get { return GetProperty(OriginalDateCycleIDProperty); }
		}

		/// <summary>
		/// Checksum computed at the end of Fetch; CheckConcurrency compares it with one computed
		/// the same way from a fresh read of the row.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(p => p.Crc32, "Checksum");

		public uint Crc32
		{
			get { return GetProperty(Crc32Property); }
		}

		/// <summary>
		/// Tells insert whether to send WarrantyDateStartDate or leave it to the procedure. Fetch
		/// never loads it, so it stays false on loaded objects unless it is set afterwards.
		/// </summary>
		private static readonly PropertyInfo<bool> IsWarrantyDateStartDateInputProperty = RegisterProperty<bool>(p => p.IsWarrantyDateStartDateInput, "Is WarrantyDateStartDate Input");

		public bool IsWarrantyDateStartDateInput
		{
			get { return GetProperty(IsWarrantyDateStartDateInputProperty); }
			set { SetProperty(IsWarrantyDateStartDateInputProperty, value); }
		}


		#endregion

		#region Factory Methods

		private AssetWarrantyDateCycle()
		{ /* require use of factory methods */ }

		/// <summary>
		/// Builds an already-stored object from the reader's current row; MarkOld makes a later
		/// Save update rather than insert. CheckConcurrency uses it to get the checksum of the
		/// stored row.
		/// </summary>
		internal AssetWarrantyDateCycle(NullableDataReader rdr)
		{
			this.MarkOld();
			Fetch(rdr);
		}

		/// <summary>
		/// Identity is the two keys joined by a colon; for example, keys 12 and 3 give "12:3".
		/// </summary>
		protected override object GetIdValue()
		{
			return string.Format("{0}:{1}", ReadProperty(AssetWarrantyIDProperty), ReadProperty(DateCycleIDProperty));
		}

		/// <summary>
		/// Adding and editing are checked against the same permission.
		/// </summary>
		public static bool CanAddObject()
		{
			return AssetPermission.Check(AssetPerm.AssetWarrantyDateCycleEmployee);
		}

		public static bool CanGetObject()
		{
			return AssetPermission.Check(AssetPerm.AssetWarrantyDateCycleView);
		}

		public static bool CanDeleteObject()
		{
			return AssetPermission.Check(AssetPerm.AssetWarrantyDateCycleDelete);
		}

		public static bool CanEditObject()
		{
			return AssetPermission.Check(AssetPerm.AssetWarrantyDateCycleEmployee);
		}

		public static AssetWarrantyDateCycle NewAssetWarrantyDateCycle()
		{
			if (!CanAddObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetWarrantyDateCycle"));
			}

			return DataPortal.Create<AssetWarrantyDateCycle>();
		}

		public static AssetWarrantyDateCycle GetDateCycle(int assetWarrantyID, int dateCycleID)
		{
			if (!CanGetObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetWarrantyDateCycle"));
			}

			return DataPortal.Fetch<AssetWarrantyDateCycle>(new CriteriaDate(assetWarrantyID, dateCycleID));
		}

		/// <summary>
		/// Marked obsolete as an error, so any call fails to compile; deletion goes through marking
		/// the object deleted and saving it, which reaches DataPortal_DeleteSelf.
		/// </summary>
		[Obsolete("Invoke Delete_Self() instead", true)]
		public static void Delete(int assetWarrantyID, int dateCycleID)
		{
			if (!CanDeleteObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetWarrantyDateCycle"));
			}

			DataPortal.Delete<AssetWarrantyDateCycle>(new CriteriaDate(assetWarrantyID, dateCycleID));
		}

		/// <summary>
		/// The checks run in order and do not exclude each other: a deleted object needs delete and
		/// edit rights, a new one needs add and edit rights, so the edit check applies to every
		/// save.
		/// </summary>
		public new AssetWarrantyDateCycle Save()
		{
			if (IsDeleted && !CanDeleteObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetWarrantyDateCycle"));
			}
			if (IsNew && !CanAddObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetWarrantyDateCycle"));
			}
			if (!CanEditObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetWarrantyDateCycle"));
			}

			return base.Save();
		}

		#endregion

		#region Data Access

		/// <summary>
		/// RunLocal keeps creation on the client. Nothing is read from the database, so the keys
		/// start at 0 and only the object rules are checked.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			CheckObjectRules();
		}

		/// <summary>
		/// Serializable so it can cross the data portal to where the fetch or delete runs.
		/// </summary>
		[Serializable]
		private class CriteriaDate
		{
			private readonly int _assetWarrantyID;

			public int AssetWarrantyID
			{
				get { return _assetWarrantyID; }
			}

			private readonly int _dateCycleID;

			public int DateCycleID
			{
				get { return _dateCycleID; }
			}

			public CriteriaDate(int assetWarrantyID, int dateCycleID)
			{
				_assetWarrantyID = assetWarrantyID;
				_dateCycleID = dateCycleID;
			}
		}

		/// <summary>
		/// Reads one row by its key pair; no row means a DataPortalException rather than an empty
		/// object. Reload also calls it after each write.
		/// </summary>
		private void DataPortal_Fetch(CriteriaDate criteriaDate)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyDateCycleGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", criteriaDate.AssetWarrantyID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", criteriaDate.DateCycleID));

					using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (reader.Read())
						{
							Fetch(reader);
						}
						else
						{
							throw new DataPortalException(ExceptionResources.AssetWarrantyDateCycleGet, this);
						}
					}
				}
			}
		}

		private void Fetch(NullableDataReader rdr)
		{
			LoadProperty(AssetWarrantyIDProperty, rdr.GetInt32("AssetWarrantyID"));
			LoadProperty(DateCycleIDProperty, rdr.GetInt32("DateCycleID"));
			LoadProperty(WarrantyLengthProperty, rdr.GetInt32("WarrantyDateLength"));
			LoadProperty(WarrantyDateStartDateProperty, rdr.GetDateTime("WarrantyDateStartDate"));
			LoadProperty(WarrantyDateExpireDateProperty, rdr.GetNullableDateTime("WarrantyDateExpireDate"));
			LoadProperty(DateCycleDescProperty, rdr.GetNullableString("DateCycleDesc"));
			LoadProperty(OriginalAssetWarrantyIDProperty, ReadProperty(AssetWarrantyIDProperty));
			LoadProperty(OriginalDateCycleIDProperty, ReadProperty(DateCycleIDProperty));
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}

		/// <summary>
		/// Runs in a transaction scope, and fails with EntityExist before any write if the key pair
		/// is already stored.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				CheckInsert(ReadProperty(AssetWarrantyIDProperty), ReadProperty(DateCycleIDProperty));

				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyDateCycleInsert"))
				{
					SetValues(ctx, cmd);

					// When the flag is unset, the start date goes out as an output parameter. Its
					// value is not read here; Reload brings in the date the procedure stored.
					if (ReadProperty(IsWarrantyDateStartDateInputProperty))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyDateStartDate", ReadProperty(WarrantyDateStartDateProperty)));
					}
					else 
					{
						cmd.Parameters.Add(ctx.CreateOutParameter("@p_WarrantyDateStartDate", System.Data.DbType.DateTime));
					}

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetWarrantyDateCycleNew, this);

					// Reloads the stored row, so a later update of this same instance passes the
					// concurrency check.
					Reload();
				}
			}
		}

		/// <summary>
		/// Adds the parameters shared by insert and update. Each caller then adds the start date,
		/// and update also adds the original keys.
		/// </summary>
		private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsWarrantyDateStartDateInput", ReadProperty(IsWarrantyDateStartDateInputProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", ReadProperty(AssetWarrantyIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyLength", ReadProperty(WarrantyLengthProperty)));
		}

		/// <summary>
		/// Two checks run before the write: the stored row at the original keys must still match
		/// the checksum, and a changed key pair must not already exist.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				CheckConcurrency(ReadProperty(OriginalAssetWarrantyIDProperty), ReadProperty(OriginalDateCycleIDProperty));
				CheckUpdate(ReadProperty(AssetWarrantyIDProperty), ReadProperty(DateCycleIDProperty));

				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyDateCycleUpdate"))
				{
					SetValues(ctx, cmd);

					// Update always sends the start date, whatever the input flag says.
					cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyDateStartDate", ReadProperty(WarrantyDateStartDateProperty)));
					// The row is found by the keys it was loaded or last saved with.
					cmd.Parameters.Add(ctx.CreateParameter("@p_OriginalAssetWarrantyID", ReadProperty(OriginalAssetWarrantyIDProperty)));
					cmd.Parameters.Add(ctx.CreateParameter("@p_OriginalDateCycleID", ReadProperty(OriginalDateCycleIDProperty)));


					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetWarrantyDateCycleUpdate, this);
					// Reading back under the current keys moves the original keys to them, so a
					// further update finds the row where it now is.
					Reload();
				}
			}
		}

		/// <summary>
		/// Reads the row just written back through Fetch. The input flag, which Fetch does not
		/// load, is cleared as on a fetched copy; an update sends the start date either way.
		/// </summary>
		private void Reload()
		{
			LoadProperty(IsWarrantyDateStartDateInputProperty, false);
			DataPortal_Fetch(new CriteriaDate(ReadProperty(AssetWarrantyIDProperty), ReadProperty(DateCycleIDProperty)));
		}

		/// <summary>
		/// Deletes by the current keys rather than the original ones; both the concurrency check
		/// and the delete command use them.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			DataPortal_Delete(new CriteriaDate(ReadProperty(AssetWarrantyIDProperty), ReadProperty(DateCycleIDProperty)));
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(CriteriaDate criteriaDate)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// The stored row must still match the checksum taken at load, or nothing is
				// deleted.
				CheckConcurrency(ReadProperty(AssetWarrantyIDProperty), ReadProperty(DateCycleIDProperty));

				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyDateCycleDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", criteriaDate.AssetWarrantyID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", criteriaDate.DateCycleID));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetWarrantyDateCycleDelete, this);
				}
			}
		}

		/// <summary>
		/// Throws EntityExist when the key pair is already stored, and opens its own connection
		/// manager to check. exists is true for any scalar that is not null; ExecuteScalar returns
		/// null when the procedure returns no rows.
		/// </summary>
		private void CheckInsert(int assetWarrantyID, int dateCycleID)
		{
			bool exists = false;
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyDateCycleIsExists"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", assetWarrantyID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", dateCycleID));

					exists = !object.Equals(cmd.ExecuteScalar(), null);
				}
			}

			if (exists)
			{
				throw new DataPortalException(StringResources.EntityExist, this);
			}
		}

		/// <summary>
		/// Reads the stored row afresh and builds a separate object from it, whose Fetch computes a
		/// checksum the same way. A missing row throws EntityNotExist, and a checksum that differs
		/// from this object's throws ConcurrencyException.
		/// </summary>
		private void CheckConcurrency(int assetWarrantyID, int dateCycleID)
		{
			AssetWarrantyDateCycle actual = null;
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyDateCycleGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", assetWarrantyID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", dateCycleID));

					using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (reader.Read())
						{
							actual = new AssetWarrantyDateCycle(reader);
						}
					}
				}
			}

			if (object.Equals(actual, null))
			{
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetWarrantyDateCycle"), this);
			}

			if (!ReadProperty(Crc32Property).Equals(actual.Crc32))
			{
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetWarrantyDateCycle"), this);
			}
		}

		/// <summary>
		/// The existence check runs only when GetChangeState does not report NoChanged for the
		/// original and new key pairs. Moving the row onto another row's keys then fails, while an
		/// update that keeps its keys skips the lookup.
		/// </summary>
		private void CheckUpdate(int assetWarrantyID, int dateCycleID)
		{
			if (Function.GetChangeState(ReadProperty(OriginalAssetWarrantyIDProperty), assetWarrantyID, ReadProperty(OriginalDateCycleIDProperty), dateCycleID).Equals(ChangeState.NoChanged))
			{
				return;
			}

			CheckInsert(assetWarrantyID, dateCycleID);
		}

		#endregion
	}
}
