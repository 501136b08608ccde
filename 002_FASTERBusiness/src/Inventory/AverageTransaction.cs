/*
 * Represents one average-cost transaction row: a quantity with its unit cost, shipping and tax,
 * tied to an AverageCost record and to a transaction. Rows come from
 * Inventory.AverageTransactionGet, either alone through Get or as children of a list through the
 * reader constructors; new ones are created as children by NewAverageTransaction. When a parent
 * saves it, Child_Insert links the row to the parent's AverageCostID, fills a missing
 * TransactionID from the parent's transaction list and then inserts, while Child_Update rewrites
 * an existing row. Insert and update share SetParameters, so both procedures receive the same six
 * value parameters.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Csla;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Inventory
{
    [Serializable()]
    public class AverageTransaction : BusinessBase<AverageTransaction>
    {
        #region -- Constructor --
        private AverageTransaction()
        {
            // Prevent direct creation
        }

        internal AverageTransaction(NullableDataReader rdr)
        {
            // MarkOld comes first so the loaded object counts as existing, and a later save
            // updates the row instead of inserting it.
            MarkOld();
            Fetch(rdr);
        }

        internal AverageTransaction(NullableDataReader rdr, bool isChild)
        {
            MarkOld();
            // With isChild true the object is marked as a child and is saved through its parent's
            // child calls rather than by its own Save.
            if (isChild.Equals(true))
                MarkAsChild();
            Fetch(rdr);
        }

        #endregion

        #region -- Field Definitions --

        /// <summary>
        /// Key of the row; read-only here and set only by Fetch or by the output parameter of the
        /// insert.
        /// </summary>
        private static PropertyInfo<int> AverageTransactionIDProperty = RegisterProperty<int>(averageTransaction => averageTransaction.AverageTransactionID);
        public int AverageTransactionID
        {
            get { return GetProperty(AverageTransactionIDProperty); }
        }

        /// <summary>
        /// Read-only link to the owning AverageCost; Child_Insert copies it from the parent before
        /// inserting.
        /// </summary>
        private static PropertyInfo<int> AverageCostIDProperty = RegisterProperty<int>(averageTransaction => averageTransaction.AverageCostID);
        public int AverageCostID
        {
            get { return GetProperty(AverageCostIDProperty); }
        }

        /// <summary>
        /// Zero stands for no transaction yet; VerifyTransactionID then takes one from the parent
        /// before insert.
        /// </summary>
        private static PropertyInfo<int> TransactionIDProperty = RegisterProperty<int>(averageTransaction => averageTransaction.TransactionID);
        public int TransactionID
        {
            get { return GetProperty(TransactionIDProperty); }
            set { SetProperty(TransactionIDProperty, value); }
        }

        private static PropertyInfo<decimal> QtyProperty = RegisterProperty<decimal>(averageTransaction => averageTransaction.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        private static PropertyInfo<decimal> UnitCostProperty = RegisterProperty<decimal>(averageTransaction => averageTransaction.UnitCost);
        public decimal UnitCost
        {
            get { return GetProperty(UnitCostProperty); }
            set { SetProperty(UnitCostProperty, value); }
        }

        private static PropertyInfo<decimal> ShippingProperty = RegisterProperty<decimal>(averageTransaction => averageTransaction.Shipping);
        public decimal Shipping
        {
            get { return GetProperty(ShippingProperty); }
            set { SetProperty(ShippingProperty, value); }
        }

        private static PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(averageTransaction => averageTransaction.TaxCost);
        public decimal TaxCost
        {
            get { return GetProperty(TaxCostProperty); }
            set { SetProperty(TaxCostProperty, value); }
        }

        /// <summary>
        /// Loaded only when the column is not null; a null column leaves the default 0.
        /// </summary>
        private static PropertyInfo<int> InventoryTransactionTypeIDProperty = RegisterProperty<int>(averageTransaction => averageTransaction.InventoryTransactionTypeID);
        public int InventoryTransactionTypeID
        {
            get { return GetProperty(InventoryTransactionTypeIDProperty); }
        }

        /// <summary>
        /// Stays null when the database column is null.
        /// </summary>
        private static PropertyInfo<int?> ReceiptTransactionIDProperty = RegisterProperty<int?>(averageTransaction => averageTransaction.ReceiptTransactionID);
        public int? ReceiptTransactionID
        {
            get { return GetProperty(ReceiptTransactionIDProperty); }
        }
        #endregion

        #region -- Factory Methods --
        /// <summary>
        /// Both permission checks always return true, so the SecurityException branches in the
        /// factories below never throw.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        internal static AverageTransaction NewAverageTransaction()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AverageTransaction"));
            // Created through CreateChild, so the new object is a child and reaches the database
            // only through its parent list.
            return DataPortal.CreateChild<AverageTransaction>();
        }

        public static AverageTransaction Get(int averageTransactionID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AverageTransaction"));
            // Runs DataPortal_Fetch with the ID; no matching row ends in a DataPortalException.
            return DataPortal.Fetch<AverageTransaction>(new object[] { averageTransactionID });
        }

        public AverageTransaction Save()
        {
            // Only new objects are checked for add permission; saving an existing one skips the
            // check.
            if (this.IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AverageTransaction"));
            return base.Save();
        }
        #endregion

        #region -- Data Access --

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs on the calling side because of RunLocal, and only evaluates the business rules;
            // no defaults are loaded.
            CheckObjectRules();
        }

        private void DataPortal_Fetch(int averageTransactionID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.AverageTransactionGet"))
                {
                    #region -- Add Parameters --
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AverageTransactionID", averageTransactionID));
                    #endregion

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read; any further rows the procedure returns are
                        // ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AverageTransactionGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Populate a new object with existing data from DB
        /// </summary>
        /// <param name="rdr"></param>
        private void Fetch(NullableDataReader rdr)
        {
            // LoadProperty sets values without running rules or marking the object dirty, so a
            // freshly loaded object is not seen as changed.
            LoadProperty<int>(AverageTransactionIDProperty, rdr.GetInt32("AverageTransactionID"));
            LoadProperty<int>(AverageCostIDProperty, rdr.GetInt32("AverageCostID"));
            LoadProperty<int>(TransactionIDProperty, rdr.GetInt32("TransactionID"));
            LoadProperty<decimal>(QtyProperty, rdr.GetDecimal("Qty"));
            LoadProperty<decimal>(UnitCostProperty, rdr.GetDecimal("UnitCost"));
            LoadProperty<decimal>(ShippingProperty, rdr.GetDecimal("Shipping"));
            LoadProperty<decimal>(TaxCostProperty, rdr.GetDecimal("TaxCost"));
            // InventoryTransactionTypeID and ReceiptTransactionID may be null in the result; each
            // is loaded only when present.
            if (!rdr.IsDBNull("InventoryTransactionTypeID"))
            {
                LoadProperty<int>(InventoryTransactionTypeIDProperty, rdr.GetInt32("InventoryTransactionTypeID"));
            }
            if (!rdr.IsDBNull("ReceiptTransactionID"))
            {
                LoadProperty<int?>(ReceiptTransactionIDProperty, rdr.GetInt32("ReceiptTransactionID"));
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.AverageTransactionInsert"))
                {
                    #region -- Add Parameters --
                    SetParameters(ctx, cmd);
                    // The new key comes back through this output parameter, which holds its value
                    // only after ExecuteNonQuery has run.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AverageTransactionID", DbType.Int32));
                    #endregion

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AverageTransactionNew, this);

                    // Casting the output to int gives the object the ID the database assigned, so
                    // later saves update this row.
                    LoadProperty<int>(AverageTransactionIDProperty, (int)cmd.Parameters["@p_AverageTransactionID"].Value);
                }
            }
        }

        /// <summary>
        /// Adds the six value parameters common to insert and update; update then appends the row
        /// key and insert an output key.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AverageCostID", ReadProperty(AverageCostIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionID", ReadProperty(TransactionIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Qty", ReadProperty(QtyProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_UnitCost", ReadProperty(UnitCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Shipping", ReadProperty(ShippingProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCost", ReadProperty(TaxCostProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.AverageTransactionUpdate"))
                {
                    #region -- Add Parameters --
                    SetParameters(ctx, cmd);
                    // Unlike insert, update passes the existing key in as an input value.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AverageTransactionID", ReadProperty(AverageTransactionIDProperty)));
                    #endregion

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AverageTransactionUpdate, this);
                }
            }
        }

        #endregion

        #region -- Called by Child Methods --

        /// <summary>
        /// Fills a missing TransactionID from the parent: when it is 0, the first transaction in
        /// parent.TransactionList flagged IsAddedForAvgTransaction supplies its ID. Example:
        /// transactions 5 (not flagged), 9 and 12 (both flagged) give TransactionID 9; with no
        /// flagged transaction it stays 0. A nonzero value is never replaced.
        /// </summary>
        private void VerifyTransactionID(AverageCost parent)
        {
            if (ReadProperty(TransactionIDProperty).Equals(0))
            {
                foreach (var transaction in parent.TransactionList)
                {
                    if (transaction.IsAddedForAvgTransaction)
                    {
                        LoadProperty<int>(TransactionIDProperty, transaction.TransactionID);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Called when the parent saves a new child: the parent's AverageCostID is copied in first
        /// so SetParameters sends the link, then the transaction ID is checked, then the row is
        /// inserted.
        /// </summary>
        private void Child_Insert(AverageCost parent)
        {
            LoadProperty<int>(AverageCostIDProperty, parent.AverageCostID);
            VerifyTransactionID(parent);
            DataPortal_Insert();
        }

        /// <summary>
        /// Saving an existing child reuses DataPortal_Update; called from the list's update, it
        /// runs within the transaction scope that update opened.
        /// </summary>
        private void Child_Update()
        {
            DataPortal_Update();
        }

        #endregion
    }
}
