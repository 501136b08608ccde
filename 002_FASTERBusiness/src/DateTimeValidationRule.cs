/*
 * Checks that a date is later than WebApiConstants.MinimumDateTimeOffset and no later than the
 * current UTC time. Local input is converted to UTC first when isUtc is false. Out-of-range dates
 * get an error that shows both bounds in local time.
 */
using Csla.Core;
using Csla.Properties;
using Csla.Rules;
using FASTER.Application.Common;
using System;
using System.Collections.Generic;

namespace FASTER.Business
{
    [Serializable]
    public class DateTimeValidationRule : BusinessRule
    {
        /// <summary>
        /// True means the incoming value is already UTC; false makes Execute convert it with
        /// Function.ToUtc before comparing it to DateTime.UtcNow.
        /// </summary>
        private bool isUtc = true;
        public DateTimeValidationRule(IPropertyInfo dateProperty, bool isUtc = true)
            : base(dateProperty)
        {
            this.InputProperties = new List<Csla.Core.IPropertyInfo>() { dateProperty };
            this.RuleUri.AddQueryParameter("DisplayMessage", "Required Lca");
            this.isUtc = isUtc;
        }

        protected override void Execute(IRuleContext context)
        {
            string strResult = string.Empty;
            if (context.InputPropertyValues.Count > 0)
            {
                try
                {
                    // Convert.ToDateTime turns null into DateTime.MinValue, which is never later
                    // than the minimum, so a missing date fails the range check. A string that
                    // cannot be parsed throws, and the exception message becomes the error.
                    DateTime date = Convert.ToDateTime(context.InputPropertyValues[this.InputProperties[0]]);
                    if (isUtc.Equals(false))
                    {
                        date= Function.ToUtc(date);
                    }
                     DateTime maxDate = DateTime.UtcNow;
                    // The lower bound is exclusive and the upper bound inclusive, so a date equal
                    // to the minimum fails.
                    if (date <= WebApiConstants.MinimumDateTimeOffset.DateTime ||
                        date > maxDate)
                    {
                        // Both bounds are converted back to local time with Function.ToLocalTime
                        // for display.
                        strResult = string.Format(StringResources.ValidateDateTimeWithRangeMessage, context.OriginPropertyName,
                            Function.ToLocalTime(WebApiConstants.MinimumDateTimeOffset.DateTime), Function.ToLocalTime(maxDate));
                        context.AddErrorResult(strResult);
                    }
                }
                catch (Exception ex)
                {
                    strResult = ex.Message;
                    context.AddErrorResult(strResult);
                }
            }
        }
    }
}
