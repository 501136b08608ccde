/*
 * Checks that a purchase order's effective start and end dates fit its budget's expiration date
 * and, for an existing PO with accounts, the span of the budget years behind those accounts.
 * Execute reads seven inputs by position and loads the selected budget, the existing PO, its
 * accounts and their budget years. Every error, including any thrown exception, is attached to the
 * first input, the PO-exists flag.
 */
using Csla;
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.Common.Import;
using FASTER.Application.TableLookup;
using FASTER.BusinessInfo.Accounting;
using FASTER.BusinessInfo.Vendor;
using System;
using System.Collections.Generic;

namespace FASTER.Business
{
    /// <summary>
    /// The position of each property in the constructor's InputProperties list is what Execute uses
    /// to read it, so the two must change together.
    /// </summary>
    public class CheckBudgetDatesForPoRule : BusinessRule
    {
        //Constructor used to declare the properties for which the business rule applies
        public CheckBudgetDatesForPoRule(IPropertyInfo isPurchaseOrderNumberExistProperty, IPropertyInfo vendorIDProperty, IPropertyInfo purchaseOrderNumberProperty, IPropertyInfo budgetIDProperty, IPropertyInfo effectiveStartDateProperty, IPropertyInfo effectiveEndDateProperty, IPropertyInfo importBehaviourProperty) : base(isPurchaseOrderNumberExistProperty)
        {
            //Declare the list of input properties
            InputProperties = new List<IPropertyInfo> { isPurchaseOrderNumberExistProperty, vendorIDProperty, purchaseOrderNumberProperty, budgetIDProperty, effectiveStartDateProperty, effectiveEndDateProperty, importBehaviourProperty };
        }

        protected override void Execute(IRuleContext context)
        {
            try
            {
                // Indices 0 to 6 follow the constructor's list order. A null input makes these
                // unboxing casts throw, and the catch block turns that into an error on the flag
                // property.
                bool isPurchaseOrderNumberExist = (bool)context.InputPropertyValues[InputProperties[0]];
                int vendorID = (int)context.InputPropertyValues[InputProperties[1]];
                // Convert.ToString gives an empty string for null, so a missing PO number skips
                // every check below.
                string purchaseOrderNumber = Convert.ToString(context.InputPropertyValues[InputProperties[2]]);
                int budgetID = (int)context.InputPropertyValues[InputProperties[3]];
                DateTime effectiveStartDate = (DateTime)context.InputPropertyValues[InputProperties[4]];
                DateTime effectiveEndDate = (DateTime)context.InputPropertyValues[InputProperties[5]];
                ImportMode importMode = (ImportMode)context.InputPropertyValues[InputProperties[6]];

                PurchaseOrderAccountInfoList poAccounts = null;

                //If poNumber is null or empty skip this logic
                if (!(string.IsNullOrEmpty(purchaseOrderNumber)) && vendorID > 0 && budgetID > 0 && effectiveStartDate != DateTime.MinValue && effectiveEndDate != DateTime.MinValue)
                {   //if valid vendor , budget ,ponumber and Effevtive Dates
                    // This budget is loaded once and used by every branch that compares the end
                    // date with its expiration date.
                    BudgetInfo budgetInfo = BudgetInfo.GetInfo(budgetID);
                    if (isPurchaseOrderNumberExist)
                    {
                        var currentPO = VendorPurchaseOrderInfo.GetInfo(purchaseOrderNumber, vendorID);
                        int poID = currentPO.PurchaseOrderID;
                        // If the existing PO has no accounts here, the else branch falls back to
                        // the plain budget expiration check.
                        poAccounts = PurchaseOrderAccountInfoList.GetInfoList(poID, null, null, "A");
                        if (poAccounts.Count > 0)
                        {
                            // Find the difference between effective start and end date,if there are any changes the following validations will be done
                            if(currentPO.StartDate != effectiveStartDate || currentPO.ExpirationDate != effectiveEndDate)
                            {
                                // Validation to check if the account Budget year are inside the po dates
                                DateTime poExpirationDate = DateTime.MinValue;
                                // These sentinels survive only if the loop never runs, and the
                                // guard before the range test then skips it.
                                DateTime poEffectiveDate = DateTime.MaxValue;

                                // The first account sets both bounds and later accounts only widen
                                // them. For example, budget years spanning days 10 to 20 and 15 to
                                // 30 give an allowed PO range of 10 to 30.
                                bool initial = true;
                                foreach (PurchaseOrderAccountInfo item in poAccounts)
                                {
                                    // Each account costs two lookups: its budget, then that
                                    // budget's year.
                                    var budgetPO = BudgetInfo.GetInfo(item.BudgetID);
                                    var budgetYear = TLBudgetYearInfo.GetInfo(budgetPO.BudgetYearID);

                                    if (initial)
                                    {
                                        poExpirationDate = budgetYear.ExpirationDate;
                                        poEffectiveDate = budgetYear.EffectiveDate;
                                    }
                                    if (!initial)
                                    {
                                        if (poEffectiveDate > budgetYear.EffectiveDate)
                                        {
                                            poEffectiveDate = budgetYear.EffectiveDate;
                                        }
                                        if (poExpirationDate < budgetYear.ExpirationDate)
                                        {
                                            poExpirationDate = budgetYear.ExpirationDate;
                                        }
                                    }
                                    initial = false;
                                }
                                // This brace-less if controls the whole if / else-if chain below,
                                // so neither error can be raised while a sentinel remains.
                                if (!poExpirationDate.Equals(DateTime.MinValue) && !poEffectiveDate.Equals(DateTime.MaxValue))

                                    if (poExpirationDate < effectiveStartDate || effectiveStartDate < poEffectiveDate || poExpirationDate < effectiveEndDate || effectiveEndDate < poEffectiveDate)
                                    {
                                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.PoDateRangeMessage, poEffectiveDate.ToShortDateString(), poExpirationDate.ToShortDateString()));
                                    }
                                    else if (effectiveEndDate > budgetInfo.ExpirationDate)
                                    {
                                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.PoExistChangeInDateBudgetDateIsGreaterMesasge, (budgetInfo.ExpirationDate).ToShortDateString()));
                                    }
                                
                            }
                            else
                            {
                                // The dates match the stored PO, so only the budget expiration
                                // check runs, using a different message than the changed-date
                                // case.
                                if (effectiveEndDate > budgetInfo.ExpirationDate)
                                {
                                    context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.PoExistBudgetDateIsGreaterMesasge, (budgetInfo.ExpirationDate).ToShortDateString()));
                                }
                            }
                        }
                        else
                        {
                            if (effectiveEndDate > budgetInfo.ExpirationDate)
                            {
                                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.PoExistBudgetDateIsGreaterMesasge, (budgetInfo.ExpirationDate).ToShortDateString()));
                            }
                        }
                    }
                    else if(effectiveEndDate > budgetInfo.ExpirationDate && importMode == ImportMode.Standard)
                    {
                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.PoBudgetDateIsGreaterMesasge, (budgetInfo.ExpirationDate).ToShortDateString()));
                    }
                }

            }
            catch (Exception ex)
            {
                // The innermost exception's message becomes the validation error, so failed
                // lookups appear to the user as a rule failure rather than escaping the rule.
                context.AddErrorResult(InputProperties[0], ex.GetBaseException().Message);
                Logger.Error(ex);
            }
        }
    }
}
