/*
 * Loads one sublet record as a read-only CSLA object, either by its ID through GetInfo or from a
 * row another loader has already positioned, through the internal constructor. Both routes end in
 * Fetch, which copies each column of the current row into a registered managed property by column
 * name. GetInfo goes through the CSLA data portal, which creates the object with the private
 * constructor and calls DataPortal_Fetch with the ID. That method runs the Maint.SubletGet stored
 * procedure and reads only the first returned row. The public properties are getters only, and the
 * four date properties pass their stored value through Common.Function.ToLocalTime on every read.
 */
using System;
using System.Data;
using System.Linq.Expressions;
using Csla;
using FASTER.Application.Common;
using Common = FASTER.Application.Common;


namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// No property has a setter, so values change only through LoadProperty in Fetch. The class is
    /// marked Serializable so the data portal can move the loaded object between its server and
    /// client sides.
    /// </summary>
    [Serializable()]
    public class SubletInfo : ReadOnlyBase<SubletInfo>
    {
        #region Attribute Defenition

        /// <summary>
        /// Each field registers a property name and display label with CSLA, and GetProperty and
        /// LoadProperty use the field itself as the key for the stored value.
        /// </summary>
        private static readonly PropertyInfo<int> SubletIDProperty = RegisterProperty<int>(typeof(SubletInfo), new PropertyInfo<int>("SubletID", "Sublet ID"));
        private static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(typeof(SubletInfo), new PropertyInfo<int>("RepairID", "Repair ID"));
        /// <summary>
        /// VenderID keeps this spelling in the registered name, the public property and the column
        /// name read in Fetch, while VendorName uses the other spelling; the column strings in
        /// Fetch must match the result set as spelled.
        /// </summary>
        private static readonly PropertyInfo<int> VenderIDProperty = RegisterProperty<int>(typeof(SubletInfo), new PropertyInfo<int>("VenderID", "Vender ID"));
        private static readonly PropertyInfo<int> PaymentTypeIDProperty = RegisterProperty<int>(typeof(SubletInfo), new PropertyInfo<int>("PaymentTypeID", "Payment Type ID"));
        /// <summary>
        /// The int? fields hold links a sublet may not have, and Fetch fills them through
        /// GetNullableInt32 to match that type.
        /// </summary>
        private static readonly PropertyInfo<int?> PurchaseOrderIDProperty = RegisterProperty<int?>(typeof(SubletInfo), new PropertyInfo<int?>("PurchaseOrderID", "Purchase Order ID"));
        private static readonly PropertyInfo<int?> CreditCardIDProperty = RegisterProperty<int?>(typeof(SubletInfo), new PropertyInfo<int?>("CreditCardID", "Credit Card ID"));
        private static readonly PropertyInfo<DateTime> DeliveredDateProperty = RegisterProperty<DateTime>(typeof(SubletInfo), new PropertyInfo<DateTime>("DeliveredDate", "Delivered Date"));
        private static readonly PropertyInfo<DateTime?> ReturnDateProperty = RegisterProperty<DateTime?>(typeof(SubletInfo), new PropertyInfo<DateTime?>("ReturnDate", "Return Date"));
        private static readonly PropertyInfo<string> InvoiceNumberProperty = RegisterProperty<string>(typeof(SubletInfo), new PropertyInfo<string>("InvoiceNumber", "Invoice Number"));
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(SubletInfo), new PropertyInfo<string>("VendorName", "Vendor Name"));
        private static readonly PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty<string>(typeof(SubletInfo), new PropertyInfo<string>("PurchaseOrderNumber", "Purchase Order Number"));
        private static readonly PropertyInfo<bool> IsMarkedForPaymentProperty = RegisterProperty<bool>(typeof(SubletInfo), new PropertyInfo<bool>("IsMarkedForPayment", "Is Marked For Payment"));
        private static readonly PropertyInfo<decimal> LaborHoursProperty = RegisterProperty<decimal>(typeof(SubletInfo), new PropertyInfo<decimal>("LaborHours", "Labor Hours"));
        private static readonly PropertyInfo<decimal> LaborCostProperty = RegisterProperty<decimal>(typeof(SubletInfo), new PropertyInfo<decimal>("LaborCost", "Labor Cost"));
        private static readonly PropertyInfo<decimal> PartCostProperty = RegisterProperty<decimal>(typeof(SubletInfo), new PropertyInfo<decimal>("PartCost", "Part Cost"));
        private static readonly PropertyInfo<decimal> OtherCostProperty = RegisterProperty<decimal>(typeof(SubletInfo), new PropertyInfo<decimal>("OtherCost", "Other Cost"));
        private static readonly PropertyInfo<decimal> SubTotalCostProperty = RegisterProperty<decimal>(typeof(SubletInfo), new PropertyInfo<decimal>("SubTotalCost", "Sub Total Cost"));
        private static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(typeof(SubletInfo), new PropertyInfo<decimal>("TaxCost", "Tax Cost"));
        private static readonly PropertyInfo<decimal> MarkupProperty = RegisterProperty<decimal>(typeof(SubletInfo), new PropertyInfo<decimal>("Markup", "Markup"));
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(SubletInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(SubletInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(SubletInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(SubletInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        /// <summary>
        /// This field and the PayableID and LastFourDigits fields use the expression form, in which
        /// CSLA takes the name from the referenced property (StatementID here) and no display label
        /// is passed.
        /// </summary>
        private static readonly PropertyInfo<int?> StatementIDProperty = RegisterProperty<int?>(c => c.StatementID);
        private static readonly PropertyInfo<int?> PurchaseOrderAccountIDProperty = RegisterProperty<int?>(typeof(SubletInfo), new PropertyInfo<int?>("PurchaseOrderAccountID", "Purchase Order Account ID"));
        private static readonly PropertyInfo<int?> CreditCardAccountIDProperty = RegisterProperty<int?>(typeof(SubletInfo), new PropertyInfo<int?>("CreditCardAccountID", "Credit Card Account ID"));
        private static readonly PropertyInfo<int?> PayableIDProperty = RegisterProperty<int?>(c => c.PayableID);
        private static readonly PropertyInfo<string> LastFourDigitsProperty = RegisterProperty<string>(c => c.LastFourDigits);

        #endregion

        #region Properties
        public int SubletID
        {
            get { return GetProperty(SubletIDProperty); }
        }

        public int RepairID
        {
            get { return GetProperty(RepairIDProperty); }
        }

        public int VenderID
        {
            get { return GetProperty(VenderIDProperty); }
        }

        public int PaymentTypeID
        {
            get { return GetProperty(PaymentTypeIDProperty); }
        }

        public int? PurchaseOrderID
        {
            get { return GetProperty(PurchaseOrderIDProperty); }
        }

        public int? CreditCardID
        {
            get { return GetProperty(CreditCardIDProperty); }
        }

        public DateTime DeliveredDate
        {
            // Reads the stored value and passes it through Common.Function.ToLocalTime on each
            // call. The stored value itself is never changed, so repeated reads do not convert
            // twice.
            get { return Common.Function.ToLocalTime(GetProperty(DeliveredDateProperty)); }
        }

        public DateTime? ReturnDate
        {
            // The result type stays DateTime?. SubletWithoutReturnTransactionExistCommand in
            // SubletInfoList treats a value whose ToString is empty or blank as a sublet with no
            // return date.
            get { return Common.Function.ToLocalTime(GetProperty(ReturnDateProperty)); }
        }

        public string InvoiceNumber
        {
            get { return GetProperty(InvoiceNumberProperty); }
        }

        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }

        public string PurchaseOrderNumber
        {
            get { return GetProperty(PurchaseOrderNumberProperty); }
        }

        public bool IsMarkedForPayment
        {
            get { return GetProperty(IsMarkedForPaymentProperty); }
        }

        public decimal LaborHours
        {
            get { return GetProperty(LaborHoursProperty); }
        }

        public decimal LaborCost
        {
            get { return GetProperty(LaborCostProperty); }
        }

        public decimal PartCost
        {
            get { return GetProperty(PartCostProperty); }
        }

        public decimal OtherCost
        {
            get { return GetProperty(OtherCostProperty); }
        }

        public decimal SubTotalCost
        {
            // Returned exactly as loaded from the SubTotalCost column; it is not computed here
            // from LaborCost, PartCost and OtherCost.
            get { return GetProperty(SubTotalCostProperty); }
        }
        public decimal TaxCost
        {
            get { return GetProperty(TaxCostProperty); }
        }

        public decimal Markup
        {
            get { return GetProperty(MarkupProperty); }
        }

        public DateTime CreatedDate
        {
            get { return Common.Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        public DateTime ModifiedDate
        {
            get { return Common.Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        public int? StatementID
        {
            get { return GetProperty(StatementIDProperty); }
        }

        public int? PurchaseOrderAccountID
        {
            get { return GetProperty(PurchaseOrderAccountIDProperty); }
        }

        public int? CreditCardAccountID
        {
            get { return GetProperty(CreditCardAccountIDProperty); }
        }

        public int? PayableID
        {
            get { return GetProperty(PayableIDProperty); }
        }

        public string LastFourDigits
        {
            get { return GetProperty(LastFourDigitsProperty); }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Private, so that apart from the internal row constructor, the only way to get an
        /// instance is the CSLA data portal, which can call non-public constructors.
        /// </summary>
        private SubletInfo() { /* require use of factory method */ }

        /// <summary>
        /// Used by SubletInfoList to build one item per row. The caller must already have called
        /// Read on rdr so that it sits on a row, and no database call is made here.
        /// </summary>
        internal SubletInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }
        #endregion

        #region Could Get Object
        /// <summary>
        /// With this body, GetInfo never reaches its SecurityException branch.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Method

        /// <summary>
        /// Throws a SecurityException when CanGetObject returns false, with a message formatted
        /// from ExceptionResources.ObjectViewNotAllowed and the type name; otherwise it asks the
        /// data portal for the object.
        /// </summary>
        public static SubletInfo GetInfo(int subletID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "SubletInfo"));
            // The int passed here selects the DataPortal_Fetch(int) method by its parameter type.
            return DataPortal.Fetch<SubletInfo>(subletID);
        }

        #endregion

        #region Data Access
        /// <summary>
        /// criteria is the sublet ID. The connection, command and reader are disposed in reverse
        /// order when their using blocks end, whether Fetch succeeds or throws.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.SubletGet"))
                {
                    // Only @p_SubletID is sent. SubletInfoList calls the same procedure with
                    // @p_DocumentID and @p_RepairID instead.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_SubletID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read, and any further rows are ignored. An empty
                        // result raises DataPortalException with the SubletInfoGet message instead
                        // of yielding an object with default values.
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.SubletInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the reader's current row by column name, so the column order in the result set
        /// does not matter, and the load order here has no effect. Plain getters are used for
        /// required columns and the GetNullable variants for columns whose properties are nullable
        /// or may hold null strings.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(SubletIDProperty, rdr.GetInt32("SubletID"));
            LoadProperty(RepairIDProperty, rdr.GetInt32("RepairID"));
            LoadProperty(VenderIDProperty, rdr.GetInt32("VenderID"));
            LoadProperty(PaymentTypeIDProperty, rdr.GetInt32("PaymentTypeID"));
            LoadProperty(PurchaseOrderIDProperty, rdr.GetNullableInt32("PurchaseOrderID"));
            LoadProperty(CreditCardIDProperty, rdr.GetNullableInt32("CreditCardID"));
            // Dates are stored as read; the conversion through ToLocalTime happens in the getters,
            // not here.
            LoadProperty(DeliveredDateProperty, rdr.GetDateTime("DeliveredDate"));
            LoadProperty(ReturnDateProperty, rdr.GetNullableDateTime("ReturnDate"));
            // InvoiceNumber is read with GetNullableString. A null or blank invoice number is one
            // of the two conditions SubletInfoList checks for.
            LoadProperty(InvoiceNumberProperty, rdr.GetNullableString("InvoiceNumber"));
            LoadProperty(VendorNameProperty, rdr.GetString("VendorName"));
            LoadProperty(PurchaseOrderNumberProperty, rdr.GetNullableString("PurchaseOrderNumber"));
            LoadProperty(IsMarkedForPaymentProperty, rdr.GetBoolean("IsMarkedForPayment"));
            LoadProperty(LaborHoursProperty, rdr.GetDecimal("LaborHours"));
            LoadProperty(LaborCostProperty, rdr.GetDecimal("LaborCost"));
            LoadProperty(PartCostProperty, rdr.GetDecimal("PartCost"));
            LoadProperty(OtherCostProperty, rdr.GetDecimal("OtherCost"));
            LoadProperty(SubTotalCostProperty, rdr.GetDecimal("SubTotalCost"));
            LoadProperty(TaxCostProperty, rdr.GetDecimal("TaxCost"));
            LoadProperty(MarkupProperty, rdr.GetDecimal("Markup"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(StatementIDProperty, rdr.GetNullableInt32("StatementID"));
            LoadProperty(PurchaseOrderAccountIDProperty, rdr.GetNullableInt32("PurchaseOrderAccountID"));
            LoadProperty(CreditCardAccountIDProperty, rdr.GetNullableInt32("CreditCardAccountID"));
            LoadProperty(PayableIDProperty, rdr.GetNullableInt32("PayableID"));
            LoadProperty(LastFourDigitsProperty, rdr.GetNullableString("LastFourDigits"));
        }
        #endregion
    }
}
