/*
 * Loads read-only lists of TransactionInfo rows for a part or a transaction through the CSLA data
 * portal, and totals the remaining issue quantity for a part. Each factory wraps its arguments in
 * a criteria object. DataPortal.Fetch then dispatches to the DataPortal_Fetch overload whose
 * parameter type matches that object, so the criteria class alone decides which stored procedure
 * runs and which parameters are sent. Every fetch turns off list-change events and read-only mode,
 * appends one TransactionInfo per reader row, and then restores both flags. GetAvailableQty
 * instead executes a nested command that sums a QtyLeft column.
 */
using System;
using System.Data;
using System.Collections.ObjectModel;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
	/// <summary>
	/// Collection of TransactionInfo.
	/// </summary>
	[Serializable]
	public class TransactionInfoList : ReadOnlyListBase<TransactionInfoList, TransactionInfo>
	{
		#region Constructors

		/// <summary>
		/// Private, so a list can be built only through the static factories and the data portal.
		/// </summary>
		private TransactionInfoList()
		{
		}

		#endregion

		#region Factory Methods

		#region CanGetObject

		/// <summary>
		/// Determines whether the caller is allowed to CanGetObject this instances.
		/// </summary>
		public static bool CanGetObject()
		{
			// Returns true unconditionally, so the SecurityException checks in the factories pass
			// in every case.
			return true;
		}

		#endregion
		
		#region Open

	    /// <summary>
		/// Returns list of <see cref="TransactionInfo"/> objects having the same transactionID 
        /// related Avg cost receipt line item  in database.
		/// </summary>
		/// <returns>A <see cref="TransactionInfoList"/> collection.</returns>
        public static TransactionInfoList GetAvgCostReceiveLineItemInfoList(int transactionID)
	    {
	        // A bare int criterion routes the fetch to DataPortal_Fetch(int). That overload sends
	        // the value as @p_TransactionID to Inventory.AverageCostReceiveLineItemTransactionGet.
	        if (!CanGetObject())
	            throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TransactionInfoList"));

	        return DataPortal.Fetch<TransactionInfoList>(transactionID);
	    }

	    #endregion

		#region List

	    /// <summary>
		/// Returns a <see cref="TransactionInfoList"/> collection with list
		/// of <see cref="TransactionInfo"/> objects based on a matching PartID
		/// and ReferenceID fields.
		/// </summary>
		/// <param name="partID">The PartID of the collection to retrieve.</param> 
        /// <param name="referenceID">In Case of PO:POLineItemID, In Case of Work Order : WorkOrderPartID</param>
		/// <param name="inventoryTransactionTypeID">inventory Transaction TypeID</param>
		/// <returns>A <see cref="TransactionInfoList"/> collection.</returns>
        public static TransactionInfoList GetInfoList(int partID, int referenceID,  int inventoryTransactionTypeID)
		{
			if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TransactionInfoList"));

            // The Criteria object makes the portal choose the fetch that sends part, reference and
            // transaction type as three parameters to Inventory.TransactionGet.
            return DataPortal.Fetch<TransactionInfoList>(new Criteria(partID, referenceID,inventoryTransactionTypeID));
		}

        /// <summary>
        /// Returns a <see cref="TransactionInfoList"/> collection with list
        /// of <see cref="TransactionInfo"/> objects based on a matching TransactionID
        /// and InventoryTransactionTypeID fields.
        /// </summary>
        /// <param name="transactionID">The transaction ID of the collection to retrieve.</param> 
        /// <param name="inventoryTransactionTypeID">inventory Transaction TypeID</param>
        /// <returns>A <see cref="TransactionInfoList"/> collection.</returns>
        public static TransactionInfoList GetPartIssueInfoList(int transactionID, int inventoryTransactionTypeID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TransactionInfoList"));

            // PartIssueCriteria selects the only fetch here that runs
            // Inventory.TransactionInfoGet, and that fetch runs inside a transaction scope.
            return DataPortal.Fetch<TransactionInfoList>(new PartIssueCriteria(transactionID, inventoryTransactionTypeID));
        }

        public static TransactionInfoList GetInfoList(int partID, int referenceID,  int inventoryTransactionTypeID, int inventoryTransactionStatus)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TransactionInfoList"));

            return DataPortal.Fetch<TransactionInfoList>(new CriteriaWithInventoryTransactionStatus(partID, referenceID, inventoryTransactionTypeID, inventoryTransactionStatus));    
        }

        /// <summary>
        /// The costing method enum is cast to its int value for the criteria. The matching fetch
        /// sends only part, costing method and a fixed Issue status.
        /// </summary>
        internal static TransactionInfoList GetInTransactionInfoList(int partID, CostingMethodType costingMethod)
        {
            return DataPortal.Fetch<TransactionInfoList>(new InTransactionCriteria(partID,(int)costingMethod));
        }

        # region Receive InTransaction

        /// <summary>
        /// Gets the receive in transaction info list.
        /// </summary>
        /// <param name="partID">The part ID.</param>
        /// <param name="costingMethod">The costing method.</param>
        /// <param name="inventoryTransactionTypeID">The inventory transaction type ID.</param>
        /// <returns></returns>
        public static TransactionInfoList GetReceiveInTransactionInfoList(int partID, CostingMethodType costingMethod, int inventoryTransactionTypeID)
        {
            // The three-argument criteria constructor leaves ReferenceID at 0, so the fetch takes
            // the branch that filters by part and Issue status.
            return DataPortal.Fetch<TransactionInfoList>(new ReceiveInTransactionCriteria(partID, (int)costingMethod, inventoryTransactionTypeID));
        }

        /// <summary>
        /// Gets the receive in transaction info list.
        /// </summary>
        /// <param name="partID">The part ID.</param>
        /// <param name="costingMethod">The costing method.</param>
        /// <param name="inventoryTransactionTypeID">The inventory transaction type ID.</param>
        /// <param name="referenceID">The reference ID.</param>
        /// <returns></returns>
        public static TransactionInfoList GetReceiveInTransactionInfoList(int partID, CostingMethodType costingMethod, int inventoryTransactionTypeID,int referenceID)
        {
            // When referenceID is above 0, the fetch sends @p_ReferenceID and leaves out @p_PartID
            // and @p_InOutStatus. For example, partID 7 with referenceID 12 sends reference 12 and
            // no part. With referenceID 0 or negative, this overload behaves like the
            // three-argument one.
            return DataPortal.Fetch<TransactionInfoList>(new ReceiveInTransactionCriteria(partID, (int)costingMethod, inventoryTransactionTypeID,referenceID));
        }


        #endregion

        #endregion

        #endregion

        #region Data Access

        /// <summary>
		/// Loads a <see cref="TransactionInfoList"/> collection.
		/// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // Events are silenced and the read-only flag is lifted so that Add can append rows
            // without notifying bound listeners once per item.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager zennotiaDB = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = zennotiaDB.CreateCommand(CommandType.StoredProcedure, "Inventory.AverageCostReceiveLineItemTransactionGet"))
            {
                #region Fetch Parameters

                // Add ID's       
                cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_TransactionID", criteria));
                #endregion

                #region Fetch Results

                // Each reader row becomes one TransactionInfo built from that row. A result with
                // no rows leaves the list empty.
                using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    while (dr.Read())
                    {
                        Add(new TransactionInfo(dr));
                    }
                }
                #endregion
            }

            // The flags are restored after loading, so callers receive a list they cannot modify.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

		/// <summary>
		/// Loads a <see cref="TransactionInfoList"/> collection use the criteria
		/// to filter the information.
		/// </summary>
		private void DataPortal_Fetch(Criteria criteria)
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;

		    using (ZennotiaConnectionManager zennotiaDB = ZennotiaConnectionManager.GetMultiTennantManager(null))
		    using (CommandWrapper cmd = zennotiaDB.CreateCommand(
						CommandType.StoredProcedure, 
						"Inventory.TransactionGet"))
			{
				#region Fetch Parameters

				// Add PartID and ReferenceID
				cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_PartID", criteria.PartID));
                // The reference and type values are sent unchanged, zero included. No branch here
                // drops a parameter.
                cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_ReferenceID", criteria.ReferenceID));
                cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_InventoryTransactionTypeID", criteria.InventoryTransactionTypeID));
				#endregion

				#region Fetch Results

			    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
			    {
			        while (dr.Read())
			        {
			            Add(new TransactionInfo(dr));
			        }
			    }
			    #endregion
			}

			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

        /// <summary>
        /// Runs this fetch inside a System.Transactions TransactionScope with unspecified isolation
        /// and the timeout taken from GlobalConstants.TRANSACTION_TIMEOUT. No other fetch in this
        /// class carries this attribute.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
        private void DataPortal_Fetch(PartIssueCriteria partIssueCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager zennotiaDB = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = zennotiaDB.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionInfoGet"))
            {
                #region Fetch Parameters

                // Add TransactionID and InventoryTransactionTypeID
                cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_TransactionID", partIssueCriteria.TransactionID));
                // The transaction ID and type come straight from the criteria built by
                // GetPartIssueInfoList.
                cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_InventoryTransactionTypeID", partIssueCriteria.InventoryTransactionTypeID));
                #endregion

                #region Fetch Results

                using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    while (dr.Read())
                    {
                        Add(new TransactionInfo(dr));
                    }
                }
                #endregion
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(CriteriaWithInventoryTransactionStatus criteriaWithInventoryTransactionStatus)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager zennotiaDB = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = zennotiaDB.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionGet"))
            {
                #region Fetch Parameters

                // Add PartID and ReferenceID and InventoryTransactionTypeID 
                cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_PartID", criteriaWithInventoryTransactionStatus.PartID));
                cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_ReferenceID", criteriaWithInventoryTransactionStatus.ReferenceID));
                cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_InventoryTransactionTypeID", criteriaWithInventoryTransactionStatus.InventoryTransactionTypeID));
                // This status parameter is the only difference from the Criteria fetch; it goes to
                // the same procedure with the same other three values.
                cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_InOutStatus", criteriaWithInventoryTransactionStatus.InventoryTransactionStatus));
                #endregion

                #region Fetch Results

                using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    while (dr.Read())
                    {
                        Add(new TransactionInfo(dr));
                    }
                }
                #endregion
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;   
        }


        /// <summary>
        /// Sends part, a fixed status and costing method, but no reference or type.
        /// Inventory.TransactionGet therefore receives a different parameter set here than from the
        /// other fetches that call it.
        /// </summary>
        private void DataPortal_Fetch(InTransactionCriteria inTransactionCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager zennotiaDB = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = zennotiaDB.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionGet"))
            {
                #region Fetch Parameters

                // Add PartID, InOutStatus and CostingMethod
                cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_PartID", inTransactionCriteria.PartID));
                // The status is always Issue, whatever the caller passed in.
                cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_InOutStatus", (int)InventoryTransactionStatus.Issue));
                cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_CostingMethod", inTransactionCriteria.CostingMethod));
                #endregion

                #region Fetch Results

                // The loading loop matches the other fetches: one TransactionInfo per row, built
                // from the current row.
                using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    while (dr.Read())
                    {
                        Add(new TransactionInfo(dr));
                    }
                }

                #endregion
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true; 
        }

        /// <summary>
        /// The criteria's ReferenceID decides which parameters are sent. Costing method and type
        /// are always included.
        /// </summary>
        private void DataPortal_Fetch(ReceiveInTransactionCriteria receiveInTransactionCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager zennotiaDB = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = zennotiaDB.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveInTransactionGet"))
            {
                #region Fetch Parameters

                // Add PartID and ReferenceID      
                if (receiveInTransactionCriteria.ReferenceID > 0)
                    cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_ReferenceID", receiveInTransactionCriteria.ReferenceID));
                else
                {
                    // Reached when ReferenceID is 0 or negative, which covers every criteria built
                    // by the three-argument constructor. This branch then filters by part with the
                    // Issue status.
                    cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_InOutStatus", (int)InventoryTransactionStatus.Issue));
                    cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_PartID", receiveInTransactionCriteria.PartID));
                }

                // These two parameters are added on both branches, after the branch-specific ones.
                cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_CostingMethod", receiveInTransactionCriteria.CostingMethod));
                cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_InventoryTransactionTypeID", receiveInTransactionCriteria.InventoryTransactionTypeID));
                #endregion

                #region Fetch Results

                using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    while (dr.Read())
                    {
                        Add(new TransactionInfo(dr));
                    }
                }

                #endregion
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Executes GetAvailableQtyCommand through the data portal and returns its summed QtyLeft.
        /// Here costingMethod is a plain int, while the list factories take the CostingMethodType
        /// enum.
        /// </summary>
        public static decimal GetAvailableQty(int partID, int costingMethod)
        {
            return ((DataPortal.Execute(new GetAvailableQtyCommand(partID,costingMethod)))).QtyLeft;
        }
		#endregion

        #region Nested Class

        /// <summary>
        /// Criteria for the Inventory.TransactionGet fetch. It is serializable so the data portal
        /// can carry it, and its fields are set once in the constructor.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _partID = 0;
            private readonly int _referenceID = 0;
            private readonly int _inventoryTransactionTypeID = 0;

            public int PartID
            {
                get { return _partID; }
            }

            public int ReferenceID
            {
                get { return _referenceID; }
            }

            public int InventoryTransactionTypeID
            {
                get { return _inventoryTransactionTypeID; }
            }

            public Criteria(int partID, int referenceID, int inventoryTransactionTypeID)
            {
                _partID = partID;
                _referenceID = referenceID;
                _inventoryTransactionTypeID = inventoryTransactionTypeID;
            }
        }

        /// <summary>
        /// Criteria keyed by transaction ID, not by part. Its type alone sends the fetch to
        /// Inventory.TransactionInfoGet.
        /// </summary>
        [Serializable]
        private class PartIssueCriteria
        {
            private readonly int _transactionID = 0;
            private readonly int _inventoryTransactionTypeID = 0;

            public int TransactionID
            {
                get { return _transactionID; }
            }

            public int InventoryTransactionTypeID
            {
                get { return _inventoryTransactionTypeID; }
            }
            
            public PartIssueCriteria(int transactionID,  int inventoryTransactionTypeID)
            {
                _transactionID = transactionID;
                _inventoryTransactionTypeID = inventoryTransactionTypeID;
            }
        }

        /// <summary>
        /// Holds the same three values as Criteria plus a status. It is a separate type so the
        /// portal can tell the four-parameter fetch apart from the three-parameter one.
        /// </summary>
        [Serializable]
        private class CriteriaWithInventoryTransactionStatus
        {
            private readonly int _partID = 0;
            private readonly int _referenceID = 0;
            private readonly int _inventoryTransactionTypeID = 0;
            private readonly int _inventoryTransactionStatus = 0;

            public int PartID
            {
                get { return _partID; }
            }

            public int ReferenceID
            {
                get { return _referenceID; }
            }

            public int InventoryTransactionTypeID
            {
                get { return _inventoryTransactionTypeID; }
            }

            public int InventoryTransactionStatus
            {
                get { return _inventoryTransactionStatus; }
            }

            public CriteriaWithInventoryTransactionStatus(int partID, int referenceID, int inventoryTransactionTypeID, int inventoryTransactionStatus)
            {
                _partID = partID;
                _referenceID = referenceID;
                _inventoryTransactionTypeID = inventoryTransactionTypeID;
                _inventoryTransactionStatus = inventoryTransactionStatus;
            }
        }

        /// <summary>
        /// Used by GetInTransactionInfoList. It stores the costing method as the enum's int value.
        /// </summary>
        [Serializable]
        private class InTransactionCriteria
        {
            private readonly int _partID;
            private readonly int _costingMethod;

            public InTransactionCriteria(int partID, int costingMethod)
            {
                _partID = partID;
                _costingMethod = costingMethod;
            }

            public int PartID
            {
                get { return _partID; }
            }

            public int CostingMethod
            {
                get { return _costingMethod; }
            }
        }

        /// <summary>
        /// Two constructors. When the three-argument one is used, _referenceID keeps its default of
        /// 0, which the fetch treats as having no reference.
        /// </summary>
        [Serializable]
        private class ReceiveInTransactionCriteria
        {
            private readonly int _partID;
            private readonly int _costingMethod;
            private readonly int _inventoryTransactionTypeID;
            private readonly int _referenceID;

            public ReceiveInTransactionCriteria(int partID, int costingMethod, int inventoryTransactionTypeID)
            {
                _partID = partID;
                _costingMethod = costingMethod;
                _inventoryTransactionTypeID = inventoryTransactionTypeID;
            }

            public ReceiveInTransactionCriteria(int partID, int costingMethod, int inventoryTransactionTypeID,int referenceID)
            {
                _partID = partID;
                _costingMethod = costingMethod;
                _inventoryTransactionTypeID = inventoryTransactionTypeID;
                _referenceID = referenceID;
            }

            public int PartID
            {
                get { return _partID; }
            }

            public int CostingMethod
            {
                get { return _costingMethod; }
            }

            public int InventoryTransactionTypeID
            {
                get { return _inventoryTransactionTypeID; }
            }

            public int ReferenceID
            {
                get { return _referenceID; }
            }
        }


        /// <summary>
        /// CSLA command object. It is built on the caller side, run by DataPortal.Execute, and its
        /// result is read from QtyLeft on the returned instance.
        /// </summary>
        [Serializable()]
        private class GetAvailableQtyCommand : CommandBase<GetAvailableQtyCommand>
        {
            private readonly int _partID;
            private readonly int _costingMethod;
            /// <summary>
            /// Starts at 0 and accumulates across every row read in DataPortal_Execute.
            /// </summary>
            private decimal _qtyLeft;

            public decimal QtyLeft
            {
                get { return _qtyLeft; }
            }

            public GetAvailableQtyCommand(int partID, int costingMethod)
            {
                _partID = partID;
                _costingMethod = costingMethod;
            }

            /// <summary>
            /// Sends the same parameter set as the InTransactionCriteria fetch (part, Issue status,
            /// costing method), but reads only the QtyLeft column instead of building list items.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager zennotiaDB = ZennotiaConnectionManager.GetMultiTennantManager(null))
                using (CommandWrapper cmd = zennotiaDB.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionGet"))
                {
                    #region Fetch Parameters

                    // Add PartID, InOutStatus and CostingMethod
                    cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_PartID", _partID));
                    cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_InOutStatus", (int)InventoryTransactionStatus.Issue));
                    cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_CostingMethod", _costingMethod));
                    #endregion

                    #region Fetch Results

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Summed over every row. For example, rows with QtyLeft 5, 3 and 0
                            // give 8, and no rows leaves the result at 0.
                            _qtyLeft += dr.GetDecimal("QtyLeft");
                        }
                    }

                    #endregion
                }

            }
        }
        #endregion
    }
}
