/*
 * Lists other cost kinds: Cost is 1, Percentage is 2 and Markup is 3.
 */
namespace FASTER.Application.Common
{
    public enum OtherCostType
    {
        Cost = 1,
        Percentage = 2,
        Markup = 3
    }
}
