/*
 * Checks that entered labor hours agree with the span between the start and end times and adds an
 * error to the hours property when they differ. The rule only compares values and writes nothing.
 */
using Csla.Core;
using Csla.Rules;
using FASTER.Application.Common;
using System;
using System.Collections.Generic;

namespace FASTER.Business
{
    public class LaborHoursValidRule : BusinessRule
    {
        #region Ctor
        public LaborHoursValidRule(IPropertyInfo hoursProperty, IPropertyInfo startDateTimeProperty, IPropertyInfo endDateTimeProperty) : base(hoursProperty)
        {
            InputProperties = new List<IPropertyInfo> { hoursProperty, startDateTimeProperty, endDateTimeProperty };
        }
        #endregion

        protected override void Execute(IRuleContext context)
        {
            try
            {
                // These unboxing casts throw on a null or differently typed value, and the catch
                // reports that as an error on the start time property.
                decimal labHours = (decimal)context.InputPropertyValues[InputProperties[0]];
                DateTime startDateTime = (DateTime)context.InputPropertyValues[InputProperties[1]];
                DateTime endDateTime = (DateTime)context.InputPropertyValues[InputProperties[2]];

                // Negative hours, or an unset start or end time (DateTime.MinValue), skip the
                // check entirely.
                if (labHours >= 0 && startDateTime != DateTime.MinValue && endDateTime != DateTime.MinValue)
                {
                    // An end before the start gives a negative span, so any positive hours then
                    // fail.
                    TimeSpan ts = endDateTime.Subtract(startDateTime);
                    // The span is rounded to the decimal places entered (at least two), then
                    // compared exactly: 08:00 to 09:30 gives 1.5 hours, and 1.5 passes while
                    // 1.50001 fails; 08:00 to 09:20 gives 1.33, so 1.33 passes while 1 fails.
                    int scale = Math.Max((decimal.GetBits(labHours)[3] >> 16) & 0xFF, 2);
                    // Dividing ticks by ticks per hour in decimal avoids floating-point error
                    // before the rounding.
                    decimal spanHours = Math.Round((decimal)ts.Ticks / TimeSpan.TicksPerHour, scale, MidpointRounding.AwayFromZero);
                    if (labHours != spanHours)
                    {
                        context.AddErrorResult(InputProperties[0], ImportStringResources.LaborHoursValidation);
                    }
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
