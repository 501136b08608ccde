/*
 * Resolves a color name to its lookup record, writes the record's ColorID to the secondary
 * property, and flags obsolete colors. Blank or whitespace names are skipped without any lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Csla.Core;
using Csla.Properties;
using Csla.Rules;
using FASTER.Application.Common;

namespace FASTER.Business
{
    [Serializable]
    public class ColorIsExistsRule : BusinessRule
    {
        public ColorIsExistsRule(IPropertyInfo primaryProperty, IPropertyInfo secondaryProperty, int priority)
          : base(primaryProperty)
        {
            this.InputProperties = new List<IPropertyInfo>()
            {
                primaryProperty,
                secondaryProperty
            };
            // The base constructor already holds the primary property at index 0 of
            // AffectedProperties, so the secondary property becomes index 1, which is the slot
            // Execute writes to.
            this.AffectedProperties.Add(this.InputProperties[1]);
            this.Priority = priority;
        }

        protected override void Execute(IRuleContext context)
        {
            if (context == null || context.InputPropertyValues.Count <= 0)
                return;
            string Color = Convert.ToString(context.InputPropertyValues[this.InputProperties[0]]);

            if (!String.IsNullOrWhiteSpace(Color))
            {
                try
                {
                    FASTER.Application.TableLookup.TLColorInfo TLColorInfo = FASTER.Application.TableLookup.TLColorInfo.GetInfo(Color);
                    // The ID is written before the obsolete test, so an obsolete color still
                    // receives its ID alongside the error.
                    context.AddOutValue(this.AffectedProperties[1], TLColorInfo.ColorID);
                    if (TLColorInfo.IsObsolete)
                        context.AddErrorResult(string.Format(FASTER.WebApi.Models.Common.StringResource.ObjectIsObsolete, "Color"));
                }
                catch (Exception ex)
                {
                    // Any lookup failure is logged and then reported as the innermost exception's
                    // message with " [{0}]" removed.
                    Logger.Error(ex);
                    context.AddErrorResult(ex.GetBaseException().Message.Replace(" [{0}]", ""));
                }
            }
        }
    }
}
