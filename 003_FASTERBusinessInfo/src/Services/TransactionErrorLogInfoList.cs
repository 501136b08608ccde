/*
 * Builds read-only lists of transaction error log entries from WebService.TransactionErrorLogGet.
 * One factory filters by vendor ID, the other by a TransactionErrorLogSearchCriteria that holds a
 * vendor and a date range. Each factory passes its argument to the CSLA data portal, which picks
 * the DataPortal_Fetch overload whose parameter type matches. Both fetches unlock the list, add
 * one TransactionErrorLogInfo per row through its reader constructor, and then lock the list
 * again. The criteria search also compares the record count the procedure reports with the
 * SearchMaxSetup setting to set ExceedsMaxRecords.
 */
using System;
using System.Security;
using Csla;
using System.Security.Principal;
using System.Configuration;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Services
{
    [Serializable()]
    public class TransactionErrorLogInfoList : ReadOnlyListBase<TransactionErrorLogInfoList, TransactionErrorLogInfo>
    {
        #region Constructor
        public TransactionErrorLogInfoList()
        { }
        #endregion

        #region Factory Methods
        public static bool CanGetObject()
        {
            return true;
        }

        public static TransactionErrorLogInfoList GetInfoList(int vendorID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "TransactionErrorLogInfoList"));

            return DataPortal.Fetch<TransactionErrorLogInfoList>(vendorID);
        }

        public static TransactionErrorLogInfoList GetInfoList(TransactionErrorLogSearchCriteria transactionErrorLogSearchCriteria)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "TransactionErrorLogInfoList"));

            return DataPortal.Fetch<TransactionErrorLogInfoList>(transactionErrorLogSearchCriteria);
        }
        #endregion

        #region Data Access Methods
        #region GetInfoList
        private void DataPortal_Fetch(Int32 criteria)
        {
            int rows = 0;

            // Pauses change notifications and lifts the read-only lock so Add can append rows
            // without raising a ListChanged event for each item. The last two lines of the method
            // restore both.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var cmg = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper command = cmg.CreateCommand(CommandType.StoredProcedure, "WebService.TransactionErrorLogGet"))
            {
                command.Parameters.Add(cmg.CreateParameter("@p_vendorID", criteria));
                command.Parameters.Add(cmg.CreateParameter("@p_NumberOfRecord", DbType.Int32, ParameterDirection.InputOutput, 4, rows));

                using (NullableDataReader reader = new NullableDataReader(command.ExecuteReader(true)))
                {
                    // Each row becomes a new item. Zero rows leave an empty list rather than
                    // raising an error.
                    while (reader.Read())
                        Add(new TransactionErrorLogInfo(reader));
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(TransactionErrorLogSearchCriteria transactionErrorLogSearchCriteria)
        {
            int returnRecord = 0;
            // If SearchMaxSetup is missing or not a number, returnRecord stays at 0, because
            // TryParse sets its out value to 0 when parsing fails.
            int.TryParse(ConfigurationManager.AppSettings["SearchMaxSetup"], out returnRecord);

            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var cmg = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper command = cmg.CreateCommand(CommandType.StoredProcedure, "WebService.TransactionErrorLogGet"))
            {
                command.Parameters.Add(cmg.CreateParameter("@p_VendorID", transactionErrorLogSearchCriteria.VendorID));
                command.Parameters.Add(cmg.CreateParameter("@p_DateFrom", transactionErrorLogSearchCriteria.DateFrom));
                command.Parameters.Add(cmg.CreateParameter("@p_DateTo", transactionErrorLogSearchCriteria.DateTo));
                // returnRecord goes in as the limit, and the procedure's count comes back in the
                // same parameter.
                command.Parameters.Add(cmg.CreateParameter("@p_NumberOfRecord", DbType.Int32, ParameterDirection.InputOutput, 4, returnRecord));

                using (NullableDataReader reader = new NullableDataReader(command.ExecuteReader(true)))
                {
                    while (reader.Read())
                        Add(new TransactionErrorLogInfo(reader));
                }

                // This is read after the reader is disposed, because ADO.NET generally fills
                // output parameters only once the result set is closed. The value is cast straight
                // to int, so the procedure must set it. Example: SearchMaxSetup 500 with a
                // returned count of 730 gives true, and a count of 500 gives false. With the
                // setting absent, any count above 0 gives true.
                ExceedsMaxRecords = (int)command.Parameters["@p_NumberOfRecord"].Value > returnRecord;
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion

        /// <summary>
        /// Only the criteria fetch sets this; the vendor-ID fetch leaves it false.
        /// </summary>
        public bool ExceedsMaxRecords { get; set; }
        #endregion
    }
}
