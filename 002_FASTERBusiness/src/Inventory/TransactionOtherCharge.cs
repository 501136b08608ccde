/*
 * Represents one other-charge line of an inventory transaction as a CSLA business object that
 * loads from and saves to Inventory stored procedures. Objects come from the static factories,
 * from the data portal or from a data reader row passed by a parent list. Objects built from a
 * reader are marked old, so a later save updates rather than inserts. Insert and update both go
 * through SetParameters, which stamps the current user as modifier and declares the
 * @p_ModifiedDate output that both paths read back. The key, creation and modification fields have
 * no public setters and change only through LoadProperty in the data access methods.
 */
using System;
using System.Data;

using Csla;
using Csla.Data;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Inventory
{
    /// <summary>
    /// Represents TransactionOtherCharge
    /// </summary>
    [Serializable()]
    public class TransactionOtherCharge : BusinessBase<TransactionOtherCharge>
    {
        #region Business Properties

        private static readonly PropertyInfo<int> TransactionOtherChargeIDProperty = RegisterProperty<int>(c => c.TransactionOtherChargeID);
        public int TransactionOtherChargeID
        {
            get { return GetProperty(TransactionOtherChargeIDProperty); } 
        }

        /// <summary>
        /// Parent transaction key; Child_Insert(Transaction) overwrites it with the parent's
        /// TransactionID just before inserting.
        /// </summary>
        private static readonly PropertyInfo<int> TransactionIDProperty = RegisterProperty<int>(c => c.TransactionID);
        public int TransactionID
        {
            get { return GetProperty(TransactionIDProperty); }
            set { SetProperty(TransactionIDProperty, value); }
        }

        private static readonly PropertyInfo<int> OtherChargeTypeIDProperty = RegisterProperty<int>(c => c.OtherChargeTypeID);
        public int OtherChargeTypeID
        {
            get { return GetProperty(OtherChargeTypeIDProperty); }
            set { SetProperty(OtherChargeTypeIDProperty, value); }
        }

        private static readonly PropertyInfo<decimal> UnitCostProperty = RegisterProperty<decimal>(c => c.UnitCost);
        public decimal UnitCost
        {
            get { return GetProperty(UnitCostProperty); }
            set { SetProperty(UnitCostProperty, value); }
        }

        private static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(c => c.TaxCost);
        public decimal TaxCost
        {
            get { return GetProperty(TaxCostProperty); }
            set { SetProperty(TaxCostProperty, value); }
        }

        private static readonly PropertyInfo<decimal> QtyProperty = RegisterProperty<decimal>(c => c.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// Stored as loaded from the database; the getter passes the value through
        /// Function.ToLocalTime on every read, so the backing field itself is never converted.
        /// </summary>
        private static readonly PropertyInfo<System.DateTime> CreatedDateProperty = RegisterProperty<System.DateTime>(c => c.CreatedDate);
        public System.DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); } 
        }

        /// <summary>
        /// Set from the current identity in DataPortal_Create or Child_Create and sent to the
        /// insert procedure; the update path never sends it.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); } 
        }

        private static readonly PropertyInfo<System.DateTime> ModifiedDateProperty = RegisterProperty<System.DateTime>(c => c.ModifiedDate);
        public System.DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); } 
        }

        /// <summary>
        /// Reloaded from the current identity in SetParameters on every insert and update, so it
        /// records whoever saved last.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); } 
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Private so that instances come only from the data portal or the internal reader
        /// constructors.
        /// </summary>
        private TransactionOtherCharge()
        {
            /* Require use of factory methods */
        }

        /// <summary>
        /// Builds a root object from the reader's current row; MarkOld makes IsNew false, so saving
        /// it runs DataPortal_Update instead of DataPortal_Insert.
        /// </summary>
        internal TransactionOtherCharge(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Same as the reader constructor, but when isChild is true the object is marked as a
        /// child, so it is saved through its parent list's Child_ methods rather than on its own.
        /// </summary>
        internal TransactionOtherCharge(NullableDataReader rdr, bool isChild)
        {
            MarkOld();

            if (isChild.Equals(true))
            {
                MarkAsChild();
            }

            Fetch(rdr);
        }

        #endregion

        #region Authorization

        /// <summary>
        /// Both permission checks return true, so the SecurityException branches in the factories
        /// cannot fire as written.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        public static TransactionOtherCharge NewTransactionOtherCharge()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TransactionOtherCharge"));

            return DataPortal.Create<TransactionOtherCharge>();
        }

        /// <summary>
        /// Creates a child through the child data portal, which runs Child_Create;
        /// TransactionOtherChargeList uses this to add new lines.
        /// </summary>
        public static TransactionOtherCharge NewChildTransactionOtherCharge()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TransactionOtherCharge"));

            return DataPortal.CreateChild<TransactionOtherCharge>();
        }

        public static TransactionOtherCharge GetTransactionOtherCharge(int transactionOtherChargeID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TransactionOtherCharge"));

            return DataPortal.Fetch<TransactionOtherCharge>(transactionOtherChargeID);
        }

        /// <summary>
        /// Checks add permission only for new objects. base.Save returns the saved object from the
        /// data portal, so callers must go on with the returned instance.
        /// </summary>
        public TransactionOtherCharge Save()
        {
            if (this.IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TransactionOtherCharge"));

            return base.Save();
        }

        #endregion

        #region Factory Setup

        /// <summary>
        /// RunLocal keeps creation on the client, so no database call is made; the object gets only
        /// its creating user before rules run.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            // The creating user is read from the current principal, so the identity must be a
            // ZENNOTIAIdentity or this cast throws InvalidCastException.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            // Runs object-level rules so the new object's broken-rule state is current before it
            // is returned.
            CheckObjectRules();
        }

        /// <summary>
        /// Child creation path: records the creating user the same way as DataPortal_Create, then
        /// calls the base create handling.
        /// </summary>
        protected override void Child_Create()
        {
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            base.DataPortal_Create();
        }

        private void DataPortal_Fetch(int transactionOtherChargeID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using(CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionOtherChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionOtherChargeID", transactionOtherChargeID));
                
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                       if (rdr.Read())
                            Fetch(rdr);
                       else
                           throw new Csla.DataPortalException(ExceptionResources.TransactionOtherChargeGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Copies one reader row into the fields with LoadProperty, which skips rules and dirty
        /// tracking; columns are read by name, so their order in the result set does not matter.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(TransactionOtherChargeIDProperty, rdr.GetInt32("TransactionOtherChargeID"));
            LoadProperty(TransactionIDProperty, rdr.GetInt32("TransactionID"));
            LoadProperty(OtherChargeTypeIDProperty, rdr.GetInt32("OtherChargeTypeID"));
            LoadProperty(UnitCostProperty, rdr.GetDecimal("UnitCost"));
            LoadProperty(TaxCostProperty, rdr.GetDecimal("TaxCost"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(QtyProperty, rdr.GetDecimal("Qty"));
        }

        #endregion

        #region Data Access - Insert

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using(CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionOtherChargeInsert"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_TransactionOtherChargeID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));

                    // The rows-affected count goes to Function.CheckRowsAffected with the insert
                    // message before any output value is read.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TransactionOtherChargeNew, this);
                    LoadProperty(TransactionOtherChargeIDProperty, (int)cmd.Parameters["@p_TransactionOtherChargeID"].Value);
                    LoadProperty(CreatedDateProperty, (System.DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (System.DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                }

            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));

            
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionID", ReadProperty(TransactionIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OtherChargeTypeID", ReadProperty(OtherChargeTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_UnitCost", ReadProperty(UnitCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCost", ReadProperty(TaxCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Qty", ReadProperty(QtyProperty)));
        }

        #endregion

        #region Data Access - Update

        /// <summary>
        /// Update by key: SetParameters supplies the values, this method adds the key, and only
        /// ModifiedDate is reloaded afterwards; CreatedDate and CreatedUserID stay as fetched.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using(CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionOtherChargeUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionOtherChargeID", ReadProperty(TransactionOtherChargeIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TransactionOtherChargeUpdate, this);
                    LoadProperty(ModifiedDateProperty, (System.DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                }
            }
        }

        #endregion

        #region Data Access - Delete

        /// <summary>
        /// Called by the parent list for removed children; deletes by key only and checks the
        /// affected row count with the delete message.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_DeleteSelf()
        {
        
            using(var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionOtherChargeDelete"))
                {
                    cmd.Parameters.Add( ctx.CreateParameter("@p_TransactionOtherChargeID", ReadProperty(TransactionOtherChargeIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TransactionOtherChargeDelete, this);

                }
            }
        }

        #endregion

        #region Child Saves

        /// <summary>
        /// Overload chosen when the parent passes a Transaction to the child update; the parent's
        /// TransactionID replaces this line's value before the shared insert runs. Example: a
        /// parent with TransactionID 42 saves a new line holding 0, and the row is inserted with
        /// 42.
        /// </summary>
        private void Child_Insert(Transaction transaction)
        {
            LoadProperty(TransactionIDProperty, transaction.TransactionID);
            DataPortal_Insert();
        }

        /// <summary>
        /// Overload chosen when no argument is passed, as in
        /// TransactionOtherChargeList.DataPortal_Update; TransactionID must already hold the parent
        /// key.
        /// </summary>
        private void Child_Insert()
        {
            DataPortal_Insert();
        }

        /// <summary>
        /// Children reuse the root update path unchanged.
        /// </summary>
        private void Child_Update()
        {
            DataPortal_Update();
        }
        #endregion
    }
}
