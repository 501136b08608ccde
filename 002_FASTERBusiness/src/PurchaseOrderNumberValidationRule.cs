using System;
using System.Collections.Generic;
using System.Linq;
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using FASTER.BusinessInfo.Vendor;

namespace FASTER.Business
{
    /// <summary>
    ///     Purchase order number validation rule
    /// </summary>
    /// <seealso cref="Csla.Rules.BusinessRule" />
    [Serializable]
    public class PurchaseOrderNumberValidationRule : BusinessRule
    {
        #region Public Methods and Operators

        /// <summary>
        ///     Initializes a new instance of the <see cref="PurchaseOrderNumberValidationRule" /> class.
        /// </summary>
        /// <param name="purchaseOrderNumberProperty">The purchase order number property.</param>
        /// <param name="vendorNameProperty">Name of the vendor property.</param>
        /// <param name="vendorCodeProperty">The vendor code property.</param>
        /// <param name="paymentTypeProperty">Type of the payment property.</param>
        /// <param name="vendorIDProperty">The vendor identifier property.</param>
        /// <param name="priority">The priority.</param>
        public PurchaseOrderNumberValidationRule(IPropertyInfo purchaseOrderNumberProperty,
            IPropertyInfo vendorNameProperty, IPropertyInfo vendorCodeProperty, IPropertyInfo paymentTypeProperty,
            IPropertyInfo vendorIDProperty, int priority) : base(purchaseOrderNumberProperty)
        {
            // The order of this list is a contract: GetParameterValue reads the values back by
            // index 0 to 4, so inserting or reordering entries shifts every value read.
            InputProperties = new List<IPropertyInfo>
            {
                purchaseOrderNumberProperty,
                vendorNameProperty,
                vendorCodeProperty,
                paymentTypeProperty,
                vendorIDProperty
            };
            Priority = priority;
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Executes the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        protected override void Execute(IRuleContext context)
        {
            // An empty InputPropertyValues means the rule has nothing to check, so it adds no
            // result at all.
            if (context != null && context.InputPropertyValues.Count > 0)
            {
                // Get parameter values
                string purchaseOrderNumber;
                string vendorName;
                string vendorCode;
                string paymentType;
                int vendorID;
                // Convert.ToString turns a null input into an empty string, so none of these
                // strings is null after this call; a null vendor ID becomes 0.
                GetParameterValue(context, out purchaseOrderNumber, out vendorName, out vendorCode, out paymentType,
                    out vendorID);

                // Validate only for Send To Vendor
                if (paymentType.Equals(Convert.ToString(PaymentType.SendToVendor),
                    StringComparison.OrdinalIgnoreCase))
                {
                    // Any other payment type, including an empty one, skips every purchase order
                    // check, even the required-field check.
                    ValidateForExistingPurchaseOrder(context, purchaseOrderNumber, vendorName, vendorCode, vendorID);
                }
            }
        }

        /// <summary>
        ///     Gets the parameter value.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="purchaseOrderNumber">The purchase order number.</param>
        /// <param name="vendorName">Name of the vendor.</param>
        /// <param name="vendorCode">The vendor code.</param>
        /// <param name="paymentType">Type of the payment.</param>
        /// <param name="vendorID">The vendor identifier.</param>
        private void GetParameterValue(IRuleContext context, out string purchaseOrderNumber, out string vendorName,
            out string vendorCode, out string paymentType, out int vendorID)
        {
            // Each index here must match the position given to InputProperties in the constructor.
            object purchaseOrderNumberObject = context.InputPropertyValues[InputProperties[0]];
            purchaseOrderNumber = Convert.ToString(purchaseOrderNumberObject);

            object vendorNameObject = context.InputPropertyValues[InputProperties[1]];
            vendorName = Convert.ToString(vendorNameObject);

            object vendorCodeObject = context.InputPropertyValues[InputProperties[2]];
            vendorCode = Convert.ToString(vendorCodeObject);

            object paymentTypeObject = context.InputPropertyValues[InputProperties[3]];
            paymentType = Convert.ToString(paymentTypeObject);

            object vendorIDObject = context.InputPropertyValues[InputProperties[4]];
            // A vendor ID of 0 is the signal for GetVendorID to look the vendor up by code and
            // name instead.
            vendorID = Convert.ToInt32(vendorIDObject);
        }

        /// <summary>
        ///     Validates for existing purchase order.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="purchaseOrderNumber">The purchase order number.</param>
        /// <param name="vendorName">Name of the vendor.</param>
        /// <param name="vendorCode">The vendor code.</param>
        /// <param name="vendorID">The vendor identifier.</param>
        private static void ValidateForExistingPurchaseOrder(IRuleContext context, string purchaseOrderNumber,
            string vendorName, string vendorCode, int vendorID)
        {
            // Do basic validation
            if (DoBasicValidation(context, purchaseOrderNumber))
            {
                // Any exception from a lookup is logged and reported as the purchase order not
                // existing for the vendor, so a failed lookup never lets the value pass.
                try
                {
                    // Get Vendor ID if required
                    vendorID = GetVendorID(vendorName, vendorCode, vendorID);

                    // If no vendor ID can be found, no error is added here; reporting an unknown
                    // vendor is left to other checks.
                    if (vendorID > 0)
                    {
                        // Validate PO Number
                        List<PurchaseOrderNumberInfo> purchaseOrderNumberInfoList =
                            PurchaseOrderNumberInfoList.GetCurrentInfoList(vendorID).ToList();
                        if (purchaseOrderNumberInfoList != null && purchaseOrderNumberInfoList.Count > 0)
                        {
                            // Matching ignores case, and only the first match is used if the list
                            // holds duplicates.
                            PurchaseOrderNumberInfo purchaseOrderNumberInfo = purchaseOrderNumberInfoList.Where(
                                item => item.PurchaseOrderNumber.Equals(purchaseOrderNumber,
                                    StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                            // Check Expiration Date
                            if (purchaseOrderNumberInfo != null && purchaseOrderNumberInfo.PurchaseOrderID > 0)
                            {
                                // The order is valid on its start date and on its expiration date;
                                // outside that window it is reported as expired, including a start
                                // date still in the future.
                                if (purchaseOrderNumberInfo.ExpirationDate < Function.GetCurrentLocalDate() ||
                                    purchaseOrderNumberInfo.StartDate > Function.GetCurrentLocalDate())
                                {
                                    context.AddErrorResult(StringResources.PoExpiredMessage);
                                }
                            }
                            else
                            {
                                // A match with an ID of 0 or less is treated as no match.
                                context.AddErrorResult(StringResources.PoNotExistForVendorMessage);
                            }
                        }
                        else
                        {
                            context.AddErrorResult(StringResources.PoNotExistForVendorMessage);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    context.AddErrorResult(StringResources.PoNotExistForVendorMessage);
                }
            }
        }

        /// <summary>
        ///     Does the basic validation.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="purchaseOrderNumber">The purchase order number.</param>
        /// <returns></returns>
        private static bool DoBasicValidation(IRuleContext context, string purchaseOrderNumber)
        {
            // Only the first failing check adds an error: an empty number is never also reported
            // for length.
            bool isValid = true;
            if (string.IsNullOrWhiteSpace(purchaseOrderNumber))
            {
                context.AddErrorResult(string.Format(StringResources.IsRequiredMessage,
                    StringResources.PurchaseOrderNumberDisplayText));
                isValid = false;
            }
            else if (purchaseOrderNumber.Length > 15)
            {
                // The limit is 15 characters; 15 passes and 16 fails.
                context.AddErrorResult(string.Format(StringResources.CannotExceedMessage,
                    StringResources.PurchaseOrderNumberDisplayText, 15));
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        ///     Gets the vendor identifier.
        /// </summary>
        /// <param name="vendorName">Name of the vendor.</param>
        /// <param name="vendorCode">The vendor code.</param>
        /// <param name="vendorID">The vendor identifier.</param>
        /// <returns></returns>
        private static int GetVendorID(string vendorName, string vendorCode, int vendorID)
        {
            // A nonzero ID is returned unchanged; the lookup runs only when the ID is 0 and both
            // name and code are present.
            if (vendorID == 0 && !string.IsNullOrWhiteSpace(vendorName) && !string.IsNullOrWhiteSpace(vendorCode))
            {
                VendorInfo vendorInfo = VendorInfo.GetInfo(vendorCode, vendorName);
                if (vendorInfo != null && vendorInfo.VendorID > 0)
                {
                    vendorID = vendorInfo.VendorID;
                }
            }

            // Returns 0 when no vendor with a positive ID is found, which makes the caller skip
            // the purchase order check.
            return vendorID;
        }

        #endregion
    }
}
