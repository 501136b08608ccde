/*
 * Represents one accounting account as a CSLA editable business object that is loaded, inserted
 * and updated through stored procedures in the Accounting schema. Callers get instances from
 * NewAccount or Get, edit the public properties, and then call Save, which checks the static
 * permission methods before handing off to the data portal. The data portal routes to
 * DataPortal_Create, DataPortal_Fetch, DataPortal_Insert or DataPortal_Update, and insert and
 * update share SetParameters for the common columns. Each load or save records the persisted name
 * and number plus a checksum of the managed fields, and an update re-reads the row first and
 * refuses to write when the stored checksum differs.
 */
using System;
using System.Security;
using System.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;
using System.Security.Cryptography;

namespace FASTER.Business.Accounting
{
    /// <summary>
    /// Serializable so the data portal can move the object, with its managed field values, between
    /// client and server.
    /// </summary>
    [Serializable()]
    public class Account : BusinessBase<Account>
    {
        /// <summary>
        /// Each PropertyInfo registers one CSLA managed field under a name and a display label, so
        /// GetProperty, SetProperty, LoadProperty and ReadProperty all work against the same field
        /// store. Fetch maps reader columns onto them, and those column names do not always match
        /// the registered names (AccountType, Status, SubaccountOf and so on).
        /// </summary>
        private static PropertyInfo<int> AccountIDProperty = RegisterProperty<int>(typeof(Account), new PropertyInfo<int>("AccountID", "Account ID"));
        private static PropertyInfo<string> NumberProperty = RegisterProperty<string>(typeof(Account), new PropertyInfo<string>("Number", "Account Number"));
        private static PropertyInfo<string> NameProperty = RegisterProperty<string>(typeof(Account), new PropertyInfo<string>("Name", "Account Name"));
        private static PropertyInfo<int> AccountTypeProperty = RegisterProperty<int>(typeof(Account), new PropertyInfo<int>("AccountTypeID", "Account Type ID"));
        private static PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(typeof(Account), new PropertyInfo<string>("Organization", "Organization "));
        private static PropertyInfo<int> AccountStatusIDProperty = RegisterProperty<int>(typeof(Account), new PropertyInfo<int>("AccountStatusID", "Account Status ID"));
        private static PropertyInfo<int?> SubAccountIDProperty = RegisterProperty<int?>(typeof(Account), new PropertyInfo<int?>("SubAccountID", "Sub Account Of"));
        private static PropertyInfo<int?> TaxLineIDProperty = RegisterProperty<int?>(typeof(Account), new PropertyInfo<int?>("TaxLineID", "Tax Line Mapping"));
        private static PropertyInfo<string> CommentProperty = RegisterProperty<string>(typeof(Account), new PropertyInfo<string>("Comment", "Comment"));
        private static PropertyInfo<int?> ExternalGroupIDProperty = RegisterProperty<int?>(typeof(Account), new PropertyInfo<int?>("ExternalGroupID", "External Group ID"));
        private static PropertyInfo<string> ExternalAccountProperty = RegisterProperty<string>(typeof(Account), new PropertyInfo<string>("ExternalAccount", "External Account"));
        private static PropertyInfo<short> BudgetYearProperty = RegisterProperty<short>(typeof(Account), new PropertyInfo<short>("BudgetYear", "Budget Year"));
        private static PropertyInfo<int> BudgetStatusIDProperty = RegisterProperty<int>(typeof(Account), new PropertyInfo<int>("BudgetStatusID", "Budget Status ID"));
        private static PropertyInfo<decimal> BudgetAmountProperty = RegisterProperty<decimal>(typeof(Account), new PropertyInfo<decimal>("BudgetAmount", "Budget Amount"));
        private static PropertyInfo<decimal> EncumbrancesAmountProperty = RegisterProperty<decimal>(typeof(Account), new PropertyInfo<decimal>("EncumbrancesAmount", "Encumbrances Amount"));
        private static PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(Account), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        private static PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(Account), new PropertyInfo<int>("CreatedUserID", "Creatred User ID"));
        private static PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(Account), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        private static PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(Account), new PropertyInfo<int>("ModifiedUserID", "Modified By User ID"));
        /// <summary>
        /// Holds the name as it stood at the last fetch, insert or update, so callers can compare
        /// it with the current Name to see whether it was edited.
        /// </summary>
        private static PropertyInfo<string> OriginalNameProperty = RegisterProperty<string>(typeof(Account), new PropertyInfo<string>("OriginalAccountName", "Original Account Name"));
        private static PropertyInfo<string> OriginalAccountNumberProperty = RegisterProperty<string>(typeof(Account), new PropertyInfo<string>("OriginalAccountNumber", "Original Account Number"));

        /// <summary>
        /// Checksum over the managed fields. It is computed whenever the object is loaded or saved
        /// and is compared by CheckConcurrency to detect that the stored row changed since this
        /// instance got its copy.
        /// </summary>
        [NotUndoable()]
        private static PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(Account), new PropertyInfo<uint>("Crc32", "Checksum"));

        #region "Property Definition"

        public int AccountID
        {
            get { return GetProperty(AccountIDProperty); }
            // SetProperty goes through CSLA, which marks the object dirty and runs any rules
            // registered for the field. LoadProperty in the data access code bypasses that.
            set { SetProperty(AccountIDProperty, value); }
        }

        public string Number
        {
            get { return GetProperty(NumberProperty); }
            set { SetProperty(NumberProperty, value); }
        }

        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        public int AccountTypeID
        {
            get { return GetProperty(AccountTypeProperty); }
            set { SetProperty(AccountTypeProperty, value); }
        }

        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
            set { SetProperty(OrganizationProperty, value); }
        }

        public int AccountStatusID
        {
            get { return GetProperty(AccountStatusIDProperty); }
            set { SetProperty(AccountStatusIDProperty, value); }
        }

        public int? SubAccountID
        {
            get { return GetProperty(SubAccountIDProperty); }
            set { SetProperty(SubAccountIDProperty, value); }
        }

        public int? TaxLineID
        {
            get { return GetProperty(TaxLineIDProperty); }
            set { SetProperty(TaxLineIDProperty, value); }
        }

        public string Comment
        {
            get { return GetProperty(CommentProperty); }
            set { SetProperty(CommentProperty, value); }
        }

        public int? ExternalGroupID
        {
            get { return GetProperty(ExternalGroupIDProperty); }
            set { SetProperty(ExternalGroupIDProperty, value); }
        }

        public string ExternalAccount
        {
            get { return GetProperty(ExternalAccountProperty); }
            set { SetProperty(ExternalAccountProperty, value); }
        }

        public short BudgetYear
        {
            get { return GetProperty(BudgetYearProperty); }
            set { SetProperty(BudgetYearProperty, value); }
        }

        public int BudgetStatusID
        {
            get { return GetProperty(BudgetStatusIDProperty); }
            set { SetProperty(BudgetStatusIDProperty, value); }
        }

        public decimal BudgetAmount
        {
            get { return GetProperty(BudgetAmountProperty); }
            set { SetProperty(BudgetAmountProperty, value); }
        }

        public decimal EncumbrancesAmount
        {
            get { return GetProperty(EncumbrancesAmountProperty); }
            set { SetProperty(EncumbrancesAmountProperty, value); }
        }

        /// <summary>
        /// Read-only. The stored value is set only by LoadProperty in Fetch or DataPortal_Insert,
        /// and each read passes it through Function.ToLocalTime.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        /// <summary>
        /// No setter. DataPortal_Create fills this from the current identity for new objects, and
        /// Fetch fills it from the row for existing ones.
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        public string OriginalAccountName
        {
            get { return GetProperty(OriginalNameProperty); }
        }

        public string OriginalAccountNumber
        {
            get { return GetProperty(OriginalAccountNumberProperty); }
        }

        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region "Constructor"

        /// <summary>
        /// Private so that new instances come only through the DataPortal.Create path in
        /// NewAccount.
        /// </summary>
        private Account() { }

        /// <summary>
        /// initialize a new instance of the <see cref="Account"/> class
        /// that based on the data that was provided.
        /// </summary>
        /// <param name="rdr">
        /// data reader used to provide the instance of the class.
        /// </param>
        internal Account(NullableDataReader rdr)
        {
            // MarkOld must come before Fetch so the object counts as existing and unmodified. A
            // later Save then routes to DataPortal_Update rather than insert.
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region "Business Rule"

        /// <summary>
        /// CSLA uses this value as the object's identity, so two Account instances with the same
        /// Number are treated as the same object.
        /// </summary>
        protected override object GetIdValue()
        {     
            return Number;
        }

        #endregion    
    
        #region "Authorization Rule"

        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns false unconditionally, so Save throws for any object marked for deletion.
        /// </summary>
        public static bool CanDeleteObject()
        {
            return false;
        }

        public static bool CanEditObject()
        {
            return true;
        }


        #endregion

        #region "Factory Methods"

        /// <summary>
        /// Throws SecurityException before contacting the data portal when adding is not permitted.
        /// Otherwise DataPortal.Create runs DataPortal_Create locally.
        /// </summary>
        public static Account NewAccount()
        {
            
            if (!CanAddObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectAddNotAllowed, "Account"));

            return DataPortal.Create<Account>();
        }
        /// <summary>
        /// The accountid value becomes the criteria argument of DataPortal_Fetch. A missing row
        /// surfaces as the DataPortalException thrown there.
        /// </summary>
        public static Account Get(int accountid )
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "Account"));
 
            return DataPortal.Fetch<Account>(accountid);
        }
        /// <summary>
        /// Checks run in order: delete, then add, then edit. An insert therefore must pass both
        /// CanAddObject and CanEditObject. base.Save returns the saved object, and callers should
        /// keep that returned instance.
        /// </summary>
        public Account Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Account"));

            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectAddNotAllowed, "Account"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Account"));
 
            return base.Save();
        }

        #endregion

        #region "DataPortal"
        
        #region "Protected Method"

        /// <summary>
        /// RunLocal keeps creation on the calling side, so no database call is made here. The cast
        /// throws InvalidCastException if the current identity is not a ZENNOTIAIdentity.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
          
            // Runs the validation rules up front so the new, empty object reports its broken rules
            // right away.
            CheckObjectRules();
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            
        }

        /// <summary>
        /// Looks the account up by ID through Accounting.AccountGet and loads only the first row
        /// returned.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.AccountGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AccountID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                            return;
                        }
                        // Reached only when the reader returned no row. Fetch's early return skips
                        // this on success.
                        throw new DataPortalException(ExceptionResources.AccountGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Fills every persisted field from the current reader row without marking the object
        /// dirty. It is shared by DataPortal_Fetch and the internal constructor.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(AccountIDProperty, dr.GetInt32("AccountID"));
            LoadProperty(NumberProperty, dr.GetString("Number"));
            LoadProperty(NameProperty, dr.GetString("Name"));
            LoadProperty(AccountTypeProperty, dr.GetInt32("AccountType"));
            LoadProperty(OrganizationProperty, dr.GetString("Organization"));
            LoadProperty(AccountStatusIDProperty, dr.GetInt32("Status"));
            LoadProperty(SubAccountIDProperty, dr.GetNullableInt32("SubaccountOf"));
            LoadProperty(TaxLineIDProperty, dr.GetNullableInt32("TaxLineMapping"));
            LoadProperty(CommentProperty, dr.GetString("Comment"));
            LoadProperty(ExternalGroupIDProperty, dr.GetNullableInt32("ExternalGroup"));
            LoadProperty(ExternalAccountProperty, dr.GetString("ExternalAccount"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            // The original name and number are copied from the values just loaded, so they mirror
            // the database state.
            LoadProperty(OriginalNameProperty, ReadProperty(NameProperty));
            LoadProperty(OriginalAccountNumberProperty, ReadProperty(NumberProperty));

            // Must stay last so the checksum covers every field loaded above. CheckConcurrency
            // relies on two Fetch calls over the same row producing equal checksums.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// The TransactionScope also wraps the duplicate check in CheckInsert, so the lookup and
        /// the insert run in one transaction.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Throws EntityExist before any insert command is built when an account with this
                // number already exists.
                CheckInsert(this.Number, this.Name);
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.AccountInsert"))
                {

                    // Number is sent only on insert. The update command gets its parameters from
                    // SetParameters plus the ID, and that set does not include Number.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Number", ReadProperty(NumberProperty)));
                    
                    SetParameters(ctx, cmd);
                    
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreateDate", DbType.DateTime));
                    // The procedure returns the new key and creation time through these output
                    // parameters. Both are read back after execution and cast directly, so a null
                    // value there raises InvalidCastException.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AccountID", System.Data.DbType.Int32));

                    // Passes the affected-row count to Function.CheckRowsAffected with the
                    // AccountNew message, so an insert that does not take effect raises an error
                    // before any output values are read.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AccountNew, this);

                    LoadProperty(AccountIDProperty, (int)cmd.Parameters["@p_AccountID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreateDate"].Value);
                    
                    // After a successful insert, the originals and checksum are reset to the saved
                    // state, and the next update compares against this checksum.
                    LoadProperty(OriginalNameProperty, ReadProperty(NameProperty));
                    LoadProperty(OriginalAccountNumberProperty, ReadProperty(NumberProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // ModifiedUserID is set from the current identity before it is read into
            // @p_ModifiedUserID. Each save therefore records the saving user, not the last loaded
            // one.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_Name", ReadProperty(NameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", ReadProperty(OrganizationProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AccountTypeID", ReadProperty(AccountTypeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AccountStatus", ReadProperty(AccountStatusIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SubAccountOf", ReadProperty(SubAccountIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TaxLineMapping", ReadProperty(TaxLineIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Comment", ReadProperty(CommentProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ExternalGroup", ReadProperty(ExternalGroupIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ExternalAccountCode", ReadProperty(ExternalAccountProperty)));        
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));

        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // The log line is written before the connection is opened, so it appears even when the
            // concurrency check or the update fails.
            Logger.Info("Account DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                // Runs before the update command is built, so a stale or deleted row raises an
                // exception and nothing is written.
                CheckConcurrency(this.ReadProperty(AccountIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.AccountUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AcountID", ReadProperty(AccountIDProperty)));
                    // A failed row-count check throws, and the ModifiedDate, originals and
                    // checksum below then stay at their pre-save values.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AccountUpdate, this);

                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                  
                    LoadProperty(OriginalNameProperty, ReadProperty(NameProperty));
                    LoadProperty(OriginalAccountNumberProperty, ReadProperty(NumberProperty));
                    // Recomputed so that a second Save on the same instance passes
                    // CheckConcurrency against the row just written.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }

         
        }




        
        
        #endregion

        #region "Private Method"
  
        /// <summary>
        /// Check whether insert should be successed
        /// </summary>
        /// <param name="number">
        /// account number
        /// </param>
        /// <param name="name">
        /// account name
        /// </param>
        private void CheckInsert(string number,string name)
        {
            // Becomes true when the number lookup returns a non-null scalar, and only a true value
            // at the end leads to the throw.
            bool iExist = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.AccountGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_Number", number));

                // ExecuteScalar gives the first column of the first row, or null when no row
                // matches. A non-null result means an account with this number exists.
                iExist = (object.Equals(cmd.ExecuteScalar(), null).Equals(false)); 

                // if no account has the number then look up the name; a matching name is not treated as a duplicate
                if (iExist.Equals(false))
                {
                    // The name parameter is added to the same command, and the number value is
                    // cleared, so this second execution looks up by name only.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Name", name));
                    cmd.Parameters["@p_Number"].Value = null;
                    
                    iExist = (object.Equals(cmd.ExecuteScalar(), null).Equals(false));
                    iExist = false;
 
                }
            }

            // There is something that match the criteria 
            if (iExist)
                throw new DataPortalException(StringResources.EntityExist, this);

        }

        /// <summary>
        /// Re-reads the stored row by ID into a separate Account and compares its checksum with the
        /// one this instance holds. Example: if another user saved a new Name after this instance
        /// was loaded, the fresh copy's checksum differs and the update is refused with
        /// ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int acountID)
        {
            Account accountConcurrency = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.AccountGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_AccountID", acountID));

                // The internal constructor marks the fresh copy as old and runs Fetch, which
                // computes its checksum the same way this instance's was.
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (dr.Read())
                        accountConcurrency = new Account(dr);
                }

             }

            // if account doesn't exist 
            if (object.Equals(accountConcurrency, null))
                throw new DataPortalException(
                    string.Format(StringResources.EntityNotExist, "Account"), this);

            // This compares against the checksum recorded at the last load or save, not one
            // recomputed from the current edits, so local changes alone never trigger the
            // exception.
            if (this.ReadProperty(Crc32Property).Equals(accountConcurrency.Crc32).Equals(false))
                throw new DataPortalException(
                    string.Format(StringResources.ConcurrencyException, "Account"), this);
        }
 
        #endregion


        #endregion
    }
}
