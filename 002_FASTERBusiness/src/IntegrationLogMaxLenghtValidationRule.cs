/*
 * Limits the length of an integration log value to a maximum read from the MaxLengthErrorLogSave
 * application setting. The error message uses the display name passed to the constructor. A
 * missing or non-positive setting disables the check.
 */
using Csla.Core;
using Csla.Properties;
using Csla.Rules;
using FASTER.Application.Common;
using System;
using System.Collections.Generic;

namespace FASTER.Business
{
    [Serializable]
    public class IntegrationLogMaxLenghtValidationRule : BusinessRule
    {
        /// <summary>
        /// Caller-supplied display name used in the error text, so it does not depend on the
        /// property's own name.
        /// </summary>
        private string _primaryPropertyNameToDisplay { get; set; }

        public IntegrationLogMaxLenghtValidationRule(IPropertyInfo primaryProperty, string primaryPropertyNameToDisplay)
          : base(primaryProperty)
        {
            this.InputProperties = new List<Csla.Core.IPropertyInfo>() { primaryProperty };
            this._primaryPropertyNameToDisplay = primaryPropertyNameToDisplay;
        }

        protected override void Execute(IRuleContext context)
        {
            if (context != null && context.InputPropertyValues.Count > 0)
            {
                try
                {
                    // Convert.ToString turns a null value into an empty string, so null is checked
                    // like an empty value.
                    string value = Convert.ToString(context.InputPropertyValues[this.InputProperties[0]]);
                    int len = 0;
                    // A setting that does not parse leaves len at 0; like any value of 0 or less,
                    // this switches the check off.
                    int.TryParse(Function.ApplicationSettings(ApplicationSetting.MaxLengthErrorLogSave), out len);
                        if (len > 0)
                        {
                            // A false result from Function.CheckLength is reported as exceeding
                            // len, with the display name and limit filled into the message.
                            if (!Function.CheckLength(value, len))
                            {
                                context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, this._primaryPropertyNameToDisplay, len));
                            }
                        }
                }
                catch (Exception ex)
                {
                    // Any failure, such as in reading the setting, is reported as the innermost
                    // exception's message with " [{0}]" removed.
                    context.AddErrorResult(ex.GetBaseException().Message.Replace(" [{0}]", ""));
                }
            }
        }

    }
}
