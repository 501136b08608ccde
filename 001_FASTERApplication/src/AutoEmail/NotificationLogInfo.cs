using System;
using System.Data;
using Csla;
using FASTER.Application.Common;
using System.Security;

namespace FASTER.Application.AutoEmail
{
    /// <summary>
    /// Notification log info client side
    /// </summary>
    [Serializable]
    public class NotificationLogInfo : ReadOnlyBase<NotificationLogInfo>
    {
        #region Business Methods

        /// <summary>
        /// Private, so instances come only from GetInfo or from the internal reader constructor.
        /// </summary>
        private NotificationLogInfo() { }

        /// <summary>
        /// Constructor with data reader
        /// </summary>
        /// <param name="dr">NullableDataReader</param>
        internal NotificationLogInfo(NullableDataReader dr)
        {
            //data reader to fetch
            Fetch(dr);
        }

        /// <summary>
        /// Returns a bool indicating whether you can retrieve a
        /// NotificationLogInfo object.
        /// </summary>
        /// <returns>true if you can retrieve otherwise false</returns>
        public static bool CanGetObject()
        {
            // Always true, so the SecurityException in GetInfo is never thrown while this stays as
            // it is.
            return true;
        }

        /// <summary>
        /// Returns a read-only  NotificationLogInfo object, based on 
        /// given notification log id.
        /// </summary>
        /// <param name="notificationLogID">notification log id to build NotificationLogInfo</param>
        /// <returns>NotificationLogInfo</returns>
        public static NotificationLogInfo GetInfo(int notificationLogID)
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "NotificationLogInfo"));
            // The int argument routes to DataPortal_Fetch(Int32) below.
            return DataPortal.Fetch<NotificationLogInfo>
                (notificationLogID);
        }

        /// <summary>
        /// Loads info with given criteria notification log id
        /// </summary>
        /// <param name="criteria">Criteria with notification log id</param>
        void DataPortal_Fetch(Int32 criteria)
        {
            // A null argument is passed to GetMultiTennantManager. The connection, command and
            // reader are all disposed by the using blocks.
            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The same procedure is used by NotificationLogInfoList. Here it is keyed by
                // @p_NotificationLogID.
                using (var command = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "faster.NotificationLogGet"))
                {
                    // Input parameters
                    command.Parameters.Add(
                        zennotiaConnectionManager.CreateParameter("@p_NotificationLogID", criteria));
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is used. When no row comes back, a
                        // DataPortalException is thrown instead of returning an empty entry.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(
                                ExceptionResources.NotificationLogInfoGet, this);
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
            // This method is shared with the list loaders, so the search and by-template results
            // must return the same column names.
            LoadProperty(NotificationLogIDProperty, dr.GetInt32("NotificationLogID"));
            LoadProperty(AutoEmailTemplateIDProperty, dr.GetInt32("AutoEmailTemplateID"));
            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
            LoadProperty(AssetNumberProperty, dr.GetString("AssetNumber")); 
            // Subject is checked for DBNull before it is read. When the column is null, the
            // property keeps its default null.
            if (dr["Subject"] != DBNull.Value)
            {
                LoadProperty(SubjectProperty, dr.GetString("Subject"));    
            }           
            // The template name column is loaded into the Type property.
            LoadProperty(TypeProperty, dr.GetString("AutoEmailTemplateName"));
            // A null ContactID leaves the int property at 0, so a ContactID of 0 means the entry
            // had no contact. Convert.ToInt32 accepts any numeric column type.
            if (dr["ContactID"] != DBNull.Value)
            {
                LoadProperty(ContactIDProperty, Convert.ToInt32(dr["ContactID"]));    
            }
            
            // The stored value is kept as it is. The Date getter converts it to local time on
            // read.
            LoadProperty(DateProperty, dr.GetDateTime("Date"));
            LoadProperty(DateInUtcProperty, dr.GetDateTime("Date"));
            LoadProperty(FromProperty, dr.GetString("From"));
            LoadProperty(ToProperty, dr.GetString("To"));
            // The Description column is loaded into the Description property.
            LoadProperty(DescriptionProperty, dr.GetString("Description"));
            LoadProperty(NotificationTypeProperty, dr.GetString("NotificationType"));
        }


        #region Property Definitions

        /// <summary>
        /// NotificationLogID property.
        /// </summary>
        private static readonly PropertyInfo<Int32> NotificationLogIDProperty =
            RegisterProperty<Int32>(p => p.NotificationLogID);

        /// <summary>
        /// AutoEmailTemplateID property.
        /// </summary>
        private static readonly PropertyInfo<Int32> AutoEmailTemplateIDProperty =
            RegisterProperty<Int32>(p => p.AutoEmailTemplateID);

        /// <summary>
        /// AssetID property.
        /// </summary>
        private static readonly PropertyInfo<Int32> AssetIDProperty =
            RegisterProperty<Int32>(p => p.AssetID);

        /// <summary>
        /// AssetNumber property.
        /// </summary>
        private static readonly PropertyInfo<String> AssetNumberProperty =
            RegisterProperty<String>(p => p.AssetNumber);

        /// <summary>
        /// Subject property.
        /// </summary>
        private static readonly PropertyInfo<String> SubjectProperty =
            RegisterProperty<String>(p => p.Subject);

        /// <summary>
        /// Type property.
        /// </summary>
        private static readonly PropertyInfo<String> TypeProperty =
            RegisterProperty<String>(p => p.Type);

        /// <summary>
        /// ContactID property
        /// </summary>
        private static readonly PropertyInfo<Int32> ContactIDProperty =
            RegisterProperty<Int32>(c => c.ContactID);

        /// <summary>
        /// Date property.
        /// </summary>
        private static readonly PropertyInfo<DateTime> DateProperty =
            RegisterProperty<DateTime>(p => p.Date);

        /// <summary>
        /// DateInUtc property.
        /// </summary>
        private static readonly PropertyInfo<DateTime> DateInUtcProperty =
            RegisterProperty<DateTime>(p => p.DateInUtc);

        /// <summary>
        /// From property.
        /// </summary>
        private static readonly PropertyInfo<String> FromProperty =
            RegisterProperty<String>(p => p.From);

        /// <summary>
        /// To property.
        /// </summary>
        private static readonly PropertyInfo<String> ToProperty =
            RegisterProperty<String>(p => p.To);

        /// <summary>
        /// Description property.
        /// </summary>
        private static readonly PropertyInfo<String> DescriptionProperty =
            RegisterProperty<String>(p => p.Description);

        /// <summary>
        /// NotificationType property.
        /// </summary>
        private static readonly PropertyInfo<String> NotificationTypeProperty =
            RegisterProperty<String>(p => p.NotificationType);

        #endregion

        /// <summary>
        /// NotificationLogID
        /// </summary>
        public int NotificationLogID
        {
            get
            {
                return GetProperty(NotificationLogIDProperty);
            }
        }

        /// <summary>
        /// AutoEmailTemplateID
        /// </summary>
        public int AutoEmailTemplateID
        {
            get
            {
                return GetProperty(AutoEmailTemplateIDProperty);
            }
        }

        /// <summary>
        /// AssetID
        /// </summary>
        public int AssetID
        {
            get
            {
                return GetProperty(AssetIDProperty);
            }
        }

        /// <summary>
        /// AssetNumber
        /// </summary>
        public string AssetNumber
        {
            get
            {
                return GetProperty(AssetNumberProperty);
            }
        }

        /// <summary>
        /// Subject
        /// </summary>
        public string Subject
        {
            get
            {
                return GetProperty(SubjectProperty);
            }
        }

        /// <summary>
        /// Type
        /// </summary>
        public string Type
        {
            get
            {
                return GetProperty(TypeProperty);
            }
        }

        /// <summary>
        /// ContactID
        /// </summary>
        public int ContactID
        {
            get { return GetProperty(ContactIDProperty); }
        }

        /// <summary>
        /// Date
        /// </summary>
        public DateTime Date
        {
            get
            {
                DateTime tzDate = GetProperty(DateProperty);
                // Converted on every read through Function.ToLocalTime, so two reads give the same
                // result only while the local time zone setting is unchanged.
                return Function.ToLocalTime(tzDate);
            }
        }

        /// <summary>
        /// DateInUtc
        /// </summary>
        public DateTime DateInUtc
        {
            get
            {
                // Returns the value registered under DateInUtcProperty. Fetch loads it with the
                // stored, unconverted Date value.
                return GetProperty(DateInUtcProperty);
            }
        }

        /// <summary>
        /// From
        /// </summary>
        public string From
        {
            get
            {
                return GetProperty(FromProperty);
            }
        }

        /// <summary>
        /// To
        /// </summary>
        public string To
        {
            get
            {
                return GetProperty(ToProperty);
            }
        }

        /// <summary>
        /// Description
        /// </summary>
        public string Description
        {
            get
            {
                return GetProperty(DescriptionProperty);
            }
        }

        /// <summary>
        /// NotificationType
        /// </summary>
        public string NotificationType
        {
            get
            {
                return GetProperty(NotificationTypeProperty);
            }
        }

        #endregion

    }
}
