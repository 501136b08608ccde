/*
 * Provides a read-only view of one repair group component action together with its group,
 * component and action descriptions, category and obsolete flags. It also holds a command that
 * returns only a slash-joined description. Static factories check CanGetObject, wrap their
 * arguments in one of three private criteria classes (or none), and call DataPortal.Fetch. The
 * data portal then dispatches to the DataPortal_Fetch overload whose parameter type matches. Every
 * fetch overload runs a faster stored procedure, loads the first returned row through the shared
 * Fetch method, and throws DataPortalException when no row comes back. Rows can also become
 * instances directly through the internal reader constructor.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class TLRepairGroupComponentActionInfo : ReadOnlyBase<TLRepairGroupComponentActionInfo>
    {
        #region [BusinessVariables/Constants]

        public static readonly PropertyInfo<int> RepairGroupComponentActionIDProperty =
            RegisterProperty<int>(typeof(TLRepairGroupComponentActionInfo), new PropertyInfo<int>("RepairGroupComponentActionID", "RepairGroupComponentAction ID"));
        /// <summary>
        /// Group and component IDs are loaded next to the combined group component ID, so a caller
        /// gets both levels from one row.
        /// </summary>
        public static readonly PropertyInfo<int> RepairGroupIDProperty =
            RegisterProperty<int>(typeof(TLRepairGroupComponentActionInfo), new PropertyInfo<int>("RepairGroupID", "Repair Group ID"));
        public static readonly PropertyInfo<int> RepairComponentIDProperty =
            RegisterProperty<int>(typeof(TLRepairGroupComponentActionInfo), new PropertyInfo<int>("RepairComponentID", "Repair Component ID"));
        public static readonly PropertyInfo<int> RepairGroupComponentIDProperty =
            RegisterProperty<int>(typeof(TLRepairGroupComponentActionInfo), new PropertyInfo<int>("RepairGroupComponentID", "Repair Group Component ID"));
        public static readonly PropertyInfo<int> RepairActionIDProperty =
            RegisterProperty<int>(typeof(TLRepairGroupComponentActionInfo), new PropertyInfo<int>("RepairActionID", "Repair Action ID"));
        public static readonly PropertyInfo<string> GroupDescProperty =
            RegisterProperty<string>(typeof(TLRepairGroupComponentActionInfo), new PropertyInfo<string>("GroupDesc", "Group Description"));
        public static readonly PropertyInfo<string> ComponentDescProperty =
            RegisterProperty<string>(typeof(TLRepairGroupComponentActionInfo), new PropertyInfo<string>("ComponentDesc", "Component Description"));
        public static readonly PropertyInfo<string> ActionDescProperty =
            RegisterProperty<string>(typeof(TLRepairGroupComponentActionInfo), new PropertyInfo<string>("ActionDesc", "Action Description"));
        public static readonly PropertyInfo<string> CategoryProperty =
            RegisterProperty<string>(typeof(TLRepairGroupComponentActionInfo), new PropertyInfo<string>("Category", "Category"));
        /// <summary>
        /// Internal rather than public, and its only setter is private, so only Fetch writes it.
        /// </summary>
        internal static readonly PropertyInfo<string> RepairTaskCodeProperty =
            RegisterProperty<string>(c => c.RepairTaskCode);
        public static readonly PropertyInfo<bool> IsObsoleteProperty =
           RegisterProperty<bool>(c => c.IsObsolete);
        public static readonly PropertyInfo<bool> GroupComponentIsObsoleteProperty =
        RegisterProperty<bool>(c => c.GroupComponentIsObsolete);
        public static readonly PropertyInfo<bool> IsActionObsoleteProperty =
        RegisterProperty<bool>(c => c.IsActionObsolete);
        #endregion

        #region CriteriaSection
        /// <summary>
        /// Carries either three IDs or three descriptions to the TLRepairGroupComponentActionGet
        /// fetch; fields a constructor does not set stay null or false but are still sent as
        /// parameters.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            #region [BusinessVariables/Constants]

            private readonly int? _repairGroupComponentID;
            private readonly int? _repairActionID;
            private readonly int? _repairGroupComponentActionID;
            private readonly string _groupDesc;
            private readonly string _componentDesc;
            private readonly string _actionDesc;
            private readonly bool _includeObsoleteRecords;
            #endregion

            public int? RepairGroupComponentID
            {
                get { return _repairGroupComponentID; }
            }

            public int? RepairActionID
            {
                get { return _repairActionID; }
            }
            public int? RepairGroupComponentActionID
            {
                get { return _repairGroupComponentActionID; }
            }
            public string GroupDesc
            {
                get { return _groupDesc; }
            }
            public string ComponentDesc
            {
                get { return _componentDesc; }
            }
            public string ActionDesc
            {
                get { return _actionDesc; }
            }

            public bool IncludeObsoleteRecords
            {
                get { return _includeObsoleteRecords; }
            }

            /// <summary>
            /// Description lookup: every ID stays null and IncludeObsoleteRecords stays false.
            /// </summary>
            public Criteria(string groupDesc, string componentDesc, string actionDesc)
            {
                _groupDesc = groupDesc;
                _componentDesc = componentDesc;
                _actionDesc = actionDesc;
            }

            public Criteria(int? repairGroupComponentID, int? repairActionID, int? repairGroupComponentActionID,
                bool includeObsoleteRecords)
            {
                _repairGroupComponentID = repairGroupComponentID;
                _repairActionID = repairActionID;
                _repairGroupComponentActionID = repairGroupComponentActionID;
                _includeObsoleteRecords = includeObsoleteRecords;
            }

            /// <summary>
            /// Same as the four-argument form with IncludeObsoleteRecords left false; the
            /// descriptions stay null.
            /// </summary>
            public Criteria(int? repairGroupComponentID, int? repairActionID, int? repairGroupComponentActionID)
            {
                _repairGroupComponentID = repairGroupComponentID;
                _repairActionID = repairActionID;
                _repairGroupComponentActionID = repairGroupComponentActionID;
            }
        }

        /// <summary>
        /// Criteria for the by-group-component-action procedure; the component and action IDs are
        /// required ints, while the row key may be null.
        /// </summary>
        [Serializable()]
        private class CriteriaRepairGroupComponent
        {
            #region [BusinessVariables/Constants]

            private readonly int _repairGroupComponentID;
            private readonly int _repairActionID;
            private readonly int? _repairGroupComponentActionID;

           #endregion

            public int RepairGroupComponentID
            {
                get { return _repairGroupComponentID; }
            }

            public int RepairActionID
            {
                get { return _repairActionID; }
            }
            public int? RepairGroupComponentActionID
            {
                get { return _repairGroupComponentActionID; }
            }

            public CriteriaRepairGroupComponent(int repairGroupComponentID, int repairActionID, int? repairGroupComponentActionID)
            {
                _repairGroupComponentID = repairGroupComponentID;
                _repairActionID = repairActionID;
                _repairGroupComponentActionID = repairGroupComponentActionID;
            }
        }
        /// <summary>
        /// Key-only lookup with an obsolete flag, sent to TLRepairGroupComponentActionGet with just
        /// these two parameters.
        /// </summary>
        [Serializable()]
        private class CriteriaRepairGroupComponentActionInfo
        {
            #region [BusinessVariables/Constants]

            private readonly int? _repairGroupComponentActionID;
            private readonly bool _includeObsoleteRecords;
            #endregion

            public int? RepairGroupComponentActionID
            {
                get { return _repairGroupComponentActionID; }
            }

            public bool IncludeObsoleteRecords
            {
                get { return _includeObsoleteRecords; }
            }

            public CriteriaRepairGroupComponentActionInfo(int? RepairGroupComponentActionID,
            bool IncludeObsoleteRecords)
            {
                _repairGroupComponentActionID = RepairGroupComponentActionID;
                _includeObsoleteRecords = IncludeObsoleteRecords;
            }
        }
        /// <summary>
        /// Data portal command that looks up one link by key and builds "group/component/action"
        /// text; unlike the fetch methods, it does not throw when the row is missing.
        /// </summary>
        [Serializable()]
        private class GetRepairGroupComponentActionDescCommand : CommandBase<GetRepairGroupComponentActionDescCommand>
        {
            public string RepairGroupComponentActionDesc
            {
                get { return _repairGroupComponentActionDesc; }
            }

            private readonly int _repairGroupComponentActionID;

            private string _repairGroupComponentActionDesc;

            public GetRepairGroupComponentActionDescCommand(int repairGroupComponentActionID)
            {
                // Starts empty, so a key that matches no row yields String.Empty rather than null.
                _repairGroupComponentActionDesc = String.Empty;
                _repairGroupComponentActionID = repairGroupComponentActionID;
            }

            protected override void DataPortal_Execute()
            {
                using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
                    using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentActionGet"))
                    {
                        // Only the key is passed; no obsolete flag or descriptions are sent.
                        cmd.Parameters.Add(mgr.CreateParameter("@p_RepairGroupComponentActionID", this._repairGroupComponentActionID));
                        using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                        {
                            if (rdr.Read())
                            {
                                // Uses only the first row; GroupDesc "Engine", ComponentDesc
                                // "Pump" and ActionDesc "Replace" give "Engine/Pump/Replace".
                                _repairGroupComponentActionDesc = String.Format("{0}/{1}/{2}",
                                rdr.GetString("GroupDesc"),
                                rdr.GetString("ComponentDesc"),
                                rdr.GetString("ActionDesc"));
                            }
                        }
                    }
            }
        }

        #endregion

        #region [Construction]

        /// <summary>
        /// Private, so callers must use the static factories or the internal reader constructor.
        /// </summary>
        private TLRepairGroupComponentActionInfo()
        {
            /* Require use of Factory methods */
        }

        #endregion

        #region [Factory Methods]

        /// <summary>
        /// Builds an instance straight from the reader's current row without the data portal; the
        /// caller must already have called Read, and the row must carry every column Fetch reads.
        /// </summary>
        internal TLRepairGroupComponentActionInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        /// <summary>
        /// Returns true unconditionally; each factory below calls it and throws SecurityException
        /// only when it returns false.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Lookup by any mix of IDs with IncludeObsoleteRecords false; the three description
        /// parameters reach the procedure as null.
        /// </summary>
        public static TLRepairGroupComponentActionInfo GetInfo(int? repairGroupComponentID, int? repairActionID, int? repairGroupComponentActionID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                    "TLRepairGroupComponentActionInfo"));

            // The argument's type is Criteria, so the data portal runs DataPortal_Fetch(Criteria).
            return DataPortal.Fetch<TLRepairGroupComponentActionInfo>(
                new Criteria(repairGroupComponentID, repairActionID, repairGroupComponentActionID));
        }

        /// <summary>
        /// Same ID lookup, but the caller chooses whether obsolete records may be returned.
        /// </summary>
        public static TLRepairGroupComponentActionInfo GetInfo(int? repairGroupComponentID, int? repairActionID, int? repairGroupComponentActionID,
        bool includeObsoleteRecords)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                    "TLRepairGroupComponentActionInfo"));

            return DataPortal.Fetch<TLRepairGroupComponentActionInfo>(
                new Criteria(repairGroupComponentID, repairActionID, repairGroupComponentActionID, includeObsoleteRecords));
        }

        /// <summary>
        /// Routes to DataPortal_Fetch(CriteriaRepairGroupComponent) and its own procedure; both
        /// component and action IDs are required.
        /// </summary>
        public static TLRepairGroupComponentActionInfo GetInfoByGroupComponentAction(int repairGroupComponentID, int repairActionID, int? repairGroupComponentActionID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                    "TLRepairGroupComponentActionInfo"));

            return DataPortal.Fetch<TLRepairGroupComponentActionInfo>(
                new CriteriaRepairGroupComponent(repairGroupComponentID, repairActionID, repairGroupComponentActionID));
        }

        /// <summary>
        /// Lookup by the three description texts, with every ID null and obsolete records excluded
        /// through the false flag.
        /// </summary>
        public static TLRepairGroupComponentActionInfo GetInfoByDesc(string groupDesc, string componentDesc, string actionDesc)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                    "TLRepairGroupComponentActionInfo"));

            return DataPortal.Fetch<TLRepairGroupComponentActionInfo>(
                new Criteria(groupDesc, componentDesc, actionDesc));
        }

        /// <summary>
        /// Fetches without criteria, which routes to the parameterless DataPortal_Fetch and its
        /// default-row procedure.
        /// </summary>
        public static TLRepairGroupComponentActionInfo GetDefaultInfo()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                    "TLRepairGroupComponentActionInfo"));

            return DataPortal.Fetch<TLRepairGroupComponentActionInfo>();
        }

        /// <summary>
        /// A plain int argument picks this overload over the nullable one. It always passes true
        /// for IncludeObsoleteRecords, so a link can be read by its key even when marked obsolete.
        /// </summary>
        public static TLRepairGroupComponentActionInfo GetInfo(int repairGroupComponentActionID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                    "TLRepairGroupComponentActionInfo"));

            return DataPortal.Fetch<TLRepairGroupComponentActionInfo>(
                (new CriteriaRepairGroupComponentActionInfo(repairGroupComponentActionID, true)));
        }
        #endregion

        #region [Data Access]

        /// <summary>
        /// Shared by every fetch path and by the reader constructor; it reads the current row only
        /// and never advances the reader.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(RepairGroupIDProperty, rdr.GetInt32("RepairGroupID"));
            LoadProperty(RepairComponentIDProperty, rdr.GetInt32("RepairComponentID"));
            LoadProperty(RepairGroupComponentIDProperty, rdr.GetInt32("RepairGroupComponentID"));
            LoadProperty(RepairActionIDProperty, rdr.GetInt32("RepairActionID"));
            LoadProperty(RepairGroupComponentActionIDProperty, rdr.GetInt32("RepairGroupComponentActionID"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(GroupComponentIsObsoleteProperty, rdr.GetBoolean("GroupComponentIsObsolete"));
            LoadProperty(IsActionObsoleteProperty, rdr.GetBoolean("IsActionObsolete"));
            LoadProperty(GroupDescProperty, rdr.GetString("GroupDesc"));
            LoadProperty(ComponentDescProperty, rdr.GetString("ComponentDesc"));
            LoadProperty(ActionDescProperty, rdr.GetString("ActionDesc"));
            LoadProperty(CategoryProperty, rdr.GetString("Category"));
      
            // Joins the Group, Component and Action columns with hyphens, which are separate from
            // the description columns above; "ENG", "PMP" and "RPL" give "ENG-PMP-RPL".
            RepairTaskCode = rdr.GetString("Group") + "-" + rdr.GetString("Component") + "-" + rdr.GetString("Action");

        }

        /// <summary>
        /// Sends all seven parameters whether or not the chosen Criteria constructor set them, so
        /// unset IDs or descriptions reach the procedure as null and the flag as false.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentActionGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairGroupComponentID", criteria.RepairGroupComponentID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairActionID", criteria.RepairActionID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairGroupComponentActionID", criteria.RepairGroupComponentActionID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_GroupDesc", criteria.GroupDesc));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ComponentDesc", criteria.ComponentDesc));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ActionDesc", criteria.ActionDesc));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IncludeObsoleteRecords", criteria.IncludeObsoleteRecords));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is used; an empty result becomes a
                        // DataPortalException rather than an object full of default values.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.TLRepairGroupComponentActionInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Same one-row pattern, using the procedure keyed by group component and action.
        /// </summary>
        private void DataPortal_Fetch(CriteriaRepairGroupComponent criteria)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentActionGetByGroupComponentAction"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairGroupComponentID", criteria.RepairGroupComponentID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairActionID", criteria.RepairActionID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairGroupComponentActionID", criteria.RepairGroupComponentActionID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.TLRepairGroupComponentActionInfoGet, this);
                    }
                }
            }
        }
        /// <summary>
        /// Criteria-free fetch used by GetDefaultInfo; the default procedure is called with no
        /// parameters.
        /// </summary>
        private void DataPortal_Fetch()
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentActionDefaultGet"))
                {
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.TLRepairGroupComponentActionInfoGet, this);
                    }
                }
            }
        }
        
        /// <summary>
        /// Reuses the Get procedure but supplies only the key and the obsolete flag; it throws like
        /// the other fetches when no row matches.
        /// </summary>
        private void DataPortal_Fetch(CriteriaRepairGroupComponentActionInfo criteria)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentActionGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairGroupComponentActionID", criteria.RepairGroupComponentActionID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IncludeObsoleteRecords", criteria.IncludeObsoleteRecords));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.TLRepairGroupComponentActionInfoGet, this);
                    }
                }
            }
        }
        
        /// <summary>
        /// Runs the description command through the data portal and returns its text, which is
        /// empty when the key matches no row.
        /// </summary>
        public static string GetRepairGroupComponentActionDesc(int repairGroupComponentActionID)
        {
            return DataPortal.Execute<GetRepairGroupComponentActionDescCommand>(new GetRepairGroupComponentActionDescCommand(repairGroupComponentActionID)).RepairGroupComponentActionDesc;
        }

        #endregion

        #region [GetMethods]

        public int RepairGroupComponentActionID
        {
            get { return GetProperty(RepairGroupComponentActionIDProperty); }
        }

        public int RepairGroupID
        {
            get { return GetProperty(RepairGroupIDProperty); }
        }
        public int RepairComponentID
        {
            get { return GetProperty(RepairComponentIDProperty); }
        }
        public int RepairGroupComponentID
        {
            get { return GetProperty(RepairGroupComponentIDProperty); }
        }
        public int RepairActionID
        {
            get { return GetProperty(RepairActionIDProperty); }
        }
        public string GroupDesc
        {
            get { return GetProperty(GroupDescProperty); }
        }
        public string ComponentDesc
        {
            get { return GetProperty(ComponentDescProperty); }
        }

        public string ActionDesc
        {
            get { return GetProperty(ActionDescProperty); }
        }

        public string Category
        {
            get { return GetProperty(CategoryProperty); }
        }
        public string RepairTaskCode
        {
            get { return GetProperty(RepairTaskCodeProperty); }
            // Writable only from inside the class; Fetch sets it once through LoadProperty.
            private set { LoadProperty(RepairTaskCodeProperty, value); }
        }
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }
        public bool GroupComponentIsObsolete
        {
            get { return GetProperty(GroupComponentIsObsoleteProperty); }
        }
        public bool IsActionObsolete
        {
            get { return GetProperty(IsActionObsoleteProperty); }
        }

        #endregion
    }
}
