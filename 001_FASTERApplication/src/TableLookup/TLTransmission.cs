/*
 * Represents one editable transmission lookup row and saves it through stored procedures via the
 * CSLA data portal. Static factory methods gate creation, fetch and save behind permission checks.
 * The portal then calls the DataPortal_ methods, which open a tenant connection manager and share
 * the Fetch mapper with the reader-based constructor. Besides the edited values, the object keeps
 * the code and description as last loaded or saved, plus a checksum of its fields. Inserts and
 * updates refresh both; updates and deletes first compare the checksum with a fresh read of the
 * row, and inserts and updates refuse a code or description that already exists.
 */
using System;
using System.Data;
using System.IO;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Common = FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	[Serializable]
	public class TLTransmission : Csla.BusinessBase<TLTransmission>
	{
		#region Business Methods

		/// <summary>
		/// Registered property metadata backs every public property; the values live in the CSLA
		/// field manager, which is also what the checksum is computed from.
		/// </summary>
		private static readonly PropertyInfo<int> TransmissionIDProperty = RegisterProperty<int>(new PropertyInfo<int>("TransmissionID", "Transmission ID"));
		private static readonly PropertyInfo<string> TransmissionProperty = RegisterProperty<string>(new PropertyInfo<string>("Transmission", "Transmission"));
		private static readonly PropertyInfo<string> TransmissionDescProperty = RegisterProperty<string>(new PropertyInfo<string>("TransmissionDesc", "Transmission Description"));
		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		/// <summary>
		/// The original code and description hold the values last read from or written to the
		/// database, so CheckUpdate can tell which of the two was changed.
		/// </summary>
		private static readonly PropertyInfo<string> OriginalTransmissionProperty = RegisterProperty<string>(new PropertyInfo<string>("OriginalTransmission", "Original Transmission"));
		private static readonly PropertyInfo<string> OriginalTransmissionDescProperty = RegisterProperty<string>(new PropertyInfo<string>("OriginalTransmissionDesc", "Original Transmission Description"));
		/// <summary>
		/// Excluded from n-level undo so that cancelling edits does not roll back the checksum
		/// CheckConcurrency compares with the stored row.
		/// </summary>
		[NotUndoable()] private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(new PropertyInfo<uint>("Crc32", "Checksum"));

		private TLTransmission()
		/* Require use of factory methods */
		{ }
		/// <summary>
		/// Builds an object straight from a reader row, as CheckConcurrency does; MarkOld flags it
		/// as existing, so a save would take the update path rather than insert.
		/// </summary>
		internal TLTransmission(NullableDataReader rdr)
		/* Require use of factory methods */
		{
			MarkOld();
			Fetch(rdr);
		}

		/// <summary>
		/// The transmission code, not the numeric ID, serves as the object's identity.
		/// </summary>
		protected override object GetIdValue()
		{
			return ReadProperty(TransmissionProperty);
		}

		/// <summary>
		/// A new object fails these rules until both code and description are non-empty; the code
		/// may hold up to 10 characters and the description up to 60.
		/// </summary>
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();
			BusinessRules.AddRule(new Required(TransmissionProperty));
			BusinessRules.AddRule(new Required(TransmissionDescProperty));
			BusinessRules.AddRule(new MaxLength(TransmissionProperty, 10));
			BusinessRules.AddRule(new MaxLength(TransmissionDescProperty, 60));
		}


		#region Factory Methods

		/// <summary>
		/// All four permission checks return true unconditionally; the factories and Save still
		/// call them before touching the data portal.
		/// </summary>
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

		/// <summary>
		/// Goes through the portal's create path, which runs DataPortal_Create locally.
		/// </summary>
		public static TLTransmission NewTLTransmission()
		{
			if (!CanAddObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLTransmission"));

			return DataPortal.Create<TLTransmission>();
		}

		/// <summary>
		/// Fetches by code; the portal passes the string to DataPortal_Fetch(string), which throws
		/// if no row matches.
		/// </summary>
		public static TLTransmission Get(string transmission)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTransmission"));

			return DataPortal.Fetch<TLTransmission>(new object[] { transmission });
		}

		/// <summary>
		/// The Obsolete attribute with error set to true makes any call to this method a compile
		/// error; deletion instead means marking the object deleted and saving it, which reaches
		/// DataPortal_DeleteSelf.
		/// </summary>
		[Obsolete("Invoke Delete_Self() instead", true)]
		public static void Delete(string transmission)
		{
			if (!CanDeleteObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLTransmission"));

			DataPortal.Delete<TLTransmission>(new SingleCriteria<TLTransmission, string>(transmission));
		}

		/// <summary>
		/// The checks run in order delete, add, edit, and the edit check applies to every save,
		/// including new and deleted objects; base.Save then dispatches to insert, update or
		/// delete-self and returns the object the portal hands back.
		/// </summary>
		public TLTransmission Save()
		{
			if (IsDeleted && !CanDeleteObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLTransmission"));
			if (IsNew && !CanAddObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLTransmission"));
			if (!CanEditObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLTransmission"));

			return base.Save();
		}

		#endregion

		#region Data Access

		/// <summary>
		/// RunLocal keeps creation on the client; CheckObjectRules evaluates the rules, so the
		/// fresh object reports itself invalid until both required fields are set.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			CheckObjectRules();
		}

		/// <summary>
		/// Reads only the first row returned for the code; an empty result raises
		/// DataPortalException instead of leaving a blank object.
		/// </summary>
		private void DataPortal_Fetch(string criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTransmissionGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_Transmission", criteria));
					using (var dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (dr.Read())
						{
							Fetch(dr);
						}
						else
							throw new DataPortalException(ExceptionResources.TLTransmissionGet, this);
					}
				}
			}
		}

		/// <summary>
		/// Shared by the portal fetch and the reader constructor. The two Original fields are
		/// copied after the current values are loaded, and the checksum is taken last so that it
		/// covers every field as loaded.
		/// </summary>
		private void Fetch(NullableDataReader dr)
		{
			LoadProperty(TransmissionIDProperty, dr.GetInt32("TransmissionID"));
			LoadProperty(TransmissionProperty, dr.GetString("Transmission"));
			LoadProperty(TransmissionDescProperty, dr.GetString("TransmissionDesc"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			LoadProperty(OriginalTransmissionProperty, ReadProperty(TransmissionProperty));
			LoadProperty(OriginalTransmissionDescProperty, ReadProperty(TransmissionDescProperty));
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}

		/// <summary>
		/// Runs inside a TransactionScope, so the duplicate check and the insert commit or roll
		/// back together.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Rejects the insert before any row is written if the code or the description
				// already exists.
				CheckInsert(ReadProperty(TransmissionProperty), ReadProperty(TransmissionDescProperty));
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTransmissionInsert"))
				{
					SetParameters(ctx, cmd);
					// The stored procedure returns the generated key through this output
					// parameter, which is read back after execution.
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_TransmissionID", DbType.Int32));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLTransmissionNew, this);
					LoadProperty(TransmissionIDProperty, (int)cmd.Parameters["@p_TransmissionID"].Value);
					// Syncing the originals and recomputing the checksum makes the object match
					// the saved row, so a later update's concurrency and duplicate checks start
					// from these values.
					LoadProperty(OriginalTransmissionProperty, ReadProperty(TransmissionProperty));
					LoadProperty(OriginalTransmissionDescProperty, ReadProperty(TransmissionDescProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		/// <summary>
		/// Code, description and obsolete flag are common to insert and update; each caller adds
		/// the ID parameter itself.
		/// </summary>
		private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_Transmission", ReadProperty(TransmissionProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_TransmissionDesc", ReadProperty(TransmissionDescProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			Common.Logger.Info("Transmission DataPortal_Update");
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// The concurrency check comes before the duplicate check and the write, so a row
				// changed or removed since this object was loaded stops the update with no
				// database change.
				CheckConcurrency(ReadProperty(TransmissionIDProperty));

				CheckUpdate(ReadProperty(TransmissionProperty), ReadProperty(TransmissionDescProperty));

				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTransmissionUpdate"))
				{
					SetParameters(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateParameter("@p_TransmissionID", ReadProperty(TransmissionIDProperty)));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLTransmissionUpdate, this);
					// The same resync as after insert, so repeated saves of this instance compare
					// against what is now stored.
					LoadProperty(OriginalTransmissionProperty, ReadProperty(TransmissionProperty));
					LoadProperty(OriginalTransmissionDescProperty, ReadProperty(TransmissionDescProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			Common.Logger.Info("Transmission DataPortal_Delete");
			// Uses the loaded ID rather than the code as the delete key.
			DataPortal_Delete(ReadProperty(TransmissionIDProperty));
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				CheckConcurrency(criteria);

				// Any referencing row counted for this code blocks the delete with
				// DatabaseForeignKeyError before the stored procedure runs.
				int fkc = ForeignKeyInfoList.GetForeignKeyCount("Transmission", ReadProperty(TransmissionProperty));
				if (fkc > 0)
				{
					throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
				}

				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTransmissionDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_TransmissionID", criteria));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLTransmissionDelete, this);
				}
			}
		}

		/// <summary>
		/// Makes two lookups: first by code; only if that finds nothing, the description is added
		/// and the code parameter set to null, so the second call looks up by description. Any
		/// non-null scalar counts as a match. Inserting code "MAN" with a description another row
		/// already uses therefore fails on the second lookup, even though the code is free.
		/// </summary>
		private void CheckInsert(string transmission, string transmissionDesc)
		{
			bool exist = false;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTransmissionGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_Transmission", transmission));
					exist = !Object.Equals(cmd.ExecuteScalar(), null);

					if (!exist)
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_TransmissionDesc", transmissionDesc));
						cmd.Parameters["@p_Transmission"].Value = null;
						exist = !Object.Equals(cmd.ExecuteScalar(), null);
					}
				}
			}

			if (exist)
				throw new DataPortalException(StringResources.EntityExist, this);
		}

		/// <summary>
		/// Only values that differ from their originals are looked up, so saving an unchanged code
		/// and description skips the database entirely, and the row's own unchanged value never
		/// counts as a duplicate of itself.
		/// </summary>
		private void CheckUpdate(string transmission, string transmissionDesc)
		{
			bool exist = false;

			ChangeState change = Function.GetChangeState(ReadProperty(OriginalTransmissionProperty), transmission
				, ReadProperty(OriginalTransmissionDescProperty), transmissionDesc);

			if (change.Equals(ChangeState.NoChange))
				return;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTransmissionGet"))
				{
					// ParamOneOnly looks up just the code, ParamTwoOnly just the description, and
					// any other state both, code first, as in CheckInsert.
					if (change.Equals(ChangeState.ParamOneOnly))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_Transmission", transmission));
						exist = !Object.Equals(cmd.ExecuteScalar(), null);
					}
					else if (change.Equals(ChangeState.ParamTwoOnly))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_TransmissionDesc", transmissionDesc));
						exist = !Object.Equals(cmd.ExecuteScalar(), null);
					}
					else
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_Transmission", transmission));
						exist = !Object.Equals(cmd.ExecuteScalar(), null);

						if (!exist)
						{
							cmd.Parameters.Add(ctx.CreateParameter("@p_TransmissionDesc", transmissionDesc));
							cmd.Parameters["@p_Transmission"].Value = null;
							exist = !Object.Equals(cmd.ExecuteScalar(), null);
						}
					}
				}
			}

			if (exist)
				throw new DataPortalException(StringResources.EntityExist, this);
		}

		/// <summary>
		/// Loads the stored row by ID into a throwaway instance whose Fetch computes its checksum
		/// the same way, then compares that with this object's checksum; a missing row raises
		/// EntityNotExist and a mismatch raises ConcurrencyException.
		/// </summary>
		private void CheckConcurrency(int transmissionID)
		{
			TLTransmission savedObject = null;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTransmissionGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_TransmissionID", transmissionID));
					using (var dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (dr.Read())
						{
							savedObject = new TLTransmission(dr);
						}
					}
				}
			}

			if (Object.Equals(savedObject, null))
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLTransmission"), this);

			if (!ReadProperty(Crc32Property).Equals(savedObject.Crc32))
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLTransmission"), this);
		}

		#endregion

		#endregion

		#region Properties

		/// <summary>
		/// The ID is set only by Fetch or by the insert's output parameter, so it has no setter.
		/// </summary>
		public int TransmissionID
		{
			get { return GetProperty(TransmissionIDProperty); }
		}

		public string Transmission
		{
			get { return GetProperty(TransmissionProperty); }
			set { SetProperty(TransmissionProperty, value); }
		}

		public string TransmissionDesc
		{
			get { return GetProperty(TransmissionDescProperty); }
			set { SetProperty(TransmissionDescProperty, value); }
		}

		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
			set { SetProperty(IsObsoleteProperty, value); }
		}

		/// <summary>
		/// The originals and the checksum are read-only; they change only on load, insert and
		/// update.
		/// </summary>
		public string OriginalTransmission
		{
			get { return GetProperty(OriginalTransmissionProperty); }
		}

		public string OriginalTransmissionDesc
		{
			get { return GetProperty(OriginalTransmissionDescProperty); }
		}

		public uint Crc32
		{
			get { return GetProperty(Crc32Property); }
		}

		#endregion
	}
}
