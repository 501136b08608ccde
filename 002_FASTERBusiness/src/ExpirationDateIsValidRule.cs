/*
 * Rejects a purchase order whose expiration date is later than the expiration date of the budget
 * for the given account and budget year. All three IDs must be positive before either lookup runs.
 * Only failures from the purchase order lookup are turned into rule errors.
 */
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using FASTER.BusinessInfo.Accounting;
using FASTER.BusinessInfo.Vendor;

using System;
using System.Collections.Generic;

namespace FASTER.Business
{
    [Serializable]
    public class ExpirationDateIsValidRule : BusinessRule
    {
        #region Constructors

        /// <summary>Instantiates a new instance of the <see cref="ExpirationDateIsValidRule"/> class.</summary>
        /// <param name="purchaseOrderIDProperty">The source property to validate.</param>
        public ExpirationDateIsValidRule(Csla.Core.IPropertyInfo budgetYearIDProperty, Csla.Core.IPropertyInfo accountIDProperty, Csla.Core.IPropertyInfo purchaseOrderIDProperty, int priority) : base(purchaseOrderIDProperty)

        {
            // Order matters: Execute reads the budget year, account and purchase order IDs by
            // index 0, 1 and 2.
            InputProperties = new System.Collections.Generic.List<Csla.Core.IPropertyInfo> { budgetYearIDProperty, accountIDProperty, purchaseOrderIDProperty };
            Priority = priority;
            RuleUri.AddQueryParameter("DisplayMessage", StringResources.PurchaseOrderExpirationDateInvalid);
        }

        #endregion

        #region Business Rule

        protected override void Execute(IRuleContext context)
        {
            int budgetYearId = 0;
            int purchaseOrderId = 0;
            int accountId = 0;
            // Convert.ToInt32 returns 0 for null, so an unset ID skips the check below. These
            // conversions sit outside the try, so a non-numeric value throws out of the rule.
            if (context.InputPropertyValues.Count > 1)
            {
                budgetYearId = Convert.ToInt32(context.InputPropertyValues[InputProperties[0]]);
                accountId = Convert.ToInt32(context.InputPropertyValues[InputProperties[1]]);
                purchaseOrderId = Convert.ToInt32(context.InputPropertyValues[InputProperties[2]]);

                try
                {
                    if (accountId > 0 && purchaseOrderId > 0 && budgetYearId > 0)
                    {
                        VendorPurchaseOrderInfo purchaseOrderInfo = VendorPurchaseOrderInfo.GetInfo(purchaseOrderId);

                        BudgetInfo budgetInfo = BudgetInfo.GetInfo(accountId, budgetYearId, true);

                        // Example: an order expiring after the budget it draws on gets the invalid
                        // expiration error; equal dates pass.
                        if (purchaseOrderInfo.ExpirationDate > budgetInfo.ExpirationDate)
                        {
                            context.AddErrorResult(StringResources.PurchaseOrderExpirationDateInvalid);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only an exception whose message contains the purchase order lookup text, and
                    // not the budget lookup text, becomes an error. Its base message is used with
                    // the " [{0}]" placeholder removed; all other exceptions are swallowed.
                    if (!ex.Message.ToString().Contains(ExceptionResources.BudgetInfoGet) && ex.Message.ToString().Contains(ExceptionResources.VendorPurchaseOrderInfoGet))
                    {
                        context.AddErrorResult(ex.GetBaseException().Message.Replace(" [{0}]", ""));
                    }
                }
            }
        }

        #endregion
    }
}
