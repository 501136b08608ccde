/*
 * Checks that a vendor given by name and code exists, is not obsolete and, when a category is
 * configured, belongs to that category; on a category match it writes the vendor's ID to the
 * vendor ID property. Execute needs both name and code and looks the vendor up with
 * VendorInfo.GetInfo. For a non-obsolete vendor with VendorCategory set, it then queries
 * VendorInfoList by category, code and name. Errors attach to the vendor name property, which is
 * the primary property.
 */
using System;
using System.Collections.Generic;
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Vendor;

namespace FASTER.Business
{
    /// <summary>
    ///     Vendor validation rule
    /// </summary>
    /// <seealso cref="Csla.Rules.BusinessRule" />
    [Serializable]
    public class VendorValidationRule : BusinessRule
    {
        #region Properties

        /// <summary>
        ///     Gets or sets the vendor category.
        /// </summary>
        /// <value>
        ///     The vendor category.
        /// </value>
        public string VendorCategory { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Initializes a new instance of the <see cref="VendorValidationRule" /> class.
        /// </summary>
        /// <param name="vendorNameProperty">Name of the vendor property.</param>
        /// <param name="vendorCodeProperty">The vendor code property.</param>
        /// <param name="vendorIDProperty">The vendor identifier property.</param>
        /// <param name="vendorCategory">The vendor category.</param>
        /// <param name="priority">The priority.</param>
        public VendorValidationRule(IPropertyInfo vendorNameProperty, IPropertyInfo vendorCodeProperty,
            IPropertyInfo vendorIDProperty, string vendorCategory, int priority) : base(vendorNameProperty)
        {
            // Execute reads the name at index 0 and the code at index 1, so this order must be
            // kept.
            InputProperties = new List<IPropertyInfo>
            {
                vendorNameProperty,
                vendorCodeProperty,
                vendorIDProperty
            };
            // The base constructor already put the name property at index 0 of AffectedProperties,
            // so the ID property sits at index 1. AddOutValue below relies on that position.
            AffectedProperties.Add(vendorIDProperty);
            Priority = priority;
            // VendorCategory also has a public setter, so it can change after construction. A null
            // or blank category turns the category check off.
            VendorCategory = vendorCategory;
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Executes the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        protected override void Execute(IRuleContext context)
        {
            // A null context or an empty set of input values ends the rule with no errors and no
            // output.
            if (context != null && context.InputPropertyValues.Count > 0)
            {
                // Get parameter values
                string vendorName = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);
                // Convert.ToString maps a null value to an empty string, which the check below
                // treats as blank.
                string vendorCode = Convert.ToString(context.InputPropertyValues[InputProperties[1]]);

                // Both name and code must be non-blank; otherwise the rule adds nothing.
                if (!string.IsNullOrWhiteSpace(vendorName) && !string.IsNullOrWhiteSpace(vendorCode))
                {
                    try
                    {
                        // Get value from database
                        VendorInfo vendorInfo = VendorInfo.GetInfo(vendorCode, vendorName);
                        // A null result or a VendorID that is not positive counts as not existing.
                        if (vendorInfo != null && vendorInfo.VendorID > 0)
                        {
                            // Check for obsolete
                            if (vendorInfo.VendorStatusID == Convert.ToInt32(VendorStatus.Obsolete))
                            {
                                // An obsolete vendor gets this error and skips the category check,
                                // so no ID is written out.
                                context.AddErrorResult(string.Format(StringResources.IsObsoleteMessage,
                                    StringResources.VendorDisplayName));
                            }
                            else if (!string.IsNullOrWhiteSpace(VendorCategory))
                            {
                                // Check for vendor category
                                VendorInfoList vendorInfoList = VendorInfoList.GetInfoList(VendorCategory,
                                    null, vendorCode, vendorName);

                                // A single match with a positive ID is the only case that sets the
                                // vendor ID property.
                                if (vendorInfoList != null && vendorInfoList.Count == 1 &&
                                    vendorInfoList[0].VendorID > 0)
                                {
                                    // Index 1 here is the vendor ID property added in the
                                    // constructor.
                                    context.AddOutValue(AffectedProperties[1],
                                        vendorInfoList[0].VendorID);
                                }
                                else if (vendorInfoList == null || vendorInfoList.Count == 0 ||
                                         (vendorInfoList.Count == 1 && vendorInfoList[0].VendorID == 0))
                                {
                                    // Reached when the category query returns null, finds nothing,
                                    // or finds a single record with ID 0. Two or more matches fall
                                    // through both branches, with neither an error nor an out
                                    // value.
                                    context.AddErrorResult(
                                        string.Format(StringResources.VendorNotHavingCategoryMessage,
                                            VendorCategory));
                                }
                            }
                        }
                        else
                        {
                            // No vendor with a positive ID was found for this code and name.
                            context.AddErrorResult(string.Format(StringResources.DoesNotExistMessage,
                                StringResources.VendorDisplayName));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from either lookup are logged and reported as a missing
                        // vendor.
                        Logger.Error(ex);
                        context.AddErrorResult(string.Format(StringResources.DoesNotExistMessage,
                            StringResources.VendorDisplayName));
                    }
                }
            }
        }

        #endregion
    }
}
