/*
 * Holds one email-scheduling record as a CSLA business object: start time, recurrence settings, a
 * weekday bitmask, occurrence limits, and admin, CC and BCC addresses. Static factory methods
 * check SetupPermission rights and then call the CSLA DataPortal. The DataPortal runs
 * DataPortal_Create or one of the two DataPortal_Fetch overloads, and both fetches run
 * faster.PmSchedulerGet and hand the first row to Fetch. Saving goes through the overridden Save,
 * after which both insert and update run faster.PmSchedulerInsert and reload SchedulerID from its
 * output parameter. Date properties are stored after ToUtc and returned through
 * Function.ToLocalTime, and the one business rule requires RecurrenceTypeID to be at least 1.
 */
using System;
using System.Linq;
using System.Text;
using System.Security;
using Csla;
using System.Data;
using System.Data.SqlClient;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.AutoEmail
{
    /// <summary>
    /// Properties are registered as CSLA managed fields, and the private constructor means
    /// instances come only through NewPmScheduler or GetPmScheduler, so the permission checks run
    /// before the DataPortal is reached.
    /// </summary>
    [Serializable()]
    public class PmScheduler : BusinessBase<PmScheduler>
    {
        #region Business Properties and Methods

        //declare members
        private static PropertyInfo<int> SchedulerIDProperty =
            RegisterProperty<int>(typeof(PmScheduler), new PropertyInfo<int>("SchedulerID", "Scheduler ID"));

        /// <summary>
        /// Holds the value the StartTime setter stores after ToUtc. Insert sends this stored value,
        /// and Fetch loads the database value with no conversion.
        /// </summary>
        private static PropertyInfo<DateTime> StartTimeProperty =
            RegisterProperty<DateTime>(typeof(PmScheduler), new PropertyInfo<DateTime>("StartTime", "Start Time"));

        /// <summary>
        /// The default of 0 breaks the MinValue rule in AddBusinessRules, so a new object stays
        /// invalid until a type of 1 or more is set.
        /// </summary>
        private static PropertyInfo<int> RecurrenceTypeIDProperty =
            RegisterProperty<int>(typeof(PmScheduler), new PropertyInfo<int>("RecurrenceTypeID", "Recurrence Type ID"));

        private static PropertyInfo<int?> RecurEveryProperty =
            RegisterProperty<int?>(typeof(PmScheduler), new PropertyInfo<int?>("RecurEvery", "Recur Every"));

        /// <summary>
        /// Holds the number built by CalculateWeekDaysBitMask, one bit per weekday, or null when
        /// the column is NULL.
        /// </summary>
        private static PropertyInfo<int?> WeekDaysProperty =
            RegisterProperty<int?>(typeof(PmScheduler), new PropertyInfo<int?>("WeekDays", "Week Days"));

        private static PropertyInfo<bool?> DayTypeProperty =
            RegisterProperty<bool?>(typeof(PmScheduler), new PropertyInfo<bool?>("DayType", "Day Type"));

        /// <summary>
        /// Like StartTime, both recurrence dates are stored after ToUtc and are converted back only
        /// by the public getters.
        /// </summary>
        private static PropertyInfo<DateTime> RecurrenceStartDateProperty =
            RegisterProperty<DateTime>(typeof(PmScheduler), new PropertyInfo<DateTime>("RecurrenceStartDate", "Recurrence Start Date"));

        private static PropertyInfo<DateTime> RecurrenceEndDateProperty =
            RegisterProperty<DateTime>(typeof(PmScheduler), new PropertyInfo<DateTime>("RecurrenceEndDate", "Recurrence End Date"));

        private static PropertyInfo<int?> OccurrenceProperty =
            RegisterProperty<int?>(typeof(PmScheduler), new PropertyInfo<int?>("Occurrence", "Occurrence"));

        /// <summary>
        /// Unlike the other flags this one is not nullable, and Fetch reads it with GetBoolean
        /// rather than GetNullableBoolean.
        /// </summary>
        private static PropertyInfo<bool> InformUserOnLastOccurrenceProperty =
            RegisterProperty<bool>(typeof(PmScheduler), new PropertyInfo<bool>("InformUserOnLastOccurrence", "Inform User On Last Occurrence"));

        /// <summary>
        /// Insert sends an empty string here as null. The CC and BCC addresses are sent unchanged.
        /// </summary>
        private static PropertyInfo<string> AdminEmailIDProperty =
            RegisterProperty<string>(typeof(PmScheduler), new PropertyInfo<string>("AdminEmailID", "Admin Email ID"));

        /// <summary>
        /// Filled from the current identity in DataPortal_Create and from the row in Fetch. There
        /// is no public setter.
        /// </summary>
        private static PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>(typeof(PmScheduler), new PropertyInfo<int>("CreatedUserID", "Created User ID"));

        /// <summary>
        /// These three are public and use the expression-based RegisterProperty overload, unlike
        /// the private fields above. Their database columns are named CCEmailID, BCCEmailID and
        /// SendScheduledNotification.
        /// </summary>
        public static readonly PropertyInfo<string> CcEmailIDProperty = RegisterProperty<string>(p => p.CcEmailID);
        public static readonly PropertyInfo<string> BccEmailIDProperty = RegisterProperty<string>(p => p.BccEmailID);
        public static readonly PropertyInfo<bool?> SendScheduledNotificationProperty = RegisterProperty<bool?>(p => p.SendScheduledNotification);

        //private constructor
        private PmScheduler()
        { }

        //add authorization rules
        private static void AddObjectAuthorizationRules() { }

        /// <summary>
        /// Check user executing the method has the necessary role to view object
        /// </summary>
        /// <returns>True if user in role, False if user not </returns>
        public static bool CanGetObject()
        {
            // Viewing needs SetupPmSchedulerView, while adding and editing both need
            // SetupPmSchedulerEdit.
            return SetupPermission.Check(SetupPerm.SetupPmSchedulerView);
        }

        /// <summary>
        /// Check user executing the method has the necessary role to add object
        /// </summary>
        /// <returns>True if user in role, False if user not </returns>
        public static bool CanAddObject()
        {
            return SetupPermission.Check(SetupPerm.SetupPmSchedulerEdit);
        }

        /// <summary>
        /// Check user executing the method has the necessary role to edit object
        /// </summary>
        /// <returns>True if user in role, False if user not </returns>
        public static bool CanEditObject()
        {
            return SetupPermission.Check(SetupPerm.SetupPmSchedulerEdit);
        }

        /// <summary>
        /// Create the new instance of PmScheduler object. 
        /// </summary>
        /// <returns>An instance of PmScheduler object.</returns>
        public static PmScheduler NewPmScheduler()
        {
            // The check runs before the DataPortal call, so a user without edit rights gets a
            // SecurityException and no object is created.
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PM Scheduler"));
            return DataPortal.Create<PmScheduler>();
        }

        /// <summary>
        /// Gets the PmScheduler.
        /// </summary>
        /// <returns>An instance of PmScheduler object.</returns>
        public static PmScheduler GetPmScheduler()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PM Scheduler"));
            // With no criteria the DataPortal routes to the parameterless DataPortal_Fetch. That
            // method calls the procedure without a scheduler ID and takes the first row returned.
            return DataPortal.Fetch<PmScheduler>();
        }

        /// <summary>
        /// Gets the PmScheduler.
        /// </summary>
        /// <param name="schedulerID">Scheduler ID.</param>
        /// <returns>An instance of PmScheduler object.</returns>
        public static PmScheduler GetPmScheduler(int schedulerID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PM Scheduler"));
            // The ID is the criteria object and reaches DataPortal_Fetch(int), which passes it as
            // @p_SchedulerID.
            return DataPortal.Fetch<PmScheduler>(schedulerID);
        }

        /// <summary>
        /// Save PM Scheduler
        /// </summary>
        public new PmScheduler Save()
        {
            // New objects are checked for add rights, existing ones for edit rights.
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PM Scheduler"));
            // DataPortal_Update repeats the insert, so an edited object is still written through
            // faster.PmSchedulerInsert, and only the permission checked here differs.
            if (!IsNew && !CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "PM Scheduler"));

            // CSLA's Save returns the object that came back from the DataPortal, so callers must
            // keep the returned instance, which carries the SchedulerID loaded after the insert.
            return base.Save();
        }

        //DataPortal methods

        /// <summary>
        /// Create the new instance of PmScheduler object. 
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // The creator is taken from the current CSLA identity, which must be a ZENNOTIAIdentity
            // or the cast throws. RunLocal means this runs on the client, where that identity is
            // available.
            LoadProperty<int>(CreatedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);

            // Runs the rules once so the MinValue rule marks the fresh object invalid, since its
            // RecurrenceTypeID is still 0.
            CheckObjectRules();
        }

        private void DataPortal_Fetch()
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.PmSchedulerGet"))
                {
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read. An empty result throws DataPortalException
                        // with the PmSchedulerGet message, so the factory never returns a blank
                        // object.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.PmSchedulerGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method to fetch domain object
        /// </summary>
        /// <param name="criteria">Primary key of the object.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.PmSchedulerGet"))
                {
                    // The key is the only parameter. Otherwise this overload matches the
                    // parameterless one, including the throw on an empty result.
                    cmd.Parameters.Add(cm.CreateParameter("@p_SchedulerID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.PmSchedulerGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses LoadProperty, so values skip the setters: no ToUtc conversion, no rule checks and
        /// no change tracking. Columns that may be NULL are read with the nullable getters, and the
        /// others with GetInt32, GetDateTime or GetBoolean.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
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
            // The column names use upper-case CC and BCC, unlike the property names.
            LoadProperty<string>(CcEmailIDProperty, rdr.GetNullableString("CCEmailID"));
            LoadProperty<string>(BccEmailIDProperty, rdr.GetNullableString("BCCEmailID"));
            LoadProperty<bool?>(SendScheduledNotificationProperty, rdr.GetNullableBoolean("SendScheduledNotification"));
        }

        //make this method Transactional for rolling back the transaction if exception occurred.
        /// <summary>
        /// Method to insert the changes to the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // The Transactional attribute makes CSLA wrap this method in a TransactionScope, so
            // the insert is rolled back if anything below throws, including the rows-affected
            // check.
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.PmSchedulerInsert"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_StartTime", ReadProperty<DateTime>(StartTimeProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_RecurrenceTypeID", ReadProperty<int>(RecurrenceTypeIDProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_RecurEvery", ReadProperty<int?>(RecurEveryProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_WeekDays", ReadProperty<int?>(WeekDaysProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_DayType", ReadProperty<bool?>(DayTypeProperty)));

                    cmd.Parameters.Add(cm.CreateParameter("@p_RecurrenceStartDate", ReadProperty<DateTime>(RecurrenceStartDateProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_RecurrenceEndDate", ReadProperty<DateTime>(RecurrenceEndDateProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_Occurrence", ReadProperty<int?>(OccurrenceProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_InformUserOnLastOccurrence", ReadProperty<bool>(InformUserOnLastOccurrenceProperty)));

                    string adminEmailID = ReadProperty<string>(AdminEmailIDProperty);
                    // An empty admin address is sent as null, so blank input and no input are
                    // stored the same way.
                    cmd.Parameters.Add(cm.CreateParameter("@p_AdminEmailID", string.IsNullOrEmpty(adminEmailID) ? null : adminEmailID));

                    cmd.Parameters.Add(cm.CreateParameter("@p_CreatedUserID", ReadProperty<int>(CreatedUserIDProperty)));
                    // Declared as an output parameter for the new key, and read back after
                    // execution.
                    cmd.Parameters.Add(cm.CreateOutParameter("@p_SchedulerID", DbType.Int32));

                    cmd.Parameters.Add(cm.CreateParameter("@p_CCEmailID", ReadProperty<string>(CcEmailIDProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_BCCEmailID", ReadProperty<string>(BccEmailIDProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_SendScheduledNotification", ReadProperty<bool?>(SendScheduledNotificationProperty)));

                    // The count from ExecuteNonQuery goes to Function.CheckRowsAffected together
                    // with the PmSchedulerNew message and this object.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PmSchedulerNew, this);

                    // Output parameters hold their value only after the command has run, so the
                    // key is read here. LoadProperty sets it without marking the object dirty.
                    LoadProperty<int>(SchedulerIDProperty, (int)cmd.Parameters["@p_SchedulerID"].Value);
                }

            }
        }

        //make this method Transactional for rolling back the transaction if exception occurred.
        /// <summary>
        /// Method to update the changes to the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Update has no procedure of its own. It repeats the insert, which sends every
            // property again and replaces SchedulerID with that call's output value.
            DataPortal_Insert();
        }

        /// <summary>
        /// Calculate the value being passed 
        ///        to the StoredProc for Week Days.
        /// </summary>
        public Int32 CalculateWeekDaysBitMask(bool isSunday, bool isMonday, bool isTuesday,
            bool isWednesday, bool isThursday, bool isFriday, bool isSaturday)
        {
            // The leading "0" sits at index 0, which the loop below never reads, and is followed
            // by the seven flag characters with Sunday first.
            StringBuilder sbBinary = new StringBuilder("0");

            sbBinary.Append(isSunday ? "1" : "0");
            sbBinary.Append(isMonday ? "1" : "0");
            sbBinary.Append(isTuesday ? "1" : "0");
            sbBinary.Append(isWednesday ? "1" : "0");
            sbBinary.Append(isThursday ? "1" : "0");
            sbBinary.Append(isFriday ? "1" : "0");
            sbBinary.Append(isSaturday ? "1" : "0");

            int iValue = 0;
            // Reads the string from the right: x = 1 takes index 7 (Saturday) with weight 1, and x
            // = 7 takes index 1 (Sunday) with weight 64. That gives Saturday=1, Friday=2,
            // Thursday=4, Wednesday=8, Tuesday=16, Monday=32 and Sunday=64. For example, Monday
            // plus Friday gives 32 + 2 = 34, all seven days give 127 and none gives 0.
            for(int i = sbBinary.Length, x = 1; x < i; x++)
            {
                iValue += Convert.ToInt32(sbBinary.ToString().Substring(i-x, 1)) *
                    Convert.ToInt32(Math.Pow(2, x - 1));
            }
            // The result is only returned; the method does not set WeekDays, so callers assign it
            // themselves.
            return iValue;
        }

        #region Business Properties and Methods

        /// <summary>
        /// Read-only. Its value comes from Fetch or the insert's output parameter, and it is 0 on a
        /// new object.
        /// </summary>
        public int SchedulerID
        {
            get { return GetProperty(SchedulerIDProperty); }
        }

        public DateTime StartTime
        {
            // The getter applies Function.ToLocalTime to the stored value and the setter stores
            // value.ToUtc(), so a value read back after a set passes through both conversions.
            get { return Function.ToLocalTime(GetProperty(StartTimeProperty)); }
            set { SetProperty(StartTimeProperty, value.ToUtc()); }
        }

        public int RecurrenceTypeID
        {
            get { return GetProperty(RecurrenceTypeIDProperty); }
            set { SetProperty(RecurrenceTypeIDProperty, value); }
        }

        public int? RecurEvery
        {
            get { return GetProperty(RecurEveryProperty); }
            set { SetProperty(RecurEveryProperty, value); }
        }

        /// <summary>
        /// Holds the bitmask described at CalculateWeekDaysBitMask, so bit 64 is Sunday and bit 1
        /// is Saturday.
        /// </summary>
        public int? WeekDays
        {
            get { return GetProperty(WeekDaysProperty); }
            set { SetProperty(WeekDaysProperty, value); }
        }

        public bool? DayType
        {
            get { return GetProperty(DayTypeProperty); }
            set { SetProperty(DayTypeProperty, value); }
        }

        public DateTime RecurrenceStartDate
        {
            // Same conversion pair as StartTime. The stored form is what Insert writes, not the
            // local value returned here.
            get { return Function.ToLocalTime(GetProperty(RecurrenceStartDateProperty)); }
            set { SetProperty(RecurrenceStartDateProperty, value.ToUtc()); }
        }

        public DateTime RecurrenceEndDate
        {
            get { return Function.ToLocalTime(GetProperty(RecurrenceEndDateProperty)); }
            set { SetProperty(RecurrenceEndDateProperty, value.ToUtc()); }
        }

        public int? Occurrence
        {
            get { return GetProperty(OccurrenceProperty); }
            set { SetProperty(OccurrenceProperty, value); }
        }

        public bool InformUserOnLastOccurrence
        {
            get { return GetProperty(InformUserOnLastOccurrenceProperty); }
            set { SetProperty(InformUserOnLastOccurrenceProperty, value); }
        }

        public string AdminEmailID
        {
            // Stored as given, including an empty string. The conversion to null happens only when
            // Insert sends it.
            get { return GetProperty(AdminEmailIDProperty); }
            set { SetProperty(AdminEmailIDProperty, value); }
        }

        public int CreatedUserID
        {
            // Read-only. Set from the identity in DataPortal_Create and from the row in Fetch.
            get { return GetProperty(CreatedUserIDProperty); }
        }

        public string CcEmailID
        {
            get { return GetProperty(CcEmailIDProperty); }
            set { SetProperty(CcEmailIDProperty, value); }
        }

        public string BccEmailID
        {
            get { return GetProperty(BccEmailIDProperty); }
            set { SetProperty(BccEmailIDProperty, value); }
        }

        public bool? SendScheduledNotification
        {
            get { return GetProperty(SendScheduledNotificationProperty); }
            set { SetProperty(SendScheduledNotificationProperty, value); }
        }

        /// <summary>
        /// The base rules run first, then the one rule this class adds.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // MinValue with 1 rejects 0 and negatives. CSLA refuses to save an invalid object, so
            // Save fails until a valid type ID is set.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(RecurrenceTypeIDProperty, 1));
        }

        #endregion

        #endregion
    }
}
