/*
 * Holds one task step of a repair relation as a read-only CSLA object: its name, step number,
 * instruction text and audit fields. It is filled from one row of a NullableDataReader.
 * RepairRelationTaskInfoList creates one for each row it reads. The two date properties are passed
 * through Function.ToLocalTime each time they are read. The object's identity combines the
 * relation ID with the task ID.
 */
using System;
using System.Data.SqlTypes;

using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// RepairRelationTask  (Read Only object, created from RepairRelationTaskInfoList).
    /// </summary>
    [Serializable()]
    public class RepairRelationTaskInfo : ReadOnlyBase<RepairRelationTaskInfo>
    {
        #region Business Methods

        /// <summary>
        /// Every getter in this class uses GetProperty, which in CSLA checks read authorization for
        /// the property before it returns the value. This differs from the ReadProperty used by the
        /// sibling organization and value classes.
        /// </summary>
        private static readonly PropertyInfo<int> RepairRelationTaskIDProperty = RegisterProperty<int>(c => c.RepairRelationTaskID);
        public int RepairRelationTaskID
        {
            get { return GetProperty(RepairRelationTaskIDProperty); }
        }

        private static readonly PropertyInfo<int> RepairRelationIDProperty = RegisterProperty<int>(c => c.RepairRelationID);
        public int RepairRelationID
        {
            get { return GetProperty(RepairRelationIDProperty); }
        }

        private static readonly PropertyInfo<string> TaskNameProperty = RegisterProperty<string>(c => c.TaskName);
        public string TaskName
        {
            get { return GetProperty(TaskNameProperty); }
        }

        private static readonly PropertyInfo<int> StepNumberProperty = RegisterProperty<int>(c => c.StepNumber);
        public int StepNumber
        {
            get { return GetProperty(StepNumberProperty); }
        }

        private static readonly PropertyInfo<string> InstructionProperty = RegisterProperty<string>(c => c.Instruction);
        public string Instruction
        {
            get { return GetProperty(InstructionProperty); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            // The value is loaded as it comes from the reader, and Function.ToLocalTime is applied
            // on every get. The stored value itself is never changed.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        #endregion Business Methods

        #region Constructor

        /// <summary>
        /// The private constructor blocks direct creation, so instances come only from the row
        /// constructor below.
        /// </summary>
        private RepairRelationTaskInfo() { /* Request use of factory method. */ }

        /// <summary>
        /// Loads from the reader's current row, so the caller must have already positioned it with
        /// Read.
        /// </summary>
        internal RepairRelationTaskInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Overrides

        protected override object GetIdValue()
        {
            // The relation ID comes first and the task ID second, so task 7 of relation 12 gives
            // "12:7".
            return string.Format("{0}:{1}", ReadProperty(RepairRelationIDProperty), ReadProperty(RepairRelationTaskIDProperty));
        }

        #endregion

        #region Data Access

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(RepairRelationIDProperty, dr.GetInt32("RepairRelationID"));
            LoadProperty(RepairRelationTaskIDProperty, dr.GetInt32("RepairRelationTaskID"));
            LoadProperty(TaskNameProperty, dr.GetString("TaskName"));
            LoadProperty(StepNumberProperty, dr.GetInt32("StepNumber"));
            // Instruction is the only column in this method read through GetNullableString. Every
            // other column uses a non-nullable getter.
            LoadProperty(InstructionProperty, dr.GetNullableString("Instruction"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
        }

        #endregion Data Access
    }
}
