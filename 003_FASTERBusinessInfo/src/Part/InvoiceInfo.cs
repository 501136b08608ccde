/*
 * Loads one invoice row from the Inventory.InvoiceGet stored procedure into a read-only CSLA
 * object that exposes the invoice, vendor, payment-term and card columns. Three static factories
 * pass different criteria (an int ID, a Criteria object, or a WebServiceCriteria) to
 * DataPortal.Fetch, which dispatches to the matching DataPortal_Fetch overload. Two of those
 * overloads fill every property through Fetch; the web-service overload fills only two IDs.
 * Packing slips are loaded lazily on first access, using the loaded InvoiceID. Nested command
 * objects run separate queries for a received total and for looking up an existing invoice number,
 * returning 0 when the procedure returns no row.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Core;
using Csla.Rules;
using Csla.Data;
using Csla.Rules.CommonRules;
using Csla.Serialization;
using System.Linq.Expressions;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// Every property has only a getter, and values enter only through LoadProperty during a fetch.
    /// The private parameterless constructor means callers obtain instances through the static
    /// factories or the internal reader constructor.
    /// </summary>
    [Serializable]
    public class InvoiceInfo : ReadOnlyBase<InvoiceInfo>
    {
        /// <summary>
        /// InvoiceID is loaded only by Fetch, and PackingSlipList reads it to load its children. An
        /// object built by the web-service path therefore keeps the default 0 here.
        /// </summary>
        private static readonly PropertyInfo<int> InvoiceIDProperty = RegisterProperty<int>(typeof(InvoiceInfo), new PropertyInfo<int>("InvoiceID", "InvoiceID"));
        public int InvoiceID
        {
            get { return GetProperty(InvoiceIDProperty); }
        }

        private static readonly Csla.PropertyInfo<string> InvoiceNumberProperty = RegisterProperty<string>(typeof(InvoiceInfo), new Csla.PropertyInfo<string>("InvoiceNumber", "InvoiceNumber"));
        public string InvoiceNumber
        {
            get { return GetProperty(InvoiceNumberProperty); }
        }

        private static readonly Csla.PropertyInfo<int> OrderReceiveStatusIDProperty = RegisterProperty<int>(typeof(InvoiceInfo), new Csla.PropertyInfo<int>("OrderReceiveStatusID", "OrderReceiveStatusID"));
        public int OrderReceiveStatusID
        {
            get { return GetProperty(OrderReceiveStatusIDProperty); }
        }

        private static readonly Csla.PropertyInfo<string> OrderReceiveStatusProperty = RegisterProperty<string>(typeof(InvoiceInfo), new Csla.PropertyInfo<string>("OrderReceiveStatus", "OrderReceiveStatus"));
        public string OrderReceiveStatus
        {
            get { return GetProperty(OrderReceiveStatusProperty); }
        }

        /// <summary>
        /// TotalAmount is nullable, so a database null arrives as null rather than 0. Callers that
        /// add totals must handle the null case themselves.
        /// </summary>
        private static readonly Csla.PropertyInfo<decimal?> TotalAmountProperty = RegisterProperty<decimal?>(typeof(InvoiceInfo), new Csla.PropertyInfo<decimal?>("TotalAmount", "TotalAmount"));
        public decimal? TotalAmount
        {
            get { return GetProperty(TotalAmountProperty); }
        }

        private static readonly Csla.PropertyInfo<int?> PaymentTermIDProperty = RegisterProperty<int?>(typeof(InvoiceInfo), new Csla.PropertyInfo<int?>("PaymentTermID", "PaymentTermID"));
        public int? PaymentTermID
        {
            get { return GetProperty(PaymentTermIDProperty); }
        }

        private static readonly Csla.PropertyInfo<string> PaymentTermProperty = RegisterProperty<string>(typeof(InvoiceInfo), new Csla.PropertyInfo<string>("PaymentTerm", "PaymentTerm"));
        public string PaymentTerm
        {
            get { return GetProperty(PaymentTermProperty); }
        }

        private static readonly Csla.PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(InvoiceInfo), new Csla.PropertyInfo<int>("VendorID", "VendorID"));
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }

        private static readonly Csla.PropertyInfo<int?> PurchaseOrderIDProperty = RegisterProperty<int?>(typeof(InvoiceInfo), new Csla.PropertyInfo<int?>("PurchaseOrderID", "PurchaseOrderID"));
        public int? PurchaseOrderID
        {
            get { return GetProperty(PurchaseOrderIDProperty); }
        }

        private static readonly Csla.PropertyInfo<int?> CreditCardIDProperty = RegisterProperty<int?>(typeof(InvoiceInfo), new Csla.PropertyInfo<int?>("CreditCardID", "CreditCardID"));
        public int? CreditCardID
        {
            get { return GetProperty(CreditCardIDProperty); }
        }

        private static readonly Csla.PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty<string>(typeof(InvoiceInfo), new Csla.PropertyInfo<string>("PurchaseOrderNumber", "PurchaseOrderNumber"));
        public string PurchaseOrderNumber
        {
            get { return GetProperty(PurchaseOrderNumberProperty); }
        }

        private static readonly Csla.PropertyInfo<string> CreditCardTypeProperty = RegisterProperty<string>(typeof(InvoiceInfo), new Csla.PropertyInfo<string>("CreditCardType", "CreditCardType"));
        public string CreditCardType
        {
            get { return GetProperty(CreditCardTypeProperty); }
        }

        private static readonly Csla.PropertyInfo<string> LastFourDigitsProperty = RegisterProperty<string>(c => c.LastFourDigits);
        public string LastFourDigits
        {
            get { return GetProperty(LastFourDigitsProperty); }
        }


        private static readonly Csla.PropertyInfo<string> CardHolderNameProperty = RegisterProperty<string>(typeof(InvoiceInfo), new Csla.PropertyInfo<string>("CardHolderName", "CardHolderName"));
        public string CardHolderName
        {
            get { return GetProperty(CardHolderNameProperty); }
        }

        private static readonly Csla.PropertyInfo<DateTime?> InvoiceDateProperty = RegisterProperty<DateTime?>(typeof(InvoiceInfo), new Csla.PropertyInfo<DateTime?>("InvoiceDate", "InvoiceDate"));
        /// <summary>
        /// The getter passes the stored value through Function.ToLocalTime on every read. The field
        /// itself keeps the value exactly as it came from the reader, so reading the property twice
        /// converts twice from the same stored value.
        /// </summary>
        public DateTime? InvoiceDate
        {
            get { return Function.ToLocalTime(GetProperty(InvoiceDateProperty)); }
        }

        private static readonly Csla.PropertyInfo<DateTime?> ReceiveDateProperty = RegisterProperty<DateTime?>(typeof(InvoiceInfo), new Csla.PropertyInfo<DateTime?>("ReceiveDate", "ReceiveDate"));
        /// <summary>
        /// ReceiveDate follows the same pattern as InvoiceDate: the value is stored as read and
        /// converted by Function.ToLocalTime in the getter.
        /// </summary>
        public DateTime? ReceiveDate
        {
            get { return Function.ToLocalTime(GetProperty(ReceiveDateProperty)); }
        }

        private static readonly Csla.PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(InvoiceInfo), new Csla.PropertyInfo<int>("CreatedUserID", "CreatedUserID"));
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly Csla.PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(InvoiceInfo), new Csla.PropertyInfo<int>("ModifiedUserID", "ModifiedUserID"));
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// The second constructor argument is the friendly name, "Invoice Type" with a space, which
        /// is the text CSLA shows for this property in its messages. The first argument must match
        /// the public property name.
        /// </summary>
        private static readonly PropertyInfo<string> InvoiceTypeProperty = RegisterProperty<string>(typeof(InvoiceInfo), new PropertyInfo<string>("InvoiceType", "Invoice Type"));
        public string InvoiceType
        {
            get { return GetProperty(InvoiceTypeProperty); }
        }

        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(InvoiceInfo), new PropertyInfo<string>("VendorName", "Vendor Name"));
        /// <summary>
        /// Gets the vendor name.
        /// </summary>
        /// <value>
        /// The name of the vendor.
        /// </value>
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }

        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(typeof(InvoiceInfo), new PropertyInfo<string>("VendorCode", "Vendor Code"));
        /// <summary>
        /// Gets the vendor code.
        /// </summary>
        /// <value>
        /// The vendor code.
        /// </value>
        public string VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
        }

        /// <summary>
        /// No column feeds VendorEx. Fetch composes it from VendorName and VendorCode, so it is
        /// empty on any object that did not go through Fetch.
        /// </summary>
        private static readonly PropertyInfo<string> VendorExProperty = RegisterProperty<string>(typeof(InvoiceInfo), new PropertyInfo<string>("VendorEx", "Vendor Extended"));
        /// <summary>
        /// Gets the vendor ex.
        /// </summary>
        /// <value>
        /// The vendor ex.
        /// </value>
        public string VendorEx
        {
            get { return GetProperty(VendorExProperty); }
        }

        private static readonly PropertyInfo<Int32?> PurchaseOrderAccountIDProperty = RegisterProperty<Int32?>(typeof(InvoiceInfo), new PropertyInfo<Int32?>("PurchaseOrderAccountID", "Purchase Order Account ID"));
        public Int32? PurchaseOrderAccountID
        {
            get { return GetProperty(PurchaseOrderAccountIDProperty); }
        }

        private static readonly PropertyInfo<Int32?> CreditCardAccountIDProperty = RegisterProperty<Int32?>(typeof(InvoiceInfo), new PropertyInfo<Int32?>("CreditCardAccountID", "Credit Card Account ID"));
        public Int32? CreditCardAccountID
        {
            get { return GetProperty(CreditCardAccountIDProperty); }
           
        }
        /// <summary>
        /// The property is registered with RelationshipTypes.LazyLoad, so the field starts absent
        /// and is created only when the PackingSlipList getter first runs.
        /// </summary>
        private static readonly PropertyInfo<PackingSlipInfoList> PackingSlipInfoListProperty = RegisterProperty<PackingSlipInfoList>(c => c.PackingSlipList, RelationshipTypes.LazyLoad);
        public PackingSlipInfoList PackingSlipList
        {
            get
            {
                Logger.Comment("Child Object PackingSlipList Called");
                // FieldExists is false until the first load, so the child list query runs at most
                // once per object. Every later read returns the cached list without touching the
                // database.
                if (!FieldManager.FieldExists(PackingSlipInfoListProperty))
                {
                    Logger.Info("PackingSlipInfoListProperty Child Loaded");
                    // ReadProperty reads InvoiceID without the authorization check that
                    // GetProperty performs. The list is fetched by this invoice's ID and stored
                    // with LoadProperty, which does not mark the object as changed.
                    LoadProperty(PackingSlipInfoListProperty, PackingSlipInfoList.GetPackingSlipInfoList(ReadProperty(InvoiceIDProperty)));
                }


                return GetProperty(PackingSlipInfoListProperty);
            }
        }
        private static readonly PropertyInfo<bool> IsOutsourcedProperty = RegisterProperty<bool>(c => c.IsOutsourced);
        public bool IsOutsourced
        {
            get { return GetProperty(IsOutsourcedProperty); }
        }
        #region Factory Methods

        private static void AddObjectAuthorizationRules()
        {
        }

        /// <summary>
        /// CanGetObject returns true, so the checks in the factories currently always pass. Any
        /// real rule would have to be added here to take effect in all three GetInvoice overloads.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Gets the invoice.
        /// </summary>
        /// <param name="invoiceID">The invoice ID.</param>
        /// <returns></returns>
        public static InvoiceInfo GetInvoice(int invoiceID)
        {
            // The check runs on the calling side before any data portal call. When it fails, a
            // SecurityException is thrown with the ObjectViewNotAllowed message formatted with the
            // type name.
            if (!InvoiceInfo.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "InvoiceInfo"));
            // Passing a plain int makes the data portal select DataPortal_Fetch(int). That
            // overload throws a DataPortalException when no row matches.
            return DataPortal.Fetch<InvoiceInfo>(invoiceID);
        }

        public static InvoiceInfo GetInvoiceForWebService(int invoiceID)
        {
            if (!InvoiceInfo.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "InvoiceInfo"));
            // Wrapping the ID in WebServiceCriteria routes the call to the WebServiceCriteria
            // overload. That overload loads only PurchaseOrderID and CreditCardID, so every other
            // property keeps its default value.
            return DataPortal.Fetch<InvoiceInfo>(new WebServiceCriteria(invoiceID));
        }

        /// <summary>
        /// isLegacy defaults to true, so a call without it throws when no invoice matches. Passing
        /// false instead returns an object whose properties all keep their default values (0, null
        /// or false) when nothing is found.
        /// </summary>
        public static InvoiceInfo GetInvoice(string invoiceNumber, int vendorID, bool isLegacy = true)
        {
            if (!InvoiceInfo.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "InvoiceInfo"));
            return DataPortal.Fetch<InvoiceInfo>(new Criteria(invoiceNumber, vendorID, isLegacy));
        }

        /// <summary>
        /// Unlike the GetInvoice factories, this method does not call CanGetObject. Each nullable
        /// ID is forwarded as given, so the caller chooses which filters reach the stored
        /// procedure.
        /// </summary>
        public static decimal GetReceiveInvoiceTotal(int vendorID, int? purchaseOrderID, int? creditCardID, int? invoiceID)
        {
            // The command runs on the data portal, and the returned command instance carries the
            // total back in RecievedTotal.
            return DataPortal.Execute(new ReceiveInvoiceTotalCommand(vendorID, purchaseOrderID, creditCardID, invoiceID)).RecievedTotal;
        }

        #endregion Factory Methods

        #region Constructor
        /// <summary>
        /// The constructor is private so that instances are created by the data portal or the
        /// internal reader constructor, not by callers.
        /// </summary>
        private InvoiceInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// The caller must already have moved the reader onto a row. This constructor reads the
        /// current row through Fetch and does not call Read itself.
        /// </summary>
        internal InvoiceInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion //Constructor

        #region Data Access

        /// <summary>
        /// The command runs Inventory.ReceiveInvoiceTotalGet and returns a single decimal. Its four
        /// inputs are readonly, so they are set once in the constructor and then sent with the
        /// command to the data portal.
        /// </summary>
        [Serializable]
        private class ReceiveInvoiceTotalCommand : CommandBase<ReceiveInvoiceTotalCommand>
        {
            private readonly int _vendorID;
            private readonly int? _purchaseOrderID;
            private readonly int? _creditCardID;
            private readonly int? _invoiceID;

            public decimal RecievedTotal { get { return _recievedTotal; } }
            /// <summary>
            /// The field starts at 0.0M and keeps that value until DataPortal_Execute has run.
            /// </summary>
            private decimal _recievedTotal = 0.0M;

            public ReceiveInvoiceTotalCommand(int vendorID, int? purchaseOrderID, int? creditCardID, int? invoiceID)
            {
                _vendorID = vendorID;
                _purchaseOrderID = purchaseOrderID;
                _creditCardID = creditCardID;
                _invoiceID = invoiceID;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cm = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveInvoiceTotalGet"))
                    {
                        cm.Parameters.Add(ctx.CreateParameter("@p_VendorID", _vendorID));
                        cm.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderID", _purchaseOrderID));
                        cm.Parameters.Add(ctx.CreateParameter("@p_CreditCardID", _creditCardID));
                        cm.Parameters.Add(ctx.CreateParameter("@p_InvoiceID", _invoiceID));

                        // Convert.ToDecimal turns a null object into 0. If the procedure returns
                        // no row, ExecuteScalar yields null and the total therefore reads as 0.
                        _recievedTotal = Convert.ToDecimal(cm.ExecuteScalar());
                    }
                }
            }
        }
        /// <summary>
        /// Deriving from CriteriaBase and keeping the values in registered properties lets CSLA
        /// serialize them to the server side of the data portal. Its type is what selects
        /// DataPortal_Fetch(Criteria).
        /// </summary>
        [Serializable]
        private class Criteria : CriteriaBase<Criteria>
        {
            public static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
            public int VendorID
            {
                get { return ReadProperty(VendorIDProperty); }
                set { LoadProperty(VendorIDProperty, value); }
            }
            public static readonly PropertyInfo<string> InvoiceNumberProperty = RegisterProperty<string>(c => c.InvoiceNumber);
            public string InvoiceNumber
            {
                get { return ReadProperty(InvoiceNumberProperty); }
                set { LoadProperty(InvoiceNumberProperty, value); }
            }
            public static readonly PropertyInfo<bool> IsLegacyProperty = RegisterProperty<bool>(c => c.IsLegacy);
            public bool IsLegacy
            {
                get { return ReadProperty(IsLegacyProperty); }
                set { LoadProperty(IsLegacyProperty, value); }
            }
            /// <summary>
            /// The values are assigned through the setters, which use LoadProperty, so the criteria
            /// object is complete before it is handed to DataPortal.Fetch.
            /// </summary>
            public Criteria(string invoiceNumber, int vendorID, bool isLegacy)
            {
                InvoiceNumber = invoiceNumber;
                VendorID = vendorID;
                IsLegacy = isLegacy;
            }
        }

        /// <summary>
        /// WebServiceCriteria is a plain serializable class rather than a CriteriaBase type. Its
        /// only job is to give the data portal a distinct type, so the web-service fetch overload
        /// is chosen over the int one even though both carry just an invoice ID.
        /// </summary>
        [Serializable]
        private class WebServiceCriteria
        {
            private int _invoiceID;
            public WebServiceCriteria()
            {

            }

            public WebServiceCriteria(int invoiceID)
            {
                _invoiceID = invoiceID;
            }
            public int InvoiceID
            {
                get { return _invoiceID; }
                set { _invoiceID = value; }
            }
        }

        /// <summary>
        /// This overload looks up the invoice by ID only. A missing row throws a
        /// DataPortalException using the InvoiceInfoGet message.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cm = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.InvoiceGet"))
                {
                    cm.Parameters.Add(ctx.CreateParameter("@p_InvoiceID", criteria));
                    using (var rdr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        // Only the first row is read. When the procedure returns more than one
                        // row, every row after the first is ignored.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.InvoiceInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// This overload looks up the invoice by number and vendor. It does not send an invoice
        /// type, unlike InvoiceNumberExistCommand, which calls the same procedure.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cm = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.InvoiceGet"))
                {
                    cm.Parameters.Add(ctx.CreateParameter("@p_InvoiceNumber", criteria.InvoiceNumber));
                    cm.Parameters.Add(ctx.CreateParameter("@p_VendorID", criteria.VendorID));
                    using (var rdr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            // When IsLegacy is false and no row matches, nothing is thrown and
                            // Fetch is skipped. The returned object keeps default values, so
                            // callers can detect a miss by checking for InvoiceID 0.
                            if (criteria.IsLegacy)
                            {
                                throw new DataPortalException(ExceptionResources.InvoiceInfoGet, this);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// This overload runs the same procedure as the int overload. It fills the object through
        /// FetchWebService instead of Fetch.
        /// </summary>
        private void DataPortal_Fetch(WebServiceCriteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cm = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.InvoiceGet"))
                {
                    cm.Parameters.Add(ctx.CreateParameter("@p_InvoiceID", criteria.InvoiceID));
                    using (var rdr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            FetchWebService(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.InvoiceInfoGet, this);
                    }
                }
            }
        }

       
        /// <summary>
        /// Only PurchaseOrderID and CreditCardID are loaded. Every other property, InvoiceID
        /// included, stays at its default, so PackingSlipList on such an object queries with ID 0.
        /// </summary>
        private void FetchWebService(NullableDataReader rdr)
        {
            LoadProperty(PurchaseOrderIDProperty, rdr.GetNullableInt32("PurchaseOrderID"));
            LoadProperty(CreditCardIDProperty, rdr.GetNullableInt32("CreditCardID"));
        }
        /// <summary>
        /// Fetch maps the current reader row onto every stored property, and the order of the calls
        /// does not matter. Each column name must exist in the result of Inventory.InvoiceGet, or
        /// the read fails.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            // Columns read with GetInt32, GetString or GetBoolean feed non-nullable or required
            // properties. Columns read with the GetNullable methods feed properties that can hold
            // null.
            LoadProperty(InvoiceIDProperty, rdr.GetInt32("InvoiceID"));
            LoadProperty(InvoiceNumberProperty, rdr.GetString("InvoiceNumber"));
            LoadProperty(OrderReceiveStatusIDProperty, rdr.GetInt32("OrderReceiveStatusID"));
            LoadProperty(OrderReceiveStatusProperty, rdr.GetString("OrderReceiveStatus"));
            LoadProperty(PurchaseOrderIDProperty, rdr.GetNullableInt32("PurchaseOrderID"));
            LoadProperty(CreditCardIDProperty, rdr.GetNullableInt32("CreditCardID"));
            LoadProperty(PurchaseOrderAccountIDProperty, rdr.GetNullableInt32("PurchaseOrderAccountID"));
            LoadProperty(CreditCardAccountIDProperty, rdr.GetNullableInt32("CreditCardAccountID"));
            // PaymentTerm and PaymentTermID are loaded from separate columns. Nothing here checks
            // that the two agree with each other.
            LoadProperty(PaymentTermProperty, rdr.GetNullableString("PaymentTerm"));
            LoadProperty(PaymentTermIDProperty, rdr.GetNullableInt32("PaymentTermID"));
            LoadProperty(PurchaseOrderNumberProperty, rdr.GetNullableString("PurchaseOrderNumber"));
            LoadProperty(CreditCardTypeProperty, rdr.GetNullableString("CreditCardType"));
            LoadProperty(LastFourDigitsProperty, rdr.GetNullableString("LastFourDigits"));
            LoadProperty(CardHolderNameProperty, rdr.GetNullableString("CardHolderName"));
            LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
            LoadProperty(TotalAmountProperty, rdr.GetNullableDecimal("TotalAmount"));
            LoadProperty(InvoiceDateProperty, rdr.GetNullableDateTime("InvoiceDate"));
            LoadProperty(ReceiveDateProperty, rdr.GetNullableDateTime("ReceiveDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(InvoiceTypeProperty, rdr.GetString("InvoiceType"));
            LoadProperty(VendorNameProperty, rdr.GetString("VendorName"));
            LoadProperty(VendorCodeProperty, rdr.GetString("VendorCode"));
            LoadProperty(IsOutsourcedProperty, rdr.GetBoolean("IsOutsourced"));
            // VendorEx is built as "name [code]". For example, VendorName "VendorA" and VendorCode
            // "V01" produce "VendorA [V01]". The two columns are read again here rather than taken
            // from the properties just loaded.
            LoadProperty(VendorExProperty, string.Format("{0} [{1}]", rdr.GetString("VendorName"), rdr.GetString("VendorCode")));
            Logger.Comment("#17195  : PackingSlipInfoListProperty"); ;
        }

        #region Command Methods

        /// <summary>
        /// The command sends invoice number, vendor and invoice type to Inventory.InvoiceGet and
        /// keeps only the InvoiceID of the first row. When no row matches, _invoiceID stays 0.
        /// </summary>
        [Serializable]
        private class InvoiceNumberExistCommand : CommandBase<InvoiceNumberExistCommand>
        {
            private readonly int _vendorID;
            private readonly string _invoiceNumber = string.Empty;
            private readonly string _invoiceType = string.Empty;
            private int _invoiceID;

            public int InvoiceID
            {
                get { return _invoiceID; }
            }

            public InvoiceNumberExistCommand(string invoiceNumber, int vendorID, string invoiceType)
            {
                _invoiceNumber = invoiceNumber;
                _vendorID = vendorID;
                _invoiceType = invoiceType;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cm = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.InvoiceGet"))
                    {
                        cm.Parameters.Add(ctx.CreateParameter("@p_InvoiceNumber", _invoiceNumber));
                        cm.Parameters.Add(ctx.CreateParameter("@p_VendorID", _vendorID));
                        // The invoice type is sent only by this command; none of the fetch
                        // overloads passes it to the same procedure.
                        cm.Parameters.Add(ctx.CreateParameter("@p_InvoiceType", _invoiceType));
                        using (var rdr = new NullableDataReader(cm.ExecuteReader(true)))
                        {
                            // Only InvoiceID is read from the row. The other columns returned by
                            // the procedure are ignored.
                            if (rdr.Read())
                            {
                                _invoiceID = rdr.GetInt32("InvoiceID");
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// The command runs Inventory.InvoiceNumberIsExistForPart with an invoice number and a part
        /// ID, and returns the first column of the result as an int.
        /// </summary>
        [Serializable]
        private class InvoiceNumberExistForPartCommand : CommandBase<InvoiceNumberExistForPartCommand>
        {
            private readonly int _partID;

            private readonly string _invoiceNumber = string.Empty;
            private int _invoiceID;

            public int InvoiceID
            {
                get { return _invoiceID; }
            }

            public InvoiceNumberExistForPartCommand(string invoiceNumber, int partID)
            {
                _invoiceNumber = invoiceNumber;
                _partID = partID;
            }

            protected override void DataPortal_Execute()
            {
                object result = null;
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cm = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.InvoiceNumberIsExistForPart"))
                    {
                        cm.Parameters.Add(ctx.CreateParameter("@p_InvoiceNumber", _invoiceNumber));
                        cm.Parameters.Add(ctx.CreateParameter("@p_PartID", _partID));
                        result = cm.ExecuteScalar();
                        // When ExecuteScalar returns null because no row came back, _invoiceID
                        // keeps its default 0. A returned value goes through Convert.ToInt32.
                        if (result != null)
                        {
                            _invoiceID = System.Convert.ToInt32(result);
                        }
                    }
                }
            }
        }

        #endregion //Command Methods
        #endregion //Data Access

        #region Exposed Methods
        /// <summary>
        /// It returns 0 if not  exist 
        /// otherwise invoice id
        /// </summary>
        /// <param name="invoiceNumber"></param>
        /// <param name="vendorID"></param>
        /// <param name="invoiceType"></param>
        /// <returns></returns>
        public static int InvoiceNumberExist(string invoiceNumber, int vendorID, string invoiceType)
        {
            // The command runs on the data portal, and the returned instance carries the ID found
            // by the lookup. No authorization check runs before the call.
            var result = DataPortal.Execute(new InvoiceNumberExistCommand(invoiceNumber, vendorID, invoiceType));
            return result.InvoiceID;
        }

        /// <summary>
        /// This works like InvoiceNumberExist but searches by part instead of by vendor and type.
        /// It returns 0 when the procedure returns no row.
        /// </summary>
        public static int InvoiceNumberExistForPart(string invoiceNumber, int partID)
        {
            var result = DataPortal.Execute(new InvoiceNumberExistForPartCommand(invoiceNumber, partID));
            return result.InvoiceID;
        }

        #endregion //Exposed Methods
    } // InvoiceInfo
} // FASTER.BusinessInfo.Part
