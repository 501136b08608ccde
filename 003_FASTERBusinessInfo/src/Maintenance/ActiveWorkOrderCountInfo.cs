using System;
using System.Data;
using System.Linq.Expressions;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// The Active Work Order Count Info object
    /// </summary>
    [Serializable()]
    public class ActiveWorkOrderCountInfo : ReadOnlyBase<ActiveWorkOrderCountInfo>
    {
        #region Fields

        /// <summary>
        /// Stores Active Work Order count
        /// </summary>
        public int ActiveWorkOrderCount
        {
            // Values are loaded once by Fetch and never change after that, since this object is
            // read-only.
            get { return GetProperty(ActiveWorkOrderCountProperty); }
        }

        /// <summary>
        /// Stores Work Order Status Desc
        /// </summary>
        public string WorkOrderStatusDesc
        {
            get { return GetProperty(WorkOrderStatusDescProperty); }
        }

        /// <summary>
        /// Count of Work Orders 24 hrs in progress
        /// </summary>
        public int Under24HoursInProgressCount
        {
            get { return GetProperty(Under24HoursInProgressCountProperty); }
        }

        /// <summary>
        /// Count of Work orders 48 hrs in progress
        /// </summary>
        public int Under48HoursInProgressCount
        {
            get { return GetProperty(Under48HoursInProgressCountProperty); }
        }

        /// <summary>
        /// Count of over 48 hours in progress
        /// </summary>
        public int Over48HoursInProgressCount
        {
            get { return GetProperty(Over48HoursInProgressCountProperty); }
        }

        #endregion  // Fields

        #region Factory Methods

        /// <summary>
        /// Constructor
        /// </summary>
        private ActiveWorkOrderCountInfo()
        {
            // require use of factory methods
        }

        #endregion // Factory Methods

        #region Factory Methods

        /// <summary>
        /// Only the owning list builds rows, through this constructor, while its reader sits on the
        /// current row.
        /// </summary>
        internal ActiveWorkOrderCountInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion // Factory Methods

        #region Permission Methods

        /// <summary>
        /// Anyone can get an object
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion // Permission Methods

        #region Data Access

        /// <summary>
        /// Handles loading a single positon
        /// </summary>
        /// <param name="rdr"></param>
        private void Fetch(NullableDataReader rdr)
        {
            // Each row holds the counts for one work order status, so the list has one entry per
            // status the procedure returns.
            LoadProperty(ActiveWorkOrderCountProperty, rdr.GetInt32("ActiveWorkOrderCount"));
            // Special characters are removed from the status text before it is stored, so this
            // value may not equal the raw StatusDesc column.
            LoadProperty(WorkOrderStatusDescProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("StatusDesc")));
            // The three hour buckets are read as separate columns; this code does not check that
            // they add up to ActiveWorkOrderCount.
            LoadProperty(Under24HoursInProgressCountProperty, rdr.GetInt32("Under24HoursInProgressCount"));
            LoadProperty(Under48HoursInProgressCountProperty, rdr.GetInt32("Under48HoursInProgressCount"));
            LoadProperty(Over48HoursInProgressCountProperty, rdr.GetInt32("Over48HoursInProgressCount"));
        }

        #endregion

        #region DataPortal_Xyz

        /// <summary>
        /// Register Property
        /// </summary>
        private static readonly PropertyInfo<int> ActiveWorkOrderCountProperty = RegisterProperty<int>(c => c.ActiveWorkOrderCount);

        /// <summary>
        /// Each lambda must name the property it backs, or GetProperty and LoadProperty will refer
        /// to different fields.
        /// </summary>
        private static readonly PropertyInfo<string> WorkOrderStatusDescProperty = RegisterProperty<string>(c => c.WorkOrderStatusDesc);

        private static readonly PropertyInfo<int> Under24HoursInProgressCountProperty = RegisterProperty<int>(c => c.Under24HoursInProgressCount);

        private static readonly PropertyInfo<int> Under48HoursInProgressCountProperty = RegisterProperty<int>(c => c.Under48HoursInProgressCount);

        private static readonly PropertyInfo<int> Over48HoursInProgressCountProperty = RegisterProperty<int>(c => c.Over48HoursInProgressCount);

        #endregion // DataPortal_Xyz
    }
}
