/*
 * Lists report item kinds; Folder is 0, so it is the default.
 */
namespace FASTER.Application.Common
{
    public enum ReportItemType
    {
        DataSource = 2,
        Folder = 0,
        Report = 1
    }
}
