using System;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Read-only view of one schedule entry, fetched by ID or by name.
    /// </summary>
    [Serializable()]
    public class TLRepairScheduleInfo : ReadOnlyBase<TLRepairScheduleInfo>
    {
        #region Business Methods

        /// <summary>
        /// Maintains metadata about <see cref="RepairScheduleID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> RepairScheduleIDProperty = 
            RegisterProperty<int>(typeof(TLRepairScheduleInfo), new PropertyInfo<int>("RepairScheduleID", "ID"));
        /// <summary>
        /// Gets the ID value.
        /// </summary>
        public int RepairScheduleID
        {
            get { return GetProperty(RepairScheduleIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Schedule"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> ScheduleProperty = 
            RegisterProperty<string>(typeof(TLRepairScheduleInfo), new PropertyInfo<string>("Schedule", "Schedule"));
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
        public static readonly PropertyInfo<bool> IsObsoleteProperty = 
            RegisterProperty<bool>(typeof(TLRepairScheduleInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Gets the Is Obsolete value.
        /// </summary>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        /// <summary>
        /// Returns the identifier value of this instance.
        /// </summary>
        /// <returns>
        /// The RepairScheduleID of this instance.
        /// </returns>
        protected override object GetIdValue()
        {
            return RepairScheduleID;
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="TLRepairScheduleInfo"/> object, based on given RepairScheduleID.
        /// </summary>
        /// <param name="repairScheduleID">The RepairScheduleID.</param>
        /// <returns>A reference to the fetched <see cref="TLRepairScheduleInfo"/> object.</returns>
        public static TLRepairScheduleInfo GetInfo(int repairScheduleID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairScheduleInfo"));

            return DataPortal.Fetch<TLRepairScheduleInfo>(repairScheduleID);
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLRepairScheduleInfo"/> object, based on given Schedule.
        /// </summary>
        /// <param name="schedule">The Schedule.</param>
        /// <returns>A reference to the fetched <see cref="TLRepairScheduleInfo"/> object.</returns>
        public static TLRepairScheduleInfo GetInfo(string schedule)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairScheduleInfo"));

            // Looking up by name returns an object with default values when no row matches, unlike
            // the ID lookup, which throws.
            return DataPortal.Fetch<TLRepairScheduleInfo>(schedule);
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TLRepairScheduleInfo"/> class.
        /// </summary>
        private TLRepairScheduleInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Initializes a new instance of the <see cref="TLRepairScheduleInfo"/> class.
        /// </summary>
        /// <param name="dr">The data reader.</param>
        internal TLRepairScheduleInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="TLRepairScheduleInfo"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The RepairScheduleID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairScheduleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairScheduleID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new Csla.DataPortalException(ExceptionResources.TLRepairScheduleInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="TLRepairScheduleInfo"/> object from the database, based on given Schedule.
        /// </summary>
        /// <param name="criteria">The Schedule.</param>
        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairScheduleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Schedule", criteria));

                    // Uses SafeDataReader instead of NullableDataReader, so the second Fetch
                    // overload is the one called here.
                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            // No else branch: a missing name leaves ID zero, Schedule unset and
                            // IsObsolete false.
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="TLRepairScheduleInfo"/> object from the supplied <see cref="NullableDataReader"/>.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(RepairScheduleIDProperty, rdr.GetInt32("RepairScheduleID"));
            LoadProperty(ScheduleProperty, rdr.GetString("Schedule"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
        }

        /// <summary>
        /// Loads a <see cref="TLRepairScheduleInfo"/> object from the supplied <see cref="SafeDataReader"/>.
        /// </summary>
        /// <param name="rdr">The SafeDataReader to use.</param>
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(RepairScheduleIDProperty, rdr.GetInt32("RepairScheduleID"));
            LoadProperty(ScheduleProperty, rdr.GetString("Schedule"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
        }
        #endregion
    }
}
