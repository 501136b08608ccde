using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Single read-only row of the paged grid, built only from an open reader.
    /// </summary>
    [Serializable()]
    public class TLRepairScheduleGridInfo : ReadOnlyBase<TLRepairScheduleGridInfo>
    {
        #region Business Methods

        /// <summary>
        /// Maintains metadata about <see cref="RepairScheduleID"/> property.
        /// </summary>
        public static readonly PropertyInfo<int> RepairScheduleIDProperty = RegisterProperty<int>(c => c.RepairScheduleID);
        /// <summary>
        /// Gets the RepairScheduleID value.
        /// </summary>
        public int RepairScheduleID
        {
            get { return GetProperty(RepairScheduleIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Schedule"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> ScheduleProperty = RegisterProperty<string>(c => c.Schedule);
        /// <summary>
        /// Gets the Schedule value.
        /// </summary>
        public string Schedule
        {
            get { return GetProperty(ScheduleProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsObsolete"/> property.
        /// </summary>
        public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        /// <summary>
        /// Gets the IsObsolete value.
        /// </summary>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }


        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TLRepairScheduleGridInfo"/> class.
        /// </summary>
        public TLRepairScheduleGridInfo()
        {
        }
	
        /// <summary>
        /// Initializes a new instance of the <see cref="TLRepairScheduleGridInfo"/> class.
        /// </summary>
        /// <param name="rdr">The data reader.</param>
        public TLRepairScheduleGridInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Reads columns by name, so their order here does not matter; the grid procedure must
        /// return all three.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<string>(ScheduleProperty, rdr.GetString("Schedule"));
            LoadProperty<bool>(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty<int>(RepairScheduleIDProperty, rdr.GetInt32("RepairScheduleID"));
        }
        #endregion
    }
}
