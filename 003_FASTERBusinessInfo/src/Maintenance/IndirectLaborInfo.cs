/*
 * Provides a read-only CSLA business object for one indirect labor row, plus a nested command that
 * asks the database which technicians come back for a given technician list and time span. GetInfo
 * checks the caller's permission and then goes through the CSLA data portal to DataPortal_Fetch,
 * which runs a stored procedure and hands the first row to Fetch. Fetch loads every column,
 * derives the formatted hour strings and the end time, and, when asked, loads the descriptive
 * detail columns. Date values are converted with Function.ToLocalTime when read through properties
 * and with Function.ToUtc before being sent as command parameters. The two static query methods
 * differ only in which stored procedure the command runs and which ID parameter it sends.
 */
namespace FASTER.BusinessInfo.Maintenance
{
    using Csla;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Data;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq.Expressions;
    using System.Security;
    using FASTER.Application.Common;
    using FASTER.Application.Security;

    /// <summary>
    /// Read-only CSLA object: every property is filled once through LoadProperty in Fetch and only
    /// exposed through getters, so values change only by fetching a new instance.
    /// </summary>
    [Serializable]
    public class IndirectLaborInfo : ReadOnlyBase<IndirectLaborInfo>
    {
        #region Properties

        /// <summary>
        /// Registered with the type and a display name; the property getter and Fetch both reach
        /// the stored value only through this field.
        /// </summary>
        private static readonly PropertyInfo<int> IndirectLaborIDProperty =
            RegisterProperty<int>(typeof(IndirectLaborInfo), new PropertyInfo<int>(nameof(IndirectLaborID), "Indirect Labor ID"));
        public int IndirectLaborID
        {
            get { return GetProperty(IndirectLaborIDProperty); }
        }

        private static readonly PropertyInfo<int> IndirectRepairIDProperty =
            RegisterProperty<int>(typeof(IndirectLaborInfo), new PropertyInfo<int>(nameof(IndirectRepairID), "Indirect Repair ID"));
        public int IndirectRepairID
        {
            get { return GetProperty(IndirectRepairIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> TransactionDateProperty =
            RegisterProperty<DateTime>(typeof(IndirectLaborInfo), new PropertyInfo<DateTime>(nameof(TransactionDate), "Transaction Date"));
        public DateTime TransactionDate
        {
            // The raw value loaded from the reader is converted on every read, so callers see
            // local time while internal calculations in Fetch use the unconverted value.
            get { return Function.ToLocalTime(GetProperty(TransactionDateProperty)); }
        }

        /// <summary>
        /// Unlike its neighbours this registration names the property with a string literal, so
        /// renaming TechnicianID requires changing this string to match or CSLA will not tie the
        /// two together.
        /// </summary>
        private static readonly PropertyInfo<int> TechnicianIDProperty =
            RegisterProperty<int>(typeof(IndirectLaborInfo), new PropertyInfo<int>("TechnicianID", "Technician ID"));
        public int TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
        }

        private static readonly PropertyInfo<int> LaborShiftIDProperty =
            RegisterProperty<int>(typeof(IndirectLaborInfo), new PropertyInfo<int>(nameof(LaborShiftID), "Labor Shift ID"));
        public int LaborShiftID
        {
            get { return GetProperty(LaborShiftIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> LaborShiftStartTimeProperty =
            RegisterProperty<DateTime>(typeof(IndirectLaborInfo), new PropertyInfo<DateTime>(nameof(LaborShiftStartTime), "Labor Shift Start Time"));
        public DateTime LaborShiftStartTime
        {
            get { return Function.ToLocalTime(GetProperty(LaborShiftStartTimeProperty)); }
        }

        private static readonly PropertyInfo<DateTime> LaborShiftEndTimeProperty =
            RegisterProperty<DateTime>(typeof(IndirectLaborInfo), new PropertyInfo<DateTime>(nameof(LaborShiftEndTime), "Labor Shift End Time"));
        public DateTime LaborShiftEndTime
        {
            get { return Function.ToLocalTime(GetProperty(LaborShiftEndTimeProperty)); }
        }

        private static readonly PropertyInfo<int> LaborShiftBitMaskProperty =
            RegisterProperty<int>(typeof(IndirectLaborInfo), new PropertyInfo<int>(nameof(LaborShiftBitMask), "Labor Shift Bit Mask"));
        public int LaborShiftBitMask
        {
            get { return GetProperty(LaborShiftBitMaskProperty); }
        }

        private static readonly PropertyInfo<int> MaintShopIDProperty =
            RegisterProperty<int>(typeof(IndirectLaborInfo), new PropertyInfo<int>(nameof(MaintShopID), "Maint Shop ID"));
        public int MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
        }

        private static readonly PropertyInfo<decimal> HoursProperty =
            RegisterProperty<decimal>(typeof(IndirectLaborInfo), new PropertyInfo<decimal>(nameof(Hours), "Hours"));
        /// <summary>
        /// Rounds to five decimal places on each read, for example a stored 1.123456 comes back as
        /// 1.12346; HoursEx is formatted from the unrounded reader value instead.
        /// </summary>
        public decimal Hours
        {
            get { return Math.Round(GetProperty(HoursProperty), 5); }
        }

        private static readonly PropertyInfo<decimal> OvertimeHoursProperty =
            RegisterProperty<decimal>(typeof(IndirectLaborInfo), new PropertyInfo<decimal>(nameof(OvertimeHours), "Overtime Hours"));
        public decimal OvertimeHours
        {
            get { return Math.Round(GetProperty(OvertimeHoursProperty), 5); }
        }

        private static readonly PropertyInfo<int> LaborRateIDProperty =
            RegisterProperty<int>(typeof(IndirectLaborInfo), new PropertyInfo<int>(nameof(LaborRateID), "Labor Rate ID"));
        public int LaborRateID
        {
            get { return GetProperty(LaborRateIDProperty); }
        }

        private static readonly PropertyInfo<decimal> HourlyRateProperty =
            RegisterProperty<decimal>(typeof(IndirectLaborInfo), new PropertyInfo<decimal>(nameof(HourlyRate), "Hourly Rate"));
        public decimal HourlyRate
        {
            get { return GetProperty(HourlyRateProperty); }
        }

        /// <summary>
        /// Nullable because Fetch reads it with GetNullableDecimal, so a database null stays null
        /// here instead of becoming zero.
        /// </summary>
        private static readonly PropertyInfo<decimal?> OvertimeMultiplierProperty =
            RegisterProperty<decimal?>(typeof(IndirectLaborInfo), new PropertyInfo<decimal?>(nameof(OvertimeMultiplier), "Overtime Multiplier"));
        public decimal? OvertimeMultiplier
        {
            get { return GetProperty(OvertimeMultiplierProperty); }
        }

        private static readonly PropertyInfo<int> ChargeOvertimeProperty =
            RegisterProperty<int>(typeof(IndirectLaborInfo), new PropertyInfo<int>(nameof(ChargeOvertime), "Charge Overtime"));
        public int ChargeOvertime
        {
            get { return GetProperty(ChargeOvertimeProperty); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(typeof(IndirectLaborInfo), new PropertyInfo<DateTime>(nameof(CreatedDate), "Created Date"));
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>(typeof(IndirectLaborInfo), new PropertyInfo<DateTime>(nameof(ModifiedDate), "Modified Date"));
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>(typeof(IndirectLaborInfo), new PropertyInfo<int>(nameof(CreatedUserID), "Created User ID"));
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty<int>(typeof(IndirectLaborInfo), new PropertyInfo<int>(nameof(ModifiedUserID), "Modified User ID"));
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Holds Hours as an "hh:mm:ss" string built by FormatHours during Fetch.
        /// </summary>
        private static readonly PropertyInfo<string> HoursExProperty =
            RegisterProperty<string>(typeof(IndirectLaborInfo), new PropertyInfo<string>(nameof(HoursEx), "Hours Extended"));
        public string HoursEx
        {
            get { return GetProperty(HoursExProperty); }
        }

        private static readonly PropertyInfo<string> OvertimeHoursExProperty =
            RegisterProperty<string>(typeof(IndirectLaborInfo), new PropertyInfo<string>(nameof(OvertimeHoursEx), "Overtime Hours Extended"));
        public string OvertimeHoursEx
        {
            get { return GetProperty(OvertimeHoursExProperty); }
        }

        /// <summary>
        /// The remaining registrations use the expression form, which takes the property name from
        /// the lambda and sets no separate display name.
        /// </summary>
        private static readonly PropertyInfo<int?> StatementIDProperty = RegisterProperty<int?>(c => c.StatementID);
        public int? StatementID
        {
            get { return GetProperty(StatementIDProperty); }
        }

        /// <summary>
        /// Derived in Fetch from the transaction date plus regular and overtime hours rather than
        /// read from a column.
        /// </summary>
        private static readonly PropertyInfo<DateTime> IndirectLaborEndDateTimeProperty = RegisterProperty<DateTime>(c => c.IndirectLaborEndDateTime);
        public DateTime IndirectLaborEndDateTime
        {
            get { return Function.ToLocalTime(GetProperty(IndirectLaborEndDateTimeProperty)); }
        }

        /// <summary>
        /// This property and those below it through TotalCost are loaded only when Fetch runs with
        /// includeDetail true; otherwise strings stay null and the decimals stay zero.
        /// </summary>
        private static readonly PropertyInfo<string> ComponentDescProperty = RegisterProperty<string>(c => c.ComponentDesc);
        public string ComponentDesc
        {
            get { return GetProperty(ComponentDescProperty); }
        }

        private static readonly PropertyInfo<string> PersonFirstNameProperty = RegisterProperty<string>(c => c.PersonFirstName);
        public string PersonFirstName
        {
            get { return GetProperty(PersonFirstNameProperty); }
        }

        private static readonly PropertyInfo<string> PersonLastNameProperty = RegisterProperty<string>(c => c.PersonLastName);
        public string PersonLastName
        {
            get { return GetProperty(PersonLastNameProperty); }
        }

        private static readonly PropertyInfo<string> PersonMiddleInitialProperty = RegisterProperty<string>(c => c.PersonMiddleInitial);
        public string PersonMiddleInitial
        {
            get { return GetProperty(PersonMiddleInitialProperty); }
        }

        /// <summary>
        /// Built in Fetch from the first, middle and last name parts rather than read from a
        /// column.
        /// </summary>
        private static readonly PropertyInfo<string> PersonFullNameProperty = RegisterProperty<string>(c => c.PersonFullName);
        public string PersonFullName
        {
            get { return GetProperty(PersonFullNameProperty); }
        }

        private static readonly PropertyInfo<string> GroupDescProperty = RegisterProperty<string>(c => c.GroupDesc);
        public string GroupDesc
        {
            get { return GetProperty(GroupDescProperty); }
        }

        private static readonly PropertyInfo<string> ActionDescProperty = RegisterProperty<string>(c => c.ActionDesc);
        public string ActionDesc
        {
            get { return GetProperty(ActionDescProperty); }
        }

        private static readonly PropertyInfo<string> LaborShiftDescProperty = RegisterProperty<string>(c => c.LaborShiftDesc);
        public string LaborShiftDesc
        {
            get { return GetProperty(LaborShiftDescProperty); }
        }

        private static readonly PropertyInfo<string> MaintShopProperty = RegisterProperty<string>(c => c.MaintShop);
        public string MaintShop
        {
            get { return GetProperty(MaintShopProperty); }
        }

        private static readonly PropertyInfo<string> MaintShopDescProperty = RegisterProperty<string>(c => c.MaintShopDesc);
        public string MaintShopDesc
        {
            get { return GetProperty(MaintShopDescProperty); }
        }

        private static readonly PropertyInfo<decimal> TotalHoursProperty = RegisterProperty<decimal>(c => c.TotalHours);
        public decimal TotalHours
        {
            get { return GetProperty(TotalHoursProperty); }
        }

        private static readonly PropertyInfo<decimal> TotalCostProperty = RegisterProperty<decimal>(c => c.TotalCost);
        public decimal TotalCost
        {
            get { return GetProperty(TotalCostProperty); }
        }

        #endregion //Properties

        #region Constructors and Destructors

        /// <summary>
        /// The data portal creates instances through this constructor before it calls
        /// DataPortal_Fetch.
        /// </summary>
        private IndirectLaborInfo()
        {
            /* require use of factory methods */
        }

        /// <summary>
        /// Expects a reader already positioned on a row by its caller, and always loads the detail
        /// columns as well.
        /// </summary>
        internal IndirectLaborInfo(NullableDataReader rdr)
        {
            Fetch(rdr, true);
        }

        /// <summary>
        /// Lets the caller skip the detail columns when the reader's result set does not contain
        /// them; reading a missing column would fail.
        /// </summary>
        internal IndirectLaborInfo(NullableDataReader rdr, bool includeDetail)
        {
            Fetch(rdr, includeDetail);
        }

        #endregion //Constructors and Destructors

        #region Authorization Rules

        /// <summary>
        /// Used by GetInfo as its guard, and callable on its own to ask whether the current user
        /// may view these objects.
        /// </summary>
        public static bool CanGetObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.IndirectLaborGet);
        }

        #endregion //Authorization Rules

        #region Factory Methods

        /// <summary>
        /// Throws SecurityException before any database work when permission is missing; otherwise
        /// the data portal routes the int criteria to DataPortal_Fetch(int) and returns the
        /// populated instance.
        /// </summary>
        public static IndirectLaborInfo GetInfo(int indirectLaborID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IndirectLaborInfo"));
            }

            return DataPortal.Fetch<IndirectLaborInfo>(indirectLaborID);
        }

        #endregion //Factory Methods

        #region Data Access

        /// <summary>
        /// Runs the get procedure for one ID and loads only the first row returned, including
        /// detail columns; any further rows are ignored.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // The connection manager, command and reader are each disposed by their using blocks
            // even when Fetch or the throw below leaves early.
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "Maint.IndirectLaborGet"))
                {
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_IndirectLaborID", criteria));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // No row means the ID was not found, which is reported as a
                        // DataPortalException rather than an empty object.
                        if (rdr.Read())
                        {
                            Fetch(rdr, true);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.IndirectLaborInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Maps reader columns to properties in a fixed order; the derived values near the end
        /// depend on properties loaded before them.
        /// </summary>
        private void Fetch(NullableDataReader rdr, bool includeDetail)
        {
            LoadProperty<int>(IndirectLaborIDProperty, rdr.GetInt32("IndirectLaborID"));
            LoadProperty<int>(IndirectRepairIDProperty, rdr.GetInt32("IndirectRepairID"));
            LoadProperty<DateTime>(TransactionDateProperty, rdr.GetDateTime("TransactionDate"));
            LoadProperty<int>(TechnicianIDProperty, rdr.GetInt32("TechnicianID"));
            LoadProperty<int>(LaborShiftIDProperty, rdr.GetInt32("LaborShiftID"));
            LoadProperty<DateTime>(LaborShiftStartTimeProperty, rdr.GetDateTime("LaborShiftStartTime"));
            LoadProperty<DateTime>(LaborShiftEndTimeProperty, rdr.GetDateTime("LaborShiftEndTime"));
            LoadProperty<int>(LaborShiftBitMaskProperty, rdr.GetInt32("LaborShiftBitMask"));
            LoadProperty<int>(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty<decimal>(HoursProperty, rdr.GetDecimal("Hours"));
            LoadProperty<decimal>(OvertimeHoursProperty, rdr.GetDecimal("OvertimeHours"));
            LoadProperty<int>(LaborRateIDProperty, rdr.GetInt32("LaborRateID"));
            LoadProperty<decimal>(HourlyRateProperty, rdr.GetDecimal("HourlyRate"));
            LoadProperty<decimal?>(OvertimeMultiplierProperty, rdr.GetNullableDecimal("OvertimeMultiplier"));
            LoadProperty<int>(ChargeOvertimeProperty, rdr.GetInt32("ChargeOvertime"));
            LoadProperty<int>(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty<int>(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty<DateTime>(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty<DateTime>(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            // The formatted strings are built from fresh reader values, not from the rounded Hours
            // and OvertimeHours getters.
            LoadProperty<string>(HoursExProperty, FormatHours(rdr.GetDecimal("Hours")));
            LoadProperty<string>(OvertimeHoursExProperty, FormatHours(rdr.GetDecimal("OvertimeHours")));
            LoadProperty<int?>(StatementIDProperty, rdr.GetNullableInt32("StatementID"));
            // Must stay after TransactionDate, Hours and OvertimeHours are loaded because it reads
            // them back; for example a transaction at 08:00 with 7.5 hours and 1.25 overtime hours
            // gives 16:45, using the raw unconverted date.
            LoadProperty<DateTime>(IndirectLaborEndDateTimeProperty, ReadProperty<DateTime>(TransactionDateProperty).AddHours(Convert.ToDouble((ReadProperty<decimal>(HoursProperty)) + ReadProperty<decimal>(OvertimeHoursProperty))));

            // Detail columns hold descriptive text and totals that only some result sets provide,
            // so they are read only on request.
            if (includeDetail)
            {
                LoadProperty<string>(ComponentDescProperty, rdr.GetString("ComponentDesc"));
                LoadProperty<string>(PersonFirstNameProperty, rdr.GetString("FirstName"));
                LoadProperty<string>(PersonLastNameProperty, rdr.GetString("LastName"));
                LoadProperty<string>(PersonMiddleInitialProperty, rdr.GetNullableString("MiddleInitial"));
                // A null or whitespace-only middle initial yields "First Last"; otherwise the
                // result is "First M Last" with single spaces.
                if (ReadProperty<string>(PersonMiddleInitialProperty) == null || ReadProperty<string>(PersonMiddleInitialProperty).Trim() == string.Empty)
                {
                    LoadProperty<string>(PersonFullNameProperty, string.Format("{0} {1}", ReadProperty(PersonFirstNameProperty), ReadProperty(PersonLastNameProperty)));
                }
                else
                {
                    LoadProperty<string>(PersonFullNameProperty, string.Format("{0} {1} {2}", ReadProperty(PersonFirstNameProperty), ReadProperty(PersonMiddleInitialProperty), ReadProperty(PersonLastNameProperty)));
                }
                LoadProperty<string>(LaborShiftDescProperty, rdr.GetString("LaborShiftDesc"));
                LoadProperty<string>(MaintShopProperty, rdr.GetString("MaintShop"));
                LoadProperty<string>(GroupDescProperty, rdr.GetString("GroupDesc"));
                LoadProperty<string>(ActionDescProperty, rdr.GetString("ActionDesc"));
                LoadProperty<string>(MaintShopDescProperty, rdr.GetString("MaintShopDesc"));
                LoadProperty<decimal>(TotalCostProperty, rdr.GetDecimal("TotalCost"));
                LoadProperty<decimal>(TotalHoursProperty, rdr.GetDecimal("TotalHours"));
            }
        }

        /// <summary>
        /// Splits the invariant-culture decimal text at the point, treats the integer part as hours
        /// and the fraction as a share of an hour, and always reports zero seconds.
        /// </summary>
        private string FormatHours(decimal indirectLaborHours)
        {
            // Invariant culture guarantees the separator is '.', so the split works regardless of
            // the current culture.
            string[] hoursArray = indirectLaborHours.ToString(CultureInfo.InvariantCulture).Split('.');
            double remainingHours = 0.00;
            // A whole number such as 8 has no fractional part, leaving the minutes at zero and
            // giving "08:00:00".
            if (hoursArray.Length > 1)
            {
                remainingHours = Convert.ToDouble("0." + hoursArray[1], CultureInfo.InvariantCulture);
            }
            // Floor drops partial minutes: 7.5 gives 30 and "07:30:00", while 1.333 gives 19.98
            // floored to 19 and "01:19:00"; trailing zeros such as 1.50000 still read as 0.5.
            double convertedHours = Math.Floor(remainingHours * 60.00);
            int seconds = 0;
            // The "00" format pads to at least two digits but does not cap them, so 100 hours
            // prints as "100:00:00".
            return Convert.ToInt32(hoursArray[0]).ToString("00") + ":" + convertedHours.ToString("00") + ":" + seconds.ToString("00");
        }

        /// <summary>
        /// Nested CSLA command that sends a technician list and time span to a stored procedure and
        /// collects every TechnicianID it returns.
        /// </summary>
        [Serializable]
        private class IndirectLaborIsExistsCommand : CommandBase<IndirectLaborIsExistsCommand>
        {
            private bool _isExists;

            public bool IsExists
            {
                get { return _isExists; }
            }

            private readonly DateTime _transactionDate;

            private readonly DateTime _indirectLaborEndDateTime;

            /// <summary>
            /// Built in the constructor as a one-column table, which is the shape sent as the
            /// technician list parameter.
            /// </summary>
            private readonly DataTable _technicians;

            /// <summary>
            /// Holds an indirect labor ID or, in check mode, an indirect repair ID;
            /// DataPortal_Execute decides which parameter name it is sent under.
            /// </summary>
            private readonly int? _indirectLaborID;

            private readonly int? _laborID;

            public DataTable Technicians
            {
                get { return _technicians; }
            }

            /// <summary>
            /// Filled by DataPortal_Execute with one entry per returned row, so an empty result
            /// leaves it empty and duplicate rows give duplicate entries.
            /// </summary>
            private List<int> _existingTechnicianList = new List<int>();
            public List<int> ExistingTechnicianList
            {
                get { return _existingTechnicianList; }
            }

            /// <summary>
            /// Chooses between the two stored procedures and their parameter sets in
            /// DataPortal_Execute.
            /// </summary>
            private bool _checkError;
            public bool CheckError
            {
                get { return _checkError; }
            }

            /// <summary>
            /// Copies the technician IDs into a DataTable with one int column named "Technician",
            /// one row per ID in list order; a null list makes the foreach throw.
            /// </summary>
            public IndirectLaborIsExistsCommand(List<int> _technicianIDList,
                                                int? indirectLaborID,
                                                DateTime transactionDate,
                                                DateTime indirectLaborEndDateTime,
                                                int? laborID,
                                                bool checkError = false)
            {
                _technicians = new DataTable();
                _technicians.Columns.Add("Technician", typeof(int));
                foreach (int technicianID in _technicianIDList)
                {
                    _technicians.Rows.Add(new object[]
                        {
                            technicianID
                        });
                }
                _indirectLaborID = indirectLaborID;
                _transactionDate = transactionDate;
                _indirectLaborEndDateTime = indirectLaborEndDateTime;
                _laborID = laborID;

                _checkError = checkError;
            }

            /// <summary>
            /// Called through DataPortal.Execute; each stored procedure receives the technician
            /// table and both dates converted to UTC, plus the ID parameters that belong to the
            /// selected mode.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                string procedureName = "Maint.TechnicianIsExists";
                if (_checkError)
                {
                    procedureName = "Maint.IndirectLaborCheck";
                }
                using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, procedureName))
                    {
                        cmd.Parameters.Add(connectionManager.CreateParameter("@p_TechnicianList", Technicians));
                        cmd.Parameters.Add(connectionManager.CreateParameter("@p_TransactionDate", Function.ToUtc(_transactionDate)));
                        cmd.Parameters.Add(connectionManager.CreateParameter("@p_IndirectLaborEndDateTime", Function.ToUtc(_indirectLaborEndDateTime)));
                        // Check mode sends the stored ID as @p_IndirectRepairID and no labor ID;
                        // the default mode sends @p_IndirectLaborID and @p_LaborID, either of
                        // which may be null.
                        if (_checkError)
                        {
                            cmd.Parameters.Add(connectionManager.CreateParameter("@p_IndirectRepairID", _indirectLaborID));
                        }
                        else
                        {
                            cmd.Parameters.Add(connectionManager.CreateParameter("@p_IndirectLaborID", _indirectLaborID));
                            cmd.Parameters.Add(connectionManager.CreateParameter("@p_LaborID", _laborID));
                        }
                        using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            // Reads every row rather than just the first, since the procedure may
                            // return several matching technicians.
                            while (rdr.Read())
                            {
                                ExistingTechnicianList.Add(rdr.GetInt32("TechnicianID"));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the command in its default mode and returns only the collected technician IDs,
        /// empty when none are returned.
        /// </summary>
        public static List<int> IndirectLaborIsExists(List<int> technicianIDList, int? indirectLaborID, DateTime transactionDate, DateTime indirectLaborEndDateTime, int? laborID)
        {
            return DataPortal.Execute<IndirectLaborIsExistsCommand>(new IndirectLaborIsExistsCommand(technicianIDList, indirectLaborID, transactionDate, indirectLaborEndDateTime, laborID)).ExistingTechnicianList;
        }

        /// <summary>
        /// Runs the command in check mode, passing the indirect repair ID through the command's
        /// indirect labor ID slot and no labor ID.
        /// </summary>
        public static List<int> CheckIndirectLabor(List<int> technicianIDList, int indirectRepairID, DateTime transactionDate, DateTime indirectLaborEndDateTime)
        {
            return DataPortal.Execute<IndirectLaborIsExistsCommand>(new IndirectLaborIsExistsCommand(technicianIDList, indirectRepairID, transactionDate, indirectLaborEndDateTime, null, true)).ExistingTechnicianList;
        }


        #endregion //Data Access
    }
}
