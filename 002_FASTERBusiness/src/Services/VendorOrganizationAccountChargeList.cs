/*
 * Holds the VendorOrganizationAccountCharge rows for one vendor security ID as a CSLA list of
 * children. Get sends the ID through the data portal to DataPortal_Fetch, which wraps every
 * returned row in a child built by the reader constructor. DataPortal_Update saves the list by
 * running Child_Update, which dispatches to each item's Child_ methods.
 */
using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Services
{
    [Serializable]
    public class VendorOrganizationAccountChargeList : BusinessListBase<VendorOrganizationAccountChargeList, VendorOrganizationAccountCharge>
    {
        #region Constructors
        public VendorOrganizationAccountChargeList()
            : base()
        { }
        #endregion

        #region Factory Methods
        public static VendorOrganizationAccountChargeList NewVendorOrganizationAccountChargeList()
        {
            // Created through the child data portal, so the new list is itself a child, to be
            // saved through a parent.
            return DataPortal.CreateChild<VendorOrganizationAccountChargeList>();
        }

        public static VendorOrganizationAccountChargeList Get(int vendorSecurityID)
        {
            // The vendor security ID becomes the criteria passed to DataPortal_Fetch.
            return DataPortal.Fetch<VendorOrganizationAccountChargeList>(vendorSecurityID);
        }

        
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Child_Update walks the removed items and the current items and calls each item's
            // Child_ method, all inside this transaction scope.
            Child_Update();
        }
        #endregion

        #region DataPortal
        /// <summary>
        /// The criteria is the vendor security ID. List-changed events are suspended while the rows
        /// are added and turned back on afterwards.
        /// </summary>
        protected void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.VendorOrganizationAccountChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorSecurityID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // The reader constructor marks each item as an existing child, so a
                            // later save updates it rather than inserting it.
                            this.Add(new VendorOrganizationAccountCharge(dr));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
