using System;
using Csla;
using FASTER.Application;
using FASTER.Application.Common;
using System.Data;
using System.Security;
using FASTER.Business.Part;
using FASTER.BusinessInfo.Part;
using RuleType = Csla.Rules.RuleType;

namespace FASTER.Business.Part
{
    #region Invoice

    #region Description
    //<summary>
    // Business is responsible to handle all Invoice based transactions.
    //</summary>
    //<remarks>
    // This calls provides methods to handle all Invoice based functionalities in the Purchasing Module.
    // It provides methods to add a new Invoice to the system. It also provides methods to edit and delete an existing Invoice.
    // It also provide control at the model level, i.e. set values for the permissions to the various methods.
    //</remarks>
    #endregion

    [Serializable()]
    public class Invoice : BusinessBase<Invoice>
    {
        #region Business Methods

        #region Simple

        [Serializable()]
        public class SimpleOrderInfo
        {
            public int? ShippingLocationID
            {
                get { return _shippingLocationID; }
                set { _shippingLocationID = value; }
            }

            public string ShippingLocation
            {
                get { return shippingLocation; }
                set { shippingLocation = value; }
            }
            public int? TaxCodeID
            {
                get { return _taxCodeID; }
                set { _taxCodeID = value; }
            }
            public string TaxCode
            {
                get { return _taxCode; }
                set { _taxCode = value; }
            }
            public int? OrderID
            {
                get { return _orderID; }
                set { _orderID = value; }
            }

            /// <summary>
            /// These defaults apply only to an instance built directly. VerifyInvoice sets every
            /// field on both of its paths.
            /// </summary>
            private int? _shippingLocationID = 0;
            private string shippingLocation = string.Empty;
            private int? _taxCodeID = 0;
            private string _taxCode = string.Empty;
            private int? _orderID = 0;
        }

        #endregion

        #region Validation Methods

        #region Model-level Method Permission

        #region Define the Rules for Class Methods
        //<summary>
        // Define the rules/permissions for Class methods.
        //</summary>
        #endregion

        private static void AddObjectAuthorizationRules()
        {

        }

        #endregion

        #region Can Add Object
        //<summary>
        // Check if the user is authorize to create a new Invoice object.
        //</summary>
        public static bool CanAddObject()
        {
            return true;
        }
        #endregion

        #region Can Get Object
        //<summary>
        // Check if the user is authorize to view Invoice object(s).
        //</summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Can Delete Object
        //<summary>
        // Check if the user is authorize to delete Invoice object(s).
        //</summary>
        public static bool CanDeleteObject()
        {
            return true;
        }
        #endregion

        #region Can Edit Object
        //<summary>
        // Check if the user is authorize to edit Invoice details.
        //</summary>
        public static bool CanEditObject()
        {
            return true;
        }
        #endregion

        #endregion

        #endregion

        #region Properties and Methods

        #region Properties

        #region InvoiceID

        /// <summary>
        /// The ID has no setter. It is loaded only by Fetch and from the insert's output parameter.
        /// </summary>
        private static readonly PropertyInfo<int> InvoiceIDProperty = RegisterProperty<int>(typeof(Invoice), new PropertyInfo<int>("InvoiceID", "InvoiceID"));
        //<summary>
        // Gets Invoice ID.
        //</summary>
        public int InvoiceID
        {
            get { return GetProperty(InvoiceIDProperty); }
        }
        #endregion

        #region PurchaseOrderID

        //<summary>
        // Gets and sets the purchase order id.
        //</summary>
        private static readonly PropertyInfo<int?> PurchaseOrderIDProperty = RegisterProperty<int?>(typeof( Invoice ), new PropertyInfo<int?>( "PurchaseOrderID", "PurchaseOrderID"));
        public int? PurchaseOrderID
        {
            get { return GetProperty( PurchaseOrderIDProperty ); }
            set { SetProperty( PurchaseOrderIDProperty, value ); }
        }

        #endregion

        #region CreditCardID

        //<summary>
        // Gets and sets the credit card id.
        //</summary>
        private static readonly PropertyInfo<int?> CreditCardIDProperty = RegisterProperty<int?>(typeof(Invoice), new PropertyInfo<int?>("CreditCardID", "CreditCardID"));
        public int? CreditCardID
        {
            get { return GetProperty(CreditCardIDProperty); }
            set { SetProperty(CreditCardIDProperty, value); }
        }

        #endregion

        #region PurchaseOrderNumber

        //<summary>
        // Gets the Purchase Order Number.
        //</summary>
        private static readonly PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty<string>(typeof(Invoice), new PropertyInfo<string>("PurchaseOrderNumber", "PurchaseOrderNumber"));
        public string PurchaseOrderNumber
        {
            get { return GetProperty(PurchaseOrderNumberProperty); }
        }

        #endregion

        #region CreditCardType

        //<summary>
        // Gets the Credit Card Type.
        //</summary>
        private static readonly PropertyInfo<string> CreditCardTypeProperty = RegisterProperty<string>(
           typeof(Invoice),
           new PropertyInfo<string>("CreditCardType", "CreditCardType"));
        public string CreditCardType
        {
            get { return GetProperty(CreditCardTypeProperty); }
        }

        #endregion

        #region LastFourDigits

        //<summary>
        // Gets the Last Four digits of a credit card.
        //</summary>
        private static readonly PropertyInfo<string> LastFourDigitsProperty = RegisterProperty<string>(c => c.LastFourDigits);
        public string LastFourDigits
        {
            get { return GetProperty(LastFourDigitsProperty); }
        }

        #endregion

        #region POUnencumberedAmount

        //<summary>
        // Gets the unencumbered amount of the purchase order.
        //</summary>
        private static readonly PropertyInfo<decimal?> POUnencumberedAmountProperty = RegisterProperty<decimal?>(typeof(Invoice), new PropertyInfo<decimal?>("POUnencumbered", "POUnencumbered"));
        public decimal? POUnencumberedAmount
        {
            get { return GetProperty(POUnencumberedAmountProperty); }
        }

        #endregion

        #region VendorID

        //<summary>
        // Gets and sets the vendor id.
        //</summary>
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(Invoice), new PropertyInfo<int>("VendorID", "VendorID"));
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }
        #endregion

        #region VendorName

        //<summary>
        // Gets the vendor name.
        //</summary>
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(Invoice), new PropertyInfo<string>("VendorName", "VendorName"));
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }

        #endregion

        #region VendorCode

        //<summary>
        // Gets the vendor code.
        //</summary>
        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(typeof(Invoice), new PropertyInfo<string>("VendorCode", "VendorCode"));
        public string VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
        }

        #endregion

        #region InvoiceNumber

        //<summary>
        // Gets and sets the invoice number.
        //</summary>
        private static readonly PropertyInfo<string> OriginalInvoiceNumberProperty = RegisterProperty<string>(typeof(Invoice), new PropertyInfo<string>("Original InvoiceNumber", "Original InvoiceNumber"));

        private static readonly PropertyInfo<string> InvoiceNumberProperty = RegisterProperty<string>(typeof(Invoice), new PropertyInfo<string>("InvoiceNumber", "InvoiceNumber"));
        public string InvoiceNumber
        {
            get { return GetProperty(InvoiceNumberProperty); }
            set { SetProperty(InvoiceNumberProperty, value); }
        }
        #endregion

        #region OrderReceiveStatusID

        //<summary>
        // Gets and sets the order receive status id.
        //</summary>
        private static readonly PropertyInfo<int?> OrderReceiveStatusIDProperty = RegisterProperty<int?>(typeof(Invoice), new PropertyInfo<int?>("OrderReceiveStatusID", "OrderReceiveStatusID"));
        public int? OrderReceiveStatusID
        {
            get { return GetProperty(OrderReceiveStatusIDProperty); }
            set { SetProperty(OrderReceiveStatusIDProperty, value); }
        }
        #endregion

        #region OrderReceiveStatus

        //<summary>
        // Gets order receive status.
        //</summary>
        private static readonly PropertyInfo<string> OrderReceiveStatusProperty = RegisterProperty<string>(typeof(Invoice), new PropertyInfo<string>("OrderReceiveStatus", "OrderReceiveStatus"));
        public string OrderReceiveStatus
        {
            get { return GetProperty(OrderReceiveStatusProperty); }
        }
        #endregion

        #region TotalAmount

        //<summary>
        // Gets and sets the invoice total amount.
        //</summary>
        private static readonly PropertyInfo<decimal?> TotalAmountProperty  = RegisterProperty<decimal?>(typeof(Invoice), new PropertyInfo<decimal?>("TotalAmount", "TotalAmount"));
        public decimal? TotalAmount
        {
            get { return GetProperty(TotalAmountProperty); }
            set { SetProperty(TotalAmountProperty, value); }
        }
        #endregion

        #region PaymentTermID

        //<summary>
        // Gets and sets the ayment term id.
        //</summary>
        private static readonly PropertyInfo<int?> PaymentTermIDProperty  = RegisterProperty<int?>(typeof(Invoice), new PropertyInfo<int?>("PaymentTermID", "PaymentTermID"));
        public int? PaymentTermID
        {
            get { return GetProperty(PaymentTermIDProperty); }
            set { SetProperty(PaymentTermIDProperty, value); }
        }
        #endregion

        #region PaymentTerm

        //<summary>
        // Gets payement term.
        //</summary>
        private static readonly PropertyInfo<string> PaymentTermProperty = RegisterProperty<string>(typeof(Invoice), new PropertyInfo<string>("PaymentTerm", "PaymentTerm"));
        public string PaymentTerm
        {
            get { return GetProperty(PaymentTermProperty); }
        }
        #endregion

        #region InvoiceDate

        //<summary>
        // Gets and sets the invoice date.
        //</summary>
        private static readonly PropertyInfo<DateTime?> InvoiceDateProperty = RegisterProperty<DateTime?>(typeof(Invoice), new PropertyInfo<DateTime?>("InvoiceDate", "InvoiceDate"));
        public DateTime? InvoiceDate
        {
            // Dates are stored in UTC and returned in local time. The setter converts back, so a
            // value read and then written again is kept unchanged.
            get { return Function.ToLocalTime(GetProperty(InvoiceDateProperty)); }
            set { SetProperty(InvoiceDateProperty, Function.ToUtc(value)); }
        }
        #endregion

        #region ReceiveDate

        //<summary>
        // Gets and sets the receive date.
        //</summary>
        private static readonly PropertyInfo<DateTime?> ReceiveDateProperty = RegisterProperty<DateTime?>(typeof(Invoice), new PropertyInfo<DateTime?>("ReceiveDate", "ReceiveDate"));
        public DateTime? ReceiveDate
        {
            get { return Function.ToLocalTime(GetProperty(ReceiveDateProperty)); }
            set { SetProperty(ReceiveDateProperty, Function.ToUtc(value)); }
        }
        #endregion

        #region CreatedUserID

        //<summary>
        // Gets created user id.
        //</summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(Invoice), new PropertyInfo<int>("CreatedUserID", "CreatedUserID"));
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }
        #endregion

        #region ModifiedUserID

        //<summary>
        // Gets modified user id.
        //</summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(Invoice), new PropertyInfo<int>("ModifiedUserID", "ModifiedUserID"));
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }
        #endregion

        #region CurrentPackingSlipID

        //<summary>
        // Gets and sets the Current Packing Id.
        //</summary>
        private static readonly PropertyInfo<int> CurrentPackingSlipIDProperty = RegisterProperty<int>(typeof(Invoice), new PropertyInfo<int>("CurrentPackingSlipID", "CurrentPackingSlipID"));
        public int CurrentPackingSlipID
        {
            get { return GetProperty(CurrentPackingSlipIDProperty); }
            set { SetProperty(CurrentPackingSlipIDProperty, value); }
        }
        #endregion

        #region ReOpenInvoice

        //<summary>
        // Gets and sets the re-open invoice.
        //</summary>
        private static readonly PropertyInfo<bool> ReOpenInvoiceProperty = RegisterProperty<bool>(c => c.ReOpenInvoice);
        public bool ReOpenInvoice
        {
            get { return GetProperty(ReOpenInvoiceProperty); }
            set { SetProperty(ReOpenInvoiceProperty, value); }
        }

        #endregion

        #region Crc32

        //<summary>
        // Gets checksum of the Invoice attributes.
        //</summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(Invoice), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        #endregion

        #region InvoiceType

        //<summary>
        // Gets invoice type as the name suggests.
        //</summary>
        private static readonly PropertyInfo<string> InvoiceTypeProperty = RegisterProperty<string>(typeof(Invoice), new PropertyInfo<string>("InvoiceType", "Invoice Type"));
        public string InvoiceType
        {
            get { return GetProperty(InvoiceTypeProperty); }
            set { SetProperty(InvoiceTypeProperty, value); }
        }
        #endregion

        #region PackingSlipList

        //<summary>
        // Gets packing slip list collection.
        //</summary>
        private static readonly PropertyInfo<PackingSlipList> PackingSlipListProperty = RegisterProperty<PackingSlipList>(typeof(Invoice), new PropertyInfo<PackingSlipList>("PackingSlipList", "PackingSlipList"));
        public PackingSlipList PackingSlipList
        {
            get
            {
                return GetProperty(PackingSlipListProperty);
            }
        }

        #endregion

        #region PayableID

        //<summary>
        // Gets and sets the PayableID.
        //</summary>
        private static readonly PropertyInfo<int?> PayableIDProperty = RegisterProperty<int?>(c => c.PayableID);
        public int? PayableID
        {
            get { return GetProperty(PayableIDProperty); }
            set { SetProperty(PayableIDProperty, value); }
        }

        #endregion

        #region IsFromReceiveAll

        //<summary>
        // Gets IsFromReceiveAll.
        //</summary>
        private static readonly PropertyInfo<bool?> IsFromReceiveAllProperty =
            RegisterProperty<bool?>(typeof(Invoice),
            new PropertyInfo<bool?>("IsFromReceiveAll", "Is From ReceiveAll"));
        public bool? IsFromReceiveAll
        {
            get { return GetProperty(IsFromReceiveAllProperty); }
            set { SetProperty(IsFromReceiveAllProperty, value); }
        }

        #endregion

        #region IsOutsourced

        //<summary>
        // Gets and sets Outsourced.
        //</summary>
        private static readonly PropertyInfo<bool> IsOutsourcedProperty =
            RegisterProperty<bool>(c => c.IsOutsourced);
        public bool IsOutsourced
        {
            get { return GetProperty(IsOutsourcedProperty); }
            set { SetProperty(IsOutsourcedProperty, value); }
        }

        #endregion

        #region OriginalInvoiceType

        //<summary>
        // Gets and sets the invoice type.
        //</summary>
        private static readonly PropertyInfo<string> OriginalInvoiceTypeProperty = RegisterProperty<string>(c => c.OriginalInvoiceType);

        public string OriginalInvoiceType
        {
            get { return GetProperty(OriginalInvoiceTypeProperty); }
            set { SetProperty(OriginalInvoiceTypeProperty, value); }
        }

        #endregion

        #region "Entities"
        
        #region VendorNameWithCode

        //<summary>
        // Gets Vendor Name with code and format it.
        //</summary>
        private static readonly PropertyInfo<string> VendorNameWithCodeProperty = RegisterProperty<string>(c => c.VendorNameWithCode);

        public string VendorNameWithCode
        {
            get { return GetProperty(VendorNameWithCodeProperty); }
        }

        #endregion

        #endregion

        #endregion

        #region Methods

        #region New Invoice

        //<summary>
        // Call the Default Invoice Creation.
        //</summary>
        public static Invoice NewInvoice()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Invoice"));

            return DataPortal.Create<Invoice>();
        }
        #endregion



        #region Get Invoice

        //<summary>
        // Calls the Fetch method to retrieve a specific Invoice from the database
        //</summary>
        public static Invoice GetInvoice(int invoiceID, bool isLegacy = true)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Invoice"));

            // isLegacy travels as Value2 of the criteria and decides whether a missing invoice
            // throws or comes back empty.
            return DataPortal.Fetch<Invoice>(new DoubleCriteria<int, bool>(invoiceID, isLegacy));
        }

        #endregion

        #region Delete Invoice

        // Calls the Delete method to delete a specific Invoice from the database
        //</summary>
        public static void DeleteInvoice(int invoiceID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Invoice"));

            DataPortal.Delete<Invoice>(invoiceID);
        }
        #endregion

        #region Constructors
        /// <summary>
        /// The private constructor forces creation through NewInvoice, GetInvoice or the data
        /// portal.
        /// </summary>
        private Invoice() { }
        #endregion

        #region Constructor
        //<summary>
        // Calls the fetch method to retrieve set of values from database and constructs the object.
        //</summary>
        //<param name="rdr">NullableDataReader </param>
        internal Invoice(NullableDataReader rdr)
        {
            // MarkOld must come first so the loaded object counts as an existing row and a later
            // save updates rather than inserts.
            this.MarkOld();
            this.Fetch(rdr);
        }
        #endregion

        #region Constructor
        //<summary>
        // Calls the fetch method to retrieve set of values from database and constructs the object. For Child Class
        //</summary>
        //<param name="rdr">NullableDataReader</param>
        //<param name="isChild">isChild.</param>
        internal Invoice(NullableDataReader dr, bool isChild)
        {
            this.MarkOld();
            // A child object cannot be saved directly. Its parent list saves it, which reaches
            // Child_Update.
            if (isChild.Equals(true)) this.MarkAsChild();
            this.Fetch(dr);
        }
        #endregion

        #region SaveReOpenInvoice

        //<summary>
        // Records whether the invoice comes from receive all, marks it dirty and saves it.
        //</summary>
        public Invoice SaveReOpenInvoice(bool? isFromReceiveAll = null)
        {
            // LoadProperty neither marks the object dirty nor runs rules. MarkDirty(true) then
            // flags the object without raising change events, so Save sends it to
            // DataPortal_Update even when nothing else changed; an unchanged object would
            // otherwise be returned without a save.
            LoadProperty<bool?>(IsFromReceiveAllProperty, isFromReceiveAll);
            MarkDirty(true);
            return Save();
        }
        #endregion

        #region Save Invoice
        //<summary>
        // Calls the save method to either insert / update /delete the object values to database.
        //</summary>
        public new Invoice Save()
        {
            // The delete check comes first, so a new object marked deleted is judged by the delete
            // permission before the add permission.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Invoice"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Invoice"));
            // The edit permission is checked for every save, so deleting or inserting also
            // requires it.
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Invoice"));

            return base.Save();
        }
        #endregion

        #region DataPortal_Create
        //<summary>
        // Load the default values while creating an invoice
        //</summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            //Load values into backgroung variable.
            LoadProperty<PackingSlipList>(PackingSlipListProperty, PackingSlipList.NewPackingSlipList());
            // RunLocal creates the invoice on the client without a server call. The empty packing
            // slip list is in place before AddPackingSlip or UpdateChildrenInsert can read it.
            base.DataPortal_Create();
        }
        #endregion

        #region DataPortal_Fetch

        private void DataPortal_Fetch(DoubleCriteria<int, bool> criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.InvoiceGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceID", criteria.Value1));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // When no row is found, the fetch throws only if Value2 is true. Otherwise
                        // the caller gets an Invoice holding default values, with InvoiceID 0.
                        if (rdr.Read())
                            Fetch(rdr);
                        else if (criteria.Value2)
                            throw new DataPortalException(ExceptionResources.InvoiceGet, this);
                    }
                }
            }
        }
        #endregion

        #region Fetch
        //<summary>
        // Retrieves values from the NullableDataReader object and loads them into the properties.
        //</summary>
        //<param name="rdr">NullableDataReader</param>
        private void Fetch(NullableDataReader rdr)
        {
            var invoiceID = rdr.GetInt32("InvoiceID");
            LoadProperty<int>(InvoiceIDProperty, invoiceID);
            LoadProperty<string>(InvoiceNumberProperty, rdr.GetNullableString("InvoiceNumber"));
            // This copy keeps the number as it was loaded. CheckUpdate compares against it to skip
            // the duplicate check while the number and type are unchanged.
            LoadProperty<string>(OriginalInvoiceNumberProperty, rdr.GetNullableString("InvoiceNumber"));
            LoadProperty<int?>(PurchaseOrderIDProperty, rdr.GetNullableInt32("PurchaseOrderID"));
            LoadProperty<int?>(CreditCardIDProperty, rdr.GetNullableInt32("CreditCardID"));
            LoadProperty<int?>(OrderReceiveStatusIDProperty, rdr.GetNullableInt32("OrderReceiveStatusID"));
            LoadProperty<string>(OrderReceiveStatusProperty, rdr.GetNullableString("OrderReceiveStatus"));
            LoadProperty<int?>(PaymentTermIDProperty, rdr.GetNullableInt32("PaymentTermID"));
            LoadProperty<string>(PaymentTermProperty, rdr.GetNullableString("PaymentTerm"));
            LoadProperty<int>(VendorIDProperty, rdr.GetInt32("VendorID"));
            LoadProperty<string>(VendorNameProperty, rdr.GetNullableString("VendorName"));
            LoadProperty<string>(VendorCodeProperty, rdr.GetNullableString("VendorCode"));
            LoadProperty<string>(PurchaseOrderNumberProperty, rdr.GetNullableString("PurchaseOrderNumber"));
            LoadProperty<string>(CreditCardTypeProperty, rdr.GetNullableString("CreditCardType"));
            LoadProperty<string>(LastFourDigitsProperty, rdr.GetNullableString("LastFourDigits"));
            LoadProperty<decimal?>(TotalAmountProperty, rdr.GetNullableDecimal("TotalAmount"));
            LoadProperty<DateTime?>(InvoiceDateProperty, rdr.GetNullableDateTime("InvoiceDate"));
            LoadProperty<DateTime?>(ReceiveDateProperty, rdr.GetNullableDateTime("ReceiveDate"));
            LoadProperty<int>(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty<int>(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty<string>(InvoiceTypeProperty, rdr.GetString("InvoiceType"));
            // This copy is the type counterpart of OriginalInvoiceNumber and is used by
            // CheckUpdate in the same way.
            LoadProperty<string>(OriginalInvoiceTypeProperty, rdr.GetString("InvoiceType"));
            // The unencumbered amount is loaded only for invoices tied to a purchase order, and
            // otherwise keeps its default. If either column is null, the lifted subtraction yields
            // null. For example, FundedAmount 500.00 minus Encumbered 120.50 gives 379.50.
            if (ReadProperty(PurchaseOrderIDProperty).HasValue)
                LoadProperty<decimal?>(POUnencumberedAmountProperty,
                                       rdr.GetNullableDecimal("FundedAmount") - rdr.GetNullableDecimal("Encumbered"));
            LoadProperty<int?>(PayableIDProperty, rdr.GetNullableInt32("PayableID"));
            LoadProperty<bool>(IsOutsourcedProperty, rdr.GetBoolean("IsOutsourced"));
            //Entities
            LoadProperty<string>(VendorNameWithCodeProperty, string.Format(StringResources.DisplayNameCodeFormat, ReadProperty(VendorNameProperty), ReadProperty(VendorCodeProperty)));

            LoadProperty<PackingSlipList>(PackingSlipListProperty, PackingSlipList.GetPackingSlipList(invoiceID));
            // The checksum must stay the last load, so it covers every value loaded above, the
            // packing slips included. CheckConcurrency builds a second Invoice through this same
            // method, so both sides are computed the same way; a field loaded after this line
            // would not be part of the comparison.
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
            Logger.Bug("Fetch Crc32: {0}", ReadProperty(Crc32Property));
        }
        #endregion

        #region DataPortal_Insert
        //<summary>
        // Method to insert object values to the database. This method is used by the save method.
        //</summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // The creating and modifying user are stamped here, at save time, not when the object
            // is created.
            LoadProperty(CreatedUserIDProperty, Function.GetCurrentUserID());
            LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                //Step:  Check for duplicate if the InvoiceNumber is not empty.
                if (ReadProperty(InvoiceNumberProperty) != string.Empty)
                    CheckInsert(ReadProperty(VendorIDProperty), ReadProperty(InvoiceNumberProperty), ReadProperty(InvoiceTypeProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.InvoiceInsert"))
                {

                    //Step:  Set the common variale of the Invoice.
                    SetValues(ctx, cmd);

                    //Step:  Add parameters for out values.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_InvoiceID", DbType.Int32));
                    // CreatedUserID, VendorID, PurchaseOrderID and CreditCardID are sent only on
                    // insert. Later changes to them are not written by InvoiceUpdate.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty(VendorIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderID", ReadProperty(PurchaseOrderIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardID", ReadProperty(CreditCardIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    //Step:  Execute the non query and check for concurrency.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.InvoiceNew, this);

                    //Step:  Load values in the out parameter.
                    LoadProperty<int>(InvoiceIDProperty, (int)cmd.Parameters["@p_InvoiceID"].Value);

                    //Step:  Start inserting child records.
                    UpdateChildrenInsert();

                    // The original copies and the checksum are refreshed only after the row and
                    // its children are stored. The next update then compares against what was just
                    // written, and the next concurrency check matches this save.
                    LoadProperty<string>(OriginalInvoiceNumberProperty, ReadProperty(InvoiceNumberProperty));
                    LoadProperty<string>(OriginalInvoiceTypeProperty, ReadProperty(InvoiceTypeProperty));
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                    Logger.Bug("Fetch Crc32: {0}", ReadProperty(Crc32Property));
                }
            }
        }
        #endregion

        #region DataPortal_Update
        //<summary>
        // Method to update the changes made to the object to the database.
        //</summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // This must precede SetValues, which passes ModifiedUserID to the stored procedure.
            LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                //Step:  Check if the object has been modified since the last fetch
                CheckConcurrency(ReadProperty(InvoiceIDProperty));
                // The duplicate check follows the concurrency check, so a stale object fails with
                // the concurrency error first. Both checks run before the command and the child
                // updates.
                CheckUpdate(ReadProperty(VendorIDProperty), ReadProperty(InvoiceNumberProperty), ReadProperty(InvoiceTypeProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.InvoiceUpdate"))
                {

                    //Step:  Make changes to the various child items.
                    UpdateChildrenUpdate();
                    if (!ReadProperty(ReOpenInvoiceProperty))
                    {
                        // The status is recalculated only when the invoice is not being reopened
                        // and is not ClosedPaid. This must run before SetValues, which copies
                        // OrderReceiveStatusID into the command, so a change to Closed is written
                        // in the same update.
                        if (ReadProperty(OrderReceiveStatusIDProperty) != (int)FASTER.Application.Common.OrderReceiveStatus.ClosedPaid)
                        {
                            //Step:  Set the invoice status by checking for the total receiving value.
                            SetInvoiceStatus();
                        }
                    }
                    //Step:  Set the common variable of the invoice.
                    SetValues(ctx, cmd);

                    //Step:  Add parameters that are not Context Info or out for the Invoice.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceID", ReadProperty(InvoiceIDProperty)));
                    // PayableID is written only on update, never on insert.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PayableID", ReadProperty(PayableIDProperty)));

                    //Step:  //Execute the non query and check for concurrency.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.InvoiceUpdate, this);

                    // This refresh is the same as after insert. Without it, a second save of this
                    // object would fail the concurrency check against its own earlier update.
                    LoadProperty<string>(OriginalInvoiceNumberProperty, ReadProperty(InvoiceNumberProperty));
                    LoadProperty<string>(OriginalInvoiceTypeProperty, ReadProperty(InvoiceTypeProperty));
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                    Logger.Bug("Fetch Crc32: {0}", ReadProperty(Crc32Property));
                }
            }
        }
        #endregion

        #region SetValues

        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceNumber", ReadProperty(InvoiceNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OrderReceiveStatusID", ReadProperty(OrderReceiveStatusIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentTermID", ReadProperty(PaymentTermIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TotalAmount", ReadProperty(TotalAmountProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceDate", ReadProperty(InvoiceDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReceiveDate", ReadProperty(ReceiveDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceType", ReadProperty(InvoiceTypeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsOutsourced", ReadProperty(IsOutsourcedProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            // The caller's identity name goes to the database as context info with every write.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
        }

        #endregion

        #region DataPortal_DeleteSelf

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deleting a loaded object passes its own ID. IsNew is false then, so its existing
            // checksum is used for the concurrency check.
            DataPortal_Delete(GetProperty(InvoiceIDProperty));
        }

        #endregion

        #region DataPortal_Delete
        //<summary>
        // Method to delete the object from the database.
        //</summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                //Step:  Load the invoice when deleted by ID, so its checksum and packing slips are known.
                if (IsNew)
                    DataPortal_Fetch(new DoubleCriteria<int, bool>(criteria, true));

                //Step:  Check if the object has been modified since the last fetch.
                CheckConcurrency(criteria);

                // Packing slips are removed before InvoiceDelete runs, and everything shares the
                // one transaction scope, so a failed invoice delete leaves the slips in place too.
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.InvoiceDelete"))
                {

                    //Step:  Remove the packing slips of the invoice.
                    HandleChildren();

                    //Step:  Set the command type to store procedure and delete command text.
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "Inventory.InvoiceDelete";

                    //Step:  Add parameters that are not Context Info or out for the Invoice.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceID", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                    //Step:  //Execute the non query and check for concurrency.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.InvoiceDelete, this);
                }
            }
        }
        #endregion

        #region ChildSave Methods

        #region Insert Child Records

        //<summary>
        // Used to Insert Child Records
        //</summary>
        private void UpdateChildrenInsert()
        {
            //Step:  Add packing slip(s).
            DataPortal.UpdateChild(ReadProperty(PackingSlipListProperty), this);
        }
        #endregion

        #region Update Child Records

        //<summary>
        // Used to Update Child Records
        //</summary>
        private void UpdateChildrenUpdate()
        {
            //Step:  Add/update/delete packing slip(s).
            DataPortal.UpdateChild(ReadProperty(PackingSlipListProperty));
        }
        #endregion

        #region Handle Children

        //<summary>
        // Clears the children packing slip collection.
        //</summary>
        private void HandleChildren()
        {
            // Clearing a CSLA child list moves its items to the deleted list, so the UpdateChild
            // that follows deletes those packing slips. This happens before the invoice row itself
            // is deleted.
            ReadProperty(PackingSlipListProperty).Clear();
            UpdateChildrenUpdate();
        }
        #endregion


        //<summary>
        // Method to be called internally to update the child object.
        //</summary>		
        private void Child_Update()
        {
            // Saving as a child runs the same concurrency, duplicate and status steps as a direct
            // update.
            DataPortal_Update();
        }


        //<summary>
        // Checks that the invoice still exists and has not been modified since it was fetched.
        //</summary>
        private void CheckConcurrency(int invoiceID)
        {
            Invoice obj = null;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.InvoiceGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceID", invoiceID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                            obj = new Invoice( rdr );
                    }
                }
            }
            // A null result means InvoiceGet returned no row, so the invoice has been deleted
            // since it was read.
            if(Equals(obj, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "Invoice"), this);

            Logger.Bug("temp: {0} {1} {2}", obj, obj.InvoiceNumber, obj.Crc32);
            Logger.Bug("this: {0} {1} {2}", this, InvoiceNumber, Crc32);

            // The checksum taken when this object was loaded or last saved is compared with one
            // computed over a fresh read of the same row. Any difference means another save
            // reached the row in between, so this one is refused rather than overwriting it.
            if (ReadProperty(Crc32Property).Equals(obj.Crc32).Equals(false ))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "Invoice"), this);
        }

        //<summary>
        // Checks for a duplicate invoice number and type for the vendor.
        //</summary>
        private void CheckInsert(int vendorID, string invoiceNumber, string invoiceType)
        {
            bool isExist = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.InvoiceGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceNumber", invoiceNumber));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", vendorID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceType", invoiceType));
                    // Any non-null first column from InvoiceGet counts as an existing invoice with
                    // the same number, vendor and type.
                    isExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }
            if (isExist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        //<summary>
        // Checks for duplicates InvoiceNumber according to its vendor.
        //</summary>
        private void CheckUpdate(int vendorID, string invoiceNumber, string invoiceType)
        {
            ChangeState state = Function.GetChangeState(ReadProperty(OriginalInvoiceNumberProperty), invoiceNumber);
            ChangeState state2 = Function.GetChangeState(ReadProperty(OriginalInvoiceTypeProperty), invoiceType);
            // The duplicate check runs as soon as either the number or the type differs from its
            // loaded value, since either change can collide with another invoice of the same
            // vendor.
            if (state.Equals(ChangeState.NoChange) && state2.Equals(ChangeState.NoChange))
            {
                // no change, allow it to continue
                return;
            }
            CheckInsert(vendorID, invoiceNumber, invoiceType);
        }
        #endregion

        #region Packing Slip Update

        //<summary>
        // Method to Add a object to the packing slip collection.
        //</summary>
        public void AddPackingSlip(string packingSlipNumber, int orderReceiveStatusID, DateTime receiveDate, string refrenceNumber)
        {
            // The new slip is stored only when the invoice is saved, through UpdateChild. Until
            // then it exists only in this list.
            PackingSlip tempItem = PackingSlip.NewPackingSlip();
            tempItem.PackingSlipNumber = packingSlipNumber;
            tempItem.OrderReceiveStatusID = orderReceiveStatusID;
            tempItem.ReceiveDate = receiveDate;
            tempItem.ReferenceNumber = refrenceNumber;
            ReadProperty(PackingSlipListProperty).Add(tempItem);
        }

        //<summary>
        // Makes no change to the packing slip collection.
        //</summary>
        public void UpdatePackingSlip(PackingSlip item)
        {
        }

        #endregion

        #region Remove Packing Slip

        //<summary>
        // Method to Remove a object from the packing slip collection.
        //</summary>
        public void RemovePackingSlip(int packingSlipID)
        {
            bool packingSlipFound = false;
            foreach (PackingSlip packingSlip in ReadProperty(PackingSlipListProperty))
            {
                if (packingSlip.PackingSlipID == packingSlipID)
                {
                    // The loop stops right after Remove. Changing a collection while a foreach
                    // walks it makes the next step throw InvalidOperationException.
                    ReadProperty(PackingSlipListProperty).Remove(packingSlip);
                    packingSlipFound = true;
                    break;
                }
            }
            // A plain Exception is thrown when no slip has the given ID, and the list is left
            // unchanged.
            if (packingSlipFound.Equals(false))
                throw new Exception(string.Format(StringResources.EntityNotExist, "Packing Slip"));
        }
        #endregion


        #region Set Invoice Status
        ///<summary>
        /// If invoice is created from receive all feature and total cost equals in PO and invoice
        /// then status should be changes to complete.
        ///</summary>
        private void SetInvoiceStatus()
        {
            // Only an explicit false skips the check. Null counts the same as true.
            if (!IsFromReceiveAll.HasValue || Convert.ToBoolean(IsFromReceiveAll))
            {
                decimal totalCost = ReceiveLineItemInfo.GetReceiveTotalCost(ReadProperty(InvoiceIDProperty));
                // A null TotalAmount counts as 0. Both sides are rounded to two places with the
                // default to-even rounding. For example, 100.004 against a receive total of 100.00
                // gives 100.00 = 100.00 and closes the invoice, and 2.345 rounds to 2.34. This
                // path only ever sets Closed; it never moves the status back.
                if (Math.Round(ReadProperty(TotalAmountProperty) ?? 0m ,2).Equals( Math.Round(totalCost ,2)))
                {
                    LoadProperty(OrderReceiveStatusIDProperty, (int)FASTER.Application.Common.OrderReceiveStatus.Closed);
                }
            }
        }
        #endregion
        #endregion

        #region Other methods

        #region Get Simple Order Info

        public static SimpleOrderInfo VerifyInvoice(int invoiceID)
        {
            return Csla.DataPortal.Execute<VerifyInvoiceCommand>(
                new VerifyInvoiceCommand(invoiceID)).SimpleOrderInfo;
        }

        #region VerifyInvoiceCommand class

        /// <summary>
        /// The command runs InvoiceVerify through the data portal and returns only the
        /// SimpleOrderInfo it fills.
        /// </summary>
        [Serializable]
        private class VerifyInvoiceCommand :
            CommandBase<VerifyInvoiceCommand>
        {
            private SimpleOrderInfo _simpleOrderInfo;

            public SimpleOrderInfo SimpleOrderInfo
            {
                get { return _simpleOrderInfo; }
            }

            private readonly int _invoiceID;
            public int InvoiceID
            {
                get
                {
                    return _invoiceID;
                }
            }

            public VerifyInvoiceCommand(int invoiceID)
            {
                _invoiceID = invoiceID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                        "Inventory.InvoiceVerify"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceID", _invoiceID));

                        using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader( true)))
                        {
                            bool found = false;

                            while (rdr.Read())
                            {
                                int? receiveStatusID = rdr.GetNullableInt32("OrderReceiveStatusID");
                                // Rows are read only until the first one whose status is Open, and
                                // any later rows are ignored.
                                if (receiveStatusID == (int)FASTER.Application.Common.OrderReceiveStatus.Open)
                                {
                                    _simpleOrderInfo = new SimpleOrderInfo();
                                    _simpleOrderInfo.ShippingLocationID = rdr.GetNullableInt32("ShippingLocationID");
                                    _simpleOrderInfo.ShippingLocation = rdr.GetNullableString("ShippingLocationName");
                                    _simpleOrderInfo.TaxCodeID = rdr.GetNullableInt32("TaxCodeID");
                                    _simpleOrderInfo.TaxCode = rdr.GetNullableString("TaxCode");
                                    _simpleOrderInfo.OrderID = rdr.GetNullableInt32("OrderID");
                                    found = true;
                                    break;
                                }
                            }

                            if (!found)
                            {
                                // With no Open row, every field is null. This differs from the 0
                                // and empty defaults a new SimpleOrderInfo starts with.
                                _simpleOrderInfo = new SimpleOrderInfo();
                                _simpleOrderInfo.ShippingLocationID = null;
                                _simpleOrderInfo.ShippingLocation = null;
                                _simpleOrderInfo.TaxCodeID = null;
                                _simpleOrderInfo.TaxCode = null;
                                _simpleOrderInfo.OrderID = null;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #endregion

        #endregion
        #endregion
    }
    #endregion
}
