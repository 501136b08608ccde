/*
 * Loads read-only lists of notification log rows through the CSLA data portal, either every row
 * for one auto email template or only the rows matching a NotificationLogSearchCriteria. Each
 * static GetInfoList overload checks CanGetObject and then calls DataPortal.Fetch, which routes to
 * the DataPortal_Fetch overload whose parameter type matches the argument. Both fetches call the
 * faster.NotificationLogGet stored procedure and build one NotificationLogInfo per reader row. The
 * search fetch also reports, through ExceedsMaxRecords, whether the record count returned by the
 * procedure passed the configured limit.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;
using System.Configuration;
using System.Security;

namespace FASTER.Application.AutoEmail
{
    /// <summary>
    /// List of NotificationLogInfo
    /// </summary>
    [Serializable]
    public class NotificationLogInfoList : ReadOnlyListBase<NotificationLogInfoList, NotificationLogInfo>
    {
        #region Constructor

        /// <summary>
        /// Constructor of NotificationLogInfoList
        /// </summary>
        private NotificationLogInfoList() { }
        #endregion

        #region Business Methods

        /// <summary>
        /// Returns a bool indicating whether you can retrieve a new 
        /// NotificationLogInfoList object.
        /// <returns>true if you can retrieve otherwise false</returns>
        /// </summary>
        public static bool CanGetObject()
        {
            // Returns true in every case, so the SecurityException branches in both GetInfoList
            // overloads are not reached while this stays as it is.
            return true;
        }

        /// <summary>
        /// Returns a read-only  NotificationLogInfoList object.
        /// <returns>NotificationLogInfoList object</returns>
        /// </summary>
        public static NotificationLogInfoList GetInfoList(int autoEmailTemplateID)
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "NotificationLogInfoList"));
            // An int argument selects DataPortal_Fetch(int), which filters on the template ID
            // alone.
            return DataPortal.Fetch<NotificationLogInfoList>
                (autoEmailTemplateID);
        }

        /// <summary>
        /// Using the specified search criteria, finds a Notification Log objects.
        /// <returns>NotificationLogInfoList object</returns>
        /// </summary>
        public static NotificationLogInfoList GetInfoList(NotificationLogSearchCriteria notificationLogSearchCriteria)
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "NotificationLogInfoList"));
            // A criteria argument selects DataPortal_Fetch(NotificationLogSearchCriteria) instead.
            return DataPortal.Fetch<NotificationLogInfoList>(notificationLogSearchCriteria);
        }

        /// <summary>
        /// Serializes reader data to NotificationLogInfoList
        /// </summary>
        void DataPortal_Fetch(int criteria)
        {
            // Change events are muted and the list unlocked so that Add can append rows; both are
            // restored at the end, which leaves the list read-only for callers.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "faster.NotificationLogGet"))
                {
                    // Only the template ID is sent; an ID that matches no rows gives an empty
                    // list, because the loop never runs and nothing throws.
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_AutoEmailTemplateID", criteria));
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new NotificationLogInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Serializes reader data to NotificationLogInfoList based on notification search criteria
        /// </summary>
        void DataPortal_Fetch(NotificationLogSearchCriteria notificationLogSearchCriteria)
        {
            int searchLimit;
            // If the SearchMaxSetup setting is missing or is not a whole number, TryParse leaves
            // searchLimit at 0.
            int.TryParse(ConfigurationManager.AppSettings["SearchMaxSetup"], out searchLimit);

            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "faster.NotificationLogGet"))
                {
                    // Input parameters
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_AssetNumber", notificationLogSearchCriteria.AssetNumber == string.Empty ? null : notificationLogSearchCriteria.AssetNumber));
                    // Each date bound is sent twice: converted by Function.ToUtc here, and
                    // unconverted as the local start and end parameters below.
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_StartDate", Function.ToUtc(notificationLogSearchCriteria.DateFrom)));
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_EndDate", Function.ToUtc(notificationLogSearchCriteria.DateTo)));
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_LocalStartDate", notificationLogSearchCriteria.DateFrom));
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_LocalEndDate", notificationLogSearchCriteria.DateTo));
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_AutoEmailTemplateID", notificationLogSearchCriteria.AutoEmailTemplateID));
                    // As with the asset number, an empty first name, last name or message string
                    // is sent as null, and a null one stays null; NotificationType is passed
                    // exactly as given.
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_FirstName", notificationLogSearchCriteria.FirstName == string.Empty ? null : notificationLogSearchCriteria.FirstName));
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_LastName", notificationLogSearchCriteria.LastName == string.Empty ? null : notificationLogSearchCriteria.LastName));
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_MessageString", notificationLogSearchCriteria.MessageString == string.Empty ? null : notificationLogSearchCriteria.MessageString));
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_NotificationType", notificationLogSearchCriteria.NotificationType));
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_ExactMatchFlag", notificationLogSearchCriteria.ExactMatchFlag));

                    // Custom parameters
                    command.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_NumberOfRecord", DbType.Int32, ParameterDirection.InputOutput, 4, searchLimit));

                    // The record-count parameter carries searchLimit in and is read back out once
                    // the rows have been loaded.
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new NotificationLogInfo(dr));
                        }
                    }
                    // This runs after the reader's using block has closed it, since ADO.NET fills
                    // in output parameter values only once the reader is closed. With a limit of
                    // 500, a returned count of 742 sets the flag to true, while a count of exactly
                    // 500 leaves it false.
                    ExceedsMaxRecords = (int)command.Parameters["@p_NumberOfRecord"].Value > searchLimit;
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Only the search fetch sets this; the template-ID fetch leaves it at its default of
        /// false.
        /// </summary>
        public bool ExceedsMaxRecords { get; set; }

        #endregion


    }
}
