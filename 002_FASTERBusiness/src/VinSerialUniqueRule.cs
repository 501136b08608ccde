/*
 * Checks that a property's value, read as a serial number, matches no existing asset. It looks up
 * asset info by that serial and adds an error result to the rule context if any entry comes back.
 * Exceptions are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Asset;

namespace FASTER.Business
{
    [Serializable]
    public class VinSerialUniqueRule : BusinessRule
    {
        public VinSerialUniqueRule(Csla.Core.IPropertyInfo primaryProperty)
            : base(primaryProperty)
        {
            // Declaring the primary property as input is what puts its value into
            // InputPropertyValues for Execute to read.
            InputProperties = new List<Csla.Core.IPropertyInfo> { primaryProperty };
        }

        protected override void Execute(IRuleContext context)
        {
            try
            {
                if (context != null && context.InputPropertyValues.Count > 0)
                {
                    var serialNumber = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);
                    var infoList = AssetInfoList.GetInfoListBySerialNumber(serialNumber, false, false);
                    if (infoList != null && infoList.Count > 0)
                    {
                        context.AddErrorResult(StringResources.SerialNumberExists);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
                // A bare rethrow keeps the original stack trace.
                throw;
            }
        }
    }
}
