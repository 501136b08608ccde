/*
 * Checks that a chosen tax code ID matches the tax code of either the vendor or the shipping
 * location. All three IDs are read as integers, and the check runs only when every one is
 * positive. A mismatch with both sources adds an invalid-tax-code error, and lookup exceptions
 * become error results with any " [{0}]" placeholder removed.
 */
using System;
using Csla.Core;
using Csla.Rules;
using Csla.Security;
using Csla.Serialization;
using FASTER.BusinessInfo.Part;
using FASTER.BusinessInfo.Vendor;
using FASTER.WebApi.Models.Common;

namespace FASTER.Business
{
    /// <summary>
    /// Tax Code validation rule
    /// </summary>
    [Serializable]
    public class TaxCodeIDIsValid : BusinessRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TaxCodeIDIsValid" /> class.
        /// </summary>
        /// <param name="shippingLocationIDProperty">The shipping location ID property.</param>
        /// <param name="vendorIDProperty">The shipping vendor ID property.</param>
        /// <param name="taxCodeIDProperty">The tax code ID property.</param>
        /// <param name="priority"></param>
        public TaxCodeIDIsValid(IPropertyInfo shippingLocationIDProperty, IPropertyInfo vendorIDProperty, IPropertyInfo taxCodeIDProperty, int priority)
            : base(shippingLocationIDProperty)
        {
            // The tax code ID is read as an input and is never written. With no affected
            // properties added, the rule only reports errors.
            this.InputProperties = new System.Collections.Generic.List<IPropertyInfo>() { shippingLocationIDProperty, vendorIDProperty, taxCodeIDProperty };
            this.Priority = priority;
            // This attaches the invalid-tax-code display text to the rule URI as its
            // DisplayMessage query parameter.
            this.RuleUri.AddQueryParameter("DisplayMessage", StringResource.InvalidTaxCodeInfo);
        }

        /// <summary>
        /// Ensure the rule method has correct signature.
        /// </summary>
        /// <param name="context">Rule context parameter.</param>
        protected override void Execute(IRuleContext context)
        {
            int prop1ValueInt = 0;
            int prop2ValueInt = 0;
            int prop3ValueInt = 0;
            if (context.InputPropertyValues.Count > 1)
            {
                // Convert.ToInt32 maps a null value to 0, which the positivity check below treats
                // as "not chosen yet".
                prop1ValueInt = Convert.ToInt32(context.InputPropertyValues[this.InputProperties[0]]);
                prop2ValueInt = Convert.ToInt32(context.InputPropertyValues[this.InputProperties[1]]);
                prop3ValueInt = Convert.ToInt32(context.InputPropertyValues[this.InputProperties[2]]);
                // If any ID is 0 or negative, the rule exits without an error.
                if (prop1ValueInt > 0 && prop2ValueInt > 0 && prop3ValueInt > 0)
                {
                    try
                    {
                        int? vendorTaxCodeId = VendorInfo.GetInfo(prop2ValueInt).TaxCodeID;
                        int? shippingLocationTaxCodeId = Application.TableLookup.TLShippingLocationInfo.GetInfo(prop1ValueInt).TaxCodeID;
                        // Comparing an int with a null int? yields "not equal", so a missing tax
                        // code on one side counts as a mismatch. For example, tax code 7 with
                        // vendor code null and location code 7 passes, while vendor 5 and location
                        // 9 fail.
                        if (prop3ValueInt != vendorTaxCodeId && prop3ValueInt != shippingLocationTaxCodeId)
                        {
                            context.AddErrorResult(StringResource.InvalidTaxCode);
                        }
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
