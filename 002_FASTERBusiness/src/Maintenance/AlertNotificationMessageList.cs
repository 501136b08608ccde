/*
 * Loads and saves an editable CSLA list of alert notification messages. The public factory methods
 * call DataPortal.Fetch, which routes to one of two private fetch overloads. Both run the same
 * stored procedure, one unfiltered and one with an alert code parameter, and add one child per
 * returned row. Saving runs DataPortal_Update, which hands the children to Child_Update.
 */
using System;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Maintenance
{
    using Csla;
    using Csla.Data;

    [Serializable]
    public class AlertNotificationMessageList : BusinessListBase<AlertNotificationMessageList, AlertNotificationMessage>
    {

        #region Constructor & Life Cycle

        // Prevent direct creation
        private AlertNotificationMessageList() { /* require use of factory method */ }

        /// <summary>
        /// Loads a new instance of <see cref="AlertNotificationMessageList"/> object.
        /// </summary>
        public static AlertNotificationMessageList GetAlertNotificationMessages()
        {
            return DataPortal.Fetch<AlertNotificationMessageList>();
        }

        /// <summary>
        /// Passing alertCode as the fetch criteria makes the data portal call the string overload
        /// of DataPortal_Fetch.
        /// </summary>
        public static AlertNotificationMessageList GetAlertNotificationMessages(string alertCode)

        {
            return DataPortal.Fetch<AlertNotificationMessageList>(alertCode);
        }

        #endregion

        #region Data Access Portal

        /// <summary>
        /// RunLocal keeps the update in the calling process, and Manual means the data portal opens
        /// no transaction of its own.
        /// </summary>
        [RunLocal]
        [Transactional(TransactionalTypes.Manual)]
        protected override void DataPortal_Update()
        {
            Child_Update();
        }

        private void DataPortal_Fetch()
        {

            // Without this, each Add would raise a list-changed notification while loading; they
            // are turned back on after the reader finishes.
            this.RaiseListChangedEvents = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "maint.AlertNotificationMessageGet"))
                {
                    using (var rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // Each row becomes one child built directly from the reader.
                        while (rdr.Read())
                            Add(new AlertNotificationMessage(rdr));
                    }
                }
            }

            this.RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(string alertCode)
        {

            this.RaiseListChangedEvents = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "maint.AlertNotificationMessageGet"))
                {
                    // This parameter is the only difference from the unfiltered fetch.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AlertCode", alertCode));

                    using (var rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        while (rdr.Read())
                            Add(new AlertNotificationMessage(rdr));
                    }
                }
            }

            this.RaiseListChangedEvents = true;
        }
        #endregion
    }
}
