using System;
using System.Collections.Generic;
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;

namespace FASTER.Business
{
    /// <summary>
    ///     Validate decimal range rule
    /// </summary>
    /// <seealso cref="Csla.Rules.BusinessRule" />
    [Serializable]
    public class ValidateDecimalRangeRule : BusinessRule
    {
        #region Properties

        /// <summary>
        /// Name shown in the error message in place of the property name.
        /// </summary>
        public string DisplayFieldName { get; private set; }
        /// <summary>
        /// Inclusive upper limit; the lower limit is always zero.
        /// </summary>
        public decimal MaxRange { get; private set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Initializes a new instance of the <see cref="ValidateDecimalRangeRule" /> class.
        /// </summary>
        /// <param name="decimalProperty">The decimal property.</param>
        /// <param name="maxRange">Max value range</param>
        /// <param name="displayFieldName">Display name for error message</param>
        /// <param name="priority">The priority.</param>
        public ValidateDecimalRangeRule(IPropertyInfo decimalProperty, decimal maxRange, string displayFieldName, int priority) : base(decimalProperty)
        {
            InputProperties = new List<IPropertyInfo> {decimalProperty};
            MaxRange = maxRange;
            DisplayFieldName = displayFieldName;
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
            // Exceptions are logged and rethrown, not reported as a validation error.
            try
            {
                if (context != null && context.InputPropertyValues.Count > 0)
                {
                    // Get parameter value
                    object decimalValueObject = context.InputPropertyValues[InputProperties[0]];
                    // A null value passes; zero is the smallest value allowed.
                    if (decimalValueObject != null)
                    {
                        decimal decimalValue = Convert.ToDecimal(decimalValueObject);
                        // Both ends are inclusive: 0 and MaxRange pass, and any negative value
                        // fails.
                        if (decimalValue < decimal.Zero || decimalValue >
                            MaxRange)
                        {
                            context.AddErrorResult(string.Format(StringResources.DecimalRangeMessage,
                                DisplayFieldName, Convert.ToString(MaxRange)));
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

        #endregion
    }
}
