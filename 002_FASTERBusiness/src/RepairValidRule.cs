using Csla.Core;
using Csla.Rules;
using System;
using System.Collections.Generic;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Maintenance;

namespace FASTER.Business
{
    /// <summary>
    /// Provides Repair Rule details.
    /// </summary>
    public class RepairValidRule : BusinessRule
    {
        /// <summary>
        /// Initializes an instance of the Rule.
        /// </summary>
        /// <param name="workOrderProperty">Specifies the Work Order Property.</param>
        /// <param name="groupComponentActionIDProperty">Specifies the Group Component Action ID Property.</param>
        /// <param name="reasonIDProperty">Specifies the Reason ID Property.</param>
        /// <param name="scheduleIDProperty">Specifies the Schedule ID Property.</param>
        /// <param name="isBillableProperty">Specifies the Is Billable Property.</param>
        /// <param name="repairIDProperty">Specifies the Repair ID Property.</param>
        /// <param name="repairStatusProperty">Specifies the Repair Status Property.</param>
        public RepairValidRule(IPropertyInfo workOrderProperty, IPropertyInfo groupComponentActionIDProperty, IPropertyInfo reasonIDProperty,
            IPropertyInfo scheduleIDProperty, IPropertyInfo isBillableProperty, IPropertyInfo repairIDProperty, IPropertyInfo repairStatusProperty) : base(workOrderProperty)
        {
            // The indexes Execute reads follow this order: 0 work order, 1 group component action,
            // 2 reason, 3 schedule, 4 billable flag.
            InputProperties = new List<IPropertyInfo> { workOrderProperty, groupComponentActionIDProperty, reasonIDProperty, scheduleIDProperty, isBillableProperty };
            // After the primary work order property these become AffectedProperties[1] (repair ID)
            // and [2] (status).
            AffectedProperties.Add(repairIDProperty);
            AffectedProperties.Add(repairStatusProperty);
        }

        /// <summary>
        /// Gets the Repair ID value based on the given Work Order ID, Group Component Action ID, Reason ID, Schedule ID and IsBillable flag.
        /// </summary>
        /// <param name="context">Specifies the <see cref="IRuleContext"/>.</param>
        protected override void Execute(IRuleContext context)
        {
            try
            {
                var workOrderId = (int)context.InputPropertyValues[InputProperties[0]];
                var groupComponentActionId = (int)context.InputPropertyValues[InputProperties[1]];
                var reasonId = (int)context.InputPropertyValues[InputProperties[2]];
                var scheduleId = (int)context.InputPropertyValues[InputProperties[3]];
                // Convert.ToBoolean turns null into false, so a blank billable value matches only
                // repairs with IsBillable false.
                bool? isBillable = Convert.ToBoolean(context.InputPropertyValues[InputProperties[4]]);
                var isFound = false;

                // If any ID is unresolved the rule adds nothing; the rule for that ID reports the
                // problem.
                if (workOrderId > 0 && groupComponentActionId > 0 && reasonId > 0 && scheduleId > 0)
                {
                    var repairInfoList = RepairInfoList.GetInfoList(workOrderId);
                    if (repairInfoList != null && repairInfoList.Count > 0)
                    {
                        foreach (var repairInfo in repairInfoList)
                        {
                            // A repair matches only when all four keys and the billable flag are
                            // equal.
                            if (repairInfo != null && repairInfo.RepairID > 0 && repairInfo.RepairGroupComponentActionID == groupComponentActionId &&
                                repairInfo.RepairReasonID == reasonId && repairInfo.RepairScheduleID == scheduleId && repairInfo.IsBillable == isBillable)
                            {
                                // The loop does not stop at a match, so when several repairs
                                // match, the last one's ID and status are output.
                                context.AddOutValue(AffectedProperties[1], repairInfo.RepairID);
                                context.AddOutValue(AffectedProperties[2], repairInfo.Status);
                                isFound = true;
                            }
                        }
                    }

                    // The not-found error is raised also when the work order has no repairs.
                    if(!isFound)
                    {
                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.RepairColumnName));
                    }
                }
            }
            catch (Exception exception)
            {
                // Lookup failures show up as not found, and the cause is only logged.
                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.RepairColumnName));
                Logger.Error(exception);
            }
        }
    }
}
