/*
 * Loads every TempFuelTransactionErrorsInfo row for one transaction into a read-only list.
 * GetInfoListByTransactionID wraps the ID in Criteria and calls the data portal, which reaches
 * DataPortal_Fetch(Criteria). That method runs the same procedure as the single-item GetInfo but
 * keeps every row rather than only the first.
 */
using System;
using System.Data;
using System.Security;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Fuel
{
	/// <summary>
	/// A list of TempFuelTransactionErrorsInfo business objects.
	/// </summary>
    [Serializable]
    public class TempFuelTransactionErrorsInfoList : ReadOnlyListBase<TempFuelTransactionErrorsInfoList, TempFuelTransactionErrorsInfo>
	{
		#region Parameters

		/// <summary>
		/// parameters to be passed to the DataPortal_Fetch method
		/// </summary>
		[Serializable]
		private class Criteria
		{
		    private readonly int _transactionID;

			public int TransactionID
			{
			    get { return _transactionID; }
			}

			public Criteria(int transactionID)
			{
			    _transactionID = transactionID;
			}
		}

		#endregion

		#region Constructors

          /// <summary>
          /// Private so that lists are created only through the data portal.
          /// </summary>
          private TempFuelTransactionErrorsInfoList()
		{
		}

		#endregion

		public static bool CanGetObject()
		{
			return true;
		}

        public static TempFuelTransactionErrorsInfoList GetInfoListByTransactionID(int transactionID)
		{
			if (!CanGetObject())
			{
				throw new SecurityException(
					string.Format(ExceptionResources.ObjectViewNotAllowed, "Temp FuelTransaction Errors "));
			}

            return DataPortal.Fetch<TempFuelTransactionErrorsInfoList>(new Criteria(transactionID));
		}
		private void DataPortal_Fetch(Criteria criteria)
		{
			// Events are paused and the lock lifted so that Add works during the load; a result
			// with no rows gives an empty list rather than the exception the single-item fetch
			// throws.
			RaiseListChangedEvents = false;
			IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                                                                   "Inventory.TempFuelTransactionErrorsGetByTransactionID"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionID", criteria.TransactionID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true))) 
					{
                        while (dr.Read())
						{
                            // Each row goes through the internal reader constructor, which maps
                            // the columns of the current row.
                            Add(new TempFuelTransactionErrorsInfo(dr));
						}
					}
				}
			}
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}
	}
}
