/*
 * Loads the other charges of one part issue from Maint.PartIssueOtherChargeGet as read-only
 * PartIssueOtherChargeInfo children, in one of two shapes. GetInfoList passes a bare int, so the
 * data portal runs the int fetch and the list holds one entry per returned row.
 * GetAvgPartIssueOtherChargeInfoList wraps the same id in the private Criteria type, which routes
 * to the second fetch. That fetch folds rows sharing an OtherChargeTypeID into one entry with
 * summed quantity and quantity-weighted unit and tax costs.
 */
using System;
using System.Data;
using System.Security;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// PartIssueOtherChargeInfoList (read only list).<br/>
    /// This is used as a child object not to be created to be used as main object.<br/>
    /// </summary>
    [Serializable]
    public class PartIssueOtherChargeInfoList : ReadOnlyListBase<PartIssueOtherChargeInfoList, PartIssueOtherChargeInfo>
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        private PartIssueOtherChargeInfoList()
        { }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Checks if the current user can run a fetch.
        /// </summary>
        /// <returns>true if user has permission, false otherwise</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns a rebuilt object graph.
        /// </summary>
        public static PartIssueOtherChargeInfoList GetInfoList(int partIssueID)
        {
            // As shown CanGetObject returns true, so this SecurityException branch is never taken.
            if (!CanGetObject())
            {
                string ex = string.Format(ExceptionResources.ObjectViewNotAllowed, "PartIssueOtherChargeInfoList");
                throw new System.Security.SecurityException(ex);
            }

            return DataPortal.Fetch<PartIssueOtherChargeInfoList>(partIssueID);
        }

        /// <summary>
        /// Uses the same stored procedure and partIssueID as GetInfoList; only the criteria type
        /// differs, and that type alone decides that duplicate charge types get merged.
        /// </summary>
        public static PartIssueOtherChargeInfoList GetAvgPartIssueOtherChargeInfoList(int partIssueID)
        {
            if (!CanGetObject())
            {
                string ex = string.Format(ExceptionResources.ObjectViewNotAllowed, "PartIssueOtherChargeInfoList");
                throw new System.Security.SecurityException(ex);
            }

            return DataPortal.Fetch<PartIssueOtherChargeInfoList>(new Criteria(partIssueID));
        }
        #endregion

        #region Server-Side Code

        /// <summary>
        /// The int fetch runs inside a TransactionScope with the shared timeout constant; the
        /// merging fetch below has no such attribute.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
        private void DataPortal_Fetch(int criteria)
        {
            // Add is only allowed while the read-only lock is lifted, and list events stay off
            // during loading; both are restored at the end so callers receive a locked list.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartIssueOtherChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartIssueID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new PartIssueOtherChargeInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartIssueOtherChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartIssueID", criteria.PartIssueID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            PartIssueOtherChargeInfo partIssueOtherChargeInfo = new PartIssueOtherChargeInfo(dr);
                            if (Items.Count == 0)
                            {
                                Add(partIssueOtherChargeInfo);
                            }
                            else
                            {
                                // Looks for an existing entry with the same OtherChargeTypeID;
                                // every earlier duplicate was already merged, so each type is in
                                // the list at most once.
                                bool isFound = false;
                                foreach (PartIssueOtherChargeInfo row in this)
                                {
                                    if (partIssueOtherChargeInfo.OtherChargeTypeID == row.OtherChargeTypeID)
                                    {
                                        // The merged entry is appended and the old one removed, so
                                        // a merged type moves to the back of the list. Example:
                                        // existing UnitCost 10, Qty 2 and new row UnitCost 16, Qty
                                        // 1 give UnitCost (16×1 + 10×2) / 3 = 12 and Qty 3; if
                                        // both quantities are 0 the division throws.
                                        Add(new PartIssueOtherChargeInfo(partIssueOtherChargeInfo, row));
                                        Remove(row);
                                        isFound = true;
                                        // The list changed inside the foreach, so the loop has to
                                        // stop here rather than let the enumerator move on.
                                        break;
                                    }
                                }
                                if (!isFound)
                                {
                                    Add(partIssueOtherChargeInfo);
                                }
                            }
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        /// <summary>
        /// The data portal tells the merging fetch from the plain int fetch by this argument type.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _partIssueID;

            public Criteria(int partIssueID)
            {
                _partIssueID = partIssueID;
            }

            public int PartIssueID
            {
                get { return _partIssueID; }
            }
        }
        #endregion
    }
}
