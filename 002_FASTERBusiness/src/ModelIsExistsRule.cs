/*
 * Resolves a model name to its model ID within a given make and writes the ID to the model ID
 * property, flagging models marked obsolete. The make ID is read as a third input, and no lookup
 * happens until both a model name and a positive make ID are present. Lookup exceptions become
 * error results with any " [{0}]" placeholder stripped.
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
    /// Ensure the model exists
    /// </summary>
    [Serializable]
    public class ModelIsExistsRule : BusinessRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModelIsExistsRule"/> class.
        /// </summary>
        /// <param name="modelProperty">The model property.</param>
        /// <param name="modelIDProperty">The modelID property.</param>
        /// <param name="makeIDProperty">The makeID property.</param>
        /// <param name="priority"></param>
        public ModelIsExistsRule(IPropertyInfo modelProperty, IPropertyInfo modelIDProperty, IPropertyInfo makeIDProperty, int priority)
            : base(modelProperty)
        {
            // The model ID appears both as input 1 and as the output. The make ID at index 2 is
            // only read.
            this.InputProperties = new System.Collections.Generic.List<IPropertyInfo>() { modelProperty, modelIDProperty, makeIDProperty };
            // Model ID becomes AffectedProperties[1], following the model name property that CSLA
            // holds at index 0.
            this.AffectedProperties.Add(this.InputProperties[1]);
            this.Priority = priority;
        }

        /// <summary>
        /// Ensure the rule method has correct signature.
        /// </summary>
        /// <param name="context">Rule context parameter.</param>
        protected override void Execute(IRuleContext context)
        {
            // Count > 2 means all three input values must be present before the rule does
            // anything.
            if (context != null && context.InputPropertyValues.Count > 2)
            {
                string prop1ValueObj = Convert.ToString(context.InputPropertyValues[this.InputProperties[0]]);
                // A null make ID converts to 0, so a model entered before its make is silently
                // skipped.
                int prop3ValueInt = Convert.ToInt32(context.InputPropertyValues[this.InputProperties[2]]);
                if (!string.IsNullOrWhiteSpace(prop1ValueObj) && prop3ValueInt > 0)
                {
                    try
                    {
                        // The lookup is keyed by make ID plus model name, not by name alone.
                        TLModelInfo model = TLModelInfo.GetInfo(prop3ValueInt, prop1ValueObj);
                        // The ID is pushed out even when the model is obsolete, so the error below
                        // sits alongside a filled ID.
                        context.AddOutValue(this.AffectedProperties[1], model.ModelID);
                        if (model.IsObsolete)
                        {
                            context.AddErrorResult(StringResource.ModelObsolete);
                        }
                    }
                    catch (Exception ex)
                    {
                        context.AddErrorResult(ex.GetBaseException().Message.Replace(" [{0}]", ""));
                    }
                }
            }
        }
    }
}
