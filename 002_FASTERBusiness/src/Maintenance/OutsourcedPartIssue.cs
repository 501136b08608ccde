/*
 * Represents a part bought from an outside vendor and issued against maintenance work, stored
 * through stored procedures behind the CSLA data portal. The factory methods create an empty
 * object locally or fetch one by part-issue ID, and Save then routes new objects to
 * DataPortal_Insert and fetched ones to DataPortal_Update. Insert saves the attached child objects
 * in sequence and passes their generated IDs forward. It then writes the outsourced row and
 * charges the total to either a purchase-order or a credit-card account. A checksum over the
 * loaded fields, kept in Crc32, is compared with a fresh read before updates to detect concurrent
 * changes.
 */
using System;
using System.Data;
using System.Security;

using Csla;
using Csla.Data;

using FASTER.Application.Common;
using FASTER.Business.Part;
using FASTER.Business.Vendor;
using FASTER.BusinessInfo.Accounting;
using FASTER.BusinessInfo.Vendor;

namespace FASTER.Business.Maintenance
{
    /// <summary>
    /// Serializable so the data portal can move the object between client and server; the protected
    /// constructor forces creation through the static factory methods.
    /// </summary>
    [Serializable]
    public class OutsourcedPartIssue : BusinessBase<OutsourcedPartIssue>
    {
        protected OutsourcedPartIssue() { /* Require use of factory method */ }
        /// <summary>
        /// Used only by CheckConcurrency to build a snapshot of the stored row; MarkOld flags it as
        /// an existing record so it is not treated as new.
        /// </summary>
        internal OutsourcedPartIssue(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }
        #region variables and properties

        private static readonly PropertyInfo<int?> LineItemProperty = RegisterProperty<int?>(c => c.LineItem);
        public int? LineItem
        {
            get { return GetProperty(LineItemProperty); }
            set { SetProperty(LineItemProperty, value); }
        }

        private static readonly PropertyInfo<string> VendorPartNumberProperty = RegisterProperty<string>(c => c.VendorPartNumber);
        public string VendorPartNumber
        {
            get { return GetProperty(VendorPartNumberProperty); }
            set { SetProperty(VendorPartNumberProperty, value); }
        }
        /// <summary>
        /// Holds the checksum that Function.GetChecksum computes over the field manager after a
        /// fetch or an insert; it has no setter and is the value CheckConcurrency compares.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        public uint Crc32 { get { return GetProperty(Crc32Property); } }



        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }

        /// <summary>
        /// When set, the total is validated against this purchase-order account and charged to it.
        /// It takes precedence over CreditCardAccountID because every check tests this property
        /// first with if/else if.
        /// </summary>
        private static readonly PropertyInfo<int?> PurchaseOrderAccountIDProperty = RegisterProperty<int?>(c => c.PurchaseOrderAccountID);
        public int? PurchaseOrderAccountID
        {
            get { return GetProperty(PurchaseOrderAccountIDProperty); }
            set { SetProperty(PurchaseOrderAccountIDProperty, value); }
        }

        /// <summary>
        /// Used only when PurchaseOrderAccountID is null; the funds check for this account also
        /// tests the card's maximum purchase limit.
        /// </summary>
        private static readonly PropertyInfo<int?> CreditCardAccountIDProperty = RegisterProperty<int?>(c => c.CreditCardAccountID);
        public int? CreditCardAccountID
        {
            get { return GetProperty(CreditCardAccountIDProperty); }
            set { SetProperty(CreditCardAccountIDProperty, value); }
        }

        /// <summary>
        /// Amount checked against the chosen account's available amount and maximum purchase limit,
        /// and added to that account's expended total on save.
        /// </summary>
        private static readonly PropertyInfo<decimal> PartsIssueTotalProperty = RegisterProperty<decimal>(c => c.PartsIssueTotal);
        public decimal PartsIssueTotal
        {
            get { return GetProperty(PartsIssueTotalProperty); }
            set { SetProperty(PartsIssueTotalProperty, value); }
        }

        /// <summary>
        /// Optional. When present on insert it is saved first, and its purchase order ID and
        /// account ID are copied onto the invoice and PurchaseOrderAccountID.
        /// </summary>
        private static readonly PropertyInfo<VendorPurchaseOrder> NewVendorPurchaseOrderProperty = RegisterProperty<VendorPurchaseOrder>(c => c.NewVendorPurchaseOrder);
        public VendorPurchaseOrder NewVendorPurchaseOrder
        {
            get { return GetProperty(NewVendorPurchaseOrderProperty); }
            set { SetProperty(NewVendorPurchaseOrderProperty, value); }
        }

        /// <summary>
        /// Saved on insert before the outsourced row, since its InvoiceID is a required insert
        /// parameter.
        /// </summary>
        private static readonly PropertyInfo<Invoice> InvoiceProperty = RegisterProperty<Invoice>(c => c.Invoice);
        public Invoice Invoice
        {
            get { return GetProperty(InvoiceProperty); }
            set { SetProperty(InvoiceProperty, value); }
        }

        /// <summary>
        /// PartsIssue and DirectChargePartsIssue are alternative sources of the part-issue ID;
        /// wherever both are set, PartsIssue wins.
        /// </summary>
        private static readonly PropertyInfo<PartsIssue> PartsIssueProperty = RegisterProperty<PartsIssue>(c => c.PartsIssue);
        public PartsIssue PartsIssue
        {
            get { return GetProperty(PartsIssueProperty); }
            set { SetProperty(PartsIssueProperty, value); }
        }

        /// <summary>
        /// Extra charge tied to the part issue; it is saved on both insert and update after it
        /// receives the part-issue ID.
        /// </summary>
        private static readonly PropertyInfo<PartIssueOtherCharge> PartIssueOtherChargeProperty = RegisterProperty<PartIssueOtherCharge>(c => c.PartIssueOtherCharge);
        public PartIssueOtherCharge PartIssueOtherCharge
        {
            get { return GetProperty(PartIssueOtherChargeProperty); }
            set { SetProperty(PartIssueOtherChargeProperty, value); }
        }

        private static readonly PropertyInfo<DirectChargePartsIssue> DirectChargePartsIssueProperty = RegisterProperty<DirectChargePartsIssue>(c => c.DirectChargePartsIssue);
        public DirectChargePartsIssue DirectChargePartsIssue
        {
            get { return GetProperty(DirectChargePartsIssueProperty); }
            set { SetProperty(DirectChargePartsIssueProperty, value); }
        }

        /// <summary>
        /// Identifier loaded by Fetch; on update it is the key for the concurrency read and the ID
        /// assigned to the other-charge child.
        /// </summary>
        private static readonly PropertyInfo<int> PartsIssueIDProperty = RegisterProperty<int>(c => c.PartsIssueID);
        public int PartsIssueID
        {
            get { return GetProperty(PartsIssueIDProperty); }
            set { SetProperty(PartsIssueIDProperty, value); }
        }

       
        #endregion

        #region  methods

        public static bool CanAddObject() { return true; }

        /// <summary>
        /// Builds a new instance through DataPortal.Create, which runs the RunLocal
        /// DataPortal_Create below; throws SecurityException when CanAddObject refuses.
        /// </summary>
        public static OutsourcedPartIssue NewOutsourcedPartIssue()
        {

            if (!CanAddObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "OutsourcedPartIssue"));
            }
            return DataPortal.Create<OutsourcedPartIssue>();
        }

        public static bool CanGetObject() { return true; }
        /// <summary>
        /// Loads an existing record through DataPortal.Fetch, which calls DataPortal_Fetch with the
        /// ID as criteria.
        /// </summary>
        public static OutsourcedPartIssue Get(int partsIssueID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "OutsourcedPartIssue"));
            }
            return DataPortal.Fetch<OutsourcedPartIssue>(partsIssueID);
        }

        /// <summary>
        /// New objects must pass CanAddObject again. base.Save then calls DataPortal_Insert or
        /// DataPortal_Update depending on IsNew and returns the saved instance, which callers
        /// should keep in place of this one.
        /// </summary>
        public OutsourcedPartIssue Save()
        {
            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "OutsourcedPartIssue"));
            }
            return base.Save();
        }

        #endregion

        #region DATAPORTAL CODES
        #region Create Methods

        /// <summary>
        /// Runs on the client without a database trip and only evaluates the object's validation
        /// rules, so a fresh object starts with its broken rules already known.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            this.CheckObjectRules();
        }

        #endregion


        #region Fetch Methods

        /// <summary>
        /// Reads the row for the given part-issue ID; an empty result raises DataPortalException
        /// rather than leaving a blank object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.OutsourcedPartIssueGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartIssueID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            this.Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.OutsourcedPartIssueGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the part-issue ID is read from the row, and the other properties keep their
        /// defaults. The checksum is taken last so it covers the loaded value.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(PartsIssueIDProperty, dr.GetInt32("PartIssueID"));


            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
        #endregion


        #region Insert Methods

        /// <summary>
        /// The TransactionScope wraps every child Save, the insert command and the account update.
        /// An exception anywhere, including a failed funds check, rolls all of them back.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Funds are validated before any child is saved, and only one account type is
                // checked, with the purchase-order account taking precedence.
                if (ReadProperty(PurchaseOrderAccountIDProperty) != null)
                {
                    this.CheckPurchaseOrderAccountAvailableAmount();
                }
                else if (ReadProperty(CreditCardAccountIDProperty) != null)
                {
                    this.CheckCreditCardAccountAvailableAmount();
                }

                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.OutsourcedPartIssueInsert"))
                {
                    // The new purchase order must be saved before the invoice so that its
                    // generated PurchaseOrderID exists to copy; its account ID then drives the
                    // later funds update.
                    if (ReadProperty(NewVendorPurchaseOrderProperty) != null)
                    {
                        // A CSLA Save returns a new instance, so the result is stored back in
                        // place of the original object, as with the invoice and parts-issue saves
                        // below.
                        LoadProperty(NewVendorPurchaseOrderProperty, ReadProperty(NewVendorPurchaseOrderProperty).Save());
                        ReadProperty(InvoiceProperty).PurchaseOrderID = ReadProperty(NewVendorPurchaseOrderProperty).PurchaseOrderID;
                        PurchaseOrderAccountID = ReadProperty(NewVendorPurchaseOrderProperty).NewPurchaseOrderAccount.PurchaseOrderAccountID;
                    }

                    // The invoice is marked outsourced, with the outsourced receive status, before
                    // it is saved, so its ID is available for the insert parameters.
                    if (ReadProperty(InvoiceProperty) != null)
                    {
                        ReadProperty(InvoiceProperty).IsOutsourced = true;
                        ReadProperty(InvoiceProperty).OrderReceiveStatusID = (int?)OrderReceiveStatus.Outsourced;
                        LoadProperty(InvoiceProperty, ReadProperty(InvoiceProperty).Save());
                    }

                    if (ReadProperty(PartsIssueProperty) != null)
                    {
                        LoadProperty(PartsIssueProperty, ReadProperty(PartsIssueProperty).Save());
                    }

                    if (ReadProperty(DirectChargePartsIssueProperty) != null)
                    {
                        LoadProperty(DirectChargePartsIssueProperty, ReadProperty(DirectChargePartsIssueProperty).Save());
                    }

                    // The other charge is saved after the parts issues because it needs their
                    // generated ID; if neither parts issue is set, its PartIssueID keeps whatever
                    // value it already had.
                    if (ReadProperty(PartIssueOtherChargeProperty) != null)
                    {
                        if (ReadProperty(PartsIssueProperty) != null)
                        {
                            ReadProperty(PartIssueOtherChargeProperty).PartIssueID = ReadProperty(PartsIssueProperty).PartsIssueID;
                        }
                        else if (ReadProperty(DirectChargePartsIssueProperty) != null)
                        {
                            ReadProperty(PartIssueOtherChargeProperty).PartIssueID = ReadProperty(DirectChargePartsIssueProperty).PartsIssueID;
                        }

                        ReadProperty(PartIssueOtherChargeProperty).Save();

                    }




                    // Parameters are added only after all children are saved, since they read the
                    // IDs those saves produced.
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.OutsourcedPartIssueNew, this);
                    // The checksum is recomputed after the insert so a later update can compare it
                    // with a fresh read.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

                    // Expended is increased by PartsIssueTotal on the same account type that was
                    // checked above. For example, a purchase-order account with 1,000 expended
                    // becomes 1,250 after a 250 total.
                    if (ReadProperty(PurchaseOrderAccountIDProperty) != null)
                    {
                        UpdatePurchaseOrderAccount();
                    }
                    else if (ReadProperty(CreditCardAccountIDProperty) != null)
                    {
                        UpdateCreditCardAccount();
                    }
                }
            }
        }

        #endregion

        #region Update Methods
        /// <summary>
        /// Writes no outsourced row of its own. After the concurrency check it re-validates funds,
        /// saves the other-charge child under this part-issue ID and charges the account again with
        /// the full total.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("OutsourcedPartIssue DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Throws before any change if the stored row is gone or its checksum differs from
                // the one held here.
                CheckConcurrency(ReadProperty(PartsIssueIDProperty));

                if (ReadProperty(PurchaseOrderAccountIDProperty) != null)
                {
                    this.CheckPurchaseOrderAccountAvailableAmount();
                }
                else if (ReadProperty(CreditCardAccountIDProperty) != null)
                {
                    this.CheckCreditCardAccountAvailableAmount();
                }
                if (ReadProperty(PartIssueOtherChargeProperty) != null)
                {
                    ReadProperty(PartIssueOtherChargeProperty).PartIssueID = ReadProperty(PartsIssueIDProperty);
                    ReadProperty(PartIssueOtherChargeProperty).Save();
                }
                if (ReadProperty(PurchaseOrderAccountIDProperty) != null)
                {
                    UpdatePurchaseOrderAccount();
                }
                else if (ReadProperty(CreditCardAccountIDProperty) != null)
                {
                    UpdateCreditCardAccount();
                }

            }
        }
        #endregion


        #region Support Methods
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)

        {
            if (ReadProperty(PartsIssueProperty) != null)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartIssueID", ReadProperty(PartsIssueProperty).PartsIssueID));
            }
            else if (ReadProperty(DirectChargePartsIssueProperty) != null)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartIssueID", ReadProperty(DirectChargePartsIssueProperty).PartsIssueID));
            }

            cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceID", ReadProperty(InvoiceProperty).InvoiceID));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LineItem", ReadProperty(LineItemProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorPartNumber", ReadProperty(VendorPartNumberProperty)));

        }

        /// <summary>
        /// Throws a plain Exception when the total is strictly greater than the card's available
        /// amount, then when it is greater than the maximum purchase limit; a total equal to either
        /// passes. For example, a total of 500 against 400 available fails on funds even if the
        /// limit is 1,000.
        /// </summary>
        private void CheckCreditCardAccountAvailableAmount()
        {
            var account = CreditCardAccountInfo.GetInfo(ReadProperty(CreditCardAccountIDProperty).Value);

            if (ReadProperty(PartsIssueTotalProperty) > account.AvailableAmount)
            {
                throw new Exception(StringResources.CreditCardReceiveInsufficientFunds);
            }
            if (ReadProperty(PartsIssueTotalProperty) > account.MaxPurchaseLimit)
            {
                throw new Exception(StringResources.CreditCardReceiveAmountExceedsMaxPurchaseLimit);
            }
        }

        /// <summary>
        /// Makes the same two comparisons as the credit-card version, against the purchase-order
        /// account and with its own messages. PurchaseOrderAccountID must have a value, since
        /// .Value is read.
        /// </summary>
        private void CheckPurchaseOrderAccountAvailableAmount()
        {
            var account = PurchaseOrderAccountInfo.GetInfo(ReadProperty(PurchaseOrderAccountIDProperty).Value);

            if (ReadProperty(PartsIssueTotalProperty) > account.AvailableAmount)
            {
                throw new Exception(StringResources.PurchaseOrderReceiveInsufficientFunds);
            }
            if (ReadProperty(PartsIssueTotalProperty) > account.MaxPurchaseLimit)
            {
                throw new Exception(StringResources.PurchaseOrderReceiveAmountExceedsMaxPurchaseLimit);
            }
        }

        //To update expended
        private void UpdatePurchaseOrderAccount()
        {
            // Loads the account, passing true as the second argument, adds the total to Expended
            // and saves it inside the caller's transaction.
            var account = PurchaseOrderAccount.Get(this.PurchaseOrderAccountID.Value, true);
            account.Expended += ReadProperty(PartsIssueTotalProperty);
            account.Save();
        }

        /// <summary>
        /// Adds the total to both Expended and LineItemCost, so a 250 total raises each by 250,
        /// then saves the account.
        /// </summary>
        private void UpdateCreditCardAccount()
        {
            var account = Business.Accounting.CreditCardAccount.Get(this.CreditCardAccountID.Value);
            account.Expended += ReadProperty(PartsIssueTotalProperty);
            account.LineItemCost += ReadProperty(PartsIssueTotalProperty);
            account.Save();
        }

        /// <summary>
        /// Re-reads the stored row through the internal constructor, whose Fetch computes that
        /// snapshot's own checksum. It then compares that checksum with the value this object
        /// recorded when it was fetched or inserted.
        /// </summary>
        private void CheckConcurrency(int partIssueID)
        {
            OutsourcedPartIssue current = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.OutsourcedPartIssueGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartIssueID", partIssueID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            current = new OutsourcedPartIssue(dr);
                        }
                    }
                }
            }
            // No row for the ID raises EntityNotExist instead of a checksum comparison.
            if (object.Equals(current, null))
            {
                throw new DataPortalException(
                  string.Format(StringResources.EntityNotExist, "OutsourcedPartIssue"), this);
            }

            if (!ReadProperty(Crc32Property).Equals(current.Crc32))
            {
                throw new DataPortalException(
                  string.Format(StringResources.ConcurrencyException, "OutsourcedPartIssue"), this);
            }
        }
        #endregion

        #endregion
    }



}
