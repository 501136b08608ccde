/*
 * Editable CSLA business object for one custom rate type record, covering create, fetch, insert,
 * update and delete through stored procedures. Static factories and Save check the permission
 * methods, then hand off to the data portal, which calls the matching DataPortal_ method. Fetch
 * loads the row, copies code and description into the Original properties and stores a checksum in
 * Crc32. Updates and deletes first re-read the row by ID and compare checksums to detect
 * concurrent changes. Inserts, and updates that change code or description, query for an existing
 * match to reject duplicates. After each write, the Original values and Crc32 are refreshed so the
 * next save compares against what was just written.
 */
namespace FASTER.Application.TableLookup
{
	using System;
	using System.Data;
	using System.Security;
	using Csla;
	using FASTER.Application.Common;
	using FASTER.Application.Security;

	#region - TLCustomRateType -
	[Serializable]
	public class TLCustomRateType : BusinessBase<TLCustomRateType>
	{
		#region - Property Regions -
		/// <summary>
		/// Set only from the database, by Fetch or by the insert's output parameter; there is no
		/// public setter.
		/// </summary>
		private static readonly PropertyInfo<int> CustomRateTypeIDProperty = RegisterProperty<int>(typeof(TLCustomRateType), new PropertyInfo<int>("CustomRateTypeID", "Custom Rate Type ID"));
		public int CustomRateTypeID
		{
			get { return GetProperty<int>(CustomRateTypeIDProperty); }
		}

		private static readonly PropertyInfo<string> CustomRateTypeProperty = RegisterProperty<string>(typeof(TLCustomRateType), new PropertyInfo<string>("CustomRateType", "Custom Rate Type"));
		public string CustomRateType
		{
			get { return GetProperty<string>(CustomRateTypeProperty); }
			set { SetProperty<string>(CustomRateTypeProperty, value); }
		}

		private static readonly PropertyInfo<string> CustomRateTypeDescProperty = RegisterProperty<string>(typeof(TLCustomRateType), new PropertyInfo<string>("CustomRateTypeDesc", "Custom Rate Type Description"));
		public string CustomRateTypeDesc
		{
			get { return GetProperty<string>(CustomRateTypeDescProperty); }
			set { SetProperty<string>(CustomRateTypeDescProperty, value); }
		}

		public static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty<string>(typeof(TLCustomRateType), new PropertyInfo<string>("SpecialUse1", "Special Use 1"));
		public string SpecialUse1
		{
			get { return GetProperty<string>(SpecialUse1Property); }
			set { SetProperty<string>(SpecialUse1Property, value); }
		}

		public static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty<string>(typeof(TLCustomRateType), new PropertyInfo<string>("SpecialUse2", "Special Use 2"));
		public string SpecialUse2
		{
			get { return GetProperty<string>(SpecialUse2Property); }
			set { SetProperty<string>(SpecialUse2Property, value); }
		}

		public static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty<string>(typeof(TLCustomRateType), new PropertyInfo<string>("SpecialUse3", "Special Use 3"));
		public string SpecialUse3
		{
			get { return GetProperty<string>(SpecialUse3Property); }
			set { SetProperty<string>(SpecialUse3Property, value); }
		}

		public static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty<string>(typeof(TLCustomRateType), new PropertyInfo<string>("SpecialUse4", "Special Use 4"));
		public string SpecialUse4
		{
			get { return GetProperty<string>(SpecialUse4Property); }
			set { SetProperty<string>(SpecialUse4Property, value); }
		}

		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLCustomRateType), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		public bool IsObsolete
		{
			get { return GetProperty<bool>(IsObsoleteProperty); }
			set { SetProperty<bool>(IsObsoleteProperty, value); }
		}

		/// <summary>
		/// Holds the code as last loaded or saved. CheckUpdate compares it with the current value
		/// to decide which duplicate queries to run.
		/// </summary>
		private static readonly PropertyInfo<string> OriginalCustomRateTypeProperty = RegisterProperty<string>(typeof(TLCustomRateType), new PropertyInfo<string>("OriginalCustomRateType", "Original CustomRateType"));
		public string OriginalCustomRateType
		{
			get { return GetProperty<string>(OriginalCustomRateTypeProperty); }
		}

		private static readonly PropertyInfo<string> OriginalCustomRateTypeDescProperty = RegisterProperty<string>(typeof(TLCustomRateType), new PropertyInfo<string>("OriginalCustomRateTypeDesc", "Original Custom Rate Type Description"));
		public string OriginalCustomRateTypeDesc
		{
			get { return GetProperty<string>(OriginalCustomRateTypeDescProperty); }
		}

		/// <summary>
		/// NotUndoable keeps the checksum out of CSLA's undo snapshots, so cancelling an edit does
		/// not roll back the value used for concurrency checks.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLCustomRateType), new PropertyInfo<uint>("Crc32", "Checksum"));
		public uint Crc32
		{
			get { return GetProperty<uint>(Crc32Property); }
		}
		#endregion

		#region - Constructors -
		private TLCustomRateType()
		{ }

		/// <summary>
		/// Used by CheckConcurrency to build the current database row. MarkOld flags it as an
		/// existing record rather than a new one.
		/// </summary>
		private TLCustomRateType(NullableDataReader dr)
		{
			this.MarkOld();
			Fetch(dr);
		}
		#endregion

		#region - Factory Methods -
		/// <summary>
		/// The code string, not the numeric ID, serves as the object's identity value.
		/// </summary>
		protected override object GetIdValue()
		{
			return (this.ReadProperty<string>(CustomRateTypeProperty));
		}

		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();

			BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(CustomRateTypeProperty));
			BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(CustomRateTypeDescProperty));

			// For example, a code of "ABCD" breaks the three-character limit and leaves the object
			// invalid until shortened.
			BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(CustomRateTypeProperty, 3));
			BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(CustomRateTypeDescProperty, 60));
		}

		/// <summary>
		/// Determines whether this business object can add a new instance.
		/// </summary>
		public static bool CanAddObject()
		{
			return true;
		}

		/// <summary>
		/// Determines whether this business object can get the requested object(s).
		/// </summary>
		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		/// Determines whether this business object can delete instance(s).
		/// </summary>
		public static bool CanDeleteObject()
		{
			return true;
		}

		/// <summary>
		/// Determines whether this business object can update instance(s).
		/// </summary>
		public static bool CanEditObject()
		{
			return true;
		}

		/// <summary>
		/// Creates a new object, if the user has permission.
		/// </summary>
		public static TLCustomRateType NewTLCustomRateType()
		{
			if (!CanAddObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLCustomRateType"));
			}

			// DataPortal.Create runs DataPortal_Create below.
			return DataPortal.Create<TLCustomRateType>();
		}

		public static TLCustomRateType Get(string customRateType)
		{
			if (!CanGetObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCustomRateType"));
			}

			return DataPortal.Fetch<TLCustomRateType>(customRateType);
		}

		/// <summary>
		/// The Obsolete attribute has error set to true, so any call to this method fails to
		/// compile. Deletion goes through marking the object deleted and saving, which reaches
		/// DataPortal_DeleteSelf.
		/// </summary>
		[Obsolete("Invoke Delete_Self() instead", true)]
		public static void Delete(string customRateType)
		{
			if (!CanDeleteObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLCustomRateType"));
			}

			DataPortal.Delete<TLCustomRateType>(new SingleCriteria<TLCustomRateType, string>(customRateType));
		}

		public TLCustomRateType Save()
		{
			// The edit permission is checked on every save, including new and deleted objects,
			// after the more specific checks. All three permission methods return true, so none of
			// these branches throws as written.
			if (this.IsDeleted && !CanDeleteObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLCustomRateType"));
			}
			if (this.IsNew && !CanAddObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLCustomRateType"));
			}
			if (!CanEditObject())
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLCustomRateType"));
			}
			// base.Save dispatches to DataPortal_Insert, DataPortal_Update or
			// DataPortal_DeleteSelf according to IsNew and IsDeleted.
			return base.Save();
		}
		#endregion

		#region - Data Access Portal -

		/// <summary>
		/// RunLocal keeps creation on the calling side. No database call is made, only the object
		/// rule check.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			this.CheckObjectRules();
		}

		private void DataPortal_Fetch(string criteria)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCustomRateTypeGet"))
			{
				cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRateType", criteria));
				using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true))) 
				{
					// Only the first row is used. No row means the code was not found and raises
					// DataPortalException.
					if (dr.Read())
					{
						Fetch(dr);
					}
					else
					{
						throw new DataPortalException(ExceptionResources.TLCustomRateTypeGet, this);
					}
				}
			}
		}

		private void Fetch(NullableDataReader dr)
		{
			this.LoadProperty<int>(CustomRateTypeIDProperty, dr.GetInt32("CustomRateTypeID"));
			this.LoadProperty<string>(CustomRateTypeProperty, dr.GetString("CustomRateType"));
			this.LoadProperty<string>(CustomRateTypeDescProperty, dr.GetString("CustomRateTypeDesc"));
			this.LoadProperty<bool>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			// Snapshots the loaded code and description so CheckUpdate can later tell what the
			// user changed.
			this.LoadProperty<string>(OriginalCustomRateTypeProperty, this.ReadProperty<string>(CustomRateTypeProperty));
			this.LoadProperty<string>(OriginalCustomRateTypeDescProperty, this.ReadProperty<string>(CustomRateTypeDescProperty));

			// The checksum is taken over the field manager at this point, while Crc32 and the
			// SpecialUse values are still unloaded, so those fields do not feed it.
			// GetFetchChecksum reproduces this exact state, and moving this line below the
			// SpecialUse block would make stored and refetched checksums disagree.
			this.LoadProperty<uint>(Crc32Property, Function.GetChecksum(this.FieldManager));

			// Assigns through the public setters with property checks bypassed, so loading runs no
			// rules and does not mark the object dirty.
			using (BypassPropertyChecks)
			{
				SpecialUse1 = dr.GetNullableString("SpecialUse1");
				SpecialUse2 = dr.GetNullableString("SpecialUse2");
				SpecialUse3 = dr.GetNullableString("SpecialUse3");
				SpecialUse4 = dr.GetNullableString("SpecialUse4");
			}
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// The duplicate check runs before the insert. A match on either code or
				// description throws before anything is written.
				this.CheckInsert(this.ReadProperty<string>(CustomRateTypeProperty), this.ReadProperty<string>(CustomRateTypeDescProperty));
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCustomRateTypeInsert"))
				{
					this.SetParameters(ctx, cmd);
					// The new identity comes back through this output parameter and is read once
					// the command has run.
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_CustomRateTypeID", DbType.Int32));

					// CheckRowsAffected is given the affected-row count together with the
					// TLCustomRateTypeNew message, before any property is updated from the insert.
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLCustomRateTypeNew, this);
					this.LoadProperty<int>(CustomRateTypeIDProperty, (int)cmd.Parameters["@p_CustomRateTypeID"].Value);
					this.LoadProperty<string>(OriginalCustomRateTypeProperty, this.ReadProperty<string>(CustomRateTypeProperty));
					this.LoadProperty<string>(OriginalCustomRateTypeDescProperty, this.ReadProperty<string>(CustomRateTypeDescProperty));
					// The checksum is recomputed from the saved values. The next update's
					// CheckConcurrency refetches this row and then compares equal unless the row
					// changed in between.
					this.LoadProperty<uint>(Crc32Property, this.GetFetchChecksum());
				}
			}
		}

		/// <summary>
		/// Takes the checksum over the same fields, in the same state, as Fetch does.
		/// </summary>
		private uint GetFetchChecksum()
		{
			// A fresh instance is used so its field manager holds only the fields Fetch had loaded
			// when it took its checksum; SpecialUse values and Crc32 stay unset on the copy.
			TLCustomRateType copy = new TLCustomRateType();
			copy.LoadProperty<int>(CustomRateTypeIDProperty, this.ReadProperty<int>(CustomRateTypeIDProperty));
			copy.LoadProperty<string>(CustomRateTypeProperty, this.ReadProperty<string>(CustomRateTypeProperty));
			copy.LoadProperty<string>(CustomRateTypeDescProperty, this.ReadProperty<string>(CustomRateTypeDescProperty));
			copy.LoadProperty<bool>(IsObsoleteProperty, this.ReadProperty<bool>(IsObsoleteProperty));
			// The Original values are set from the current ones, matching what Fetch would load
			// from the just-written row.
			copy.LoadProperty<string>(OriginalCustomRateTypeProperty, this.ReadProperty<string>(CustomRateTypeProperty));
			copy.LoadProperty<string>(OriginalCustomRateTypeDescProperty, this.ReadProperty<string>(CustomRateTypeDescProperty));
			return Function.GetChecksum(copy.FieldManager);
		}

		private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRateType", this.ReadProperty<string>(CustomRateTypeProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRateTypeDesc", this.ReadProperty<string>(CustomRateTypeDescProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", this.ReadProperty<bool>(IsObsoleteProperty)));

			using (BypassPropertyChecks)
			{
				cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRateTypeSpecialUse1", this.SpecialUse1));
				cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRateTypeSpecialUse2", this.SpecialUse2));
				cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRateTypeSpecialUse3", this.SpecialUse3));
				cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRateTypeSpecialUse4", this.SpecialUse4));
			}
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			Logger.Info("CustomRateType DataPortal_Update");
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Order matters: the stored checksum is checked first, then duplicates, then the
				// update runs. Any failure throws before the update command executes.
				this.CheckConcurrency(this.ReadProperty<int>(CustomRateTypeIDProperty));
				this.CheckUpdate(this.ReadProperty<string>(CustomRateTypeProperty), this.ReadProperty<string>(CustomRateTypeDescProperty));

				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCustomRateTypeUpdate"))
				{
					this.SetParameters(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRateTypeID", this.ReadProperty<int>(CustomRateTypeIDProperty)));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLCustomRateTypeUpdate, this);
					// Refreshes the Original values so a later save compares against these newly
					// saved values rather than those first fetched.
					this.LoadProperty<string>(OriginalCustomRateTypeProperty, this.ReadProperty<string>(CustomRateTypeProperty));
					this.LoadProperty<string>(OriginalCustomRateTypeDescProperty, this.ReadProperty<string>(CustomRateTypeDescProperty));
					this.LoadProperty<uint>(Crc32Property, this.GetFetchChecksum());
				}
			}
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			Logger.Info("CustomRateType DataPortal_Delete");
			// Deleting self passes the record's numeric ID to the criteria-based delete.
			this.DataPortal_Delete(this.ReadProperty<int>(CustomRateTypeIDProperty));
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int criteria)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// A stale object cannot delete the row, because its checksum must still match the
				// database copy.
				this.CheckConcurrency(criteria);
				// Rows elsewhere that still reference this code block the delete. Any nonzero
				// count throws before the delete command runs.
				if (ForeignKeyInfoList.GetForeignKeyCount("CustomRateType", this.ReadProperty<string>(CustomRateTypeProperty)) > 0)
				{
					throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
				}

				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCustomRateTypeDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRateTypeID", criteria));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLCustomRateTypeDelete, this);
				}
			}
		}

		private void CheckInsert(string customRateType, string customRateTypeDesc)
		{
			// Looks first by code, then by description, using the same Get procedure.
			// ExecuteScalar returns null when no row comes back, so a non-null result counts as a
			// match.
			bool isExist = false;
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCustomRateTypeGet"))
			{
				cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRateType", customRateType));
				isExist = !object.Equals(cmd.ExecuteScalar(), null);

				if (!isExist)
				{
					// For the second query, the description is added and the code parameter set to
					// null, so only the description carries a value. A non-null result again means
					// a matching row.
					cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRateTypeDesc", customRateTypeDesc));
					cmd.Parameters["@p_CustomRateType"].Value = null;
					isExist = !object.Equals(cmd.ExecuteScalar(), null);
				}

			}

			if (isExist)
			{
				throw new DataPortalException(StringResources.EntityExist, this);
			}
		}

		private void CheckConcurrency(int customRateTypeID)
		{
			TLCustomRateType dbCustomRateType = null;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCustomRateTypeGet"))
			{
				// Looks up by numeric ID, because the code on this object may already have been
				// edited.
				cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRateTypeID", customRateTypeID));
				using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true))) 
				{
					if (dr.Read())
					{
						// The reader constructor runs the same Fetch as a normal load, so this
						// Crc32 is computed the same way as the one stored on this object.
						dbCustomRateType = new TLCustomRateType(dr);
					}
				}
			}

			// No row for this ID throws EntityNotExist before any checksum is compared.
			if (object.Equals(dbCustomRateType, null))
			{
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLCustomRateType"), this);
			}

			// A mismatch means the row's ID, code, description or obsolete flag differs from what
			// this object last loaded or saved.
			if (this.ReadProperty<uint>(Crc32Property).Equals(dbCustomRateType.Crc32).Equals(false))
			{
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLCustomRateType"), this);
			}
		}

		private void CheckUpdate(string customRateType, string customRateTypeDesc)
		{
			bool isExist = false;
			// The change state comes from the original and current code, then the original and
			// current description. On NoChange the method returns early, so for example toggling
			// only IsObsolete skips the duplicate queries entirely.
			ChangeState changeState = Function.GetChangeState(this.ReadProperty<string>(OriginalCustomRateTypeProperty), customRateType, this.ReadProperty<string>(OriginalCustomRateTypeDescProperty), customRateTypeDesc);
			if (changeState.Equals(ChangeState.NoChange))
			{
				return;
			}

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCustomRateTypeGet"))
			{
				// Only the changed field is queried, so an unchanged value cannot match this same
				// row and be reported as a duplicate.
				if (changeState.Equals(ChangeState.ParamOneOnly))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRateType", customRateType));
					isExist = !object.Equals(cmd.ExecuteScalar(), null);

				}
				else if (changeState.Equals(ChangeState.ParamTwoOnly))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRateTypeDesc", customRateTypeDesc));
					isExist = !object.Equals(cmd.ExecuteScalar(), null);

				}
				else
				{
					// When both changed, the code is checked first, and the description is checked
					// only if no code match was found.
					cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRateType", customRateType));
					isExist = !object.Equals(cmd.ExecuteScalar(), null);
					if (!isExist)
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_CustomRateTypeDesc", customRateTypeDesc));
						cmd.Parameters["@p_CustomRateType"].Value = null;
						isExist = !object.Equals(cmd.ExecuteScalar(), null);
					}
				}

			}

			if (isExist)
			{
				throw new DataPortalException(StringResources.EntityExist, this);
			}
		}
		#endregion
	}
	#endregion
}
