/*
 * Loads read-only collections of TLRepairComponentInfo items. Each public factory passes a
 * criteria value whose type selects one private DataPortal_Fetch overload: none for all rows, bool
 * for the obsolete filter, int for a repair group, and the two nested criteria classes for a text
 * search or a filtered repair-group query. Each fetch calls faster.TLRepairComponentGet or
 * faster.TLRepairComponentGetByRepairGroup and turns the rows, in reader order, into items through
 * the item's reader constructor. The list accepts Add only while it loads. The nested criteria
 * classes are serializable so they can cross the data portal.
 */
using System;
using FASTER.Application.Common;
using Csla;
using System.Security;

namespace FASTER.Application.TableLookup
{
	[Serializable()]
	public class TLRepairComponentInfoList : ReadOnlyListBase<TLRepairComponentInfoList, TLRepairComponentInfo>
	{
        [Serializable]
        public class RepairComponentSearchCriteria
        {
            private readonly string _component;
            private readonly string _componentDesc;
            private readonly bool _isExactMatch;
            private readonly bool _orderByComponentDesc;

            public string Component { get { return _component; } }
            public string ComponentDesc { get { return _componentDesc; } }
            public bool IsExactMatch { get { return _isExactMatch; } }
            public bool OrderByComponentDesc { get { return _orderByComponentDesc; } }

            public RepairComponentSearchCriteria(string component, string componentDesc, bool isExactMatch, bool orderByComponentDesc)
            {
                _component = component;
                _componentDesc = componentDesc;
                _isExactMatch = isExactMatch;
                _orderByComponentDesc = orderByComponentDesc;
            }
        }

        /// <summary>
        /// Carries a repair group ID and two obsolete filters for the three-argument
        /// GetInfoListByRepairGroup. Its type is what routes the fetch to the
        /// RepairComponentCriteria overload rather than the int one.
        /// </summary>
        [Serializable]
        public class RepairComponentCriteria
        {
            private readonly int _repairGroupID;
            private readonly bool _isObsolete;
            private bool _repairGroupComponentIsObsolete;


            public int RepairGroupID { get { return _repairGroupID; } }
            public bool IsObsolete { get { return _isObsolete; } }
            public bool RepairGroupComponentIsObsolete { get { return _repairGroupComponentIsObsolete; } }

            public RepairComponentCriteria(int repairGroupID, bool isObsolete, bool repairGroupComponentIsObsolete)
            {
                _repairGroupID = repairGroupID;
                _isObsolete = isObsolete;
                _repairGroupComponentIsObsolete = repairGroupComponentIsObsolete;
            }
        }

        /// <summary>
        /// Private, so lists are created only through the factories and the data portal.
        /// </summary>
        private TLRepairComponentInfoList()
		{}
        
        /// <summary>
        /// Returns true, so each factory's SecurityException branch is not reached as the code
        /// stands.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Passes no criteria, so the parameterless DataPortal_Fetch runs and the procedure gets no
        /// parameters.
        /// </summary>
        public static TLRepairComponentInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairComponentInfoList"));

            return DataPortal.Fetch<TLRepairComponentInfoList>();
        }

        public static TLRepairComponentInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairComponentInfoList"));

            return DataPortal.Fetch<TLRepairComponentInfoList>(isObsolete);
        }

        /// <summary>
        /// The int is passed bare so the int overload runs. It sends only the group ID, without the
        /// two obsolete filters that the three-argument overload adds.
        /// </summary>
        public static TLRepairComponentInfoList GetInfoListByRepairGroup(int repairGroupID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairComponentInfoList"));
            
            return DataPortal.Fetch<TLRepairComponentInfoList>(repairGroupID);
        }

        public static TLRepairComponentInfoList GetInfoList(RepairComponentSearchCriteria criteria)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairGroupInfoList"));
            
            return DataPortal.Fetch<TLRepairComponentInfoList>(criteria);
        }

        public static TLRepairComponentInfoList GetInfoListByRepairGroup(int repairGroupID, bool isObsolete, bool repairGroupComponentIsObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairComponentInfoList"));

            return DataPortal.Fetch<TLRepairComponentInfoList>(new RepairComponentCriteria(repairGroupID, isObsolete, repairGroupComponentIsObsolete));
        }

        /// <summary>
        /// Turns off change notifications and lifts the read-only lock so Add works while rows
        /// load, then restores both. An empty result gives an empty, read-only list.
        /// </summary>
        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairComponentGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each row becomes one item in reader order. The item constructor
                            // reads the current row and does not advance the reader.
                            Add(new TLRepairComponentInfo(dr));
                        }
                    }
                }
            }

            // Restored after loading, so callers get a list that rejects Add and raises change
            // events again.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(bool criteria) //criteria is isObsolete
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairComponentGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_IsObsolete", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TLRepairComponentInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(int criteria) //criteria is RepairGroupID
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairComponentGetByRepairGroup"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairGroupID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TLRepairComponentInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Sends all four search fields on every call; which rows match and their order are left to
        /// the procedure.
        /// </summary>
        private void DataPortal_Fetch(RepairComponentSearchCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairComponentGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_Component", criteria.Component));
                    cmd.Parameters.Add(cm.CreateParameter("@p_ComponentDesc", criteria.ComponentDesc));
                    cmd.Parameters.Add(cm.CreateParameter("@p_IsExactMatch", criteria.IsExactMatch));
                    cmd.Parameters.Add(cm.CreateParameter("@p_OrderByComponentDesc", criteria.OrderByComponentDesc));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TLRepairComponentInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Same procedure as the int overload with both obsolete filters added; for example,
        /// GetInfoListByRepairGroup(5, false, false) sends group 5 and false for each filter.
        /// </summary>
        private void DataPortal_Fetch(RepairComponentCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairComponentGetByRepairGroup"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairGroupID", criteria.RepairGroupID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_IsObsolete", criteria.IsObsolete));
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairGroupComponenteIsObsolete", criteria.RepairGroupComponentIsObsolete));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TLRepairComponentInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

    }
}
