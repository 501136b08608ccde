/*
 * Turns one reader row of the technician productivity result into a read-only record with a direct
 * labor part and an indirect labor part. TechnicianProductivityInfoList creates one per row of the
 * second result set and passes the search's start and end dates. Fetch fills each part only when
 * that part's shift ID, transaction date and log-off time are all present, and clamps the times to
 * the search range. Both parts write WorkDay, so when both are present the indirect part's value
 * is the one kept. The technician name is always loaded, and every DateTime property is converted
 * by Common.Function.ToLocalTime on each read.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using FASTER.Application.TableLookup;
using Application = FASTER.Application;
using Common = FASTER.Application.Common;
using Csla;

namespace FASTER.BusinessInfo.Maintenance
{
	/// <summary>
	/// ReadOnly info object containing Technician Productivity.
	/// </summary>
	[Serializable()]
	public class TechnicianProductivityInfo : ReadOnlyBase<TechnicianProductivityInfo>
	{
		#region Static Fields
		/// <summary>
		/// WorkDay holds the clamped start, time of day included, of whichever labor part Fetch
		/// loaded last.
		/// </summary>
		private static readonly PropertyInfo<DateTime> WorkDayProperty = RegisterProperty<DateTime>(typeof(TechnicianProductivityInfo), new PropertyInfo<DateTime>("WorkDay", "Work Day"));
		private static readonly PropertyInfo<DateTime> LaborStartDateTimeProperty = RegisterProperty<DateTime>(typeof(TechnicianProductivityInfo), new PropertyInfo<DateTime>("LaborStartDateTime", "Labor Start Date Time"));
		private static readonly PropertyInfo<DateTime> IndirectLaborStartDateTimeProperty = RegisterProperty<DateTime>(typeof(TechnicianProductivityInfo), new PropertyInfo<DateTime>("IndirectLaborStartDateTime", "Indirect Labor Start Date Time"));
		private static readonly PropertyInfo<DateTime> LaborEndDateTimeProperty = RegisterProperty<DateTime>(typeof(TechnicianProductivityInfo), new PropertyInfo<DateTime>("LaborEndDateTime", "Labor End Date Time"));
		private static readonly PropertyInfo<DateTime> IndirectLaborEndDateTimeProperty = RegisterProperty<DateTime>(typeof(TechnicianProductivityInfo), new PropertyInfo<DateTime>("IndirectLaborEndDateTime", "Indirect Labor End Date Time"));
		private static readonly PropertyInfo<int?> LaborShiftIDProperty = RegisterProperty<int?>(typeof(TechnicianProductivityInfo), new PropertyInfo<int?>("LaborShiftID", "Labor ShiftID"));
		private static readonly PropertyInfo<decimal?> LaborShiftHoursProperty = RegisterProperty<decimal?>(typeof(TechnicianProductivityInfo), new PropertyInfo<decimal?>("LaborShiftHours", "Labor Shift Hours"));
		private static readonly PropertyInfo<decimal?> LaborOverTimeHoursProperty = RegisterProperty<decimal?>(typeof(TechnicianProductivityInfo), new PropertyInfo<decimal?>("LaborOverTimeHours", "Labor Over Time Hours"));
		private static readonly PropertyInfo<string> LaborRepairDescriptionProperty = RegisterProperty<string>(typeof(TechnicianProductivityInfo), new PropertyInfo<string>("LaborRepairDescription", "Labor Repair Description"));
		private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(typeof(TechnicianProductivityInfo), new PropertyInfo<string>("AssetNumber", "Asset Number"));
		/// <summary>
		/// Registered with the lambda form, so the name comes from the Technician property itself.
		/// </summary>
		private static readonly PropertyInfo<string> TechnicianProperty = RegisterProperty<string>(c => c.Technician);
		private static readonly PropertyInfo<int?> WorkOrderNumberProperty = RegisterProperty<int?>(typeof(TechnicianProductivityInfo), new PropertyInfo<int?>("WorkOrderNumber", "Work Order Number"));

		private static readonly PropertyInfo<int?> IndirectLaborShiftIDProperty = RegisterProperty<int?>(typeof(TechnicianProductivityInfo), new PropertyInfo<int?>("IndirectLaborShiftID", "Indirect Labor ShiftID"));
		private static readonly PropertyInfo<decimal?> IndirectLaborShiftHoursProperty = RegisterProperty<decimal?>(typeof(TechnicianProductivityInfo), new PropertyInfo<decimal?>("IndirectLaborShiftHours", "Indirect Labor Shift Hours"));
		private static readonly PropertyInfo<decimal?> IndirectLaborOverTimeHoursProperty = RegisterProperty<decimal?>(typeof(TechnicianProductivityInfo), new PropertyInfo<decimal?>("IndirectLaborOverTimeHours", "Indirect Labor Over Time Hours"));
		private static readonly PropertyInfo<string> IndirectLaborRepairDescriptionProperty = RegisterProperty<string>(typeof(TechnicianProductivityInfo), new PropertyInfo<string>("IndirectLaborRepairDescription", "Indirect Labor Repair Description"));

		#endregion

		#region Property Definitions
		public DateTime WorkDay
		{
			// If neither labor part was loaded, the value converted here is the unloaded default
			// DateTime.
			get { return Common.Function.ToLocalTime(GetProperty(WorkDayProperty)); }
		}
		public DateTime LaborStartDateTime
		{
			get { return Common.Function.ToLocalTime(GetProperty(LaborStartDateTimeProperty)); }
		}
		public DateTime IndirectLaborStartDateTime
		{
			get { return Common.Function.ToLocalTime(GetProperty(IndirectLaborStartDateTimeProperty)); }
		}
		public DateTime LaborEndDateTime
		{
			get { return Common.Function.ToLocalTime(GetProperty(LaborEndDateTimeProperty)); }
		}
		public DateTime IndirectLaborEndDateTime
		{
			get { return Common.Function.ToLocalTime(GetProperty(IndirectLaborEndDateTimeProperty)); }
		}
		public int? LaborShiftID
		{
			get { return GetProperty(LaborShiftIDProperty); }
		}
		public decimal? LaborShiftHours
		{
			get { return GetProperty(LaborShiftHoursProperty); }
		}
		public decimal? LaborOverTimeHours
		{
			get { return GetProperty(LaborOverTimeHoursProperty); }
		}
		public string LaborRepairDescription
		{
			get { return GetProperty(LaborRepairDescriptionProperty); }
		}
		public string AssetNumber
		{
			get { return GetProperty(AssetNumberProperty); }
		}
		public string Technician
		{
			get { return GetProperty(TechnicianProperty); }
		}
		public int? WorkOrderNumber
		{
			get { return GetProperty(WorkOrderNumberProperty); }
		}
		public int? IndirectLaborShiftID
		{
			get { return GetProperty(IndirectLaborShiftIDProperty); }
		}
		public decimal? IndirectLaborShiftHours
		{
			get { return GetProperty(IndirectLaborShiftHoursProperty); }
		}
		public decimal? IndirectLaborOverTimeHours
		{
			get { return GetProperty(IndirectLaborOverTimeHoursProperty); }
		}
		public string IndirectLaborRepairDescription
		{
			get { return GetProperty(IndirectLaborRepairDescriptionProperty); }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initialize a new instance of the <see cref="TechnicianProductivityInfo"/> class.
		/// </summary>
		private TechnicianProductivityInfo() { }
		#endregion

		#region Internal Constructors

		/// <summary>
		/// Initialize a new instance of the <see cref="TechnicianProductivityInfo"/> class.
		/// </summary>
		/// <param name="dr">Reader.</param>
		internal TechnicianProductivityInfo(Common.NullableDataReader dr, DateTime startDate, DateTime endDate)
		{
			// startDate and endDate are the range bounds used to clamp this row's labor times.
			Fetch(dr, startDate, endDate);
		}

		#endregion

		#region CanGetObject
		/// <summary>
		/// Method to check if the current user has permissions for the operation.
		/// </summary>
		public static bool CanGetObject()
		{
			return true;
		}
		#endregion

		#region GetInfo
		/// <summary>
		/// Gets Technician Productivity Info using the specified search criteria.
		/// </summary>
		public static TechnicianProductivityInfo GetInfo(TechnicianProductivitySearchCriteria technicianProductivitySearchCriteria)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "TechnicianProductivityInfo"));

			return DataPortal.Fetch<TechnicianProductivityInfo>(technicianProductivitySearchCriteria);
		}
		#endregion

		#region Data Access Methods

		/// <summary>
		/// Loads properties from the current data reader.
		/// </summary>
		/// <param name="dr">
		/// The open <see cref="Common.NullableDataReader"/>.
		/// </param>
		private void Fetch(Common.NullableDataReader dr, DateTime startDate, DateTime endDate)
		{

			// The shift ID is loaded first because the check below reads it back through the
			// LaborShiftID property.
			this.LoadProperty<int?>(LaborShiftIDProperty, dr.GetNullableInt32("LaborShiftID"));
			var date = dr.GetNullableDateTime("LaborTransactionDate");
			var time = dr.GetNullableDateTime("LaborLogOFFTime");
			// If any of the three values is null, every direct labor field keeps its unloaded
			// default: null for the nullable ones, the default DateTime for the times.
			if (LaborShiftID != null && date != null && time != null)
			{
				// The start is never earlier than startDate and the end never later than endDate:
				// a transaction that began before the range starts at startDate, and one logged
				// off after the range ends at endDate; a row wholly inside the range is kept as it
				// is. The variable startTime holds the clamped end time.
				var dateStart = (date < startDate) ? startDate : date.Value;
				var startTime = (time > endDate) ? endDate : time.Value;
				LoadProperty<DateTime>(WorkDayProperty, dateStart);
				LoadProperty<DateTime>(LaborStartDateTimeProperty, dateStart);
				LoadProperty<DateTime>(LaborEndDateTimeProperty, startTime);

				TLLaborShiftInfo.GetInfo(LaborShiftID.Value);
				// The hours come straight from the reader and are not recomputed from the clamped
				// times, so they can cover time outside the range.
				this.LoadProperty<decimal?>(LaborShiftHoursProperty, dr.GetNullableDecimal("LaborShiftHours"));
				this.LoadProperty<decimal?>(LaborOverTimeHoursProperty, dr.GetNullableDecimal("LaborOvertimeHours"));
				this.LoadProperty<int?>(WorkOrderNumberProperty, dr.GetNullableInt32("WorkOrderNumber"));
				this.LoadProperty<string>(AssetNumberProperty, dr.GetNullableString("AssetNumber"));
				this.LoadProperty<string>(LaborRepairDescriptionProperty, dr.GetNullableString("LaborRepairDescription"));
			}
			// The indirect part is evaluated on its own, whether or not the direct part was
			// loaded; the date and time variables are reused for its columns.
			this.LoadProperty<int?>(IndirectLaborShiftIDProperty, dr.GetNullableInt32("IndirectLaborShiftID"));
			date = dr.GetNullableDateTime("IndirectLaborTransactionDate");
			time = dr.GetNullableDateTime("IndirectLaborLogOFFTime");
			if (IndirectLaborShiftID != null && date != null && time != null)
			{
				var dateStart = (date < startDate) ? startDate : date.Value;
				var startTime = (time > endDate) ? endDate : time.Value;
				// This overwrites the WorkDay written by the direct part when both parts are
				// present on the row.
				LoadProperty<DateTime>(WorkDayProperty, dateStart);
				LoadProperty<DateTime>(IndirectLaborStartDateTimeProperty, dateStart);
				LoadProperty<DateTime>(IndirectLaborEndDateTimeProperty, startTime);

				TLLaborShiftInfo.GetInfo(IndirectLaborShiftID.Value);
				this.LoadProperty<decimal?>(IndirectLaborShiftHoursProperty, dr.GetNullableDecimal("IndirectLaborShiftHours"));
				this.LoadProperty<decimal?>(IndirectLaborOverTimeHoursProperty, dr.GetNullableDecimal("IndirectLaborOvertimeHours"));
				this.LoadProperty<string>(IndirectLaborRepairDescriptionProperty, dr.GetNullableString("IndirectLaborRepairDescription"));
			}
			// The name is built on every row, and FirstName and LastName are read with the
			// non-nullable GetString.
			this.LoadProperty<string>(TechnicianProperty, string.Format("{0} {1}", dr.GetString("FirstName"), dr.GetString("LastName")));
		}
		#endregion
	}
}
