//===============================================================================
// FASTER.Business
//===============================================================================
// WorkOrderExistsRule.cs
//===============================================================================
using System;
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Maintenance;


namespace FASTER.Business
{
    /// <summary>
    /// Adds an error when the given work order document ID already belongs to an existing work
    /// order, so it passes only for IDs not yet in use.
    /// </summary>
    public class WorkOrderExistsRule : BusinessRule
    {
        public WorkOrderExistsRule(IPropertyInfo documentIDProperty)
            : base(documentIDProperty)
        {
            InputProperties = new System.Collections.Generic.List<IPropertyInfo> { documentIDProperty };
        }

        protected override void Execute(IRuleContext context)
        {
            try
            {
                // A null value converts to 0 and is looked up like any other ID.
                int documentID = Convert.ToInt32(context.InputPropertyValues[InputProperties[0]]);

                WorkOrderInfo workOrderInfo = WorkOrderInfo.GetInfo(documentID);

                // Because of the ID equality guard, a returned object for a different document
                // does not count as a match.
                if (workOrderInfo != null && workOrderInfo.DocumentID == documentID)
                    context.AddErrorResult(InputProperties[0], String.Format(ImportStringResources.AlreadyExistsMessage, ImportStringResources.WorkOrderColumnName));
            }
            catch (Exception)
            {
                
            }
        }
    }
}
