/*
 * Checks that a budget year exists and has not expired, and on success writes its BudgetYearID to
 * a second property through the rule's output values. If the lookup fails with a message
 * containing the TLBudgetYearInfoGet text, the year is treated as not found and gets the same
 * error as an expired year. Any other exception is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Csla.Core;
using Csla.Properties;
using Csla.Rules;
using FASTER.Application.Common;

namespace FASTER.Business
{
    [Serializable]
    public class BudgetYearIsValidRule : BusinessRule
    {
        public BudgetYearIsValidRule(IPropertyInfo budgetYearProperty, IPropertyInfo budgetYearIDProperty, int priority)
          : base(budgetYearProperty)
        {
            this.InputProperties = new List<IPropertyInfo>()
            {
                budgetYearProperty
            };
            this.Priority = priority;
            // The base constructor already placed the budget year property in AffectedProperties
            // at index 0, so the ID property lands at index 1, the slot Execute writes to.
            this.AffectedProperties.Add(budgetYearIDProperty);
            this.RuleUri.AddQueryParameter("DisplayMessage", StringResources.BudgetYearNotExistOrExpired);
        }

        protected override void Execute(IRuleContext context)
        {
            int budgetYear = 0;
            if (context.InputPropertyValues.Count > 0)
            {
                budgetYear = Convert.ToInt32(context.InputPropertyValues[this.InputProperties[0]]);
                try
                {
                    FASTER.Application.TableLookup.TLBudgetYearInfo budgetYearInfo = FASTER.Application.TableLookup.TLBudgetYearInfo.GetInfoByBudgetYear(budgetYear, true);
                    // The test is inclusive: a year whose expiration date is today still passes
                    // and gets its ID written.
                    if (budgetYearInfo.ExpirationDate >= DateTime.Now.Date)
                    {
                        context.AddOutValue(this.AffectedProperties[1], budgetYearInfo.BudgetYearID);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // Only this lookup-failure text counts as "not found"; execution then falls
                    // through to the shared error below.
                    if (!ex.Message.Contains(ExceptionResources.TLBudgetYearInfoGet))
                    {
                        Logger.Error(ex);
                        throw ex;
                    }
                }
                context.AddErrorResult(StringResources.BudgetYearNotExistOrExpired);
            }
        }
    }
}
