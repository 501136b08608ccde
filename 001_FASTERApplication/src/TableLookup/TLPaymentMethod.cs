/*
 * Editable CSLA business object for one payment-method lookup row, loaded, inserted, updated and
 * deleted through the faster.TLPaymentMethod* stored procedures. Static factories and Save run the
 * permission checks, and the data portal then calls the matching DataPortal_* method, which reads
 * or writes through a multi-tenant connection. Fetch, Insert and Update each end by recording the
 * current code and description as the Original* values and a checksum of the field state. Update
 * and Delete later re-read the row and compare checksums to detect changes made elsewhere. Insert
 * and Update first query for rows with the same code or description to reject duplicates.
 */
using Csla;
using System;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class TLPaymentMethod : BusinessBase<TLPaymentMethod>
    {
        #region Business Properties
        /// <summary>
        /// Database identity. It has no setter, so only LoadProperty sets it, in Fetch and from the
        /// insert's output parameter.
        /// </summary>
        private static readonly PropertyInfo<Int32> PaymentMethodIDProperty = RegisterProperty<Int32>(c => c.PaymentMethodID);
        public Int32 PaymentMethodID
        {
            get { return GetProperty(PaymentMethodIDProperty); }
        }

        private static readonly PropertyInfo<string> PaymentMethodProperty = RegisterProperty<string>(c => c.PaymentMethod);
        public string PaymentMethod
        {
            get { return GetProperty(PaymentMethodProperty); }
            set { SetProperty(PaymentMethodProperty, value); }
        }

        private static readonly PropertyInfo<string> PaymentMethodDescProperty = RegisterProperty<string>(c => c.PaymentMethodDesc);
        public string PaymentMethodDesc
        {
            get { return GetProperty(PaymentMethodDescProperty); }
            set { SetProperty(PaymentMethodDescProperty, value); }
        }

        /// <summary>
        /// Mapped to and from the IsReferenceRequired column; it is saved on every insert and
        /// update but plays no part in the duplicate checks.
        /// </summary>
        private static readonly PropertyInfo<bool> IsReferenceRequiredProperty = RegisterProperty<bool>(c => c.IsReferenceRequired);
        public bool IsReferenceRequired
        {
            get { return GetProperty(IsReferenceRequiredProperty); }
            set { SetProperty(IsReferenceRequiredProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Code as last loaded or saved; CheckUpdate compares it with the current code to decide
        /// which duplicate lookups to run.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalPaymentMethodProperty = RegisterProperty<string>(c => c.OriginalPaymentMethod);
        public string OriginalPaymentMethod
        {
            get { return GetProperty(OriginalPaymentMethodProperty); }
        }

        /// <summary>
        /// Description as last loaded or saved, the second input to the change-state comparison in
        /// CheckUpdate.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalPaymentMethodDescProperty = RegisterProperty<string>(c => c.OriginalPaymentMethodDesc);
        public string OriginalPaymentMethodDesc
        {
            get { return GetProperty(OriginalPaymentMethodDescProperty); }
        }

        /// <summary>
        /// Checksum of the field state, taken at the end of Fetch, Insert and Update.
        /// CheckConcurrency compares it with a fresh read of the same row before an update or
        /// delete goes ahead.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }


        #endregion

        #region Factory Methods

        /// <summary>
        /// Private, so instances come from NewTLPaymentMethod, Get or the reader constructor rather
        /// than from direct construction.
        /// </summary>
        private TLPaymentMethod()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Builds an object from a reader already positioned on a row. MarkOld flags it as
        /// existing, so a later Save takes the update path instead of insert. CheckConcurrency uses
        /// this to materialise the current database row.
        /// </summary>
        internal TLPaymentMethod(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Object Identity

        /// <summary>
        /// The ID serves as the CSLA identity value, so two instances for the same row count as the
        /// same object.
        /// </summary>
        protected override object GetIdValue()
        {
            return (ReadProperty(PaymentMethodIDProperty));
        }

        #endregion

        #region Validation Rules

        /// <summary>
        /// The code and the description must both be non-empty, and they are capped at 10 and 60
        /// characters. For example, a 10-character code such as "CREDITCARD" passes, while an
        /// 11-character code breaks the MaxLength rule.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Required
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(PaymentMethodProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(PaymentMethodDescProperty));

            // Max length
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(PaymentMethodProperty, 10));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(PaymentMethodDescProperty, 60));
        }
        #endregion

        #region Authorization Rules

        /// <summary>
        /// The only permission check in this class that is not a constant true: adding requires the
        /// SetupFieldEdit setup permission.
        /// </summary>
        public static bool CanAddObject()
        {
            return SetupPermission.Check(SetupPerm.SetupFieldEdit);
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
        /// Runs the add permission check on the caller's side, then asks the data portal to create
        /// the object, which ends in DataPortal_Create.
        /// </summary>
        public static TLPaymentMethod NewTLPaymentMethod()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLPaymentMethod"));

            return DataPortal.Create<TLPaymentMethod>();
        }

        /// <summary>
        /// Fetches by ID through DataPortal_Fetch(int); a missing row surfaces as a
        /// DataPortalException rather than a null result.
        /// </summary>
        public static TLPaymentMethod Get(Int32 payementMethodID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPaymentMethod"));

            return DataPortal.Fetch<TLPaymentMethod>(payementMethodID);
        }

        /// <summary>
        /// Marked obsolete with the error flag, so any call to it fails to compile; deletion goes
        /// through the instance path that ends in DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int payementMethodID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLPaymentMethod"));

            DataPortal.Delete<TLPaymentMethod>(new SingleCriteria<TLPaymentMethod, int>(payementMethodID));
        }

        /// <summary>
        /// The checks run in order, and the first one that fails decides the message. A deleted
        /// object needs delete rights, a new one needs add rights, and any save that gets past
        /// those needs edit rights. Because only CanAddObject can return false, only saving a new
        /// object can actually be refused here.
        /// </summary>
        public TLPaymentMethod Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLPaymentMethod"));
            else if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLPaymentMethod"));
            else if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLPaymentMethod"));

            // base.Save picks insert, update or delete from IsNew and IsDeleted and returns the
            // saved instance, which callers should use in place of this one.
            return base.Save();
        }
        #endregion

        #region Data Access Portal

        /// <summary>
        /// RunLocal keeps creation on the client. Nothing is read from the database; the rules are
        /// only evaluated so that the empty code and description show as broken from the start.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// Loads the row for the given ID. Zero rows means the ID does not exist, and the method
        /// raises TLPaymentMethodGet instead of leaving an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLPaymentMethodGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentMethodID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // Read the data values.
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLPaymentMethodGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Column names must match what faster.TLPaymentMethodGet returns. The Original* copies are
        /// taken from the values just loaded, and the checksum is computed last, after every other
        /// field is in place.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(PaymentMethodIDProperty, rdr.GetInt32("PaymentMethodID"));
            LoadProperty(PaymentMethodProperty, rdr.GetString("PaymentMethod"));
            LoadProperty(PaymentMethodDescProperty, rdr.GetString("PaymentMethodDesc"));
            LoadProperty(IsReferenceRequiredProperty, rdr.GetBoolean("IsReferenceRequired"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(OriginalPaymentMethodProperty, ReadProperty(PaymentMethodProperty));
            LoadProperty(OriginalPaymentMethodDescProperty, ReadProperty(PaymentMethodDescProperty));
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        /// <summary>
        /// Runs inside a TransactionScope. The duplicate check comes before the insert, so an
        /// existing code or description aborts it with EntityExist.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckInsert(ReadProperty(PaymentMethodProperty), ReadProperty(PaymentMethodDescProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLPaymentMethodInsert"))
                {
                    SetValues(ctx, cmd);
                    // The procedure returns the new identity through this output parameter, which
                    // is read back into PaymentMethodID once the command has run.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_PaymentMethodID", System.Data.DbType.Int32));
                    // Function.CheckRowsAffected receives the affected-row count together with the
                    // TLPaymentMethodNew message.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLPaymentMethodNew, this);

                    LoadProperty(PaymentMethodIDProperty, (int)cmd.Parameters["@p_PaymentMethodID"].Value);
                    // Resetting the originals and the checksum makes the saved state the new
                    // baseline for later CheckUpdate and CheckConcurrency calls.
                    LoadProperty(OriginalPaymentMethodProperty, ReadProperty(PaymentMethodProperty));
                    LoadProperty(OriginalPaymentMethodDescProperty, ReadProperty(PaymentMethodDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Order matters here. The concurrency check runs against the stored checksum before
        /// anything is written, and CheckUpdate compares against the Original* values, which are
        /// refreshed only after the update succeeds.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(ReadProperty(PaymentMethodIDProperty));
                CheckUpdate(ReadProperty(PaymentMethodProperty), ReadProperty(PaymentMethodDescProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLPaymentMethodUpdate"))
                {
                    SetValues(ctx, cmd);
                    // The row to update is identified by ID, added after the shared value
                    // parameters.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentMethodID", ReadProperty(PaymentMethodIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLCertificationClassUpdate, this);

                    LoadProperty(OriginalPaymentMethodProperty, ReadProperty(PaymentMethodProperty));
                    LoadProperty(OriginalPaymentMethodDescProperty, ReadProperty(PaymentMethodDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Adds the four editable values shared by insert and update. The caller adds the ID
        /// parameter itself, because insert reads the ID back while update sends it.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentMethod", ReadProperty(PaymentMethodProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentMethodDesc", ReadProperty(PaymentMethodDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsReferenceRequired", ReadProperty(IsReferenceRequiredProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        /// <summary>
        /// Deletes the row this object was loaded from by reusing the criteria-based delete with
        /// its own ID.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(PaymentMethodIDProperty));
        }

        /// <summary>
        /// Deletion requires the stored checksum to still match the row and no foreign-key
        /// references to the ID. Either failure throws before the delete procedure runs.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);

                // A count above zero means other records still reference this payment method, so
                // the delete is refused with DatabaseForeignKeyError.
                if (ForeignKeyInfoList.GetForeignKeyCount("PaymentMethodID", criteria) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLPaymentMethodDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentMethodID", criteria));
                    // The current user's identity name is passed along with the delete.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLPaymentMethodDelete, this);
                }
            }
        }

        #region Helper Methods

        /// <summary>
        /// Re-reads the row by ID into a separate instance, whose Fetch computes a checksum from
        /// the current database values. If no row comes back, it throws EntityNotExist. If that
        /// checksum differs from the one this object stored at load or last save, it throws
        /// ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int paymentMethodID)
        {
            TLPaymentMethod temp = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLPaymentMethodGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentMethodID", paymentMethodID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            temp = new TLPaymentMethod(dr);
                        }
                    }
                }
            }

            if (object.Equals(temp, null))
            {
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "TLPaymentMethod"), this);
            }
            if (ReadProperty(Crc32Property).Equals(temp.Crc32).Equals(false))
            {
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "TLPaymentMethod"), this);
            }
        }

        /// <summary>
        /// Looks for an existing row with the same code and, only if none is found, for one with
        /// the same description. A non-null scalar from either query counts as a match and raises
        /// EntityExist.
        /// </summary>
        private void CheckInsert(string paymentMethod, string paymentMethodDesc)
        {
            bool exists = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLPaymentMethodGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentMethod", paymentMethod));
                    exists = !object.Equals(cmd.ExecuteScalar(), null);

                    if (exists.Equals(false))
                    {
                        // The code parameter is cleared and the description added, so the second
                        // lookup is keyed on the description alone.
                        cmd.Parameters["@p_PaymentMethod"].Value = null;
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentMethodDesc", paymentMethodDesc));
                        exists = !object.Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }

            if (exists)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Runs duplicate lookups only for the fields that changed since load or last save, as
        /// reported by Function.GetChangeState from the originals and the new values.
        /// </summary>
        private void CheckUpdate(string paymentMethod, string paymentMethodDesc)
        {
            bool exists = false;

            ChangeState state = Function.GetChangeState(ReadProperty(OriginalPaymentMethodProperty),
                                                        paymentMethod,
                                                        ReadProperty(OriginalPaymentMethodDescProperty),
                                                        paymentMethodDesc);
            // NoChange skips the database entirely, so a save that only changes the two flags
            // never triggers a duplicate check.
            if (state.Equals(ChangeState.NoChange))
                return;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLPaymentMethodGet"))
                {
                    // ParamOneOnly checks the code alone and ParamTwoOnly checks the description
                    // alone. Any other state checks the code first and then, with the code
                    // cleared, the description.
                    if (state.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentMethod", paymentMethod));
                        exists = !object.Equals(cmd.ExecuteScalar(), null);
                    }
                    else
                        if (state.Equals(ChangeState.ParamTwoOnly))
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentMethodDesc", paymentMethodDesc));
                            exists = !object.Equals(cmd.ExecuteScalar(), null);
                        }
                        else
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentMethod", paymentMethod));
                            exists = !object.Equals(cmd.ExecuteScalar(), null);

                            if (exists.Equals(false))
                            {
                                cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentMethodDesc", paymentMethodDesc));
                                cmd.Parameters["@p_PaymentMethod"].Value = null;
                                exists = !object.Equals(cmd.ExecuteScalar(), null);
                            }
                        }
                }
            }

            if (exists)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        #endregion

        #endregion
    }
}
