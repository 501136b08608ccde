using System;
using Csla.Core;
using Csla.Rules;
using Csla.Security;
using Csla.Serialization;
using FASTER.Application.TableLookup;
using FASTER.WebApi.Models.Common;

namespace FASTER.Business
{
    /// <summary>
    /// Class to validate Acquire Type
    /// </summary>
    [Serializable]
    public class AcquireTypeIsExistsRule : BusinessRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AcquireTypeIsExistsRule"/> class.
        /// </summary>
        /// <param name="AcquireTypeProperty">The Acquire Type property.</param>
        /// <param name="AcquireTypeIDProperty">The Acquire Type ID property.</param>
        /// <param name="priority"></param>
        public AcquireTypeIsExistsRule(IPropertyInfo AcquireTypeProperty, IPropertyInfo AcquireTypeIDProperty, int priority)
            : base(AcquireTypeProperty)
        {
            // Index 0 is the acquire type text; index 1 is the ID field that receives the lookup
            // result.
            this.InputProperties = new System.Collections.Generic.List<IPropertyInfo>() { AcquireTypeProperty, AcquireTypeIDProperty };
            this.AffectedProperties.Add(this.InputProperties[1]);
            Priority = priority;
        }

        /// <summary>
        /// Ensure the rule method has correct signature.
        /// </summary>
        /// <param name="context">Rule context parameter.</param>
        protected override void Execute(IRuleContext context)
        {
            // Both input values must be present before the lookup runs.
            if (context != null && context.InputPropertyValues.Count > 1)
            {
                string prop1ValueObj = Convert.ToString(context.InputPropertyValues[this.InputProperties[0]]);
                if (!string.IsNullOrWhiteSpace(prop1ValueObj))
                {
                    try
                    {
                        TLAcquireTypeInfo result = TLAcquireTypeInfo.GetInfo(prop1ValueObj);
                        // The ID is written even when the type is obsolete, so the record is
                        // linked and also flagged with an error.
                        context.AddOutValue(this.AffectedProperties[1], result.AcquireTypeID);
                        if (result.IsObsolete)
                        {
                            context.AddErrorResult(StringResource.AcquireTypeObsolete);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed lookup becomes a validation message; the " [{0}]" placeholder
                        // is removed from the text shown to the user.
                        context.AddErrorResult(ex.GetBaseException().Message.Replace(" [{0}]", ""));
                    }
                }
            }
        }
    }
}
