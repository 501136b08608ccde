/*
 * Checks that a billing statement was fully processed. It loads the statement named by the primary
 * property and adds a billing-process-fail error when the statement is absent, has no process end
 * date, or has zero line items, zero total or zero billable amount. A non-positive ID fails
 * directly. Exceptions are logged and rethrown, not converted to rule errors.
 */
using System;
using Csla.Core;
using Csla.Rules;
using Csla.Security;
using Csla.Serialization;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Accounting;
using FASTER.WebApi.Models.Common;

namespace FASTER.Business
{
    /// <summary>
    /// Validate Billing process
    /// </summary>
    [Serializable]
    public class ProcessBillingStatementRule : BusinessRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessBillingStatementRule"/> class.
        /// </summary>
        /// <param name="primaryProperty">The Statement ID property.</param>
        public ProcessBillingStatementRule(IPropertyInfo primaryProperty)
            : base(primaryProperty)
        {
            // This is the only input, and no affected properties are added, so the rule reports
            // errors but writes no values.
            this.InputProperties = new System.Collections.Generic.List<IPropertyInfo>() { primaryProperty };
        }

        /// <summary>
        /// Ensure the rule method has correct signature.
        /// </summary>
        /// <param name="context">Rule context parameter.</param>
        protected override void Execute(IRuleContext context)
        {
            try
            {
                if (context != null && context.InputPropertyValues.Count > 0)
                {
                    // A null statement ID becomes 0 and goes to the else branch, which reports the
                    // failure without any lookup.
                    int prop1ValueInt = Convert.ToInt32(context.InputPropertyValues[this.InputProperties[0]]);
                    if (prop1ValueInt > 0)
                    {
                        // Check billing process is 'Process Statements' scenario
                        StatementInfo statementInfo = StatementInfo.GetInfo(prop1ValueInt);
                        // Any single condition fails the check. For example, a statement with an
                        // end date, 5 line items and a 100.00 total but a 0.00 billable amount
                        // still fails. A null ProcessEndDate is mapped to DateTime.MinValue, so it
                        // counts as missing.
                        bool isBillingProcessFail = statementInfo == null || (statementInfo.ProcessEndDate.GetValueOrDefault(DateTime.MinValue).Equals(DateTime.MinValue) || statementInfo.TotalLineItems == 0 || statementInfo.TotalAmount == 0.00M || statementInfo.BillableAmount == 0.00M);
                        if (isBillingProcessFail)
                        {
                            context.AddErrorResult(StringResource.BillingProcessFail);
                        }
                    }
                    else
                    {
                        context.AddErrorResult(StringResource.BillingProcessFail);
                    }
                }
            }
            catch (Exception ex)
            {
                // The lookup runs inside this try, so lookup errors also propagate to the caller
                // after logging.
                Logger.Error(ex);
                throw;
            }
        }
    }
}
