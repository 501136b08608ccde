/*
 * Resolves an imported repair component code, optionally narrowed by a component description, to a
 * repair component ID written to the ID property. With no description, the component is fetched by
 * code alone; with one, a criteria search on both is run and its first result is taken. A missing
 * or obsolete component adds an error to the code property, and an empty code skips the rule.
 */
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FASTER.Business
{
    public class RepairComponentWithDescValidRule : BusinessRule
    {
        #region Ctor
        public RepairComponentWithDescValidRule(IPropertyInfo componentCodeProperty, IPropertyInfo componentDescProperty, IPropertyInfo componentIDProperty) : base(componentCodeProperty)
        {
            InputProperties = new List<IPropertyInfo> { componentCodeProperty, componentDescProperty };
            // The ID property follows the primary code property, so it is written through
            // AffectedProperties index 1.
            AffectedProperties.Add(componentIDProperty);
        }
        #endregion

        protected override void Execute(IRuleContext context)
        {
            try
            {
                string componentCode = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);
                string component = Convert.ToString(context.InputPropertyValues[InputProperties[1]]);
                if (!string.IsNullOrEmpty(componentCode))
                {
                    TLRepairComponentInfo info;                   
                    if (string.IsNullOrEmpty(component))
                    {
                        info = TLRepairComponentInfo.GetInfo(componentCode);
                    }
                    else
                    {
                        // Only the first row of the search is used, so several matches for the
                        // same code and description resolve to whichever the list returns first.
                        info = TLRepairComponentInfoList.GetInfoList(new TLRepairComponentInfoList.RepairComponentSearchCriteria(componentCode, component, true, true)).FirstOrDefault();
                    }

                    // A null result and an ID of zero or less both count as not found, whichever
                    // lookup produced them.
                    if (info != null && info.RepairComponentID > 0)
                    {
                        if(!info.IsObsolete)
                        {
                            context.AddOutValue(AffectedProperties[1], info.RepairComponentID);
                        }
                        else
                        {
                            context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.RepairComponentColumnName));
                        }                        
                    }
                    else
                    {
                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.RepairComponentColumnName));
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from either lookup are logged and shown as not found.
                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.RepairComponentColumnName));
                Logger.Error(ex);
            }
        }
    }    
}
