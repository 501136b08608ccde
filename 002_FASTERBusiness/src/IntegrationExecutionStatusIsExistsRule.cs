/*
 * Turns a text status on the primary property into the numeric value of IntegrationExecutionStatus
 * and writes it to the secondary property. Blank input is ignored, and unknown text adds the
 * invalid status error. Unexpected exceptions are logged and rethrown.
 */
using Csla.Rules;
using FASTER.Application.Common;
using System;
using System.Collections.Generic;


namespace FASTER.Business
{
    [Serializable]
    public class IntegrationExecutionStatusIsExistsRule : BusinessRule
    {
        #region Constructors

        /// <summary>Instantiates a new instance of the <see cref="IntegrationExecutionStatusIsExistsRule"/> class.</summary>
        /// <param name="primaryProperty">The source property to validate.</param>
        public IntegrationExecutionStatusIsExistsRule(Csla.Core.IPropertyInfo primaryProperty, Csla.Core.IPropertyInfo secondaryProperty) : base(primaryProperty)
        {
            InputProperties = new System.Collections.Generic.List<Csla.Core.IPropertyInfo> { primaryProperty, secondaryProperty };
            // The primary property is already AffectedProperties[0], so the secondary becomes
            // index 1, which Execute writes to.
            AffectedProperties.Add(InputProperties[1]);
        }

        #endregion

        #region Business Rule

        protected override void Execute(IRuleContext context)
        {
            try
            {
                if (context != null && context.InputPropertyValues.Count > 0)
                {
                    //Get inputs
                    var inputStartedBy = Convert.ToString(context.InputPropertyValues[InputProperties[0]]).Replace(" ", string.Empty).Replace("/", string.Empty);

                    IntegrationExecutionStatus integrationStatus = IntegrationExecutionStatus.Unknown;

                    if (!string.IsNullOrWhiteSpace(inputStartedBy))
                    {
                        // Spaces and slashes are stripped first, so "A B/C" is tested as "ABC".
                        // Enum.IsDefined on a string matches names case-sensitively, so the
                        // case-insensitive TryParse only converts names already matched exactly.
                        if (Enum.IsDefined(typeof(IntegrationExecutionStatus), inputStartedBy) && Enum.TryParse(inputStartedBy, true, out integrationStatus))
                        {
                            context.AddOutValue(AffectedProperties[1], Convert.ToInt32(integrationStatus));
                        }
                        else
                        {
                            context.AddErrorResult(StringResources.IntegrationExecutionStatusInvalid);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged before rethrowing so the failure still reaches the caller.
                Logger.Error(ex);
                throw;
            }
        }
        #endregion
    }
}
