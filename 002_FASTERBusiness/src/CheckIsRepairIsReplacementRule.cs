using System;
using System.Linq;
using Csla.Rules;
using Csla.Core;
using FASTER.BusinessInfo.Maintenance;
using FASTER.BusinessInfo.Asset;
using FASTER.Application.TableLookup;
using FASTER.Application.Common;

namespace FASTER.Business
{
    //Business rule is implemented for setting the visibility of the IsRepairIsReplacement property based on the Repair passed into RepairID
    public class CheckIsRepairIsReplacementRule : BusinessRule
    {
        //Constructor used to declare the properties for which the business rule applies
        public CheckIsRepairIsReplacementRule(IPropertyInfo repairIDProperty, IPropertyInfo isRepairIsReplacementProperty, IPropertyInfo defaultOldReadingProperty, IPropertyInfo meterIDProperty) : base(repairIDProperty)
        {
            //Declare the list of input properties
            InputProperties = new System.Collections.Generic.List<IPropertyInfo> { repairIDProperty };

            //Declare the list of output properties
            AffectedProperties.Add(isRepairIsReplacementProperty);
            // Order matters. Execute writes outputs by index, with 0 being the primary repair ID
            // and 1–3 being these three in the order added.
            AffectedProperties.Add(defaultOldReadingProperty);
            AffectedProperties.Add(meterIDProperty);
        }

        //Business rule which is implemented for setting the visibility of the IsRepairIsReplacement property depending on whether the Repair is of type CounterMeterReading
        protected override void Execute(IRuleContext context)
        {
            // Any exception, such as a missing repair, work order or asset meter, becomes an error
            // on the repair ID.
            try
            {
                int repairID = (int)context.InputPropertyValues[InputProperties[0]];

                // Check whether RepairID is valid
                if (repairID > 0)
                {
                    RepairInfo repairInfo = RepairInfo.GetInfo(repairID);
                    // A repair counts as a replacement when its component action matches one on
                    // any meter type. A null list leaves every output unchanged.
                    TLMeterTypeInfoList meterList = TLMeterTypeInfoList.GetInfoList();

                    if (meterList != null)
                    {
                        // Check repair is counter+meter life based using meter list and mark it as IsRepairIsReplacement and bind assets actual reading to OldReadingResource
                        if (meterList.Any(tlMeterTypeInfo => tlMeterTypeInfo.RepairGroupComponentActionID == repairInfo.RepairGroupComponentActionID))
                        {
                            context.AddOutValue(AffectedProperties[1], true);
                            // The meter is looked up by the work order's asset and the repair's
                            // component action. Its current reading becomes the default old
                            // reading, and its ID is filled in.
                            var assetMeterInfo = AssetMeterInfo.GetAssetMeterInfo(WorkOrderInfo.GetInfo(repairInfo.DocumentID).AssetID, repairInfo.RepairGroupComponentActionID);
                            context.AddOutValue(AffectedProperties[2], assetMeterInfo.ActualReading);
                            context.AddOutValue(AffectedProperties[3], assetMeterInfo.MeterID);
                        }
                        else
                        {
                            // Only the flag is cleared. Any old reading or meter ID set earlier
                            // stays in place.
                            context.AddOutValue(AffectedProperties[1], false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                context.AddErrorResult(InputProperties[0], string.Format(ex.GetBaseException().Message));
                Logger.Error(ex);
            }
        }
    }
}
