/*
 * Validates the credit card type for credit card payments in stages. It must be present, be at
 * most 60 characters, and then be found through TLCreditCardTypeInfo as a non-obsolete type. Each
 * stage adds at most one error. The early returns stop later stages once one fails, so a blank or
 * overlong value never reaches the lookup.
 */
namespace FASTER.Business
{
    using System;
    using System.Collections.Generic;
    using Csla.Core;
    using Csla.Rules;
    using FASTER.Application.Common;
    using FASTER.Application.TableLookup;

    [Serializable]
    public class CreditCardTypeValidationRule : BusinessRule
    {
        public CreditCardTypeValidationRule(IPropertyInfo creditCardTypeProperty, IPropertyInfo paymentTypeProperty, int priority)
            : base(creditCardTypeProperty)
        {
            InputProperties = new List<IPropertyInfo> { creditCardTypeProperty, paymentTypeProperty };
            Priority = priority;
        }

        protected override void Execute(IRuleContext context)
        {
            if (context != null && context.InputPropertyValues.Count > 0)
            {
                // Convert.ToString maps a null value to an empty string, which the required check
                // treats as missing.
                var originalValue = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);
                var paymentType = Convert.ToString(context.InputPropertyValues[InputProperties[1]]);

                if (!string.IsNullOrWhiteSpace(paymentType) && paymentType.Equals(Convert.ToString(PaymentType.CreditCard), StringComparison.OrdinalIgnoreCase))
                {
                    if (string.IsNullOrWhiteSpace(originalValue))
                    {
                        context.AddErrorResult(string.Format(StringResources.IsRequiredMessage, StringResources.CreditCardTypeDisplayText));
                        return;
                    }
                    else if(originalValue.Length > 60)
                    {
                        context.AddErrorResult(string.Format(StringResources.CannotExceedMessage, StringResources.CreditCardTypeDisplayText, 60));
                        return;
                    }

                    try
                    {
                        // The untrimmed value is passed to the lookup. A lookup that returns null,
                        // or an ID of 0 or less, is reported as not existing.
                        var info = TLCreditCardTypeInfo.GetInfo(originalValue);

                        if (info != null && info.CreditCardTypeID > 0)
                        {
                            // An existing type that is obsolete gets the obsolete message; a
                            // current one adds no result.
                            if (info.IsObsolete)
                            {
                                context.AddErrorResult(string.Format(StringResources.IsObsoleteMessage, StringResources.CreditCardTypeDisplayText));
                            }
                        }
                        else
                        {
                            // No such credit card type...
                            context.AddErrorResult(string.Format(StringResources.DoesNotExistMessage, StringResources.CreditCardTypeDisplayText));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception from the lookup is logged and turned into the same
                        // does-not-exist error, so a failing lookup still leaves an error on the
                        // property.
                        Logger.Error(ex);
                        context.AddErrorResult(string.Format(StringResources.DoesNotExistMessage, StringResources.CreditCardTypeDisplayText));
                    }
                }
            }
        }
    }
}
