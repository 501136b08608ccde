using System;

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
    public class PayableCreditCardAndVendorInfoList : ReadOnlyListBase<PayableCreditCardAndVendorInfoList, PayableCreditCardAndVendorInfo>
    {
        #region Factory Methods

        private PayableCreditCardAndVendorInfoList()
        {
            /* require use of factory methods */
        }

        /// <summary>
        /// Returns whether the user can view this object
        /// </summary>
        /// <returns>Boolean indicating whether the user is permitted to view this object</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns list of All Credit Card and Vendor
        /// </summary>
        /// <returns>PayableCreditCardAndVendorInfoList</returns>
        public static PayableCreditCardAndVendorInfoList GetInfoListWithAllCreditCardAndVendor()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "PayableCreditCardAndVendorInfoList"));

            return DataPortal.Fetch<PayableCreditCardAndVendorInfoList>();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Loads every row from VendorCreditVendorGet with no parameters, so the list is not
        /// filtered.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Events are off and the read-only flag is cleared so Add works while loading; both
            // are restored after the loop.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cw = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.VendorCreditVendorGet"))
                {
                    using (var dr = new NullableDataReader(cw.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new PayableCreditCardAndVendorInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
