/*
 * Lists delivery states from 1 to 4; Delivered aliases Received, so both equal 2.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum OrderDeliveryStatus
    {
        NoItemsOrdered = 4,
        OnOrder = 1,
        PartiallyReceived = 3,
        Received = 2,
        Delivered = Received
    }
}
