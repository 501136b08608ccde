namespace FASTER.Application.Common
{
    using System;

    /// <summary>
    /// Inventory shares its value with InventoryTransactionType.PerformInventory_Adjustment, since a
    /// part variance casts one to the other.
    /// </summary>
    [Serializable]
    public enum InventoryWorksheetType
    {
        Inventory = 10,
        CreditMemo = 11
    }
}
