/*
 * Holds one report export and schedule configuration as a CSLA editable business object. It
 * carries delivery settings (file location, server host, user name, password, port, directory,
 * email addresses), a set of date-range flags with optional day counts, and audit fields. Static
 * factories check the Can* methods and then go through the CSLA data portal, which calls
 * DataPortal_Create or a DataPortal_Fetch overload. Save routes to DataPortal_Insert,
 * DataPortal_Update or DataPortal_DeleteSelf according to IsNew and IsDeleted. Every fetch, insert
 * and update ends by storing a checksum of the field values in Crc32. Update and delete first call
 * CheckConcurrency, which rereads the row and throws if that checksum no longer matches.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Reports
{
    /// <summary>
    /// Serializable so the CSLA data portal can move the object between client and server.
    /// </summary>
    [Serializable]
    public class ReportConfiguration : BusinessBase<ReportConfiguration>
    {

        #region Business Properties

        /// <summary>
        /// Each registration ties a property to CSLA's field manager, and the lambda must name the
        /// matching accessor below. That is where Fetch, SetParameters and the checksum read the
        /// values from.
        /// </summary>
        public static readonly PropertyInfo<int>
ConfigurationIDProperty = RegisterProperty<int>(c => c.ConfigurationID);

        public int ConfigurationID
        {
            get => GetProperty(ConfigurationIDProperty);
            // The private LoadProperty setter means the ID comes only from Fetch or from the
            // insert's output parameter. Loading it runs no rules and raises no change
            // notification.
            private set => LoadProperty(ConfigurationIDProperty, value);
        }

        public static readonly PropertyInfo<int>
ExportAndScheduleIDProperty = RegisterProperty<int>(c => c.ExportAndScheduleID);

        public int ExportAndScheduleID
        {
            get => GetProperty(ExportAndScheduleIDProperty);
            // This public setter uses LoadProperty rather than SetProperty, so assigning it runs
            // no business rules and raises no PropertyChanged, unlike the other public setters.
            set => LoadProperty(ExportAndScheduleIDProperty, value);
        }


        public static readonly PropertyInfo<string>
ExportTypeProperty = RegisterProperty<string>(c => c.ExportType);

        public string ExportType
        {
            get => GetProperty(ExportTypeProperty);
            // SetProperty runs authorization and business rules, marks the object dirty and raises
            // PropertyChanged. Every public setter below except ExportAndScheduleID follows this
            // pattern. ExportType is filled by Fetch.
            set => SetProperty(ExportTypeProperty, value);
        }

        public static readonly PropertyInfo<int>
ReportExportOptionIDProperty = RegisterProperty<int>(c => c.ReportExportOptionID);

        public int ReportExportOptionID
        {
            get => GetProperty(ReportExportOptionIDProperty);
            // Sent to insert and update by SetParameters along with the other settings.
            set => SetProperty(ReportExportOptionIDProperty, value);
        }

        public static readonly PropertyInfo<string>
ExportFileLocationProperty = RegisterProperty<string>(c => c.ExportFileLocation);

        public string ExportFileLocation
        {
            get => GetProperty(ExportFileLocationProperty);
            set => SetProperty(ExportFileLocationProperty, value);
        }

        public static readonly PropertyInfo<string>
ServerHostNameProperty = RegisterProperty<string>(c => c.ServerHostName);

        public string ServerHostName
        {
            get => GetProperty(ServerHostNameProperty);
            set => SetProperty(ServerHostNameProperty, value);
        }

        public static readonly PropertyInfo<string>
          UserNameProperty = RegisterProperty<string>(c => c.UserName);

        public string UserName
        {
            get => GetProperty(UserNameProperty);
            set => SetProperty(UserNameProperty, value);
        }

        public static readonly PropertyInfo<string>
           PasswordProperty = RegisterProperty<string>(c => c.Password);

        public string Password
        {
            get => GetProperty(PasswordProperty);
            set => SetProperty(PasswordProperty, value);
        }

        public static readonly PropertyInfo<int>
PortProperty = RegisterProperty<int>(c => c.Port);

        public int Port
        {
            get => GetProperty(PortProperty);
            set => SetProperty(PortProperty, value);
        }

        public static readonly PropertyInfo<string>
DirectoryLocationProperty = RegisterProperty<string>(c => c.DirectoryLocation);

        public string DirectoryLocation
        {
            get => GetProperty(DirectoryLocationProperty);
            set => SetProperty(DirectoryLocationProperty, value);
        }

        public static readonly PropertyInfo<string>
             EmailFromProperty = RegisterProperty<string>(c => c.EmailFrom);

        public string EmailFrom
        {
            get => GetProperty(EmailFromProperty);
            set => SetProperty(EmailFromProperty, value);
        }

        public static readonly PropertyInfo<string>
        EmailToProperty = RegisterProperty<string>(c => c.EmailTo);

        public string EmailTo
        {
            get => GetProperty(EmailToProperty);
            set => SetProperty(EmailToProperty, value);
        }

        public static readonly PropertyInfo<DateTime>
            CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);

        /// <summary>
        /// Set only from Fetch or from the insert's output parameter, and passed through
        /// Function.ToLocalTime in both cases.
        /// </summary>
        public DateTime CreatedDate
        {
            get => GetProperty(CreatedDateProperty);
            private set => LoadProperty(CreatedDateProperty, value);
        }

        public static readonly PropertyInfo<int>
            CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);

        /// <summary>
        /// Filled from the current identity in DataPortal_Create and sent only by the insert; the
        /// update never sends it.
        /// </summary>
        public int CreatedUserID
        {
            get => GetProperty(CreatedUserIDProperty);
            private set => LoadProperty(CreatedUserIDProperty, value);
        }

        public static readonly PropertyInfo<DateTime>
            ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);

        public DateTime ModifiedDate
        {
            get => GetProperty(ModifiedDateProperty);
            private set => LoadProperty(ModifiedDateProperty, value);
        }

        public static readonly PropertyInfo<int>
            ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);

        /// <summary>
        /// Overwritten with the current identity's user ID by SetParameters before every insert and
        /// update, so any loaded value is replaced on save.
        /// </summary>
        public int ModifiedUserID
        {
            get => GetProperty(ModifiedUserIDProperty);
            private set => LoadProperty(ModifiedUserIDProperty, value);
        }

        [NotUndoable]
        public static readonly PropertyInfo<uint>
            Crc32Property = RegisterProperty<uint>(c => c.Crc32);

        /// <summary>
        /// The checksum of the field values as of the last fetch, insert or update. Its setter is
        /// private, so edits through the public properties do not change it. CheckConcurrency
        /// compares it with the checksum of a freshly read copy of the row.
        /// </summary>
        public uint Crc32
        {
            get => GetProperty(Crc32Property);
            private set => LoadProperty(Crc32Property, value);
        }

        public static readonly PropertyInfo<bool>
            TodayProperty = RegisterProperty<bool>(c => c.Today);

        /// <summary>
        /// Each date-range flag is an independent bool with its own column and parameter. Setting
        /// one does not clear the others in this class.
        /// </summary>
        public bool Today
        {
            get => GetProperty(TodayProperty);
            set => SetProperty(TodayProperty, value);
        }

        public static readonly PropertyInfo<bool>
                LastDayProperty = RegisterProperty<bool>(c => c.LastDay);

        public bool LastDay
        {
            get => GetProperty(LastDayProperty);
            set => SetProperty(LastDayProperty, value);
        }

        public static readonly PropertyInfo<bool>
            ThisWeekProperty = RegisterProperty<bool>(c => c.ThisWeek);

        public bool ThisWeek
        {
            get => GetProperty(ThisWeekProperty);
            set => SetProperty(ThisWeekProperty, value);
        }

        public static readonly PropertyInfo<bool>
            LastWeekProperty = RegisterProperty<bool>(c => c.LastWeek);

        public bool LastWeek
        {
            get => GetProperty(LastWeekProperty);
            set => SetProperty(LastWeekProperty, value);
        }

        public static readonly PropertyInfo<bool>
            ThisMonthProperty = RegisterProperty<bool>(c => c.ThisMonth);

        public bool ThisMonth
        {
            get => GetProperty(ThisMonthProperty);
            set => SetProperty(ThisMonthProperty, value);
        }

        public static readonly PropertyInfo<bool>
            LastMonthProperty = RegisterProperty<bool>(c => c.LastMonth);

        public bool LastMonth
        {
            get => GetProperty(LastMonthProperty);
            set => SetProperty(LastMonthProperty, value);
        }

        public static readonly PropertyInfo<bool>
            ThisQuarterProperty = RegisterProperty<bool>(c => c.ThisQuarter);

        public bool ThisQuarter
        {
            get => GetProperty(ThisQuarterProperty);
            set => SetProperty(ThisQuarterProperty, value);
        }

        public static readonly PropertyInfo<bool>
            LastQuarterProperty = RegisterProperty<bool>(c => c.LastQuarter);

        public bool LastQuarter
        {
            get => GetProperty(LastQuarterProperty);
            set => SetProperty(LastQuarterProperty, value);
        }

        public static readonly PropertyInfo<bool>
            ThisYearProperty = RegisterProperty<bool>(c => c.ThisYear);

        public bool ThisYear
        {
            get => GetProperty(ThisYearProperty);
            set => SetProperty(ThisYearProperty, value);
        }

        public static readonly PropertyInfo<bool>
        LastYearProperty = RegisterProperty<bool>(c => c.LastYear);

        public bool LastYear
        {
            get => GetProperty(LastYearProperty);
            set => SetProperty(LastYearProperty, value);
        }

        public static readonly PropertyInfo<bool>
        YearToDateProperty = RegisterProperty<bool>(c => c.YearToDate);

        public bool YearToDate
        {
            get => GetProperty(YearToDateProperty);
            set => SetProperty(YearToDateProperty, value);
        }

        public static readonly PropertyInfo<bool>
        MonthToDateProperty = RegisterProperty<bool>(c => c.MonthToDate);

        public bool MonthToDate
        {
            get => GetProperty(MonthToDateProperty);
            set => SetProperty(MonthToDateProperty, value);
        }

        public static readonly PropertyInfo<bool>
        QuarterToDateProperty = RegisterProperty<bool>(c => c.QuarterToDate);

        public bool QuarterToDate
        {
            get => GetProperty(QuarterToDateProperty);
            set => SetProperty(QuarterToDateProperty, value);
        }

        public static readonly PropertyInfo<bool>
        CustomProperty = RegisterProperty<bool>(c => c.Custom);

        public bool Custom
        {
            get => GetProperty(CustomProperty);
            set => SetProperty(CustomProperty, value);
        }

        public static readonly PropertyInfo<short?>
        LastNumberDaysProperty = RegisterProperty<short?>(c => c.LastNumberDays);

        public short? LastNumberDays
        {
            get => GetProperty(LastNumberDaysProperty);
            set => SetProperty(LastNumberDaysProperty, value);
        }

        public static readonly PropertyInfo<short?>
        FutureNumberDaysProperty = RegisterProperty<short?>(c => c.FutureNumberDays);

        public short? FutureNumberDays
        {
            get => GetProperty(FutureNumberDaysProperty);
            set => SetProperty(FutureNumberDaysProperty, value);
        }

        public static readonly PropertyInfo<string>
          ConfigurationTypeProperty = RegisterProperty<string>(c => c.ConfigurationType);

        public string ConfigurationType
        {
            get => GetProperty(ConfigurationTypeProperty);
            set => SetProperty(ConfigurationTypeProperty, value);
        }

        #endregion

        #region Business Methods

        /// <summary>
        /// RunLocal makes the data portal run creation on the client, with no trip to the server.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            using (BypassPropertyChecks)
            {
                // The cast requires the current principal's identity to be the application's own
                // identity type; any other identity throws InvalidCastException.
                CreatedUserID = ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId;
            }
            // Called after the bypass block because rule checks were suspended inside it. Running
            // all rules here makes IsValid and the broken rules reflect the new object's defaults.
            CheckObjectRules();
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Non-public so new instances come from NewReportConfiguration or Get through the data
        /// portal.
        /// </summary>
        private ReportConfiguration()
        { // Prevent direct creation
        }

        internal ReportConfiguration(SafeDataReader rdr)
        {
            // MarkOld runs before Fetch so the copy counts as an existing row rather than a new
            // one. CheckConcurrency uses this constructor to build its comparison copy.
            MarkOld();
            Fetch(rdr);
        }

        protected override object GetIdValue()
        {
            // Returns the database key, which CSLA uses as the object's identity value.
            return ReadProperty(ConfigurationIDProperty);
        }

        /// <summary>
        /// As written, each of the four Can* methods returns true, so the permission checks in the
        /// factories and Save do not throw.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }
        public static ReportConfiguration NewReportConfiguration()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ReportConfiguration"));
            // The data portal calls DataPortal_Create, which stamps CreatedUserID and runs the
            // object rules.
            return DataPortal.Create<ReportConfiguration>();
        }

        public static ReportConfiguration Get()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReportConfiguration"));
            // Fetches with no criteria, so DataPortal_Fetch() calls report.ConfigurationGet
            // without parameters and keeps only the first row.
            return DataPortal.Fetch<ReportConfiguration>();
        }

        public static ReportConfiguration Get(int exportAndScheduleID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReportConfiguration"));
            // The argument becomes @p_ExportAndScheduleID, not the ConfigurationID. If the
            // procedure returns no row, the object comes back with default values rather than an
            // exception.
            return DataPortal.Fetch<ReportConfiguration>(exportAndScheduleID);
        }



        public ReportConfiguration Save()
        {
            // Checks run in order: delete permission for a deleted object, add permission for a
            // new one, then edit permission for every save. For example, a new object needs both
            // CanAddObject and CanEditObject to be true.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "ReportConfiguration"));
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ReportConfiguration"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "ReportConfiguration"));
            // The CSLA base Save can return a different instance from the one it was called on, so
            // callers should keep the returned reference.
            return base.Save();
        }
        #endregion

        #region Data Access

        private void DataPortal_Fetch()
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "report.ConfigurationGet"))
                {
                    using (var reader = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read. With no row, every property keeps its
                        // default.
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                    }
                }
            }
        }

        private void DataPortal_Fetch(int exportAndScheduleID)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "report.ConfigurationGet"))
                {
                    // The same procedure is called here with @p_ExportAndScheduleID, while
                    // CheckConcurrency calls it with @p_ConfigurationID.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ExportAndScheduleID", exportAndScheduleID));
                    using (var reader = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                    }
                }
            }
        }

        private void Fetch(SafeDataReader reader)
        {
            // Bypassing property checks lets the SetProperty-based setters load values without
            // authorization or rule checks.
            using (BypassPropertyChecks)
            {
                // Column names must match the result set of report.ConfigurationGet; a missing
                // column makes the reader call fail.
                ConfigurationID = reader.GetInt32("ConfigurationID");
                ExportAndScheduleID = reader.GetInt32("ExportAndScheduleID");
                ExportType = reader.GetString("ExportType");
                ReportExportOptionID = reader.GetInt32("ReportExportOptionID");
                ExportFileLocation = reader.GetString("ExportFileLocation");
                ServerHostName = reader.GetString("ServerHostName");
                UserName = reader.GetString("UserName");
                Password = reader.GetString("Password");
                Port = reader.GetInt32("Port");
                DirectoryLocation = reader.GetString("DirectoryLocation");
                EmailFrom = reader.GetString("EmailFrom");
                EmailTo = reader.GetString("EmailTo");
                CreatedDate = Function.ToLocalTime(reader.GetDateTime("CreatedDate"));
                CreatedUserID = reader.GetInt32("CreatedUserID");
                ModifiedDate = Function.ToLocalTime(reader.GetDateTime("ModifiedDate"));
                ModifiedUserID = reader.GetInt32("ModifiedUserID");
                // The day counts are assigned only when the indexer's value is not null; otherwise
                // they keep their current value.
                if (reader["LastNumberDays"] != null) LastNumberDays = reader.GetInt16("LastNumberDays");
                if (reader["FutureNumberDays"] != null) FutureNumberDays = reader.GetInt16("FutureNumberDays");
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
                ConfigurationType = reader.GetString("ConfigurationType");
                // Computed after every column is loaded so it covers the complete state. Moving it
                // earlier would leave values out, and later comparisons in CheckConcurrency would
                // no longer match what was read.
                Crc32 = Function.GetChecksum(FieldManager);
            }
        }

        /// <summary>
        /// TransactionScope wraps the insert in a System.Transactions transaction, so an exception
        /// in this method rolls it back.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (BypassPropertyChecks)
                {
                    using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "report.ConfigurationInsert"))
                    {
                        // SetParameters must come first: it stamps ModifiedUserID and adds the
                        // @p_ModifiedDate output parameter read after the call.
                        SetParameters(mgr, cmd);
                        cmd.Parameters.Add(mgr.CreateOutParameter("@p_ConfigurationID", DbType.Int32));
                        cmd.Parameters.Add(mgr.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                        cmd.Parameters.Add(mgr.CreateParameter("@p_CreatedUserID", CreatedUserID));
                        // The affected-row count goes through Function.CheckRowsAffected with the
                        // insert's error message.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ReportConfigurationNew, this);
                        // Output values can be read only after ExecuteNonQuery. The casts throw if
                        // the procedure returns DBNull for the new ID or the dates.
                        ConfigurationID = (int)cmd.Parameters["@p_ConfigurationID"].Value;
                        CreatedDate = Function.ToLocalTime((DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                        ModifiedDate = Function.ToLocalTime((DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                        // The checksum is recomputed after the new ID and dates are loaded, so a
                        // later update compares against the saved state.
                        Crc32 = Function.GetChecksum(FieldManager);
                    }
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (BypassPropertyChecks)
                {
                    // Runs before the update command is built. For example, if another session
                    // saved this row after it was fetched here, the reread checksum differs and
                    // the update throws before any write.
                    CheckConcurrency(ConfigurationID);
                    using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "report.ConfigurationUpdate"))
                    {
                        SetParameters(mgr, cmd);
                        cmd.Parameters.Add(mgr.CreateParameter("@p_ConfigurationID", ConfigurationID));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ReportConfigurationUpdate, this);
                        // Only ModifiedDate is read back. CreatedDate and ConfigurationID keep
                        // their loaded values.
                        ModifiedDate = Function.ToLocalTime((DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                        // Refreshing the checksum lets the same instance pass CheckConcurrency on
                        // its next save.
                        Crc32 = Function.GetChecksum(FieldManager);
                    }
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            using (BypassPropertyChecks)
            {
                // Called directly, not through the data portal, so the delete runs inside this
                // method's transaction scope.
                DataPortal_Delete(ConfigurationID);
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int configurationID)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check compares this instance's Crc32 with the stored row before
                // anything is removed. A foreign-key count above zero then throws before the
                // delete runs.
                CheckConcurrency(configurationID);
                /* Check Foreign Keys */
                if (ForeignKeyInfoList.GetForeignKeyCount("ConfigurationID", configurationID) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "report.ConfigurationDelete"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ConfigurationID", configurationID));
                    // The affected-row count goes through Function.CheckRowsAffected with the
                    // delete message.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ReportConfigurationDelete, this);
                }
            }
        }

        /// <summary>
        /// Adds the parameters shared by insert and update. Each caller then adds its own key and
        /// created-audit parameters.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Stamped before the parameters are built so @p_ModifiedUserID carries the current
            // user. The private setter uses LoadProperty, so no rules run.
            ModifiedUserID = ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId;
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_ExportAndScheduleID", ExportAndScheduleID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ExportFileLocation", ExportFileLocation));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ServerHostName", ServerHostName));
                cmd.Parameters.Add(ctx.CreateParameter("@p_UserName", UserName));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Password", Password));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Port", Port));
                cmd.Parameters.Add(ctx.CreateParameter("@p_DirectoryLocation", DirectoryLocation));
                cmd.Parameters.Add(ctx.CreateParameter("@p_EmailFrom", EmailFrom));
                cmd.Parameters.Add(ctx.CreateParameter("@p_LastDay", LastDay));
                cmd.Parameters.Add(ctx.CreateParameter("@p_LastWeek", LastWeek));
                cmd.Parameters.Add(ctx.CreateParameter("@p_LastMonth", LastMonth));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Custom", Custom));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Today", Today));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ThisWeek", ThisWeek));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ThisMonth", ThisMonth));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ThisQuarter", ThisQuarter));
                cmd.Parameters.Add(ctx.CreateParameter("@p_LastQuarter", LastQuarter));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ThisYear", ThisYear));
                cmd.Parameters.Add(ctx.CreateParameter("@p_LastYear", LastYear));
                cmd.Parameters.Add(ctx.CreateParameter("@p_YearToDate", YearToDate));
                cmd.Parameters.Add(ctx.CreateParameter("@p_MonthToDate", MonthToDate));
                cmd.Parameters.Add(ctx.CreateParameter("@p_QuarterToDate", QuarterToDate));
                cmd.Parameters.Add(ctx.CreateParameter("@p_LastNumberDays", LastNumberDays));
                cmd.Parameters.Add(ctx.CreateParameter("@p_FutureNumberDays", FutureNumberDays));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ModifiedUserID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_EmailTo", EmailTo));
                // An output parameter that both DataPortal_Insert and DataPortal_Update read back
                // into ModifiedDate after execution.
                cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ConfigurationType", ConfigurationType));
                cmd.Parameters.Add(ctx.CreateParameter("p_ReportExportOptionID", ReportExportOptionID));

            }
        }

        /// <summary>
        /// Rereads the row by ConfigurationID into a separate instance. The internal reader
        /// constructor gives that copy a fresh checksum of the stored values. Throws if the row is
        /// gone or if its checksum differs from this object's Crc32.
        /// </summary>
        private void CheckConcurrency(int configurationID)
        {
            ReportConfiguration current = null;
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "report.ConfigurationGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ConfigurationID", configurationID));

                    using (var reader = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (reader.Read())
                        {
                            // The copy's Fetch computes Crc32 from the stored values, which is
                            // what the comparison below relies on.
                            current = new ReportConfiguration(reader);
                        }
                    }
                }
            }
            // No row for this ID means another session deleted it, so the save stops with
            // EntityNotExist.
            if (Equals(current, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "Configuration"), this);
            using (BypassPropertyChecks)
            {
                // A match means the row is unchanged since this object last loaded or saved it.
                // For example, a checksum taken at fetch and a different one from the reread row
                // after another session's edit raise ConcurrencyException.
                if (Crc32.Equals(current.Crc32).Equals(false))
                    throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "Configuration"), this);
            }
        }

        #endregion


    }

}
