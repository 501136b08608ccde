/*
 * Resolves an imported direct charge document ID to its direct charge and writes that charge's
 * asset ID to the asset property. The charge is checked in a fixed order: first the closed status,
 * only when the flag is set, then obsolete. Only a charge that passes both yields the asset ID,
 * and each failure adds one error to the document ID property.
 */
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Maintenance;
using System;
using System.Collections.Generic;

namespace FASTER.Business
{
    public class DirectChargeValidRule : BusinessRule
    {
        /// <summary>
        /// Set from the constructor. When false, a closed direct charge is accepted as long as it
        /// is not obsolete.
        /// </summary>
        public bool IncludeClosedStatusCheck { get; set; }

        #region Ctor
        public DirectChargeValidRule(IPropertyInfo directChargeProperty, IPropertyInfo assetIDProperty, bool includeClosedStatusCheck) : base(directChargeProperty)
        {
            IncludeClosedStatusCheck = includeClosedStatusCheck;
            InputProperties = new List<IPropertyInfo> { directChargeProperty };
            // The primary property sits at index 0 of AffectedProperties, so the asset property is
            // written back through index 1.
            AffectedProperties.Add(assetIDProperty);
        }
        #endregion

        protected override void Execute(IRuleContext context)
        {
            try
            {
                // This unboxing cast throws on a null value, which is then reported as not found.
                // An ID of zero or less skips the rule with no error.
                Int32 documentID = (Int32)context.InputPropertyValues[InputProperties[0]];
                if (documentID > 0)
                {
                    DirectChargeInfo info = DirectChargeInfo.GetInfo(documentID, true);

                    if (info != null && info.DocumentID > 0)
                    {
                        // The status is compared without regard to case. A null status throws and
                        // also ends as a not-found error.
                        if (IncludeClosedStatusCheck && info.Status.Equals(StringResources.WorkOrderClosedStatus.ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            context.AddErrorResult(InputProperties[0], ImportStringResources.DirectChargeCloseStatus);
                        }
                        else if (info.IsObsolete)
                        {
                            context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.DirectChargeColumnName));
                        }
                        else
                        {
                            context.AddOutValue(AffectedProperties[1], info.AssetID);
                        }
                    }
                    else
                    {
                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.DirectChargeColumnName));
                    }
                }
            }
            catch (Exception ex)
            {
                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.DirectChargeColumnName));
                Logger.Error(ex);
            }
        }
    }    
}
