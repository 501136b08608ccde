/*
 * Lists stock types: Stock is 1, NonStock is 2 and Outsourced is 3.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum PartStockType
    {
        NonStock = 2,
        Outsourced = 3,
        Stock = 1
    }
}
