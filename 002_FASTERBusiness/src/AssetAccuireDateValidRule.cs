/*
 * Rejects a time-in date that falls before the asset's acquire date, comparing calendar dates
 * only. Nothing is checked when the asset ID is zero or less or the asset has no acquire date. Any
 * exception is logged and reported with the same message, without a date.
 */
using System;
using Csla.Rules;
using Csla.Core;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Asset;

namespace FASTER.Business
{
    public class AssetAccuireDateValidRule : BusinessRule
    {     

        public AssetAccuireDateValidRule(IPropertyInfo assetIDProperty, IPropertyInfo dateTimeInProperty) : base(assetIDProperty)
        {
            InputProperties = new System.Collections.Generic.List<IPropertyInfo> { assetIDProperty,dateTimeInProperty };
        }

        protected override void Execute(IRuleContext context)
        {

            try
            {
                int assetID = Convert.ToInt32(context.InputPropertyValues[InputProperties[0]]);

                if (assetID > 0)
                {
                    // A null time-in converts to DateTime.MinValue, which is earlier than any
                    // acquire date and so fails.
                    DateTime dateTimeIn = Convert.ToDateTime(context.InputPropertyValues[InputProperties[1]]);
                    DateTime? acquireDateTime = AssetAcquireInfo.Get(assetID).AcquireDate;
                    if (acquireDateTime != null)
                    {
                        // Time of day is dropped, so a time-in on the acquire day itself passes
                        // even if it is earlier in the day.
                        if (dateTimeIn.Date < acquireDateTime.Value.Date)
                        {
                            context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.AssetAcquireDateRule1Message, acquireDateTime.Value.ToShortDateString()));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.AssetAcquireDateRule1Message, string.Empty));
                Logger.Error(ex);
            }
        }
    }
}
