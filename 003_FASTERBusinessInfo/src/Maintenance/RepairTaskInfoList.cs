/*
 * Loads read-only lists of repair tasks from the Maint.RepairTaskGet stored procedure, looked up
 * by repair or by repair relation. Each public factory hands a differently typed criteria value to
 * the CSLA data portal, which picks the DataPortal_Fetch overload whose parameter type matches.
 * Every overload gets a manager from ZennotiaConnectionManager.GetMultiTennantManager, sets its
 * own parameters, and turns each returned row into a RepairTaskInfo through that type's reader
 * constructor. The list is writable and silent only while rows are added, and an empty result set
 * gives an empty list rather than an error.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable]
    public class RepairTaskInfoList : ReadOnlyListBase<RepairTaskInfoList, RepairTaskInfo>
    {
        #region Constructor

        private RepairTaskInfoList()
        { /* require use of factory method */
        }

        #endregion

        #region Factory Methods

        public static RepairTaskInfoList GetInfoListByRepairID(int repairID)
        {
            return DataPortal.Fetch<RepairTaskInfoList>(new RepairCriteria(repairID));
        }

        public static RepairTaskInfoList GetInfoListByRepairIDForAllRepairStatus(int repairID)
        {
            return DataPortal.Fetch<RepairTaskInfoList>(repairID);
        }

        public static RepairTaskInfoList GetInfoListByRepairRelationID(int repairRelationID)
        {
            return DataPortal.Fetch<RepairTaskInfoList>(new RepairRelationCriteria(repairRelationID));
        }

        /// <summary>
        /// Both criteria classes carry a single int, but their distinct types let the data portal
        /// reach separate fetch overloads for the repair and relation queries.
        /// </summary>
        [Serializable]
        private class RepairCriteria
        {
            private readonly int _repairID;

            public int RepairID
            {
                get { return _repairID; }
            }

            public RepairCriteria(int repairID)
            {
                _repairID = repairID;
            }
        }

        [Serializable]
        private class RepairRelationCriteria
        {
            private readonly int _repairRelationID;

            public int RepairRelationID
            {
                get { return _repairRelationID; }
            }

            public RepairRelationCriteria(int repairRelationID)
            {
                _repairRelationID = repairRelationID;
            }
        }

        /// <summary>
        /// Same procedure and repair parameter as the RepairCriteria fetch, with the extra flag set
        /// to true.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // Notification is muted and the read-only lock lifted so Add can run; both are set
            // back only after the reader has been read to the end.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ccm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var ctm = ccm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairTaskGet"))
                {
                    ctm.Parameters.Add(ccm.CreateParameter("@p_RepairID", criteria));
                    ctm.Parameters.Add(ccm.CreateParameter("@p_GetAllRepairTask", true));
                    using (var dr = new NullableDataReader(ctm.ExecuteReader(true)))
                    {
                        // Rows are added in the order the procedure returns them; zero rows leaves
                        // the list empty.
                        while (dr.Read())
                        {
                            Add(new RepairTaskInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(RepairCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ccm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var ctm = ccm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairTaskGet"))
                {
                    ctm.Parameters.Add(ccm.CreateParameter("@p_RepairID", criteria.RepairID));
                    using (var dr = new NullableDataReader(ctm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new RepairTaskInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(RepairRelationCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ccm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var ctm = ccm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairTaskGet"))
                {
                    // Only the relation parameter is sent here; @p_RepairID is not added.
                    ctm.Parameters.Add(ccm.CreateParameter("@p_RepairRelationID", criteria.RepairRelationID));
                    using (var dr = new NullableDataReader(ctm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new RepairTaskInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
