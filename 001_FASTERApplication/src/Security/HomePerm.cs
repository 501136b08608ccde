/*
 * Home permissions numbered implicitly 10001 to 10004, with HomeTimeZoneEdit last.
 */
namespace FASTER.Application.Security
{
    public enum HomePerm
    {
        HomeChangePassword = 10001,
        HomePasswordSecurityQuestionEdit,
        HomeIdentificationEdit,
        HomeTimeZoneEdit        
    }
}
