using System;

using System.Text;
using Csla;
using FASTER.Application.Common;
using System.Data;
using Csla.Data;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// PayableCreditCardAndVendorInfo list to fill the filter autocomplete widget
    /// </summary>
    [Serializable()]
    public class PayableCreditCardAndVendorInfo : ReadOnlyBase<PayableCreditCardAndVendorInfo>
    {
        #region Attributes

        /// <summary>
        /// Properties are registered by lambda, so the property names follow the member names, not
        /// the column names.
        /// </summary>
        private static PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
        private static PropertyInfo<string> VendorProperty = RegisterProperty<string>(c => c.Vendor);
        private static PropertyInfo<string> VendorRecordTypeProperty = RegisterProperty<string>(c => c.VendorRecordType);
        #endregion

        #region Properties
        /// <summary>
        /// Gets Vendor ID
        /// </summary>
        public int VendorID
        {
            get { return GetProperty<int>(VendorIDProperty); }
        }

        /// <summary>
        /// Gets Vendor
        /// </summary>
        /// <value>Vendor name</value>
        public string Vendor
        {
            get { return GetProperty<string>(VendorProperty); }
        }

        /// <summary>
        /// Gets VendorRecordType
        /// </summary>
        /// <value>Vendor type</value>
        public string VendorRecordType
        {
            get { return GetProperty<string>(VendorRecordTypeProperty); }
        }        
        #endregion

        #region Factory Methods

        private PayableCreditCardAndVendorInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Only built from a reader row by PayableCreditCardAndVendorInfoList; there is no
        /// single-item factory.
        /// </summary>
        internal PayableCreditCardAndVendorInfo(NullableDataReader dr)
        {            
            Fetch(dr);
        }

        /// <summary>
        /// Returns whether the user can view this object
        /// </summary>
        /// <returns>Boolean indicating whether the user is permitted to view this object</returns>
        public static bool CanGetObject()
        {
            return true;
        }        
        #endregion
        
        #region Data Access

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<int>(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty<string>(VendorProperty, dr.GetString("Vendor"));
            // The "RecordType" column fills VendorRecordType, so one list can hold both
            // credit-card and vendor entries.
            LoadProperty<string>(VendorRecordTypeProperty, dr.GetString("RecordType"));
        }
        #endregion
    }
}
