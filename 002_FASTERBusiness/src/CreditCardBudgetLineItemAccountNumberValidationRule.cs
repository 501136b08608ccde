/*
 * For credit card payments, checks that the budget line account number and budget year match an
 * active, non-obsolete account recorded against a card that is linked to the payment's vendor.
 * Execute reads nine inputs through GetParameterValue by position. It then finds the card type,
 * then the card by type ID, trimmed holder name and trimmed last four digits. It resolves the
 * vendor through GetVendorID, and only when the card is linked to that vendor does it inspect the
 * card's accounts. At most one error is added per run.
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
    public class CreditCardBudgetLineItemAccountNumberValidationRule : BusinessRule
    {
        public CreditCardBudgetLineItemAccountNumberValidationRule(IPropertyInfo budgetLineItemAccountNumberProperty, IPropertyInfo budgetYearProperty,
            IPropertyInfo creditCardTypeProperty, IPropertyInfo creditCardLastFourDigitsProperty, IPropertyInfo creditCardHolderNameProperty,
            IPropertyInfo vendorNameProperty, IPropertyInfo vendorCodeProperty, IPropertyInfo paymentTypeProperty, IPropertyInfo vendorIDProperty, int priority)
            : base(budgetLineItemAccountNumberProperty)
        {
            // GetParameterValue reads these by index 0 to 8, so this order must stay in step with
            // it. budgetLineItemAccountNumberProperty is also the primary property that receives
            // any error.
            InputProperties = new List<IPropertyInfo> { budgetLineItemAccountNumberProperty, budgetYearProperty, creditCardTypeProperty, 
                creditCardLastFourDigitsProperty, creditCardHolderNameProperty, vendorNameProperty, vendorCodeProperty, paymentTypeProperty, vendorIDProperty };
            Priority = priority;
        }

        protected override void Execute(IRuleContext context)
        {
            if (context != null && context.InputPropertyValues.Count > 0)
            {
                int vendorID;
                string budgetLineItemAccountNumber;
                int budgetYear;
                string creditCardType, creditCardLastFourDigits, creditCardHolderName, vendorName, vendorCode, paymentType;

                GetParameterValue(context, out budgetLineItemAccountNumber, out budgetYear, out creditCardType, out creditCardLastFourDigits, out creditCardHolderName,
                    out vendorName, out vendorCode, out paymentType, out vendorID);

                // All these fields must be non-blank and the payment type must equal
                // PaymentType.CreditCard ignoring case; otherwise nothing is added. Vendor name,
                // code and ID are not required here because GetVendorID deals with them.
                if (!string.IsNullOrWhiteSpace(budgetLineItemAccountNumber) && !string.IsNullOrWhiteSpace(creditCardType) 
                      && !string.IsNullOrWhiteSpace(creditCardLastFourDigits)
                      && !string.IsNullOrWhiteSpace(creditCardHolderName) && !string.IsNullOrWhiteSpace(paymentType)
                      && paymentType.Equals(Convert.ToString(PaymentType.CreditCard), StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        var creditCardTypeInfo = TLCreditCardTypeInfo.GetInfo(creditCardType);

                        if (creditCardTypeInfo != null && creditCardTypeInfo.CreditCardTypeID > 0)
                        {
                            var creditCardInfo = CreditCardInfo.GetInfo(creditCardTypeInfo.CreditCardTypeID, creditCardHolderName.Trim(), creditCardLastFourDigits.Trim());

                            vendorID = GetVendorID(vendorName, vendorCode, vendorID);

                            // Three conditions must hold before accounts are checked: the card
                            // exists with an ID above 0, a vendor ID was resolved, and the card's
                            // vendor list contains that vendor. Failing any of them, or an unknown
                            // card type above, adds no error. Obsolete vendor links still count as
                            // linked here.
                            if (creditCardInfo != null && creditCardInfo.CreditCardID > 0 && vendorID > 0 
                                && CreditCardVendorInfoList.GetInfoList(creditCardInfo.CreditCardID)
                                                           .ToList().Where(item => item.VendorID == vendorID).FirstOrDefault() != null)
                            {
                                // Passes null and StringResources.Active to the account lookup. An
                                // empty result means there is nothing to match, so it gives the
                                // not-exist message.
                                var existingCreditCardAccountInfoList = CreditCardAccountInfoList.GetInfoList(creditCardInfo.CreditCardID, null, StringResources.Active).ToList();

                                if (existingCreditCardAccountInfoList != null && existingCreditCardAccountInfoList.Count > 0)
                                {
                                    // A match needs the same account number ignoring case and the
                                    // same budget year. For example, "ab-100" for 2024 matches
                                    // "AB-100" recorded for 2024 but not "AB-100" recorded for
                                    // 2023.
                                    var existingCreditCardAccountInfo = existingCreditCardAccountInfoList.Where(item => item.AccountNumber.Equals(budgetLineItemAccountNumber, StringComparison.OrdinalIgnoreCase) 
                                                                        && item.BudgetYear == budgetYear).FirstOrDefault();

                                    if (existingCreditCardAccountInfo != null)
                                    {
                                        var accountStatusInfo = TLAccountStatusInfo.GetInfo(Convert.ToString(AccountStatus.Active));

                                        // The account's AccountStatus is compared with the ID of
                                        // the Active status row. The not-active check comes first,
                                        // so an account that is both inactive and obsolete gets
                                        // only the not-active message.
                                        if (existingCreditCardAccountInfo.AccountStatus != accountStatusInfo.AccountStatusID)
                                        {
                                            context.AddErrorResult(StringResources.BudgetLineAccountNumberNotActiveMessage);
                                        }
                                        else if (existingCreditCardAccountInfo.IsObsolete)
                                        {
                                            context.AddErrorResult(StringResources.BudgetLineAccountNumberObsoleteForCreditCardMessage);
                                        }
                                    }
                                    else
                                    {
                                        // An account number or year that is not among the card's
                                        // accounts gets the same message as an empty list.
                                        context.AddErrorResult(StringResources.BudgetLineAccountNumberNotExistForCreditCardMessage);
                                    }
                                }
                                else
                                {
                                    context.AddErrorResult(StringResources.BudgetLineAccountNumberNotExistForCreditCardMessage);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                        // Any exception from the lookups or the LINQ filters is logged and
                        // reported as the account not existing for the card.
                        context.AddErrorResult(StringResources.BudgetLineAccountNumberNotExistForCreditCardMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Reads each input by its index in InputProperties. Convert.ToString yields an empty
        /// string and Convert.ToInt32 yields 0 for a null value, so an unset vendor ID arrives as 0
        /// and lets GetVendorID look it up.
        /// </summary>
        private void GetParameterValue(IRuleContext context, out string budgetLineItemAccountNumber, out int budgetYear, out string creditCardType,
            out string creditCardLastFourDigits, out string creditCardHolderName, out string vendorName, out string vendorCode, out string paymentType,
            out int vendorID)
        {
            var budgetLineItemAccountNumberValue = context.InputPropertyValues[InputProperties[0]];
            budgetLineItemAccountNumber = Convert.ToString(budgetLineItemAccountNumberValue);

            var budgetYearValue = context.InputPropertyValues[InputProperties[1]];
            budgetYear = Convert.ToInt32(budgetYearValue);

            var creditCardTypeValue = context.InputPropertyValues[InputProperties[2]];
            creditCardType = Convert.ToString(creditCardTypeValue);

            var creditCardLastFourDigitsValue = context.InputPropertyValues[InputProperties[3]];
            creditCardLastFourDigits = Convert.ToString(creditCardLastFourDigitsValue);

            var creditCardHolderNameValue = context.InputPropertyValues[InputProperties[4]];
            creditCardHolderName = Convert.ToString(creditCardHolderNameValue);

            var vendorNameValue = context.InputPropertyValues[InputProperties[5]];
            vendorName = Convert.ToString(vendorNameValue);

            var vendorCodeValue = context.InputPropertyValues[InputProperties[6]];
            vendorCode = Convert.ToString(vendorCodeValue);

            var paymentTypeValue = context.InputPropertyValues[InputProperties[7]];
            paymentType = Convert.ToString(paymentTypeValue);

            var vendorIDValue = context.InputPropertyValues[InputProperties[8]];
            vendorID = Convert.ToInt32(vendorIDValue);
        }

        /// <summary>
        /// Returns a non-zero vendorID unchanged. For 0, it looks the vendor up by code and name
        /// when both are non-blank, and keeps 0 if no vendor with an ID above 0 is found.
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
    }
}
