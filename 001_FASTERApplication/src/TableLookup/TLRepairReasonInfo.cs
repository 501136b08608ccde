/*
 * Holds one read-only repair reason row: ID, reason text, obsolete and billable flags, schedule ID
 * and name, and an optional history reason ID. The static GetInfo overloads pass either an ID or a
 * reason string to the CSLA data portal. The portal then calls the DataPortal_Fetch overload whose
 * parameter type matches. That overload sets one parameter on faster.TLRepairReasonGet, reads the
 * first row and copies it in through Fetch. The list class reuses Fetch through the internal
 * reader constructor, so every path shares one column mapping.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Security;

using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLRepairReasonInfo : ReadOnlyBase<TLRepairReasonInfo>
    {
        #region Business Methods

        /// <summary>
        /// Each property is registered as metadata with a getter only, and its value is set solely
        /// through LoadProperty in Fetch.
        /// </summary>
        private static PropertyInfo<int> RepairReasonIDProperty = RegisterProperty<int>(typeof(TLRepairReasonInfo), new PropertyInfo<int>("RepairReasonID", "ID"));
        public int RepairReasonID
        {
            get { return GetProperty(RepairReasonIDProperty); }
        }

        public static readonly PropertyInfo<string> ReasonProperty = RegisterProperty<string>(typeof(TLRepairReasonInfo), new PropertyInfo<string>("Reason", "Reason"));
        public string Reason
        {
            get { return GetProperty(ReasonProperty); }
        }

        public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLRepairReasonInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        public static readonly PropertyInfo<bool> IsBillableProperty = RegisterProperty<bool>(typeof(TLRepairReasonInfo), new PropertyInfo<bool>("IsBillable", "Is Billable"));
        public bool IsBillable
        {
            get { return GetProperty(IsBillableProperty); }
        }

        public static readonly PropertyInfo<int> RepairScheduleIDProperty = RegisterProperty<int>(typeof(TLRepairReasonInfo), new PropertyInfo<int>("RepairScheduleID", "Schedule ID"));
        public int RepairScheduleID
        {
            get { return GetProperty(RepairScheduleIDProperty); }
        }

        public static readonly PropertyInfo<string> ScheduleProperty = RegisterProperty<string>(typeof(TLRepairReasonInfo), new PropertyInfo<string>("Schedule", "Schedule"));
        public string Schedule
        {
            get { return GetProperty(ScheduleProperty); }
        }

        /// <summary>
        /// Returns RepairReasonID as the identity value that the base class uses for this object.
        /// </summary>
        protected override object GetIdValue()
        {
            return RepairReasonID;
        }


        /// <summary>
        /// Nullable because the column can hold NULL or be missing from the result set; the schema
        /// check in Fetch leaves it null in the second case.
        /// </summary>
        private static PropertyInfo<int?> HistoryReasonIDProperty = RegisterProperty<int?>(typeof(TLRepairReasonInfo), new PropertyInfo<int?>("HistoryReasonID", "HID"));
        public int? HistoryReasonID
        {
            get { return GetProperty(HistoryReasonIDProperty); }
        }


        #endregion

        /// <summary>
        /// Parameterless Constructor
        /// </summary>
        private TLRepairReasonInfo()
        { /* require use of factory methods */

        }
        /// <summary>
        /// Constructor called from the list class when loading its items.
        /// </summary>
        internal TLRepairReasonInfo(NullableDataReader dr)
        {
            // Copies the reader's current row, so the caller must already have advanced the reader
            // with Read.
            Fetch(dr);
        }

        #region Factory Methods


        /// <summary>
        /// Permission gate that both GetInfo overloads check before any database call; a false
        /// result makes them throw SecurityException.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// get via Key
        /// </summary>
        /// <returns></returns>
        public static TLRepairReasonInfo GetInfo(int repairReasonID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairReasonInfo"));
            // The int argument routes to DataPortal_Fetch(int), which looks the row up by
            // @p_RepairReasonID.
            return DataPortal.Fetch<TLRepairReasonInfo>(repairReasonID);
        }

        public static TLRepairReasonInfo GetInfo(string reason)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairReasonInfo"));
            // The string argument routes to DataPortal_Fetch(string), which looks the row up by
            // @p_Reason instead of by ID.
            return DataPortal.Fetch<TLRepairReasonInfo>(reason);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Runs the lookup procedure with the ID and loads only the first returned row; any further
        /// rows are ignored.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = cn.CreateCommand(CommandType.StoredProcedure,
                        "faster.TLRepairReasonGet"))
                {
                    cm.Parameters.Add(cn.CreateParameter("@p_RepairReasonID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true))
                        )
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                            // Returning from inside the using blocks still disposes the reader,
                            // then the command, then the connection.
                            return;
                        }
                    }
                    // Reached only when the procedure returned no row, so an unknown ID surfaces
                    // as a DataPortalException rather than as an empty object.
                    throw new DataPortalException(ExceptionResources.TLRepairReasonInfoGet, this);
                }
            }
        }

        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager cn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = cn.CreateCommand(CommandType.StoredProcedure,
                        "faster.TLRepairReasonGet"))
                {
                    cm.Parameters.Add(cn.CreateParameter("@p_Reason", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true))
                        )
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                            return;
                        }
                    }
                    throw new DataPortalException(ExceptionResources.TLRepairReasonInfoGet, this);
                }
            }
        }

        /// <summary>
        /// Shared column mapping for both single-row fetches and for the list constructor; it reads
        /// the reader's current row by column name.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(RepairReasonIDProperty, rdr.GetInt32("RepairReasonID"));
            LoadProperty(ReasonProperty, rdr.GetString("Reason"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(IsBillableProperty, rdr.GetBoolean("IsBillable"));
            LoadProperty(RepairScheduleIDProperty, rdr.GetInt32("RepairScheduleID"));
            LoadProperty(ScheduleProperty, rdr.GetString("Schedule"));
            // HistoryReasonID is read only when the result set has a column of that name, so
            // readers without it still load. For example, a schema with the column gives a match
            // count of 1 and the value, possibly null, is loaded; a count of 0 leaves the property
            // null.
            if (rdr.GetSchemaTable().Select("ColumnName = 'HistoryReasonID'").Length == 1)
                LoadProperty(HistoryReasonIDProperty, rdr.GetNullableInt32("HistoryReasonID"));
        }

        #endregion
    }
}
