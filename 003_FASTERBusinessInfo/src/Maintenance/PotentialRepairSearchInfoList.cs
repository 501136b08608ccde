/*
 * Runs the potential repair search for a PotentialRepairSearchCriteria and holds one
 * PotentialRepairSearchInfo per match. The fetch picks the exact or contains stored procedure. It
 * sends only the filters that are set, together with the completed repair status and the
 * configured row limit. It then reads two result sets: a total count first, used to set
 * ExceedsMaxRecords, and the repair rows second.
 */
using System;
using System.Security;
using Csla;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable]
    public class PotentialRepairSearchInfoList : ReadOnlyListBase<PotentialRepairSearchInfoList, PotentialRepairSearchInfo>
    {
        #region Properties

        /// <summary>
        /// True when the count in the first result set is above the configured limit, so more
        /// repairs matched than were returned; stays false if no count row comes back.
        /// </summary>
        public bool ExceedsMaxRecords { get; set; }
        #endregion
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        private PotentialRepairSearchInfoList()
        { }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Checks if the current user can get this object
        /// </summary>
        /// <returns>true if user has permission, otherwise false</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        public static PotentialRepairSearchInfoList GetInfoList(PotentialRepairSearchCriteria potentialRepairSearchCriteria)
        {
            if (!CanGetObject())
            {
                string ex = string.Format(ExceptionResources.ObjectViewNotAllowed, "PotentialRepairSearchInfoList");
                throw new System.Security.SecurityException(ex);
            }

            return DataPortal.Fetch<PotentialRepairSearchInfoList>(potentialRepairSearchCriteria);
        }
        #endregion

        #region Server-Side Code

        private void DataPortal_Fetch(PotentialRepairSearchCriteria potentialRepairSearchCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            // The same limit is sent as @p_NumberOfRecordToDisplay and compared with the returned
            // count.
            var maxSearchCount = Function.GetSearchMaxCount(SearchMaxLimitKeys.Search.ToString());

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, GetStoredProcedure(potentialRepairSearchCriteria.ExactMatchFlag)))
                {
                    // Blank filters are left off the command rather than sent empty; a DocumentID
                    // of 0 counts as no document.
                    if (!string.IsNullOrEmpty(potentialRepairSearchCriteria.AssetNumber))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNumber", potentialRepairSearchCriteria.AssetNumber));
                    }
                    if (potentialRepairSearchCriteria.DocumentID != 0)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", potentialRepairSearchCriteria.DocumentID));
                    }
                    if (!string.IsNullOrEmpty(potentialRepairSearchCriteria.AssetOrganization))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetOrganization", potentialRepairSearchCriteria.AssetOrganization));
                    }
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairStatus", RepairStatus.Completed.ToString()));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_NumberOfRecordToDisplay", maxSearchCount));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Rows are read only when the count row exists and a second result set
                        // follows; otherwise the list stays empty. Example: a limit of 100 and a
                        // count of 150 set ExceedsMaxRecords true, while a count of exactly 100
                        // leaves it false.
                        if (dr.Read())
                        {
                            ExceedsMaxRecords = dr.GetInt32("NumberOfRecord") > maxSearchCount;
                            if (dr.NextResult())
                            {
                                while (dr.Read())
                                {
                                    Add(new PotentialRepairSearchInfo(dr));
                                }
                            }
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// false selects the contains procedure and true the exact one.
        /// </summary>
        private string GetStoredProcedure(Boolean exactMatchFlag)
        {
            if (!exactMatchFlag)
            {
                return "Maint.PotentialRepairSearchContainsGetAll";
            }
            return "Maint.PotentialRepairSearchExactGetAll";
        }
        #endregion
    }
}
