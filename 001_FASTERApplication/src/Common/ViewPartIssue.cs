/*
 * Three filters numbered implicitly: ViewIssues 0, ViewReturns 1, ViewAll 2.
 */
namespace FASTER.Application.Common
{
    public enum ViewPartIssue
    {
        ViewIssues, ViewReturns, ViewAll, 
    }
}
