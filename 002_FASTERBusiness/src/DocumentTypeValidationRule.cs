/*
 * Checks that a document type text maps to an adjustment document entry, and otherwise adds an
 * invalid-type error to the primary property. A blank type or a null context is skipped.
 */
using System;
using System.Collections.Generic;
using Csla.Rules;
using Csla.Core;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;

namespace FASTER.Business
{
    [Serializable]
    class DocumentTypeValidationRule : BusinessRule
    {
        public DocumentTypeValidationRule(IPropertyInfo documentTypeProperty, int priority)
            : base(documentTypeProperty)
        {
            InputProperties = new List<IPropertyInfo> { documentTypeProperty };
            Priority = priority;
        }

        protected override void Execute(IRuleContext context)
        {
            if (context != null)
            {
                if (context.InputPropertyValues.Count > 0)
                {
                    string documentType = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);

                    if (!string.IsNullOrWhiteSpace(documentType))
                    {
                        try
                        {
                            IXLATOAdjustmentDocumentInfo ixlaToAdjustmentDocumentInfo = IXLATOAdjustmentDocumentInfo.GetInfo(documentType);
                            // Only an ID of exactly 0 marks the type invalid; any other value
                            // passes.
                            if (ixlaToAdjustmentDocumentInfo.AdjustmentDocumentID == 0)
                            {
                                context.AddErrorResult(string.Format(StringResources.DocumentTypeInvalidMessage));
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception from the lookup is logged and reported as the same
                            // invalid-type error.
                            Logger.Error(ex);
                            context.AddErrorResult(string.Format(StringResources.DocumentTypeInvalidMessage));
                        }
                    }
                }
            }
        }
    }
}
