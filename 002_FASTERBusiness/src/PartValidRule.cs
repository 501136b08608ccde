/*
 * Converts an imported part number and storeroom into a part ID and accepts only parts whose
 * status is ACTIVE. Any other status adds a not-active error to the part number property. Both
 * inputs must be non-blank, or the rule does nothing.
 */
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Part;
using System;
using System.Collections.Generic;

namespace FASTER.Business
{
    /// <summary>
    /// Business Rule to convert PartNumber to PartID for ACTIVE parts
    /// </summary>
    [Serializable]
    public class PartValidRule : BusinessRule
    {
        #region Ctor
        public PartValidRule(IPropertyInfo partNumberProperty, IPropertyInfo storeroomProperty, IPropertyInfo partIDProperty) : base(partNumberProperty)
        {
            InputProperties = new List<IPropertyInfo> { partNumberProperty, storeroomProperty };
            // The part ID property follows the primary part number property, so Execute writes it
            // through AffectedProperties index 1.
            AffectedProperties.Add(partIDProperty);
        }
        #endregion

        #region Rule
        protected override void Execute(IRuleContext context)
        {
            String partNumber = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);
            String storeroom = Convert.ToString(context.InputPropertyValues[InputProperties[1]]);

            if (!string.IsNullOrWhiteSpace(partNumber) && !string.IsNullOrWhiteSpace(storeroom))
            {
                try
                {
                    PartInfo partInfo = PartInfo.GetInfo(partNumber, storeroom, true);

                    // This is a case-sensitive comparison with the enum name, so a status stored
                    // as "Active" would not match "ACTIVE".
                    if (partInfo.PartStatus.Equals(PartStatus.ACTIVE.ToString()))
                    {
                        context.AddOutValue(AffectedProperties[1], partInfo.PartID);
                    }
                    else
                    {
                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotActiveMessage, ImportStringResources.PartColumnName));
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including a null part from the lookup, is logged and reported
                    // as a not-found part number.
                    context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.PartNumberColumnName));
                    Logger.Error(ex);
                }
            }
        }
        #endregion
    }
}
