/*
 * Represents one read-only row of a part receive search result, built from a data reader row and
 * exposed through CSLA managed properties. The internal constructor hands the reader to Fetch,
 * which copies the header, payment and detail columns into private property slots. Fetch then
 * derives three values that have no column of their own: a combined vendor name and code, a
 * payment type and a purchase number. Nothing changes the slots after Fetch, so the public getters
 * only read them, and two of those getters reshape the stored value on each read.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class PartReceiveSearchInfo : ReadOnlyBase<PartReceiveSearchInfo>
    {
        #region Properties

        /// <summary>
        /// The registration fields are private, so outside code reaches the values only through the
        /// get-only properties, and the LoadProperty calls in Fetch are the only place the slots
        /// are written.
        /// </summary>
        private static readonly PropertyInfo<Int32?> InvoiceIDProperty = RegisterProperty<Int32?>(c => c.InvoiceID); 
        
        private static readonly PropertyInfo<String> InvoiceNumberProperty =
                 RegisterProperty<String>(c => c.InvoiceNumber);
        /// <summary>
        /// Gets the InvoiceNumber.
        /// </summary>
        public String InvoiceNumber
        {
            get { return GetProperty(InvoiceNumberProperty); }
        }

        private static readonly PropertyInfo<Int32?> PackingSlipIDProperty =
          RegisterProperty<Int32?>(c=>c.PackingSlipID); 

        private static readonly PropertyInfo<Int32?> CreditCardIDProperty = RegisterProperty<Int32?>(c => c.CreditCardID);
        
        private static readonly PropertyInfo<Int32?> PurchaseOrderIDProperty = RegisterProperty<Int32?>(c => c.PurchaseOrderID);

        /// <summary>
        /// VendorID is the only key held as a non-nullable Int32, matching the GetInt32 read that
        /// fills it in Fetch; it can never be null.
        /// </summary>
        private static readonly PropertyInfo<Int32> VendorIDProperty = RegisterProperty<Int32>(c => c.VendorID);
        
        private static readonly PropertyInfo<Int32?> ShippingLocationIDProperty = RegisterProperty<Int32?>(c => c.ShippingLocationID);

        private static readonly PropertyInfo<String> PackingSlipNumberProperty = RegisterProperty<String>(c => c.PackingSlipNumber);

        /// <summary>
        /// The second argument is the friendly display name CSLA keeps for this property.
        /// </summary>
        private static readonly PropertyInfo<String> VendorNameProperty = RegisterProperty<String>(c=>c.VendorName,"Vendor Name");

    
        private static readonly PropertyInfo<String> VendorCodeProperty =RegisterProperty<String>(c => c.VendorCode,"Vendor Code");

        /// <summary>
        /// No column feeds this slot; Fetch builds it from VendorName and VendorCode after both are
        /// loaded.
        /// </summary>
        private static readonly PropertyInfo<String> VendorNameCodeProperty = RegisterProperty<String>(c => c.VendorNameCode, "Vendor Name and Code");
        
        private static readonly PropertyInfo<String> ShippingLocationNameProperty = RegisterProperty<String>(c => c.ShippingLocationName);
        
        private static readonly PropertyInfo<String> PaymentTypeProperty = RegisterProperty<String>(c => c.PaymentType);
        
        private static readonly PropertyInfo<String> PurchaseOrderNumberProperty = RegisterProperty<String>(c => c.PurchaseOrderNumber);

        private static readonly PropertyInfo<String> LastFourDigitsProperty = RegisterProperty<String>(c => c.LastFourDigits);

        /// <summary>
        /// No column feeds this slot either; Fetch fills it with either the card's last four digits
        /// or the purchase order number, depending on which of the two the row supplies.
        /// </summary>
        private static readonly PropertyInfo<String> PurchaseNumberProperty = RegisterProperty<String>(c => c.PurchaseNumber);

        private static readonly PropertyInfo<String> VendorPartNumberProperty = RegisterProperty<String>(c => c.VendorPartNumber);

        private static readonly PropertyInfo<String> PartNameProperty = RegisterProperty<String>(c => c.PartName);

        private static readonly PropertyInfo<Decimal?> ReceiveQtyProperty = RegisterProperty<Decimal?>(c => c.ReceiveQty);
       
        private static readonly PropertyInfo<String> UnitMeasureProperty = RegisterProperty<String>(c => c.UnitMeasure);
     
        private static readonly PropertyInfo<DateTime?> ReceiveDateProperty = RegisterProperty<DateTime?>(c => c.ReceiveDate);

        private static readonly PropertyInfo<String> StoreRoomProperty = RegisterProperty<String>(c => c.StoreRoom);

        /// <summary>
        /// Filled from the reader's PartNumber column, not from a column named after this property.
        /// </summary>
        private static readonly PropertyInfo<String> FasterPartNumberProperty = RegisterProperty<String>(c => c.FasterPartNumber);

        /// <summary>
        /// Gets the InvoiceID.
        /// </summary>
        public Int32? InvoiceID
        {
            get { return GetProperty(InvoiceIDProperty); }
        }

        /// <summary>
        /// Gets the PackingSlipID.
        /// </summary>
        public Int32? PackingSlipID
        {
            get { return GetProperty(PackingSlipIDProperty); }
        }

        /// <summary>
        /// Gets the CreditCardID.
        /// </summary>
        public Int32? CreditCardID
        {
            get { return GetProperty(CreditCardIDProperty); }
        }

        /// <summary>
        /// Gets the PurchaseOrderID.
        /// </summary>
        public Int32? PurchaseOrderID
        {
            get { return GetProperty(PurchaseOrderIDProperty); }
        }

        /// <summary>
        /// Gets the VendorID.
        /// </summary>
        public Int32 VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }

        /// <summary>
        /// Gets the ShippingLocationID.
        /// </summary>
        public Int32? ShippingLocationID
        {
            get { return GetProperty(ShippingLocationIDProperty); }
        }

        /// <summary>
        /// Gets the PackingSlipNumber.
        /// </summary>
        public String PackingSlipNumber
        {
            get { return GetProperty(PackingSlipNumberProperty); }
        }

        /// <summary>
        /// Gets the Vendor Name.
        /// </summary>
        public String VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }
        
        /// <summary>
        /// Gets the Vendor Code.
        /// </summary>
        public String VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
        }

        /// <summary>
        /// Gets the Vendor Name and Code.
        /// </summary>
        public String VendorNameCode
        {
            get { return GetProperty(VendorNameCodeProperty); }
        }
       
        /// <summary>
        /// Gets the ShippingLocationName.
        /// </summary>
        public String ShippingLocationName
        {
            get { return GetProperty(ShippingLocationNameProperty); }
        }
      
        /// <summary>
        /// Gets the PaymentType.
        /// </summary>
        public String PaymentType
        {
            get { return GetProperty(PaymentTypeProperty); }
        }
      
        /// <summary>
        /// Gets the PurchaseOrderNumber.
        /// </summary>
        public String PurchaseOrderNumber
        {
            get { return GetProperty(PurchaseOrderNumberProperty); }
        }

        /// <summary>
        /// Gets the LastFourDigits.
        /// </summary>
        public String LastFourDigits
        {
            get { return GetProperty(LastFourDigitsProperty); }
        }

        /// <summary>
        /// Gets the PurchaseNumber.
        /// </summary>
        public String PurchaseNumber
        {
            get { return GetProperty(PurchaseNumberProperty); }
        }

        /// <summary>
        /// Gets the VendorPartNumber.
        /// </summary>
        public String VendorPartNumber
        {
            get { return GetProperty(VendorPartNumberProperty); }
        }

        /// <summary>
        /// Gets the PartName.
        /// </summary>
        public String PartName
        {
            get { return GetProperty(PartNameProperty); }
        }

        /// <summary>
        /// Gets the ReceiveQty.
        /// </summary>
        public Decimal? ReceiveQty
        {
            get { return GetProperty(ReceiveQtyProperty); }
        }
        
        /// <summary>
        /// Gets the UnitMeasure.
        /// </summary>
        public String UnitMeasure
        {
            // String.Format writes a null argument as an empty string, so this getter returns ""
            // rather than null when the UnitMeasure column was null.
            get { return  String.Format("{0}", GetProperty(UnitMeasureProperty)); }
        }

        /// <summary>
        /// Gets the ReceiveDate.
        /// </summary>
        public DateTime? ReceiveDate
        {
            // The slot keeps the value exactly as read from the reader; conversion through
            // Function.ToLocalTime happens on every read and does not change the stored value.
            get { return Function.ToLocalTime(GetProperty(ReceiveDateProperty)); }
        }

        /// <summary>
        /// Gets the StoreRoom.
        /// </summary>
        public String StoreRoom
        {
            get { return GetProperty(StoreRoomProperty); }
        }

        /// <summary>
        /// Gets the FasterPartNumber.
        /// </summary>
        public String FasterPartNumber
        {
            get { return GetProperty(FasterPartNumberProperty); }
        }

        #endregion

        #region  Constructor
        /// <summary>
        /// Keeping the parameterless constructor private stops code outside the class from creating
        /// an empty instance with new.
        /// </summary>
        private PartReceiveSearchInfo()
		{ }

		/// <summary>
		/// Callers in the same assembly pass a reader already positioned on the row to copy; the
		/// instance is filled once here and has no way to change afterwards.
		/// </summary>
		internal PartReceiveSearchInfo(NullableDataReader dr)
		{
			Fetch(dr);
		}

        /// <summary>
        /// Returns a value indicating whether the current user is
        /// authorized to perform the requested action.
        /// </summary>
        ///<returns> True if the user can get the object; otherwise, false</returns>
        public static bool CanGetObject()
        {
            // Returns true unconditionally; no user or role is checked.
            return true;
        }
        
        #endregion

        #region  Private Fetch Method
        /// <summary>
        /// Loads this instance from the data reader.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            // HEADER
            Int32? i = rdr.GetNullableInt32("InvoiceID");
            LoadProperty(InvoiceIDProperty, i);

            LoadProperty(InvoiceNumberProperty, rdr.GetNullableString("InvoiceNumber"));
            LoadProperty(PackingSlipIDProperty, rdr.GetNullableInt32("PackingSlipID"));
            LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
            LoadProperty(ShippingLocationIDProperty, rdr.GetNullableInt32("ShippingLocationID"));
            
 
            // ADDITIONAL HEADER
            LoadProperty(PurchaseOrderIDProperty, rdr.GetNullableInt32("PurchaseOrderID"));
            LoadProperty(CreditCardIDProperty, rdr.GetNullableInt32("CreditCardID"));
            LoadProperty(PackingSlipNumberProperty, rdr.GetNullableString("PackingSlipNumber"));

            // DETAIL
            LoadProperty(VendorPartNumberProperty, rdr.GetNullableString("VendorPartNumber"));
            LoadProperty(PurchaseOrderNumberProperty, rdr.GetNullableString("PurchaseOrderNumber"));
            LoadProperty(PartNameProperty, rdr.GetNullableString("PartName"));
            LoadProperty(LastFourDigitsProperty, rdr.GetNullableString("LastFourDigits"));
            LoadProperty(ReceiveQtyProperty, rdr.GetNullableDecimal("ReceiveQty"));
            LoadProperty(UnitMeasureProperty, rdr.GetNullableString("UnitMeasure"));
            LoadProperty(StoreRoomProperty, rdr.GetNullableString("StoreRoom"));
            LoadProperty(FasterPartNumberProperty, rdr.GetNullableString("PartNumber"));
                
            // HEADER
            LoadProperty(VendorNameProperty, rdr.GetNullableString("VendorName"));
            LoadProperty(VendorCodeProperty, rdr.GetNullableString("VendorCode"));
            // This must run after VendorName and VendorCode are loaded, because it reads both back
            // from their slots. Example: name "North Supply" and code "N01" give "North Supply
            // [N01]"; a null code gives "North Supply []", since String.Format writes null as
            // empty.
            LoadProperty(VendorNameCodeProperty, string.Format("{0} [{1}]", ReadProperty(VendorNameProperty), ReadProperty(VendorCodeProperty)));
            LoadProperty(ShippingLocationNameProperty, rdr.GetNullableString("ShippingLocationName"));
            LoadProperty(ReceiveDateProperty, rdr.GetNullableDateTime("ReceiveDate"));


            // CUSTOM
            if (ReadProperty(PurchaseOrderNumberProperty) == null)
            {
                // The four checks below run in this order, and a later assignment overwrites an
                // earlier one. With PurchaseOrderNumber null and LastFourDigits "1234",
                // PaymentType takes the CreditCardType column. An empty-string purchase order
                // number is not null, so it does not take this branch.
                LoadProperty(PaymentTypeProperty, rdr.GetNullableString("CreditCardType"));
            }
            if (String.IsNullOrEmpty(ReadProperty(LastFourDigitsProperty)))
            {
                // When PurchaseOrderNumber and LastFourDigits are both missing, this assignment
                // replaces the card type set just above. When the row has both a purchase order
                // number and non-empty digits, neither assignment runs and PaymentType stays null.
                LoadProperty(PaymentTypeProperty, "Purchase Order");
            }
            if (ReadProperty(PurchaseOrderNumberProperty) == null)
            {
                // This relies on the detail loads above having filled both slots. Example:
                // PurchaseOrderNumber null and LastFourDigits "1234" give PurchaseNumber "1234".
                LoadProperty(PurchaseNumberProperty, ReadProperty(LastFourDigitsProperty));
            }
            if (String.IsNullOrEmpty(ReadProperty(LastFourDigitsProperty)))
            {
                // Example: LastFourDigits null and PurchaseOrderNumber "PO-77" give PurchaseNumber
                // "PO-77". When both are missing, this step overwrites the value from the step
                // above with the null purchase order number. When both are present, PurchaseNumber
                // stays unset.
                LoadProperty(PurchaseNumberProperty, ReadProperty(PurchaseOrderNumberProperty));
            }
        }


        #endregion
    }
}
