using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// AverageTransactionInfo (read only object).<br/>
    /// This is a generated base class of <see cref="AverageTransactionInfo"/> business object.
    /// </summary>
    [Serializable]
    public class AverageTransactionInfo : ReadOnlyBase<AverageTransactionInfo>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="AverageTransactionID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AverageTransactionIDProperty = RegisterProperty<int>(averageTransactionInfo => averageTransactionInfo.AverageTransactionID);
        /// <summary>
        /// Gets the Average Transaction ID.
        /// </summary>
        /// <value>The Average Transaction ID.</value>
        public int AverageTransactionID
        {
            // The properties have getters only. Values are set through LoadProperty in Fetch,
            // which skips the rules and authorization that a setter would run.
            get { return GetProperty(AverageTransactionIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AverageCostID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AverageCostIDProperty = RegisterProperty<int>(averageTransactionInfo => averageTransactionInfo.AverageCostID);
        /// <summary>
        /// Gets the Average Cost ID.
        /// </summary>
        /// <value>The Average Cost ID.</value>
        public int AverageCostID
        {
            get { return GetProperty(AverageCostIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="TransactionID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> TransactionIDProperty = RegisterProperty<int>(averageTransactionInfo => averageTransactionInfo.TransactionID);
        /// <summary>
        /// Gets the Transaction ID.
        /// </summary>
        /// <value>The Transaction ID.</value>
        public int TransactionID
        {
            get { return GetProperty(TransactionIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Qty"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> QtyProperty = RegisterProperty<decimal>(averageTransactionInfo => averageTransactionInfo.Qty);
        /// <summary>
        /// Gets the Qty.
        /// </summary>
        /// <value>The Qty.</value>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="UnitCost"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> UnitCostProperty = RegisterProperty<decimal>(averageTransactionInfo => averageTransactionInfo.UnitCost);
        /// <summary>
        /// Gets the Unit Cost.
        /// </summary>
        /// <value>The Unit Cost.</value>
        public decimal UnitCost
        {
            get { return GetProperty(UnitCostProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Shipping"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> ShippingProperty = RegisterProperty<decimal>(averageTransactionInfo => averageTransactionInfo.Shipping);
        /// <summary>
        /// Gets the Shipping.
        /// </summary>
        /// <value>The Shipping.</value>
        public decimal Shipping
        {
            get { return GetProperty(ShippingProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="TaxCost"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(averageTransactionInfo => averageTransactionInfo.TaxCost);
        /// <summary>
        /// Gets the Tax Cost.
        /// </summary>
        /// <value>The Tax Cost.</value>
        public decimal TaxCost
        {
            get { return GetProperty(TaxCostProperty); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Private so that root instances come only from GetInfo through the data portal.
        /// </summary>
        private AverageTransactionInfo()
        { /* Require use of factory method */ }

        /// <summary>
        /// Used by AverageTransactionInfoList to build a child object from each row. The reader
        /// must already be positioned on a row.
        /// </summary>
        internal AverageTransactionInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether the object can be retrieved.
        /// </summary>
        /// <returns>true if the object can be retrieved; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Loads a <see cref="AverageTransactionInfo"/> object.
        /// </summary>
        /// <param name="transactionID">The transaction ID.</param>
        /// <returns>A reference to the fetched <see cref="AverageTransactionInfo"/> object.</returns>
        public static AverageTransactionInfo GetInfo(int transactionID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AverageTransactionInfo"));

            // Throws DataPortalException when the transaction has no average-transaction row, so
            // callers get no empty object.
            return Csla.DataPortal.Fetch<AverageTransactionInfo>(transactionID);
        }
        #endregion

        #region Data Access
        private void DataPortal_Fetch(int criteria)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cm = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.AverageTransactionGet"))
                {
                    cm.Parameters.Add(mgr.CreateParameter("@p_TransactionID", criteria));
                    // False asks the shared procedure for single-record use. The list fetch leaves
                    // this parameter out.
                    cm.Parameters.Add(mgr.CreateParameter("@p_AvgTransactionList", false));

                    using (var dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        // Only the first returned row is loaded.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // Passing this as the business object attaches it to the exception,
                            // even though it holds no loaded data.
                            throw new DataPortalException(ExceptionResources.AverageTransactionInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads by column name, so the result set must include all seven columns.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AverageTransactionIDProperty, rdr.GetInt32("AverageTransactionID"));
            LoadProperty(AverageCostIDProperty, rdr.GetInt32("AverageCostID"));
            LoadProperty(TransactionIDProperty, rdr.GetInt32("TransactionID"));
            LoadProperty(QtyProperty, rdr.GetDecimal("Qty"));
            LoadProperty(UnitCostProperty, rdr.GetDecimal("UnitCost"));
            LoadProperty(ShippingProperty, rdr.GetDecimal("Shipping"));
            LoadProperty(TaxCostProperty, rdr.GetDecimal("TaxCost"));
        }
        #endregion
    }
}
