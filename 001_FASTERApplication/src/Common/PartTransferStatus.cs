/*
 * Gives eight part transfer states codes from 1 to 8, with InProgress as 1; no member is 0.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum PartTransferStatus
    {
        Accepted = 2,
        InProgress = 1,
        Rejected = 3,
        Returned = 4,
        NonStocked = 5,
        Ordered = 6,
        Requested = 7,
        Stocked = 8
    }
}
