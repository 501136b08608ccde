#region Using Declarations
using System;
using System.Data;
using System.Collections.Generic;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using Csla;
using Csla.Data;
#endregion

namespace FASTER.BusinessInfo.Maintenance
{
	[Serializable()]
#if (!CSLA_NO_BINARY_SERIALIZATION)
	public class WorkOrderDowntimeInfo : ReadOnlyBase<WorkOrderDowntimeInfo>
#else
	public class WorkOrderDowntimeInfo : ReadOnlyBase<WorkOrderDowntimeInfo>	
#endif
	{
		#region Business Methods
		#region Property Definitions

		private static readonly PropertyInfo <int> WorkOrderDowntimeIDProperty = RegisterProperty<int>(c => c.WorkOrderDowntimeID);
		public int WorkOrderDowntimeID
		{
			get { return GetProperty(WorkOrderDowntimeIDProperty); }
		}

		private static readonly PropertyInfo <int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
		public int DocumentID
		{
			get { return GetProperty(DocumentIDProperty); }
		}

		private static readonly PropertyInfo <string> StatusProperty = RegisterProperty<string>(c => c.Status);
		public string Status
		{
			get
			{
				return GetProperty(StatusProperty);
			}
		}
		private static readonly PropertyInfo <string> StatusDescProperty = RegisterProperty<string>(c => c.StatusDesc);
		public string StatusDesc
		{
			get
			{
				return GetProperty(StatusDescProperty);
			}
		}
		private static readonly PropertyInfo <DateTime> StartDateTimeProperty = RegisterProperty<DateTime>(c => c.StartDateTime);
		public DateTime StartDateTime
		{
            get { return Function.ToLocalTime(GetProperty(StartDateTimeProperty)); }
		}
		private static readonly PropertyInfo <DateTime?> EndDateTimeProperty = RegisterProperty<DateTime?>(c => c.EndDateTime);
		public DateTime? EndDateTime
		{
            get { return Function.ToLocalTime(GetProperty(EndDateTimeProperty)); }
		}
		private static readonly PropertyInfo <bool> IsDowntimeProperty = RegisterProperty<bool>(c => c.IsDowntime);
		public bool IsDowntime
		{
			get
			{
				return GetProperty(IsDowntimeProperty);
			}
		}
		#endregion

		#region Authorization Rules
		#endregion

		#region Static Methods
		public static bool CanGetObject()
		{
            return true;
		}
		public static WorkOrderDowntimeInfo GetInfo(int workOrderDowntimeID)
		{
			if (!CanGetObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderDowntimeInfo"));
            }
			return DataPortal.Fetch<WorkOrderDowntimeInfo>(workOrderDowntimeID);
		}
		#endregion

		#region Constructors
		private WorkOrderDowntimeInfo()
		{
		}
		internal WorkOrderDowntimeInfo(NullableDataReader rdr)
		{
			Fetch(rdr);
		}
		#endregion

		#region Display Methods
		#endregion

		#region Overloaded Methods
		#endregion

		#region Authorization Methods
		#endregion

		#region Business Method Services
        public decimal CalculateTotalHours(DateTime start, DateTime end)
		{
            decimal totalHrs = 0.0M;
            if (end >= start)
            {
                totalHrs = (decimal)end.Subtract(start).TotalHours;
            }
            return totalHrs;
		}

        public decimal CalculateTotalHours(WorkOrderDowntimeInfo workOrderDowntimeInfo)
		{
            decimal totalHrs = 0.0M;
            if (workOrderDowntimeInfo != null)
            {
                if (workOrderDowntimeInfo.EndDateTime.HasValue)
                {
                    totalHrs = CalculateTotalHours(Function.ToUtc(workOrderDowntimeInfo.StartDateTime), Function.ToUtc(workOrderDowntimeInfo.EndDateTime.Value));
                }
                else
                {
                    totalHrs = CalculateTotalHours(Function.ToUtc(workOrderDowntimeInfo.StartDateTime), Function.GetCurrentUtcDate());
                }
            }
            else
            {
                Logger.Warning("CalculateTotalHours() null paramter passed - workOrderDowntimeInfo:{0}", workOrderDowntimeInfo);
            }
            return totalHrs;
		}

        public decimal CalculateDowntime(WorkOrderDowntimeInfo workOrderDowntimeInfo, WorkOrderInfo workOrderInfo)
        {
            decimal downTime = 0.0M;
            if (workOrderDowntimeInfo != null && workOrderInfo != null)
            {
                if (workOrderDowntimeInfo.EndDateTime.HasValue)
                {
                    downTime = CalculateDowntime(Function.ToUtc(workOrderDowntimeInfo.StartDateTime), Function.ToUtc(workOrderDowntimeInfo.EndDateTime.Value), workOrderInfo);
                }
                else
                {
                    downTime = CalculateDowntime(Function.ToUtc(workOrderDowntimeInfo.StartDateTime), Function.GetCurrentUtcDate(), workOrderInfo);
                }
            }
            else
            {
                Logger.Warning("CalculateDowntime() null paramter passed - workOrderDowntimeInfo:{0}, workOrderInfo:{1}", workOrderDowntimeInfo, workOrderInfo);
            }
            return downTime;
        }

        public decimal CalculateDowntime(DateTime start, DateTime end, WorkOrderInfo workOrderInfo)
        {
            decimal downTime = 0.0M;
            List<DateTime> holidays = GetHolidays(start, end);
            if (start.Date == end.Date)
            {
                downTime = SingleDayDowntime(start, end, workOrderInfo, holidays);
            }
            else if (start.Date < end.Date)
            {
                downTime += SingleDayDowntime(start, start.Date.AddDays(1), workOrderInfo, holidays) + SingleDayDowntime(end.Date, end, workOrderInfo, holidays);

                downTime += AdjustForDaysInBetween(start, end, workOrderInfo, holidays);
            }
            return downTime;
        }

        private decimal AdjustForDaysInBetween(DateTime start, DateTime end, WorkOrderInfo workOrderInfo, List<DateTime> holidays)
        {
            decimal totalHrs = 0.0M;

            DateTime startPlusOne = start.Date.AddDays(1);
            DateTime endMidnight = end.Date;

            if (startPlusOne < endMidnight)
            {
                decimal hrs = GetDailyHours(workOrderInfo);

                totalHrs += (endMidnight.Subtract(startPlusOne).Days * hrs);

                for (DateTime dt = startPlusOne; dt < endMidnight; dt = dt.AddDays(1))
                {
                    if (CheckAvailableDay(dt, workOrderInfo, holidays).Equals(false))
                    {
                        totalHrs -= hrs;
                    }
                }
            }
            return totalHrs;
        }

        private decimal SingleDayDowntime(DateTime start, DateTime end, WorkOrderInfo workOrderInfo, List<DateTime> holidays)
        {
            decimal downTime = 0.0M;

            if (CheckAvailableDay(start, workOrderInfo, holidays))
            {
                DateTime availStart = Function.CombineDateTime(start, Function.ToUtc(workOrderInfo.AvailabilityStartTime));
                DateTime availEnd = Function.CombineDateTime(start, Function.ToUtc(workOrderInfo.AvailabilityEndTime));

                // Check and see if the availability spans past midnight
                if (availStart > availEnd)
                {
                    // Maint outside of the available day, no downtime
                    if ((start >= availEnd) && (end <= availStart))
                    {
                        downTime += 0.0M;
                    }
                    // Int he middle of the available day
                    else if ((start <= availEnd) && (end >= availStart))
                    {
                        downTime += CalculateTotalHours(start, availEnd) + CalculateTotalHours(availStart, end);
                    }
                    else if ((start >= availEnd) && (end >= availStart))
                    {
                        // Starting after the available day
                        if (start >= availStart)
                        {
                            downTime += CalculateTotalHours(start, end);
                        }
                            // Starting afte the end of an available day.. but before morning start of the next
                        else
                        {
                            downTime += CalculateTotalHours(availStart, end);
                        }
                    }
                    else if ((start <= availEnd) && (end <= availStart))
                    {
                        if (end <= availEnd)
                        {
                            downTime += CalculateTotalHours(start, end);
                        }
                        else 
                        {
                            downTime += CalculateTotalHours(start, availEnd);
                        }
                    }
                }
                else if (availStart < availEnd)
                {
                    if ((start <= availStart) && (end >= availEnd))
                    {
                        downTime += CalculateTotalHours(availStart, availEnd);
                    }
                    else if ((start >= availStart) && (end <= availEnd))
                    {
                        downTime += CalculateTotalHours(start, end);
                    }
                    else if ((start <= availStart) && (end <= availEnd))
                    {
                        downTime += CalculateTotalHours(availStart, end);
                    }
                    else if ((start >= availStart) && (end >= availEnd))
                    {
                        downTime += CalculateTotalHours(start, availEnd);
                    }
                }
                else
                {
                    downTime += CalculateTotalHours(start, end);
                }
            }
            return downTime;
        }

        private decimal GetDailyHours(WorkOrderInfo workOrderInfo)
        {
            DateTime now = DateTime.Today;

            DateTime availStart = Function.CombineDateTime(now, Function.ToUtc(workOrderInfo.AvailabilityStartTime));
            DateTime availEnd = Function.CombineDateTime(now, Function.ToUtc(workOrderInfo.AvailabilityEndTime));
            if (availStart >= availEnd)
            {
                availEnd = availEnd.AddDays(1);
            }
            return (decimal)availEnd.Subtract(availStart).TotalHours;
        }

        private bool CheckAvailableDay(DateTime currentDate, WorkOrderInfo workOrderInfo, List<DateTime> holidays)
        {
            bool available = true;

            if (holidays.Contains(currentDate.Date) && workOrderInfo.IsExcludeHoliday)
            {
                available = false;
            }
            else if (currentDate.DayOfWeek == DayOfWeek.Sunday)
            {
                available = workOrderInfo.IsAvailableSun;
            }
            else if (currentDate.DayOfWeek == DayOfWeek.Monday)
            {
                available = workOrderInfo.IsAvailableMon;
            }
            else if (currentDate.DayOfWeek == DayOfWeek.Tuesday)
            {
                available = workOrderInfo.IsAvailableTue;
            }
            else if (currentDate.DayOfWeek == DayOfWeek.Wednesday)
            {
                available = workOrderInfo.IsAvailableWed;
            }
            else if (currentDate.DayOfWeek == DayOfWeek.Thursday)
            {
                available = workOrderInfo.IsAvailableThu;
            }
            else if (currentDate.DayOfWeek == DayOfWeek.Friday)
            {
                available = workOrderInfo.IsAvailableFri;
            }
            else
            {
                available = workOrderInfo.IsAvailableSat;
            }
            return available;
        }

        private List<DateTime> GetHolidays(DateTime start, DateTime end)
        {
            List<DateTime> holidays = new List<DateTime>();
            start = Function.ToLocalTime(start);
            end = Function.ToLocalTime(end);

            foreach (TLHolidayInfo holiday in TLHolidayInfoList.GetInfoList(start, end))
            {
                holidays.Add(holiday.Holiday.Date);
            }

            return holidays;
        }

        #endregion
		#endregion

		#region Obsolete Constructors
		#endregion

		#region Obsolete Methods
		#endregion

		#region Miscellaneous
		#endregion

		#region Data Access
		#region Data Access Methods
		private void DataPortal_Fetch(int criteria)
		{
			using (ZennotiaConnectionManager zennotiaConnMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper objCmd = zennotiaConnMgr.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderDowntimeGet"))
				{
					objCmd.Parameters.Add(zennotiaConnMgr.CreateParameter("@p_WorkOrderDowntimeID", criteria));
					using (NullableDataReader rdr = new NullableDataReader(objCmd.ExecuteReader(true)))
					{
						if (rdr.Read())
						{
							Fetch(rdr);
                        }
						else
						{
                            throw new DataPortalException(ExceptionResources.WorkOrderDowntimeGet, this);
						}
					}
				}
			}
		}
		private void Fetch(NullableDataReader rdr)
		{
			LoadProperty<int>(WorkOrderDowntimeIDProperty, rdr.GetInt32("WorkOrderDowntimeID"));
			LoadProperty<int>(DocumentIDProperty, rdr.GetInt32("DocumentID"));
			LoadProperty<string>(StatusProperty, rdr.GetString("Status"));
			LoadProperty<string>(StatusDescProperty, rdr.GetString("StatusDesc"));
			LoadProperty<DateTime>(StartDateTimeProperty, rdr.GetDateTime("StartDateTime"));
			LoadProperty<DateTime?>(EndDateTimeProperty, rdr.GetNullableDateTime("EndDateTime"));
			LoadProperty<bool>(IsDowntimeProperty, rdr.GetBoolean("IsDowntime"));
		}
		#endregion
		#endregion
	}
}
