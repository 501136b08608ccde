/*
 * Holds the AssetHistoryDetail children for one transaction id and type. GetList fills the list by
 * running a stored procedure and building each row with the child's reader constructor. Saving
 * runs Child_Update inside a transaction, so changes to child rows commit or roll back together.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{

	[Serializable]
	internal class AssetHistoryDetailList : BusinessListBase<AssetHistoryDetailList, AssetHistoryDetail>
	{
		#region Constructors and Factory Methods
		/// <summary>
		/// AllowNew lets bound controls add new items to the list.
		/// </summary>
		private AssetHistoryDetailList()
		{
			AllowNew = true;
		}

		internal static AssetHistoryDetailList NewAssetHistoryDetailList()
		{
			// DataPortal_Create does nothing, so the list starts empty.
			return DataPortal.Create<AssetHistoryDetailList>();
		}

		internal static AssetHistoryDetailList GetList(int transactionID, int transactionTypeID)
		{
			return DataPortal.Fetch<AssetHistoryDetailList>(new Criteria(transactionID, transactionTypeID));
		}
		#endregion

		#region Data Portal

		[RunLocal]
		protected override void DataPortal_Create()
		{
		}

		/// <summary>
		/// Child_Update hands each child to its own child data methods, such as Child_DeleteSelf
		/// for removed items.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
		protected override void DataPortal_Update()
		{
			Child_Update();
		}

		/// <summary>
		/// Serializable so it can be passed through the data portal.
		/// </summary>
		[Serializable]
		private class Criteria
		{
			private readonly int _transactionID;
			private readonly int _transactionTypeID;

			public int TransactionID
			{
				get { return _transactionID; }
			}

			public int TransactionTypeID
			{
				get { return _transactionTypeID; }
			}

			public Criteria(int transactionID, int transactionTypeID)
			{
				_transactionID = transactionID;
				_transactionTypeID = transactionTypeID;
			}
		}

		[Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
		private void DataPortal_Fetch(Criteria criteria)
		{
			// List change events are switched off while rows are added and switched back on at the
			// end; an exception before the end leaves them off.
			RaiseListChangedEvents = false;
			using(ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
			    using(CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetHistoryDetailGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionID", criteria.TransactionID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionTypeID", criteria.TransactionTypeID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Each row becomes a child marked old, so a later save does not insert it
                        // again.
                        while (rdr.Read())
                        {
                            AssetHistoryDetail obj = new AssetHistoryDetail(rdr);
                            Add(obj);
                        }
                    }
                }
            }
			RaiseListChangedEvents = true;
		}
		#endregion
	}
}
