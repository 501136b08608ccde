/*
 * Lists deployment object kinds: Report is 1 and Script is 2.
 */
namespace FASTER.Application.Common
{
    public enum ReportDeploymentObjectType
    {
        Report = 1,
        Script = 2
    }
}
