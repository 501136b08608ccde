using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Security.Principal;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// RepairTaskInfo (read-only object).<br/>
    /// This is a <see cref="RepairTaskInfo"/> business object.
    /// </summary>
    [Serializable]
    public class RepairTaskInfo : ReadOnlyBase<RepairTaskInfo>
    {
        #region Business Properties

        /// <summary>
        /// Registered with an explicit owner type and friendly name, so the name "RepairID" must
        /// match the property and the column read in Fetch.
        /// </summary>
        private static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(typeof(RepairTaskInfo), new PropertyInfo<int>("RepairID", "Repair ID"));
        /// <summary>
        /// Gets the Repair ID.
        /// </summary>
        /// <value>The Repair ID.</value>
        public int RepairID
        {
            get { return GetProperty(RepairIDProperty); }
        }

        /// <summary>
        /// Not part of either criteria class; it is only loaded from the "RepairRelationID" column,
        /// which every row must supply as a non-null integer.
        /// </summary>
        private static readonly PropertyInfo<int> RepairRelationIDProperty = RegisterProperty<int>(typeof(RepairTaskInfo), new PropertyInfo<int>("RepairRelationID", "Repair Relation ID"));

        /// <summary>
        /// Gets the Repair Relation ID.
        /// </summary>
        /// <value>The Repair Relation ID.</value>
        public int RepairRelationID
        {
            get { return GetProperty(RepairRelationIDProperty); }
        }

        /// <summary>
        /// Registered through the lambda form, so the property name follows the RepairTaskID member
        /// if it is renamed.
        /// </summary>
        private static readonly PropertyInfo<int> RepairTaskIDProperty = RegisterProperty<int>(c => c.RepairTaskID);
        /// <summary>
        /// Gets the Repair Task ID.
        /// </summary>
        /// <value>The Repair Task ID.</value>
        public int RepairTaskID
        {
            get { return GetProperty(RepairTaskIDProperty); }
        }

        private static readonly PropertyInfo<string> TaskNameProperty = RegisterProperty<string>(typeof(RepairTaskInfo), new PropertyInfo<string>("TaskName", "Task Name"));
        /// <summary>
        /// Gets the Task Name.
        /// </summary>
        /// <value>The Task Name.</value>
        public string TaskName
        {
            get { return GetProperty(TaskNameProperty); }
        }

        private static readonly PropertyInfo<int> StepNumberProperty = RegisterProperty<int>(typeof(RepairTaskInfo), new PropertyInfo<int>("StepNumber", "Step Number"));
        /// <summary>
        /// Gets the Step Number.
        /// </summary>
        /// <value>The Step Number.</value>
        public int StepNumber
        {
            get { return GetProperty(StepNumberProperty); }
        }

        private static readonly PropertyInfo<string> InstructionProperty = RegisterProperty<string>(typeof(RepairTaskInfo), new PropertyInfo<string>("Instruction", "Instruction"));
        /// <summary>
        /// Gets the Instruction.
        /// </summary>
        /// <value>The Instruction.</value>
        public string Instruction
        {
            get { return GetProperty(InstructionProperty); }
        }

        /// <summary>
        /// Nullable because a step may have no result yet; AreAllTaskResultsSet is the
        /// database-side check for that state.
        /// </summary>
        private static readonly PropertyInfo<int?> ResultIDProperty = RegisterProperty<int?>(typeof(RepairTaskInfo), new PropertyInfo<int?>("ResultID", "Result ID"));
        /// <summary>
        /// Gets the ResultID.
        /// </summary>
        /// <value>The Result ID.</value>
        public int? ResultID
        {
            get { return GetProperty(ResultIDProperty); }
        }

        private static readonly PropertyInfo<string> ResultNameProperty = RegisterProperty<string>(typeof(RepairTaskInfo), new PropertyInfo<string>("ResultName", "Result Name"));
        /// <summary>
        /// Gets the Result Name.
        /// </summary>
        /// <value>The Result Name.</value>
        public string ResultName
        {
            get { return GetProperty(ResultNameProperty); }
        }

        private static readonly PropertyInfo<string> CommentProperty = RegisterProperty<string>(typeof(RepairTaskInfo), new PropertyInfo<string>("Comment", "Comment"));
        /// <summary>
        /// Gets the Comment.
        /// </summary>
        /// <value>The Comment.</value>
        public string Comment
        {
            get { return GetProperty(CommentProperty); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(RepairTaskInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        /// <summary>
        /// Gets the Created Date.
        /// </summary>
        /// <value>The Created Date.</value>
        public DateTime CreatedDate
        {
            // The stored value is passed through Function.ToLocalTime on every read, so callers
            // never see the raw stored date.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(RepairTaskInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        /// <summary>
        /// Gets the Modified Date.
        /// </summary>
        /// <value>The Modified Date.</value>
        public DateTime ModifiedDate
        {
            // Converted on each read in the same way as CreatedDate.
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(RepairTaskInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        /// <summary>
        /// Gets the Created User ID.
        /// </summary>
        /// <value>The Created User ID.</value>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(RepairTaskInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        /// <summary>
        /// Gets the Modified User ID.
        /// </summary>
        /// <value>The Modified User ID.</value>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        #endregion
        #region Constructor

        private RepairTaskInfo()
        { /* require use of factory method */
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Can Get Object
        /// </summary>
        public static bool CanGetObject()
        {
            // Always true, so the SecurityException branches in the GetInfo methods are never
            // reached with the shown code.
            return true;
        }

        /// <summary>
        /// Used by RepairTaskInfoList to build one child per reader row without a separate database
        /// call.
        /// </summary>
        internal RepairTaskInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Factory method. Loads a <see cref="RepairTaskInfo"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="repairID">The Repair ID parameter of the RepairTaskInfo to fetch.</param>
        /// <param name="repairTaskID">The Repair Task ID.</param>
        /// <returns>A reference to the fetched <see cref="RepairTaskInfo"/> object.</returns>
        public static RepairTaskInfo GetInfo(int repairID, int repairTaskID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "RepairTaskInfo"));

            // Both overloads call the same stored procedure; the criteria type alone decides which
            // DataPortal_Fetch runs and which parameters are sent.
            return DataPortal.Fetch<RepairTaskInfo>(new Criteria(repairID, repairTaskID));
        }

        /// <summary>
        /// Factory method. Loads a <see cref="RepairTaskInfo"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="repairID">The Repair ID parameter of the RepairTaskInfo to fetch.</param>
        /// <returns>A reference to the fetched <see cref="RepairTaskInfo"/> object.</returns>
        public static RepairTaskInfo GetInfo(int repairID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "RepairTaskInfo"));

            // Only the first row returned for the repair is loaded; any further rows are ignored.
            return DataPortal.Fetch<RepairTaskInfo>(new CriteriaRepair(repairID));
        }

        [Serializable]
        private class Criteria
        {
            private readonly int _repairID;
            private readonly int _repairTaskID;

            public int RepairID
            {
                get { return _repairID; }
            }

            public int RepairTaskID
            {
                get { return _repairTaskID; }
            }

            public Criteria(int repairID, int repairTaskID)
            {
                _repairID = repairID;
                _repairTaskID = repairTaskID;
            }
        }

        [Serializable]
        private class CriteriaRepair
        {
            private readonly int _repairID;

            public int RepairID
            {
                get { return _repairID; }
            }

            public CriteriaRepair(int repairID)
            {
                _repairID = repairID;
            }
        }

        /// <summary>
        /// Loads a <see cref="RepairTaskInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="criteria">The Repair ID and Repair Task ID</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            // The return inside the reader block leaves the using blocks, so the connection,
            // command and reader are disposed before the caller gets the object.
            using (var ccm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var ctm = ccm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairTaskAllGet"))
                {
                    ctm.Parameters.Add(ccm.CreateParameter("@p_RepairID", criteria.RepairID));
                    ctm.Parameters.Add(ccm.CreateParameter("@p_RepairTaskID", criteria.RepairTaskID));
                    using (var dr = new NullableDataReader(ctm.ExecuteReader(true)))
                    {
                        // Only the first row is used; if there is none, control falls through to
                        // the exception below.
                        if (dr.Read())
                        {
                            Fetch(dr);
                            return;
                        }
                    }
                }
            }

            // Reached only when the procedure returned no rows, so a missing repair task surfaces
            // as a DataPortalException instead of an empty object.
            throw new DataPortalException(ExceptionResources.RepairTaskInfoGet, this);
        }

        /// <summary>
        /// Loads a <see cref="RepairTaskInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="criteriaRepair">The Repair ID</param>
        private void DataPortal_Fetch(CriteriaRepair criteriaRepair)
        {
            // Same flow as the two-key fetch, with only the repair ID sent.
            using (var ccm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var ctm = ccm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairTaskAllGet"))
                {
                    ctm.Parameters.Add(ccm.CreateParameter("@p_RepairID", criteriaRepair.RepairID));
                    using (var dr = new NullableDataReader(ctm.ExecuteReader(true)))
                    {
                        // With only the repair ID given, the first row in the procedure's result
                        // order becomes this object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                            return;
                        }
                    }
                }
            }

            // Thrown when the repair has no rows at all.
            throw new DataPortalException(ExceptionResources.RepairTaskInfoGet, this);
        }

        /// <summary>
        /// Loads a <see cref="RepairTaskInfo"/> object from the given <see cref="NullableDataReader"/>.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Columns read with GetInt32, GetString or GetDateTime must be present in every row;
            // nullable columns use the GetNullable readers.
            LoadProperty(RepairIDProperty, rdr.GetInt32("RepairID"));
            LoadProperty(RepairTaskIDProperty, rdr.GetInt32("RepairTaskID"));
            LoadProperty(TaskNameProperty, rdr.GetString("TaskName"));
            LoadProperty(StepNumberProperty, rdr.GetInt32("StepNumber"));
            LoadProperty(InstructionProperty, rdr.GetNullableString("Instruction"));
            LoadProperty(ResultIDProperty, rdr.GetNullableInt32("ResultID"));
            LoadProperty(ResultNameProperty, rdr.GetNullableString("ResultName"));
            LoadProperty(CommentProperty, rdr.GetNullableString("Comment"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            // RepairRelationID is read last, but reads go by column name, so the order of these
            // calls does not matter.
            LoadProperty(RepairRelationIDProperty, rdr.GetInt32("RepairRelationID"));
        }

        #endregion

        #region IsExists command task method

        /// <summary>
        /// This method will call the data portal to check to see if there are any repair tasks that have not been obsoleted
        /// </summary>
        /// <param name="repairID">Repair ID</param>
        /// <returns>true/false</returns>
        public static bool IsExists(int repairID)
        {
            // Runs through the data portal so the query executes wherever the portal is
            // configured, then only the flag is returned.
            RepairTaskInfoIsExistsCommand cmd = DataPortal.Execute<RepairTaskInfoIsExistsCommand>(new RepairTaskInfoIsExistsCommand(repairID));

            return cmd.IsExist;
        }

        /// <summary>
        /// Private class to call the database method.
        /// </summary>
        [Serializable]
        private class RepairTaskInfoIsExistsCommand : CommandBase<RepairTaskInfoIsExistsCommand>
        {
            private readonly int _repairID;
            private bool _isExist;

            public bool IsExist
            {
                get { return _isExist; }
            }

            public RepairTaskInfoIsExistsCommand(int repairID)
            {
                _repairID = repairID;
            }

            protected override void DataPortal_Execute()
            {
                using (var ccm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // The same procedure is used, with @p_IsObsolete set to false to narrow what
                    // it returns.
                    using (var ctm = ccm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairTaskAllGet"))
                    {
                        ctm.Parameters.Add(ccm.CreateParameter("@p_RepairID", _repairID));
                        ctm.Parameters.Add(ccm.CreateParameter("@p_IsObsolete", false));

                        // ExecuteScalar yields null when no row comes back, so any first value,
                        // even a DBNull, counts as an existing task.
                        _isExist = !object.Equals(ctm.ExecuteScalar(), null);
                    }
                }
            }
        }

        #endregion

        #region AreAllTaskResultsSet command task method

        /// <summary>
        /// This method will call the data portal to check the result for all tasks of a repair 
        /// </summary>
        /// <param name="repairID">Repair ID</param>
        /// <returns>true/false</returns>
        public static bool AreAllTaskResultsSet(int repairID)
        {
            AreAllTaskResultsSetCommand cmd = DataPortal.Execute<AreAllTaskResultsSetCommand>(new AreAllTaskResultsSetCommand(repairID));

            return cmd.AreAllTaskResultsSet;
        }

        /// <summary>
        /// Private class to call the database method.
        /// </summary>
        [Serializable]
        private class AreAllTaskResultsSetCommand : CommandBase<AreAllTaskResultsSetCommand>
        {
            private readonly int _repairID;
            private bool _areAllTaskResultsSet;

            public bool AreAllTaskResultsSet
            {
                get { return _areAllTaskResultsSet; }
            }

            public AreAllTaskResultsSetCommand(int repairID)
            {
                _repairID = repairID;
            }

            protected override void DataPortal_Execute()
            {
                using (var ccm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var ctm = ccm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairTaskAllGet"))
                    {
                        ctm.Parameters.Add(ccm.CreateParameter("@p_RepairID", _repairID));
                        // @p_IsCheckResult switches the procedure into result-checking mode for
                        // this repair.
                        ctm.Parameters.Add(ccm.CreateParameter("@p_IsCheckResult", true));

                        // The logic is the reverse of IsExists: no row returned means every task
                        // has a result, so a repair with no rows at all also gives true.
                        _areAllTaskResultsSet = object.Equals(ctm.ExecuteScalar(), null);
                    }
                }
            }
        }

        #endregion
    }
}
