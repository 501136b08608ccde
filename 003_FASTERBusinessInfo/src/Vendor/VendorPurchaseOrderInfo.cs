using System;
using System.Reflection;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using System.Data;
using System.Runtime.Versioning;
using System.Linq.Expressions;

namespace FASTER.BusinessInfo.Vendor
{
    /// <summary>
    /// Holds read-only fields of uow.Vendor.VendorPurchaseOrder
    /// </summary>
    [Serializable()]
    public class VendorPurchaseOrderInfo : ReadOnlyBase<VendorPurchaseOrderInfo>
    {
        #region Business Methods

        #region Properties

        private static readonly PropertyInfo<int> PurchaseOrderIDProperty = RegisterProperty<int>(typeof(VendorPurchaseOrderInfo), new PropertyInfo<int>("PurchaseOrderID", "Purchase Order ID"));
        /// <summary>
        /// Gets the Purchase Order ID value.
        /// </summary>
        public int PurchaseOrderID
        {
            get { return GetProperty<int>(PurchaseOrderIDProperty); }
        }
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(VendorPurchaseOrderInfo), new PropertyInfo<int>("VendorID", "Vendor ID"));
        /// <summary>
        /// Gets the Vendor ID value.
        /// </summary>
        public int VendorID
        {
            get { return GetProperty<int>(VendorIDProperty); }
        }
        private static readonly PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty<string>(typeof(VendorPurchaseOrderInfo), new PropertyInfo<string>("PurchaseOrderNumber", "Purchase Order Number"));
        /// <summary>
        /// Gets the Purchase Order Number value.
        /// </summary>
        public string PurchaseOrderNumber
        {
            get { return GetProperty<string>(PurchaseOrderNumberProperty); }
        }
        private static readonly PropertyInfo<string> PurchaseOrderDescProperty = RegisterProperty<string>(typeof(VendorPurchaseOrderInfo), new PropertyInfo<string>("PurchaseOrderDesc", "Purchase Order Description"));
        /// <summary>
        /// Gets the Purchase Order Desc value.
        /// </summary>
        public string PurchaseOrderDesc
        {
            get { return GetProperty<string>(PurchaseOrderDescProperty); }
        }
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(VendorPurchaseOrderInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        /// <summary>
        /// Gets the Created User ID value.
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
        }
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(VendorPurchaseOrderInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        /// <summary>
        /// Gets the Created Date value.
        /// </summary>
        public DateTime CreatedDate
        {
            // Stored values go through Function.ToLocalTime on every read, so the loaded value
            // stays as the reader returned it and each getter converts it again.
            get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
        }
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(VendorPurchaseOrderInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        /// <summary>
        /// Gets the Modified User ID value.
        /// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty<int>(ModifiedUserIDProperty); }
        }
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(VendorPurchaseOrderInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        /// <summary>
        /// Gets the Modified Date value.
        /// </summary>
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty)); }
        }
        private static readonly PropertyInfo<DateTime> StartDateProperty = RegisterProperty<DateTime>(typeof(VendorPurchaseOrderInfo), new PropertyInfo<DateTime>("StartDate", "Start Date"));
        /// <summary>
        /// Gets the Start date
        /// </summary>
        public DateTime StartDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(StartDateProperty)); }
        }
        private static readonly PropertyInfo<DateTime> ExpirationDateProperty = RegisterProperty<DateTime>(typeof(VendorPurchaseOrderInfo), new PropertyInfo<DateTime>("ExpirationDate", "Expiration Date"));
        /// <summary>
        /// Gets the Expiration date
        /// </summary>
        public DateTime ExpirationDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(ExpirationDateProperty)); }
        }

        /// <summary>
        /// Loaded only when Fetch runs with includeAvailableAmount true, which here is the
        /// number-and-vendor fetch through PurchaseOrderCriteria; otherwise it reads as 0, not as a
        /// database value.
        /// </summary>
        private static readonly PropertyInfo<decimal> AvailableAmountProperty = RegisterProperty<decimal>(c => c.AvailableAmount);
        /// <summary>
        /// Gets the Available Amount.
        /// </summary>
        public decimal AvailableAmount
        {
            get { return GetProperty<decimal>(AvailableAmountProperty); }
        }
        #endregion

        #endregion

        #region Factory Methods

        /// <summary>
        /// Kept private so CSLA can create the instance by reflection on the data portal while
        /// callers have to go through the static GetInfo methods.
        /// </summary>
        private VendorPurchaseOrderInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Used by code that already has a positioned reader; the reader must be on a row holding
        /// the columns Fetch reads, and AvailableAmount is skipped.
        /// </summary>
        internal VendorPurchaseOrderInfo(NullableDataReader dr)
        {
            this.Fetch(dr, false);
        }
        /// <summary>
        /// Pass true only when the result set carries an AvailableAmount column, since Fetch reads
        /// it by name.
        /// </summary>
        internal VendorPurchaseOrderInfo(NullableDataReader dr, bool includeAvailableAmount)
        {
            this.Fetch(dr, includeAvailableAmount);
        }

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // The permission gate every factory here checks; it always returns true, so the
            // SecurityException branches cannot be reached as written.
            return true;
        }

        /// <summary>
        /// Gets the purchase order matching the given purchase order ID.
        /// </summary>
        public static VendorPurchaseOrderInfo GetInfo(int purchaseOrderID)
        {
            // Throws before any database work when viewing is not allowed.
            if (!VendorPurchaseOrderInfo.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorPurchaseOrderInfo"));

            return DataPortal.Fetch<VendorPurchaseOrderInfo>(purchaseOrderID);
        }

        /// <summary>
        /// Gets the purchase order matching the given number and vendor, including the available amount.
        /// </summary>
        public static VendorPurchaseOrderInfo GetInfo(string purchaseOrderNumber, int vendorID)
        {
            // Unlike the other factories this one does not check CanGetObject, and it routes to
            // the PurchaseOrderCriteria fetch, which also loads AvailableAmount.
            return DataPortal.Fetch<VendorPurchaseOrderInfo>(new PurchaseOrderCriteria
            {
                PurchaseOrderNumber = purchaseOrderNumber,
                VendorID = vendorID
            });
        }

        /// <summary>
        /// Gets the information for web service.
        /// </summary>
        /// <param name="purchaseOrderNumber">The purchase order number.</param>
        /// <param name="vendorID">The vendor ID.</param>
        public static VendorPurchaseOrderInfo GetInfoForWebService(string purchaseOrderNumber, int vendorID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorPurchaseOrderInfo"));

            // Routes to the Criteria fetch, which fills only PurchaseOrderID, StartDate and
            // ExpirationDate; every other property keeps its default.
            return DataPortal.Fetch<VendorPurchaseOrderInfo>(new Criteria(purchaseOrderNumber, vendorID));
        }

        /// <summary>
        /// Gets the information for web service.
        /// </summary>
        /// <param name="purchaseOrderID">The purchase order ID.</param>
        public static VendorPurchaseOrderInfo GetInfoForWebService(int purchaseOrderID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorPurchaseOrderInfo"));

            // Same reduced field set as the number-and-vendor overload; the ID is the only
            // parameter sent.
            return DataPortal.Fetch<VendorPurchaseOrderInfo>(new Criteria(purchaseOrderID));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="VendorPurchaseOrderInfo"/> object from the database.
        /// </summary>
        /// <param name="criteria">The purchase order ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Connection, command and reader are each in a using block so they close on the
            // exception path as well.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var comm = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorPurchaseOrderGet"))
                {
                    comm.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderID", criteria));

                    // Only the first row is read; any further rows the procedure returns are
                    // ignored.
                    using (var dr = new NullableDataReader(comm.ExecuteReader(true)))
                    {
                        // No row means no purchase order with that ID, reported as a
                        // DataPortalException rather than an empty object.
                        if (dr.Read())
                            Fetch(dr, false);
                        else
                            throw new DataPortalException(ExceptionResources.VendorPurchaseOrderInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the web service fields of a <see cref="VendorPurchaseOrderInfo"/> object from the database.
        /// </summary>
        /// <param name="criteria">The purchase order number and vendor ID, or the purchase order ID.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var comm = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorPurchaseOrderGet"))
                {
                    // Parameters are added only when set, so a zero ID or an empty number is left
                    // out and the procedure uses its own default for it. For Criteria(15) only
                    // @p_PurchaseOrderID = 15 is sent; for Criteria("PO-1", 7) the number and
                    // vendor are sent and the ID is left out.
                    if (!string.IsNullOrEmpty(criteria.PurchaseOrderNumber))
                        comm.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderNumber", criteria.PurchaseOrderNumber));
                    if (criteria.VendorID != 0)
                        comm.Parameters.Add(ctx.CreateParameter("@p_VendorID", criteria.VendorID));
                    if (criteria.PurchaseOrderID != 0)
                        comm.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderID", criteria.PurchaseOrderID));

                    // The same procedure as the full fetch, but only the three web service columns
                    // are read from the row.
                    using (var dr = new NullableDataReader(comm.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            this.FetchWebService(dr);
                        else
                            throw new DataPortalException(ExceptionResources.VendorPurchaseOrderInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="VendorPurchaseOrderInfo"/> object, including the available amount, from the database.
        /// </summary>
        /// <param name="criteria">The purchase order number and vendor ID.</param>
        private void DataPortal_Fetch(PurchaseOrderCriteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var comm = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorPurchaseOrderGet"))
                {
                    // A null or empty number and a zero vendor ID are both left out, so with both
                    // missing the procedure runs with no parameters and the first row returned is
                    // loaded.
                    if (!string.IsNullOrEmpty(criteria.PurchaseOrderNumber))
                        comm.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderNumber", criteria.PurchaseOrderNumber));
                    if (criteria.VendorID != 0)
                        comm.Parameters.Add(ctx.CreateParameter("@p_VendorID", criteria.VendorID));

                    // Fetch with true needs an AvailableAmount column in this result set, or the
                    // by-name read fails.
                    using (var dr = new NullableDataReader(comm.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr, true);
                        else
                            throw new DataPortalException(ExceptionResources.VendorPurchaseOrderInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Fetches for web service.
        /// </summary>
        /// <param name="dr">The dr.</param>
        private void FetchWebService(NullableDataReader dr)
        {
            // Shared first step of every load: the ID and the two date columns. The Criteria fetch
            // stops here.
            LoadProperty(PurchaseOrderIDProperty, dr.GetInt32("PurchaseOrderID"));
            LoadProperty(StartDateProperty, dr.GetDateTime("StartDate"));
            LoadProperty(ExpirationDateProperty, dr.GetDateTime("ExpirationDate"));
        }

        /// <summary>
        /// Fetches the specified dr.
        /// </summary>
        /// <param name="dr">The dr.</param>
        private void Fetch(NullableDataReader dr, bool includeAvailableAmount)
        {
            // Loads the ID and the start and expiration dates first, so Fetch does not read those
            // columns a second time.
            FetchWebService(dr);

            #region Property Load

            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(PurchaseOrderNumberProperty, dr.GetString("PurchaseOrderNumber"));
            // Description can be null in the database; the other string column is read as
            // required.
            LoadProperty(PurchaseOrderDescProperty, dr.GetNullableString("PurchaseOrderDesc"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));

            // With false, AvailableAmount is never read, so result sets without that column still
            // load.
            if (includeAvailableAmount)
                LoadProperty(AvailableAmountProperty, dr.GetDecimal("AvailableAmount"));

            #endregion
        }

        #region VendorPurchaseOrderIsExists

        /// <summary>
        /// Serializable so CSLA can carry the command to the data portal and return it with the
        /// result set.
        /// </summary>
        [Serializable]
        private class VendorPurchaseOrderIsExistsCommand : CommandBase<VendorPurchaseOrderIsExistsCommand>
        {
            private readonly int _vendorID;
            private readonly string _purchaseOrderNumber = string.Empty;
            /// <summary>
            /// Filled only by DataPortal_Execute; callers read it from the command instance the
            /// portal hands back.
            /// </summary>
            private bool _isExists;

            public bool IsExists
            {
                get { return _isExists; }
            }

            public VendorPurchaseOrderIsExistsCommand(int vendorID, string purchaseOrderNumber)
            {
                _vendorID = vendorID;
                _purchaseOrderNumber = purchaseOrderNumber;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var comm = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorPurchaseOrderGet"))
                    {
                        comm.Parameters.Add(ctx.CreateParameter("@p_VendorID", _vendorID));
                        comm.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderNumber", _purchaseOrderNumber));

                        // ExecuteScalar returns null when there is no row, so any first row counts
                        // as a match. A DBNull first column is not null and still counts as
                        // existing.
                        _isExists = (comm.ExecuteScalar() == null).Equals(false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns whether the purchase order specified already exists or not.
        /// </summary>
        /// <param name="vendorID">The vendor ID.</param>
        /// <param name="purchaseOrderNumber">The purchase order number.</param>
        public static bool VendorPurchaseOrderIsExists(int vendorID, string purchaseOrderNumber)
        {
            // Has no CanGetObject check and is not cached, unlike NoteExists; each call queries
            // the database.
            return DataPortal.Execute(new VendorPurchaseOrderIsExistsCommand(vendorID, purchaseOrderNumber)).IsExists;
        }

        #endregion

        #region Criteria

        /// <summary>
        /// Criteria class
        /// </summary>
        [Serializable]
        private class Criteria
        {
            #region Members

            /// <summary>
            /// Either the number and vendor pair or the ID is set, never both; whichever is unset
            /// stays 0 or empty, and DataPortal_Fetch skips it.
            /// </summary>
            private readonly int _vendorID;
            private readonly string _purchaseOrderNumber = string.Empty;
            private readonly int _purchaseOrderID;

            /// <summary>
            /// Gets the vendor ID.
            /// </summary>
            /// <value>The vendor ID.</value>
            public int VendorID
            {
                get { return _vendorID; }
            }

            /// <summary>
            /// Gets the purchase order number.
            /// </summary>
            /// <value>The purchase order number.</value>
            public string PurchaseOrderNumber
            {
                get { return _purchaseOrderNumber; }
            }

            /// <summary>
            /// Gets the purchase order ID.
            /// </summary>
            /// <value>The purchase order ID.</value>
            public int PurchaseOrderID
            {
                get { return _purchaseOrderID; }
            }
            #endregion

            #region Constructor.
            /// <summary>
            /// Leaves the purchase order ID at 0, so the fetch sends only the number and vendor.
            /// </summary>
            public Criteria(string purchaseOrderNumber, int vendorID)
            {
                _purchaseOrderNumber = purchaseOrderNumber;
                _vendorID = vendorID;
            }

            /// <summary>
            /// Leaves the number empty and the vendor at 0, so the fetch sends only the ID.
            /// </summary>
            public Criteria(int purchaseOrderID)
            {
                _purchaseOrderID = purchaseOrderID;
            }
            #endregion // Constructor.
        }
        #endregion // Criteria.

        #region VendorPurchaseOrderIsExistsCriteria

        /// <summary>
        /// Criteria class
        /// </summary>
        [Serializable]
        private class PurchaseOrderCriteria : CriteriaBase<PurchaseOrderCriteria>
        {
            /// <summary>
            /// A distinct criteria type picks the DataPortal_Fetch overload that loads
            /// AvailableAmount; CSLA matches the overload on the criteria's runtime type.
            /// </summary>
            public static readonly PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty(c => c.PurchaseOrderNumber);
            /// <summary>
            /// Gets or sets the purchase order number.
            /// </summary>
            /// <value>The purchase order number.</value>
            public string PurchaseOrderNumber
            {
                get { return ReadProperty(PurchaseOrderNumberProperty); }
                set { LoadProperty(PurchaseOrderNumberProperty, value); }
            }

            public static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty(c => c.VendorID);
            /// <summary>
            /// Gets the Vendor ID value.
            /// </summary>
            public int VendorID
            {
                get { return ReadProperty(VendorIDProperty); }
                set { LoadProperty(VendorIDProperty, value); }
            }

            /// <summary>
            /// CSLA needs a public parameterless constructor to rebuild the criteria after
            /// serialization; values are set through the property setters.
            /// </summary>
            public PurchaseOrderCriteria()
            {
                /* empty */
            }
        }
        #endregion // VendorPurchaseOrderIsExistsCriteria.

        #endregion
    }
}
