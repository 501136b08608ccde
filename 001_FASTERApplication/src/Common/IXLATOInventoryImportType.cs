/*
 * Gives six inventory import types codes from 1 to 6, declared in descending order starting with
 * DrawDownsAndPO.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum IXLATOInventoryImportType
    {
        DrawDownsAndPO = 6,
        GoodsReceiptAndReversal = 5,
        PartsTransfer = 4,
        PhysicalCount = 3,
        PriceAdjustment = 2,
        StockAdjustment = 1
    }
}
