/*
 * A CSLA editable object for one payment against a receivable, loaded and saved through the
 * Accounting.ReceivablePayment stored procedures. The static factories and Save check accounting
 * permissions first, then hand off to the data portal, which routes to the create, fetch, insert,
 * update or self-delete methods. Insert and update first make sure the receivable's balance would
 * not drop below zero. Update and delete also run an optimistic concurrency check: they compare a
 * checksum of the values loaded into this object with one taken from a fresh read of the row.
 * Dates are held as read from the database and converted to local time only by their getters.
 */
using System;
using System.Data;
using System.Linq;
using Csla;
using Csla.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.BusinessInfo.Accounting;

namespace FASTER.Business.Accounting
{
    /// <summary>
    /// Serializable so the data portal can copy the object between the client and the server and
    /// return the saved copy.
    /// </summary>
    [Serializable()]
    public class ReceivablePayment : BusinessBase<ReceivablePayment>
    {
        #region Attributes
        /// <summary>
        /// Has no public setter; it is loaded only by Fetch or from the insert procedure's output
        /// parameter.
        /// </summary>
        private static readonly PropertyInfo<int> ReceivablePaymentIDProperty = RegisterProperty<int>(c => c.ReceivablePaymentID);

        private static readonly PropertyInfo<int> ReceivableIDProperty = RegisterProperty<int>(c => c.ReceivableID);

        private static readonly PropertyInfo<int> PaymentMethodIDProperty = RegisterProperty<int>(c => c.PaymentMethodID);

        private static readonly PropertyInfo<decimal> PaymentAmountProperty = RegisterProperty<decimal>(c => c.PaymentAmount);

        private static readonly PropertyInfo<string> ReferenceProperty = RegisterProperty<string>(c => c.Reference);

        /// <summary>
        /// Loaded once, when the object is created, and sent to the database only by the insert.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);

        /// <summary>
        /// Replaced with the current user's ID by SetValues on every insert and update.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);

        /// <summary>
        /// Holds Function.GetChecksum over the field manager, taken after each fetch, insert and
        /// update; CheckConcurrency compares it with the checksum of a fresh read.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
        #endregion

        #region Properties
        public int ReceivablePaymentID
        {
            get { return GetProperty(ReceivablePaymentIDProperty); }	
        }

        public int ReceivableID
        {
            get { return GetProperty(ReceivableIDProperty); }
            set { SetProperty(ReceivableIDProperty, value); }
        }

        public int PaymentMethodID
        {
            get { return GetProperty(PaymentMethodIDProperty); }
            set { SetProperty(PaymentMethodIDProperty, value); }
        }

        public decimal PaymentAmount
        {
            get { return GetProperty(PaymentAmountProperty); }
            set { SetProperty(PaymentAmountProperty, value); }
        }
		
		public string Reference
		{
            get { return GetProperty(ReferenceProperty); }
            set { SetProperty(ReferenceProperty, value); }
		}
		
		public int CreatedUserID
		{
            get { return GetProperty(CreatedUserIDProperty); }
		}
		
		public int ModifiedUserID
		{
            get { return GetProperty(ModifiedUserIDProperty); }
		}
		
		public DateTime CreatedDate
		{
            // The stored value stays as it came from the database; only the value this getter
            // returns is passed through Function.ToLocalTime.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
		}
		
		public DateTime ModifiedDate
		{
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
		}
		
		public UInt32 Crc32
		{
            get { return GetProperty(Crc32Property); }
		}
		#endregion
		
		#region Business Rules

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // The two ID rules require at least 1, so a new object with default zero IDs stays
            // invalid until a receivable and a payment method are assigned; base.Save refuses
            // invalid objects.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(PaymentMethodIDProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(ReceivableIDProperty, 1));
            // A zero amount passes these rules. The upper bound is the largest value with sixteen
            // digits before the decimal point and two after.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<decimal>(PaymentAmountProperty, 0));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(PaymentAmountProperty, 9999999999999999.99M));

            //Reference
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(ReferenceProperty, 60));
        }

		#endregion

        #region Constructors
        // This constructor is used only by the data portal
        private ReceivablePayment()
        {
            //Do not allow this object to be created directly by calling the new keyword.
            //Use NewReceivablePayment() to create a new object.
        }

        //This constructor is used only by child objects to fill their values when the master was being fetched
        internal ReceivablePayment(NullableDataReader rdr)
        {
            // MarkOld runs before Fetch so the copy counts as an existing row. CheckConcurrency
            // builds its comparison copy through this constructor, and Fetch computes that copy's
            // Crc32.
            MarkOld();//Object was being loaded and therefore children should be marked old.
            Fetch(rdr);//Load the values.
        }
		#endregion

        #region Factory Methods
        public static bool CanAddObject()
        {
            // Adding and editing both check ReceivablesManagement, so one permission covers new
            // and changed payments.
            return AccountingPermission.Check(AccountingPerm.ReceivablesManagement);
        }

        public static bool CanGetObject()
        {
            return AccountingPermission.Check(AccountingPerm.ReceivablesInquiry);
        }

        public static bool CanDeleteObject()
        {
            return AccountingPermission.Check(AccountingPerm.ReceivablesDelete);
        }

        public static bool CanEditObject()
        {
            return AccountingPermission.Check(AccountingPerm.ReceivablesManagement);
        }

        public static ReceivablePayment NewReceivablePayment()
        {
            // The permission check runs before the data portal is reached, so a caller without the
            // right never gets an object.
            if (!CanAddObject())
            {
                throw new System.Security.SecurityException(
                    String.Format(ExceptionResources.ObjectAddNotAllowed, "ReceivablePayment"));
            }

            // DataPortal_Create is marked RunLocal, so creation runs on the caller's side and
            // loads the creating user's ID there.
            return DataPortal.Create<ReceivablePayment>();
        }

        public static ReceivablePayment Get(int receivablePaymentID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(
                    String.Format(ExceptionResources.ObjectViewNotAllowed, "ReceivablePayment"));
            }

            // A missing row makes DataPortal_Fetch throw, so this never returns an empty or
            // half-loaded payment.
            return DataPortal.Fetch<ReceivablePayment>(receivablePaymentID);
        }

        /// <summary>
        /// With the second Obsolete argument set to true, any call to this fails to compile;
        /// deletion goes through marking the object deleted and calling Save, which reaches
        /// DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void DeleteReceivablePayment(int receivablePaymentID)
        {
            if (!CanDeleteObject())
            {
                throw new System.Security.SecurityException(
                    String.Format(ExceptionResources.ObjectDeleteNotAllowed, "ReceivablePayment"));
            }

            DataPortal.Delete<ReceivablePayment>(
                new SingleCriteria<ReceivablePayment, int>(receivablePaymentID));
        }

        /// <summary>
        /// This method hides the base Save with new, so a call made through a BusinessBase-typed
        /// reference skips these checks. They run in order and the edit check applies to every
        /// save: a new payment needs both add and edit rights, and a deleted one needs both delete
        /// and edit rights.
        /// </summary>
        public new ReceivablePayment Save()
        {
            if (this.IsDeleted && !CanDeleteObject())
            {
                throw new System.Security.SecurityException(
                    String.Format(ExceptionResources.ObjectDeleteNotAllowed, "ReceivablePayment"));
            }

            if (this.IsNew && !CanAddObject())
            {
                throw new System.Security.SecurityException(
                    String.Format(ExceptionResources.ObjectAddNotAllowed, "ReceivablePayment"));
            }

            if (!CanEditObject())
            {
                throw new System.Security.SecurityException(
                    String.Format(ExceptionResources.ObjectUpdateNotAllowed, "ReceivablePayment"));
            }

            return base.Save();
        }
        #endregion

        #region Create override
        // Called when the business object is created and marked as new.
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            //Set the currentUserID
            LoadProperty(CreatedUserIDProperty, Function.GetCurrentUserID());
            // The user is taken when the object is created, so CreatedUserID names whoever created
            // it, not whoever later saves it.
            base.DataPortal_Create();
        }
        #endregion

        #region Data Access

        #region Fetch
        //Called by the dataportal
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ReceivablePaymentGet"))
                {
                    //Add Parameters
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReceivablePaymentID", criteria));

                    //Read from the database
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read; when there is none, the exception stops the
                        // fetch rather than leaving default values.
                        if (rdr.Read())
                        {

                            //Fetch the data
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.ReceivablePaymentGet, this);
                    }
                }
            }
        }

        //Used by DataPortal_Fetch
        private void Fetch(NullableDataReader rdr)
        {
            //load the values from the reader.
            LoadProperty(ReceivablePaymentIDProperty, rdr.GetInt32("ReceivablePaymentID"));
            LoadProperty(ReceivableIDProperty, rdr.GetInt32("ReceivableID"));
            LoadProperty(PaymentMethodIDProperty, rdr.GetInt32("PaymentMethodID"));
            LoadProperty(PaymentAmountProperty, rdr.GetDecimal("PaymentAmount"));
            // Reference is read as nullable, so a null column stays null in the object.
            LoadProperty(ReferenceProperty, rdr.GetNullableString("Reference"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            // The checksum is taken last so that it covers every value loaded above it.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
        #endregion

        #region Insert
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            
            // IsNew is still true here, so CheckBalanceDue counts no stored amount for this
            // payment.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The balance check runs before the insert and counts the payments already saved
                // plus the amount being inserted now.
                CheckBalanceDue(this.ReadProperty(ReceivableIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ReceivablePaymentInsert"))
                {
                    //Set the single parameters
                    SetValues(ctx, cmd);

                    // Only the insert sends ReceivableID and CreatedUserID; the update procedure
                    // receives neither.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReceivableID", ReadProperty(ReceivableIDProperty)));
                    //Create the parameter for returning the identity and concurrency values, etc, or any other ouput params.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ReceivablePaymentID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    // Output parameter filled by the procedure; it is read back below along with
                    // the new identity value.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    //Execute the non query.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.ReceivablePaymentNew, this);

                    //Set the expected return values
                    LoadProperty(ReceivablePaymentIDProperty, (int)cmd.Parameters["@p_ReceivablePaymentID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    // @p_ModifiedDate is not added in this method; it is the output parameter
                    // SetValues created, so SetValues must run before the command executes.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // Recomputed after the returned ID and dates are loaded, so a later
                    // concurrency check compares against the values as saved.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// The order is the balance check, then the concurrency check, then the write. A failure in
        /// either check throws before the update procedure runs, inside the same transaction scope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Like the insert, the balance check counts the amount being saved now, in place
                // of this payment's stored amount.
                CheckBalanceDue(this.ReadProperty(ReceivableIDProperty));
                // Throws if the row has been deleted, or if its current values no longer give the
                // Crc32 this object got at its last load or save.
                CheckConcurrency(this.ReadProperty(ReceivablePaymentIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ReceivablePaymentUpdate"))
                {
                    //Set the single sql parameters
                    SetValues(ctx, cmd);

                    //Create the parameter for identifying the update
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReceivablePaymentID", ReadProperty(ReceivablePaymentIDProperty)));
                    // Sends the signed-in identity name along with the update, next to the
                    // ModifiedUserID set in SetValues.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                    //Execute the non query.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.ReceivablePaymentUpdate, this);

                    //Set the expected return values
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // Refreshed so that saving the same object again passes CheckConcurrency,
                    // which would otherwise compare against the checksum from before this update.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        #endregion

        #region Local Methods
        /// <summary>
        /// Called before inserts and updates to set the parameters for the stored procedure
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            //Get the modified user id
            LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());

            //Create the non-nullable SqlParameters
            cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentMethodID", ReadProperty(PaymentMethodIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentAmount", ReadProperty(PaymentAmountProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Reference", ReadProperty(ReferenceProperty)));
            // ModifiedUserID was loaded just above, so this parameter carries the current user
            // rather than the value fetched earlier.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            //Create the output parameters
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
        }

        #endregion
        #region Delete
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletes by this object's own ID, so the concurrency and foreign-key checks in
            // DataPortal_Delete apply, with this object's Crc32.
            DataPortal_Delete(this.GetProperty(ReceivablePaymentIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check runs before the foreign-key check, so a stale or vanished
                // row is reported before any reference count is taken.
                CheckConcurrency(criteria);
                // Do Business Rule Checks For deletion
                if (ForeignKeyInfoList.GetForeignKeyCount("ReceivablePaymentID", criteria) > 0)
                {
                    // Any row still referencing this payment ID stops the delete before the
                    // procedure runs.
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ReceivablePaymentDelete"))
                {
                    //Create the parameter to identify the delete
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReceivablePaymentID", criteria));
                    // Passes the identity name to the delete procedure, as the update does.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo",Csla.ApplicationContext.User.Identity.Name));
                    //Execute the non query
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.ReceivablePaymentDelete, this);
                }
            }
        }
        #endregion

        #region Concurrency
        //Checks if the values of the entity in the database are different than the current values of the entity
        private void CheckConcurrency(int receivablePaymentID)
        {
            // Stays null when the read finds no row, which the check below reports as a missing
            // entity.
            ReceivablePayment receivablePayment = null;
            //STEP 1: Retrieve the ReceivablePayment object from the database
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ReceivablePaymentGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReceivablePaymentID", receivablePaymentID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            // The internal constructor loads this copy and computes its Crc32, the
                            // value compared below.
                            receivablePayment = new ReceivablePayment(rdr);
                        }
                    }
                }
            }

            //STEP 2: Check to see if the ReceivablePayment object exists and verify if its values are the same as the current ReceivablePayment
            if (receivablePayment == null)
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "ReceivablePayment"), this);
            // Only the checksums are compared, so any difference in a fetched column, including
            // the audit fields, counts as a concurrent change.
            if (!ReadProperty(Crc32Property).Equals(receivablePayment.Crc32))
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "ReceivablePayment"), this);
        }
        #endregion
        #region BalanceDue Check
        /// <summary>
        /// Backs this payment's stored amount out of the sum of saved payments and counts the
        /// amount being saved in its place.
        /// </summary>
        private void CheckBalanceDue(int receivableID)
        {
            var receivable = ReceivableInfo.GetInfo(receivableID);
            // When this payment already exists, the list includes its stored row; the stored
            // amount read below cancels that row.
            var payments = ReceivablePaymentInfoList.GetInfoList(receivableID);
            decimal storedAmount = 0M;
            // A new payment has no stored row, so storedAmount stays 0. If the row has vanished,
            // it also stays 0.
            if (!IsNew)
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ReceivablePaymentGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ReceivablePaymentID", ReadProperty(ReceivablePaymentIDProperty)));
                        using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                        {
                            if (rdr.Read())
                                storedAmount = rdr.GetDecimal("PaymentAmount");
                        }
                    }
                }
            }
            // Balance = receivable amount minus all saved payments, with this payment counted at
            // the amount being saved. For example, 100 minus payments of 60 and 50 gives −10,
            // which is rejected. An empty payment list gives a sum of 0.
            var currentBalance = receivable.Amount - payments.Sum(receivablePaymentInfo => receivablePaymentInfo.PaymentAmount) + storedAmount - ReadProperty(PaymentAmountProperty);
            // Only a negative balance is rejected, so a payment that brings the balance to exactly
            // zero is accepted.
            if (currentBalance < 0)
            {
                throw new DataPortalException(StringResources.BalanceDueMessage, this);
            }
        }
        #endregion

        #endregion
    }
}
