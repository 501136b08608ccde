/*
 * Loads every alert code mapping that matches an alert and/or code filter as a list of child
 * AlertCodeMapping objects, and saves changes to them in one transaction. Fetch reads all rows
 * from the same procedure the single object uses and hands each row to the child constructor;
 * DataPortal_Update then lets the CSLA list logic save each child, deleted ones through their
 * Child_DeleteSelf.
 */
using System;
using System.Security;
using System.Data;

using Csla;
using Csla.Data;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Maintenance
{
    /// <summary>
    /// AlertCodeMapping Business List
    /// </summary>
    [Serializable]
    public class AlertCodeMappingList : BusinessListBase<AlertCodeMappingList, AlertCodeMapping>
    {
        #region Constructor

        private AlertCodeMappingList()
        { /* Require use of factory method */ }

        #endregion

        #region Factory

        public static AlertCodeMappingList GetAlertCodeMappingList(AlertMappingCriteria mappingCriteria)
        {
            return DataPortal.Fetch<AlertCodeMappingList>(mappingCriteria);
        }

        /// <summary>
        /// Runs on the calling side inside a TransactionScope, so all child saves commit or roll
        /// back together.
        /// </summary>
        [RunLocal]
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Child_Update();
        }


        private void DataPortal_Fetch(AlertMappingCriteria criteria)
        {
            // List-changed events are off while rows are added so bound views are not notified
            // once per row; they are turned back on after the reader is done.
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager cnn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cnn.CreateCommand(CommandType.StoredProcedure, "maint.AlertCodeMappingGet"))
                {
                    // Set up your Input Parameters
                    if (criteria.AlertID > 0)
                        cmd.Parameters.Add(cnn.CreateParameter("@p_AlertID", criteria.AlertID));

                    // Same positive-only filtering as the single object's fetch.
                    if (criteria.AlertCodeID > 0)
                        cmd.Parameters.Add(cnn.CreateParameter("@p_AlertCodeID", criteria.AlertCodeID));

                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // Map your data reader to the list
                        while (rdr.Read())
                        {
                            Add(new AlertCodeMapping(rdr));
                        }
                    } // disposes reader
                } // disposes command
            }  // disposes connection
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
