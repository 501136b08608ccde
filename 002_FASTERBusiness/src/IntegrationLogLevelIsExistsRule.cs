/*
 * Turns an integration log level name held in the primary property into its integer enum value and
 * writes that value to the secondary property, or flags the name as invalid. Execute runs only
 * when input values are present and skips a blank name. Any unexpected exception is logged and
 * rethrown rather than turned into a rule error.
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
    /// Determines whether the entered integration log level is valid.
    /// </summary>
    public class IntegrationLogLevelIsExistsRule : BusinessRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IntegrationLogLevelIsExistsRule"/> class.
        /// </summary>
        /// <param name="primaryProperty">The primary property.</param>
        /// <param name="secondaryProperty">The secondary property.</param>
        public IntegrationLogLevelIsExistsRule(IPropertyInfo primaryProperty, IPropertyInfo secondaryProperty)
            : base(primaryProperty)
        {
            this.InputProperties = new List<IPropertyInfo>() { primaryProperty, secondaryProperty };
            // The primary property sits at AffectedProperties[0] under CSLA, so the secondary
            // property becomes AffectedProperties[1].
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
                    // Low only seeds the out variable; it is written out only after TryParse
                    // succeeds and replaces it.
                    IntegrationLogLevel integrationLogLevel = IntegrationLogLevel.Low;
                    if (!string.IsNullOrWhiteSpace(prop1ValueObj))
                    {
                        // Enum.IsDefined with a string matches member names exactly and is
                        // case-sensitive. A numeric string such as "1", or a name in different
                        // casing, fails here, so the case-insensitive TryParse only ever sees
                        // exact names.
                        if (Enum.IsDefined(typeof(IntegrationLogLevel), prop1ValueObj) && Enum.TryParse(prop1ValueObj, true, out integrationLogLevel))
                        {
                            // The output is the member's underlying integer, not its name.
                            context.AddOutValue(this.AffectedProperties[1], Convert.ToInt32(integrationLogLevel));
                        }
                        else
                        {
                            context.AddErrorResult(StringResources.IntegrationLogLevelInvalid);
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
