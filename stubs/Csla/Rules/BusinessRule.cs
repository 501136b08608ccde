// Stands in for CSLA .NET (Csla.Rules business rule types): written from the project's calls.
using System;
using System.Collections.Generic;
using System.Text;
using Csla.Core;

namespace Csla.Rules
{
    /// <summary>Severity of a rule result.</summary>
    public enum RuleSeverity
    {
        Error,
        Warning,
        Information,
        Success
    }

    /// <summary>Where a rule may run.</summary>
    [Flags]
    public enum RunModes
    {
        Default = 0,
        DenyCheckRules = 1,
        DenyAsAffectedProperty = 2,
        DenyOnServerSidePortal = 4
    }

    /// <summary>Kind of rule.</summary>
    public enum RuleType
    {
        Validation,
        Authorization
    }

    /// <summary>Identity of a rule: rule://RuleType/Property?key=value.</summary>
    [Serializable]
    public class RuleUri
    {
        private readonly string _baseUri;
        private readonly SortedDictionary<string, string> _query = new SortedDictionary<string, string>(StringComparer.Ordinal);

        public RuleUri(IBusinessRule rule, IPropertyInfo property)
            : this(rule.GetType().FullName, property == null ? "(object)" : property.Name) { }

        public RuleUri(string typeName, string propertyName)
        {
            _baseUri = "rule://" + Uri.EscapeDataString(typeName ?? string.Empty).Replace("%2B", "-") + "/" + Uri.EscapeDataString(propertyName ?? "(object)");
        }

        public void AddQueryParameter(string key, string value)
        {
            _query[key] = value ?? string.Empty;
        }

        public IDictionary<string, string> Arguments { get { return _query; } }

        public override string ToString()
        {
            if (_query.Count == 0)
                return _baseUri;
            var sb = new StringBuilder(_baseUri);
            var first = true;
            foreach (var item in _query)
            {
                sb.Append(first ? '?' : '&');
                first = false;
                sb.Append(Uri.EscapeDataString(item.Key)).Append('=').Append(Uri.EscapeDataString(item.Value));
            }
            return sb.ToString();
        }
    }

    /// <summary>A business or validation rule.</summary>
    public interface IBusinessRule
    {
        IPropertyInfo PrimaryProperty { get; }
        List<IPropertyInfo> InputProperties { get; }
        List<IPropertyInfo> AffectedProperties { get; }
        string RuleName { get; }
        int Priority { get; }
        RunModes RunMode { get; }
        void Execute(IRuleContext context);
    }

    /// <summary>Base of the project's rules: which property it checks, what it reads, what it writes.</summary>
    public abstract class BusinessRule : IBusinessRule
    {
        private IPropertyInfo _primaryProperty;
        private List<IPropertyInfo> _inputProperties;
        private RuleUri _ruleUri;

        protected BusinessRule() : this(null) { }

        protected BusinessRule(IPropertyInfo primaryProperty)
        {
            AffectedProperties = new List<IPropertyInfo>();
            InputProperties = new List<IPropertyInfo>();
            PrimaryProperty = primaryProperty;
        }

        /// <summary>Property the rule is attached to; it is the first affected and input property.</summary>
        public virtual IPropertyInfo PrimaryProperty
        {
            get { return _primaryProperty; }
            set
            {
                _primaryProperty = value;
                _ruleUri = new RuleUri(this, value);
                if (value != null)
                {
                    AffectedProperties.Remove(value);
                    AffectedProperties.Insert(0, value);
                    if (!InputProperties.Contains(value))
                        InputProperties.Insert(0, value);
                }
            }
        }

        public List<IPropertyInfo> InputProperties
        {
            get { return _inputProperties; }
            protected set { _inputProperties = value ?? new List<IPropertyInfo>(); }
        }

        public List<IPropertyInfo> AffectedProperties { get; private set; }

        protected RuleUri RuleUri
        {
            get { return _ruleUri ?? (_ruleUri = new RuleUri(this, _primaryProperty)); }
            set { _ruleUri = value; }
        }

        public string RuleName { get { return RuleUri.ToString(); } }

        /// <summary>Lower runs first; rules above 0 are skipped once an error is found.</summary>
        public int Priority { get; set; }

        public RunModes RunMode { get; set; }

        public bool IsAsync { get; protected set; }

        protected virtual void Execute(IRuleContext context) { }

        void IBusinessRule.Execute(IRuleContext context)
        {
            Execute(context);
        }

        /// <summary>Reads a property of the target, bypassing authorization.</summary>
        protected object ReadProperty(object target, IPropertyInfo property)
        {
            var manage = target as IManageProperties;
            if (manage == null)
                throw new ArgumentException("target");
            return manage.ReadProperty(property);
        }

        /// <summary>Writes a property of the target without running rules.</summary>
        protected void LoadProperty(object target, IPropertyInfo property, object value)
        {
            var manage = target as IManageProperties;
            if (manage == null)
                throw new ArgumentException("target");
            manage.LoadProperty(property, value);
        }

        public override string ToString()
        {
            return RuleName;
        }
    }

    /// <summary>Rule with a message text and a severity.</summary>
    public abstract class CommonBusinessRule : BusinessRule
    {
        protected CommonBusinessRule() : this(null) { }

        protected CommonBusinessRule(IPropertyInfo primaryProperty) : base(primaryProperty)
        {
            Severity = RuleSeverity.Error;
        }

        public RuleSeverity Severity { get; set; }

        /// <summary>Message given by the caller; overrides the rule's own text.</summary>
        public string MessageText { get; set; }

        public Func<string> MessageDelegate { get; set; }

        protected bool HasMessageDelegate
        {
            get { return MessageDelegate != null || MessageText != null; }
        }

        protected virtual string GetMessage()
        {
            if (MessageDelegate != null)
                return MessageDelegate();
            return MessageText;
        }
    }

    /// <summary>The outcome of one rule for one property.</summary>
    public class RuleResult
    {
        public RuleResult(string ruleName, IPropertyInfo property)
        {
            RuleName = ruleName;
            PrimaryProperty = property;
            Success = true;
            Severity = RuleSeverity.Success;
        }

        public RuleResult(string ruleName, IPropertyInfo property, string description)
        {
            RuleName = ruleName;
            PrimaryProperty = property;
            Description = description;
            Success = string.IsNullOrEmpty(description);
            Severity = Success ? RuleSeverity.Success : RuleSeverity.Error;
        }

        public string RuleName { get; private set; }
        public IPropertyInfo PrimaryProperty { get; private set; }
        public string Description { get; private set; }
        public bool Success { get; set; }
        public RuleSeverity Severity { get; set; }
        public bool StopProcessing { get; set; }
        public List<IPropertyInfo> Properties { get; set; }
    }

    /// <summary>Thrown when an object that breaks rules is saved.</summary>
    [Serializable]
    public class ValidationException : Exception
    {
        public ValidationException() { }

        public ValidationException(string message) : base(message) { }

        public ValidationException(string message, Exception innerException) : base(message, innerException) { }

        protected ValidationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
