/*
 * Keeps one row of the diversity code lookup table as an editable CSLA business object and saves
 * it through stored procedures. Factory methods check permissions, then go through the DataPortal,
 * which calls the DataPortal_ methods to create, fetch, insert, update or delete. Fetch, insert
 * and update each store a snapshot of the code and description in the Original properties and a
 * checksum in Crc32, and later writes depend on both. Before an update or delete, CheckConcurrency
 * rereads the row and compares checksums. Insert and update also look for duplicate codes or
 * descriptions before writing, using the same Get procedure that loads rows by ID.
 */
#region "Using statements"

using FASTER.Application.Common;
using FASTER.Application.Security;
using System;
using Csla;
using Csla.Serialization;
using System.ComponentModel;
using System.Data;
using System.Security;

#endregion

namespace FASTER.Application.TableLookup
{
	/// <summary>
	///     Holds diversity code table information.
	/// </summary>
	[Serializable]
	public class TLDiversityCode : BusinessBase<TLDiversityCode>
	{
		#region "Variable definitions"

		#region "Properties"

		/// <summary>
		/// Set only from the database, by Fetch or by the insert's output parameter, so there is no
		/// public setter.
		/// </summary>
		private static readonly PropertyInfo<int> DiversityCodeIDProperty =
			RegisterProperty(new PropertyInfo<int>("DiversityCodeID", "Diversity Code ID"));

		/// <summary>
		///     Gets the Diversity Code ID value.
		/// </summary>
		public int DiversityCodeID
		{
			get { return GetProperty(DiversityCodeIDProperty); }
		}

		private static readonly PropertyInfo<string> DiversityCodeProperty =
			RegisterProperty(new PropertyInfo<string>("DiversityCode", "Diversity Code"));

		/// <summary>
		///     Gets or sets the Diversity Code value.
		/// </summary>
		public string DiversityCode
		{
			get { return GetProperty(DiversityCodeProperty); }
			set { SetProperty(DiversityCodeProperty, value); }
		}

		private static readonly PropertyInfo<string> DiversityCodeDescProperty =
			RegisterProperty(new PropertyInfo<string>("DiversityCodeDesc", "Diversity Code Description"));

		/// <summary>
		///     Gets or sets the Diversity Code Description value.
		/// </summary>
		public string DiversityCodeDesc
		{
			get { return GetProperty(DiversityCodeDescProperty); }
			set { SetProperty(DiversityCodeDescProperty, value); }
		}

		private static readonly PropertyInfo<bool> IsObsoleteProperty =
			RegisterProperty(new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

		/// <summary>
		///     Gets or sets the Is Obsolete value.
		/// </summary>
		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
			set { SetProperty(IsObsoleteProperty, value); }
		}

		/// <summary>
		/// Holds the code as it was last loaded or saved; CheckUpdate compares it with the current
		/// code to decide which duplicate lookups to run.
		/// </summary>
		private static readonly PropertyInfo<string> OriginalDiversityCodeProperty =
			RegisterProperty(new PropertyInfo<string>("OriginalDiversityCode", "Original DiversityCode"));

		/// <summary>
		///     Gets the Original DiversityCode value.
		/// </summary>
		public string OriginalDiversityCode
		{
			get { return GetProperty(OriginalDiversityCodeProperty); }
		}

		/// <summary>
		/// Holds the description as it was last loaded or saved, the second input to the
		/// change-state comparison in CheckUpdate.
		/// </summary>
		private static readonly PropertyInfo<string> OriginalDiversityCodeDescProperty =
			RegisterProperty(
				new PropertyInfo<string>("OriginalDiversityCodeDesc", "Original Diversity Code Description")
			);

		/// <summary>
		///     Gets the Original Diversity Code Description value.
		/// </summary>
		public string OriginalDiversityCodeDesc
		{
			get { return GetProperty(OriginalDiversityCodeDescProperty); }
		}

		/// <summary>
		/// Checksum of the field values at the last load or save; CheckConcurrency compares it with
		/// a checksum built from a fresh read of the row.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty(new PropertyInfo<uint>("Crc32", "Checksum"));

		/// <summary>
		///     Gets the Checksum value.
		/// </summary>
		public uint Crc32
		{
			get { return GetProperty(Crc32Property); }
		}

		#endregion

		#endregion

		#region "Constructors"

		/// <summary>
		///     Constructor.
		/// </summary>
		private TLDiversityCode()
		{
			/* Force use of factory methods */
		}

		/// <summary>
		///     Constructor.
		/// </summary>
		internal TLDiversityCode(NullableDataReader rdr)
		{
			// Marks the object as already stored so that a later save is treated as an update
			// rather than an insert; CheckConcurrency uses this constructor to build a copy of the
			// current database row.
			MarkOld();
			Fetch(rdr);
		}

		#endregion

		#region "Standard Methods"

		/// <summary>
		/// Returns the ID as the identity CSLA uses to compare instances.
		/// </summary>
		protected override object GetIdValue()
		{
			return ReadProperty(DiversityCodeIDProperty);
		}

		#endregion

		#region "Factory Methods"

		public static bool CanAddObject()
		{
			// Always returns true as written, so the permission checks that call it pass.
			return true;
		}

		/// <summary>
		///     Gets a new <see cref="TLDiversityCode" />.
		/// </summary>
		/// <returns>A reference to the newly created object.</returns>
		public static TLDiversityCode NewTLDiversityCode()
		{
			if (!CanAddObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLDiversityCode"));

			return DataPortal.Create<TLDiversityCode>();
		}

		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		///     Gets an existing <see cref="TLDiversityCode" />.
		/// </summary>
		/// <returns>A reference to the fetched object.</returns>
		public static TLDiversityCode Get(int diversityCodeID)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDiversityCode"));

			return DataPortal.Fetch<TLDiversityCode>(diversityCodeID);
		}

		public static bool CanDeleteObject()
		{
			return true;
		}

		/// <summary>
		///     Deletes an instance of <see cref="TLDiversityCode" />.
		/// </summary>
		[Obsolete("Invoke Delete_Self() instead", true)]
		public static void Delete(int diversityCodeID)
		{
			// The method is marked obsolete with error set to true, so any call to it fails to
			// compile and deletes must use the instance path, which goes to DataPortal_DeleteSelf.
			if (!CanDeleteObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLDiversityCode"));

			DataPortal.Delete<TLDiversityCode>(new SingleCriteria<TLDiversityCode, int>(diversityCodeID));
		}

		public static bool CanEditObject()
		{
			return true;
		}

		/// <summary>
		///     Saves the <see cref="TLDiversityCode" />.
		/// </summary>
		/// <returns>A reference to the saved object.</returns>
		public new TLDiversityCode Save()
		{
			// Runs the delete check first for deleted objects, then the add check for new ones,
			// and then the edit check for every save; all three Can methods return true as the
			// code stands.
			if (IsDeleted && !CanDeleteObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLDiversityCode"));

			if (IsNew && !CanAddObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLDiversityCode"));

			if (!CanEditObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLDiversityCode"));

			// The base Save sends the object to the DataPortal, which picks insert, update or
			// delete from the IsNew and IsDeleted flags.
			return base.Save();
		}

		#endregion

		#region "Data Access Methods"

		/// <summary>
		///     Factory method to create a new <see cref="TLDiversityCode" /> object.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			// Runs locally and touches no database; it only evaluates business rules on the empty
			// object.
			CheckObjectRules();
		}

		/// <summary>
		///     Factory method to fetch an existing <see cref="TLDiversityCode" /> object.
		/// </summary>
		/// <param name="criteria">The Diversity Code ID value of the <see cref="TLDiversityCode" /> to fetch.</param>
		private void DataPortal_Fetch(int criteria)
		{
			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLDiversityCodeGet"))
				{
					cmd.Parameters.Add(cm.CreateParameter("@p_DiversityCodeID", criteria));

					// CloseConnection makes the connection close when the reader is disposed.
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(CommandBehavior.CloseConnection)))
					{
						if (dr.Read())
						{
							Fetch(dr);
						}
						else
						{
							// A missing ID is reported as an error rather than returning an empty
							// object.
							throw new DataPortalException(ExceptionResources.TLDiversityCodeGet, this);
						}
					}
				}
			}
		}

		/// <summary>
		///     Fetches the data.
		/// </summary>
		private void Fetch(NullableDataReader dr)
		{
			LoadProperty(DiversityCodeIDProperty, dr.GetInt32("DiversityCodeID"));
			LoadProperty(DiversityCodeProperty, dr.GetString("DiversityCode"));
			LoadProperty(DiversityCodeDescProperty, dr.GetString("DiversityCodeDesc"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			// Copies the freshly loaded values into the Original snapshot, which gives CheckUpdate
			// its baseline for this load.
			LoadProperty(OriginalDiversityCodeProperty, ReadProperty(DiversityCodeProperty));
			LoadProperty(OriginalDiversityCodeDescProperty, ReadProperty(DiversityCodeDescProperty));
			// The checksum must be computed last, after every field is loaded, so that it covers
			// the same values a later CheckConcurrency read will produce for an unchanged row.
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}

		/// <summary>
		///     Factory method to persist a new <see cref="TLDiversityCode" /> object.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// The duplicate check runs before the insert command is built, so a duplicate code
				// or description throws and nothing is written.
				CheckInsert(ReadProperty(DiversityCodeProperty), ReadProperty(DiversityCodeDescProperty));
				using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLDiversityCodeInsert"))
				{
					SetParameters(cm, cmd);
					// The stored procedure returns the new row's ID through this output parameter;
					// it is read back after the insert succeeds.
					cmd.Parameters.Add(cm.CreateOutParameter("@p_DiversityCodeID", DbType.Int32));

					// Runs inside the TransactionScope set by the attribute; CheckRowsAffected
					// compares the returned row count with what is expected and throws with the
					// given resource message otherwise.
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLDiversityCodeNew, this);

					LoadProperty(DiversityCodeIDProperty, (int)cmd.Parameters["@p_DiversityCodeID"].Value);
					// Refreshes the snapshot and checksum to the values just saved, so a following
					// update sees no change and passes its concurrency check against the new row.
					LoadProperty(OriginalDiversityCodeProperty, ReadProperty(DiversityCodeProperty));
					LoadProperty(OriginalDiversityCodeDescProperty, ReadProperty(DiversityCodeDescProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		/// <summary>
		///     Sets the parameters used to persist an object.
		/// </summary>
		/// <param name="ctx"><see cref="ZennotiaConnectionManager" /> object.</param>
		/// <param name="cmd"><see cref="CommandWrapper" /> object.</param>
		private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			// Shared by insert and update; each caller adds its own ID parameter afterwards, as an
			// output for insert and an input for update.
			cmd.Parameters.Add(ctx.CreateParameter("@p_DiversityCode", ReadProperty(DiversityCodeProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_DiversityCodeDesc", ReadProperty(DiversityCodeDescProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
		}

		/// <summary>
		///     Factory method to persist updates to an existing <see cref="TLDiversityCode" /> object.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			Logger.Info("DiversityCode DataPortal_Update");

			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// The concurrency check comes first, so a row changed or removed by someone else
				// fails before any duplicate lookup or write.
				CheckConcurrency(ReadProperty(DiversityCodeIDProperty));
				// Only the fields that differ from the Original snapshot are checked for
				// duplicates, so saving an unchanged code does not match the row itself.
				CheckUpdate(ReadProperty(DiversityCodeProperty), ReadProperty(DiversityCodeDescProperty));
				using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLDiversityCodeUpdate"))
				{
					SetParameters(cm, cmd);
					cmd.Parameters.Add(cm.CreateParameter("@p_DiversityCodeID", ReadProperty(DiversityCodeIDProperty)));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLDiversityCodeUpdate, this);

					// Resets the baseline after a successful update; without it the next update
					// would compare against stale values and checksum.
					LoadProperty(OriginalDiversityCodeProperty, ReadProperty(DiversityCodeProperty));
					LoadProperty(OriginalDiversityCodeDescProperty, ReadProperty(DiversityCodeDescProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		/// <summary>
		///     Factory method to delete an existing <see cref="TLDiversityCode" /> object.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			Logger.Info("DiversityCode DataPortal_Delete");

			// Passes the current ID to the private delete, which performs the concurrency and
			// foreign key checks.
			DataPortal_Delete(ReadProperty(DiversityCodeIDProperty));
		}

		/// <summary>
		///     Factory method to delete an existing <see cref="TLDiversityCode" /> object.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int criteria)
		{
			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				CheckConcurrency(criteria);
				// A delete is refused while any row still refers to this ID through a
				// DiversityCodeID column.
				if (ForeignKeyInfoList.GetForeignKeyCount("DiversityCodeID", criteria) > 0)
					throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

				using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLDiversityCodeDelete"))
				{
					cmd.Parameters.Add(cm.CreateParameter("@p_DiversityCodeID", criteria));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLDisposeStatusDelete, this);
				}
			}
		}

		/// <summary>
		///     Checks the row to insert for duplicates.
		/// </summary>
		private void CheckInsert(string diversityCode, string diversityCodeDesc)
		{
			var exists = false;

			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLDiversityCodeGet"))
				{
					cmd.Parameters.Add(cm.CreateParameter("@p_DiversityCode", diversityCode));
					// ExecuteScalar returns null when the procedure yields no row, so a non-null
					// result means the code is already in use.
					exists = !object.Equals(cmd.ExecuteScalar(), null);

					if (exists == false)
					{
						// The second lookup adds the description and clears the code parameter so
						// the same command searches by description alone; for example, code "A"
						// unused but description "Asian" present makes the second call return a
						// row and the insert is rejected.
						cmd.Parameters.Add(cm.CreateParameter("@p_DiversityCodeDesc", diversityCodeDesc));
						cmd.Parameters["@p_DiversityCode"].Value = null;

						exists = !object.Equals(cmd.ExecuteScalar(), null);
					}
				}
			}

			if (exists) throw new DataPortalException(StringResources.EntityExist, this);
		}

		/// <summary>
		/// Checks the row to update for duplicates.
		/// </summary>
		private void CheckUpdate(string diversityCode, string diversityCodeDesc)
		{
			var exists = false;
			// The change state compares the Original snapshot with the values about to be saved,
			// and the branches below follow it.
			var changeState = Function.GetChangeState(ReadProperty(OriginalDiversityCodeProperty), diversityCode, ReadProperty(OriginalDiversityCodeDescProperty), diversityCodeDesc);
			if (changeState.Equals(ChangeState.NoChange)) return;
			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLDiversityCodeGet"))
				{
					// Only the code changed, so only the code is looked up.
					if (changeState.Equals(ChangeState.ParamOneOnly))
					{
						cmd.Parameters.Add(cm.CreateParameter("@p_DiversityCode", diversityCode));
						exists = !object.Equals(cmd.ExecuteScalar(), null);
					}
					else if (changeState.Equals(ChangeState.ParamTwoOnly))
					{
						cmd.Parameters.Add(cm.CreateParameter("@p_DiversityCodeDesc", diversityCodeDesc));
						exists = !object.Equals(cmd.ExecuteScalar(), null);
					}
					else
					{
						// Both fields changed, so the code is looked up first and the description
						// only if the code is free, as in CheckInsert.
						cmd.Parameters.Add(cm.CreateParameter("@p_DiversityCode", diversityCode));
						exists = !object.Equals(cmd.ExecuteScalar(), null);
						if (exists == false)
						{
							cmd.Parameters.Add(cm.CreateParameter("@p_DiversityCodeDesc", diversityCodeDesc));
							cmd.Parameters["@p_DiversityCode"].Value = null;

							exists = !object.Equals(cmd.ExecuteScalar(), null);
						}
					}
				}
			}
			if (exists) throw new DataPortalException(StringResources.EntityExist, this);
		}

		/// <summary>
		/// Compares the checksum kept on this object with one computed from the row now in the
		/// database; any edit made to the row elsewhere since this object was loaded or saved
		/// changes the checksum, and the write is rejected.
		/// </summary>
		private void CheckConcurrency(int diversityCodeID)
		{
			TLDiversityCode current = null;

			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLDiversityCodeGet"))
				{
					cmd.Parameters.Add(cm.CreateParameter("@p_DiversityCodeID", diversityCodeID));

					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (dr.Read())
						{
							// Building a full instance runs Fetch, which computes the Crc32 of the
							// stored row for comparison.
							current = new TLDiversityCode(dr);
						}
					}
				}
			}

			// A row deleted elsewhere is reported as missing rather than as a concurrency
			// conflict.
			if (object.Equals(current, null)) throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLDiversityCode"), this);

			if (!ReadProperty(Crc32Property).Equals(current.Crc32)) throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLDiversityCode"), this);
		}

		#endregion
	}
}
