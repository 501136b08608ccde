/*
 * Validates meter readings recorded on a repair against the asset's current meter. The old reading
 * cannot be below the meter's actual reading, and a changed old reading or any new reading needs a
 * return date. The repair ID leads to the repair and its work order gives the asset. The asset
 * plus the repair's group-component-action ID then selects the meter.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Asset;
using FASTER.BusinessInfo.Maintenance;

namespace FASTER.Business
{
    [Serializable]
    public class MeterReplacementSubletRule : BusinessRule
    {
        public MeterReplacementSubletRule(IPropertyInfo repairIDProperty, IPropertyInfo oldReadingProperty, IPropertyInfo returnDateProperty, IPropertyInfo newReadingProperty, int priority)
            : base(repairIDProperty)
        {
            // The order must match indexes 0 to 3 read in Execute.
            InputProperties = new List<IPropertyInfo> { repairIDProperty, oldReadingProperty, returnDateProperty, newReadingProperty };
            Priority = priority;
        }

        protected override void Execute(IRuleContext context)
        {
            if (context != null && context.InputPropertyValues.Count > 0)
            {
                int repairID = Convert.ToInt32(context.InputPropertyValues[InputProperties[0]]);
                var oldReadingobj = context.InputPropertyValues[InputProperties[1]];
                // A null old reading converts to 0, so each check below tests the raw object for
                // null before using this value.
                int oldReading = Convert.ToInt32(oldReadingobj);
                var returnDateobj = context.InputPropertyValues[InputProperties[2]];
                var newReadingobj = context.InputPropertyValues[InputProperties[3]];
                // With a repair ID of 0, or a missing one, nothing is checked.
                if (repairID > 0)
                {
                    RepairInfo repairInfo = RepairInfo.GetInfo(repairID);
                    int assetID = WorkOrderInfo.GetInfo(repairInfo.DocumentID).AssetID;
                    try
                    {
                        AssetMeterInfo meter = AssetMeterInfo.GetAssetMeterInfo(assetID, repairInfo.RepairGroupComponentActionID);
                        // The three checks are independent and can add several errors together.
                        // Example: an actual reading of 1500 and an old reading of 1200 with no
                        // return date gives both the less-than-actual error and the
                        // return-date-required error.
                        if (oldReadingobj != null && meter.ActualReading > oldReading)
                        {
                            context.AddErrorResult(StringResources.OldReadingLessThanActual);
                        }
                        if (oldReadingobj != null && meter.ActualReading != oldReading && returnDateobj == null)
                        {
                            context.AddErrorResult(StringResources.DateReturnedRequiredForMeterReading);
                        }
                        if (newReadingobj != null && returnDateobj == null)
                        {
                            context.AddErrorResult(StringResources.DateReturnedRequiredForMeterReplacement);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure in the meter lookup is only logged; any errors already added
                        // stay in place.
                        Logger.Error(ex);
                    }
                }
            }
        }
    }
}
