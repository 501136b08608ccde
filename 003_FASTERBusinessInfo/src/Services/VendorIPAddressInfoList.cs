/*
 * Builds read-only lists of vendor IP address records from WebService.IPAddressGet. The
 * parameterless factory calls DataPortal.Fetch with no criteria, which the data portal routes to
 * DataPortal_Fetch(). The int factory routes to DataPortal_Fetch(Int32), which adds a
 * @p_VendorSecurityID parameter. Both fetches unlock the list, add one VendorIPAddressInfo per
 * row, and then lock the list again.
 */
using System;
using System.Security;
using Csla;
using System.Security.Principal;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Services
{
    [Serializable]
    public class VendorIPAddressInfoList : ReadOnlyListBase<VendorIPAddressInfoList, VendorIPAddressInfo>
    {
        #region Constructor
        public VendorIPAddressInfoList()
        { }
        #endregion

        #region Factory Methods
        public static bool CanGetObject()
        {
            return true;
        }
        public static VendorIPAddressInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "IPAddressInfoList"));

            // Passes no criteria, so the procedure runs without any parameters.
            return DataPortal.Fetch<VendorIPAddressInfoList>();
        }

        public static VendorIPAddressInfoList GetInfoList(int vendorSecurityID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "IPAddressInfoList"));

            return DataPortal.Fetch<VendorIPAddressInfoList>(vendorSecurityID);
        }
        #endregion

        #region Data Access Methods
        #region GetInfoList
        private void DataPortal_Fetch()
        {
            // Pauses change events and lifts the read-only lock so Add can append rows; both are
            // restored after the reader is done.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var cmg = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper command = cmg.CreateCommand(CommandType.StoredProcedure, "WebService.IPAddressGet"))
            {
                using (NullableDataReader reader = new NullableDataReader(command.ExecuteReader(true)))
                {
                    // An empty result leaves an empty list with no exception, unlike
                    // VendorIPAddressInfo.GetInfo, which throws when no row comes back.
                    while (reader.Read())
                        Add(new VendorIPAddressInfo(reader));
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        private void DataPortal_Fetch(Int32 criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var cmg = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper command = cmg.CreateCommand(CommandType.StoredProcedure, "WebService.IPAddressGet"))
            {
                // This parameter is the only difference from the parameterless fetch above.
                command.Parameters.Add(cmg.CreateParameter("@p_VendorSecurityID", criteria));
                using (NullableDataReader reader = new NullableDataReader(command.ExecuteReader(true)))
                {
                    while (reader.Read())
                        Add(new VendorIPAddressInfo(reader));
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
        #endregion
    }
}
