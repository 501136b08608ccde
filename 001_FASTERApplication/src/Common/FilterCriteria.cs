/*
 * Defines two filter criteria; Contains is 0, so it is the default value.
 */
namespace FASTER.Application.Common
{
   public enum FilterCriteria
    {
        EqualTo = 1,
        Contains = 0,
    }
}
