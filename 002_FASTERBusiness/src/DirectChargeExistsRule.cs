/*
 * Rejects an imported document ID that already belongs to an existing direct charge by adding an
 * already-exists error to that property; it writes no value.
 */
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Maintenance;
using System;
using System.Collections.Generic;

namespace FASTER.Business
{
    public class DirectChargeExistsRule : BusinessRule
    {
        #region Ctor
        public DirectChargeExistsRule(IPropertyInfo documentIDProperty) : base(documentIDProperty)
        {
            InputProperties = new List<IPropertyInfo> { documentIDProperty };
        }
        #endregion

        protected override void Execute(IRuleContext context)
        {
            try
            {
                // Convert.ToInt32 turns a null value into 0, and that value is still looked up.
                Int32 documentID = Convert.ToInt32(context.InputPropertyValues[InputProperties[0]]);

                DirectChargeInfo info = DirectChargeInfo.GetInfo(documentID, false);
                // A match counts only when the returned document ID equals the input. Any
                // exception from the conversion or the lookup is swallowed, so the value then
                // passes.
                if (info != null && info.DocumentID == documentID)
                {
                    context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.AlreadyExistsMessage, ImportStringResources.DirectChargeColumnName));
                }
            }
            catch (Exception)
            {
            }
        }
    }    
}
