using System;
using System.Data;
using Csla;
using Csla.DataPortalClient;
using FASTER.Application.Common;

namespace FASTER.Business.Part
{
	/// <summary>
	/// Read-only-style list of every order, filled from Inventory.OrderGet with no filter
	/// parameter.
	/// </summary>
	[Serializable]
	public class OrderList : BusinessListBase<OrderList, Order>
	{
		#region Constructor

		private OrderList() {}

		#endregion

		#region Methods

		/// <summary>
		/// Called when object is being fetched from store
		/// </summary>
		public static OrderList GetOrderList()
		{            
			return DataPortal.Fetch<OrderList>();
		}

		/// <summary>
		/// Called when object is being fetched from store
		/// </summary>
		protected void DataPortal_Fetch()
		{
            // Events are off while rows are added and turned back on afterward; an exception in
            // between leaves them off.
            RaiseListChangedEvents = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                        Fetch(dr);
                }
            }
            RaiseListChangedEvents = true;
		}

        /// <summary>
        /// Called when object is being fetched from store
        /// </summary>
        protected void Fetch(NullableDataReader rdr)
		{
			while (rdr.Read())
			{
				Add(Order.NewOrder(rdr));
			}
		}
		#endregion
	}
}
