/*
 * Gives date cycles codes from 1001 to 1005, matching the numbers PmCycle uses for Months, Days,
 * Years, Weeks and AnnualDate.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum IXLATODateCycle
    {
        Day = 0x3ea,
        Months = 0x3e9,
        SetAnnualDay = 0x3ed,
        Weeks = 0x3ec,
        Years = 0x3eb
    }
}
