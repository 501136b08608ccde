using Csla.Core;
using Csla.Rules;
using System;
using System.Collections.Generic;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;

namespace FASTER.Business
{
    /// <summary>
    /// Provides Repair Status Rule details.
    /// </summary>
    public class RepairStatusValidRule : BusinessRule
    {
        /// <summary>
        /// Initializes an instance of the Rule.
        /// </summary>
        /// <param name="repairStatusProperty">Specifies the Repair Status Property.</param>
        /// <param name="repairStatusIDProperty">Specifies the Repair Status ID Property.</param>
        public RepairStatusValidRule(IPropertyInfo repairStatusProperty, IPropertyInfo repairStatusIDProperty) : base(repairStatusProperty)
        {
            // The status text is at index 0, and the status ID lands at AffectedProperties[1]
            // after the primary property.
            InputProperties = new List<IPropertyInfo> { repairStatusProperty };
            AffectedProperties.Add(repairStatusIDProperty);
        }

        /// <summary>
        /// Gets the Repair Status ID value based on the given Repair Status.
        /// </summary>
        /// <param name="context">Specifies the <see cref="IRuleContext"/>.</param>
        protected override void Execute(IRuleContext context)
        {
            try
            {
                var repairStatus = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);

                // An empty status adds no result, so this rule does not make a status required.
                if (!string.IsNullOrEmpty(repairStatus))
                {
                    //Prevent Pending repair from being imported: PMS-16423
                    if (repairStatus.Equals(RepairStatus.Pending.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        // Returns early, so a Pending status is never looked up and never gets an
                        // ID, whatever its case.
                        context.AddErrorResult(InputProperties[0], ImportStringResources.PendingRepairIsNotSupportedMessage);
                        return;
                    }

                    var repairStatusInfo = IXLATORepairStatusInfo.GetInfo(repairStatus);
                    // Unlike the other lookups, there is no positive-ID or obsolete check here;
                    // any record that is found is accepted.
                    if (repairStatusInfo != null)
                    {
                        context.AddOutValue(AffectedProperties[1], repairStatusInfo.RepairStatusID);
                    }
                    else
                    {
                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.RepairStatusColumnName));
                    }
                }
            }
            catch (Exception exception)
            {
                // Lookup failures show up as not found, and the cause is only logged.
                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.RepairStatusColumnName));
                Logger.Error(exception);
            }
        }
    }
}
