/*
 * Loads read-only lists of ReturnCoreInfo rows through the CSLA data portal from one of two stored
 * procedures. Both GetInfoList overloads pass the CanGetObject check first. Then either the
 * parameterless DataPortal_Fetch runs Inventory.ReturnCoreGet with no filters, or the search
 * arguments are packed into a Criteria object and DataPortal_Fetch(Criteria) runs
 * Inventory.ReturnCoreGetAllSearchGet with them. Each fetch unlocks the list, adds one
 * ReturnCoreInfo per reader row, then locks it again.
 */
using System;
using System.Security;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class ReturnCoreInfoList : ReadOnlyListBase<ReturnCoreInfoList, ReturnCoreInfo>
    {
        #region Authorization Rules

        /// <summary>
        /// Returns true for every caller, so the SecurityException branches in both factories do
        /// not throw as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Private so instances come only from the factory methods, which the data portal then
        /// fills.
        /// </summary>
        private ReturnCoreInfoList()
        {/* require use of factory methods */ }

        #endregion

        #region Methods

        /// <summary>
        /// CSLA sends a Fetch with no criteria to the parameterless DataPortal_Fetch, so this
        /// returns every row the unfiltered procedure yields.
        /// </summary>
        public static ReturnCoreInfoList GetInfoList()
        {

            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReturnCoreInfoList"));

            return DataPortal.Fetch<ReturnCoreInfoList>();
        }


        /// <summary>
        /// The arguments are bundled into a Criteria object unchanged, so null documentID or dates
        /// reach the procedure as null parameter values.
        /// </summary>
        public static ReturnCoreInfoList GetInfoList(int? documentID, string storeRoom, int vendorID,
            string partNumber, string partName, DateTime? dateStart, DateTime? dateEnd, 
            bool exactMatch, bool includePartWaiting)
        {

            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReturnCoreInfoList"));

            return DataPortal.Fetch<ReturnCoreInfoList>(new Criteria(documentID, storeRoom, vendorID, partNumber,
                partName, dateStart, dateEnd, exactMatch, includePartWaiting));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// The data portal picks DataPortal_Fetch(Criteria) by this type, and it must be
        /// serializable because the portal may carry it across a process boundary.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            /// <summary>
            /// Every field is assigned in the only constructor, so these initial values are
            /// replaced before any getter runs.
            /// </summary>
            private readonly int? _documentID = 0;
            private readonly bool _exactMatch;
            private readonly string _storeroom;
            private readonly int _vendorID;
            private readonly string _partNumber = string.Empty;
            private readonly string _partName = string.Empty;
            private readonly DateTime? _dateStart = Function.GetCurrentLocalDate();
            private readonly DateTime? _dateEnd = Function.GetCurrentLocalDate();
            private readonly bool _includePartWaiting;

            public int? DocumentID
            {
                get { return _documentID; }
            }

            public bool ExactMatch
            {
                get { return _exactMatch; }
            }

            public string Storeroom
            {
                get { return _storeroom; }
            }

            public int VendorID
            {
                get { return _vendorID; }
            }

            public string PartNumber
            {
                get { return _partNumber; }
            }

            public string PartName
            {
                get { return _partName; }
            }

            public DateTime? DateStart
            {
                // Converts the stored value with Function.ToUtc each time it is read, so the
                // procedure receives UTC while callers pass local dates.
                get { return Function.ToUtc(_dateStart); }
            }

            public DateTime? DateEnd
            {
                get { return Function.ToUtc(_dateEnd); }
            }

            public bool IncludePartWaiting 
            {
                get { return _includePartWaiting; }
            }

            public Criteria(int? documentID, string storeRoom, int vendorID,
            string partNumber, string partName, DateTime? dateStart, DateTime? dateEnd,
            bool exactMatch, bool includePartWaiting)
            {
                _documentID = documentID;
                _exactMatch = exactMatch;
                _storeroom = storeRoom;
                _vendorID = vendorID;
                _partNumber = partNumber;
                _partName = partName;
                _dateStart = dateStart;
                _dateEnd = dateEnd;
                _includePartWaiting = includePartWaiting;
            }
        }


        /// <summary>
        /// Change notifications are switched off so adding rows does not fire one event per item,
        /// and IsReadOnly is cleared because a read-only list rejects Add; both are restored at the
        /// end.
        /// </summary>
        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                using (var command = zennotiaManager.CreateCommand(System.Data.CommandType.StoredProcedure,
                    "Inventory.ReturnCoreGet"))
                {
                    using (var rdr = new NullableDataReader(command.ExecuteReader(true)))
                    {

                        while (rdr.Read())
                        {
                            var obj = new ReturnCoreInfo(rdr);

                            Add(obj);
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }



        /// <summary>
        /// Follows the same unlock, fill, relock order as the unfiltered fetch, but first binds
        /// every Criteria value as a named procedure parameter.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                using (var command = zennotiaManager.CreateCommand(System.Data.CommandType.StoredProcedure,
                    "Inventory.ReturnCoreGetAllSearchGet"))
                {
                    command.Parameters.Add(zennotiaManager.CreateParameter("@p_DocumentID", criteria.DocumentID));
                    command.Parameters.Add(zennotiaManager.CreateParameter("@p_Storeroom", criteria.Storeroom));
                    command.Parameters.Add(zennotiaManager.CreateParameter("@p_PartNumber", criteria.PartNumber));
                    command.Parameters.Add(zennotiaManager.CreateParameter("@p_PartName", criteria.PartName));
                    command.Parameters.Add(zennotiaManager.CreateParameter("@p_ReturnStartDate", criteria.DateStart));
                    command.Parameters.Add(zennotiaManager.CreateParameter("@p_ReturnEndDate", criteria.DateEnd));
                    command.Parameters.Add(zennotiaManager.CreateParameter("@p_VendorID", criteria.VendorID));
                    command.Parameters.Add(zennotiaManager.CreateParameter("@p_ExactMatch", criteria.ExactMatch));
                    command.Parameters.Add(zennotiaManager.CreateParameter("@p_IncludePartWaiting", criteria.IncludePartWaiting));
                    // The user ID is read when the fetch runs, not when the Criteria was built,
                    // and it is not part of the caller's search arguments.
                    command.Parameters.Add(zennotiaManager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));

                    using (var rdr = new NullableDataReader(command.ExecuteReader(true)))
                    {

                        while (rdr.Read())
                        {
                            var obj = new ReturnCoreInfo(rdr);

                            Add(obj);
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }


        #endregion
    }
}
