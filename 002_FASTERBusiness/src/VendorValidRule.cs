//===============================================================================
// FASTER.Business
//===============================================================================
// VendorValidRule.cs
//===============================================================================
using System;
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Vendor;


namespace FASTER.Business
{
    /// <summary>
    /// Validates a vendor given by code and name and, when the vendor is valid, writes its VendorID
    /// into a third property. It can also require the vendor's category to contain a given value.
    /// </summary>
    public class VendorValidRule : BusinessRule
    {
        /// <summary>
        /// The text searched for within the vendor's category; it is used only when
        /// VendorCategoryCheck is true.
        /// </summary>
        public string VendorCategory { get; set; }
        public bool VendorCategoryCheck { get; set; }

        public VendorValidRule(IPropertyInfo vendorCodeProperty, IPropertyInfo vendorNameProperty, IPropertyInfo vendorIDProperty, bool vendorCategoryCheck, string vendorCategory)
            : base(vendorCodeProperty)
        {
            VendorCategoryCheck = vendorCategoryCheck;
            VendorCategory = vendorCategory;
            // Only code and name are inputs; the ID property is an output.
            InputProperties = new System.Collections.Generic.List<IPropertyInfo> { vendorCodeProperty, vendorNameProperty };
            // CSLA places the primary property first in AffectedProperties, so vendorIDProperty is
            // index 1, the one Execute writes.
            AffectedProperties.Add(vendorIDProperty);
        }

        protected override void Execute(IRuleContext context)
        {
            try
            {
                string vendorCode = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);
                string vendorName = Convert.ToString(context.InputPropertyValues[InputProperties[1]]);

                // When either code or name is empty the rule adds nothing, and no ID is written.
                if (!string.IsNullOrEmpty(vendorCode) && !string.IsNullOrEmpty(vendorName))
                {
                    VendorInfo vendor = VendorInfo.GetInfo(vendorCode, vendorName);

                    // check if found
                    if (vendor != null && vendor.VendorID > 0)
                    {
                        // check if obsolete
                        if (vendor.VendorStatus.Equals(VendorStatus.Obsolete.ToString(), StringComparison.OrdinalIgnoreCase))
                            context.AddErrorResult(InputProperties[0], String.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.VendorColumnName));

                        // check vendor category
                        if (VendorCategoryCheck)
                        {
                            // An obsolete vendor still gets its ID written unless this category
                            // check fails. Contains is a case-sensitive substring test, so a
                            // category of "PARTS,SUBLET" passes for "SUBLET" but not for "sublet".
                            if (string.IsNullOrEmpty(vendor.VendorCategory) || !vendor.VendorCategory.Contains(VendorCategory))
                            {
                                // Returning here skips the VendorID output.
                                context.AddErrorResult(InputProperties[0], String.Format(ImportStringResources.VendorCategoryMissingMessage, VendorCategory));
                                return;
                            }
                        }

                        context.AddOutValue(AffectedProperties[1], vendor.VendorID);
                    }
                    else
                        context.AddErrorResult(InputProperties[0], String.Format(ImportStringResources.NotFoundMessage, ImportStringResources.VendorColumnName));
                }
            }
            catch (Exception ex)
            {
                // Any lookup failure is reported as not found and logged.
                context.AddErrorResult(InputProperties[0], String.Format(ImportStringResources.NotFoundMessage, ImportStringResources.VendorColumnName));
                Logger.Error(ex);
            }
        }
    }
}
