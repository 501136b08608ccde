using System;
using System.Linq;
using System.Text;
using Csla;
using System.Data.SqlClient;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// Part order's search detail from ReadOnlyBase.
    /// </summary>
    [Serializable()]
    public class PartOrderSearchInfo : ReadOnlyBase<PartOrderSearchInfo>
    {
        /// <summary>
        /// The second argument of each registration is the friendly name shown for the property,
        /// such as "PO/Card Number".
        /// </summary>
        private static readonly PropertyInfo<int> OrderIDProperty = RegisterProperty<int>(typeof(PartOrderSearchInfo), new PropertyInfo<int>("OrderID", "OrderID"));
        private static readonly PropertyInfo<string> PaymentTypeProperty = RegisterProperty<string>(typeof(PartOrderSearchInfo), new PropertyInfo<string>("PaymentType", "PaymentType"));
        private static readonly PropertyInfo<string> POCardNumberProperty = RegisterProperty<string>(typeof(PartOrderSearchInfo), new PropertyInfo<string>("POCardNumber", "PO/Card Number"));
        private static readonly PropertyInfo<string> VendorNameCodeProperty = RegisterProperty<string>(typeof(PartOrderSearchInfo), new PropertyInfo<string>("VendorNameCode", "Vendor Name & Code"));
        private static readonly PropertyInfo<string> ShippingLocationNameProperty = RegisterProperty<string>(typeof(PartOrderSearchInfo), new PropertyInfo<string>("ShippingLocationName", "ShippingLocationName"));
        private static readonly PropertyInfo<DateTime> OrderDateProperty = RegisterProperty<DateTime>(typeof(PartOrderSearchInfo), new PropertyInfo<DateTime>("OrderDate", "OrderDate"));

        /// <summary>
        /// Gets the Order ID.
        /// </summary>
        public int OrderID { get { return GetProperty(OrderIDProperty); } }

        /// <summary>
        /// Gets the Payment Type.
        /// </summary>
        /// <value>Payment Type, either Purchase Order or Credit Card.</value>
        public string PaymentType { get { return GetProperty(PaymentTypeProperty); } }

        /// <summary>
        /// Gets the PO/Card Number.
        /// </summary>
        public string POCardNumber { get { return GetProperty(POCardNumberProperty); } }

        /// <summary>
        /// Gets the Vendor Name & Code.
        /// </summary>
        public string VendorNameCode { get { return GetProperty(VendorNameCodeProperty); } }

        /// <summary>
        /// Gets the Shipping Location Name.
        /// </summary>
        public string ShippingLocationName { get { return GetProperty(ShippingLocationNameProperty); } }

        /// <summary>
        /// Gets the Order Date.
        /// </summary>
        public DateTime OrderDate { get { return Function.ToLocalTime(GetProperty(OrderDateProperty)); } }

        /// <summary>
        /// Private default constructor to prevent developer from Creating without using its factory method.
        /// </summary>
        private PartOrderSearchInfo() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PartOrderSearchInfo"/> class.
        /// </summary>
        /// <param name="dr">SqlData Reader object.</param>
        internal PartOrderSearchInfo(NullableDataReader dr)
        {
            // Rows are only built from a reader, so every instance reflects one result row of the
            // search query.
            Fetch(dr);
        }

        /// <summary>
        /// Determines whether the object may be retrieved.
        /// </summary>
        /// <returns>Bool</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Fetches the specified data reader.
        /// </summary>
        /// <param name="rdr">SqlData reader object.</param>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(OrderIDProperty, rdr.GetInt32("OrderID"));
            // The display value is built as "Name [Code]", so a vendor "Acme" with code "AC01"
            // shows as "Acme [AC01]"; the two columns are not kept separately.
            LoadProperty(VendorNameCodeProperty, string.Format("{0} [{1}]", rdr.GetString("VendorName"), rdr.GetString("VendorCode")));
            LoadProperty(ShippingLocationNameProperty, rdr.GetString("ShippingLocationName"));
            // The stored value is loaded unchanged; the OrderDate getter converts it to local time
            // on every read.
            LoadProperty(OrderDateProperty, rdr.GetDateTime("OrderDate"));
            // This is the only column read through the nullable getter, so an order with no PO or
            // card number loads a null here.
            LoadProperty(POCardNumberProperty, rdr.GetNullableString("POCardNumber"));
            LoadProperty(PaymentTypeProperty, rdr.GetString("PaymentType"));
        }
    }
}
