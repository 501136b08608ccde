/*
 * Rejects a date-time value outside the range from WebApiConstants.MinimumDateTime to
 * MaximumDateTime, adding an error that names the field and shows both bounds. The constructor
 * stores the field name and a flag that chooses whether the bounds are shown as dates only or with
 * times. A null value is skipped. Any exception is logged and rethrown rather than turned into a
 * validation error.
 */
using System;
using System.Collections.Generic;
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;

namespace FASTER.Business
{
    /// <summary>
    ///     Validate date time rule
    /// </summary>
    /// <seealso cref="Csla.Rules.BusinessRule" />
    [Serializable]
    public class ValidateDateTimeRule : BusinessRule
    {
        #region Properties

        /// <summary>
        /// Caller-supplied text placed first in the error message. It is set only in the
        /// constructor.
        /// </summary>
        public string DisplayFieldName { get; private set; }
        /// <summary>
        /// When true, the bounds shown in the message are cut down to their date part.
        /// </summary>
        public bool DisplayOnlyDate { get; private set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Initializes a new instance of the <see cref="ValidateDateTimeRule" /> class.
        /// </summary>
        /// <param name="datetimeProperty">The date time property.</param>
        /// <param name="displayFieldName">Display name for error message</param>
        /// <param name="displayOnlyDate">Indicates whether only date is required in error message , else date/time</param>
        /// <param name="priority">The priority.</param>
        public ValidateDateTimeRule(IPropertyInfo datetimeProperty, string displayFieldName, bool displayOnlyDate, int priority) : base(datetimeProperty)
        {
            InputProperties = new List<IPropertyInfo> { datetimeProperty };
            DisplayFieldName = displayFieldName;
            DisplayOnlyDate = displayOnlyDate;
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
            try
            {
                if (context != null && context.InputPropertyValues.Count > 0)
                {
                    // Get parameter value
                    object dateTimeValueObject = context.InputPropertyValues[InputProperties[0]];
                    // A null value adds no error.
                    if (dateTimeValueObject != null)
                    {
                        // Convert.ToDateTime throws on a value it cannot convert. That exception
                        // reaches the catch below and is rethrown.
                        DateTime dateTimeValue = Convert.ToDateTime(dateTimeValueObject);
                        // Both bounds are inclusive: a value equal to either limit passes.
                        if (dateTimeValue < WebApiConstants.MinimumDateTime ||
                            dateTimeValue > WebApiConstants.MaximumDateTime)
                        {
                            // The bounds are formatted only when an error is actually reported.
                            string minDateDisplayValue = WebApiConstants.MinimumDateTime.ToString("MM/dd/yyyy hh:mm tt");
                            string maxDateDisplayValue = WebApiConstants.MaximumDateTime.ToString("MM/dd/yyyy hh:mm tt");

                            if (DisplayOnlyDate)
                            {
                                // The formatted text has a space between the date part and the
                                // time part, so keeping everything before the first space leaves
                                // just the MM/dd/yyyy portion.
                                minDateDisplayValue = minDateDisplayValue.Substring(0, minDateDisplayValue.IndexOf(' '));
                                maxDateDisplayValue = maxDateDisplayValue.Substring(0, maxDateDisplayValue.IndexOf(' '));
                            }

                            context.AddErrorResult(string.Format(StringResources.ValidateDateTimeMessage, DisplayFieldName,
                            minDateDisplayValue, maxDateDisplayValue));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // throw; rethrows the original exception with its stack trace after logging it, so
                // the caller sees the failure.
                throw;
            }
        }

        #endregion
    }
}
