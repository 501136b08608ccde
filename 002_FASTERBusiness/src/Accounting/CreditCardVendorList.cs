/*
 * Holds the vendor links of one credit card as a CSLA child list, loaded by card ID and saved as a
 * whole. Items are added, found, removed and reactivated by vendor and card IDs, and saving the
 * list runs each child's own insert, update or delete method inside one transaction scope.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using Csla.Security;
using FASTER.Application.Common;
using System.Collections.Generic;

namespace FASTER.Business.Accounting
{
    [Serializable]
    public class CreditCardVendorList : BusinessListBase<CreditCardVendorList, CreditCardVendor>
    {
        #region Factory Methods

        private CreditCardVendorList() { }

        internal static CreditCardVendorList NewCreditCardVendorList()
        {
            return DataPortal.Create<CreditCardVendorList>();
        }

        /// <summary>
        /// Fetches every link row for the given card ID.
        /// </summary>
        public static CreditCardVendorList GetList(int creditCardID)
        {
            return DataPortal.Fetch<CreditCardVendorList>(creditCardID);
        }

        /// <summary>
        /// Runs locally and opens the tenant connection context while the base class saves each
        /// child.
        /// </summary>
        [RunLocal]
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            
            using (var ctx =ZennotiaConnectionManager.GetMultiTennantManager())
            {
                base.Child_Update();
            }
        }

        #endregion

        #region Data Access


        /// <summary>
        /// List-changed events are switched off while the rows are added and switched back on at
        /// the end; each row becomes an existing child via NewCreditCardVendor(rdr).
        /// </summary>
        protected void DataPortal_Fetch(int criteria)
        {
            this.RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardVendorGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(CreditCardVendor.NewCreditCardVendor(dr));
                        }
                    }
                }
            }
            this.RaiseListChangedEvents = true;
        }

        #endregion

        /// <summary>
        /// The new item needs the add permission and is inserted only when the list is saved.
        /// </summary>
        public void AddCreditCardVendorItem(int vendorID, int creditCardID, bool isObsolete)
        {
            CreditCardVendor item = CreditCardVendor.NewCreditCardVendor();
            item.VendorID = vendorID;
            item.CreditCardID = creditCardID;
            item.IsObsolete = isObsolete;
            this.Add(item);
        }

        public bool IsExists(int vendorID, int creditCardID)
        {
            foreach(CreditCardVendor ccdobj in this)
            {
                if (vendorID ==ccdobj.VendorID && creditCardID == ccdobj.CreditCardID) return true;
            }

            return false;
        }

        /// <summary>
        /// Matches on vendor ID alone and removes the first hit; no match throws EntityNotExist.
        /// </summary>
        public void RemoveCreditCardVendorItem(int vendorID)
        {
            CreditCardVendor item = GetCreditCardVendorItem(vendorID);
            if (object.Equals(item, null))
            {
                throw new Exception(string.Format(StringResources.EntityNotExist,"CreditCardVendor"));
            }
            this.Remove(item);
        }

        private CreditCardVendor GetCreditCardVendorItem(int vendorID)
        {
            foreach(CreditCardVendor item in this)
            {
                if (item.VendorID.Equals(vendorID)) return item;
            }

            return null;
        }
        /// <summary>
        /// Clears IsObsolete on the first item matching both IDs; if no item matches, nothing
        /// changes.
        /// </summary>
        public void Update(int vendorID,int creditCardID)
        {
            foreach(CreditCardVendor item in this)
            {
                if(item.CreditCardID==creditCardID && item.VendorID==vendorID)
                {
                    item.IsObsolete = false;
                    
                    break;
                }
            }
        }
    }
}
