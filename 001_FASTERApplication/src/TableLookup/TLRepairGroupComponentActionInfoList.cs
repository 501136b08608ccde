/*
 * Loads read-only lists of repair group, component and action rows through the CSLA data portal.
 * Each public factory wraps its arguments in a criteria value, and the type of that value picks
 * the matching private DataPortal_Fetch overload. No argument and a plain string both reach the
 * general get procedure, and the Criteria class adds group, description, group component ID and
 * obsolete filters to it. RepairGroupComponentActionCriteria goes to the by-ID procedure, and
 * IsComponentActionObosleteCriteria filters by a group component ID. Every fetch unlocks the list,
 * adds one item per reader row, then locks it again and turns change events back on.
 */
using System;
using System.Data;
using System.Security;

using Csla;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Summary description for TLRepairGroupComponentActionInfoList
    /// </summary>
    [Serializable]
    public class TLRepairGroupComponentActionInfoList :
        ReadOnlyListBase<TLRepairGroupComponentActionInfoList, TLRepairGroupComponentActionInfo>
    {
        /// <summary>
        /// Serializable so the data portal can carry it across to the fetch; its four values become
        /// the parameters of the general get procedure.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly string _group;
            private readonly string _groupDesc;
            private readonly int? _repairGroupComponentID;
            private readonly bool _isObsolete;

            public string Group
            {
                get { return _group; }
            }

            public string GroupDesc
            {
                get { return _groupDesc; }
            }

            public int? RepairGroupComponentID
            {
                get { return _repairGroupComponentID; }
            }

            public bool IsObsolete
            {
                get { return _isObsolete; }
            }

            public Criteria(string group, string groupDesc, int? repairGroupComponentID, bool isObsolete)
            {
                _group = group;
                _groupDesc = groupDesc;
                _repairGroupComponentID = repairGroupComponentID;
                _isObsolete = isObsolete;
            }
        }

        /// <summary>
        /// Criteria for the by-ID procedure, where an ID of zero or null means that filter is left
        /// out of the call.
        /// </summary>
        [Serializable]
        private class RepairGroupComponentActionCriteria
        {
            /// <summary>
            /// These zero initializers are replaced by the constructor in every case, and zero is
            /// the value the fetch treats as unset.
            /// </summary>
            private readonly int? _repairActionID = 0;
            private readonly int? _repairComponentID = 0;
            private readonly int? _repairGroupID = 0;

            /// <summary>
            /// Repair action ID
            /// </summary>
            public int? RepairActionID
            {
                get { return _repairActionID; }
            }

            /// <summary>
            /// Repair component ID
            /// </summary>
            public int? RepairComponentID
            {
                get { return _repairComponentID; }
            }

            /// <summary>
            /// Repair group ID
            /// </summary>
            public int? RepairGroupID
            {
                get { return _repairGroupID; }
            }

            /// <summary>
            /// Action criteria for criteria class
            /// </summary>
            /// <param name="repairActionID"></param>
            /// <param name="repairComponentID"></param>
            /// <param name="repairGroupID"></param>
            public RepairGroupComponentActionCriteria(int? repairActionID = 0, int? repairComponentID = 0, int repairGroupID = 0)
            {
                // The parameter defaults let callers give only the leading IDs; for example,
                // GetInfoListComponent(7) builds (0, 7, 0), so only the component filter is
                // active.
                _repairActionID = repairActionID;
                _repairComponentID = repairComponentID;
                _repairGroupID = repairGroupID;
            }
        }

        /// <summary>
        /// Carries a group component ID for the general get procedure.
        /// </summary>
        [Serializable]
        private class IsComponentActionObosleteCriteria
        {
            private readonly bool _isGroupComponentActionObsolete;
            private readonly int _repairGroupComponentID;

            public bool IsGroupComponentActionObsolete
            {
                get { return _isGroupComponentActionObsolete; }
            }

            public int RepairGroupComponentID
            {
                get { return _repairGroupComponentID; }
            }

            public IsComponentActionObosleteCriteria(int repairGroupComponentID, bool isGroupComponentActionObsolete)
            {
                _repairGroupComponentID = repairGroupComponentID;
                _isGroupComponentActionObsolete = isGroupComponentActionObsolete;
            }
        }

        /// <summary>
        /// Private so that instances come only from the data portal, through the factory methods.
        /// </summary>
        private TLRepairGroupComponentActionInfoList()
        {
        }

        /// <summary>
        /// Returns true unconditionally, so the view checks in the factory methods pass for every
        /// caller.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static TLRepairGroupComponentActionInfoList GetInfoList()
        {
            if (CanGetObject() == false)
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                    "TLRepairGroupComponentActionInfoList"));

            // With no criteria, the portal calls the parameterless DataPortal_Fetch, which adds
            // every row the procedure returns.
            return DataPortal.Fetch<TLRepairGroupComponentActionInfoList>();
        }

        public static TLRepairGroupComponentActionInfoList GetInfoList(string componentDesc)
        {
            if (CanGetObject() == false)
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                    "TLRepairGroupComponentActionInfoList"));

            // A string argument routes to the string overload, which sends the string as
            // @p_ComponentDesc.
            return DataPortal.Fetch<TLRepairGroupComponentActionInfoList>(componentDesc);
        }

        public static TLRepairGroupComponentActionInfoList GetInfoList(string group, string groupDesc,
            int? repairGroupComponentID, bool isObsolete)
        {
            if (CanGetObject() == false)
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                    "TLRepairGroupComponentActionInfoList"));

            // A Criteria instance routes to the overload that sends group, description, group
            // component ID and the obsolete flag together.
            return
                DataPortal.Fetch<TLRepairGroupComponentActionInfoList>(new Criteria(group, groupDesc,
                    repairGroupComponentID, isObsolete));
        }

        /// <summary>
        /// Get signle by Action ID
        /// </summary>
        /// <param name="actionID"></param>
        public static TLRepairGroupComponentActionInfoList GetInfoListAction(int actionID)
        {
            // Only the action ID is filled here, so only @p_RepairActionID is sent; an actionID of
            // zero or less sends no filter at all.
            return
                DataPortal.Fetch<TLRepairGroupComponentActionInfoList>(
                    new RepairGroupComponentActionCriteria(actionID));
        }

        /// <summary>
        /// Get signle by Component ID
        /// </summary>
        /// <param name="componentID"></param>
        public static TLRepairGroupComponentActionInfoList GetInfoListComponent(int componentID)
        {
            // The zero action ID and zero group ID are skipped by the fetch, leaving
            // @p_RepairComponentID as the only parameter.
            return DataPortal.Fetch<TLRepairGroupComponentActionInfoList>(new RepairGroupComponentActionCriteria(0, componentID));
        }

        /// <summary>
        /// Get signle by group ID
        /// </summary>
        /// <param name="groupID"></param>
        public static TLRepairGroupComponentActionInfoList GetInfoListGroup(int groupID)
        {
            // Only @p_RepairGroupID reaches the procedure, because the two leading zeros are
            // dropped by the fetch.
            return DataPortal.Fetch<TLRepairGroupComponentActionInfoList>(new RepairGroupComponentActionCriteria(0, 0, groupID));
        }

        /// <summary>
        /// Get non-obsolete actions by repair group component ID
        /// </summary>
        public static TLRepairGroupComponentActionInfoList GetNonObsoleteComponentActionInfoList(int repairActionID, bool isObsolete)
        {
            if (CanGetObject() == false)
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                    "TLRepairGroupComponentActionInfoList"));

            // The first argument becomes the criteria's group component ID, and the call routes to
            // the IsComponentActionObosleteCriteria overload.
            return DataPortal.Fetch<TLRepairGroupComponentActionInfoList>(new IsComponentActionObosleteCriteria(repairActionID, false));
        }

        /// <summary>
        /// DataPortal_Fetch
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Change events are off during the bulk load so that bound views are not notified once
            // per row, and IsReadOnly is lifted because Add is refused on a read-only list.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            TLRepairGroupComponentActionInfo info = null;

            // The using blocks dispose the reader, the command and the connection manager in
            // reverse order, even when a read throws.
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentActionGet"))
                {
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each info object reads its columns from the current row in its
                            // constructor, so it must be built before the next Read moves the
                            // reader on.
                            info = new TLRepairGroupComponentActionInfo(dr);
                            Add(info);
                            info = null;
                        }
                    }
                }
            }

            // The list is locked before events resume, so listeners only ever see the finished,
            // read-only list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// DataPortal_Fetch
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(string criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentActionGet"))
                {
                    // The same procedure as the parameterless fetch, narrowed by a component
                    // description.
                    command.Parameters.Add(cm.CreateParameter("@p_ComponentDesc", criteria));
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TLRepairGroupComponentActionInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// DataPortal_Fetch
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentActionGet"))
                {
                    // All four criteria values are always sent, and IsObsolete goes in under the
                    // name @p_IncludeObsoleteRecords.
                    command.Parameters.Add(cm.CreateParameter("@p_GroupDesc", criteria.GroupDesc));
                    command.Parameters.Add(cm.CreateParameter("@p_Group", criteria.Group));
                    command.Parameters.Add(cm.CreateParameter("@p_RepairGroupComponentID", criteria.RepairGroupComponentID));
                    command.Parameters.Add(cm.CreateParameter("@p_IncludeObsoleteRecords", criteria.IsObsolete));
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TLRepairGroupComponentActionInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// DataPortal_Fetch
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(RepairGroupComponentActionCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // A different procedure from the other overloads, and each ID parameter is added
                // only when its filter is active.
                using (var command = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentActionGetByID"))
                {
                    // A null int? compares false against zero, so a null ID and a non-positive ID
                    // both leave their parameter off. For example, criteria (0, 0, 12) sends only
                    // @p_RepairGroupID = 12.
                    if (criteria.RepairActionID > 0)
                    {
                        command.Parameters.Add(cm.CreateParameter("@p_RepairActionID", criteria.RepairActionID));
                    }

                    if (criteria.RepairComponentID > 0)
                    {
                        command.Parameters.Add(cm.CreateParameter("@p_RepairComponentID", criteria.RepairComponentID));
                    }

                    if (criteria.RepairGroupID > 0)
                    {
                        command.Parameters.Add(cm.CreateParameter("@p_RepairGroupID", criteria.RepairGroupID));
                    }
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TLRepairGroupComponentActionInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// DataPortal_Fetch
        /// </summary>
        /// <param name="isComponentActionObosleteCriteria"></param>
        private void DataPortal_Fetch(IsComponentActionObosleteCriteria isComponentActionObosleteCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentActionGet"))
                {
                    // Sends the criteria's group component ID, with @p_IsObsolete fixed at false.
                    command.Parameters.Add(cm.CreateParameter("@p_RepairGroupComponentID", isComponentActionObosleteCriteria.RepairGroupComponentID));
                    command.Parameters.Add(cm.CreateParameter("@p_IsObsolete", false));
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TLRepairGroupComponentActionInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
    }
}
