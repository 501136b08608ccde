/*
 * Lists outsourced invoice states: Pending is 1, UnIdentified is 2 and Processed is 3.
 */
namespace FASTER.Application.Common
{
    public enum OutsourceMaintenanceInvoiceStatus
    {
        Pending = 1,
        Processed = 3,
        UnIdentified = 2
    }
}
