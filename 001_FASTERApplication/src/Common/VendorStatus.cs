/*
 * Serializable status with Active at 1 and Obsolete at 2, so the default 0 names neither.
 */
using System;

namespace FASTER.Application.Common
{
    [Serializable()]
    public enum VendorStatus
    {
        Active = 1,
        Obsolete = 2
    }
}
