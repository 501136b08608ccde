/*
 * Gives nine other-cost categories codes from 1 to 9, each value used once.
 */
namespace FASTER.Application.Common
{
    public enum OtherCostCategory
    {
        Labor = 2,
        Other = 4,
        Parts = 1,
        Sublet = 3,
        Issue = 5,
        POS = 6,
        PartsAndMisc = 7,
        PartsIssue = 8,
        WorkOrder = 9
    }
}
