/*
 * Loads a read-only list of asset mass-update rows through CSLA's data portal. Three public
 * factory overloads each check CanGetObject and then call DataPortal.Fetch with no criteria, a
 * string of asset IDs, or a search criteria object, and the portal routes each call to the
 * matching private DataPortal_Fetch. The first two fetches run a stored procedure. The third
 * builds a text query with GetSearchQuery, binds values through SetParameters, reads a total-count
 * result set followed by the capped rows, and sets ExceedsMaxRecords. Every fetch makes the list
 * writable, adds one AssetMassUpdateInfo per row, and then restores read-only mode and list-change
 * events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Security;
using System.Text;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable]
    public partial class AssetMassUpdateInfoList : ReadOnlyListBase<AssetMassUpdateInfoList, AssetMassUpdateInfo>
    {
        /// <summary>
        /// Only the criteria fetch sets this. It is true when the count row returned by the query
        /// is larger than the configured mass-update limit, meaning the list holds only the first
        /// rows. The other two fetches leave it false.
        /// </summary>
        public bool ExceedsMaxRecords { get; set; }

        /// <summary>
        /// Private, so instances come only from the factory methods through the data portal.
        /// </summary>
        private AssetMassUpdateInfoList()
        {/*Prevents direct creation*/}

        #region Factory Methods
        /// <summary>
        /// Returns true unconditionally, so the SecurityException checks in every factory pass.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// CSLA dispatches this call to the parameterless DataPortal_Fetch, which runs the stored
        /// procedure with no parameters.
        /// </summary>
        public static AssetMassUpdateInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMassUpdateInfoList"));
            return DataPortal.Fetch<AssetMassUpdateInfoList>();
        }

        public static AssetMassUpdateInfoList GetInfoList(String assetIDList)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMassUpdateInfoList"));
            return DataPortal.Fetch<AssetMassUpdateInfoList>(assetIDList);
        }

        /// <summary>
        /// Wraps the nine parallel lists in one AssetMassUpdateSearchCriteria so that the portal
        /// picks the criteria overload, which builds dynamic SQL instead of calling the stored
        /// procedure.
        /// </summary>
        public static AssetMassUpdateInfoList GetInfoList(List<Int32> advanceSearchFieldID, List<string> advanceSearchFieldValue, List<string> advanceSearchOperator, List<string> advanceSearchConditionList,
                                                        List<string> pmSaCycleTypeIDList, List<string> pmSaCycleTypeList, List<string> MonthList, List<string> MonthListValue, List<Int32> meterTypeIDList)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMassUpdateInfoList"));

            return DataPortal.Fetch<AssetMassUpdateInfoList>(new AssetMassUpdateSearchCriteria(advanceSearchFieldID, advanceSearchFieldValue, advanceSearchOperator, advanceSearchConditionList,
                                                                                                    pmSaCycleTypeIDList, pmSaCycleTypeList, MonthList, MonthListValue, meterTypeIDList));
        }

        #endregion

        #region Data Access
        private void DataPortal_Fetch()
        {
            // ReadOnlyListBase rejects Add while the list is read-only, so events are muted and
            // IsReadOnly is lifted during loading and restored afterwards.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cmManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmdWrapper = cmManager.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetMassUpdateGet"))
                {
                    using (NullableDataReader dataReader = new NullableDataReader(cmdWrapper.ExecuteReader(true)))
                    {
                        while (dataReader.Read())
                        {
                            // Each reader row is turned into one AssetMassUpdateInfo built
                            // directly from the current reader position.
                            this.Add(new AssetMassUpdateInfo(dataReader));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(string criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cmManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmdWrapper = cmManager.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetMassUpdateGet"))
                {
                    // Adding this parameter is the only difference from the parameterless fetch.
                    cmdWrapper.Parameters.Add(cmManager.CreateParameter("@p_AssetIDList", criteria));
                    using (NullableDataReader dataReader = new NullableDataReader(cmdWrapper.ExecuteReader(true)))
                    {
                        while (dataReader.Read())
                        {
                            this.Add(new AssetMassUpdateInfo(dataReader));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(AssetMassUpdateSearchCriteria assetMassUpdateSearchCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            // The limit is read before the query runs and is used twice: as the TOP value in the
            // SQL and as the threshold for ExceedsMaxRecords.
            int maxRecords = Function.GetSearchMaxCount(SearchMaxLimitKeys.MassUpdateLimit.ToString());

            using (ZennotiaConnectionManager cmManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The command uses CommandType.Text because GetSearchQuery assembles the SQL at
                // runtime.
                using (CommandWrapper cmdExecute = cmManager.CreateCommand(System.Data.CommandType.Text, this.GetSearchQuery(assetMassUpdateSearchCriteria, maxRecords)))
                {
                    SetParameters(cmManager, cmdExecute, assetMassUpdateSearchCriteria.AdvanceSearchFieldIDList, assetMassUpdateSearchCriteria.AdvanceSearchFieldValueList
                                        , assetMassUpdateSearchCriteria.PmSaCycleTypeIDList, assetMassUpdateSearchCriteria.PmSaCycleTypeList, assetMassUpdateSearchCriteria.MeterTypeIDList);

                    using (NullableDataReader dataReader = new NullableDataReader(cmdExecute.ExecuteReader(true)))
                    {
                        // The first result set is the single @@ROWCOUNT row. For example, with a
                        // limit of 500 and 730 matching assets, NumberOfRecord is 730,
                        // ExceedsMaxRecords becomes true, and the second result set yields 500
                        // rows. If this read fails, nothing is added.
                        if (dataReader.Read())
                        {
                            this.ExceedsMaxRecords = dataReader.GetInt32("NumberOfRecord") > maxRecords;
                            // NextResult moves to the TOP-limited row set that holds the actual
                            // assets.
                            if (dataReader.NextResult())
                                while (dataReader.Read())
                                {
                                    this.Add(new AssetMassUpdateInfo(dataReader));
                                }
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Produces one batch that selects matching assets into a temp table, reports how many rows
        /// went in, returns the first numberOfRecordToDisplay distinct rows ordered by AssetNumber,
        /// and then drops the temp table.
        /// </summary>
        private string GetSearchQuery(AssetMassUpdateSearchCriteria assetMassUpdateSearchCriteria, int numberOfRecordToDisplay)
        {

            // The {0} placeholder receives the fixed permission ID used in the RolePermission
            // join. The left outer joins keep an asset even when its lookup or security rows are
            // absent.
            StringBuilder searchQuery = new StringBuilder(string.Format(@" SELECT DISTINCT Asset.Asset.AssetID, Asset.Asset.AssetNumber, Asset.Asset.AssetOrganization, faster.TLOrganization.OrganizationDesc, Asset.Asset.License, 
                                    Asset.Asset.ChassisSerialNumber, Asset.Asset.Year, Asset.Asset.MakeID, Asset.Asset.ModelID, faster.TLMake.Make, faster.TLModel.Model, Asset.Asset.Class, 
                                    faster.TLClass.ClassDesc, Asset.Asset.AssetShop, faster.TLAssetShop.AssetShopDesc, Asset.Asset.AssetDepartment, faster.TLDepartment.DepartmentDesc 
                                INTO #TempAssetMassUpdateSearch
                                FROM Asset.Asset 
                                    LEFT OUTER JOIN faster.TLOrganization ON Asset.Asset.AssetOrganization = faster.TLOrganization.Organization 
                                    LEFT OUTER JOIN faster.TLClass ON Asset.Asset.Class = faster.TLClass.Class 
                                    LEFT OUTER JOIN faster.TLDepartment ON Asset.Asset.AssetDepartment = faster.TLDepartment.Department 
                                    LEFT OUTER JOIN faster.TLMake ON Asset.Asset.MakeID = faster.TLMake.MakeID 
                                    LEFT OUTER JOIN faster.TLModel ON ( Asset.Asset.ModelID = faster.TLModel.ModelID AND faster.TLMake.MakeID = faster.TLModel.MakeID ) 
                                    LEFT OUTER JOIN faster.TLAssetShop ON Asset.Asset.AssetShop = faster.TLAssetShop.AssetShop
                                    LEFT OUTER JOIN Security.UserOrganization ON Security.UserOrganization.Organization = Asset.Asset.AssetOrganization
                                    LEFT OUTER JOIN Security.RolePermission ON (Security.RolePermission.RoleID = Security.UserOrganization.RoleID AND Security.RolePermission.PermissionID = {0}) ",
                                                                            80054));

            string recordCountConditionStatement;
            // The text returned by GetParameters is appended right after the joins, so it must
            // continue the statement that fills the temp table.
            searchQuery.Append(GetParameters(assetMassUpdateSearchCriteria, out recordCountConditionStatement));

            // @@ROWCOUNT has to come directly after the SELECT INTO so that it counts the rows
            // inserted into the temp table. Placing any other statement between them would change
            // the reported count.
            searchQuery.Append(string.Format(" SELECT @@ROWCOUNT AS NumberOfRecord SELECT DISTINCT TOP({0}) * FROM #TempAssetMassUpdateSearch ORDER BY AssetNumber ASC DROP Table #TempAssetMassUpdateSearch;", numberOfRecordToDisplay));

            return searchQuery.ToString();
        }

        #endregion
    }
}
