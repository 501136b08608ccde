using System;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Vendor
{
    /// <summary>
    /// VendorSearchInfoList (read only object).<br/>
    /// This is a generated <see cref="VendorSearchInfoList"/> BusinessInfo.
    /// </summary>
    public partial class VendorSearchInfoList : ReadOnlyListBase<VendorSearchInfoList, VendorSearchInfo>
    {
        /// <summary>
        /// Get a boolean flag to display or hide the warning constraint
        /// </summary>
        public bool ExceedsMaxRecords { get; set; }
    }
}
