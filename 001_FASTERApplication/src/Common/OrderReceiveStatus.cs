/*
 * Lists order receive states from 1 to 7; PartiallyReceive (5) and PartiallyReceived (6) are
 * separate values, not aliases.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum OrderReceiveStatus
    {
        Closed = 2,
        ClosedPaid = 3,
        Open = 1,
        Outsourced = 4,
        PartiallyReceive = 5,
        PartiallyReceived = 6,
        Received = 7
    }
}
