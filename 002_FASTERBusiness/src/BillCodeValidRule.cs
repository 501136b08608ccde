/*
 * Checks that a bill code exists in the bill code lookup and is not obsolete, placing every error
 * on the bill code property. An empty code is skipped, and a null result or an ID of zero or less
 * counts as not found. Lookup exceptions are logged and reported as not found.
 */
using System;
using Csla.Rules;
using Csla.Core;
using FASTER.Application.Common;

namespace FASTER.Business
{
    public class BillCodeValidRule : BusinessRule
    {
     

        public BillCodeValidRule(IPropertyInfo billCodeProperty) : base(billCodeProperty)
        {
            InputProperties = new System.Collections.Generic.List<IPropertyInfo> { billCodeProperty };
        }

        protected override void Execute(IRuleContext context)
        {

            try
            {
                string billcode = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);

                if (!string.IsNullOrEmpty(billcode))
                {
                    FASTER.Application.TableLookup.TLBillCode billCodeInfo = FASTER.Application.TableLookup.TLBillCode.Get(billcode);

                    if (billCodeInfo != null)
                    {
                        // An existing code passes silently unless it is marked obsolete.
                        if (billCodeInfo.BillCodeID > 0)
                        {
                            if (billCodeInfo.IsObsolete)
                            {
                                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.BillCodeColumnName));
                            }
                        }
                        else
                        {
                            context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.BillCodeColumnName));
                        }
                    }
                    else
                    {
                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.BillCodeColumnName));
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are swallowed after logging, so callers see only the not-found error.
                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.BillCodeColumnName));
                Logger.Error(ex);
            }
        }
    }
}
