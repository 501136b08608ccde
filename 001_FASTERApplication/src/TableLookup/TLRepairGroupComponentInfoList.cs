/*
 * Loads read-only lists of TLRepairGroupComponentInfo rows through the CSLA data portal. Each
 * public factory wraps its arguments in a criteria object or passes a plain value. The data portal
 * then calls the DataPortal_Fetch or Child_Fetch overload whose parameter type matches, so the
 * argument type decides which stored-procedure parameters are sent. Every fetch follows the same
 * order: silence list-changed events, unlock the list, add one item per reader row, then relock
 * the list and turn events back on. Only the search fetch reads a row count first and sets
 * ExceedsMaxRecords before reading the rows from a second result set.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// TLRepairGroupComponentInfoList (read only list).<br/>
	/// This is a generated <see cref="TLRepairGroupComponentInfoList"/> business object.
	/// </summary>
	[Serializable()]
	public class TLRepairGroupComponentInfoList : Csla.ReadOnlyListBase<TLRepairGroupComponentInfoList, TLRepairGroupComponentInfo>
	{
        #region " Properties "
        /// <summary>
        /// Within this class only the SearchCriteria fetch sets this. It becomes true when the row
        /// count the procedure reports is larger than the configured search limit; lists loaded by
        /// any other fetch keep the default false.
        /// </summary>
        public bool ExceedsMaxRecords { get; set; }
        #endregion

        #region " Structures "

        /// <summary>
        /// Used for obtaining SELECT statment parameters
        ///  </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly string _group;
            private readonly string _groupDesc;

            public string Group
            {
                get { return _group; }
            }

            public string GroupDesc
            {
                get { return _groupDesc; }
            }

            public Criteria(string group, string groupDesc)
            {
                _group = group;
                _groupDesc = groupDesc;
            }
        }

        [Serializable()]
        private class IsObosleteCriteria
        {
            private readonly bool _isGroupComponentObsolete;
            private readonly bool _repairGroupIsObsolete;

            public bool IsGroupComponentObsolete
            {
                get { return _isGroupComponentObsolete; }
            }

            public bool RepairGroupIsObsolete
            {
                get { return _repairGroupIsObsolete; }
            }
            
            public IsObosleteCriteria(bool isGroupComponentObsolete, bool repairGroupIsObsolete)
            {
                _isGroupComponentObsolete = isGroupComponentObsolete;
                _repairGroupIsObsolete = repairGroupIsObsolete;
            }
        }

        [Serializable()]
        private class IsComponentObosleteCriteria
        {
            private readonly bool _isGroupComponentObsolete;
            private readonly int _repairGroupID;

            public bool IsGroupComponentObsolete
            {
                get { return _isGroupComponentObsolete; }
            }

            public int RepairGroupID
            {
                get { return _repairGroupID; }
            }

            /// <summary>
            /// The constructor takes the ID first and the flag second, the reverse of the field
            /// order, so check the argument order when calling it.
            /// </summary>
            public IsComponentObosleteCriteria(int repairGroupID, bool isGroupComponentObsolete)
            {
                this._repairGroupID = repairGroupID;
                this._isGroupComponentObsolete = isGroupComponentObsolete;
            }
        }

        /// <summary>
        /// Used for obtaining SELECT statment parameters
        ///  </summary>
        [Serializable()]
        private class SearchCriteria
        {
            private bool _isFromSearchPage;
            private int? _repairGroupID = 0;

            public SearchCriteria()
            {
            }

            public SearchCriteria(int? repairGroupID, bool isFromSearchPage)
            {
                _repairGroupID = repairGroupID;
                _isFromSearchPage = isFromSearchPage;
            }

            public int? RepairGroupID
            {
                get { return _repairGroupID; }
                set { _repairGroupID = value; }
            }
            public bool IsFromSearchPage
            {
				get { return _isFromSearchPage; }
                set { _isFromSearchPage = value; }
            }
        }
        #endregion

        #region "  Constructors "

        /// <summary>
        /// Creates a new <see cref="TLRepairGroupComponentInfoList"/> collection.
        /// </summary>
        private TLRepairGroupComponentInfoList()
		{
            /* require use of factory method */
		}
        #endregion

        #region " Factory Methods "

        /// <summary>
        /// Determines whether the current user can get the list.
        /// </summary>
        public static bool CanGetObject()
        {
            // Returns true for every caller, so the factories that test it go straight on to the
            // fetch.
            return true;
        }


        /// <summary>
        /// Returns a list of <see cref="TLRepairGroupComponentInfo"/> read only objects.
        /// </summary>
        /// <returns>A list of <see cref="TLRepairGroupComponentInfo"/>.</returns>
        public static TLRepairGroupComponentInfoList GetInfoList()
        {
            // With no criteria, the data portal calls the parameterless DataPortal_Fetch, which
            // sends no filter parameters to the procedure.
            return DataPortal.Fetch<TLRepairGroupComponentInfoList>();
        }

        public static TLRepairGroupComponentInfoList GetInfoList(int? repairGroupID, bool isFromSearchPage)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairGroupComponentInfoList"));

            // The SearchCriteria type routes this call to the search fetch, the only fetch that
            // uses the search procedure and sets ExceedsMaxRecords.
            return DataPortal.Fetch<TLRepairGroupComponentInfoList>(new SearchCriteria(repairGroupID, isFromSearchPage));
        }

        /// <summary>
        /// Returns a list of <see cref="TLRepairGroupComponentInfo"/> read only objects for a specific RepairGroupID parent.
        /// </summary>
        /// <param name="repairGroupID">The RepairGroupID of the parent object.</param>
        /// <returns>A list of <see cref="TLRepairGroupComponentInfo"/>.</returns>
        public static TLRepairGroupComponentInfoList GetInfoList(int repairGroupID)
        {
            // FetchChild invokes Child_Fetch(int) rather than a DataPortal_Fetch overload; this is
            // the CSLA form for loading a list as a child object. The int is sent as
            // @p_RepairGroupID.
            return DataPortal.FetchChild<TLRepairGroupComponentInfoList>(repairGroupID);
        }

        public static TLRepairGroupComponentInfoList GetInfoList(string group, string groupDesc)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairGroupComponentInfoList"));

            // Routes to DataPortal_Fetch(Criteria), which filters by group code and description.
            return Csla.DataPortal.Fetch<TLRepairGroupComponentInfoList>(new Criteria(group, groupDesc));
        }

        public static TLRepairGroupComponentInfoList GetInfoList(bool isObsolete)
        {
            // A bare bool routes to DataPortal_Fetch(bool), which sends it as @p_IsObsolete. The
            // two-bool overload below instead wraps its flags in IsObosleteCriteria, so it reaches
            // a different fetch.
            return DataPortal.Fetch<TLRepairGroupComponentInfoList>(isObsolete);
        }
        public static TLRepairGroupComponentInfoList GetNonObsoleteComponentInfoList(int repairGroupID, bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairGroupComponentInfoList"));

            // Builds IsComponentObosleteCriteria, which routes to the fetch that filters by repair
            // group and sends @p_IsObsolete as false.
            return DataPortal.Fetch<TLRepairGroupComponentInfoList>(new IsComponentObosleteCriteria(repairGroupID, false));
        }
        public static TLRepairGroupComponentInfoList GetInfoList(bool _isGroupComponentObsolete, bool repairGroupIsObsolete)
        {
            return DataPortal.Fetch<TLRepairGroupComponentInfoList>(new IsObosleteCriteria(_isGroupComponentObsolete, repairGroupIsObsolete));
        }
        #endregion

        #region " Data Access "

        /// <summary>
        /// Loads a <see cref="TLRepairGroupComponentInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Events are suppressed so that each Add during the load does not raise ListChanged.
            // IsReadOnly is cleared because a read-only CSLA list rejects Add. Both settings are
            // restored once the reader is closed; the other fetches below repeat this pattern.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            // The nested using blocks dispose the reader, then the command, then the connection
            // manager, including when building a row throws.
            using (ZennotiaConnectionManager zennotiaConnMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = zennotiaConnMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentGet"))
                {
                    using (NullableDataReader dataReader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Each row becomes one TLRepairGroupComponentInfo through its reader
                        // constructor; an empty result leaves an empty list.
                        while (dataReader.Read())
                            this.Add(new TLRepairGroupComponentInfo(dataReader));
                    }
                }
            }

            // The list is relocked before it is handed back, so callers cannot add or remove
            // items; events are then turned back on.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;

        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager zennotiaConnMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = zennotiaConnMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentGet"))
                {
                    // Both strings are passed to CreateParameter as given; no check is made here
                    // for null or empty values.
                    cm.Parameters.Add(zennotiaConnMgr.CreateParameter("@p_Group", criteria.Group));
                    cm.Parameters.Add(zennotiaConnMgr.CreateParameter("@p_GroupDesc", criteria.GroupDesc));
                    using (NullableDataReader dataReader = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dataReader.Read())
                            this.Add(new TLRepairGroupComponentInfo(dataReader));
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="TLRepairGroupComponentInfoList"/> collection from the database.
        /// </summary>
        protected void Child_Fetch(int criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager zennotiaConnMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = zennotiaConnMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentGet"))
                {
                    // The same procedure as the parameterless fetch, narrowed here by the parent
                    // repair group ID.
                    command.Parameters.Add(zennotiaConnMgr.CreateParameter("@p_RepairGroupID", criteria));
                    using (NullableDataReader dataReader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dataReader.Read())
                            this.Add(new TLRepairGroupComponentInfo(dataReader));
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(SearchCriteria criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            // The limit is read from the search settings under the SearchMaxRepairCode key. It is
            // both sent to the procedure as @p_NoOfRecordsToDisplay and compared with the count
            // that comes back.
            int maxRecordsToDspPlus1 = Function.GetSearchMaxCount(SearchMaxLimitKeys.SearchMaxRepairCode.ToString());

            using (ZennotiaConnectionManager zennotiaConnMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = zennotiaConnMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentSearchGet"))
                {
                    command.Parameters.Add(zennotiaConnMgr.CreateParameter("@p_RepairGroupID", criteria.RepairGroupID));
                    command.Parameters.Add(zennotiaConnMgr.CreateParameter("@p_NoOfRecordsToDisplay", maxRecordsToDspPlus1));

                   using (NullableDataReader dataReader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // The first result set is read as a single row whose NumberOfRecord column
                        // holds the total match count. If that set has no row, nothing more is
                        // read, the list stays empty and ExceedsMaxRecords stays false.
                        if (dataReader.Read())
                        {
                            // The test is strictly greater than. For example, with a limit of 501,
                            // a count of 600 sets true and a count of 501 sets false.
                            ExceedsMaxRecords = (dataReader.GetInt32("NumberOfRecord") > maxRecordsToDspPlus1);

                            // NextResult moves to the second result set, which holds the item
                            // rows. Those rows are built with the two-argument constructor, which
                            // no other fetch here uses.
                            if (dataReader.NextResult())
                            {
                                while (dataReader.Read())
                                    this.Add(new TLRepairGroupComponentInfo(dataReader, true));
                            }
                        }
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(bool isObsolete)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager zennotiaConnMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = zennotiaConnMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentGet"))
                {
                    // The single bool becomes the only filter parameter.
                    command.Parameters.Add(zennotiaConnMgr.CreateParameter("@p_IsObsolete", isObsolete));
                    using (NullableDataReader dataReader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dataReader.Read())
                            this.Add(new TLRepairGroupComponentInfo(dataReader));
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;

        }

        private void DataPortal_Fetch(IsObosleteCriteria criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager zennotiaConnMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = zennotiaConnMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentGet"))
                {
                    command.Parameters.Add(zennotiaConnMgr.CreateParameter("@p_IsObsolete", criteria.IsGroupComponentObsolete));
                    // Both flags are sent together, so one call filters on component and group
                    // obsolete state at once.
                    command.Parameters.Add(zennotiaConnMgr.CreateParameter("@p_RepairGroupIsObsolete", criteria.RepairGroupIsObsolete));
                    using (NullableDataReader dataReader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dataReader.Read())
                            this.Add(new TLRepairGroupComponentInfo(dataReader));
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(IsComponentObosleteCriteria isComponentObosleteCriteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager zennotiaConnMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = zennotiaConnMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentGet"))
                {
                    command.Parameters.Add(zennotiaConnMgr.CreateParameter("@p_RepairGroupID", isComponentObosleteCriteria.RepairGroupID));
                    // A constant false is sent here next to the criteria's repair group ID.
                    command.Parameters.Add(zennotiaConnMgr.CreateParameter("@p_IsObsolete", false));
                    using (NullableDataReader dataReader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dataReader.Read())
                            this.Add(new TLRepairGroupComponentInfo(dataReader));
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion
    }
}
