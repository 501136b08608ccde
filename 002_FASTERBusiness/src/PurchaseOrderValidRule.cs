using Csla.Core;
using Csla.Rules;
using System;
using System.Collections.Generic;
using FASTER.Application;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using FASTER.BusinessInfo;
using FASTER.BusinessInfo.Vendor;

namespace FASTER.Business
{
    /// <summary>
    /// Provides Purchase Order Rule details.
    /// </summary>
    public class PurchaseOrderValidRule : BusinessRule
    {
        /// <summary>
        /// Initializes an instance of the Rule.
        /// </summary>
        /// <param name="vendorIDProperty">Specifies the Vendor ID Property.</param>
        /// <param name="accountNumberProperty">Specifies the Account Number Property.</param>
        /// <param name="purchaseOrderNumberProperty">Specifies the Purchase Order Number Property.</param>
        /// <param name="createdDateProperty">Specifies the Created Date Property.</param>
        /// <param name="purchaseOrderIDProperty">Specifies the Purchase Order ID Property.</param>
        public PurchaseOrderValidRule(IPropertyInfo vendorIDProperty, IPropertyInfo purchaseOrderNumberProperty, 
            IPropertyInfo createdDateProperty, IPropertyInfo accountNumberProperty, IPropertyInfo purchaseOrderIDProperty) : base(vendorIDProperty)
        {
            // InputProperties order fixes the indexes Execute reads: 0 vendor, 1 PO number, 2
            // created date, 3 account number.
            InputProperties = new List<IPropertyInfo> { vendorIDProperty, purchaseOrderNumberProperty, createdDateProperty, accountNumberProperty };
            // CSLA puts the primary property (vendor ID) at AffectedProperties[0], so the purchase
            // order ID added here is index 1.
            AffectedProperties.Add(purchaseOrderIDProperty);
        }

        /// <summary>
        /// Gets the Purchase Order ID value based on the given Vendor ID and Purchase Order Number. If the Account Number 
        /// is Migration then the created date timestamp will be ignored.
        /// </summary>
        /// <param name="context">Specifies the <see cref="IRuleContext"/>.</param>
        protected override void Execute(IRuleContext context)
        {
            try
            {
                // Direct casts throw if a value is null or of another type; the catch turns that
                // into a not-found error on the vendor.
                var vendorId = (int)context.InputPropertyValues[InputProperties[0]];
                var purchaseOrderNumber = Convert.ToString(context.InputPropertyValues[InputProperties[1]]);
                var createdDate = (DateTime)context.InputPropertyValues[InputProperties[2]];
                var accountNumber = Convert.ToString(context.InputPropertyValues[InputProperties[3]]);
                var isFound = false;

                // If any key input is missing, the rule adds no result at all, so another rule
                // must report a required-field error.
                if (vendorId > 0 && !string.IsNullOrEmpty(purchaseOrderNumber) && !string.IsNullOrEmpty(accountNumber))
                {
                    // An unset created date is checked against the current time, so a PO that is
                    // open today passes.
                    if (createdDate == DateTime.MinValue)
                    {
                        createdDate = DateTime.Now;
                    }

                    // Only purchase orders under this vendor are searched; the cross-vendor lookup
                    // below runs only when none matches.
                    var purchaseOrderNumbers = PurchaseOrderNumberInfoList.GetInfoList(vendorId);

                    if (purchaseOrderNumbers != null)
                    {
                        foreach (var item in purchaseOrderNumbers)
                        {
                            // The number match is exact and case-sensitive, and the first matching
                            // entry with a positive ID decides the result.
                            if (item.PurchaseOrderNumber == purchaseOrderNumber && item.PurchaseOrderID > 0)
                            {
                                // For the migration account the period check is skipped, so
                                // expired or not-yet-started POs are accepted. The start and
                                // expiration dates are both inclusive bounds.
                                if (!accountNumber.Equals(ImportStringResources.MigrationAccountNumber, StringComparison.OrdinalIgnoreCase) && // To ignore migration AccountNumber
                                                              (item.ExpirationDate < createdDate || item.StartDate > createdDate))
                                {
                                    // Returns early, so a PO outside its period gets no ID and no
                                    // budget check.
                                    context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.POIsExpiredMessage,
                                                                       createdDate, // show UI date as given by user
                                                                       item.StartDate.ToShortDateString(),
                                                                       item.ExpirationDate.ToShortDateString()));
                                    return;
                                }

                                var poAccountInfo = PurchaseOrderAccountInfo.GetInfoByPurchaseOrderID(item.PurchaseOrderID, null);
                                // A missing account record is not an error; only a found account
                                // with BudgetID 0 blocks the ID.
                                if (poAccountInfo != null && poAccountInfo.BudgetID == 0)
                                {
                                    context.AddErrorResult(InputProperties[0], ImportStringResources.PoHasNoBudgetLineItemMessage);
                                }
                                else
                                {
                                    context.AddOutValue(AffectedProperties[1], item.PurchaseOrderID);
                                }

                                // The PO counts as found even when the budget error was raised, so
                                // the not-found messages below are not added as well.
                                isFound = true;
                                break;
                            }
                        }
                    }

                    // Vendor ID 0 looks the number up across all vendors, so the message can tell
                    // a wrong vendor apart from an unknown number.
                    if (!isFound)
                    {
                        //If po is available in different vendor, return appropriate message 
                        var purchaseOrderInfo = VendorPurchaseOrderInfo.GetInfo(purchaseOrderNumber, 0);
                        if (purchaseOrderInfo != null && purchaseOrderInfo.PurchaseOrderID > 0)
                            context.AddErrorResult(InputProperties[0], ImportStringResources.POisPresentButNotAvailableForVendorMessage);
                        else
                            context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.PurchaseOrderNumberColumnName));
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure reports the same not-found message as a missing PO, and the
                // exception goes only to the log.
                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.PurchaseOrderNumberColumnName));
                Logger.Error(exception);
            }
        }
    }
}
