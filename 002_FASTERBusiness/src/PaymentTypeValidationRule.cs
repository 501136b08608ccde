/*
 * Checks that a payment type value, read as a string, matches one of two PaymentType values
 * regardless of letter case, and marks the property broken otherwise. The constructor makes the
 * property both the primary property and the only input, so Execute finds its value at
 * InputProperties[0]. A null, empty or whitespace-only value passes without error.
 */
using System;
using System.Collections.Generic;
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;

namespace FASTER.Business
{
    /// <summary>
    ///     Payment type validation rule
    /// </summary>
    /// <seealso cref="Csla.Rules.BusinessRule" />
    [Serializable]
    public class PaymentTypeValidationRule : BusinessRule
    {
        #region Public Methods and Operators

        /// <summary>
        ///     Initializes a new instance of the <see cref="PaymentTypeValidationRule" /> class.
        /// </summary>
        /// <param name="paymentTypeProperty">The payment type property.</param>
        /// <param name="priority">The priority.</param>
        public PaymentTypeValidationRule(IPropertyInfo paymentTypeProperty, int priority) : base(paymentTypeProperty)
        {
            InputProperties = new List<IPropertyInfo> {paymentTypeProperty};
            Priority = priority;
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Executes the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        protected override void Execute(IRuleContext context)
        {
            // A null context or an empty set of input values ends the rule with no result, so
            // nothing is flagged.
            if (context != null && context.InputPropertyValues.Count > 0)
            {
                // Get parameter values
                string paymentType = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);

                // Convert.ToString turns a null value into an empty string, so a missing value
                // also skips the comparison.
                if (!string.IsNullOrWhiteSpace(paymentType))
                {
                    try
                    {
                        // The value is compared with the string form of each PaymentType value
                        // using OrdinalIgnoreCase. Any other text adds the invalid-type error.
                        if (!paymentType.Equals(Convert.ToString(PaymentType.SendFromVendor),
                                StringComparison.OrdinalIgnoreCase) &&
                            !paymentType.Equals(Convert.ToString(PaymentType.SendToVendor),
                                StringComparison.OrdinalIgnoreCase))
                        {
                            context.AddErrorResult(StringResources.PaymentTypeInvalidMessage);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure during the comparison is logged and reported as the same
                        // invalid-type error instead of being thrown out of the rule.
                        Logger.Error(ex);
                        context.AddErrorResult(StringResources.PaymentTypeInvalidMessage);
                    }
                }
            }
        }

        #endregion
    }
}
