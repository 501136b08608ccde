/*
 * Looks up an imported purchase order by number and vendor, then reports whether it already exists
 * and whether its stored details differ from the imported ones. The rule writes three values: an
 * exists flag, a needs-change flag and the purchase order ID. Errors are attached only to the
 * vendor ID property, which is the primary property.
 */
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Vendor;
using System;
using System.Collections.Generic;

namespace FASTER.Business
{
    public class PurchaseOrderNumberExistsRule : BusinessRule
    {
        #region Ctor
        public PurchaseOrderNumberExistsRule(IPropertyInfo vendorIDProperty, IPropertyInfo purchaseOrderNumberProperty, IPropertyInfo effectiveStartDateProperty,
            IPropertyInfo effectiveEndDateProperty, IPropertyInfo descriptionProperty, IPropertyInfo isPurchaseOrderNumberExistProperty, IPropertyInfo isNeedToChangeDateProperty, IPropertyInfo purchaseOrderIDProperty) : base(vendorIDProperty)
        {
            // The input order fixes the indexes Execute reads: vendor, number, start date, end
            // date, description.
            InputProperties = new List<IPropertyInfo> { vendorIDProperty, purchaseOrderNumberProperty, effectiveStartDateProperty, effectiveEndDateProperty, descriptionProperty };
            AffectedProperties.Add(isPurchaseOrderNumberExistProperty);
            AffectedProperties.Add(isNeedToChangeDateProperty);
            // With the vendor ID primary at index 0, these land at indexes 1, 2 and 3: the exists
            // flag, the needs-change flag and the purchase order ID.
            AffectedProperties.Add(purchaseOrderIDProperty);
        }
        #endregion

        protected override void Execute(IRuleContext context)
        {
            try
            {
                int vendorID = Convert.ToInt32(context.InputPropertyValues[InputProperties[0]]);
                string purchaseOrderNumber = Convert.ToString(context.InputPropertyValues[InputProperties[1]]);
                DateTime effectiveStartDate = (DateTime)context.InputPropertyValues[InputProperties[2]];
                DateTime effectiveEndDate = (DateTime)context.InputPropertyValues[InputProperties[3]];
                string purchaseOrderDesc = Convert.ToString(context.InputPropertyValues[InputProperties[4]]);
                // All four key values must be set; otherwise nothing is checked or written, and
                // the flags keep their earlier values.
                if (vendorID > 0 && !string.IsNullOrEmpty(purchaseOrderNumber) && effectiveStartDate != DateTime.MinValue && effectiveEndDate != DateTime.MinValue)
                {
                    // An inverted date range adds an error but does not stop the lookup, so the
                    // flags can still be written.
                    if (effectiveStartDate > effectiveEndDate)
                    {
                        context.AddErrorResult(InputProperties[0], ImportStringResources.PoDateValidationMessage);
                    }
                    VendorPurchaseOrderInfo purchaseOrderInfo = VendorPurchaseOrderInfo.GetInfo(purchaseOrderNumber, vendorID);                   
                    // A null result or an ID of zero or less writes nothing here.
                    if (purchaseOrderInfo != null && purchaseOrderInfo.PurchaseOrderID > 0)
                    {
                        context.AddOutValue(AffectedProperties[1], true);
                        context.AddOutValue(AffectedProperties[3], purchaseOrderInfo.PurchaseOrderID);
                        // Any difference in the description text (case-sensitive) or in either
                        // date, down to the time of day, flags the order as needing change. For
                        // example, matching dates with a new description yields true.
                        if (purchaseOrderInfo.PurchaseOrderDesc != purchaseOrderDesc || purchaseOrderInfo.StartDate != effectiveStartDate || purchaseOrderInfo.ExpirationDate != effectiveEndDate)
                        {
                            context.AddOutValue(AffectedProperties[2], true);
                        }
                        else
                        {
                            context.AddOutValue(AffectedProperties[2], false);
                        }
                    }
                }
            }
            catch
            {
                // An order not found throws here; it is marked as not existing, the values of an
                // earlier match are cleared, and no error is reported.
                context.AddOutValue(AffectedProperties[1], false);
                context.AddOutValue(AffectedProperties[2], false);
                context.AddOutValue(AffectedProperties[3], 0);
            }
        }
    }    
}
