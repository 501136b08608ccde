/*
 * Loads read-only lists of fuel transaction rows from the Inventory.FuelTransactionGet stored
 * procedure. Each GetInfoList overload checks CanGetObject and then calls DataPortal.Fetch with no
 * argument, with a bare asset ID, or with a Criteria holding asset and fuel IDs. CSLA routes each
 * call to the DataPortal_Fetch overload whose parameter type matches. All three fetches run the
 * same procedure and differ only in which parameters they add, building one FuelTransactionInfo
 * per returned row.
 */
using System;
using System.Data;
using System.Security;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Fuel
{
	/// <summary>
	/// A list of fuel transactions.
	/// </summary>
	[Serializable]
	public class FuelTransactionInfoList : ReadOnlyListBase<FuelTransactionInfoList, FuelTransactionInfo>
	{
		#region Parameters

		/// <summary>
		/// Criteria to be passed to the DataPortal_Fetch method
		/// </summary>
		[Serializable]
		private class Criteria
		{
			readonly int _assetID;
			readonly int _fuelID;

			public int AssetID
			{
				get { return _assetID; }
			}

			public int FuelID
			{
				get { return _fuelID; }
			}

			/// <summary>
			/// Carries both filters through the data portal as one serializable object, because
			/// DataPortal.Fetch takes a single criteria argument; its type is what selects
			/// DataPortal_Fetch(Criteria).
			/// </summary>
			public Criteria(int assetID, int fuelID)
			{
				_assetID = assetID;
				_fuelID = fuelID;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Private so that instances come only from DataPortal.Fetch in the GetInfoList methods.
		/// </summary>
		private FuelTransactionInfoList()
		{
		}

		#endregion

		public static bool CanGetObject()
		{
			return true;
		}

        public static FuelTransactionInfoList GetInfoList(int assetID)
		{
			if (!CanGetObject())
			{
				throw new SecurityException(
					string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelTransactionInfoList"));
			}

			// The int itself is the criteria object, so the call reaches DataPortal_Fetch(int)
			// rather than the Criteria overload; for example, GetInfoList(12) sends only
			// @p_AssetID = 12.
			FuelTransactionInfoList list = DataPortal.Fetch<FuelTransactionInfoList>(assetID);
			return list;
		}

		public static FuelTransactionInfoList GetInfoList()
		{
			if (!CanGetObject())
			{
				throw new SecurityException(
					string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelTransactionInfoList"));
			}

			// With no criteria this reaches the parameterless DataPortal_Fetch, which gives the
			// procedure no parameters at all.
			FuelTransactionInfoList list = DataPortal.Fetch<FuelTransactionInfoList>();
			return list;
		}
		public static FuelTransactionInfoList GetInfoList(int assetID, int fuelID)
		{
			if (!CanGetObject())
			{
				throw new SecurityException(
					string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelTransactionInfoList"));
			}
            FuelTransactionInfoList list = DataPortal.Fetch<FuelTransactionInfoList>(new Criteria(assetID, fuelID));
			return list;
		}

		private void DataPortal_Fetch(int criteria)
		{
			// Change events are paused and the read-only lock lifted for the load, because
			// ReadOnlyListBase rejects Add while IsReadOnly is true; both are set back at the end
			// of the method.
			RaiseListChangedEvents = false;
			IsReadOnly = false;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
				                                                   "Inventory.FuelTransactionGet"))
				{
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria));                    

					using (var dr = new NullableDataReader(cmd.ExecuteReader(true))) 
					{
						while (dr.Read())
						{
                            var item = new FuelTransactionInfo(dr);
							Add(item);
						}
					}
				}
			}
			// Relocks the list so that callers cannot add or remove items.
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		private void DataPortal_Fetch()
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
																   "Inventory.FuelTransactionGet"))
				{
					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						while (dr.Read())
						{
							var item = new FuelTransactionInfo(dr);
							Add(item);
						}
					}
				}
			}
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}
		
		private void DataPortal_Fetch(Criteria criteria)
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
				                                                   "Inventory.FuelTransactionGet"))
				{
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria.AssetID));                    
                    // Only this overload also sends @p_FuelID; for example, GetInfoList(12, 3)
                    // sends @p_AssetID = 12 and @p_FuelID = 3.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", criteria.FuelID));

					using (var dr = new NullableDataReader(cmd.ExecuteReader(true))) 
					{
						while (dr.Read())
						{
                            Add(new FuelTransactionInfo(dr));
						}
					}
				}
			}
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}
	}
}
