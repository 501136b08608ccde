/*
 * Lists payment categories: Parts is 1 and Sublet is 2.
 */
namespace FASTER.Application.Common
{
    public enum PaymentCategory
    {
        Parts = 1,
        Sublet = 2
    }
}
