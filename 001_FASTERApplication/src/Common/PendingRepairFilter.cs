/*
 * Lists pending repair filters from 1 to 3; Scheduled aliases 3 and Unscheduled aliases 2.
 */
namespace FASTER.Application.Common
{
    public enum PendingRepairFilter
    {
        AllPendingRepairs = 1,
        PendingRepairsNotOnCalendar = 2,
        PendingRepairsOnCalendar = 3,
        Scheduled = PendingRepairsOnCalendar,
        Unscheduled = PendingRepairsNotOnCalendar
    }
}
