/*
 * Holds the optional vendor, event and date filters for an authentication log search, normalises
 * them once in the constructor and exposes them read-only; it is serializable so it can cross the
 * CSLA data portal.
 */
using System;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Services
{
    [Serializable()]
    public class VendorAuthenticationLogSearchCriteria
    {
        #region Attribute(s)
        private readonly int? _vendorID;
        /// <summary>
        /// A nullable bool despite its name. The constructor keeps null, true and false exactly as
        /// given.
        /// </summary>
        private readonly bool? _eventName;
        private readonly DateTime? _datefrom;
        private readonly DateTime? _dateTo;
        #endregion

        #region Property(s)
        public int? VendorID
        {
            get { return _vendorID; }
        }

        public bool? EventName
        {
            get { return _eventName; }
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
        public VendorAuthenticationLogSearchCriteria(int? vendorID, bool? eventName, DateTime? dateFrom, DateTime? dateTo)
        {
            // Both null and 0 end as null: null passes the test and is copied, while 0 fails it
            // and the field keeps its default.
            if (vendorID != 0) _vendorID = vendorID;
            _eventName = eventName;
            // Each date passes through Function.ToUtc only when it is present; otherwise it stays
            // null.
            if (dateFrom != null) _datefrom = Function.ToUtc(dateFrom);
            if (dateTo != null) _dateTo = Function.ToUtc(dateTo);
        }
        #endregion
    }
}
