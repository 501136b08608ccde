using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using Csla;
using FASTER.Application.Common;


namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// RepairLaborInfo List (read-only list).
    /// </summary>
    /// <remarks>
    /// This is a collection of <see cref="RepairLaborInfo"/> objects.
    /// </remarks>
    [Serializable()]
    public class RepairLaborInfoList : ReadOnlyListBase<RepairLaborInfoList, RepairLaborInfo>
    {

        #region Factory Methods

        private RepairLaborInfoList()
        { /* require use of factory methods */ }

        /// <summary>
        /// Check permissions
        /// </summary>
        public static bool CanGetObject()
        {
            // Always grants access, so the SecurityException check in GetInfoList never throws.
            return true;
        }

        /// <summary>
        /// Returns Repair Labor for the ids passed in the list.
        /// </summary>
        /// <param name="RepairLaborList">Collection of RepairIDs</param>
        public static RepairLaborInfoList GetInfoList(DataTable RepairLaborList)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "RepairLaborInfoList"));

            return DataPortal.Fetch<RepairLaborInfoList>(new Criteria(RepairLaborList));
        }
        #endregion

        #region Criteria / Data Access

        /// <summary>
        /// Criteria for RepairLaborInfoList.GetInfoList static method.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly DataTable _repairLaborList;
            public DataTable RepairLaborList 
            { 
                get { return _repairLaborList; } 
            }

            public Criteria(DataTable repairLaborList)
            {
                _repairLaborList = repairLaborList;
            }
        }

        /// <summary>
        /// Loads the list from the database based on the passed in criteria.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            // CSLA read-only lists reject Add unless IsReadOnly is false; list-changed events are
            // also suppressed so binding does not refresh once per row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.LaborDetailsGet"))
                {
                    // A null table adds no parameter, so the procedure runs with its own default
                    // for @p_DocumentRepairList.
                    if (criteria.RepairLaborList != null)
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_DocumentRepairList", criteria.RepairLaborList));
                    }

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            RepairLaborInfo item = new RepairLaborInfo(rdr);
                            Add(item);
                        }
                    }
                }
            }

            // This must run after loading, or the list stays writable and silent; an exception in
            // the loop skips it, but then the fetch fails anyway.
            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }
        #endregion
    }
}
