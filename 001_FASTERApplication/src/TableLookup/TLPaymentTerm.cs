/*
 * Represents one editable payment term row and moves it between the object and the database
 * through stored procedures. The factory methods check permission flags and go through the data
 * portal, which reaches DataPortal_Create, DataPortal_Fetch, DataPortal_Insert, DataPortal_Update
 * or DataPortal_DeleteSelf. Each fetch, insert and update stores the current name as
 * OriginalPaymentTerm and a checksum of the fields as Crc32. Before an update or delete,
 * CheckConcurrency rereads the row and compares checksums. Inserts and renames go through
 * CheckInsert, which refuses a name that already exists.
 */
using System;
using System.Text;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLPaymentTerm : BusinessBase<TLPaymentTerm>
    {
        #region Business Methods

        /// <summary>
        /// Read-only key. It is loaded only by Fetch or from the insert's output parameter, and
        /// GetIdValue returns it.
        /// </summary>
        private static readonly PropertyInfo<Int32> PaymentTermIDProperty = RegisterProperty<Int32>(typeof(TLPaymentTerm), new PropertyInfo<Int32>("PaymentTermID", "Payment Term ID"));
        public Int32 PaymentTermID
        {
            get
            {
                return GetProperty<Int32>(PaymentTermIDProperty);
            }
        }

        private static readonly PropertyInfo<String> PaymentTermProperty = RegisterProperty<String>(typeof(TLPaymentTerm), new PropertyInfo<String>("PaymentTerm", "Payment Term"));
        public String PaymentTerm
        {
            get
            {
                return GetProperty<String>(PaymentTermProperty);
            }
            set
            {
                SetProperty<String>(PaymentTermProperty, value);
            }
        }

        private static readonly PropertyInfo<Int32> NetDaysProperty = RegisterProperty<Int32>(typeof(TLPaymentTerm), new PropertyInfo<Int32>("NetDays", "Net Days"));
        public Int32 NetDays
        {
            get
            {
                return GetProperty<Int32>(NetDaysProperty);
            }
            set
            {
                SetProperty<Int32>(NetDaysProperty, value);
            }
        }

        private static readonly PropertyInfo<Int32> DiscountDaysProperty = RegisterProperty<Int32>(typeof(TLPaymentTerm), new PropertyInfo<Int32>("DiscountDays", "Discount Days"));
        public Int32 DiscountDays
        {
            get
            {
                return GetProperty<Int32>(DiscountDaysProperty);
            }
            set
            {
                SetProperty<Int32>(DiscountDaysProperty, value);
            }
        }

        private static readonly PropertyInfo<Decimal> DiscountPercentageProperty = RegisterProperty<Decimal>(typeof(TLPaymentTerm), new PropertyInfo<Decimal>("DiscountPercentage", "Discount Percentage"));
        public Decimal DiscountPercentage
        {
            get
            {
                return GetProperty<Decimal>(DiscountPercentageProperty);
            }
            set
            {
                SetProperty<Decimal>(DiscountPercentageProperty, value);
            }
        }

        private static readonly PropertyInfo<Boolean> IsObsoleteProperty = RegisterProperty<Boolean>(typeof(TLPaymentTerm), new PropertyInfo<Boolean>("IsObsolete", "Is Obsolete"));
        public Boolean IsObsolete
        {
            get
            {
                return GetProperty<Boolean>(IsObsoleteProperty);
            }
            set
            {
                SetProperty<Boolean>(IsObsoleteProperty, value);
            }
        }

        /// <summary>
        /// The name as last loaded or saved. CheckUpdate compares the current PaymentTerm with it
        /// to decide whether the duplicate-name check must run.
        /// </summary>
        private static readonly PropertyInfo<String> OriginalPaymentTermProperty = RegisterProperty<String>(typeof(TLPaymentTerm), new PropertyInfo<String>("OriginalPaymentTerm", "Original PaymentTerm"));
        public String OriginalPaymentTerm
        {
            get
            {
                return GetProperty<String>(OriginalPaymentTermProperty);
            }
        }

        /// <summary>
        /// Checksum from Function.GetChecksum over the field manager, taken after each fetch,
        /// insert and update. CheckConcurrency compares it with the checksum of a fresh read, and a
        /// mismatch makes the update or delete throw.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(TLPaymentTerm), new PropertyInfo<UInt32>("Crc32", "Checksum"));
        public UInt32 Crc32
        {
            get
            {
                return GetProperty<UInt32>(Crc32Property);
            }
        }

        #endregion

        #region Factory Methods

        private TLPaymentTerm()
        { /* require use of factory methods */ }

        /// <summary>
        /// Builds an already-persisted instance straight from a reader row, and MarkOld keeps it
        /// from counting as new. CheckConcurrency uses it to get a checksum of the row as it is
        /// currently stored.
        /// </summary>
        private TLPaymentTerm(NullableDataReader dr)
        {
            MarkOld();
            Fetch(dr);
        }
        /// <summary>
        /// The base class uses this key as the object's identity.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<Int32>(PaymentTermIDProperty);
        }

        /// <summary>
        /// Each Can* method here returns true unconditionally, so the SecurityException branches
        /// that test them are not taken.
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

        /// <summary>
        /// Creation goes through the data portal, which ends in DataPortal_Create.
        /// </summary>
        public static TLPaymentTerm NewTLPaymentTerm()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLPaymentTerm"));

            return DataPortal.Create<TLPaymentTerm>();
        }

        /// <summary>
        /// Fetches by key through DataPortal_Fetch, where a missing row surfaces as a
        /// DataPortalException.
        /// </summary>
        public static TLPaymentTerm Get(Int32 paymentTermID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPaymentTerm"));

            return DataPortal.Fetch<TLPaymentTerm>(paymentTermID);
        }

        /// <summary>
        /// The Obsolete attribute has its error flag set, so any call to this method fails to
        /// compile. Removal instead runs through DataPortal_DeleteSelf when a deleted object is
        /// saved.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int paymentTermID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLPaymentTerm"));

            DataPortal.Delete<TLPaymentTerm>(new SingleCriteria<TLPaymentTerm, Int32>(paymentTermID));
        }

        /// <summary>
        /// Saves the object to the database.
        /// </summary>
        public new TLPaymentTerm Save()
        {
            // A deleted object needs delete permission. After that, a new object without add
            // permission is refused, and every other case tests edit permission. So a new object
            // that has add permission, and a deleted object, both still need edit permission.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLPaymentTerm"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLPaymentTerm"));
            else if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLPaymentTerm"));

            // base.Save routes to insert, update or delete-self according to IsNew and IsDeleted.
            return base.Save();
        }

        /// <summary>
        /// RunLocal keeps creation off the server, and no database access happens here. A new
        /// instance starts with default field values and ID 0 until it is inserted.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }
        /// <summary>
        /// Reads by ID with TLPaymentTermGet. Only the first row is loaded, and an empty result
        /// throws DataPortalException with the TLPaymentTermGet message.
        /// </summary>
        private void DataPortal_Fetch(Int32 criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPaymentTermGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentTermID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLPaymentTermGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Copies one reader row into the fields. OriginalPaymentTerm is set from the name just
        /// loaded, and Crc32 is computed last so the checksum sees the loaded values.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<Int32>(PaymentTermIDProperty, dr.GetInt32("PaymentTermID"));
            LoadProperty<String>(PaymentTermProperty, dr.GetString("PaymentTerm"));
            LoadProperty<Int32>(NetDaysProperty, dr.GetInt32("NetDays"));
            LoadProperty<Int32>(DiscountDaysProperty, dr.GetInt32("DiscountDays"));
            LoadProperty<Decimal>(DiscountPercentageProperty, dr.GetDecimal("DiscountPercentage"));
            LoadProperty<Boolean>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty<String>(OriginalPaymentTermProperty, ReadProperty<String>(PaymentTermProperty));
            LoadProperty<UInt32>(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// TransactionScope wraps the duplicate check and the insert in one transaction.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The duplicate name is checked before the command is built, so a match throws and
                // nothing is written.
                CheckInsert(ReadProperty<String>(PaymentTermProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPaymentTermInsert"))
                {
                    SetParameters(ctx, cmd);
                    // This output parameter receives the new key, which is read back after the
                    // insert.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_PaymentTermID", DbType.Int32));
                    // CheckRowsAffected receives the insert's row count together with the error
                    // message and this object.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLPaymentTermNew, this);
                    LoadProperty<Int32>(PaymentTermIDProperty, (Int32)cmd.Parameters["@p_PaymentTermID"].Value);
                    // The original name and checksum are refreshed so that a later update of this
                    // same instance compares against the inserted values in CheckUpdate and
                    // CheckConcurrency.
                    LoadProperty<String>(OriginalPaymentTermProperty, ReadProperty<String>(PaymentTermProperty));
                    LoadProperty<UInt32>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        /// <summary>
        /// Adds the five editable fields as parameters shared by insert and update. Each caller
        /// adds the key parameter itself, as an output on insert and as an input on update.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentTerm", ReadProperty<String>(PaymentTermProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_NetDays", ReadProperty<Int32>(NetDaysProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DiscountDays", ReadProperty<Int32>(DiscountDaysProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DiscountPercentage", ReadProperty<Decimal>(DiscountPercentageProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty<Boolean>(IsObsoleteProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("PaymentTerm DataPortal_Update");
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency is checked before the name, so a changed or deleted row is reported
                // before any duplicate-name error.
                CheckConcurrency(ReadProperty<Int32>(PaymentTermIDProperty));
                CheckUpdate(ReadProperty<String>(PaymentTermProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPaymentTermUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentTermID", ReadProperty<Int32>(PaymentTermIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLPaymentTermUpdate, this);
                    // The checksum is refreshed so that this instance can be saved again.
                    // OriginalPaymentTerm is reloaded first, so it matches the stored name.
                    LoadProperty<String>(OriginalPaymentTermProperty, ReadProperty<String>(PaymentTermProperty));
                    LoadProperty<UInt32>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("PaymentTerm DataPortal_Delete");
            // Deleting a loaded object reuses the keyed delete with the object's own ID.
            DataPortal_Delete(ReadProperty<Int32>(PaymentTermIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(Int32 criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The row must still exist and match this object's checksum before it is deleted.
                CheckConcurrency(criteria);

                // Refuses deletion while ForeignKeyInfoList counts any reference to this
                // PaymentTermID. Even one reference throws the foreign key error.
                if (ForeignKeyInfoList.GetForeignKeyCount("PaymentTermID", criteria) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPaymentTermDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentTermID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLPaymentTermDelete, this);
                }
            }
        }
        /// <summary>
        /// Queries TLPaymentTermGet by name and treats any non-null scalar as an existing entry,
        /// throwing EntityExist. For example, inserting "Net 30" when a row already holds that name
        /// throws, while an empty result leaves exist false and returns normally.
        /// </summary>
        private void CheckInsert(String paymentTerm)
        {
            bool exist = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPaymentTermGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentTerm", paymentTerm));
                    exist = !Object.Equals(cmd.ExecuteScalar(), null);
                }
            }
            if (exist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Skips the duplicate check when the name is unchanged since load. For example, with
        /// OriginalPaymentTerm "Net 30", a PaymentTerm of "Net 30" returns at once, while "Net 45"
        /// runs CheckInsert. String.Equals is case-sensitive, so "net 30" also counts as a rename.
        /// </summary>
        private void CheckUpdate(String paymentTerm)
        {
            if (paymentTerm.Equals(ReadProperty<String>(OriginalPaymentTermProperty)))
                return;
            CheckInsert(paymentTerm);
        }

        /// <summary>
        /// Rereads the row by ID into a throwaway instance, whose Fetch computes its checksum the
        /// same way. No row throws EntityNotExist, and a checksum different from this object's
        /// Crc32 throws ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(Int32 paymentTermID)
        {
            TLPaymentTerm item = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPaymentTermGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentTermID", paymentTermID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            item = new TLPaymentTerm(dr);
                    }
                }
            }
            if (Object.Equals(item, null))
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "TLPaymentTerm"), this);
            if (!ReadProperty<UInt32>(Crc32Property).Equals(item.Crc32))
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "TLPaymentTerm"), this);
        }

        #endregion

    }
}
