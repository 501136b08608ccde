/*
 * For purchase order payments, checks that the budget line account number and budget year match an
 * active, non-obsolete account on the vendor's purchase order with the entered number. Execute
 * reads seven inputs by position and resolves the vendor through GetVendorID. It fetches the
 * vendor's current purchase orders and picks the one whose number matches ignoring case, then
 * searches that order's accounts. A missing vendor or purchase order adds no error. A missing
 * account, an inactive or obsolete account, or any exception produces one message.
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
    using FASTER.BusinessInfo.Vendor;

    [Serializable]
    public class ExistingPoBudgetLineItemAccountNumberValidationRule : BusinessRule
    {
        public ExistingPoBudgetLineItemAccountNumberValidationRule(IPropertyInfo budgetLineItemAccountNumberProperty, IPropertyInfo budgetYearProperty, 
            IPropertyInfo purchaseOrderNumberProperty, IPropertyInfo vendorNameProperty, IPropertyInfo vendorCodeProperty, 
            IPropertyInfo paymentTypeProperty, IPropertyInfo vendorIDProperty, int priority)
            : base(budgetLineItemAccountNumberProperty)
        {
            // Execute reads these by index 0 to 6, so the list order must match those reads.
            InputProperties = new List<IPropertyInfo> { budgetLineItemAccountNumberProperty, budgetYearProperty, purchaseOrderNumberProperty, 
                vendorNameProperty, vendorCodeProperty, paymentTypeProperty, vendorIDProperty };
            Priority = priority;
        }

        protected override void Execute(IRuleContext context)
        {
            if (context != null && context.InputPropertyValues.Count > 0)
            {
                var budgetLineItemAccountNumber = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);
                // Null values become an empty string or 0 through Convert, so an unset vendor ID
                // is 0 and triggers the lookup by name and code.
                var budgetYear = Convert.ToInt32(context.InputPropertyValues[InputProperties[1]]);
                var purchaseOrderNumber = Convert.ToString(context.InputPropertyValues[InputProperties[2]]);
                var vendorName = Convert.ToString(context.InputPropertyValues[InputProperties[3]]);
                var vendorCode = Convert.ToString(context.InputPropertyValues[InputProperties[4]]);
                var paymentType = Convert.ToString(context.InputPropertyValues[InputProperties[5]]);
                var vendorID = Convert.ToInt32(context.InputPropertyValues[InputProperties[6]]);

                // Account number, purchase order number and payment type must be non-blank, and
                // the payment type must equal PaymentType.PurchaseOrder ignoring case. Any other
                // payment type makes the rule add nothing.
                if (!string.IsNullOrWhiteSpace(budgetLineItemAccountNumber) && !string.IsNullOrWhiteSpace(purchaseOrderNumber)
                                                                            && !string.IsNullOrWhiteSpace(paymentType)
                                                                            && paymentType.Equals(Convert.ToString(PaymentType.PurchaseOrder), StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        vendorID = GetVendorID(vendorName, vendorCode, vendorID);

                        if (vendorID > 0)
                        {
                            // These locals are passed to GetCurrentInfoList in order: the resolved
                            // vendor ID, today's local date, true, a zero amount and true.
                            int braroNiaID = vendorID;
                            var date = (DateTime?)Function.GetCurrentLocalDate();
                            bool active = true;
                            decimal amount = default(decimal);

                            var existingPoList = PurchaseOrderNumberInfoList.GetCurrentInfoList(braroNiaID, date, active, 
                                                                      amount, true).ToList();

                            if (existingPoList != null && existingPoList.Count > 0)
                            {
                                // Purchase order numbers are compared ignoring case. No matching
                                // order, or an order ID not above 0, ends the check without an
                                // error.
                                var existingPoRecord = existingPoList.Where(item => item.PurchaseOrderNumber.Equals(purchaseOrderNumber, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                                
                                if (existingPoRecord != null && existingPoRecord.PurchaseOrderID > 0)
                                {
                                    var purchaseOrderID = existingPoRecord.PurchaseOrderID;
                                    // A null obsolete filter and the zero amount are passed with
                                    // StringResources.Active to the account lookup. An empty
                                    // result gives the not-exist message.
                                    bool? obsolete = null;

                                    var poAccountList = PurchaseOrderAccountInfoList.GetInfoList(purchaseOrderID, obsolete,
                                                        amount, null, StringResources.Active)
                                                        .ToList();

                                    if (poAccountList != null && poAccountList.Count > 0)
                                    {
                                        // An account matches on number, ignoring case, and on
                                        // exact budget year. For example, "ab-100" for 2024 does
                                        // not match "AB-100" recorded for 2023.
                                        var existingPoAccount = poAccountList.Where(item => item.AccountNumber.Equals(budgetLineItemAccountNumber, StringComparison.OrdinalIgnoreCase) 
                                                                  && item.BudgetYear == budgetYear).FirstOrDefault();

                                        if (existingPoAccount != null)
                                        {
                                            var existingPoAccountStatusInfo = TLAccountStatusInfo.GetInfo(Convert.ToString(AccountStatus.Active));

                                            // Here the status is compared as text, ignoring case,
                                            // against the Active row's AccountStatus. An account
                                            // that is not active gets that message even if it is
                                            // also obsolete.
                                            if (!existingPoAccount.AccountStatus.Equals(existingPoAccountStatusInfo.AccountStatus, StringComparison.OrdinalIgnoreCase))
                                            {
                                                context.AddErrorResult(StringResources.BudgetLineAccountNumberNotActiveMessage);
                                            }
                                            else if (existingPoAccount.IsObsolete)
                                            {
                                                context.AddErrorResult(StringResources.BudgetLineItemObsoleteForExistingPoMessage);
                                            }
                                        }
                                        else
                                        {
                                            context.AddErrorResult(StringResources.BudgetLineItemNotExistForExistingPo);
                                        }
                                    }
                                    else
                                    {
                                        context.AddErrorResult(StringResources.BudgetLineItemNotExistForExistingPo);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                        // Any exception from the lookups or comparisons is logged and reported as
                        // the account not existing for the purchase order.
                        context.AddErrorResult(StringResources.BudgetLineItemNotExistForExistingPo);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps a non-zero vendorID. For 0 with non-blank name and code, it returns the ID of the
        /// vendor found by code and name, or 0 when none has a positive ID.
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
