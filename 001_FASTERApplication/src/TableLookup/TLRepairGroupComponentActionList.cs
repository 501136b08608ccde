/*
 * Holds the editable set of repair actions attached to one repair group component, and saves its
 * changes through a CSLA child update. GetList fetches the rows for a group component ID, and each
 * row becomes a child through TLRepairGroupComponentAction.NewTLRepairGroupComponentAction(dr).
 * Callers then add actions, mark them obsolete or remove them, matched by repair action ID, and
 * call Save to persist. Exists keeps each repair action to one entry in the list, and CanRemove
 * checks foreign-key use before a removal.
 */
using System;
using System.Data;
using System.Linq;
using System.Security;
using Csla;
using Csla.Data;
using Csla.Serialization;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLRepairGroupComponentActionList (editable list).
    /// </summary>
    /// <remarks>
    /// The items of the collection are <see cref="TLRepairGroupComponentAction"/> objects.
    /// </remarks>
    [Serializable]
    public class TLRepairGroupComponentActionList : BusinessListBase<TLRepairGroupComponentActionList, TLRepairGroupComponentAction>
    {
        // Private constructor ensures use of factory methods.
        private TLRepairGroupComponentActionList()
        { }

        // Factory method. Loads a <see cref="TLRepairGroupComponentActionList"/> collection, based on given parameters.
        public static TLRepairGroupComponentActionList GetList(int groupComponentID)
        {
            // An int routes to DataPortal_Fetch(int), where it is used as the group component ID.
            return Csla.DataPortal.Fetch<TLRepairGroupComponentActionList>(groupComponentID);
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        /// <returns>A reference to this TLRepairGroupComponentActionList object.</returns>
        public TLRepairGroupComponentActionList Save()
        {
            Logger.Info("TLRepairGroupComponentActionList Save");
            // UpdateChild drives the child update of the list and its items, and it returns
            // nothing, so this same instance is handed back to the caller.
            DataPortal.UpdateChild(this);
            return this;
        }

        #region Data Access

        /// <summary>
        /// Loads a <see cref="TLRepairGroupComponentActionList"/> collection from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The fetch criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Events are off during the load; IsReadOnly is left alone because this list is
            // editable.
            RaiseListChangedEvents = false;

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentActionGet"))
                {
                    command.Parameters.Add(cm.CreateParameter("@p_RepairGroupComponentID", criteria));
                    // SafeDataReader returns default values in place of database nulls when the
                    // child reads its columns.
                    using (var dr = new SafeDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            TLRepairGroupComponentAction tLRepairGroupComponentAction = TLRepairGroupComponentAction.NewTLRepairGroupComponentAction(dr);
                            Add(tLRepairGroupComponentAction);
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
        }

        public void UpdateAction(int repairActionID, bool isObsolete)
        {
            foreach (var action in this)
            {
                // Only the first item with a matching repair action ID is changed; if nothing
                // matches, the list is left as it is.
                if (action.RepairActionID.Equals(repairActionID))
                {
                    action.IsObsolete = isObsolete;
                    break;
                }
            }
        }

        public void AddRepairAction(int repairGroupComponentID, int repairActionID, string actionDescEx)
        {
            var tLRepairGroupComponentAction = TLRepairGroupComponentAction.NewTLRepairGroupComponentAction();
            tLRepairGroupComponentAction.RepairGroupComponentID = repairGroupComponentID;
            tLRepairGroupComponentAction.RepairActionID = repairActionID;
            tLRepairGroupComponentAction.ActionDescEx = actionDescEx;
            tLRepairGroupComponentAction.IsObsolete = false;
            // Duplicates are judged by repair action ID alone, so adding an action that is already
            // present throws, with its description in the message.
            if (this.Exists(tLRepairGroupComponentAction).Equals(false))
            {
                Add(tLRepairGroupComponentAction);
            }
            else
            {
                throw new Exception(string.Format("Action:{0} already exists.", actionDescEx));

            }
        }
        public void DeleteRepairAction(int repairActionID)
        {
            foreach (var action in this)
            {
                if (action.RepairActionID.Equals(repairActionID))
                {
                    // The break is required, because removing from the list while its enumerator
                    // is in use would make the next step of the loop throw.
                    this.Remove(action);
                    break;
                }
            }
        }

        public bool Exists(TLRepairGroupComponentAction item)
        {
            foreach (TLRepairGroupComponentAction action in this)
            {
                // Compares only RepairActionID; the group component ID and the description play no
                // part.
                if (item.RepairActionID == action.RepairActionID)
                    return true;
            }
            return false;
        }

        public void CanRemove(int repairGroupComponentActionID)
        {
            // Signals by exception, not by a return value: any reference count above zero for this
            // ID throws DatabaseForeignKeyError.
            if (ForeignKeyInfoList.GetForeignKeyCount("RepairGroupComponentActionID", repairGroupComponentActionID) > 0)
            {
                throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
            }
        }
        #endregion
    }
}
