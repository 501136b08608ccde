/*
 * Checks that a document number refers to an existing, non-obsolete work order or direct charge,
 * depending on the document type text. The type must be exactly "Work Order" or "Direct Charge",
 * compared case-sensitively; any other type, including a blank one, is not checked. Errors are
 * added to the primary property. Lookup exceptions are logged and reported with the does-not-exist
 * message for that document kind.
 */
using System;
using System.Collections.Generic;
using Csla.Rules;
using Csla.Core;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Maintenance;

namespace FASTER.Business
{
    [Serializable]
    class DocumentNumberIsValidRule : BusinessRule
    {
        public DocumentNumberIsValidRule(IPropertyInfo documentNumberProperty, IPropertyInfo documenttTypeProperty, int priority)
            : base(documentNumberProperty)
        {
            InputProperties = new List<IPropertyInfo> { documentNumberProperty, documenttTypeProperty };
            Priority = priority;
        }

        protected override void Execute(IRuleContext context)
        {
            if (context != null)
            {
                if (context.InputPropertyValues.Count > 0)
                {
                    // The number is read as an integer; a null input converts to 0 and is still
                    // looked up.
                    int documentNumber = Convert.ToInt32(context.InputPropertyValues[InputProperties[0]]);
                    string documentType = Convert.ToString(context.InputPropertyValues[InputProperties[1]]);

                    // String equality here is ordinal and case-sensitive, so "work order" matches
                    // neither branch and passes unchecked.
                    if (!string.IsNullOrWhiteSpace(documentType) && documentType.Equals("Work Order"))
                    {
                        try
                        {
                            WorkOrderInfo workOrderInfo = WorkOrderInfo.GetInfo(documentNumber);
                            // A null result counts as missing; an existing work order passes
                            // unless it is obsolete.
                            if (workOrderInfo != null)
                            {
                                if (workOrderInfo.IsObsolete)
                                {
                                    context.AddErrorResult(string.Format(StringResources.IsObsoleteMessage, StringResources.WorkOrderNumberDisplayText));
                                }
                            }
                            else
                            {
                                context.AddErrorResult(string.Format(StringResources.DoesNotExistMessage, StringResources.WorkOrderNumberDisplayText));
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex);
                            context.AddErrorResult(string.Format(StringResources.DoesNotExistMessage, StringResources.WorkOrderNumberDisplayText));
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(documentType) && documentType.Equals("Direct Charge"))
                    {
                        try
                        {
                            DirectChargeInfo directChargeInfo = DirectChargeInfo.GetInfo(documentNumber, true);
                            // This branch follows the work order pattern but uses the direct
                            // charge lookup and display text.
                            if (directChargeInfo != null)
                            {
                                if (directChargeInfo.IsObsolete)
                                {
                                    context.AddErrorResult(string.Format(StringResources.IsObsoleteMessage, StringResources.DirectChargeNumberDisplayText));
                                }
                            }
                            else
                            {
                                context.AddErrorResult(string.Format(StringResources.DoesNotExistMessage, StringResources.DirectChargeNumberDisplayText));
                            }
                        }
                        catch (Exception ex)
                        {
                            // Lookup exceptions are not rethrown; after logging they become the
                            // does-not-exist error.
                            Logger.Error(ex);
                            context.AddErrorResult(string.Format(StringResources.DoesNotExistMessage, StringResources.DirectChargeNumberDisplayText));
                        }
                    }
                }
            }
        }
    }
}
