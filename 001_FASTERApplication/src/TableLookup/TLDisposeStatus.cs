using System;
using Csla;
using Csla.Serialization;
using System.ComponentModel;
using System.Security.Principal;
using System.Security.Permissions;
using Csla.Core;
using System.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// TLDisposeStatus (Editable Root Business Object).<br />
	/// </summary>
	[Serializable()]
	public class TLDisposeStatus : BusinessBase<TLDisposeStatus>
	{
		#region Business Properties and Methods

		#region Attribute Properties

		private static readonly PropertyInfo<int> DisposeStatusIDProperty = RegisterProperty<int>(typeof(TLDisposeStatus), new PropertyInfo<int>("DisposeStatusID", "Dispose Status ID"));
		/// <summary>
		/// Gets the Dispose Status ID.
		/// </summary>
		/// <value>The Dispose Status ID.</value>
		public int DisposeStatusID
		{
		  get { return GetProperty(DisposeStatusIDProperty); }
		}

		private static readonly PropertyInfo<string> DisposeStatusProperty = RegisterProperty<string>(typeof(TLDisposeStatus), new PropertyInfo<string>("DisposeStatus", "Dispose Status"));
		/// <summary>
		/// Gets and sets the Dispose Status.
		/// </summary>
		/// <value>The Dispose Status.</value>
		public string DisposeStatus
		{
		  get { return GetProperty(DisposeStatusProperty); }
		  set { SetProperty(DisposeStatusProperty, value); }
		}

		private static readonly PropertyInfo<string> DisposeStatusDescProperty = RegisterProperty<string>(typeof(TLDisposeStatus), new PropertyInfo<string>("DisposeStatusDesc", "Dispose Status Description"));
		/// <summary>
		/// Gets and sets the Dispose Status Description.
		/// </summary>
		/// <value>The Dispose Status Description.</value>
		public string DisposeStatusDesc
		{
		  get { return GetProperty(DisposeStatusDescProperty); }
		  set { SetProperty(DisposeStatusDescProperty, value); }
		}

		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLDisposeStatus), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		/// <summary>
		/// Gets and sets the Is Obsolete.
		/// </summary>
		/// <value><c>true</c> if Is Obsolete; otherwise, <c>false</c>.</value>
		public bool IsObsolete
		{
		  get { return GetProperty(IsObsoleteProperty); }
		  set { SetProperty(IsObsoleteProperty, value); }
		}

		#endregion

		#region Optimistic Concurrency Properties

		private static readonly PropertyInfo<string> OriginalDisposeStatusProperty = RegisterProperty<string>(typeof(TLDisposeStatus), new PropertyInfo<string>("OriginalDisposeStatus", "Original DisposeStatus"));
		/// <summary>
		/// Gets the Original Dispose Status.
		/// </summary>
		/// <value>The Original Dispose Status.</value>
		public string OriginalDisposeStatus
		{
		  get { return GetProperty(OriginalDisposeStatusProperty); }
		}

		private static readonly PropertyInfo<string> OriginalDisposeStatusDescProperty = RegisterProperty<string>(typeof(TLDisposeStatus), new PropertyInfo<string>("OriginalDisposeStatusDesc", "Original Dispose Status Description"));
		/// <summary>
		/// Gets the Original Dispose Status Description.
		/// </summary>
		/// <value>The Original Dispose Status Description.</value>
		public string OriginalDisposeStatusDesc
		{
		  get { return GetProperty(OriginalDisposeStatusDescProperty); }
		}

		/// <summary>
		/// Kept out of undo so that cancelling edits does not roll back the checksum taken at fetch
		/// or save, which is the baseline for the concurrency check.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLDisposeStatus), new PropertyInfo<uint>("Crc32", "Checksum"));
		/// <summary>
		/// Gets a value indicating the Checksum of all the properties
		/// </summary>
		/// <value>The Checksum.</value>
		public uint Crc32
		{
		  get { return this.GetProperty(Crc32Property); }
		}

		#endregion

		/// <summary>
		/// Return the value of the ID property.
		/// </summary>
		/// <returns>Value of the ID property.</returns>
		protected override object GetIdValue()
		{
			return ReadProperty(DisposeStatusIDProperty);
		}

		#region Validation Rules

		/// <summary>
		/// Add object authorization rules.
		/// </summary>
		/// <remarks>
		/// <c>AddBusinessRules()</c> is called when the [RunLocal] business
		/// object is created on the client and on the server.
		/// </remarks>
		protected override void AddBusinessRules ()
		{
			base.AddBusinessRules();
			BusinessRules.AddRule(new Csla.Rules.CommonRules.Required (DisposeStatusProperty));
			BusinessRules.AddRule(new Csla.Rules.CommonRules.Required (DisposeStatusDescProperty));
			// The code is a single character and the description at most 60; both are required, so
			// an empty value fails validation before any save.
			BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength (DisposeStatusProperty, 1));
			BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength (DisposeStatusDescProperty, 60));
		}
		#endregion

		#region Factory Methods

		/// <summary>
		/// Determines whether this instance can add object.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance can add object; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanAddObject () 
		{
			return true;
		}

		/// <summary>
		/// Determines whether this instance can get object.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance can get object; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanGetObject () 
		{
			return true;
		}

		/// <summary>
		/// Determines whether this instance can delete object.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance can delete object; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanDeleteObject () 
		{
			return true;
		}

		/// <summary>
		/// Determines whether this instance [can edit object].
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance [can edit object]; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanEditObject () 
		{
			return true;
		}

		/// <summary>
		/// Factory method. Creates a new <see cref="TLDisposeStatus"/> object.
		/// </summary>
		/// <returns>A reference to the created <see cref="TLDisposeStatus"/> object.</returns>
		public static TLDisposeStatus NewTLDisposeStatus ()
		{
			if (!CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLDisposeStatus"));
			
			return DataPortal.Create<TLDisposeStatus>();
		}

		/// <summary>
		/// Factory method. Loads a <see cref="TLDisposeStatus"/> business object.
		/// </summary>
		/// <returns>A reference to the fetched <see cref="TLDisposeStatus"/> business object.</returns>
		public static TLDisposeStatus Get (string disposeStatus)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDisposeStatus"));

			return DataPortal.Fetch<TLDisposeStatus>(disposeStatus);
		}

		/// <summary>
		/// Factory method. Deletes a <see cref="TLDisposeStatus"/> business object.
		/// </summary>
		[Obsolete("Invoke Delete_Self() instead", true)]
		public static void Delete (int disposeStatusID)
		{
			if (!CanDeleteObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLDisposeStatus"));
			
			DataPortal.Delete<TLDisposeStatus>(new SingleCriteria<TLDisposeStatus, int>(disposeStatusID));
		}

		/// <summary>
		/// Factory method. Saves a <see cref="TLDisposeStatus"/> object.
		/// </summary>
		/// <returns>A reference to the saved <see cref="TLDisposeStatus"/> object.</returns>
		public TLDisposeStatus Save ()
		{
			// The delete check applies only to deleted objects and the add check only to new ones,
			// but the edit check applies to every save, deletes and inserts included.
			if (IsDeleted && !CanDeleteObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLDisposeStatus"));
			
			if (IsNew && !CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLDisposeStatus"));

			if (!CanEditObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLDisposeStatus"));

			return base.Save();
		}

		/// <summary>
		/// Called when [data portal create].
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			// Runs the rules at once, so a new record is invalid until code and description are
			// filled in.
			base.CheckObjectRules();

			//no data access
		}

		private TLDisposeStatus ()
		{
			/* require use of factory method */
		}

		/// <summary>
		/// Creates an existing <see cref="TLDisposeStatus"/> object from the given NullableDataReader.
		/// </summary>
		/// <param name="rdr">The NullableDataReader to use.</param>
		internal TLDisposeStatus (NullableDataReader rdr)
		{
			// Marked old before loading, so a record built from a reader is treated as existing
			// and a later save goes to update, not insert.
			MarkOld();
			Fetch(rdr);
		}

		#endregion

		#endregion

		#region Data Access

		/// <summary>
		/// Loads a <see cref="TLDisposeStatus"/> object from the database, based on given criteria.
		/// </summary>
		/// <param name="criteria">The object ID.</param>
		private void DataPortal_Fetch (string criteria)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDisposeStatusGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeStatus", criteria));

					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (dr.Read())
						{
							Fetch(dr);
						}
						else
						{
							// A code with no matching row raises an error instead of returning an
							// empty object.
							throw new DataPortalException(ExceptionResources.TLDisposeStatusGet, this);
						}
					}
				}
			}
		}

		private void Fetch (NullableDataReader rdr)
		{
			LoadProperty(DisposeStatusIDProperty, rdr.GetInt32("DisposeStatusID"));
			LoadProperty(DisposeStatusProperty, rdr.GetString("DisposeStatus"));
			LoadProperty(DisposeStatusDescProperty, rdr.GetString("DisposeStatusDesc"));
			LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
			// The original code and description are captured here, after loading, so CheckUpdate
			// can tell which of the two fields the user changed since the fetch.
			LoadProperty(OriginalDisposeStatusProperty, ReadProperty(DisposeStatusProperty));
			LoadProperty(OriginalDisposeStatusDescProperty, ReadProperty(DisposeStatusDescProperty));
			// The checksum covers the fields just loaded and is compared in CheckConcurrency
			// against a fresh read of the row; a stored value that differs means another user
			// changed the row since this fetch.
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}

		/// <summary>
		/// Insert a new <see cref="TLDisposeStatus"/> object in database.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert ()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				var disposeStatus = ReadProperty<string>(DisposeStatusProperty);
				var disposeStatusDesc = ReadProperty<string>(DisposeStatusDescProperty);

				CheckInsert(disposeStatus, disposeStatusDesc);

				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDisposeStatusInsert"))
				{
					SetValues(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_DisposeStatusID", DbType.Int32));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLDisposeStatusNew, this);

					// The new identity comes back only through the output parameter, and the
					// checksum is recomputed so that a later update or delete compares against the
					// saved state.
					LoadProperty(DisposeStatusIDProperty, (int)cmd.Parameters["@p_DisposeStatusID"].Value);
					LoadProperty(OriginalDisposeStatusProperty, ReadProperty(DisposeStatusProperty));
					LoadProperty(OriginalDisposeStatusDescProperty, ReadProperty(DisposeStatusDescProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		/// <summary>
		/// Updates in the database all changes made to the <see cref="TLDisposeStatus"/> object.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update ()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// The concurrency check runs before the duplicate check and the update, so a stale
				// object fails as a concurrency error rather than as a duplicate or a silent
				// overwrite.
				CheckConcurrency(ReadProperty(DisposeStatusIDProperty));
				CheckUpdate(ReadProperty(DisposeStatusProperty), ReadProperty(DisposeStatusDescProperty));

				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDisposeStatusUpdate"))
				{
					SetValues(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeStatusID", ReadProperty(DisposeStatusIDProperty)));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLDisposeStatusUpdate, this);

					// The checksum is recomputed after the update so that a following save of this
					// same instance passes the concurrency check against the row it just wrote.
					LoadProperty(OriginalDisposeStatusProperty, ReadProperty(DisposeStatusProperty));
					LoadProperty(OriginalDisposeStatusDescProperty, ReadProperty(DisposeStatusDescProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		/// <summary>
		/// Sets the values.
		/// </summary>
		/// <param name="ctx">The context.</param>
		/// <param name="cmd">The command.</param>
		private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeStatus", ReadProperty(DisposeStatusProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeStatusDesc", ReadProperty(DisposeStatusDescProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
		}

		/// <summary>
		/// Self deletes the <see cref="TLDisposeStatus"/> object from database.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf ()
		{
			// Deletion is keyed on the numeric ID, while fetching is keyed on the one-letter code.
			DataPortal_Delete(ReadProperty(DisposeStatusIDProperty));
		}

		/// <summary>
		/// Deletes the <see cref="TLDisposeStatus"/> object from database.
		/// </summary>
		/// <param name="criteria">The delete criteria.</param>
		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete (int criteria)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// The concurrency check comes first, so the reference count uses a code that
				// matches the stored row.
				CheckConcurrency(criteria);

				// A code still referenced elsewhere is refused before the delete command runs, so
				// the stored procedure is never asked to remove a code in use.
				if (ForeignKeyInfoList.GetForeignKeyCount("DisposeStatus", ReadProperty(DisposeStatusProperty)) > 0)
				{
					throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
				}

				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDisposeStatusDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeStatusID", criteria));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLDisposeStatusDelete, this);
				}
			}
		}

		/// <summary>
		/// Checks the insert.
		/// </summary>
		/// <param name="disposeStatus">The DisposeStatus.</param>
		/// <param name="disposeStatusDesc">The DisposeStatusDesc.</param>
		private void CheckInsert (string disposeStatus, string disposeStatusDesc)
		{
			bool isExists = false;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDisposeStatusGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeStatus", disposeStatus));

					// Only whether a first column comes back matters here; no row gives null, and
					// any row at all counts as a duplicate.
					isExists = !Object.Equals(cmd.ExecuteScalar(), null);

					if (!isExists)
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeStatusDesc", disposeStatusDesc));
						// The code parameter is cleared so the second lookup matches on
						// description alone; together the two lookups reject a new record whose
						// code or description is already taken.
						cmd.Parameters ["@p_DisposeStatus"].Value = null;
						isExists = !Object.Equals(cmd.ExecuteScalar(), null);
					}
				}
			}

			if (isExists)
			{
				throw new DataPortalException(StringResources.EntityExist, this);
			}
		}

		/// <summary>
		/// Checks the concurrency.
		/// </summary>
		/// <param name="disposeStatusID">The Dispose StatusID.</param>
		private void CheckConcurrency (int disposeStatusID)
		{
			TLDisposeStatus obj = null;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDisposeStatusGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeStatusID", disposeStatusID));

					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (dr.Read())
						{
							// The row is built through the reader constructor, so its checksum is
							// computed the same way as in Fetch and the two values can be compared
							// directly.
							obj = new TLDisposeStatus(dr);
						}
					}
				}
			}

			if (Object.Equals(obj, null))
			{
				throw new DataPortalException(String.Format(StringResources.EntityNotExist, "TLDisposeStatus"), this);
			}

			// Any difference in a loaded field since this object was read gives a different
			// checksum and rejects the save or delete.
			if (!ReadProperty(Crc32Property).Equals(obj.Crc32))
			{
				throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "TLDisposeStatus"), this);
			}
		}

		/// <summary>
		/// Checks the update.
		/// </summary>
		/// <param name="disposeStatus">The DisposeStatus.</param>
		/// <param name="disposeStatusDesc">The DisposeStatusDesc.</param>
		private void CheckUpdate (string disposeStatus, string disposeStatusDesc)
		{
			bool isExists = false;

			var itemChanged = Function.GetChangeState(
				ReadProperty(OriginalDisposeStatusProperty), disposeStatus,
				ReadProperty(OriginalDisposeStatusDescProperty), disposeStatusDesc);

			// With neither code nor description changed there is nothing to collide with, so no
			// lookup runs; only the obsolete flag can differ in that case.
			if (itemChanged.Equals(ChangeState.NoChange))
				return;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDisposeStatusGet"))
				{
					// When only one field changed, only that field is checked, because the record
					// would otherwise match itself on the unchanged field and report a false
					// duplicate.
					if (itemChanged.Equals(ChangeState.ParamOneOnly)) // key has changed only
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeStatus", disposeStatus));
						isExists = !Object.Equals(cmd.ExecuteScalar(), null);
					}
					else if (itemChanged.Equals(ChangeState.ParamTwoOnly)) // attribute has been changed
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeStatusDesc", disposeStatusDesc));
						isExists = !Object.Equals(cmd.ExecuteScalar(), null);
					}
					else
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeStatus", disposeStatus));
						isExists = !Object.Equals(cmd.ExecuteScalar(), null);

						if (!isExists)
						{
							cmd.Parameters.Add(ctx.CreateParameter("@p_DisposeStatusDesc", disposeStatusDesc));
							// Both fields changed: the code is checked first and, if free, the
							// description alone; either match raises the duplicate error.
							cmd.Parameters ["@p_DisposeStatus"].Value = null;
							isExists = !Object.Equals(cmd.ExecuteScalar(), null);
						}
					}
				}
			}

			if (isExists)
			{
				throw new DataPortalException(StringResources.EntityExist, this);
			}
		}

		#endregion
	}
}
