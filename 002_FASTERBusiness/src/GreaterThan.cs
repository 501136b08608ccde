using System;
using System.Collections.Generic;
using Csla.Core;
using Csla.Reflection;
using Csla.Rules;
using Csla.Rules.CommonRules;

namespace FASTER.Business
{
    /// <summary>
    /// The value must be greater than Limit, and Limit is also added to the rule URI. For
    /// example, with Limit = 0 the message reads "X must be greater than 0."
    /// </summary>
    public class GreaterThan<T> : CommonBusinessRule where T : IComparable
    {
        public T Limit { get; private set; }

        public string Format { get; set; }

        public GreaterThan(IPropertyInfo primaryProperty, T limit) : base(primaryProperty)
        {
            Limit = limit;
            // The limit is part of the rule URI, so two instances with different limits on the
            // same property count as separate rules.
            RuleUri.AddQueryParameter("limit", limit.ToString());
            InputProperties = new List<IPropertyInfo> { primaryProperty };
        }

        protected override string GetMessage()
        {
            return "{0} must be greater than {1}.";
        }

        protected override void Execute(IRuleContext context)
        {
            var value = context.InputPropertyValues[PrimaryProperty];
            if (Limit.CompareTo(value) >= 0)
            {
                string outValue = string.IsNullOrEmpty(Format)
                    ? Limit.ToString()
                    : string.Format("{0:" + Format + "}", Limit);
                var message = string.Format(GetMessage(), PrimaryProperty.FriendlyName, outValue);
                context.Results.Add(new RuleResult(RuleName, PrimaryProperty, message) { Severity = Severity });
            }
        }
    }
}
