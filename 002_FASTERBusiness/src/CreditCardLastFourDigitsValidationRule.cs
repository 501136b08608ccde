/*
 * Requires the last-four-digits field when the payment type is credit card, and rejects it if its
 * trimmed text is longer than four characters. Other payment types skip both checks.
 */
namespace FASTER.Business
{
    using System;
    using System.Collections.Generic;
    using Csla.Core;
    using Csla.Rules;
    using FASTER.Application.Common;

    [Serializable]
    public class CreditCardLastFourDigitsValidationRule : BusinessRule
    {
        public CreditCardLastFourDigitsValidationRule(IPropertyInfo creditCardLastFourDigits, IPropertyInfo paymentTypeProperty, int priority) 
            : base(creditCardLastFourDigits)
        {
            InputProperties = new List<IPropertyInfo> { creditCardLastFourDigits, paymentTypeProperty };
            Priority = priority;
        }

        protected override void Execute(IRuleContext context)
        {
            if (context != null && context.InputPropertyValues.Count > 0)
            {
                var originalValue = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);
                var paymentType = Convert.ToString(context.InputPropertyValues[InputProperties[1]]);

                if (!string.IsNullOrWhiteSpace(paymentType) && paymentType.Equals(Convert.ToString(PaymentType.CreditCard), StringComparison.OrdinalIgnoreCase))
                {
                    // Whitespace-only input counts as missing and gets the required message, so
                    // the length check never sees it.
                    if(string.IsNullOrWhiteSpace(originalValue))
                    {
                        context.AddErrorResult(string.Format(StringResources.IsRequiredMessage, StringResources.CreditCardLastFourDigitDisplayText));
                    }
                    else if(originalValue.Trim().Length > 4)
                    {
                        // Unlike the holder name rule, the limit applies after trimming: " 1234 "
                        // trims to 4 characters and passes, while "12345" fails. Only the length
                        // is checked, not whether the characters are digits.
                        context.AddErrorResult(string.Format(StringResources.CannotExceedMessage,
                            StringResources.CreditCardLastFourDigitDisplayText, 4));
                    }
                }
            }
        }
    }
}
