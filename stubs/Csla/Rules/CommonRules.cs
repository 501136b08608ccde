// Stands in for CSLA .NET (Csla.Rules.CommonRules): written from the project's calls.
using System;
using Csla.Core;

namespace Csla.Rules.CommonRules
{
    /// <summary>The value must be present (not null, not blank).</summary>
    public class Required : CommonBusinessRule
    {
        public Required(IPropertyInfo primaryProperty) : base(primaryProperty) { }

        public Required(IPropertyInfo primaryProperty, string message) : this(primaryProperty)
        {
            MessageText = message;
        }

        public Required(IPropertyInfo primaryProperty, Func<string> messageDelegate) : this(primaryProperty)
        {
            MessageDelegate = messageDelegate;
        }

        protected override string GetMessage()
        {
            return HasMessageDelegate ? base.GetMessage() : "{0} required";
        }

        protected override void Execute(IRuleContext context)
        {
            var value = context.InputPropertyValues[PrimaryProperty];
            if (value == null || string.IsNullOrWhiteSpace(value.ToString()))
                context.Results.Add(new RuleResult(RuleName, PrimaryProperty, string.Format(GetMessage(), PrimaryProperty.FriendlyName)) { Severity = Severity });
        }
    }

    /// <summary>The text may hold at most Max characters.</summary>
    public class MaxLength : CommonBusinessRule
    {
        public int Max { get; private set; }

        public MaxLength(IPropertyInfo primaryProperty, int max) : base(primaryProperty)
        {
            Max = max;
            RuleUri.AddQueryParameter("max", max.ToString());
        }

        public MaxLength(IPropertyInfo primaryProperty, int max, string message) : this(primaryProperty, max)
        {
            MessageText = message;
        }

        public MaxLength(IPropertyInfo primaryProperty, int max, Func<string> messageDelegate) : this(primaryProperty, max)
        {
            MessageDelegate = messageDelegate;
        }

        protected override string GetMessage()
        {
            return HasMessageDelegate ? base.GetMessage() : "{0} can not exceed {1} characters";
        }

        protected override void Execute(IRuleContext context)
        {
            var value = context.InputPropertyValues[PrimaryProperty];
            if (value != null && value.ToString().Length > Max)
                context.Results.Add(new RuleResult(RuleName, PrimaryProperty, string.Format(GetMessage(), PrimaryProperty.FriendlyName, Max)) { Severity = Severity });
        }
    }

    /// <summary>The text must hold at least Min characters.</summary>
    public class MinLength : CommonBusinessRule
    {
        public int Min { get; private set; }

        public MinLength(IPropertyInfo primaryProperty, int min) : base(primaryProperty)
        {
            Min = min;
            RuleUri.AddQueryParameter("min", min.ToString());
        }

        public MinLength(IPropertyInfo primaryProperty, int min, string message) : this(primaryProperty, min)
        {
            MessageText = message;
        }

        protected override string GetMessage()
        {
            return HasMessageDelegate ? base.GetMessage() : "{0} must be at least {1} characters";
        }

        protected override void Execute(IRuleContext context)
        {
            var value = context.InputPropertyValues[PrimaryProperty];
            var text = value == null ? string.Empty : value.ToString();
            if (text.Length < Min)
                context.Results.Add(new RuleResult(RuleName, PrimaryProperty, string.Format(GetMessage(), PrimaryProperty.FriendlyName, Min)) { Severity = Severity });
        }
    }

    /// <summary>The value may not be below Min (a null value passes).</summary>
    public class MinValue<T> : CommonBusinessRule where T : IComparable
    {
        public T Min { get; private set; }

        public string Format { get; set; }

        public MinValue(IPropertyInfo primaryProperty, T min) : base(primaryProperty)
        {
            Min = min;
            RuleUri.AddQueryParameter("min", Convert.ToString(min, System.Globalization.CultureInfo.InvariantCulture));
        }

        public MinValue(IPropertyInfo primaryProperty, T min, string message) : this(primaryProperty, min)
        {
            MessageText = message;
        }

        public MinValue(IPropertyInfo primaryProperty, T min, Func<string> messageDelegate) : this(primaryProperty, min)
        {
            MessageDelegate = messageDelegate;
        }

        protected override string GetMessage()
        {
            return HasMessageDelegate ? base.GetMessage() : "{0} can not be less than {1}";
        }

        protected override void Execute(IRuleContext context)
        {
            var raw = context.InputPropertyValues[PrimaryProperty];
            if (raw == null)
                return;
            var value = (T)Utilities.CoerceValue(typeof(T), raw);
            if (value.CompareTo(Min) < 0)
            {
                var limit = string.IsNullOrEmpty(Format) ? Min.ToString() : string.Format("{0:" + Format + "}", Min);
                context.Results.Add(new RuleResult(RuleName, PrimaryProperty, string.Format(GetMessage(), PrimaryProperty.FriendlyName, limit)) { Severity = Severity });
            }
        }
    }

    /// <summary>The value may not exceed Max (a null value passes).</summary>
    public class MaxValue<T> : CommonBusinessRule where T : IComparable
    {
        public T Max { get; private set; }

        public string Format { get; set; }

        public MaxValue(IPropertyInfo primaryProperty, T max) : base(primaryProperty)
        {
            Max = max;
            RuleUri.AddQueryParameter("max", Convert.ToString(max, System.Globalization.CultureInfo.InvariantCulture));
        }

        public MaxValue(IPropertyInfo primaryProperty, T max, string message) : this(primaryProperty, max)
        {
            MessageText = message;
        }

        public MaxValue(IPropertyInfo primaryProperty, T max, Func<string> messageDelegate) : this(primaryProperty, max)
        {
            MessageDelegate = messageDelegate;
        }

        protected override string GetMessage()
        {
            return HasMessageDelegate ? base.GetMessage() : "{0} can not exceed {1}";
        }

        protected override void Execute(IRuleContext context)
        {
            var raw = context.InputPropertyValues[PrimaryProperty];
            if (raw == null)
                return;
            var value = (T)Utilities.CoerceValue(typeof(T), raw);
            if (value.CompareTo(Max) > 0)
            {
                var limit = string.IsNullOrEmpty(Format) ? Max.ToString() : string.Format("{0:" + Format + "}", Max);
                context.Results.Add(new RuleResult(RuleName, PrimaryProperty, string.Format(GetMessage(), PrimaryProperty.FriendlyName, limit)) { Severity = Severity });
            }
        }
    }

    /// <summary>A rule whose body is a delegate.</summary>
    public class Lambda : BusinessRule
    {
        private readonly Action<IRuleContext> _rule;

        public Lambda(Action<IRuleContext> rule) : this(null, rule) { }

        public Lambda(IPropertyInfo primaryProperty, Action<IRuleContext> rule) : base(primaryProperty)
        {
            _rule = rule;
            // each lambda is its own rule
            RuleUri.AddQueryParameter("s", rule.Method.DeclaringType + "." + rule.Method.Name + "#" + rule.Method.MetadataToken);
        }

        protected override void Execute(IRuleContext context)
        {
            _rule(context);
        }
    }
}
