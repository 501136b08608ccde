/*
 * Runs pending-repair searches and loads the rows into a read-only list of PendingRepairSearchInfo
 * items. Two factory overloads feed the CSLA data portal. A search string plus exact-match flag is
 * wrapped in the private BasicSearchCriteria and runs one of two stored procedures. A
 * PendingRepairSearchCriteria object instead drives a SQL text query built by GetSearchQuery and
 * GetConditionalParameters. The data portal picks the DataPortal_Fetch overload by criteria type.
 * In the text path each filter adds a WHERE clause only when its field is set, and the fetch binds
 * the matching parameters under the same tests, so both must change together.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using FASTER.Application.Common;
using Csla;

namespace FASTER.BusinessInfo.Maintenance
{
    #region Business Methods

    #region Business Methods

    /// <summary>
    /// Items are added only inside the fetch methods; outside them the list stays read-only.
    /// </summary>
    [Serializable()]
    public class PendingRepairSearchInfoList : ReadOnlyListBase<PendingRepairSearchInfoList, PendingRepairSearchInfo>
    {
        #region Authorization

        private PendingRepairSearchInfoList()
        { }

        /// <summary>
        /// Determine if an object can be loaded.
        /// </summary>
        public static bool CanGetObject()
        {
            // Returns true unconditionally, so the SecurityException in both factories is never
            // raised by the code here.
            return true;
        }

        #endregion
        #region Factory Methods
        /// <summary>
        /// Retrieves an existing list of PendingRepairSearchInfoList.
        /// </summary>     
        public static PendingRepairSearchInfoList GetInfoList(string searchString,bool exactMatchFlag)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed,
                    "PendingRepairSearchInfoList"));
            // Wrapping the two values in BasicSearchCriteria routes the call to the
            // BasicSearchCriteria fetch overload and the stored-procedure path.
            return DataPortal.Fetch<PendingRepairSearchInfoList>(new BasicSearchCriteria(searchString,exactMatchFlag));
        }

        public static PendingRepairSearchInfoList GetInfoList(PendingRepairSearchCriteria pendingRepairSearchCriteria)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed,
                    "PendingRepairSearchInfoList"));
            // The criteria object itself is the data portal argument, which selects the
            // dynamic-query fetch; it is Serializable so the portal can pass it.
            return DataPortal.Fetch<PendingRepairSearchInfoList>
                (pendingRepairSearchCriteria);
        }
        #endregion
        #region Class-Level Data Access

        /// <summary>
        /// Private immutable carrier for the simple search; it is Serializable so the data portal
        /// can pass it, and its values are set once in the constructor.
        /// </summary>
        [Serializable]
        private class BasicSearchCriteria
        {
            private readonly string _searchString = string.Empty;
            private readonly bool _exactMatchFlag;
            /// <summary>
            /// search string
            /// </summary>
            public string SearchString
            {
                get { return _searchString; }
            }
            /// <summary>
            /// boolean value based on exact or contains search
            /// </summary>
            public bool ExactMatchFlag
            {
                get { return _exactMatchFlag; }
            }
            /// <param name="searchString">Search word</param>
            /// <param name="exactMatchFlag">Boolean Value based on Exact or contains search</param>
            public BasicSearchCriteria(string searchString, bool exactMatchFlag)
            {
                _searchString = searchString;
                _exactMatchFlag = exactMatchFlag;

            }
        }
        /// <summary>
        /// Load PendingRepairSearchInfo objects from the database.
        /// </summary>
        private void DataPortal_Fetch(BasicSearchCriteria basicSearchCriteria)
        {
            // Change events are off and the read-only lock is lifted while rows are added; both
            // are restored after the reader is closed.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager connectionManager =
                    ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connectionManager.CreateCommand(
                    CommandType.StoredProcedure, GetStoredProcedure(basicSearchCriteria.ExactMatchFlag)))
                {
                    // The same search string is bound under the asset number, serial number and
                    // license parameter names, so the procedure receives it three times.
                    command.Parameters.Add(connectionManager
                        .CreateParameter("@p_AssetNumber",
                                          basicSearchCriteria.SearchString));
                    command.Parameters.Add(connectionManager
                        .CreateParameter("@p_SerialNumber",
                                          basicSearchCriteria.SearchString));
                    command.Parameters.Add(connectionManager
                        .CreateParameter("@p_License",
                                          basicSearchCriteria.SearchString));                    
                    using (NullableDataReader data = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (data.Read())
                            this.Add(new PendingRepairSearchInfo(data));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        /// <summary>
        /// Loads PendingRepairSearchInfo objects from the database based on the passed search criteria
        /// </summary>
        /// <param name="pendingRepairSearchCriteria"></param>
        private void DataPortal_Fetch(PendingRepairSearchCriteria pendingRepairSearchCriteria)
        {

            // Same unlock, load and relock sequence as the stored-procedure fetch, here around a
            // text command.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager connectionManager =
                    ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connectionManager.CreateCommand(
                    CommandType.Text, GetSearchQuery(pendingRepairSearchCriteria)))
                {                                  
                    // Each parameter is added under the same test GetConditionalParameters uses to
                    // emit the clause that names it. If one side changes without the other, the
                    // SQL names a parameter that was not supplied. For example, Year = 2015 adds
                    // both ([Year] = @p_Year) and @p_Year, while Year = 0 adds neither.
                    if (pendingRepairSearchCriteria.SearchString != string.Empty)
                    {
                        command.Parameters.Add(connectionManager
                            .CreateParameter("@p_AssetNumber", pendingRepairSearchCriteria.SearchString));

                        command.Parameters.Add(connectionManager
                            .CreateParameter("@p_SerialNumber", pendingRepairSearchCriteria.SearchString));

                        command.Parameters.Add(connectionManager
                            .CreateParameter("@p_License", pendingRepairSearchCriteria.SearchString));
                    }
                    if (pendingRepairSearchCriteria.AssetOrganization != string.Empty)
                        command.Parameters.Add(connectionManager
                            .CreateParameter("@p_AssetOrganization", pendingRepairSearchCriteria.AssetOrganization));
                    if (pendingRepairSearchCriteria.Year != 0)
                        command.Parameters.Add(connectionManager
                            .CreateParameter("@p_Year", pendingRepairSearchCriteria.Year));
                    if (pendingRepairSearchCriteria.MakeID != 0)
                        command.Parameters.Add(connectionManager
                            .CreateParameter("@p_MakeID", pendingRepairSearchCriteria.MakeID));
                    if (pendingRepairSearchCriteria.ModelID != 0)
                        command.Parameters.Add(connectionManager
                            .CreateParameter("@p_ModelID", pendingRepairSearchCriteria.ModelID));
                    if (pendingRepairSearchCriteria.AssetClass != string.Empty)
                        command.Parameters.Add(connectionManager
                            .CreateParameter("@p_AssetClass", pendingRepairSearchCriteria.AssetClass));
                    if (pendingRepairSearchCriteria.MaintShopID != 0)
                        command.Parameters.Add(connectionManager
                            .CreateParameter("@p_MaintShopID", pendingRepairSearchCriteria.MaintShopID));
                    if (pendingRepairSearchCriteria.AssetDepartment != string.Empty)
                        command.Parameters.Add(connectionManager
                            .CreateParameter("@p_AssetDepartment", pendingRepairSearchCriteria.AssetDepartment));
                    if (pendingRepairSearchCriteria.Technician != string.Empty)
                        command.Parameters.Add(connectionManager
                            .CreateParameter("@p_TechnicianID", pendingRepairSearchCriteria.Technician));
                    // A start date adds both the date and the time zone id, because the date
                    // clause converts EstimatedStartDate to local time with @p_TimeZone before
                    // comparing.
                    if (pendingRepairSearchCriteria.StartDate != null)
                    {
                        command.Parameters.Add(connectionManager
                            .CreateParameter("@p_CreatedDate", pendingRepairSearchCriteria.StartDate));
                        command.Parameters.Add(connectionManager
                            .CreateParameter("@p_TimeZone", pendingRepairSearchCriteria.TimeZoneID));
                    }

                    if (pendingRepairSearchCriteria.RecallNumber != string.Empty)
                        command.Parameters.Add(connectionManager
                            .CreateParameter("@p_RecallNumber", pendingRepairSearchCriteria.RecallNumber));

                    // Added in every case, but the query text names @p_IsCompleted only when
                    // IsCompleted is false, so the value it carries into the SQL is false.
                    command.Parameters.Add(connectionManager
                        .CreateParameter("@p_IsCompleted", pendingRepairSearchCriteria.IsCompleted));

                    using (NullableDataReader data = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (data.Read())
                            this.Add(new PendingRepairSearchInfo(data));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Determines stored procedure name based on SearchType
        /// </summary>
        /// <param name="exactMatchFlag">boolean value specifying whether exact search or contains search is to be considered</param>
        /// <returns>StoreProcedurName if valid procedure is found</returns>
        private string GetStoredProcedure(bool exactMatchFlag)
        {
            // True selects the exact-match procedure and false the contains procedure; both
            // receive the same three parameters.
            if (exactMatchFlag)
                return "Maint.PendingRepairAssetSearchExactGetAll";
            else
                return "Maint.PendingRepairAssetSearchContainsGetAll";            
        }

        /// <summary>
        /// Generates dynamic query based on the input search criteria
        /// </summary>
        /// <param name="pendingRepairSearchCriteria"></param>
        /// <returns></returns>
        private string GetSearchQuery(PendingRepairSearchCriteria pendingRepairSearchCriteria)
        {
            StringBuilder sb = new StringBuilder();
            // Builds one display string from the group, component and action descriptions; the C#
            // \\ escape puts a single backslash between them.
            sb.Append("SELECT (faster.TLRepairGroup.GroupDesc+' \\ '+faster.TLRepairComponent.ComponentDesc+' \\ '+faster.TLRepairAction.ActionDesc) AS RepairDesc,");
            sb.Append(" Maint.PendingRepair.PendingRepairID,");
            sb.Append("Maint.PendingRepairAsset.EstimatedStartDate,");
            sb.Append(" Maint.PendingRepair.RecallNumber,");
            sb.Append(" faster.TLLaborStandard.LaborStandardHours,");
            sb.Append(" faster.TLMaintShop.MaintShop,faster.TLMaintShop.MaintShopDesc,");
            // COUNT of AssetID skips nulls, so a pending repair with no asset rows through the
            // left join reports 0 assets assigned.
            sb.Append(" COUNT (Maint.PendingRepairAsset.AssetID)  AS AssetsAssigned ,");
            // Correlated subquery that counts completed asset rows for the same pending repair and
            // the same EstimatedStartDate as the current group, so the completed count lines up
            // with the per-date grouping.
            sb.Append("(SELECT COUNT(PRA .IsCompleted) as AssetCompletedCount FROM Maint.PendingRepairAsset PRA WHERE PRA.IsCompleted = 1 AND PRA.PendingRepairID = Maint.PendingRepair.PendingRepairID and PRA.EstimatedStartDate=Maint.PendingRepairAsset.EstimatedStartDate) AS AssetsCompleted ");
            
            // Every join is a LEFT JOIN, so pending repairs without assets or lookup rows still
            // appear unless a WHERE filter on a joined column removes them.
            sb.Append(" FROM Maint.PendingRepair");
            sb.Append(" LEFT JOIN Maint.PendingRepairAsset ON Maint.PendingRepair.PendingRepairID=Maint.PendingRepairAsset.PendingRepairID");
            sb.Append(" LEFT JOIN Asset.Asset ON Maint.PendingRepairAsset.AssetID=Asset.AssetID");
            sb.Append(" LEFT JOIN faster.TLOrganization ON Asset.AssetOrganization = faster.TLOrganization.Organization");
            sb.Append(" LEFT JOIN faster.TLClass  ON Asset.Class = faster.TLClass.Class");
            sb.Append(" LEFT JOIN faster.TLDepartment ON Asset.AssetDepartment = faster.TLDepartment.Department");
            sb.Append(" LEFT JOIN faster.TLMake ON Asset.MakeID = faster.TLMake.MakeID");
            // A model row matches only when both the model id and the make id agree.
            sb.Append(" LEFT JOIN faster.TLModel ON (Asset.ModelID = faster.TLModel.ModelID AND faster.TLMake.MakeID = faster.TLModel.MakeID)");
            sb.Append(" LEFT JOIN faster.TLAssetShop ON Asset.Asset.AssetShop = faster.TLAssetShop.AssetShop");
            sb.Append(" LEFT JOIN faster.TLRepairGroupComponentAction ON Maint.PendingRepair.RepairGroupComponentActionID=faster.TLRepairGroupComponentAction.RepairGroupComponentActionID");
            sb.Append(" LEFT JOIN faster.TLRepairGroupComponent ON faster.TLRepairGroupComponentAction.RepairGroupComponentID= faster.TLRepairGroupComponent.RepairGroupComponentID ");
            sb.Append(" LEFT JOIN faster.TLRepairGroup ON faster.TLRepairGroupComponent.RepairGroupID= faster.TLRepairGroup.RepairGroupID ");
            sb.Append(" LEFT JOIN faster.TLRepairComponent ON faster.TLRepairGroupComponent.RepairComponentID= faster.TLRepairComponent.RepairComponentID ");
            sb.Append(" LEFT JOIN faster.TLRepairAction ON faster.TLRepairGroupComponentAction.RepairActionID=faster.TLRepairAction.RepairActionID ");
            sb.Append(" LEFT JOIN faster.TLLaborStandard ON faster.TLLaborStandard.LaborStandardID=Maint.PendingRepair.LaborStandardID");
            // WHERE 1=1 lets every appended condition start with AND, so no filter needs to know
            // whether it comes first.
            sb.Append(" LEFT JOIN faster.TLMaintShop ON faster.TLMaintShop.MaintShopID= Maint.PendingRepair.MaintShopID WHERE 1=1 ");


            sb.Append(GetConditionalParameters(pendingRepairSearchCriteria));
            // Grouping includes EstimatedStartDate, so a pending repair whose assets have two
            // different estimated dates yields two rows, each with its own AssetsAssigned and
            // AssetsCompleted. Rows are ordered by that date, ascending.
            sb.Append(" GROUP BY Maint.PendingRepair.PendingRepairID,Maint.PendingRepair.RecallNumber,faster.TLLaborStandard.LaborStandardHours,faster.TLMaintShop.MaintShop,faster.TLMaintShop.MaintShopDesc,faster.TLRepairGroup.GroupDesc,faster.TLRepairComponent.ComponentDesc,faster.TLRepairAction.ActionDesc, Maint.PendingRepair.CreatedDate, Maint.PendingRepairAsset.EstimatedStartDate  ORDER BY Maint.PendingRepairAsset.EstimatedStartDate ASC ");

            return sb.ToString();
        }
        /// <summary>
        /// Forms the search query by adding the conditional string if not empty.
        /// </summary>
        /// <param name="pendingRepairSearchCriteria"></param>
        /// <returns></returns>
        private string GetConditionalParameters(PendingRepairSearchCriteria pendingRepairSearchCriteria)
        {           
            StringBuilder conditionalString = new StringBuilder();
            // Conditions are appended in a fixed order, each starting with AND after the WHERE 1=1
            // in GetSearchQuery; an empty result means no extra filtering.
            if (pendingRepairSearchCriteria.SearchString != string.Empty)
            {
                if (pendingRepairSearchCriteria.ExactMatchFlag)
                {
                    // Exact mode tests all three columns for equality with the same search value.
                    conditionalString.Append(" AND ([AssetNumber] = @p_AssetNumber OR [SerialNumber] = @p_SerialNumber OR [License] = @p_License) ");
                }
                else
                {
                    // Contains mode wraps the bound value in % wildcards inside the SQL, so the
                    // search text stays a parameter and is not pasted into the query; searching
                    // 123 matches A1234.
                    conditionalString.Append(" AND ([AssetNumber] LIKE '%' + @p_AssetNumber + '%' OR [SerialNumber] LIKE '%' + @p_SerialNumber + '%' OR [License] LIKE '%' + @p_License + '%') ");

                }
            }
            if (pendingRepairSearchCriteria.AssetOrganization != string.Empty)
                conditionalString.Append(" AND ([AssetOrganization] = @p_AssetOrganization) ");
            // Zero in Year, MakeID, ModelID and MaintShopID, and an empty string in the text
            // fields, mean no filter for that field.
            if (pendingRepairSearchCriteria.Year!=0)
                conditionalString.Append(" AND ([Year] = @p_Year) ");
            if (pendingRepairSearchCriteria.MakeID!=0)
                conditionalString.Append(" AND (faster.TLMake.[MakeID] = @p_MakeID) ");
            if (pendingRepairSearchCriteria.ModelID!=0)
                conditionalString.Append(" AND (faster.TLModel.[ModelID] = @p_ModelID) ");
            if (pendingRepairSearchCriteria.AssetClass != string.Empty)
                conditionalString.Append(" AND (faster.TLClass.[Class] = @p_AssetClass) ");
            if (pendingRepairSearchCriteria.MaintShopID != 0)
                conditionalString.Append(" AND (Maint.PendingRepair.[MaintShopID] = @p_MaintShopID) ");
            if (pendingRepairSearchCriteria.AssetDepartment != string.Empty)
                conditionalString.Append(" AND (faster.TLDepartment.[Department] = @p_AssetDepartment) ");
            if (pendingRepairSearchCriteria.Technician != string.Empty)
                conditionalString.Append(" AND (Maint.PendingRepairAsset.[TechnicianID] = @p_TechnicianID) ");
            // EstimatedStartDate is shifted to local time with @p_TimeZone, cut to a date and
            // compared with the date part of @p_CreatedDate. A null estimated date stays null and
            // fails the equality, so unscheduled rows drop out when a start date is given.
            if (pendingRepairSearchCriteria.StartDate != null)
                conditionalString.Append(" " +
                    "AND(cast(case when Maint.PendingRepairAsset.EstimatedStartDate is null then null else report.fx_ToLocalTime(Maint.PendingRepairAsset.EstimatedStartDate ,@p_TimeZone)end as date)= CAST(@p_CreatedDate as date)) ");
            // Each test adds its clause when the filter equals that enum value; a filter equal to
            // neither adds no schedule clause, leaving scheduled and unscheduled rows.
            if (pendingRepairSearchCriteria.PendingRepairFilter == Convert.ToInt16(PendingRepairFilter.Unscheduled)) //Pending repair filter is unscheduled
                conditionalString.Append(" AND maint.PendingRepairAsset.EstimatedStartDate IS NULL");
            if (pendingRepairSearchCriteria.PendingRepairFilter == Convert.ToInt16(PendingRepairFilter.Scheduled)) //Pending repair filter is scheduled
                conditionalString.Append(" AND maint.PendingRepairAsset.EstimatedStartDate IS NOT NULL");

            // Recall number always uses a contains match, unlike the search string, which follows
            // ExactMatchFlag.
            if (pendingRepairSearchCriteria.RecallNumber != string.Empty)
                conditionalString.Append(" AND (Maint.PendingRepair.[RecallNumber] LIKE '%'+ @p_RecallNumber +'%') ");
            
            // When IsCompleted is false, only asset rows with no RepairID and an IsCompleted of
            // false or null remain. When it is true no completion filter is added, so completed
            // and open rows both return.
            if (pendingRepairSearchCriteria.IsCompleted==false)
                conditionalString.Append(" AND " +
                    " Maint.PendingRepairAsset.RepairID IS NULL AND (Maint.PendingRepairAsset.[IsCompleted]=@p_IsCompleted OR Maint.PendingRepairAsset.[IsCompleted] IS NULL ) ");
            return conditionalString.ToString();
           
        }
        #endregion
    }

    #endregion


    #endregion
}
