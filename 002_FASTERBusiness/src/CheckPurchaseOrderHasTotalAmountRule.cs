using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.Common.Import;
using FASTER.Business.Vendor;
using FASTER.BusinessInfo.Vendor;
using System;
using System.Collections.Generic;

namespace FASTER.Business
{
    /// <summary>
    /// Keeps a charge (subtotal plus tax) within the PO account's available amount and purchase
    /// limit. Outside Standard imports, it raises the account's funding instead of failing on the
    /// available amount.
    /// </summary>
    public class CheckPurchaseOrderHasTotalAmountRule : BusinessRule
    {
        //Constructor used to declare the properties for which the business rule applies
        public CheckPurchaseOrderHasTotalAmountRule(IPropertyInfo subTotalProperty, IPropertyInfo taxCostProperty, IPropertyInfo purchaseOrderAccountIDProperty, IPropertyInfo importBehaviourProperty) : base(subTotalProperty)
        {
            //Declare the list of input properties
            InputProperties = new List<IPropertyInfo> { subTotalProperty, taxCostProperty, purchaseOrderAccountIDProperty, importBehaviourProperty };
        }

        /// <summary>
        /// Skipped when the total is zero or negative, or when no account is selected.
        /// </summary>
        protected override void Execute(IRuleContext context)
        {
            try
            {
                decimal subTotalCost = (decimal)context.InputPropertyValues[InputProperties[0]];
                decimal taxCost = (decimal)context.InputPropertyValues[InputProperties[1]];
                int purchaseOrderAccountID = (int)context.InputPropertyValues[InputProperties[2]];
                ImportMode importMode = (ImportMode)context.InputPropertyValues[InputProperties[3]];
                // Example: a subtotal of 100.00 plus tax of 8.25 gives a total of 108.25, which is
                // compared against the account.
                decimal totalCost = subTotalCost + taxCost;
                if (totalCost > 0 && purchaseOrderAccountID > 0)
                {
                    PurchaseOrderAccountInfo purchaseOrderAccountInfo = PurchaseOrderAccountInfo.GetInfo(purchaseOrderAccountID);
                    //Check whether the sum of cost lines in maintenance & inventory pages and tax cost is lesser than the Total Amount at the PO Account Level
                    if (totalCost > purchaseOrderAccountInfo.AvailableAmount)
                    {
                        // Only Standard mode rejects an over-available total. Other modes fund the
                        // shortfall, and the purchase-limit check then does not run.
                        if (importMode == ImportMode.Standard)
                        {
                            context.AddErrorResult(InputProperties[0], (string.Format(ImportStringResources.TotalIsMoreThanPoAvailAmountMessage, purchaseOrderAccountInfo.AvailableAmount)));
                        }
                        else
                        {

                            // Adds exactly the shortfall, rounded to cents. Example: a total of
                            // 108.25 against 100.00 available raises funding by 8.25. The save
                            // writes to storage while the rule runs, and any save failure surfaces
                            // through the catch.
                            PurchaseOrderAccount purchaseOrderAccount = PurchaseOrderAccount.Get(purchaseOrderAccountID, true);
                            purchaseOrderAccount.FundedAmount = purchaseOrderAccount.FundedAmount + Math.Round(totalCost - purchaseOrderAccountInfo.AvailableAmount, 2);                            
                            purchaseOrderAccount.Save();
                        }

                    }
                    //Check whether the sum of cost lines in maintenance & inventory pages and tax cost is lesser than the MaxPurchaseLimit at the PO Account Level
                    else if (totalCost > purchaseOrderAccountInfo.MaxPurchaseLimit)
                    {
                        // Reached only when the total fits the available amount, so the purchase
                        // limit is checked after it.
                        context.AddErrorResult(InputProperties[0], (string.Format(ImportStringResources.TotalIsMoreThanPoMaxPurchaseLimitMessage, purchaseOrderAccountInfo.MaxPurchaseLimit)));
                    }
                }
            }
            catch (Exception ex)
            {
                // Lookup and save failures are shown as an error on the subtotal, not thrown.
                context.AddErrorResult(InputProperties[0], ex.GetBaseException().Message);
                Logger.Error(ex);
            }
        }
    }
}
