using System;
using System.Linq;
using System.Data;
using Csla;
using FASTER.Application.Common;
using Csla.Serialization;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Asset
{
	/// <summary>
    /// UnavailableAssetsCountInfoList (read only list).
	/// </summary>
	/// <remarks>
    /// This class is a collection of <see cref="UnavailableAssetsCountInfo"/> items.
	/// </remarks>
    [Serializable]
    public class UnavailableAssetsCountInfoList : ReadOnlyListBase<UnavailableAssetsCountInfoList, UnavailableAssetsCountInfo>
    {
        public class AssetOrganizationDepartmentCriteria
        {
            private readonly string _assetOrganization = string.Empty;
            private readonly bool _orderByPercentOutofServiceAssets;
            public string AssetOrganization { get { return _assetOrganization; } }
            public bool OrderByPercentOutofServiceAssets
            {
                get { return _orderByPercentOutofServiceAssets; }
            }

            public AssetOrganizationDepartmentCriteria(string assetOrganization, bool orderByPercentOutofServiceAssets)
            {
                _assetOrganization = assetOrganization;
                _orderByPercentOutofServiceAssets = orderByPercentOutofServiceAssets;
            }
        }

        #region Factory Methods
		/// <summary>
		/// Factory method. Fetches a <see cref="UnavailableAssetsCountInfoList" /> collection.
		/// </summary>
		/// <returns>A reference to the fetched <see cref="UnavailableAssetsCountInfoList" /> collection.</returns>
		public static UnavailableAssetsCountInfoList GetInfoList(string assetOrganization, bool orderByPercentOutofServiceAssets = true)
        {
            // CanGetObject currently always returns true, so this check never throws as written.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AvailableAssetsCountInfoList"));

            // The criteria object carries both inputs through the data portal; the ordering flag
            // defaults to true, so omitted calls get the percentage ordering requested from the
            // stored procedure.
            return Csla.DataPortal.Fetch<UnavailableAssetsCountInfoList>(new AssetOrganizationDepartmentCriteria(assetOrganization, orderByPercentOutofServiceAssets));

        
		}

        private UnavailableAssetsCountInfoList()
        {
            // Prevent direct creation
        }

		/// <summary>
		/// Determines whether the current user has permission to get a UnavailableAssetsCountInfoList object.
		/// </summary>
		/// <returns><c>true</c> if the user can get the UnavailableAssetsCountInfoList object; otherwise, <c>false</c>.</returns>
		public static bool CanGetObject()
		{
			return true;
        }

        #endregion

        #region Data Access

		/// <summary>
        /// Loads a <see cref="UnavailableAssetsCountInfoList" /> collection from the database.
		/// </summary>
        protected void DataPortal_Fetch (UnavailableAssetsCountInfoList.AssetOrganizationDepartmentCriteria assetOrganizationDepartmentCriteria)
		{
			// List-changed events are suppressed and the list unlocked only while it is filled,
			// then restored at the end in reverse order so consumers see one finished read-only
			// list.
			this.RaiseListChangedEvents = false;
			this.IsReadOnly = false;

			using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = connectionManager.CreateCommand(
					CommandType.StoredProcedure, "Asset.AvailableAssetsGet"))
				{

					// The user id parameter is only added when the identity is present; the cast
					// requires the current identity to be a ZENNOTIAIdentity.
					ZENNOTIAIdentity zennoTiaIdentity = (ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity;

					if (zennoTiaIdentity != null)
					{
						cmd.Parameters.Add(
							connectionManager.CreateParameter("@p_UserID", zennoTiaIdentity.UserId));
					}

					// The organization is passed even when null or empty; how that filters is
					// decided by the stored procedure.
					cmd.Parameters.Add(
						connectionManager.CreateParameter("@p_AssetOrganization", assetOrganizationDepartmentCriteria.AssetOrganization));

                    cmd.Parameters.Add(
                        connectionManager.CreateParameter("@p_OrderByPercentOutofServiceAssets", assetOrganizationDepartmentCriteria.OrderByPercentOutofServiceAssets));

					using (var dataReader = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						// One item per row; an empty result yields an empty, read-only list rather
						// than null.
						while (dataReader.Read())
						{
							this.Add(new UnavailableAssetsCountInfo(dataReader));
						}
					}
				}
			}
			// Reached only when the fetch completes; an exception above leaves these flags
			// unrestored on this instance.
			this.IsReadOnly = true;
			this.RaiseListChangedEvents = true;
        }
        #endregion
    }
}
