/*
 * Flags a repair action code that is unknown or obsolete. Execute reads the code from the single
 * input property and looks it up with TLRepairActionInfo.GetInfo. It adds a does-not-exist error
 * when no record with a positive RepairActionID comes back, and an is-obsolete error when the
 * record is marked obsolete. Both messages embed one preformatted text that names the field and
 * the code. A lookup exception is logged and reported as does-not-exist.
 */
using System;
using System.Collections.Generic;
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;

namespace FASTER.Business
{
    /// <summary>
    ///     Repair action validation rule
    /// </summary>
    /// <seealso cref="Csla.Rules.BusinessRule" />
    [Serializable]
    public class RepairActionValidationRule : BusinessRule
    {
        #region Public Methods and Operators

        /// <summary>
        ///     Initializes a new instance of the <see cref="RepairActionValidationRule" /> class.
        /// </summary>
        /// <param name="primaryProperty">The primary property.</param>
        /// <param name="priority">The priority.</param>
        public RepairActionValidationRule(IPropertyInfo primaryProperty, int priority) : base(primaryProperty)
        {
            // The primary property is also the only input, so Execute reads its value at index 0.
            // Priority places this rule relative to other rules in the run order.
            InputProperties = new List<IPropertyInfo> {primaryProperty};
            Priority = priority;
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Executes the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        protected override void Execute(IRuleContext context)
        {
            if (context != null && context.InputPropertyValues.Count > 0)
            {
                // Get parameter values
                string code = Convert.ToString(context.InputPropertyValues[InputProperties[0]]);

                // A null or blank code skips the lookup entirely and produces no error.
                // Convert.ToString has already mapped a null value to an empty string.
                if (!string.IsNullOrWhiteSpace(code))
                {
                    // This text is built once, before the try, so the catch block can use the same
                    // field-and-code wording in its message.
                    string parameterValue = string.Format(StringResources.KeyValueDisplayMessage,
                        StringResources.RepairActionCodeDisplayText, code);
                    try
                    {
                        // Get value from database
                        TLRepairActionInfo repairActionInfo = TLRepairActionInfo.GetInfo(code);
                        // A missing record and a record with a non-positive ID are both treated as
                        // not existing.
                        if (repairActionInfo != null && repairActionInfo.RepairActionID > 0)
                        {
                            // Check for obsolete
                            if (repairActionInfo.IsObsolete)
                            {
                                context.AddErrorResult(string.Format(StringResources.IsObsoleteMessage,
                                    parameterValue));
                            }
                        }
                        else
                        {
                            context.AddErrorResult(string.Format(StringResources.DoesNotExistMessage,
                                parameterValue));
                        }
                    }
                    catch (Exception ex)
                    {
                        // A lookup failure becomes a validation error on the code property instead
                        // of an exception escaping the rule.
                        Logger.Error(ex);
                        context.AddErrorResult(string.Format(StringResources.DoesNotExistMessage,
                            parameterValue));
                    }
                }
            }
        }

        #endregion
    }
}
