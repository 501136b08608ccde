/*
 * Provides a read-only view of one accident-history row, either fetched by repair reason ID
 * through GetInfo or built from a reader row by the info list. Both paths end in Fetch, which also
 * carries the row's reason text from the Reason column.
 */
using System;
using FASTER.Application.Common;
using Csla;

namespace FASTER.Application.TableLookup
{
	#region TLAccidentHistoryInfo Class

	[Serializable]
	public class TLAccidentHistoryInfo : ReadOnlyBase<TLAccidentHistoryInfo>
	{
		#region Business Properties

		private static readonly PropertyInfo<Int32> HistoryReasonIDProperty  = RegisterProperty<Int32>(typeof(TLAccidentHistoryInfo), new PropertyInfo<Int32>("HistoryReasonID", "History Reason ID"));
		public Int32 HistoryReasonID
		{
			get { return GetProperty(HistoryReasonIDProperty); }
		}

		private static readonly PropertyInfo<Int32> RepairReasonIDProperty  = RegisterProperty<Int32>(typeof(TLAccidentHistoryInfo), new PropertyInfo<Int32>("RepairReasonID", "Repair Reason ID"));
		public Int32 RepairReasonID
		{
			get { return GetProperty(RepairReasonIDProperty); }
		}

		private static readonly PropertyInfo<string> RepairReasonProperty  = RegisterProperty<string>(typeof(TLAccidentHistoryInfo), new PropertyInfo<string>("RepairReason", "Repair Reason"));
		public string RepairReason
		{
			get { return GetProperty(RepairReasonProperty); }
		}

		#endregion

		#region Constructor
    
		private TLAccidentHistoryInfo()
		{
			/* require use of factory methods */
		}

		/// <summary>
		/// Used by TLAccidentHistoryInfoList to build one item per reader row without another
		/// database call.
		/// </summary>
		internal TLAccidentHistoryInfo(NullableDataReader rdr)
		{
			Fetch(rdr);
		}

		#endregion

		#region Factory Methods
		
		public static bool CanGetObject()
		{
			return true;
		}

		public static TLAccidentHistoryInfo GetInfo(Int32 repairReasonID)
		{
			if (! CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccidentHistoryInfo"));
			// DataPortal.Fetch with an int criterion is routed to DataPortal_Fetch(int).
			return DataPortal.Fetch<TLAccidentHistoryInfo>(repairReasonID);
		}

		#endregion

		#region Data Access Methods
		
		private void DataPortal_Fetch(int criteria)
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccidentHistoryGet"))
				{
					// The criterion is passed as the repair reason ID, not the history ID.
					cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonID", criteria));
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						// Only the first returned row is used. No row at all raises the get error
						// instead of returning an empty object.
						if (dr.Read())
							Fetch(dr);
						else
							throw new DataPortalException(ExceptionResources.TLAccidentHistoryInfoGet, this);
					}
				}
			}
		}

		private void Fetch(NullableDataReader dr)
		{
			LoadProperty(HistoryReasonIDProperty, dr.GetInt32("HistoryReasonID"));
			LoadProperty(RepairReasonIDProperty, dr.GetInt32("RepairReasonID"));
			// The text comes from a column named Reason, not RepairReason.
			LoadProperty(RepairReasonProperty, dr.GetString("Reason"));
		}

		#endregion
	}

	#endregion
}
