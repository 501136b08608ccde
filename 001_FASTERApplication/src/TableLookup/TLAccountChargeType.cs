/*
 * Represents one account charge type row as an editable root object with a generated ID, a short
 * code, a description and an obsolete flag. Loading and each successful write store a checksum of
 * the fields and a copy of the description. Updates compare that checksum against a fresh read to
 * detect changes made elsewhere, and use the copied description to decide whether a uniqueness
 * check is needed. Inserts check that neither the code nor the description is already in use. Save
 * applies the permission checks before handing off to the base save, which routes new objects to
 * DataPortal_Insert and existing ones to DataPortal_Update.
 */
using System;
using System.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;
using Csla.Rules.CommonRules;

namespace FASTER.Application.TableLookup
{
	[Serializable()]
	public class TLAccountChargeType : BusinessBase<TLAccountChargeType>
	{
		#region Properties

		private static readonly PropertyInfo<int> AccountChargeTypeIDProperty = RegisterProperty(typeof(TLAccountChargeType), new PropertyInfo<int>("AccountChargeTypeID", "Account Charge Type ID"));
		public int AccountChargeTypeID
		{
			get { return GetProperty(AccountChargeTypeIDProperty); }
		}

		private static readonly PropertyInfo<string> ChargeTypeProperty = RegisterProperty(typeof(TLAccountChargeType), new PropertyInfo<string>("ChargeType", "Charge Type"));
		public string ChargeType
		{
			get { return GetProperty(ChargeTypeProperty); }
			set { SetProperty(ChargeTypeProperty, value); }
		}

		private static readonly PropertyInfo<string> ChargeTypeDescProperty = RegisterProperty(typeof(TLAccountChargeType), new PropertyInfo<string>("ChargeTypeDesc", "Charge Type Description"));
		public string ChargeTypeDesc
		{
			get { return GetProperty(ChargeTypeDescProperty); }
			set { SetProperty(ChargeTypeDescProperty, value); }
		}

		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty(typeof(TLAccountChargeType), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
			set { SetProperty(IsObsoleteProperty, value); }
		}

		[NotUndoable()]
		private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty(typeof(TLAccountChargeType), new PropertyInfo<UInt32>("Crc32", "Checksum"));
		public UInt32 Crc32
		{
			get { return GetProperty(Crc32Property); }
		}

		/// <summary>
		/// Description as last loaded or written; CheckUpdate compares the current description with
		/// it.
		/// </summary>
		private static readonly PropertyInfo<string> OriginalChargeTypeDescProperty = RegisterProperty(typeof(TLAccountChargeType), new PropertyInfo<string>("OriginalChargeTypeDesc", "Original Charge Type Description"));
		public string OriginalChargeTypeDesc
		{
			get { return GetProperty(OriginalChargeTypeDescProperty); }
		}

		#endregion

		#region Constructors

		private TLAccountChargeType()
		{
			/* require use of factory methods */
		}

		/// <summary>
		/// Used by CheckConcurrency to turn a re-read row into a comparison copy. MarkOld comes
		/// before Fetch so the copy counts as stored data.
		/// </summary>
		internal TLAccountChargeType(NullableDataReader dr)
		{
			MarkOld();
			Fetch(dr);
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Uses the database ID as the object's identity.
		/// </summary>
		protected override object GetIdValue()
		{
			return ReadProperty(AccountChargeTypeIDProperty);
		}

		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();
			// Both text fields are required. The code allows up to 20 characters and the
			// description up to 60, so a 21-character code leaves the object invalid.
			BusinessRules.AddRule(new Required(ChargeTypeProperty));
			BusinessRules.AddRule(new MaxLength(ChargeTypeProperty, 20));
			BusinessRules.AddRule(new Required(ChargeTypeDescProperty));
			BusinessRules.AddRule(new MaxLength(ChargeTypeDescProperty, 60));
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

		public static bool CanEditObject()
		{
			return true;
		}

		public static TLAccountChargeType NewTLAccountChargeType()
		{
			if (! CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAccountChargeType"));
			return DataPortal.Create<TLAccountChargeType>();
		}

		public static TLAccountChargeType Get(int accountChargeTypeID)
		{
			if (! CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccountChargeType"));
			return DataPortal.Fetch<TLAccountChargeType>(accountChargeTypeID);
		}

		public TLAccountChargeType Save()
		{
			// A new object needs both add and edit permission, while an existing one needs only
			// edit permission.
			if (IsNew && !CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAccountChargeType"));
			if (!CanEditObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLAccountChargeType"));
			// The base save sends new objects to DataPortal_Insert and existing ones to
			// DataPortal_Update.
			return base.Save();
		}

		#endregion

		#region Data Access Methods

		[RunLocal()]
		protected override void DataPortal_Create()
		{
			// Runs the rules at once, so a new object with empty required fields starts out
			// invalid.
			CheckObjectRules();
		}

		private void DataPortal_Fetch(int criteria)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountChargeTypeGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AccountChargeTypeID", criteria));
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						// A missing ID raises the get error rather than returning an empty object.
						if (dr.Read())
							Fetch(dr);
						else
							throw new DataPortalException(ExceptionResources.TLAccountChargeTypeGet, this);
					}
				}
			}
		}

		private void Fetch(NullableDataReader dr)
		{
			LoadProperty(AccountChargeTypeIDProperty, dr.GetInt32("AccountChargeTypeID"));
			LoadProperty(ChargeTypeProperty, dr.GetString("ChargeType"));
			LoadProperty(ChargeTypeDescProperty, dr.GetString("ChargeTypeDesc"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			// Seeds the original description from the same column, so right after loading the two
			// values match.
			LoadProperty(OriginalChargeTypeDescProperty, dr.GetString("ChargeTypeDesc"));
			// Computed last so that the checksum covers the values loaded above.
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Fails before the insert when the code or the description already belongs to
				// another row.
				CheckInsert(ReadProperty(ChargeTypeProperty), ReadProperty(ChargeTypeDescProperty));
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountChargeTypeInsert"))
				{
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_AccountChargeTypeID", System.Data.DbType.Int32));
					// The output ID parameter is added first; the remaining parameters are shared
					// with the update.
					SetParameters(ctx, cmd);
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLAccountChargeTypeNew, this);
					LoadProperty(AccountChargeTypeIDProperty, (int)cmd.Parameters["@p_AccountChargeTypeID"].Value);
					// Refreshing the original description and the checksum keeps a later update's
					// checks consistent with the stored row.
					LoadProperty(OriginalChargeTypeDescProperty, ReadProperty(ChargeTypeDescProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// The concurrency check runs before the uniqueness check and the write, so a row
				// changed or removed elsewhere stops the update first.
				CheckConcurrency(ReadProperty(AccountChargeTypeIDProperty));
				CheckUpdate(ReadProperty(ChargeTypeDescProperty));
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountChargeTypeUpdate"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AccountChargeTypeID", ReadProperty(AccountChargeTypeIDProperty)));
					SetParameters(ctx, cmd);
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLAccountChargeTypeUpdate, this);
					// After a successful update, the new description becomes the baseline for the
					// next CheckUpdate, and the checksum matches the stored row again.
					LoadProperty(OriginalChargeTypeDescProperty, ReadProperty(ChargeTypeDescProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_ChargeType", ReadProperty(ChargeTypeProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_ChargeTypeDesc", ReadProperty(ChargeTypeDescProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
		}

		private void CheckInsert(string chargeType, string chargeTypeDesc)
		{
			bool exists = false;
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountChargeTypeGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_ChargeType", chargeType));
					// The first lookup is by code alone; ExecuteScalar returns null when nothing
					// matches.
					exists = !object.Equals(cmd.ExecuteScalar(), null);
					if (!exists)
					{
						// The second lookup reuses the same command: the description is added and
						// the code value is set to null, so this call carries only the description
						// value.
						cmd.Parameters.Add(ctx.CreateParameter("@p_ChargeTypeDesc", chargeTypeDesc));
						cmd.Parameters["@p_ChargeType"].Value = null;
						exists = !object.Equals(cmd.ExecuteScalar(), null);
					}
				}
			}
			if (exists)
				throw new DataPortalException(StringResources.EntityExist, this);
		}

		private void CheckConcurrency(int accountChargeTypeID)
		{
			TLAccountChargeType data = null;
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountChargeTypeGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AccountChargeTypeID", accountChargeTypeID));
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (dr.Read())
							data = new TLAccountChargeType(dr);
					}
				}
			}
			if (object.Equals(data, null))
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLAccountChargeType"), this);
			// For example, if another save changed the row after this object loaded, the re-read
			// copy gets a different checksum and the update stops with a concurrency error.
			if (ReadProperty(Crc32Property).Equals(data.Crc32).Equals(false))
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLAccountChargeType"), this);
		}

		private void CheckUpdate(string chargeTypeDesc)
		{
			bool exists = false;
			// When GetChangeState reports NoChange between the loaded and current descriptions, no
			// lookup is needed. Saving only an IsObsolete change therefore skips the query.
			if (Function.GetChangeState(ReadProperty(OriginalChargeTypeDescProperty), chargeTypeDesc).Equals(ChangeState.NoChange))
				return;
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountChargeTypeGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_ChargeTypeDesc", chargeTypeDesc));
					// Any returned value means another row already uses the new description.
					exists = !object.Equals(cmd.ExecuteScalar(), null);
				}
			}
			if (exists)
				throw new DataPortalException(StringResources.EntityExist, this);
		}

		#endregion
	}
}
