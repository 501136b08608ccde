/*
 * Holds one read-only row of indirect labor detail. The internal constructor hands a
 * NullableDataReader to Fetch, which copies the raw columns into registered properties and then
 * derives TotalCost and EndDate from the hours, rate and multiplier just loaded. Both Calc methods
 * read those values back through ReadProperty, so the raw loads must run first. Date getters
 * convert to local time on each read.
 */
using System;
using FASTER.Application.Common;
using Csla;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable]
    public class IndirectLaborDetailGridInfo : ReadOnlyBase<IndirectLaborDetailGridInfo>
    
    {
        #region Properties

        
        /// <summary>
        /// The ID property descriptors are internal, so other code in the same assembly can refer
        /// to them; the rest are private.
        /// </summary>
        internal static PropertyInfo<int> IndirectRepairIDProperty = RegisterProperty<int>(c => c.IndirectRepairID);
        public int IndirectRepairID
        {
            get { return GetProperty(IndirectRepairIDProperty); }
        }
        
        internal static PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>(c => c.MaintShopID);
        public int MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
        }

        internal static PropertyInfo<int> TechnicianIDProperty = RegisterProperty<int>(c => c.TechnicianID);
        public int TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
        }

        internal static PropertyInfo<int> LaborShiftIDProperty = RegisterProperty<int>(c => c.LaborShiftID);
        public int LaborShiftID
        {
            get { return GetProperty(LaborShiftIDProperty); }
        }

        internal static PropertyInfo<int> IndirectLaborIDProperty = RegisterProperty<int>(c => c.IndirectLaborID);
        public int IndirectLaborID
        {
            get { return GetProperty(IndirectLaborIDProperty); }
        }       

        private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(c => c.TransactionDate);
        public DateTime TransactionDate
        {
            // Converts on each read; the raw stored date is the one CalcEndDate receives.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(TransactionDateProperty)); }
        }

        private static readonly PropertyInfo<string> LaborShiftDescProperty = RegisterProperty<string>(c => c.LaborShiftDesc);
        public string LaborShiftDesc
        {
            get { return GetProperty(LaborShiftDescProperty); }
        }

        private static readonly PropertyInfo<decimal> HoursProperty = RegisterProperty<decimal>(c => c.Hours);
        public decimal Hours
        {
            get { return GetProperty(HoursProperty); }
        }

        private static readonly PropertyInfo<decimal> OvertimeHoursProperty = RegisterProperty<decimal>(c => c.OvertimeHours);
        public decimal OvertimeHours
        {
            get { return GetProperty(OvertimeHoursProperty); }
        }

        /// <summary>
        /// Nullable because rows may lack a multiplier, which CalcTotalCost treats as 1.0.
        /// </summary>
        private static readonly PropertyInfo<decimal?> OvertimeMultiplierProperty = RegisterProperty<decimal?>(c => c.OvertimeMultiplier);
        public decimal? OvertimeMultiplier
        {
            get { return GetProperty(OvertimeMultiplierProperty); }
        }

        private static readonly PropertyInfo<decimal> HourlyRateProperty = RegisterProperty<decimal>(c => c.HourlyRate);
        public decimal HourlyRate
        {
            get { return GetProperty(HourlyRateProperty); }
        }

        private static readonly PropertyInfo<string> MaintShopDescProperty = RegisterProperty<string>(c => c.MaintShopDesc);
        public string MaintShopDesc
        {
            get { return GetProperty(MaintShopDescProperty); }
        }

        /// <summary>
        /// Not a column: computed once in Fetch by CalcTotalCost.
        /// </summary>
        private static readonly PropertyInfo<decimal> TotalCostProperty = RegisterProperty<decimal>(c => c.TotalCost);
        public decimal TotalCost
        {
            get { return GetProperty(TotalCostProperty); }
        }

        /// <summary>
        /// Not a column: computed once in Fetch by CalcEndDate and converted to local time when
        /// read.
        /// </summary>
        private static readonly PropertyInfo<DateTime> EndDateProperty = RegisterProperty<DateTime>(c => c.EndDate);
        public DateTime EndDate
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(EndDateProperty)); }
        }

        #endregion        

        #region Authorization Rules

        #endregion

        #region BOAuthorizations
        #endregion

        #region Factory Methods
        #endregion

        #region Business Rules
           
        #endregion

        #region Constructor
        /// <summary>
        /// Private, so the only way to build a row is the reader constructor below.
        /// </summary>
        private IndirectLaborDetailGridInfo()
        {
            // Prevent direct creation            
        }

        /// <summary>
        /// Builds the object straight from the reader's current row.
        /// </summary>
        internal IndirectLaborDetailGridInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }
        #endregion

        #region Methods

        #region Fetch
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(IndirectLaborIDProperty, rdr.GetInt32("IndirectLaborID"));
            LoadProperty<int>(IndirectRepairIDProperty, rdr.GetInt32("IndirectRepairID"));
            LoadProperty<int>(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty<int>(TechnicianIDProperty, rdr.GetInt32("TechnicianID"));
            LoadProperty<int>(LaborShiftIDProperty, rdr.GetInt32("LaborShiftID"));
            LoadProperty<DateTime>(TransactionDateProperty, rdr.GetDateTime("TransactionDate"));
            LoadProperty<string>(LaborShiftDescProperty, rdr.GetString("LaborShiftDesc"));
            LoadProperty<decimal>(HoursProperty, rdr.GetDecimal("Hours"));
            LoadProperty<decimal>(OvertimeHoursProperty, rdr.GetDecimal("OvertimeHours"));
            LoadProperty<decimal?>(OvertimeMultiplierProperty, rdr.GetNullableDecimal("OvertimeMultiplier"));
            LoadProperty<decimal>(HourlyRateProperty, rdr.GetDecimal("HourlyRate"));
            LoadProperty<string>(MaintShopDescProperty, rdr.GetString("MaintShopDesc"));

            // Runs after all raw loads because CalcTotalCost reads Hours, HourlyRate,
            // OvertimeHours and OvertimeMultiplier back from the properties.
            LoadProperty(TotalCostProperty, CalcTotalCost());
            // Passes the raw TransactionDate rather than the local-time getter value.
            LoadProperty(EndDateProperty, CalcEndDate(ReadProperty(TransactionDateProperty)));
        }

        /// <summary>
        /// Regular hours earn the hourly rate, and overtime hours earn the rate times the
        /// multiplier.
        /// </summary>
        private decimal CalcTotalCost()
        {
            decimal hours = ReadProperty(HoursProperty);
            decimal hourlyRate = ReadProperty(HourlyRateProperty);
            decimal overtimeHours = ReadProperty(OvertimeHoursProperty);
            decimal? overtimeMultiplier = ReadProperty(OvertimeMultiplierProperty);

            decimal overtimeMul = 1.0m;//Default overtime multiplier
            // A null multiplier keeps 1.0, so overtime costs the same as regular time: 8 hours, 2
            // overtime hours at 20.00 give 160 + 40 = 200.
            if (Equals(overtimeMultiplier, null))//Purely case for old data
            {
                overtimeMul = 1.0m;
            }
            else
            {
                overtimeMul = overtimeMultiplier.Value;
            }

            // With multiplier 1.5: 8 × 20 + 2 × 20 × 1.5 = 160 + 60 = 220.
            return hours * hourlyRate + overtimeHours * hourlyRate * overtimeMul;
        }

        /// <summary>
        /// Adds regular and overtime hours, e.g. 8 + 2 = 10, and leaves the date arithmetic to
        /// Function.CalcEndDate.
        /// </summary>
        private DateTime CalcEndDate(DateTime transactionDate)
        {
            decimal hours = ReadProperty(HoursProperty);
            decimal overtimeHours = ReadProperty(OvertimeHoursProperty);

            return FASTER.Application.Common.Function.CalcEndDate(transactionDate, hours + overtimeHours);
        }
        #endregion

        #region Update

        #endregion

        #endregion
    }
}
