namespace FASTER.Application.Common
{
    using System;

    /// <summary>
    /// Values run from 1 to 0x1c (28) with no gaps, written in a mix of hex and decimal literals. A
    /// new type takes 0x1d (29). No member is 0.
    /// </summary>
    [Serializable]
    public enum InventoryTransactionType
    {
        Asset_In = 0x1b,
        Asset_Out = 0x1a,
        AssetOut_AdjustmentReturn = 0x1c,
        Conversion_In = 0x18,
        DirectCharge_In = 15,
        DirectCharge_Out = 0x10,
        MovingAverage = 20,
        Part_Add = 4,
        Part_Edit = 5,
        PartReceive_Add = 11,
        PartReceive_Delete = 12,
        PartTransfer_Accepted = 1,
        PartTransfer_Out = 3,
        PartTransfer_Rejected = 2,
        PartTransfer_ReturnToInventory = 6,
        PerformInventory_Adjustment = 10,
        PerformPrice_Adjustment = 0x19,
        ShadowInventoryIn = 0x17,
        VendorReturnInventoryItem_Add = 7,
        VendorReturnInventoryItem_Edit = 8,
        VendorReturnInventoryItem_ReturnToInventory = 9,
        VendorReturnPartIssue_In = 0x11,
        VendorReturnPartIssue_Out = 0x12,
        VendorReturnPartIssue_ReturnBin = 0x13,
        WorkOrder_Fill = 0x15,
        WorkOrder_In = 14,
        WorkOrder_Out = 13,
        WorkOrder_UnFill = 0x16
    }
}
