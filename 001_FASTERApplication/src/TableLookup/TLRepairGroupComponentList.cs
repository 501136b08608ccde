/*
 * Holds the editable TLRepairGroupComponent children of a repair group and persists them as a
 * child collection. GetList loads rows by repair group ID through the data portal. Callers then
 * add, update or remove entries in memory with the public methods and call Save, which hands the
 * whole list to the child update path and returns the same instance. AddRepairComponent rejects a
 * group and component pair that is already present. CanRemove is a separate check that throws when
 * the foreign key check reports references to an ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// This is a generated <see cref="TLRepairGroupComponentList"/> business object.
	/// </summary>
    [Serializable()]
    public class TLRepairGroupComponentList : BusinessListBase<TLRepairGroupComponentList, TLRepairGroupComponent>
    {
        #region " Constructors "
        private TLRepairGroupComponentList()
		{
            //intentionally left empty
		}
        #endregion

        #region " Factory Methods "

        /// <summary>
        /// Factory method. Creates a new TLRepairGroupComponentList collection.
        /// </summary>
        /// <returns>A reference to the created child collection.</returns>
        public static TLRepairGroupComponentList NewTLRepairGroupComponentList()
        {
            // CreateChild has the data portal create the list as a child object, which matches
            // Save pushing it through UpdateChild.
            return Csla.DataPortal.CreateChild<TLRepairGroupComponentList>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLRepairGroupComponentList"/> object.
        /// </summary>
        /// <returns>A reference to the fetched collection.</returns>
        public static TLRepairGroupComponentList GetList(int repairGroupID)
        {
            // Fetch with an int routes to DataPortal_Fetch(int) below.
            return DataPortal.Fetch<TLRepairGroupComponentList>(repairGroupID);
        }

        #endregion

        #region " Data Access "

        #region " Custom Data Access "

        private void DataPortal_Fetch(int criteria)
        {
            // Only events are suppressed during the load; unlike the read-only list, there is no
            // IsReadOnly flag to clear before adding.
            this.RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager zennotiaConnMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = zennotiaConnMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentGet"))
                {
                    command.Parameters.Add(zennotiaConnMgr.CreateParameter("@p_RepairGroupID", criteria));
                    // SafeDataReader returns default values in place of database nulls, and
                    // NewTLRepairGroupComponent(dr) turns each row into one child.
                    using (SafeDataReader dr = new SafeDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            TLRepairGroupComponent obj = TLRepairGroupComponent.NewTLRepairGroupComponent(dr);
                            this.Add(obj);
                        }
                    }
                }
            }
            this.RaiseListChangedEvents = true;
        }
        #endregion
        #endregion

        #region " Public Methods "

        public void AddRepairComponent(int repairGroupID, int repairComponentID, string componentDescEx)
        {
            TLRepairGroupComponent repairGroupComponent = TLRepairGroupComponent.NewTLRepairGroupComponent();
            repairGroupComponent.RepairGroupID = repairGroupID;
            repairGroupComponent.RepairComponentID = repairComponentID;
            repairGroupComponent.ComponentDescEx = componentDescEx;
            // A new entry starts with AssetWarrantyTypeID 0; UpdateAssetWarrantyType can set a
            // real value later.
            repairGroupComponent.AssetWarrantyTypeID = 0;

            // Duplicates are judged by the RepairGroupID and RepairComponentID pair, using Exists.
            // For example, adding group 5 with component 12 twice throws on the second call with
            // the message "5 already associated with 12".
            if (Exists(repairGroupComponent).Equals(false))
                Add(repairGroupComponent);
            else
                throw new Exception(String.Format("{0} already associated with {1}", repairGroupID, repairComponentID));
                
        }

        public void UpdateAssetWarrantyType(int repairComponentID, int assetWarrantyTypeID, string assetWarrantyType, bool isObsolete)
        {
            // Matches on RepairComponentID alone, regardless of group, and changes only the first
            // matching entry.
            foreach (TLRepairGroupComponent repairGroupComponent in this)
            {
                if (repairGroupComponent.RepairComponentID.Equals(repairComponentID))
                {
                    repairGroupComponent.AssetWarrantyTypeID = assetWarrantyTypeID;
                    repairGroupComponent.AssetWarrantyType = assetWarrantyType;
                    repairGroupComponent.IsObsolete = isObsolete;
                    break;
                }
            }
        }

        public void DeleteRepairComponent(int repairComponentID)
        {
            foreach (TLRepairGroupComponent repairGroupComponent in this)
            {
                if (repairGroupComponent.RepairComponentID.Equals(repairComponentID))
                {
                    // The loop stops right after Remove because changing the list invalidates the
                    // foreach enumerator. As a result, at most one entry with this ID is removed
                    // per call.
                    this.Remove(repairGroupComponent);
                    break;
                }
            }
        }

        /// <summary>
        /// Linear scan that returns true as soon as an entry has both the same RepairGroupID and
        /// the same RepairComponentID as item.
        /// </summary>
        public bool Exists(TLRepairGroupComponent item)
        {
            foreach (TLRepairGroupComponent _item in this)
            {
                if (item.RepairGroupID.Equals(_item.RepairGroupID))
                {
                    if (item.RepairComponentID.Equals(_item.RepairComponentID))
                        return true;
                }
            }
            return false;
        }

        public TLRepairGroupComponentList Save()
        {

            Logger.Info("TLRepairGroupComponentList Save");

            // UpdateChild runs the child update on this list in place, so the returned reference
            // is this same object, not a new copy.
            DataPortal.UpdateChild(this);

            return this;
        }
        #endregion

        #region " Public Checks "

        public void CanRemove(int repairGroupComponentID)
        {

            // Throws when the foreign key check returns true for this ID and returns normally
            // otherwise; it never removes anything itself.
            if (ForeignKeyInfoList.CheckTLRepairGroupComponentActionIDForeignKeyCount(repairGroupComponentID))
                throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

        }
        #endregion
    }
}
