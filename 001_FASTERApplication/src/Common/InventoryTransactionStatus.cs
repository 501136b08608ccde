/*
 * Lists inventory transaction states. In and Issue equal IN (1), Out equals OUT (2), Remove equals
 * Fill (5), WaitingForReturnShip equals 3, and Completed equals Complete (9). The values 0, 7 and
 * 16 have no name.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum InventoryTransactionStatus
    {
        Delete = 6,
        Fill = 5,
        IN = 1,
        OUT = 2,
        Shipped = 4,
        WaitingToBeShipped = 3,
        In = IN,
        Out = OUT,
        Issue = IN,
        WaitingForReturnShip = WaitingToBeShipped,
        Active = 8,
        Complete = 9,
        Modified = 10,
        Open = 11,
        PartReturned = 12,
        PendingOnVendor = 13,
        PostedToPartsFill = 14,
        PostedToWo = 15,
        Remove = Fill,
        ReturnBin = 17,
        Completed = Complete
    }
}
