/*
 * Loads a read-only list of WorkOrderRepairsInfo items for a maintenance shop and a date range.
 * GetInfoList checks CanGetObject, packs its arguments into the private Criteria and calls
 * DataPortal.Fetch, which runs DataPortal_Fetch(Criteria). That method converts both dates with
 * Function.ToUtc, calls Maint.WorkOrderRepairsGet and builds one item per row through the item's
 * internal reader constructor, with the list made writable only while it is filled.
 */
using System;
using Csla;
using System.Security;
using System.Linq;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// WorkOrderRepairsInfoList (read only list).<br/>
    /// This is a generated base class of <see cref="WorkOrderRepairsInfoList"/> business object.
    /// </summary>
    [Serializable]
    public class WorkOrderRepairsInfoList : ReadOnlyListBase<WorkOrderRepairsInfoList, WorkOrderRepairsInfo>
    {
        #region Criteria
        /// <summary>
        /// The shop ID is a string here, unlike the int? shop ID in the work order list's criteria.
        /// The date field initializers run before the constructor body, which then overwrites them
        /// with the given dates.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly string _maintShopID;
            private readonly bool _isRepairStatusComplete;
            public Criteria(string maintShopID, DateTime startDate, DateTime endDate)
            {
                _maintShopID = maintShopID;
                _startDate = startDate;
                _endDate = endDate;
            }

            private readonly DateTime _startDate = DateTime.MinValue;
            private readonly DateTime _endDate = DateTime.MinValue;
            public string MaintShopID { get { return this._maintShopID; } }
            public DateTime StartDate { get { return this._startDate; } }
            public DateTime EndDate { get { return this._endDate; } }
            public bool IsRepairStatusComplete { get { return this._isRepairStatusComplete; } }
        }
        #endregion

        #region Constructors

        private WorkOrderRepairsInfoList()
        { /* require use of factory method */ }
        /// <summary>
        /// The dates go in as the caller gives them. Conversion with Function.ToUtc happens inside
        /// the fetch, not here.
        /// </summary>
        public static WorkOrderRepairsInfoList GetInfoList(string maintShopID, DateTime startDate, DateTime endDate)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderRepairsInfoList"));
            return DataPortal.Fetch<WorkOrderRepairsInfoList>(new Criteria(maintShopID, startDate, endDate));
        }
        #endregion

        #region Authorization Rules

        /// <summary>
        /// Can the user perform the requested action against this type of object.
        /// </summary>
        /// <returns>
        /// <c>True</c> if the action is allowed.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion Authorization Rules
        #region Factory Methods

        /// <summary>
        /// Load a <see cref="WorkOrderRepairsInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            // temporarily allow modifications
            RaiseListChangedEvents = false;
            // Cleared so that Add is allowed while the rows load. It is set back to true after the
            // reader is done.
            IsReadOnly = false;

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderRepairsGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_MaintShopID", criteria.MaintShopID));
                    // Both range ends go through the same conversion, so the procedure compares
                    // them in one consistent form.
                    cmd.Parameters.Add(cm.CreateParameter("@p_StartDate", Function.ToUtc(criteria.StartDate)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_EndDate", Function.ToUtc(criteria.EndDate)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_IsRepairStatusComplete", criteria.IsRepairStatusComplete));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Each row becomes one item through the internal constructor, which reads
                        // the current row. A result with no rows leaves the list empty.
                        while (dr.Read())
                        {
                            Add(new WorkOrderRepairsInfo(dr));
                        }
                    }
                }
            }

            // restore the read only state and events
            IsReadOnly = true;
            // Restored last, so the finished read-only list is what bound views see once
            // notifications resume.
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
