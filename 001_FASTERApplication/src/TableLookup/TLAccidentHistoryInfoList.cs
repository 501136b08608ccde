/*
 * Loads every row returned by the accident-history lookup, called with no parameters, into a
 * read-only list of TLAccidentHistoryInfo items, one item per reader row. When no rows come back,
 * the result is an empty list.
 */
using System;
using System.Data;
using FASTER.Application.Common;
using Csla;

namespace FASTER.Application.TableLookup
{
	#region TLAccidentHistoryInfoList Class

	[Serializable]
	public class TLAccidentHistoryInfoList : ReadOnlyListBase<TLAccidentHistoryInfoList, TLAccidentHistoryInfo>
	{
		#region Constructor
    
		private TLAccidentHistoryInfoList()
		{
			/* require use of factory methods */
		}

		#endregion

		#region Factory Methods
		
		public static bool CanGetObject()
		{
			return true;
		}

		public static TLAccidentHistoryInfoList GetInfoList()
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccidentHistoryInfoList"));
			return DataPortal.Fetch<TLAccidentHistoryInfoList>();
		}

		#endregion

		#region Data Access Methods
		
		private void DataPortal_Fetch()
		{
			// List-changed events are turned off and the list is unlocked only while loading, so
			// Add can work and listeners see no per-item events. Both settings are restored once
			// the reader is drained.
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccidentHistoryGet"))
				{
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						while (dr.Read())
						{
							TLAccidentHistoryInfo info = new TLAccidentHistoryInfo(dr);
							Add(info);
						}
					}
				}
			}

			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		#endregion
	}

	#endregion
}
