/*
 * Holds the layout rows of one fuel import configuration as a child collection. GetList fills it
 * through FuelImportLayout's reader factory, and AddFuelImportLayoutItem and
 * RemoveFuelImportLayoutItem edit it in memory before a save. Saving calls Child_Update, so CSLA
 * inserts, updates or deletes each item. A new item is flagged obsolete when its field description
 * belongs to an option the configuration did not select, and a second item with the same FieldID
 * is refused.
 */
using System;
using Csla;
using System.Data;
using Csla.DataPortalClient;
using FASTER.Application.Common;

namespace FASTER.Business.Fuel
{
	[Serializable()]
	public class FuelImportLayoutList : BusinessListBase<FuelImportLayoutList, FuelImportLayout>
	{
		#region Private constructor

		/// <summary>
		/// MarkAsChild runs for every instance, including those from Create and Fetch, so the list
		/// is saved through its parent.
		/// </summary>
		private FuelImportLayoutList()
		{
			/* require use of factory method */
			MarkAsChild();
		}

		#endregion

		#region Factory Methods

		public static FuelImportLayoutList
			NewFuelImportLayoutList()
		{
			return DataPortal.Create<FuelImportLayoutList>();
		}

		public static FuelImportLayoutList GetList(int? fuelImportConfigurationID)
		{
			Logger.Info("FuelImportLayoutList GetList");
			return DataPortal.Fetch<FuelImportLayoutList>(fuelImportConfigurationID);
		}

		#endregion

		#region Data Access

		/// <summary>
		/// An empty list needs no database call, so creation runs locally.
		/// </summary>
		[RunLocal()]
		protected override void DataPortal_Create()
		{
		}

		/// <summary>
		/// Child_Update runs each item's insert, update or delete in turn, inside one
		/// TransactionScope.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			Child_Update();
		}

		private void DataPortal_Fetch(int? criteria)
		{
			// Change events are turned off while rows are added, so bound views do not react to
			// each Add; they are turned back on after the load.
			RaiseListChangedEvents = false;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLayoutGet"))
				{
					// When no configuration ID is given, a database null is passed instead.
					cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationID", (object)criteria ?? DBNull.Value));
					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						while (dr.Read())
							Add(FuelImportLayout.NewFuelImportLayout(dr));
					}
				}
			}

			RaiseListChangedEvents = true;
		}

		/// <summary>
		/// The description only selects the obsolete rule below; for example "Unit Cost" with a
		/// costIdentifier other than StringResources.UnitCost gives IsObsolete true, while
		/// descriptions not listed stay active.
		/// </summary>
		public void AddFuelImportLayoutItem(int fuelImportConfigurationID, int fieldID, string fieldDesc,
			string costIdentifier, string assetIdentifier, string dateTimeFormat)
		{
			var childItem = FuelImportLayout.NewFuelImportLayout();
			switch (fieldDesc)
			{
				case "Total Cost":
					if (string.Compare(costIdentifier, StringResources.TotalCostLabel) != 0)
						childItem.IsObsolete = true;
					break;
				case "Unit Cost":
					if (string.Compare(costIdentifier, StringResources.UnitCost) != 0)
						childItem.IsObsolete = true;
					break;
				case "Asset Number":
					if (string.Compare(assetIdentifier, StringResources.AssetNumber) != 0)
						childItem.IsObsolete = true;
					break;
				case "Vendor Asset Number":
					if (string.Compare(assetIdentifier, StringResources.FuelNumber) != 0)
						childItem.IsObsolete = true;
					break;
				case "Transaction DateTime":
					if (string.Compare(dateTimeFormat, StringResources.DateTimeCombined) != 0)
						childItem.IsObsolete = true;
					break;
				case "Transaction Date":
					if (string.Compare(dateTimeFormat, StringResources.DateTimeSeparated) != 0)
						childItem.IsObsolete = true;
					break;
				case "Transaction Time":
					if (string.Compare(dateTimeFormat, StringResources.DateTimeSeparated) != 0)
						childItem.IsObsolete = true;
					break;
			}

			childItem.FuelImportConfigurationID = fuelImportConfigurationID;
			childItem.FieldID = fieldID;
			// Uniqueness is by FieldID alone, so a second item for the same field throws whatever
			// its other values.
			if (Exists(childItem).Equals(false))
				Add(childItem);
			else
				throw new Exception(string.Format(StringResources.EntityExist, "FuelImportLayout"));
		}

		public bool Exists(FuelImportLayout item)
		{
			foreach (var child in this)
				if (item.FieldID == child.FieldID)
					return true;
			return false;
		}

		/// <summary>
		/// Looks the item up by its database key; removing a saved item lets the next save delete
		/// its row through Child_DeleteSelf.
		/// </summary>
		public void RemoveFuelImportLayoutItem(int fuelImportLayoutID)
		{
			var child = GetFuelImportLayoutItem(fuelImportLayoutID);
			if (object.Equals(child, null))
				throw new Exception(string.Format(StringResources.EntityNotExist, "FuelImportLayout"));
			Remove(child);
		}

		private FuelImportLayout GetFuelImportLayoutItem(int fuelImportLayoutID)
		{
			foreach (var child in this)
				if (child.FuelImportLayoutID.Equals(fuelImportLayoutID))
					return child;
			return null;
		}

		#endregion
	}
}
