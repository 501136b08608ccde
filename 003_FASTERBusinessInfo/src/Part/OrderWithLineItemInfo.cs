using System;
using System.Data;
using System.Security.Permissions;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// OrderWithLineItem (read only object).<br/>
    /// </summary>
    [Serializable()]
    public class OrderWithLineItemInfo : ReadOnlyBase<OrderWithLineItemInfo>
    {

        #region Business Properties and Methods

        private static readonly PropertyInfo<int> OrderLineItemIDProperty = RegisterProperty<int>(c => c.OrderLineItemID);
        /// <summary>
        /// Gets the order line item id.
        /// </summary>
         public int OrderLineItemID
        {
            get { return GetProperty(OrderLineItemIDProperty); }
        }

        private static readonly PropertyInfo<int> ReferenceProperty = RegisterProperty<int>(c => c.Reference);
        /// <summary>
        /// Gets the reference.
        /// </summary>
         public int Reference
        {
            get { return GetProperty(ReferenceProperty); }
        }

        private static readonly PropertyInfo<int> OrderIDProperty = RegisterProperty<int>(c => c.OrderID);
        /// <summary>
        /// Gets the order ID.
        /// </summary>
         public int OrderID
        {
            get { return GetProperty(OrderIDProperty); }
        }

        private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(c => c.PartName);
        /// <summary>
        /// Gets the part name.
        /// </summary>
        /// <value>The name of the part.</value>
         public string PartName
        {
            get { return GetProperty(PartNameProperty); }
        }

        private static readonly PropertyInfo<string> VendorPartNumberProperty = RegisterProperty<string>(c => c.VendorPartNumber);
        /// <summary>
        /// Gets the vendor part number.
        /// </summary>
         public string VendorPartNumber
        {
            get { return GetProperty(VendorPartNumberProperty); }
        }

        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(c => c.UnitMeasure);
        /// <summary>
        /// Gets the unit measure.
        /// </summary>
        /// <value>The unit measure.</value>
         public string UnitMeasure
        {
            get { return GetProperty(UnitMeasureProperty); }
        }

        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(c => c.Storeroom);
        /// <summary>
        /// Gets the storeroom.
        /// </summary>
        /// <value>The storeroom.</value>
         public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
        }

        private static readonly PropertyInfo<string> BinLocationProperty = RegisterProperty<string>(c => c.BinLocation);
        /// <summary>
        /// Gets the bin location.
        /// </summary>
        /// <value>The bin location.</value>
         public string BinLocation
        {
            get { return GetProperty(BinLocationProperty); }
        }

        private static readonly PropertyInfo<decimal> OrderQtyProperty = RegisterProperty<decimal>(c => c.OrderQty);
        /// <summary>
        /// Gets the order qty.
        /// </summary>
        /// <value>The order qty.</value>
         public decimal OrderQty
        {
            get { return GetProperty(OrderQtyProperty); }
        }

        private static readonly PropertyInfo<decimal> ReceiveQtyProperty = RegisterProperty<decimal>(c => c.ReceiveQty);
        /// <summary>
        /// Gets the receive qty.
        /// </summary>
        /// <value>The receive qty.</value>
         public decimal ReceiveQty
        {
            get { return GetProperty(ReceiveQtyProperty); }
        }

        private static readonly PropertyInfo<decimal> UnitPriceProperty = RegisterProperty<decimal>(c => c.UnitPrice);
        /// <summary>
        /// Gets the unit price.
        /// </summary>
        /// <value>The unit price.</value>
         public decimal UnitPrice
        {
            get { return GetProperty(UnitPriceProperty); }
        }

        private static readonly PropertyInfo<DateTime> DeliveryDateProperty = RegisterProperty<DateTime>(c => c.DeliveryDate);
        /// <summary>
        /// Gets the delivery date.
        /// </summary>
        /// <value>The delivery date.</value>
         public DateTime DeliveryDate
        {
            get
            {
                // The stored value is converted to local time on every read, so it is kept in its
                // stored form and converted only when it is read.
                return Function.ToLocalTime(GetProperty(DeliveryDateProperty)); 
            }
        }

        private static readonly PropertyInfo<DateTime> OrderDateProperty = RegisterProperty<DateTime>(c => c.OrderDate);
        /// <summary>
        /// Gets the order date.
        /// </summary>
        /// <value>The order date.</value>
         public DateTime OrderDate
        {
            get
            {
               return Function.ToLocalTime(GetProperty(OrderDateProperty)); 
            }
        }

        private static readonly PropertyInfo<decimal> SubtotalProperty = RegisterProperty<decimal>(c => c.Subtotal);
        /// <summary>
        /// Gets the subtotal
        /// </summary>
        /// <value>The subtotal</value>
         public decimal Subtotal
        {
            get { return GetProperty(SubtotalProperty); }
        }

        private static readonly PropertyInfo<decimal> DueQtyProperty = RegisterProperty<decimal>(c => c.DueQty);
        /// <summary>
        /// Gets the due quantity
        /// </summary>
        /// <value>The due Quantity</value>
         public decimal DueQty
        {
            get { return GetProperty(DueQtyProperty); }
        }

        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(c => c.PartNumber);
        /// <summary>
        /// Gets the part number.
        /// </summary>
         public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
        }

        /// <summary>
        /// The Document ID property.
        /// </summary>
        public static readonly PropertyInfo<int?> DocumentIDProperty = RegisterProperty<int?>(c => c.DocumentID);
        /// <summary>
        /// Gets the Document ID
        /// </summary>
        public int? DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
            // The private setter lets Fetch assign the value while callers can still only read it.
            private set { LoadProperty(DocumentIDProperty, value); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initialize a <see cref="OrderWithLineItemInfo"/> object instance.
        /// </summary>
        private OrderWithLineItemInfo()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Initialize a <see cref="OrderWithLineItemInfo"/> object based on the data source provided.
        /// </summary>
        /// <param name="rdr">A DataReader that can be used as a source.</param>
        internal OrderWithLineItemInfo(NullableDataReader rdr)
        {
            // This constructor is internal so that only the list can build items, each from the
            // row the reader is currently on.
            Fetch(rdr);
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Adds the object authorization rules.
        /// </summary>
        private static void AddObjectAuthorizationRules()
        {
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether the current user can retrieve the object
        /// </summary>
        /// <returns>A value indicating if the user can get the object</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="OrderWithLineItemInfo"/> object from the current data source.
        /// </summary>
        /// <param name="rdr">A DataReader that can be used as a source.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Value properties
            LoadProperty(OrderLineItemIDProperty, rdr.GetInt32("OrderLineItemID"));
            LoadProperty(OrderIDProperty, rdr.GetInt32("OrderID"));
            LoadProperty(ReferenceProperty, rdr.GetInt32("Reference"));
            LoadProperty(PartNameProperty, rdr.GetString("PartName"));
            // These two columns may be null in the data; the other string columns are read with
            // GetString and are expected to hold a value.
            LoadProperty(BinLocationProperty, rdr.GetNullableString("BinLocation"));
            LoadProperty(VendorPartNumberProperty, rdr.GetNullableString("VendorPartNumber"));
            LoadProperty(UnitMeasureProperty, rdr.GetString("UnitMeasure"));
            LoadProperty(UnitPriceProperty, rdr.GetDecimal("UnitPrice"));
            LoadProperty(OrderQtyProperty, rdr.GetDecimal("OrderQty"));
            LoadProperty(DeliveryDateProperty, rdr.GetDateTime("DeliveryDate"));
            LoadProperty(OrderDateProperty, rdr.GetDateTime("OrderDate"));
            LoadProperty(StoreroomProperty, rdr.GetString("Storeroom"));
            // The ReceiveQty value must be loaded before the two calculations below read it
            // through ReadProperty.
            LoadProperty(ReceiveQtyProperty, rdr.GetDecimal("ReceiveQty"));

            // The open subtotal is the unreceived quantity times the unit price, rounded to 3
            // places; for example, order 10, received 4 and price 2.5 gives (10 - 4) * 2.5 =
            // 15.000. An over-receipt makes it negative.
            decimal Subtotal = Math.Round((ReadProperty(OrderQtyProperty) - ReadProperty(ReceiveQtyProperty)) * ReadProperty(UnitPriceProperty), 3);
            LoadProperty(SubtotalProperty, Subtotal);

            // The due quantity is the same difference without the price, for example 10 - 4 =
            // 6.000; it is not clamped at zero.
            decimal DueQty = Math.Round(ReadProperty(OrderQtyProperty) - ReadProperty(ReceiveQtyProperty), 3);
            LoadProperty(DueQtyProperty, DueQty);

            LoadProperty(PartNumberProperty, rdr.GetString("PartNumber"));
            // The DocumentID column may be null, so a line item without a document keeps a null
            // ID.
            DocumentID = rdr.GetNullableInt32("DocumentID");

        }
        #endregion
    }
}
