/*
 * Validates the returned date and time of a repair. A set value must fall within the work order's
 * InDate to OutDate span after conversion to local time, and an empty one is an error only when
 * the matching repair is obsolete. Execute handles the range check and passes the empty case, with
 * the work order number already read, to CheckRequiredValidation. That method finds the repair
 * directly by repair ID or, with no ID, resolves the group, component and action codes to an ID.
 * It matches that ID plus the repair reason among the work order's repairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Maintenance;

namespace FASTER.Business
{
    [Serializable]
    public class ReturnDatetimeValidationRule : BusinessRule
    {
        public ReturnDatetimeValidationRule(IPropertyInfo returnDateTimeProperty, IPropertyInfo workOrderNumberProperty, IPropertyInfo repairGroupCodeProperty, IPropertyInfo repairComponentCodeProperty, IPropertyInfo repairActionCodeProperty, IPropertyInfo repairReasonProperty, IPropertyInfo repairIDProperty, int priority)
            : base(returnDateTimeProperty)
        {
            // Positions 0 to 6 here are the indexes that Execute and CheckRequiredValidation read.
            InputProperties = new List<IPropertyInfo> { returnDateTimeProperty, workOrderNumberProperty, repairGroupCodeProperty, repairComponentCodeProperty, repairActionCodeProperty, repairReasonProperty, repairIDProperty };
            Priority = priority;
        }

        protected override void Execute(IRuleContext context)
        {
            if (context != null && context.InputPropertyValues.Count > 0)
            {
                int workOrderNumber = Convert.ToInt32(context.InputPropertyValues[InputProperties[1]]);
                var returnDateTimeObj = context.InputPropertyValues[InputProperties[0]];
                if (returnDateTimeObj != null)
                {
                    // The input is passed through Function.ToLocalTime before it is compared with
                    // the work order's dates.
                    DateTime returnDateTime = Function.ToLocalTime(Convert.ToDateTime(returnDateTimeObj));
                    var workOrder = WorkOrderInfo.GetInfo(workOrderNumber, false);
                    if (workOrder != null)
                    {
                        // Both ends are inclusive, so a return equal to InDate or OutDate passes.
                        if (returnDateTime < workOrder.InDate || returnDateTime > workOrder.OutDate)
                            context.AddErrorResult(StringResources.ReturnDateNotBetweenInAndOutDateForApi);
                    }
                }
                else
                {   //Return date time is null
                    CheckRequiredValidation(context, workOrderNumber);
                }
            }
        }

        /// <summary>
        /// A blank repair reason skips every lookup, so an empty return date is then accepted.
        /// </summary>
        private void CheckRequiredValidation(IRuleContext context, int workOrderNumber)
        {
            var repairReasonobj = context.InputPropertyValues[InputProperties[5]];
            string repairReason = Convert.ToString(repairReasonobj);
            // A missing repair ID converts to 0 and selects the code-lookup branch.
            var repairID = Convert.ToInt32(context.InputPropertyValues[InputProperties[6]]);
            if (!string.IsNullOrWhiteSpace(repairReason))
            {
                if (repairID > 0)
                {
                    var repairInfo = RepairInfo.GetInfo(repairID);
                    // A repair found by ID but with a different reason, ignoring case, adds no
                    // error.
                    if (repairInfo != null && repairInfo.RepairReason.Equals(repairReason, StringComparison.OrdinalIgnoreCase))
                    {
                        if (repairInfo.Status.Equals(RepairStatus.Obsolete.ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            context.AddErrorResult(string.Format(StringResources.IsRequiredMessage, StringResources.ReturnedDateTimeDisplayText));
                            return;
                        }
                    }
                }
                else
                {
                    var repairGroupCode = Convert.ToString(context.InputPropertyValues[InputProperties[2]]);
                    var repairComponentCode = Convert.ToString(context.InputPropertyValues[InputProperties[3]]);
                    var repairActionCode = Convert.ToString(context.InputPropertyValues[InputProperties[4]]);

                    // Only the group-component-action ID is kept; a result of 0 or less ends the
                    // check without an error.
                    var repairGroupComponentActionID = RepairInfo.GetRepairGroupComponentActionID(repairGroupCode, repairComponentCode, repairActionCode, out int _, out bool _, out bool _);
                    if (repairGroupComponentActionID > 0)
                    {
                        var workOrderRepairs = RepairInfoList.GetInfoList(workOrderNumber, false).ToList();
                        if (workOrderRepairs != null && workOrderRepairs.Count > 0)
                        {
                            // Takes the first repair on the work order with the same ID and
                            // reason, compared case-insensitively.
                            RepairInfo repair = workOrderRepairs.Where(item => item.RepairGroupComponentActionID.Equals(repairGroupComponentActionID)
                                                                      && item.RepairReason.Equals(repairReason, StringComparison.OrdinalIgnoreCase))
                                                                      .FirstOrDefault();
                            if (repair != null)
                            {
                                // Example: codes resolving to ID 7 with reason "Warranty", and a
                                // work order repair with ID 7, reason "WARRANTY" and status
                                // Obsolete, add the required error.
                                if (repair.Status.Equals(RepairStatus.Obsolete.ToString(), StringComparison.OrdinalIgnoreCase))
                                {
                                    context.AddErrorResult(string.Format(StringResources.IsRequiredMessage, StringResources.ReturnedDateTimeDisplayText));
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
