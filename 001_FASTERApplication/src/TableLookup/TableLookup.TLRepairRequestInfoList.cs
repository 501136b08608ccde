/*
 * Loads every repair request row matching an optional ID and obsolete filter into a read-only
 * list, with one TLRepairRequestInfo item per row.
 */
using System;
using System.Data;
using System.Security;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;

using Csla;

using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
	[Serializable()]
	public class TLRepairRequestInfoList : ReadOnlyListBase<TLRepairRequestInfoList, TLRepairRequestInfo> {
		#region Business Methods

		private TLRepairRequestInfoList() {
			/* require use of factory methods */
		}

		#region Factory Methods

		public static bool CanGetObject() {
			return true;
		}

		/// <summary>
		/// Unlike GetInfo, this passes no group-component-action filter, and an empty result gives
		/// an empty list instead of an exception.
		/// </summary>
		public static TLRepairRequestInfoList GetInfoList(int? repairRequestID, bool? isObsolete) {
			if (!CanGetObject()) {
				throw new SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, nameof(TLRepairRequestInfoList)));
			}

			return DataPortal.Fetch<TLRepairRequestInfoList>(new Criteria(repairRequestID, isObsolete));
		}

		[Serializable()]
		private class Criteria {
			private readonly int? _repairRequestID;
			public int? RepairRequestID {
				get { return _repairRequestID; }
			}

			private readonly bool? _isObsolete;
			public bool? IsObsolete {
				get { return _isObsolete; }
			}

			public Criteria(int? repairRequestID, bool? isObsolete) {
				_repairRequestID = repairRequestID;
				_isObsolete = isObsolete;
			}
		}

		private void DataPortal_Fetch(Criteria criteria) {
			// The read-only flag is cleared and list-changed events are turned off only while
			// loading, so Add is allowed and listeners get no per-item notice; both are restored
			// once the rows are added.
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager()) {
				using (Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.TLRepairRequestGet")) {
					cmd.Parameters.Add(ctx.CreateParameter("@p_RepairRequestID", criteria.RepairRequestID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria.IsObsolete));

					using (Common.NullableDataReader rdr = new Common.NullableDataReader(cmd.ExecuteReader())) {
						while (rdr.Read()) {
							Add(new TLRepairRequestInfo(rdr));
						}
					}
				}
			}

			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		#endregion

		#endregion
	}
}
