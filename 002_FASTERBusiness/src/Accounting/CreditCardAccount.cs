using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;

using Csla;
using Csla.Rules.CommonRules;
using Csla.Data;

using FASTER;
using FASTER.Application;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Accounting
{
    /// <summary>
    /// This is the business object base class for CreditCardAccount objects.
    /// </summary>
    [Serializable()]
    public class CreditCardAccount : BusinessBase<CreditCardAccount>
    {
        #region Class-Wide Variables

        /// <summary>
        /// Registered with typeof(CreditCardAccount) and a PropertyInfo that carries its own name
        /// and display label. The label is what CSLA rule messages show for this field.
        /// </summary>
        private static readonly PropertyInfo<int> CreditCardAccountIDProperty = RegisterProperty<int>(typeof(CreditCardAccount), new PropertyInfo<int>("CreditCardAccountID", "Credit Card Account ID"));

        private static readonly PropertyInfo<int> BudgetIDProperty = RegisterProperty<int>(typeof(CreditCardAccount), new PropertyInfo<int>("BudgetID", "Budget ID"));

        private static readonly PropertyInfo<int> CreditCardIDProperty = RegisterProperty<int>(typeof(CreditCardAccount), new PropertyInfo<int>("CreditCardID", "Credit Card ID"));

        /// <summary>
        /// Set only in Fetch from the loaded BudgetID. CheckUpdate compares against it to tell
        /// whether the card/budget pair changed since load.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalBudgetIDProperty = RegisterProperty<int>(typeof(CreditCardAccount), new PropertyInfo<int>("OriginalBudgetID", "Original Budget ID"));

        private static readonly PropertyInfo<int> OriginalCreditCardIDProperty = RegisterProperty<int>(typeof(CreditCardAccount), new PropertyInfo<int>("OriginalCreditCardID", "Original Credit Card ID"));

        private static readonly PropertyInfo<decimal> EncumberedProperty = RegisterProperty<decimal>(typeof(CreditCardAccount), new PropertyInfo<decimal>("Encumbered", "Encumbered"));

        /// <summary>
        /// Set only in Fetch, so it holds the Encumbered value read from the database rather than
        /// any later edit.
        /// </summary>
        private static readonly PropertyInfo<decimal> OriginalEncumberedProperty = RegisterProperty<decimal>(typeof(CreditCardAccount), new PropertyInfo<decimal>("OriginalEncumbered", "Original Encumbered"));

        private static readonly PropertyInfo<decimal> ExpendedProperty = RegisterProperty<decimal>(typeof(CreditCardAccount), new PropertyInfo<decimal>("Expended", "Expended"));

        private static readonly PropertyInfo<decimal> MaxPurchaseLimitProperty = RegisterProperty<decimal>(typeof(CreditCardAccount), new PropertyInfo<decimal>("MaxPurchaseLimit", "Maximum Purchase Limit"));

        private static readonly PropertyInfo<bool> IsDefaultProperty = RegisterProperty<bool>(typeof(CreditCardAccount), new PropertyInfo<bool>("IsDefault", "Is Default"));

        /// <summary>
        /// Snapshot of IsDefault taken at fetch. DataPortal_Update clears other defaults only when
        /// the flag turns from false to true, not on every save of a default row.
        /// </summary>
        private static readonly PropertyInfo<bool> OriginalIsDefaultProperty = RegisterProperty<bool>(typeof(CreditCardAccount), new PropertyInfo<bool>("OriginalIsDefault", "Original Is Default"));

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(CreditCardAccount), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(CreditCardAccount), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(CreditCardAccount), new PropertyInfo<int>("CreatedUserID", "Created User ID"));

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(CreditCardAccount), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(CreditCardAccount), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        /// <summary>
        /// Excluded from undo so that CancelEdit cannot roll back the checksum. CheckConcurrency
        /// must compare the value taken at the last fetch or save against the stored row.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(CreditCardAccount), new PropertyInfo<uint>("Crc32", "Checksum"));

        /// <summary>
        /// Never loaded by Fetch. A caller sets it before an update, and a nonzero value makes
        /// DataPortal_Update add it to the budget's EncumbrancesAmount.
        /// </summary>
        private static readonly PropertyInfo<decimal> LineItemCostProperty = RegisterProperty<decimal>(typeof(CreditCardAccount), new PropertyInfo<decimal>("LineItemCost", "Line Item Cost"));

        /// <summary>
        /// Registered by lambda, so its display name defaults to the property name. It is never
        /// loaded from the database; callers set it, and CheckAvailableAmount reads it.
        /// </summary>
        private static readonly PropertyInfo<decimal> OldEncumberedProperty = RegisterProperty<decimal>(c => c.OldEncumbered);

        private static readonly PropertyInfo<decimal> OldExpendedProperty = RegisterProperty<decimal>(c => c.OldExpended);

        #endregion

        #region Properties

        /// <summary>
        /// Gets the Credit Card Account ID.
        /// </summary>
        /// <value>The Credit Card Account ID.</value>
        public int CreditCardAccountID
        {
            get { return GetProperty(CreditCardAccountIDProperty); }
        }

        /// <summary>
        /// Gets or sets the Budget ID.
        /// </summary>
        /// <value>The Budget ID.</value>
        public int BudgetID
        {
            get { return GetProperty(BudgetIDProperty); }
            set { SetProperty(BudgetIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Credit Card ID.
        /// </summary>
        /// <value>The Credit Card ID.</value>
        public int CreditCardID
        {
            get { return GetProperty(CreditCardIDProperty); }
            set { SetProperty(CreditCardIDProperty, value); }
        }

        /// <summary>
        /// Gets the Original Budget ID.
        /// </summary>
        /// <value>The Original Budget ID.</value>
        public int OriginalBudgetID
        {
            get { return GetProperty(OriginalBudgetIDProperty); }
        }

        /// <summary>
        /// Gets the Original Credit Card ID.
        /// </summary>
        /// <value>The Original Credit Card ID.</value>
        public int OriginalCreditCardID
        {
            get { return GetProperty(OriginalCreditCardIDProperty); }
        }

        /// <summary>
        /// Gets or sets the Encumbered.
        /// </summary>
        /// <value>The Encumbered.</value>
        public decimal Encumbered
        {
            get { return GetProperty(EncumberedProperty); }
            set { SetProperty(EncumberedProperty, value); }
        }

        /// <summary>
        /// Gets the Original Encumbered.
        /// </summary>
        /// <value>The Original Encumbered.</value>
        public decimal OriginalEncumbered
        {
            get { return GetProperty(OriginalEncumberedProperty); }
        }

        /// <summary>
        /// Gets or sets the Expended.
        /// </summary>
        /// <value>The Expended.</value>
        public decimal Expended
        {
            get { return GetProperty(ExpendedProperty); }
            set { SetProperty(ExpendedProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Maximum Purchase Limit.
        /// </summary>
        /// <value>The Maximum Purchase Limit.</value>
        public decimal MaxPurchaseLimit
        {
            get { return GetProperty(MaxPurchaseLimitProperty); }
            set { SetProperty(MaxPurchaseLimitProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Is Default.
        /// </summary>
        /// <value>The Is Default.</value>
        public bool IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
            set { SetProperty(IsDefaultProperty, value); }
        }

        /// <summary>
        /// Gets the Original Is Default.
        /// </summary>
        /// <value>The Original Is Default.</value>
        public bool OriginalIsDefault
        {
            get { return GetProperty(OriginalIsDefaultProperty); }
        }

        /// <summary>
        /// Gets the Created Date.
        /// </summary>
        /// <value>The Created Date.</value>
        public DateTime CreatedDate
        {
            // Kept in storage as returned by the database and converted to local time on every
            // read.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        /// <summary>
        /// Gets the Modified Date.
        /// </summary>
        /// <value>The Modified Date.</value>
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Gets the Created User ID.
        /// </summary>
        /// <value>The Created User ID.</value>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        /// <summary>
        /// Gets the Modified User ID.
        /// </summary>
        /// <value>The Modified User ID.</value>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Gets or sets the Is Obsolete.
        /// </summary>
        /// <value>The Is Obsolete.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Gets the Checksum.
        /// </summary>
        /// <value>The Checksum.</value>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Amount added to the owning budget's EncumbrancesAmount after a successful update. Zero
        /// means the budget is left unchanged.
        /// </summary>
        public decimal LineItemCost
        {
            get { return GetProperty(LineItemCostProperty); }
            set { SetProperty(LineItemCostProperty, value); }
        }

        /// <summary>
        /// Caller-supplied prior Encumbered amount. When this and OldExpended are both zero or
        /// below, CheckAvailableAmount skips its funds check entirely.
        /// </summary>
        public decimal OldEncumbered 
        { 
            get { return GetProperty(OldEncumberedProperty); }
            set { SetProperty(OldEncumberedProperty, value); }
        }
        public decimal OldExpended
        {
            get { return GetProperty(OldExpendedProperty); }
            set { SetProperty(OldExpendedProperty, value); }
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Adds the common business rules.
        /// </summary>
        /// <seealso cref="AddBusinessRules"/>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Zero or negative IDs are invalid, so a new object is broken until a budget and a
            // card are both assigned.
            BusinessRules.AddRule(new MinValue<int>(BudgetIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(CreditCardIDProperty, 1));
            // No upper bound is set on the purchase limit, only the floor of zero.
            BusinessRules.AddRule(new MinValue<decimal>(MaxPurchaseLimitProperty, 0));
            // The cap keeps 12 integer digits and 2 decimals, so 999999999999.99 passes and
            // 1000000000000.00 breaks the rule.
            BusinessRules.AddRule(new MaxValue<decimal>(EncumberedProperty, 999999999999.99M));
            BusinessRules.AddRule(new MaxValue<decimal>(ExpendedProperty, 999999999999.99M));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CreditCardAccount"/> class.
        /// </summary>
        /// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
        private CreditCardAccount()
        { /* Require use of factory methods */ }


        /// <summary>
        /// Initializes a new instance of the <see cref="CreditCardAccount"/> class.
        /// </summary>
        /// <remarks></remarks>
        internal CreditCardAccount(NullableDataReader dr)
        { MarkOld(); Fetch(dr);}

        #endregion

        #region Permission Methods

        /// <summary>
        /// Determines whether the current user has permission to add an <see cref="CreditCardAccount"/> object to saved data.
        /// </summary>
        /// <returns>true if the user has permission, otherwise false.</returns>
        public static bool CanAddObject()
        {
            return AccountingPermission.Check(AccountingPerm.New_CreditCardAccount);
        }

        /// <summary>
        /// Determines whether the current user has permission to retrieve an <see cref="CreditCardAccount"/> object from saved data.
        /// </summary>
        /// <returns>true if the user has permission, otherwise false.</returns>
        public static bool CanGetObject()
        {
            // Always true, so the Get and GetChild permission checks never throw.
            return true;
        }

        /// <summary>
        /// Determines whether the current user has permission to delete an <see cref="CreditCardAccount"/> object to saved data.
        /// </summary>
        /// <returns>true if the user has permission, otherwise false.</returns>
        public static bool CanDeleteObject()
        {
            return AccountingPermission.Check(AccountingPerm.Remove_CreditCardAccount);
        }

        /// <summary>
        /// Determines whether the current user has permission to edit an <see cref="CreditCardAccount"/> object from saved data.
        /// </summary>
        /// <returns>true if the user has permission, otherwise false.</returns>
        public static bool CanEditObject()
        {
            // Always true, so Save's edit check never blocks; only the add and delete checks can
            // throw.
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Creates a new <see cref="CreditCardAccount"/> object of the specified type.
        /// </summary>
        /// <returns>A new <see cref="CreditCardAccount"/> object.</returns>
        public static CreditCardAccount NewCreditCardAccount()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "CreditCardAccount"));

            return DataPortal.Create<CreditCardAccount>();
        }

        /// <summary>
        /// Creates a new <see cref="CreditCardAccount"/> object of the specified type.
        /// </summary>
        /// <returns>A new <see cref="CreditCardAccount"/> object.</returns>
        internal static CreditCardAccount NewCreditCardAccount(bool isList)
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "CreditCardAccount"));

            // Creates the object as a child through Child_Create(bool), which marks it new. A save
            // through the parent then takes the insert path.
            return DataPortal.CreateChild<CreditCardAccount>(isList);
        }

        /// <summary>
        /// Returns an instance of <see cref="CreditCardAccount"/>.
        /// </summary>
        /// <param name="creditCardAccountID">The credit card account ID.</param>
        /// <returns>A new <see cref="CreditCardAccount"/> object.</returns>
        public static CreditCardAccount Get(int creditCardAccountID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "CreditCardAccount"));

            return DataPortal.Fetch<CreditCardAccount>(creditCardAccountID);
        }

        /// <summary>
        /// Gets the child.
        /// </summary>
        /// <param name="creditCardAccountID">The credit card account ID.</param>
        /// <returns>CreditCardAccount.</returns>
        /// <remarks></remarks>
        public static CreditCardAccount GetChild(int creditCardAccountID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "CreditCardAccount"));

            // Wraps the ID in Criteria so that the overload which calls MarkAsChild is the one
            // run.
            return DataPortal.Fetch<CreditCardAccount>(new Criteria(creditCardAccountID));
        }

        /// <summary>
        /// Saves an instance of <see cref="CreditCardAccount"/>.
        /// </summary>
        /// <returns>A new <see cref="CreditCardAccount"/> object.</returns>
        public new CreditCardAccount Save()
        {
            // Checks run in order delete, add, edit. A deleted new object therefore needs both
            // delete and add permission to pass.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "CreditCardAccount"));

            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "CreditCardAccount"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "CreditCardAccount"));

            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads default values for the <see cref="CreditCardAccount"/> object properties.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs rules now so that the zero BudgetID and CreditCardID show as broken from the
            // start.
            CheckObjectRules();
            // Casts to ZENNOTIAIdentity; any other identity type throws InvalidCastException here.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
        }

        [RunLocal]
        private void Child_Create(bool isList)
        {
            // Runs default child creation, then MarkNew. The first child save then goes through
            // Child_Insert and DataPortal_Insert.
            Child_Create();
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            MarkNew();
        }

        private void Child_Insert()
        {
            DataPortal_Insert();
        }

        private void Child_Update()
        {
            // A child update reuses the full root update path, with its funds, duplicate and
            // concurrency checks.
            DataPortal_Update();
        }

        /// <summary>
        /// Loads an <see cref="CreditCardAccount"/> object from the database, based on given parameters.
        /// </summary>
        /// <param name="criteria">The Criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardAccountGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardAccountID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Load the CreditCardAccount record if it exists...
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else // Throw an exception if not found.
                        {
                            // A missing ID raises an error instead of leaving an empty object.
                            throw new DataPortalException(ExceptionResources.CreditCardAccountGet, this);
                        }
                    } // dr is closed and disposed here
                } // cmd is closed and disposed here
            } // ctx is closed and disposed here
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardAccountGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardAccountID", criteria.creditCardAccountID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Load the CreditCardAccount record if it exists...
                        if (dr.Read())
                        {
                            Fetch(dr);
                            // Marking as child after the load means this object's own Save is
                            // rejected by CSLA. It must be saved through its parent.
                            MarkAsChild();
                        }
                        else // Throw an exception if not found.
                        {
                            throw new DataPortalException(ExceptionResources.CreditCardAccountGet, this);
                        }
                    } // dr is closed and disposed here
                } // cmd is closed and disposed here
            } // ctx is closed and disposed here
        }

        /// <summary>
        /// The Original* copies are taken after the values they mirror are loaded. The checksum is
        /// computed last so that it covers every loaded field.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            // Populate the properties.
            LoadProperty(CreditCardAccountIDProperty, dr.GetInt32("CreditCardAccountID"));
            LoadProperty(BudgetIDProperty, dr.GetInt32("BudgetID"));
            LoadProperty(CreditCardIDProperty, dr.GetInt32("CreditCardID"));
            LoadProperty(EncumberedProperty, dr.GetDecimal("Encumbered"));
            LoadProperty(ExpendedProperty, dr.GetDecimal("Expended"));
            LoadProperty(MaxPurchaseLimitProperty, dr.GetDecimal("MaxPurchaseLimit"));
            LoadProperty(IsDefaultProperty, dr.GetBoolean("IsDefault"));
            LoadProperty(OriginalIsDefaultProperty, ReadProperty(IsDefaultProperty));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(OriginalBudgetIDProperty, ReadProperty(BudgetIDProperty));
            LoadProperty(OriginalCreditCardIDProperty, ReadProperty(CreditCardIDProperty));
            LoadProperty(OriginalEncumberedProperty, ReadProperty(EncumberedProperty));
            // The checksum covers the whole FieldManager, including the Original* snapshots.
            // CheckConcurrency compares it with one freshly computed from the stored row.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
        /// <summary>
        /// Called when [data portal insert].
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before the default is cleared and before the insert, so a duplicate
                // card/budget pair throws before anything is written.
                CheckInsert(ReadProperty(CreditCardIDProperty), ReadProperty(BudgetIDProperty));

                if (ReadProperty(IsDefaultProperty))
                {
                    // Any existing default for this card is cleared first, so the new row can be
                    // the only default for the card.
                    ClearDefaultCreditCardBudgetLineItem(ReadProperty(CreditCardIDProperty));
                }

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardAccountInsert"))
                {
                    SetParameters(ctx, cmd);

                    // Add out parameters
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreditCardAccountID", DbType.Int32));
                    // Uses the creator captured in DataPortal_Create. An object fetched or built
                    // through the reader constructor keeps its loaded value.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    // Throws unless rows were affected, which rolls back the surrounding
                    // transaction scope.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.CreditCardAccountNew, this);

                    // Retrieve values from OUT parameters
                    LoadProperty(CreditCardAccountIDProperty, (int)cmd.Parameters["@p_CreditCardAccountID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    // @p_ModifiedDate is the out parameter added in SetParameters.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(OriginalIsDefaultProperty, ReadProperty(IsDefaultProperty));
                    LoadProperty(OriginalBudgetIDProperty, ReadProperty(BudgetIDProperty));
                    LoadProperty(OriginalCreditCardIDProperty, ReadProperty(CreditCardIDProperty));
                    LoadProperty(OriginalEncumberedProperty, ReadProperty(EncumberedProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                } // cmd is closed and disposed here
            } // ctx is closed and disposed here
        }

        /// <summary>
        /// Sets the parameters.
        /// </summary>
        /// <param name="cmd">The CMD.</param>
        /// <remarks></remarks>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Stamps the current user as modifier before the parameter is built, so each save
            // records who saved.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetID", ReadProperty(BudgetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardID", ReadProperty(CreditCardIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Encumbered", ReadProperty(EncumberedProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Expended", ReadProperty(ExpendedProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaxPurchaseLimit", ReadProperty(MaxPurchaseLimitProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsDefault", ReadProperty(IsDefaultProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
        }

        /// <summary>
        /// Called when [data portal update].
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("CreditCardAccountUpdate DataPortal_Update");
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Checks run funds, then duplicate, then concurrency. Any failure throws before
                // the default is cleared or the row is written.
                CheckAvailableAmount(ReadProperty(EncumberedProperty), ReadProperty(ExpendedProperty));
                CheckUpdate(ReadProperty(CreditCardIDProperty), ReadProperty(BudgetIDProperty));
                CheckConcurrency(ReadProperty(CreditCardAccountIDProperty));

                // Clears other defaults only on a false-to-true change, so resaving a row that was
                // already the default leaves the card's other rows alone.
                if (ReadProperty(IsDefaultProperty) && !ReadProperty(OriginalIsDefaultProperty))
                {
                    ClearDefaultCreditCardBudgetLineItem(ReadProperty(CreditCardIDProperty));
                }
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardAccountUpdate"))
                {
                    SetParameters(ctx, cmd);

                    // Add out parameters
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardAccountID", ReadProperty(CreditCardAccountIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.CreditCardAccountUpdate, this);

                    // Retrieve values from OUT parameters
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(OriginalIsDefaultProperty, ReadProperty(IsDefaultProperty));
                    LoadProperty(OriginalBudgetIDProperty, ReadProperty(BudgetIDProperty));
                    LoadProperty(OriginalCreditCardIDProperty, ReadProperty(CreditCardIDProperty));
                    LoadProperty(OriginalEncumberedProperty, ReadProperty(EncumberedProperty));
                    // Recomputes the checksum after the save so that a later save on this instance
                    // passes CheckConcurrency.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

                    if (ReadProperty(LineItemCostProperty) != 0.00M)
                    {
                        // Runs after the row update succeeds, inside the same transaction scope,
                        // so a failed budget save rolls back the row too.
                        UpdateBudget();
                    }
                } // cmd is closed and disposed here
            } // ctx is closed and disposed here
        }

        /// <summary>
        /// Called when [data portal delete self].
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(CreditCardAccountIDProperty));
        }

        /// <summary>
        /// Marks a <see cref="CreditCardAccount"/> object for deletion, based on given parameters.
        /// </summary>
        /// <param name="criteria">The Criteria.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check runs against the checksum held in memory, so a delete from
                // a stale copy throws.
                CheckConcurrency(criteria);

                // Any row still referencing this ID blocks the delete, and nothing is removed.
                if (ForeignKeyInfoList.GetForeignKeyCount("CreditCardAccountID", criteria) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardAccountDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardAccountID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.CreditCardAccountDelete, this);
                } // cmd is closed and disposed here
            } // ctx is closed and disposed here
        }

        /// <summary>
        /// Checks the insert.
        /// </summary>
        /// <param name="creditCardID">The credit card ID.</param>
        /// <remarks></remarks>
        private void CheckInsert(int creditCardID, int budgetID)
        {
            // Stays false unless the lookup returns a non-null scalar.
            bool objectExists = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardAccountGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardID", creditCardID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetID", budgetID));
                    // Any non-null first column counts as an existing row. A database NULL arrives
                    // as DBNull, which is not null, so it also counts as existing.
                    objectExists = (!object.Equals(cmd.ExecuteScalar(), null));
                } // cmd is closed and disposed here
            } // ctx is closed and disposed here

            if (objectExists)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        private void CheckUpdate(int creditCardID, int budgetID)
        {
            // When neither the card nor the budget changed since fetch, the duplicate check is
            // skipped; otherwise the row would match itself.
            if (Function.GetChangeState(ReadProperty(OriginalCreditCardIDProperty), creditCardID, ReadProperty(OriginalBudgetIDProperty), budgetID).Equals(ChangeState.None))
            {
                return;
            }

            CheckInsert(creditCardID, budgetID);
        }

        /// <summary>
        /// Checks the concurrency.
        /// </summary>
        private void CheckConcurrency(int creditCardAccountID)
        {
            CreditCardAccount current = null;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardAccountGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardAccountID", creditCardAccountID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // Uses the reader constructor, so the fresh checksum is computed
                            // exactly as in Fetch.
                            current = new CreditCardAccount(dr);
                        }
                    } // dr is closed and disposed here
                } // cmd is closed and disposed here
            } // ctx is closed and disposed here

            // Check if record does not exist...
            if (object.Equals(current, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "CreditCardAccount"), this);
            }

            // Compare check sum on record...
            if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "CreditCardAccount"), this);
            }
        }

        // Update Budget
        private void UpdateBudget()
        {
            // Update Budget Encumbrances Amount
            Budget budget = Budget.Get(ReadProperty(BudgetIDProperty));
            // Adds the cost as a delta. Two updates with the same cost add it twice.
            budget.EncumbrancesAmount = budget.EncumbrancesAmount + ReadProperty(LineItemCostProperty);
            budget.Save();
        }

        public void UpdateExpended(decimal actualCredit)
        {
            // Adds through the property setter, so the Expended MaxValue rule is run again.
            Expended = Expended + actualCredit;
        }

        private void CheckAvailableAmount(decimal encumberedAmount, decimal expendedAmount)
        {
            //check budget amount and encumbered amount
            Budget budget = Budget.Get(ReadProperty(BudgetIDProperty));

            // With no prior amounts set, the check is skipped and any amount is allowed.
            if (OldEncumbered > 0 || OldExpended > 0)
            {
                // Available is BudgetAmount + AmendedAmount - EncumbrancesAmount. The increase is
                // the new total minus the old total. Example: 1000 + 0 - 600 = 400 available, and
                // raising 100 to 550 needs 450 > 400, which throws.
                if ((budget.BudgetAmount + budget.AmendedAmount - budget.EncumbrancesAmount) < (encumberedAmount + expendedAmount - (OldEncumbered + OldExpended)))
                {
                    throw new DataPortalException(StringResources.CreditCardInsufficientAvailableFunds, this);
                }
            }
        }
        #endregion

        public static bool ClearDefaultCreditCardBudgetLineItem(int creditCardID)
        {
            // Runs as a separate CSLA command. Cleared stays false when the procedure returns no
            // value.
            return DataPortal.Execute(new ClearDefaultBudgetLineItem(creditCardID)).Cleared;
        }

        #region Criteria

        /// <summary>
        /// Used by Csla as a parameter of DataPortal_Fetch, for a child data portal call.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _creditCardAccountID;

            public int creditCardAccountID
            {
                get { return _creditCardAccountID; }
            }

            public Criteria(int creditCardAccountID)
            {
                _creditCardAccountID = creditCardAccountID;
            }
        }
        #endregion

        [Serializable()]
        private class ClearDefaultBudgetLineItem : CommandBase<ClearDefaultBudgetLineItem>
        {   
            private readonly int _creditCardID;
            private bool _cleared;
            public bool Cleared
            {
                get { return _cleared; }
            }

            /// <summary>
            /// The user is captured when the command is constructed on the calling side, then
            /// serialized with it.
            /// </summary>
            private readonly int _modifiedUserID = ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId;
           
            public ClearDefaultBudgetLineItem(int creditCardID)
            {
                _creditCardID = creditCardID;
            }

            #region Server-side code

            /// <summary>
            /// Clears the default budget line item of the credit card
            /// in the database.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ClearDefaultCreditCardBudgetLineItem"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardID", _creditCardID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", _modifiedUserID));
                        var result = cmd.ExecuteScalar();
                        // A null result leaves _cleared false. A DBNull result would fail the bool
                        // cast.
                        if (result != null)
                        {
                            _cleared = (bool)result;
                        }
                    }
                }
            }
            #endregion

        }
    }
}
