/*
 * Loads a read-only list of API asset records. GetInfoList passes the criteria through the data
 * portal to DataPortal_Fetch, which may validate them first, then runs webapi.AssetGet and wraps
 * each row in an AssetApiInfo through its reader constructor. Unlike the single-record fetch, it
 * also sends License and SerialNumber filters when they are set.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable]
    public class AssetApiInfoList : ReadOnlyListBase<AssetApiInfoList, AssetApiInfo>
    {
        private AssetApiInfoList() { }

        public static AssetApiInfoList GetInfoList(AssetApiCriteria criteria)
        {
            return DataPortal.Fetch<AssetApiInfoList>(new object[] { criteria });
        }

        private void DataPortal_Fetch(AssetApiCriteria criteria)
        {
            // List-change notifications are muted and the read-only lock is lifted so Add can run
            // while rows load; both are restored once the reader is done, leaving callers an
            // immutable list.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            // Validation runs before any connection is opened, so bad criteria fail without
            // touching the database.
            if (criteria.ApiValidation != AssetAPIValidations.None)
                Validate(criteria);

            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connMgr.CreateCommand(CommandType.StoredProcedure, "webapi.AssetGet"))
                {
                    command.Parameters.Add(connMgr.CreateParameter("@p_UserID", criteria.UserID));
                    command.Parameters.Add(connMgr.CreateParameter("@p_ReturnCUUsage", criteria.ReturnCUUsage));
                    command.Parameters.Add(connMgr.CreateParameter("@p_IsTemplate", false));
                    command.Parameters.Add(connMgr.CreateParameter("@p_ExcludeIncomingAsset", true));
                    command.Parameters.Add(connMgr.CreateParameter("@p_HasCUUsagePermission", criteria.HasCUUsagePermission));
                    command.Parameters.Add(connMgr.CreateParameter("@p_IncludeCUUsageAsset", criteria.IncludeCUUsageAsset));
                    if (!string.IsNullOrEmpty(criteria.AssetStatusList))
                        command.Parameters.Add(connMgr.CreateParameter("@p_StatusList", criteria.AssetStatusList));
                    if (!string.IsNullOrEmpty(criteria.License))
                        command.Parameters.Add(connMgr.CreateParameter("@p_License", criteria.License));
                    if (!string.IsNullOrEmpty(criteria.SerialNumber))
                        command.Parameters.Add(connMgr.CreateParameter("@p_SerialNumber", criteria.SerialNumber));
                    if (!string.IsNullOrEmpty(criteria.AssetNumber))
                        command.Parameters.Add(connMgr.CreateParameter("@p_AssetNumber", criteria.AssetNumber));
                    if (!string.IsNullOrEmpty(criteria.AssetOrganization))
                        command.Parameters.Add(connMgr.CreateParameter("@p_AssetOrganization", criteria.AssetOrganization));

                    // Every row becomes one element. An empty result just leaves the list empty,
                    // whereas the single-record fetch throws in that case.
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                        while (dr.Read())
                            Add(new AssetApiInfo(dr));
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Only the AssetGet mode has rules; any other value besides None reaches the switch and
        /// passes without checks.
        /// </summary>
        private void Validate(AssetApiCriteria criteria)
        {
            switch (criteria.ApiValidation)
            {
                case AssetAPIValidations.AssetGet:
                    // A null, empty or whitespace-only asset number such as "   " fails as a
                    // required field, reported through the RequiredFieldValidationMessage format
                    // with the field name.
                    if (string.IsNullOrEmpty(criteria.AssetNumber) || string.IsNullOrWhiteSpace(criteria.AssetNumber))
                        throw new DataPortalException(string.Format(StringResources.RequiredFieldValidationMessage, "AssetNumber"), this);

                    // Length limits: more than 20 characters in the asset number, or more than 3
                    // in the organization, throws. For example, organization "ABC" passes and
                    // "ABCD" fails with the MaxLength message naming Organization and 3.
                    if (!string.IsNullOrEmpty(criteria.AssetNumber) && criteria.AssetNumber.Length > 20)
                        throw new DataPortalException(string.Format(StringResources.MaxLengthValidationMessage, "AssetNumber", 20), this);

                    if (!string.IsNullOrEmpty(criteria.AssetOrganization) && criteria.AssetOrganization.Length > 3)
                        throw new DataPortalException(string.Format(StringResources.MaxLengthValidationMessage, "Organization", 3), this);
                    break;
            }

        }
    }
}
