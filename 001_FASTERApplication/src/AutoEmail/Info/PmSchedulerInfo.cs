/*
 * Loads one scheduler row, read-only, from the faster.PmSchedulerGet stored procedure and turns
 * its recurrence settings into a list of occurrence date-times. Callers go through a GetInfo
 * factory, which hands off to the CSLA DataPortal. The matching DataPortal_Fetch overload runs the
 * procedure, with or without a scheduler ID, and Fetch copies the first row into the registered
 * properties. GerRecurrenceDates feeds the StartTime, RecurrenceStartDate and RecurrenceEndDate
 * getters into CalculateRecurrenceDates, which expands either a daily or a weekly pattern; the
 * weekly one decodes the WeekDays bitmask through GetWeekDays and IsSelectedDay. All calculations
 * read loaded properties, so the object must come from a fetch before dates are computed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FASTER.Application.Common;
using System.Transactions;
using Csla;
using System.Data;

namespace FASTER.Application.AutoEmail.Info
{
    /// <summary>
    /// PMSchedulerInfo Class.
    /// </summary>
    [Serializable()]
    public class PmSchedulerInfo : ReadOnlyBase<PmSchedulerInfo>
    {

        #region Business Methods

        /// <summary>
        /// Gets the Scheduler ID.
        /// </summary>
        public int SchedulerID
        {
            get { return GetProperty<int>(SchedulerIDProperty); }
        }

        /// <summary>
        /// Gets the Start Time.
        /// </summary>
        public DateTime StartTime
        {
            // Every read passes the stored value through Common.Function.ToLocalTime. The
            // recurrence calculation uses only its hour and minute, placing each occurrence at
            // that time of day.
            get { return Common.Function.ToLocalTime(GetProperty<DateTime>(StartTimeProperty)); }
        }

        /// <summary>
        /// Gets the Recurrence Type ID.
        /// </summary>
        public int RecurrenceTypeID
        {
            get { return GetProperty<int>(RecurrenceTypeIDProperty); }
        }

        /// <summary>
        /// Gets the Recur Every.
        /// </summary>
        public int? RecurEvery
        {
            // In the daily pattern this is the day step when DayType is true; in the weekly
            // pattern it is the number of weeks between cycles. A null value is read as 0, which
            // yields a single cycle.
            get { return GetProperty<int?>(RecurEveryProperty); }
        }

        /// <summary>
        /// Gets the Week Days.
        /// </summary>
        public int? WeekDays
        {
            // Bitmask decoded by GetWeekDays: for values up to 127, 64 is Sunday, 32 Monday, and
            // so on down to 1 for Saturday.
            get { return GetProperty<int?>(WeekDaysProperty); }
        }

        /// <summary>
        /// Gets the Day Type.
        /// </summary>
        public bool? DayType
        {
            // Chooses the daily rule: true steps by RecurEvery days including weekends, while
            // false or null steps one day at a time and skips Saturday and Sunday.
            get { return GetProperty<bool?>(DayTypeProperty); }
        }

        /// <summary>
        /// Gets the Recurrence Start Date.
        /// </summary>
        public DateTime RecurrenceStartDate
        {
            // Converted on each read like StartTime; the calculation keeps only the date part of
            // this value.
            get { return Common.Function.ToLocalTime(GetProperty<DateTime>(RecurrenceStartDateProperty)); }
        }

        /// <summary>
        /// Gets the Recurrence End Date.
        /// </summary>
        public DateTime RecurrenceEndDate
        {
            get { return Common.Function.ToLocalTime(GetProperty<DateTime>(RecurrenceEndDateProperty)); }
        }

        /// <summary>
        /// Gets the Occurrence.
        /// </summary>
        public int? Occurrence
        {
            get { return GetProperty<int?>(OccurrenceProperty); }
        }

        /// <summary>
        /// Gets the Inform User On Last Occurrence.
        /// </summary>
        public bool InformUserOnLastOccurrence
        {
            get { return GetProperty<bool>(InformUserOnLastOccurrenceProperty); }
        }

        /// <summary>
        /// Gets the Admin Email ID.
        /// </summary>
        public string AdminEmailID
        {
            get { return GetProperty<string>(AdminEmailIDProperty); }
        }

        /// <summary>
        /// Gets the Created User ID.
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
        }

        /// <summary>
        /// Gets the CC Email ID.
        /// </summary>
        public string CcEmailID
        {
            get { return GetProperty(CcEmailIDProperty); }
        }

        /// <summary>
        /// Gets the Bcc Email ID.
        /// </summary>
        public string BccEmailID
        {
            get { return GetProperty(BccEmailIDProperty); }
        }

        /// <summary>
        /// Gets the Send Scheduled Notification.
        /// </summary>
        public bool? SendScheduledNotification
        {
            get { return GetProperty(SendScheduledNotificationProperty); }
        }

        #endregion

        #region ReadProperty Mapping

        /// <summary>
        /// Each field registers a CSLA managed property with a name and a display name; GetProperty
        /// and LoadProperty use these keys to read and store the values.
        /// </summary>
        private static readonly PropertyInfo<int> SchedulerIDProperty = RegisterProperty<int>(typeof(PmSchedulerInfo), new PropertyInfo<int>("SchedulerID", "Scheduler ID"));
        private static readonly PropertyInfo<DateTime> StartTimeProperty = RegisterProperty<DateTime>(typeof(PmSchedulerInfo), new PropertyInfo<DateTime>("StartTime", "Start Time"));
        private static readonly PropertyInfo<int> RecurrenceTypeIDProperty = RegisterProperty<int>(typeof(PmSchedulerInfo), new PropertyInfo<int>("RecurrenceTypeID", "Recurrence Type ID"));
        private static readonly PropertyInfo<int?> RecurEveryProperty = RegisterProperty<int?>(typeof(PmSchedulerInfo), new PropertyInfo<int?>("RecurEvery", "Recur Every"));
        private static readonly PropertyInfo<int?> WeekDaysProperty = RegisterProperty<int?>(typeof(PmSchedulerInfo), new PropertyInfo<int?>("WeekDays", "Week Days"));
        private static readonly PropertyInfo<bool?> DayTypeProperty = RegisterProperty<bool?>(typeof(PmSchedulerInfo), new PropertyInfo<bool?>("DayType", "Day Type"));
        private static readonly PropertyInfo<DateTime> RecurrenceStartDateProperty = RegisterProperty<DateTime>(typeof(PmSchedulerInfo), new PropertyInfo<DateTime>("RecurrenceStartDate", "Recurrence Start Date"));
        private static readonly PropertyInfo<DateTime> RecurrenceEndDateProperty = RegisterProperty<DateTime>(typeof(PmSchedulerInfo), new PropertyInfo<DateTime>("RecurrenceEndDate", "Recurrence End Date"));
        private static readonly PropertyInfo<int?> OccurrenceProperty = RegisterProperty<int?>(typeof(PmSchedulerInfo), new PropertyInfo<int?>("Occurrence", "Occurrence"));
        private static readonly PropertyInfo<bool> InformUserOnLastOccurrenceProperty = RegisterProperty<bool>(typeof(PmSchedulerInfo), new PropertyInfo<bool>("InformUserOnLastOccurrence", "Inform User On Last Occurrence"));
        private static readonly PropertyInfo<string> AdminEmailIDProperty = RegisterProperty<string>(typeof(PmSchedulerInfo), new PropertyInfo<string>("AdminEmailID", "Admin Email ID"));
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(PmSchedulerInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        /// <summary>
        /// This form takes the property name from the lambda rather than from a string, and unlike
        /// the fields above these three are public.
        /// </summary>
        public static readonly PropertyInfo<string> CcEmailIDProperty = RegisterProperty<string>(p => p.CcEmailID);
        public static readonly PropertyInfo<string> BccEmailIDProperty = RegisterProperty<string>(p => p.BccEmailID);
        public static readonly PropertyInfo<bool?> SendScheduledNotificationProperty = RegisterProperty<bool?>(p => p.SendScheduledNotification);
        #endregion

        #region Authorization Rules

        #endregion

        #region Factory Methods

        /// <summary>
        /// The DataPortal can still construct instances through this nonpublic constructor before
        /// calling a DataPortal_Fetch overload.
        /// </summary>
        private PmSchedulerInfo()
        { /* Require use of factory methods */

        }


        /// <summary>
        /// Always returns true, so the SecurityException branches in both GetInfo overloads are not
        /// reached.
        /// </summary>
        public static bool CanGetObject()
        {
		  return true;
	    }

        /// <summary>
        /// Factory method. Loads a <see cref="PmSchedulerInfo"/> object, based on given parameters.
        /// </summary>
        /// <returns>A <see cref="PmSchedulerInfo"/> object.</returns>
        public static PmSchedulerInfo GetInfo()
        {
            // With no criteria, DataPortal.Fetch routes to the parameterless DataPortal_Fetch,
            // which passes no scheduler ID.
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(Common.ExceptionResources.ObjectViewNotAllowed, "PmSchedulerInfo"));
            else
                return DataPortal.Fetch<PmSchedulerInfo>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="PmSchedulerInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="schedulerID">The SchedulerID parameter of the PmSchedulerInfo to fetch.</param>
        /// <returns>A reference to the fetched <see cref="PmSchedulerInfo"/> object.</returns>
        public static PmSchedulerInfo GetInfo(int schedulerID)
        {
            // The int criterion makes the DataPortal pick the DataPortal_Fetch(int) overload.
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(Common.ExceptionResources.ObjectViewNotAllowed, "PmSchedulerInfo"));
            else
                return DataPortal.Fetch<PmSchedulerInfo>(schedulerID);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="PmSchedulerInfo"/> object, based on given parameters.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Runs the same procedure as the overload below but adds no @p_SchedulerID parameter,
            // so the procedure alone decides which row comes back.
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.PmScheduler" + "Get"))
                {

                    using (NullableDataReader dataReader = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read and any further rows are ignored; an empty
                        // result throws a DataPortalException, so no half-loaded object is
                        // returned.
                        if (dataReader.Read())
                        {
                            Fetch(dataReader);
                        }
                        else
                            throw new DataPortalException(Common.ExceptionResources.PmSchedulerInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="PmSchedulerInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="criteria">The SchedulerID of the PmSchedulerInfo to fetch.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.PmScheduler" + "Get"))
                {
                    // The criterion is passed as @p_SchedulerID; an ID with no matching row ends
                    // in the DataPortalException below.
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_SchedulerID", criteria));
                    using (NullableDataReader dataReader = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dataReader.Read())
                        {
                            Fetch(dataReader);
                        }
                        else
                            throw new DataPortalException(Common.ExceptionResources.PmSchedulerInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Fetched the PMSchedulerInfo object from the database.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            // Nullable columns are read with the GetNullable getters to match the nullable
            // properties; the rest are read as required values.
            LoadProperty<int>(SchedulerIDProperty, rdr.GetInt32("SchedulerID"));
            LoadProperty<DateTime>(StartTimeProperty, rdr.GetDateTime("StartTime"));
            LoadProperty<int>(RecurrenceTypeIDProperty, rdr.GetInt32("RecurrenceTypeID"));
            LoadProperty<int?>(RecurEveryProperty, rdr.GetNullableInt32("RecurEvery"));
            LoadProperty<int?>(WeekDaysProperty, rdr.GetNullableInt32("WeekDays"));
            LoadProperty<bool?>(DayTypeProperty, rdr.GetNullableBoolean("DayType"));
            LoadProperty<DateTime>(RecurrenceStartDateProperty, rdr.GetDateTime("RecurrenceStartDate"));
            LoadProperty<DateTime>(RecurrenceEndDateProperty, rdr.GetDateTime("RecurrenceEndDate"));
            LoadProperty<int?>(OccurrenceProperty, rdr.GetNullableInt32("Occurrence"));
            LoadProperty<bool>(InformUserOnLastOccurrenceProperty, rdr.GetBoolean("InformUserOnLastOccurrence"));
            LoadProperty<string>(AdminEmailIDProperty, rdr.GetNullableString("AdminEmailID"));
            LoadProperty<int>(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            // The column names CCEmailID and BCCEmailID differ in casing from the property names.
            LoadProperty(CcEmailIDProperty, rdr.GetNullableString("CCEmailID"));
            LoadProperty(BccEmailIDProperty, rdr.GetNullableString("BCCEmailID"));
            LoadProperty(SendScheduledNotificationProperty, rdr.GetNullableBoolean("SendScheduledNotification"));
        }

        #endregion

        #region Public Methods 

        public char[] GetWeekDays()
        {
            // A null WeekDays converts to 0, which produces seven '0' characters, so no day is
            // selected.
            int weekDays = Convert.ToInt32(ReadProperty(WeekDaysProperty));
            StringBuilder sb = new StringBuilder();

            // Appends binary digits lowest bit first; for 40 the loop appends 0,0,0,1,0,1.
            for (; weekDays > 0; weekDays /= 2)
            {
                sb.Append(weekDays % 2);
            }
            // Pads to seven digits so every weekday has an index; for 40 this gives 0001010 before
            // the reverse.
            while (sb.Length < 7)
            {
                sb.Append("0");
            }
            char[] bitsCharArray = sb.ToString().ToCharArray();
            // Reversing puts the 64 bit at index 0, matching DayOfWeek.Sunday; 0001010 becomes
            // 0101000, which selects Monday and Wednesday.
            Array.Reverse(bitsCharArray);
            return bitsCharArray;
        }

        private bool IsSelectedDay(char[] weekDaysBinaryArray, DateTime dateOfDay)
        {
            // DayOfWeek runs from Sunday as 0 to Saturday as 6, so the array from GetWeekDays is
            // indexed directly by it.
            return weekDaysBinaryArray[(int)dateOfDay.DayOfWeek] == '1';
        }

        public List<DateTime> GerRecurrenceDates()
        {
            // The range bounds supply the dates and StartTime supplies the time of day; all three
            // are the getters' converted values.
            return CalculateRecurrenceDates(StartTime, RecurrenceStartDate, RecurrenceEndDate);
        }

        private List<DateTime> CalculateRecurrenceDates(DateTime startTime, DateTime startDateOfRecurrenceRange,
            DateTime endDateOfRecurrenceRange)
        {
            List<DateTime> occurrenceDates = new List<DateTime>();
            int incrementDayofWeek = 0;
            // Daily is the only type handled separately; every other recurrence type takes the
            // weekly path in the else branch.
            RecurrenceType recurrenceType = (RecurrenceType)ReadProperty(RecurrenceTypeIDProperty);
            if (recurrenceType == RecurrenceType.Daily)
            {
                // Convert.ToBoolean turns a null DayType into false, which selects the
                // every-weekday rule.
                bool IsWeekDay = Convert.ToBoolean(ReadProperty(DayTypeProperty));
                if (IsWeekDay)
                {
                    incrementDayofWeek = Convert.ToInt32(ReadProperty(RecurEveryProperty));
                }
                else
                {
                    incrementDayofWeek = 1;
                }
                // Both bounds are cut to their date by the short-date string round trip, then
                // moved to StartTime's hour and minute. A StartTime of 9:30 adds 9.5 hours, so
                // every occurrence falls at 09:30 and seconds are dropped.
                startDateOfRecurrenceRange =
                    Convert.ToDateTime(startDateOfRecurrenceRange.ToShortDateString())
                        .AddHours(startTime.Hour + startTime.Minute / 60f);
                endDateOfRecurrenceRange =
                    Convert.ToDateTime(endDateOfRecurrenceRange.ToShortDateString())
                        .AddHours(startTime.Hour + startTime.Minute / 60f);
                // The range is inclusive: an occurrence on the end date is kept because both
                // bounds carry the same time of day.
                while (startDateOfRecurrenceRange <= endDateOfRecurrenceRange)
                {
                    // Example: with DayType true and RecurEvery 2, a range from a Monday to the
                    // following Sunday yields Monday, Wednesday, Friday and Sunday. With DayType
                    // false the same range yields Monday to Friday.
                    if (IsWeekDay || (startDateOfRecurrenceRange.DayOfWeek != DayOfWeek.Saturday && startDateOfRecurrenceRange.DayOfWeek != DayOfWeek.Sunday))
                    {
                        occurrenceDates.Add(startDateOfRecurrenceRange);
                    }
                    // A step of 0 would never move the date, so the loop stops after the first
                    // occurrence.
                    if (incrementDayofWeek == 0)
                    {
                        break;
                    }
                    startDateOfRecurrenceRange = startDateOfRecurrenceRange.AddDays(incrementDayofWeek);
                }
            }
            else
            {
                // Cycle length in days; RecurEvery 2 gives 14, so each cycle starts two weeks
                // after the previous one.
                incrementDayofWeek = Convert.ToInt32(ReadProperty(RecurEveryProperty)) * 7;
                int RecurrenceRangeStartDay = 0, TempStartDay = -1, RecurrenceRangeEndDay = 0;
                DateTime StartDate = new DateTime(), EndDate = new DateTime();
                char[] weekDaysBinaryArray = GetWeekDays();
                // Finds the first and last selected weekday indexes; for 0101000 these are 1
                // (Monday) and 3 (Wednesday). With no day selected, the first index stays -1.
                for (int i = 0; i <= 6; i++)
                {
                    if (weekDaysBinaryArray[i] == '1')
                    {
                        RecurrenceRangeEndDay = i;
                        if (TempStartDay == -1)
                        {
                            TempStartDay = i;
                        }
                    }
                }
                // Moves the indexes and the range start's weekday to a 1-based scale with Sunday
                // as 1; Monday and Wednesday become 2 and 4.
                TempStartDay = TempStartDay + 1;
                RecurrenceRangeEndDay = RecurrenceRangeEndDay + 1;
                RecurrenceRangeStartDay = (int)startDateOfRecurrenceRange.DayOfWeek + 1;
                // If the range starts after the last selected weekday of its week, the first cycle
                // moves to the next week. Starting on a Thursday (5) with Monday and Wednesday
                // selected, StartDate is 7-5+2 = 4 days later, a Monday, and EndDate is 6 days
                // later, a Wednesday.
                if (RecurrenceRangeStartDay > RecurrenceRangeEndDay)
                {
                    StartDate = startDateOfRecurrenceRange.AddDays(7 - RecurrenceRangeStartDay + TempStartDay);
                    EndDate = startDateOfRecurrenceRange.AddDays(7 - RecurrenceRangeStartDay + RecurrenceRangeEndDay);
                }
                else
                {
                    // Otherwise the cycle begins on the range start itself and ends on that week's
                    // last selected day; a Tuesday start (3) gives an EndDate 4-3 = 1 day later,
                    // the Wednesday.
                    StartDate = startDateOfRecurrenceRange;
                    EndDate = startDateOfRecurrenceRange.AddDays(RecurrenceRangeEndDay - RecurrenceRangeStartDay);
                }
                // Moves both cycle bounds and the range end to StartTime's hour and minute, so the
                // comparisons below line up on the same time of day.
                StartDate = Convert.ToDateTime(StartDate.ToShortDateString()).AddHours(startTime.Hour + startTime.Minute / 60f);
                EndDate = Convert.ToDateTime(EndDate.ToShortDateString()).AddHours(startTime.Hour + startTime.Minute / 60f);
                endDateOfRecurrenceRange =
                    Convert.ToDateTime(endDateOfRecurrenceRange.ToShortDateString())
                        .AddHours(startTime.Hour + startTime.Minute / 60f);
                // Clips the first cycle so that no day past the range end is visited.
                if (EndDate > endDateOfRecurrenceRange)
                {
                    EndDate = endDateOfRecurrenceRange;
                }
                // Each pass walks one cycle: its first day, then each following day up to EndDate,
                // keeping only days whose bit is set.
                while (StartDate <= endDateOfRecurrenceRange)
                {
                    if (IsSelectedDay(weekDaysBinaryArray, StartDate))
                    {
                        occurrenceDates.Add(StartDate);
                    }
                    while (StartDate < EndDate)
                    {
                        StartDate = StartDate.AddDays(1);
                        if (IsSelectedDay(weekDaysBinaryArray, StartDate))
                        {
                            occurrenceDates.Add(StartDate);
                        }
                    }
                    // With RecurEvery null or 0, only the first cycle is produced.
                    if (incrementDayofWeek == 0)
                    {
                        break;
                    }
                    // StartDate now sits on the cycle's last day, so stepping by the cycle length
                    // minus the first-to-last gap lands on the first selected day of the next
                    // cycle. With a weekly Monday and Wednesday pattern, Wednesday plus 7-2 = 5
                    // days is the next Monday, and EndDate is 2 days after it.
                    StartDate = StartDate.AddDays(incrementDayofWeek - (RecurrenceRangeEndDay - TempStartDay));
                    EndDate = StartDate.AddDays(RecurrenceRangeEndDay - TempStartDay);
                    // The final cycle is clipped at the range end; once StartDate passes it, the
                    // outer loop ends.
                    if (EndDate > endDateOfRecurrenceRange)
                    {
                        EndDate = endDateOfRecurrenceRange;
                    }
                }
            }
            // For a positive step the dates come out in ascending order; an empty list means no
            // day in the range matched.
            return occurrenceDates;
        }

        #endregion
    }
}
