using System;
using System.Security;
using System.Data;

using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;

using FASTER.Application.Common;
using FASTER.Application.Security;

using ExceptionResources = FASTER.Application.Common.ExceptionResources;
namespace FASTER.Application.TableLookup
{
	#region TLAssetRole

	/// <summary>
	/// TLAssetRole (editable root object).<br/>
	/// This is a generated <see cref="TLAssetRole"/> business object.
	/// </summary>
	[Serializable]

	public class TLAssetRole : BusinessBase<TLAssetRole>
	{
		#region Business Properties

		/// <summary>
		/// Read-only outside the class; set only from the database on fetch and from the output
		/// parameter on insert.
		/// </summary>
		private static readonly PropertyInfo<int> AssetRoleIDProperty = RegisterProperty<int>(p => p.AssetRoleID, "Asset Role ID");
		/// <summary>
		/// Gets the Asset Role I.
		/// </summary>
		/// <value>The Asset Role I.</value>
		public int AssetRoleID
		{
			get
			{
				return GetProperty(AssetRoleIDProperty);
			}
		}

		/// <summary>
		/// Required and limited to 60 characters by the rules below; uniqueness is checked against
		/// the database on insert and on update.
		/// </summary>
		private static readonly PropertyInfo<string> AssetRoleDescProperty = RegisterProperty<string>(p => p.AssetRoleDesc, "Asset Role Description");
		/// <summary>
		/// Gets or sets the Asset Role Desc.
		/// </summary>
		/// <value>The Asset Role Desc.</value>
		public string AssetRoleDesc
		{
			get { return GetProperty(AssetRoleDescProperty); }
			set { SetProperty(AssetRoleDescProperty, value); }
		}

		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(p => p.IsObsolete, "Is Obsolete");
		/// <summary>
		/// Gets or sets the Is Obsolete.
		/// </summary>
		/// <value>The Is Obsolete.</value>
		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
			set { SetProperty(IsObsoleteProperty, value); }
		}

		// used to support optimistic concurrency
		private static readonly PropertyInfo<String> OriginalAssetRoleProperty = RegisterProperty<string>(p => p.OriginalAssetRole, "Original AssetRole");
		public string OriginalAssetRole
		{
			get { return GetProperty(OriginalAssetRoleProperty); }
		}

		/// <summary>
		/// Kept out of undo so that cancelling an edit never rolls back the checksum that the
		/// concurrency check compares against.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(p => p.Crc32, "Checksum");
		public uint Crc32
		{
			get
			{
				return GetProperty(Crc32Property);
			}
		}

		/// <summary>
		/// The ID doubles as object identity, so two new unsaved objects both report 0.
		/// </summary>
		protected override object GetIdValue()
		{
			return ReadProperty(AssetRoleIDProperty);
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

		#region Business Rules

		/// <summary>
		/// Adds the business rules.
		/// </summary>
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();

			//simple type
			BusinessRules.AddRule(new Required(AssetRoleDescProperty));
			BusinessRules.AddRule(new MaxLength(AssetRoleDescProperty, 60));
		}

		#endregion

		#region Factory Methods

		/// <summary>
		/// Factory method. Creates a new <see cref="TLAssetRole"/> object.
		/// </summary>
		public static TLAssetRole NewTLAssetRole()
		{
			if (!CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAssetRole"));
			return DataPortal.Create<TLAssetRole>();
		}

		/// <summary>
		/// Factory method. Loads a <see cref="TLAssetRole"/> object, based on given parameters.
		/// </summary>
		/// <param name="assetRoleID">The Asset Role I.</param>
		/// <returns>A reference to the fetched <see cref="TLAssetRole"/> object.</returns>
		public static TLAssetRole Get(int assetRoleID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetRole"));
			return DataPortal.Fetch<TLAssetRole>(assetRoleID);
		}

		/// <summary>
		/// Factory method. Deletes a <see cref="TLAssetRole"/> object, based on given parameters.
		/// </summary>
		/// <param name="assetRoleID">The Asset Role I.</param>
		[Obsolete("Invoke Delete_Self() instead", true)]
		public static void Delete(int assetRoleID)
		{
			if (!CanDeleteObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAssetRole"));
			DataPortal.Delete<TLAssetRole>(new SingleCriteria<TLAssetRole, int>(assetRoleID));
		}

		/// <summary>
		/// Factory method. Saves a <see cref="TLAssetRole"/> object.
		/// </summary>
		public TLAssetRole Save()
		{
			if (IsDeleted && !CanDeleteObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAssetRole"));
			if (IsNew && !CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAssetRole"));
			if (!CanEditObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLAssetRole"));
			return base.Save();
		}

		#endregion

		#region Factory Methods

		private TLAssetRole() { /* require use of factory methods */ }

		/// <summary>
		/// Loads a <see cref="TLAssetRole"/> object from the given <see cref="NullableDataReader"/>.
		/// </summary>
		/// <param name="rdr">The <see cref="NullableDataReader"/>to use.</param>
		internal TLAssetRole(NullableDataReader rdr)
		{
			// Marks the object as existing rather than new, so a save from here goes to update
			// instead of insert.
			this.MarkOld();
			Fetch(rdr);
		}

		#endregion

		#region Data Access

		/// <summary>
		/// Creation needs no database, so it runs on the client and only evaluates the rules,
		/// leaving a new object with an empty description already invalid.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			CheckObjectRules(); //force object business rule check
		}

		/// <summary>
		/// Loads a <see cref="TLAssetRole"/> object from the database, based on given criteria.
		/// </summary>
		/// <param name="criteria">The primary key value.</param>
		private void DataPortal_Fetch(int criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetRoleGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetRoleID", criteria));
					using (var dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (dr.Read())
						{
							Fetch(dr);
						}
						else
							throw new DataPortalException(ExceptionResources.TLAssetRoleGet, this);
					}
				}
			}
		}

		/// <summary>
		/// Loads a <see cref="TLAssetRole"/> object from the given NullableDataReader.
		/// </summary>
		/// <param name="dr">The NullableDataReader to use.</param>
		private void Fetch(NullableDataReader dr)
		{
			// Value properties
			LoadProperty(AssetRoleIDProperty, dr.GetInt32("AssetRoleID"));
			LoadProperty(AssetRoleDescProperty, dr.GetString("AssetRoleDesc"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			// Must follow the description load, because it copies the value just read.
			LoadProperty(OriginalAssetRoleProperty, ReadProperty(AssetRoleDescProperty));
			// Computed last, over all loaded fields, so it matches the checksum a fresh fetch of
			// the same row produces in CheckConcurrency.
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}

		/// <summary>
		/// Inserts a new <see cref="TLAssetRole"/> object in the database.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Rejects a duplicate description before anything is written.
				CheckInsert(ReadProperty(AssetRoleDescProperty));

				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetRoleInsert"))
				{
					SetParameters(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetRoleID", DbType.Int32));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLAssetRoleNew, this);
					// The new key exists only after the procedure runs, so it is read back from
					// the output parameter.
					LoadProperty(AssetRoleIDProperty, (int)cmd.Parameters["@p_AssetRoleID"].Value);
					LoadProperty(OriginalAssetRoleProperty, ReadProperty(AssetRoleDescProperty));
					// Recomputed after the ID is set so the next save's concurrency check compares
					// against the stored state.
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_AssetRoleDesc", ReadProperty(AssetRoleDescProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
		}

		/// <summary>
		/// Updates in the database all changes made to the <see cref="TLAssetRole"/> object.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			Logger.Info("AssetRole DataPortal_Update");

			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Runs before the write: compares this object's checksum with one from a fresh
				// fetch and throws if the row is gone or changed.
				CheckConcurrency(ReadProperty(AssetRoleIDProperty));
				CheckUpdate(ReadProperty(AssetRoleDescProperty));

				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetRoleUpdate"))
				{
					SetParameters(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetRoleID", ReadProperty(AssetRoleIDProperty)));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLAssetRoleUpdate, this);
					LoadProperty(OriginalAssetRoleProperty, ReadProperty(AssetRoleDescProperty));
					// Refreshed so a second save of the same object still passes the concurrency
					// check.
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			Logger.Info("AssetRole DataPortal_Delete");

			DataPortal_Delete(ReadProperty(AssetRoleIDProperty));
		}

		/// <summary>
		/// Deletes a <see cref="TLAssetRole"/> object, based on given criteria.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Stale or already deleted rows fail here before the reference check or the
				// delete.
				CheckConcurrency(criteria);

				// A role still referenced under AssetRoleID is refused instead of being removed.
				if (ForeignKeyInfoList.GetForeignKeyCount("AssetRoleID", criteria) > 0)
					throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetRoleDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetRoleID", criteria));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLAssetRoleDelete, this);
				}
			}
		}

		private void CheckInsert(string assetRoleDesc)
		{
			var assetRoleRecordExist = false;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetRoleGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetRoleDesc", assetRoleDesc));
					// Only whether a value comes back matters; any non-null first column counts as
					// an existing record.
					assetRoleRecordExist = !Equals(cmd.ExecuteScalar(), null);
				}
			}
			if (assetRoleRecordExist)
				throw new DataPortalException(StringResources.EntityExist, this);
		}

		private void CheckConcurrency(int assetRoleID)
		{
			var value = (TLAssetRole)null;

			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetRoleGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetRoleID", assetRoleID));

					using (var dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (dr.Read())
						{
							// Uses the reader constructor, so the fetched copy gets its checksum
							// from the same Fetch logic as this object.
							value = new TLAssetRole(dr);
						}
					}
				}
			}

			if (Equals(value, null))
				throw new DataPortalException(String.Format(StringResources.EntityNotExist, "TLAssetRole"), this);

			// A checksum mismatch means the row changed after this object loaded, so the save is
			// refused.
			if (!ReadProperty(Crc32Property).Equals(value.Crc32))
				throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "TLAssetRole"), this);
		}

		private void CheckUpdate(string assetRoleDesc)
		{
			// Unchanged descriptions skip the lookup; otherwise the object's own stored row would
			// count as a duplicate.
			if (assetRoleDesc.Equals(ReadProperty(OriginalAssetRoleProperty)))
				return;
			CheckInsert(assetRoleDesc);
		}

		#endregion
	}
	#endregion
}
