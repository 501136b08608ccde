using Csla.Core;
using Csla.Rules;
using System;
using System.Collections.Generic;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Maintenance;

namespace FASTER.Business
{
    /// <summary>
    /// Provides Transaction Date for Work Order Rule details.
    /// </summary>
    public class TransactionDateForWorkOrderRule : BusinessRule
    {
        /// <summary>
        /// Initializes an instance of the Rule.
        /// </summary>
        /// <param name="workOrderProperty">Specifies the Work Order Property.</param>
        /// <param name="transactionDateProperty">Specifies the Transaction Date Property.</param>
        /// <param name="isWorkOrderOtherCostProperty">Specifies the Is Work Order Other Cost Property.</param>
        /// <param name="isWorkOrderPartIssueProperty">Specifies the Is Work Order Part Issue Property.</param>
        public TransactionDateForWorkOrderRule(IPropertyInfo workOrderProperty, IPropertyInfo transactionDateProperty,
            IPropertyInfo isWorkOrderOtherCostProperty, IPropertyInfo isWorkOrderPartIssueProperty) : base(transactionDateProperty)
        {
            // The transaction date is the primary property and is also added here, so it sits at
            // AffectedProperties[1] and can be rewritten.
            InputProperties = new List<IPropertyInfo> { workOrderProperty, transactionDateProperty, isWorkOrderOtherCostProperty, isWorkOrderPartIssueProperty };
            AffectedProperties.Add(transactionDateProperty);
        }

        /// <summary>
        /// Gets the Transaction Date for Work Order based on the given Work Order ID and Transaction Date.
        /// </summary>
        /// <param name="context">Specifies the <see cref="IRuleContext"/>.</param>
        protected override void Execute(IRuleContext context)
        {
            try
            {
                // Direct casts throw on null or other types; the outer catch reports the base
                // exception message on the date.
                var workOrderId = (int)context.InputPropertyValues[InputProperties[0]];
                var transactionDate = (DateTime)context.InputPropertyValues[InputProperties[1]];

                // Only other-cost rows with a set date and a positive work order ID are checked;
                // every other row passes without a result.
                if ((bool)context.InputPropertyValues[InputProperties[2]] && workOrderId > 0 && transactionDate != DateTime.MinValue)
                {
                    WorkOrderInfo workOrderInfo = null;
                    try
                    {
                        // A failed fetch is logged and the rule returns with no error, so the row
                        // is not blocked.
                        workOrderInfo = WorkOrderInfo.GetInfo(workOrderId, false);
                    }
                    catch (Exception exception)
                    {
                        Logger.Error(exception);
                        return;
                    }

                    if (workOrderInfo != null)
                    {
                        //WO InDate-HH:mm:ss:fff
                        //Transaction Date
                        if (transactionDate.Date.Equals(workOrderInfo.InDate.Date))
                        {
                            // On the in-date day the time of day is replaced with the in-date's
                            // time. For example, an entry at midnight with an in time of
                            // 08:15:00.000 becomes the same day at 08:15:00.000.
                            transactionDate = transactionDate.Date;
                            transactionDate = transactionDate.AddHours(workOrderInfo.InDate.Hour);
                            transactionDate = transactionDate.AddMinutes(workOrderInfo.InDate.Minute);
                            transactionDate = transactionDate.AddSeconds(workOrderInfo.InDate.Second);
                            transactionDate = transactionDate.AddMilliseconds(workOrderInfo.InDate.Millisecond);

                            context.AddOutValue(AffectedProperties[1], transactionDate);
                        }

                        //Transaction Date should be between the WorkOrder In/Out date time
                        if (transactionDate.Date < workOrderInfo.InDate.Date || transactionDate.Date > workOrderInfo.OutDate)
                        {
                            context.AddErrorResult(InputProperties[1], string.Format(ImportStringResources.TransactionDateBetweenWorkOrderIOMessage, workOrderInfo.InDate, workOrderInfo.OutDate));
                        }
                    }
                }
                else if ((bool)context.InputPropertyValues[InputProperties[3]])
                {
                    //For Work Order Part Issue, but we don't validate.
                }
            }
            catch (Exception exception)
            {
                // Unlike the lookup rules, the message shown is the underlying exception text.
                context.AddErrorResult(InputProperties[1], exception.GetBaseException().Message);
                Logger.Error(exception);
            }
        }
    }
}
