/*
 * Lists notice kinds from 0 to 6; info is 0, so it is the default.
 */
namespace FASTER.Application.Common
{
    public enum NotificationType
    {
        none = 6,

        delete = 1,

        deny = 2,

        edit = 3,

        info = 0,

        ok = 4,

        warning = 5
    }
}
