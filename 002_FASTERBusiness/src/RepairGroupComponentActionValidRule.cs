/*
 * Checks that an already resolved repair group, component and action form an existing, current
 * combination, and writes that combination's ID to the target property. Unlike the code rules, its
 * inputs are integer IDs. Execute does two lookups: the group and component pair gives a
 * group-component record, and that record's ID together with the action ID gives the
 * group-component-action record. Any missing or obsolete record stops the chain with an error on
 * the group ID property, and only a current record at both levels produces an out value.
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
    /// Provides Repair Group Component Action Rule details.
    /// </summary>
    public class RepairGroupComponentActionValidRule : BusinessRule
    {
        /// <summary>
        /// Initializes an instance of the Rule.
        /// </summary>
        /// <param name="groupIDProperty">Specifies the Group ID Property.</param>
        /// <param name="componentIDProperty">Specifies the Component ID Property.</param>
        /// <param name="actionIDProperty">Specifies the Action ID Property.</param>
        /// <param name="groupComponentActionIDProperty">Specifies the Group Component Action ID Property.</param>
        public RepairGroupComponentActionValidRule(IPropertyInfo groupIDProperty, IPropertyInfo componentIDProperty,
            IPropertyInfo actionIDProperty, IPropertyInfo groupComponentActionIDProperty) : base(groupIDProperty)
        {
            // This order fixes the indexes read in Execute: 0 is the group, 1 the component, 2 the
            // action.
            InputProperties = new List<IPropertyInfo> { groupIDProperty, componentIDProperty, actionIDProperty };
            // Index 0 of AffectedProperties is the primary group ID property added by the base
            // constructor, so this one is index 1.
            AffectedProperties.Add(groupComponentActionIDProperty);
        }

        /// <summary>
        /// Gets the Repair Group Component Action ID value based on the given Group ID, Component ID, Action ID.
        /// </summary>
        /// <param name="context">Specifies the <see cref="IRuleContext"/>.</param>
        protected override void Execute(IRuleContext context)
        {
            try
            {
                // Each value is unboxed straight to int, so a null or non-int value throws, and
                // the catch block turns that into the not-found error.
                var groupId = (int)context.InputPropertyValues[InputProperties[0]];
                var componentId = (int)context.InputPropertyValues[InputProperties[1]];
                var actionId = (int)context.InputPropertyValues[InputProperties[2]];

                // If any ID is zero or negative, for example group 5, component 0, action 3, no
                // lookup runs and no error is added.
                if (groupId > 0 && componentId > 0 && actionId > 0)
                {
                    // The action is not part of this first lookup; only the group and component
                    // pair is matched.
                    var repairGroupComponentInfo = TLRepairGroupComponentInfo.GetInfo(groupId, componentId);
                    if (repairGroupComponentInfo != null && repairGroupComponentInfo.RepairGroupComponentID > 0)
                    {
                        // An obsolete group-component pair is reported with the group component
                        // action column name, the same label as the later obsolete check, so the
                        // message alone does not show which level was obsolete.
                        if (!repairGroupComponentInfo.IsObsolete)
                        {
                            var repairGroupComponentActionInfo = TLRepairGroupComponentActionInfo.GetInfo(
                                repairGroupComponentInfo.RepairGroupComponentID, actionId, null, true);
                            // As with the first lookup, no record or an ID of zero or less counts
                            // as not found.
                            if (repairGroupComponentActionInfo != null && repairGroupComponentActionInfo.RepairGroupComponentActionID > 0)
                            {
                                if (!repairGroupComponentActionInfo.IsObsolete)
                                {
                                    context.AddOutValue(AffectedProperties[1], repairGroupComponentActionInfo.RepairGroupComponentActionID);
                                }
                                else
                                {
                                    context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.RepairGroupComponentActionColumnName));
                                }
                            }
                            else
                            {
                                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.RepairGroupComponentActionColumnName));
                            }
                        }
                        else
                        {
                            context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.RepairGroupComponentActionColumnName));
                        }
                    }
                    else
                    {
                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.RepairGroupComponentActionColumnName));
                    }
                }
            }
            catch (Exception exception)
            {
                // An exception anywhere above, including a failed unboxing, surfaces as not found,
                // with the details going only to the log.
                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.RepairGroupComponentActionColumnName));
                Logger.Error(exception);
            }
        }
    }
}
