/*
 * Holds a collection of VendorAuthenticationLog entries, created empty or filled from a search on
 * vendor, event name and date range. Fetch runs VendorAuthenticationLogGet with the four criteria
 * values and adds one item per returned row. Saving goes through DataPortal_Update, which hands
 * each child to CSLA inside one transaction scope.
 */
using System;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Services;

namespace FASTER.Business.Services
{
    [Serializable]
    public class VendorAuthenticationLogList : BusinessListBase<VendorAuthenticationLogList, VendorAuthenticationLog>
    {
        /// <summary>
        /// Private so lists come only from the static factories and the data portal.
        /// </summary>
        private VendorAuthenticationLogList() { /* Require use of factory methods */ }

        public static VendorAuthenticationLogList NewVendorAuthenticationLogList()
        {
            return DataPortal.Create<VendorAuthenticationLogList>();
        }

        public static VendorAuthenticationLogList GetVendorAuthenticationLogList(VendorAuthenticationLogSearchCriteria vendorAuthenticationLogSearchCriteria)
        {
            return DataPortal.Fetch<VendorAuthenticationLogList>(vendorAuthenticationLogSearchCriteria);
        }

        public static void DeleteVendorAuthenticationLogList(VendorAuthenticationLogSearchCriteria vendorAuthenticationLogSearchCriteria)
        {
            // The criteria are passed to the data portal's delete for the
            // VendorAuthenticationLogInfoList type.
            DataPortal.Delete<VendorAuthenticationLogInfoList>(vendorAuthenticationLogSearchCriteria);
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Child_Update lets CSLA save each child in the list under the TransactionScope set on
            // this method.
            Child_Update();
        }

        private void DataPortal_Fetch(VendorAuthenticationLogSearchCriteria vendorAuthenticationLogSearchCriteria)
        {
            RaiseListChangedEvents = false; // Note to monitor the performance with RaiseListChangedEvents that effects the Binding Functionality of Grid and Combo Boxes.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.VendorAuthenticationLogGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", vendorAuthenticationLogSearchCriteria.VendorID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_EventName", vendorAuthenticationLogSearchCriteria.EventName));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DateFrom", vendorAuthenticationLogSearchCriteria.DateFrom));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DateTo", vendorAuthenticationLogSearchCriteria.DateTo));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Each item is built through the reader constructor, which marks it
                            // old, so saving the list does not reinsert fetched rows.
                            Add(new VendorAuthenticationLog(dr));
                        }
                    }
                }
            }
            // Reached only if the read finishes; an exception from the reader leaves list-changed
            // events switched off.
            RaiseListChangedEvents = true; // Note to monitor the performance with RaiseListChangedEvents that effects the Binding Functionality of Grid and Combo Boxes.
        }
    }
}
