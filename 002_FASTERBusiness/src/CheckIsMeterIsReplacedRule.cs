using System;
using Csla.Rules;
using Csla.Core;
using FASTER.BusinessInfo.Asset;
using FASTER.Application.Common;

namespace FASTER.Business
{
    //Business rule is implemented for setting the visibility of the IsMeterIsReplaced property when IsRepairIsReplacement is checked.
    public class CheckIsMeterIsReplacedRule : BusinessRule
    {
        //Constructor used to declare the properties for which the business rule applies
        public CheckIsMeterIsReplacedRule(IPropertyInfo repairIDProperty, IPropertyInfo isRepairIsReplacementProperty, IPropertyInfo isMeterIsReplacedProperty) : base(repairIDProperty)
        {
            //Declare the list of input properties
            InputProperties = new System.Collections.Generic.List<IPropertyInfo> { repairIDProperty, isRepairIsReplacementProperty };

            //Declare the list of output properties
            AffectedProperties.Add(isMeterIsReplacedProperty);
        }

        //Business rule which is implemented for setting the visibility of the IsMeterIsReplaced property depending on whether IsRepairIsReplacement is true and the meter for that repair is getting replaced
        protected override void Execute(IRuleContext context)
        {
            // Sets the meter-replaced flag only when the repair is marked as a replacement.
            // Otherwise the output is left untouched.
            try
            {
                int repairID = (int)context.InputPropertyValues[InputProperties[0]];
                bool isRepairIsReplacement = (bool)context.InputPropertyValues[InputProperties[1]];

                // Check whether RepairID and isRepairIsReplacement are valid
                if ((repairID > 0) & (isRepairIsReplacement))
                {
                    if (RepairMeterInfo.RepairMeterExists(repairID))
                    {
                        // Index 1 is used because CSLA puts the primary property (repair ID) at
                        // AffectedProperties[0]. The flag therefore lands on the property added in
                        // the constructor.
                        context.AddOutValue(AffectedProperties[1], true);
                    }
                    else
                    {
                        context.AddOutValue(AffectedProperties[1], false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the meter lookup is reported against the repair ID.
                context.AddErrorResult(InputProperties[0], string.Format(ex.GetBaseException().Message));
                Logger.Error(ex);
            }
        }
    }
}
