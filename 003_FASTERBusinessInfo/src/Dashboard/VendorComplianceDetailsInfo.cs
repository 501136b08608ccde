/*
 * Represents one row of vendor compliance detail, an order ID with its count of outstanding days.
 * It is built only through the internal reader constructor, which VendorComplianceDetailsInfoList
 * calls once for each returned row.
 */
using System;
using Csla;
using System.Data;
using System.Security.Permissions;
using System.Security;
using FASTER.Application.Common;
using System.Net.NetworkInformation;

namespace FASTER.BusinessInfo.Dashboard
{
    [Serializable]
    public class VendorComplianceDetailsInfo : ReadOnlyBase<VendorComplianceDetailsInfo>
    {

        #region Business Properties
        private static readonly PropertyInfo<Int32> OrderIDProperty =
            RegisterProperty<Int32>(c => c.OrderID);
        public Int32 OrderID
        {
            get { return GetProperty(OrderIDProperty); }
        }

        private static readonly PropertyInfo<Int32> OutStandingDaysProperty =
           RegisterProperty<Int32>(c => c.OutStandingDays);
        public Int32 OutStandingDays
        {
            get { return GetProperty(OutStandingDaysProperty); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Private and empty, with no factory method in this class, so instances come only from a
        /// data reader.
        /// </summary>
        private VendorComplianceDetailsInfo() { }

        internal VendorComplianceDetailsInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion

        #region Factory Methods

        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region DataPortal Methods

        /// <summary>
        /// Reads OrderID and OutStandingDays from the reader's current row; the caller has already
        /// advanced the reader with Read.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(OrderIDProperty, rdr.GetInt32("OrderID"));
            LoadProperty(OutStandingDaysProperty, rdr.GetInt32("OutStandingDays"));
        }

        #endregion

    }
}
