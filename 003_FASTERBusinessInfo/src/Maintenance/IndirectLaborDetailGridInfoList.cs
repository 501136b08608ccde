using Csla;
using FASTER.Application.Common;
using System;
using System.Data;
using System.Security;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// Retrieves the data required to display indirect labor records for the indirect labor detail grid.
    /// </summary>
    /// <seealso cref="Csla.ReadOnlyListBase{FASTER.BusinessInfo.Maintenance.IndirectLaborDetailGridInfoList, FASTER.BusinessInfo.Maintenance.IndirectLaborDetailGridInfo}" />
    [Serializable]
    public class IndirectLaborDetailGridInfoList : ReadOnlyListBase<IndirectLaborDetailGridInfoList, IndirectLaborDetailGridInfo>
    {
        #region -Private Constructors-

        private IndirectLaborDetailGridInfoList() { /* Require use of factory methods */ }

        #endregion

        #region -Public Methods-

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns><c>true</c> if this instance [can get object]; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            // Always true, so the SecurityException checks in both factory methods never fire for
            // this list; unlike the planned labor info, no permission is consulted here.
            return true;
        }

        /// <summary>
        /// Gets the information list.
        /// </summary>
        /// <param name="technicianID">The technician identifier.</param>
        /// <param name="indirectRepairID">The indirect repair identifier.</param>
        /// <param name="maintShopID">The maintenance shop identifier.</param>
        /// <param name="laborShiftID">The labor shift identifier.</param>
        /// <param name="beginDate">The begin date.</param>
        /// <param name="endDate">The end date.</param>
        /// <returns>IndirectLaborDetailGridInfoList.</returns>
        /// <exception cref="SecurityException">ExceptionResources.ObjectViewNotAllowed</exception>
        public static IndirectLaborDetailGridInfoList GetInfoList(int? technicianID, int? indirectRepairID, int? maintShopID, int? laborShiftID, DateTime? beginDate, DateTime? endDate)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IndirectLaborDetailGridInfoList"));
            }
            // Each null filter is passed through as a null parameter; how the stored procedure
            // treats a null, as "any value" or as no match, is decided in the database, not here.
            return DataPortal.Fetch<IndirectLaborDetailGridInfoList>(new Criteria(technicianID, indirectRepairID, maintShopID, laborShiftID, beginDate, endDate));
        }

        /// <summary>
        /// Gets the export information list.
        /// </summary>
        /// <param name="indirectLaborList">The indirect labor list.</param>
        /// <param name="beginDate">The begin date.</param>
        /// <param name="endDate">The end date.</param>
        /// <returns>IndirectLaborDetailGridInfoList.</returns>
        /// <exception cref="SecurityException">ExceptionResources.ObjectViewNotAllowed</exception>
        public static IndirectLaborDetailGridInfoList GetExportInfoList(DataTable indirectLaborList, DateTime? beginDate, DateTime? endDate)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IndirectLaborDetailGridInfoList"));
            }
            // The table is handed to the fetch as given; an empty or null table is not checked
            // here and reaches the stored procedure unchanged.
            return DataPortal.Fetch<IndirectLaborDetailGridInfoList>(new ExportCriteria(indirectLaborList, beginDate, endDate));
        }

        #endregion

        #region -Data Access-

        private void DataPortal_Fetch(Criteria criteria)
        {
            // List change events are switched off and the read-only flag lifted so Add can be
            // called while rows load; both are restored after the reader is drained.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.IndirectLaborDetailGridGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_TechnicianID", criteria.TechnicianID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_IndirectRepairID", criteria.IndirectRepairID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_MaintShopID", criteria.MaintShopID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_LaborShiftID", criteria.LaborShiftID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_BeginDate", criteria.BeginDate));
                    cmd.Parameters.Add(cm.CreateParameter("@p_EndDate", criteria.EndDate));
                    // One grid row is added per data row, in the order the procedure returns them;
                    // a result with no rows leaves an empty, read-only list.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new IndirectLaborDetailGridInfo(dr));
                        }
                    }
                }
            }
            // These two lines run only when the fetch completes; if the query throws they are
            // skipped, but the failed fetch returns no list to the caller.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Same load pattern as the filter fetch, but rows are selected by the passed table of
        /// indirect labor IDs instead of by technician, repair, shop and shift.
        /// </summary>
        private void DataPortal_Fetch(ExportCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.IndirectLaborDetailGridData"))
                {
                    // The DataTable is bound as a single parameter, so its columns must match the
                    // shape the procedure expects for its ID list.
                    cmd.Parameters.Add(cm.CreateParameter("@p_IndirectLaborIDList", criteria.IndirectLaborList));                    
                    cmd.Parameters.Add(cm.CreateParameter("@p_BeginDate", criteria.BeginDate));
                    cmd.Parameters.Add(cm.CreateParameter("@p_EndDate", criteria.EndDate));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new IndirectLaborDetailGridInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Supporting class used to pass database criteria values from client side to server side.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            #region -Private Members-

            private readonly int? _technicianID;
            private readonly int? _indirectRepairID;
            private readonly int? _maintShopID;
            private readonly int? _laborShiftID;
            private readonly DateTime? _beginDate;
            private readonly DateTime? _endDate;

            #endregion

            #region -As Submitted Properties-

            /// <summary>
            /// Gets the technician identifier.
            /// </summary>
            /// <value>The technician identifier.</value>
            public int? TechnicianID { get { return _technicianID; } }

            /// <summary>
            /// Gets the indirect repair identifier.
            /// </summary>
            /// <value>The indirect repair identifier.</value>
            public int? IndirectRepairID { get { return _indirectRepairID; } }

            /// <summary>
            /// Gets the maintenance shop identifier.
            /// </summary>
            /// <value>The maintenance shop identifier.</value>
            public int? MaintShopID { get { return _maintShopID; } }

            /// <summary>
            /// Gets the labor shift identifier.
            /// </summary>
            /// <value>The labor shift identifier.</value>
            public int? LaborShiftID { get { return _laborShiftID; } }

            /// <summary>
            /// Gets the begin date.
            /// </summary>
            /// <value>The begin date.</value>
            public DateTime? BeginDate { get { return _beginDate; } }

            /// <summary>
            /// Gets the end date.
            /// </summary>
            /// <value>The end date.</value>
            public DateTime? EndDate { get { return _endDate; } }

            #endregion

            #region -Constructors-

            /// <summary>
            /// Initializes a new instance of the <see cref="Criteria"/> class.
            /// </summary>
            /// <param name="technicianID">The technician identifier.</param>
            /// <param name="indirectRepairID">The indirect repair identifier.</param>
            /// <param name="maintShopID">The maintenance shop identifier.</param>
            /// <param name="laborShiftID">The labor shift identifier.</param>
            /// <param name="beginDate">The begin date.</param>
            /// <param name="endDate">The end date.</param>
            public Criteria(int? technicianID, int? indirectRepairID, int? maintShopID, int? laborShiftID, DateTime? beginDate, DateTime? endDate)
            {
                _technicianID = technicianID;
                _indirectRepairID = indirectRepairID;
                _maintShopID = maintShopID;
                _laborShiftID = laborShiftID;
                // Dates are converted to UTC on the client side, before the criteria travel
                // through the data portal, so the procedure compares them with stored UTC values;
                // a null date stays null.
                _beginDate = beginDate.ToUtc();
                _endDate = endDate.ToUtc();
            }

            #endregion
        }

        /// <summary>
        /// Carries the chosen ID table and date range for the export fetch; marked serializable
        /// because the data portal may send it to a remote server.
        /// </summary>
        [Serializable]
        private class ExportCriteria
        {
            #region -Private Members-

            private readonly DataTable _indirectLaborList;
            private readonly DateTime? _beginDate;
            private readonly DateTime? _endDate;

            #endregion

            #region -As Submitted Properties-

            /// <summary>
            /// Gets the indirect labor list.
            /// </summary>
            /// <value>The indirect labor list.</value>
            public DataTable IndirectLaborList { get { return _indirectLaborList; } }
            /// <summary>
            /// Gets the begin date.
            /// </summary>
            /// <value>The begin date.</value>
            public DateTime? BeginDate { get { return _beginDate; } }

            /// <summary>
            /// Gets the end date.
            /// </summary>
            /// <value>The end date.</value>
            public DateTime? EndDate { get { return _endDate; } }

            #endregion

            #region -Constructors-

            /// <summary>
            /// Initializes a new instance of the <see cref="ExportCriteria"/> class.
            /// </summary>
            /// <param name="indirectLaborList">The indirect labor list.</param>
            /// <param name="beginDate">The begin date.</param>
            /// <param name="endDate">The end date.</param>
            public ExportCriteria(DataTable indirectLaborList, DateTime? beginDate, DateTime? endDate)
            {
                _indirectLaborList = indirectLaborList;
                // Converted the same way as the grid criteria, so both fetches compare the same
                // UTC range.
                _beginDate = beginDate.ToUtc();
                _endDate = endDate.ToUtc();
            }

            #endregion
        }

        #endregion
    }
}
