/*
 * Loads read-only lists of repair reasons, one TLRepairReasonInfo per returned row. Each
 * GetInfoList overload passes a different criteria type to the CSLA data portal: none, bool, int
 * or the private SearchCriteria. The portal dispatches to the DataPortal_Fetch overload with that
 * parameter type. Three fetches call faster.TLRepairReasonGet with either no parameter,
 * @p_IsObsolete or @p_RepairReasonID. The search fetch calls faster.TLRepairReasonSearchGet with a
 * row limit and also sets ExceedsMaxRecords. Every fetch unlocks the list, adds rows, then locks
 * it again.
 */
using System;
using System.Linq;
using System.Data;
using System.Security;

using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLRepairReasonInfoList : ReadOnlyListBase<TLRepairReasonInfoList, TLRepairReasonInfo>
    {

        #region Business Methods
        private TLRepairReasonInfoList()
        { /* require use of factory methods */

        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Permission gate that every GetInfoList overload checks before the data portal call;
        /// false makes them throw SecurityException.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        public static TLRepairReasonInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairReasonInfoList"));
            // Passing no criteria routes to the parameterless fetch, which returns every row the
            // procedure yields.
            return DataPortal.Fetch<TLRepairReasonInfoList>();
        }

        public static TLRepairReasonInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairReasonInfoList"));
            // Routes to the bool fetch, which sends the flag as @p_IsObsolete so the procedure
            // does the filtering.
            return DataPortal.Fetch<TLRepairReasonInfoList>(isObsolete);
        }

        public static TLRepairReasonInfoList GetInfoList(int repairReasonID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairReasonInfoList"));
            // Routes to DataPortal_Fetch(int); unlike TLRepairReasonInfo.GetInfo, an ID with no
            // rows gives an empty list instead of an exception.
            return DataPortal.Fetch<TLRepairReasonInfoList>(repairReasonID);
        }

        public static TLRepairReasonInfoList GetInfoList(int? repairReasonID, bool isFromSearchPage)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairReasonInfoList"));
            // Wrapping the arguments in SearchCriteria is what selects the search fetch rather
            // than the int fetch, even though both carry an ID.
            return DataPortal.Fetch<TLRepairReasonInfoList>(new SearchCriteria(repairReasonID, isFromSearchPage));
        }

        #endregion

        #region Data Access - Fetch
        
        /// <summary>
        /// Load all the repairreason from the database
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Change events are muted and the read-only lock is lifted so that Add can load rows
            // without a notification per item; both settings are restored after loading.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = cn.CreateCommand(CommandType.StoredProcedure,
                        "faster.TLRepairReasonGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true))
                        )
                    {
                        while (dr.Read())
                        {
                            Add(new TLRepairReasonInfo(dr));
                        }
                    }
                }
            }

            // Re-locks the list so callers cannot add or remove items; this must come after the
            // last Add.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = cn.CreateCommand(CommandType.StoredProcedure,
                        "faster.TLRepairReasonGet"))
                {
                    cm.Parameters.Add(cn.CreateParameter("@p_IsObsolete", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true))
                        )
                    {
                        while (dr.Read())
                        {
                            Add(new TLRepairReasonInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Carries search arguments through the data portal, which requires it to be serializable;
        /// the parameterless constructor leaves RepairReasonID at 0 and IsFromSearchPage false.
        /// </summary>
        [Serializable()]
        private class SearchCriteria
        {
            private bool _isFromSearchPage = false;
            private int? _repairReasonID = 0;

            public SearchCriteria()
            {
            }

            public SearchCriteria(int? repairReasonID, bool isFromSearchPage)
            {
                _repairReasonID = repairReasonID;
                _isFromSearchPage = isFromSearchPage;
            }

            public int? RepairReasonID
            {
                get { return _repairReasonID; }
                set { _repairReasonID = value; }
            }

            public bool IsFromSearchPage
            {
                get { return _isFromSearchPage; }
                set { _isFromSearchPage = value; }
            }
        }


        private void DataPortal_Fetch(SearchCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            // Row cap read from the search limit setting named by SearchMaxRepairCode; it is sent
            // to the procedure and then compared with the total count.
            int maxRow = Function.GetSearchMaxCount(SearchMaxLimitKeys.SearchMaxRepairCode.ToString());

            using (ZennotiaConnectionManager cn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = cn.CreateCommand(CommandType.StoredProcedure,
                    "faster.TLRepairReasonSearchGet"))
                {
                    cm.Parameters.Add(cn.CreateParameter("@p_RepairReasonID", criteria.RepairReasonID));
                    cm.Parameters.Add(cn.CreateParameter("@p_NoOfRecordsToDisplay", maxRow));
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // The first result set carries only a total count. For example, with
                            // maxRow 500 a count of 750 sets ExceedsMaxRecords to true, while a
                            // count of exactly 500 leaves it false.
                            ExceedsMaxRecords = dr.GetInt32("NumberOfRecord") > maxRow;
                            // Items come from the second result set; if the first set has no row,
                            // neither the flag nor any item is loaded and the list stays empty.
                            if (dr.NextResult())
                            {
                                while (dr.Read())
                                {
                                    Add(new TLRepairReasonInfo(dr));
                                }
                            }
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads every row the procedure returns for the ID rather than only the first, so zero
        /// rows yields an empty list.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = cn.CreateCommand(CommandType.StoredProcedure,
                        "faster.TLRepairReasonGet"))
                {
                    cm.Parameters.Add(cn.CreateParameter("@p_RepairReasonID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TLRepairReasonInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
        /// <summary>
        /// Set only by the search fetch; the other fetches leave it at its default of false.
        /// </summary>
        public bool ExceedsMaxRecords { get; set; }
    }
}
