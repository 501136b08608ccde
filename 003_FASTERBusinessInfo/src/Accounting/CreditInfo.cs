/*
 * Read-only snapshot of one credit record. It holds the invoice the credit belongs to, optional
 * purchase order, credit card and allowance budget links, estimated and actual credit, a set of
 * breakdown amounts, a comment, an optional statement link and audit fields. GetInfo checks
 * CanGetObject, then the CSLA data portal calls DataPortal_Fetch(int), which runs
 * Accounting.CreditGet for one credit ID and hands the first row to Fetch. The internal
 * constructor reuses the same Fetch for callers that already hold a positioned reader, so Fetch is
 * the only place the properties receive values.
 */
using Csla;
using System;
using System.Data;
using System.Linq;
using System.Security;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// Serializable so the data portal can carry the fetched object between its server and client
    /// sides.
    /// </summary>
    [Serializable]
    public class CreditInfo : ReadOnlyBase<CreditInfo>
    {
        #region   Public Properties and Methods

        #region Credit properties

        /// <summary>
        /// Every value follows one pattern: a static PropertyInfo registered against this type,
        /// plus a getter-only property that reads it through GetProperty. Nothing outside Fetch
        /// writes them.
        /// </summary>
        private static readonly PropertyInfo<int> CreditIDProperty =
            RegisterProperty(typeof(CreditInfo), new PropertyInfo<int>("CreditID", "Credit ID"));
        public int CreditID
        {
            get { return GetProperty(CreditIDProperty); }
        }

        private static readonly PropertyInfo<int> InvoiceIDProperty =
            RegisterProperty(typeof(CreditInfo), new PropertyInfo<int>("InvoiceID", "Invoice ID"));
        public int InvoiceID
        {
            get { return GetProperty(InvoiceIDProperty); }
        }

        /// <summary>
        /// The purchase order, credit card and allowance budget account links are int?, so a credit
        /// can carry no value for any of them. Callers must check HasValue before using one.
        /// </summary>
        private static readonly PropertyInfo<int?> PurchaseOrderAccountIDProperty =
            RegisterProperty(typeof(CreditInfo), new PropertyInfo<int?>("PurchaseOrderAccountID", "Purchase Order Account ID"));
        public int? PurchaseOrderAccountID
        {
            get { return GetProperty(PurchaseOrderAccountIDProperty); }
        }

        private static readonly PropertyInfo<int?> CreditCardAccountIDProperty =
            RegisterProperty(typeof(CreditInfo), new PropertyInfo<int?>("CreditCardAccountID", "Credit Card Account ID"));
        public int? CreditCardAccountID
        {
            get { return GetProperty(CreditCardAccountIDProperty); }
        }

        private static readonly PropertyInfo<int?> AllowanceBudgetIDProperty =
            RegisterProperty(typeof(CreditInfo), new PropertyInfo<int?>("AllowanceBudgetID", "Allowance Budget ID"));
        public int? AllowanceBudgetID
        {
            get { return GetProperty(AllowanceBudgetIDProperty); }
        }

        /// <summary>
        /// EstimatedCredit and ActualCredit are separate decimal amounts stored as read; nothing in
        /// this class derives one from the other or compares them.
        /// </summary>
        private static readonly PropertyInfo<decimal> EstimatedCreditProperty =
            RegisterProperty(typeof(CreditInfo), new PropertyInfo<decimal>("EstimatedCredit", "Estimated Credit"));
        public decimal EstimatedCredit
        {
            get { return GetProperty(EstimatedCreditProperty); }
        }

        private static readonly PropertyInfo<decimal> ActualCreditProperty =
            RegisterProperty(typeof(CreditInfo), new PropertyInfo<decimal>("ActualCredit", "Actual Credit"));
        public decimal ActualCredit
        {
            get { return GetProperty(ActualCreditProperty); }
        }

        private static readonly PropertyInfo<decimal> InventoryAllowanceProperty =
            RegisterProperty(typeof(CreditInfo), new PropertyInfo<decimal>("InventoryAllowance", "Inventory Allowance"));
        public decimal InventoryAllowance
        {
            get { return GetProperty(InventoryAllowanceProperty); }
        }

        /// <summary>
        /// Part, Core, Tax, Other and Shipping are further decimal amounts stored as read. The
        /// class does not total them or check them against the credit amounts.
        /// </summary>
        private static readonly PropertyInfo<decimal> PartProperty =
            RegisterProperty(typeof(CreditInfo), new PropertyInfo<decimal>("Part", "Part"));
        public decimal Part
        {
            get { return GetProperty(PartProperty); }
        }

        private static readonly PropertyInfo<decimal> CoreProperty =
            RegisterProperty(typeof(CreditInfo), new PropertyInfo<decimal>("Core", "Core"));
        public decimal Core
        {
            get { return GetProperty(CoreProperty); }
        }

        private static readonly PropertyInfo<decimal> TaxProperty =
            RegisterProperty(typeof(CreditInfo), new PropertyInfo<decimal>("Tax", "Tax"));
        public decimal Tax
        {
            get { return GetProperty(TaxProperty); }
        }

        private static readonly PropertyInfo<decimal> OtherProperty =
            RegisterProperty(typeof(CreditInfo), new PropertyInfo<decimal>("Other", "Other"));
        public decimal Other
        {
            get { return GetProperty(OtherProperty); }
        }

        private static readonly PropertyInfo<decimal> ShippingProperty =
            RegisterProperty(typeof(CreditInfo), new PropertyInfo<decimal>("Shipping", "Shipping"));
        public decimal Shipping
        {
            get { return GetProperty(ShippingProperty); }
        }

        /// <summary>
        /// Comment is read with GetNullableString, unlike the amounts, which are read with
        /// GetDecimal.
        /// </summary>
        private static readonly PropertyInfo<string> CommentProperty =
            RegisterProperty(typeof(CreditInfo), new PropertyInfo<string>("Comment", "Comment"));
        public string Comment
        {
            get { return GetProperty(CommentProperty); }
        }

        /// <summary>
        /// StatementID is int? and read with GetNullableInt32, so a credit can be loaded with no
        /// statement link.
        /// </summary>
        private static readonly PropertyInfo<int?> StatementIDProperty =
            RegisterProperty(typeof(CreditInfo), new PropertyInfo<int?>("StatementID", "Statement ID"));
        public int? StatementID
        {
            get { return GetProperty(StatementIDProperty); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty(typeof(CreditInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty(typeof(CreditInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Created and modified dates are stored exactly as read. Each getter call passes the
        /// stored value through Function.ToLocalTime, instead of converting once at load time.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty(typeof(CreditInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty(typeof(CreditInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        #endregion

        #endregion   //   End of Public Properties and Methods

        #region   Constructor

        /// <summary>
        /// Private constructor to restrict it's use to internal only
        /// </summary>
        private CreditInfo()
       {

        }

        /// <summary>
        /// Internal constructor to restrict it's use to the framwork only
        /// </summary>
        internal CreditInfo(NullableDataReader dr)
        {
            // Copies the current row of a reader the caller has already advanced; this constructor
            // does not call Read itself.
            Fetch(dr);
        }
        #endregion // End of Constructor

        #region   Framework overrides

        /// <summary>
        /// Returns the Credit ID of this object.
        /// </summary>
        protected override object GetIdValue()
        {
            // Reports CreditID to the base class as this object's identity value.
            return (ReadProperty<int>(CreditIDProperty));
        }

        #endregion // End of Framework Overrides

        #region   Authorization Rules

        /// <summary>
        /// Returns true with no conditions, so the SecurityException in GetInfo is not reached
        /// while this body stays as it is.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion // End of AuthorizationRules

        #region   Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="CreditInfo"/> object, based on <see cref="CreditInfo"/>.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="CreditInfo"/> object.</returns>
        public static CreditInfo GetInfo(int creditID)
        {
            // The permission is checked before the data portal call, so a refused caller gets a
            // SecurityException naming CreditInfo without any database work.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "CreditInfo"));

            // The int criteria routes the data portal to DataPortal_Fetch(int), where it is sent
            // as the @p_CreditID parameter.
            return DataPortal.Fetch<CreditInfo>(creditID);
        }
        #endregion // End of Factory Methods

        #region   Data Access

        /// <summary>
        /// Loads a <see cref="CreditInfo"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria"> The criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // The connection manager, command and reader are disposed by their using blocks,
            // innermost first, whether loading succeeds or throws.
            using (ZennotiaConnectionManager connectionManagerObject = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = connectionManagerObject.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditGet"))
                {
                    cmd.Parameters.Add(connectionManagerObject.CreateParameter("@p_CreditID", criteria));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is used and any further rows are ignored. When the
                        // procedure returns no row, a DataPortalException is thrown instead of
                        // returning an object full of defaults.
                        if (rdr.Read())
                        {
                            this.Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.CreditInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="CreditInfo"/> object from the given <see cref="NullableDataReader"/>.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Columns are looked up by name and no property is derived from another, so the order
            // of these loads does not matter here.
            LoadProperty(CreditIDProperty, rdr.GetInt32("CreditID"));
            LoadProperty(InvoiceIDProperty, rdr.GetInt32("InvoiceID"));
            // GetNullableInt32 is used exactly for the int? properties and GetInt32 for the
            // required IDs. Changing a property between int and int? means changing its reader
            // call here as well.
            LoadProperty(PurchaseOrderAccountIDProperty, rdr.GetNullableInt32("PurchaseOrderAccountID"));
            LoadProperty(CreditCardAccountIDProperty, rdr.GetNullableInt32("CreditCardAccountID"));
            LoadProperty(AllowanceBudgetIDProperty, rdr.GetNullableInt32("AllowanceBudgetID"));
            // All eight amount columns are read with GetDecimal, matching their decimal
            // properties.
            LoadProperty(EstimatedCreditProperty, rdr.GetDecimal("EstimatedCredit"));
            LoadProperty(ActualCreditProperty, rdr.GetDecimal("ActualCredit"));
            LoadProperty(InventoryAllowanceProperty, rdr.GetDecimal("InventoryAllowance"));
            LoadProperty(PartProperty, rdr.GetDecimal("Part"));
            LoadProperty(CoreProperty, rdr.GetDecimal("Core"));
            LoadProperty(TaxProperty, rdr.GetDecimal("Tax"));
            LoadProperty(OtherProperty, rdr.GetDecimal("Other"));
            LoadProperty(ShippingProperty, rdr.GetDecimal("Shipping"));
            LoadProperty(CommentProperty, rdr.GetNullableString("Comment"));
            LoadProperty(StatementIDProperty, rdr.GetNullableInt32("StatementID"));
            // Dates are loaded unconverted; conversion happens only in the CreatedDate and
            // ModifiedDate getters.
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
        }
        #endregion // End of Data Access
    }
}
