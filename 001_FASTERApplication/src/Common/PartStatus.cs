/*
 * Lists part states from 1 to 8; A, ACTIVE and Active are three different values, 1, 4 and 5.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum PartStatus
    {
        A = 1,
        C = 2,
        D = 3,
        ACTIVE = 4,
        Active = 5,
        OBSOLETE = 6,
        Closed = 7,
        Deleted = 8
    }
}
