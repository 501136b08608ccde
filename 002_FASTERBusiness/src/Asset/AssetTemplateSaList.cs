/*
 * Loads every AssetTemplateSa row for one asset as child items and saves changes through CSLA's
 * child update. GetAssetTemplateSaList sends the asset ID through the data portal to
 * DataPortal_Fetch, which runs the stored procedure and hands the reader to Fetch.
 */
using System;
using Csla;

using FASTER.Application.Common;

using System.Data;

namespace FASTER.Business.Asset
{
	[Serializable]
	public class AssetTemplateSaList : BusinessListBase<AssetTemplateSaList, AssetTemplateSa>
	{
		#region Factory Methods

		private AssetTemplateSaList()
		{ /* Require use of factory methods */ }

		public static AssetTemplateSaList GetAssetTemplateSaList(int assetID)
		{
			return DataPortal.Fetch<AssetTemplateSaList>(assetID);
		}
		#endregion
		#region Data Access
		protected void DataPortal_Fetch(int assetID)
		{
			// Events stay off during the bulk load so that each Add does not raise its own
			// list-changed event.
			RaiseListChangedEvents = false;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(  System.Data.CommandType.StoredProcedure, "faster.AssetSaGetAllByAssetID"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
					using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
					{
						Fetch(rdr);
					}
				}
			}
			RaiseListChangedEvents = true;
		}
		protected void Fetch(NullableDataReader rdr)
		{
			while (rdr.Read())
				Add(new AssetTemplateSa(rdr, true));
		}
		#endregion

		/// <summary>
		/// Child_Update processes the removed and the remaining items, and that is how each removed
		/// item's Child_DeleteSelf is reached.
		/// </summary>
		protected override void DataPortal_Update()
		{
			RaiseListChangedEvents = false;
			Child_Update();
			RaiseListChangedEvents = true;
		}
	}
}
