/*
 * Loads the VendorIPAddress rows for one vendor security ID into an editable CSLA list of child
 * objects. GetVendorIPAddressList sends the ID through the data portal to DataPortal_Fetch, which
 * wraps each reader row in a child VendorIPAddress. Saving the list runs Child_Update, which calls
 * each child's Child_ insert, update or delete method.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Services
{
    [Serializable]
    public class VendorIPAddressList : BusinessListBase<VendorIPAddressList, VendorIPAddress>
    {
        /// <summary>
        /// AllowNew lets bound controls add new items to the list.
        /// </summary>
        public VendorIPAddressList() : base()
        {
            // Use to set base properties.
            AllowNew = true;
        }

        #region Factory Methods

        public static VendorIPAddressList NewVendorIPAddressList()
        {
            return DataPortal.Create<VendorIPAddressList>();
        }

        public static VendorIPAddressList GetVendorIPAddressList(int vendorSecurityID)
        {
            // The vendor security ID is the fetch criteria.
            return DataPortal.Fetch<VendorIPAddressList>(vendorSecurityID);
        }

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs the base list's child-create logic locally, without touching the database.
            Child_Create();
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Child_Update();
        }

        private void DataPortal_Fetch(int criteria)
        {
            // List-changed events are suspended while rows are added, so no event is raised for
            // each row, and are turned back on after the reader is done.
            RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.IPAddressGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorSecurityID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Passing true marks each row as a child of this list.
                            this.Add(new VendorIPAddress(dr, true));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
