/*
 * Loads part history rows through the CSLA data portal and saves selected ones back. The factory
 * methods start one of two fetch overloads, which run the same stored procedure, with or without a
 * part ID filter, and build one PartHistory per returned row. Update(partID) then saves only that
 * part's rows that are flagged as being merged.
 */
using System;
using Csla;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Part
{
	[Serializable()]
	public class PartHistoryList : BusinessListBase<PartHistoryList, PartHistory>
	{
		#region Private Constructors

		private PartHistoryList()
		{
			/* require use of factory method */
		}

		#endregion

		#region Factory Methods
		public static PartHistoryList GetHistoryList(int partID)
		{
			// The part ID is passed as fetch criteria, so the portal reaches the filtered fetch
			// overload.
			return DataPortal.Fetch<PartHistoryList>(new object[] { partID });
		}

		public static PartHistoryList GetHistoryList()
		{
			return DataPortal.Fetch<PartHistoryList>();
		}

		internal void Delete(PartHistory partHistory)
		{
			DeletedList.Add(partHistory);
		}
		#endregion

		#region DataPortalMethods
		[Transactional(TransactionalTypes.Manual)]
		protected override void DataPortal_Update()
		{
			// call children
			this.Child_Update();
		}

		[Transactional(TransactionalTypes.Manual)]
		private void DataPortal_Fetch(int criteria)
		{
			// List-changed notifications stay off while rows are added, so listeners are not told
			// once per row.
			RaiseListChangedEvents = false;

			using (var Manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
			using (CommandWrapper cmd = Manager.CreateCommand(CommandType.StoredProcedure, "Inventory.PartHistoryGet"))
			{
				cmd.Parameters.Add(Manager.CreateParameter("@p_PartID", criteria));
				using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
				{
					while (dr.Read())
					{
						Add(new PartHistory(dr));
					}
				}
			}

			RaiseListChangedEvents = true;
		}

		[Transactional(TransactionalTypes.Manual)]
		private void DataPortal_Fetch()
		{
			RaiseListChangedEvents = false;

			using (var Manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
			using (CommandWrapper cmd = Manager.CreateCommand(CommandType.StoredProcedure, "Inventory.PartHistoryGet"))
			{
				// No @p_PartID parameter is added here, so the procedure's result is not filtered
				// by part.
				using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
				{
					while (dr.Read())
					{
						Add(new PartHistory(dr));
					}
				}
			}

			RaiseListChangedEvents = true;
		}

		internal void Update(int partID)
		{
			RaiseListChangedEvents = false;

			DeletedList.Clear();

			foreach (PartHistory partHistory in this)
			{
				// Rows of other parts, or rows not being merged, are left unsaved.
				if (partHistory.PartID == partID && partHistory.IsBeingMerged)
				{
					partHistory.Update();
				}
			}

			RaiseListChangedEvents = true;
		}
		#endregion

	}
}
