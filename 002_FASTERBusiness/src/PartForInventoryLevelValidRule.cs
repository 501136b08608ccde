/*
 * Converts an imported part number and storeroom into a part ID for inventory levels and accepts
 * any part whose status is anything other than OBSOLETE. Both values must be non-blank for the
 * rule to run; otherwise it adds no error and writes nothing. An obsolete part adds an error to
 * the part number property instead of yielding an ID.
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
    /// Business Rule to convert PartNumber to PartID for inventory levels
    /// </summary>
    [Serializable]
    public class PartForInventoryLevelValidRule : BusinessRule
    {
        #region Ctor
        public PartForInventoryLevelValidRule(IPropertyInfo partNumberProperty, IPropertyInfo storeroomProperty, IPropertyInfo partIDProperty) : base(partNumberProperty)
        {
            InputProperties = new List<IPropertyInfo> { partNumberProperty, storeroomProperty };
            AffectedProperties.Add(partIDProperty);
        }
        #endregion

        #region Rule
        protected override void Execute(IRuleContext context)
        {
            // Convert.ToString returns an empty string for null, which the blank test below treats
            // as missing.
            String partNumber = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);
            String storeroom = Convert.ToString(context.InputPropertyValues[InputProperties[1]]);

            if (!string.IsNullOrWhiteSpace(partNumber) && !string.IsNullOrWhiteSpace(storeroom))
            {
                try
                {
                    PartInfo partInfo = PartInfo.GetInfo(partNumber, storeroom, true);

                    // The status text is compared case-sensitively with the enum name.
                    if (!partInfo.PartStatus.Equals(PartStatus.OBSOLETE.ToString()))
                    {
                        context.AddOutValue(AffectedProperties[1], partInfo.PartID);
                    }
                    else
                    {
                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.ItemColumnName));
                    }
                }
                catch (Exception ex)
                {
                    // A lookup failure, including a null part, is logged and shown as a not-found
                    // item number; the obsolete error above uses the item column name instead.
                    context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.ItemNumberColumnName));
                    Logger.Error(ex);
                }
            }
        }
        #endregion
    }
}
