/*
 * Lists invoice kinds; Receipt is 0, so it is the default value.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum InvoiceType
    {
        Credit = 1,
        Receipt = 0,
        Final = 2
    }
}
