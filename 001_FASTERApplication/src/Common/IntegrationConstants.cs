/*
 * Holds two rule set names, "Default" and "SrpBusinessRules", which are inlined into callers as
 * consts.
 */
namespace FASTER.Application.Common
{
    public static class IntegrationConstants
    {
        public const string DefaultRuleSet = "Default";

        public const string SrpBusinessRules = "SrpBusinessRules";
    }
}
