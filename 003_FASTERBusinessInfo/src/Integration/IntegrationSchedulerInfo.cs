/*
 * Holds a read-only snapshot of one integration's scheduling setup: identity and execution path,
 * job, trigger and group key names, a cron expression, a frequency and time, seven weekday flags,
 * a day-of-month string and a misfire flag. GetInfo sends the integration id through the data
 * portal to DataPortal_Fetch, which reads integration.IntegrationScheduleGet and copies the first
 * row via Fetch; the internal constructor reuses Fetch for a reader supplied by another caller.
 * GetInfo throws when no row exists, while IntegrationScheduleIsExist runs a separate nested
 * command that reports presence as a bool without loading any properties.
 */
using System;
using System.Linq;
using System.Text;
using Csla;
using Csla.Data;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using System.Data.SqlClient;
using System.Data.Common;

namespace FASTER.BusinessInfo.Integration
{
    /// <summary>
    /// Serializable because the data portal may move the object between tiers; all state lives in
    /// the registered properties below.
    /// </summary>
    [Serializable()]
    public class IntegrationSchedulerInfo : ReadOnlyBase<IntegrationSchedulerInfo>
    {
        #region Business Methods

        #region Properties
        #region Integration
        private static readonly PropertyInfo<int> IntegrationIDProperty =
          RegisterProperty<int>(c => c.IntegrationID);
        public int IntegrationID
        {
            get
            {
                return GetProperty<int>(IntegrationIDProperty);
            }
        }

        private static readonly PropertyInfo<string> IntegrationNameProperty =
          RegisterProperty<string>(c => c.IntegrationName);
        public string IntegrationName
        {
            get
            {
                return GetProperty<string>(IntegrationNameProperty);
            }
        }
        private static readonly PropertyInfo<int> IntegrationApplicationTypeIDProperty =
          RegisterProperty<int>(c => c.IntegrationApplicationTypeID);
        public int IntegrationApplicationTypeID
        {
            get
            {
                return GetProperty<int>(IntegrationApplicationTypeIDProperty);
            }
        }

        private static readonly PropertyInfo<string> ExecutePathProperty =
          RegisterProperty<string>(c => c.ExecutePath);
        public string ExecutePath
        {
            get
            {
                return GetProperty<string>(ExecutePathProperty);
            }
        }
        #endregion
        #region Scheduler

        /// <summary>
        /// The key and group name properties are loaded as plain strings from same-named columns;
        /// nothing here checks them for uniqueness or emptiness.
        /// </summary>
        private static readonly PropertyInfo<string> JobKeyNameProperty =
          RegisterProperty<string>(c => c.JobKeyName);
        public string JobKeyName
        {
            get
            {
                return GetProperty<string>(JobKeyNameProperty);
            }
        }
        private static readonly PropertyInfo<string> TriggerKeyNameProperty =
          RegisterProperty<string>(c => c.TriggerKeyName);
        public string TriggerKeyName
        {
            get
            {
                return GetProperty<string>(TriggerKeyNameProperty);
            }
        }

        private static readonly PropertyInfo<string> GroupNameProperty =
          RegisterProperty<string>(c => c.GroupName);
        public string GroupName
        {
            get
            {
                return GetProperty<string>(GroupNameProperty);
            }
        }

        /// <summary>
        /// Stored and returned exactly as read; no parsing or format check happens in this class.
        /// </summary>
        private static readonly PropertyInfo<string> CronExpressionProperty =
         RegisterProperty<string>(c => c.CronExpression);
        public string CronExpression
        {
            get
            {
                return GetProperty<string>(CronExpressionProperty);
            }
        }

        private static readonly PropertyInfo<string> SchedulerFrequencyProperty =
         RegisterProperty<string>(c => c.SchedulerFrequency);
        public string SchedulerFrequency
        {
            get
            {
                return GetProperty<string>(SchedulerFrequencyProperty);
            }
        }

        private static readonly PropertyInfo<DateTime> SchedulerTimeProperty =
          RegisterProperty<DateTime>(c => c.SchedulerTime);
        public DateTime SchedulerTime
        {
            get
            {
                return GetProperty<DateTime>(SchedulerTimeProperty);
            }
        }

        /// <summary>
        /// Each of the seven weekday flags is loaded independently from its own column, so any
        /// combination, including none, can appear.
        /// </summary>
        private static readonly PropertyInfo<bool> IsScheduledSunProperty =
            RegisterProperty<bool>(c => c.IsScheduledSun);
        public bool IsScheduledSun
        {
            get
            {
                return GetProperty<bool>(IsScheduledSunProperty);
            }
        }

        private static readonly PropertyInfo<bool> IsScheduledMonProperty =
            RegisterProperty<bool>(c => c.IsScheduledMon);
        public bool IsScheduledMon
        {
            get
            {
                return GetProperty<bool>(IsScheduledMonProperty);
            }
        }

        private static readonly PropertyInfo<bool> IsScheduledTueProperty =
            RegisterProperty<bool>(c => c.IsScheduledTue);
        public bool IsScheduledTue
        {
            get
            {
                return GetProperty<bool>(IsScheduledTueProperty);
            }
        }

        private static readonly PropertyInfo<bool> IsScheduledWedProperty =
            RegisterProperty<bool>(c => c.IsScheduledWed);
        public bool IsScheduledWed
        {
            get
            {
                return GetProperty<bool>(IsScheduledWedProperty);
            }
        }

        private static readonly PropertyInfo<bool> IsScheduledThuProperty =
            RegisterProperty<bool>(c => c.IsScheduledThu);
        public bool IsScheduledThu
        {
            get
            {
                return GetProperty<bool>(IsScheduledThuProperty);
            }
        }

        private static readonly PropertyInfo<bool> IsScheduledFriProperty =
            RegisterProperty<bool>(c => c.IsScheduledFri);
        public bool IsScheduledFri
        {
            get
            {
                return GetProperty<bool>(IsScheduledFriProperty);
            }
        }

        private static readonly PropertyInfo<bool> IsScheduledSatProperty =
            RegisterProperty<bool>(c => c.IsScheduledSat);
        public bool IsScheduledSat
        {
            get
            {
                return GetProperty<bool>(IsScheduledSatProperty);
            }
        }

        /// <summary>
        /// Kept as a string, so any text the procedure returns is passed through unchanged.
        /// </summary>
        private static readonly PropertyInfo<string> DayOfMonthProperty =
          RegisterProperty<string>(c => c.DayOfMonth);
        public string DayOfMonth
        {
            get
            {
                return GetProperty<string>(DayOfMonthProperty);
            }
        }

        private static readonly PropertyInfo<bool> IsMisfireInstructionsHandledProperty =
            RegisterProperty<bool>(c => c.IsMisfireInstructionsHandled);
        public bool IsMisfireInstructionsHandled
        {
            get
            {
                return GetProperty<bool>(IsMisfireInstructionsHandledProperty);
            }
        }


        #endregion


        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor is private so it cannot be initiated directly
        /// </summary>
        private IntegrationSchedulerInfo() { /* Prevent direct creation */ }
        #endregion

        #region Factory Methods
        /// <summary>
        /// The caller must have already moved the reader onto a row; this constructor only copies
        /// the current row.
        /// </summary>
        internal IntegrationSchedulerInfo(SafeDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Determines and returns whether or not the user is authorized
        /// to load a <see cref="IntegrationSchedulerInfo"/>.
        /// </summary>
        public static bool CanGetObject()
        {
            // Everyone is allowed to view Integration
            // add object-level roles if required
            return true;
        }

        /// <summary>
        /// Factory method. Loads a <see cref="IntegrationSchedulerInfo"/> object from the database, based on given parameters.
        /// </summary>
        /// <param name="integrationID">The IntegrationID parameter of the IntegrationSchedulerInfo to fetch.</param>
        /// <exception cref="System.Security.SecurityException">
        /// The user does not have permission to view this object.
        /// </exception>
        public static IntegrationSchedulerInfo GetInfo(int integrationID)
        {
            // CanGetObject returns true, so this throw is not reached.
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "Integration"));

            // The integration id itself is the criteria; the data portal routes it to the
            // DataPortal_Fetch overload taking an int.
            return DataPortal.Fetch<IntegrationSchedulerInfo>(integrationID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ccgctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
              using (CommandWrapper cmdw = ccgctx.CreateCommand(CommandType.StoredProcedure, "integration.IntegrationScheduleGet"))
                {
                    cmdw.Parameters.Add(ccgctx.CreateParameter("@p_IntegrationID", criteria));
                    using (SafeDataReader rdr = new SafeDataReader(cmdw.ExecuteReader()))
                    {
                        // Only the first row is read; an empty result raises a
                        // DataPortalException, so callers that may have no schedule can call
                        // IntegrationScheduleIsExist first.
                        if (rdr.Read())
                            Fetch(rdr);
                        else throw new DataPortalException(ExceptionResources.IntegrationSchedulerInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Every listed column must be present in the reader; SafeDataReader maps database nulls to
        /// defaults, so a null SchedulerTime reads as DateTime.MinValue and a null flag as false.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            #region Integration
            LoadProperty<int>(IntegrationIDProperty, rdr.GetInt32("IntegrationID"));
            LoadProperty<string>(IntegrationNameProperty, rdr.GetString("IntegrationName"));
            LoadProperty<int>(IntegrationApplicationTypeIDProperty, rdr.GetInt32("IntegrationApplicationTypeID"));
            LoadProperty<string>(ExecutePathProperty, rdr.GetString("ExecutePath"));
            #endregion
            #region Scheduler
            LoadProperty<string>(JobKeyNameProperty, rdr.GetString("JobKeyName"));
            LoadProperty<string>(TriggerKeyNameProperty, rdr.GetString("TriggerKeyName"));
            LoadProperty<string>(GroupNameProperty, rdr.GetString("GroupName"));
            LoadProperty<string>(CronExpressionProperty, rdr.GetString("CronExpression"));
            LoadProperty<string>(SchedulerFrequencyProperty, rdr.GetString("SchedulerFrequency"));
            LoadProperty<DateTime>(SchedulerTimeProperty, rdr.GetDateTime("SchedulerTime"));
            LoadProperty<bool>(IsScheduledSunProperty, rdr.GetBoolean("IsScheduledSun"));
            LoadProperty<bool>(IsScheduledMonProperty, rdr.GetBoolean("IsScheduledMon"));
            LoadProperty<bool>(IsScheduledTueProperty, rdr.GetBoolean("IsScheduledTue"));
            LoadProperty<bool>(IsScheduledWedProperty, rdr.GetBoolean("IsScheduledWed"));
            LoadProperty<bool>(IsScheduledThuProperty, rdr.GetBoolean("IsScheduledThu"));
            LoadProperty<bool>(IsScheduledFriProperty, rdr.GetBoolean("IsScheduledFri"));
            LoadProperty<bool>(IsScheduledSatProperty, rdr.GetBoolean("IsScheduledSat"));
            LoadProperty<string>(DayOfMonthProperty, rdr.GetString("DayOfMonth"));
            LoadProperty<bool>(IsMisfireInstructionsHandledProperty, rdr.GetBoolean("IsMisfireInstructionsHandled"));
            #endregion
        }

        /// <summary>
        /// Nested command that asks the database whether a schedule row exists without building an
        /// IntegrationSchedulerInfo; it must be serializable so the data portal can carry _isExist
        /// back to the caller.
        /// </summary>
        [Serializable]
        private class IntegrationScheduleIsExistCommand : CommandBase<IntegrationScheduleIsExistCommand>
        {
            /// <summary>
            /// Set once in the constructor and sent to the procedure as its only parameter.
            /// </summary>
            private readonly int _integrationID;
            private bool _isExist;
            public bool IsExist { get { return _isExist; } }

            public IntegrationScheduleIsExistCommand(int integrationID)
            {
                // Stays false until DataPortal_Execute has run, so an unexecuted command reports
                // no schedule.
                _isExist = false;
                _integrationID = integrationID;
            }
            protected override void DataPortal_Execute()
            {
                using (var ccgctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmdw = ccgctx.CreateCommand(System.Data.CommandType.StoredProcedure, "integration.IntegrationScheduleIsExist"))
                    {
                        cmdw.Parameters.Add(ccgctx.CreateParameter("@p_integrationID",_integrationID));
                        // ExecuteScalar returns null when the procedure yields no rows, so that
                        // case gives false; a row whose first column is database null returns
                        // DBNull, which is not equal to null and so counts as existing.
                        _isExist = !Equals(cmdw.ExecuteScalar(), null);
                    }
                }
            }
        }
        /// <summary>
        /// check IntegrationSchedule exist
        /// </summary>
        /// <param name="integrationID"></param>
        /// <returns></returns>
        public static bool IntegrationScheduleIsExist(int integrationID)
        {
            // DataPortal.Execute returns the executed command, which may be a different instance
            // from the one passed in, so IsExist is read from the returned object.
            return DataPortal.Execute(new IntegrationScheduleIsExistCommand(integrationID)).IsExist;
        }
        #endregion

       
    }
}
