/*
 * Loads one asset record for the web API. GetInfo sends the criteria through the CSLA data portal
 * to DataPortal_Fetch, which calls the webapi.AssetGet procedure and copies the first returned row
 * into the two properties through Fetch. The internal reader constructor reuses the same Fetch, so
 * a list can build one instance per row of a reader it already has open.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable]
    public class AssetApiInfo : ReadOnlyBase<AssetApiInfo>
    {
        private static readonly PropertyInfo<bool?> HasCUUsageProperty = RegisterProperty<bool?>(c => c.HasCUUsage);
        public bool? HasCUUsage
        {
            get { return GetProperty(HasCUUsageProperty); }
        }

        /// <summary>
        /// Holds a nested AssetInfo built from the very same reader row, so the procedure's result
        /// must carry every column AssetInfo reads as well as HasCUUsage.
        /// </summary>
        private static readonly PropertyInfo<AssetInfo> AssetInfoProperty = RegisterProperty<AssetInfo>(c => c.AssetInfo);
        public AssetInfo AssetInfo
        {
            get { return GetProperty(AssetInfoProperty); }
        }

        private AssetApiInfo() { }

        /// <summary>
        /// Expects a reader the caller has already moved onto a row; it reads that row and never
        /// advances the reader.
        /// </summary>
        internal AssetApiInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        public static AssetApiInfo GetInfo(AssetApiCriteria criteria)
        {
            return DataPortal.Fetch<AssetApiInfo>(new object[] { criteria });
        }

        private void DataPortal_Fetch(AssetApiCriteria criteria)
        {
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connMgr.CreateCommand(CommandType.StoredProcedure, "webapi.AssetGet"))
                {
                    command.Parameters.Add(connMgr.CreateParameter("@p_UserID", criteria.UserID));
                    command.Parameters.Add(connMgr.CreateParameter("@p_ReturnCUUsage", criteria.ReturnCUUsage));
                    // These two flags are fixed on this path: templates are never requested and
                    // incoming assets are always excluded, whatever the criteria say.
                    command.Parameters.Add(connMgr.CreateParameter("@p_IsTemplate", false));
                    command.Parameters.Add(connMgr.CreateParameter("@p_ExcludeIncomingAsset", true));
                    command.Parameters.Add(connMgr.CreateParameter("@p_HasCUUsagePermission", criteria.HasCUUsagePermission));
                    command.Parameters.Add(connMgr.CreateParameter("@p_IncludeCUUsageAsset", criteria.IncludeCUUsageAsset));
                    // Each filter is sent only when it is non-empty, so a null or empty value
                    // leaves the procedure's own default for that parameter in force.
                    if (!string.IsNullOrEmpty(criteria.AssetStatusList))
                        command.Parameters.Add(connMgr.CreateParameter("@p_StatusList", criteria.AssetStatusList));
                    if (!string.IsNullOrEmpty(criteria.AssetNumber))
                        command.Parameters.Add(connMgr.CreateParameter("@p_AssetNumber", criteria.AssetNumber));
                    if (!string.IsNullOrEmpty(criteria.AssetOrganization))
                        command.Parameters.Add(connMgr.CreateParameter("@p_AssetOrganization", criteria.AssetOrganization));

                    // Only the first row is used and any further rows are ignored; an empty result
                    // raises DataPortalException with the AssetInfoGet resource message rather
                    // than returning an empty object.
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.AssetInfoGet, this);
                }
            }

        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<bool?>(HasCUUsageProperty, rdr.GetNullableBoolean("HasCUUsage"));
            LoadProperty<AssetInfo>(AssetInfoProperty, new AssetInfo(rdr));
        }
    }
}
