/*
 * Loads read-only lists of PurchaseOrderNumberInfo rows through the CSLA data portal. Each public
 * factory checks CanGetObject and then calls DataPortal.Fetch with a vendor ID, a private Criteria
 * object or no argument. The portal picks the private DataPortal_Fetch overload whose parameter
 * type matches that argument. Every overload opens a connection manager, runs a stored procedure
 * and adds one item per returned row. While it adds rows, the list is briefly made writable and
 * its change events are turned off.
 */
using System;
using System.Security;
using Csla;
using System.Data;
using Csla.Data;
using FASTER.Application.Common;




namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// PurchaseOrderNumberInfo列表(只读).
    /// </summary>
    /// <remarks>
	/// The GetInfoList method fetches PurchaseOrderNumberInfo by all fields.
    /// </remarks>
    [Serializable()]
    public class PurchaseOrderNumberInfoList : ReadOnlyListBase<PurchaseOrderNumberInfoList, PurchaseOrderNumberInfo>
    {
		#region Contructors

		/// <summary>
		/// Private so that instances come only through the factories and the data portal, never
		/// through new.
		/// </summary>
		private PurchaseOrderNumberInfoList()
        { /* Require use of factory methods */ }
		

		#endregion

		#region Factory Methods

		/// <summary>
		/// Returns true unconditionally, so the SecurityException branches in the factories below
		/// cannot be reached as the code stands.
		/// </summary>
		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		/// 通过VendorID 获取PurchaseOrderNumberInfoList集合
		/// </summary>
		/// <param name="vendorID">VendorID.</param>
		/// <returns>A <see cref="PurchaseOrderNumberInfoList"/>
		/// collection.</returns>
        public static PurchaseOrderNumberInfoList GetInfoList(int vendorID)
        {
            if (!PurchaseOrderNumberInfoList.CanGetObject())
                throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "PurchaseOrderNumberInfoList"));

            // An int argument makes the portal call DataPortal_Fetch(int), which filters on this
            // vendor ID.
            return DataPortal.Fetch<PurchaseOrderNumberInfoList>(vendorID);
        }

		/// <summary>
		/// Marked serializable because it travels through the data portal as the fetch argument. It
		/// carries every filter for GetCurrentInfoList as read-only values.
		/// </summary>
		[Serializable]
		private class Criteria
		{
			private readonly int _vendorID;
			public int VendorID
			{
				get { return _vendorID; }
			}
			private readonly DateTime? _filteringDate = DateTime.MinValue;
			public DateTime? FilteringDate
			{
				get { return _filteringDate; }
			}
			private readonly bool _havingBudgetLineItemAccountNumber;
			public bool HavingBudgetLineItemAccountNumber
			{
				get { return _havingBudgetLineItemAccountNumber; }
			}
			private readonly decimal? _availableAmount;
			public decimal? AvailableAmount
			{
				get { return _availableAmount; }
			}
			private readonly bool? _havingAvailablePurchaseOrders;
			public bool? HavingAvailablePurchaseOrders
			{
				get { return _havingAvailablePurchaseOrders; }
			}
			public Criteria(int vendorID, DateTime? filteringDate, bool havingBudgetLineItemAccountNumber, decimal? availableAmount, bool? havingAvailablePurchaseOrders
				)
			{
				_vendorID = vendorID;
				_filteringDate = filteringDate;
				_havingBudgetLineItemAccountNumber = havingBudgetLineItemAccountNumber;
				_availableAmount = availableAmount;
				_havingAvailablePurchaseOrders = havingAvailablePurchaseOrders;
			}
		}

        /// <summary>
		/// 通过Criteria 获取PurchaseOrderNumberInfo集合
		/// </summary>
		/// <returns>A <see cref="PurchaseOrderNumberInfoList"/>
		/// collection.</returns>
		public static PurchaseOrderNumberInfoList GetCurrentInfoList(int vendorID, DateTime? filteringDate = null, bool havingBudgetLineItemAccountNumber = false, decimal? availableAmount = null, bool? havingAvailablePurchaseOrders = null)
		{
			if (!PurchaseOrderNumberInfoList.CanGetObject())
				throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "PurchaseOrderNumberInfoList"));

			// Passing a Criteria instance makes the portal call DataPortal_Fetch(Criteria), the
			// only overload that uses the current-purchase-order procedure.
			return DataPortal.Fetch<PurchaseOrderNumberInfoList>(new Criteria(vendorID, filteringDate, havingBudgetLineItemAccountNumber, availableAmount, havingAvailablePurchaseOrders)
				);
		}

		/// <summary>
		/// 获取PurchaseOrderNumberInfo列表(只读).
		/// </summary>
		/// <returns>A <see cref="PurchaseOrderNumberInfoList"/> collection.</returns>
		public static PurchaseOrderNumberInfoList GetInfoList()
        {
            if (!PurchaseOrderNumberInfoList.CanGetObject())
                throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "PurchaseOrderNumberInfoList"));

            // With no argument the portal calls the parameterless DataPortal_Fetch, which runs the
            // vendor procedure with no vendor filter.
            return DataPortal.Fetch<PurchaseOrderNumberInfoList>();
        }

		#endregion

		#region DataAccess

        /// <summary>
        /// 加载
        /// </summary>
		/// <param name="criteria">VendorID</param>
        private void DataPortal_Fetch(int criteria)
        {
            // A read-only list rejects Add, so IsReadOnly is lifted while rows load and set back
            // at the end. Change events are silenced so that each Add does not raise ListChanged.
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorPurchaseOrderGet"))
                {                    
                    // The vendor ID is the only parameter sent to this procedure.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_VendorID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Each row becomes one item built with the flag false. The Criteria fetch
                        // passes true instead.
                        while (dr.Read())
                            Add(new PurchaseOrderNumberInfo(dr, false));
                    }
                }
            }
            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
		}

		/// <summary>
        /// 加载
        /// </summary>
		/// <param name="criteria">Criteria</param>
		private void DataPortal_Fetch(Criteria criteria)
		{
			this.RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorCurrentPurchaseOrderGet"))
				{
					cmd.Parameters.Add(mgr.CreateParameter("@p_VendorID", criteria.VendorID));
					// The same date is sent twice: once passed through Function.ToUtc and once
					// unchanged as the local value, so the procedure gets both forms.
					cmd.Parameters.Add(mgr.CreateParameter("@p_FilteringDate", Function.ToUtc(criteria.FilteringDate)));
					cmd.Parameters.Add(mgr.CreateParameter("@p_LocalFilteringDate", criteria.FilteringDate));
					cmd.Parameters.Add(mgr.CreateParameter("@p_HavingBudgetLineItemAccountNumber", criteria.HavingBudgetLineItemAccountNumber));
					// When AvailableAmount is null, the parameter is left off the command entirely
					// rather than sent as a null value. HavingAvailablePurchaseOrders below is
					// handled the same way.
					if (criteria.AvailableAmount.HasValue)
					{
						cmd.Parameters.Add(mgr.CreateParameter("@p_AvailableAmount", criteria.AvailableAmount.Value));
					}
					if (criteria.HavingAvailablePurchaseOrders.HasValue)
					{
						cmd.Parameters.Add(mgr.CreateParameter("@p_HavingAvailablePurchaseOrders", criteria.HavingAvailablePurchaseOrders.Value));
					}

					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						// Rows in this fetch are built with the flag true, unlike the two other
						// fetches, which pass false.
						while (dr.Read())
							Add(new PurchaseOrderNumberInfo(dr, true));
					}
				}
			}
			IsReadOnly = true;
			this.RaiseListChangedEvents = true;
		}

		/// <summary>
        /// 加载
        /// </summary>
		private void DataPortal_Fetch()
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // This calls the same procedure as DataPortal_Fetch(int) but adds no @p_VendorID
                // parameter.
                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorPurchaseOrderGet"))
                {                    
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            Add(new PurchaseOrderNumberInfo(dr, false));
                    }
                }
            }
            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
		
		#endregion 
    }
}
