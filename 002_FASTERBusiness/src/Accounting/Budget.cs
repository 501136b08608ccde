/*
 * Keeps one budget allocation row (an account, a budget year, a status and three amounts), loaded
 * and saved through the CSLA data portal with the Accounting.Budget stored procedures. Factory
 * methods first consult the static Can methods, then reach DataPortal_Create, Child_Create or one
 * of two DataPortal_Fetch overloads. Save and the child save hooks end in DataPortal_Insert or
 * DataPortal_Update. After every fetch and write, a checksum of the field values is stored in
 * Crc32. An update first re-reads the row and compares checksums, and an insert first refuses a
 * second budget for the same account and year.
 */
using System;
using FASTER.Application.Common;
using System.Security;
using System.Data;
using Csla;
using FASTER.Application.Security;
using Csla.Rules.CommonRules;

namespace FASTER.Business.Accounting
{
    /// <summary>
    /// This Class require to save Budget(Allocation) Details
    /// </summary>
    [Serializable()]
    public class Budget : BusinessBase<Budget>
    {
        #region property declarations

        /// <summary>
        /// Backing fields registered with CSLA. The public properties read and write only through
        /// these, which drives dirty tracking and rule checks and forms the FieldManager contents
        /// that Function.GetChecksum is given.
        /// </summary>
        private static readonly PropertyInfo<int> BudgetIDProperty = RegisterProperty<int>(typeof(Budget), new PropertyInfo<int>("BudgetID", "Budget ID"));
        private static readonly PropertyInfo<int> AccountIDProperty = RegisterProperty<int>(typeof(Budget), new PropertyInfo<int>("AccountID", "Account ID"));
        private static readonly PropertyInfo<int> BudgetYearIDProperty = RegisterProperty<int>(typeof(Budget), new PropertyInfo<int>("BudgetYearID", "Budget Year ID"));
        private static readonly PropertyInfo<string> BudgetStatusProperty = RegisterProperty<string>(typeof(Budget), new PropertyInfo<string>("BudgetStatus", "Budget Status"));
        private static readonly PropertyInfo<decimal> BudgetAmountProperty = RegisterProperty<decimal>(typeof(Budget), new PropertyInfo<decimal>("BudgetAmount", "Budget Amount"));
        private static readonly PropertyInfo<decimal> AmendedAmountProperty = RegisterProperty<decimal>(typeof(Budget), new PropertyInfo<decimal>("AmendedAmount", "Amended Amount"));
        private static readonly PropertyInfo<decimal> EncumbrancesAmountProperty = RegisterProperty<decimal>(typeof(Budget), new PropertyInfo<decimal>("Encumbrances", "Encumbrances Amount"));
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(Budget), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(Budget), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(Budget), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(Budget), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        /// <summary>
        /// Holds the checksum taken when the row was last read or written. Callers cannot set it;
        /// only Fetch, DataPortal_Insert and DataPortal_Update load it, and CheckConcurrency
        /// compares it with a freshly read copy.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(Budget), new PropertyInfo<uint>("Crc32", "Checksum"));
        #endregion
        #region public Propertys

        /// <summary>
        /// Read-only, because the key is assigned only by Fetch or from the insert's output
        /// parameter, so a new budget reports 0 until it is saved.
        /// </summary>
        public int BudgetID
        {
            get
            {
                return GetProperty(BudgetIDProperty);
            }
        }
        public int AccountID
        {
            get
            {
                return GetProperty(AccountIDProperty);
            }
            set
            {
                SetProperty(AccountIDProperty, value);
            }
        }
        public int BudgetYearID
        {
            get
            {
                return GetProperty(BudgetYearIDProperty);
            }
            set
            {
                SetProperty(BudgetYearIDProperty, value);
            }
        }

        /// <summary>
        /// Covered by the Required rule, so a missing status breaks validation.
        /// </summary>
        public string BudgetStatus
        {
            get
            {
                return GetProperty(BudgetStatusProperty);
            }
            set
            {
                SetProperty(BudgetStatusProperty, value);
            }
        }
        public decimal BudgetAmount
        {
            get
            {
                return GetProperty(BudgetAmountProperty);
            }
            set
            {
                SetProperty(BudgetAmountProperty, value);
            }
        }

        public decimal AmendedAmount
        {
            get
            {
                return GetProperty(AmendedAmountProperty);
            }
            set
            {
                SetProperty(AmendedAmountProperty, value);
            }
        }
        public decimal EncumbrancesAmount
        {
            get
            {
                return GetProperty(EncumbrancesAmountProperty);
            }
            set
            {
                SetProperty(EncumbrancesAmountProperty, value);
            }
        }
        /// <summary>
        /// The field keeps the value the database returned; each read passes it through
        /// Function.ToLocalTime instead of converting once at load.
        /// </summary>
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
        /// <summary>
        /// SetParameters overwrites this with the current identity's user id on every insert and
        /// update.
        /// </summary>
        public int ModifiedUserID
        {
            get
            {
                return GetProperty(ModifiedUserIDProperty);
            }
        }
        public UInt32 Crc32
        {
            get
            {
                return GetProperty(Crc32Property);
            }

        }
        #endregion
        #region Validation Rule

        /// <summary>
        /// The status must be present and the year id at least 1, so a year id left at the int
        /// default of 0 breaks the second rule.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Required(BudgetStatusProperty));
            BusinessRules.AddRule(new MinValue<int>(BudgetYearIDProperty, 1));
        }

        #endregion
        #region Constructor

        /// <summary>
        /// Private, so instances come only from the data portal or from the reader constructor
        /// below.
        /// </summary>
        private Budget()
        {
            /* Require use of factory methods */
        }
        /// <summary>
        /// Builds a standalone copy straight from a reader row for CheckConcurrency. MarkOld flags
        /// it as an existing row, and Fetch also computes its Crc32 from the values just read.
        /// </summary>
        internal Budget(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }
        #endregion
        #region factory methods

        #region CanObject

        /// <summary>
        /// Permission checks used by the factory methods and Save. All of them return constants,
        /// and CanDeleteObject returns false, so saving a budget marked for deletion always throws.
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
            return false;
        }

        public static bool CanEditObject()
        {
            return true;
        }
        #endregion

        #region NewBudget
        /// <summary>
        /// Create Budget object
        /// </summary>
        /// <returns> return budget object</returns>
        public static Budget NewBudget()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Budget"));
            return DataPortal.Create<Budget>();
        }
        /// <summary>
        /// Internal path for building a budget as a child. CreateChild routes the flag to
        /// Child_Create(bool), which marks the result new.
        /// </summary>
        internal static Budget NewBudget(bool isList)
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Budget"));
            return DataPortal.CreateChild<Budget>(isList);
        }
        #endregion

        #region Get
        /// <summary>
        /// Get  Budget object
        /// </summary>
        /// <param name="budgetID">Pass Budget ID</param>
        /// <returns>Return Budget object</returns>
        public static Budget Get(int budgetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Budget"));
            return DataPortal.Fetch<Budget>(budgetID);
        }
        /// <summary>
        /// Wrapping the id in Criteria steers the data portal to the Criteria overload of
        /// DataPortal_Fetch, which marks the loaded budget as a child.
        /// </summary>
        public static Budget GetChild(int budgetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Budget"));
            return DataPortal.Fetch<Budget>(new Criteria(budgetID));
        }
        #endregion

        #region Save
        /// <summary>
        /// The checks form an else-if chain. A deleted object fails on the delete check. Otherwise
        /// a new object must pass the add check, and then every non-deleted object must pass the
        /// edit check before base.Save dispatches to insert or update.
        /// </summary>
        public new Budget Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Budget"));
            else if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Budget"));
            else if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Budget"));
            return base.Save();
        }
        #endregion
        #endregion
        #region Data Access

        /// <summary>
        /// RunLocal keeps creation on the calling side, as no database work happens here; only
        /// object-level rules are checked and the creating user recorded.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
            // Assumes the current principal carries a ZENNOTIAIdentity; any other identity type
            // makes this cast throw.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)(ApplicationContext.User.Identity)).UserId);
        }

        /// <summary>
        /// Creates a child and keeps it marked new, so a later save goes through the insert path
        /// rather than update.
        /// </summary>
        [RunLocal]
        private void Child_Create(bool isList)
        {
            Child_Create();
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)(ApplicationContext.User.Identity)).UserId);
            MarkNew();
        }

        /// <summary>
        /// A new child budget is saved with the same duplicate check and insert as a root budget.
        /// </summary>
        private void Child_Insert()
        {
            DataPortal_Insert();
        }

        /// <summary>
        /// An existing child budget is saved through the same concurrency check and update as a
        /// root budget.
        /// </summary>
        private void Child_Update()
        {
            DataPortal_Update();
        }

        /// <summary>
        /// Root fetch used by Get. It reads the single row for the id and throws a
        /// DataPortalException when none comes back, so Get never returns an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.BudgetGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.BudgetGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same query as the int overload; the added MarkAsChild means the result is saved through
        /// its parent rather than by its own Save.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.BudgetGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetID", criteria.budgetID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                            MarkAsChild();
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.BudgetGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps reader columns onto fields with LoadProperty, which sets values without marking the
        /// object dirty; the column Amount feeds BudgetAmount. The checksum is taken last, after
        /// every other field is loaded.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(BudgetIDProperty, dr.GetInt32("BudgetID"));
            LoadProperty(AccountIDProperty, dr.GetInt32("AccountID"));
            LoadProperty(BudgetYearIDProperty, dr.GetInt32("BudgetYearID"));
            LoadProperty(BudgetStatusProperty, dr.GetString("BudgetStatus"));
            LoadProperty(BudgetAmountProperty, dr.GetDecimal("Amount"));
            LoadProperty(AmendedAmountProperty, dr.GetDecimal("AmendedAmount"));
            LoadProperty(EncumbrancesAmountProperty, dr.GetDecimal("Encumbrances"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckInsert(AccountID, BudgetYearID);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.BudgetInsert"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_BudgetID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreateDate", DbType.DateTime));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.BudgetGet, this);
                    LoadProperty(BudgetIDProperty, (int)cmd.Parameters["@p_BudgetID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreateDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_AccountID", ReadProperty(AccountIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetYearID", ReadProperty(BudgetYearIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetStatus", ReadProperty(BudgetStatusProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Amount", ReadProperty(BudgetAmountProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AmendedAmount", ReadProperty(AmendedAmountProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_EncumbrancesAmount", ReadProperty(EncumbrancesAmountProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
        }
        /// <summary>
        /// Runs in a transaction scope. CheckConcurrency runs before the command is built, so a
        /// missing row or a checksum mismatch throws without writing. Afterwards only ModifiedDate
        /// is taken from the database, and Crc32 is recomputed for the next update.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("Budget DataPortal_Update");
             using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(ReadProperty(BudgetIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.BudgetUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetID", ReadProperty(BudgetIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.BudgetUpdate, this);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Duplicate guard. It calls Accounting.BudgetGet with account and year instead of an id
        /// and treats any non-null scalar as an existing budget. For example, if a row already
        /// exists for account 12 and year 3, saving a new one for that pair throws EntityExist. A
        /// null result lets the insert proceed.
        /// </summary>
        private void CheckInsert(int accountID, int budgetYearID)
        {
            bool isExist = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.BudgetGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AccountID", accountID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetYearID", budgetYearID));
                    isExist = !(object.Equals(cmd.ExecuteScalar(), null));
                }
            }
            if (isExist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }
        /// <summary>
        /// Optimistic concurrency check. It re-reads the row by id into a separate Budget, whose
        /// Fetch checksums the database values, and compares that with the Crc32 this object stored
        /// when it was loaded or last saved. In-memory edits since then leave the stored Crc32
        /// unchanged, so a mismatch means the stored row itself differs.
        /// </summary>
        private void CheckConcurrency(int budgetID)
        {
            Budget _Budget = null;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.BudgetGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetID", budgetID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            _Budget = new Budget(rdr);
                        }
                    }
                }
            }

            // A missing row is reported as EntityNotExist, checked before the checksum comparison,
            // which needs a loaded copy.
            if (Object.Equals(_Budget, null))
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "Budget"), this);
            if (!ReadProperty(Crc32Property).Equals(_Budget.Crc32))
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "Budget"), this);
        }
        #endregion
        #region Method
        /// <summary>
        /// Method to update encumbrances amount in budget
        /// </summary>
        public void UpdateEncumbrances(decimal actualCredit)
        {
            // Goes through the property setter, so the budget becomes dirty and is written on the
            // next save; a negative credit lowers the total, for example 500 plus -120 gives 380.
            this.EncumbrancesAmount += actualCredit;
        }
        #endregion
        #region Criteria

        /// <summary>
        /// Serializable so it can cross the data portal; its distinct type selects the child fetch
        /// overload over the int one.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _budgetID;
            public int budgetID { get { return _budgetID; } }

            public Criteria(int budgetID)
            {
                _budgetID = budgetID;
            }
        }
        #endregion
    }
}
