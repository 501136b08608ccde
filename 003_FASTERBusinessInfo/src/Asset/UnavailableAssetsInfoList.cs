/*
 * Loads the unavailable assets for an organization and department as a read-only list. GetInfoList
 * packs its three arguments into AssetOrganizationDepartmentCriteria and sends that through the
 * data portal. DataPortal_Fetch then runs Asset.UnavailableAssetsGet with the current user's id
 * and the three criteria values, and wraps each row in an UnavailableAssetsInfo.
 */
using System;
using System.Data;
using System.Security;
using System.Security.Principal;
using System.Data.SqlClient;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable]
    public class UnavailableAssetsInfoList : ReadOnlyListBase<UnavailableAssetsInfoList, UnavailableAssetsInfo>
    {
        /// <summary>
        /// Immutable holder for the three filter values. The string.Empty initializers are
        /// overwritten by the constructor, so a null argument leaves the matching property null.
        /// </summary>
        public class AssetOrganizationDepartmentCriteria
        {
            private readonly string _assetOrganization = string.Empty;
            public string AssetOrganization
            {
                get { return _assetOrganization; }
            }

            private readonly string _assetDepartment = string.Empty;
            public string AssetDepartment
            {
                get { return _assetDepartment; }
            }

            private readonly bool _showAllAssets;
            public bool ShowAllAssets
            {
                get { return _showAllAssets; }
            }

            #region Constructors
            public AssetOrganizationDepartmentCriteria(string assetOrganization, string assetDepartment, bool showAllAssets)
            {
                _assetOrganization = assetOrganization;
                _assetDepartment = assetDepartment;
                _showAllAssets = showAllAssets;
            }

            #endregion
        }

        #region Methods

        #region Constructors

        private UnavailableAssetsInfoList() { }
        #endregion

        /// <summary>
        /// Always returns true, so the permission check in GetInfoList passes.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static UnavailableAssetsInfoList GetInfoList(string assetOrganization, string assetDepartment, bool showAllAssets)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "UnavailableAssetsInfoList"));

            return DataPortal.Fetch<UnavailableAssetsInfoList>(new object[] { new AssetOrganizationDepartmentCriteria(assetOrganization, assetDepartment, showAllAssets) });
        }
        #endregion

        #region Data Access
        protected void DataPortal_Fetch(AssetOrganizationDepartmentCriteria assetOrganizationDepartmentCriteria)
        {
            // Notifications are muted and the list is unlocked so Add works during loading, then
            // both are restored after the reader closes.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connMgr.CreateCommand(CommandType.StoredProcedure, "Asset.UnavailableAssetsGet"))
                {
                    // The current principal's identity is cast to ZENNOTIAIdentity. The user ID
                    // parameter is added only when that identity is present, so the procedure has
                    // to cope with it being absent.
                    ZENNOTIAIdentity idents = (ZENNOTIAIdentity)ApplicationContext.User.Identity;
                    if (idents != null)
                        command.Parameters.Add(connMgr.CreateParameter("@p_UserID", idents.UserId));

                    // All three criteria values are always sent, even when null or empty, unlike
                    // the optional filters of the API asset fetch; ShowAllAssets goes through as a
                    // bool.
                    command.Parameters.Add(connMgr.CreateParameter("@p_AssetOrganization", assetOrganizationDepartmentCriteria.AssetOrganization));
                    command.Parameters.Add(connMgr.CreateParameter("@p_Department", assetOrganizationDepartmentCriteria.AssetDepartment));
                    command.Parameters.Add(connMgr.CreateParameter("@p_ShowAllAssets", assetOrganizationDepartmentCriteria.ShowAllAssets));
                    // Each row becomes one element; a result with no rows gives an empty list
                    // rather than an exception.
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                        while (dr.Read())
                            Add(new UnavailableAssetsInfo(dr));
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
