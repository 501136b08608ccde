/*
 * Resolves a repair schedule code to its repair schedule ID as a CSLA business rule. The schedule
 * code is the only input and the ID property is the registered output. Execute looks the code up,
 * passes the ID out through AddOutValue when the schedule is current, and records an obsolete or
 * not-found error on the schedule property otherwise.
 */
using Csla.Core;
using Csla.Rules;
using System;
using System.Collections.Generic;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;

namespace FASTER.Business
{
    /// <summary>
    /// Provides Repair Schedule Rule details.
    /// </summary>
    public class RepairScheduleValidRule : BusinessRule
    {
        /// <summary>
        /// Initializes an instance of the Rule.
        /// </summary>
        /// <param name="scheduleProperty">Specifies the Schedule Property.</param>
        /// <param name="scheduleIDProperty">Specifies the Schedule ID Property.</param>
        public RepairScheduleValidRule(IPropertyInfo scheduleProperty, IPropertyInfo scheduleIDProperty) : base(scheduleProperty)
        {
            InputProperties = new List<IPropertyInfo> { scheduleProperty };
            // The primary schedule property takes index 0 of AffectedProperties in the base
            // constructor, so the ID property added here is index 1, as Execute expects.
            AffectedProperties.Add(scheduleIDProperty);
        }

        /// <summary>
        /// Gets the Repair Schedule ID value based on the given Schedule.
        /// </summary>
        /// <param name="context">Specifies the <see cref="IRuleContext"/>.</param>
        protected override void Execute(IRuleContext context)
        {
            try
            {
                var scheduleCode = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);

                // An empty or null code, which Convert.ToString has already turned into an empty
                // string, is not validated here and raises no error.
                if (!string.IsNullOrEmpty(scheduleCode))
                {
                    var repairScheduleInfo = TLRepairScheduleInfo.GetInfo(scheduleCode);
                    // Either no record or one with an ID of zero or less goes to the not-found
                    // error.
                    if (repairScheduleInfo != null && repairScheduleInfo.RepairScheduleID > 0)
                    {
                        // A schedule that exists but is obsolete gets its own message and no ID is
                        // written back.
                        if (!repairScheduleInfo.IsObsolete)
                        {
                            context.AddOutValue(AffectedProperties[1], repairScheduleInfo.RepairScheduleID);
                        }
                        else
                        {
                            context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.RepairScheduleColumnName));
                        }
                    }
                    else
                    {
                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.RepairScheduleColumnName));
                    }
                }
            }
            catch (Exception exception)
            {
                // If the lookup throws, the user sees the usual not-found message and the
                // exception is written to the log.
                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.RepairScheduleColumnName));
                Logger.Error(exception);
            }
        }
    }
}
