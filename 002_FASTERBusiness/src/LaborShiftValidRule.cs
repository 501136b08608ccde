/*
 * Resolves an imported labor shift description to its shift ID by searching the labor shift list.
 * It either writes the ID to the ID property or adds a not-found or obsolete error to the
 * description property. An empty description passes with no lookup and no output.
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
    public class LaborShiftValidRule : BusinessRule
    {
        #region Ctor
        public LaborShiftValidRule(IPropertyInfo shiftProperty, IPropertyInfo shiftIDProperty) : base(shiftProperty)
        {
            InputProperties = new List<IPropertyInfo> { shiftProperty };
            AffectedProperties.Add(shiftIDProperty);
        }
        #endregion

        protected override void Execute(IRuleContext context)
        {
            try
            {
                string shift = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);
                if (!string.IsNullOrEmpty(shift))
                {                    
                    // The first shift whose description matches, ignoring case, is taken; two
                    // shifts with the same description resolve to whichever comes first in the
                    // list.
                    TLLaborShiftInfo info = TLLaborShiftInfoList.GetInfoList().FirstOrDefault(x => x.LaborShiftDesc.Equals(shift, StringComparison.OrdinalIgnoreCase));
                    // A null result and an ID of zero or less both count as not found.
                    if (info != null && info.LaborShiftID > 0)
                    {
                        if (info.IsObsolete)
                        {
                            context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.ShiftColumnName));
                        }
                        else
                        {
                            context.AddOutValue(AffectedProperties[1], info.LaborShiftID);
                        }
                    }
                    else
                    {
                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.ShiftColumnName));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the search is logged and reported as a not-found shift.
                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.ShiftColumnName));
                Logger.Error(ex);
            }
        }
    }
}
