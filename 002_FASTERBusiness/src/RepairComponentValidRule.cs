/*
 * Resolves a repair component code to its repair component ID as a CSLA business rule. The
 * constructor sets the code as the single input and registers the ID property as the output.
 * Execute looks the code up, writes the ID through AddOutValue if the component is current, and
 * otherwise puts an obsolete or not-found error on the code property.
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
    /// Provides Repair Component Rule details.
    /// </summary>
    public class RepairComponentValidRule : BusinessRule
    {
        /// <summary>
        /// Initializes an instance of the Rule.
        /// </summary>
        /// <param name="componentCodeProperty">Specifies the Component Code Property.</param>
        /// <param name="componentIDProperty">Specifies the Component ID Property.</param>
        public RepairComponentValidRule(IPropertyInfo componentCodeProperty, IPropertyInfo componentIDProperty) : base(componentCodeProperty)
        {
            InputProperties = new List<IPropertyInfo> { componentCodeProperty };
            // The primary property passed to the base constructor already occupies index 0 of
            // AffectedProperties, so this ID property becomes index 1, matching the
            // AffectedProperties[1] used in Execute.
            AffectedProperties.Add(componentIDProperty);
        }

        /// <summary>
        /// Gets the Repair Component ID value based on the given Repair Component code.
        /// </summary>
        /// <param name="context">Specifies the <see cref="IRuleContext"/>.</param>
        protected override void Execute(IRuleContext context)
        {
            try
            {
                var componentCode = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);

                // Because Convert.ToString maps null to an empty string, a missing code takes this
                // skip path too, and the rule then reports nothing.
                if (!string.IsNullOrEmpty(componentCode))
                {
                    var componentInfo = TLRepairComponentInfo.GetInfo(componentCode);
                    // Both a missing record and one with an ID of zero or less lead to the
                    // not-found branch.
                    if (componentInfo != null && componentInfo.RepairComponentID > 0)
                    {
                        // An obsolete component still exists, so it gets the obsolete message
                        // instead of not found and no ID is written.
                        if (!componentInfo.IsObsolete)
                        {
                            context.AddOutValue(AffectedProperties[1], componentInfo.RepairComponentID);
                        }
                        else
                        {
                            context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.RepairComponentColumnName));
                        }
                    }
                    else
                    {
                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.RepairComponentColumnName));
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors thrown by the lookup are turned into the same not-found message the user
                // sees for an unknown code, and the exception is logged.
                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.RepairComponentColumnName));
                Logger.Error(exception);
            }
        }
    }
}
