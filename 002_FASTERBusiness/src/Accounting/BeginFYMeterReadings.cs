/*
 * Holds one begin-fiscal-year meter reading record as a CSLA business object.
 * NewBeginFYMeterReadings checks the add permission and then goes through the data portal to
 * DataPortal_Create. Rows already stored are built by the internal reader constructor, which marks
 * the object old and loads each column through Fetch. Save re-checks the add permission for new
 * objects, and the data portal then runs DataPortal_Insert. DataPortal_Insert calls SetParameters
 * to stamp the current user as creator and modifier, then sends the values to a stored procedure
 * inside a transaction scope.
 */
using System;
using System.Text;
using System.Security;
using Csla;
using Csla.Data;
using System.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Accounting
{
	[Serializable]
	public class BeginFYMeterReadings : BusinessBase<BeginFYMeterReadings>
	{
		#region Properties
		#region public int BeginFYMeterReadingID
		/// <summary>
		/// Key of the stored row; it has no public setter and is filled only by Fetch or from the
		/// insert's output parameter.
		/// </summary>
		private static readonly PropertyInfo<int> BeginFYMeterReadingIDProperty = RegisterProperty<int>(c => c.BeginFYMeterReadingID);
		public int BeginFYMeterReadingID
		{
			get { return GetProperty(BeginFYMeterReadingIDProperty); }
		}
		#endregion
		#region public int CreatedUserID
		private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
		public int CreatedUserID
		{
			get { return GetProperty(CreatedUserIDProperty); }
			set { SetProperty(CreatedUserIDProperty, value); }
		}
		#endregion
		#region public DateTime CreatedDate
		private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
		public DateTime CreatedDate
		{
			// Each read passes the stored value through Function.ToLocalTime, while the setter
			// stores whatever it is given with no conversion.
			get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
			set { SetProperty(CreatedDateProperty, value); }
		}
		#endregion
		#region public int ModifiedUserID
		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
		public int ModifiedUserID
		{
			get { return GetProperty(ModifiedUserIDProperty); }
			set { SetProperty(ModifiedUserIDProperty, value); }
		}
		#endregion
		#region public DateTime ModifiedDate
		private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
		public DateTime ModifiedDate
		{
			get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
			set { SetProperty(ModifiedDateProperty, value); }
		}
		#endregion
		#region public string BeginFiscalMonth
		private static readonly PropertyInfo<string> BeginFiscalMonthProperty = RegisterProperty<string>(c => c.BeginFiscalMonth);
		public string BeginFiscalMonth
		{
			get { return GetProperty(BeginFiscalMonthProperty); }
			set { SetProperty(BeginFiscalMonthProperty, value); }
		}
		#endregion
		#region public string UserName
		/// <summary>
		/// Read-only, filled only from the reader column of the same name in Fetch.
		/// </summary>
		private static readonly PropertyInfo<string> UserNameProperty = RegisterProperty<string>(c => c.UserName);
		public string UserName
		{
			get { return GetProperty(UserNameProperty); }
		}
		#endregion
		#endregion

		#region Constructors
		private BeginFYMeterReadings()
		{ /* require use of factory methods */ }
		/// <summary>
		/// Used for rows that already exist: MarkOld clears the new and dirty flags before loading,
		/// so a later Save is not treated as an insert.
		/// </summary>
		internal BeginFYMeterReadings(SafeDataReader rdr)
		{
			MarkOld();
			Fetch(rdr);
		}
		#endregion

		#region Factory Methods
		/// <summary>
		/// CanGetObject and CanAddObject only forward to AccountingPermission.Check with the view
		/// and add permissions.
		/// </summary>
		public static bool CanGetObject()
		{
			return AccountingPermission.Check(AccountingPerm.AccountingBeginFYMeterReadingsView);
		}

		public static bool CanAddObject()
		{
			return AccountingPermission.Check(AccountingPerm.AccountingBeginFYMeterReadingsAdd);
		}

		/// <summary>
		/// Throws SecurityException before any data portal call when the add permission is missing.
		/// </summary>
		public static BeginFYMeterReadings NewBeginFYMeterReadings()
		{
			if (!CanAddObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Begin FY Meter Readings"));
			}
			return DataPortal.Create<BeginFYMeterReadings>();
		}

		/// <summary>
		/// Only new objects are permission-checked here; an object that is not new reaches
		/// base.Save with no check in this method.
		/// </summary>
		public BeginFYMeterReadings Save()
		{
			if (IsNew && !CanAddObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Begin FY Meter Readings"));
			}
			return base.Save();
		}
		#endregion

		#region Data Access Portal
		#region Create
		[RunLocal]
		protected override void DataPortal_Create()
		{
			CheckObjectRules();
			// Stamps the creating user at create time; the identity must be a ZENNOTIAIdentity or
			// the cast throws.
			LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
		}
		#endregion

		#region Fetch
		/// <summary>
		/// Column names must match the reader's result set; LoadProperty sets values without
		/// running rules or marking the object dirty.
		/// </summary>
		private void Fetch(SafeDataReader rdr)
		{
			LoadProperty(BeginFYMeterReadingIDProperty, rdr.GetInt32("BeginFYMeterReadingID"));
			LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
			LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
			LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
			LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
			LoadProperty<string>(BeginFiscalMonthProperty, rdr.GetString("BeginFiscalMonth"));
			LoadProperty<string>(UserNameProperty, rdr.GetString("UserName"));
		}
		#endregion

		#region Insert

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.BeginFYMeterReadingHistoryInsert"))
				{
					// Output parameter for the new row's key; its value is read back into
					// BeginFYMeterReadingID after the insert.
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_BeginFYMeterReadingID", DbType.Int32));
					// SetParameters must run after the output parameter is added and before
					// execution, because it first loads the creator and modifier IDs that its
					// parameters read.
					SetParameters(ctx, cmd);
					// The row count from ExecuteNonQuery goes to Function.CheckRowsAffected with
					// the error resource for a new record, and the key is read back only after
					// that call returns.
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.BeginFYMeterReadingNew, this);
					LoadProperty(BeginFYMeterReadingIDProperty, (int)cmd.Parameters["@p_BeginFYMeterReadingID"].Value);
				}
			}
		}
		#endregion // INSERT
		#endregion

		#region Common
		/// <summary>
		/// Overwrites both CreatedUserID and ModifiedUserID with the current identity's UserId
		/// before adding them, so any value set earlier on those properties is replaced; the
		/// CreatedDate and ModifiedDate properties are not read here.
		/// </summary>
		private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			LoadProperty<int>(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
			LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
			cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedDate", DbType.DateTime));
			cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedDate", DbType.DateTime));
			cmd.Parameters.Add(ctx.CreateParameter("@p_BeginFiscalMonth", ReadProperty(BeginFiscalMonthProperty)));
		}

		#endregion
	}
}
