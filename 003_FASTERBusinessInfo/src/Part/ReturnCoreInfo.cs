using System;
using Csla;
using Csla.DataPortalClient;
using Csla.Serialization;
using FASTER.Application.Common;
using System.Data;
using System.Security;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// ReturnCoreInfo (read only object).<br/>
    /// Return standard business controller
    /// </summary>
    [Serializable]
    public class ReturnCoreInfo : ReadOnlyBase<ReturnCoreInfo>
    {
        #region Business methods

        /// <summary>
        /// Most properties here are registered with an explicit name and friendly name; that name
        /// string must match the public property name exactly, since the getters look values up
        /// through these PropertyInfo objects.
        /// </summary>
        private static readonly PropertyInfo<int> ReturnCoreIDProperty = RegisterProperty(new PropertyInfo<int>("ReturnCoreID", "Return Core ID"));
        private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty(new PropertyInfo<int>("DocumentID", "Document ID"));
        private static readonly PropertyInfo<int?> PartIssueIDProperty = RegisterProperty<int?>(c => c.PartIssueID);
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty(new PropertyInfo<int>("PartID", "Part ID"));
        private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty(new PropertyInfo<string>("PartName", "Part Name"));
        private static readonly PropertyInfo<string> VendorPartNumberProperty = RegisterProperty(new PropertyInfo<string>("VendorPartNumber", "Vendor Part Number"));
        private static readonly PropertyInfo<string> FasterPartNumberProperty = RegisterProperty(new PropertyInfo<string>("FasterPartNumber", "Faster Part Number"));
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty(new PropertyInfo<int>("VendorID", "Vendor ID"));
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty(new PropertyInfo<string>("VendorName", "Vendor Name"));
        private static readonly PropertyInfo<decimal> ReturnQuantityProperty = RegisterProperty(new PropertyInfo<decimal>("ReturnQuantity", "Return Quantity"));
        private static readonly PropertyInfo<decimal> UnitPriceProperty = RegisterProperty(new PropertyInfo<decimal>("UnitPrice", "Unit Price"));
        private static readonly PropertyInfo<DateTime?> ReturnedDateProperty = RegisterProperty(new PropertyInfo<DateTime?>("ReturnedDate", "Returned Date"));
        private static readonly PropertyInfo<DateTime?> ShippedDateProperty = RegisterProperty(new PropertyInfo<DateTime?>("ShippedDate", "Shipped Date"));
        private static readonly PropertyInfo<int?> InvoiceIDProperty = RegisterProperty(new PropertyInfo<int?>("InvoiceID", "Invoice ID"));
        private static readonly PropertyInfo<int?> VendorPartIDProperty = RegisterProperty(new PropertyInfo<int?>("VendorPartID", "Vendor Part ID"));
        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty(new PropertyInfo<string>("Storeroom", "Store Room"));
        private static readonly PropertyInfo<string> RmaRgaNumberProperty = RegisterProperty(new PropertyInfo<string>("RmaRgaNumber", "Rma Rga Number"));
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty(new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty(new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty(new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty(new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        private static readonly PropertyInfo<int> ReturnStatusIDProperty = RegisterProperty(new PropertyInfo<int>("ReturnStatusID", "ReturnStatus ID"));
        private static readonly PropertyInfo<string> InvoiceNumberProperty = RegisterProperty(new PropertyInfo<string>("InvoiceNumber", "Invoice Number"));
        private static readonly PropertyInfo<int?> CreditIDProperty = RegisterProperty(new PropertyInfo<int?>("CreditID", "Credit ID"));
        /// <summary>
        /// Not a database column of its own; Fetch builds it from the vendor name and code.
        /// </summary>
        private static readonly PropertyInfo<string> VendorExProperty = RegisterProperty<string>(c => c.VendorEx);
        private static readonly PropertyInfo<int?> PartIssueOtherChargeIDProperty = RegisterProperty<int?>(c => c.PartIssueOtherChargeID);
        private static readonly PropertyInfo<string> PartIssueOtherChargeTypeProperty = RegisterProperty<string>(c => c.PartIssueOtherChargeType);
        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(c => c.UnitMeasure);

        /// <summary>
        /// Gets the Return Core ID.
        /// </summary>
        /// <value>The Return Core ID.</value>
        public int ReturnCoreID
        {
            get { return GetProperty(ReturnCoreIDProperty); }
        }

        /// <summary>
        /// Gets the Document ID.
        /// </summary>
        /// <value>The Document ID.</value>
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
        }

        /// <summary>
        /// Gets the Part Issue ID.
        /// </summary>
        /// <value>The Part Issue ID.</value>
        public int? PartIssueID
        {
            get { return GetProperty(PartIssueIDProperty); }
        }

        /// <summary>
        /// Gets the Part ID.
        /// </summary>
        /// <value>The Part ID.</value>
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        /// <summary>
        /// Gets the Part Name.
        /// </summary>
        /// <value>The Part Name.</value>
        public string PartName
        {
            get { return GetProperty(PartNameProperty); }
        }

        /// <summary>
        /// Gets the Vendor PartNumber.
        /// </summary>
        /// <value>The Vendor PartNumber.</value>
        public string VendorPartNumber
        {
            get { return GetProperty(VendorPartNumberProperty); }
        }

        /// <summary>
        /// Gets the Faster PartNumber.
        /// </summary>
        /// <value>The Faster PartNumber.</value>
        public string FasterPartNumber
        {
            get { return GetProperty(FasterPartNumberProperty); }
        }

        /// <summary>
        /// Gets the Vendor ID.
        /// </summary>
        /// <value>The Vendor ID.</value>
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }

        /// <summary>
        /// Gets the Vendor Name.
        /// </summary>
        /// <value>The Vendor Name.</value>
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }

        /// <summary>
        /// Gets the Return Quantity.
        /// </summary>
        /// <value>The Return Quantity.</value>
        public decimal ReturnQuantity
        {
            get { return GetProperty(ReturnQuantityProperty); }
        }

        /// <summary>
        /// Gets the Unit Price.
        /// </summary>
        /// <value>The Unit Price.</value>
        public decimal UnitPrice
        {
            get { return GetProperty(UnitPriceProperty); }
        }

        /// <summary>
        /// Gets the Returned Date.
        /// </summary>
        /// <value>The Returned Date.</value>
        public DateTime? ReturnedDate
        {
            // Null dates stay null; a value goes through Function.ToLocalTime on each read.
            get { return Function.ToLocalTime(GetProperty(ReturnedDateProperty)); }
        }

        /// <summary>
        /// Gets the Shipped Date.
        /// </summary>
        /// <value>The Shipped Date.</value>
        public DateTime? ShippedDate
        {
            get { return Function.ToLocalTime(GetProperty(ShippedDateProperty)); }
        }

        /// <summary>
        /// Gets the Invoice ID.
        /// </summary>
        /// <value>The Invoice ID.</value>
        public int? InvoiceID
        {
            get { return GetProperty(InvoiceIDProperty); }
        }

        /// <summary>
        /// Gets the Vendor Part ID.
        /// </summary>
        /// <value>The Vendor Part ID.</value>
        public int? VendorPartID
        {
            get { return GetProperty(VendorPartIDProperty); }
        }

        /// <summary>
        /// Gets the Storeroom.
        /// </summary>
        /// <value>The Storeroom.</value>
        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
        }

        /// <summary>
        /// Gets the Rma Rga Number.
        /// </summary>
        /// <value>The Rma Rga Number.</value>
        public string RmaRgaNumber
        {
            get { return GetProperty(RmaRgaNumberProperty); }
        }

        /// <summary>
        /// Gets the Created UserID.
        /// </summary>
        /// <value>The Created UserID.</value>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        /// <summary>
        /// Gets the Created Date.
        /// </summary>
        /// <value>The Created Date.</value>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        /// <summary>
        /// Gets the Modified UserID.
        /// </summary>
        /// <value>The Modified UserID.</value>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Gets the Modified Date.
        /// </summary>
        /// <value>The Modified Date.</value>
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Gets the Return Status ID.
        /// </summary>
        /// <value>The Return Status ID.</value>
        public int ReturnStatusID
        {
            get { return GetProperty(ReturnStatusIDProperty); }
        }

        /// <summary>
        /// Gets the Vendor Invoice Number.
        /// </summary>
        /// <value>The  Invoice Number.</value>
        public string InvoiceNumber
        {
            get { return GetProperty(InvoiceNumberProperty); }
        }

        /// <summary>
        /// Gets the Credit ID.
        /// </summary>
        /// <value>The Credit ID.</value>
        public int? CreditID
        {
            get { return GetProperty(CreditIDProperty); }
        }

        /// <summary>
        /// Gets the Vendor Ex.
        /// </summary>
        /// <value>The Vendor Ex.</value>
        public string VendorEx
        {
            get { return GetProperty(VendorExProperty); }
        }

        /// <summary>
        /// Gets the PartIssueOtherChargeID.
        /// </summary>
        /// <value>The PartIssueOtherChargeID.</value>
        public int? PartIssueOtherChargeID
        {
            get { return GetProperty(PartIssueOtherChargeIDProperty); }
        }

        /// <summary>
        /// Gets the PartIssueOtherChargeType.
        /// </summary>
        /// <value>The PartIssueOtherChargeType.</value>
        public string PartIssueOtherChargeType
        {
            get { return GetProperty(PartIssueOtherChargeTypeProperty); }
        }

        /// <summary>
        /// Gets the UnitMeasure.
        /// </summary>
        /// <value>The UnitMeasure.</value>
        public string UnitMeasure
        {
            get { return GetProperty(UnitMeasureProperty); }
        }
        #endregion

        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Gets the <see cref="ReturnCoreInfo"/> object of the specified core return.
        /// </summary>
        /// <param name="returnCoreID">Unique core return identification value.</param>
        /// <returns>A <see cref="ReturnCoreInfo"/> object.</returns>
        public static ReturnCoreInfo GetInfo(int returnCoreID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReturnCoreInfo"));

            // The return core ID becomes the criteria for DataPortal_Fetch, whose int parameter
            // must match it.
            return DataPortal.Fetch<ReturnCoreInfo>(returnCoreID);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ReturnCoreInfo"/> class.
        /// </summary>
        /// <remarks>Require use of factory method.</remarks>
        private ReturnCoreInfo()
        { /* Require use of factory method */ }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReturnCoreInfo"/> class.
        /// </summary>
        /// <param name="rdr">The rdr.</param>
        internal ReturnCoreInfo(NullableDataReader rdr)
        {
            // Lets a list in this assembly build each item from a reader it is already iterating,
            // so no per-item query is made.
            Fetch(rdr);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Finds the specified ReturnCoreInfo Object.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Opens a connection through the multi-tenant manager; the using blocks close the
            // reader, command and connection even when the row is missing and an exception is
            // thrown.
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnCoreGet"))
                {
                    cmd.Parameters.Add(
                        connectionManager.CreateParameter("@p_ReturnCoreID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used; a missing row is an error rather than an
                        // empty object.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.ReturnCoreGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the business object's field values from a NullableDataReader.
        /// </summary>
        /// <param name="rdr">NullableDataReader containing data</param>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(ReturnCoreIDProperty, rdr.GetInt32("ReturnCoreID"));
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(PartIssueIDProperty, rdr.GetNullableInt32("PartIssueID"));
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            // Read with GetString, so these columns are treated as required, while the nullable
            // getters further down accept null.
            LoadProperty(PartNameProperty, rdr.GetString("PartName"));
            LoadProperty(VendorNameProperty, rdr.GetString("VendorName"));
            LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
            // The column is named ReturnQty while the property is ReturnQuantity, so renaming
            // either side must keep this mapping in step.
            LoadProperty(ReturnQuantityProperty, rdr.GetDecimal("ReturnQty"));
            LoadProperty(UnitPriceProperty, rdr.GetDecimal("UnitPrice"));
            LoadProperty(ReturnedDateProperty, rdr.GetNullableDateTime("ReturnedDate"));
            LoadProperty(ShippedDateProperty, rdr.GetNullableDateTime("ShippedDate"));
            LoadProperty(ReturnStatusIDProperty, rdr.GetInt32("ReturnStatusID"));
            LoadProperty(InvoiceIDProperty, rdr.GetNullableInt32("InvoiceID"));
            LoadProperty(VendorPartIDProperty, rdr.GetNullableInt32("VendorPartID"));
            LoadProperty(StoreroomProperty, rdr.GetString("Storeroom"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            // The column read is RmaNumber although the property is RmaRgaNumber.
            LoadProperty(RmaRgaNumberProperty, rdr.GetNullableString("RmaNumber"));
            LoadProperty(VendorPartNumberProperty, rdr.GetNullableString("VendorPartNumber"));
            LoadProperty(FasterPartNumberProperty, rdr.GetNullableString("FasterPartNumber"));
            LoadProperty(CreditIDProperty, rdr.GetNullableInt32("CreditID"));

            LoadProperty(InvoiceNumberProperty, rdr.GetNullableString("InvoiceNumber"));
            // VendorName is read a second time here to build the display form "name [code]"; for
            // example, a vendor name of Acme with code AC12 gives "Acme [AC12]". VendorCode is not
            // kept as a property of its own.
            LoadProperty(VendorExProperty, String.Format("{0} [{1}]", rdr.GetString("VendorName"), rdr.GetString("VendorCode")));
            LoadProperty(PartIssueOtherChargeIDProperty, rdr.GetNullableInt32("PartIssueOtherChargeID"));
            LoadProperty(PartIssueOtherChargeTypeProperty, rdr.GetNullableString("PartIssueOtherChargeType"));
            // Read as required; a null unit of measure would not be accepted the way the nullable
            // string columns above are.
            LoadProperty(UnitMeasureProperty, rdr.GetString("UnitMeasure"));
        }

        #endregion
    }
}
