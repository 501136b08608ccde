/*
 * Turns a typed repair action code into its repair action ID while the object's rules run, as a
 * CSLA business rule. The constructor makes the code the only input and adds the ID property as a
 * second affected property. Execute looks the code up, writes the ID back through AddOutValue when
 * the record is current, and otherwise attaches an error to the code property.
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
    /// Provides Repair Action Rule details.
    /// </summary>
    public class RepairActionValidRule : BusinessRule
    {
        /// <summary>
        /// Initializes an instance of the Rule.
        /// </summary>
        /// <param name="actionCodeProperty">Specifies the Action Code Property.</param>
        /// <param name="actionIDProperty">Specifies the Action ID Property.</param>
        public RepairActionValidRule(IPropertyInfo actionCodeProperty, IPropertyInfo actionIDProperty) : base(actionCodeProperty)
        {
            InputProperties = new List<IPropertyInfo> { actionCodeProperty };
            // The base constructor has already put the primary property at index 0 of
            // AffectedProperties, so this ID property sits at index 1, which is the index Execute
            // writes to.
            AffectedProperties.Add(actionIDProperty);
        }

        /// <summary>
        /// Gets the Repair Action ID value based on the given Action Code.
        /// </summary>
        /// <param name="context">Specifies the <see cref="IRuleContext"/>.</param>
        protected override void Execute(IRuleContext context)
        {
            try
            {
                // Convert.ToString turns a null value into an empty string rather than throwing.
                var actionCode = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);

                // A blank or missing code adds neither an out value nor an error, so an empty cell
                // passes this rule.
                if (!string.IsNullOrEmpty(actionCode))
                {
                    var repairActionInfo = TLRepairActionInfo.GetInfo(actionCode);
                    // A record whose ID is zero or less is handled the same as no record at all
                    // and gets the not-found error.
                    if (repairActionInfo != null && repairActionInfo.RepairActionID > 0)
                    {
                        if (!repairActionInfo.IsObsolete)
                        {
                            context.AddOutValue(AffectedProperties[1], repairActionInfo.RepairActionID);
                        }
                        else
                        {
                            context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.RepairActionColumnName));
                        }
                    }
                    else
                    {
                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.RepairActionColumnName));
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure during the lookup is shown to the user as not found, while the real
                // exception goes only to the log.
                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.RepairActionColumnName));
                Logger.Error(exception);
            }
        }
    }
}
