/*
 * Adds the item request error when the primary property's value does not resolve through
 * PartRequestInfo.GetInfo.
 */
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using System;

namespace FASTER.Business
{
    [Serializable]
    public class ItemRequestIsExistsRule : BusinessRule
    {
        #region Constructors

        /// <summary>Instantiates a new instance of the <see cref="ItemRequestIsExistsRule"/> class.</summary>
        /// <param name="primaryProperty">The source property to validate ItemRequestID.</param>
        public ItemRequestIsExistsRule(Csla.Core.IPropertyInfo primaryProperty) : base(primaryProperty)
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
                    // Every value is looked up: null converts to 0 and goes to GetInfo. A
                    // non-numeric value throws inside the try, so it gets the same error as an
                    // unknown ID.
                    int orderId = Convert.ToInt32(input);
                    BusinessInfo.Parts.PartRequestInfo order = BusinessInfo.Parts.PartRequestInfo.GetInfo(orderId);
                }
                catch (Exception)
                {
                    // Any exception, from conversion or lookup, maps to this one message.
                    context.AddErrorResult(StringResources.ItemRequestDoesNotExist);
                }
            }
        }
        #endregion
    }
}
