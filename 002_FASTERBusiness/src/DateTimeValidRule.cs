/*
 * Checks a labor entry's start and end times against its work order's in and out dates. Execute
 * reads seven inputs by position and fills in a missing out date from the modified date, the
 * created date or the current time. It then runs a chain of comparisons in which only the first
 * failing one is reported. The import mode input decides whether an end time past the out date
 * counts as an error.
 */
using FASTER.Application.Common;
using FASTER.Application.Common.Import;
using Csla.Core;
using Csla.Rules;
using System;
using System.Data.SqlTypes;

namespace FASTER.Business
{
    public class DateTimeValidRule : BusinessRule
    {
        /// <summary>
        /// The end time is the primary property; the start time is added as an affected property,
        /// though Execute writes no out value for it.
        /// </summary>
        public DateTimeValidRule(IPropertyInfo workOrderInDateProperty, IPropertyInfo workOrderOutDateProperty, IPropertyInfo createdDateProperty, IPropertyInfo modifiedDateProperty, IPropertyInfo startDateTimeProperty, IPropertyInfo endDateTimeProperty, IPropertyInfo importBehaviourProperty) : base(endDateTimeProperty)
        {
            InputProperties = new System.Collections.Generic.List<IPropertyInfo> { workOrderInDateProperty, workOrderOutDateProperty, createdDateProperty, modifiedDateProperty, startDateTimeProperty, endDateTimeProperty, importBehaviourProperty };
            AffectedProperties.Add(startDateTimeProperty);
        }

        protected override void Execute(IRuleContext context)
        {
            try
            {
                DateTime workOrderInDate = (DateTime)context.InputPropertyValues[InputProperties[0]];
                DateTime? workOrderOutDate = (DateTime?)context.InputPropertyValues[InputProperties[1]];
                DateTime createdDate = (DateTime)context.InputPropertyValues[InputProperties[2]];
                DateTime modifiedDate = (DateTime)context.InputPropertyValues[InputProperties[3]];

                DateTime startDateTime = (DateTime)context.InputPropertyValues[InputProperties[4]];
                DateTime endDateTime = (DateTime)context.InputPropertyValues[InputProperties[5]];
                ImportMode importBehaviour = (ImportMode)context.InputPropertyValues[InputProperties[6]];

                // DateTime.MinValue marks an unset date; if any of these three is unset, no check
                // is done.
                if (workOrderInDate != DateTime.MinValue && !startDateTime.Equals(DateTime.MinValue) && !endDateTime.Equals(DateTime.MinValue))
                {
                    if (workOrderOutDate == null)
                    {
                        // Fallback order: modified date, else created date, else the current time.
                        workOrderOutDate = modifiedDate != DateTime.MinValue ? modifiedDate : (createdDate != DateTime.MinValue ? createdDate : DateTime.Now);

                        // A derived date outside SQL Server's datetime range ends the rule with no
                        // error and no checks; a supplied out date is not range checked.
                        if (workOrderOutDate < SqlDateTime.MinValue.Value || workOrderOutDate > SqlDateTime.MaxValue.Value)
                            return;
                    }

                    // The else-if order sets priority, so start after end is reported before any
                    // comparison with the work order dates, and one entry gets at most one error.
                    if (startDateTime > endDateTime)
                    {
                        context.AddErrorResult(InputProperties[4], ImportStringResources.StartDateTimeGreaterThanEndDateTime);
                    }
                    else if (startDateTime < workOrderInDate)
                    {
                        context.AddErrorResult(InputProperties[4], string.Format(ImportStringResources.LaborStartDateTimeValidation, workOrderInDate));
                    }
                    else if (endDateTime < workOrderInDate)
                    {
                        context.AddErrorResult(InputProperties[5], string.Format(ImportStringResources.LaborEndDateTimeValidation, workOrderInDate));
                    }
                    else if (startDateTime > workOrderOutDate)
                    {
                        context.AddErrorResult(InputProperties[4], string.Format(ImportStringResources.LaborFutureStartDateTimeValidation, workOrderOutDate));
                    }
                    else if (importBehaviour == ImportMode.Default && endDateTime > workOrderOutDate)
                    {
                        context.AddErrorResult(InputProperties[5], string.Format(ImportStringResources.LaborFutureEndDateTimeValidation, workOrderOutDate));
                    }
                }
            }
            catch (Exception exception)
            {
                // Cast failures, such as a null value for a non-nullable date, are reported on the
                // start time property.
                context.AddErrorResult(InputProperties[4], exception.GetBaseException().Message);
                Logger.Error(exception);
            }
        }
    }
}
