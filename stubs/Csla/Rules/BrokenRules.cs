// Stands in for CSLA .NET (Csla.Rules.BrokenRule / BrokenRulesCollection): written from the project's calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Csla.Core;

namespace Csla.Rules
{
    /// <summary>A rule result that is not a success.</summary>
    [Serializable]
    public class BrokenRule
    {
        internal BrokenRule(string ruleName, string description, string property, RuleSeverity severity)
        {
            RuleName = ruleName;
            Description = description;
            Property = property;
            Severity = severity;
        }

        public string RuleName { get; private set; }
        public string Description { get; private set; }
        public string Property { get; private set; }
        public RuleSeverity Severity { get; private set; }

        public override string ToString()
        {
            return Description;
        }
    }

    /// <summary>The broken rules of one object.</summary>
    [Serializable]
    public class BrokenRulesCollection : ReadOnlyCollection<BrokenRule>
    {
        public BrokenRulesCollection() : base(new List<BrokenRule>()) { }

        public int ErrorCount { get { return this.Count(r => r.Severity == RuleSeverity.Error); } }
        public int WarningCount { get { return this.Count(r => r.Severity == RuleSeverity.Warning); } }
        public int InformationCount { get { return this.Count(r => r.Severity == RuleSeverity.Information); } }

        internal void ClearRule(string ruleName)
        {
            for (int i = Items.Count - 1; i >= 0; i--)
                if (Items[i].RuleName == ruleName)
                    Items.RemoveAt(i);
        }

        internal void ClearRules()
        {
            Items.Clear();
        }

        internal void Add(BrokenRule rule)
        {
            Items.Add(rule);
        }

        public BrokenRule GetFirstBrokenRule(IPropertyInfo property)
        {
            return GetFirstMessage(property.Name, RuleSeverity.Error);
        }

        public BrokenRule GetFirstBrokenRule(string property)
        {
            return GetFirstMessage(property, RuleSeverity.Error);
        }

        public BrokenRule GetFirstMessage(string property, RuleSeverity severity)
        {
            return this.FirstOrDefault(r => r.Property == property && r.Severity == severity);
        }

        public BrokenRule[] ToArray(RuleSeverity severity)
        {
            return this.Where(r => r.Severity == severity).ToArray();
        }

        public override string ToString()
        {
            return ToString(Environment.NewLine, RuleSeverity.Error);
        }

        public string ToString(RuleSeverity severity)
        {
            return ToString(Environment.NewLine, severity);
        }

        public string ToString(string separator)
        {
            return ToString(separator, RuleSeverity.Error);
        }

        public string ToString(string separator, RuleSeverity severity)
        {
            return string.Join(separator, this.Where(r => r.Severity == severity).Select(r => r.Description));
        }
    }
}
