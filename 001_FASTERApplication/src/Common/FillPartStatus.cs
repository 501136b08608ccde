/*
 * Gives five part fill states codes from 1 to 5; no member has the value 0.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum FillPartStatus
    {
        Filled = 1,
        Issued = 2,
        UnFilled = 3,
        New = 4,
        Partial = 5
    }
}
