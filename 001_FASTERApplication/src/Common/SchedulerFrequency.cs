/*
 * Lists scheduler frequencies from 0 to 7; None is 0, so it is the default.
 */
namespace FASTER.Application.Common
{
    public enum SchedulerFrequency
    {
        CronExpression = 7,
        Daily = 3,
        Hourly = 2,
        Minutely = 1,
        Monthly = 5,
        None = 0,
        Seconds = 6,
        Weekly = 4
    }
}
