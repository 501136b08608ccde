/*
 * Passes a document ID, with the fixed "sublet" argument, to the asset status validation and
 * records any message it returns as an error on the primary property. An empty or whitespace
 * result means the check passed, and exceptions are not caught here.
 */
using System;
using System.Collections.Generic;
using Csla.Rules;
using FASTER.Application.Common;
using Csla.Core;
using FASTER.BusinessInfo.Asset;

namespace FASTER.Business
{
    [Serializable]
    public class AssetStatusIsValidRule : BusinessRule
    {
        public AssetStatusIsValidRule(IPropertyInfo workOrderNumberProperty, int priority)
            : base(workOrderNumberProperty)
        {
            InputProperties = new List<IPropertyInfo> { workOrderNumberProperty };
            Priority = priority;
        }

        protected override void Execute(IRuleContext context)
        {
            if (context != null)
            {
                if (context.InputPropertyValues.Count > 0)
                {
                    // The value is read as an integer ID; a null input converts to 0 and is still
                    // passed on.
                    int DocumentID = Convert.ToInt32(context.InputPropertyValues[InputProperties[0]]);
                    string ErrorMessage = AssetInfo.ValidateAssetStatus(null, DocumentID, false, "sublet");

                    if (!string.IsNullOrWhiteSpace(ErrorMessage))
                    {
                        context.AddErrorResult(ErrorMessage);
                    }
                }
            }
        }
    }
}
