/*
 * Checks that an imported account number refers to an existing, active account, and attaches every
 * failure to the account number property. A blank value produces no result, and the migration
 * account number is accepted without a status check. Lookup exceptions are logged and reported as
 * not found rather than propagated.
 */
using System;
using Csla.Rules;
using Csla.Core;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Accounting;

namespace FASTER.Business
{
    public class AccountNumberValidRule : BusinessRule
    {       

        public AccountNumberValidRule(IPropertyInfo accountNumberProperty) : base(accountNumberProperty)
        {
            InputProperties = new System.Collections.Generic.List<IPropertyInfo> { accountNumberProperty };
        }

        protected override void Execute(IRuleContext context)
        {

            try
            {
                string accountNumber = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);

                if (!string.IsNullOrEmpty(accountNumber))
                {
                    AccountInfo accountInfo = AccountInfo.GetInfo(accountNumber, true);

                    if (accountInfo != null)
                    {
                        // An ID of zero or less means the lookup returned no real account, so it
                        // is reported as not found, the same as a null result.
                        if (accountInfo.AccountID > 0)
                        {
                            // The migration account skips the status check; the comparison ignores
                            // case.
                            if (!accountInfo.AccountNumber.Equals(ImportStringResources.MigrationAccountNumber, StringComparison.OrdinalIgnoreCase))
                            {
                                // Any status other than Active, compared without case, becomes a
                                // not-active error.
                                if (!accountInfo.AccountStatus.Equals(AccountStatus.Active.ToString(), StringComparison.OrdinalIgnoreCase))
                                {
                                    context.AddErrorResult(InputProperties[0], ImportStringResources.AccountNumberNotActiveMessage);
                                }
                            }
                        }
                        else
                        {
                            context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.AccountNumberColumnName));
                        }
                    }
                    else
                    {
                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.AccountNumberColumnName));
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception, including conversion failures, becomes the not-found message,
                // so the row gets an error instead of the exception reaching the caller.
                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.AccountNumberColumnName));
                Logger.Error(ex);
            }
        }
    }
}
