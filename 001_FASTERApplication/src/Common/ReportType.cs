/*
 * Lists report levels: Main is 1 and Sub is 2.
 */
namespace FASTER.Application.Common
{
    public enum ReportType
    {
        Main = 1,
        Sub = 2
    }
}
