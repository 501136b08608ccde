using System;
using Csla;
using Csla.Validation;
using Csla.Data;
using System.Data;
using System.Data.SqlClient;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Note that all Property names must be unique
    /// if to be used in the GridManager
    /// See status.aspx for example
    /// </summary>
    [Serializable]
    public class IXLATORepairGroupComponentInfo : ReadOnlyBase<IXLATORepairGroupComponentInfo>
    {
        #region Properties and Methods

        //declare members
        private static readonly PropertyInfo<int> RepairGroupIDProperty = RegisterProperty<int>(typeof(IXLATORepairGroupComponentInfo), new PropertyInfo<int>("RepairGroupID", "Repair Group ID"));
        /// <summary>
        /// Each row pairs one group with one component, so a group ID repeats across rows.
        /// </summary>
        private static readonly PropertyInfo<int> RepairComponentIDProperty = RegisterProperty<int>(typeof(IXLATORepairGroupComponentInfo), new PropertyInfo<int>("RepairComponentID", "Repair Component ID"));
        public static readonly PropertyInfo<string> GroupProperty = RegisterProperty<string>(typeof(IXLATORepairGroupComponentInfo), new PropertyInfo<string>("Group", "Group"));
        public static readonly PropertyInfo<string> GroupDescProperty = RegisterProperty<string>(typeof(IXLATORepairGroupComponentInfo), new PropertyInfo<string>("GroupDesc", "Group Description"));
        public static readonly PropertyInfo<string> ComponentProperty = RegisterProperty<string>(typeof(IXLATORepairGroupComponentInfo), new PropertyInfo<string>("Component", "Component"));
        public static readonly PropertyInfo<string> ComponentDescProperty = RegisterProperty<string>(typeof(IXLATORepairGroupComponentInfo), new PropertyInfo<string>("ComponentDesc", "Component Description"));

        //public properties
        public int RepairGroupID
        {
            get { return GetProperty(RepairGroupIDProperty); }
        }
        public int RepairComponentID
        {
            get { return GetProperty(RepairComponentIDProperty); }
        }
        public string Group
        {
            get { return GetProperty(GroupProperty); }
        }
        public string GroupDesc
        {
            get { return GetProperty(GroupDescProperty); }
        }
        public string Component
        {
            get { return GetProperty(ComponentProperty); }
        }
        public string ComponentDesc
        {
            get { return GetProperty(ComponentDescProperty); }
        }
        #endregion //Property and Methods

        #region Constructors
        /// <summary>
        /// Has no factory of its own. It is built only by IXLATORepairGroupComponentInfoList from
        /// reader rows.
        /// </summary>
        private IXLATORepairGroupComponentInfo() { /* require use of factory methods */ }

        /// <summary>
        ///For internal use only
        /// </summary>
        internal IXLATORepairGroupComponentInfo(NullableDataReader dr)
        {
            // There is no GetIdValue override, so identity and equality follow the ReadOnlyBase
            // default rather than an ID.
            Fetch(dr);
        }
        #endregion // Constructors

        #region Data Access

        /// <summary>
        /// All six columns must be present in the IXLATORepairGroupComponentGet result set, or the
        /// reader throws.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(RepairGroupIDProperty, rdr.GetInt32("RepairGroupID"));
            LoadProperty(GroupProperty, rdr.GetString("Group"));
            LoadProperty(GroupDescProperty, rdr.GetString("GroupDesc"));
            LoadProperty(RepairComponentIDProperty, rdr.GetInt32("RepairComponentID"));
            LoadProperty(ComponentProperty, rdr.GetString("Component"));
            LoadProperty(ComponentDescProperty, rdr.GetString("ComponentDesc"));
        }

        #endregion //Data Access
    }
}
