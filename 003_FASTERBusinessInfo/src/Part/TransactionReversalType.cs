namespace FASTER.BusinessInfo.Part
{
    using System;

    /// <summary>
    /// InOutStatus of an issue transaction that a stock return has reversed; it follows the
    /// InventoryTransactionStatus values (IN 1 to Delete 6).
    /// </summary>
    [Serializable]
    public enum TransactionReversalType
    {
        Returned = 7
    }
}
