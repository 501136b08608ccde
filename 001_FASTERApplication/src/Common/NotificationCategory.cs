namespace FASTER.Application.Common
{
    using System;

    /// <summary>
    /// Values run 1–4; 0 is not a defined category.
    /// </summary>
    [Serializable]
    public enum NotificationCategory
    {Alerts = 2,
        Appointment = 4,
        PMSA = 1,
        ServiceComplete = 3
     }
}
