/*
 * Checks that a work order number refers to an existing work order that is not obsolete and,
 * optionally, not closed. Problems are reported as error results using resource messages. A failed
 * lookup is reported the same way as a missing work order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Csla.Core;
using Csla.Properties;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Business.Maintenance;
using FASTER.BusinessInfo;

namespace FASTER.Business
{
    [Serializable]
    public class WorkOrderNumberIsValidRule : BusinessRule
    {
        /// <summary>
        /// When true, a work order whose status equals the Closed enum name is rejected as well.
        /// </summary>
        public bool IncludeClosedStatusCheck { get; set; }

        public WorkOrderNumberIsValidRule(IPropertyInfo workOrderNumberProperty, bool includeClosedStatusCheck, int priority)
          : base(workOrderNumberProperty)
        {
            this.IncludeClosedStatusCheck = includeClosedStatusCheck;
            this.InputProperties = new List<IPropertyInfo>()
              {
                workOrderNumberProperty
              };
            this.Priority = priority;
        }

        protected override void Execute(IRuleContext context)
        {
            if (context == null || context.InputPropertyValues.Count <= 0)
                return;
            // Convert.ToInt32 turns null into 0. A non-numeric value throws here, before the try
            // block, so that exception leaves Execute instead of becoming an error result.
            int workOrderNumber = Convert.ToInt32(context.InputPropertyValues[this.InputProperties[0]]);
            try
            {
                WorkOrder workOder = WorkOrder.GetWorkOrder(workOrderNumber, true);
                if (workOder != null)
                {
                    // Obsolete is checked first, so a work order that is both obsolete and closed
                    // only gets the obsolete message.
                    if (workOder.IsObsolete)
                        context.AddErrorResult(string.Format(StringResources.IsObsoleteMessage, StringResources.WorkOrderNumberDisplayText));
                    else if (this.IncludeClosedStatusCheck && workOder.Status.Equals(WorkOrderStatus.Closed.ToString(), StringComparison.OrdinalIgnoreCase))
                        context.AddErrorResult(StringResources.WorkOrderIsClosedMessage);
                }
                else
                    context.AddErrorResult(string.Format(StringResources.DoesNotExistMessage, StringResources.WorkOrderNumberDisplayText));
            }
            catch (Exception ex)
            {
                // Any exception from the lookup is logged and then reported as "does not exist",
                // the same as a null result.
                Logger.Error(ex);
                context.AddErrorResult(string.Format(StringResources.DoesNotExistMessage, StringResources.WorkOrderNumberDisplayText));
            }
        }
    }
}
