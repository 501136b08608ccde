/*
 * Loads and saves a CSLA editable list of ReturnCore children through the data portal. Both fetch
 * paths call the Inventory.ReturnCoreGet stored procedure: one passes an int part ID, the other a
 * PartIssueCriteria carrying a part-issue ID and an include-all flag. The type of criteria handed
 * to DataPortal.Fetch decides which private DataPortal_Fetch overload runs. Each row read becomes
 * a ReturnCore added while list-change events are muted, and saving runs Child_Update inside a
 * transaction scope.
 */
using System;
using System.Data.SqlClient;
using Csla;
using FASTER.Application.Common;
using FASTER.BusinessInfo;

namespace FASTER.Business.Part
{
    [Serializable]
    public class ReturnCoreList : BusinessListBase<ReturnCoreList, ReturnCore>
    {
        #region Constructor

        /// <summary>
        /// Private so that instances come only from the factory methods and the data portal.
        /// </summary>
        private ReturnCoreList()
        { /* require use of factory methods */
        }

        #endregion

        #region Factory Methods

        public static bool CanAddObject()
        {
            // Always true, so NewReturnCoreList as written never reaches its SecurityException.
            return true;
        }

        public static ReturnCoreList GetReturnCoreList(int partID)
        {
            return DataPortal.Fetch<ReturnCoreList>(partID);
        }
        /// <summary>
        /// Passes includeAll as false; the overload below lets the caller choose it.
        /// </summary>
        public static ReturnCoreList GetPartIssueReturnCoreList(int partIssueID)
        {
            return DataPortal.Fetch<ReturnCoreList>(new PartIssueCriteria(partIssueID, false));
        }
        public static ReturnCoreList GetPartIssueReturnCoreList(int partIssueID, bool includeAll)
        {
            return DataPortal.Fetch<ReturnCoreList>(new PartIssueCriteria(partIssueID, includeAll));
        }
        public ReturnCoreList Save()
        {
            // Callers should keep the returned list, because the data portal may hand back a
            // different instance than the one saved.
            return base.Save();
        }
        public static ReturnCoreList NewReturnCoreList()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectAddNotAllowed, "ReturnCoreList"));
            return DataPortal.Create<ReturnCoreList>();
        }
        #endregion

        #region Data Access

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Child_Update writes the children through the list, so all of their database work
            // shares this one TransactionScope and is rolled back if an exception escapes.
            Child_Update();
        }

        /// <summary>
        /// Chosen by DataPortal.Fetch when the criteria is an int, as passed by GetReturnCoreList.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // Muted so that loading many rows does not raise one list-changed notification per
            // Add; it is turned back on after the reader and connection are disposed.
            RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.ReturnCoreGet")
                )
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new ReturnCore(dr));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }
        private void DataPortal_Fetch(PartIssueCriteria partIssueCriteria)
        {
            RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.ReturnCoreGet")
                )
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartIssueID", partIssueCriteria.PartIssueID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IncludeAll", partIssueCriteria.IncludeAll));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Uses the two-argument ReturnCore constructor, unlike the part-ID
                            // fetch above.
                            Add(new ReturnCore(dr, true));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }

        #endregion

        #region explicit criteria classes



        /// <summary>
        /// Serializable so it can cross the data portal; its type, not its values, routes the fetch
        /// to the overload above.
        /// </summary>
        [Serializable]
        private class PartIssueCriteria
        {
            private readonly int _partIssueID;
            public int PartIssueID
            {
                get { return _partIssueID; }
            }
            private bool _includeAll;
            public bool IncludeAll
            {
                get { return _includeAll; }
                set { _includeAll = value; }
            }
            public PartIssueCriteria(int partIssueID, bool includeAll)
            {
                _partIssueID = partIssueID;
                _includeAll = includeAll;
            }
        }

        #endregion
    }
}
