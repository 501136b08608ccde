/*
 * Checks that a combination of repair group, component and action is mapped and not obsolete, and
 * when it is, fills in the matching repair's ID for a work order. Execute resolves the group and
 * component codes to IDs, then the group-component pairing, then the action code, then the
 * group-component-action mapping; each lookup passes its ID to the next. A missing mapping adds a
 * not-mapped error, and an obsolete pairing or mapping adds an obsolete error. Only after every
 * step succeeds is the work order number read and RepairInfo queried, and its RepairID is written
 * out to the repair ID property.
 */
using System;
using System.Collections.Generic;
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using FASTER.BusinessInfo.Maintenance;

namespace FASTER.Business
{
    /// <summary>
    ///     Repair group component action validation rule
    /// </summary>
    /// <seealso cref="Csla.Rules.BusinessRule" />
    [Serializable]
    public class RepairGroupComponentActionValidationRule : BusinessRule
    {
        #region Public Methods and Operators

        /// <summary>
        ///     Initializes a new instance of the <see cref="RepairGroupComponentActionValidationRule" /> class.
        /// </summary>
        /// <param name="repairGroupCodeProperty">The repair group code property.</param>
        /// <param name="repairComponentCodeProperty">The repair component code property.</param>
        /// <param name="repairActionCodeProperty">The repair action code property.</param>
        /// <param name="workOrderNumberProperty">The work order number property.</param>
        /// <param name="repairIDProperty">The repair identifier property.</param>
        /// <param name="priority">The priority.</param>
        public RepairGroupComponentActionValidationRule(IPropertyInfo repairGroupCodeProperty,
            IPropertyInfo repairComponentCodeProperty, IPropertyInfo repairActionCodeProperty,
            IPropertyInfo workOrderNumberProperty,
            IPropertyInfo repairIDProperty, int priority) : base(repairGroupCodeProperty)
        {
            // Execute reads the three codes at indexes 0 to 2 and the work order number at index
            // 3, so this order must be kept. The repair ID property is not listed as an input; the
            // rule only writes it.
            InputProperties = new List<IPropertyInfo>
            {
                repairGroupCodeProperty,
                repairComponentCodeProperty,
                repairActionCodeProperty,
                workOrderNumberProperty
            };
            // The base constructor already put the group code property first in
            // AffectedProperties, so this property lands at index 1. AddOutValue in Execute uses
            // that index.
            AffectedProperties.Add(repairIDProperty);
            Priority = priority;
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Executes the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        protected override void Execute(IRuleContext context)
        {
            // A null context or an empty set of input values leaves the rule without errors or
            // output.
            if (context != null && context.InputPropertyValues.Count > 0)
            {
                // Get parameter values
                string repairGroupCode = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);
                // Null values become empty strings here, which the blank check below then catches.
                string repairComponentCode = Convert.ToString(context.InputPropertyValues[InputProperties[1]]);
                string repairActionCode = Convert.ToString(context.InputPropertyValues[InputProperties[2]]);

                // All three codes must be non-blank. If any one is blank, the rule adds no error
                // and writes no repair ID.
                if (!string.IsNullOrWhiteSpace(repairGroupCode) && !string.IsNullOrWhiteSpace(repairComponentCode) &&
                    !string.IsNullOrWhiteSpace(repairActionCode))
                {
                    // Any exception anywhere in the lookup chain is caught below and reported as
                    // the not-mapped error.
                    try
                    {
                        // Get Repair Group
                        TLRepairGroupInfo repairGroupInfo = TLRepairGroupInfo.GetInfo(repairGroupCode, null);

                        // Get Repair Component
                        TLRepairComponentInfo repairComponentInfo = TLRepairComponentInfo.GetInfo(repairComponentCode);

                        // If the group or the component is not found, the rule stops here without
                        // an error and without setting the repair ID.
                        if (repairGroupInfo != null && repairGroupInfo.RepairGroupID > 0 &&
                            repairComponentInfo != null && repairComponentInfo.RepairComponentID > 0)
                        {
                            // The pairing is looked up by the two numeric IDs resolved above, not
                            // by the codes.
                            TLRepairGroupComponentInfo repairGroupComponentInfo =
                                TLRepairGroupComponentInfo.GetInfo(repairGroupInfo.RepairGroupID,
                                    repairComponentInfo.RepairComponentID);

                            // A missing pairing gives the not-mapped error. An obsolete pairing
                            // gives the obsolete-mapping error, and that check happens before the
                            // action code is looked up at all.
                            if (repairGroupComponentInfo != null &&
                                repairGroupComponentInfo.RepairGroupComponentID > 0)
                            {
                                // Check for obsolete
                                if (!repairGroupComponentInfo.IsObsolete)
                                {
                                    // Get Repair Action
                                    TLRepairActionInfo repairActionInfo = TLRepairActionInfo.GetInfo(repairActionCode);

                                    // An unknown action code, like an unknown group or component,
                                    // ends the chain with no error added.
                                    if (repairActionInfo != null && repairActionInfo.RepairActionID > 0)
                                    {
                                        // Get Repair Group Component Action
                                        TLRepairGroupComponentActionInfo repairGroupComponentActionInfo =
                                            TLRepairGroupComponentActionInfo.GetInfo(
                                            repairGroupComponentInfo.RepairGroupComponentID,
                                            repairActionInfo.RepairActionID, null);

                                        // Only null is tested here; unlike the earlier lookups,
                                        // there is no check for a positive ID.
                                        if (repairGroupComponentActionInfo != null)
                                        {
                                            // Check for obsolete
                                            if (!repairGroupComponentActionInfo.IsObsolete)
                                            {
                                                // Convert.ToInt32 turns a null work order value into
                                                // 0, which is then passed to RepairInfo.GetInfo as
                                                // is.
                                                int workOrderNumber =
                                                    Convert.ToInt32(context.InputPropertyValues[InputProperties[3]]);
                                                // The lookup is keyed by the mapping ID from the
                                                // previous step together with the work order number.
                                                RepairInfo repairInfo =
                                                    RepairInfo.GetInfo(
                                                        repairGroupComponentActionInfo
                                                            .RepairGroupComponentActionID,
                                                    workOrderNumber);

                                                // When no repair exists for this mapping and work
                                                // order, the rule passes but leaves the repair ID
                                                // property unchanged.
                                                if (repairInfo != null && repairInfo.RepairID > 0)
                                                {
                                                    // AddOutValue has the rules engine set the repair ID
                                                    // property from this rule's result. For example, a
                                                    // found RepairID of 42 is written to that property.
                                                    context.AddOutValue(AffectedProperties[1], repairInfo.RepairID);
                                                }
                                            }
                                            else
                                            {
                                                // This obsolete-mapping text is also used below for
                                                // an obsolete group-component pairing.
                                                context.AddErrorResult(
                                                    string.Format(StringResources.IsObsoleteMessage,
                                                        StringResources.MappedRepairDisplayText));
                                            }
                                        }
                                        else
                                        {
                                            // The action exists but is not mapped to this
                                            // group-component pairing.
                                            context.AddErrorResult(StringResources.RepairNotMappedMessage);
                                        }
                                    }
                                }
                                else
                                {
                                    context.AddErrorResult(
                                        string.Format(StringResources.IsObsoleteMessage,
                                            StringResources.MappedRepairDisplayText));
                                }
                            }
                            else
                            {
                                // The group and the component both exist but are not paired with
                                // each other.
                                context.AddErrorResult(StringResources.RepairNotMappedMessage);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logged and converted to the not-mapped error, so a failed lookup still
                        // marks the group code property, the primary property, as broken.
                        Logger.Error(ex);
                        context.AddErrorResult(StringResources.RepairNotMappedMessage);
                    }
                }
            }
        }

        #endregion
    }
}
