/*
 * Rejects a budget year outside 1900 to 3000 inclusive by adding one formatted range error to the
 * budget year property. For example, 1900 and 3000 pass, while 1899 and 3001 fail.
 */
namespace FASTER.Business
{
    using System;
    using System.Collections.Generic;
    using Csla.Core;
    using Csla.Rules;
    using FASTER.Application.Common;

    [Serializable]
    public class BudgetYearValidationRule : BusinessRule
    {
        public BudgetYearValidationRule(IPropertyInfo budgetYearProperty, int priority)
            : base(budgetYearProperty)
        {
            InputProperties = new List<IPropertyInfo> { budgetYearProperty };
            Priority = priority;
        }

        protected override void Execute(IRuleContext context)
        {
            if (context != null && context.InputPropertyValues.Count > 0)
            {
                // A null value converts to 0, so it fails the range. A value that is not numeric
                // makes Convert.ToInt32 throw, and nothing here catches that.
                var originalValue = Convert.ToInt32(context.InputPropertyValues[InputProperties[0]]);

                if (originalValue < 1900 || originalValue > 3000)
                {
                    context.AddErrorResult(string.Format(StringResources.RangeValidationInclusiveBothMessage, 
                                           StringResources.BudgetYearDisplayText, 1900, 3000));
                }
            }
        }
    }
}
