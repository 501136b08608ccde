/*
 * Validates an imported direct charge status against the status lookup and adds a not-found or
 * obsolete error to the status property. It writes no output value, and an obsolete status is
 * rejected in every case.
 */
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using System;
using System.Collections.Generic;

namespace FASTER.Business
{
    public class DirectChargeStatusValidRule : BusinessRule
    {
        #region Ctor
        public DirectChargeStatusValidRule(IPropertyInfo statusProperty) : base(statusProperty)
        {
            InputProperties = new List<IPropertyInfo> { statusProperty };
        }
        #endregion

        protected override void Execute(IRuleContext context)
        {
            try
            {
                string status = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);
                // An empty status passes without a lookup.
                if (!string.IsNullOrEmpty(status))
                {

                    TLDirectChargeStatus info = TLDirectChargeStatus.Get(status);

                    // A null result and an ID of zero or less both count as not found.
                    if (info != null && info.DirectChargeStatusID > 0)
                    {
                        if (info.IsObsolete)
                        {
                            context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.DirectChargeStatusColumnName));
                        }                        
                    }
                    else
                    {
                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.DirectChargeStatusColumnName));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during the conversion or the lookup is logged and reported as a
                // not-found status.
                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.DirectChargeStatusColumnName));
                Logger.Error(ex);
            }
        }
    }    
}
