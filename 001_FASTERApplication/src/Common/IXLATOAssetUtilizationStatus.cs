/*
 * Gives three utilization request states codes: Requested is 1, Approved is 2 and Rejected is 3.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum IXLATOAssetUtilizationStatus
    {
        Approved = 2,
        Rejected = 3,
        Requested = 1
    }
}
