/*
 * Looks up an asset by its number and organization and reports a missing organization, an asset
 * that is not found, or a rejected status; otherwise it writes the asset ID into a target
 * property. The organization is required only once a number is entered, and with no number nothing
 * is checked. Errors and exceptions from the lookup are attached to the asset number property, and
 * exceptions are logged.
 */
using System;
using Csla.Rules;
using Csla.Core;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Asset;

namespace FASTER.Business
{
    public class AssetValidRule : BusinessRule
    {     

        public AssetValidRule(IPropertyInfo assetNumberProperty,IPropertyInfo assetOrganizationProperty,IPropertyInfo assetIDProperty) : base(assetNumberProperty)
        {
            // The affected properties then hold the primary number at index 0, the asset ID at
            // index 1 and the organization at index 2; Execute writes to index 1.
            InputProperties = new System.Collections.Generic.List<IPropertyInfo> { assetNumberProperty,assetOrganizationProperty };
            AffectedProperties.Add(assetIDProperty);
            AffectedProperties.Add(assetOrganizationProperty);
        }

        protected override void Execute(IRuleContext context)
        {

            try
            {
                string assetNumber = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);
                string assetOrganization= Convert.ToString(context.InputPropertyValues[InputProperties[1]]);
             
                // A number without an organization flags the organization, and no lookup follows
                // because the next condition needs both values.
                if(!string.IsNullOrEmpty(assetNumber) && string.IsNullOrEmpty(assetOrganization))
                {
                    context.AddErrorResult(InputProperties[1], string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.OrganizationColumnName));
                }
                if (!string.IsNullOrEmpty(assetNumber) && !string.IsNullOrEmpty(assetOrganization))
                {
                    AssetInfo assetInfo = AssetInfo.Get(assetNumber, assetOrganization);

                    if (assetInfo != null)
                    {
                        if (assetInfo.AssetID > 0)
                        {
                            // Statuses "C" and "D" are rejected with the status message, compared
                            // case-sensitively; any other status outputs the asset ID.
                            if (assetInfo.AssetStatus.Equals("C") || assetInfo.AssetStatus.Equals("D"))
                            {
                                context.AddErrorResult(InputProperties[0], ImportStringResources.AssetStatusRule1Message);
                            }
                            else
                            {
                                context.AddOutValue(AffectedProperties[1], assetInfo.AssetID);
                            }
                            
                        }
                        else
                        {
                            // An ID of zero or less is treated the same as a null result: not
                            // found.
                            context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.AssetNumberColumnName));                            
                        }
                    }
                    else
                    {
                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.AssetNumberColumnName));                        
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes a not-found error, so the row is flagged rather than the
                // exception propagating.
                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.AssetNumberColumnName));
                Logger.Error(ex);
            }
        }
    }
}
