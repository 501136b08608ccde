/*
 * Validates an invoice number: a non-blank value is limited to 20 characters, and a blank one is
 * an error only when the repair it belongs to is obsolete. Execute handles the length case and
 * hands the blank case to CheckRequiredValidation. That method finds the repair directly by repair
 * ID or, when there is no ID, resolves the group, component and action codes to an ID. It then
 * matches that ID together with the repair reason among the work order's repairs. Both paths
 * report the same required message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Maintenance;

namespace FASTER.Business
{
    [Serializable]
    public class InvoiceNumberValidationRule : BusinessRule
    {
        public InvoiceNumberValidationRule(IPropertyInfo invoiceNumberProperty, IPropertyInfo workOrderNumberProperty, IPropertyInfo repairGroupCodeProperty, IPropertyInfo repairComponentCodeProperty, IPropertyInfo repairActionCodeProperty, IPropertyInfo repairReasonProperty, IPropertyInfo repairIDProperty, int priority)
            : base(invoiceNumberProperty)
        {
            // The indexes 0 to 6 used in Execute and CheckRequiredValidation depend on this order.
            InputProperties = new List<IPropertyInfo> { invoiceNumberProperty, workOrderNumberProperty, repairGroupCodeProperty, repairComponentCodeProperty, repairActionCodeProperty, repairReasonProperty, repairIDProperty };
            Priority = priority;
        }

        protected override void Execute(IRuleContext context)
        {
            if (context != null && context.InputPropertyValues.Count > 0)
            {
                var invoiceNumber = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);
                if (!string.IsNullOrWhiteSpace(invoiceNumber))
                {
                    // Example: a 21-character value fails with the CannotExceed message naming 20,
                    // while exactly 20 characters passes.
                    if (invoiceNumber.Length > 20)
                    {
                        context.AddErrorResult(String.Format(StringResources.CannotExceedMessage, StringResources.InvoiceNumberDisplayText, 20));
                        return;
                    }
                }
                else
                {   //invoice number empty
                    CheckRequiredValidation(context);
                }
            }
        }

        /// <summary>
        /// The repair reason must be non-blank before any lookup runs; with no reason, a blank
        /// invoice number is accepted.
        /// </summary>
        private void CheckRequiredValidation(IRuleContext context)
        {
            int workOrderNumber = Convert.ToInt32(context.InputPropertyValues[InputProperties[1]]);
            var repairReasonobj = context.InputPropertyValues[InputProperties[5]];
            string repairReason = Convert.ToString(repairReasonobj);
            // A missing repair ID converts to 0, which sends the check down the code-lookup branch
            // rather than the direct lookup.
            var repairID = Convert.ToInt32(context.InputPropertyValues[InputProperties[6]]);
            if (!string.IsNullOrWhiteSpace(repairReason))
            {
                if (repairID > 0)
                {
                    var repairInfo = RepairInfo.GetInfo(repairID);
                    // The stored reason must match the entered one, ignoring case; a repair found
                    // by ID but carrying a different reason adds no error.
                    if (repairInfo != null && repairInfo.RepairReason.Equals(repairReason, StringComparison.OrdinalIgnoreCase))
                    {
                        if (repairInfo.Status.Equals(RepairStatus.Obsolete.ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            context.AddErrorResult(string.Format(StringResources.IsRequiredMessage, StringResources.InvoiceNumberDisplayText));
                            return;
                        }
                    }
                }
                else
                {
                    var repairGroupCode = Convert.ToString(context.InputPropertyValues[InputProperties[2]]);
                    var repairComponentCode = Convert.ToString(context.InputPropertyValues[InputProperties[3]]);
                    var repairActionCode = Convert.ToString(context.InputPropertyValues[InputProperties[4]]);

                    // Only the returned ID is used and the three out values are discarded; a
                    // result of 0 or less ends the check without an error.
                    var repairGroupComponentActionID = RepairInfo.GetRepairGroupComponentActionID(repairGroupCode, repairComponentCode, repairActionCode, out int _, out bool _, out bool _ );
                    if (repairGroupComponentActionID > 0)
                    {
                        var workOrderRepairs = RepairInfoList.GetInfoList(workOrderNumber, false).ToList();
                        if (workOrderRepairs != null && workOrderRepairs.Count > 0)
                        {
                            // Takes the first repair on the work order with the same
                            // group-component-action ID and the same reason, compared
                            // case-insensitively; any later matches are not examined.
                            RepairInfo repair = workOrderRepairs.Where(item => item.RepairGroupComponentActionID.Equals(repairGroupComponentActionID) 
                                                                      && item.RepairReason.Equals(repairReason, StringComparison.OrdinalIgnoreCase))
                                                                      .FirstOrDefault();
                            if (repair != null)
                            {
                                if (repair.Status.Equals(RepairStatus.Obsolete.ToString(), StringComparison.OrdinalIgnoreCase))
                                {
                                    context.AddErrorResult(string.Format(StringResources.IsRequiredMessage, StringResources.InvoiceNumberDisplayText));
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
