/*
 * Checks that an integration ID resolves through IntegrationInfo and, when built with a second
 * property, writes the integration's name into it. A zero ID with a non-blank name is left alone.
 * Any failure in conversion or lookup becomes the invalid ID error.
 */
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using System;

namespace FASTER.Business
{
    [Serializable]
    public class IntegrationIDExistsRule : BusinessRule
    {
        #region Constructors

        /// <summary>Instantiates a new instance of the <see cref="IntegrationIDExistsRule"/> class.</summary>
        /// <param name="primaryProperty">The source property.</param>
        public IntegrationIDExistsRule(Csla.Core.IPropertyInfo primaryProperty, Csla.Core.IPropertyInfo secondaryProperty)
            : base(primaryProperty)
        {
            InputProperties = new System.Collections.Generic.List<Csla.Core.IPropertyInfo> { primaryProperty, secondaryProperty };
            AffectedProperties.Add(InputProperties[1]);
            // Priority 1 orders this rule before priority 2 rules such as
            // IntegrationNameExistsRule. The single-property form keeps the default priority and
            // sets no output.
            Priority = 1;
        }

        /// <summary>Instantiates a new instance of the <see cref="IntegrationIDExistsRule"/> class.</summary>
        /// <param name="primaryProperty">The source property.</param>
        public IntegrationIDExistsRule(Csla.Core.IPropertyInfo primaryProperty)
            : base(primaryProperty)
        {
            InputProperties = new System.Collections.Generic.List<Csla.Core.IPropertyInfo> { primaryProperty };
        }

        #endregion

        #region Business Rule

        protected override void Execute(IRuleContext context)
        {
            if (context != null && context.InputPropertyValues.Count > 0)
            {
                //Get inputs
                var inputID = context.InputPropertyValues[InputProperties[0]];
                object inputName = null;

                // Only the two-property form supplies a name; otherwise inputName stays null.
                if (context.InputPropertyValues.Count == 2)
                {
                    inputName = context.InputPropertyValues[InputProperties[1]];
                }

                try
                {
                    int integrationID = Convert.ToInt32(inputID);
                    string integrationName = inputName != null ? inputName.ToString() : null;

                    // Example: ID 0 with name "X" returns here with no result, while ID 0 with no
                    // name goes on to the lookup. Convert.ToInt32 maps a null ID to 0.
                    if (integrationID == 0 && !string.IsNullOrWhiteSpace(integrationName))
                    {
                        return;
                    }
                    //Get integration info
                    BusinessInfo.Integration.IntegrationInfo integrationInfo
                            = BusinessInfo.Integration.IntegrationInfo.GetInfo(integrationID);

                    if (context.InputPropertyValues.Count == 2)
                    {
                        // The table's name overwrites the secondary property.
                        context.AddOutValue(AffectedProperties[1], integrationInfo.IntegrationName);
                    }
                }
                catch (Exception)
                {
                    // Covers both a failed conversion and a failed lookup.
                    context.AddErrorResult(StringResources.IntegrationIDInvalid);
                }
            }
        }
        #endregion
    }
}
