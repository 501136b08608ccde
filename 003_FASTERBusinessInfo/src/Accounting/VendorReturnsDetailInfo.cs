/*
 * Loads one vendor return detail row as a read-only CSLA business object, looked up by a return
 * type string and a source record ID. GetInfo wraps both keys in the private Criteria class and
 * passes it to DataPortal.Fetch, which calls DataPortal_Fetch. That method runs the
 * Accounting.VendorReturnsDetailGet stored procedure and hands the first row to Fetch. Fetch
 * copies each column into a registered property, treats the text "undefined" and, for some integer
 * columns, the value 0 as absent, negates one credit figure, and builds three display strings from
 * values loaded earlier in the same call. The internal constructor reuses Fetch on a reader the
 * caller has already positioned, and date properties are converted by Function.ToLocalTime on each
 * read rather than when loaded.
 */
using System;
using System.Security;
using FASTER.Application.Common;
using Csla;
using System.Data;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// Serializable so the data portal can move the filled object between tiers. As a ReadOnlyBase
    /// subclass with getter-only public properties, its values are set only by LoadProperty calls
    /// inside this class, nearly all of them in Fetch.
    /// </summary>
    [Serializable]
    public class VendorReturnsDetailInfo : ReadOnlyBase<VendorReturnsDetailInfo>
    {
        #region Criteria
        /// <summary>
        /// Carries the two lookup keys from GetInfo to DataPortal_Fetch. It must stay Serializable
        /// because the data portal may send it across a tier boundary, and its type is what the
        /// data portal matches to choose the DataPortal_Fetch overload below.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            #region private properties
            /// <summary>
            /// The empty-string initializer is always overwritten by the only constructor, so a
            /// null passed for returnType is stored here as null and sent to the stored procedure
            /// that way.
            /// </summary>
            private readonly string _returnType = string.Empty;
            private readonly int _sourceRecordID;
            #endregion

            #region Public Properties

            public string ReturnType
            {
                get { return _returnType; }
            }
            public int SourceRecordID
            {
                get { return _sourceRecordID; }
            }
            #endregion

            /// <summary>
            /// Stores both keys unchanged with no checks, so an empty return type or a zero or
            /// negative ID reaches the stored procedure exactly as given; whether a row comes back
            /// is up to the database.
            /// </summary>
            public Criteria(string returnType, int sourceRecordID)
            {
                _returnType = returnType;
                _sourceRecordID = sourceRecordID;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Registered in the typeof form with an explicit name and a friendly label; the name
        /// string is what CSLA keys the value by, so it should stay equal to the property name,
        /// which the lambda-form registrations further down take from the expression instead.
        /// </summary>
        public static readonly PropertyInfo<string> ReturnTypeProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("ReturnType", "Return Type"));
        public string ReturnType
        {
            get { return GetProperty<string>(ReturnTypeProperty); }
        }

        /// <summary>
        /// Fetch loads this only when the ReturnTypeDesc column is not the text "undefined";
        /// otherwise the property keeps its registered default.
        /// </summary>
        public static readonly PropertyInfo<string> ReturnTypeDescProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("ReturnTypeDesc", "Return Type Description"));
        public string ReturnTypeDesc
        {
            get { return GetProperty<string>(ReturnTypeDescProperty); }
        }

        /// <summary>
        /// Read back from the row's SourceRecordID column rather than copied from Criteria, so it
        /// reflects what the stored procedure returned.
        /// </summary>
        public static readonly PropertyInfo<int> SourceRecordIDProperty = RegisterProperty<int>(typeof(VendorReturnsDetailInfo), new PropertyInfo<int>("SourceRecordID", "Source Record ID"));
        public int SourceRecordID
        {
            get { return GetProperty<int>(SourceRecordIDProperty); }
        }

        /// <summary>
        /// Nullable because Fetch loads it only when the column is not 0. A 0 from the database
        /// therefore leaves it at its null default, while a null from the reader is loaded as null,
        /// so both read as null here.
        /// </summary>
        public static readonly PropertyInfo<int?> DocumentIDProperty = RegisterProperty<int?>(typeof(VendorReturnsDetailInfo), new PropertyInfo<int?>("DocumentID", "Document ID"));
        public int? DocumentID
        {
            get { return GetProperty<int?>(DocumentIDProperty); }
        }

        public static readonly PropertyInfo<int> PartIssueIDProperty = RegisterProperty<int>(typeof(VendorReturnsDetailInfo), new PropertyInfo<int>("PartIssueID", "Part Issue ID"));
        public int PartIssueID
        {
            get { return GetProperty<int>(PartIssueIDProperty); }
        }

        public static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(VendorReturnsDetailInfo), new PropertyInfo<int>("PartID", "Part ID"));
        public int PartID
        {
            get { return GetProperty<int>(PartIDProperty); }
        }

        /// <summary>
        /// Like most text properties in this class, loaded only when its column is not "undefined";
        /// the same check guards PartName and PartDesc.
        /// </summary>
        public static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("PartNumber", "Part Number"));
        public string PartNumber
        {
            get { return GetProperty<string>(PartNumberProperty); }
        }

        public static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("PartName", "Part Name"));
        public string PartName
        {
            get { return GetProperty<string>(PartNameProperty); }
        }

        public static readonly PropertyInfo<string> PartDescProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("PartDesc", "Part Description"));
        public string PartDesc
        {
            get { return GetProperty<string>(PartDescProperty); }
        }

        /// <summary>
        /// The plain vendor fields come from unprefixed columns; the invoice's own vendor fields
        /// further down come from I-prefixed columns and are kept separately.
        /// </summary>
        public static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(VendorReturnsDetailInfo), new PropertyInfo<int>("VendorID", "Vendor ID"));
        public int VendorID
        {
            get { return GetProperty<int>(VendorIDProperty); }
        }

        public static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("VendorName", "Vendor Name"));
        public string VendorName
        {
            get { return GetProperty<string>(VendorNameProperty); }
        }

        public static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("VendorCode", "Vendor Code"));
        public string VendorCode
        {
            get { return GetProperty<string>(VendorCodeProperty); }
        }

        /// <summary>
        /// Filled from the ReturnQty column, so the property and column names differ; renaming
        /// either side means changing the matching call in Fetch.
        /// </summary>
        public static readonly PropertyInfo<decimal> ReturnQuantityProperty = RegisterProperty<decimal>(typeof(VendorReturnsDetailInfo), new PropertyInfo<decimal>("ReturnQuantity", "Return Quantity"));
        public decimal ReturnQuantity
        {
            get { return GetProperty<decimal>(ReturnQuantityProperty); }
        }

        public static readonly PropertyInfo<decimal> UnitPriceProperty = RegisterProperty<decimal>(typeof(VendorReturnsDetailInfo), new PropertyInfo<decimal>("UnitPrice", "Unit Price"));
        public decimal UnitPrice
        {
            get { return GetProperty<decimal>(UnitPriceProperty); }
        }

        /// <summary>
        /// Registered in the lambda form, which takes the property name from the expression rather
        /// than from a string and gives no separate friendly label here.
        /// </summary>
        public static readonly PropertyInfo<decimal> OtherChargesUnitPriceProperty = RegisterProperty<decimal>(c => c.OtherChargesUnitPrice);
        public decimal OtherChargesUnitPrice
        {
            get { return GetProperty<decimal>(OtherChargesUnitPriceProperty); }
        }

        /// <summary>
        /// Holds the negation of the EstCredit column, so its sign is opposite to the stored value;
        /// CreditEstimatedCredit, by contrast, is loaded without negation.
        /// </summary>
        public static readonly PropertyInfo<decimal> EstimatedCreditProperty = RegisterProperty<decimal>(typeof(VendorReturnsDetailInfo), new PropertyInfo<decimal>("EstimatedCredit", "Estimated Credit"));
        public decimal EstimatedCredit
        {
            get { return GetProperty<decimal>(EstimatedCreditProperty); }
        }

        public static readonly PropertyInfo<DateTime> ReturnedDateProperty = RegisterProperty<DateTime>(typeof(VendorReturnsDetailInfo), new PropertyInfo<DateTime>("ReturnedDate", "Returned Date"));
        public DateTime ReturnedDate
        {
            // Every read passes the stored value through Function.ToLocalTime; the loaded value
            // itself is never changed, so the conversion runs on each access rather than once
            // during Fetch.
            get { return Function.ToLocalTime(GetProperty<DateTime>(ReturnedDateProperty)); }
        }

        public static readonly PropertyInfo<DateTime?> ShippedDateProperty = RegisterProperty<DateTime?>(typeof(VendorReturnsDetailInfo), new PropertyInfo<DateTime?>("ShippedDate", "Shipped Date"));
        public DateTime? ShippedDate
        {
            // Uses the DateTime? form of Function.ToLocalTime, so how a missing shipped date is
            // returned is left to that helper; the stored value may be null because Fetch loads it
            // with GetNullableDateTime.
            get { return Function.ToLocalTime(GetProperty<DateTime?>(ShippedDateProperty)); }
        }

        public static readonly PropertyInfo<int> ReturnStatusIDProperty = RegisterProperty<int>(typeof(VendorReturnsDetailInfo), new PropertyInfo<int>("ReturnStatusID", "Return Status ID"));
        public int ReturnStatusID
        {
            get { return GetProperty<int>(ReturnStatusIDProperty); }
        }

        public static readonly PropertyInfo<string> ReturnStatusDescProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("ReturnStatusDesc", "Return Status Description"));
        public string ReturnStatusDesc
        {
            get { return GetProperty<string>(ReturnStatusDescProperty); }
        }

        public static readonly PropertyInfo<int> ReturnReasonIDProperty = RegisterProperty<int>(typeof(VendorReturnsDetailInfo), new PropertyInfo<int>("ReturnReasonID", "Return Reason ID"));
        public int ReturnReasonID
        {
            get { return GetProperty<int>(ReturnReasonIDProperty); }
        }

        public static readonly PropertyInfo<string> ReturnReasonDescProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("ReturnReasonDesc", "Return Reason Description"));
        public string ReturnReasonDesc
        {
            get { return GetProperty<string>(ReturnReasonDescProperty); }
        }

        public static readonly PropertyInfo<int> InvoiceIDProperty = RegisterProperty<int>(typeof(VendorReturnsDetailInfo), new PropertyInfo<int>("InvoiceID", "Invoice ID"));
        public int InvoiceID
        {
            get { return GetProperty<int>(InvoiceIDProperty); }
        }

        /// <summary>
        /// Filled from IInvoiceNumber, one of the I-prefixed columns that Fetch maps onto the
        /// Invoice* properties; the prefix is dropped in the property names.
        /// </summary>
        public static readonly PropertyInfo<string> InvoiceNumberProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("InvoiceNumber", "Invoice Number"));
        public string InvoiceNumber
        {
            get { return GetProperty<string>(InvoiceNumberProperty); }
        }

        public static readonly PropertyInfo<int> InvoiceVendorIDProperty = RegisterProperty<int>(typeof(VendorReturnsDetailInfo), new PropertyInfo<int>("InvoiceVendorID", "Invoice Vendor ID"));
        public int InvoiceVendorID
        {
            get { return GetProperty<int>(InvoiceVendorIDProperty); }
        }

        public static readonly PropertyInfo<string> InvoiceVendorNameProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("InvoiceVendorName", "Invoice Vendor Name"));
        public string InvoiceVendorName
        {
            get { return GetProperty<string>(InvoiceVendorNameProperty); }
        }

        public static readonly PropertyInfo<string> InvoiceVendorCodeProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("InvoiceVendorCode", "Invoice Vendor Code"));
        public string InvoiceVendorCode
        {
            get { return GetProperty<string>(InvoiceVendorCodeProperty); }
        }

        /// <summary>
        /// Loaded straight from ICreditCardID as a non-nullable int, so a null column depends on
        /// how the reader's GetInt32 treats it.
        /// </summary>
        public static readonly PropertyInfo<int> InvoiceCreditCardIDProperty = RegisterProperty<int>(typeof(VendorReturnsDetailInfo), new PropertyInfo<int>("InvoiceCreditCardID", "Invoice Credit Card ID"));
        public int InvoiceCreditCardID
        {
            get { return GetProperty<int>(InvoiceCreditCardIDProperty); }
        }

        public static readonly PropertyInfo<string> InvoiceCardHolderNameProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("InvoiceCardHolderName", "Invoice Card Holder Name"));
        public string InvoiceCardHolderName
        {
            get { return GetProperty<string>(InvoiceCardHolderNameProperty); }
        }

        /// <summary>
        /// Lambda-registered and loaded from ILastFourDigits without the "undefined" check the
        /// neighbouring text properties get, so whatever text the row holds is stored.
        /// </summary>
        public static readonly PropertyInfo<string> InvoiceLastFourDigitsProperty = RegisterProperty<string>(c => c.InvoiceLastFourDigits);
        public string InvoiceLastFourDigits
        {
            get { return GetProperty(InvoiceLastFourDigitsProperty); }
        }

        public static readonly PropertyInfo<int> InvoicePurchaseOrderIDProperty = RegisterProperty<int>(typeof(VendorReturnsDetailInfo), new PropertyInfo<int>("InvoicePurchaseOrderID", "Invoice Purchase Order ID"));
        public int InvoicePurchaseOrderID
        {
            get { return GetProperty<int>(InvoicePurchaseOrderIDProperty); }
        }

        public static readonly PropertyInfo<string> InvoicePurchaseOrderNumberProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("InvoicePurchaseOrderNumber", "Invoice Purchase Order Number"));
        public string InvoicePurchaseOrderNumber
        {
            get { return GetProperty<string>(InvoicePurchaseOrderNumberProperty); }
        }

        public static readonly PropertyInfo<int> InvoiceOrderReceiveStatusIDProperty = RegisterProperty<int>(typeof(VendorReturnsDetailInfo), new PropertyInfo<int>("InvoiceOrderReceiveStatusID", "Invoice Order Receive Status ID"));
        public int InvoiceOrderReceiveStatusID
        {
            get { return GetProperty<int>(InvoiceOrderReceiveStatusIDProperty); }
        }

        public static readonly PropertyInfo<string> InvoiceOrderReceiveStatusProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("InvoiceOrderReceiveStatus", "Invoice Order Receive Status"));
        public string InvoiceOrderReceiveStatus
        {
            get { return GetProperty<string>(InvoiceOrderReceiveStatusProperty); }
        }

        public static readonly PropertyInfo<DateTime> InvoiceDateProperty = RegisterProperty<DateTime>(typeof(VendorReturnsDetailInfo), new PropertyInfo<DateTime>("InvoiceDate", "Invoice Date"));
        public DateTime InvoiceDate
        {
            // Same read-time conversion as ReturnedDate, applied to the invoice date loaded from
            // IInvoiceDate.
            get { return Function.ToLocalTime(GetProperty<DateTime>(InvoiceDateProperty)); }
        }

        public static readonly PropertyInfo<DateTime> InvoiceReceiveDateProperty = RegisterProperty<DateTime>(typeof(VendorReturnsDetailInfo), new PropertyInfo<DateTime>("InvoiceReceiveDate", "Invoice Receive Date"));
        public DateTime InvoiceReceiveDate
        {
            // Converted on each read like the other dates; loaded from the IReceiveDate column.
            get { return Function.ToLocalTime(GetProperty<DateTime>(InvoiceReceiveDateProperty)); }
        }

        public static readonly PropertyInfo<decimal> InvoiceTotalAmountProperty = RegisterProperty<decimal>(typeof(VendorReturnsDetailInfo), new PropertyInfo<decimal>("InvoiceTotalAmount", "Invoice Total Amount"));
        public decimal InvoiceTotalAmount
        {
            get { return GetProperty<decimal>(InvoiceTotalAmountProperty); }
        }

        public static readonly PropertyInfo<string> InvoicePurchaseOrderTypeProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("InvoicePurchaseOrderType", "Invoice Purchase Order Type"));
        public string InvoicePurchaseOrderType
        {
            get { return GetProperty<string>(InvoicePurchaseOrderTypeProperty); }
        }

        /// <summary>
        /// Unlike DocumentID, this nullable ID is loaded directly with no 0 check, so a 0 from the
        /// database is kept as 0 rather than turned into null.
        /// </summary>
        public static readonly PropertyInfo<int?> VendorPartIDProperty = RegisterProperty<int?>(typeof(VendorReturnsDetailInfo), new PropertyInfo<int?>("VendorPartID", "Vendor Part ID"));
        public int? VendorPartID
        {
            get { return GetProperty<int?>(VendorPartIDProperty); }
        }

        public static readonly PropertyInfo<string> VendorPartNumberProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("VendorPartNumber", "Vendor Part Number"));
        public string VendorPartNumber
        {
            get { return GetProperty<string>(VendorPartNumberProperty); }
        }

        /// <summary>
        /// Loaded unconditionally, so it is always available to StoreroomEx, which falls back to
        /// this value alone when the description is "undefined".
        /// </summary>
        public static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("Storeroom", "Storeroom"));
        public string Storeroom
        {
            get { return GetProperty<string>(StoreroomProperty); }
        }

        public static readonly PropertyInfo<string> StoreroomDescProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("StoreroomDesc", "Storeroom Description"));
        public string StoreroomDesc
        {
            get { return GetProperty<string>(StoreroomDescProperty); }
        }

        /// <summary>
        /// Loaded with GetNullableString and no "undefined" check, so it may hold null.
        /// </summary>
        public static readonly PropertyInfo<string> RmaNumberProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("RmaNumber", "Rma Number"));
        public string RmaNumber
        {
            get { return GetProperty<string>(RmaNumberProperty); }
        }

        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(VendorReturnsDetailInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public DateTime CreatedDate
        {
            // Converted through Function.ToLocalTime on each read, as with every DateTime property
            // in this class.
            get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
        }

        public static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(VendorReturnsDetailInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
        }

        public static readonly PropertyInfo<string> CreatedUserNameProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("CreatedUserName", "Created User Name"));
        public string CreatedUserName
        {
            get { return GetProperty<string>(CreatedUserNameProperty); }
        }

        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(VendorReturnsDetailInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate
        {
            // Converted on each read like CreatedDate.
            get { return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty)); }
        }

        public static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(VendorReturnsDetailInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        public int ModifiedUserID
        {
            get { return GetProperty<int>(ModifiedUserIDProperty); }
        }

        public static readonly PropertyInfo<string> ModifiedUserNameProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("ModifiedUserName", "Modified User Name"));
        public string ModifiedUserName
        {
            get { return GetProperty<string>(ModifiedUserNameProperty); }
        }

        /// <summary>
        /// Credit fields are filled from C-prefixed columns; CreditID itself is a plain int and
        /// always loaded.
        /// </summary>
        public static readonly PropertyInfo<int> CreditIDProperty = RegisterProperty<int>(typeof(VendorReturnsDetailInfo), new PropertyInfo<int>("CreditID", "Credit ID"));
        public int CreditID
        {
            get { return GetProperty<int>(CreditIDProperty); }
        }

        /// <summary>
        /// Loaded only when the column is not 0, the same rule as DocumentID, so 0 and null both
        /// read as null; CreditCardAccountID and CreditAllowanceBudgetID follow the same rule.
        /// </summary>
        public static readonly PropertyInfo<int?> CreditPurchaseOrderAccountIDProperty = RegisterProperty<int?>(typeof(VendorReturnsDetailInfo), new PropertyInfo<int?>("CreditPurchaseOrderAccountID", "Credit Purchase Order Account ID"));
        public int? CreditPurchaseOrderAccountID
        {
            get { return GetProperty<int?>(CreditPurchaseOrderAccountIDProperty); }
        }

        public static readonly PropertyInfo<int?> CreditCardAccountIDProperty = RegisterProperty<int?>(typeof(VendorReturnsDetailInfo), new PropertyInfo<int?>("CreditCardAccountID", "Credit Card Account ID"));
        public int? CreditCardAccountID
        {
            get { return GetProperty<int?>(CreditCardAccountIDProperty); }
        }

        public static readonly PropertyInfo<int?> CreditAllowanceBudgetIDProperty = RegisterProperty<int?>(typeof(VendorReturnsDetailInfo), new PropertyInfo<int?>("CreditAllowanceBudgetID", "Credit Allowance Budget ID"));
        public int? CreditAllowanceBudgetID
        {
            get { return GetProperty<int?>(CreditAllowanceBudgetIDProperty); }
        }

        public static readonly PropertyInfo<int> CreditAccountIDProperty = RegisterProperty<int>(typeof(VendorReturnsDetailInfo), new PropertyInfo<int>("CreditAccountID", "Credit Account ID"));
        public int CreditAccountID
        {
            get { return GetProperty<int>(CreditAccountIDProperty); }
        }

        public static readonly PropertyInfo<string> CreditAccountNumberProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("CreditAccountNumber", "Credit Account Number"));
        public string CreditAccountNumber
        {
            get { return GetProperty<string>(CreditAccountNumberProperty); }
        }

        public static readonly PropertyInfo<int> CreditAllowanceAccountIDProperty = RegisterProperty<int>(typeof(VendorReturnsDetailInfo), new PropertyInfo<int>("CreditAllowanceAccountID", "Credit Allowance Account ID"));
        public int CreditAllowanceAccountID
        {
            get { return GetProperty<int>(CreditAllowanceAccountIDProperty); }
        }

        public static readonly PropertyInfo<string> CreditAllowanceAccountNumberProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("CreditAllowanceAccountNumber", "Credit Allowance Account Number"));
        public string CreditAllowanceAccountNumber
        {
            get { return GetProperty<string>(CreditAllowanceAccountNumberProperty); }
        }

        /// <summary>
        /// Loaded as-is from CEstimatedCredit, so for the same figure its sign can differ from
        /// EstimatedCredit, which is negated on load.
        /// </summary>
        public static readonly PropertyInfo<decimal> CreditEstimatedCreditProperty = RegisterProperty<decimal>(typeof(VendorReturnsDetailInfo), new PropertyInfo<decimal>("CreditEstimatedCredit", "Credit Estimated Credit"));
        public decimal CreditEstimatedCredit
        {
            get { return GetProperty<decimal>(CreditEstimatedCreditProperty); }
        }

        public static readonly PropertyInfo<decimal> CreditActualInvoiceProperty = RegisterProperty<decimal>(typeof(VendorReturnsDetailInfo), new PropertyInfo<decimal>("CreditActualInvoice", "Credit Actual Invoice"));
        public decimal CreditActualInvoice
        {
            get { return GetProperty<decimal>(CreditActualInvoiceProperty); }
        }

        public static readonly PropertyInfo<decimal> CreditInventoryAllowanceProperty = RegisterProperty<decimal>(typeof(VendorReturnsDetailInfo), new PropertyInfo<decimal>("CreditInventoryAllowance", "Credit Inventory Allowance"));
        public decimal CreditInventoryAllowance
        {
            get { return GetProperty<decimal>(CreditInventoryAllowanceProperty); }
        }

        public static readonly PropertyInfo<decimal> CreditPartProperty = RegisterProperty<decimal>(typeof(VendorReturnsDetailInfo), new PropertyInfo<decimal>("CreditPart", "Credit Part"));
        public decimal CreditPart
        {
            get { return GetProperty<decimal>(CreditPartProperty); }
        }

        public static readonly PropertyInfo<decimal> CreditCoreProperty = RegisterProperty<decimal>(typeof(VendorReturnsDetailInfo), new PropertyInfo<decimal>("CreditCore", "Credit Core"));
        public decimal CreditCore
        {
            get { return GetProperty<decimal>(CreditCoreProperty); }
        }

        public static readonly PropertyInfo<decimal> CreditTaxProperty = RegisterProperty<decimal>(typeof(VendorReturnsDetailInfo), new PropertyInfo<decimal>("CreditTax", "Credit Tax"));
        public decimal CreditTax
        {
            get { return GetProperty<decimal>(CreditTaxProperty); }
        }

        public static readonly PropertyInfo<decimal> CreditOtherProperty = RegisterProperty<decimal>(typeof(VendorReturnsDetailInfo), new PropertyInfo<decimal>("CreditOther", "Credit Other"));
        public decimal CreditOther
        {
            get { return GetProperty<decimal>(CreditOtherProperty); }
        }

        public static readonly PropertyInfo<decimal> CreditShippingProperty = RegisterProperty<decimal>(typeof(VendorReturnsDetailInfo), new PropertyInfo<decimal>("CreditShipping", "Credit Shipping"));
        public decimal CreditShipping
        {
            get { return GetProperty<decimal>(CreditShippingProperty); }
        }

        /// <summary>
        /// Loaded with GetNullableString and no "undefined" check, so it may be null.
        /// </summary>
        public static readonly PropertyInfo<string> CreditCommentProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("CreditComment", "Credit Comment"));
        public string CreditComment
        {
            get { return GetProperty<string>(CreditCommentProperty); }
        }

        public static readonly PropertyInfo<string> CreditPurchaseOrderAccountNumberProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("CreditPurchaseOrderAccountNumber", "Credit Purchase Order Account Number"));
        public string CreditPurchaseOrderAccountNumber
        {
            get { return GetProperty<string>(CreditPurchaseOrderAccountNumberProperty); }
        }

        public static readonly PropertyInfo<string> CreditCardAccountNumberProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("CreditCardAccountNumber", "Credit Card Account Number"));
        public string CreditCardAccountNumber
        {
            get { return GetProperty<string>(CreditCardAccountNumberProperty); }
        }

        /// <summary>
        /// Kept as text and loaded unconditionally; nothing in this class interprets it.
        /// </summary>
        public static readonly PropertyInfo<string> VersionProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("Version", "Version"));
        public string Version
        {
            get { return GetProperty<string>(VersionProperty); }
        }

        /// <summary>
        /// Never read from a single column: Fetch builds it as "name [code]", for example "Alpha
        /// [A1]", and only when both VendorName and VendorCode were defined; otherwise it keeps its
        /// default.
        /// </summary>
        public static readonly PropertyInfo<string> VendorExProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("VendorEx", "Vendor Extended"));
        public string VendorEx
        {
            get { return GetProperty<string>(VendorExProperty); }
        }

        /// <summary>
        /// Built by Fetch as "name, description", for example "Bolt, M6 steel", or as the part name
        /// alone when PartDesc is "undefined".
        /// </summary>
        public static readonly PropertyInfo<string> PartExProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("PartEx", "Part Extended"));
        public string PartEx
        {
            get { return GetProperty<string>(PartExProperty); }
        }

        /// <summary>
        /// Built by Fetch as "description [storeroom]", for example "Main Shop [S01]", or as the
        /// plain Storeroom value when StoreroomDesc is "undefined".
        /// </summary>
        public static readonly PropertyInfo<string> StoreroomExProperty = RegisterProperty<string>(typeof(VendorReturnsDetailInfo), new PropertyInfo<string>("StoreroomEx", "Storeroom Extended"));
        public string StoreroomEx
        {
            get { return GetProperty<string>(StoreroomExProperty); }
        }

        /// <summary>
        /// Lambda-registered and loaded with GetNullableInt32 without any 0 check, so a 0 from the
        /// row stays 0.
        /// </summary>
        public static readonly PropertyInfo<int?> RCOtherChargeIDProperty = RegisterProperty<int?>(c => c.RCOtherChargeID);
        public int? RCOtherChargeID
        {
            get { return GetProperty<int?>(RCOtherChargeIDProperty); }
        }

        /// <summary>
        /// Loaded with GetNullableString, so it may be null.
        /// </summary>
        public static readonly PropertyInfo<string> RCOtherChargeTypeProperty = RegisterProperty<string>(c => c.RCOtherChargeType);
        public string RCOtherChargeType
        {
            get { return GetProperty<string>(RCOtherChargeTypeProperty); }
        }
        #endregion

        #region Read Only Properties
        /// <summary>
        /// These four properties differ from those above only in having private setters that call
        /// LoadProperty, letting Fetch assign them like fields while outside code can still only
        /// read them.
        /// </summary>
        public static readonly PropertyInfo<decimal> ShippingProperty = RegisterProperty<decimal>(c => c.Shipping);
                public decimal Shipping
                {
                    get { return GetProperty<decimal>(ShippingProperty); }
                    // LoadProperty stores the value without CSLA's authorization and rule checks,
                    // which is what a read-only object being filled needs.
                    private set { LoadProperty(ShippingProperty, value); }
                }
                
        public static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(c => c.TaxCost);
                public decimal TaxCost
                {
                    get { return GetProperty<decimal>(TaxCostProperty); }
                    private set { LoadProperty(TaxCostProperty, value); }
                }
                
        public static readonly PropertyInfo<decimal> OtherChargesTaxCostProperty = RegisterProperty<decimal>(c => c.OtherChargesTaxCost);
                public decimal OtherChargesTaxCost
                {
                    get { return GetProperty<decimal>(OtherChargesTaxCostProperty); }
                    private set { LoadProperty(OtherChargesTaxCostProperty, value); }
                }
                
        public static readonly PropertyInfo<decimal> ReturnedToInventoryQtyProperty = RegisterProperty<decimal>(c => c.ReturnedToInventoryQty);
                public decimal ReturnedToInventoryQty
                {
                    get { return GetProperty<decimal>(ReturnedToInventoryQtyProperty); }
                    private set { LoadProperty(ReturnedToInventoryQtyProperty, value); }
                }
                
        #endregion

        #region Constructors & Factory Methods
        /// <summary>
        /// Private so outside code cannot build an empty instance; the data portal still creates
        /// one through reflection when GetInfo calls DataPortal.Fetch.
        /// </summary>
        private VendorReturnsDetailInfo() { }

        /// <summary>
        /// Fills the object from the reader's current row without calling Read, so the caller must
        /// already have advanced the reader onto a row and remains responsible for disposing it.
        /// </summary>
        internal VendorReturnsDetailInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Returns true for every caller, so GetInfo always goes on to the data portal.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Wraps the keys in Criteria and lets DataPortal.Fetch create the instance and run
        /// DataPortal_Fetch on it; if the stored procedure returns no row, DataPortal_Fetch throws
        /// instead of returning an empty object.
        /// </summary>
        public static VendorReturnsDetailInfo GetInfo(string returnType, int sourceRecordID)
        {
            if (CanGetObject())
                return DataPortal.Fetch<VendorReturnsDetailInfo>(new Criteria(returnType, sourceRecordID));
            // The message is taken from ExceptionResources with the class name substituted into
            // its format string.
            throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorReturnsDetailInfo"));
        }
        #endregion

        #region DataPortal methods
        /// <summary>
        /// Handles fetching from database and instantiating the object
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            // The two using statements share one block, so the command is disposed before the
            // connection manager that created it, whether Fetch returns normally or throws.
            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "Accounting.VendorReturnsDetailGet"))
            {
                // Parameter names must match those the stored procedure declares; the values are
                // passed exactly as held in Criteria.
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_ReturnType", criteria.ReturnType));
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_SourceRecordID", criteria.SourceRecordID));

                // Wrapping the raw reader gives Fetch the name-based and GetNullable* getters it
                // uses throughout.
                using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    // Only the first row is read; any further rows in the result are ignored.
                    if (dr.Read())
                    {
                        Fetch(dr);
                        // Returning here keeps the throw below from running after a successful
                        // load.
                        return;
                    }
                    // Reached only when the result set has no rows; the half-built object is
                    // passed to the exception along with the resource message.
                    throw new DataPortalException(ExceptionResources.VendorReturnsDetailInfoGet, this);
                }
            }
        }

        /// <summary>
        /// Private method that sets the object's properties
        /// </summary>
        /// <param name="dr"></param>
        private void Fetch(NullableDataReader dr)
        {
            // Columns are read by name, so their order in the result set does not matter, but the
            // order of these calls does: the display strings built near the end read properties
            // loaded earlier in this method.
            LoadProperty(ReturnTypeProperty, dr.GetString("ReturnType"));
            // The text "undefined" marks an absent value: the property is then not loaded and
            // keeps its default instead of showing that word. The comparison is ordinal and
            // case-sensitive, so "Undefined" would be stored.
            if (!dr.GetString("ReturnTypeDesc").Equals("undefined"))
            {
                LoadProperty(ReturnTypeDescProperty, dr.GetString("ReturnTypeDesc"));
            }
            LoadProperty(SourceRecordIDProperty, dr.GetInt32("SourceRecordID"));
            // For an int? result, null != 0 is true, so a null column is loaded as null, while 0
            // skips the load; for example 0 leaves the property null and 17 loads 17.
            if (dr.GetNullableInt32("DocumentID") != 0)
            {
                LoadProperty(DocumentIDProperty, dr.GetNullableInt32("DocumentID"));
            }
            LoadProperty(PartIssueIDProperty, dr.GetInt32("PartIssueID"));
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            if (!dr.GetString("PartNumber").Equals("undefined"))
            {
                LoadProperty(PartNumberProperty, dr.GetString("PartNumber"));
            }
            if (!dr.GetString("PartName").Equals("undefined"))
            {
                LoadProperty(PartNameProperty, dr.GetString("PartName"));
            }
            if (!dr.GetString("PartDesc").Equals("undefined"))
            {
                LoadProperty(PartDescProperty, dr.GetString("PartDesc"));
            }
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            if (!dr.GetString("VendorName").Equals("undefined"))
            {
                LoadProperty(VendorNameProperty, dr.GetString("VendorName"));
            }
            if (!dr.GetString("VendorCode").Equals("undefined"))
            {
                LoadProperty(VendorCodeProperty, dr.GetString("VendorCode"));
            }
            // The column is ReturnQty while the property is ReturnQuantity.
            LoadProperty(ReturnQuantityProperty, dr.GetDecimal("ReturnQty"));
            LoadProperty(UnitPriceProperty, dr.GetDecimal("UnitPrice"));
            // OtherChargesUnitPrice and the four values set at the end are loaded without any sign
            // change, unlike EstCredit on the next line.
            LoadProperty(OtherChargesUnitPriceProperty, dr.GetDecimal("OtherChargesUnitPrice"));
            // The sign is flipped by negating the database value, so a negative database value,
            // such as -5, becomes 5.
            LoadProperty(EstimatedCreditProperty, -dr.GetDecimal("EstCredit"));
            LoadProperty(ReturnedDateProperty, dr.GetDateTime("ReturnedDate"));
            // Uses the nullable getter, so a missing shipped date is stored as null rather than
            // failing the load.
            LoadProperty(ShippedDateProperty, dr.GetNullableDateTime("ShippedDate"));
            LoadProperty(ReturnStatusIDProperty, dr.GetInt32("ReturnStatusID"));
            if (!dr.GetString("ReturnStatusDesc").Equals("undefined"))
            {
                LoadProperty(ReturnStatusDescProperty, dr.GetString("ReturnStatusDesc"));
            }
            LoadProperty(ReturnReasonIDProperty, dr.GetInt32("ReturnReasonID"));
            // This description has no "undefined" check, so that text would be stored as is.
            LoadProperty(ReturnReasonDescProperty, dr.GetString("ReturnReasonDesc"));
            LoadProperty(InvoiceIDProperty, dr.GetInt32("InvoiceID"));
            // From here the I-prefixed columns describe the linked invoice and fill the Invoice*
            // properties, each text one guarded by the same "undefined" check.
            if (!dr.GetString("IInvoiceNumber").Equals("undefined"))
            {
                LoadProperty(InvoiceNumberProperty, dr.GetString("IInvoiceNumber"));
            }
            LoadProperty(InvoiceVendorIDProperty, dr.GetInt32("IVendorID"));
            if (!dr.GetString("IVendorName").Equals("undefined"))
            {
                LoadProperty(InvoiceVendorNameProperty, dr.GetString("IVendorName"));
            }
            if (!dr.GetString("IVendorCode").Equals("undefined"))
            {
                LoadProperty(InvoiceVendorCodeProperty, dr.GetString("IVendorCode"));
            }
            LoadProperty(InvoiceCreditCardIDProperty, dr.GetInt32("ICreditCardID"));
            if (!dr.GetString("ICardHolderName").Equals("undefined"))
            {
                LoadProperty(InvoiceCardHolderNameProperty, dr.GetString("ICardHolderName"));
            }
            // No "undefined" check on this column, unlike the other invoice text fields.
            LoadProperty(InvoiceLastFourDigitsProperty, dr.GetString("ILastFourDigits"));
            LoadProperty(InvoicePurchaseOrderIDProperty, dr.GetInt32("IPurchaseOrderID"));
            if (!dr.GetString("IPurchaseOrderNumber").Equals("undefined"))
            {
                LoadProperty(InvoicePurchaseOrderNumberProperty, dr.GetString("IPurchaseOrderNumber"));
            }
            LoadProperty(InvoiceOrderReceiveStatusIDProperty, dr.GetInt32("IOrderReceiveStatusID"));
            if (!dr.GetString("IOrderReceiveStatus").Equals("undefined"))
            {
                LoadProperty(InvoiceOrderReceiveStatusProperty, dr.GetString("IOrderReceiveStatus"));
            }
            // Invoice dates are loaded as stored; the local-time conversion happens later in the
            // getters.
            LoadProperty(InvoiceDateProperty, dr.GetDateTime("IInvoiceDate"));
            LoadProperty(InvoiceReceiveDateProperty, dr.GetDateTime("IReceiveDate"));
            LoadProperty(InvoiceTotalAmountProperty, dr.GetDecimal("ITotalAmount"));
            if (!dr.GetString("IPOType").Equals("undefined"))
            {
                LoadProperty(InvoicePurchaseOrderTypeProperty, dr.GetString("IPOType"));
            }
            // No 0 check here, unlike DocumentID, so a 0 is stored as 0.
            LoadProperty(VendorPartIDProperty, dr.GetNullableInt32("VendorPartID"));
            if (!dr.GetString("VendorPartNumber").Equals("undefined"))
            {
                LoadProperty(VendorPartNumberProperty, dr.GetString("VendorPartNumber"));
            }
            // Loaded unconditionally so StoreroomEx always has a fallback value.
            LoadProperty(StoreroomProperty, dr.GetString("Storeroom"));
            if (!dr.GetString("StoreroomDesc").Equals("undefined"))
            {
                LoadProperty(StoreroomDescProperty, dr.GetString("StoreroomDesc"));
            }
            // Nullable text with no "undefined" check, so null is possible.
            LoadProperty(RmaNumberProperty, dr.GetNullableString("RmaNumber"));
            // Audit dates are stored as returned and converted only when read through their
            // getters.
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            if (!dr.GetString("CreatedUserName").Equals("undefined"))
            {
                LoadProperty(CreatedUserNameProperty, dr.GetString("CreatedUserName"));
            }
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            if (!dr.GetString("ModifiedUserName").Equals("undefined"))
            {
                LoadProperty(ModifiedUserNameProperty, dr.GetString("ModifiedUserName"));
            }
            // The C-prefixed columns fill the Credit* properties from here on.
            LoadProperty(CreditIDProperty, dr.GetInt32("CreditID"));
            // The three credit account IDs use the same 0-means-absent rule as DocumentID, so each
            // ends up null for both 0 and null columns.
            if (dr.GetNullableInt32("CPurchaseOrderAccountID") != 0)
            {
                LoadProperty(CreditPurchaseOrderAccountIDProperty, dr.GetNullableInt32("CPurchaseOrderAccountID"));
            }
            if (dr.GetNullableInt32("CCreditCardAccountID") != 0)
            {
                LoadProperty(CreditCardAccountIDProperty, dr.GetNullableInt32("CCreditCardAccountID"));
            }
            if (dr.GetNullableInt32("CAllowanceBudgetID") != 0)
            {
                LoadProperty(CreditAllowanceBudgetIDProperty, dr.GetNullableInt32("CAllowanceBudgetID"));
            }
            LoadProperty(CreditAccountIDProperty, dr.GetInt32("CAccountID"));
            if (!dr.GetString("CAccountNumber").Equals("undefined"))
            {
                LoadProperty(CreditAccountNumberProperty, dr.GetString("CAccountNumber"));
            }
            // The allowance account ID is a plain int and always loaded, while its number text is
            // guarded by the "undefined" check.
            LoadProperty(CreditAllowanceAccountIDProperty, dr.GetInt32("CAllowanceAccountID"));
            if (!dr.GetString("CAllowanceAccountNumber").Equals("undefined"))
            {
                LoadProperty(CreditAllowanceAccountNumberProperty, dr.GetString("CAllowanceAccountNumber"));
            }
            // Not negated, so this keeps the sign stored in the database.
            LoadProperty(CreditEstimatedCreditProperty, dr.GetDecimal("CEstimatedCredit"));
            LoadProperty(CreditActualInvoiceProperty, dr.GetDecimal("CActualInvoice"));
            LoadProperty(CreditInventoryAllowanceProperty, dr.GetDecimal("CInventoryAllowance"));
            LoadProperty(CreditPartProperty, dr.GetDecimal("CPart"));
            LoadProperty(CreditCoreProperty, dr.GetDecimal("CCore"));
            LoadProperty(CreditTaxProperty, dr.GetDecimal("CTax"));
            LoadProperty(CreditOtherProperty, dr.GetDecimal("COther"));
            LoadProperty(CreditShippingProperty, dr.GetDecimal("CShipping"));
            // Nullable text with no "undefined" check.
            LoadProperty(CreditCommentProperty, dr.GetNullableString("CComment"));
            if (!dr.GetString("CPurchaseOrderAccountNumber").Equals("undefined"))
            {
                LoadProperty(CreditPurchaseOrderAccountNumberProperty, dr.GetString("CPurchaseOrderAccountNumber"));
            }
            if (!dr.GetString("CCreditCardAccountNumber").Equals("undefined"))
            {
                LoadProperty(CreditCardAccountNumberProperty, dr.GetString("CCreditCardAccountNumber"));
            }
            LoadProperty(VersionProperty, dr.GetString("Version"));
            // Tests the columns rather than the properties, so VendorEx is built only when both
            // VendorName and VendorCode were loaded above; for example "Alpha" and "A1" give
            // "Alpha [A1]". If either column is "undefined", VendorEx keeps its default.
            if (!dr.GetString("VendorName").Equals("undefined") && !dr.GetString("VendorCode").Equals("undefined"))
            {
                LoadProperty(VendorExProperty, string.Format("{0} [{1}]", ReadProperty(VendorNameProperty), ReadProperty(VendorCodeProperty)));
            }
            // With a description, for example "Bolt" and "M6 steel", PartEx becomes "Bolt, M6
            // steel". Without one it is the part name alone, which is itself the default if
            // PartName was "undefined".
            if (!dr.GetString("PartDesc").Equals("undefined"))
            {
                LoadProperty(PartExProperty, string.Format("{0}, {1}", ReadProperty(PartNameProperty), ReadProperty(PartDescProperty)));
            }
            else
            {
        		LoadProperty(PartExProperty, ReadProperty(PartNameProperty));		
            }
            
            if (!dr.GetString("StoreroomDesc").Equals("undefined"))
            {
                // Loads StoreroomDesc with the same value it received above, so the format on the
                // next line reads the row's description.
                LoadProperty(StoreroomDescProperty, dr.GetString("StoreroomDesc"));
                // The description comes first and the storeroom code goes in brackets, for example
                // "Main Shop [S01]".
                LoadProperty(StoreroomExProperty, string.Format("{0} [{1}]", ReadProperty(StoreroomDescProperty), ReadProperty(StoreroomProperty)));
            }
            else
            {
                // Without a description the plain Storeroom value, loaded unconditionally above,
                // is used.
                LoadProperty(StoreroomExProperty, ReadProperty(StoreroomProperty));
            }
            // Both values use nullable getters with no 0 or "undefined" checks.
            LoadProperty(RCOtherChargeIDProperty, dr.GetNullableInt32("RCOtherChargeID"));
            LoadProperty(RCOtherChargeTypeProperty, dr.GetNullableString("RCOtherChargeType"));
            // These four values go through the private setters rather than LoadProperty directly;
            // the effect is the same, since each setter calls LoadProperty.
            Shipping = dr.GetDecimal("Shipping");
            TaxCost = dr.GetDecimal("TaxCost");
            OtherChargesTaxCost = dr.GetDecimal("OtherChargesTaxCost");
            ReturnedToInventoryQty = dr.GetDecimal("ReturnedToInventoryQty");
        }
        #endregion
    }
}
