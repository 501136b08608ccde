/*
 * Validates a purchase order number for a given vendor and, when found, writes the purchase
 * order's ID into the purchase order ID property. The lookup runs only for a non-blank number of
 * at most 15 characters and a positive vendor ID. Lookup exceptions become error results with any
 * " [{0}]" placeholder removed from the base exception's message.
 */
using System;
using Csla.Core;
using Csla.Rules;
using Csla.Security;
using Csla.Serialization;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Vendor;

namespace FASTER.Business
{
    /// <summary>
    /// Validates vendor purchase order
    /// </summary>
    [Serializable]
    public class VendorPurchaseOrderIsValidRule : BusinessRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VendorPurchaseOrderIsValidRule"/> class.
        /// </summary>
        /// <param name="purchaseOrderProperty">The purchase order property.</param>
        /// <param name="vendorIDProperty">The vendor ID property.</param>
        /// <param name="purchaseOrderIDProperty">The purchase order ID property.</param>
        /// <param name="priority"></param>
        public VendorPurchaseOrderIsValidRule(IPropertyInfo purchaseOrderProperty, IPropertyInfo vendorIDProperty, IPropertyInfo purchaseOrderIDProperty, int priority)
            : base(vendorIDProperty)
        {
            // The primary property is the vendor ID, so a vendor change triggers the rule. The
            // purchase order number is input 0.
            this.InputProperties = new System.Collections.Generic.List<IPropertyInfo>() { purchaseOrderProperty, vendorIDProperty };
            this.Priority = priority;
            // The purchase order ID lands at AffectedProperties[1], after the vendor ID that CSLA
            // holds at index 0.
            this.AffectedProperties.Add(purchaseOrderIDProperty);
            // The vendor purchase-order-get resource text is used as this rule's DisplayMessage.
            this.RuleUri.AddQueryParameter("DisplayMessage", ExceptionResources.VendorPurchaseOrderInfoGet);
        }

        /// <summary>
        /// Ensure the rule method has correct signature.
        /// </summary>
        /// <param name="context">Rule context parameter.</param>
        protected override void Execute(IRuleContext context)
        {
            string prop1ValueString = string.Empty;
            int prop2ValueInt = 0;
            if (context.InputPropertyValues.Count > 1)
            {
                prop1ValueString = Convert.ToString(context.InputPropertyValues[this.InputProperties[0]]);
                // A null vendor ID converts to 0 and fails the positivity check below.
                prop2ValueInt = Convert.ToInt32(context.InputPropertyValues[this.InputProperties[1]]);
                // Failing any condition skips the lookup silently. For example, a 16-character
                // number adds no error and leaves the purchase order ID unchanged.
                if (!string.IsNullOrWhiteSpace(prop1ValueString) && prop1ValueString.Length <= 15 && prop2ValueInt > 0)
                {
                    try
                    {
                        // The lookup is keyed by both the number and the vendor, so the same
                        // number under another vendor is not matched.
                        VendorPurchaseOrderInfo vendorPurchaseOrderInfo = VendorPurchaseOrderInfo.GetInfo(prop1ValueString, prop2ValueInt);
                        context.AddOutValue(this.AffectedProperties[1], vendorPurchaseOrderInfo.PurchaseOrderID);
                    }
                    catch (Exception ex)
                    {
                        context.AddErrorResult(ex.GetBaseException().Message.Replace(" [{0}]", ""));
                    }
                }
            }
        }
    }
}
