/*
 * Builds a read-only list of part transfers from Inventory.PartTransferGet, either unfiltered or
 * filtered by storerooms, type, status, date range and part number or name. The filtered
 * GetInfoList packs its arguments into the private Criteria, which the data portal hands to
 * DataPortal_Fetch(Criteria); the parameterless overload reaches DataPortal_Fetch(). Both fetches
 * unlock the list, add one PartTransferInfo per reader row through its internal constructor, then
 * lock it again. The filtered fetch also sends a configured maximum and sets ExceedsMaxRecords
 * from a count that the procedure returns first.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class PartTransferInfoList : ReadOnlyListBase<PartTransferInfoList, PartTransferInfo>
    {
        #region Properties
        public bool ExceedsMaxRecords { get; set; }

        #endregion

        #region Search Criteria

        /// <summary>
        /// Serializable so that it can travel through the data portal; its fields are readonly and
        /// set once in the constructor.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int? _transferStatus;
            private readonly string _transferType;
            private readonly string _fromStoreroom;
            private readonly string _toStoreroom;
            private readonly DateTime? _StartDate;
            private readonly DateTime? _EndDate;
            private readonly string _partNumber;
            private readonly string _partName;
            private readonly bool _exactMatchFlag;

            public int? TransferStatus
            {
                get { return _transferStatus; }
            }
            public string TransferType
            {
                get { return _transferType; }
            }
            public string FromStoreroom
            {
                get { return _fromStoreroom; }
            }
            public string ToStoreroom
            {
                get { return _toStoreroom; }
            }
            /// <summary>
            /// The dates are stored as given and converted by the ToUtc extension on each read, so
            /// DataPortal_Fetch receives UTC values.
            /// </summary>
            public DateTime? StartDate
            {
                get { return _StartDate.ToUtc(); }
            }
            public DateTime? EndDate
            {
                get { return _EndDate.ToUtc(); }
            }
            public string PartNumber
            {
                get { return _partNumber; }
            }
            public string PartName
            {
                get { return _partName; }
            }

            public bool ExactMatchFlag
            {
                get { return _exactMatchFlag; }
            }

            public Criteria(string fromStoreroom, string toStoreroom, string transferType, int? transferStatus, DateTime? startDate, DateTime? endDate, string partNumber, string partName, bool exactMatchFlag)
            {
                _fromStoreroom = fromStoreroom;
                _toStoreroom = toStoreroom;
                _transferType = transferType;
                _StartDate = startDate;
                _EndDate = endDate;
                _transferStatus = transferStatus;
                _partNumber = partNumber;
                _partName = partName;
                _exactMatchFlag = exactMatchFlag;
            }
        }

        #endregion

        #region Security Helper

        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Constructor

        private PartTransferInfoList()
        { }
        #endregion

        #region Public Methods
        public static PartTransferInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "PartTransferInfoList"));

            return DataPortal.Fetch<PartTransferInfoList>();
        }
        /// <summary>
        /// Wraps all nine arguments in Criteria. The fetch leaves out only the two dates when they
        /// are null; the other filters are sent even when null.
        /// </summary>
        public static PartTransferInfoList GetInfoList(string fromStoreroom, string toStoreroom, string transferType, int? transferStatus, DateTime? startDate, DateTime? endDate, string partNumber, string partName, bool exactMatchFlag)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "PartTransferInfoList"));

            var criteria = new Criteria(fromStoreroom, toStoreroom, transferType, transferStatus, startDate, endDate, partNumber, partName, exactMatchFlag);
            return DataPortal.Fetch<PartTransferInfoList>(criteria);

        }


        #endregion
        #region DataPortal Methods
        private void DataPortal_Fetch(Criteria criteria)
        {
            // List change events are suppressed and the read-only lock is lifted because rows are
            // added below; both are restored after the reader finishes.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            // The cap comes from a setting looked up by this search key. It is both sent to the
            // procedure and compared with the count the procedure returns.
            int maxRecordCount = Function.GetSearchMaxCount(SearchMaxLimitKeys.DistrictPartTransferGet.ToString());
            using (ZennotiaConnectionManager connManager = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = connManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartTransferGet"))
            {
                cmd.Parameters.Add(connManager.CreateParameter("@p_FromStoreroom", criteria.FromStoreroom));
                cmd.Parameters.Add(connManager.CreateParameter("@p_ToStoreroom", criteria.ToStoreroom));
                // The current user's ID is passed so the procedure can scope results; this cast
                // assumes the principal carries a ZENNOTIAIdentity.
                cmd.Parameters.Add(connManager.CreateParameter("@p_UserID", ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId));
                cmd.Parameters.Add(connManager.CreateParameter("@p_TransferType", criteria.TransferType));
                if (criteria.StartDate.HasValue) cmd.Parameters.Add(connManager.CreateParameter("@p_TransferStartDate", criteria.StartDate));
                // The UTC end value is pushed forward by one day less one second, so an end value
                // at 00:00:00 covers that whole day through 23:59:59.
                if (criteria.EndDate.HasValue) cmd.Parameters.Add(connManager.CreateParameter("@p_TransferEndDate", criteria.EndDate.Value.AddDays(1).AddSeconds(-1)));
                cmd.Parameters.Add(connManager.CreateParameter("@P_TransferStatus", criteria.TransferStatus));
                cmd.Parameters.Add(connManager.CreateParameter("@p_PartNumber", criteria.PartNumber));
                cmd.Parameters.Add(connManager.CreateParameter("@P_PartName", criteria.PartName));
                cmd.Parameters.Add(connManager.CreateParameter("@p_IsExactMatch", criteria.ExactMatchFlag));
                cmd.Parameters.Add(connManager.CreateParameter("@p_NumberOfRecordToDisplay", maxRecordCount));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    // Only the first row of the first result set is read, for its NumberOfRecord
                    // count. If that row is missing, nothing is added and ExceedsMaxRecords stays
                    // false.
                    if (dr.Read())
                    {
                        // For example, a count of 600 with a cap of 500 sets the flag to true,
                        // while a count equal to the cap leaves it false.
                        ExceedsMaxRecords = dr.GetInt32("NumberOfRecord") > maxRecordCount;
                        // Transfer rows come from the second result set, and each row must carry
                        // every column that PartTransferInfo.Fetch reads.
                        if (dr.NextResult())
                        {
                            while (dr.Read())
                            {
                                this.Add(new PartTransferInfo(dr));
                            }
                        }
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        /// <summary>
        /// Sends the procedure no parameters and reads rows straight from the first result set,
        /// with no leading count set and no cap.
        /// </summary>
        private void DataPortal_Fetch()
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager connManager = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = connManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartTransferGet"))
            {
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    while (dr.Read())
                    {
                        PartTransferInfo rec = new PartTransferInfo(dr);
                        this.Add(rec);
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion
    }
}
