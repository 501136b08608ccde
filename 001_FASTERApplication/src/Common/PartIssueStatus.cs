/*
 * Lists part issue targets: WorkOrder is 1, DirectCharge is 2 and Issued is 3.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum PartIssueStatus
    {
        DirectCharge = 2,
        WorkOrder = 1,
        Issued = 3
    }
}
