/*
 * Gives six payment types codes from 1 to 6; PurchaseOrder (4) is a different value from
 * ExistingPurchaseOrder (1).
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum PaymentType
    {
        CreditCard = 3,
        ExistingPurchaseOrder = 1,
        NewPurchaseOrder = 2,
        PurchaseOrder = 4,
        SendFromVendor = 5,
        SendToVendor = 6
    }
}
