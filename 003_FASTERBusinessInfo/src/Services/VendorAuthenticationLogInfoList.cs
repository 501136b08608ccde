/*
 * Builds a read-only list of vendor authentication log entries from
 * WebService.VendorAuthenticationLogGet. Both factories end in the single DataPortal_Fetch that
 * takes a VendorAuthenticationLogSearchCriteria; the parameterless one passes criteria with every
 * filter null. The fetch unlocks the list, adds one VendorAuthenticationLogInfo per row and locks
 * the list again. It then sets ExceedsMaxRecords from the record count the procedure returns.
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
    [Serializable]
    public class VendorAuthenticationLogInfoList : ReadOnlyListBase<VendorAuthenticationLogInfoList, VendorAuthenticationLogInfo>
    {
        #region Constructor
        public VendorAuthenticationLogInfoList()
        { }
        #endregion

        #region Factory Methods
        public static bool CanGetObject()
        {
            return true;
        }

        public static VendorAuthenticationLogInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "VendorAuthenticationLogInfoList"));

            // All four filters are null, so the procedure receives no vendor, event or date
            // restriction.
            return DataPortal.Fetch<VendorAuthenticationLogInfoList>(new VendorAuthenticationLogSearchCriteria(null, null, null, null));
        }

        public static VendorAuthenticationLogInfoList GetInfoList(VendorAuthenticationLogSearchCriteria vendorAuthenticationLogSearchCriteria)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "VendorAuthenticationLogInfoList"));

            return DataPortal.Fetch<VendorAuthenticationLogInfoList>(vendorAuthenticationLogSearchCriteria);
        }
        #endregion

        #region Data Access Methods
        #region GetInfoList
        protected void DataPortal_Fetch(VendorAuthenticationLogSearchCriteria vendorAuthenticationLogSearchCriteria)
        {
            int returnRecord = 0;
            // If SearchMaxSetup is missing or not a number, TryParse leaves returnRecord at 0.
            int.TryParse(ConfigurationManager.AppSettings["SearchMaxSetup"], out returnRecord);

            // Paused so Add works on the locked list without a ListChanged event for each row;
            // both flags are restored at the end.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var cmg = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper command = cmg.CreateCommand(CommandType.StoredProcedure, "WebService.VendorAuthenticationLogGet"))
            {
                command.Parameters.Add(cmg.CreateParameter("@p_VendorID", vendorAuthenticationLogSearchCriteria.VendorID));
                // EventName is a nullable bool and is passed through unchanged.
                command.Parameters.Add(cmg.CreateParameter("@p_EventName", vendorAuthenticationLogSearchCriteria.EventName));
                command.Parameters.Add(cmg.CreateParameter("@p_DateFrom", vendorAuthenticationLogSearchCriteria.DateFrom));
                command.Parameters.Add(cmg.CreateParameter("@p_DateTo", vendorAuthenticationLogSearchCriteria.DateTo));
                command.Parameters.Add(cmg.CreateParameter("@p_NumberOfRecord", DbType.Int32, ParameterDirection.InputOutput, 4, returnRecord));

                using (NullableDataReader reader = new NullableDataReader(command.ExecuteReader(true)))
                {
                    while (reader.Read())
                        Add(new VendorAuthenticationLogInfo(reader));
                }

                // This is read after the reader is disposed, because ADO.NET output values are
                // generally available only then, and the cast needs the procedure to have set the
                // value. Example: a limit of 200 with a returned count of 201 gives true. With the
                // limit left at 0, any positive count gives true.
                ExceedsMaxRecords = (int)command.Parameters["@p_NumberOfRecord"].Value > returnRecord;
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        /// <summary>
        /// Only the fetch sets this, so it stays false until a fetch has run.
        /// </summary>
        public bool ExceedsMaxRecords { get; set; }
        #endregion
        #endregion
    }
}
