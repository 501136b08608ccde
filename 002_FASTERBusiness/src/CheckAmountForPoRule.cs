/*
 * Checks a purchase order's funded amount against its maximum purchase limit and against its
 * budget's available funds, placing errors on the budget ID property. The checks run only when the
 * budget ID, funded amount and limit are all positive; otherwise nothing is reported.
 */
using System;
using Csla.Rules;
using Csla.Core;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Accounting;

namespace FASTER.Business
{
    public class CheckAmountForPoRule : BusinessRule
    {
        public CheckAmountForPoRule(IPropertyInfo budgetIDProperty, IPropertyInfo fundedAmountProperty, IPropertyInfo maxPurchaseLimitProperty)
            : base(budgetIDProperty)
        {
            InputProperties = new System.Collections.Generic.List<IPropertyInfo>
            { 
                budgetIDProperty 
                ,fundedAmountProperty 
                ,maxPurchaseLimitProperty
            };
        }

        protected override void Execute(IRuleContext context)
        {

            try
            {
                // These are direct unboxings, so a null or differently typed value throws and is
                // reported through the catch.
                int budgetId = (int)context.InputPropertyValues[InputProperties[0]];
                decimal fundedAmount = (decimal)context.InputPropertyValues[InputProperties[1]];
                decimal maxPurchaseLimit = (decimal)context.InputPropertyValues[InputProperties[2]];

                if (budgetId > 0 && fundedAmount > 0 && maxPurchaseLimit > 0)
                {
                    // The funded amount must be at least the limit; equal amounts pass.
                    if (fundedAmount < maxPurchaseLimit)
                    {
                        context.AddErrorResult(InputProperties[0], ImportStringResources.MaxPurchaseLimitIsGreaterThanFundedAmountMessage);
                    }
                    else
                    {
                        BudgetInfo budgetInfo = BudgetInfo.GetInfo(budgetId);
                        // Example: a budget of 1000, an amended amount of 200 and encumbrances of
                        // 500 give 700 available. A funded amount of 800 then fails with 700 in
                        // the message, while 700 passes.
                        decimal availableFunds = budgetInfo.BudgetAmount + budgetInfo.AmendedAmount - budgetInfo.EncumbrancesAmount;
                        if (availableFunds < fundedAmount)
                        {
                            context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.FundedAmountExceedsAvailableFundsMessage, availableFunds));
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // The innermost exception's message is shown as the error, and the exception is
                // logged.
                context.AddErrorResult(InputProperties[0], exc.GetBaseException().Message);
                Logger.Error(exc);
            }
        }
    }
}
