using System;
using Csla.Core;
using Csla.Rules;
using Csla.Security;
using Csla.Serialization;
using FASTER.BusinessInfo.Asset;

namespace FASTER.Business
{
    /// <summary>
    /// Class to validate Vin/Serial Number
    /// </summary>
    [Serializable]
    public class VinSerialIsExistsRule : BusinessRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VinSerialIsExistsRule"/> class.
        /// </summary>
        /// <param name="vinSerialProperty">The VIN Serial property.</param>
        /// <param name="assetIDProperty">The AssetID property.</param>
        /// <param name="priority"></param>
        public VinSerialIsExistsRule(IPropertyInfo vinSerialProperty, IPropertyInfo assetIDProperty, int priority)
            : base(vinSerialProperty)
        {
            // Only the VIN or serial text is read; the asset ID is only written.
            this.InputProperties = new System.Collections.Generic.List<IPropertyInfo>() { vinSerialProperty };
            // This sits at AffectedProperties[1], after the primary property that CSLA adds at
            // index 0.
            this.AffectedProperties.Add(assetIDProperty);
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
                // Blank input adds no error and leaves the asset ID unchanged.
                if (!string.IsNullOrWhiteSpace(prop1ValueObj))
                {
                    try
                    {
                        AssetInfo assetInfo = AssetInfo.GetAsset(prop1ValueObj);
                        context.AddOutValue(this.AffectedProperties[1], assetInfo.AssetID);
                    }
                    catch (Exception ex)
                    {
                        // When no asset is found, the lookup's message is shown with the " [{0}]"
                        // placeholder removed.
                        context.AddErrorResult(ex.GetBaseException().Message.Replace(" [{0}]", ""));
                    }
                }
            }
        }
    }
}
