/*
 * Runs the part issue search and fills a read-only list with one PartIssueSearchInfo per matching
 * row. GetInfoList takes a PartIssueSearchCriteria and sends it through the data portal to
 * DataPortal_Fetch. DataPortal_Fetch looks up the configured maximum row count, and
 * SetSearchParameters binds the criteria and that limit to the stored procedure. The procedure's
 * first result set holds a count that sets ExceedsMaxRecords, and its second result set holds the
 * rows. Callers can read ExceedsMaxRecords after loading to tell whether more matches exist than
 * the limit.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// PartIssueSearchInfoList (Read only list object).
    /// </summary>
    /// <remarks>
    /// This is a generated base class of <see cref="PartIssueSearchInfoList"/> business object.
    /// </remarks>	
    [Serializable]
    public class PartIssueSearchInfoList : ReadOnlyListBase<PartIssueSearchInfoList, PartIssueSearchInfo>
    {
        /// <summary>
        /// Set during the fetch from the first result set. It stays false if that result set has no
        /// row.
        /// </summary>
        public bool ExceedsMaxRecords { get; set; }

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PartIssueSearchInfoList"/> class.
        /// </summary>
        /// <remarks>
        /// This constructor is private to force the use of the factory method.
        /// </remarks>
        private PartIssueSearchInfoList()
        { /* Require use of factory method */ }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether the current user can create a new <see cref="PartIssueSearchInfoList"/> object.
        /// </summary>
        /// <returns>A value indicating whether the current user can create a new object.</returns>
        public static bool CanGetObject()
        {
            // While this returns true, GetInfoList never raises its SecurityException.
            return true;
        }

        /// <summary>
        /// Factory method. Loads a <see cref="PartIssueSearchInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="PartIssueSearchInfoList"/> collection.</returns>
        public static PartIssueSearchInfoList GetInfoList(PartIssueSearchCriteria partIssueSearchCriteria)
        {

            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartIssueSearchInfoList"));

            // The caller's criteria object goes straight to the data portal, which calls
            // DataPortal_Fetch with it.
            return DataPortal.Fetch<PartIssueSearchInfoList>(partIssueSearchCriteria);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(PartIssueSearchCriteria partIssueSearchCriteria)
        {

            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            // The limit is looked up by the enum member's name, is passed to the procedure and is
            // also used below to decide ExceedsMaxRecords.
            int numberOfRecordToDisplay = Function.GetSearchMaxCount(SearchMaxLimitKeys.Repair.ToString());

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartIssueSearchGet"))
                {
                    // The timeout comes from configuration through Function rather than the
                    // provider default, so the search runs under its own time limit.
                    cmd.CommandTimeout = Function.PartIssueSearchTimeout();
                    SetSearchParameters(ctx, cmd, partIssueSearchCriteria, numberOfRecordToDisplay);

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // If the first result set is empty, no items are read at all and
                        // ExceedsMaxRecords stays false.
                        if (dr.Read())
                        {
                            // The comparison is strictly greater than. With a limit of 500, a
                            // count of 730 sets true, while a count of exactly 500 sets false.
                            this.ExceedsMaxRecords = dr.GetInt32("NumberOfRecord") > numberOfRecordToDisplay ? true : false;

                            // The rows come from the second result set; if the procedure returns
                            // none, the list stays empty.
                            if (dr.NextResult())
                            {
                                while (dr.Read())
                                {
                                    this.Add(new PartIssueSearchInfo(dr));
                                }
                            }
                        }

                        

                    }

                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Binds all fifteen criteria values plus the row limit as named parameters; null criteria
        /// values are passed through as given.
        /// </summary>
        private void SetSearchParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd,
            PartIssueSearchCriteria partIssueSearchCriteria, int numberOfRecordToDisplay)
        {


            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNumber", partIssueSearchCriteria.AssetNumber));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Class", partIssueSearchCriteria.Class));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartNumber", partIssueSearchCriteria.PartNumber));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Year", partIssueSearchCriteria.Year));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModelID", partIssueSearchCriteria.ModelID));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MakeID", partIssueSearchCriteria.MakeID));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartName", partIssueSearchCriteria.PartName));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ToDate", partIssueSearchCriteria.ToDate));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FromDate", partIssueSearchCriteria.FromDate));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupID", partIssueSearchCriteria.RepairGroupID));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairComponentID", partIssueSearchCriteria.RepairComponentID));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ExactMatchFlag", partIssueSearchCriteria.ExactMatchFlag));
            cmd.Parameters.Add(ctx.CreateParameter("@p_EngineID", partIssueSearchCriteria.EngineID));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", partIssueSearchCriteria.Storeroom));
            cmd.Parameters.Add(ctx.CreateParameter("@p_NumberOfRecordToDisplay", numberOfRecordToDisplay));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartStatus", partIssueSearchCriteria.PartStatus));
        }

        #endregion

    }
}
