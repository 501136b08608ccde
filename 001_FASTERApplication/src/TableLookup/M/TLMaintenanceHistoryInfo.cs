using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup.M
{
    /// <summary>
    /// TLMaintenanceHistoryInfo (read only object).<br/>
    /// This is a generated <see cref="TLMaintenanceHistoryInfo"/> business object.
    /// </summary>
    [Serializable]
    public class TLMaintenanceHistoryInfo : ReadOnlyBase<TLMaintenanceHistoryInfo>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="HistoryReasonID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> HistoryReasonIDProperty = RegisterProperty<int>(p => p.HistoryReasonID);
        /// <summary>
        /// Gets the History reason ID.
        /// </summary>
        /// <value>The History reason ID.</value>
        public int HistoryReasonID
        {
            get
            {
                // Key of the maintenance history row.
                return GetProperty(HistoryReasonIDProperty);
            }
        }

        
        /// <summary>
        /// Maintains metadata about <see cref="RepairReasonID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> RepairReasonIDProperty = RegisterProperty<int>(p => p.RepairReasonID);
        /// <summary>
        /// Gets the repair reason ID.
        /// </summary>
        /// <value>The repair reason ID.</value>
        public int RepairReasonID
        {
            get
            {
                // The repair reason this entry counts toward maintenance history.
                return GetProperty(RepairReasonIDProperty);
            }
        }

        /// <summary>
        /// Maintains metadata about <see cref="RepairReason"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> RepairReasonProperty = RegisterProperty<string>(p => p.RepairReason);
        /// <summary>
        /// Gets the repair reason.
        /// </summary>
        /// <value>The repair reason.</value>
        public string RepairReason
        {
            get
            {
                // Read from the Reason column with GetString, so that column is expected to be
                // non-null.
                return GetProperty(RepairReasonProperty);
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TLMaintenanceHistoryInfo"/> class.
        /// </summary>
        private TLMaintenanceHistoryInfo()
        { /* Require use of factory method */ }

        /// <summary>
        /// Initializes a new instance of the <see cref="TLMaintenanceHistoryInfo"/> class.
        /// </summary>
        /// <param name="rdr">The rdr.</param>
        internal TLMaintenanceHistoryInfo(NullableDataReader rdr)
        {
            // Used by the info list; the reader must already be on a row.
            Fetch(rdr);
        }
        #endregion

        #region Authorization Rules

        /// <summary>
        /// Determines whether the user can get a <see cref="TLMaintenanceHistoryInfo"/> object.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the object can be retrieved; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // Always true; kept so the factory keeps its check.
            return true;
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Gets an existing business object of type <see cref="TLMaintenanceHistoryInfo"/>.
        /// </summary>
        /// <param name="repairReasonID">The repair reason ID.</param>
        /// <returns>A reference to the fetched business object.</returns>
        public static TLMaintenanceHistoryInfo GetInfo(int repairReasonID)
        {
            if (!CanGetObject()) 
                throw new SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "TLMaintenanceHistoryInfo"));

            // The argument is a repair reason ID, not the HistoryReasonID key.
            return DataPortal.Fetch<TLMaintenanceHistoryInfo>(repairReasonID);
        }


        /// <summary>
        /// Called by the server-side DataPortal to create a business object.
        /// </summary>
        /// <param name="criteria">The repair reason ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMaintenanceHistoryGet"))
                {
                    // Filters by repair reason; only the first row returned is used.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                            return;
                        }
                    }
                }
            }
            // No history entry for this repair reason raises an exception rather than returning
            // null.
            throw new DataPortalException(ExceptionResources.TLMaintenanceHistoryInfoGet, this);
        }


        /// <summary>
        /// Fetch all the information from a data reader populated with attrib and value pairs.
        /// </summary>
        /// <param name="dr">A <see cref="NullableDataReader"/> object containing the maintenance history information.</param>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(HistoryReasonIDProperty, dr.GetInt32("HistoryReasonID"));
            LoadProperty(RepairReasonIDProperty, dr.GetInt32("RepairReasonID"));
            // This is the only one of the three reads here that uses the Reason column.
            LoadProperty(RepairReasonProperty, dr.GetString("Reason"));
        }
        #endregion
    }
}
