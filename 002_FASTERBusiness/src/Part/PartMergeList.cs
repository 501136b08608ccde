/*
 * Loads the PartMerge rows for one part as an editable list of child objects, saves changed items
 * in one transaction, and starts a whole-part merge through a separate stored procedure.
 * GetPartMergeList sends the part ID to DataPortal_Fetch, which calls Inventory.PartMergeGet with
 * @p_PartID and adds one child PartMerge per row. MergePart wraps its four arguments in a
 * MergePartCommand and runs it through the data portal, where DataPortal_Execute calls
 * Inventory.PartsListMerge with the current user.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Part
{
    /// <summary>
    /// Represents a list of PartMerge objects.
    /// </summary>    
    [Serializable]
    public class PartMergeList : BusinessListBase<PartMergeList, PartMerge>
    {
        #region Constructors

        private PartMergeList()
        { /* require use of factory method */ }

        #endregion

        #region Factory Methods and Data Access

        /// <summary>
        /// Creates a list of PartMerge.
        /// </summary>
        public static PartMergeList GetPartMergeList(int partID)
        {
            return DataPortal.Fetch<PartMergeList>(partID);
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Saving the list goes through the base Child_Update, which reaches
            // PartMerge.Child_Update for changed children inside this transaction.
            Child_Update();
        }

        private void DataPortal_Fetch(int criteria)
        {
            // Notifications stay off while items load and are restored at the end; items are
            // created as children, so they are saved through this list.
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartMergeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            Add(new PartMerge(rdr, true));
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
        }

        #endregion

        #region Data Access portal methods

        /// <summary>
        /// Carries the merge arguments across the data portal in readonly fields; it is
        /// serializable so the portal can send it to wherever it executes.
        /// </summary>
        [Serializable]
        private class MergePartCommand : CommandBase<MergePartCommand>
        {
            private readonly int _sourcePartID;

            private readonly int _mergedIntoPartID;

            private readonly string _mergedIntoStoreroom;

            private readonly string _mergedIntoPartNumber;


            public MergePartCommand(int sourcePartID, int mergedIntoPartID, string mergedIntoStoreroom,
                string mergedIntoPartNumber)
            {
                _sourcePartID = sourcePartID;
                _mergedIntoPartID = mergedIntoPartID;
                _mergedIntoStoreroom = mergedIntoStoreroom;
                _mergedIntoPartNumber = mergedIntoPartNumber;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd =
                        ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartsListMerge"))
                    {
                        // The merge procedure gets a timeout of 120; the other commands in these
                        // classes leave the default.
                        cmd.CommandTimeout = 120;
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SourcePartID", _sourcePartID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MergedIntoPartID", _mergedIntoPartID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MergedIntoStoreroom", _mergedIntoStoreroom));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MergedIntoPartNumber", _mergedIntoPartNumber));
                        // The caller does not pass a user: the modifying user comes from
                        // Function.GetCurrentUserID, and the identity name goes in as
                        // @p_ContextInfo.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", Function.GetCurrentUserID()));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo",
                            Csla.ApplicationContext.User.Identity.Name));

                        cmd.ExecuteNonQuery(true);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the merge synchronously through the data portal, so a procedure error surfaces as
        /// an exception from DataPortal.Execute.
        /// </summary>
        public static void MergePart(int sourcePartID, int mergedIntoPartID, string mergedIntoStoreroom,
            string mergedIntoPartNumber)
        {
            DataPortal.Execute(new MergePartCommand(sourcePartID, mergedIntoPartID, mergedIntoStoreroom,
                mergedIntoPartNumber));
        }

        #endregion
    }
}
