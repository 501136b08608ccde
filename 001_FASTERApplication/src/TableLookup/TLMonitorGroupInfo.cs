/*
 * Read-only views of monitor group rows for display and selection lists. TLMonitorGroupInfo loads
 * one row by code and adds a combined description-plus-code label. TLMonitorGroupInfoList calls
 * the same Get procedure with no parameters and builds one TLMonitorGroupInfo per returned row. It
 * can keep only the rows whose obsolete flag matches the argument. While filling, the list lifts
 * its read-only state and silences change events, then restores both.
 */
using System;
using System.Text;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Immutable snapshot of one row. It has no save path, and all its values arrive through Fetch.
    /// </summary>
    [Serializable]
    public class TLMonitorGroupInfo : ReadOnlyBase<TLMonitorGroupInfo>
    {
        #region Business Methods

        private static readonly PropertyInfo<int> MonitorGroupIDProperty =
            RegisterProperty<int>(typeof(TLMonitorGroupInfo), new PropertyInfo<int>("MonitorGroupID", "Monitor Group ID"));
        private static readonly PropertyInfo<string> MonitorGroupProperty =
            RegisterProperty<string>(typeof(TLMonitorGroupInfo), new PropertyInfo<string>("MonitorGroup", "Monitor Group"));
        private static readonly PropertyInfo<string> MonitorGroupDescProperty =
            RegisterProperty<string>(typeof(TLMonitorGroupInfo), new PropertyInfo<string>("MonitorGroupDesc", "Monitor Group Description"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty<bool>(typeof(TLMonitorGroupInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// A derived display label, not a column. Fetch builds it from the description and code.
        /// </summary>
        private static readonly PropertyInfo<string> MonitorGroupDescExProperty =
            RegisterProperty<string>(typeof(TLMonitorGroupInfo), new PropertyInfo<string>("MonitorGroupDescEx", "Monitor Group Description Extended"));

        public int MonitorGroupID
        {
            get { return GetProperty(MonitorGroupIDProperty); }
        }

        public string MonitorGroup
        {
            get { return GetProperty(MonitorGroupProperty); }
        }

        public string MonitorGroupDesc
        {
            get { return GetProperty(MonitorGroupDescProperty); }
        }

        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        public string MonitorGroupDescEx
        {
            get { return GetProperty(MonitorGroupDescExProperty); }
        }

        #endregion

        #region Factory Methods

        private TLMonitorGroupInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Internal so that the list can build items from its open reader without a data portal
        /// call for each row.
        /// </summary>
        internal TLMonitorGroupInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The identity is the code, as in the editable TLMonitorGroup.
        /// </summary>
        protected override object GetIdValue()
        {
            return (ReadProperty(MonitorGroupProperty));
        }

        #endregion

        #region Permission Policies

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Fetches by code. DataPortal_Fetch throws the TLMonitorGroupInfoGet error when no row
        /// matches.
        /// </summary>
        public static TLMonitorGroupInfo GetInfo(string monitorGroup)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLMonitorGroupInfo"));

            return DataPortal.Fetch<TLMonitorGroupInfo>(monitorGroup);
        }

        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLMonitorGroupGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MonitorGroup", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLMonitorGroupInfoGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(MonitorGroupIDProperty, dr.GetInt32("MonitorGroupID"));
            LoadProperty(MonitorGroupProperty, dr.GetString("MonitorGroup"));
            LoadProperty(MonitorGroupDescProperty, dr.GetString("MonitorGroupDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));

            // Built after the description and code are loaded. For example, the description "Night
            // shift" and the code "NS" give "Night shift [NS]".
            LoadProperty(MonitorGroupDescExProperty, string.Format("{0} [{1}]", ReadProperty(MonitorGroupDescProperty), ReadProperty(MonitorGroupProperty)));
        }

        #endregion
    }

    [Serializable]
    public class TLMonitorGroupInfoList : ReadOnlyListBase<TLMonitorGroupInfoList, TLMonitorGroupInfo>
    {
        #region Factory Methods

        private TLMonitorGroupInfoList()
        { /* require use of factory methods */ }

        #endregion

        #region Permission Policies

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Without an argument, the data portal calls the parameterless DataPortal_Fetch and every
        /// returned row is kept.
        /// </summary>
        public static TLMonitorGroupInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLMonitorGroupInfoList"));

            return DataPortal.Fetch<TLMonitorGroupInfoList>();
        }

        /// <summary>
        /// The bool argument selects DataPortal_Fetch(bool), which keeps only rows whose IsObsolete
        /// equals it.
        /// </summary>
        public static TLMonitorGroupInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLMonitorGroupInfoList"));

            return DataPortal.Fetch<TLMonitorGroupInfoList>(isObsolete);
        }

        /// <summary>
        /// The procedure is called with no parameters, and each row it returns is added as one
        /// item.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Add is not allowed on a read-only list, so the flag is lifted while filling and
            // change events are suppressed. Both are restored after the reader closes.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLMonitorGroupGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TLMonitorGroupInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Runs the same unparameterized query and filters in memory. For example,
        /// GetInfoList(false) keeps only the rows whose IsObsolete is false.
        /// </summary>
        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLMonitorGroupGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                                Add(new TLMonitorGroupInfo(dr));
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
