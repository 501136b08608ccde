/*
 * Checks an item's subtotal against its labor, part and other costs, then derives a total from it.
 * Execute reads the six inputs in the order the constructor listed them and turns the markup
 * percentage into a fraction. It passes them to ValidateAndCalculateTotal, which either records a
 * subtotal error or writes the total as an out value.
 */
using FASTER.Application.Common;
using Csla.Core;
using Csla.Rules;
using System;

namespace FASTER.Business
{
    public class CostValidRule : BusinessRule
    {
        /// <summary>
        /// The base constructor makes the subtotal the primary property, which CSLA puts first in
        /// AffectedProperties, so the total added below sits at index 1.
        /// </summary>
        public CostValidRule(IPropertyInfo laborCostProperty, IPropertyInfo partCostProperty, IPropertyInfo otherCostProperty, IPropertyInfo taxCostProperty, IPropertyInfo markupProperty, IPropertyInfo subTotalProperty , IPropertyInfo totalProperty) : base(subTotalProperty)
        {
            InputProperties = new System.Collections.Generic.List<IPropertyInfo> { laborCostProperty, partCostProperty, otherCostProperty, taxCostProperty, markupProperty , subTotalProperty };
            AffectedProperties.Add(totalProperty);
        }

        protected override void Execute(IRuleContext context)
        {
            try
            {
                decimal laborCost = (decimal)context.InputPropertyValues[InputProperties[0]];
                decimal partCost = (decimal)context.InputPropertyValues[InputProperties[1]];
                decimal otherCost = (decimal)context.InputPropertyValues[InputProperties[2]];
                decimal taxCost = (decimal)context.InputPropertyValues[InputProperties[3]];
                // Markup arrives as a percentage, so 20 becomes 0.2.
                decimal markUp = ((decimal)context.InputPropertyValues[InputProperties[4]]) / 100;
                decimal subTotal = (decimal)context.InputPropertyValues[InputProperties[5]];

                ValidateAndCalculateTotal(context, laborCost, partCost, otherCost, taxCost, markUp, subTotal);
            }
            catch (Exception exception)
            {
                // Any failed cast, such as a null or non-decimal input, ends up here, and the
                // message is attached to the labor cost property.
                context.AddErrorResult(InputProperties[0], exception.GetBaseException().Message);
                Logger.Error(exception);
            }
        }

        /// <summary>
        /// Function to validate and set total.
        /// </summary>
        /// <param name="context">Context</param>
        /// <param name="laborCost">Labor Cost</param>
        /// <param name="partCost">Part Cost</param>
        /// <param name="otherCost">Miscellaneous Cost</param>
        private void ValidateAndCalculateTotal(IRuleContext context, decimal laborCost, decimal partCost, decimal otherCost, decimal taxCost, decimal markup, decimal subTotal)
        {
            // The subtotal is only checked when at least one cost part is positive; with all three
            // at zero or less, any subtotal is accepted.
            bool isFieldValidationRequiredBasedonSepecificCondition = laborCost > 0 || partCost > 0 || otherCost > 0;

            if (isFieldValidationRequiredBasedonSepecificCondition)
            {
                // Example: labor 50, part 30 and other 0 need a subtotal of exactly 80; a subtotal
                // of 90 records the error and returns without setting a total.
                if (subTotal != laborCost + partCost + otherCost)
                {
                    context.AddErrorResult(InputProperties[5], ImportStringResources.SubTotalInValidMessage);
                    return;
                }
            }

            // Markup applies to the subtotal plus tax: subtotal 100, tax 10 and markup 0.2 give
            // 110 + 22 = 132.
            decimal sum = (subTotal + taxCost) + (subTotal + taxCost) * markup;
            context.AddOutValue(AffectedProperties[1], sum);
        }
    }
}
