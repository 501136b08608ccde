/*
 * Reserve-validation results numbered implicitly 0 to 5, from NoItemAssociated to ClosedWorkOrder.
 */
namespace FASTER.Application.Common
{
    public enum ValidateReserveOperation
    {
        NoItemAssociated = 0,
        ZeroQty,
        InsufficientQty,
        Reserved,
        ObsoleteStoreroom,
        ClosedWorkOrder,
    }
}
