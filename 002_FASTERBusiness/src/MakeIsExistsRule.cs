/*
 * Resolves a make name in the primary property to its ID through the make lookup, writes the ID to
 * the secondary property, and flags makes marked obsolete. A blank name is skipped. A lookup
 * exception becomes an error result built from the base exception's message, with any " [{0}]"
 * placeholder removed.
 */
using System;
using Csla.Core;
using Csla.Rules;
using Csla.Security;
using Csla.Serialization;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using FASTER.WebApi.Models.Common;

namespace FASTER.Business
{
    /// <summary>
    /// Ensure the make exists
    /// </summary>
    [Serializable]
    public class MakeIsExistsRule : BusinessRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MakeIsExistsRule"/> class.
        /// </summary>
        /// <param name="primaryProperty">The primary property.</param>
        /// <param name="secondaryProperty">The secondary property.</param>
        /// <param name="priority"></param>
        public MakeIsExistsRule(IPropertyInfo primaryProperty, IPropertyInfo secondaryProperty, int priority)
            : base(primaryProperty)
        {
            this.InputProperties = new System.Collections.Generic.List<IPropertyInfo>() { primaryProperty, secondaryProperty };
            // The secondary property becomes AffectedProperties[1], because CSLA keeps the primary
            // property at index 0.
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
                if (!string.IsNullOrWhiteSpace(prop1ValueObj))
                {
                    try
                    {
                        TLMakeInfo result = TLMakeInfo.GetInfo(prop1ValueObj);
                        // The ID is written before the obsolete check, so an obsolete make still
                        // fills the ID property while also raising an error.
                        context.AddOutValue(this.AffectedProperties[1], result.MakeID);
                        if (result.IsObsolete)
                        {
                            context.AddErrorResult(StringResource.MakeObsolete);
                        }
                    }
                    catch (Exception ex)
                    {
                        // GetBaseException reaches the innermost exception, so the user sees the
                        // root-cause message instead of a wrapper's message.
                        context.AddErrorResult(ex.GetBaseException().Message.Replace(" [{0}]", ""));
                    }
                }
            }
        }
    }
}
