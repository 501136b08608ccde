/*
 * Loads one read-only report export and schedule configuration, keyed by an ExportAndScheduleID.
 * GetInfo checks CanGetObject and then asks the CSLA data portal to fetch, which runs
 * DataPortal_Fetch. That method opens a connection from ZennotiaConnectionManager, runs the
 * report.ConfigurationGet stored procedure with the ID, and hands the first row to Fetch. Fetch
 * copies delivery settings, audit fields, date-range flags, optional day counts and file extension
 * data into properties with private setters. It also records a checksum over the fields loaded so
 * far. If the procedure returns no row, the object still comes back, with every property at its
 * default.
 */
using System;
using System.Data;
using System.Text;
using Csla;
using Csla.Data;
using System.Security;
using FASTER.Application.Common;
using System.Data.SqlClient;
using System.Data.Common;
using FASTER.Data.Caching;
using System.Reflection;
using Csla.Core;
using Csla.Rules;

namespace FASTER.BusinessInfo.Reports
{
    /// <summary>
    /// Each PropertyInfo field is public and static, so other code can refer to a property by its
    /// field. Each setter is private and calls LoadProperty, so values are assigned only from
    /// within this class, during Fetch.
    /// </summary>
    [Serializable()]
    public class ReportConfigurationInfo : ReadOnlyBase<ReportConfigurationInfo>
    {
        #region Business Properties and Methods

        public static readonly PropertyInfo<Int32> ConfigurationIDProperty = RegisterProperty<Int32>(c => c.ConfigurationID);
        public Int32 ConfigurationID
        {
            get { return GetProperty(ConfigurationIDProperty); }
            private set { LoadProperty(ConfigurationIDProperty, value); }
        }

        public static readonly PropertyInfo<String> ExportAndScheduleNameProperty = RegisterProperty<String>(c => c.ExportAndScheduleName);
        public String ExportAndScheduleName
        {
            get { return GetProperty(ExportAndScheduleNameProperty); }
            private set { LoadProperty(ExportAndScheduleNameProperty, value); }
        }

        public static readonly PropertyInfo<Int32> ExportAndScheduleIDProperty = RegisterProperty<Int32>(c => c.ExportAndScheduleID);
        public Int32 ExportAndScheduleID
        {
            get { return GetProperty(ExportAndScheduleIDProperty); }
            private set { LoadProperty(ExportAndScheduleIDProperty, value); }
        }

        public static readonly PropertyInfo<String> ExtensionNameProperty = RegisterProperty<String>(c => c.ExtensionName);
        public String ExtensionName
        {
            get { return GetProperty(ExtensionNameProperty); }
            private set { LoadProperty(ExtensionNameProperty, value); }
        }

        public static readonly PropertyInfo<Int32> ReportExportOptionIDProperty = RegisterProperty<Int32>(c => c.ReportExportOptionID);
        public Int32 ReportExportOptionID
        {
            get { return GetProperty(ReportExportOptionIDProperty); }
            private set { LoadProperty(ReportExportOptionIDProperty, value); }
        }

        public static readonly PropertyInfo<String> FileExtensionProperty = RegisterProperty<String>(c => c.FileExtension);
        public String FileExtension
        {
            get { return GetProperty(FileExtensionProperty); }
            private set { LoadProperty(FileExtensionProperty, value); }
        }

        public static readonly PropertyInfo<String> ExportFileLocationProperty = RegisterProperty<String>(c => c.ExportFileLocation);
        public String ExportFileLocation
        {
            get { return GetProperty(ExportFileLocationProperty); }
            private set { LoadProperty(ExportFileLocationProperty, value); }
        }

        public static readonly PropertyInfo<String> ServerHostNameProperty = RegisterProperty<String>(c => c.ServerHostName);
        public String ServerHostName
        {
            get { return GetProperty(ServerHostNameProperty); }
            private set { LoadProperty(ServerHostNameProperty, value); }
        }

        public static readonly PropertyInfo<String> UserNameProperty = RegisterProperty<String>(c => c.UserName);
        public String UserName
        {
            get { return GetProperty(UserNameProperty); }
            private set { LoadProperty(UserNameProperty, value); }
        }

        public static readonly PropertyInfo<String> PasswordProperty = RegisterProperty<String>(c => c.Password);
        public String Password
        {
            get { return GetProperty(PasswordProperty); }
            private set { LoadProperty(PasswordProperty, value); }
        }

        public static readonly PropertyInfo<Int32> PortProperty = RegisterProperty<Int32>(c => c.Port);
        public Int32 Port
        {
            get { return GetProperty(PortProperty); }
            private set { LoadProperty(PortProperty, value); }
        }

        public static readonly PropertyInfo<String> DirectoryLocationProperty = RegisterProperty<String>(c => c.DirectoryLocation);
        public String DirectoryLocation
        {
            get { return GetProperty(DirectoryLocationProperty); }
            private set { LoadProperty(DirectoryLocationProperty, value); }
        }

        public static readonly PropertyInfo<String> EmailFromProperty = RegisterProperty<String>(c => c.EmailFrom);
        public String EmailFrom
        {
            get { return GetProperty(EmailFromProperty); }
            private set { LoadProperty(EmailFromProperty, value); }
        }

        public static readonly PropertyInfo<String> EmailToProperty = RegisterProperty<String>(c => c.EmailTo);
        public String EmailTo
        {
            get { return GetProperty(EmailToProperty); }
            private set { LoadProperty(EmailToProperty, value); }
        }

        /// <summary>
        /// CreatedDate and ModifiedDate hold the database value after Function.ToLocalTime has
        /// converted it in Fetch, not the raw column value.
        /// </summary>
        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty); }
            private set { LoadProperty(CreatedDateProperty, value); }
        }

        public static readonly PropertyInfo<Int32> CreatedUserIDProperty = RegisterProperty<Int32>(c => c.CreatedUserID);
        public Int32 CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
            private set { LoadProperty(CreatedUserIDProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get { return GetProperty(ModifiedDateProperty); }
            private set { LoadProperty(ModifiedDateProperty, value); }
        }

        public static readonly PropertyInfo<Int32> ModifiedUserIDProperty = RegisterProperty<Int32>(c => c.ModifiedUserID);
        public Int32 ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
            private set { LoadProperty(ModifiedUserIDProperty, value); }
        }

        /// <summary>
        /// Crc32 is not read from a column; Fetch computes it from the field manager with
        /// Function.GetChecksum.
        /// </summary>
        [NotUndoable()]
        public static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
            private set { LoadProperty(Crc32Property, value); }
        }

        /// <summary>
        /// Today through Custom are separate Boolean columns, each copied as-is from the row.
        /// Nothing in this class checks how many of them are true at once.
        /// </summary>
        public static readonly PropertyInfo<Boolean> TodayProperty = RegisterProperty<Boolean>(c => c.Today);
        public Boolean Today
        {
            get { return GetProperty(TodayProperty); }
            private set { LoadProperty(TodayProperty, value); }
        }

        public static readonly PropertyInfo<Boolean> LastDayProperty = RegisterProperty<Boolean>(c => c.LastDay);
        public Boolean LastDay
        {
            get { return GetProperty(LastDayProperty); }
            private set { LoadProperty(LastDayProperty, value); }
        }

        public static readonly PropertyInfo<Boolean> ThisWeekProperty = RegisterProperty<Boolean>(c => c.ThisWeek);
        public Boolean ThisWeek
        {
            get { return GetProperty(ThisWeekProperty); }
            private set { LoadProperty(ThisWeekProperty, value); }
        }

        public static readonly PropertyInfo<Boolean> LastWeekProperty = RegisterProperty<Boolean>(c => c.LastWeek);
        public Boolean LastWeek
        {
            get { return GetProperty(LastWeekProperty); }
            private set { LoadProperty(LastWeekProperty, value); }
        }

        public static readonly PropertyInfo<Boolean> ThisMonthProperty = RegisterProperty<Boolean>(c => c.ThisMonth);
        public Boolean ThisMonth
        {
            get { return GetProperty(ThisMonthProperty); }
            private set { LoadProperty(ThisMonthProperty, value); }
        }

        public static readonly PropertyInfo<Boolean> LastMonthProperty = RegisterProperty<Boolean>(c => c.LastMonth);
        public Boolean LastMonth
        {
            get { return GetProperty(LastMonthProperty); }
            private set { LoadProperty(LastMonthProperty, value); }
        }

        public static readonly PropertyInfo<Boolean> ThisQuarterProperty = RegisterProperty<Boolean>(c => c.ThisQuarter);
        public Boolean ThisQuarter
        {
            get { return GetProperty(ThisQuarterProperty); }
            private set { LoadProperty(ThisQuarterProperty, value); }
        }

        public static readonly PropertyInfo<Boolean> LastQuarterProperty = RegisterProperty<Boolean>(c => c.LastQuarter);
        public Boolean LastQuarter
        {
            get { return GetProperty(LastQuarterProperty); }
            private set { LoadProperty(LastQuarterProperty, value); }
        }

        public static readonly PropertyInfo<Boolean> ThisYearProperty = RegisterProperty<Boolean>(c => c.ThisYear);
        public Boolean ThisYear
        {
            get { return GetProperty(ThisYearProperty); }
            private set { LoadProperty(ThisYearProperty, value); }
        }

        public static readonly PropertyInfo<Boolean> LastYearProperty = RegisterProperty<Boolean>(c => c.LastYear);
        public Boolean LastYear
        {
            get { return GetProperty(LastYearProperty); }
            private set { LoadProperty(LastYearProperty, value); }
        }

        public static readonly PropertyInfo<Boolean> YearToDateProperty = RegisterProperty<Boolean>(c => c.YearToDate);
        public Boolean YearToDate
        {
            get { return GetProperty(YearToDateProperty); }
            private set { LoadProperty(YearToDateProperty, value); }
        }

        public static readonly PropertyInfo<Boolean> MonthToDateProperty = RegisterProperty<Boolean>(c => c.MonthToDate);
        public Boolean MonthToDate
        {
            get { return GetProperty(MonthToDateProperty); }
            private set { LoadProperty(MonthToDateProperty, value); }
        }

        public static readonly PropertyInfo<Boolean> QuarterToDateProperty = RegisterProperty<Boolean>(c => c.QuarterToDate);
        public Boolean QuarterToDate
        {
            get { return GetProperty(QuarterToDateProperty); }
            private set { LoadProperty(QuarterToDateProperty, value); }
        }

        public static readonly PropertyInfo<Boolean> CustomProperty = RegisterProperty<Boolean>(c => c.Custom);
        public Boolean Custom
        {
            get { return GetProperty(CustomProperty); }
            private set { LoadProperty(CustomProperty, value); }
        }

        /// <summary>
        /// LastNumberDays and FutureNumberDays are nullable and are loaded only when the null
        /// checks in Fetch pass; otherwise they stay null.
        /// </summary>
        public static readonly PropertyInfo<Int16?> LastNumberDaysProperty = RegisterProperty<Int16?>(c => c.LastNumberDays);
        public Int16? LastNumberDays
        {
            get { return GetProperty(LastNumberDaysProperty); }
            private set { LoadProperty(LastNumberDaysProperty, value); }
        }

        public static readonly PropertyInfo<Int16?> FutureNumberDaysProperty = RegisterProperty<Int16?>(c => c.FutureNumberDays);
        public Int16? FutureNumberDays
        {
            get { return GetProperty(FutureNumberDaysProperty); }
            private set { LoadProperty(FutureNumberDaysProperty, value); }
        }

        public static readonly PropertyInfo<String> ConfigurationTypeProperty = RegisterProperty<String>(c => c.ConfigurationType);
        public String ConfigurationType
        {
            get { return GetProperty(ConfigurationTypeProperty); }
            private set { LoadProperty(ConfigurationTypeProperty, value); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Private, so callers go through GetInfo; the data portal creates the instance itself
        /// before calling DataPortal_Fetch.
        /// </summary>
        private ReportConfigurationInfo()
        { }

        /// <summary>
        /// Returns true with no condition, so the SecurityException branch in GetInfo is not
        /// reached as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// For example, GetInfo(42) leads to DataPortal_Fetch(42) and returns the filled object. An
        /// ID with no matching row still returns an object, with ConfigurationID 0 and the other
        /// properties at their defaults.
        /// </summary>
        public static ReportConfigurationInfo GetInfo(int exportAndScheduleID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReportConfiguration"));

            // The data portal matches the int criteria to DataPortal_Fetch(int) by its parameter
            // type. The fetch may run on another tier, which is why the class is marked
            // Serializable.
            return DataPortal.Fetch<ReportConfigurationInfo>(exportAndScheduleID);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// The connection manager, command and reader each sit in a using block, so they are
        /// disposed in reverse order even when Fetch throws partway through a row.
        /// </summary>
        private void DataPortal_Fetch(int exportAndScheduleID)
        {

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "report.ConfigurationGet"))
                {
                    // The parameter name must match the stored procedure's declared parameter
                    // exactly, or the call fails at execution.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ExportAndScheduleID", exportAndScheduleID));
                    using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read, and any further rows are ignored. With no
                        // rows, Fetch never runs and nothing is loaded.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the current row by column name, so every column named here must be in the result
        /// set. Properties are set through their private setters, which call LoadProperty.
        /// </summary>
        private void Fetch(SafeDataReader reader)
        {
            ConfigurationID = reader.GetInt32("ConfigurationID");
            ExportAndScheduleID = reader.GetInt32("ExportAndScheduleID");
            ReportExportOptionID = reader.GetInt32("ReportExportOptionID");
            ExportFileLocation = reader.GetString("ExportFileLocation");
            ServerHostName = reader.GetString("ServerHostName");
            UserName = reader.GetString("UserName");
            Password = reader.GetString("Password");
            Port = reader.GetInt32("Port");
            DirectoryLocation = reader.GetString("DirectoryLocation");
            EmailFrom = reader.GetString("EmailFrom");
            EmailTo = reader.GetString("EmailTo");
            // Both audit dates pass through Function.ToLocalTime before they are stored, so
            // callers see the converted time rather than the stored column value.
            CreatedDate = Function.ToLocalTime(reader.GetDateTime("CreatedDate"));
            CreatedUserID = reader.GetInt32("CreatedUserID");
            ModifiedDate = Function.ToLocalTime(reader.GetDateTime("ModifiedDate"));
            ModifiedUserID = reader.GetInt32("ModifiedUserID");
            ConfigurationType = reader.GetString("ConfigurationType");
            // When the indexer yields null, the property is left unset and stays null. Without
            // this check the value would come from GetInt16, and on a SafeDataReader that returns
            // 0 for a database null, so "no value" would read as zero days. The same applies to
            // FutureNumberDays below.
            if (reader["LastNumberDays"] != null)
            {
                LastNumberDays = reader.GetInt16("LastNumberDays");
            }
            if (reader["FutureNumberDays"] != null)
            {
                FutureNumberDays = reader.GetInt16("FutureNumberDays");
            }
            LastDay = reader.GetBoolean("LastDay");
            LastWeek = reader.GetBoolean("LastWeek");
            LastMonth = reader.GetBoolean("LastMonth");
            Today = reader.GetBoolean("Today");
            ThisWeek = reader.GetBoolean("ThisWeek");
            ThisMonth = reader.GetBoolean("ThisMonth");
            ThisQuarter = reader.GetBoolean("ThisQuarter");
            LastQuarter = reader.GetBoolean("LastQuarter");
            ThisYear = reader.GetBoolean("ThisYear");
            LastYear = reader.GetBoolean("LastYear");
            YearToDate = reader.GetBoolean("YearToDate");
            MonthToDate = reader.GetBoolean("MonthToDate");
            QuarterToDate = reader.GetBoolean("QuarterToDate");
            Custom = reader.GetBoolean("Custom");
            // The checksum is taken at this point, after every field above is loaded and before
            // ExtensionName and FileExtension are. Moving this line changes which values are in
            // the field manager when GetChecksum runs.
            Crc32 = Function.GetChecksum(FieldManager);
            // ExtensionName and FileExtension are loaded only after the checksum has been
            // computed.
            ExtensionName = reader.GetString("ExtensionName");
            FileExtension = reader.GetString("FileExtension");
        }

        #endregion
    }
}
