//===============================================================================
// FASTER.Business
//===============================================================================
// WorkOrderValidRule.cs
//===============================================================================
using System;
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Business.Maintenance;


namespace FASTER.Business
{
    /// <summary>
    /// Validates a work order document ID and, when the work order is usable, copies its AssetID,
    /// InDate and OutDate into three other properties.
    /// </summary>
    public class WorkOrderValidRule : BusinessRule
    {
        /// <summary>
        /// When true, a work order whose status matches the closed status text, ignoring case, is
        /// rejected.
        /// </summary>
        public bool IncludeClosedStatusCheck { get; set; }

        public WorkOrderValidRule(IPropertyInfo workOrderProperty, IPropertyInfo assetIDProperty, 
            IPropertyInfo workOrderInDateProperty, IPropertyInfo workOrderOutDateProperty, bool includeClosedStatusCheck)
            : base(workOrderProperty)
        {
            IncludeClosedStatusCheck = includeClosedStatusCheck;
            InputProperties = new System.Collections.Generic.List<IPropertyInfo> { workOrderProperty };
            // The primary property sits at AffectedProperties index 0, so these three become
            // indexes 1 to 3 in the order used by the out values.
            AffectedProperties.Add(assetIDProperty);
            AffectedProperties.Add(workOrderInDateProperty);
            AffectedProperties.Add(workOrderOutDateProperty);
        }

        protected override void Execute(IRuleContext context)
        {
            try
            {
                // This is a direct cast: a null or non-int value throws, and the catch reports it
                // as not found.
                int documentID = (int)context.InputPropertyValues[InputProperties[0]];

                // IDs of 0 or less add no error and write no out values.
                if (documentID > 0)
                {
                    WorkOrder workOrder = WorkOrder.GetWorkOrder(documentID, true);

                    // check if found
                    if (workOrder != null && workOrder.DocumentID > 0)
                    {
                        // check if closed
                        if (IncludeClosedStatusCheck && workOrder.Status.Equals(StringResources.WorkOrderClosedStatus.ToString(), StringComparison.OrdinalIgnoreCase))
                            context.AddErrorResult(InputProperties[0], ImportStringResources.WorkOrderCloseStatusMessage);
                        // check if obsolete
                        else if (workOrder.IsObsolete)
                            context.AddErrorResult(InputProperties[0], String.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.WorkOrderColumnName));
                        else
                        {
                            // Reached only when no closed or obsolete error was added. The checks
                            // form one else-if chain, so at most one error is reported, and out
                            // values are written only for a valid work order.
                            context.AddOutValue(AffectedProperties[1], workOrder.AssetID);
                            context.AddOutValue(AffectedProperties[2], workOrder.InDate);
                            context.AddOutValue(AffectedProperties[3], workOrder.OutDate);
                        }
                    }
                    else
                        context.AddErrorResult(InputProperties[0], String.Format(ImportStringResources.NotFoundMessage, ImportStringResources.WorkOrderColumnName));
                }
            }
            catch (Exception ex)
            {
                // Lookup failures are logged and shown as not found.
                context.AddErrorResult(InputProperties[0], String.Format(ImportStringResources.NotFoundMessage, ImportStringResources.WorkOrderColumnName));
                Logger.Error(ex);
            }
        }
    }
}
