/*
 * Resolves an imported standard labor rate to a labor rate ID, but only when the import mode is
 * Create; in any other mode, or for a rate of zero or less, the rule does nothing. The rate is
 * matched against the full labor rate list and the first entry with an equal standard rate wins.
 * That entry's ID is written to the ID property unless the entry is obsolete.
 */
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.Common.Import;
using FASTER.Application.TableLookup;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FASTER.Business
{
    public class LaborRateValidRule : BusinessRule
    {
        #region Ctor
        public LaborRateValidRule(IPropertyInfo laborRateProperty, IPropertyInfo importBehaviourProperty, IPropertyInfo laborRateIDProperty) : base(laborRateProperty)
        {
            // The import mode is the second input. The ID property is the only affected property
            // added after the primary rate property, so it is written through AffectedProperties
            // index 1.
            InputProperties = new List<IPropertyInfo> { laborRateProperty, importBehaviourProperty };
            AffectedProperties.Add(laborRateIDProperty);
        }
        #endregion

        protected override void Execute(IRuleContext context)
        {
            try
            {
                decimal laborRate = (decimal)context.InputPropertyValues[InputProperties[0]];
                ImportMode importBehaviour = (ImportMode)context.InputPropertyValues[InputProperties[1]];
                if (laborRate > 0 && importBehaviour == ImportMode.Create)
                {
                   
                    // Decimal equality is numeric, so an entered 45.0 matches a stored 45.00.
                    TLLaborRateInfo info = TLLaborRateInfoList.GetInfoList().FirstOrDefault(x => x.StandardRate.Equals(laborRate));
                    if (info != null && info.LaborRateID > 0)
                    {
                        if (info.IsObsolete)
                        {
                            context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.ObsoleteMessage, ImportStringResources.LaborRateColumnName));
                        }
                        else
                        {
                            context.AddOutValue(AffectedProperties[1], info.LaborRateID);
                        }
                    }
                    else
                    {
                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.LaborRateColumnName));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including an unboxing cast on a null rate or mode, is logged and
                // reported as a not-found rate.
                context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.NotFoundMessage, ImportStringResources.LaborRateColumnName));
                Logger.Error(ex);
            }
        }
    }
}
