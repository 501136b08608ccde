/*
 * Loads every tire row for one asset as child AssetTemplateTire items and saves edits through
 * CSLA's child update. GetAssetTemplateTireList passes the asset ID through the data portal to
 * DataPortal_Fetch, which runs the stored procedure and hands its reader to Fetch.
 */
using System;
using Csla;

using FASTER.Application.Common;

using System.Data;

namespace FASTER.Business.Asset
{
	[Serializable]
	public class AssetTemplateTireList : BusinessListBase<AssetTemplateTireList, AssetTemplateTire>
	{
		#region Factory Methods

		private AssetTemplateTireList()
		{ /* Require use of factory methods */ }

		public static AssetTemplateTireList GetAssetTemplateTireList(int assetID)
		{
			return DataPortal.Fetch<AssetTemplateTireList>(assetID);
		}
		#endregion
		#region Data Access
		protected void DataPortal_Fetch(int assetID)
		{
			// Events stay off during the load so that each Add does not raise a list-changed
			// event.
			RaiseListChangedEvents = false;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(  System.Data.CommandType.StoredProcedure, "faster.AssetTireGetAllByAssetID"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
					Fetch(new NullableDataReader(cmd.ExecuteReader()));
				}
			}
			RaiseListChangedEvents = true;
		}
		protected void Fetch(NullableDataReader rdr)
		{
			while (rdr.Read())
				Add(new AssetTemplateTire(rdr, true));
		}
		#endregion

		/// <summary>
		/// Child_Update processes the removed and the remaining items, and it reaches each removed
		/// tire's Child_DeleteSelf.
		/// </summary>
		protected override void DataPortal_Update()
		{
			RaiseListChangedEvents = false;
			Child_Update();
			RaiseListChangedEvents = true;
		}
	}
}
