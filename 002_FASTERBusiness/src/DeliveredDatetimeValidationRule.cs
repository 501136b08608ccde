/*
 * Checks a delivered date and time against the work order it belongs to. The value must lie within
 * the work order's InDate to OutDate span. When a return date is set, the delivered date must also
 * not come after it.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Maintenance;

namespace FASTER.Business
{
    [Serializable]
    public class DeliveredDatetimeValidationRule : BusinessRule
    {
        public DeliveredDatetimeValidationRule(IPropertyInfo deliveredDatetimeProperty, IPropertyInfo returnDatetimeProperty, IPropertyInfo workOrderNumberProperty, int priority)
            : base(deliveredDatetimeProperty)
        {
            // Execute reads these values by position, so this order (delivered, return, work order
            // number) must match the indexes used below.
            InputProperties = new List<IPropertyInfo> { deliveredDatetimeProperty, returnDatetimeProperty, workOrderNumberProperty };
            Priority = priority;
        }

        protected override void Execute(IRuleContext context)
        {
            if (context != null && context.InputPropertyValues.Count > 0)
            {
                // A null value converts to DateTime.MinValue, which lands before any later InDate
                // and so reports the range error.
                DateTime deliveredDatetime = Convert.ToDateTime(context.InputPropertyValues[InputProperties[0]]);
                var workOrder = WorkOrderInfo.GetInfo(Convert.ToInt32(context.InputPropertyValues[InputProperties[2]]), false);
                if (workOrder != null)
                {
                    // The range check is inclusive at both ends. The return-date comparison runs
                    // only when the range check passes, so at most one error is added.
                    if (deliveredDatetime < workOrder.InDate || deliveredDatetime > workOrder.OutDate)
                    {
                        context.AddErrorResult(StringResources.DeliveredDateNotBetweenInAndOutDate);
                    }
                    else
                    {
                        var returnDateTimeObj = context.InputPropertyValues[InputProperties[1]];
                        if (returnDateTimeObj != null)
                        {
                            DateTime returnDateTime = Convert.ToDateTime(returnDateTimeObj);
                            if (deliveredDatetime > returnDateTime)
                            {
                                context.AddErrorResult(StringResources.DeliveredDateGreaterThanReturnDateMessage);
                            }
                        }
                    }
                }
            }
        }
    }
}
