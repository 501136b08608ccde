/*
 * Loads every row returned by the maint.AlertRepairMappingGet stored procedure into an editable
 * CSLA list of AlertRepairMapping children, and saves changed children back in one transaction.
 * GetAlertRepairMappingList goes through DataPortal.Fetch to the parameterless DataPortal_Fetch.
 * Saving the list reaches DataPortal_Update.
 */
using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Maintenance
{
    [Serializable()]
    public class AlertRepairMappingList : BusinessListBase<AlertRepairMappingList, AlertRepairMapping>
    {
        #region Criteria

        #endregion

        #region "Authorization Rules"

        #endregion
        #region Validation Rules

        #endregion

        #region Properties and Methods

        #endregion

        #region Constructors

        /// <summary>
        /// Private, so instances come only through the data portal factory below.
        /// </summary>
        private AlertRepairMappingList() { }

        #endregion

        #region Factory Methods

        public static AlertRepairMappingList GetAlertRepairMappingList()
        {
            return DataPortal.Fetch<AlertRepairMappingList>();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal keeps the save in the calling process, and the Transactional attribute wraps
        /// all child saves in one TransactionScope so they commit or roll back together.
        /// </summary>
        [RunLocal()]
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Child_Update();
        }

        private void DataPortal_Fetch()
        {
            // List-changed events are off while loading so the Add calls do not each raise a
            // notification, and they are switched back on after the last row.
            this.RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "maint.AlertRepairMappingGet"))
                {
                    // SafeDataReader wraps the raw reader so that AlertRepairMapping gets default
                    // values instead of database nulls.
                    using (var rdr = new Csla.Data.SafeDataReader(cmd.ExecuteReader()))
                    {
                        while (rdr.Read())
                        {
                            Add(new AlertRepairMapping(rdr));
                        }
                    }
                }
            }
            this.RaiseListChangedEvents = true;
        }
        #endregion
    }
}
