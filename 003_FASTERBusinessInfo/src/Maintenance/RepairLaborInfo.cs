/*
 * Holds one read-only row of repair labor details. RepairLaborInfoList runs Maint.LaborDetailsGet
 * and passes each row's reader to the internal constructor, which calls Fetch once to copy the
 * columns into the registered CSLA properties. Nothing sets the properties after that. The getters
 * return either the stored value or a display string: start and end times go through
 * Function.ToLocalTime and a fixed format, and the two hour amounts go through
 * Function.DisplayHoursMinutesSeconds, so callers never see the raw DateTime or decimal.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
	/// <summary>
	/// RepairLabor (read only object).
	/// </summary>
	[Serializable()]
	public class RepairLaborInfo : ReadOnlyBase<RepairLaborInfo>
	{

		#region Business Properties

		/// <summary>
		/// Registered under the MaintShop property, but Fetch fills it from the MaintShopDesc
		/// column.
		/// </summary>
		private static readonly PropertyInfo<string> MaintShopDescProperty = RegisterProperty<string>(c => c.MaintShop);
		public string MaintShop
		{
			get { return GetProperty(MaintShopDescProperty); }
		}

		private static readonly PropertyInfo<string> LaborShiftDescProperty = RegisterProperty<string>(c => c.LaborShiftDesc);
		public string LaborShiftDesc
		{
			get { return GetProperty(LaborShiftDescProperty); }
		}

		private static readonly PropertyInfo<DateTime> StartDateTimeProperty = RegisterProperty<DateTime>(c => c.StartDateTime);
		public string StartDateTime
		{
			// The stored value is left as it was read. Each call converts it with
			// Function.ToLocalTime and formats it as two-digit month, two-digit day, four-digit
			// year and 24-hour time. In a .NET custom format, '/' and ':' stand for the current
			// culture's separators, so the text can differ between cultures.
			get { return (Function.ToLocalTime(GetProperty(StartDateTimeProperty))).ToString("MM/dd/yyyy HH:mm:ss"); }
		}

		private static readonly PropertyInfo<DateTime> EndDateTimeProperty = RegisterProperty<DateTime>(c => c.EndDateTime);
		public string EndDateTime
		{
			get { return (Function.ToLocalTime(GetProperty(EndDateTimeProperty))).ToString("MM/dd/yyyy HH:mm:ss"); }
		}

		private static readonly PropertyInfo<decimal> HoursProperty = RegisterProperty<decimal>(c => c.Hours);
		public string Hours
		{
			// Only the formatted text is exposed; the decimal loaded from the Hours column stays
			// internal, and OvertimeHours below works the same way.
			get { return Function.DisplayHoursMinutesSeconds(GetProperty(HoursProperty)); }
		}

		private static readonly PropertyInfo<decimal> OvertimeHoursProperty = RegisterProperty<decimal>(c => c.OvertimeHours);
		public string OvertimeHours
		{
			get { return Function.DisplayHoursMinutesSeconds(GetProperty(OvertimeHoursProperty)); }
		}

		private static readonly PropertyInfo<decimal> BillableRateProperty = RegisterProperty<decimal>(c => c.BillableRate);
		public decimal BillableRate
		{
			get { return Convert.ToDecimal(GetProperty(BillableRateProperty)); }
		}

		private static readonly PropertyInfo<decimal> RateModifierProperty = RegisterProperty<decimal>(c => c.RateModifier);
		public decimal RateModifier
		{
			get { return GetProperty(RateModifierProperty); }
		}
		
		/// <summary>
		/// Unlike the other registrations, this field and TotalCostProperty are internal and not
		/// readonly, so other classes in the assembly can reach them.
		/// </summary>
		internal static PropertyInfo<decimal> FlatRateCostProperty = RegisterProperty<decimal>(c => c.FlatRateCost);
		public decimal FlatRateCost
		{
			get { return Convert.ToDecimal(GetProperty(FlatRateCostProperty)); }
		}

		internal static PropertyInfo<decimal> TotalCostProperty = RegisterProperty<decimal>(c => c.TotalCost);
		public decimal TotalCost
		{
			get { return Convert.ToDecimal(GetProperty(TotalCostProperty)); }
		}

		private static readonly PropertyInfo<string> TechnicianNameProperty = RegisterProperty<string>(c => c.TechnicianName);
		public string TechnicianName
		{
			get { return GetProperty(TechnicianNameProperty); }
		}

		private static readonly PropertyInfo<int> LaborIDProperty = RegisterProperty<int>(c => c.LaborID);
		public int LaborID
		{
			get { return GetProperty(LaborIDProperty); }
		}

		private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
		public int DocumentID
		{
			get { return GetProperty(DocumentIDProperty); }
		}

		private static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(c => c.RepairID);
		public int RepairID
		{
			get { return GetProperty(RepairIDProperty); }
        }

		#endregion

        #region Common Methods

        /// <summary>
        /// Nothing in this class calls it; instances here come from the reader constructor below.
        /// </summary>
        private RepairLaborInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Loads a RepairLabor from a data reader.
        /// </summary>
        internal RepairLaborInfo(FASTER.Application.Common.NullableDataReader rdr)
        {
            // The whole state comes from the reader's current row, so the caller must already have
            // advanced the reader with Read before constructing.
            Fetch(rdr);
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(MaintShopDescProperty, rdr.GetString("MaintShopDesc"));
            LoadProperty(LaborShiftDescProperty, rdr.GetString("LaborShiftDesc"));
            LoadProperty(StartDateTimeProperty, rdr.GetDateTime("StartDateTime"));
            LoadProperty(EndDateTimeProperty, rdr.GetDateTime("EndDateTime"));
            LoadProperty(HoursProperty, rdr.GetDecimal("Hours"));
            LoadProperty(OvertimeHoursProperty, rdr.GetDecimal("OvertimeHours"));
            LoadProperty(BillableRateProperty, rdr.GetDecimal("BillableRate"));
            LoadProperty(RateModifierProperty, rdr.GetDecimal("RateModifier"));
            LoadProperty(TotalCostProperty, rdr.GetDecimal("TotalCost"));
            LoadProperty(FlatRateCostProperty, rdr.GetDecimal("FlatRateCost"));
            // Built by joining FirstName and LastName with one space. An empty first name leaves a
            // leading space, and an empty last name leaves a trailing one.
            LoadProperty(TechnicianNameProperty, rdr.GetString("FirstName") + " " + rdr.GetString("LastName"));
            LoadProperty(LaborIDProperty, rdr.GetInt32("LaborID"));
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(RepairIDProperty, rdr.GetInt32("RepairID"));

        }

        #endregion
    }
}
