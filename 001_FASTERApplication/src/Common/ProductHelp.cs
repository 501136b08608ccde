/*
 * Lists help targets; FasterWeb is 0, so it is the default value.
 */
namespace FASTER.Application.Common
{
    public enum ProductHelp
    {
        CustomerPortal = 1,
        FasterWeb = 0,
        TechWS = 2
    }
}
