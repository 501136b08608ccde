/*
 * Represents one manual invoice record as a CSLA editable object that is loaded and persisted
 * through stored procedures via a multi-tenant connection manager. Factory methods go through the
 * DataPortal, which calls the matching DataPortal_ method. Fetch fills the fields and stores a
 * checksum of them in Crc32. Before a delete, CheckConcurrency re-reads the row and compares that
 * checksum with the one this object holds. ManualInvoiceSave runs one transactional command that
 * saves the related invoice, an optional adjustment and this record in a set order. It then moves
 * the change in invoice total into the expended amount of any linked purchase order or credit card
 * account.
 */
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Data;
using System.Security;
using System.Security.Principal;
using System.Reflection;
using Csla;
using FASTER.Application.Common;
using FASTER.Business.Vendor;
namespace FASTER.Business.Accounting
{
    [Serializable]
    public class ManualInvoice
        : Csla.BusinessBase<ManualInvoice>
    {
		#region Business Properties
		
		/// <summary>
		/// Read-only to callers; the value arrives only through LoadProperty, from the row in Fetch
		/// or from the insert procedure's output parameter.
		/// </summary>
		private static readonly PropertyInfo<int> ManualInvoiceIDProperty = RegisterProperty<int>(c => c.ManualInvoiceID);
        public int ManualInvoiceID 
        {
            get { return GetProperty(ManualInvoiceIDProperty); }
        }

		private static readonly PropertyInfo<int> InvoiceIDProperty = RegisterProperty<int>(c => c.InvoiceID);
        public int InvoiceID
        {
            get { return GetProperty(InvoiceIDProperty); }
            set { SetProperty(InvoiceIDProperty, value); }
        }

		private static readonly PropertyInfo<int> ManualInvoiceTypeIDProperty = RegisterProperty<int>(c => c.ManualInvoiceTypeID);
        public int ManualInvoiceTypeID
        {
            get { return GetProperty(ManualInvoiceTypeIDProperty); }
            set { SetProperty(ManualInvoiceTypeIDProperty, value); }
        }

		/// <summary>
		/// Nullable so that "no document" is distinct from an ID; SetParameters sends null or a
		/// positive value and leaves the parameter out for zero or below.
		/// </summary>
		private static readonly PropertyInfo<int?> DocumentIDProperty = RegisterProperty<int?>(c => c.DocumentID);
        public int? DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
            set { SetProperty(DocumentIDProperty, value); }
        }

		private static readonly PropertyInfo<int?> AdjustmentIDProperty = RegisterProperty<int?>(c => c.AdjustmentID);
        public int? AdjustmentID
        {
            get { return GetProperty(AdjustmentIDProperty); }
            set { SetProperty(AdjustmentIDProperty, value); }
        }

		private static readonly PropertyInfo<int?> QtyProperty = RegisterProperty<int?>(c => c.Qty);
        public int? Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

		private static readonly PropertyInfo<string> CommentsProperty = RegisterProperty<string>(c => c.Comments);
        public string Comments
        {
            get { return GetProperty(CommentsProperty); }
            set { SetProperty(CommentsProperty, value); }
        }

		/// <summary>
		/// No setter: the creating and modifying user IDs are set only in DataPortal_Create,
		/// DataPortal_Update and Fetch.
		/// </summary>
		private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

		/// <summary>
		/// The stored value is passed through Function.ToLocalTime on every read, so callers never
		/// see the raw loaded value.
		/// </summary>
		private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

		private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

		/// <summary>
		/// Unlike DocumentID, a null here is not sent: SetParameters tests "&gt; 0", and a lifted
		/// comparison with null is false, so both null and zero leave the parameter out.
		/// </summary>
		private static readonly PropertyInfo<int?> PurchaseOrderAccountIDProperty = RegisterProperty<int?>(c => c.PurchaseOrderAccountID);
        public int? PurchaseOrderAccountID
        {
            get { return GetProperty(PurchaseOrderAccountIDProperty); }
            set { SetProperty(PurchaseOrderAccountIDProperty, value); }
        }

		private static readonly PropertyInfo<int?> CreditCardAccountIDProperty = RegisterProperty<int?>(c => c.CreditCardAccountID);
        public int? CreditCardAccountID
        {
            get { return GetProperty(CreditCardAccountIDProperty); }
            set { SetProperty(CreditCardAccountIDProperty, value); }
        }

		[NotUndoable]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
		/// <summary>
		/// Checksum over the object's field values, recomputed after every fetch, insert and
		/// update, and compared by CheckConcurrency against a fresh read of the row.
		/// </summary>
		public uint Crc32
		{
		    get { return GetProperty(Crc32Property); }
		}

		#endregion
		#region Business Method

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
        }
		#endregion
		#region Constructor
        private ManualInvoice()
        {
            // require use of factory method
        }
		
        /// <summary>
        /// Used by CheckConcurrency to build a copy from a reader; MarkOld comes first so the
        /// object counts as existing rather than new once its fields are loaded.
        /// </summary>
        internal ManualInvoice(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }
		#endregion
		#region Factory Methods
        /// <summary>
        /// All four permission checks return true, so the SecurityException branches in the factory
        /// methods and Save cannot be reached as the code stands.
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

        public static ManualInvoice NewManualInvoice()
        {
            if (!ManualInvoice.CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ManualInvoice"));
            }
            // Runs DataPortal_Create, which is marked RunLocal, so creation stays on the client
            // side and only sets the user IDs.
            return DataPortal.Create<ManualInvoice>();
        }

        public static ManualInvoice GetManualInvoice(int manulInvoiceID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ManualInvoice"));
            }
            return DataPortal.Fetch<ManualInvoice>(new object[] { manulInvoiceID });
        }

        /// <summary>
        /// Checks delete permission for deleted objects and add permission for new ones, then
        /// always checks edit permission. Callers must keep the instance that base.Save returns, as
        /// the unit of work does.
        /// </summary>
        public ManualInvoice Save()
        {
            if (IsDeleted && !CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "ManualInvoice"));
            }
            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ManualInvoice"));
            }
            if (!CanEditObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "ManualInvoice"));
            }
            return base.Save();
        }

        [RunLocal()]
        protected override void DataPortal_Create()
        {
            // Both user IDs start as the current user; DataPortal_Update later overwrites only the
            // modifier.
            LoadProperty(CreatedUserIDProperty, Function.GetCurrentUserID());
            LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());
			
            base.DataPortal_Create();
        }

        private void DataPortal_Fetch(int criteria)
        {
		    using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ManualInvoiceGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ManualInvoiceID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used; an empty result raises a DataPortalException
                        // instead of leaving a blank object.
                        if (dr.Read())
                        {
                            Fetch(dr);
						    return;
                        }
                        throw new DataPortalException(
                            ExceptionResources.ManualInvoiceGet, this);
                    }
                }
            }
        }
		
		/// <summary>
		/// Column names must match the output of Inventory.ManualInvoiceGet. The checksum is loaded
		/// last so that it covers every value read above; moving it earlier would hash stale
		/// values.
		/// </summary>
		private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(ManualInvoiceIDProperty, rdr.GetInt32("ManualInvoiceID"));
            LoadProperty(InvoiceIDProperty, rdr.GetInt32("InvoiceID"));
            LoadProperty(ManualInvoiceTypeIDProperty, rdr.GetInt32("ManualInvoiceTypeID"));
            LoadProperty(QtyProperty, rdr.GetNullableInt32("Qty"));
			LoadProperty(DocumentIDProperty, rdr.GetNullableInt32("DocumentID"));
			LoadProperty(AdjustmentIDProperty, rdr.GetNullableInt32("AdjustmentID"));
			LoadProperty(PurchaseOrderAccountIDProperty, rdr.GetNullableInt32("PurchaseOrderAccountID"));
			LoadProperty(CreditCardAccountIDProperty, rdr.GetNullableInt32("CreditCardAccountID"));
            LoadProperty(CommentsProperty, rdr.GetString("Comments"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ManualInvoiceInsert"))
                {
                    // SetParameters adds the shared fields and the @p_ModifiedDate output
                    // parameter, so the insert adds only its own user IDs and output parameters
                    // here.
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ManualInvoiceID", DbType.Int32));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true),
                        true, ExceptionResources.ManualInvoiceNew, this);
                    // The procedure supplies the new ID and both dates through output parameters.
                    // The direct casts assume it always sets them; a DBNull value would throw.
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(ManualInvoiceIDProperty, (int)cmd.Parameters["@p_ManualInvoiceID"].Value);

                    // Recomputed after the server-assigned ID and dates are loaded, so a later
                    // concurrency check compares against the state after the insert.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Set before the parameters are built so that the ReadProperty call below sends the
            // current user rather than the previous modifier.
            LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ManualInvoiceUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ManualInvoiceID", ReadProperty(ManualInvoiceIDProperty)));
			  
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true),
                        true, ExceptionResources.ManualInvoiceUpdate, this);
                    // An update returns only the new modified date; the created date and ID stay
                    // as they were loaded.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
		
		[Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Passes its own ID, so the concurrency check in DataPortal_Delete compares the
            // database row against the checksum this instance holds.
            DataPortal_Delete(GetProperty(ManualInvoiceIDProperty));
        }
		
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Re-reads the row on its own connection and throws if the row is gone or its
				// checksum differs from Crc32, before anything is deleted.
				CheckConcurrency(criteria);
				
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ManualInvoiceDelete"))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "Inventory.ManualInvoiceDelete";
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ManualInvoiceID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true),
                        true, ExceptionResources.ManualInvoiceDelete, this);
				}
			}
        }
        /// <summary>
        /// Both insert and update use this method. Example: DocumentID null is sent as a null
        /// parameter, DocumentID 7 is sent, and DocumentID 0 is omitted.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // BypassPropertyChecks lets the public getters below be read without CSLA's
            // per-property authorization checks.
            using (BypassPropertyChecks)
			{
				cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceID", InvoiceID));
				cmd.Parameters.Add(ctx.CreateParameter("@p_ManualInvoiceTypeID", ManualInvoiceTypeID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Qty", Qty));
				cmd.Parameters.Add(ctx.CreateParameter("@p_Comments", Comments));
				if (DocumentID == null || DocumentID > 0)
					cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", DocumentID));
				if (AdjustmentID == null || AdjustmentID > 0)
					cmd.Parameters.Add(ctx.CreateParameter("@p_AdjustmentID", AdjustmentID));

                if (PurchaseOrderAccountID > 0)
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderAccountID", PurchaseOrderAccountID));

                if (CreditCardAccountID > 0)
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardAccountID", CreditCardAccountID));
            }

			// This output parameter is added on both insert and update. Both read its value
			// afterwards.
			cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
        }

        /// <summary>
        /// Applies the difference between the new and old invoice totals to each linked account's
        /// Expended. Example: old 100 and new 150 give a delta of 50, which is added to Expended.
        /// Equal totals return at once with no save. If both account IDs are positive, both
        /// accounts are updated and saved separately.
        /// </summary>
        private void UpdateBudgetLineItemAmount(decimal oldInvoiceAmount, decimal invoiceAmount)
        {
            using (BypassPropertyChecks)
            {
                if (oldInvoiceAmount == invoiceAmount) return;
                var invoiceTotalDelta = invoiceAmount - oldInvoiceAmount;

                if (PurchaseOrderAccountID.HasValue)
                {
                    if (PurchaseOrderAccountID.Value > 0)
                    {
                        var poAccount = PurchaseOrderAccount.Get(PurchaseOrderAccountID.Value, true);
                        poAccount.Expended = poAccount.Expended + (invoiceTotalDelta);
                        poAccount.Save();
                    }
                }
                if (CreditCardAccountID.HasValue)
                {
                    if (CreditCardAccountID.Value > 0)
                    {
                        var ccAccount = CreditCardAccount.Get(CreditCardAccountID.Value);
                        ccAccount.Expended = ccAccount.Expended + (invoiceTotalDelta);
                        // The credit card line cost is set to the delta, not to the full invoice
                        // amount.
                        ccAccount.LineItemCost = invoiceTotalDelta;
                        ccAccount.Save();
                    }
                }
            }
        }

        /// <summary>
        /// The local variable holds a freshly fetched ManualInvoice despite its name. Its Crc32
        /// comes from its own Fetch, so the comparison checks the current row against what this
        /// instance last loaded or saved.
        /// </summary>
        private void CheckConcurrency(int manualInvoiceID)
        {
            var command = (ManualInvoice)null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ManualInvoiceGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ManualInvoiceID", manualInvoiceID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            command = new ManualInvoice(dr);
                        }
                    }
                }
            }
            // No row means the record was removed since it was loaded, which is reported
            // separately from a changed row.
            if (Object.Equals(command, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "Manual Invoice"), this);
            if (command.Crc32.Equals(ReadProperty(Crc32Property)).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "Manual Invoice"), this);
        }

        /// <summary>
        /// Entry point for saving an invoice together with its manual invoice. oldInvoiceTotal is
        /// the invoice total before the edit and is the baseline for the budget delta.
        /// </summary>
        public static void ManualInvoiceSave(FASTER.Business.Part.Invoice invoice, ManualInvoice manualInvoice, Adjustment adjustment, decimal oldInvoiceTotal)
        {
            var unitOfWork = new ManualInvoiceSaveUow(invoice, manualInvoice, adjustment, oldInvoiceTotal);
            DataPortal.Execute(unitOfWork);
        }

        [Serializable]
        private class ManualInvoiceSaveUow : CommandBase<ManualInvoiceSaveUow>
        {
            /// <summary>
            /// Plain field, not a registered property; it is set only through the constructor or
            /// the setter and is read only in DataPortal_Execute.
            /// </summary>
            private decimal _oldInvoiceTotal;

            public decimal OldInvoiceTotal
            {
                set { _oldInvoiceTotal = value; }
            }

            #region Business Properties

            private static readonly PropertyInfo<FASTER.Business.Part.Invoice> InvoiceProperty = RegisterProperty<FASTER.Business.Part.Invoice>(c => c.Invoice);
            public FASTER.Business.Part.Invoice Invoice
            {
                get { return ReadProperty(InvoiceProperty); }
                set { LoadProperty(InvoiceProperty, value); }
            }

            private static readonly PropertyInfo<ManualInvoice> ManualInvoiceProperty = RegisterProperty<ManualInvoice>(c => c.ManualInvoice);
            public ManualInvoice ManualInvoice
            {
                get { return ReadProperty(ManualInvoiceProperty); }
                set { LoadProperty(ManualInvoiceProperty, value); }
            }

            private static readonly PropertyInfo<Adjustment> AdjustmentProperty = RegisterProperty<Adjustment>(c => c.Adjustment);
            public Adjustment Adjustment
            {
                get { return ReadProperty(AdjustmentProperty); }
                set { LoadProperty(AdjustmentProperty, value); }
            }

            #endregion

            #region Constructors

            public ManualInvoiceSaveUow(FASTER.Business.Part.Invoice invoice, ManualInvoice manualInvoice, Adjustment adjustment, decimal oldInvoiceTotal)
            {
                this.Invoice = invoice;
                ManualInvoice = manualInvoice;
                Adjustment = adjustment;
                _oldInvoiceTotal = oldInvoiceTotal;
            }
            #endregion

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                // The connection manager opened here stays open for every nested save and budget
                // update in either branch.
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // For a deletion the delta is minus the invoice total. Example: a total of 80
                    // gives UpdateBudgetLineItemAmount(0, -80), which lowers Expended by 80. A
                    // null total becomes 0, and the method returns early. The adjustment is not
                    // saved in this branch.
                    if (ManualInvoice.IsDeleted)
                    {
                        ManualInvoice.UpdateBudgetLineItemAmount(0, -1 * Invoice.TotalAmount.GetValueOrDefault());
                        ManualInvoice = ManualInvoice.Save();
                        Invoice = Invoice.Save();
                    }
                    else
                    {
                        // The invoice is saved first so that its ID, which is new after an insert,
                        // can be copied onto the manual invoice before that record is saved.
                        Invoice = Invoice.Save();
                        ManualInvoice.InvoiceID = Invoice.InvoiceID;
                        // An adjustment is optional; when present it is saved first so that its ID
                        // can be stored on the manual invoice.
                        if (Adjustment != null)
                        {
                            Adjustment = Adjustment.Save();
                            ManualInvoice.AdjustmentID = Adjustment.AdjustmentID;
                        }
                        ManualInvoice = ManualInvoice.Save();
                        // Runs on the instance returned by Save. Example: old total 100 and new
                        // total 120 add 20 to each linked account's Expended.
                        ManualInvoice.UpdateBudgetLineItemAmount(_oldInvoiceTotal, Invoice.TotalAmount.GetValueOrDefault());
                    }
                }
            }
        }
		#endregion	
    }
}
