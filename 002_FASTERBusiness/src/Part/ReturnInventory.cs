/*
 * Maintains one part-return record as a CSLA business object that is read and written through
 * Inventory stored procedures and kept in step with inventory out-transactions. Fetch loads every
 * column, copying quantity and dates into both editable and "original" properties, then stores a
 * checksum of the loaded fields. Insert first asks TransactionHelper for cost figures, writes the
 * row and records an out-transaction for the original quantity. Update and delete first re-read
 * the row and compare checksums, then adjust transactions and costs unless IsBeingMerged is set.
 * Date setters pass values through ToUtc and getters through ToLocalTime, while data access reads
 * the stored form directly.
 */
using System;
using System.Data;
using System.Security;

using Csla;

using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Business.Inventory;
using FASTER.BusinessInfo.Part;

namespace FASTER.Business.Part
{
    /// <summary>
    /// Serializable so the CSLA data portal can move the object between client and server. An
    /// instance is a root when made through the factories and a child when built with a receipt
    /// transaction ID, which also decides whether its TransactionList is loaded.
    /// </summary>
    [Serializable()]
    public class ReturnInventory : BusinessBase<ReturnInventory>
    {
        #region Static Fields

        /// <summary>
        /// Read-only to callers; filled from the insert output parameter or from the fetched row,
        /// and used as the key for update, delete and transaction lookups.
        /// </summary>
        public static readonly PropertyInfo<int> ReturnInventoryIDProperty = RegisterProperty<int>(typeof(ReturnInventory), new PropertyInfo<int>("ReturnInventoryID", "Return Inventory ID"));
        /// <summary>
        /// Only set by the internal child constructor; a non-zero value makes Fetch load
        /// TransactionList and makes CheckConcurrency build its comparison copy as a child.
        /// </summary>
        public static readonly PropertyInfo<int> ReceiptTransactionIDProperty = RegisterProperty<int>(c => c.ReceiptTransactionID);
        public static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(ReturnInventory), new PropertyInfo<int>("PartID", "Part ID"));
        public static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(typeof(ReturnInventory), new PropertyInfo<string>("PartName", "Part Name"));
        public static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(ReturnInventory), new PropertyInfo<int>("VendorID", "Vendor ID"));
        public static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(ReturnInventory), new PropertyInfo<string>("VendorName", "Vendor Name"));
        public static readonly PropertyInfo<decimal> ReturnQuantityProperty = RegisterProperty<decimal>(typeof(ReturnInventory), new PropertyInfo<decimal>("ReturnQuantity", "Return Quantity"));
        /// <summary>
        /// Loaded from the same ReturnQty column as ReturnQuantity; insert sends this value and
        /// prices against it, and delete reverses it, so a new object needs it set before saving.
        /// </summary>
        public static readonly PropertyInfo<decimal> OriginalReturnQuantityProperty = RegisterProperty<decimal>(typeof(ReturnInventory), new PropertyInfo<decimal>("OriginalReturnQuantity", "Original Return Quantity"));
        /// <summary>
        /// Update compares this against the stored record to find how much more has gone back to
        /// inventory.
        /// </summary>
        public static readonly PropertyInfo<decimal> ReturnedToInventoryQtyProperty = RegisterProperty<decimal>(typeof(ReturnInventory), new PropertyInfo<decimal>("ReturnedToInventoryQty", "Returned To Inventory Qty"));
        public static readonly PropertyInfo<decimal> UnitPriceProperty = RegisterProperty<decimal>(typeof(ReturnInventory), new PropertyInfo<decimal>("UnitPrice", "Unit Price"));
        public static readonly PropertyInfo<decimal> OtherChargesUnitPriceProperty = RegisterProperty<decimal>(c => c.OtherChargesUnitPrice);
        public static readonly PropertyInfo<DateTime?> ReturnedDateProperty = RegisterProperty<DateTime?>(c => c.ReturnedDate);
        /// <summary>
        /// Copies of the dates as read; update compares them with the current dates to decide
        /// whether the transaction date must move.
        /// </summary>
        public static readonly PropertyInfo<DateTime?> OriginalReturnedDateProperty = RegisterProperty<DateTime?>(c => c.OriginalReturnedDate);
        public static readonly PropertyInfo<DateTime?> OriginalShippedDateProperty = RegisterProperty<DateTime?>(c => c.OriginalShippedDate);
        public static readonly PropertyInfo<DateTime?> ShippedDateProperty = RegisterProperty<DateTime?>(typeof(ReturnInventory), new PropertyInfo<DateTime?>("ShippedDate", "Shipped Date"));
        public static readonly PropertyInfo<int> ReturnReasonIDProperty = RegisterProperty<int>(typeof(ReturnInventory), new PropertyInfo<int>("ReturnReasonID", "Return Reason ID"));
        public static readonly PropertyInfo<int> ReturnStatusIDProperty = RegisterProperty<int>(typeof(ReturnInventory), new PropertyInfo<int>("ReturnStatusID", "Return Status ID"));
        public static readonly PropertyInfo<bool> IsReturnedToInventoryProperty = RegisterProperty<bool>(typeof(ReturnInventory), new PropertyInfo<bool>("IsReturnedToInventory", "Is Returned To Inventory"));
        public static readonly PropertyInfo<int?> InvoiceIDProperty = RegisterProperty<int?>(typeof(ReturnInventory), new PropertyInfo<int?>("InvoiceID", "Invoice ID"));
        public static readonly PropertyInfo<int?> VendorPartIDProperty = RegisterProperty<int?>(typeof(ReturnInventory), new PropertyInfo<int?>("VendorPartID", "Vendor Part ID "));
        public static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(typeof(ReturnInventory), new PropertyInfo<string>("Storeroom", "Store Room"));
        public static readonly PropertyInfo<string> RmaRgaNumberProperty = RegisterProperty<string>(typeof(ReturnInventory), new PropertyInfo<string>("RmaRgaNumber", "Rma Rga Number"));
        public static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(ReturnInventory), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(ReturnInventory), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(ReturnInventory), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(ReturnInventory), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));

        public static readonly PropertyInfo<int?> CreditIDProperty = RegisterProperty<int?>(typeof(ReturnInventory), new PropertyInfo<int?>("CreditID", "Credit ID"));
        /// <summary>
        /// Only loaded for child instances; update pushes it through DataPortal.UpdateChild.
        /// </summary>
        public static readonly PropertyInfo<TransactionList> TransactionListProperty = RegisterProperty<TransactionList>(returnInventory => returnInventory.TransactionList);

        /// <summary>
        /// When true, update skips the transaction, perpetual-layer and transaction-date work, as
        /// the existing comment below explains.
        /// </summary>
        public static readonly PropertyInfo<bool> IsBeingMergedProperty = RegisterProperty<bool>(c => c.IsBeingMerged);

        //CrC32 checksum
        [NotUndoable()]
        public static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(ReturnInventory), new PropertyInfo<uint>("Crc32", "Checksum"));

        /// <summary>
        /// Shipping and the two tax figures are set from part cost on insert and may be
        /// recalculated by UpdateReturnInventoryCost during update.
        /// </summary>
        public static readonly PropertyInfo<decimal> ShippingProperty = RegisterProperty<decimal>(c => c.Shipping);
        public static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(c => c.TaxCost);
        public static readonly PropertyInfo<decimal> OtherChargesTaxCostProperty = RegisterProperty<decimal>(c => c.OtherChargesTaxCost);
        #endregion

        #region Properties

        public int ReturnInventoryID
        {
            get { return GetProperty(ReturnInventoryIDProperty); }
        }

        public int ReceiptTransactionID
        {
            get { return GetProperty(ReceiptTransactionIDProperty); }
        }

        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }

        public string PartName
        {
            get { return GetProperty(PartNameProperty); }
            set { SetProperty(PartNameProperty, value); }
        }

        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }

        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
            set { SetProperty(VendorNameProperty, value); }
        }

        public decimal ReturnQuantity
        {
            get { return GetProperty(ReturnQuantityProperty); }
            set { SetProperty(ReturnQuantityProperty, value); }
        }

        public decimal OriginalReturnQuantity
        {
            get { return GetProperty(OriginalReturnQuantityProperty); }
            set { SetProperty(OriginalReturnQuantityProperty, value); }
        }

        public decimal ReturnedToInventoryQty
        {
            get { return GetProperty(ReturnedToInventoryQtyProperty); }
            set { SetProperty(ReturnedToInventoryQtyProperty, value); }
        }

        public decimal UnitPrice
        {
            get { return GetProperty(UnitPriceProperty); }
            set { SetProperty(UnitPriceProperty, value); }
        }

        public decimal OtherChargesUnitPrice
        {
            get { return GetProperty(OtherChargesUnitPriceProperty); }
            set { SetProperty(OtherChargesUnitPriceProperty, value); }
        }

        public DateTime? ReturnedDate
        {
            // The value stored is the result of ToUtc, so ReadProperty in data access sees that
            // form while this getter returns it converted back.
            get { return GetProperty(ReturnedDateProperty).ToLocalTime(); }
            set { SetProperty(ReturnedDateProperty, value.ToUtc()); }
        }

        public DateTime? OriginalReturnedDate
        {
            // No setter; this keeps the date as loaded by Fetch so update can detect a change.
            get { return GetProperty(OriginalReturnedDateProperty).ToLocalTime(); }
        }

        public DateTime? OriginalShippedDate
        {
            get { return GetProperty(OriginalShippedDateProperty).ToLocalTime(); }
        }

        public DateTime? ShippedDate
        {
            // Same conversion pair as ReturnedDate; SetParameters sends the stored form, not the
            // converted one.
            get { return GetProperty(ShippedDateProperty).ToLocalTime(); }
            set { SetProperty(ShippedDateProperty, value.ToUtc()); }
        }

        public int ReturnReasonID
        {
            get { return GetProperty(ReturnReasonIDProperty); }
            set { SetProperty(ReturnReasonIDProperty, value); }
        }

        public int ReturnStatusID
        {
            get { return GetProperty(ReturnStatusIDProperty); }
            set { SetProperty(ReturnStatusIDProperty, value); }
        }

        public bool IsReturnedToInventory
        {
            get { return GetProperty(IsReturnedToInventoryProperty); }
            set { SetProperty(IsReturnedToInventoryProperty, value); }
        }

        public int? InvoiceID
        {
            get { return GetProperty(InvoiceIDProperty); }
            set { SetProperty(InvoiceIDProperty, value); }
        }

        public int? VendorPartID
        {
            get { return GetProperty(VendorPartIDProperty); }
            set { SetProperty(VendorPartIDProperty, value); }
        }

        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
            set { SetProperty(StoreroomProperty, value); }
        }

        public string RmaRgaNumber
        {
            get { return GetProperty(RmaRgaNumberProperty); }
            set { SetProperty(RmaRgaNumberProperty, value); }
        }

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        public DateTime CreatedDate
        {
            // Stored as returned by the database; converted only when read here.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        public int? CreditID
        {
            get { return GetProperty(CreditIDProperty); }
            set { SetProperty(CreditIDProperty, value); }
        }

        /// <summary>
        /// Null for root instances, because Fetch only loads it when ReceiptTransactionID is
        /// non-zero.
        /// </summary>
        public TransactionList TransactionList
        {
            get { return GetProperty(TransactionListProperty); }
            set { SetProperty(TransactionListProperty, value); }
        }

        public bool IsBeingMerged
        {
            get { return GetProperty(IsBeingMergedProperty); }
            set { SetProperty(IsBeingMergedProperty, value); }
        }

        /// <summary>
        /// Read-only; recomputed after fetch, insert and update so concurrency checks compare
        /// against the latest saved state.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        public decimal Shipping
        {
            get { return GetProperty(ShippingProperty); }
            set { SetProperty(ShippingProperty, value); }
        }

        public decimal TaxCost
        {
            get { return GetProperty(TaxCostProperty); }
            set { SetProperty(TaxCostProperty, value); }
        }

        public decimal OtherChargesTaxCost
        {
            get { return GetProperty(OtherChargesTaxCostProperty); }
            set { SetProperty(OtherChargesTaxCostProperty, value); }
        }
        #endregion

        #region Business Methods

        #region GetReceiveDateCommand

        /// <summary>
        /// Runs a scalar stored procedure on the server side of the data portal to find a date for
        /// one part. The caller builds it with the part ID, DataPortal.Execute runs
        /// DataPortal_Execute, and ReceiveDate is read from the returned instance.
        /// </summary>
        [Serializable]
        private class GetReceiveDateCommand : CommandBase<GetReceiveDateCommand>
        {
            readonly int _partID;

            /// <summary>
            /// Stays null when the query yields nothing, which makes ReceiveDate fall back to
            /// today.
            /// </summary>
            DateTime? _receiveDate;

            public DateTime ReceiveDate
            {
                get
                {
                    if (_receiveDate.HasValue)
                    {
                        // The stored date is shifted into the current user's time zone. This
                        // assumes the identity is a ZENNOTIAIdentity.
                        return _receiveDate.Value.ToLocalTime(((ZENNOTIAIdentity)ApplicationContext.User.Identity).TimeZone);
                    }

                    // No date was found, so the current local date is returned instead.
                    return Function.GetCurrentLocalDate();
                }
            }

            public GetReceiveDateCommand(int partID)
            {
                _partID = partID;
            }

            protected override void DataPortal_Execute()
            {
                object result;

                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.InvoiceReceiveRecentDateGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", _partID));

                        result = cmd.ExecuteScalar();
                        // A null result means no row and DBNull means a null column; both leave
                        // _receiveDate unset.
                        if (result != null && result != DBNull.Value)
                        {
                            _receiveDate = Convert.ToDateTime(result);
                        }
                    }
                }
            }
        }

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Parameterless constructor used by DataPortal.Create and DataPortal.Delete to instantiate
        /// the object.
        /// </summary>
        public ReturnInventory() { }

        /// <summary>
        /// Marks the object old before loading so it is treated as existing data; CheckConcurrency
        /// uses this to build its comparison copy.
        /// </summary>
        internal ReturnInventory(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// The receipt transaction ID is loaded before Fetch because Fetch reads it to decide
        /// whether to load TransactionList.
        /// </summary>
        internal ReturnInventory(NullableDataReader rdr, int receiptTransactionID)
        {
            LoadProperty(ReceiptTransactionIDProperty, receiptTransactionID);

            MarkOld();
            MarkAsChild();
            Fetch(rdr);
        }

        #endregion

        #region Common Factory Methods

        /// <summary>
        /// Each of these permission checks returns true, so the SecurityException branches in the
        /// factory methods are not reached as written.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Goes through DataPortal.Create, which runs DataPortal_Create locally.
        /// </summary>
        public static ReturnInventory NewReturnInventory()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ReturnInventory"));

            return DataPortal.Create<ReturnInventory>();
        }

        /// <summary>
        /// Goes through DataPortal.Fetch, which runs DataPortal_Fetch with the ID as criteria.
        /// </summary>
        public static ReturnInventory Get(int returnInventoryID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReturnInventory"));

            return DataPortal.Fetch<ReturnInventory>(returnInventoryID);
        }

        /// <summary>
        /// Checks run in order delete, add, edit; the edit check applies to every save, including
        /// new and deleted objects.
        /// </summary>
        public ReturnInventory Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "ReturnInventory"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ReturnInventory"));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "ReturnInventory"));

            return base.Save();
        }

        /// <summary>
        /// Runs DataPortal_Delete on a fresh instance, so IsNew is true there and the record is
        /// fetched before the concurrency check.
        /// </summary>
        public static void DeleteInventoryReturn(int returnInventoryID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ReturnInventoryDelete, "ReturnInventory"));

            DataPortal.Delete<ReturnInventory>(returnInventoryID);
        }

        /// <summary>
        /// Example: if the procedure returns no date for the part, the result is the current local
        /// date.
        /// </summary>
        public static DateTime GetReceiveDate(int partID)
        {
            GetReceiveDateCommand command = new GetReceiveDateCommand(partID);

            return DataPortal.Execute(command).ReceiveDate;
        }
        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal keeps creation on the client; only the creating user is set, taken from the
        /// current identity cast to ZENNOTIAIdentity.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            CheckObjectRules();
        }

        /// <summary>
        /// This method is used to fetch the ReturnInventory from the database.
        /// </summary>
        /// <param name="criteria">A criteria value indicating the ReturnInventory to retrieve.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Only the first row is read; no row raises a DataPortalException with the
            // ReturnInventoryGet message.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnItemFromInventoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnInventoryID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.ReturnInventoryGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// This method is used to fetch the properties of the object from the NullableDataReader.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to retrieve properties.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Shared by the root fetch and both reader constructors, so any column added here also
            // changes the checksum those paths compute.
            LoadProperty(ReturnInventoryIDProperty, rdr.GetInt32("ReturnInventoryID"));
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
            // ReturnQty fills both the editable and the original quantity; the original stays as
            // read so insert and delete use it while update writes the edited one.
            LoadProperty(ReturnQuantityProperty, rdr.GetDecimal("ReturnQty"));
            LoadProperty(OriginalReturnQuantityProperty, rdr.GetDecimal("ReturnQty"));
            LoadProperty(ReturnedToInventoryQtyProperty, rdr.GetDecimal("ReturnedToInventory"));
            LoadProperty(UnitPriceProperty, rdr.GetDecimal("UnitPrice"));
            LoadProperty(OtherChargesUnitPriceProperty, rdr.GetDecimal("OtherChargesUnitPrice"));
            // Each date column also fills its "original" copy for change detection in update.
            LoadProperty(ShippedDateProperty, rdr.GetNullableDateTime("ShippedDate"));
            LoadProperty(OriginalShippedDateProperty, rdr.GetNullableDateTime("ShippedDate"));
            LoadProperty(ReturnedDateProperty, rdr.GetNullableDateTime("ReturnedDate"));
            LoadProperty(OriginalReturnedDateProperty, rdr.GetNullableDateTime("ReturnedDate"));
            LoadProperty(ReturnReasonIDProperty, rdr.GetInt32("ReturnReasonID"));
            LoadProperty(ReturnStatusIDProperty, rdr.GetInt32("ReturnStatusID"));
            LoadProperty(InvoiceIDProperty, rdr.GetNullableInt32("InvoiceID"));
            LoadProperty(VendorPartIDProperty, rdr.GetNullableInt32("VendorPartID"));
            LoadProperty(StoreroomProperty, rdr.GetString("Storeroom"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            // The RmaNumber column maps to RmaRgaNumber.
            LoadProperty(RmaRgaNumberProperty, rdr.GetNullableString("RmaNumber"));
            LoadProperty(CreditIDProperty, rdr.GetNullableInt32("CreditID"));

            // Zero for root fetches, so only child instances load their transaction list.
            if (ReadProperty(ReceiptTransactionIDProperty) != 0)
            {
                LoadProperty(TransactionListProperty, TransactionList.GetPartIssueTransactionList(ReadProperty(ReturnInventoryIDProperty), ReadProperty(ReceiptTransactionIDProperty)));
            }

            // These three go through the public setters rather than LoadProperty, unlike the
            // fields above; they are set before the checksum so it covers them.
            Shipping = rdr.GetDecimal("Shipping");
            TaxCost = rdr.GetDecimal("TaxCost");
            OtherChargesTaxCost = rdr.GetDecimal("OtherChargesTaxCost");

            // Computed last so it reflects every loaded value; CheckConcurrency later compares it
            // with a fresh copy's checksum.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// This method is used to insert the ReturnInventory into the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // Runs inside a TransactionScope, so an exception here or in the perpetual-layer call
            // rolls back the insert.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnItemFromInventoryInsert"))
                {
                    // Output parameter that receives the new record's ID after execution.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ReturnInventoryID", DbType.Int32));

                    // Costs are priced from the part and the original quantity and overwrite
                    // whatever the caller set; this must precede SetParameters, which reads these
                    // values.
                    var priceInfo = TransactionHelper.GetPartCost(ReadProperty(PartIDProperty), ReadProperty(OriginalReturnQuantityProperty));
                    LoadProperty(UnitPriceProperty, priceInfo.UnitCost);
                    OtherChargesUnitPrice = priceInfo.OtherChargeCostWithoutTax;
                    OtherChargesTaxCost = priceInfo.OtherChargeTaxCost;
                    Shipping = priceInfo.ShippingCost;
                    TaxCost = priceInfo.TaxCost;

                    // SetParameters also adds the @p_ModifiedDate output read back below.
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", System.Data.DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    // Insert sends OriginalReturnQuantity, not ReturnQuantity.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnQty", ReadProperty(OriginalReturnQuantityProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.ReturnInventoryNew, this);

                    // Output values are only available after the command has executed.
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                    // The new ID must be loaded before the perpetual layer, which keys the
                    // out-transaction on it.
                    LoadProperty(ReturnInventoryIDProperty, (int)cmd.Parameters["@p_ReturnInventoryID"].Value);

                    // Checksum is refreshed before the perpetual-layer work, which does not change
                    // stored fields.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

                    // Records the out-transaction for the returned quantity within the same
                    // transaction scope.
                    AddReturnInventoryPerpetualLayer();
                }
            }

        }

        #region PerpetualLayer
        /// <summary>
        /// Saves the child transaction list through the data portal; it is only loaded for child
        /// instances.
        /// </summary>
        private void UpdateTransaction()
        {
            Logger.Info("UpdateChildren");

            DataPortal.UpdateChild(ReadProperty(TransactionListProperty));
        }
        #endregion

        /// <summary>
        /// Shared by insert and update; values are read with ReadProperty, so dates go in their
        /// stored form rather than the local-time form the getters return.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty(VendorIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_UnitPrice", ReadProperty(UnitPriceProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnedToInventory", ReadProperty(ReturnedToInventoryQtyProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OtherChargesUnitPrice", ReadProperty(OtherChargesUnitPriceProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnedDate ", ReadProperty(ReturnedDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ShippedDate", ReadProperty(ShippedDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnStatusID", ReadProperty(ReturnStatusIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnReasonID", ReadProperty(ReturnReasonIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceID", ReadProperty(InvoiceIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorPartID", ReadProperty(VendorPartIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", ReadProperty(StoreroomProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RmaNumber", ReadProperty(RmaRgaNumberProperty)));
            // Both callers read this output after executing the command.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", System.Data.DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CreditID", ReadProperty(CreditIDProperty)));
            // Shipping and tax values use the public getters, which return the stored values
            // unchanged.
            cmd.Parameters.Add(ctx.CreateParameter("@p_Shipping", Shipping));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCost", TaxCost));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OtherChargesTaxCost", OtherChargesTaxCost));
        }

        /// <summary>
        /// This method is used to update the ReturnInventory in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Runs inside a TransactionScope, so the transaction and perpetual-layer updates roll
            // back with the row update if any step throws.
            Logger.Info("ReturnInventory DataPortal_Update");

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check runs before any write, so a changed or missing row stops
                // the update with nothing saved.
                CheckConcurrency(ReadProperty(ReturnInventoryIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnItemFromInventoryUpdate"))
                {
                    //If merging from Receive.MergeItem, Transaction already updated

                    //PerpetualLayer

                    if (!ReadProperty(IsBeingMergedProperty))
                    {
                        // The perpetual layer may recalculate UnitPrice, shipping and tax, so it
                        // must run before SetParameters reads those values for the update.
                        UpdateTransaction();
                        EditReturnInventoryPerpetualLayer();
                    }

                    //PerpetualLayer

                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnInventoryID", ReadProperty(ReturnInventoryIDProperty)));
                    // Update sends the edited ReturnQuantity, unlike insert.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnQty", ReadProperty(ReturnQuantityProperty)));

                    // The modifying user is set here, not by a setter, and is stored before being
                    // added as a parameter.
                    LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());

                    //Setting modifying user id.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
                    // Passes the current identity name to the procedure as context info.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                    SetParameters(ctx, cmd);

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.ReturnInventoryUpdate, this);

                    // The modified date comes back from the procedure through the output parameter
                    // added in SetParameters.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                    // Refreshed so the next save's concurrency check compares against the values
                    // just written.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }

                // Date sync is also skipped while merging.
                if (!ReadProperty(IsBeingMergedProperty))
                {
                    // Fires when either date differs from the value loaded by Fetch.
                    if (ReadProperty(OriginalShippedDateProperty) != ReadProperty(ShippedDateProperty) ||
                        ReadProperty(OriginalReturnedDateProperty) != ReadProperty(ReturnedDateProperty))
                    {
                        // Uses the shipped date, or the returned date when shipped is null; if
                        // both are null Convert.ToDateTime yields DateTime.MinValue.
                        TransactionHelper.UpdateTransactionDate(
                            ReadProperty(PartIDProperty),
                            InventoryTransactionType.ReturnInventoryOut,
                            ReadProperty(ReturnInventoryIDProperty),
                            Convert.ToDateTime(ReadProperty(ShippedDateProperty) == null ? ReadProperty(ReturnedDateProperty) : ReadProperty(ShippedDateProperty)));
                    }
                }
            }
        }

        /// <summary>
        /// Called by the data portal when a parent saves this object as a child; it runs the same
        /// update path.
        /// </summary>
        private void Child_Update()
        {
            DataPortal_Update();
        }

        /// <summary>
        /// This method is used to delete the ReturnInventory from the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletes by the object's own ID through the shared delete path.
            Logger.Info("ReturnInventory DataPortal_DeleteSelf");

            DataPortal_Delete(ReadProperty(ReturnInventoryIDProperty));
        }

        /// <summary>
        /// Also reached from DeleteInventoryReturn, where the object is new and empty.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // For a new instance, fetching first loads the fields and checksum so the
                // concurrency check can pass and the perpetual layer has part and quantity.
                if (IsNew)
                    DataPortal_Fetch(criteria);
                CheckConcurrency(criteria);

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnItemFromInventoryDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnInventoryID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.ReturnInventoryDelete, this);

                    // Runs after the row is deleted, inside the same transaction scope.
                    DeleteReturnInventoryPerpetualLayer();
                }
            }
        }

        //This method checks concurrency.
        private void CheckConcurrency(int inventoryReturnID)
        {
            // Re-reads the row and builds a second object through the reader constructors, whose
            // Fetch computes a checksum. A child copy is built when this instance is a child so
            // both checksums cover the same loaded fields. No row raises EntityNotExist and a
            // checksum mismatch raises ConcurrencyException.
            ReturnInventory current = null;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnItemFromInventoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnInventoryID", inventoryReturnID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            //If current method instance is child instance, it is passed to Fetch method.
                            if (ReadProperty(ReceiptTransactionIDProperty) == 0)
                            {
                                current = new ReturnInventory(rdr);
                            }
                            else
                                current = new ReturnInventory(rdr, ReadProperty(ReceiptTransactionIDProperty));
                        }
                    }
                }
            }

            if (object.Equals(current, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "ReturnInventory"), this);
            }

            // Any difference between the saved checksum and the fresh one means the row changed
            // since this object was loaded.
            if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "ReturnInventory"), this);
        }


        #region PerpetualLayer
        /// <summary>
        /// Adjusts the out-transaction when items have gone back to inventory, then recalculates
        /// costs. Example: stored 2, now 5 gives a positive difference, so 3 is passed and costs
        /// are recalculated. Stored 5, now 5 gives 0, so the full 5 is passed and the method
        /// returns before the cost step.
        /// </summary>
        private void EditReturnInventoryPerpetualLayer()
        {
            // BypassPropertyChecks lets the properties below be read without CSLA authorization
            // and rule checks.
            using (BypassPropertyChecks)
            {
                if (IsReturnedToInventory)
                {
                    // Loads the stored record so the current quantity can be compared with the
                    // saved one.
                    var originalReturnLog = ReturnInventoryInfo.GetInfo(ReturnInventoryID);

                    if (ReturnedToInventoryQty - originalReturnLog.ReturnedToInventoryQty > 0)
                    {
                        //Update TypeOut Transaction with original non return quantity
                        TransactionHelper.UpdateOutTransactionQty(ReturnInventoryID, PartID, (ReturnedToInventoryQty - originalReturnLog.ReturnedToInventoryQty), InventoryTransactionType.ReturnInventoryOut, InventoryTransactionType.ReturnInventoryNonReturn, InventoryTransactionStatus.Complete, Convert.ToDateTime(ReadProperty(ReturnedDateProperty)));
                    }
                    else
                    {
                        //Update TypeOut Transaction with original non return quantity
                        TransactionHelper.UpdateOutTransactionQty(ReturnInventoryID, PartID, (ReturnedToInventoryQty), InventoryTransactionType.ReturnInventoryOut, InventoryTransactionType.ReturnInventoryNonReturn, InventoryTransactionStatus.Complete, Convert.ToDateTime(ReadProperty(ReturnedDateProperty)));
                        // This branch returns early, so UpdateReturnInventoryCost is not run.
                        return;
                    }
                }
            }

            // Reached when nothing went back to inventory or the returned quantity rose.
            UpdateReturnInventoryCost();
        }

        /// <summary>
        /// Dates the out-transaction with the returned date, or the shipped date when no returned
        /// date is set; both null gives DateTime.MinValue. The helper used depends on whether a
        /// credit is linked, and the quantity is always OriginalReturnQuantity.
        /// </summary>
        private void AddReturnInventoryPerpetualLayer()
        {
            DateTime perpetualDate = Convert.ToDateTime(ReadProperty(ReturnedDateProperty).Equals(null) ? ReadProperty(ShippedDateProperty) : ReadProperty(ReturnedDateProperty));

            using (BypassPropertyChecks)
            {
                if (CreditID == null)
                {
                    TransactionHelper.CreateInventoryOutTransactionForReturnInventory(InventoryTransactionType.ReturnInventoryOut, PartID, ReturnInventoryID, OriginalReturnQuantity, perpetualDate);
                }
                else
                {
                    TransactionHelper.CreateInventoryOutTransaction(InventoryTransactionType.ReturnInventoryOut, PartID, ReturnInventoryID, OriginalReturnQuantity, perpetualDate);
                }
            }
        }

        /// <summary>
        /// Recomputes cost from the return's out-transactions, weighting each by its QtyLeft.
        /// Example: A has QtyLeft 2, UnitCost 10, Qty 4, Shipping 8 and B has QtyLeft 3, UnitCost
        /// 20, Qty 3, Shipping 3. UnitPrice is (20+60)/5 = 16 and Shipping is 8/4*2 + 3/3*3 = 7.
        /// </summary>
        private void UpdateReturnInventoryCost()
        {
            decimal qtyLeft = 0;
            decimal unitCost = 0;
            decimal shippingCost = 0;
            decimal taxCost = 0;
            decimal unitOtherCost = 0;
            decimal taxOtherCost = 0;

            // Covers only this part's ReturnInventoryOut transactions for this return.
            var returnInventoryTransactionsList = TransactionInfoList.GetInfoList(
                ReadProperty(PartIDProperty), ReadProperty(ReturnInventoryIDProperty), (int)InventoryTransactionType.ReturnInventoryOut);

            foreach (var info in returnInventoryTransactionsList)
            {
                qtyLeft += info.QtyLeft;
                unitCost += (info.UnitCost * info.QtyLeft);
                // Shipping and tax are prorated per unit of the transaction's Qty, so each Qty
                // must be non-zero.
                shippingCost += ((info.Shipping / info.Qty) * info.QtyLeft);
                taxCost += ((info.TaxCost/info.Qty)  * info.QtyLeft);


                // Other charges come from the receipt transaction of each entry and are weighted
                // by that entry's QtyLeft.
                foreach (var otherCharge in TransactionOtherChargeList.GetTransactionOtherChargeList(Convert.ToInt32(info.ReceiptTransactionID)))
                {
                    unitOtherCost += (otherCharge.UnitCost * info.QtyLeft);
                    taxOtherCost += (otherCharge.TaxCost / otherCharge.Qty * info.QtyLeft);
                }
            }

            // With no remaining quantity the stored costs are left as they were, which also avoids
            // dividing by zero.
            if (qtyLeft != 0)
            {
                LoadProperty(UnitPriceProperty, unitCost / qtyLeft);
                LoadProperty(ShippingProperty, shippingCost);
                LoadProperty(TaxCostProperty, taxCost);
                LoadProperty(OtherChargesUnitPriceProperty, unitOtherCost / qtyLeft);
                LoadProperty(OtherChargesTaxCostProperty, taxOtherCost);
            }
        }

        /// <summary>
        /// Moves the original returned quantity from the non-return type to the in type, dated by
        /// ReturnedDate, or DateTime.MinValue when it is null.
        /// </summary>
        private void DeleteReturnInventoryPerpetualLayer()
        {
            TransactionHelper.UpdateOutTransactionQty(ReadProperty(ReturnInventoryIDProperty), ReadProperty(PartIDProperty), ReadProperty(OriginalReturnQuantityProperty),
                InventoryTransactionType.ReturnInventoryNonReturn, InventoryTransactionType.ReturnInventoryIn, InventoryTransactionStatus.Complete, Convert.ToDateTime(ReadProperty(ReturnedDateProperty)));
        }
        #endregion
        #endregion
    }
}
