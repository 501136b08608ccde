/*
 * None is 0 and the rest follow implicitly: LaborStandard 1, AverageLaborTime 2, Manual 3.
 */
namespace FASTER.Application.Common
{
    public enum TimeStandardType
    {
        None=0,
        LaborStandard,
        AverageLaborTime,
        Manual
        
    }

  
}
