// Stands in for CSLA .NET (Csla.Rules.BusinessRules): written from the project's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Csla.Core;

namespace Csla.Rules
{
    /// <summary>
    /// The rules of one business object: rules are registered once per type and rule set
    /// (AddBusinessRules), checked per instance, and their failures kept as broken rules.
    /// </summary>
    [Serializable]
    public partial class BusinessRules
    {
        public const string DefaultRuleSet = "Default";

        private static readonly object _lock = new object();
        private static readonly Dictionary<string, List<IBusinessRule>> _typeRules = new Dictionary<string, List<IBusinessRule>>();
        private static readonly HashSet<Type> _initializedTypes = new HashSet<Type>();

        private readonly object _target;
        private string _ruleSet = DefaultRuleSet;
        private readonly BrokenRulesCollection _brokenRules = new BrokenRulesCollection();

        public BusinessRules(object target)
        {
            _target = target;
        }

        /// <summary>Runs addRules once for the type, registering into the type's rule sets.</summary>
        internal void InitializeTypeRules(Action addRules)
        {
            var type = _target.GetType();
            lock (_lock)
            {
                if (_initializedTypes.Contains(type))
                    return;
                try
                {
                    addRules();
                    _initializedTypes.Add(type);
                }
                finally
                {
                    _ruleSet = DefaultRuleSet;
                }
            }
        }

        private static string Key(Type type, string ruleSet)
        {
            return type.AssemblyQualifiedName + "|" + (ruleSet ?? DefaultRuleSet);
        }

        private static List<IBusinessRule> GetTypeRules(Type type, string ruleSet)
        {
            lock (_lock)
            {
                List<IBusinessRule> list;
                if (!_typeRules.TryGetValue(Key(type, ruleSet), out list))
                {
                    list = new List<IBusinessRule>();
                    _typeRules.Add(Key(type, ruleSet), list);
                }
                return list;
            }
        }

        /// <summary>The active rule set; changing it drops the broken rules of the former set.</summary>
        public string RuleSet
        {
            get { return _ruleSet; }
            set
            {
                var newSet = string.IsNullOrEmpty(value) ? DefaultRuleSet : value;
                if (newSet != _ruleSet)
                    _brokenRules.ClearRules();
                _ruleSet = newSet;
            }
        }

        public bool SuppressRuleChecking { get; set; }

        /// <summary>Rules above this priority are skipped once a rule of the property reports an error.</summary>
        public int ProcessThroughPriority { get; set; }

        public void AddRule(IBusinessRule rule)
        {
            AddRule(rule, _ruleSet);
        }

        public void AddRule(IBusinessRule rule, string ruleSet)
        {
            var list = GetTypeRules(_target.GetType(), ruleSet);
            lock (_lock)
            {
                list.Add(rule);
            }
        }

        private List<IBusinessRule> ActiveRules()
        {
            var list = GetTypeRules(_target.GetType(), _ruleSet);
            lock (_lock)
            {
                // stable sort by priority
                return list.Select((r, i) => new { r, i }).OrderBy(x => x.r.Priority).ThenBy(x => x.i).Select(x => x.r).ToList();
            }
        }

        public BrokenRulesCollection GetBrokenRules()
        {
            return _brokenRules;
        }

        public bool IsValid
        {
            get { return _brokenRules.ErrorCount == 0; }
        }

        /// <summary>Runs every rule of the active set.</summary>
        public List<string> CheckRules()
        {
            var affected = new List<string>();
            if (SuppressRuleChecking)
                return affected;
            _brokenRules.ClearRules();
            // This stub never checks RunModes.DenyOnServerSidePortal, so such rules run
            // everywhere. CSLA skips them when rules run in the server-side data portal.
            var rules = ActiveRules().Where(r => (r.RunMode & RunModes.DenyCheckRules) == 0).ToList();
            RunChain(rules.Where(r => r.PrimaryProperty == null), null, affected);
            var properties = new List<IPropertyInfo>();
            foreach (var rule in rules)
                if (rule.PrimaryProperty != null && !properties.Any(p => p.Name == rule.PrimaryProperty.Name))
                    properties.Add(rule.PrimaryProperty);
            foreach (var property in properties)
                RunChain(rules.Where(r => r.PrimaryProperty != null && r.PrimaryProperty.Name == property.Name), property.Name, affected);
            return affected.Distinct().ToList();
        }

        /// <summary>Runs the object-level rules only.</summary>
        public List<string> CheckObjectRules()
        {
            var affected = new List<string>();
            if (SuppressRuleChecking)
                return affected;
            RunChain(ActiveRules().Where(r => r.PrimaryProperty == null), null, affected);
            return affected;
        }

        /// <summary>Runs the rules of one property, then the rules of the properties they affect or that read it.</summary>
        public List<string> CheckRules(IPropertyInfo property)
        {
            var affected = new List<string>();
            if (SuppressRuleChecking || property == null)
                return affected;
            var rules = ActiveRules();
            affected.Add(property.Name);
            RunChain(rules.Where(r => r.PrimaryProperty != null && r.PrimaryProperty.Name == property.Name), property.Name, affected);
            var dependents = affected.Where(name => name != property.Name).Distinct().ToList();
            foreach (var rule in rules)
            {
                if (rule.PrimaryProperty != null && rule.PrimaryProperty.Name != property.Name
                    && (rule.RunMode & RunModes.DenyAsAffectedProperty) == 0
                    && rule.InputProperties.Any(p => p.Name == property.Name)
                    && !dependents.Contains(rule.PrimaryProperty.Name))
                    dependents.Add(rule.PrimaryProperty.Name);
            }
            foreach (var dependent in dependents)
                RunChain(rules.Where(r => r.PrimaryProperty != null && r.PrimaryProperty.Name == dependent), property.Name, affected);
            return affected.Distinct().ToList();
        }

        private void RunChain(IEnumerable<IBusinessRule> chain, string originPropertyName, List<string> affected)
        {
            var manage = _target as IManageProperties;
            bool hasError = false;
            var ordered = chain.OrderBy(r => r.Priority).ToList();
            foreach (var rule in ordered)
                _brokenRules.ClearRule(rule.RuleName);
            foreach (var rule in ordered)
            {
                if (hasError && rule.Priority > ProcessThroughPriority)
                    break;
                var inputs = new Dictionary<IPropertyInfo, object>();
                if (manage != null)
                {
                    foreach (var input in rule.InputProperties)
                        if (input != null && !inputs.ContainsKey(input))
                            inputs.Add(input, manage.ReadProperty(input));
                }
                var context = new RuleContext(_target, rule, originPropertyName ?? (rule.PrimaryProperty == null ? null : rule.PrimaryProperty.Name), inputs);
                try
                {
                    rule.Execute(context);
                }
                catch (Exception ex)
                {
                    context.AddErrorResult(string.Format("{0}: rule {1} failed: {2}", rule.PrimaryProperty == null ? "(object)" : rule.PrimaryProperty.Name, rule.RuleName, ex.Message));
                }

                bool stop = false;
                foreach (var result in context.Results)
                {
                    if (!result.Success)
                    {
                        var property = result.PrimaryProperty ?? rule.PrimaryProperty;
                        _brokenRules.Add(new BrokenRule(rule.RuleName, result.Description, property == null ? null : property.Name, result.Severity));
                        if (result.Severity == RuleSeverity.Error)
                            hasError = true;
                        if (property != null)
                            affected.Add(property.Name);
                    }
                    if (result.StopProcessing)
                        stop = true;
                }
                if (manage != null)
                {
                    foreach (var item in context.OutputPropertyValues)
                    {
                        manage.LoadPropertyMarkDirty(item.Key, item.Value);
                        affected.Add(item.Key.Name);
                    }
                }
                foreach (var property in rule.AffectedProperties)
                    affected.Add(property.Name);
                if (stop)
                    break;
            }
        }
    }
}
