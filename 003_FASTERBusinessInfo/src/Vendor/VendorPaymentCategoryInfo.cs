/*
 * Loads one read-only vendor payment category row through the CSLA data portal and exposes its
 * fields, including the joined vendor and payment-category text. The two GetInfo overloads pass
 * either the row ID or a vendor/category Criteria to DataPortal.Fetch, which dispatches to the
 * matching DataPortal_Fetch. Both fetches run the same stored procedure and hand the first row to
 * Fetch. Fetch also serves the internal reader constructor that the list uses for its items. It
 * fills every property, picks purchase-order or credit-card text from the payment type and stores
 * a checksum last. IsExists runs a nested command against the same procedure to test whether a
 * vendor/category pair has a row.
 */
using System;
using System.Security;
using Csla;
using Csla.Data;
using System.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Vendor
{
    /// <summary>
    /// VendorPaymentCategoryInfo (read only object).<br/>
    /// This is a generated <see cref="VendorPaymentCategoryInfo"/> BusinessInfo.
    /// </summary>
    [Serializable()]
    public class VendorPaymentCategoryInfo : ReadOnlyBase<VendorPaymentCategoryInfo>
    {
        #region Business Properties

        /// <summary>
        /// Values are set only through LoadProperty in Fetch and SetValues, and every public getter
        /// reads through GetProperty, so the object exposes no setters.
        /// </summary>
        private static readonly PropertyInfo<int> VendorPaymentCategoryIDProperty = RegisterProperty<int>(c => c.VendorPaymentCategoryID);
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
        private static readonly PropertyInfo<int> PaymentCategoryIDProperty = RegisterProperty<int>(c => c.PaymentCategoryID);
        private static readonly PropertyInfo<int> PaymentTypeIDProperty = RegisterProperty<int>(c => c.PaymentTypeID);
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        private static readonly PropertyInfo<string> PaymentTypeProperty = RegisterProperty<string>(c => c.PaymentType);
        private static readonly PropertyInfo<string> PaymentCategoryDescProperty = RegisterProperty<string>(c => c.PaymentCategoryDesc);
        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(c => c.VendorCode);
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(c => c.VendorName);
        /// <summary>
        /// Holds either the purchase order number or the card's last four digits, chosen by
        /// PaymentTypeID in Fetch; for any other payment type Fetch never loads it.
        /// </summary>
        private static readonly PropertyInfo<string> PurchaseOrderCreditCardProperty = RegisterProperty<string>(c => c.PurchaseOrderCreditCard);
        private static readonly PropertyInfo<int> CreditCardIDProperty = RegisterProperty<int>(c => c.CreditCardID);
        private static readonly PropertyInfo<int> PurchaseOrderIDProperty = RegisterProperty<int>(c => c.PurchaseOrderID);
        /// <summary>
        /// Checksum over the loaded fields, loaded last in Fetch; NotUndoable keeps it out of CSLA
        /// undo snapshots.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);

        public int VendorPaymentCategoryID
        {
            get { return GetProperty(VendorPaymentCategoryIDProperty); }
        }

        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }

        public int PaymentCategoryID
        {
            get { return GetProperty(PaymentCategoryIDProperty); }
        }

        public int PaymentTypeID
        {
            get { return GetProperty(PaymentTypeIDProperty); }
        }

        public DateTime CreatedDate
        {
            // The loaded value is kept as read and passed through Function.ToLocalTime on each
            // access, so reading it never changes the stored value.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        public string PaymentType
        {
            get
            {
                return GetProperty(PaymentTypeProperty);
            }
        }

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

        public string PurchaseOrderCreditCard
        {
            get
            {
                return GetProperty(PurchaseOrderCreditCardProperty);
            }
        }

        public int CreditCardID
        {
            get
            {
                return GetProperty(CreditCardIDProperty);  
            }
        }

        public int PurchaseOrderID
        {
            get
            {
                return GetProperty(PurchaseOrderIDProperty);  
            }
        }

        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Lets the data portal create the instance before calling DataPortal_Fetch; callers go
        /// through GetInfo instead.
        /// </summary>
        private VendorPaymentCategoryInfo() { }

        #endregion
        
        #region Data Access

        /// <summary>
        /// Builds an item from the reader's current row. The caller must already have called Read,
        /// because Fetch only reads columns and never advances the reader.
        /// </summary>
        internal VendorPaymentCategoryInfo(SafeDataReader rdr)
        {
            Fetch(rdr);
        }

        /// <summary>
        /// Check wether the user has the permission or the right to get the object
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            // Returns true for every caller, so neither GetInfo overload throws its
            // SecurityException.
            return true;
        }

        /// <summary>
        /// Gets the object identified by the criteria.
        /// </summary>
        /// <param name="vendorPaymentCategoryID">The VendorPaymentCategoryID parameter of the VendorPaymentCategoryInfo to fetch.</param>
        public static VendorPaymentCategoryInfo GetInfo(int vendorPaymentCategoryID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(VendorPaymentCategoryInfo).Name));
            }
            // The data portal picks the DataPortal_Fetch overload by argument type, so an int
            // reaches the ID lookup and a Criteria reaches the vendor/category lookup.
            return DataPortal.Fetch<VendorPaymentCategoryInfo>(vendorPaymentCategoryID);
        }
        
        /// <summary>
        /// Gets the object identified by the criteria.
        /// </summary>
        /// <param name="vendorID">The VendorID parameter of the VendorPaymentCategoryInfo to fetch.</param>
        /// <param name="paymentCategoryID">The PaymentCategoryID parameter of the VendorPaymentCategoryInfo to fetch.</param>
        public static VendorPaymentCategoryInfo GetInfo(int vendorID, int paymentCategoryID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(VendorPaymentCategoryInfo).Name));
            }
            // Both keys are wrapped in one Criteria because the data portal carries a single
            // criteria object. Criteria is serializable so it can cross the portal.
            return DataPortal.Fetch<VendorPaymentCategoryInfo>(new Criteria(vendorID, paymentCategoryID));
        }

        /// <summary>
        /// Load Information by VendorID and PaymentCategoryID
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _vendorID;
            private readonly int _paymentCategoryID;

            public int VendorID
            {
                get { return _vendorID; }
            }

            public int PaymentCategoryID
            {
                get { return _paymentCategoryID; }
            }

            public Criteria(int vendorID, int paymentCategoryID)
            {
                _vendorID = vendorID;
                _paymentCategoryID = paymentCategoryID;
            }
        }

        /// <summary>
        /// Runs faster.VendorPaymentCategoryGet with only the row ID. A missing row raises a
        /// DataPortalException rather than returning an empty object, and only the first returned
        /// row is loaded.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.VendorPaymentCategoryGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_VendorPaymentCategoryID", criteria));

                using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                {
                    if (dr.Read())
                    {
                        this.Fetch(dr);
                    }
                    else
                    {
                        throw new DataPortalException(ExceptionResources.VendorPaymentCategoryInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Same procedure as the ID lookup, but keyed by vendor and payment category. If several
        /// rows match, only the first is loaded; if none match, the same DataPortalException is
        /// raised.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.VendorPaymentCategoryGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", criteria.VendorID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentCategoryID", criteria.PaymentCategoryID));

                using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                {
                    if (dr.Read())
                    {
                        this.Fetch(dr);
                    }
                    else
                    {
                        throw new DataPortalException(ExceptionResources.VendorPaymentCategoryInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="VendorPaymentCategoryInfo"/>.
        /// </summary>
        private void Fetch(SafeDataReader dr)
        {
            // SafeDataReader returns type defaults for database nulls, so a null text column here
            // loads as an empty string instead of throwing.
            LoadProperty(VendorPaymentCategoryIDProperty, dr.GetInt32("VendorPaymentCategoryID"));
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(PaymentCategoryIDProperty, dr.GetInt32("PaymentCategoryID"));
            LoadProperty(PaymentTypeIDProperty, dr.GetInt32("PaymentTypeID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(VendorCodeProperty, dr.GetString("VendorCode"));
            LoadProperty(VendorNameProperty, dr.GetString("VendorName"));
            LoadProperty(PaymentCategoryDescProperty, dr.GetString("PaymentCategoryDesc"));
            LoadProperty(PaymentTypeProperty, dr.GetString("PaymentType"));
            // The two optional IDs are loaded only when the column is not null; otherwise the
            // property keeps its registered default.
            if (!dr.IsDBNull("CreditCardID"))
            {
                LoadProperty(CreditCardIDProperty, dr.GetInt32("CreditCardID"));
            }
            if (!dr.IsDBNull("PurchaseOrderID"))
            {
                LoadProperty(PurchaseOrderIDProperty, dr.GetInt32("PurchaseOrderID"));
            }

            // This must come after PaymentTypeID is loaded, since it reads it back with
            // ReadProperty and parses its decimal text into the PaymentType enum. Enum.Parse
            // accepts any numeric string, so an ID with no named member falls to default. Example:
            // a purchase-order ID copies PurchaseOrderNumber into PurchaseOrderCreditCard, a
            // credit-card ID copies LastFourDigits, and the other column is never read.
            switch ((FASTER.Application.Common.PaymentType)Enum.Parse(typeof(FASTER.Application.Common.PaymentType), ReadProperty(PaymentTypeIDProperty).ToString()))
            {
                case FASTER.Application.Common.PaymentType.PurchaseOrder:
                    LoadProperty(PurchaseOrderCreditCardProperty, dr.GetString("PurchaseOrderNumber"));
                    break;
                case FASTER.Application.Common.PaymentType.CreditCard:
                    LoadProperty(PurchaseOrderCreditCardProperty, dr.GetString("LastFourDigits"));                    
                    break;
                default:
                    break;
            }

            // Loaded after every other field, from the field manager that holds them.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // The modifying user is taken from the current identity, which must be a
            // ZENNOTIAIdentity or the cast throws.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            // Setting property values command
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty(VendorIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentCategoryID", ReadProperty(PaymentCategoryIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentTypeID", ReadProperty(PaymentTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
        }
        #endregion

        #region IsExists. Does the same VendorID & PayCategoryID exist?
        /// <summary>
        /// Does the same VendorID and PaymentCategoryID exist?
        /// </summary>
        /// <returns>True, if the vendor payment category exists, else, False</returns>
        public static bool IsExists(int vendorID, int paymentCategoryID)
        {
            // DataPortal.Execute runs the command through the data portal and returns the executed
            // instance, whose IsExist then holds the answer.
            return DataPortal.Execute(new VendorPaymentCategoryIsExistsCommand(vendorID, paymentCategoryID)).IsExist;
        }

        #region Command
        [Serializable()]
        private class VendorPaymentCategoryIsExistsCommand : CommandBase<VendorPaymentCategoryIsExistsCommand>
        {
            private readonly int _vendorID;
            private readonly int _paymentCategoryID;
            /// <summary>
            /// Starts false and is set only inside DataPortal_Execute.
            /// </summary>
            private bool _isExist;

            public bool IsExist
            {
                get { return _isExist; }
            } 

            public VendorPaymentCategoryIsExistsCommand(int vendorID, int paymentCategoryID)
            {
                _vendorID = vendorID;
                _paymentCategoryID = paymentCategoryID;
                _isExist = false;
            }

            protected override void DataPortal_Execute()
            {                
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.VendorPaymentCategoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", _vendorID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentCategoryID", _paymentCategoryID));

                    // IsExist is true unless ExecuteScalar returns null. With ADO.NET that happens
                    // when no row comes back for the vendor/category pair.
                    _isExist = !(cmd.ExecuteScalar() == null); 
                }
            }
        } 
        #endregion
    }
    #endregion
}
