/*
 * Validates a budget year against an account and a creation date, and writes the budget's ID to a
 * target property when the account has a budget for that year. The year is checked for range, for
 * presence in the lookup, for covering the creation date and, optionally, for being obsolete. Then
 * the account and its budget are looked up to confirm the budget is active. The migration account
 * number skips the date-coverage and budget-status checks. Errors go on the budget year property,
 * and exceptions in the outer flow are logged and reported as not found.
 */
using System;
using Csla.Rules;
using Csla.Core;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using FASTER.BusinessInfo.Accounting;

namespace FASTER.Business
{
    public class BudgetYearValidRule : BusinessRule
    {
        /// <summary>
        /// When true, a year whose dates cover the creation date is still rejected if it is marked
        /// obsolete; the value is set once in the constructor.
        /// </summary>
        public bool BudgetYearStatusCheck { get; set; }
        public BudgetYearValidRule(IPropertyInfo budgetYearProperty, IPropertyInfo accountNumberProperty, IPropertyInfo createdDateProperty, bool budgetYearStatusCheck, IPropertyInfo budgetIDProperty) : base(budgetYearProperty)
        {
            InputProperties = new System.Collections.Generic.List<IPropertyInfo> { budgetYearProperty, accountNumberProperty, createdDateProperty };
            BudgetYearStatusCheck = budgetYearStatusCheck;
            // The budget ID property lands at index 1 of the affected properties, after the
            // primary budget year property.
            AffectedProperties.Add(budgetIDProperty);
        }

        protected override void Execute(IRuleContext context)
        {

            try
            {
                // These are direct casts, so a null or non-int value throws, and the outer catch
                // reports it as budget year not found.
                int budgetYear = (int)context.InputPropertyValues[InputProperties[0]];
                string accountNumber = Convert.ToString(context.InputPropertyValues[InputProperties[1]]);
                DateTime createdDate = (DateTime)context.InputPropertyValues[InputProperties[2]];

                // A year of zero or less, or an empty account number, skips every check.
                if (budgetYear > 0 && !string.IsNullOrEmpty(accountNumber))
                {
                    // An unset creation date is replaced by the current time, so a new record is
                    // checked against now.
                    if (createdDate == DateTime.MinValue)
                    {
                        createdDate = DateTime.Now;
                    }

                    // The bounds are inclusive: 1900 and 3000 pass, while 1899 or 3001 give the
                    // out-of-range error and end the check.
                    if (budgetYear < 1900 || budgetYear > 3000)
                    {
                        context.AddErrorResult(InputProperties[0], ImportStringResources.BudgetYearNotInRangeMessage);
                    }
                    else
                    {
                        TLBudgetYearInfo budgetYearInfo = TLBudgetYearInfo.GetInfoByBudgetYear(budgetYear, true);

                        if (budgetYearInfo != null)
                        {
                            if (budgetYearInfo.BudgetYearID > 0)
                            {
                                if (!accountNumber.Equals(ImportStringResources.MigrationAccountNumber, StringComparison.OrdinalIgnoreCase))
                                {
                                    // Both ends are inclusive: a creation date equal to the
                                    // effective or the expiration date counts as covered.
                                    if (budgetYearInfo.ExpirationDate >= createdDate && budgetYearInfo.EffectiveDate <= createdDate)
                                    {
                                        if (BudgetYearStatusCheck)
                                        {
                                            if (budgetYearInfo.IsObsolete)
                                            {
                                                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.BudgetYearColumnName));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The message shows the full creation date and time
                                        // together with the year's effective and expiration dates.
                                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.BudgetYearNotAvailableforCurrentDateTimeMessage, createdDate, budgetYearInfo.EffectiveDate.ToShortDateString(), budgetYearInfo.ExpirationDate.ToShortDateString()));
                                    }
                                }
                                // The account and budget lookup runs even when a coverage or
                                // obsolete error was just added, so the budget ID can still be
                                // output alongside that error.
                                try
                                {
                                    // A failure here is only logged by the matching catch and adds
                                    // no error for the row.
                                    int accountID = FASTER.BusinessInfo.Accounting.AccountInfo.GetInfo(accountNumber, true).AccountID;
                                    // A budget lookup happens only when the account ID is
                                    // positive.
                                    if (budgetYearInfo.BudgetYearID > 0 && accountID > 0)
                                    {
                                        try
                                        {
                                            BudgetInfo budgetInfo = BudgetInfo.GetInfo(accountID, budgetYearInfo.BudgetYearID, true);
                                            if (budgetInfo != null)
                                            {
                                                if (!accountNumber.Equals(ImportStringResources.MigrationAccountNumber, StringComparison.OrdinalIgnoreCase))
                                                {
                                                    // A budget that is not active adds an error and
                                                    // returns before the budget ID is written.
                                                    if (!budgetInfo.BudgetStatus.Equals(BudgetStatus.Active.ToString(), StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        context.AddErrorResult(InputProperties[0], ImportStringResources.BudgetYearAssociateWithAccountButNotActiveMessage);
                                                        return;
                                                    }
                                                }
                                                context.AddOutValue(AffectedProperties[1], budgetInfo.BudgetID);
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            // A failed budget lookup is reported as the year not
                                            // being associated with the account.
                                            context.AddErrorResult(InputProperties[0], ImportStringResources.BudgetYearNotAssociatedWithAccountMessage);
                                        }
                                    }
                                }
                                catch (Exception exc)
                                {
                                    Logger.Error(exc);
                                }
                            }
                            else
                            {
                                // A null lookup result and an ID of zero or less get the same
                                // not-found error.
                                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.BudgetYearColumnName));
                            }
                        }
                        else
                        {
                            context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.BudgetYearColumnName));
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.BudgetYearColumnName));
                Logger.Error(exc);
            }
        }
    }
}
