/*
 * Looks up a part by part number and storeroom and writes the part's unit of issue into the unit
 * ID property. The lookup runs only when both values are non-blank. A failed lookup becomes an
 * error result taken from the base exception's message, with any " [{0}]" placeholder removed.
 */
using System;
using Csla.Core;
using Csla.Rules;
using Csla.Security;
using Csla.Serialization;
using FASTER.BusinessInfo.Part;
using FASTER.WebApi.Models.Common;

namespace FASTER.Business
{
    /// <summary>
    /// Unit is valid rule
    /// </summary>
    [Serializable]
    public class UnitIDIsValidRule : BusinessRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitIDIsValidRule"/> class.
        /// </summary>
        /// <param name="partNumberProperty">The part number property.</param>
        /// <param name="storeroomProperty">The storeroom property.</param>
        /// <param name="unitIDProperty">The unitID property.</param>
        /// <param name="priority"></param>
        public UnitIDIsValidRule(IPropertyInfo partNumberProperty, IPropertyInfo storeroomProperty, IPropertyInfo unitIDProperty, int priority)
            : base(unitIDProperty)
        {
            // The rule's primary property is the unit ID, but the values it reads are the part
            // number and the storeroom.
            this.InputProperties = new System.Collections.Generic.List<IPropertyInfo>() { partNumberProperty, storeroomProperty };
            this.Priority = priority;
            // The base constructor already placed the unit ID at AffectedProperties[0]; adding it
            // again also puts it at index 1, the slot that Execute writes to.
            this.AffectedProperties.Add(unitIDProperty);
            this.RuleUri.AddQueryParameter("DisplayMessage", StringResource.InvalidUnitInfo);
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
                // A blank part number or storeroom leaves the unit ID untouched and adds no error.
                if (!string.IsNullOrWhiteSpace(prop1ValueString) && !string.IsNullOrWhiteSpace(prop2ValueString))
                {
                    try
                    {
                        PartInfo partInfo = PartInfo.GetInfo(prop1ValueString, prop2ValueString, true);
                        // The unit of issue is written whatever the part's status is, with no
                        // Active check.
                        context.AddOutValue(this.AffectedProperties[1], partInfo.UnitOfIssue);
                    }
                    catch (Exception ex)
                    {
                        context.AddErrorResult(ex.GetBaseException().Message.Replace(" [{0}]", ""));
                    }
                }
            }
        }
    }
}
