using Csla.Core;
using Csla.Rules;
using System;
using System.Collections.Generic;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;

namespace FASTER.Business
{
    /// <summary>
    /// Provides Repair Group Rule details.
    /// </summary>
    public class RepairGroupValidRule : BusinessRule
    {
        /// <summary>
        /// Initializes an instance of the Rule.
        /// </summary>
        /// <param name="groupCodeProperty">Specifies the Group Code Property.</param>
        /// <param name="groupIDProperty">Specifies the Group ID Property.</param>
        public RepairGroupValidRule(IPropertyInfo groupCodeProperty, IPropertyInfo groupIDProperty) : base(groupCodeProperty)
        {
            // The code is at index 0, and the ID added here lands at AffectedProperties[1] after
            // the primary property.
            InputProperties = new List<IPropertyInfo> { groupCodeProperty };
            AffectedProperties.Add(groupIDProperty);
        }

        /// <summary>
        /// Gets the Repair Group ID value based on the given Group code.
        /// </summary>
        /// <param name="context">Specifies the <see cref="IRuleContext"/>.</param>
        protected override void Execute(IRuleContext context)
        {
            try
            {
                var groupCode = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);

                // An empty code adds no result, and any earlier ID output is left as it was.
                if (!string.IsNullOrEmpty(groupCode))
                {
                    var repairGroupInfo = TLRepairGroupInfo.GetInfo(groupCode, null); // Don't check for repair type here
                    // A record with ID 0 or less is treated the same as a missing one.
                    if (repairGroupInfo != null && repairGroupInfo.RepairGroupID > 0)
                    {
                        // An obsolete group is reported by name and gets no ID, so imports cannot
                        // reference retired codes.
                        if (!repairGroupInfo.IsObsolete)
                        {
                            context.AddOutValue(AffectedProperties[1], repairGroupInfo.RepairGroupID);
                        }
                        else
                        {
                            context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.RepairGroupColumnName));
                        }
                    }
                    else
                    {
                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.RepairGroupColumnName));
                    }
                }
            }
            catch (Exception exception)
            {
                // Lookup failures show up as not found, and the cause is only logged.
                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.RepairGroupColumnName));
                Logger.Error(exception);
            }
        }
    }
}
