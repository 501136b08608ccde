/*
 * Lists return shipping states 1 and 2, each with an alias name.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum ReturnStatus
    {
        Shipped = 2,
        WaitingToBeShipped = 1,
        ReturnNotShipped = WaitingToBeShipped,
        ReturnedShipped = Shipped
    }
}
