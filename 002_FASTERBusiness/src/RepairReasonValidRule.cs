/*
 * Maps a typed repair reason to its repair reason ID as a CSLA business rule. The reason text is
 * the only input and the ID property is the output. Execute looks the text up, writes the ID
 * through AddOutValue when the reason is current, and attaches an obsolete or not-found error to
 * the reason property otherwise.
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
    /// Provides Repair Reason Rule details.
    /// </summary>
    public class RepairReasonValidRule : BusinessRule
    {
        /// <summary>
        /// Initializes an instance of the Rule.
        /// </summary>
        /// <param name="reasonProperty">Specifies the Reason Property.</param>
        /// <param name="reasonIDProperty">Specifies the Reason ID Property.</param>
        public RepairReasonValidRule(IPropertyInfo reasonProperty, IPropertyInfo reasonIDProperty) : base(reasonProperty)
        {
            InputProperties = new List<IPropertyInfo> { reasonProperty };
            // Since the base constructor has already added the primary reason property at index 0,
            // this ID property is at index 1, the slot Execute writes to.
            AffectedProperties.Add(reasonIDProperty);
        }

        /// <summary>
        /// Gets the Repair Reason ID value based on the given Reason.
        /// </summary>
        /// <param name="context">Specifies the <see cref="IRuleContext"/>.</param>
        protected override void Execute(IRuleContext context)
        {
            try
            {
                var reason = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);

                // A null value arrives here as an empty string through Convert.ToString, so both
                // null and empty leave the rule with no result and no error.
                if (!string.IsNullOrEmpty(reason))
                {
                    var repairReasonInfo = TLRepairReasonInfo.GetInfo(reason);
                    // A record whose ID is zero or less counts as not found.
                    if (repairReasonInfo != null && repairReasonInfo.RepairReasonID > 0)
                    {
                        // Obsolete reasons are kept apart from unknown ones so that the user sees
                        // the obsolete message.
                        if (!repairReasonInfo.IsObsolete)
                        {
                            context.AddOutValue(AffectedProperties[1], repairReasonInfo.RepairReasonID);
                        }
                        else
                        {
                            context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.RepairReasonColumnName));
                        }
                    }
                    else
                    {
                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.RepairReasonColumnName));
                    }
                }
            }
            catch (Exception exception)
            {
                // Lookup failures show the same not-found text as an unknown reason and are logged
                // for diagnosis.
                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.RepairReasonColumnName));
                Logger.Error(exception);
            }
        }
    }
}
