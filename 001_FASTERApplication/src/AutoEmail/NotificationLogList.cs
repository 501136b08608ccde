namespace FASTER.Application.AutoEmail {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Csla;

    using FASTER.Application.Common;

    /// <summary>
    /// NotificationLog List Object
    /// </summary>
    [Serializable()]
    public class NotificationLogList : BusinessListBase<NotificationLogList, NotificationLog> {
        #region Constructor

        /// <summary>
        /// Creates an instance of the <see cref="NotificationLogList"/> object.
        /// </summary>
        private NotificationLogList() {
            /* Require use of factory methods */
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new NotificationLogList object.
        /// </summary>
        /// <returns>A reference to the created <see cref="NotificationLogList"/> object.</returns>
        public static NotificationLogList NewList() {
            return DataPortal.Create<NotificationLogList>();

        }

        /// <summary>
        /// Factory method. Loads a NotificationLogList object from the database, based on given criteria.
        /// </summary>
        /// <param name="autoEmailTemplateID">The Id.</param>
        /// <returns>A reference to the fetched <see cref="NotificationLogList"/> object.</returns>
        public static NotificationLogList GetList(int autoEmailTemplateID) {
            // The template ID selects the DataPortal_Fetch(int) overload.
            return DataPortal.Fetch<NotificationLogList>(autoEmailTemplateID);
        }

        /// <summary>
        /// Factory method. Loads a NotificationLogList object from the database, based on given criteria.
        /// </summary>
        /// <param name="notificationLogSearchCriteria">The notificationLogSearchCriteria.</param>
        /// <returns>A reference to the fetched <see cref="NotificationLogList"/> object.</returns>
        public static NotificationLogList GetList(NotificationLogSearchCriteria notificationLogSearchCriteria) {
            // The criteria object selects the search overload of DataPortal_Fetch.
            return DataPortal.Fetch<NotificationLogList>(notificationLogSearchCriteria);
        }
        #endregion
        #region Save

        /// <summary>
        /// Saves the object to the database.
        /// </summary>
        protected override void DataPortal_Update() {
            // Saving the root list goes through Child_Update, so each child is inserted or deleted
            // according to its own state.
            Child_Update();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Creates an empty <see cref="NotificationLogList"/> object.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create() {
        }

        /// <summary>
        /// Loads all NotificationLog objects, based on the parameters.
        /// </summary>
        private void DataPortal_Fetch(int criteria) {
            // List change events are turned off while the rows load, so listeners are not notified
            // once per added row. They are turned back on after loading.
            this.RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.NotificationLogGet")) {
                    // Only the template ID is sent, so this overload loads every entry for one
                    // template.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AutoEmailTemplateID", criteria));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader())) {
                        while (rdr.Read()) {
                            // Each row becomes a child object already marked old, so saving the
                            // list does not insert the loaded rows again.
                            this.Add(new NotificationLog(rdr));
                        }
                    }
                }
            }
            this.RaiseListChangedEvents = true;
        }


        private void DataPortal_Fetch(NotificationLogSearchCriteria notificationLogSearchCriteria) {
            this.RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.NotificationLogGet")) {
                    // Empty search text is sent as null rather than as an empty string, so the
                    // procedure receives no value for that filter. The same applies to the first
                    // name, last name and message text below.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNumber", notificationLogSearchCriteria.AssetNumber == string.Empty ? null : notificationLogSearchCriteria.AssetNumber));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_StartDate", notificationLogSearchCriteria.DateFrom));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_EndDate", notificationLogSearchCriteria.DateTo));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AutoEmailTemplateID", notificationLogSearchCriteria.AutoEmailTemplateID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FirstName", notificationLogSearchCriteria.FirstName == string.Empty ? null : notificationLogSearchCriteria.FirstName));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LastName", notificationLogSearchCriteria.LastName == string.Empty ? null : notificationLogSearchCriteria.LastName));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MessageString", notificationLogSearchCriteria.MessageString == string.Empty ? null : notificationLogSearchCriteria.MessageString));
                    // The exact match flag is passed through unchanged for the procedure to use
                    // when matching the search text.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ExactMatchFlag", notificationLogSearchCriteria.ExactMatchFlag));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader())) {
                        while (rdr.Read()) {
                            this.Add(new NotificationLog(rdr));
                        }
                    }
                }
            }
            this.RaiseListChangedEvents = true;
        }

        #endregion
    }

}
