// Stands in for CSLA .NET (Csla.Rules.IRuleContext / RuleContext): written from the project's calls.
using System;
using System.Collections.Generic;
using Csla.Core;

namespace Csla.Rules
{
    /// <summary>What a rule sees while it runs and where it puts its results.</summary>
    public interface IRuleContext
    {
        object Target { get; }
        IBusinessRule Rule { get; }
        string OriginPropertyName { get; }
        Dictionary<IPropertyInfo, object> InputPropertyValues { get; }
        Dictionary<IPropertyInfo, object> OutputPropertyValues { get; }
        List<RuleResult> Results { get; }
        void AddErrorResult(string description);
        void AddErrorResult(IPropertyInfo property, string description);
        void AddWarningResult(string description);
        void AddWarningResult(IPropertyInfo property, string description);
        void AddInformationResult(string description);
        void AddInformationResult(IPropertyInfo property, string description);
        void AddSuccessResult(bool stopProcessing);
        void AddOutValue(IPropertyInfo property, object value);
    }

    public class RuleContext : IRuleContext
    {
        public RuleContext(object target, IBusinessRule rule, string originPropertyName, Dictionary<IPropertyInfo, object> inputPropertyValues)
        {
            Target = target;
            Rule = rule;
            OriginPropertyName = originPropertyName;
            InputPropertyValues = inputPropertyValues ?? new Dictionary<IPropertyInfo, object>();
            OutputPropertyValues = new Dictionary<IPropertyInfo, object>();
            Results = new List<RuleResult>();
        }

        public object Target { get; private set; }
        public IBusinessRule Rule { get; private set; }
        public string OriginPropertyName { get; private set; }
        public Dictionary<IPropertyInfo, object> InputPropertyValues { get; private set; }
        public Dictionary<IPropertyInfo, object> OutputPropertyValues { get; private set; }
        public List<RuleResult> Results { get; private set; }

        private void Add(IPropertyInfo property, string description, RuleSeverity severity)
        {
            Results.Add(new RuleResult(Rule.RuleName, property, description) { Severity = severity, Success = false });
        }

        public void AddErrorResult(string description) { Add(Rule.PrimaryProperty, description, RuleSeverity.Error); }
        /// <summary>
        /// The property is taken as given for all six Add methods; CSLA .NET throws
        /// ArgumentOutOfRangeException when the property is not among the rule's affected
        /// properties.
        /// </summary>
        public void AddErrorResult(IPropertyInfo property, string description) { Add(property, description, RuleSeverity.Error); }
        public void AddWarningResult(string description) { Add(Rule.PrimaryProperty, description, RuleSeverity.Warning); }
        public void AddWarningResult(IPropertyInfo property, string description) { Add(property, description, RuleSeverity.Warning); }
        public void AddInformationResult(string description) { Add(Rule.PrimaryProperty, description, RuleSeverity.Information); }
        public void AddInformationResult(IPropertyInfo property, string description) { Add(property, description, RuleSeverity.Information); }

        public void AddSuccessResult(bool stopProcessing)
        {
            Results.Add(new RuleResult(Rule.RuleName, Rule.PrimaryProperty) { StopProcessing = stopProcessing });
        }

        public void AddOutValue(IPropertyInfo property, object value)
        {
            OutputPropertyValues[property] = value;
        }
    }
}
