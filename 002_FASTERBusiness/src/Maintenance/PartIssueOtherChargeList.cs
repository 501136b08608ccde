/*
 * Holds the other charges of one parts issue as child PartIssueOtherCharge items, loads them with
 * a single query and saves them together. Saving the list hands each removed, new or changed item
 * to its Child_DeleteSelf, Child_Insert or Child_Update method inside one transaction scope.
 */
using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class PartIssueOtherChargeList : Csla.BusinessListBase<PartIssueOtherChargeList, PartIssueOtherCharge>
    {
        #region Factory Methods

        /// <summary>
        /// Internal factory. DataPortal_Create adds nothing, so the list starts empty.
        /// </summary>
        internal static PartIssueOtherChargeList NewPartIssueOtherChargeList()
        {
            return DataPortal.Create<PartIssueOtherChargeList>();
        }

        public static PartIssueOtherChargeList GetPartIssueOtherChargeList(int partIssueID)
        {
            return DataPortal.Fetch<PartIssueOtherChargeList>(partIssueID);
        }
        #endregion

        #region Constructor/Destructor
        private PartIssueOtherChargeList()
        { /* require use of factory method */ }
        #endregion

        #region Client-side code

        #region Create
        [RunLocal]
        protected override void DataPortal_Create()
        {
        }
        #endregion
        #region Update
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // The base Child_Update processes the deleted items before the current ones, so
            // deletions reach the database before inserts and updates.
            Child_Update();
        }
        #endregion

        #region Fetch
        private void DataPortal_Fetch(int partIssueID)
        {
            // Suppresses a ListChanged event for each row added; events are turned back on after
            // the reader is closed.
            this.RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartIssueOtherChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartIssueID", partIssueID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            // The two-argument constructor marks each item as old and as a child,
                            // so it is not inserted again on save and is saved through this list.
                            this.Add(new PartIssueOtherCharge(rdr, true));
                        }
                    }
                }
            }

            this.RaiseListChangedEvents = true;
        }
        #endregion

        #endregion
    }
}
