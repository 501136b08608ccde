/*
 * Checks the delivered and returned times of a sublet against the work order's in and out dates
 * and against each other. It also requires a returned time once the repair status reads as
 * complete. The returned time is the primary property and carries most errors; the delivered time
 * gets an error only when it falls outside the work order window. The rule writes no values.
 */
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FASTER.Business
{
    public class SubletDateTimeValidRule : BusinessRule
    {
        #region Ctor
        public SubletDateTimeValidRule(IPropertyInfo dateTimeDeliveredProperty, IPropertyInfo dateTimeReturnedProperty, IPropertyInfo workOrderInDateProperty, 
            IPropertyInfo workOrderOutDateProperty, IPropertyInfo repairStatusProperty) : base(dateTimeReturnedProperty)
        {
            InputProperties = new List<IPropertyInfo> { dateTimeDeliveredProperty, dateTimeReturnedProperty, workOrderInDateProperty, workOrderOutDateProperty, repairStatusProperty };
        }
        #endregion

        protected override void Execute(IRuleContext context)
        {
            try
            {
                // The delivered and in dates are cast as non-nullable, so a null there throws and
                // is reported on the returned property. The returned and out dates may be null.
                DateTime dateTimeDelivered = (DateTime)context.InputPropertyValues[InputProperties[0]];
                DateTime? dateTimeReturned = (DateTime?)context.InputPropertyValues[InputProperties[1]];
                DateTime workOrderInDate = (DateTime)context.InputPropertyValues[InputProperties[2]];
                DateTime? workOrderOutDate = (DateTime?)context.InputPropertyValues[InputProperties[3]];
                string status = Convert.ToString(context.InputPropertyValues[InputProperties[4]]);
                if (workOrderInDate != DateTime.MinValue  && dateTimeDelivered != DateTime.MinValue)
                {
                    // Comparisons with a null out date are false, so with no out date only the
                    // lower bound applies. For example, an in time of 08:00 and a delivered time
                    // of 07:30 fail.
                    if (dateTimeDelivered < workOrderInDate || dateTimeDelivered > workOrderOutDate)
                    {
                        // The delivered property is added to the rule's affected properties before
                        // an error is attached to it.
                        base.AffectedProperties.Add(InputProperties[0]);
                        context.AddErrorResult(InputProperties[0], string.Format(ImportStringResources.DateTimeDeliveredBetweenWorkOrderIOMessage, workOrderInDate, workOrderOutDate));
                    }
                }

                if (dateTimeDelivered != DateTime.MinValue)
                {
                    // This block runs whenever a delivered time is set, even without an in date. A
                    // null returned time makes both tests false and adds no error.
                    if (dateTimeReturned < workOrderInDate || dateTimeReturned > workOrderOutDate)
                    {
                        context.AddErrorResult(InputProperties[1], string.Format(ImportStringResources.DateTimeReturnedBetweenWorkOrderIOMessage, workOrderInDate, workOrderOutDate));
                    }

                    if (dateTimeDelivered > dateTimeReturned)
                    {
                        context.AddErrorResult(InputProperties[1], ImportStringResources.DateTimeDeliveredNotBeMoreThanReturnedMessage);
                    }
                }

                // A status containing "complete" in any case, with a null or unset returned time,
                // is always an error, regardless of the checks above.
                if (!string.IsNullOrEmpty(status) && status.ToLower().Contains("complete") && (dateTimeReturned == null || dateTimeReturned == DateTime.MinValue))
                {
                    context.AddErrorResult(InputProperties[1], ImportStringResources.DateTimeReturnedRequireToAddSubletForCompleteRepairMessage);
                }
            }
            catch (Exception ex)
            {
                context.AddErrorResult(InputProperties[1], ex.GetBaseException().Message);
                Logger.Error(ex);
            }
        }        
    }
}
