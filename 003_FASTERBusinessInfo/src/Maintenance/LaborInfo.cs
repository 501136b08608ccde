/*
 * Loads a single labor record by ID from the Maint.LaborGet stored procedure into a read-only
 * object holding times, rates, hours, names and costs. GetInfo checks the read rule, then goes
 * through the data portal to DataPortal_Fetch, which uses the first result row. An internal
 * constructor lets other code build an instance from a reader row it has already positioned. Fetch
 * copies the columns into registered properties and also turns both hour columns into hh:mm:ss
 * text through FormatHours. The date getters convert to local time on every read rather than at
 * load time.
 */
using System;
using System.Globalization;
using Csla;
using FASTER.Application.Common;
using System.Data;
using FASTER.Data.Caching;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable]
    public class LaborInfo : ReadOnlyBase<LaborInfo>
    {

        #region Business Rules

        #endregion

        #region Properties
        /// <summary>
        /// The getters read static PropertyInfo fields declared further down. Most of those are
        /// registered with an explicit name and display label; the later ones use a lambda.
        /// </summary>
        public int LaborID
        {
            get { return GetProperty(LaborIDProperty); }
        }

        public int RepairID
        {
            get { return GetProperty(RepairIdProperty); }
        }

        /// <summary>
        /// The stored value stays as loaded, and Function.ToLocalTime runs on each read. Every
        /// DateTime getter in this class follows this pattern.
        /// </summary>
        public DateTime TransactionDate
        {
            get { return Function.ToLocalTime(GetProperty(TransactionDateProperty)); }
        }

        public int TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
        }

        public int LaborShiftID
        {
            get { return GetProperty(LaborShiftIDProperty); }
        }

        /// <summary>
        /// The shift's start and end times are kept separately from the record's own StartDateTime
        /// and EndDateTime, and each is loaded from its own column.
        /// </summary>
        public DateTime LaborShiftStartTime
        {
            get { return Function.ToLocalTime(GetProperty(LaborShiftStartTimeProperty)); }
        }

        public DateTime LaborShiftEndTime
        {
            get { return Function.ToLocalTime(GetProperty(LaborShiftEndTimeProperty)); }
        }

        public DateTime StartDateTime
        {
            get { return Function.ToLocalTime(GetProperty(StartDateTimeProperty)); }
        }

        public DateTime EndDateTime
        {
            get { return Function.ToLocalTime(GetProperty(EndDateTimeProperty)); }
        }

        /// <summary>
        /// Loaded straight from the LaborShiftBitMask column. No bits are tested anywhere in this
        /// class.
        /// </summary>
        public int LaborShiftBitMask
        {
            get { return GetProperty(LaborShiftBitMaskProperty); }
        }

        public int MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
        }

        public decimal Hours
        {
            get { return GetProperty(HoursProperty); }
        }

        public decimal OvertimeHours
        {
            get { return GetProperty(OvertimeHoursProperty); }
        }

        public int RateTypeID
        {
            get { return GetProperty(RateTypeIDProperty); }
        }

        public decimal HourlyRate
        {
            get { return GetProperty(HourlyRateProperty); }
        }

        public decimal OvertimeMultiplier
        {
            get { return GetProperty(OvertimeMultiplierProperty); }
        }

        /// <summary>
        /// Holds the int the query returns, not a bool.
        /// </summary>
        public int ChargeOvertime
        {
            get { return GetProperty(ChargeOvertimeProperty); }
        }

        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Text form of Hours produced by FormatHours, so 7.25 becomes "07:15:00".
        /// </summary>
        public string HoursEx
        {
            get { return GetProperty(HoursExProperty); }
        }

        public string OvertimeHoursEx
        {
            get { return GetProperty(OvertimeHoursExProperty); }
        }

        /// <summary>
        /// Nullable because Fetch reads this column with the nullable reader call, so a null column
        /// gives null rather than zero.
        /// </summary>
        public int? StatementID
        {
            get { return GetProperty(StatementIDProperty); }
        }

        public string LaborShiftDesc
        {
            get { return GetProperty(LaborShiftDescProperty); }
        }

        public string MaintShopDesc
        {
            get { return GetProperty(MaintShopDescProperty); }
        }

        public string TechnicianName
        {
            get { return GetProperty(TechnicianNameProperty); }
        }

        public string RateType
        {
            get { return GetProperty(RateTypeProperty); }
        }

        public decimal? Rate
        {
            get { return GetProperty(RateProperty); }
        }

        public int? LaborFlatRateTypeID
        {
            get { return GetProperty(LaborFlatRateTypeIDProperty); }
        }

        #endregion   

        #region Calculated Properties

        /// <summary>
        /// Filled straight from a query column in Fetch. No calculation happens in this class.
        /// </summary>
        internal static readonly PropertyInfo<decimal> FlatRateCostProperty = RegisterProperty<decimal>(c => c.FlatRateCost);
        public decimal FlatRateCost
        {
            get { return GetProperty(FlatRateCostProperty); }
        }

        internal static readonly PropertyInfo<decimal> TotalCostProperty = RegisterProperty<decimal>(c => c.TotalCost);
        public decimal TotalCost
        {
            get { return GetProperty(TotalCostProperty); }
        }

        #endregion

        #region FieldDataNames
        /// <summary>
        /// The first PropertyInfo argument must match the public property name so that GetProperty
        /// and LoadProperty address the same field. The second argument is the display label.
        /// </summary>
        private static readonly PropertyInfo<int>LaborIDProperty = RegisterProperty<int>(typeof(LaborInfo), new PropertyInfo<int>("LaborID", "Labor ID"));
        private static readonly PropertyInfo<int>RepairIdProperty = RegisterProperty<int>(typeof(LaborInfo), new PropertyInfo<int>("RepairID", "Repair ID"));
        private static readonly PropertyInfo<DateTime>TransactionDateProperty = RegisterProperty<DateTime>(typeof(LaborInfo), new PropertyInfo<DateTime>("TransactionDate", "Transaction Date"));
        private static readonly PropertyInfo<int>TechnicianIDProperty = RegisterProperty<int>(typeof(LaborInfo), new PropertyInfo<int>("TechnicianID", "Technician ID"));
        private static readonly PropertyInfo<int>LaborShiftIDProperty = RegisterProperty<int>(typeof(LaborInfo), new PropertyInfo<int>("LaborShiftID", "Labor Shift ID"));
        private static readonly PropertyInfo<DateTime>LaborShiftStartTimeProperty = RegisterProperty<DateTime>(typeof(LaborInfo), new PropertyInfo<DateTime>("LaborShiftStartTime", "Labor Shift Start Time"));
        private static readonly PropertyInfo<DateTime>LaborShiftEndTimeProperty = RegisterProperty<DateTime>(typeof(LaborInfo), new PropertyInfo<DateTime>("LaborShiftEndTime", "Labor Shift End Time"));
        private static readonly PropertyInfo<DateTime>StartDateTimeProperty = RegisterProperty<DateTime>(typeof(LaborInfo), new PropertyInfo<DateTime>("StartDateTime", "Start Date Time"));
        private static readonly PropertyInfo<DateTime>EndDateTimeProperty = RegisterProperty<DateTime>(typeof(LaborInfo), new PropertyInfo<DateTime>("EndDateTime", "End Date Time"));
        private static readonly PropertyInfo<int>LaborShiftBitMaskProperty = RegisterProperty<int>(typeof(LaborInfo), new PropertyInfo<int>("LaborShiftBitMask", "Labor Shift Bit Mask"));
        private static readonly PropertyInfo<int>MaintShopIDProperty = RegisterProperty<int>(typeof(LaborInfo), new PropertyInfo<int>("MaintShopID", "Maint Shop ID"));
        private static readonly PropertyInfo<decimal>HoursProperty = RegisterProperty<decimal>(typeof(LaborInfo), new PropertyInfo<decimal>("Hours", "Hours"));
        private static readonly PropertyInfo<decimal>OvertimeHoursProperty = RegisterProperty<decimal>(typeof(LaborInfo), new PropertyInfo<decimal>("OvertimeHours", "Overtime Hours"));
        private static readonly PropertyInfo<int>RateTypeIDProperty = RegisterProperty<int>(typeof(LaborInfo), new PropertyInfo<int>("RateTypeID", "Rate Type ID"));
        private static readonly PropertyInfo<decimal>HourlyRateProperty = RegisterProperty<decimal>(typeof(LaborInfo), new PropertyInfo<decimal>("HourlyRate", "Hourly Rate"));
        private static readonly PropertyInfo<decimal>OvertimeMultiplierProperty = RegisterProperty<decimal>(typeof(LaborInfo), new PropertyInfo<decimal>("OvertimeMultiplier", "Overtime Multiplier"));
        private static readonly PropertyInfo<int>ChargeOvertimeProperty = RegisterProperty<int>(typeof(LaborInfo), new PropertyInfo<int>("ChargeOvertime", "Charge Overtime"));
        private static readonly PropertyInfo<DateTime>CreatedDateProperty = RegisterProperty<DateTime>(typeof(LaborInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        private static readonly PropertyInfo<DateTime>ModifiedDateProperty = RegisterProperty<DateTime>(typeof(LaborInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        private static readonly PropertyInfo<int>CreatedUserIDProperty = RegisterProperty<int>(typeof(LaborInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        private static readonly PropertyInfo<int>ModifiedUserIDProperty = RegisterProperty<int>(typeof(LaborInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        private static readonly PropertyInfo<string>HoursExProperty = RegisterProperty<string>(typeof(LaborInfo), new PropertyInfo<string>("HoursEx", "Hours Extended"));
        private static readonly PropertyInfo<string>OvertimeHoursExProperty = RegisterProperty<string>(typeof(LaborInfo), new PropertyInfo<string>("OvertimeHoursEx", "Overtime Hours Extended"));
        /// <summary>
        /// These use the lambda form, which takes the name from the property itself.
        /// </summary>
        private static readonly PropertyInfo<int?>StatementIDProperty = RegisterProperty<int?>(c => c.StatementID);
        private static readonly PropertyInfo<string>LaborShiftDescProperty = RegisterProperty<string>(c => c.LaborShiftDesc);
        private static readonly PropertyInfo<string>MaintShopDescProperty = RegisterProperty<string>(c => c.MaintShopDesc);
        private static readonly PropertyInfo<string>TechnicianNameProperty = RegisterProperty<string>(c => c.TechnicianName);
        private static readonly PropertyInfo<string>RateTypeProperty = RegisterProperty<string>(c => c.RateType);
        private static readonly PropertyInfo<decimal?> RateProperty = RegisterProperty<decimal?>(c => c.Rate);
        private static readonly PropertyInfo<int?> LaborFlatRateTypeIDProperty = RegisterProperty<int?>(c => c.LaborFlatRateTypeID);
        #endregion

        #region Authorization Rules
        
        /// <summary>
        /// Always true. GetInfo still consults it before fetching.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        private LaborInfo()
        { /* prevent direct creation */ }

        /// <summary>
        /// The reader must already sit on a row, because this constructor does not call Read.
        /// </summary>
        internal LaborInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        /// <summary>
        /// The ID itself is the criteria, so the data portal calls the DataPortal_Fetch overload
        /// that takes an int.
        /// </summary>
        public static LaborInfo GetInfo(int laborID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "LaborInfo"));
            return DataPortal.Fetch<LaborInfo>(laborID);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// The using blocks dispose the connection manager, command and reader on both the normal
        /// return and the throw below.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper wrapper = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.LaborGet"))
                {
                    wrapper.Parameters.Add(mgr.CreateParameter("@p_LaborID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(wrapper.ExecuteReader(true)))
                    {
                        // Only the first row is used. When no row comes back, a
                        // DataPortalException is thrown instead of returning an empty object.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                            return;
                        }
                        throw new DataPortalException(ExceptionResources.LaborInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Columns are read by name, so the procedure's result must include every column named
        /// here, including the FirstName and LastName pair.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(LaborIDProperty, rdr.GetInt32("LaborID"));
            LoadProperty(RepairIdProperty, rdr.GetInt32("RepairId"));
            LoadProperty(TransactionDateProperty, rdr.GetDateTime("TransactionDate"));
            LoadProperty(TechnicianIDProperty, rdr.GetInt32("TechnicianID"));
            LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty(HoursProperty, rdr.GetDecimal("Hours"));
            LoadProperty(OvertimeHoursProperty, rdr.GetDecimal("OvertimeHours"));
            LoadProperty(RateTypeIDProperty, rdr.GetInt32("RateTypeID"));
            LoadProperty(LaborShiftIDProperty, rdr.GetInt32("LaborShiftID"));
            LoadProperty(LaborShiftStartTimeProperty, rdr.GetDateTime("LaborShiftStartTime"));
            LoadProperty(LaborShiftEndTimeProperty, rdr.GetDateTime("LaborShiftEndTime"));
            LoadProperty(LaborShiftBitMaskProperty, rdr.GetInt32("LaborShiftBitMask"));
            LoadProperty(HourlyRateProperty, rdr.GetDecimal("HourlyRate"));
            LoadProperty(OvertimeMultiplierProperty, rdr.GetDecimal("OvertimeMultiplier"));
            LoadProperty(ChargeOvertimeProperty, rdr.GetInt32("ChargeOvertime"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));

            // Hours and OvertimeHours are read again to build their text forms, so the text always
            // matches the decimal values loaded above.
            LoadProperty(HoursExProperty, FormatHours(rdr.GetDecimal("Hours")));
            LoadProperty(OvertimeHoursExProperty, FormatHours(rdr.GetDecimal("OvertimeHours")));

            LoadProperty(StatementIDProperty, rdr.GetNullableInt32("StatementID"));
            LoadProperty(RateProperty, rdr.GetNullableDecimal("Rate"));
            LoadProperty(LaborFlatRateTypeIDProperty, rdr.GetNullableInt32("LaborFlatRateTypeID"));

            // These string columns are read with GetString, unlike the nullable reads just above.
            LoadProperty(LaborShiftDescProperty, rdr.GetString("LaborShiftDesc"));
            LoadProperty(MaintShopDescProperty, rdr.GetString("MaintShopDesc"));
            LoadProperty(RateTypeProperty, rdr.GetString("RateType"));
            // First and last name are joined with a single space, and neither part is trimmed.
            LoadProperty(TechnicianNameProperty, rdr.GetString("FirstName") + " " + rdr.GetString("LastName"));
            LoadProperty(FlatRateCostProperty, rdr.GetDecimal("FlatRateCost"));
            LoadProperty(TotalCostProperty, rdr.GetDecimal("TotalCost"));
            LoadProperty(StartDateTimeProperty, rdr.GetDateTime("StartDateTime"));
            LoadProperty(EndDateTimeProperty, rdr.GetDateTime("EndDateTime"));
        }


        //Reason this was done because it needs conversion to hours like 9.55 is not 9:55
        private string FormatHours(decimal laborHours)
        {
            // Splits the number's default string form at '.'. A whole number such as 8 gives one
            // part, so the fraction stays 0 and the result is "08:00:00".
            string[] tArray = laborHours.ToString().Split('.');
            
            decimal tVal = 0;
            if (tArray.Length > 1)
            {
                // Prefixing "0." turns the fraction digits back into a decimal below one. It is
                // parsed with the invariant culture so the dot is read as the separator.
                tVal = Convert.ToDecimal("0." + tArray[1], CultureInfo.InvariantCulture);
            }
            // The fraction of an hour times 60, rounded down to whole minutes. For 9.55 this is
            // 0.55 * 60 = 33, giving "09:33:00"; for 1.999 it is 59.94, floored to 59.
            decimal minDecVal = Math.Floor(tVal * 60);
            // Seconds are always zero, because minutes are already floored and nothing finer is
            // kept.
            decimal second = 0;
            // The "00" format pads to at least two digits but never cuts longer values, so 125.5
            // gives "125:30:00".
            return Convert.ToDecimal(tArray[0]).ToString("00") + ":" + minDecVal.ToString("00") + ":" + second.ToString("00"); 
        }

        #endregion   
    }
}
