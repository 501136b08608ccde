/*
 * Validates an account number by looking the account up and, when it is active, writing its ID
 * into a second property; otherwise it records an error against the rule's primary property. The
 * constructor makes the account number the only input and adds the ID property to the affected
 * list, so Execute can reach it by index.
 */
using Csla.Rules;
using Csla.Core;
using System;
using System.Collections.Generic;
using FASTER.Application.Common;

namespace FASTER.Business
{
    [Serializable]
    public class AccountIsValidRule : BusinessRule
    {
        public AccountIsValidRule(IPropertyInfo accountNumberProperty, IPropertyInfo accountIDProperty, int priority)
            : base(accountNumberProperty)
        {
            InputProperties = new List<IPropertyInfo> { accountNumberProperty };
            Priority = priority;
            AffectedProperties.Add(accountIDProperty);
            // Adds the display message to the rule's identifying URI as a query parameter.
            RuleUri.AddQueryParameter("DisplayMessage", StringResources.AccountNotExistsorNotActive);
        }

        protected override void Execute(IRuleContext context)
        {
            string accountNumber = string.Empty;

            if (context.InputPropertyValues.Count > 0)
            {
                accountNumber = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);

                if (!string.IsNullOrWhiteSpace(accountNumber))
                {
                    try
                    {
                        FASTER.BusinessInfo.Accounting.AccountInfo accountInfo = FASTER.BusinessInfo.Accounting.AccountInfo.GetInfo(accountNumber, true);
                        // Only an exact match with the Active enum name passes. In that case the
                        // ID is output and the method returns before the error below.
                        if (accountInfo.AccountStatus == AccountStatus.Active.ToString())
                        {
                            // Index 1 is the account ID property, because the primary account
                            // number property sits at index 0.
                            context.AddOutValue(AffectedProperties[1], accountInfo.AccountID);
                            return;
                        }
                    }
                    catch (Exception exc)
                    {
                        // A lookup failure whose message contains the account-get resource text
                        // counts as not found and falls through to the error. Any other exception
                        // is logged and rethrown.
                        if (!exc.Message.Contains(ExceptionResources.AccountInfoGet))
                        {
                            Logger.Error(exc);
                            throw exc;
                        }
                    }
                    context.AddErrorResult(StringResources.AccountNotExistsorNotActive);
                }
            }
        }
    }
}
