/*
 * Loads a read-only snapshot of one asset's acquisition data: acquire and in-service dates,
 * acquire and capitalized cost, purchase order, acquire title and type, and vendor. GetInfo checks
 * CanGetObject and asks the CSLA DataPortal to fetch by asset ID. That runs DataPortal_Fetch,
 * which executes the faster.AssetAcquireGet stored procedure and copies the first row into the
 * registered properties through Fetch. The internal constructor reuses the same Fetch for a reader
 * already positioned on a row, so both paths share one column mapping. Every property is get-only;
 * its value is set by LoadProperty during loading.
 */
using System;
using System.Data;
using System.Security;
using System.Data.SqlClient;
using FASTER.Application.Common;
using Csla;
using Csla.Data;


namespace FASTER.BusinessInfo.Asset
{

    [Serializable()]
    public class AssetTemplateAcquireInfo : ReadOnlyBase<AssetTemplateAcquireInfo>
    {

        #region Property Definitions

        //Named values for readable code
        private static PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetID", "Asset ID"));
        /// <summary>
        /// Dates are kept exactly as read from the database; conversion to local time happens only
        /// in the public getters.
        /// </summary>
        private static PropertyInfo<DateTime?> AcquireDateProperty = RegisterProperty<DateTime?>(new PropertyInfo<DateTime?>("AcquireDate", "Acquire Date"));
        private static PropertyInfo<DateTime?> InServiceDateProperty = RegisterProperty<DateTime?>(new PropertyInfo<DateTime?>("InServiceDate", "In Service Date"));
        private static PropertyInfo<decimal> AcquireCostProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("AcquireCost", "Acquire Cost"));
        private static PropertyInfo<decimal> AcquireCapitalizedCostProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("AcquireCapitalizedCost", "Acquire Capitalized Cost"));
        /// <summary>
        /// The nullable property types line up with the columns Fetch reads through GetNullable*
        /// calls, while AssetID and both costs are read as non-nullable values.
        /// </summary>
        private static PropertyInfo<int?> PurchaseOrderIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("PurchaseOrderID", "Purchase Order ID"));
        private static PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty<string>(new PropertyInfo<string>("PurchaseOrderNumber", "Purchase Order Number"));
        private static PropertyInfo<string> PurchaseOrderDescProperty = RegisterProperty<string>(new PropertyInfo<string>("PurchaseOrderDesc", "Purchase Order Description"));
        private static PropertyInfo<string> AcquireTitleProperty = RegisterProperty<string>(new PropertyInfo<string>("AcquireTitle", "Acquire Title"));
        private static PropertyInfo<int?> AcquireTypeIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("AcquireTypeID", "Acquire Type ID"));
        private static PropertyInfo<string> AcquireTypeProperty = RegisterProperty<string>(new PropertyInfo<string>("AcquireType", "Acquire Type"));
        private static PropertyInfo<int?> VendorIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("VendorID", "Vendor ID"));
        private static PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(new PropertyInfo<string>("VendorName", "Vendor Name"));
        private static PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(new PropertyInfo<string>("VendorCode", "Vendor Code"));
        #endregion  //Property Definitions

        #region Plugin Helper Methods
        #region Business Methods

        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }
        public DateTime? AcquireDate
        {
            // Function.ToLocalTime is applied on each read, so the stored value stays unconverted
            // and repeated reads never convert it twice.
            get { return Function.ToLocalTime(GetProperty(AcquireDateProperty)); }
        }
        public DateTime? InServiceDate
        {
            get { return Function.ToLocalTime(GetProperty(InServiceDateProperty)); }
        }
        public decimal AcquireCost
        {
            get { return GetProperty(AcquireCostProperty); }
        }
        public decimal AcquireCapitalizedCost
        {
            get { return GetProperty(AcquireCapitalizedCostProperty); }
        }
        public int? PurchaseOrderID
        {
            get { return GetProperty(PurchaseOrderIDProperty); }
        }
        public string PurchaseOrderNumber
        {
            get { return GetProperty(PurchaseOrderNumberProperty); }
        }
        public string PurchaseOrderDesc
        {
            get { return GetProperty(PurchaseOrderDescProperty); }
        }
        public string AcquireTitle
        {
            get
            {
                return GetProperty(AcquireTitleProperty);
            }
        }
        public int? AcquireTypeID
        {
            get
            {
                return GetProperty(AcquireTypeIDProperty);
            }
        }
        public string AcquireType
        {
            get
            {
                return GetProperty(AcquireTypeProperty);
            }
        }
        public int? VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }
        public string VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
        }
        #endregion //Business Methods

        #region Authorization Rules
        /// <summary>
        /// Always returns true, so the SecurityException in GetInfo is not reached as the code
        /// stands.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion //Authorization Rules

        #region Factory Methods
        #region Constructor

        /// <summary>
        /// Private so that callers go through GetInfo while the DataPortal can still create the
        /// instance before calling DataPortal_Fetch.
        /// </summary>
        private AssetTemplateAcquireInfo()
        {
            //Use factory methods and do not use direct creation.
        }
        /// <summary>
        /// Used for rows from a reader someone else is iterating. Because Fetch reads columns
        /// without calling Read, the reader must already be positioned on a row.
        /// </summary>
        internal AssetTemplateAcquireInfo(NullableDataReader dr)
        { Fetch(dr); }
        /// <summary>
        /// Supplies AssetID as the identity value the CSLA base class asks for, read directly with
        /// ReadProperty.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetIDProperty);
        }
        #endregion  //Constructor

        #region Data Access
        /// <summary>
        /// Returns a Info Object, based on given parameters.
        /// </summary>
        /// <param name="assetID">The Code of the Object to Retrieve.</param>
        /// <returns>A Info Object, filled with data.</returns>
        public static AssetTemplateAcquireInfo GetInfo(int assetID)
        {
            if (!AssetTemplateAcquireInfo.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateAcquireInfo"));

            // The DataPortal routes the int criteria to DataPortal_Fetch(int) by matching
            // parameter type, and returns the populated object.
            return DataPortal.Fetch<AssetTemplateAcquireInfo>(assetID);
        }

        /// <summary>
        /// Called by the server-side DataPortal to create a business object.
        /// </summary>
        /// <param name="criteria">An object containing the criteria values to retrieve the object.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // The connection comes from GetMultiTennantManager; the nested using blocks close the
            // reader first, then the command, then the connection.
            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connection.CreateCommand(CommandType.StoredProcedure, "faster.AssetAcquireGet"))
                {
                    //Set the parameter for the @AssetID to be the Integer ID
                    command.Parameters.Add(connection.CreateParameter("@p_AssetID", criteria));

                    //Execute the command
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        //First row is the header info
                        if (dr.Read())
                        {
                            // Only the first row is used, and any further rows from the procedure
                            // are ignored. With no row, the else branch throws
                            // DataPortalException, so GetInfo never returns an unfilled object.
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AssetTemplateAcquireInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the object's properties from the current row of the data reader.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            // Each column name must exist in the procedure's result set for the load to succeed.
            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));

            LoadProperty(AcquireDateProperty, dr.GetNullableDateTime("AcquireDate"));
            LoadProperty(InServiceDateProperty, dr.GetNullableDateTime("InServiceDate"));
            LoadProperty(AcquireCostProperty, dr.GetDecimal("AcquireCost"));
            LoadProperty(AcquireCapitalizedCostProperty, dr.GetDecimal("AcquireCapitalizedCost"));
            LoadProperty(PurchaseOrderIDProperty, dr.GetNullableInt32("PurchaseOrderID"));
            LoadProperty(PurchaseOrderNumberProperty, dr.GetNullableString("PurchaseOrderNumber"));
            LoadProperty(PurchaseOrderDescProperty, dr.GetNullableString("PurchaseOrderDesc"));
            LoadProperty(AcquireTitleProperty, dr.GetNullableString("AcquireTitle"));
            LoadProperty(AcquireTypeIDProperty, dr.GetNullableInt32("AcquireTypeID"));
            LoadProperty(AcquireTypeProperty, dr.GetNullableString("AcquireType"));
            // VendorID is read from the AcquireVendorID column, not from a column named VendorID.
            LoadProperty(VendorIDProperty, dr.GetNullableInt32("AcquireVendorID"));
            LoadProperty(VendorNameProperty, dr.GetNullableString("VendorName"));
            LoadProperty(VendorCodeProperty, dr.GetNullableString("VendorCode"));
        }
        #endregion //Data Access



        #endregion //Factory Methods
        #endregion
    }
}
