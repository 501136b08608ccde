/*
 * Cross-checks a sublet subtotal against its labor, part and other cost breakdown and checks the
 * values against a range. Execute converts all four inputs to decimal, then runs three independent
 * tests, each of which can add an error to the subtotal property. First, when both a subtotal and
 * a breakdown are given, the breakdown must sum to the subtotal. Second, the breakdown sum must
 * lie between zero and the upper bound. Third, a subtotal entered without any breakdown must lie
 * in that same range.
 */
using System;
using System.Collections.Generic;
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;

namespace FASTER.Business
{
    /// <summary>
    ///     SubTotalCost validation rule
    /// </summary>
    /// <seealso cref="Csla.Rules.BusinessRule" />
    [Serializable]
    public class SubletCostsValidationRule : BusinessRule
    {
        #region Public Methods and Operators

        /// <summary>
        ///     Initializes a new instance of the <see cref="SubletCostsValidationRule" /> class.
        /// </summary>
        /// <param name="subTotalCostProperty">The sub total cost property.</param>
        /// <param name="laborCostProperty">The labor cost property.</param>
        /// <param name="partCostProperty">The part cost property.</param>
        /// <param name="otherCostProperty">The other cost property.</param>
        /// <param name="priority">The priority.</param>
        public SubletCostsValidationRule(IPropertyInfo subTotalCostProperty, IPropertyInfo laborCostProperty,
            IPropertyInfo partCostProperty, IPropertyInfo otherCostProperty, int priority) : base(subTotalCostProperty)
        {
            // Execute reads subtotal, labor, part and other costs at indexes 0 to 3, so this order
            // must be kept.
            InputProperties = new List<IPropertyInfo>
            {
                subTotalCostProperty,
                laborCostProperty,
                partCostProperty,
                otherCostProperty
            };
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
            if (context != null && context.InputPropertyValues.Count > 0)
            {
                object subTotalCostObject = context.InputPropertyValues[InputProperties[0]];
                object laborCostObject = context.InputPropertyValues[InputProperties[1]];
                object partCostObject = context.InputPropertyValues[InputProperties[2]];
                object otherCostObject = context.InputPropertyValues[InputProperties[3]];
                // Convert.ToDecimal maps a null value to 0, so a missing cost counts as zero in
                // every test below.
                decimal subTotalCost = Convert.ToDecimal(subTotalCostObject);
                decimal laborCost = Convert.ToDecimal(laborCostObject);
                decimal partCost = Convert.ToDecimal(partCostObject);
                decimal otherCost = Convert.ToDecimal(otherCostObject);

                // Example: a subtotal of 100 with labor 40, part 50 and other 0 sums to 90, so the
                // mismatch error is added. A zero subtotal or an all-zero breakdown skips this
                // check.
                if (subTotalCost != decimal.Zero &&
                    (laborCost != decimal.Zero || partCost != decimal.Zero || otherCost != decimal.Zero) &&
                    (laborCost + partCost + otherCost != subTotalCost))
                {
                    context.AddErrorResult(StringResources.SubletCostNotMatching);
                }

                // This check runs even when the mismatch check fails, so both errors can appear
                // together. Only the total is tested: labor of -10 with part cost of 20 gives a
                // sum of 10 and passes.
                if (laborCost + partCost + otherCost < decimal.Zero || laborCost + partCost + otherCost >
                    Convert.ToDecimal(9999999999.999))
                {
                    context.AddErrorResult(string.Format(StringResources.DecimalRangeMessage,
                        StringResources.SumOfCostsDisplayText, StringResources.DecimalMaxValueDisplayText));
                }

                // The subtotal alone is range-checked only when the breakdown is all zero.
                // Otherwise either the sum check above covers it or the mismatch error has already
                // been added.
                if (laborCost == decimal.Zero && partCost == decimal.Zero && otherCost == decimal.Zero &&
                    (subTotalCost < decimal.Zero || subTotalCost >
                        Convert.ToDecimal(9999999999.999)))
                {
                    context.AddErrorResult(string.Format(StringResources.DecimalRangeMessage,
                        StringResources.SubTotalCostDisplayText, StringResources.DecimalMaxValueDisplayText));
                }
            }
        }

        #endregion
    }
}
