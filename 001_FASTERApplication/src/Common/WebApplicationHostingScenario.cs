/*
 * Four hosting scenarios numbered 1 to 4; no member has the value 0.
 */
namespace FASTER.Application.Common
{
    public enum WebApplicationHostingScenario
    {
        InternalAccessViaNetwork = 1,
        InternalAccessViaInternet,
        FASTERHosted,
        ThirdPartyHosted,
    }
}
