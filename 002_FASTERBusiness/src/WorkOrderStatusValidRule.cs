//===============================================================================
// FASTER.Business
//===============================================================================
// WorkOrderStatusValidRule.cs
//===============================================================================
using System;
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;


namespace FASTER.Business
{
    /// <summary>
    /// Checks that a work order status code names a known status that is not obsolete. It adds a
    /// not-found or obsolete error on the status property.
    /// </summary>
    public class WorkOrderStatusValidRule : BusinessRule
    {
        /// <summary>
        /// The status property is both the rule's primary property and its only input.
        /// </summary>
        public WorkOrderStatusValidRule(IPropertyInfo statusProperty)
            : base(statusProperty)
        {
            InputProperties = new System.Collections.Generic.List<IPropertyInfo> { statusProperty };
        }

        protected override void Execute(IRuleContext context)
        {
            try
            {
                string statusCode = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);

                // An empty or null code adds no error.
                if (!string.IsNullOrEmpty(statusCode))
                {
                    // A missing status, or one with an ID of 0 or less, counts as not found; a
                    // found status is rejected only when it is flagged obsolete.
                    TLWorkOrderStatus status = TLWorkOrderStatus.Get(statusCode);

                    // check if found
                    if (status != null && status.WorkOrderStatusID > 0)
                    {
                        // check if obsolete
                        if (status.IsObsolete)
                            context.AddErrorResult(InputProperties[0], String.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.WorkOrderStatusColumnName));
                    }
                    else
                        context.AddErrorResult(InputProperties[0], String.Format(ImportStringResources.NotFoundMessage, ImportStringResources.WorkOrderStatusColumnName));
                }
            }
            catch (Exception ex)
            {
                // A failure during the lookup is logged and reported the same way as an unknown
                // code.
                context.AddErrorResult(InputProperties[0], String.Format(ImportStringResources.NotFoundMessage, ImportStringResources.WorkOrderStatusColumnName));
                Logger.Error(ex);
            }
        }
    }
}
