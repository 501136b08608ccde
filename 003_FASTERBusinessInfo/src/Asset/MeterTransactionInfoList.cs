/*
 * Fetches meter reading transactions for the assets listed in vinSerialList, limited by
 * maxReadingsPerMeter. GetInfoList sends both values to the data portal, whose DataPortal_Fetch
 * passes them to Asset.GetMeterReadingTransactions and turns each returned row into a
 * MeterTransactionInfo.
 */
using System;
using System.Data;

using FASTER.Application.Common;
using Csla;
using Csla.Data;

namespace FASTER.BusinessInfo.Asset
{
	[Serializable]
	public class MeterTransactionInfoList : ReadOnlyListBase<MeterTransactionInfoList, MeterTransactionInfo>
	{	
		#region Factory Methods

		private MeterTransactionInfoList()
		{
			// require use of factory methods
		}
		
		public static MeterTransactionInfoList GetInfoList(short maxReadingsPerMeter, DataTable vinSerialList)
		{
			// The values are packed in the same order as the DataPortal_Fetch parameters below.
			return DataPortal.Fetch<MeterTransactionInfoList>(
				new object[] 
				{ 
					maxReadingsPerMeter, 
					vinSerialList
				});
		}

		private void DataPortal_Fetch(short maxReadingsPerMeter, DataTable vinSerialList)
		{
			this.IsReadOnly = false;

			using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "Asset.GetMeterReadingTransactions"))
				{
					cmd.Parameters.Add(connectionManager.CreateParameter("@p_MaxReadingsPerMeter", maxReadingsPerMeter));
					// The whole DataTable goes in as one parameter value rather than one parameter
					// per row.
					cmd.Parameters.Add(connectionManager.CreateParameter("@p_VinSerialList", vinSerialList));

					// SafeDataReader returns default values in place of database nulls when read
					// through its typed getters.
					using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
					{
						while (dr.Read())
						{
							this.Add(new MeterTransactionInfo(dr));
						}
					}
				}
			}

			this.IsReadOnly = true;
		}
		
		#endregion
	}
}
