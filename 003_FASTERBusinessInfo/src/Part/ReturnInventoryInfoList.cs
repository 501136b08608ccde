/*
 * Loads a read-only list of ReturnInventoryInfo rows from one of two stored procedures, either
 * unfiltered or filtered by storeroom, vendor, part number or name, a date window and two flags.
 * Each public GetInfoList overload checks CanGetObject and then asks the CSLA data portal to
 * fetch. The portal picks the private DataPortal_Fetch whose parameter matches what was passed:
 * none, or a Criteria. Both fetch methods unlock the list, append one item per reader row and lock
 * it again, so callers receive a finished, read-only list.
 */
using System;
using Csla;
using Csla.Validation;
using System.Security;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    [Serializable()]
    public class ReturnInventoryInfoList : ReadOnlyListBase<ReturnInventoryInfoList, ReturnInventoryInfo>
    {
        private ReturnInventoryInfoList() { }

        /// <summary>
        /// With no criteria, the data portal routes to the parameterless DataPortal_Fetch.
        /// CanGetObject returns true, so the SecurityException branch is not taken as written.
        /// </summary>
        public static ReturnInventoryInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReturnInventoryInfoList"));

            return DataPortal.Fetch<ReturnInventoryInfoList>();
        }

        public static ReturnInventoryInfoList GetInfoList(string storeRoom,
            int vendorID, string partNumber,string partName,
            DateTime? dateStart, DateTime? dateEnd, bool exactMatch, bool includePartWaiting)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReturnInventoryInfoList"));

            // The filter values are packed into a serializable Criteria so they can travel through
            // the data portal, and its type is what selects DataPortal_Fetch(Criteria).
            return DataPortal.Fetch<ReturnInventoryInfoList>(new Criteria(storeRoom, vendorID,partNumber,partName, dateStart, dateEnd, exactMatch, includePartWaiting));
        }


        public static bool CanGetObject()
        {
            return true;
        }



        #region Data Access

        /// <summary>
        /// Immutable, serializable carrier for the search filters; the constructor sets each field
        /// once and the getters only read it.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly bool _exactMatch;
            private readonly string _storeroom;
            private readonly int _vendorID;
            private readonly string _partNumber = string.Empty;
            private readonly string _partName = string.Empty;
            private readonly DateTime? _dateStart = Function.GetCurrentLocalDate();
            private readonly DateTime? _dateEnd = Function.GetCurrentLocalDate();
            private readonly bool _includePartWaiting;

            public Criteria(string storeRoom, int vendorID, string partNumber,
                string partName, DateTime? dateStart, DateTime? dateEnd, bool exactMatch, bool includePartWaiting)
            {
                _exactMatch = exactMatch;
                _storeroom = storeRoom;
                _vendorID = vendorID;
                _partNumber = partNumber;
                _partName = partName;
                _dateStart = dateStart;
                _dateEnd = dateEnd;
                _includePartWaiting = includePartWaiting;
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
            /// <summary>
            /// The start and end dates are stored as given and passed through Function.ToUtc each
            /// time they are read, so the stored procedure receives the converted value rather than
            /// the caller's original.
            /// </summary>
            public DateTime? DateStart
            {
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
        }

        /// <summary>
        /// Change notification is switched off and the read-only lock lifted only while rows are
        /// added, then both are restored in reverse order; while IsReadOnly is true,
        /// ReadOnlyListBase rejects Add.
        /// </summary>
        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnItemFromInventoryGet"))
                {
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // One ReturnInventoryInfo is added per row, so an empty result yields an
                        // empty list rather than null.
                        while (rdr.Read()) {
                            ReturnInventoryInfo info = new ReturnInventoryInfo(rdr, true);
                            Add(info);
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }


        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnItemFromInventoryAllSearchGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_ExactMatch", criteria.ExactMatch));
                    cmd.Parameters.Add(cm.CreateParameter("@p_Storeroom", criteria.Storeroom));                    
                    cmd.Parameters.Add(cm.CreateParameter("@p_PartNumber", criteria.PartNumber));
                    cmd.Parameters.Add(cm.CreateParameter("@p_PartName", criteria.PartName));
                    cmd.Parameters.Add(cm.CreateParameter("@p_ReturnStartDate", criteria.DateStart));                    
                    cmd.Parameters.Add(cm.CreateParameter("@p_ReturnEndDate", criteria.DateEnd));
                    cmd.Parameters.Add(cm.CreateParameter("@p_VendorID", criteria.VendorID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_IncludePartWaiting", criteria.IncludePartWaiting));
                    // The current user's ID is supplied here, on the side that runs the fetch,
                    // rather than being carried in Criteria.
                    cmd.Parameters.Add(cm.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                        
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                       
                        while (rdr.Read())
                        {
                            ReturnInventoryInfo info = new ReturnInventoryInfo(rdr, true);
                            Add(info);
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
