/*
 * Checks that the credit card named by type, holder name and last four digits exists, has not
 * expired, and is linked to the payment's vendor by a non-obsolete link, for credit card payments
 * only. GetParameterValue reads the seven inputs by position. Execute then looks up the card type,
 * then the card, and compares its expiration date with today. GetVendorID resolves the vendor from
 * name and code when no vendor ID is set. All lookups sit in one try block, so any exception is
 * logged and reported as the card not existing for the vendor.
 */
namespace FASTER.Business
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Csla.Core;
    using Csla.Rules;
    using FASTER.Application.Common;
    using FASTER.Application.TableLookup;
    using FASTER.BusinessInfo.Accounting;
    using FASTER.BusinessInfo.Vendor;

    [Serializable]
    public class CreditCardValidationRule : BusinessRule
    {
        public CreditCardValidationRule(IPropertyInfo creditCardTypeProperty, IPropertyInfo creditCardLastFourDigitsProperty, IPropertyInfo creditCardHolderNameProperty,
            IPropertyInfo vendorNameProperty, IPropertyInfo vendorCodeProperty, IPropertyInfo paymentTypeProperty, IPropertyInfo vendorIDProperty, int priority)
            : base(creditCardTypeProperty)
        {
            // GetParameterValue reads InputProperties by index 0 to 6, so inserting or reordering
            // entries here shifts every value it reads.
            InputProperties = new List<IPropertyInfo> { creditCardTypeProperty, creditCardLastFourDigitsProperty, creditCardHolderNameProperty,
                vendorNameProperty, vendorCodeProperty, paymentTypeProperty, vendorIDProperty };
            Priority = priority;
        }

        protected override void Execute(IRuleContext context)
        {
            if (context != null && context.InputPropertyValues.Count > 0)
            {
                int vendorID;
                string creditCardType, creditCardLastFourDigits, creditCardHolderName, vendorName, vendorCode, paymentType;

                GetParameterValue(context, out creditCardType, out creditCardLastFourDigits, out creditCardHolderName,
                    out vendorName, out vendorCode, out paymentType, out vendorID);

                // All three card fields must be non-blank and the payment type must be credit
                // card. Otherwise the rule adds nothing, so blank fields produce no error from
                // this rule.
                if (!string.IsNullOrWhiteSpace(creditCardType) && !string.IsNullOrWhiteSpace(creditCardLastFourDigits)
                        && !string.IsNullOrWhiteSpace(creditCardHolderName) && !string.IsNullOrWhiteSpace(paymentType)
                        && paymentType.Equals(Convert.ToString(PaymentType.CreditCard), StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        var creditCardTypeInfo = TLCreditCardTypeInfo.GetInfo(creditCardType);
                        // An unknown card type, whether null or with an ID not above 0, skips the
                        // rest without an error.
                        if (creditCardTypeInfo != null && creditCardTypeInfo.CreditCardTypeID > 0)
                        {
                            // Holder name and last four digits are trimmed before the lookup, so "
                            // 1234" is passed exactly as "1234" would be.
                            var creditCardInfo = CreditCardInfo.GetInfo(creditCardTypeInfo.CreditCardTypeID, creditCardHolderName.Trim(), creditCardLastFourDigits.Trim());
                            if (creditCardInfo != null && creditCardInfo.CreditCardID > 0)
                            {
                                var currentDate = Function.GetCurrentLocalDate();

                                // The comparison is strict less-than, so a card whose expiration
                                // equals today's date is still accepted. An expired card gets only
                                // the expired message and skips the vendor check.
                                if (creditCardInfo.ExpirationDate < currentDate)
                                {
                                    context.AddErrorResult(StringResources.CreditCardExpiredMessage);
                                }
                                else
                                {
                                    vendorID = GetVendorID(vendorName, vendorCode, vendorID);

                                    // When no vendor ID can be resolved, the vendor link is not
                                    // checked and no error is added.
                                    if (vendorID > 0)
                                    {
                                        // The card's vendor list is filtered for the resolved
                                        // vendor. A missing link gives the not-exist-for-vendor
                                        // message, and an obsolete link gives the obsolete
                                        // message.
                                        var creditCardVendorInfo = CreditCardVendorInfoList.GetInfoList(creditCardInfo.CreditCardID)
                                                                   .ToList().Where(item => item.VendorID == vendorID).FirstOrDefault();

                                        if (creditCardVendorInfo != null && creditCardVendorInfo.VendorID == vendorID)
                                        {
                                            if (creditCardVendorInfo.IsObsolete)
                                            {
                                                context.AddErrorResult(StringResources.CreditCardObsoleteForVendorMessage);
                                            }
                                        }
                                        else
                                        {
                                            context.AddErrorResult(StringResources.CreditCardNotExistForVendorMessage);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A valid type with no matching card gets the same message used
                                // for a missing vendor link.
                                context.AddErrorResult(StringResources.CreditCardNotExistForVendorMessage);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                        context.AddErrorResult(StringResources.CreditCardNotExistForVendorMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps a non-zero vendorID as given. Only when it is 0 and both name and code are
        /// non-blank does it look the vendor up. For example, 0 with a found vendor 42 returns 42,
        /// while 0 with no match returns 0.
        /// </summary>
        private static int GetVendorID(string vendorName, string vendorCode, int vendorID)
        {
            if (vendorID == 0 && !string.IsNullOrWhiteSpace(vendorName) && !string.IsNullOrWhiteSpace(vendorCode))
            {
                var vendorInfo = VendorInfo.GetInfo(vendorCode, vendorName);
                if (vendorInfo != null && vendorInfo.VendorID > 0)
                {
                    vendorID = vendorInfo.VendorID;
                }
            }

            return vendorID;
        }

        private void GetParameterValue(IRuleContext context, out string creditCardType, out string creditCardLastFourDigits, out string creditCardHolderName,
            out string vendorName, out string vendorCode, out string paymentType, out int vendorID)
        {
            var creditCardTypeValue = context.InputPropertyValues[InputProperties[0]];
            creditCardType = Convert.ToString(creditCardTypeValue);

            var creditCardLastFourDigitsValue = context.InputPropertyValues[InputProperties[1]];
            creditCardLastFourDigits = Convert.ToString(creditCardLastFourDigitsValue);

            var creditCardHolderNameValue = context.InputPropertyValues[InputProperties[2]];
            creditCardHolderName = Convert.ToString(creditCardHolderNameValue);

            var vendorNameValue = context.InputPropertyValues[InputProperties[3]];
            vendorName = Convert.ToString(vendorNameValue);

            var vendorCodeValue = context.InputPropertyValues[InputProperties[4]];
            vendorCode = Convert.ToString(vendorCodeValue);

            var paymentTypeValue = context.InputPropertyValues[InputProperties[5]];
            paymentType = Convert.ToString(paymentTypeValue);

            var vendorIDValue = context.InputPropertyValues[InputProperties[6]];
            vendorID = Convert.ToInt32(vendorIDValue);
        }
    }
}
