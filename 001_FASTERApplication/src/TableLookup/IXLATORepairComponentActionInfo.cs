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
    public class IXLATORepairComponentActionInfo : ReadOnlyBase<IXLATORepairComponentActionInfo>
    {
        #region Properties and Methods

        //declare members
        private static readonly PropertyInfo<int> RepairActionIDProperty = RegisterProperty<int>(typeof(IXLATORepairComponentActionInfo), new PropertyInfo<int>("RepairActionID", "ID"));
        /// <summary>
        /// The Action and ActionDesc descriptors are public for outside reference, while the ID
        /// descriptor stays private.
        /// </summary>
        public static readonly PropertyInfo<string> ActionProperty = RegisterProperty<string>(typeof(IXLATORepairComponentActionInfo), new PropertyInfo<string>("Action", "Action"));
        public static readonly PropertyInfo<string> ActionDescProperty = RegisterProperty<string>(typeof(IXLATORepairComponentActionInfo), new PropertyInfo<string>("ActionDesc", "Action Description"));

        //public properties
        public int RepairActionID
        {
            get { return GetProperty(RepairActionIDProperty); }
        }
        public string Action
        {
            get { return GetProperty(ActionProperty); }
        }
        public string ActionDesc
        {
            get { return GetProperty(ActionDescProperty); }
        }
        #endregion //Property and Methods

        #region Constructors
        /// <summary>
        /// There are no factory or fetch methods here. Instances come only from
        /// IXLATORepairComponentActionInfoList through the internal constructor.
        /// </summary>
        private IXLATORepairComponentActionInfo()
        { /* require use of factory methods */ }

        /// <summary>
        ///For internal use only
        /// </summary>
        internal IXLATORepairComponentActionInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion // Constructors

        #region Data Access

        /// <summary>
        /// Reads RepairActionID, Action and ActionDesc. The procedure's result set must contain
        /// these column names.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(RepairActionIDProperty, rdr.GetInt32("RepairActionID"));
            LoadProperty(ActionProperty, rdr.GetString("Action"));
            LoadProperty(ActionDescProperty, rdr.GetString("ActionDesc"));
                      
        }
        #endregion //Data Access
    }
}
