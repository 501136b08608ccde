/*
 * Read-only CSLA list of TLLaborFlatRateInfo records, loaded from the same stored procedure that
 * fetches a single record. One factory overload calls the procedure with no parameters. The other
 * packs a repair group component action ID and an optional obsolete flag into a private Criteria,
 * which the data portal routes to the matching DataPortal_Fetch overload. Each fetch unlocks the
 * list, adds one child per row and locks it again.
 */
using FASTER.Application.Common;
using System;
using System.Data;
using System.Security;
using Csla;

namespace FASTER.Application.TableLookup
{
	[Serializable()]
	public class TLLaborFlatRateInfoList : ReadOnlyListBase<TLLaborFlatRateInfoList, TLLaborFlatRateInfo>
	{
		#region Factory methods

		/// <summary>
		/// Returns true unconditionally, so both GetInfoList overloads always reach the data
		/// portal.
		/// </summary>
		public static bool CanGetObject()
		{
			return true;
		}

		public static TLLaborFlatRateInfoList GetInfoList()
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLLaborFlatRateInfoList"));

			return DataPortal.Fetch<TLLaborFlatRateInfoList>();
		}

		/// <summary>
		/// Wrapping the arguments in Criteria selects DataPortal_Fetch(Criteria) rather than the
		/// parameterless overload.
		/// </summary>
		public static TLLaborFlatRateInfoList GetInfoList(int repairGroupComponentActionID, bool? isObsolete)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLLaborFlatRateInfoList"));

			return DataPortal.Fetch<TLLaborFlatRateInfoList>(new Criteria(repairGroupComponentActionID, isObsolete));
		}

		#endregion

		private TLLaborFlatRateInfoList() { }

		#region Data Access

		private void DataPortal_Fetch()
		{
			// The list is unlocked so Add is allowed, and change events are muted so no event
			// fires per row; both are restored after loading.
			this.RaiseListChangedEvents = false;
			this.IsReadOnly = false;
			using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborFlatRateGet"))
				{

					using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						// The loop advances the reader; each child constructor reads only the
						// current row.
						while (rdr.Read())
							this.Add(new TLLaborFlatRateInfo(rdr));
					}
				}
			}
			this.IsReadOnly = true;
			this.RaiseListChangedEvents = true;
		}
		private void DataPortal_Fetch(Criteria criteria)
		{
			this.RaiseListChangedEvents = false;
			this.IsReadOnly = false;
			using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborFlatRateGet"))
				{
					cmd.Parameters.Add(connectionManager.CreateParameter("@p_RepairGroupComponentActionID", criteria.RepairGroupComponentActionID));
					cmd.Parameters.Add(connectionManager.CreateParameter("@p_IsObsolete", criteria.IsObsolete));

					using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						while (rdr.Read())
							this.Add(new TLLaborFlatRateInfo(rdr));
					}
				}
			}
			this.IsReadOnly = true;
			this.RaiseListChangedEvents = true;
		}
		#endregion
		#region Criteria
		/// <summary>
		/// Immutable holder for the filter values, read only by DataPortal_Fetch(Criteria).
		/// </summary>
		private class Criteria
		{
			private readonly int _repairGroupComponentActionID;
			private readonly bool? _isObsolete;
			public int RepairGroupComponentActionID {
				get
				{
					return this._repairGroupComponentActionID;
				}
			}
			public bool? IsObsolete {
				get
				{
					return this._isObsolete;
				}
			}

			public Criteria(int repairGroupComponentActionID, bool? isObsolete)
			{
				this._repairGroupComponentActionID = repairGroupComponentActionID;
				this._isObsolete = isObsolete;
			}
		}
		#endregion
	}
}
