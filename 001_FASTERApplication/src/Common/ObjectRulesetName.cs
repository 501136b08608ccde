namespace FASTER.Application.Common
{
    /// <summary>
    /// Names of the business rule sets the objects switch between with BusinessRules.RuleSet.
    /// </summary>
    public static class ObjectRulesetName
    {
        /// <summary>
        /// The rule set a plain Save runs (the framework's default rule set).
        /// </summary>
        public const string Default = "Default";

        /// <summary>
        /// The rule set that checks objects coming in through the web API.
        /// </summary>
        public const string WebApi = "WebApi";
    }
}
