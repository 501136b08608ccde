/*
 * Loads the vendor compliance detail rows for one vendor and time frame from
 * Dashboard.VendorComplianceDetails into a read-only list of VendorComplianceDetailsInfo.
 * GetInfoList packs both values into the nested Criteria class. The CSLA data portal passes that
 * object to the private DataPortal_Fetch, which sends the values as parameters and adds one item
 * per returned row.
 */
using System;
using Csla;
using System.Data;
using System.Security.Permissions;
using System.Security;
using FASTER.Application.Common;
using System.Net.NetworkInformation;

namespace FASTER.BusinessInfo.Dashboard
{
    [Serializable]
    public class VendorComplianceDetailsInfoList : ReadOnlyListBase<VendorComplianceDetailsInfoList, VendorComplianceDetailsInfo>
    {
        #region Business Properties

        #endregion

        #region Constructor

        private VendorComplianceDetailsInfoList()
        { /* Require use of factory method */ }
        #endregion

        #region Factory Methods

        public static bool CanGetObject()
        {
            return true;
        }

        public static VendorComplianceDetailsInfoList GetInfoList(int timeFrame, int vendorID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorComplianceDetailsInfoList"));

            return DataPortal.Fetch<VendorComplianceDetailsInfoList>(new Criteria(timeFrame, vendorID));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Serializable so it can travel through the data portal; both values are readonly and are
        /// set once, by the two-argument constructor.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly Int32 _timeFrame;
            public Int32 TimeFrame
            {
                get { return _timeFrame; }
            }

            private readonly Int32 _vendorID;
            public Int32 VendorID
            {
                get { return _vendorID; }
            }

            /// <summary>
            /// Leaves both TimeFrame and VendorID at 0.
            /// </summary>
            public Criteria()
            { }

            public Criteria(Int32 timeFrame, int vendorID)
            {
                _timeFrame = timeFrame;
                _vendorID = vendorID;
            }
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            // Events are off and the list unlocked so Add works while loading; both are switched
            // back after the reader is exhausted, so an empty result gives an empty locked list.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Dashboard.VendorComplianceDetails"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_TimeFrame", criteria.TimeFrame));
                    cmd.Parameters.Add(cm.CreateParameter("@p_VendorID", criteria.VendorID));
                    // The timeout is taken from Function.DashboardKpiTimeout, the same source
                    // VendorComplianceInfoList uses for its summary query.
                    cmd.CommandTimeout = Function.DashboardKpiTimeout();
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            Add(new VendorComplianceDetailsInfo(dr));
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
