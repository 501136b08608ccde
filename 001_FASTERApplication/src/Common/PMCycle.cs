namespace FASTER.Application.Common
{
    using System;

    /// <summary>
    /// Values are 1001–1006 (0x3e9–0x3ee). IXLATODateCycle shares 1001–1005 but has no 1006.
    /// </summary>
    [Serializable]
    public enum PmCycle
    {
        AnnualDate = 0x3ed,
        Days = 0x3ea,
        Months = 0x3e9,
        MonthlyDate = 0x3ee,
        Weeks = 0x3ec,
        Years = 0x3eb
    }
}
