/*
 * Loads the transfer rows of one part through the data portal and saves them back as a batch.
 * GetList sends the part ID to DataPortal_Fetch, which runs Inventory.PartTransferGet and wraps
 * each row in a PartTransfer. A later save reaches DataPortal_Update, which hands the children to
 * the base list's child update inside one transaction scope.
 */
using System;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Part
{
    #region PartTransferList

    /// <summary>
    /// PartTransferList (base class)<br/>
    /// This is a generated <see cref="PartTransferList"/> business object.
    /// </summary>
    [Serializable()]
    public class PartTransferList : Csla.BusinessListBase<PartTransferList, PartTransfer>
    {

        #region Factory Methods

        /// <summary>
        /// Private, so a list can only be obtained through GetList and the data portal.
        /// </summary>
        private PartTransferList()
        { /* require use of factory method */ }

        /// <summary>
        /// Factory method. Loads a <see cref="PartTransferList" /> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="PartTransferList" /> collection.</returns>
        internal static PartTransferList GetList(int partID)
        {
            return Csla.DataPortal.Fetch<PartTransferList>(partID);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// The whole child save runs in one TransactionScope, so an exception from any child rolls
        /// back the rows already written in that save.
        /// </summary>
        [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            this.Child_Update();
        }

        private void DataPortal_Fetch(int criteria)
        {
            // List-changed events stay off while rows are added, so bound views are not told about
            // each row; they are turned back on after the reader is done.
            this.RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.PartTransferGet"))
                {

                    cmd.Parameters.Add(mgr.CreateParameter("@p_PartID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new PartTransfer(dr, true));
                        }
                    }
                }
            }

            this.RaiseListChangedEvents = true;
        }

        #endregion
    }

    #endregion
}
