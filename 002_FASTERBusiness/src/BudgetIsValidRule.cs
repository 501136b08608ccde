/*
 * Validates a budget year and account pair and, when they resolve to an approved budget, writes
 * that budget's ID into the budget ID property. The constructor registers the year and the account
 * as inputs and the budget ID as the output. Execute reads both inputs, looks up the budget, and
 * then either pushes the ID out or adds the invalid account/budget-year error. A lookup failure
 * whose message contains the budget-get resource text becomes that same user error; any other
 * exception is logged and rethrown.
 */
using System;
using Csla.Core;
using Csla.Rules;
using Csla.Security;
using Csla.Serialization;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Accounting;

namespace FASTER.Business
{
    /// <summary>
    /// Budget is valid rule
    /// </summary>
    [Serializable]
    public class BudgetIsValidRule : BusinessRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BudgetIsValidRule"/> class.
        /// </summary>
        /// <param name="budgetYearIDProperty">The budget year ID property.</param>
        /// <param name="accountIDProperty">The account ID property.</param>
        /// <param name="budgetIDProperty">The budget ID property.</param>
        /// <param name="priority"></param>
        public BudgetIsValidRule(IPropertyInfo budgetYearIDProperty, IPropertyInfo accountIDProperty, IPropertyInfo budgetIDProperty, int priority)
            : base(budgetYearIDProperty)
        {
            // The budget ID is not an input. It is only written, never read.
            this.InputProperties = new System.Collections.Generic.List<IPropertyInfo>() { budgetYearIDProperty, accountIDProperty };
            // CSLA already holds the primary (budget year) property at AffectedProperties[0], so
            // budget ID lands at index 1, the slot that Execute writes to.
            this.AffectedProperties.Add(budgetIDProperty);
            this.Priority = priority;
            this.RuleUri.AddQueryParameter("DisplayMessage", StringResources.InvalidAccountNumberBudgetYear);
        }

        /// <summary>
        /// Ensure the rule method has correct signature.
        /// </summary>
        /// <param name="context">Rule context parameter.</param>
        protected override void Execute(IRuleContext context)
        {
            int prop1ValueInt = 0;
            int prop2ValueInt = 0;
            if (context.InputPropertyValues.Count > 1)
            {
                // Convert.ToInt32 turns a null input into 0, so an unset year or account fails the
                // > 0 check and the rule exits without an error.
                prop1ValueInt = Convert.ToInt32(context.InputPropertyValues[this.InputProperties[0]]);
                prop2ValueInt = Convert.ToInt32(context.InputPropertyValues[this.InputProperties[1]]);
                if (prop1ValueInt > 0 && prop2ValueInt > 0)
                {
                    try
                    {
                        // The arguments are passed account first and year second, the reverse of
                        // the InputProperties order.
                        BudgetInfo budgetInfo = BudgetInfo.GetInfo(prop2ValueInt, prop1ValueInt, true);
                        // The status is compared with the enum member name, ignoring case, so
                        // "approved" and "APPROVED" both pass; any other status gives the error
                        // and leaves the budget ID unchanged.
                        if (budgetInfo.BudgetStatus.Equals(BudgetStatus.Approved.ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            context.AddOutValue(this.AffectedProperties[1], budgetInfo.BudgetID);
                        }
                        else
                        {
                            context.AddErrorResult(StringResources.InvalidAccountNumberBudgetYear);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A not-found lookup is recognised by its message text, so it is reported
                        // as invalid input rather than treated as a failure.
                        if (ex.Message.Contains(ExceptionResources.BudgetInfoGet))
                        {
                            context.AddErrorResult(StringResources.InvalidAccountNumberBudgetYear);
                        }
                        else
                        {
                            Logger.Error(ex);
                            throw ex;
                        }
                    }
                }
            }
        }
    }
}
