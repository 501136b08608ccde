/*
 * Lists part request states using every number from 1 to 16, and Cancelled aliases Canceled at 6.
 * NoStatus is 14, not 0, so an unset value matches no member.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum RequestPartStatus
    {
        CancelRequested = 9,
        Canceled = 6,
        Issued = 2,
        OnOrder = 8,
        PartiallyIssued = 3,
        PartiallyReserved = 4,
        PartsVendorIssued = 7,
        Requested = 1,
        Reserved = 5,
        ReturnRequested=10,
        Cancelled = Canceled,
        ChangedToPartiallyWaitingToBeShipped = 11,
        ChangedToWaitingToBeShipped = 12,
        Filled = 13,
        NoStatus = 14,
        PartiallyFilled = 15,
        Planned = 16
    }
}
