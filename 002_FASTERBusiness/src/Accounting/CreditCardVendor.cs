/*
 * Models one link between a credit card and a vendor as a CSLA business object, loaded from and
 * saved to stored procedures through the tenant connection manager. Static factories check
 * accounting permissions and then go through the data portal, which calls the private DataPortal_
 * and Child_ methods. Each load or save copies the current card and vendor IDs into the Original
 * properties and stores a checksum of the field state. Later updates and deletes compare that
 * checksum with a freshly read row before writing. Deleting a link that other rows still reference
 * sets IsObsolete instead of removing the row.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Accounting
{
    [Serializable()]
    public class CreditCardVendor : BusinessBase<CreditCardVendor>
    {
        #region Business Methods


        #region Properties
        /// <summary>
        /// The database key has no public setter; it is set only by Fetch or from the insert
        /// procedure's output parameter, so a new object reads 0 until it is inserted.
        /// </summary>
        private static readonly PropertyInfo<int> CreditCardVendorIDProperty = RegisterProperty<int>(new PropertyInfo<int>("CreditCardVendorID", "Credit Card Vendor ID"));
        public int CreditCardVendorID
        {
            get { return GetProperty<int>(CreditCardVendorIDProperty); }
        }

        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(new PropertyInfo<int>("VendorID", "Vendor ID"));
        public int VendorID
        {
            get
            {
                return GetProperty<int>(VendorIDProperty);
            }
            set { SetProperty(VendorIDProperty, value); }
        }

        private static readonly PropertyInfo<int> CreditCardIDProperty = RegisterProperty<int>(new PropertyInfo<int>("CreditCardID", "Credit Card ID"));
        public int CreditCardID
        {
            get
            {
                return GetProperty<int>(CreditCardIDProperty);
            }
            set { SetProperty(CreditCardIDProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public DateTime CreatedDate
        {
            // The getter returns the stored value passed through Function.ToLocalTime, not the raw
            // value; Fetch and the save methods load the raw value unchanged.
            get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID
        {
            get
            {
                return GetProperty<int>(CreatedUserIDProperty);
            }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        public int ModifiedUserID
        {
            get
            {
                return GetProperty<int>(ModifiedUserIDProperty);
            }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty<bool>(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        private static readonly PropertyInfo<int> OriginalVendorIDProperty = RegisterProperty<int>(new PropertyInfo<int>("OriginalVendorID", "Original Vendor ID"));
        /// <summary>
        /// Snapshot of VendorID as last read from or written to the database; CheckUpdate compares
        /// against it to decide whether the duplicate check is needed.
        /// </summary>
        public int OriginalVendorID
        {
            get
            {
                return GetProperty<int>(OriginalVendorIDProperty);
            }
        }

        private static readonly PropertyInfo<int> OriginalCreditCardIDProperty = RegisterProperty<int>(new PropertyInfo<int>("OriginalCreditCardID", "Original Credit Card ID"));
        public int OriginalCreditCardID
        {
            get
            {
                return GetProperty<int>(OriginalCreditCardIDProperty);
            }
        }

        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Checksum of the field state, taken at the end of Fetch, Child_Insert and
        /// DataPortal_Update; CheckConcurrency compares it with the checksum of a freshly loaded
        /// copy of the row.
        /// </summary>
        public uint Crc32
        {
            get
            {
                return GetProperty<uint>(Crc32Property);
            }
        }
        #endregion Properties

        #region BusinessRules

        /// <summary>
        /// Both IDs must be at least 1, so a new object, whose ints default to 0, stays invalid
        /// until both are set; for example VendorID 0 breaks the first rule.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            BusinessRules.AddRule(new MinValue<int>(VendorIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(CreditCardIDProperty, 1));
        }

        #endregion
        #region Object Authorization

        private CreditCardVendor() { }

        /// <summary>
        /// Builds an existing object straight from a reader row with no permission check;
        /// CheckConcurrency uses it to load the current database copy.
        /// </summary>
        internal CreditCardVendor(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        public static bool CanAddObject()
        {
            return AccountingPermission.Check(AccountingPerm.AccountingCreate);
        }

        public static bool CanGetObject()
        {
            return AccountingPermission.Check(AccountingPerm.AccountingCreditCardView);
        }

        public static bool CanDeleteObject()
        {
            return AccountingPermission.Check(AccountingPerm.AccountingCreditCardDelete);
        }

        /// <summary>
        /// Editing uses the same AccountingCreate permission as adding.
        /// </summary>
        public static bool CanEditObject()
        {
            return AccountingPermission.Check(AccountingPerm.AccountingCreate);
        }

        #endregion

        #region Factory Methods

        public static CreditCardVendor NewCreditCardVendor()
        {
            if (!CanAddObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "CreditCardVendor"));

            return DataPortal.CreateChild<CreditCardVendor>();
        }

        /// <summary>
        /// Used by the list loader, so loading a list also needs the add permission; the reader
        /// overload runs Child_Create(rdr).
        /// </summary>
        internal static CreditCardVendor NewCreditCardVendor(NullableDataReader rdr)
        {
            if (!CanAddObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "CreditCardVendor"));

            return DataPortal.CreateChild<CreditCardVendor>(rdr);
        }

        public static CreditCardVendor GetCreditCardVendor(int creditCardVendorID)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "CreditCardVendor"));

            return DataPortal.Fetch<CreditCardVendor>(creditCardVendorID);
        }

        public static CreditCardVendor GetCreditCardVendor(int creditCardID, int vendorID)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "CreditCardVendor"));
            return DataPortal.Fetch<CreditCardVendor>(new Criteria(creditCardID, vendorID));
        }


        /// <summary>
        /// Checks run in order and the edit check is unconditional, so a delete needs both the
        /// delete and the edit permission, and an insert needs add and edit.
        /// </summary>
        public CreditCardVendor Save()
        {
            if (IsDeleted && !CanDeleteObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "CreditCardVendor"));

            if (IsNew && !CanAddObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "CreditCardVendor"));

            if (!CanEditObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "CreditCardVendor"));

            return base.Save();
        }
        #endregion
        #region Data Access


        /// <summary>
        /// Rule checking is switched off while loading so the loaded values raise no broken rules;
        /// Child_Insert switches it back on. MarkOld makes the data portal treat the object as
        /// existing, so a later save updates rather than inserts.
        /// </summary>
        private void Child_Create(NullableDataReader rdr)
        {
            BusinessRules.SuppressRuleChecking = true;
            Child_Create();
            this.MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Column names must match the CreditCardVendorGet result set. The Original values are
        /// copied from the just-loaded current values, so right after a load they are equal. The
        /// checksum is taken last so it covers every field loaded above.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(CreditCardVendorIDProperty, dr.GetInt32("CreditCardVendorID"));
            LoadProperty(CreditCardIDProperty, dr.GetInt32("CreditCardID"));
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));

            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));

            LoadProperty(OriginalCreditCardIDProperty, ReadProperty(CreditCardIDProperty));
            LoadProperty(OriginalVendorIDProperty, ReadProperty(VendorIDProperty));
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        /// <summary>
        /// Looks up by the link's own ID; an empty result throws instead of leaving a blank object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardVendorGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardVendorID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            this.Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.CreditCardVendorGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up by the card and vendor pair and reads only the first row returned.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardVendorGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardID", criteria.CreditCardID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", criteria.VendorID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            this.Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.CreditCardVendorGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checking object rules before the insert stops IDs below 1 from being written, and
        /// CheckInsert then rejects a card and vendor pair that already exists.
        /// </summary>
        private void Child_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                BusinessRules.SuppressRuleChecking = false;
                CheckObjectRules();

                CheckInsert(ReadProperty(CreditCardIDProperty), ReadProperty(VendorIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardVendorInsert"))
                {

                    // The current user must be a ZENNOTIAIdentity, otherwise the cast throws.
                    LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
                    LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

                    // The new ID and both dates come back as output parameters and are read after
                    // the procedure runs.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreditCardVendorID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardID", this.ReadProperty(CreditCardIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", this.ReadProperty(VendorIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", this.ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", this.ReadProperty(ModifiedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", this.ReadProperty(IsObsoleteProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.CreditCardVendorNew, this);

                    LoadProperty(CreditCardVendorIDProperty, (int)cmd.Parameters["@p_CreditCardVendorID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // Resetting the Original values and the checksum after the insert makes later
                    // CheckUpdate and CheckConcurrency calls compare against the values just
                    // written.
                    LoadProperty(OriginalCreditCardIDProperty, ReadProperty(CreditCardIDProperty));
                    LoadProperty(OriginalVendorIDProperty, ReadProperty(VendorIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_Update()
        {
            Logger.Info("CreditCardVendorUpdate DataPortal_Update");
           
            // Child saves reuse the root update path, so the duplicate and concurrency checks run
            // here too.
            DataPortal_Update();
        }

        /// <summary>
        /// Runs when the object is removed from its parent list and the list is saved.
        /// </summary>
        private void Child_DeleteSelf()
        {
            Logger.Info($"CreditCardVendor DataPortal_DeleteSelf");
            DataPortal_Delete(ReadProperty(CreditCardVendorIDProperty));

        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(CreditCardVendorIDProperty));
        }

        /// <summary>
        /// The concurrency check runs first, so a stale object throws before anything is changed.
        /// If another table still references this ID, the row is kept and marked obsolete through
        /// DataPortal_Update, which repeats the concurrency check; otherwise the delete procedure
        /// removes it.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int creditCardVendorID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(creditCardVendorID);

                if (ForeignKeyInfoList.GetForeignKeyCount("CreditCardVendorID", this.ReadProperty(CreditCardVendorIDProperty)) > 0)
                {
                    this.IsObsolete = true;
                    DataPortal_Update();
                }
                else
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardVendorDelete"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardVendorID", creditCardVendorID));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.CreditCardVendorDelete, this);
                    }
                }
            }

        }

        /// <summary>
        /// The modifying user is taken from the current identity, and the new modified date comes
        /// back from the procedure. The Original values and checksum are then reset so the next
        /// save compares against the saved state.
        /// </summary>
        protected override void DataPortal_Update()
        {
            Logger.Info("CreditCardVendorUpdate DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The duplicate check runs only when the card or vendor changed from its original
                // values.
                CheckUpdate(ReadProperty(CreditCardIDProperty), ReadProperty(VendorIDProperty));

                CheckConcurrency(ReadProperty(CreditCardVendorIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardVendorUpdate"))
                {
                    LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", this.ReadProperty(IsObsoleteProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardVendorID", this.ReadProperty(CreditCardVendorIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardID", this.ReadProperty(CreditCardIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", this.ReadProperty(VendorIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", this.ReadProperty(ModifiedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.CreditCardVendorUpdate, this);

                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(OriginalCreditCardIDProperty, ReadProperty(CreditCardIDProperty));
                    LoadProperty(OriginalVendorIDProperty, ReadProperty(VendorIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        #endregion

        #region Check Rules

        /// <summary>
        /// Calls the Get procedure with the card and vendor pair; ExecuteScalar returns null when
        /// no row comes back, so any non-null result means the pair is already stored and
        /// EntityExist is thrown.
        /// </summary>
        private void CheckInsert(int creditCardID, int vendorID)
        {
            bool entityExist = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardVendorGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardID", creditCardID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", vendorID));

                    entityExist = !object.Equals(cmd.ExecuteScalar(), null);
                }
            }

            if (entityExist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        private void CheckUpdate(int creditCardID, int vendorID)
        {

            // Returns early when GetChangeState reports NotChanged for both IDs; otherwise the
            // full duplicate check runs against the new pair.
            if (Function.GetChangeState(ReadProperty(OriginalCreditCardIDProperty), creditCardID, ReadProperty(OriginalVendorIDProperty), vendorID).Equals(ChangeState.NotChanged)) return;
            else
            {
                CheckInsert(creditCardID, vendorID);
            }
        }


        /// <summary>
        /// Reads the row again by its ID into a separate object whose checksum is computed the same
        /// way. A missing row throws EntityNotExist, and unequal checksums throw
        /// ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int creditCardVendorID)
        {
            CreditCardVendor creditCardVendor = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardVendorGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardVendorID", creditCardVendorID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            creditCardVendor = new CreditCardVendor(dr);
                        }
                    }
                }
            }

            if (object.Equals(creditCardVendor, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "CreditCardVendor"), this);
            }

            if (this.ReadProperty(Crc32Property).Equals(creditCardVendor.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "CreditCardVendor"), this);
            }
        }

        #endregion Check Rules

        #region Criteria
        /// <summary>
        /// Carries the card and vendor pair to the second DataPortal_Fetch overload; it is
        /// serializable so it can pass through the data portal.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _creditCardID;
            public int CreditCardID
            {
                get { return _creditCardID; }
            }

            private readonly int _vendorID;
            public int VendorID
            {
                get { return _vendorID; }
            }

            public Criteria(int creditCardID, int vendorID)
            {
                _creditCardID = creditCardID;
                _vendorID = vendorID;
            }
        }
        #endregion

        #endregion
    }
}
