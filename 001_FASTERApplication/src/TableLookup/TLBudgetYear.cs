/*
 * Editable budget-year lookup record that loads, inserts, updates and deletes one row through the
 * faster.TLBudgetYear* stored procedures via the Csla data portal. Factory methods check the
 * static Can* permissions and then hand off to DataPortal, which calls the matching DataPortal_*
 * method. Insert and update both validate the year range, reject a duplicate budget year through
 * CheckInsert, and share SetParameters for the common columns. Update and delete first call
 * CheckConcurrency, which rereads the stored row and compares checksums. Every successful fetch or
 * save refreshes OriginalBudgetYear and Crc32, and those two values drive the next save's
 * duplicate and concurrency checks.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
	[Serializable]
	public class TLBudgetYear : BusinessBase<TLBudgetYear>
	{
		#region Constructors

		private TLBudgetYear() { }

		/// <summary>
		/// Used by CheckConcurrency to build a copy from a freshly read row. MarkOld flags it as an
		/// existing row rather than a new one, and Fetch computes its checksum the same way as for
		/// this instance.
		/// </summary>
		internal TLBudgetYear(NullableDataReader rdr)
		{
			MarkOld();
			Fetch(rdr);
		}

		#endregion

		#region Security

		/// <summary>
		/// Each Can* method returns true unconditionally, so as written the checks in the factory
		/// methods and in Save pass for every caller.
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

		#endregion

		#region Factory Methods

		public static TLBudgetYear NewTLBudgetYear()
		{
			if (!CanAddObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLBudgetYear"));
			}

			return DataPortal.Create<TLBudgetYear>();
		}

		public static TLBudgetYear Get(int budgetYearID)
		{
			if (!CanGetObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLBudgetYear"));
			}

			return DataPortal.Fetch<TLBudgetYear>(budgetYearID);
		}


		/// <summary>
		/// Checks delete, add and edit permission in that order; the edit check applies to every
		/// save, including new and deleted objects. Csla's Save returns the saved object, so
		/// callers must keep using the returned instance.
		/// </summary>
		public TLBudgetYear Save()
		{
			if (IsDeleted && !CanDeleteObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLBudgetYear"));
			}

			if (IsNew && !CanAddObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLBudgetYear"));
			}

			if (!CanEditObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLBudgetYear"));
			}

			return base.Save();
		}
		#endregion

		#region Data Access

		/// <summary>
		/// RunLocal keeps creation on the client. The identity cast below assumes the current user
		/// carries a ZENNOTIAIdentity.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			// Runs the Csla validation rules so a fresh object reports its broken rules at once.
			// The creating user is taken from the current identity because no database call
			// happens here.
			CheckObjectRules();
			LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
		}

		/// <summary>
		/// Loads by primary key; when no row matches, it throws DataPortalException instead of
		/// returning an empty object.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBudgetYearGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetYearID", criteria));
					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (dr.Read())
						{
							Fetch(dr);
						}
						else
						{
							throw new DataPortalException(ExceptionResources.TLBudgetYearGet, this);
						}
					}
				}
			}
		}

		private void Fetch(NullableDataReader dr)
		{
			LoadProperty(BudgetYearIDProperty, dr.GetInt32("BudgetYearID"));
			LoadProperty(BudgetYearProperty, dr.GetInt16("BudgetYear"));
			LoadProperty(EffectiveDateProperty, dr.GetDateTime("EffectiveDate"));
			LoadProperty(ExpirationDateProperty, dr.GetDateTime("ExpirationDate"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
			LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
			LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
			LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
			// Recording the loaded year as OriginalBudgetYear lets CheckUpdate tell whether the
			// year was changed. The checksum is computed last so that it covers every field just
			// loaded.
			LoadProperty(OriginalBudgetYearProperty, ReadProperty(BudgetYearProperty));
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}

		/// <summary>
		/// Manual transaction mode means the data portal adds no transaction of its own around this
		/// method.
		/// </summary>
		[Transactional(TransactionalTypes.Manual)]
		protected override void DataPortal_Insert()
		{

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Both checks run before the insert command is built, so an out-of-range or
				// duplicate year throws before anything is written.
				Function.CheckYearRange(ReadProperty(BudgetYearProperty), this);
				CheckInsert(ReadProperty(BudgetYearProperty));

				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBudgetYearInsert"))
				{
					SetParameters(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_BudgetYearID", DbType.Int32));
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
					// The new row ID, created date and modified date come back through output
					// parameters. @p_ModifiedDate was added by SetParameters, so that call must
					// come before these reads.
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLBudgetYearNew, this);
					LoadProperty(BudgetYearIDProperty, (int)cmd.Parameters["@p_BudgetYearID"].Value);
					LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
					LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
					// After the insert the object mirrors the stored row, so the baseline year and
					// checksum are reset for the next update.
					LoadProperty(OriginalBudgetYearProperty, ReadProperty(BudgetYearProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}

			}
		}

		/// <summary>
		/// Shared by insert and update. It writes the current user into ModifiedUserID before that
		/// value is read into its parameter, so the order of these two steps matters.
		/// </summary>
		private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			ZENNOTIAIdentity zennotiaIdentity = (ZENNOTIAIdentity)ApplicationContext.User.Identity;

			//BudgetYearID Key Identity not need to be set here.
			LoadProperty(ModifiedUserIDProperty, zennotiaIdentity.UserId);

			cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetYear", ReadProperty(BudgetYearProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_EffectiveDate", ReadProperty(EffectiveDateProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_ExpirationDate", ReadProperty(ExpirationDateProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
			cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
		}

		[Transactional(TransactionalTypes.Manual)]
		protected override void DataPortal_Update()
		{
			Logger.Info("TLBudgetYearUpdate DataPortal_Update");
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Order of checks: the year range, then a duplicate check only if the year
				// changed, then a concurrency check against the stored row, all before the update
				// runs.
				Function.CheckYearRange(ReadProperty(BudgetYearProperty), this);
				
				CheckUpdate(ReadProperty(BudgetYearProperty));
				CheckConcurrency(ReadProperty(BudgetYearIDProperty));

				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBudgetYearUpdate"))
				{
					SetParameters(ctx, cmd);
					// The key is added here rather than in SetParameters because insert receives
					// it as an output parameter instead.
					cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetYearID", ReadProperty(BudgetYearIDProperty)));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLBudgetYearUpdate, this);
					LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
					LoadProperty(OriginalBudgetYearProperty, ReadProperty(BudgetYearProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
				
			}
		}

		/// <summary>
		/// Deleting an already loaded object reuses the criteria delete with its own ID, so the
		/// same concurrency and foreign-key checks apply.
		/// </summary>
		[Transactional(TransactionalTypes.Manual)]
		protected override void DataPortal_DeleteSelf()
		{
			DataPortal_Delete(ReadProperty(BudgetYearIDProperty));
		}

		[Transactional(TransactionalTypes.Manual)]
		private void DataPortal_Delete(int criteria)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// First the stored row's checksum is compared with this instance's Crc32. Then any
				// referencing row counted by ForeignKeyInfoList blocks the delete before the
				// stored procedure runs.
				CheckConcurrency(criteria);
				if (ForeignKeyInfoList.GetForeignKeyCount("BudgetYearID", criteria) > 0)
					throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBudgetYearDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetYearID", criteria));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLBudgetYearDelete, this);
				}

			}
		}

		/// <summary>
		/// CheckInsert method checks the table lookup and throw exception if the record already exist.
		/// </summary>
		/// <param name="budgetYear">Budget year to check</param>
		private void CheckInsert(short budgetYear)
		{
			bool recordExist = false;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBudgetYearGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetYear", budgetYear));
					// Any non-null first column returned by the lookup by year counts as an
					// existing row.
					recordExist = !object.Equals(cmd.ExecuteScalar(), null);
				}
			}

			if (recordExist)
			{
				throw new DataPortalException(StringResources.EntityExist, this);
			}
		}

		/// <summary>
		/// Skips the duplicate check when the year matches the one last loaded or saved. With
		/// original 2020 and the year still 2020, the object's own row would otherwise be found and
		/// the update rejected; changing the year to 2021 runs CheckInsert(2021).
		/// </summary>
		private void CheckUpdate(short budgetYear)
		{
			//record not changed
			if (Function.GetChangeState(ReadProperty(OriginalBudgetYearProperty), budgetYear).Equals(ChangeState.NoChange))
				return;

			CheckInsert(budgetYear);
		}

		/// <summary>
		///  Check Concurrency of the record by checking CRC32 value, CRC32 it is manditory field.
		/// </summary>
		/// <param name="budgetYearID">Primary Key Identifier</param>
		/// <remarks></remarks>
		private void CheckConcurrency(int budgetYearID)
		{
			// Rereads the stored row into a separate instance, whose Fetch computes a checksum
			// from the current database values. If another save changed the row after this object
			// was loaded, the two Crc32 values differ.
			TLBudgetYear record = null;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBudgetYearGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetYearID", budgetYearID));
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (dr.Read())
						{
							record = new TLBudgetYear(dr);
						}
					}
				}
			}

			if (object.Equals(record, null))
			{
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLBudgetYear"), this);
			}
			else if (ReadProperty(Crc32Property).Equals(record.Crc32).Equals(false))
			{
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLBudgetYear"), this);
			}


		}
		#endregion

		#region Properties & Methods 


		public int BudgetYearID
		{
			get
			{
				return GetProperty(BudgetYearIDProperty);
			}
		}
		public short BudgetYear
		{
			get
			{
				return GetProperty(BudgetYearProperty);
			}
			set
			{
				SetProperty(BudgetYearProperty, value);
			}
		}
		/// <summary>
		/// Dates pass through Function.ToUtc on set and Function.ToLocalTime on get, so the stored
		/// field and the value a caller sees differ by that conversion.
		/// </summary>
		public DateTime EffectiveDate
		{
			get
			{
				return Function.ToLocalTime(GetProperty(EffectiveDateProperty));
			}
			set
			{
				SetProperty(EffectiveDateProperty, Function.ToUtc(value));
			}
		}
		public DateTime ExpirationDate
		{
			get
			{
				return Function.ToLocalTime(GetProperty(ExpirationDateProperty));
			}
			set
			{
				SetProperty(ExpirationDateProperty, Function.ToUtc(value));
			}
		}
		public bool IsObsolete
		{
			get
			{
				return GetProperty(IsObsoleteProperty);
			}
			set
			{
				SetProperty(IsObsoleteProperty, value);
			}
		}
		public DateTime CreatedDate
		{
			get
			{
				return Function.ToLocalTime(GetProperty(CreatedDateProperty));
			}
		}
		public int CreatedUserID
		{
			get
			{
				return GetProperty(CreatedUserIDProperty);
			}
		}
		public DateTime ModifiedDate
		{
			get
			{
				return Function.ToLocalTime(GetProperty(ModifiedDateProperty));
			}
		}
		public int ModifiedUserID
		{
			get
			{
				return GetProperty(ModifiedUserIDProperty);
			}
		}
		public short OriginalBudgetYear
		{
			get
			{
				return GetProperty(OriginalBudgetYearProperty);
			}
		}
		public uint Crc32
		{
			get
			{
				return GetProperty(Crc32Property);
			}
		}

		#endregion

		#region Property Declarations

		private static readonly PropertyInfo<int> BudgetYearIDProperty = RegisterProperty<int>(typeof(TLBudgetYear), new PropertyInfo<int>("BudgetYearID", "Budget Year ID"));
		private static readonly PropertyInfo<short> BudgetYearProperty = RegisterProperty<short>(typeof(TLBudgetYear), new PropertyInfo<short>("BudgetYear", "Budget Year"));
		private static readonly PropertyInfo<DateTime> EffectiveDateProperty = RegisterProperty<DateTime>(typeof(TLBudgetYear), new PropertyInfo<DateTime>("EffectiveDate", "Effective Date"));
		private static readonly PropertyInfo<DateTime> ExpirationDateProperty = RegisterProperty<DateTime>(typeof(TLBudgetYear), new PropertyInfo<DateTime>("ExpirationDate", "Expiration Date"));
		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLBudgetYear), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(TLBudgetYear), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
		private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(TLBudgetYear), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
		private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(TLBudgetYear), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(TLBudgetYear), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
		private static readonly PropertyInfo<short> OriginalBudgetYearProperty = RegisterProperty<short>(typeof(TLBudgetYear), new PropertyInfo<short>("OriginalBudgetYear", "Original Budget Year"));

		/// <summary>
		/// NotUndoable keeps Csla's n-level undo from restoring the checksum, so CancelEdit leaves
		/// it as last computed from the data layer.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(TLBudgetYear), new PropertyInfo<UInt32>("Crc32", "Checksum"));
		#endregion
	}
}
