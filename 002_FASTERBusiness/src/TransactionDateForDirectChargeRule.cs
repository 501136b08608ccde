using Csla.Core;
using Csla.Rules;
using System;
using System.Collections.Generic;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Maintenance;

namespace FASTER.Business
{
    /// <summary>
    /// Provides Transaction Date for Direct Charge Rule details.
    /// </summary>
    public class TransactionDateForDirectChargeRule : BusinessRule
    {
        /// <summary>
        /// Initializes an instance of the Rule.
        /// </summary>
        /// <param name="directChargeProperty">Specifies the Direct Charge Property.</param>
        /// <param name="transactionDateProperty">Specifies the Transaction Date Property.</param>
        /// <param name="isDirectChargeOtherCostProperty">Specifies the Is IsDirect Charge Other Cost Property.</param>
        /// <param name="isDirectChargePartIssueProperty">Specifies the Is IsDirect Charge Part Issue Property.</param>
        public TransactionDateForDirectChargeRule(IPropertyInfo directChargeProperty, IPropertyInfo transactionDateProperty,
            IPropertyInfo isDirectChargeOtherCostProperty, IPropertyInfo isDirectChargePartIssueProperty) : base(transactionDateProperty)
        {
            // The transaction date is the primary property and is also added here, so it sits at
            // AffectedProperties[1] and can be rewritten.
            InputProperties = new List<IPropertyInfo> { directChargeProperty, transactionDateProperty, isDirectChargeOtherCostProperty, isDirectChargePartIssueProperty };
            AffectedProperties.Add(transactionDateProperty);
        }

        /// <summary>
        /// Gets the Transaction Date for Direct Charge based on the given Direct Charge ID and Transaction Date.
        /// </summary>
        /// <param name="context">Specifies the <see cref="IRuleContext"/>.</param>
        protected override void Execute(IRuleContext context)
        {
            try
            {
                // Direct casts throw on null or other types; the outer catch reports the base
                // exception message on the date.
                var directChargeId = (int)context.InputPropertyValues[InputProperties[0]];
                var transactionDate = (DateTime)context.InputPropertyValues[InputProperties[1]];

                // Only other-cost rows with a set date and a positive charge ID are checked; every
                // other row passes without a result.
                if ((bool)context.InputPropertyValues[InputProperties[2]] && directChargeId > 0 && transactionDate != DateTime.MinValue)
                {
                    DirectChargeInfo directChargeInfo = null;
                    try
                    {
                        // A failed fetch is logged and the rule returns with no error, so the row
                        // is not blocked.
                        directChargeInfo = DirectChargeInfo.GetInfo(directChargeId, true);
                    }
                    catch (Exception exception)
                    {
                        Logger.Error(exception);
                        return;
                    }

                    if (directChargeInfo != null)
                    {
                        //WO InDate-HH:mm:ss:fff
                        //Transaction Date
                        if (transactionDate.Date.Equals(directChargeInfo.InDate.Date))
                        {
                            // On the in-date day the time of day is replaced with the in-date's
                            // time. For example, an entry at midnight with an in time of
                            // 14:30:05.250 becomes the same day at 14:30:05.250, which keeps it
                            // from sorting before the in time.
                            transactionDate = transactionDate.Date;
                            transactionDate = transactionDate.AddHours(directChargeInfo.InDate.Hour);
                            transactionDate = transactionDate.AddMinutes(directChargeInfo.InDate.Minute);
                            transactionDate = transactionDate.AddSeconds(directChargeInfo.InDate.Second);
                            transactionDate = transactionDate.AddMilliseconds(directChargeInfo.InDate.Millisecond);

                            context.AddOutValue(AffectedProperties[1], transactionDate);
                        }

                        //Transaction Date should be greater than or
                        //equal to the Direct In Date
                        if (transactionDate.Date < directChargeInfo.InDate.Date)
                        {
                            context.AddErrorResult(InputProperties[1], string.Format(ImportStringResources.TransactionDategreaterThanDirectChargeIndateMessage, directChargeInfo.InDate));
                        }
                    }
                }
                else if ((bool)context.InputPropertyValues[InputProperties[3]])
                {
                    //For Direct Charge Part Issue, but we don't validate.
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
