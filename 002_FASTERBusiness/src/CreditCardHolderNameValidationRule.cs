/*
 * Requires a credit card holder name of at most 80 characters, but only while the payment type
 * equals PaymentType.CreditCard ignoring case. For any other or blank payment type the rule adds
 * nothing.
 */
namespace FASTER.Business
{
    using System;
    using System.Collections.Generic;
    using Csla.Core;
    using Csla.Rules;
    using FASTER.Application.Common;

    [Serializable]
    public class CreditCardHolderNameValidationRule : BusinessRule
    {
        public CreditCardHolderNameValidationRule(IPropertyInfo creditCardHolderName, IPropertyInfo paymentTypeProperty, int priority)
            : base(creditCardHolderName)
        {
            InputProperties = new List<IPropertyInfo> { creditCardHolderName, paymentTypeProperty };
            Priority = priority;
        }

        protected override void Execute(IRuleContext context)
        {
            if (context != null && context.InputPropertyValues.Count > 0)
            {
                // Convert.ToString turns a null property value into an empty string, so the
                // required check below catches both null and whitespace-only names.
                var originalValue = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);
                var paymentType = Convert.ToString(context.InputPropertyValues[InputProperties[1]]);

                if (!string.IsNullOrWhiteSpace(paymentType) && paymentType.Equals(Convert.ToString(PaymentType.CreditCard), StringComparison.OrdinalIgnoreCase))
                {
                    if (string.IsNullOrWhiteSpace(originalValue))
                    {
                        context.AddErrorResult(string.Format(StringResources.IsRequiredMessage, StringResources.CreditCardHolderNameDisplayText));
                    }
                    else if (originalValue.Length > 80)
                    {
                        // Length is measured untrimmed, so an 81-character name fails even when it
                        // ends in spaces, while exactly 80 characters passes.
                        context.AddErrorResult(string.Format(StringResources.CannotExceedMessage,
                            StringResources.CreditCardHolderNameDisplayText, 80));
                    }
                }
            }
        }
    }
}
