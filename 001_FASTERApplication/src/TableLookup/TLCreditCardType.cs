/*
 * Editable business object for one credit card type row, read and written through stored
 * procedures. Factory methods check the permission flags and then go through the data portal,
 * which runs DataPortal_Create, DataPortal_Fetch, DataPortal_Insert, DataPortal_Update or
 * DataPortal_DeleteSelf. Each fetch, insert and update stores the current type text in
 * OriginalCreditCardType and a checksum from Function.GetChecksum in Crc32. Before an update or
 * delete, CheckConcurrency re-reads the row and compares checksums, so a row changed since this
 * object loaded it is rejected. Inserts and renames are refused when the type text already exists,
 * and deletes are refused while other rows reference the ID.
 */
using System;
using System.Data.SqlTypes;
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Serialization;
using Security = FASTER.Application.Security;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// TLCreditCardType (editable root object).<br />
	/// This is a generated <see cref="TLCreditCardType"/> business object.<br />
	/// This class is an editable root object.<br />
	/// This class has no child objects.<br />
	/// This class has 5 properties, 2 business rules.
	/// </summary>
	[Serializable]
	#pragma warning disable CA1001 // Types that own disposable fields should be disposable
	public class TLCreditCardType : BusinessBase<TLCreditCardType>
	#pragma warning restore CA1001 // Types that own disposable fields should be disposable
	{
		#region Business Properties
		/// <summary>
		/// <value>The CreditCardType type ID.</value>
		/// </summary>
		private static readonly PropertyInfo<int> CreditCardTypeIDProperty = RegisterProperty<int>(c => c.CreditCardTypeID, "Credit Card Type ID");
		/// <summary>
		/// Has no setter; it is filled only by Fetch or by the insert's output parameter, and it is
		/// the object's identity through GetIdValue.
		/// </summary>
		public int CreditCardTypeID
		{
			get { return GetProperty(CreditCardTypeIDProperty); }
		}

		/// <summary>
		/// <value>The CreditCardType type.</value>
		/// </summary>
		private static readonly PropertyInfo<string> CreditCardTypeProperty = RegisterProperty<string>(c => c.CreditCardType, "Credit Card Type");
		/// <summary>
		/// Validated by AddBusinessRules as required and at most 60 characters.
		/// </summary>
		public string CreditCardType
		{
			get { return GetProperty(CreditCardTypeProperty); }
			set { SetProperty(CreditCardTypeProperty, value); }
		}

		/// <summary>
		/// <value>Indicates the record is obsolete.</value>
		/// </summary>
		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete, "Is Obsolete");
		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
			set { SetProperty(IsObsoleteProperty, value); }
		}

		/// <summary>
		/// <value>Indicates the original CreditCardType type.</value>
		/// </summary>
		private static readonly PropertyInfo<string> OriginalCreditCardTypeProperty = RegisterProperty<string>(c => c.OriginalCreditCardType, "Original CreditCardType");
		/// <summary>
		/// Holds the type text as last loaded or saved; CheckUpdate compares the current text with
		/// it to decide whether a duplicate lookup is needed.
		/// </summary>
		public string OriginalCreditCardType
		{
			get { return GetProperty(OriginalCreditCardTypeProperty); }
		}

		/// <summary>
		/// <value>Indicates the Crc32.</value>
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32, "Checksum");
		/// <summary>
		/// Recomputed after every fetch, insert and update, and compared by CheckConcurrency with
		/// the checksum of a freshly read copy of the row.
		/// </summary>
		public UInt32 Crc32
		{
			get { return GetProperty(Crc32Property); }
		}
		#endregion

		#region Extend GetIdValue
		/// <summary>
		/// Reports the database ID as the identity value, so a new object reports 0 until the
		/// insert loads the generated ID.
		/// </summary>
		protected override Object GetIdValue()
		{
			return ReadProperty(CreditCardTypeIDProperty);
		}
		#endregion

		#region Validation Rules

		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();
			// These rules apply to CreditCardType only; IsObsolete has no rule.
			BusinessRules.AddRule(new Required(CreditCardTypeProperty));
			BusinessRules.AddRule(new MaxLength(CreditCardTypeProperty, 60));
		}

		#endregion

		#region Authorization Rules

		/// <summary>
		/// Every permission check returns true, so the SecurityException branches in the factory
		/// methods and Save are never taken as written.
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

		/// <summary>
		/// Factory method. Creates a new <see cref="TLCreditCardType"/> object.
		/// </summary>
		/// <returns>A reference to the created <see cref="TLCreditCardType"/> object.</returns>
		public static TLCreditCardType NewTLCreditCardType()
		{
			if (!CanAddObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLCreditCardType"));
			}

			return DataPortal.Create<TLCreditCardType>();
		}

		/// <summary>
		/// Factory method. Loads a <see cref="TLCreditCardType"/> object, based on given parameters.
		/// </summary>
		/// <param name="creditCardTypeID">The CreditCardType ID parameter of the TLCreditCardType to fetch.</param>
		/// <returns>A reference to the fetched <see cref="TLCreditCardType"/> object.</returns>
		public static TLCreditCardType Get(int creditCardTypeID)
		{
			if (!CanGetObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCreditCardType"));
			}

			return DataPortal.Fetch<TLCreditCardType>(creditCardTypeID);
		}

		/// <summary>
		/// Factory method. Deletes a <see cref="TLCreditCardType"/> object, based on given parameters.
		/// </summary>
		/// <param name="creditCardTypeID">The CreditCardType ID parameter of the TLCreditCardType to delete.</param>
		[Obsolete("Invoke Delete_Self() instead", true)]
		public static void Delete(int creditCardTypeID)
		{
			// The Obsolete attribute has its error flag set, so any call to this method fails to
			// compile; deletion goes through the object's own delete and save, which reaches
			// DataPortal_DeleteSelf.
			if (!CanDeleteObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLCreditCardType"));
			}

			DataPortal.Delete<TLCreditCardType>(new SingleCriteria<TLCreditCardType, int>(creditCardTypeID));
		}

		/// <summary>
		/// Factory method. Saves a <see cref="TLCreditCardType"/> object.
		/// </summary>
		/// <returns>A reference to the saved <see cref="TLCreditCardType"/> object.</returns>
		public TLCreditCardType Save()
		{
			// Checks are cumulative: a deleted object needs delete and edit permission, a new one
			// needs add and edit permission, and any other needs edit permission only.
			if (IsDeleted && !CanDeleteObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLCreditCardType"));
			}

			if (IsNew && !CanAddObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLCreditCardType"));
			}

			if (!CanEditObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLCreditCardType"));
			}

			return base.Save();
		}

		#endregion

		#region Constructor 
		/// <summary>
		/// Prevent direct creation of the object using the new keyword.
		/// </summary>
		private TLCreditCardType()
		{
			/* Do not allow new */
		}

		/// <summary>
		/// Constructor that takes a NullableDataReader
		/// </summary>
		private TLCreditCardType(NullableDataReader dr)
		{
			// MarkOld comes first so an instance built from a reader counts as existing;
			// CheckConcurrency builds one this way to get a checksum from the stored row.
			MarkOld();
			Fetch(dr);
		}

		#endregion

		#region Create Methods

		//Create Method
		[RunLocal]
		protected override void DataPortal_Create()
		{
			// Runs object-level rules on the empty instance only; no database call is made when
			// creating.
			CheckObjectRules();
		}

		#endregion

		#region Fetch Methods

		//Fetch method
		private void DataPortal_Fetch(int criteria)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCreditCardTypeGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardTypeID", criteria));

					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						// When no row comes back, control leaves the using blocks and reaches the
						// exception below; the return skips it on success.
						if (dr.Read())
						{
							Fetch(dr);
							return;
						}
					}
				}
			}
			throw new DataPortalException(ExceptionResources.TLCreditCardTypeGet, this);
		}

		private void Fetch(NullableDataReader dr)
		{
			// Value properties
			LoadProperty(CreditCardTypeIDProperty, dr.GetInt32("CreditCardTypeID"));
			LoadProperty(CreditCardTypeProperty, dr.GetString("CreditCardType"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			// OriginalCreditCardType is taken from the value just loaded, and the checksum is
			// computed after the other loads so it reflects them.
			LoadProperty(OriginalCreditCardTypeProperty, ReadProperty(CreditCardTypeProperty));
			LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
		}
		#endregion

		#region Insert Methods

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			// The duplicate check runs before the insert command is built, so an existing type
			// text throws before anything is written.
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Check business rules before inserting 
				CheckInsert(ReadProperty(CreditCardTypeProperty));
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCreditCardTypeInsert"))
				{
					SetParameters(ctx, cmd);
					// Output parameter that receives the generated ID, read back once the row
					// count has been checked.
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreditCardTypeID", System.Data.DbType.Int32));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLCreditCardTypeNew, this);
					LoadProperty(CreditCardTypeIDProperty, (int)cmd.Parameters["@p_CreditCardTypeID"].Value);
					LoadProperty(OriginalCreditCardTypeProperty, ReadProperty(CreditCardTypeProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
				}
			}
		}

		/// <summary>
		/// Shared by insert and update; each caller adds its own ID parameter, output for insert
		/// and input for update.
		/// </summary>
		private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardType", ReadProperty(CreditCardTypeProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
		}

		#endregion

		#region Update Methods

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			Logger.Info("CreditCardType DataPortal_Update");
			// The concurrency check runs before the duplicate check, so a stale object is rejected
			// even when its type text is also a duplicate.
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Check business rules before updating 
				CheckConcurrency(ReadProperty(CreditCardTypeIDProperty));
				CheckUpdate(ReadProperty(CreditCardTypeProperty));

				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCreditCardTypeUpdate"))
				{
					SetParameters(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardTypeID", ReadProperty(CreditCardTypeIDProperty)));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLCreditCardTypeUpdate, this);
					// Refreshing the original text and checksum makes later concurrency checks on
					// this instance compare against the values just written.
					LoadProperty(OriginalCreditCardTypeProperty, ReadProperty(CreditCardTypeProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
				}
			}
		}

		#endregion 

		#region Self Delete

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			Logger.Info("CreditCardType DataPortal_Delete");
			// Passes this object's own ID, so a self delete gets the same concurrency and
			// foreign-key checks as DataPortal_Delete.
			DataPortal_Delete(ReadProperty(CreditCardTypeIDProperty));
		}
		#endregion

		#region Delete Methods

		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int criteria)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Check business rules before deleting 
				CheckConcurrency(criteria);

				// Any reference count above zero for this CreditCardTypeID stops the delete before
				// the delete procedure runs.
				if (Security.ForeignKeyInfoList.GetForeignKeyCount("CreditCardTypeID", criteria) > 0)
				{
					throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
				}

				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCreditCardTypeDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardTypeID", criteria));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLCreditCardTypeDelete, this);
				}
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Runs the Get procedure by type text and treats any non-null scalar result as an existing
		/// row; for example, inserting "Visa" when a "Visa" row exists throws EntityExist.
		/// </summary>
		private void CheckInsert(string creditCardType)
		{
			Boolean exist = false;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCreditCardTypeGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardType", creditCardType));
					exist = !(object.Equals(cmd.ExecuteScalar(), null));
				}
			}

			if (exist) throw new DataPortalException(StringResources.EntityExist, this);
		}

		/// <summary>
		/// Re-reads the row by ID into a second instance whose reader constructor computes its
		/// checksum the same way; a missing row throws EntityNotExist and a differing checksum
		/// throws ConcurrencyException.
		/// </summary>
		private void CheckConcurrency(int creditCardTypeID)
		{
			TLCreditCardType info = null;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCreditCardTypeGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardTypeID", creditCardTypeID));
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (dr.Read())
						{
							info = new TLCreditCardType(dr);
						}
					}
				}
			}

			if (object.Equals(info, null))
			{
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLCreditCardType"), this);
			}

			if (!ReadProperty(Crc32Property).Equals(info.Crc32))
			{
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLCreditCardType"), this);
			}
		}

		private void CheckUpdate(string creditCardType)
		{
			// Comparison is ordinal and case-sensitive: saving "Visa" unchanged skips the lookup,
			// while renaming "Visa" to "VISA" runs the duplicate check.
			if (creditCardType.Equals(ReadProperty(OriginalCreditCardTypeProperty))) return;

			CheckInsert(creditCardType);
		}
		#endregion
	}
}
