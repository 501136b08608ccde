/*
 * Requires an invoice number when the repair status marks the repair as complete. The error goes
 * on the invoice number property, which is also the primary property.
 */
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FASTER.Business
{
    public class InvoiceNumberValidRule : BusinessRule
    {
        #region Ctor
        public InvoiceNumberValidRule(IPropertyInfo RepairStatusProperty, IPropertyInfo invoiceNumberProperty) : base(invoiceNumberProperty)
        {
            InputProperties = new List<IPropertyInfo> { RepairStatusProperty, invoiceNumberProperty };
        }
        #endregion

        protected override void Execute(IRuleContext context)
        {
            try
            {
                string status = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);
                string invoiceNumber = Convert.ToString(context.InputPropertyValues[InputProperties[1]]);
                // The test is a lowercase substring match, so "Complete" and "COMPLETED" both
                // require an invoice, while an empty status never does.
                if (!string.IsNullOrEmpty(status) && status.ToLower().Contains("complete") && string.IsNullOrEmpty(invoiceNumber))
                {
                    context.AddErrorResult(InputProperties[1], ImportStringResources.InvoiceRequireForCompleteRepairToAddSubletMessage);
                }
            }
            catch (Exception ex)
            {
                // Failures are reported with the innermost exception's message rather than a fixed
                // text.
                context.AddErrorResult(InputProperties[1], ex.GetBaseException().Message);
                Logger.Error(ex);
            }
        }
    }    
}
