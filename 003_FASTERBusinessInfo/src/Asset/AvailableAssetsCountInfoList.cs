/*
 * Loads the asset counts per department for the signed-in user. GetInfoList checks CanGetObject,
 * which always allows, then asks the data portal to run DataPortal_Fetch. That method calls
 * Asset.AvailableAssetsGet with the user's ID and wraps each returned row in an
 * AvailableAssetsCountInfo.
 */
using System;

using System.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;
using Csla.Data;

namespace FASTER.BusinessInfo.Asset
{
	[Serializable]
	public class AvailableAssetsCountInfoList : ReadOnlyListBase<AvailableAssetsCountInfoList, AvailableAssetsCountInfo>
	{
		private AvailableAssetsCountInfoList()
		{}


		public static bool CanGetObject()
		{

			return true;
		}

		public static AvailableAssetsCountInfoList GetInfoList()
		{
			if (!CanGetObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AvailableAssetsCountInfoList"));
			}
			else
			{
				return DataPortal.Fetch<AvailableAssetsCountInfoList>();
			}
		}

		protected void DataPortal_Fetch()
		{

			// Events are muted and the read-only lock lifted so Add can fill the list without a
			// notification per row.
			this.RaiseListChangedEvents = false;
			this.IsReadOnly = false;

			using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
			{				
                using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "Asset.AvailableAssetsGet"))
				{	
					// The cast expects a signed-in ZENNOTIAIdentity. Any other identity type throws
					// an InvalidCastException.
					ZENNOTIAIdentity identity = (ZENNOTIAIdentity)ApplicationContext.User.Identity;

                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_UserID", identity.UserId));

					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{						
						// A result with no rows leaves the list empty.
						while (dr.Read())
						{
							this.Add(new AvailableAssetsCountInfo(dr));
						}
					}
				}
			}

			// The lock and events go back on only after every row has been added.
			this.IsReadOnly = true;
			this.RaiseListChangedEvents = true;
		}
	}
}
