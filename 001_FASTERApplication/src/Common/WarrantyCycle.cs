/*
 * Values run 1001 to 1006; the explicit 1006 on Indefinite equals its implicit position anyway.
 */
using System;

namespace FASTER.Application.Common
{
    [Serializable()]
    public enum WarrantyCycle
    {
        Months = 1001,
        Days,
        Years,
        Weeks,
        AnnualDate,
        Indefinite = 1006
    }
}
