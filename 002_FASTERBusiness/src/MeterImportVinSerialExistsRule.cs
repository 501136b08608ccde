using System;
using Csla.Core;
using Csla.Rules;
using Csla.Security;
using Csla.Serialization;
using FASTER.Business.TMI;
using FASTER.BusinessInfo.Asset;
using FASTER.WebApi.Models.Common;

namespace FASTER.Business
{
    /// <summary>
    /// Class to validate Vin/Serial Number
    /// </summary>
    [Serializable]
    public class MeterImportVinSerialExistsRule : BusinessRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MeterImportVinSerialExistsRule"/> class.
        /// </summary>
        /// <param name="primaryProperty">The VIN Serial property.</param>
        /// <param name="priority"></param>
        public MeterImportVinSerialExistsRule(IPropertyInfo primaryProperty, int priority)
            : base(primaryProperty)
        {
            // Only the VIN or serial text is read; the results are written straight onto the
            // MeterImport target, not through out values.
            this.InputProperties = new System.Collections.Generic.List<IPropertyInfo>() { primaryProperty };
            this.Priority = priority;
        }

        /// <summary>
        /// Ensure the rule method has correct signature.
        /// </summary>
        /// <param name="context">Rule context parameter.</param>
        protected override void Execute(IRuleContext context)
        {
            if (context != null && context.InputPropertyValues.Count > 0)
            {
                string prop1ValueObj = Convert.ToString(context.InputPropertyValues[this.InputProperties[0]]);
                if (!string.IsNullOrWhiteSpace(prop1ValueObj))
                {
                    try
                    {
                        // If the target is not a MeterImport, the as-cast gives null, and the
                        // catch below reports that as a validation message.
                        MeterImport meterImport = context.Target as MeterImport;
                        AssetInfo assetInfo = AssetInfo.GetAsset(prop1ValueObj);
                        // Organization and asset number are taken from the matched asset, so both
                        // always come from the same record.
                        meterImport.AssetOrganization = assetInfo.Organization;
                        meterImport.AssetNumber = assetInfo.AssetNumber;
                    }
                    catch (Exception ex)
                    {
                        // Any lookup failure is shown to the user with the " [{0}]" placeholder
                        // removed.
                        context.AddErrorResult(ex.GetBaseException().Message.Replace(" [{0}]", ""));
                    }
                }
            }
        }
    }
}
