using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using System;

namespace FASTER.Business
{
    /// <summary>
    /// Fails when a positive ignition status ID does not resolve through IXLATOIgnitionStatusInfo.
    /// </summary>
    [Serializable]
    public class IgnitionStatusIsExistRule : BusinessRule
    {
        #region Constructors

        /// <summary>Instantiates a new instance of the <see cref="IgnitionStatusIsExistRule"/> class.</summary>
        /// <param name="primaryProperty">The source property to validate IgnitionStatusID in Asset Identification.</param>
        public IgnitionStatusIsExistRule(Csla.Core.IPropertyInfo primaryProperty) : base(primaryProperty)
        {
            InputProperties = new System.Collections.Generic.List<Csla.Core.IPropertyInfo> { primaryProperty };
        }

        #endregion

        #region Business Rule

        protected override void Execute(IRuleContext context)
        {
            if (context != null && context.InputPropertyValues.Count > 0)
            {
                var input = context.InputPropertyValues[InputProperties[0]];
                try
                {
                    int _ignitionId = Convert.ToInt32(input);
                    // An ID of zero or less is not looked up, so an empty value passes.
                    if (_ignitionId > 0)
                    {
                        // Only the exception matters here. The result is thrown away.
                        IXLATOIgnitionStatusInfo.GetInfo(_ignitionId);
                    }
                }
                catch (Exception)
                {
                    // A conversion failure on the input also lands here, so a value that is not
                    // numeric gets the same message.
                    context.AddErrorResult(StringResources.IgnitionStatusIDInvalid);
                }
            }
        }
        #endregion
    }
}
