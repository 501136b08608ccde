/*
 * Holds the editable set of accident-history child objects and saves their changes inside a
 * transaction scope. The list starts either empty from NewTLAccidentHistoryList or filled with
 * every row from GetList. Items are added and removed by repair reason ID, and
 * AddAccidentHistoryItem rejects an ID that is already present.
 */
using System;
using System.Collections.Generic;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;

namespace FASTER.Application.TableLookup
{
	#region TLAccidentHistoryList Class

	[Serializable]
	public class TLAccidentHistoryList : BusinessListBase<TLAccidentHistoryList, TLAccidentHistory>
	{
		private TLAccidentHistoryList()
		{
			/* require use of factory methods */
		}

		#region Factory Methods

		internal static TLAccidentHistoryList NewTLAccidentHistoryList()
		{
			return DataPortal.Create<TLAccidentHistoryList>();
		}

		public static TLAccidentHistoryList GetList()
		{
			return DataPortal.Fetch<TLAccidentHistoryList>();
		}

		#endregion

		#region Data Access Methods

		[RunLocal()]
		protected override void DataPortal_Create()
		{
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// The base child update walks the items and the deleted list while the connection
				// manager stays open around that pass.
				Child_Update();
			}
		}

		protected void DataPortal_Fetch()
		{
			RaiseListChangedEvents = false;
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccidentHistoryGet"))
				{
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						while (dr.Read())
							Add(TLAccidentHistory.NewTLAccidentHistory(dr));
					}
				}
			}
			RaiseListChangedEvents = true;
		}

		#endregion
		
		#region Business Methods

		public void AddAccidentHistoryItem(int repairReasonID)
		{
			TLAccidentHistory item = TLAccidentHistory.NewTLAccidentHistory();
			item.RepairReasonID = repairReasonID;

			// Duplicates are checked by repair reason ID only: adding 5 when an item with 5
			// already exists throws instead of adding.
			if (Exists(item).Equals(false))
				this.Add(item);
			else
				throw new Exception(string.Format(StringResources.EntityExist, "TLAccidentHistory"));
		}

		public bool Exists(TLAccidentHistory item)
		{
			// Linear scan that stops at the first match.
			foreach (TLAccidentHistory tempItem in this)
			{
				if (item.RepairReasonID.Equals(tempItem.RepairReasonID))
					return true;
			}
			return false;
		}

		public void RemoveAccidentHistoryItem(int repairReasonID)
		{
			TLAccidentHistory item = this.GetAccidentHistoryItem(repairReasonID);
			if (object.Equals(item, null))
				throw new Exception(string.Format(StringResources.EntityNotExist, "TLAccidentHistory"));
			else
				this.Remove(item);
		}

		private TLAccidentHistory GetAccidentHistoryItem(int repairReasonID)
		{
			foreach (TLAccidentHistory item in this)
			{
				if (item.RepairReasonID.Equals(repairReasonID))
					return item;
			}
			return null;
		}

		#endregion
	}

	#endregion
}
