/*
 * Loads vendor fuel cost rows into a read-only CSLA list, either unfiltered or filtered by a fuel
 * string. Each public GetInfoList checks CanGetObject and then hands off to DataPortal.Fetch,
 * which calls the private DataPortal_Fetch overload whose parameter type matches the argument.
 * Both fetch paths call the stored procedure Vendor.VendorFuelCostGet and turn each returned row
 * into a VendorFuelCostInfo built from the shared reader.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Vendor
{
    /// <summary>
    /// Represent a readonly list of VendorFuelCostInfo
    /// </summary>
    [Serializable]
    public class VendorFuelCostInfoList : ReadOnlyListBase<VendorFuelCostInfoList, VendorFuelCostInfo>
    {
        #region Authorization Rules

        /// <summary>
        /// Shared by both factories; when it returns false they throw SecurityException instead of
        /// fetching.
        /// </summary>
        public static bool CanGetObject()
        {
            return true; ;
        }

        #endregion

        #region Factory Methods

        public static VendorFuelCostInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelCostInfoList"));
            return DataPortal.Fetch<VendorFuelCostInfoList>();
        }

        /// <summary>
        /// The string goes to DataPortal.Fetch as the criteria, which selects
        /// DataPortal_Fetch(String) rather than the parameterless overload.
        /// </summary>
        public static VendorFuelCostInfoList GetInfoList(String fuel)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelCostInfoList"));
            return DataPortal.Fetch<VendorFuelCostInfoList>(fuel);
        }
        #endregion
        #region Data Access & Factory Methods

        private void DataPortal_Fetch()
        {
            // List change events are silenced and the read-only lock lifted so Add can run during
            // the load without raising an event per row; both are set back once the reader,
            // command and manager are disposed.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelCostGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new VendorFuelCostInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(String criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = manager.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelCostGet"))
                {
                    // This is the only difference from the parameterless fetch: the fuel value is
                    // sent as @p_Fuel.
                    cmd.Parameters.Add(manager.CreateParameter("@p_Fuel", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new VendorFuelCostInfo(dr));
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
