/*
 * Serializable status codes: the single-letter members hold 1 through 8, then Cancelled 9, Closed
 * 10 and Completed 11; no member is 0.
 */
using System;

namespace FASTER.Application.Common
{
    [Serializable()]
    public enum WorkOrderStatus
    {
        A = 1,

        F = 2,

        M = 3,

        P = 4,

        R = 5,

        W = 6,

        C = 7,

        D = 8,
        Cancelled = 9,
        Closed = 10,
        Completed = 11
    }
}
