/*
 * Holds the optional vendor and date filters for a transaction error log search, normalises them
 * once in the constructor and exposes them read-only; it is serializable so it can be passed
 * through the CSLA data portal.
 */
using System;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Services
{
    [Serializable()]
    public class TransactionErrorLogSearchCriteria
    {
        #region Attribute
        private readonly int? _vendorID;
        private readonly DateTime? _datefrom;
        private readonly DateTime? _dateTo;
        #endregion

        #region Property
        public int? VendorID
        {
            get { return _vendorID; }
        }

        public DateTime? DateFrom
        {
            get { return _datefrom; }
        }

        public DateTime? DateTo
        {
            get { return _dateTo; }
        }
        #endregion

        #region Constructor
        public TransactionErrorLogSearchCriteria(int? vendorID, DateTime? dateFrom, DateTime? dateTo)
        {
            // A null vendorID passes this test (null != 0 is true) and is stored as null, while 0
            // fails it and the field stays null, so both mean no vendor filter.
            if (vendorID != 0) _vendorID = vendorID;
            // Each date is converted with Function.ToUtc only when supplied; a null date stays
            // null.
            if (dateFrom != null) _datefrom = Function.ToUtc(dateFrom);
            if (dateTo != null) _dateTo = Function.ToUtc(dateTo);
        }
        #endregion
    }
}
