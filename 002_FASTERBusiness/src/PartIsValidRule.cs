/*
 * Validates a part number within a storeroom and, for an active part, writes the part's ID into
 * the part ID property. Execute acts only when both the part number and the storeroom are
 * non-blank. It looks the part up by both values and pushes out the ID only when the status is
 * Active. A lookup exception becomes an error, with the part-get message text rewritten to say the
 * item number is not associated with the storeroom.
 */
using System;
using Csla.Core;
using Csla.Rules;
using Csla.Security;
using Csla.Serialization;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Part;
using FASTER.WebApi.Models.Common;

namespace FASTER.Business
{
    /// <summary>
    /// Ensures Part is valid
    /// </summary>
    [Serializable]
    public class PartIsValidRule : BusinessRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PartIsValidRule"/> class.
        /// </summary>
        /// <param name="partNumberProperty">The part number property.</param>
        /// <param name="storeroomProperty">The storeroom property.</param>
        /// <param name="partIDProperty">The part ID property.</param>
        /// <param name="priority"></param>
        public PartIsValidRule(IPropertyInfo partNumberProperty, IPropertyInfo storeroomProperty, IPropertyInfo partIDProperty, int priority)
            : base(partNumberProperty)
        {
            // The part ID is the output only; it is not one of the inputs.
            this.InputProperties = new System.Collections.Generic.List<IPropertyInfo>() { partNumberProperty, storeroomProperty };
            this.Priority = priority;
            // The part ID lands at AffectedProperties[1], after the part number that CSLA holds at
            // index 0.
            this.AffectedProperties.Add(partIDProperty);
            this.RuleUri.AddQueryParameter("DisplayMessage", StringResource.InvalidPartInfo);
        }

        /// <summary>
        /// Ensure the rule method has correct signature.
        /// </summary>
        /// <param name="context">Rule context parameter.</param>
        protected override void Execute(IRuleContext context)
        {
            string prop1ValueString = string.Empty;
            string prop2ValueString = string.Empty;
            if (context.InputPropertyValues.Count > 1)
            {
                prop1ValueString = Convert.ToString(context.InputPropertyValues[this.InputProperties[0]]);
                prop2ValueString = Convert.ToString(context.InputPropertyValues[this.InputProperties[1]]);
                // Both values are required. If either is blank, nothing is written and no error is
                // added.
                if (!string.IsNullOrWhiteSpace(prop1ValueString) && !string.IsNullOrWhiteSpace(prop2ValueString))
                {
                    try
                    {
                        PartInfo partInfo = PartInfo.GetInfo(prop1ValueString, prop2ValueString, true);
                        // This is an ordinal, case-sensitive comparison with the enum name
                        // "Active". A part with any other status gets neither an ID nor an error,
                        // so the part ID property keeps its previous value.
                        if (partInfo.PartStatus.Equals(PartStatus.Active.ToString()))
                        {
                            context.AddOutValue(this.AffectedProperties[1], partInfo.PartID);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the part-get resource text inside the message is swapped. For a
                        // not-found lookup, the user reads a storeroom-association message; other
                        // messages pass through unchanged.
                        context.AddErrorResult(ex.GetBaseException().Message.Replace(ExceptionResources.PartInfoGet, ExceptionResources.ItemNumberExistNotAssociatedStoreroom));
                    }
                }
            }
        }
    }
}
