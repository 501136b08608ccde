using System;
using System.Data;
using System.Web;
using Csla;
using FASTER.Application.Common;
using System.Security;
using System.Net.Mail;
using Function = FASTER.Application.Common.Function;

namespace FASTER.Application.AutoEmail
{
    /// <summary>
    /// Auto email template body info client side
    /// </summary>
    [Serializable]
    public class AutoEmailTemplateBodyInfo : ReadOnlyBase<AutoEmailTemplateBodyInfo>
    {
        #region Business Methods

        /// <summary>
        /// Auto email template body id
        /// </summary>
        public int AutoEmailTemplateBodyID
        {
            get { return GetProperty(AutoEmailTemplateBodyIDProperty); }
        }

        /// <summary>
        /// Auto email template id
        /// </summary>
        public int AutoEmailTemplateID
        {
            get { return GetProperty(AutoEmailTemplateIDProperty); }
        }

        /// <summary>
        /// Advanced notification in days
        /// </summary>
        public int AdvancedNotificationInDays
        {
            get { return GetProperty(AdvancedNotificationInDaysProperty); }
        }

        /// <summary>
        /// Subject 
        /// </summary>
        public string Subject
        {
            get { return GetProperty(SubjectProperty); }
        }

        /// <summary>
        /// Message
        /// </summary>
        public string Message
        {
            get { return GetProperty(MessageProperty); }
        }

        /// <summary>
        /// TextMessage
        /// </summary>
        public string TextMessage
        {
            get { return GetProperty(TextMessageProperty); }
        }

        /// <summary>
        /// EmailFrom
        /// </summary>
        public string EmailFrom
        {
            get { return GetProperty(EmailFromProperty); }
        }



        /// <summary>
        /// Created date
        /// </summary>
        public DateTime CreatedDate
        {
            // The stored value is passed through Function.ToLocalTime on every read, so callers
            // get the converted time, not the raw column value.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        /// <summary>
        /// Modified date
        /// </summary>
        public DateTime ModifiedDate
        {
            // Converted on read in the same way as CreatedDate. Code that writes this value back
            // must convert it again rather than reuse the local time.
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Created user id
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        /// <summary>
        /// Modified user id 
        /// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }


        /// <summary>
        /// The number of days between the original date and the Planned Maintenance due date.
        /// </summary>
        public int PMVariance
        {
            get { return GetProperty(PMVarianceProperty); }
        }
        /// <summary>
        /// The variable to check whether to include calendar appointment in email
        /// </summary>
        public bool IsIncludeCalendarAppointment
        {
            // Loaded only through the private setter in Fetch. Outside this class the flag is
            // read-only.
            get { return GetProperty(IsIncludeCalendarAppointmentProperty); }
            private set { LoadProperty(IsIncludeCalendarAppointmentProperty, value); }
        }

        #region Property Definitions
        /// <summary>
        /// AutoEmailTemplateBodyID property.
        /// </summary>
        public static readonly PropertyInfo<int> AutoEmailTemplateBodyIDProperty =
            RegisterProperty<int>(c => c.AutoEmailTemplateBodyID);

        /// <summary>
        /// AutoEmailTemplateID property.
        /// </summary>
        public static readonly PropertyInfo<int> AutoEmailTemplateIDProperty =
            RegisterProperty<int>(c => c.AutoEmailTemplateID);

        /// <summary>
        /// AdvancedNotificationInDays property.
        /// </summary>
        public static readonly PropertyInfo<int> AdvancedNotificationInDaysProperty =
            RegisterProperty<int>(c => c.AdvancedNotificationInDays);

        /// <summary>
        /// Subject property.
        /// </summary>
        public static readonly PropertyInfo<string> SubjectProperty =
            RegisterProperty<string>(c => c.Subject);

        /// <summary>
        /// Message property
        /// </summary>
        public static readonly PropertyInfo<string> MessageProperty =
            RegisterProperty<string>(c => c.Message);

        /// <summary>
        /// TextMessage property
        /// </summary>
        public static readonly PropertyInfo<string> TextMessageProperty =
            RegisterProperty<string>(c => c.TextMessage);

        /// <summary>
        /// EmailFrom property
        /// </summary>
        public static readonly PropertyInfo<string> EmailFromProperty =
            RegisterProperty<string>(c => c.EmailFrom);

        /// <summary>
        /// Created date property
        /// </summary>
        static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(c => c.CreatedDate);
        /// <summary>
        /// Modified date property
        /// </summary>
        public static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>(c => c.ModifiedDate);

        /// <summary>
        /// Created user id property
        /// </summary>
        public static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>(c => c.CreatedUserID);

        /// <summary>
        /// Modified user id property
        /// </summary>
        public static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty<int>(c => c.ModifiedUserID);

        /// <summary>
        /// The number of days between the original date and the Planned Maintenance due date.
        /// </summary>
        public static readonly PropertyInfo<int> PMVarianceProperty =
            RegisterProperty<int>(c => c.PMVariance);

        /// <summary>
        /// The property include calendar appointment in email
        /// </summary>
        public static readonly PropertyInfo<bool> IsIncludeCalendarAppointmentProperty =
            RegisterProperty<bool>(c => c.IsIncludeCalendarAppointment);
        #endregion
        #endregion

        #region Constructor

        /// <summary>
        /// Default constructor for AutoEmailTemplateBodyInfo
        /// </summary>
        private AutoEmailTemplateBodyInfo() { }

        /// <summary>
        /// Constructor with data reader
        /// </summary>
        /// <param name="dr">NullableDataReader</param>
        internal AutoEmailTemplateBodyInfo(NullableDataReader dr)
        {
            //data reader to fetch
            Fetch(dr);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Returns a bool indicating whether you can create a new 
        /// AutoEmailTemplateBodyInfo object.
        /// </summary>
        /// <returns>true if you can create otherwise false</returns>
        public static bool CanGetObject()
        {
            // Always true, so the SecurityException branches in the factory methods below are
            // never reached while this stays as it is.
            return true;
        }

        /// <summary>
        /// Returns a read-only  AutoEmailTemplateBodyInfo object, based on 
        /// given AutoEmailTemplateBody id.
        /// </summary>
        /// <param name="autoEmailTemplateBodyID">Auto email template body id to build AutoEmailTemplateBodyInfo</param>
        /// <returns>AutoEmailTemplateBodyInfo</returns>
        public static AutoEmailTemplateBodyInfo GetInfo(int autoEmailTemplateBodyID)
        {
            // Guard kept in front of the fetch so that a future permission rule in CanGetObject
            // applies here without changing the callers.
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "AutoEmailTemplateBodyInfo"));
            // The int argument routes to DataPortal_Fetch(Int32), which looks the body up by its
            // own body id.
            return DataPortal.Fetch<AutoEmailTemplateBodyInfo>
                (autoEmailTemplateBodyID);
        }

        /// <summary>
        /// Returns a read-only  AutoEmailTemplateBodyInfo object, based on 
        /// given AutoEmail Template Id
        /// </summary>
        /// <param name="autoEmailTemplateID">Auto email template id to build AutoEmailTemplateBodyInfo</param>
        /// <returns>AutoEmailTemplateBodyInfo</returns>
        /// <remarks>Used for AutoEmailTemplate pages when the template already exists</remarks>
        public static AutoEmailTemplateBodyInfo GetInfoOfExistTemplate(int autoEmailTemplateID)
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "AutoEmailTemplateBodyInfo"));
            // Wrapping the id in Criteria is what routes this call to DataPortal_Fetch(Criteria)
            // instead of the Int32 overload. Passing a bare int here would look up a body id
            // instead.
            return DataPortal.Fetch<AutoEmailTemplateBodyInfo>
                (new Criteria(autoEmailTemplateID));
        }

        #endregion

        #region DataPortal methods

        /// <summary>
        /// Loads info with given criteria AutoEmailTemplateBody id
        /// </summary>
        /// <param name="criteria">Criteria with AutoEmailTemplateBody id</param>
        void DataPortal_Fetch(Int32 criteria)
        {
            // A null argument is passed to GetMultiTennantManager. The connection and command are
            // disposed by the using blocks even when the fetch throws.
            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The same stored procedure serves the single-body, by-template and full-list
                // fetches. Which lookup it performs depends only on which parameter is supplied.
                using (var command = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AutoEmailTemplateBodyGet"))
                {
                    // Input parameters
                    command.Parameters.Add(
                        zennotiaConnectionManager.CreateParameter("@p_AutoEmailTemplateBodyID", criteria));
                    // The reader is wrapped as a NullableDataReader because Fetch reads columns by
                    // name through its typed getters.
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is read, and any further rows are ignored. When no
                        // row comes back, a DataPortalException is thrown instead of returning an
                        // empty object.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(
                                ExceptionResources.AutoEmailTemplateBodyInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads info with given criteria AutoEmailTemplate id
        /// </summary>
        /// <param name="criteria">Criteria with AutoEmailTemplate id</param>
        void DataPortal_Fetch(Criteria criteria)
        {
            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The same procedure as the body-id lookup, but here it is keyed by
                // @p_AutoEmailTemplateID.
                using (var command = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AutoEmailTemplateBodyGet"))
                {
                    // Input parameters
                    command.Parameters.Add(
                        zennotiaConnectionManager.CreateParameter("@p_AutoEmailTemplateID", criteria.AutoEmailTemplateID));
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // If a template has several bodies, only the first row returned is used.
                        // If it has none, a DataPortalException is thrown.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(
                                ExceptionResources.AutoEmailTemplateBodyInfoGet, this);
                    }
                }
            }
        }
        /// <summary>
        /// Serializes object properties from database record
        /// </summary>
        /// <param name="dr">NullableDataReader object</param>
        private void Fetch(NullableDataReader dr)
        {
            // This method is shared by the single fetches and by the list constructor, so every
            // column named here must be returned by every call of faster.AutoEmailTemplateBodyGet.
            LoadProperty(AutoEmailTemplateBodyIDProperty, dr.GetInt32("AutoEmailTemplateBodyID"));
            LoadProperty(AutoEmailTemplateIDProperty, dr.GetInt32("AutoEmailTemplateID"));
            // The column is named AdvancedNotification, but it loads the
            // AdvancedNotificationInDays property.
            LoadProperty(AdvancedNotificationInDaysProperty, dr.GetInt32("AdvancedNotification"));
            // Subject is the only column read with GetNullableString here, so it is the one text
            // column expected to allow database nulls.
            LoadProperty(SubjectProperty, dr.GetNullableString("Subject"));
            LoadProperty(MessageProperty, dr.GetString("Message"));
            LoadProperty(TextMessageProperty, dr.GetString("TextMessage"));
            LoadProperty(EmailFromProperty, dr.GetString("EmailFrom"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(PMVarianceProperty, dr.GetInt32("PMVariance"));
            // Assigned through the private setter, which calls LoadProperty, unlike the other
            // fields that call LoadProperty directly.
            IsIncludeCalendarAppointment = dr.GetBoolean("IsIncludeCalendarAppointment");

        }
        /// <summary>
        /// Marked Serializable because the data portal may carry the criteria across to the server
        /// side.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            /// <summary>
            /// The field is readonly, so the template id is fixed at construction.
            /// </summary>
            private readonly int _autoEmailTemplateID;

            public int AutoEmailTemplateID
            {
                get { return _autoEmailTemplateID; }
            }
            public Criteria(int autoEmailTemplateID)
            {
                _autoEmailTemplateID = autoEmailTemplateID;
            }
        }
        #endregion
    }
}
