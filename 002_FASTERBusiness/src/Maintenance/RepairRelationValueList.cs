/*
 * Holds the RepairRelationValue children of one repair relation as a CSLA editable list. Get loads
 * the rows for a relation ID, and each row becomes a child already marked old. The public Add
 * overloads run two existence queries for the requested asset, model or class link before
 * appending a new child. They return a message naming where a match was found, or an empty string
 * when the child was added. Saving runs DataPortal_Update in a TransactionScope, and Remove by ID
 * takes an item out of the list so the next save can delete it.
 */
using FASTER.Application.Common;
using System;
using System.Data;
using System.Linq;

namespace FASTER.Business.Maintenance
{
    /// <summary>
    /// MaintRepairRelationValue (editable child list).
    /// </summary>
    /// <remarks>
    /// This class is an item of <see cref="RepairRelationList"/> object.
    /// </remarks>
    [Serializable]

    public class RepairRelationValueList : Csla.BusinessListBase<RepairRelationValueList, RepairRelationValue>
    {
        #region Constructor

        /// <summary>
        /// The private constructor forces callers through the factory methods, which the data
        /// portal needs in order to create or fetch the list.
        /// </summary>
        private RepairRelationValueList()
        {
            // use factory methods and do not use direct creation.
        }

        public static RepairRelationValueList NewRepairRelationValueList()
        {
            // Starts a new list with no children.
            return Csla.DataPortal.Create<RepairRelationValueList>();
        }

        public static RepairRelationValueList Get(int repairRelationID)
        {
            // The data portal routes the int criteria to DataPortal_Fetch(int).
            return Csla.DataPortal.Fetch<RepairRelationValueList>(repairRelationID);
        }

        #endregion

        #region DataAccess

        private void DataPortal_Fetch(int criteria)
        {
            // Turning list-changed events off while loading avoids one notification per row. They
            // are turned back on after the reader is done.
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationValueGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairRelationID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {

                            // Passing isChild true makes each item save only through this list and
                            // start out as old.
                            Add(new RepairRelationValue(dr, true));
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Runs locally in a TransactionScope. Child_Update hands each deleted, new and dirty child
        /// to its matching child method.
        /// </summary>
        [Csla.RunLocal]
        [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Child_Update();
        }

        /// <summary>
        /// Adds an asset-level link. It checks the IsExists procedure first and the Get procedure
        /// second, and adds the child only when both find nothing. The returned string reports
        /// which check matched.
        /// </summary>
        public string Add(int repairRelationID, int assetID, int repairGroupComponentActionID, int associationTypeID)
        {
            string value = string.Empty;
            bool singleList, multipleList;


            //The records shouldn't match other records on the same list
            singleList = CheckInsert(repairRelationID, assetID, repairGroupComponentActionID, associationTypeID);
            // Reset here so that, when the first check matches, the message reflects only that
            // check.
            multipleList = false;

            if (!singleList)
            {
                // The records shouldn't match other records on the other list
                multipleList = CheckInsert(repairRelationID, assetID);

                if (!multipleList)
                {
                    RepairRelationValue rel = RepairRelationValue.NewRepairRelationValue();
                    rel.RepairRelationID = repairRelationID;
                    rel.AssetID = assetID;

                    //These properties should be null for an asset
                    //because the Task list is asset component specific
                    rel.Year = null;
                    rel.Class = null;
                    rel.MakeID = null;
                    rel.ModelID = null;

                    Add(rel);
                }
            }

            // If the first check matched, the message is RecordExistsOnMultipleList. Otherwise, if
            // the second check matched, it is RecordExistsOnSingleList. Otherwise the format is
            // the empty string and the result is empty. Each message is formatted with TaskList.
            value = string.Format(singleList ? StringResources.RecordExistsOnMultipleList : (multipleList ? StringResources.RecordExistsOnSingleList : (multipleList && singleList ? StringResources.RecordExistsOnMultipleList : string.Empty)), StringResources.TaskList);
            return value;
        }

        /// <summary>
        /// Adds a child with no existence checks and without setting RepairRelationID, which stays
        /// 0.
        /// </summary>
        internal void Add(int? assetID, string classCode, short? year, int? makeID, int? modelID)
        {
            RepairRelationValue rel = RepairRelationValue.NewRepairRelationValue();
            rel.AssetID = assetID;
            rel.Year = year;
            rel.Class = classCode;
            rel.MakeID = makeID;
            rel.ModelID = modelID;
            Add(rel);
        }

        public string Add(int repairRelationID, string classCode, short? year, int? makeID, int? modelID, int repairGroupComponentActionID, int associationTypeID)
        {
            string value = string.Empty;
            bool singleList, multipleList;
            // Enum.Parse accepts any numeric string. An undefined value such as 99 parses without
            // error, falls to the default branch, adds nothing and returns an empty string.
            RelationBy relationValue = (RelationBy)Enum.Parse(typeof(RelationBy), associationTypeID.ToString());

            singleList = false;
            multipleList = false;

            //The records shouldn't match other records on the same list
            switch (relationValue)
            {
                case RelationBy.Model:
                    // A model-level link is checked with no class code, but with the year, make
                    // and model.
                    singleList = CheckInsert(repairRelationID, null, makeID, modelID, repairGroupComponentActionID, associationTypeID, year);

                    if (!singleList)
                    {
                        // The records shouldn't match other records on the other list
                        multipleList = CheckInsert(repairRelationID, null, makeID, modelID, year);

                        if (!multipleList)
                        {
                            RepairRelationValue rel = RepairRelationValue.NewRepairRelationValue();
                            rel.RepairRelationID = repairRelationID;
                            rel.AssetID = null;
                            rel.Year = year;
                            rel.MakeID = makeID;
                            rel.ModelID = modelID;

                            //This property should be null for a Make/Model level, since the year, make and model are present
                            rel.Class = null;
                            Add(rel);
                        }
                    }
                    break;
                case RelationBy.Class:
                    // A class-level link is checked by class code alone, with no make, model or
                    // year.
                    singleList = CheckInsert(repairRelationID, classCode, null, null, repairGroupComponentActionID, associationTypeID);

                    if (!singleList)
                    {
                        multipleList = CheckInsert(repairRelationID, classCode, null, null);

                        if (!multipleList)
                        {
                            RepairRelationValue rel = RepairRelationValue.NewRepairRelationValue();
                            rel.RepairRelationID = repairRelationID;
                            rel.AssetID = null;
                            rel.Year = null;
                            rel.MakeID = null;
                            rel.ModelID = null;
                            rel.Class = classCode;
                            Add(rel);
                        }
                    }
                    break;
                default:
                    break;
            }

            value = string.Format(singleList ? StringResources.RecordExistsOnMultipleList : (multipleList ? StringResources.RecordExistsOnSingleList : (multipleList && singleList ? StringResources.RecordExistsOnMultipleList : string.Empty)), StringResources.TaskList);

            return value;
        }

        public void Remove(int repairRelationValueID)
        {
            // Equals compares the boxed int values and takes the first match. Unsaved items all
            // have ID 0, so Remove(0) removes the first unsaved item, and an ID with no match does
            // nothing.
            RepairRelationValue rel = this.FirstOrDefault(repairRelationValueList => Equals(repairRelationValueList.RepairRelationValueID, repairRelationValueID));
            if (rel != null)
                Remove(rel);
        }

        /// <summary>
        /// Queries the Get procedure by relation ID and asset ID. A non-null scalar means a row
        /// exists.
        /// </summary>
        private bool CheckInsert(int repairRelationID, int assetID)
        {
            bool result = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationValueGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairRelationID", repairRelationID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetID", assetID));
                    result = !Equals(cmd.ExecuteScalar(), null);
                }
            }
            return result;
        }

        /// <summary>
        /// Queries the IsExists procedure by relation, asset, component action and association
        /// type. A non-null scalar counts as a match.
        /// </summary>
        private bool CheckInsert(int repairRelationID, int assetID, int repairGroupComponentActionID, int associationTypeID)
        {
            bool result = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationValueIsExists"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairRelationID", repairRelationID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairGroupComponentActionID", repairGroupComponentActionID));
                    cmd.Parameters.Add(cm.CreateParameter("@P_AssociationTypeID", associationTypeID));
                    result = !Equals(cmd.ExecuteScalar(), null);
                }
            }
            return result;
        }

        private bool CheckInsert(int repairRelationID, string classCode, int? makeID, int? modelID, short? year = null)
        {
            bool result = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationValueGet"))
                {
                    SetParameters(classCode, makeID, modelID, cm, cmd);
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairRelationID", repairRelationID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_Year", year));
                    result = !Equals(cmd.ExecuteScalar(), null);
                }
            }

            return result;
        }

        /// <summary>
        /// Adds only a non-empty class code and non-null make and model IDs. Missing filters are
        /// left off the command entirely rather than sent as null.
        /// </summary>
        private static void SetParameters(string classCode, int? makeID, int? modelID, ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            if (!string.IsNullOrEmpty(classCode))
                cmd.Parameters.Add(ctx.CreateParameter("@p_Class", classCode));
            if (makeID != null)
                cmd.Parameters.Add(ctx.CreateParameter("@p_MakeID", makeID));
            if (modelID != null)
                cmd.Parameters.Add(ctx.CreateParameter("@p_ModelID", modelID));
        }

        private bool CheckInsert(int repairRelationID, string classCode, int? makeID, int? modelID, int repairGroupComponentActionID, int associationTypeID, short? year = null)
        {
            bool result = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationValueIsExists"))
                {
                    SetParameters(classCode, makeID, modelID, cm, cmd);
                    if (year != null)
                        cmd.Parameters.Add(cm.CreateParameter("@p_Year", year));
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairRelationID", repairRelationID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairGroupComponentActionID", repairGroupComponentActionID));
                    cmd.Parameters.Add(cm.CreateParameter("@P_AssociationTypeID", associationTypeID));
                    result = !Equals(cmd.ExecuteScalar(), null);
                }
            }

            return result;
        }

        #endregion
    }
}
