using System;
using Csla.Core;
using Csla.Rules;
using Csla.Security;
using Csla.Serialization;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;

namespace FASTER.Business
{
    /// <summary>
    /// Ensure the state exists
    /// </summary>
    [Serializable]
    public class StateIsExistsRule : BusinessRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StateIsExistsRule"/> class.
        /// </summary>
        /// <param name="primaryProperty">The primary property.</param>
        /// <param name="secondaryProperty">The secondary property.</param>
        /// <param name="priority"></param>
        public StateIsExistsRule(IPropertyInfo primaryProperty, IPropertyInfo secondaryProperty, int priority)
            : base(primaryProperty)
        {
            // Index 0 is the state text; index 1 is the state ID field that receives the result.
            this.InputProperties = new System.Collections.Generic.List<IPropertyInfo>() { primaryProperty, secondaryProperty };
            // This lands at AffectedProperties[1], which Execute writes to.
            this.AffectedProperties.Add(this.InputProperties[1]);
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
                // Blank input is skipped, so the state ID keeps its previous value.
                if (!string.IsNullOrWhiteSpace(prop1ValueObj))
                {
                    try
                    {
                        // The state ID is written only if the lookup succeeds; a failure leaves
                        // the ID unchanged.
                        context.AddOutValue(this.AffectedProperties[1], IXLATOStateInfo.GetInfo(prop1ValueObj).StateID);
                    }
                    catch (Exception ex)
                    {
                        // An unknown state is reported with the " [{0}]" placeholder removed from
                        // the message.
                        context.AddErrorResult(ex.GetBaseException().Message.Replace(" [{0}]", ""));
                    }
                }
            }
        }
    }
}
