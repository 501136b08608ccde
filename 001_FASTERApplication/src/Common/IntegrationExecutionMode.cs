/*
 * Lists integration execution modes; Manual is 0, so it is the default.
 */
namespace FASTER.Application.Common
{
    public enum IntegrationExecutionMode
    {
        Both = 2,
        ExternallyManaged = 3,
        Manual = 0,
        Scheduled = 1,
        Uninstalled = 4
    }
}
