/*
 * Gives urgency levels codes from 1 to 3, with DoNotDrive as 1.
 */
namespace FASTER.Application.Common
{
    public enum RequestUrgency
    {
        DoNotDrive = 1,
        ServiceASAP = 2,
        Serviceinfuture = 3
    }
}
