/*
 * Models a vendor return of issued part quantity as a CSLA editable business object. It loads from
 * and saves to inventory stored procedures. Fetch fills every property and stores a checksum of
 * the loaded values. Before each update, CheckConcurrency re-reads the row and compares checksums,
 * and the save is rejected if they differ. Insert and update first recompute unit prices, shipping
 * and tax from the receipt transactions behind the issue. Depending on the return status, they
 * then save the linked PartsIssue or DirectChargePartsIssue so it reflects the shipped quantity or
 * the quantity returned to inventory.
 */
using System;
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Security;
using System.Data;
using FASTER.Application;
using FASTER.Application.Common;
using FASTER.Business.Maintenance;
using FASTER.BusinessInfo.Maintenance;
using FASTER.BusinessInfo.Part;
using FASTER.Business.Inventory;
using System.Linq;
using FieldConfiguration = FASTER.Application.FieldConfiguration;

namespace FASTER.Business.Parts.VendorReturn
{
    [Serializable()]
    public class ReturnPartIssue : BusinessBase<ReturnPartIssue>
    {
        #region Properties/Fields

        /// <summary>
        /// Database key, loaded by Fetch or from the insert's output parameter; there is no setter,
        /// so callers cannot assign it.
        /// </summary>
        public static readonly PropertyInfo<int> ReturnPartIssueIDProperty = RegisterProperty<int>(c => c.ReturnPartIssueID);
        public int ReturnPartIssueID
        {
            get { return GetProperty(ReturnPartIssueIDProperty); }
        }

        public static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
            set { SetProperty(DocumentIDProperty, value); }
        }

        public static readonly PropertyInfo<int> PartsIssueIDProperty = RegisterProperty<int>(c => c.PartsIssueID);
        public int PartsIssueID
        {
            get { return GetProperty(PartsIssueIDProperty); }
            set { SetProperty(PartsIssueIDProperty, value); }
        }

        public static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }

        public static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }

        /// <summary>
        /// Quantity being returned to the vendor. The cost methods divide by it, and on insert
        /// UpdatePartIssueQty passes it on as CurrentReturnToVendorQty.
        /// </summary>
        public static readonly PropertyInfo<decimal> ReturnQtyProperty = RegisterProperty<decimal>(c => c.ReturnQty);
        public decimal ReturnQty
        {
            get { return GetProperty(ReturnQtyProperty); }
            set { SetProperty(ReturnQtyProperty, value); }
        }

        /// <summary>
        /// Quantity of this return already sent back to inventory, loaded from the
        /// ReturnedToInventory column. UpdateReturnPartsIssueCostWithReturnToInventory subtracts it
        /// from ReturnQty to get the quantity still open.
        /// </summary>
        public static readonly PropertyInfo<decimal> ReturnedToInventoryQtyProperty = RegisterProperty<decimal>(c => c.ReturnedToInventoryQty);
        public decimal ReturnedToInventoryQty
        {
            get { return GetProperty(ReturnedToInventoryQtyProperty); }
            set { SetProperty(ReturnedToInventoryQtyProperty, value); }
        }

        /// <summary>
        /// Quantity being sent back to inventory in the current edit. It is never loaded from the
        /// reader; it only feeds the cost recompute guard and UpdateReturnedToInventory.
        /// </summary>
        public static readonly PropertyInfo<decimal> CurrentReturnedToInventoryQtyProperty = RegisterProperty<decimal>(c => c.CurrentReturnedToInventoryQty);
        public decimal CurrentReturnedToInventoryQty
        {
            get { return GetProperty(CurrentReturnedToInventoryQtyProperty); }
            set { SetProperty(CurrentReturnedToInventoryQtyProperty, value); }
        }
        
        public static readonly PropertyInfo<decimal> UnitPriceProperty = RegisterProperty<decimal>(c => c.UnitPrice);
        public decimal UnitPrice
        {
            get { return GetProperty(UnitPriceProperty); }
            set { SetProperty(UnitPriceProperty, value); }
        }

        public static readonly PropertyInfo<decimal> OtherChargesUnitPriceProperty = RegisterProperty<decimal>(c => c.OtherChargesUnitPrice);
        public decimal OtherChargesUnitPrice
        {
            get { return GetProperty(OtherChargesUnitPriceProperty); }
            set { SetProperty(OtherChargesUnitPriceProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> ReturnedDateProperty = RegisterProperty<DateTime>(c => c.ReturnedDate);
        /// <summary>
        /// Stored in UTC and shown in local time: the setter converts the value to UTC and the
        /// getter converts it back, so the persisted and parameter value is always the UTC form.
        /// </summary>
        public DateTime ReturnedDate
        {
            get { return Function.ToLocalTime(GetProperty(ReturnedDateProperty)); }
            set { SetProperty(ReturnedDateProperty, value.ToUtc()); }
        }
        
        public static readonly PropertyInfo<DateTime?> ShippedDateProperty = RegisterProperty<DateTime?>(c => c.ShippedDate);
        /// <summary>
        /// Same UTC storage and local-time reading as ReturnedDate, but nullable; a null value
        /// reaches the insert and update parameters as null.
        /// </summary>
        public DateTime? ShippedDate
        {
            get { return GetProperty(ShippedDateProperty).ToLocalTime(); }
            set { SetProperty(ShippedDateProperty, value.ToUtc()); }
        }

        public static readonly PropertyInfo<int> ReturnReasonIDProperty = RegisterProperty<int>(c => c.ReturnReasonID);
        public int ReturnReasonID
        {
            get { return GetProperty(ReturnReasonIDProperty); }
            set { SetProperty(ReturnReasonIDProperty, value); }
        }

        public static readonly PropertyInfo<int> ReturnStatusIDProperty = RegisterProperty<int>(c => c.ReturnStatusID);
        public int ReturnStatusID
        {
            get { return GetProperty(ReturnStatusIDProperty); }
            set { SetProperty(ReturnStatusIDProperty, value); }
        }

        public static readonly PropertyInfo<int?> InvoiceIDProperty = RegisterProperty<int?>(c => c.InvoiceID);
        public int? InvoiceID
        {
            get { return GetProperty(InvoiceIDProperty); }
            set { SetProperty(InvoiceIDProperty, value); }
        }

        public static readonly PropertyInfo<int?> VendorPartIDProperty = RegisterProperty<int?>(c => c.VendorPartID);
        public int? VendorPartID
        {
            get { return GetProperty(VendorPartIDProperty); }
            set { SetProperty(VendorPartIDProperty, value); }
        }
        
        public static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(c => c.Storeroom);
        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
            set { SetProperty(StoreroomProperty, value); }
        }

        public static readonly PropertyInfo<string> RmaRgaNumberProperty = RegisterProperty<string>(c => c.RmaRgaNumber);
        public string RmaRgaNumber
        {
            get { return GetProperty(RmaRgaNumberProperty); }
            set { SetProperty(RmaRgaNumberProperty, value); }
        }

        /// <summary>
        /// Set to the current user in DataPortal_Create and passed only on insert; update never
        /// sends it.
        /// </summary>
        public static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }
        
        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        public static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Compared with PartIssueStatus.Issued to decide whether the linked record is a PartsIssue
        /// (equal) or a DirectChargePartsIssue (any other value). Fetch does not load it, so the
        /// caller must set it before saving.
        /// </summary>
        public static readonly PropertyInfo<int> PartIssueStatusProperty = RegisterProperty<int>(c => c.PartIssueStatus);
        public int PartIssueStatus
        {
            get { return GetProperty(PartIssueStatusProperty); }
            set { SetProperty(PartIssueStatusProperty, value); }
        }
        
        /// <summary>
        /// When true at update time, DataPortal_Update pushes CurrentReturnedToInventoryQty to the
        /// linked parts issue through UpdateReturnedToInventory.
        /// </summary>
        public static readonly PropertyInfo<bool> IsReturnedToInventoryProperty = RegisterProperty<bool>(c => c.IsReturnedToInventory);
        public bool IsReturnedToInventory
        {
            get { return GetProperty(IsReturnedToInventoryProperty); }
            set { SetProperty(IsReturnedToInventoryProperty, value); }
        }

        /// <summary>
        /// Copied onto the linked parts issue by UpdatePartIssueQty, and only when true.
        /// </summary>
        public static readonly PropertyInfo<bool> IsChangedToShippedProperty = RegisterProperty<bool>(c => c.IsChangedToShipped);
        public bool IsChangedToShipped
        {
            get { return GetProperty(IsChangedToShippedProperty); }
            set { SetProperty(IsChangedToShippedProperty, value); }
        }

        public static readonly PropertyInfo<bool> IsOutSourcedProperty = RegisterProperty<bool>(c => c.IsOutSourced);
        public bool IsOutSourced
        {
            get { return GetProperty(IsOutSourcedProperty); }
            set { SetProperty(IsOutSourcedProperty, value); }
        }

        /// <summary>
        /// When true, an update to ReturnedShipped status does not call UpdatePartIssueQty.
        /// </summary>
        public static readonly PropertyInfo<bool> IsFromVendorCreditProperty = RegisterProperty<bool>(c => c.IsFromVendorCredit);
        public bool IsFromVendorCredit
        {
            get { return GetProperty(IsFromVendorCreditProperty); }
            set { SetProperty(IsFromVendorCreditProperty, value); }
        }

        public static readonly PropertyInfo<int?> CreditIDProperty = RegisterProperty<int?>(c => c.CreditID);
        public int? CreditID
        {
            get { return GetProperty(CreditIDProperty); }
            set { SetProperty(CreditIDProperty, value); }
        }

        [NotUndoable()]
        public static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        public static readonly PropertyInfo<decimal> ShippingCostProperty = RegisterProperty<decimal>(p => p.ShippingCost);

        public decimal ShippingCost
        {
            get { return GetProperty(ShippingCostProperty); }
            set { SetProperty(ShippingCostProperty, value); }
        }

        public static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(p => p.TaxCost);

        public decimal TaxCost
        {
            get { return GetProperty(TaxCostProperty); }
            set { SetProperty(TaxCostProperty, value); }
        }
        
        public static readonly PropertyInfo<decimal> OtherChargesTaxCostProperty = RegisterProperty<decimal>(p => p.OtherChargesTaxCost);

        public decimal OtherChargesTaxCost
        {
            get { return GetProperty(OtherChargesTaxCostProperty); }
            set { SetProperty(OtherChargesTaxCostProperty, value); }
        }
        
        /// <summary>
        /// Nonzero marks an object built through the child constructor. Fetch then loads
        /// TransactionList, and CheckConcurrency rebuilds the comparison copy the same way.
        /// </summary>
        public static readonly PropertyInfo<int> ReceiptTransactionIDProperty = RegisterProperty<int>(p => p.ReceiptTransactionID);

        public int ReceiptTransactionID
        {
            get { return GetProperty(ReceiptTransactionIDProperty); }
            set { SetProperty(ReceiptTransactionIDProperty, value); }
        }

        /// <summary>
        /// Child list of transactions tied to this return and ReceiptTransactionID. It is saved
        /// through DataPortal.UpdateChild in Child_Update.
        /// </summary>
        protected static readonly PropertyInfo<TransactionList> TransactionListProperty = RegisterProperty<TransactionList>(p => p.TransactionList);

        public TransactionList TransactionList
        {
            get { return GetProperty(TransactionListProperty); }
            set { SetProperty(TransactionListProperty, value); }
        }

        #endregion

        #region Business Rules

        /// <summary>
        /// Each of the six ID rules requires a value of at least 1. A newly created object holds 0
        /// in all of them, so it is invalid until the caller sets them.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            BusinessRules.AddRule(new MinValue<int>(DocumentIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(PartsIssueIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(PartIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(VendorIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(ReturnReasonIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(ReturnStatusIDProperty, 1));
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Private so that instances come only from the factory methods, the data portal or the
        /// reader constructors below.
        /// </summary>
        private ReturnPartIssue()
        { /* require use of factory methods */ }

        /// <summary>
        /// MarkOld makes a later save go to update rather than insert. CheckConcurrency uses this
        /// constructor to build a comparison copy.
        /// </summary>
        internal ReturnPartIssue(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        internal ReturnPartIssue(NullableDataReader rdr, int receiptTransactionID)
        {
            // Set before Fetch because Fetch reads ReceiptTransactionID to decide whether to load
            // TransactionList. MarkAsChild means the parent saves this object through
            // Child_Update.
            ReceiptTransactionID = receiptTransactionID;
            MarkOld();
            MarkAsChild();
            Fetch(rdr);
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// To validate the permission to create an new obj
        /// </summary>
        /// <returns></returns>
        public static bool CanAddObject()
        {
            // Adding and editing both require the maintenance ReturnAndReceivePerm permission, so
            // Save needs it for new objects and for existing ones.
            return Application.Security.MaintenancePermission.Check(Application.Security.MaintenancePerm.ReturnAndReceivePerm);
        }

        /// <summary>
        /// To validate the permission to get the selected on
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// To validate the permission to delete the selected obj 
        /// </summary>
        /// <returns></returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// To validate the permission to save the selected obj
        /// </summary>
        /// <returns></returns>
        public static bool CanEditObject()
        {
            return Application.Security.MaintenancePermission.Check(Application.Security.MaintenancePerm.ReturnAndReceivePerm);
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="ReturnPartIssue" /> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="ReturnPartIssue" />.</returns>
        public static ReturnPartIssue NewReturnPartIssue()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ReturnPartIssue"));

            // DataPortal_Create runs locally, sets CreatedUserID and runs the rules on the empty
            // object.
            return DataPortal.Create<ReturnPartIssue>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="ReturnPartIssue" /> object, based on given parameters.
        /// </summary>
        /// <param name="returnPartIssueID">The ReturnPartIssueID parameter of the ReturnPartIssue to fetch.</param>
        /// <returns>A reference to the fetched <see cref="ReturnPartIssue" />.</returns>
        public static ReturnPartIssue Get(int returnPartIssueID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReturnPartIssue"));

            // Throws if no row has this ID, because DataPortal_Fetch raises a DataPortalException
            // when the reader is empty.
            return DataPortal.Fetch<ReturnPartIssue>(returnPartIssueID);
        }

        public new ReturnPartIssue Save()
        {
            // The checks run in order: delete, then add, then edit. The edit check applies to
            // every save, so a new or deleted object must also pass CanEditObject.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "ReturnPartIssue"));

            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ReturnPartIssue"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "ReturnPartIssue"));

            return base.Save();
        }

        public static DateTime GetReceiveDate(int partID)
        {
            // Returns the most recent receive date for the part in local time, or today's local
            // date when the stored procedure returns nothing.
            return (DataPortal.Execute(new GetReceiveDateCommand(partID))).ReceiveDate;
        }

        /// <summary>
        /// Command object that runs Inventory.InvoiceReceiveRecentDateGet for one part on the data
        /// portal and keeps the scalar result.
        /// </summary>
        [Serializable()]
        private class GetReceiveDateCommand : CommandBase<GetReceiveDateCommand>
        {
            private readonly int _partID;

            /// <summary>
            /// Stays null when the query returns null or DBNull, which makes ReceiveDate fall back
            /// to the current local date.
            /// </summary>
            private DateTime? _receiveDate;

            public DateTime ReceiveDate
            {
                get
                {
                    if (_receiveDate.HasValue)
                        return Function.ToLocalTime(Convert.ToDateTime(_receiveDate));
                    else return Function.GetCurrentLocalDate();
                }
            }

            public GetReceiveDateCommand(int partID)
            {
                _partID = partID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.InvoiceReceiveRecentDateGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", _partID));
                        object obj = cmd.ExecuteScalar();
                        if (obj != null && obj != DBNull.Value)
                            _receiveDate = Convert.ToDateTime(obj);
                    }
                }
            }
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Runs on the client without a database round trip. It records the creating user and
        /// evaluates all rules so the broken ID rules show up at once.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            LoadProperty<int>(CreatedUserIDProperty, Function.GetCurrentUserID());
            CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnPartIssueGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnPartIssueID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // A missing row is treated as an error rather than producing an empty
                        // object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.ReturnPartIssueGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Copies one reader row into the properties. Several column names differ from the property
        /// names: ReturnedToInventory, RmaNumber and Shipping.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(ReturnPartIssueIDProperty, rdr.GetInt32("ReturnPartIssueID"));
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(PartsIssueIDProperty, rdr.GetInt32("PartsIssueID"));
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
            LoadProperty(ReturnQtyProperty, rdr.GetDecimal("ReturnQty"));
            LoadProperty(ReturnedToInventoryQtyProperty, rdr.GetDecimal("ReturnedToInventory"));
            LoadProperty(UnitPriceProperty, rdr.GetDecimal("UnitPrice"));
            LoadProperty(OtherChargesUnitPriceProperty, rdr.GetDecimal("OtherChargesUnitPrice"));
            LoadProperty(ReturnedDateProperty, rdr.GetDateTime("ReturnedDate"));
            LoadProperty(ShippedDateProperty, rdr.GetNullableDateTime("ShippedDate"));
            LoadProperty(ReturnReasonIDProperty, rdr.GetInt32("ReturnReasonID"));
            LoadProperty(ReturnStatusIDProperty, rdr.GetInt32("ReturnStatusID"));
            LoadProperty(InvoiceIDProperty, rdr.GetNullableInt32("InvoiceID"));
            LoadProperty(VendorPartIDProperty, rdr.GetNullableInt32("VendorPartID"));
            LoadProperty(StoreroomProperty, rdr.GetString("Storeroom"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(RmaRgaNumberProperty, rdr.GetNullableString("RmaNumber"));
            // These four values go through the public setters, not LoadProperty as the fields
            // above do.
            CreditID = rdr.GetNullableInt32("CreditID");
            ShippingCost = rdr.GetDecimal("Shipping");
            TaxCost = rdr.GetDecimal("TaxCost");
            OtherChargesTaxCost = rdr.GetDecimal("OtherChargesTaxCost");

            // The transaction list is loaded only for objects built with a receipt transaction ID
            // through the child constructor.
            if (ReceiptTransactionID != 0)
            {
                TransactionList = TransactionList.GetPartIssueTransactionList(ReturnPartIssueID, ReceiptTransactionID);
            }

            // Computed after every field, including TransactionList, is loaded, so the checksum
            // covers the whole loaded state that CheckConcurrency compares later.
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnPartIssueInsert"))
                {
                    // Prices, shipping and tax are recomputed from the receipt transactions before
                    // the parameters are built, so the inserted row carries the computed values.
                    UpdateReturnPartIssueCost();
                    SetParameters(ctx, cmd);
                    
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ReturnPartIssueID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty<int>(CreatedUserIDProperty)));

                    // Throws with the ReturnPartIssueNew message when the procedure reports no
                    // affected rows, which rolls back the transaction scope.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.ReturnPartIssueNew, this);
                    
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    // @p_ModifiedDate is the output parameter added in SetParameters.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(ReturnPartIssueIDProperty, (int)cmd.Parameters["@p_ReturnPartIssueID"].Value);

                    // Runs after the new ID is loaded because it passes ReturnPartIssueID to the
                    // linked parts issue as ReturnID.
                    UpdatePartIssueQty();

                    // Recomputed so that the next update's concurrency check compares against the
                    // state just written.
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        
        /// <summary>
        /// Builds the parameters shared by insert, update and child update. It also stamps
        /// ModifiedUserID with the current user before sending it. Callers add the ID and created
        /// or context parameters themselves.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty<int>(ModifiedUserIDProperty)));
            
            cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", ReadProperty<int>(DocumentIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartsIssueID", ReadProperty<int>(PartsIssueIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty<int>(PartIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty<int>(VendorIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnQty", ReadProperty<decimal>(ReturnQtyProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_UnitPrice", ReadProperty<decimal>(UnitPriceProperty)));            
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnedToInventory", ReadProperty<decimal>(ReturnedToInventoryQtyProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OtherChargesUnitPrice", ReadProperty<decimal>(OtherChargesUnitPriceProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnedDate ", ReadProperty<DateTime>(ReturnedDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ShippedDate", ReadProperty<DateTime?>(ShippedDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnReasonID", ReadProperty<int>(ReturnReasonIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnStatusID", ReadProperty<int>(ReturnStatusIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceID", ReadProperty<int?>(InvoiceIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorPartID", ReadProperty<int?>(VendorPartIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", ReadProperty<string>(StoreroomProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RmaNumber", ReadProperty<string>(RmaRgaNumberProperty)));
            // Output parameter that insert, update and child update all read after
            // ExecuteNonQuery.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CreditID", this.ReadProperty<int?>(ReturnPartIssue.CreditIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Shipping", this.ShippingCost));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCost", this.TaxCost));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OtherChargesTaxCost", this.OtherChargesTaxCost));
            
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Full update path for a root object. It reads the previous row, checks concurrency,
            // recomputes inventory-return cost, writes, then syncs the linked parts issue
            // according to the status change.
            Logger.Info("ReturnPartIssue DataPortal_Update");
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Reads the stored row before anything changes. Its ReturnStatusID is needed below
                // to detect a change from ReturnedShipped back to ReturnNotShipped.
                var oldData = ReturnPartIssue.Get(this.ReadProperty<int>(ReturnPartIssueIDProperty));

                // Throws before any write if the stored row's checksum no longer matches the one
                // loaded into this object.
                CheckConcurrency(this.ReadProperty<int>(ReturnPartIssueIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnPartIssueUpdate"))
                {
                    // Recomputes prices only when some return quantity is still open, something is
                    // being returned to inventory now, and the costing method is FIFO; otherwise
                    // the current values are written unchanged.
                    UpdateReturnPartsIssueCostWithReturnToInventory();
                    SetParameters(ctx, cmd);

                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnPartIssueID", ReadProperty<int>(ReturnPartIssueIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(),
                        true,
                        ExceptionResources.ReturnPartIssueUpdate, this);

                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                    // A shipped return updates the linked parts issue quantities, unless the
                    // return came from a vendor credit.
                    if (ReadProperty<int>(ReturnStatusIDProperty) == (int)ReturnStatus.ReturnedShipped && !this.ReadProperty<bool>(IsFromVendorCreditProperty))
                    {
                        UpdatePartIssueQty();
                    }

                    // Moving from ReturnedShipped back to ReturnNotShipped calls
                    // UpdateReturnPartIssueQty, which sends the return quantity to the linked
                    // parts issue with IsChangeWaitingToBeShippedToShipped set.
                    if (ReadProperty<int>(ReturnStatusIDProperty) == (int)ReturnStatus.ReturnNotShipped && oldData != null && oldData.ReturnStatusID == (int)ReturnStatus.ReturnedShipped)
                    {
                        UpdateReturnPartIssueQty();
                    }


                    // The return-to-inventory sync is independent of the status checks above, so
                    // both can run in one update.
                    if (ReadProperty<bool>(IsReturnedToInventoryProperty))
                    {
                        UpdateReturnedToInventory();
                    }

                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Update path used when the object is a child. It saves TransactionList and writes the
        /// row, but does not recompute costs or touch the linked parts issue.
        /// </summary>
        private void Child_Update()
        {
            Logger.Info("ReturnPartIssue Child_Update");
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The comparison copy is built through the child constructor, because
                // ReceiptTransactionID is nonzero on objects created that way.
                CheckConcurrency(this.ReadProperty<int>(ReturnPartIssueIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnPartIssueUpdate"))
                {
                    UpdateTransaction();
                    SetParameters(ctx, cmd);

                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnPartIssueID", ReadProperty<int>(ReturnPartIssueIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(),
                        true,
                        ExceptionResources.ReturnPartIssueUpdate, this);

                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }

            }
        }

        /// <summary>
        /// Optimistic concurrency check: the current row is rebuilt as a separate object, and its
        /// freshly computed checksum is compared with the one this object holds.
        /// </summary>
        private void CheckConcurrency(int returnPartIssueID)
        {
            ReturnPartIssue obj = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnPartIssueGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnPartIssueID", returnPartIssueID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            // The copy is built through the same constructor path this object
                            // used, so its checksum is computed over the same set of fields,
                            // including or excluding TransactionList.
                            if (ReceiptTransactionID == 0)
                            {
                                obj = new ReturnPartIssue(dr);
                            }
                            else
                            {
                                obj = new ReturnPartIssue(dr, ReceiptTransactionID);
                            }
                        }
                    }
                }
            }

            // A deleted row fails with an EntityNotExist message rather than as a concurrency
            // conflict.
            if (object.Equals(obj, null))
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "ReturnPartIssue"), this);

            /// Do the concurrency check
            if (!ReadProperty<uint>(Crc32Property).Equals(obj.Crc32))
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "ReturnPartIssue"), this);
        }

        /// <summary>
        /// Sends ReturnQty, the dates and this return's ID to the linked issue record and sets
        /// IsChangeWaitingToBeShippedToShipped. PartIssueStatus equal to Issued selects PartsIssue;
        /// any other value selects DirectChargePartsIssue. Each branch saves the record it loaded.
        /// </summary>
        public void UpdateReturnPartIssueQty()
        {
            if (this.ReadProperty(PartIssueStatusProperty).Equals(Convert.ToInt32(Application.Common.PartIssueStatus.Issued)))
            {
                PartsIssue partsIssue = PartsIssue.GetPartsIssue(this.ReadProperty(PartsIssueIDProperty));
                partsIssue.IsOutSourced = this.ReadProperty(IsOutSourcedProperty);
                partsIssue.IsChangeWaitingToBeShippedToShipped = true;
                partsIssue.CurrentReturnToVendorQty = this.ReadProperty(ReturnQtyProperty);
                partsIssue.ShippedDate = this.ShippedDate;
                partsIssue.ReturnedDate = this.ReturnedDate;
                partsIssue.ReturnID = this.ReturnPartIssueID;
                partsIssue.Save();
            }
            else
            {
                DirectChargePartsIssue directChargePartsIssue = DirectChargePartsIssue.GetPartsIssue(this.ReadProperty(PartsIssueIDProperty));
                directChargePartsIssue.IsOutSourced = this.ReadProperty(IsOutSourcedProperty);
                directChargePartsIssue.IsChangeWaitingToBeShippedToShipped = true;
                directChargePartsIssue.CurrentReturnToVendorQty = this.ReadProperty(ReturnQtyProperty);
                directChargePartsIssue.ShippedDate = this.ShippedDate;
                directChargePartsIssue.ReturnedDate = this.ReturnedDate;
                directChargePartsIssue.ReturnID = this.ReturnPartIssueID;
                directChargePartsIssue.Save();
            }
        }

        /// <summary>
        /// Pushes the return quantity, the dates and the ID onto the linked issue record. IsShipped
        /// is set only for ReturnedShipped status, and IsChangedToShipped only when that flag is
        /// true here.
        /// </summary>
        private void UpdatePartIssueQty()
        {
            int partIssueStatus = this.ReadProperty(PartIssueStatusProperty);
            if (partIssueStatus.Equals(Convert.ToInt32(Application.Common.PartIssueStatus.Issued)))
            {
                PartsIssue partsIssue = PartsIssue.GetPartsIssue(this.ReadProperty(PartsIssueIDProperty));
                partsIssue.IsOutSourced = this.ReadProperty(IsOutSourcedProperty);

                // The local variable is reused here to hold the return status, not the part issue
                // status.
                partIssueStatus = this.ReadProperty(ReturnStatusIDProperty);
                if (partIssueStatus.Equals(Convert.ToInt32(ReturnStatus.ReturnedShipped)))
                {
                    partsIssue.IsShipped = true;
                }

                if (this.ReadProperty<bool>(ReturnPartIssue.IsChangedToShippedProperty))
                {
                    partsIssue.IsChangedToShipped = true;
                }

                partsIssue.CurrentReturnToVendorQty = this.ReadProperty(ReturnQtyProperty);
                partsIssue.ShippedDate = this.ShippedDate;
                partsIssue.ReturnedDate = this.ReturnedDate;
                partsIssue.ReturnID = this.ReturnPartIssueID;
                partsIssue.Save();
            }
            else
            {
                DirectChargePartsIssue directChargePartsIssue = DirectChargePartsIssue.GetPartsIssue(this.ReadProperty(PartsIssueIDProperty));
                directChargePartsIssue.IsOutSourced = this.ReadProperty(IsOutSourcedProperty);

                partIssueStatus = this.ReadProperty(ReturnStatusIDProperty);
                if (partIssueStatus.Equals(Convert.ToInt32(ReturnStatus.ReturnedShipped)))
                {
                    directChargePartsIssue.IsShipped = true;
                }
                if (this.ReadProperty<bool>(ReturnPartIssue.IsChangedToShippedProperty))
                {
                    directChargePartsIssue.IsChangedToShipped = true;
                }
                directChargePartsIssue.CurrentReturnToVendorQty = this.ReadProperty(ReturnQtyProperty);
                directChargePartsIssue.ShippedDate = this.ShippedDate;
                directChargePartsIssue.ReturnedDate = this.ReturnedDate;
                directChargePartsIssue.ReturnID = this.ReturnPartIssueID;
                directChargePartsIssue.Save();
            }
        }

        /// <summary>
        /// Passes CurrentReturnedToInventoryQty to the linked issue record, flagged as coming from
        /// a vendor return. The record type is chosen by PartIssueStatus as in the methods above.
        /// </summary>
        private void UpdateReturnedToInventory()
        {
            int partIssueStatus = this.ReadProperty(PartIssueStatusProperty);
            if (partIssueStatus.Equals(Convert.ToInt32(Application.Common.PartIssueStatus.Issued)))
            {
                PartsIssue partsIssue = PartsIssue.GetPartsIssue(this.ReadProperty(PartsIssueIDProperty));
                partsIssue.CurrentReturnToInventoryQty = this.ReadProperty(CurrentReturnedToInventoryQtyProperty);
                partsIssue.IsReturnedToInventoryFromVendorReturn = true;
                partsIssue.ShippedDate = this.ShippedDate;
                partsIssue.ReturnedDate = this.ReturnedDate;
                partsIssue.ReturnID = this.ReturnPartIssueID;
                partsIssue.Save();
            }
            else
            {
                DirectChargePartsIssue directChargePartsIssue = DirectChargePartsIssue.GetPartsIssue(this.ReadProperty(PartsIssueIDProperty));
                directChargePartsIssue.CurrentReturnToInventoryQty = this.ReadProperty(CurrentReturnedToInventoryQtyProperty);
                directChargePartsIssue.IsReturnedToInventoryFromVendorReturn = true;
                directChargePartsIssue.ShippedDate = this.ShippedDate;
                directChargePartsIssue.ReturnedDate = this.ReturnedDate;
                directChargePartsIssue.ReturnID = this.ReturnPartIssueID;
                directChargePartsIssue.Save();
            }
        }

        /// <summary>
        /// Saves the child TransactionList through the data portal before the row itself is written
        /// in Child_Update.
        /// </summary>
        private void UpdateTransaction()
        {
            Logger.Info("UpdateChildren");
            DataPortal.UpdateChild(TransactionList);
        }

        /// <summary>
        /// Recomputes the per-unit price and other charges, plus total shipping and tax, for
        /// ReturnQty. It consumes the issue's vendor-return transactions from the last entry toward
        /// the first. Each entry supplies up to its QtyLeft until ReturnQty is used up.
        /// </summary>
        public void UpdateReturnPartIssueCost()
        {
            // Setters inside this block skip the authorization and rule checks that normal
            // property sets run.
            using (BypassPropertyChecks)
            {
                TransactionInfoList list = null;
                decimal returnQty = this.ReturnQty;
                decimal newTotal = 0;
                decimal newOtherCharges = 0;
                decimal newShipping = 0;
                decimal newTax = 0;
                decimal totalShipping = 0;
                decimal totalTax = 0;
                decimal totalOtherChargesTax = 0;
                decimal totalNewOtherCharges = 0;
                decimal lastOtherChargesTax = 0;
                decimal qtyToReturn = 0;

                // The costing method comes from application settings. FIFO charges shipping and
                // tax per receipt for the quantity taken from it. Other methods add up per-unit
                // rates across the receipts used and multiply by the full ReturnQty.
                var costingMethod = (CostingMethodType)Convert.ToInt32(FieldConfiguration.ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);

                // A direct charge on the document selects direct-charge vendor-return
                // transactions; otherwise issue-part vendor-return transactions are used.
                if (DirectChargeInfo.DirectChargeIsExists(this.DocumentID))
                {
                    list = TransactionInfoList.GetInfoList(this.PartID, this.PartsIssueID, (Int32)Application.Common.InventoryTransactionType.DC_PartIssue_VendorReturn);
                }
                else
                {
                    list = TransactionInfoList.GetInfoList(this.PartID, this.PartsIssueID, (Int32)Application.Common.InventoryTransactionType.IssuePart_VendorReturn);
                }
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    TransactionInfo receiptInfo = TransactionInfo.GetInfo(list[i].ReceiptTransactionID.Value);
                    TransactionOtherChargeInfoList otherChargeList = TransactionOtherChargeInfoList.GetInfoList(list[i].ReceiptTransactionID.Value);
                    decimal itemTotalOtherCharges = 0;
                    TransactionInfo tInfo = null;

                    if (returnQty > 0)
                    {
                        // Example: with ReturnQty 5 and entries, from the end, with QtyLeft 3 and
                        // then 4, the first entry supplies 3 (2 left) and the second supplies 2 (0
                        // left). Later entries add nothing.
                        if (returnQty >= list[i].QtyLeft)
                        {
                            qtyToReturn = list[i].QtyLeft;
                            returnQty -= list[i].QtyLeft;
                        }
                        else
                        {
                            qtyToReturn = returnQty;
                            returnQty = 0;
                        }

                        if (otherChargeList != null)
                        {
                            foreach (TransactionOtherChargeInfo otherChargeInfo in otherChargeList)
                            {
                                tInfo = TransactionInfo.GetInfo(otherChargeInfo.TransactionID);
                                itemTotalOtherCharges =
                                    itemTotalOtherCharges +
                                    otherChargeInfo.UnitCost;

                                // Running total of per-unit other-charge tax across every receipt
                                // visited so far: each charge's tax divided by the quantity of its
                                // own transaction.
                                totalOtherChargesTax =
                                    totalOtherChargesTax +
                                    (otherChargeInfo.TaxCost / tInfo.Qty);

                            }
                            newOtherCharges = newOtherCharges + itemTotalOtherCharges * (qtyToReturn);

                            if (costingMethod == CostingMethodType.FIFO)
                            {
                                // Subtracting the previous running total leaves only this
                                // receipt's per-unit other-charge tax. For example, totals of 0.5
                                // and then 0.8 give 0.3 per unit for the second receipt.
                                totalNewOtherCharges = totalNewOtherCharges + ((totalOtherChargesTax - lastOtherChargesTax) * qtyToReturn);
                                lastOtherChargesTax = totalOtherChargesTax;
                            }
                        }

                        // Example: 3 units at 10 and 2 units at 12 give newTotal 54, so UnitPrice
                        // below is 54 / 5 = 10.8.
                        newTotal = newTotal + receiptInfo.UnitCost * (qtyToReturn);
                        if (costingMethod != CostingMethodType.FIFO)
                        {
                            // Non-FIFO: per-unit shipping and tax of each receipt used are summed,
                            // with no weighting by how many units came from it.
                            totalShipping = totalShipping + (receiptInfo.Shipping / receiptInfo.Qty);
                            totalTax = totalTax + receiptInfo.TaxCost / receiptInfo.Qty;
                        }
                        else
                        {
                            newShipping = newShipping + ((receiptInfo.Shipping / receiptInfo.Qty) * (qtyToReturn));
                            newTax = newTax + ((receiptInfo.TaxCost / receiptInfo.Qty) * (qtyToReturn));
                        }
                    }
                }
                // A ReturnQty of zero makes these decimal divisions throw DivideByZeroException.
                this.OtherChargesUnitPrice = newOtherCharges / this.ReturnQty;
                this.UnitPrice = newTotal / this.ReturnQty;
                if (costingMethod != CostingMethodType.FIFO)
                {
                    // Non-FIFO totals are the summed per-unit rates times ReturnQty. Example:
                    // per-unit shipping of 1 and 2 over ReturnQty 5 gives 15.
                    this.ShippingCost = (totalShipping * this.ReturnQty);
                    this.TaxCost = totalTax * this.ReturnQty;
                    this.OtherChargesTaxCost = totalOtherChargesTax * this.ReturnQty;
                }
                else
                {
                    this.ShippingCost = newShipping;
                    this.TaxCost = newTax;
                    this.OtherChargesTaxCost = totalNewOtherCharges;
                }
            }
        }

        /// <summary>
        /// Under FIFO costing, recomputes the price, other charges, shipping and tax for the part
        /// of the return still open. It draws on this return's vendor-return-to-inventory
        /// transactions that have quantity left.
        /// </summary>
        public void UpdateReturnPartsIssueCostWithReturnToInventory()
        {
            using (BypassPropertyChecks)
            {
                // Example: ReturnQty 10 with 4 already returned to inventory leaves 6 to cost.
                // Nothing changes unless this is positive and some quantity is being returned now.
                var returnQtyToInventory = this.ReturnQty - this.ReturnedToInventoryQty;
                if (returnQtyToInventory > 0 && this.CurrentReturnedToInventoryQty > 0)
                {
                    var costingMethod = Convert.ToInt32(FieldConfiguration.ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);

                    if (costingMethod == (int)CostingMethodType.FIFO)
                    {
                        decimal remainingQty = returnQtyToInventory;
                        decimal newTotal = 0, newOtherCharges = 0;
                        var transactionLists = TransactionInfoList.GetInfoList(this.PartID, this.ReturnPartIssueID, (Int32)Application.Common.InventoryTransactionType.Vendor_ReturnToInventory)
                            .Where(x => x.QtyLeft > 0)
                            .ToList();
                        // The three cost totals are reset and then rebuilt from scratch as
                        // transactions are consumed below.
                        TaxCost = 0;
                        ShippingCost = 0;
                        OtherChargesTaxCost = 0;

                        for (int y = 0; y < transactionLists.Count; y++)
                        {
                            // Takes the smaller of the transaction's QtyLeft and the remaining
                            // quantity. Example: with 6 open, QtyLeft 4 then 5 gives 4, then 2,
                            // and the loop stops.
                            decimal qty = transactionLists[y].QtyLeft > remainingQty ? remainingQty : transactionLists[y].QtyLeft;

                            newTotal = newTotal + (transactionLists[y].UnitCost * qty);
                            TaxCost = TaxCost + (transactionLists[y].TaxCost / transactionLists[y].Qty * qty);
                            ShippingCost = ShippingCost + (transactionLists[y].Shipping / transactionLists[y].Qty * qty);

                            // Other charges come from the receipt behind the transaction, and
                            // their tax is spread over that receipt's quantity.
                            TransactionInfo tInfo = TransactionInfo.GetInfo(Convert.ToInt32(transactionLists[y].ReceiptTransactionID));

                            var otherChargeInfoList = TransactionOtherChargeInfoList.GetInfoList(tInfo.TransactionID);
                            foreach (var otherChargeInfo in otherChargeInfoList)
                            {
                                newOtherCharges = newOtherCharges + (otherChargeInfo.UnitCost * qty);
                                OtherChargesTaxCost = OtherChargesTaxCost + (otherChargeInfo.TaxCost / tInfo.Qty * qty);
                            }

                            remainingQty -= qty;
                            if(remainingQty <= 0)
                            {
                                break;
                            }
                        }

                        // Divides by the open quantity, not by ReturnQty. For example, 4 units at
                        // 5 and 2 units at 7 give 34 / 6 for UnitPrice. The divisor is always
                        // positive because of the guard above.
                        this.OtherChargesUnitPrice = newOtherCharges / returnQtyToInventory;
                        this.UnitPrice = newTotal / returnQtyToInventory;
                    }

                }
            }
        }
        #endregion
    }
}
