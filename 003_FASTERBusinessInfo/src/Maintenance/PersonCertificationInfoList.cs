/*
 * Holds a read-only list of PersonCertificationInfo items, filled from
 * "Maint.PersonCertificationGet" with no parameters, with a person ID, or with an expiry date
 * range. Each GetInfoList overload passes a different criteria type, and the DataPortal calls the
 * DataPortal_Fetch that takes it. Every fetch unlocks the list and turns off change events, adds
 * one item per row through the item's reader constructor, and then restores both flags. The expiry
 * range is converted with Function.ToUtc before it is sent.
 */
#region << Imports >>

using System;
using System.Security;
using System.Data;

using Csla;
using FASTER.Application.Common;

#endregion << Imports >>

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable]
    public class PersonCertificationInfoList : ReadOnlyListBase<PersonCertificationInfoList, PersonCertificationInfo>
    {
        #region << Constructor >>
        private PersonCertificationInfoList() { /* require use of factory method */ }
        #endregion << Constructor >>

        #region Factory Methods
        public static bool CanGetObject()
        {
            return true;
        }

        public static PersonCertificationInfoList GetInfoList()
        {
            if (!PersonCertificationInfoList.CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PersonCertificationInfoList"));

            return DataPortal.Fetch<PersonCertificationInfoList>();
        }

        public static PersonCertificationInfoList GetInfoList(int personID)
        {
            if (!PersonCertificationInfoList.CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PersonCertificationInfoList"));

            return DataPortal.Fetch<PersonCertificationInfoList>(personID);
        }

        public static PersonCertificationInfoList GetInfoList(DateTime startExpiryDate, DateTime endExpiryDate)
        {
            if (!PersonCertificationInfoList.CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PersonCertificationInfoList"));

            return DataPortal.Fetch<PersonCertificationInfoList>(new StartExpiryDateAndEndExpiryDateCriteria(startExpiryDate, endExpiryDate));
        }

        /// <summary>
        /// No parameters are added, so the rows returned are whatever the procedure gives with no
        /// filters supplied.
        /// </summary>
        protected void DataPortal_Fetch()
        {
            // Add only works while IsReadOnly is false. Turning off change events stops a
            // ListChanged notification from being raised for every row added.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ccm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ccm.CreateCommand(CommandType.StoredProcedure, "Maint.PersonCertificationGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // The reader is already on the current row, so the item constructor
                            // maps that row without another database call.
                            Add(new PersonCertificationInfo(dr));
                        }
                    }
                }
            }

            // The flags are restored in the reverse order they were changed, so the list is locked
            // again before notifications resume.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// This sends only the person ID. A person with no certifications gives an empty list
        /// instead of an exception.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ccm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ccm.CreateCommand(CommandType.StoredProcedure, "Maint.PersonCertificationGet"))
                {
                    cmd.Parameters.Add(ccm.CreateParameter("@p_PersonID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new PersonCertificationInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Both dates are converted to UTC before being sent as parameters, while the items convert
        /// their stored dates back to local time when read.
        /// </summary>
        private void DataPortal_Fetch(StartExpiryDateAndEndExpiryDateCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ccm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ccm.CreateCommand(CommandType.StoredProcedure, "Maint.PersonCertificationGet"))
                {
                    cmd.Parameters.Add(ccm.CreateParameter("@p_StartExpiryDate", Function.ToUtc(criteria.StartExpiryDate)));
                    cmd.Parameters.Add(ccm.CreateParameter("@p_EndExpiryDate", Function.ToUtc(criteria.EndExpiryDate)));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new PersonCertificationInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// This is Serializable so the DataPortal can carry it. Both fields start at
        /// DateTime.MinValue but are always overwritten by the constructor.
        /// </summary>
        [Serializable()]
        private class StartExpiryDateAndEndExpiryDateCriteria
        {
            private DateTime _startExpiryDate = DateTime.MinValue;
            public DateTime StartExpiryDate { get { return _startExpiryDate; } }
            private DateTime _endExpiryDate = DateTime.MinValue;
            public DateTime EndExpiryDate { get { return _endExpiryDate; } }

            public StartExpiryDateAndEndExpiryDateCriteria(DateTime startExpiryDate, DateTime endExpiryDate)
            {
                _startExpiryDate = startExpiryDate;
                _endExpiryDate = endExpiryDate;
            }
        }
        #endregion
    }
}
