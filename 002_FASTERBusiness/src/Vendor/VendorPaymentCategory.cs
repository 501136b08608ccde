/*
 * Represents one vendor-to-payment-category assignment as a CSLA editable business object. It
 * carries a payment type and optional credit card or purchase order IDs. Data arrives through
 * Fetch, called either from DataPortal_Fetch or from the internal reader constructor. Fetch also
 * snapshots the vendor, category and type values into the Original* properties and stores a
 * checksum of the loaded fields. Save goes through the data portal to DataPortal_Insert or
 * DataPortal_Update; both fill shared parameters in SetValues and then refresh the snapshot and
 * checksum, so the next update compares against the state just written. Update first reloads the
 * row to compare checksums, then rejects key changes that would duplicate another assignment.
 */
using System;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Vendor
{
    /// <summary>
    /// Serializable so the CSLA data portal can move the object across its boundary.
    /// </summary>
    [Serializable()]
    public class VendorPaymentCategory : BusinessBase<VendorPaymentCategory>
    {
        /// <summary>
        /// Database key, read-only to callers; it is set only by Fetch and by the output parameter
        /// of DataPortal_Insert, and GetIdValue reports it.
        /// </summary>
        public int VendorPaymentCategoryID
        {
            get
            {
                return GetProperty(VendorPaymentCategoryIDProperty);
            }
        }
        /// <summary>
        /// Changing VendorID, PaymentCategoryID or PaymentTypeID away from its Original* snapshot
        /// makes CheckUpdate run its duplicate lookup on the next save.
        /// </summary>
        public int VendorID
        {
            get
            {
                return GetProperty(VendorIDProperty);
            }
            set
            {
                SetProperty(VendorIDProperty, value);
            }
        }
        public int PaymentCategoryID
        {
            get
            {
                return GetProperty(PaymentCategoryIDProperty);
            }
            set
            {
                SetProperty(PaymentCategoryIDProperty, value);
            }
        }
        public int PaymentTypeID
        {
            get
            {
                return GetProperty(PaymentTypeIDProperty);
            }
            set
            {
                SetProperty(PaymentTypeIDProperty, value);
            }
        }
        /// <summary>
        /// Zero stands for no credit card: Fetch leaves it at 0 for a database null, and SetValues
        /// sends DBNull for any value of 0 or below.
        /// </summary>
        public int CreditCardID
        {
            get
            {
                return GetProperty(CreditCardIDProperty);
            }
            set
            {
                SetProperty(CreditCardIDProperty, value);
            }
        }
        /// <summary>
        /// Same zero-as-null mapping as CreditCardID, applied by Fetch and SetValues.
        /// </summary>
        public int PurchaseOrderID
        {
            get
            {
                return GetProperty(PurchaseOrderIDProperty);
            }
            set
            {
                SetProperty(PurchaseOrderIDProperty, value);
            }
        }
        /// <summary>
        /// The stored value passes through Function.ToLocalTime on every read; the raw value comes
        /// from Fetch or from the insert's output parameter.
        /// </summary>
        public DateTime CreatedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(CreatedDateProperty));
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
        /// Read-only to callers; DataPortal_Create fills it from the current identity and Fetch
        /// from the row.
        /// </summary>
        public int CreatedUserID
        {
            get
            {
                return GetProperty(CreatedUserIDProperty);
            }
        }
        /// <summary>
        /// SetValues overwrites this from the current identity on every insert and update, so it
        /// always reflects the user of the last save.
        /// </summary>
        public int ModifiedUserID
        {
            get
            {
                return GetProperty(ModifiedUserIDProperty);
            }
        }
        /// <summary>
        /// Snapshot of VendorID as last loaded or saved, which CheckUpdate compares with the
        /// current value; Fetch, insert and update each reset it afterwards.
        /// </summary>
        public int OriginalVendorID
        {
            get
            {
                return GetProperty(OriginalVendorIDProperty);
            }
            set
            {
                SetProperty(OriginalVendorIDProperty, value);
            }
        }
        public int OriginalPaymentCategoryID
        {
            get
            {
                return GetProperty(OriginalPaymentCategoryIDProperty);
            }
            set
            {
                SetProperty(OriginalPaymentCategoryIDProperty, value);
            }
        }
        public int OriginalPaymentTypeID
        {
            get
            {
                return GetProperty(OriginalPaymentTypeIDProperty);
            }
            set
            {
                SetProperty(OriginalPaymentTypeIDProperty, value);
            }
        }
        /// <summary>
        /// Display-only lookup text loaded by Fetch; SetValues never sends it, so after an insert
        /// it keeps its default until the object is fetched again.
        /// </summary>
        public string PaymentCategoryDesc
        {
            get
            {
                return GetProperty(PaymentCategoryDescProperty);
            }
        }
        public string VendorCode
        {
            get
            {
                return GetProperty(VendorCodeProperty);
            }
        }
        public string VendorName
        {
            get
            {
                return GetProperty(VendorNameProperty);
            }
        }
        /// <summary>
        /// Checksum over the field values, taken by Function.GetChecksum after each Fetch, insert
        /// and update. CheckConcurrency compares it with the checksum of a freshly read row, so a
        /// mismatch means the row changed since this object last loaded or saved it.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        public uint Crc32
        {
            get
            {
                return GetProperty(Crc32Property);
            }
        }
        #region Business Methods
        /// <summary>
        /// Managed property metadata for CSLA's field manager; getters and setters route through
        /// GetProperty and SetProperty, while the data access code uses LoadProperty and
        /// ReadProperty, which bypass business rules and authorization.
        /// </summary>
        private static readonly PropertyInfo<int> VendorPaymentCategoryIDProperty = RegisterProperty<int>(c => c.VendorPaymentCategoryID);
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
        private static readonly PropertyInfo<int> PaymentCategoryIDProperty = RegisterProperty<int>(c => c.PaymentCategoryID);
        private static readonly PropertyInfo<int> PaymentTypeIDProperty = RegisterProperty<int>(c => c.PaymentTypeID);
        private static readonly PropertyInfo<int> CreditCardIDProperty = RegisterProperty<int>(c => c.CreditCardID);
        private static readonly PropertyInfo<int> PurchaseOrderIDProperty = RegisterProperty<int>(c => c.PurchaseOrderID);
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        private static readonly PropertyInfo<int> OriginalVendorIDProperty = RegisterProperty<int>(c => c.OriginalVendorID);
        private static readonly PropertyInfo<int> OriginalPaymentCategoryIDProperty = RegisterProperty<int>(c => c.OriginalPaymentCategoryID);
        private static readonly PropertyInfo<int> OriginalPaymentTypeIDProperty = RegisterProperty<int>(c => c.OriginalPaymentTypeID);
        private static readonly PropertyInfo<string> PaymentCategoryDescProperty = RegisterProperty<string>(c => c.PaymentCategoryDesc);
        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(c => c.VendorCode);
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(c => c.VendorName);

        private VendorPaymentCategory()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Builds an existing object straight from a positioned reader; MarkOld flags it as not new
        /// so a later save is treated as an update. CheckConcurrency uses this to load the current
        /// database row.
        /// </summary>
        internal VendorPaymentCategory(SafeDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Identity value the CSLA base uses for this object; it stays 0 until the row is fetched
        /// or inserted.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<int>(VendorPaymentCategoryIDProperty);
        }

        /// <summary>
        /// Each permission check returns true unconditionally, so the SecurityException branches in
        /// the factories and in Save are not taken as the code stands.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }
        public static bool CanGetObject()
        {
            return true;
        }
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Creates through the data portal, which runs DataPortal_Create locally because of its
        /// RunLocal attribute.
        /// </summary>
        public static VendorPaymentCategory NewVendorPaymentCategory()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, typeof(VendorPaymentCategory).Name));
            }
            return DataPortal.Create<VendorPaymentCategory>();
        }

        /// <summary>
        /// Fetches by key; DataPortal_Fetch throws a DataPortalException when no row matches.
        /// </summary>
        public static VendorPaymentCategory Get(int vendorPaymentCategoryID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(VendorPaymentCategory).Name));
            }
            return DataPortal.Fetch<VendorPaymentCategory>(vendorPaymentCategoryID);
        }

        /// <summary>
        /// A new object must pass both the add and the edit check. base.Save then routes to
        /// DataPortal_Insert or DataPortal_Update depending on IsNew, and callers should keep the
        /// returned instance.
        /// </summary>
        public VendorPaymentCategory Save()
        {
            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, typeof(VendorPaymentCategory).Name));
            }
            if (!CanEditObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, typeof(VendorPaymentCategory).Name));
            }
            return base.Save();
        }

        /// <summary>
        /// The current identity must be a ZENNOTIAIdentity: otherwise the as-cast yields null and
        /// reading UserId throws. The base call then applies CSLA's default create handling.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            LoadProperty(CreatedUserIDProperty, (Csla.ApplicationContext.User.Identity as FASTER.Application.Security.ZENNOTIAIdentity).UserId);

            base.DataPortal_Create();
        }
        #endregion

        #region Data Access
        // called to retrieve an existing VendorPaymentCategory's data
        private void DataPortal_Fetch(int criteria)
        {
            // Runs the get procedure by key and attempts a single Read, so only the first returned
            // row is loaded.
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.VendorPaymentCategoryGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_VendorPaymentCategoryID", criteria));

                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.VendorPaymentCategoryGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: the originals are copied from the values just loaded, and the checksum is
        /// computed last, after every other field is set. A null CreditCardID or PurchaseOrderID
        /// leaves that property at 0.
        /// </summary>
        private void Fetch(SafeDataReader dr)
        {
            LoadProperty(VendorPaymentCategoryIDProperty, dr.GetInt32("VendorPaymentCategoryID"));
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(PaymentCategoryIDProperty, dr.GetInt32("PaymentCategoryID"));
            LoadProperty(PaymentTypeIDProperty, dr.GetInt32("PaymentTypeID"));
            if (dr.IsDBNull("CreditCardID") == false) { LoadProperty(CreditCardIDProperty, dr.GetInt32("CreditCardID")); }
            if (dr.IsDBNull("PurchaseOrderID") == false) { LoadProperty(PurchaseOrderIDProperty, dr.GetInt32("PurchaseOrderID")); }
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(VendorCodeProperty, dr.GetString("VendorCode"));
            LoadProperty(VendorNameProperty, dr.GetString("VendorName"));
            LoadProperty(PaymentCategoryDescProperty, dr.GetString("PaymentCategoryDesc"));
            // After a load the originals equal the current values, so CheckUpdate skips its lookup
            // until a setter alters one of the three.
            LoadProperty(OriginalPaymentCategoryIDProperty, ReadProperty(PaymentCategoryIDProperty));
            LoadProperty(OriginalPaymentTypeIDProperty, ReadProperty(PaymentTypeIDProperty));
            LoadProperty(OriginalVendorIDProperty, ReadProperty(VendorIDProperty));
           
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// The whole insert, including the duplicate check, runs inside a TransactionScope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.VendorPaymentCategoryInsert"))
                {
                    // The duplicate check runs before any parameter is built. It throws if the
                    // vendor already has a row for this payment category, whatever its payment
                    // type.
                    CheckInsert(
                        ReadProperty(VendorIDProperty),
                        ReadProperty(PaymentCategoryIDProperty)
                        );
                    // SetValues also adds the @p_ModifiedDate output parameter that is read back
                    // below.
                    SetValues(manager, cmd);
                    cmd.Parameters.Add(manager.CreateOutParameter("@p_VendorPaymentCategoryID", System.Data.DbType.Int32));
                    cmd.Parameters.Add(manager.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(manager.CreateOutParameter("@p_CreatedDate", System.Data.DbType.DateTime));
                    // The affected row count goes to Function.CheckRowsAffected together with the
                    // VendorPaymentCategoryNew message and this object.
                    FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.VendorPaymentCategoryNew, this);
                    // Output values exist only after ExecuteNonQuery. The key and both dates are
                    // copied back, then the originals and checksum are reset so a following update
                    // starts from this saved state.
                    LoadProperty(VendorPaymentCategoryIDProperty, (int)cmd.Parameters["@p_VendorPaymentCategoryID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(OriginalPaymentCategoryIDProperty, ReadProperty(PaymentCategoryIDProperty));
                    LoadProperty(OriginalPaymentTypeIDProperty, ReadProperty(PaymentTypeIDProperty));
                    LoadProperty(OriginalVendorIDProperty, ReadProperty(VendorIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                   
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before the duplicate check and before writing. A stale object fails here
                // with a concurrency DataPortalException even if its changes would otherwise be
                // valid.
                CheckConcurrency(ReadProperty(VendorPaymentCategoryIDProperty));

                // Passes all three key values; CheckUpdate skips its query when they equal the
                // originals.
                CheckUpdate(ReadProperty(VendorIDProperty), ReadProperty(PaymentCategoryIDProperty), ReadProperty(PaymentTypeIDProperty));
                using (var cmd = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.VendorPaymentCategoryUpdate"))
                {
                    SetValues(manager, cmd);
                    // Unlike the insert, the key is an input parameter here.
                    cmd.Parameters.Add(manager.CreateParameter("@p_VendorPaymentCategoryID", ReadProperty(VendorPaymentCategoryIDProperty)));
                    FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.VendorPaymentCategoryUpdate, this);
                    // Only the modified date comes back; the created date and created user stay as
                    // loaded.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(OriginalPaymentCategoryIDProperty, ReadProperty(PaymentCategoryIDProperty));
                    LoadProperty(OriginalPaymentTypeIDProperty, ReadProperty(PaymentTypeIDProperty));
                    LoadProperty(OriginalVendorIDProperty, ReadProperty(VendorIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    
                }
            }
        }

        /// <summary>
        /// Shared by insert and update, and needs the same ZENNOTIAIdentity cast as
        /// DataPortal_Create. ModifiedUserID is stamped before it is added as a parameter. Optional
        /// IDs become DBNull at 0 or below: CreditCardID 0 sends DBNull, 57 sends 57, and -3 sends
        /// DBNull.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty(ModifiedUserIDProperty, (Csla.ApplicationContext.User.Identity as FASTER.Application.Security.ZENNOTIAIdentity).UserId);
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty(VendorIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentCategoryID", ReadProperty(PaymentCategoryIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentTypeID", ReadProperty(PaymentTypeIDProperty)));
            if (ReadProperty(CreditCardIDProperty) > 0)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardID", ReadProperty(CreditCardIDProperty)));
            }
            else {
                cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardID", System.DBNull.Value));
            }
            if (ReadProperty(PurchaseOrderIDProperty) > 0)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderID", ReadProperty(PurchaseOrderIDProperty)));
            }
            else {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderID", System.DBNull.Value));
            }
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", System.Data.DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));

          
        }

        /// <summary>
        /// Reloads the row by key into a separate instance whose Fetch computes a fresh checksum,
        /// using its own connection. A missing row throws an entity-not-exist DataPortalException.
        /// A checksum that differs from this object's stored Crc32 throws a concurrency exception.
        /// For example, this object loaded PaymentTypeID 1, another save wrote 2, and the fresh
        /// checksum is taken over different values.
        /// </summary>
        private void CheckConcurrency(int VendorPaymentCategoryID)
        {
            VendorPaymentCategory current = null;
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.VendorPaymentCategoryGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_VendorPaymentCategoryID", VendorPaymentCategoryID));
                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            current = new VendorPaymentCategory(dr);
                        }
                    }
                }
            }
            if (object.Equals(current, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, typeof(VendorPaymentCategory).Name), this);
            }
            if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, typeof(VendorPaymentCategory).Name), this);
            }

        }

        /// <summary>
        /// Queries the get procedure by vendor and category instead of by key. ExecuteScalar
        /// returns null when no row comes back, so any other result means an assignment exists and
        /// a DataPortalException is thrown.
        /// </summary>
        private void CheckInsert(int vendorID, int paymentCategoryID)
        {
            bool isExisting = false;
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.VendorPaymentCategoryGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_VendorID", vendorID));
                    cmd.Parameters.Add(manager.CreateParameter("@p_PaymentCategoryID", paymentCategoryID));
                    isExisting = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }
            if (isExisting)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }
        /// <summary>
        /// Function.GetChangeState compares each original with its new value, and on NoChange the
        /// lookup is skipped; CreditCardID and PurchaseOrderID are not among the compared values.
        /// Otherwise it looks for a row with the same vendor, category and payment type, three
        /// values where CheckInsert uses two.
        /// </summary>
        private void CheckUpdate(int vendorID, int paymentCategoryID, int paymentTypeID)
        {
            var state = ChangeState.NoChange;
            state = Function.GetChangeState(
                ReadProperty(OriginalVendorIDProperty), vendorID,
                ReadProperty(OriginalPaymentCategoryIDProperty), paymentCategoryID,
                ReadProperty(OriginalPaymentTypeIDProperty), paymentTypeID);
            if (state.Equals(ChangeState.NoChange))
            {
                return;
            } 
            bool isExisting = false;
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.VendorPaymentCategoryGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_VendorID", vendorID));
                    cmd.Parameters.Add(manager.CreateParameter("@p_PaymentCategoryID", paymentCategoryID));
                    cmd.Parameters.Add(manager.CreateParameter("@p_PaymentTypeID", paymentTypeID));
                    isExisting = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }
            if (isExisting)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }
        #endregion
    }
}
