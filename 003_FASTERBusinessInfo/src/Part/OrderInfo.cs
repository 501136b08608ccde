#region Using Directives

using System;
using System.Data;
using System.Security;

using Csla;

using FASTER.Application.Common;

#endregion

namespace FASTER.BusinessInfo.Part
{
	/// <summary>
	/// This object represents an instance of <see cref="OrderInfo"/>.
	/// </summary>
	/// <remarks>
	/// Display Order Information Object
	/// </remarks>
	[Serializable()]
    public class OrderInfo : ReadOnlyBase<OrderInfo>
    {
        #region Attributes

        /// <summary>
        /// The order id.
        /// </summary>
        private static readonly PropertyInfo<int> OrderIDProperty = RegisterProperty<int>(typeof(OrderInfo), new PropertyInfo<int>("OrderID", "Order ID"));
		
        /// <summary>
        /// The purchase order id.
        /// </summary>
        private static readonly PropertyInfo<int?> PurchaseOrderIDProperty = RegisterProperty<int?>(typeof(OrderInfo), new PropertyInfo<int?>("PurchaseOrderID", "Purchase Order ID"));
		
        /// <summary>
        /// The purchase order number.
        /// </summary>
        private static readonly PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty<string>(typeof(OrderInfo), new PropertyInfo<string>("PurchaseOrderNumber", "Purchase Order Number"));

        /// <summary>
        /// The credit card type.
        /// </summary>
        private static readonly PropertyInfo<string> CreditCardTypeProperty = RegisterProperty<string>(typeof(OrderInfo), new PropertyInfo<string>("CreditCardType", "Credit Card Type"));

        /// <summary>
        /// To get Last four digits
        /// </summary>
        private static readonly PropertyInfo<string> LastFourDigitsProperty = RegisterProperty<string>(c => c.LastFourDigits);

        /// <summary>
        /// The credit card id.
        /// </summary>
        private static readonly PropertyInfo<int?> CreditCardIDProperty = RegisterProperty<int?>(typeof(OrderInfo), new PropertyInfo<int?>("CreditCardID", "Credit Card ID"));

		/// <summary>
		/// The receive status
		/// </summary>
        private static readonly PropertyInfo<int> OrderReceiveStatusIDProperty = RegisterProperty<int>(typeof(OrderInfo), new PropertyInfo<int>("OrderReceiveStatusID", "Order Receive Status ID"));
		
		/// <summary>
		/// The receive status
		/// </summary>
        private static readonly PropertyInfo<string> OrderReceiveStatusProperty = RegisterProperty<string>(typeof(OrderInfo), new PropertyInfo<string>("OrderReceiveStatus", "Order Receive Status"));
		
		/// <summary>
		/// The delivery status
		/// </summary>
        private static readonly PropertyInfo<int> OrderDeliveryStatusIDProperty = RegisterProperty<int>(typeof(OrderInfo), new PropertyInfo<int>("OrderDeliveryStatusID", "Order Receive Status ID"));
		
		/// <summary>
		/// The delivery status
		/// </summary>
        private static readonly PropertyInfo<string> OrderDeliveryStatusProperty = RegisterProperty<string>(typeof(OrderInfo), new PropertyInfo<string>("OrderDeliveryStatus", "Order Delivery Status"));

		/// <summary>
		/// The vendor id.
		/// </summary>
		private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(OrderInfo), new PropertyInfo<int>("VendorID", "Vendor ID"));
		
		/// <summary>
		/// The vendor name.
		/// </summary>
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(OrderInfo), new PropertyInfo<string>("VendorName", "Vendor Name"));
		
		/// <summary>
		/// The ven dor code.
		/// </summary>
        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(typeof(OrderInfo), new PropertyInfo<string>("VendorCode", "Vendor Code"));
		
		/// <summary>
		/// The vendor address.
		/// </summary>
        private static readonly PropertyInfo<string> VendorAddressProperty = RegisterProperty<string>(typeof(OrderInfo), new PropertyInfo<string>("VendorAddress", "Vendor Address"));
		
		/// <summary>
		/// The vendor phone.
		/// </summary>
        private static readonly PropertyInfo<string> VendorPhoneProperty = RegisterProperty<string>(typeof(OrderInfo), new PropertyInfo<string>("VendorPhone", "Vendor Phone"));

		/// <summary>
		/// The tax code id.
		/// </summary>
        private static readonly PropertyInfo<int?> TaxCodeIDProperty = RegisterProperty<int?>(typeof(OrderInfo), new PropertyInfo<int?>("TaxCodeID", "Tax Code ID"));

		/// <summary>
		/// The tax code.
		/// </summary>
        private static readonly PropertyInfo<string> TaxCodeProperty = RegisterProperty<string>(typeof(OrderInfo), new PropertyInfo<string>("TaxCode", "Tax Code"));
		
		/// <summary>
		/// The tax code desc.
		/// </summary>
        private static readonly PropertyInfo<string> TaxCodeDescProperty = RegisterProperty<string>(typeof(OrderInfo), new PropertyInfo<string>("TaxCodeDesc", "Tax Code Desc"));

		/// <summary>
		/// The shipping location id.
		/// </summary>
		private static readonly PropertyInfo<int> ShippingLocationIDProperty = RegisterProperty<int>(typeof(OrderInfo), new PropertyInfo<int>("ShippingLocationID", "Shipping Location ID"));
		
		/// <summary>
		/// The shipping location name.
		/// </summary>
        private static readonly PropertyInfo<string> ShippingLocationNameProperty = RegisterProperty<string>(typeof(OrderInfo), new PropertyInfo<string>("ShippingLocationName", "Shipping Location Name"));

		/// <summary>
		/// The shipping location address.
		/// </summary>
        private static readonly PropertyInfo<string> ShippingLocationAddressProperty = RegisterProperty<string>(c => c.ShippingLocationAddress);
		
		/// <summary>
		/// The shipping location city.
		/// </summary>
        private static readonly PropertyInfo<string> ShippingLocationCityProperty = RegisterProperty<string>(c => c.ShippingLocationCity);
		
		/// <summary>
		/// The shipping location state.
		/// </summary>
        private static readonly PropertyInfo<string> ShippingLocationStateProperty = RegisterProperty<string>(c => c.ShippingLocationState);
		
		/// <summary>
		/// The shipping location phone.
		/// </summary>
        private static readonly PropertyInfo<string> ShippingLocationPhoneProperty = RegisterProperty<string>(c => c.ShippingLocationPhone);

		/// <summary>
		/// The ordered by user id.
		/// </summary>
		private static readonly PropertyInfo<int> OrderedByUserIDProperty = RegisterProperty<int>(typeof(OrderInfo), new PropertyInfo<int>("OrderedByUserID", "Ordered By User ID"));
		
		/// <summary>
		/// The ordered by first name.
		/// </summary>
		private static readonly PropertyInfo<string> OrderedByFirstNameProperty = RegisterProperty<string>(typeof(OrderInfo), new PropertyInfo<string>("OrderedByFirstName", "Ordered By First Name"));
		
		/// <summary>
		/// The ordered by last name.
		/// </summary>
		private static readonly PropertyInfo<string> OrderedByLastNameProperty = RegisterProperty<string>(typeof(OrderInfo), new PropertyInfo<string>("OrderedByLastName", "Ordered By Last Name"));

		/// <summary>
		/// The order date.
		/// </summary>
		private static readonly PropertyInfo<DateTime> OrderDateProperty = RegisterProperty<DateTime>(typeof(OrderInfo), new PropertyInfo<DateTime>("OrderDate", "Order Date"));
		
		/// <summary>
		/// The delivery date.
		/// </summary>
        private static readonly PropertyInfo<DateTime> DeliveryDateProperty = RegisterProperty<DateTime>(typeof(OrderInfo), new PropertyInfo<DateTime>("DeliveryDate", "Delivery Date"));

		/// <summary>
		/// The vendor address ID.
		/// </summary>
        private static readonly PropertyInfo<int?> VendorAddressIDProperty = RegisterProperty<int?>(typeof(OrderInfo), new PropertyInfo<int?>("VendorAddressID", "Vendor Address ID"));
        
		/// <summary>
		/// The vendor city.
		/// </summary>
        private static readonly PropertyInfo<string> VendorCityProperty = RegisterProperty<string>(typeof(OrderInfo), new PropertyInfo<string>("VendorCity", "Vendor City"));
		
		/// <summary>
		/// The vendor state.
		/// </summary>
        private static readonly PropertyInfo<string> VendorStateProperty = RegisterProperty<string>(typeof(OrderInfo), new PropertyInfo<string>("VendorState", "Vendor State"));

		/// <summary>
		/// The vendor zip.
		/// </summary>
        private static readonly PropertyInfo<string> VendorZipProperty = RegisterProperty<string>(typeof(OrderInfo), new PropertyInfo<string>("VendorZip", "Vendor Zip"));

		/// <summary>
		/// The order line item info list.
		/// </summary>
		private static readonly PropertyInfo<OrderLineItemInfoList> OrderLineItemInfoListProperty = RegisterProperty<OrderLineItemInfoList>(typeof(OrderInfo), new PropertyInfo<OrderLineItemInfoList>("OrderLineItemInfoList", "Order Line Item List"));
        
		#endregion

        #region Properties

        /// <summary>
        /// The OrderID property.
        /// </summary>
        public int OrderID
        {
            // Like all the properties here, this one is read-only. Its value is set only by
            // LoadProperties during a fetch.
            get { return GetProperty(OrderIDProperty); }
        }

        /// <summary>
        /// Gets the Purchase Order ID.
        /// </summary>
        /// <value>Purchase Order ID.</value>
        public int? PurchaseOrderID
        {
            get { return GetProperty(PurchaseOrderIDProperty); }
        }

        /// <summary>
        /// Gets the Order Date
        /// </summary>
        /// <value>Order Date.</value>
        public DateTime OrderDate
        {
            // The stored value is treated as UTC and converted to local time on every read. Code
            // that needs the raw stored value must convert it back with Function.ToUtc.
            get { return Application.Common.Function.ToLocalTime(GetProperty(OrderDateProperty)); }
        }

        /// <summary>
        /// Gets the Delivery Date
        /// </summary>
        /// <value>Delivery Date.</value>
        public DateTime DeliveryDate
        {
            // Like OrderDate, this value is converted from stored UTC to local time on each read.
            get { return Application.Common.Function.ToLocalTime(GetProperty(DeliveryDateProperty)); }
        }

        /// <summary>
        /// Gets the Purchase Order ID.
        /// </summary>
        /// <value>Purchase Order ID.</value>
        public string PurchaseOrderNumber
        {
            get { return GetProperty(PurchaseOrderNumberProperty); }
        }

        /// <summary>
        /// Gets the credit card type
        /// </summary>
        /// <value>the card type.</value>
        public string CreditCardType
        {
            get { return GetProperty(CreditCardTypeProperty); }
        }

        /// <summary>
        /// Gets the creidt card last 4 digits
        /// </summary>
        /// <value>The las four digits.</value>
        public string LastFourDigits
        {
            get { return GetProperty(LastFourDigitsProperty); }
        }
        /// <summary>
        /// Gets the Credit Card ID of the card used to place order, null if no card was used
        /// </summary>
        public int? CreditCardID
        {
            // A null value means no card was used, so the card type and last four digits may also
            // be null.
            get { return GetProperty(CreditCardIDProperty); }
        }

		/// <summary>
		/// Gets the Receive Status ID of the Order.
		/// </summary>
		public int OrderReceiveStatusID
		{
			get { return GetProperty(OrderReceiveStatusIDProperty); }
		}

		/// <summary>
		/// Gets the Receive Status of the Order.
		/// </summary>
		public string OrderReceiveStatus
		{
			get { return GetProperty(OrderReceiveStatusProperty); }
		}

		/// <summary>
		/// Gets the delivery Status ID of the Order.
		/// </summary>
		public int OrderDeliveryStatusID
		{
			get { return GetProperty(OrderDeliveryStatusIDProperty); }
		}
		
		/// <summary>
		/// Gets the delivery Status of the Order.
		/// </summary>
		public string OrderDeliveryStatus
		{
			get { return GetProperty(OrderDeliveryStatusProperty); }
		}

		/// <summary>
		/// Gets the vendor id.
		/// </summary>
		/// <value>The vendor id.</value>
		public int VendorID
		{
			get { return GetProperty(VendorIDProperty); }
		}
		
		/// <summary>
		/// Gets the vendor name.
		/// </summary>
		/// <value>The vendor name.</value>
		public string VendorName
		{
			get { return GetProperty(VendorNameProperty); }
		}
		
		/// <summary>
		/// Gets the tax code id.
		/// </summary>
		/// <value>The tax code id.</value>
		public int? TaxCodeID
		{
			// This is nullable, matching the GetNullableInt32 read. The tax code and its
			// description can be null along with it.
			get { return GetProperty(TaxCodeIDProperty); }
		}

        /// <summary>
        /// Gets the tax code.
        /// </summary>
        /// <value>The tax code.</value>
        public string TaxCode
        {
            get { return GetProperty(TaxCodeProperty); }
        }

        /// <summary>
        /// Gets the tax code description.
        /// </summary>
        /// <value>The tax code description.</value>
        public string TaxCodeDesc
        {
            get { return GetProperty(TaxCodeDescProperty); }
        }

		/// <summary>
		/// Gets the shipping location id.
		/// </summary>
		/// <value>The shipping location id.</value>
		public int ShippingLocationID
		{
			get { return GetProperty(ShippingLocationIDProperty); }
		}

        /// <summary>
        /// Gets the shipping location name.
        /// </summary>
        /// <value>The shipping location name.</value>
        public string ShippingLocationName
        {
            get { return GetProperty(ShippingLocationNameProperty); }
        }

		/// <summary>
		/// Gets the shipping location address.
		/// </summary>
		/// <value>The shipping location address.</value>
		public string ShippingLocationAddress
		{
			get { return GetProperty(ShippingLocationAddressProperty); }
		}
	
		/// <summary>
		/// Gets the shipping location city.
		/// </summary>
		/// <value>The shipping location city.</value>
		public string ShippingLocationCity
		{
			get { return GetProperty(ShippingLocationCityProperty); }
		}
	
		/// <summary>
		/// Gets the shipping location state.
		/// </summary>
		/// <value>The shipping location state.</value>
		public string ShippingLocationState
		{
			get { return GetProperty(ShippingLocationStateProperty); }
		}
	
		/// <summary>
		/// Gets the shipping location phone.
		/// </summary>
		/// <value>The shipping location phone.</value>
		public string ShippingLocationPhone
		{
			get { return GetProperty(ShippingLocationPhoneProperty); }
		}

		/// <summary>
		/// Gets the ordered by user id.
		/// </summary>
		/// <value>The ordered by user id.</value>
		public int OrderedByUserID
		{
			get { return GetProperty(OrderedByUserIDProperty); }
		}
		
		/// <summary>
		/// Gets the ordered by first name.
		/// </summary>
		/// <value>The ordered by first name.</value>
		public string OrderedByFirstName
		{
			get { return GetProperty(OrderedByFirstNameProperty); }
		}
		
		/// <summary>
		/// Gets the ordered by last name.
		/// </summary>
		/// <value>The ordered by last name.</value>
		public string OrderedByLastName
		{
			get { return GetProperty(OrderedByLastNameProperty); }
		}

		/// <summary>
		/// Gets the vendor code.
		/// </summary>
		/// <value>The vendor code.</value>
		public string VendorCode
		{
			get { return GetProperty(VendorCodeProperty); }
		}
		
		/// <summary>
		/// Gets the vendor address.
		/// </summary>
		/// <value>The vendor address.</value>
		public string VendorAddress
		{
			get { return GetProperty(VendorAddressProperty); }
		}
		
		/// <summary>
		/// Gets the vendor phone.
		/// </summary>
		/// <value>The vendor phone.</value>
		public string VendorPhone
		{
			get { return GetProperty(VendorPhoneProperty); }
		}

		/// <summary>
		/// Gets the vendor address ID.
		/// </summary>
		/// <value>The vendor address ID.</value>
		public int? VendorAddressID
		{
			// This is filled only by the OrderCriteria fetch path and is null otherwise.
			get { return GetProperty(VendorAddressIDProperty); }
		}

		/// <summary>
		/// Gets the vendor city.
		/// </summary>
		/// <value>The vendor city.</value>
		public string VendorCity
		{
			// This is set only when loaded through OrderCriteria.
			get { return GetProperty(VendorCityProperty); }
		}
		
		/// <summary>
		/// Gets the vendor state.
		/// </summary>
		/// <value>The vendor state.</value>
		public string VendorState
		{
			get { return GetProperty(VendorStateProperty); }
		}
		
		/// <summary>
		/// Gets the vendor zip.
		/// </summary>
		/// <value>The vendor zip.</value>
		public string VendorZip
		{
			get { return GetProperty(VendorZipProperty); }
		}

        /// <summary>
        /// Gets the Order line item list
        /// </summary>
        public OrderLineItemInfoList OrderLineItemInfoList
        {
            // This may be unloaded when the object was fetched with isOrderLineItem set to false.
            get { return GetProperty(OrderLineItemInfoListProperty); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// The OrderInfo Constructor.
        /// </summary>
        OrderInfo()
        { }

		/// <summary>
		/// Initializes a new instance of the <see cref="OrderInfo"/> class.
		/// </summary>
		/// <param name="rdr">Reader object can not be null.</param>
		internal OrderInfo(NullableDataReader rdr)
		{ Fetch(rdr); }

        /// <summary>
        /// initializes new instance of OrderInfo class for a line item of SPecified Order
        /// </summary>
        /// <param name="rdr">DataReader</param>
        /// <param name="partID">part Identifier</param>
        internal OrderInfo(NullableDataReader rdr, int partID)
        {
            // This builds the object from the reader's current row, then loads line items filtered
            // by the part instead of the order.
            Fetch(rdr, partID);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderInfo"/> class.
        /// </summary>
        /// <param name="rdr">rdr.</param>
        /// <param name="isOrderLineItem">Create  OrderLineItem too</param>
        internal OrderInfo(NullableDataReader rdr, bool isOrderLineItem)
        { Fetch(rdr, isOrderLineItem); }

        /// <summary>
        /// RELEASE Note: For API to retrieve Order List for "New-As-Authorized" Module
        /// Initializes a new instance of the <see cref="OrderInfo"/> class.
        /// </summary>
        /// <param name="rdr">Reader object cannot be null.</param>
        internal OrderInfo(NullableDataReader rdr, OrderCriteria orderCriteria)
        { Fetch(rdr, orderCriteria); }
        #endregion

        #region Authorization Rules

        /// <summary>
        /// Adds the object authorization rules.
        /// </summary>
        private static void AddObjectAuthorizationRules()
        {
        }
        #endregion

        #region Authorization Methods

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // GetInfo calls this before every fetch. A false result makes the factories throw a
            // SecurityException.
            return true;
        }
        #endregion

        #region Business Methods

        /// <summary>
        /// Factory Method to retrieve the <see cref="OrderInfo"/> with the given OrderID.
        /// </summary>
        /// <param name="orderID">The order ID.</param>
        /// <returns>A <see cref="OrderInfo"/> object.</returns>
        public static OrderInfo GetInfo(int orderID)
        {
            // Each factory checks CanGetObject first and throws a SecurityException when access is
            // denied, before any database call is made.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Order Info"));

            // The data portal sends a plain int to the DataPortal_Fetch(int) overload, which
            // always loads line items.
            return DataPortal.Fetch<OrderInfo>(orderID);
        }

        /// <summary>
        /// Factory Method to retrieve the <see cref="OrderInfo"/> with the given OrderID.
        /// </summary>
        /// <param name="orderID">The order ID.</param>
        /// <param name="isOrderLineItem">The OrderLineItem IS Required</param>
        /// <returns>A <see cref="OrderInfo"/> object.</returns>
        public static OrderInfo GetInfo(int orderID, bool isOrderLineItem)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Order Info"));

            // Criteria carries both values through the data portal to DataPortal_Fetch(Criteria).
            // It must stay serializable to cross the portal.
            return DataPortal.Fetch<OrderInfo>(new Criteria(orderID, isOrderLineItem));
        }

        /// <summary>
        /// Factory Method to retrieve the <see cref="OrderInfo"/> with the given OrderCriteria Object
        /// <remarks>
        /// RELEASE Note: For API to retrieve Order List for "New-As-Authorized" Module
        /// </remarks>
        /// </summary>
        /// <param name="orderCriteria">ordercriteria Object</param>
        /// <returns>A <see cref="OrderInfo"/> object.</returns>
        public static OrderInfo GetInfo(OrderCriteria orderCriteria)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Order Info"));

            // The data portal sends OrderCriteria to the API overload, which uses webapi.OrderGet
            // instead of Inventory.OrderGet.
            return DataPortal.Fetch<OrderInfo>(orderCriteria);
        }

        /// <summary>
        /// Loads a <see cref="OrderInfo"/> object with the given OrderID.
        /// </summary>
        /// <param name="criteria">The order ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // The connection context, the command and the reader are all disposed by these nested
            // using blocks, even when the fetch throws.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderID", criteria));
                    // The reader is wrapped in NullableDataReader so that the GetNullable methods
                    // can be used on nullable columns.
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is loaded. If there is no row, a DataPortalException
                        // is thrown, so GetInfo never returns an empty object for an unknown ID.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new Csla.DataPortalException(ExceptionResources.OrderInfoGet, this);
                    }

                }
            }
        }

        /// <summary>
        /// Loads a <see cref="OrderInfo"/> object with the given OrderID.
        /// </summary>
        /// <param name="criteria">The order ID.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderGet"))
                {
                    // The same stored procedure as the int overload is used. Only the line item
                    // loading differs.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderID", criteria.OrderID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // As in the int overload, a missing order throws instead of returning an
                        // empty object.
                        if (rdr.Read())
                        {
                            Fetch(rdr, criteria.IsOrderLineItem);
                        }
                        else
                            throw new Csla.DataPortalException(ExceptionResources.OrderInfoGet, this);
                    }

                }
            }
        }

        /// <summary>
        /// Loads a <see cref="OrderInfo"/> object with the given OrderCriteria.
        /// <remarks>
        /// RELEASE Note: For API to retrieve Order List for "New-As-Authorized" Module
        /// </remarks>
        /// </summary>
        /// <param name="orderCriteria">orderCriteria</param>
        private void DataPortal_Fetch(OrderCriteria orderCriteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The API path uses a different stored procedure with its own filter parameters
                // and its own column set.
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "webapi.OrderGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderReceiveStatusID", orderCriteria.OrderReceiveStatusID));
                    // A missing begin date and one equal to DateTime.MinValue are both sent as a
                    // database null, which leaves that end of the range open. Any other value is
                    // converted to UTC before it is sent, so a caller passes local time. For
                    // example, a null BeginDate and a MinValue BeginDate produce the same query.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BeginDate", orderCriteria.BeginDate.GetValueOrDefault(DateTime.MinValue) == DateTime.MinValue ? (DateTime?)null : Function.ToUtc(orderCriteria.BeginDate)));
                    // The end date follows the same rule as the begin date. A null or MinValue
                    // date becomes a database null, and any other value is sent converted to UTC.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_EndDate", orderCriteria.EndDate.GetValueOrDefault(DateTime.MinValue) == DateTime.MinValue ? (DateTime?)null : Function.ToUtc(orderCriteria.EndDate)));
                    // The remaining filters are passed as given, including when they are null.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderID", orderCriteria.OrderID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", orderCriteria.VendorID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderID", orderCriteria.PurchaseOrderID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // If no row matches the criteria, a DataPortalException is thrown instead
                        // of returning an empty object.
                        if (rdr.Read())
                        {
                            // Only the first row returned by webapi.OrderGet is loaded, even
                            // though the procedure filters by a date range and other criteria. Any
                            // further rows are never read.
                            Fetch(rdr, orderCriteria);
                        }
                        else
                            throw new Csla.DataPortalException(ExceptionResources.OrderInfoGet, this);
                    }
                }
            }
        }

		/// <summary>
		/// Loads a <see cref="OrderInfo"/> object from the given SafeDataReader.
		/// </summary>
		/// <param name="rdr">The SafeDataReader to use.</param>
		private void Fetch(NullableDataReader rdr)
		{	
			//Load regular properties
			int orderID = LoadProperties(rdr);
			// This loader always fetches the line items through GetInfoList. The bool overload
			// uses GetInfoListByOrderID instead, so the two constructors can fill this list by
			// different rules.
			LoadProperty(OrderLineItemInfoListProperty, OrderLineItemInfoList.GetInfoList(orderID));
		}

        /// <summary>
        /// Loads a <see cref="OrderInfo"/> object from the given SafeDataReader.
        /// </summary>
        /// <param name="rdr">The SafeDataReader to use.</param>
        /// <param name="isOrderLineItem">Indicate the Orderlineitem is required</param>
        private void Fetch(NullableDataReader rdr, bool isOrderLineItem)
        {
            //Load regular properties
            int orderID = LoadProperties(rdr);
            if (isOrderLineItem)
            {
                // When isOrderLineItem is false, the line item list is never loaded and the
                // property keeps its default value.
                LoadProperty(OrderLineItemInfoListProperty, OrderLineItemInfoList.GetInfoListByOrderID(orderID));
            }
        }

		/// <summary>
		/// Loads a <see cref="OrderInfo"/> object from the given SafeDataReader.
		/// </summary>
		/// <param name="rdr">The SafeDataReader to use.</param>
		private void Fetch(NullableDataReader rdr, int partID)
        {
            //Load regular properties
            LoadProperties(rdr);
            // Here the line items are chosen by partID rather than by the loaded order ID. The
            // returned value from LoadProperties is therefore ignored on this path.
            LoadProperty(OrderLineItemInfoListProperty, OrderLineItemInfoList.GetInfoList2(partID));
        }

        /// <summary>
        /// RELEASE Note: For API to retrieve Order List for "New-As-Authorized" Module
        /// Loads a <see cref="OrderInfo"/> object from the given SafeDataReader.
        /// </summary>
        /// <param name="rdr">The SafeDataReader to use.</param>
        private void Fetch(NullableDataReader rdr, OrderCriteria orderCriteria)
        {
            // The vendor address ID, city, state and zip columns are read only on this path, from
            // the result of webapi.OrderGet. Every other fetch path leaves those four properties
            // null, so callers of the other factories should not rely on them. They are loaded
            // before the regular properties, and both sets read the same current row.
            LoadPropertiesAPI(rdr);
            //Load regular properties
            int orderID = LoadProperties(rdr);
            // The line items are loaded with the order ID read from the row, not with the ID in
            // orderCriteria, which may be null or unset.
            LoadProperty(OrderLineItemInfoListProperty, OrderLineItemInfoList.GetInfoList(orderID));
        }

        /// <summary>
        /// Loads a <see cref="OrderInfo"/> object from the given data reader.
        /// </summary>
        /// <param name="rdr">The reader to use.</param>
        /// <returns>order ID</returns>
        private int LoadProperties(NullableDataReader rdr)
        {
            // The order ID is kept in a local and returned so that the callers can load line items
            // without reading the column again.
            int orderID = rdr.GetInt32("OrderID");
            LoadProperty(OrderIDProperty, orderID);
            // Columns read with the GetNullable methods may be null in the row. Columns read with
            // GetInt32, GetString or GetDateTime are treated as required by this loader.
            LoadProperty(PurchaseOrderIDProperty, rdr.GetNullableInt32("PurchaseOrderID"));
            LoadProperty(CreditCardIDProperty, rdr.GetNullableInt32("CreditCardID"));
            LoadProperty(OrderReceiveStatusIDProperty, rdr.GetInt32("OrderReceiveStatusID"));
            LoadProperty(OrderReceiveStatusProperty, rdr.GetString("OrderReceiveStatus"));
            LoadProperty(OrderDeliveryStatusIDProperty, rdr.GetInt32("OrderDeliveryStatusID"));
            LoadProperty(OrderDeliveryStatusProperty, rdr.GetString("OrderDeliveryStatus"));
            LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
            LoadProperty(VendorNameProperty, rdr.GetString("VendorName"));
            LoadProperty(PurchaseOrderNumberProperty, rdr.GetNullableString("PurchaseOrderNumber"));
            LoadProperty(CreditCardTypeProperty, rdr.GetNullableString("CreditCardType"));
            LoadProperty(LastFourDigitsProperty, rdr.GetNullableString("LastFourDigits"));
            LoadProperty(VendorCodeProperty, rdr.GetString("VendorCode"));
            LoadProperty(VendorAddressProperty, rdr.GetNullableString("VendorAddress"));
            LoadProperty(VendorPhoneProperty, rdr.GetNullableString("VendorPhone"));
            LoadProperty(TaxCodeIDProperty, rdr.GetNullableInt32("TaxCodeID"));
            LoadProperty(OrderedByUserIDProperty, rdr.GetInt32("OrderedByUserID"));
            // The ordered-by names come from the columns FirstName and LastName, not from columns
            // with an OrderedBy prefix. A renamed column in the procedure would break this
            // mapping.
            LoadProperty(OrderedByFirstNameProperty, rdr.GetString("FirstName"));
            LoadProperty(OrderedByLastNameProperty, rdr.GetString("LastName"));
            LoadProperty(TaxCodeProperty, rdr.GetNullableString("TaxCode"));
            LoadProperty(TaxCodeDescProperty, rdr.GetNullableString("TaxCodeDesc"));
            LoadProperty(ShippingLocationIDProperty, rdr.GetInt32("ShippingLocationID"));
            LoadProperty(ShippingLocationNameProperty, rdr.GetString("ShippingLocationName"));
            LoadProperty(ShippingLocationAddressProperty, rdr.GetNullableString("ShippingLocationAddress"));
            LoadProperty(ShippingLocationCityProperty, rdr.GetNullableString("ShippingLocationCity"));
            LoadProperty(ShippingLocationStateProperty, rdr.GetNullableString("ShippingLocationState"));
            LoadProperty(ShippingLocationPhoneProperty, rdr.GetNullableString("ShippingLocationPhone"));
            // Dates are stored exactly as read. The conversion to local time happens only in the
            // property getters.
            LoadProperty(OrderDateProperty, rdr.GetDateTime("OrderDate"));
            LoadProperty(DeliveryDateProperty, rdr.GetDateTime("DeliveryDate"));
            // The returned ID must be the same value that was loaded into OrderIDProperty.
            return orderID;
        }

        /// <summary>
        /// RELEASE Note: For API to retrieve Order List for "New-As-Authorized" Module
        /// </summary>
        /// <param name="rdr"></param>
        private void LoadPropertiesAPI(NullableDataReader rdr)
        {
            // These columns must exist in the result set of webapi.OrderGet. Inventory.OrderGet
            // results are never passed here.
            LoadProperty(VendorAddressIDProperty, rdr.GetNullableInt32("VendorAddressID"));
            LoadProperty(VendorCityProperty, rdr.GetNullableString("VendorCity"));
            LoadProperty(VendorStateProperty, rdr.GetNullableString("VendorState"));
            LoadProperty(VendorZipProperty, rdr.GetNullableString("VendorZip"));
        }
        #endregion

        #region Static Factory Methods

        /// <summary>
        /// Gets the tax code id.
        /// </summary>
        /// <param name="orderID">Order id</param>
        /// <returns>tax code id</returns>
        public static int? GetTaxCodeID(int orderID)
        {
            // This returns null both when the order has no tax code and when the order does not
            // exist. It does not call CanGetObject, unlike the GetInfo factories.
            return DataPortal.Execute(new GetTaxCodeIDCommand(orderID)).TaxCodeID;
        }
        #endregion

        #region Nested Classes
        /// <summary>
        /// The class is serializable because the data portal may move the criteria between
        /// processes.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            /// <summary>
            /// The fields are readonly, so a Criteria object cannot change after it is built.
            /// </summary>
            private readonly int _orderID;

            /// <summary>
            /// ID of order
            /// </summary>
            /// <value>The order ID.</value>
            public int OrderID
            {
                get { return _orderID; }
            }

            private readonly bool _isOrderLineItem;

            /// <summary>
            /// Gets a value indicating whether this instance is order line item.
            /// </summary>
            public bool IsOrderLineItem
            {
                get { return _isOrderLineItem; }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="OrderInfo"/> class.
            /// </summary>
            /// <param name="orderID">The order ID.</param>
            /// <param name="isOrderLineItem">isOrderLineItem is required</param>
            public Criteria(int orderID, bool isOrderLineItem)
            {
                _orderID = orderID;
                // This flag decides whether Fetch loads the line item list. When it is false, the
                // list is left unloaded.
                _isOrderLineItem = isOrderLineItem;
            }
        }

		/// <summary>
		/// This class is used to get only Tax Code ID.
		/// </summary>
        [Serializable]
        private class GetTaxCodeIDCommand : CommandBase<GetTaxCodeIDCommand>
        {
			/// <summary>
			/// The order ID is fixed at construction. The tax code ID is filled in only by
			/// DataPortal_Execute.
			/// </summary>
			private readonly int _orderID;
			private int? _taxCodeID;

			/// <summary>
			/// Gets the tax code id.
			/// </summary>
			/// <value>The tax code id.</value>
            public int? TaxCodeID
            {
                // This value is meaningful only after the command has been run through
                // DataPortal.Execute.
                get { return _taxCodeID; }
            }

			/// <summary>
			/// Initializes a new instance of the <see cref="GetTaxCodeIDCommand"/> class.
			/// </summary>
			/// <param name="orderID">Order id.</param>
            public GetTaxCodeIDCommand(int orderID)
            {
				// The tax code ID starts as null, so a lookup that finds no row reports null.
				_taxCodeID = null;
                _orderID = orderID;
            }

			/// <summary>
			/// Called on Csla.CommandBase.DataPortal_Execute
			/// </summary>
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
					// This runs the full Inventory.OrderGet procedure but reads only the TaxCodeID
					// column from it.
					using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderGet"))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_OrderID", this._orderID));
						using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
						{
							if (rdr.Read())
							{
								// If no row is found, _taxCodeID stays null. A caller cannot tell
								// an unknown order apart from an order that has no tax code.
								this._taxCodeID = rdr.GetNullableInt32("TaxCodeID");
							}
						}
					}
                }
            }
        }
        #endregion
    }
}
