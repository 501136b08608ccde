/*
 * Holds the filter values for a notification log search as an immutable, serializable object that
 * NotificationLogInfoList passes through the data portal to its search fetch. Every field is
 * readonly and is set only by the nine-argument constructor, and each getter just returns its
 * field.
 */
using System;
using System.Data.SqlTypes;
using System.Security.Principal;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.AutoEmail
{
    /// <summary>
    /// Criteria for searching Notifications.
    /// </summary>
    [Serializable]
    public class NotificationLogSearchCriteria
    {
        /// <summary>
        /// The constructor fills this from its searchString argument; the search fetch sends an
        /// empty value as null.
        /// </summary>
        private readonly string _messageString;
        private readonly bool _exactMatchFlag;
        private readonly int _autoEmailTemplateID;
        /// <summary>
        /// Both dates are nullable, and the search fetch sends each one twice, once through
        /// Function.ToUtc and once unconverted.
        /// </summary>
        private readonly DateTime? _dateFrom;
        private readonly DateTime? _dateTo;
        private readonly string _FirstName;
        private readonly string _LastName;
        private readonly string _assetNumber;
        /// <summary>
        /// Unlike the other text filters, the search fetch sends this as given, without turning an
        /// empty string into null.
        /// </summary>
        private readonly string _notificationType;

        /// <summary>
        /// Message String
        /// </summary>
        public string MessageString
        {
            get { return _messageString; }
        }
        /// <summary>
        /// Exact Match Flag
        /// </summary>
        public bool ExactMatchFlag
        {
            get { return _exactMatchFlag; }
        }

        /// <summary>
        /// Auto Email Template ID
        /// </summary>
        public int AutoEmailTemplateID
        {
            get { return _autoEmailTemplateID; }
        }

        /// <summary>
        /// Date From
        /// </summary>
        public DateTime? DateFrom
        {
            get
            {
                return _dateFrom;
            }
        }

        /// <summary>
        /// Date To
        /// </summary>
        public DateTime? DateTo
        {
            get
            {
                return _dateTo;
            }
        }

        /// <summary>
        /// First Name
        /// </summary>
        public string FirstName
        {
            get { return _FirstName; }
        }

        /// <summary>
        /// Last Name
        /// </summary>
        public string LastName
        {
            get { return _LastName; }
        }

        /// <summary>
        /// Asset Number
        /// </summary>
        public string AssetNumber
        {
            get { return _assetNumber; }
        }

        /// <summary>
        /// Notification Type
        /// </summary>
        public string NotificationType
        {
            get { return _notificationType; }
        }

        /// <summary>
        /// Default constructor for NotificationLogSearchCriteria
        /// </summary>
        public NotificationLogSearchCriteria()
        {

        }

        /// <summary>
        /// Overloaded constructor for NotificationLogSearchCriteria
        /// </summary>
        public NotificationLogSearchCriteria(string searchString, bool exactMatchFlag, int autoEmailTemplateID,
            DateTime? dateFrom, DateTime? dateTo, string FirstName, string LastName, string assetNumber, string notificationType)
        {
            // Arguments are stored as given, with no checks; a criteria built with the default
            // constructor instead has null text and dates, a template ID of 0 and a false
            // exact-match flag.
            _messageString = searchString;
            _exactMatchFlag = exactMatchFlag;
            _autoEmailTemplateID = autoEmailTemplateID;
            _dateFrom = dateFrom;
            _dateTo = dateTo;
            _FirstName = FirstName;
            _LastName = LastName;
            _assetNumber = assetNumber;
            _notificationType = notificationType;
        }

    }
}
