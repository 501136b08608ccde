/*
 * Maps an integration log message type name in the primary property to its integer enum value and
 * stores that value in the secondary property, or reports the name as invalid. A blank name does
 * nothing. Unexpected exceptions are logged and rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using Csla;
using Csla.Core;
using Csla.Rules;
using Csla.Security;
using Csla.Serialization;
using Csla.Data;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;

namespace FASTER.Business
{
    /// <summary>
    /// Determines whether the entered integration log message type is valid.
    /// </summary>
    [Serializable]
    public class IntegrationLogMessageTypeIsExistsRule : BusinessRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IntegrationLogMessageTypeIsExistsRule" /> class.
        /// </summary>
        /// <param name="primaryProperty">The primary property.</param>
        /// <param name="secondaryProperty">The secondary property.</param>
        public IntegrationLogMessageTypeIsExistsRule(IPropertyInfo primaryProperty, IPropertyInfo secondaryProperty)
            : base(primaryProperty)
        {
            this.InputProperties = new List<IPropertyInfo>() { primaryProperty, secondaryProperty };
            // This addition puts the secondary property at AffectedProperties[1], after the
            // primary property that CSLA registers at index 0.
            this.AffectedProperties.Add(this.InputProperties[1]);
        }

        /// <summary>
        /// Ensure the rule method has correct signature.
        /// </summary>
        /// <param name="context">Rule context parameter.</param>
        protected override void Execute(IRuleContext context)
        {
            try
            {
                if (context != null && context.InputPropertyValues.Count > 0)
                {
                    string prop1ValueObj = Convert.ToString(context.InputPropertyValues[this.InputProperties[0]]);
                    // Error is only an initial value for the out variable; it is never written out
                    // unless parsing succeeds.
                    IntegrationLogMessageType integrationLogMessage = IntegrationLogMessageType.Error;
                    if (!string.IsNullOrWhiteSpace(prop1ValueObj))
                    {
                        // IsDefined with a string requires an exact, case-sensitive member name.
                        // For example, "error" in lower case or a numeric string is rejected here
                        // even though TryParse alone would accept it.
                        if (Enum.IsDefined(typeof(IntegrationLogMessageType), prop1ValueObj) && Enum.TryParse(prop1ValueObj, true, out integrationLogMessage))
                        {
                            // Convert.ToInt32 of the enum member stores its numeric value in the
                            // secondary property.
                            context.AddOutValue(this.AffectedProperties[1], Convert.ToInt32(integrationLogMessage));
                        }
                        else
                        {
                            context.AddErrorResult(StringResources.IntegrationLogMessageTypeInvalid);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
        }
    }
}
