/*
 * Loads read-only lists of labor rows for a maintenance document, optionally narrowed by a repair,
 * and separately computes per-repair labor hour totals. Both GetInfoList overloads go through the
 * CSLA data portal, which picks the DataPortal_Fetch overload that matches the criteria type. A
 * plain int reaches the document-only fetch, and a Criteria object reaches the document-and-repair
 * fetch. Each fetch runs the same stored procedure and turns every returned row into a LaborInfo
 * built from the reader. GetTotalLaborHours wraps a private command object whose Hours list is
 * filled on the server side of the portal and read back from the returned instance.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable]
    public class LaborInfoList : ReadOnlyListBase<LaborInfoList, LaborInfo>
    {
        #region Authorization Rules

        /// <summary>
        /// Returns true in every case, so the guard in both factory methods lets every call through
        /// to the data portal.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion
        #region Factory Methods

        private LaborInfoList()
        {
            /* Private Constructor */
        }
        public static LaborInfoList GetInfoList(int documentID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "LaborInfoList"));

            return DataPortal.Fetch<LaborInfoList>(documentID);
        }

        /// <summary>
        /// Carries both filters in one serializable object so the portal receives them as a single
        /// criteria value and chooses DataPortal_Fetch(Criteria). Either ID may be null.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int? _documentID;
            private readonly int? _repairID;

            public int? DocumentID { get { return _documentID; } }
            public int? RepairID { get { return _repairID; } }

            public Criteria(int? documentID, int? repairID)
            {
                _documentID = documentID;
                _repairID = repairID;
            }
        }


        public static LaborInfoList GetInfoList(int? documentID, int? repairID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "LaborInfoList"));

            return DataPortal.Fetch<LaborInfoList>(new Criteria(documentID,repairID));
        }
        /// <summary>
        /// Unlocks the list before adding rows, because ReadOnlyListBase refuses Add while
        /// IsReadOnly is true. Change events are suppressed so listeners do not get one
        /// notification per row.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connMgr.CreateCommand(CommandType.StoredProcedure, "Maint.LaborGet"))
                {
                    command.Parameters.Add(connMgr.CreateParameter("@p_DocumentID", criteria));
                    using (var dr = new NullableDataReader(command.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            LaborInfo obj = new LaborInfo(dr);
                            this.Add(obj);
                        }
                    }
                }
            }

            // Relocks the list and turns notifications back on once all rows are in. An empty
            // result leaves an empty, read-only list.
            IsReadOnly = true; RaiseListChangedEvents = true;

        }
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connMgr.CreateCommand(CommandType.StoredProcedure, "Maint.LaborGet"))
                {
                    command.Parameters.Add(connMgr.CreateParameter("@p_DocumentID", criteria.DocumentID));
                    command.Parameters.Add(connMgr.CreateParameter("@p_RepairID", criteria.RepairID));
                    using (var dr = new NullableDataReader(command.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            LaborInfo obj = new LaborInfo(dr);
                            this.Add(obj);
                        }
                    }
                }
            }

            IsReadOnly = true; RaiseListChangedEvents = true;

        }

        #endregion

        #region Data Access

        /// <summary>
        /// Asks the average-labor-time procedure for the matching past repairs and returns one
        /// total per row. It is private, so callers reach it only through GetTotalLaborHours.
        /// </summary>
        [Serializable()]
        private class TotalLaborHoursCommand : CommandBase<TotalLaborHoursCommand>
        {
            public static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
            public int AssetID
            {
                get { return ReadProperty(AssetIDProperty); }
                private set { LoadProperty(AssetIDProperty, value); }
            }

            public static readonly PropertyInfo<int> GroupIDProperty = RegisterProperty<int>(c => c.GroupID);
            public int GroupID
            {
                get { return ReadProperty(GroupIDProperty); }
                private set { LoadProperty(GroupIDProperty, value); }
            }

            public static readonly PropertyInfo<int> ComponentIDProperty = RegisterProperty<int>(c => c.ComponentID);
            public int ComponentID
            {
                get { return ReadProperty(ComponentIDProperty); }
                private set { LoadProperty(ComponentIDProperty, value); }
            }

            public static readonly PropertyInfo<int> ActionIDProperty = RegisterProperty<int>(c => c.ActionID);
            public int ActionID
            {
                get { return ReadProperty(ActionIDProperty); }
                private set { LoadProperty(ActionIDProperty, value); }
            }

            public static readonly PropertyInfo<string> AverageLaborTimeGroupingProperty = RegisterProperty<string>(c => c.AverageLaborTimeGrouping);
            public string AverageLaborTimeGrouping
            {
                get { return ReadProperty(AverageLaborTimeGroupingProperty); }
                private set { LoadProperty(AverageLaborTimeGroupingProperty, value); }
            }

            public static readonly PropertyInfo<int> NumberofRepairstoIncludeProperty = RegisterProperty<int>(c => c.NumberOfRepairsToInclude);
            public int NumberOfRepairsToInclude
            {
                get { return ReadProperty(NumberofRepairstoIncludeProperty); }
                private set { LoadProperty(NumberofRepairstoIncludeProperty, value); }
            }

            /*Return Value*/
            public static readonly PropertyInfo<List<decimal>> HoursProperty = RegisterProperty<List<decimal>>(c => c.Hours);
            /// <summary>
            /// Holds the command's output: one entry per returned row, in reader order. It stays
            /// empty when no rows come back.
            /// </summary>
            public List<decimal> Hours
            {
                get { return ReadProperty(HoursProperty); }
                private set { LoadProperty(HoursProperty, value); }
            }

            public TotalLaborHoursCommand(int assetID, int groupID, int componentID , int actionID ,string averageLaborTimeGrouping, int numberOfRepairsToInclude)
            {
                AssetID = assetID;
                GroupID = groupID;
                ComponentID = componentID;
                ActionID = actionID;
                AverageLaborTimeGrouping = averageLaborTimeGrouping;
                NumberOfRepairsToInclude = numberOfRepairsToInclude;
                // Created here so that DataPortal_Execute can append to it without a null check.
                Hours = new List<decimal>();
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper command = connMgr.CreateCommand(CommandType.StoredProcedure, "[Maint].[AverageLaborTimeRepairsGet]"))
                    {
                        command.Parameters.Add(connMgr.CreateParameter("@p_AssetID", AssetID));
                        command.Parameters.Add(connMgr.CreateParameter("@p_GroupID", GroupID));
                        command.Parameters.Add(connMgr.CreateParameter("@p_ComponentID", ComponentID));
                        command.Parameters.Add(connMgr.CreateParameter("@p_ActionID", ActionID));
                        command.Parameters.Add(connMgr.CreateParameter("@p_AverageLaborTimeGrouping", AverageLaborTimeGrouping));
                        command.Parameters.Add(connMgr.CreateParameter("@p_NumberofRepairstoInclude", NumberOfRepairsToInclude));
                        // SafeDataReader yields 0 for a database null, so a row with no overtime
                        // still contributes its regular hours.
                        using (var dr = new SafeDataReader(command.ExecuteReader()))
                        {
                            while (dr.Read())
                            {
                                // Each entry sums the regular and overtime hours of one row. For
                                // example, Hours 7.5 and OvertimeHours 1.25 give 8.75.
                                Hours.Add(dr.GetDecimal("Hours") + dr.GetDecimal("OvertimeHours"));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the command from the repair group, component and action IDs and runs it through
        /// the data portal. It returns the Hours list of the instance the portal hands back, not of
        /// the one created here.
        /// </summary>
        public static List<decimal> GetTotalLaborHours(int assetID,int repairGroupID,int repairComponentID,int repairActionID,string averageLaborTimeGrouping, int numberOfRepairsToInclude)
        {
            return DataPortal.Execute(new TotalLaborHoursCommand( assetID, repairGroupID, repairComponentID, repairActionID, averageLaborTimeGrouping, numberOfRepairsToInclude)).Hours;
        }
        #endregion
    }
}
