/*
 * Resolves an integration name to its ID through IntegrationInfo and writes the ID into the
 * secondary property, but only while that ID is not positive. A missing name or a failed lookup
 * adds the invalid name error.
 */
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using System;

namespace FASTER.Business
{
    [Serializable]
    public class IntegrationNameExistsRule : BusinessRule
    {
        #region Constructors

        /// <summary>Instantiates a new instance of the <see cref="IntegrationNameExistsRule"/> class.</summary>
        /// <param name="primaryProperty">The source property.</param>
        public IntegrationNameExistsRule(Csla.Core.IPropertyInfo primaryProperty, Csla.Core.IPropertyInfo secondaryProperty)
            : base(primaryProperty)
        {
            InputProperties = new System.Collections.Generic.List<Csla.Core.IPropertyInfo> { primaryProperty, secondaryProperty };
            AffectedProperties.Add(InputProperties[1]);
            // Runs after priority 1 rules such as IntegrationIDExistsRule.
            Priority = 2;
        }

        #endregion

        #region Business Rule

        protected override void Execute(IRuleContext context)
        {
            if (context != null && context.InputPropertyValues.Count > 0)
            {
                //Get inputs
                var inputName = context.InputPropertyValues[InputProperties[0]];
                var inputIntegrationID = context.InputPropertyValues[InputProperties[1]];

                try
                {
                    //Get inputs
                    var input = inputName.ToString();
                    int integrationID = Convert.ToInt32(inputIntegrationID);
                    // The name is converted before this test, so a null name throws from ToString
                    // and is reported as invalid even with a positive ID. Example: with name "X",
                    // an ID of 5 ends the rule with no result, while an ID of 0 looks "X" up and
                    // writes the found ID back.
                    if (integrationID > 0)
                    {
                        return;
                    }
                    //Get integration info
                    BusinessInfo.Integration.IntegrationInfo integrationInfo 
                            = BusinessInfo.Integration.IntegrationInfo.GetInfo(null, input, true);

                    context.AddOutValue(AffectedProperties[1], integrationInfo.IntegrationID);
                }
                catch (Exception)
                {
                    context.AddErrorResult(StringResources.IntegrationNameInvalid);
                }
            }
        }
        #endregion
    }
}
