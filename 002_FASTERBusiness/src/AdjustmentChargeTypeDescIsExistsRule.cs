/*
 * Checks that an adjustment charge type description names an existing, non-obsolete charge type in
 * the lookup table. A blank description or a null context is ignored. An entry that exists but is
 * obsolete, and an entry that is missing, each add an error to the primary property, and a failed
 * lookup is logged and reported as missing.
 */
using System;
using System.Collections.Generic;
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
namespace FASTER.Business
{
    [Serializable]
    public class AdjustmentChargeTypeDescIsExistsRule : BusinessRule
    {
        public AdjustmentChargeTypeDescIsExistsRule(IPropertyInfo AdjustmentChargeTypeDescProperty, int priority)
            : base(AdjustmentChargeTypeDescProperty)
        {
            InputProperties = new List<IPropertyInfo> { AdjustmentChargeTypeDescProperty };
            Priority = priority;
        }
        protected override void Execute(IRuleContext context)
        {

            if (context != null)
            {

                if (context.InputPropertyValues.Count > 0)
                {
                    string description = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);

                    if (!string.IsNullOrWhiteSpace(description))
                    {
                        // This text is built once so the obsolete, missing and exception paths all
                        // show the same pairing of display label and entered description.
                        string keyValueDisplayMsg = string.Format(StringResources.KeyValueDisplayMessage, StringResources.AdjustmentChargeTypeDescDisplayText, description);
                        try
                        {
                            TLAccountChargeTypeInfo accountChargeTypeResponse = TLAccountChargeTypeInfo.GetInfo(description);

                            // A null result or an ID of zero or less both count as missing; an
                            // existing entry passes unless it is flagged obsolete.
                            if (accountChargeTypeResponse != null && accountChargeTypeResponse.AccountChargeTypeID > 0)
                            {
                                if (accountChargeTypeResponse.IsObsolete)
                                {
                                    context.AddErrorResult(string.Format(StringResources.IsObsoleteMessage, keyValueDisplayMsg));
                                }
                            }
                            else
                            {
                                context.AddErrorResult(string.Format(StringResources.DoesNotExistMessage, keyValueDisplayMsg));
                            }
                        }
                        catch (Exception ex)
                        {
                            // Exceptions are not rethrown: the failure is logged and shown to the
                            // user as the does-not-exist message.
                            Logger.Error(ex);
                            context.AddErrorResult(string.Format(StringResources.DoesNotExistMessage, keyValueDisplayMsg));
                        }
                    }
                }
            }
        }
    }
}
