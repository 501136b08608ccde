/*
 * Holds one credit card record (type, holder name, last four digits and expiration date) as a CSLA
 * editable object that is read and written through stored procedures in the Accounting schema. The
 * factory methods go through DataPortal, which runs the create, fetch, insert, update and delete
 * handlers below. Each load or successful write stores a copy of the three identifying fields and
 * a checksum of the field values. Before an update or delete, CheckConcurrency reads the row again
 * and compares checksums, so a row changed since it was loaded is rejected. Inserts, and updates
 * that change the identifying fields, first run a duplicate lookup.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Csla;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Accounting
{
	[Serializable]
	public class CreditCard : BusinessBase<CreditCard>
	{
		private static readonly PropertyInfo<int> CreditCardIDProperty = RegisterProperty<int>(typeof(CreditCard), new PropertyInfo<int>("CreditCardID", "Credit Card ID"));
		public int CreditCardID { get { return GetProperty(CreditCardIDProperty); } }

		private static readonly PropertyInfo<int> CreditCardTypeIDProperty = RegisterProperty<int>(typeof(CreditCard), new PropertyInfo<int>("CreditCardTypeID", "Credit Card Type ID"));
		public int CreditCardTypeID { get { return GetProperty(CreditCardTypeIDProperty); } set { SetProperty(CreditCardTypeIDProperty, value); } }

		private static readonly PropertyInfo<string> CardHolderNameProperty = RegisterProperty<string>(typeof(CreditCard), new PropertyInfo<string>("CardHolderName", "Card Holder Name"));
		public string CardHolderName { get { return GetProperty(CardHolderNameProperty); } set { SetProperty(CardHolderNameProperty, value); } }

		private static readonly PropertyInfo<string> LastFourDigitsProperty = RegisterProperty<string>(c => c.LastFourDigits);
		public string LastFourDigits { get { return GetProperty(LastFourDigitsProperty); } set { SetProperty(LastFourDigitsProperty, value); } }

		private static readonly PropertyInfo<DateTime> ExpirationDateProperty = RegisterProperty<DateTime>(typeof(CreditCard), new PropertyInfo<DateTime>("ExpirationDate", "Expiration Date"));
		/// <summary>
		/// The setter stores the value returned by Function.ToUtc, and the getter converts it back
		/// with Function.ToLocalTime. SetValues reads the stored value directly, so the database
		/// receives the converted value and not the one callers see.
		/// </summary>
		public DateTime ExpirationDate { get { return Function.ToLocalTime(GetProperty(ExpirationDateProperty)); } set { SetProperty(ExpirationDateProperty, Function.ToUtc(value)); } }

		/// <summary>
		/// These three read-only copies hold the type, holder name and last four digits as they
		/// were at the last fetch, insert or update. CheckUpdate compares the current values
		/// against them to decide whether the duplicate lookup has to run again.
		/// </summary>
		private static readonly PropertyInfo<int> OriginalCreditCardTypeIDProperty = RegisterProperty<int>(typeof(CreditCard), new PropertyInfo<int>("OriginalCreditCardTypeID", "Original Credit Card Type ID"));
		public int OriginalCreditCardTypeID { get { return GetProperty(OriginalCreditCardTypeIDProperty); } }
		private static readonly PropertyInfo<string> OriginalCardHolderNameProperty = RegisterProperty<string>(typeof(CreditCard), new PropertyInfo<string>("OriginalCardHolderName", "Original Card Holder Name"));
		public string OriginalCardHolderName { get { return GetProperty(OriginalCardHolderNameProperty); } }
		private static readonly PropertyInfo<string> OriginalLastFourDigitsProperty = RegisterProperty<string>(c => c.OriginalLastFourDigits);
		public string OriginalLastFourDigits { get { return GetProperty(OriginalLastFourDigitsProperty); } }

		private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(CreditCard), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
		public DateTime CreatedDate { get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); } }

		private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(CreditCard), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
		public DateTime ModifiedDate { get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); } }

		private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(CreditCard), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
		public int CreatedUserID { get { return GetProperty(CreatedUserIDProperty); } }

		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(CreditCard), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
		public int ModifiedUserID { get { return GetProperty(ModifiedUserIDProperty); } }

		/// <summary>
		/// This is the checksum of the field values, taken after every fetch, insert and update.
		/// CheckConcurrency compares it with a fresh checksum of the stored row to detect edits
		/// made by others.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(CreditCard), new PropertyInfo<uint>("Crc32", "Checksum"));
		public uint Crc32 { get { return GetProperty(Crc32Property); } }

		private CreditCard() { /* Require use of factory method */ }

		/// <summary>
		/// This constructor is used by CheckConcurrency to build a copy of the stored row. MarkOld
		/// must run before the row is loaded so the object counts as an existing record. Fetch then
		/// computes its Crc32 from the loaded fields.
		/// </summary>
		internal CreditCard(NullableDataReader rdr)
		{
			MarkOld();
			Fetch(rdr);
		}

		#region Authorization Rules

		/// <summary>
		/// Each of the four permission checks returns true, so the SecurityException branches in
		/// the factory methods and Save cannot be reached as written.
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

		public static CreditCard NewCreditCard()
		{
			if (!CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "CreditCard"));
			return DataPortal.Create<CreditCard>();
		}

		public static CreditCard GetCreditCard(int creditCardID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "CreditCard"));
			return DataPortal.Fetch<CreditCard>(creditCardID);
		}

		/// <summary>
		/// The checks run in order: delete permission for deleted objects, add permission for new
		/// ones, then edit permission for every save, including deletes and inserts. Only after all
		/// three pass does base.Save dispatch to insert, update or delete.
		/// </summary>
		public CreditCard Save()
		{
			if (this.IsDeleted && !CanDeleteObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "CreditCard"));

			if (this.IsNew && !CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "CreditCard"));

			if (!CanEditObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "CreditCard"));

			return base.Save();
		}

		#endregion

		#region Data Access

		[RunLocal]
		protected override void DataPortal_Create()
		{
			base.DataPortal_Create();
			// The current principal's identity must be a ZENNOTIAIdentity, otherwise the cast
			// throws. The creator is recorded here so that DataPortal_Insert can send it.
			LoadProperty(CreatedUserIDProperty, ((FASTER.Application.Security.ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);
		}

		/// <summary>
		/// The stored procedure is called with only the ID. If it returns no row, a
		/// DataPortalException is thrown and nothing is loaded.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardID", criteria));
					using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (rdr.Read())
						{
							Fetch(rdr);
						}
						else
							throw new DataPortalException(ExceptionResources.CreditCardGet, this);
					}
				}
			}
		}

		private void Fetch(NullableDataReader rdr)
		{
			LoadProperty(CreditCardIDProperty, rdr.GetInt32("CreditCardID"));
			LoadProperty(CreditCardTypeIDProperty, rdr.GetInt32("CreditCardTypeID"));
			LoadProperty(CardHolderNameProperty, rdr.GetString("CardHolderName"));
			LoadProperty(LastFourDigitsProperty, rdr.GetString("LastFourDigits"));
			// The copies are taken from the values just loaded, so right after a fetch CheckUpdate
			// sees no change.
			LoadProperty(OriginalCreditCardTypeIDProperty, ReadProperty(CreditCardTypeIDProperty));
			LoadProperty(OriginalCardHolderNameProperty, ReadProperty(CardHolderNameProperty));
			LoadProperty(OriginalLastFourDigitsProperty, ReadProperty(LastFourDigitsProperty));
			LoadProperty(ExpirationDateProperty, rdr.GetDateTime("ExpirationDate"));
			LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
			LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
			LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
			LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
			// The checksum is computed last, after every field has been loaded, so it reflects the
			// complete row.
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// The duplicate lookup runs before the insert command is built. A match throws,
				// and no insert is attempted.
				CheckInsert(ReadProperty(CreditCardTypeIDProperty), ReadProperty(CardHolderNameProperty), ReadProperty(LastFourDigitsProperty));

				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardInsert"))
				{
					SetValues(ctx, cmd);
					// The ID and created date come back as output parameters. The modified date
					// output is added by SetValues.
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreditCardID", DbType.Int32));
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.CreditCardNew, this);

					// The output parameters are read only after ExecuteNonQuery, because the
					// procedure fills them during execution. The new ID, dates, copies and
					// checksum are refreshed so the object matches the saved row.
					LoadProperty(CreditCardIDProperty, ((int)cmd.Parameters["@p_CreditCardID"].Value));
					LoadProperty(CreatedDateProperty, ((DateTime)cmd.Parameters["@p_CreatedDate"].Value));
					LoadProperty(ModifiedDateProperty, ((DateTime)cmd.Parameters["@p_ModifiedDate"].Value));
					LoadProperty(OriginalCreditCardTypeIDProperty, ReadProperty(CreditCardTypeIDProperty));
					LoadProperty(OriginalCardHolderNameProperty, ReadProperty(CardHolderNameProperty));
					LoadProperty(OriginalLastFourDigitsProperty, ReadProperty(LastFourDigitsProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// The concurrency check runs first, so a stale object throws before any duplicate
				// lookup or write takes place.
				CheckConcurrency(ReadProperty(CreditCardIDProperty));
				CheckUpdate(ReadProperty(CreditCardTypeIDProperty), ReadProperty(CardHolderNameProperty), ReadProperty(LastFourDigitsProperty));

				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardUpdate"))
				{
					SetValues(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardID", ReadProperty(CreditCardIDProperty)));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.CreditCardUpdate, this);
					LoadProperty(ModifiedDateProperty, ((DateTime)cmd.Parameters["@p_ModifiedDate"].Value));
					LoadProperty(OriginalCreditCardTypeIDProperty, ReadProperty(CreditCardTypeIDProperty));
					LoadProperty(OriginalCardHolderNameProperty, ReadProperty(CardHolderNameProperty));
					LoadProperty(OriginalLastFourDigitsProperty, ReadProperty(LastFourDigitsProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			LoadProperty(ModifiedUserIDProperty, ((FASTER.Application.Security.ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);
			cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardTypeID", ReadProperty(CreditCardTypeIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_CardHolderName", ReadProperty(CardHolderNameProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_LastFourDigits", ReadProperty(LastFourDigitsProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_ExpirationDate", ReadProperty(ExpirationDateProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
			cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			// GetProperty is used here, so the ID comes from this object's loaded state.
			DataPortal_Delete(GetProperty(CreditCardIDProperty));
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// The concurrency check reads the row again. If it no longer exists, the delete
				// fails with EntityNotExist before the foreign key count is checked.
				CheckConcurrency(criteria);

				// Verify the FK integrity.
				if (ForeignKeyInfoList.GetForeignKeyCount("CreditCardID", criteria) > 0)
					throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardID", criteria));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.CreditCardDelete, this);
				}
			}
		}

		/// <summary>
		/// The row is loaded into a new CreditCard through the internal constructor, which computes
		/// its checksum the same way Fetch does for this object. A missing row throws
		/// EntityNotExist.
		/// </summary>
		private void CheckConcurrency(int creditCardID)
		{
			CreditCard current = null;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardID", creditCardID));
					using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (rdr.Read())
							current = new CreditCard(rdr);
					}
				}
			}
			if (object.Equals(current, null))
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "CreditCard"), this);

			// If the checksum taken at this object's last load or save differs from the stored
			// row's, the row was changed since then, and a ConcurrencyException is thrown.
			if (!(ReadProperty(Crc32Property).Equals(current.Crc32)))
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "CreditCard"), this);
		}

		private void CheckInsert(int creditCardTypeID, string cardHolderName, string lastFourDigits)
		{
			bool exist = false;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardTypeID", creditCardTypeID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_CardHolderName", cardHolderName));
					cmd.Parameters.Add(ctx.CreateParameter("@p_LastFourDigits", lastFourDigits));
					cmd.Parameters.Add(ctx.CreateParameter("@p_ExactMatch", true));
					exist = (!object.Equals(cmd.ExecuteScalar(), null));
				}
			}

			if (exist)
				throw new DataPortalException(StringResources.EntityExist, this);
		}

		private void CheckUpdate(int creditCardTypeID, string cardHolderName, string lastFourDigits)
		{
			// The first change state covers the type ID and holder name together, against their
			// copies. The second covers the last four digits.
			ChangeState creditCardTypeIDState = FASTER.Application.Common.Function.GetChangeState(ReadProperty(OriginalCreditCardTypeIDProperty), creditCardTypeID, ReadProperty(OriginalCardHolderNameProperty), cardHolderName);
			ChangeState lastFourDigitsState = FASTER.Application.Common.Function.GetChangeState(ReadProperty(OriginalLastFourDigitsProperty), lastFourDigits);
			// If both states report NoChanged, the identifying fields are unchanged since the last
			// load or save, so the duplicate lookup is skipped. Any other state runs CheckInsert.
			if (creditCardTypeIDState.Equals(ChangeState.NoChanged) && lastFourDigitsState.Equals(ChangeState.NoChanged))
				return;

			CheckInsert(creditCardTypeID, cardHolderName, lastFourDigits);
		}

		#endregion
	}
}
