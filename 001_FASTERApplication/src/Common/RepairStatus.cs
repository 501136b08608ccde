/*
 * Lists repair states from 1 to 10; Complete (3) and Completed (6) are separate values.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum RepairStatus
    {
        Complete = 3,
        Open = 1,
        Pending = 4,
        Working = 2,
        Closed = 5,
        Completed = 6,
        InProcess = 7,
        Obsolete = 8,
        Requested = 9,
        Scheduled = 10
    }
}
