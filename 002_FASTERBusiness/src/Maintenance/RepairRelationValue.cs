/*
 * Represents one stored link between a repair relation and an asset, a class code, or a
 * year/make/model combination, as a CSLA child object. It is built either from a data-reader row
 * (the constructors and the reader overload of Child_Create) or blank through
 * NewRepairRelationValue. Saving the owning list drives Child_Insert, Child_Update or
 * Child_DeleteSelf, and each one runs a stored procedure through a multi-tenant connection
 * manager. The insert that receives a parent copies the parent's relation ID, re-runs the rules,
 * and asks the database whether a matching value already exists before it writes. A nested command
 * deletes rows by repair relation ID, outside any list save.
 */
using Csla;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using System;
using System.Data;
using System.Security;

namespace FASTER.Business.Maintenance
{
    /// <summary>
    /// MaintRepairRelationValue (editable child object).
    /// </summary>
    [Serializable]
    public class RepairRelationValue : BusinessBase<RepairRelationValue>
    {
        #region Static Fields

        /// <summary>
        /// These registered keys are where the values live. GetProperty, SetProperty and
        /// LoadProperty store them in the framework's field manager, not in fields of this class.
        /// The ID stays 0 for a new object until DataPortal_Insert loads the output parameter.
        /// </summary>
        private static readonly PropertyInfo<int> RepairRelationValueIDProperty = RegisterProperty<int>(new PropertyInfo<int>("RepairRelationValueID", "Repair Relation Value ID"));
        private static readonly PropertyInfo<int> RepairRelationIDProperty = RegisterProperty<int>(new PropertyInfo<int>("RepairRelationID", "Repair Relation ID"));
        /// <summary>
        /// AssetID, Class and the Year/MakeID/ModelID trio are nullable, and which of them are set
        /// decides what the row matches. CheckInsert tests them in that order of precedence.
        /// </summary>
        private static readonly PropertyInfo<int?> AssetIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<string> ClassProperty = RegisterProperty<string>(new PropertyInfo<string>("Class", "Class"));
        private static readonly PropertyInfo<short?> YearProperty = RegisterProperty<short?>(new PropertyInfo<short?>("Year", "Year"));
        private static readonly PropertyInfo<int?> MakeIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("MakeID", "Make ID"));
        private static readonly PropertyInfo<int?> ModelIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("ModelID", "Model ID"));

        #endregion

        #region Properties

        /// <summary>
        /// Gets the Repair Relation Value ID.
        /// </summary>
        /// <value>The Repair Relation Value ID.</value>
        public int RepairRelationValueID
        {
            // There is no public setter. The value changes only through LoadProperty in Fetch,
            // Child_Create and DataPortal_Insert.
            get { return GetProperty(RepairRelationValueIDProperty); }
        }

        /// <summary>
        /// Gets or sets the Object RepairRelation ID.
        /// </summary>
        /// <value>The Repair Relation ID.</value>
        public int RepairRelationID
        {
            get { return GetProperty(RepairRelationIDProperty); }
            // SetProperty runs rules and marks the object dirty. LoadProperty, used in Fetch and
            // Child_Insert, does neither.
            set { SetProperty(RepairRelationIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Asset ID.
        /// </summary>
        /// <value>The Asset ID.</value>
        public int? AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Class.
        /// </summary>
        /// <value>The Class.</value>
        public string Class
        {
            get { return GetProperty(ClassProperty); }
            set { SetProperty(ClassProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Year.
        /// </summary>
        /// <value>The year.</value>
        public short? Year
        {
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Make ID.
        /// </summary>
        /// <value>The Make ID.</value>
        public int? MakeID
        {
            get { return GetProperty(MakeIDProperty); }
            set { SetProperty(MakeIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Model ID.
        /// </summary>
        /// <value>The Model ID.</value>
        public int? ModelID
        {
            get { return GetProperty(ModelIDProperty); }
            set { SetProperty(ModelIDProperty, value); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Adds the business rules of the object.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // RepairRelationID must be at least 1. A new object starts at the int default of 0, so
            // it is invalid until a caller sets the ID or Child_Insert copies the parent's ID.
            BusinessRules.AddRule(new MinValue<int>(RepairRelationIDProperty, 1));
        }

        /// <summary>
        /// Only used by serialization. Normal usage is to call
        /// NewRepairRelationValue or GetRepairRelationValue
        /// </summary>
        private RepairRelationValue()
        {
        }

        /// <summary>
        /// Loads the current reader row and marks the object old, so a later save updates rather
        /// than inserts. This overload does not mark the object as a child.
        /// </summary>
        internal RepairRelationValue (NullableDataReader dr)
        {
            Fetch(dr);
            MarkOld();
        }

        internal RepairRelationValue (NullableDataReader dr, bool isChild)
        {
            // The list fetch passes isChild true. MarkAsChild then makes the object save only
            // through its parent list.
            Fetch(dr);
            if(isChild)
            {
                Logger.Comment("internal RepairRelationValue(NullableDataReader dr, bool isChild)");
                MarkAsChild();
            }
            MarkOld();
        }

        #endregion

        #region Identity

        /// <summary>
        /// Gets the Repair Relation Value ID.
        /// </summary>
        /// <value>The Repair Relation Value ID.</value>
        protected override object GetIdValue() { return ReadProperty(RepairRelationValueIDProperty); }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance [can add object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can add object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            // Returns true unconditionally, so the add checks in NewRepairRelationValue and Save
            // always pass.
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="RepairRelationValue"/> object.
        /// </summary>
        /// <returns>A reference to the newly created <see cref="RepairRelationValue"/> object.</returns>
        internal static RepairRelationValue NewRepairRelationValue()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "RepairRelationValue"));
            // CreateChild runs Child_Create locally, giving a new child object whose ID is 0.
            return DataPortal.CreateChild<RepairRelationValue>();
        }

        internal static RepairRelationValue NewRepairRelationValue(NullableDataReader dr)
        {
            // CreateChild passes the reader to Child_Create(NullableDataReader). The object holds
            // the fetched values but stays new, so saving it inserts rather than updates.
            return DataPortal.CreateChild<RepairRelationValue>(dr);
        }

        /// <summary>
        /// Factory method. Saves the <see cref="RepairRelationValue"/> object.
        /// </summary>
        /// <returns>A reference to the newly saved <see cref="RepairRelationValue"/> object.</returns>
        public RepairRelationValue Save()
        {
            // Only new objects are tested against the add permission. Existing objects go straight
            // to the base save.
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "RepairRelationValue"));

            return base.Save();
        }

        #endregion

        #region DataPortal Server Methods

        /// <summary>
        /// Loads default values for the <see cref="RepairRelationValue"/> object properties.
        /// </summary>
        [RunLocal]
        protected override void Child_Create()
        {
            // An ID of 0 stands for a row not yet stored. The real ID arrives from the insert
            // procedure's output parameter.
            LoadProperty(RepairRelationValueIDProperty, 0);
        }

        private void Child_Create(NullableDataReader dr)
        {
            // Defaults are loaded first, then Fetch overwrites all seven properties, including the
            // ID from the reader.
            Child_Create();
            Fetch(dr);
        }

        private void Fetch(NullableDataReader dr)
        {
            // The two ID columns are read as non-nullable, while the other five columns may be
            // database NULL and load as null.
            LoadProperty(RepairRelationValueIDProperty, dr.GetInt32("RepairRelationValueID"));
            LoadProperty(RepairRelationIDProperty, dr.GetInt32("RepairRelationID"));
            LoadProperty(AssetIDProperty, dr.GetNullableInt32("AssetID"));
            LoadProperty(ClassProperty, dr.GetNullableString("Class"));
            LoadProperty(YearProperty, dr.GetNullableInt16("Year"));
            LoadProperty(MakeIDProperty, dr.GetNullableInt32("MakeID"));
            LoadProperty(ModelIDProperty, dr.GetNullableInt32("ModelID"));
        }

        /// <summary>
        /// This is the entry point the child data portal calls for a deleted child. It delegates to
        /// Child_Delete.
        /// </summary>
        private void Child_DeleteSelf()
        {
            Child_Delete();
        }

        /// <summary>
        /// Runs inside a TransactionScope. The row is deleted by its own RepairRelationValueID, and
        /// the affected count is passed to CheckRowsAffected with 1 as the expected value.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_Delete()
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationValueDelete"))
                {
                    using (BypassPropertyChecks)
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_RepairRelationValueID", RepairRelationValueID));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), 1, ExceptionResources.RepairRelationValueDelete, this);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a new <see cref="RepairRelationValue"/> object in the database.
        /// </summary>
        private void Child_Insert(RepairRelation parent)
        {
            using (BypassPropertyChecks)
            {
                // Copies the parent's ID with LoadProperty, which evaluates no rules. The explicit
                // CheckObjectRules call after it is therefore what validates the MinValue rule
                // against the copied ID.
                LoadProperty(RepairRelationIDProperty, parent.RepairRelationID);

                // Re-enables rule checking so that CheckObjectRules actually evaluates the rules.
                BusinessRules.SuppressRuleChecking = false;
                CheckObjectRules();

                // The duplicate query is keyed by the parent's RepairGroupComponentActionID, not
                // by the relation ID. On a match it throws DataPortalException before anything is
                // inserted.
                CheckInsert(parent.RepairGroupComponentActionID, AssetID, Class, Year, MakeID, ModelID);

                DataPortal_Insert();
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_RepairRelationID", RepairRelationID));
                //AssetID could be null specified at class level (ClassAsset)
                cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", AssetID));
                if(!string.IsNullOrEmpty(Class))
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Class", Class));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Year", Year));
                cmd.Parameters.Add(ctx.CreateParameter("@p_MakeID", MakeID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ModelID", ModelID));
            }
        }

        /// <summary>
        /// Updates in the database all changes made to the <see cref="RepairRelationValue"/> object.
        /// </summary>
        private void Child_Update()
        {
            // Child updates reuse the root-style DataPortal_Update.
            DataPortal_Update();
        }

        /// <summary>
        /// Updates in the database all changes made to the <see cref="RepairRelationValue"/> object.
        /// </summary>
        protected override void DataPortal_Update()
        {
            // Passes only the ID, plus AssetID when it has a value, to the update procedure.
            // RepairRelationID, Class, Year, MakeID and ModelID are not sent.
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationValueUpdate"))
                {
                    using (BypassPropertyChecks)
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_RepairRelationValueID", RepairRelationValueID));
                        if (AssetID != null)
                            cmd.Parameters.Add(cm.CreateParameter("@p_AssetID", AssetID.Value));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartListAssetNew, this);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a new <see cref="RepairRelationValue"/> object in the database.
        /// </summary>
        private void Child_Insert()
        {
            // This overload takes no parent. It skips the rule check and the duplicate query, and
            // relies on RepairRelationID already being set.
            DataPortal_Insert();
        }

        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The year range is checked before the insert command is created, using the raw
                // stored Year value.
                Function.CheckYearRange(ReadProperty(YearProperty), this);

                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationValueInsert"))
                {
                    SetParameters(cm, cmd);
                    // The procedure returns the new identity through this output parameter. It is
                    // read back after execution.
                    cmd.Parameters.Add(cm.CreateOutParameter("@p_RepairRelationValueID", DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.RepairRelationValueNew, this);
                    // Stores the new ID with LoadProperty, so receiving it does not mark the
                    // object dirty.
                    LoadProperty(RepairRelationValueIDProperty, (int)cmd.Parameters["@p_RepairRelationValueID"].Value);
                }
            }
        }

        private void CheckInsert(int repairGroupComponentActionID, int? assetID, string classCode, short? year, int? makeID, int? modelID)
        {
            bool result = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationValueGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairGroupComponentActionID", repairGroupComponentActionID));
                    if (assetID != null)
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_AssetID", assetID));
                    }
                    else if (!string.IsNullOrEmpty(classCode))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_Class", classCode));
                    }
                    else if (year != null && makeID != null && modelID != null)
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_Year", year));
                        cmd.Parameters.Add(cm.CreateParameter("@p_MakeID", makeID));
                        cmd.Parameters.Add(cm.CreateParameter("@p_ModelID", modelID));
                    }
                    // A null scalar means no match. Any other value, including DBNull, counts as
                    // an existing entity.
                    result = !Equals(cmd.ExecuteScalar() , null);
                }
            }

            if (result)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        #endregion

        /// <summary>
        /// Deletes by repair relation ID rather than by value ID, using the same delete procedure
        /// as Child_Delete. The affected row count is not checked.
        /// </summary>
        [Serializable]
        private class DeleteRepairRelationValueCommand : CommandBase<DeleteRepairRelationValueCommand>
        {
            private readonly int _repairRelationID;

            public DeleteRepairRelationValueCommand(int repairRelationID)
            {
                _repairRelationID = repairRelationID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationValueDelete"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_RepairRelationID", _repairRelationID));
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        public static void DeleteRepairRelationValue(int repairRelationID)
        {
            // Runs the nested command through the data portal. This is the only way to reach it
            // from outside the class.
            DataPortal.Execute(new DeleteRepairRelationValueCommand(repairRelationID));
        }
    }
}
