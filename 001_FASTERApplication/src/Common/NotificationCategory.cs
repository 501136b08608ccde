/*
 * Gives eight notification categories codes from 1 to 8; PMSA is 1 and Alerts is 2.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum NotificationCategory
    {Alerts = 2,
        Appointment = 4,
        PMSA = 1,
        ServiceComplete = 3,
        Asset = 5,
        Maintenance = 6,
        ServicePlanner = 7,
        ServiceProvider = 8
     }
}
