/*
 * Sets All to 3, which equals Email|Text (1|2); the other four names alias these values.
 */
namespace FASTER.Application.Common
{
    public enum NotificationCategoryType
    {
        All=3,
        Email=1,
        Text=2,
        BothNotifications = All,
        EMailNotification = Email,
        TextNotification = Text,
        SMS = Text
    }
}
