/*
 * Checks that a property's value parses as a non-negative decimal. Errors name the field using the
 * text given to the constructor. Null, empty and whitespace values pass without any error.
 */
using Csla.Core;
using Csla.Rules;
using System;
using System.Collections.Generic;

namespace FASTER.Business
{
    [Serializable]
    public class DecimalTypeCheckRule : BusinessRule
    {
        private const string _fieldName = "FieldName";

        public string FieldName { get; private set; }

        public DecimalTypeCheckRule(IPropertyInfo primaryProperty, string fieldName)
          : base(primaryProperty)
        {
            this.InputProperties = new List<IPropertyInfo> { primaryProperty };
            this.FieldName = fieldName;
            // FieldName becomes part of the rule's URI, so rule instances for different field
            // names get different URIs.
            this.RuleUri.AddQueryParameter(_fieldName, this.FieldName);
        }

        protected override void Execute(IRuleContext context)
        {
            if (context != null && context.InputPropertyValues.Count > 0)
            {
                object val = context.InputPropertyValues[this.InputProperties[0]];
                if (val != null)
                {
                    string valueString = Convert.ToString(val);
                    if (!string.IsNullOrWhiteSpace(valueString))
                    {
                        Decimal num;
                        // Decimal.TryParse uses the current culture. For example, "12.50" passes,
                        // "-1" is reported as negative and "abc" as not valid; zero is accepted.
                        if (Decimal.TryParse(valueString, out num))
                        {
                            if (num < Decimal.Zero)
                                context.AddErrorResult($"{FieldName} '{valueString}' contains negative value.");
                        }
                        else
                            context.AddErrorResult($"{FieldName} '{valueString}' is not valid.");
                    }
                }
            }
        }
    }
}
