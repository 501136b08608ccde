/*
 * Loads read-only lists of indirect labor rows through the data portal. Each public factory method
 * packs its arguments into its own criteria class and calls DataPortal.Fetch. The data portal then
 * runs the private DataPortal_Fetch overload whose parameter type matches that criteria, so each
 * criteria class must stay a distinct type. Each fetch unlocks the list, runs one stored
 * procedure, builds an IndirectLaborInfo per result row and locks the list again. The calendar and
 * search fetches first read a row count and throw when it is over a configured ceiling, while the
 * technician and date-range fetches add every returned row.
 */
using System;
using System.Security;
using System.Collections.Generic;
using System.Data;
using FASTER.Application.Common;
using Csla;
using Csla.DataPortalClient;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable]
    public class IndirectLaborInfoList : ReadOnlyListBase<IndirectLaborInfoList, IndirectLaborInfo>
    {

        /// <summary>
        /// Private, so code outside the class gets a list only through the static factory methods,
        /// which go through the data portal.
        /// </summary>
        private IndirectLaborInfoList()
        { }

        /// <summary>
        /// Returns true unconditionally; each factory method throws SecurityException only when
        /// this returns false.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static IndirectLaborInfoList GetCalendarInfoList(int? technicianID, string maintShopID, DateTime selectedDate)
        {
            // Logs the three calendar arguments before the permission check, so the call is
            // recorded even when the check throws.
            Logger.Bug("GetCalendarInfoList(technicianID: {0}, maintShopID: {1}, selectedDate: {2})", technicianID, maintShopID, selectedDate);
            if (!CanGetObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IndirectLaborInfoList"));
            }
            // CalendarCriteria routes this call to DataPortal_Fetch(CalendarCriteria), which runs
            // Maint.IndirectLaborCalendarGet under a row ceiling.
            return DataPortal.Fetch<IndirectLaborInfoList>(new CalendarCriteria(technicianID, maintShopID, selectedDate));
        }

        public static IndirectLaborInfoList GetInfoListForSearch(int? technicianID, string maintShopID, bool? isObsolete)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IndirectLaborInfoList"));
            }
            // The nullable arguments travel unchanged inside Criteria to the matching parameters
            // of Maint.IndirectLaborGet.
            return DataPortal.Fetch<IndirectLaborInfoList>(new Criteria(technicianID, maintShopID, isObsolete));
        }

        public static IndirectLaborInfoList GetInfoList(List<int> technicianIDList)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IndirectLaborInfoList"));
            }
            // Routed to DataPortal_Fetch(TechnicianCriteria). The ID list is turned into a
            // DataTable in the criteria constructor, before the call leaves this method, so a null
            // list throws NullReferenceException here.
            return DataPortal.Fetch<IndirectLaborInfoList>(new TechnicianCriteria(technicianIDList));
        }

        [Serializable]
		private class TechnicianCriteria
        {
			private readonly DataTable _technicians;
			public DataTable Technicians
			{
				get { return _technicians; }
			}
			
			/// <summary>
			/// Adds one row per ID in list order. Duplicates become duplicate rows, and an empty
			/// list gives a table with the column but no rows. Example: [7, 12] yields the rows
			/// Technician=7 and Technician=12.
			/// </summary>
			public TechnicianCriteria(List<int> _technicianIDList)
			{
				_technicians = new DataTable();
				_technicians.Columns.Add("Technician", typeof(int));
				foreach (var technician in _technicianIDList)
					_technicians.Rows.Add(technician);
			}
        }

        /// <summary>
        /// Immutable criteria for the search fetch; the three filters are fixed at construction and
        /// exposed read-only.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int? _technicianID;
            public int? TechnicianID
            {
                get { return _technicianID; }
            }
            
            private readonly string _maintShopID;
            public string MaintShopID
            {
                get { return _maintShopID; }
            }
            
            private readonly bool? _isObsolete;
            public bool? IsObsolete
            {
                get { return _isObsolete; }
            }

            public Criteria(int? technicianID, string maintShopID, bool? isObsolete)
            {
                _technicianID = technicianID;
                _maintShopID = maintShopID;
                _isObsolete = isObsolete;
            }
        }

        /// <summary>
        /// Unlike the other criteria classes, this one stores its values as registered properties
        /// through CriteriaBase. It sets them with LoadProperty, so no business rules or
        /// authorization run on assignment.
        /// </summary>
        [Serializable]
        private class CalendarCriteria : CriteriaBase<CalendarCriteria>
        {
            public static readonly PropertyInfo<int?> TechnicianIDProperty = RegisterProperty<int?>(c => c.TechnicianID);
            public int? TechnicianID
            {
                get { return ReadProperty<int?>(TechnicianIDProperty); }
                set { LoadProperty<int?>(TechnicianIDProperty, value); }
            }

            public static readonly PropertyInfo<string> MaintShopIDProperty = RegisterProperty<string>(c => c.MaintShopID);
            public string MaintShopID
            {
                get { return ReadProperty<string>(MaintShopIDProperty); }
                set { LoadProperty<string>(MaintShopIDProperty, value); }
            }

            public static readonly PropertyInfo<DateTime> SelectedDateProperty = RegisterProperty<DateTime>(c => c.SelectedDate);
            public DateTime SelectedDate
            {
                get { return ReadProperty<DateTime>(SelectedDateProperty); }
                set { LoadProperty<DateTime>(SelectedDateProperty, value); }
            }

            public CalendarCriteria(int? technicianID, string maintShopID, DateTime selectedDate)
            {
                TechnicianID = technicianID;
                MaintShopID = maintShopID;
                SelectedDate = selectedDate;
            }
        }

        /// <summary>
        /// Routed to DataPortal_Fetch(MaintShopIDStartDateAndEndDateCriteria). The dates are
        /// converted to UTC only inside that fetch, so callers pass them unconverted.
        /// </summary>
        public static IndirectLaborInfoList GetInfoList(string maintShopID, DateTime startDate, DateTime endDate)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IndirectLaborInfoList"));
            }
            return DataPortal.Fetch<IndirectLaborInfoList>(new MaintShopIDStartDateAndEndDateCriteria(maintShopID, startDate, endDate));
        }

        [Serializable]
        private class MaintShopIDStartDateAndEndDateCriteria
        {
            private readonly string _maintShopID;
            public string MaintShopID
            {
                get { return _maintShopID; }
            }

            /// <summary>
            /// The MinValue initializers are always replaced, because the constructor below is the
            /// only way to build this class.
            /// </summary>
            private readonly DateTime _startDate = DateTime.MinValue;
            public DateTime StartDate
            {
                get { return _startDate; }
            }
            
            private readonly DateTime _endDate = DateTime.MinValue;
            public DateTime EndDate
            {
                get { return _endDate; }
            }

            public MaintShopIDStartDateAndEndDateCriteria(string maintShopID, DateTime startDate, DateTime endDate)
            {
                _maintShopID = maintShopID;
                _startDate = startDate;
                _endDate = endDate;
            }
        }

        /// <summary>
        /// Calendar fetch. The procedure is read as two result sets: first a single row whose
        /// NumberOfRecord column holds the total match count, then the rows themselves.
        /// </summary>
        private void DataPortal_Fetch(CalendarCriteria criteria)
        {
            // Events are suppressed and IsReadOnly is lifted so Add can fill the read-only list
            // without notifying bound controls once per row. Both are restored after the reader is
            // closed.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            // The row ceiling is looked up by key. It is both sent to the procedure and compared
            // against the count the procedure returns.
            int maximumResult = Function.GetSearchMaxCount(SearchMaxLimitKeys.IndirectLaborInfoListGet.ToString());
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.IndirectLaborCalendarGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_TechnicianID", criteria.TechnicianID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_MaintShopID", criteria.MaintShopID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_NumberOfRecordToDisplay", maximumResult));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_SelectedDate", criteria.SelectedDate));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // With no count row, the list stays empty.
                        if (rdr.Read())
                        {
                            // Example: with a ceiling of 500, a count of 500 loads the rows, while
                            // 501 throws with the RefineSearch message and no list reaches the
                            // caller.
                            if (rdr.GetInt32("NumberOfRecord") <= maximumResult)
                            {
                                // NextResult moves to the data result set; if that set is absent,
                                // the list stays empty.
                                if (rdr.NextResult())
                                {
                                    while (rdr.Read())
                                    {
                                        Add(new IndirectLaborInfo(rdr));
                                    }
                                }
                            }
                            else
                            {
                                throw new Exception(StringResources.RefineSearch);
                            }
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Search fetch. It uses the same two-result-set layout and count check as the calendar
        /// fetch, but filters by technician, shop and obsolete flag instead of a date.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            int maximumResult = Function.GetSearchMaxCount(SearchMaxLimitKeys.IndirectLaborInfoListGet.ToString());
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.IndirectLaborGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_TechnicianID", criteria.TechnicianID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_MaintShopID", criteria.MaintShopID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_NumberOfRecordToDisplay", maximumResult));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_TechnicianIsObsolete", criteria.IsObsolete));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            if (rdr.GetInt32("NumberOfRecord") <= maximumResult)
                            {
                                if (rdr.NextResult())
                                {
                                    while (rdr.Read())
                                    {
                                        Add(new IndirectLaborInfo(rdr));
                                    }
                                }
                            }
                            else
                            {
                                throw new Exception(StringResources.RefineSearch);
                            }
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Technician fetch. It has no row ceiling and no count row, so every row of the single
        /// result set is added.
        /// </summary>
        private void DataPortal_Fetch(TechnicianCriteria technicianCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.IndirectLaborTechnicianGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_TechnicianList", technicianCriteria.Technicians));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            // Uses the two-argument IndirectLaborInfo constructor with false,
                            // unlike the other fetches in this class.
                            Add(new IndirectLaborInfo(rdr,false));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }


        /// <summary>
        /// Date-range fetch. It calls the same procedure as the search fetch, but with only shop
        /// and date parameters, and reads rows straight from the first result set with no count
        /// check.
        /// </summary>
        private void DataPortal_Fetch(MaintShopIDStartDateAndEndDateCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.IndirectLaborGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_MaintShopID", criteria.MaintShopID));
                    // Both bounds are converted with Function.ToUtc before they are sent, so the
                    // procedure receives UTC values.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_StartDate", Function.ToUtc(criteria.StartDate)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_EndDate", Function.ToUtc(criteria.EndDate)));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            this.Add(new IndirectLaborInfo(rdr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
    }
}
