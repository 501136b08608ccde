/*
 * Editable CSLA business object for one part price adjustment: a quantity, old and new unit price,
 * shipping and tax cost, a reason and comments. New objects come from DataPortal.Create, which
 * stamps the creating user. Existing objects are built from a data reader by
 * PartPriceAdjustmentList. Inserting sends every field to the insert procedure, reads back the
 * generated ID, recomputes a checksum, and then records an inventory transaction through
 * TransactionHelper. Deleting goes through DataPortal_DeleteSelf to the delete procedure with the
 * stored ID.
 */
using System;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Business.Inventory;
using Csla;
using Csla.Core;
using Csla.Rules;
using Csla.Rules.CommonRules;
namespace FASTER.Business.Part
{
    [Serializable()]
    public class PartPriceAdjustment : BusinessBase<PartPriceAdjustment>
    {
        #region Attributes and Properties

        #region PartPriceAdjustmentID

        /// <summary>
        /// Read-only. It is filled only by LoadProperty, from the reader in Fetch or from the
        /// insert procedure's output parameter after an insert.
        /// </summary>
        public int PartPriceAdjustmentID
        {
            get { return GetProperty(PartPriceAdjustmentIDProperty); }
        }

        private static readonly PropertyInfo<int> PartPriceAdjustmentIDProperty = RegisterProperty<int>(c => c.PartPriceAdjustmentID);
        #endregion

        #region PartID

        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }

        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);
        #endregion

        #region Qty

        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        private static readonly PropertyInfo<decimal> QtyProperty = RegisterProperty<decimal>(c => c.Qty);
        #endregion

        #region OldUnitPrice

        public decimal OldUnitPrice
        {
            get { return GetProperty(OldUnitPriceProperty); }
            set { SetProperty(OldUnitPriceProperty, value); }
        }

        private static readonly PropertyInfo<decimal> OldUnitPriceProperty = RegisterProperty<decimal>(c => c.OldUnitPrice);
        #endregion

        #region NewUnitPrice

        public decimal NewUnitPrice
        {
            get { return GetProperty(NewUnitPriceProperty); }
            set { SetProperty(NewUnitPriceProperty, value); }
        }

        private static readonly PropertyInfo<decimal> NewUnitPriceProperty = RegisterProperty<decimal>(c => c.NewUnitPrice);
        #endregion

        #region OldUnitShipping

        public decimal OldUnitShipping
        {
            get { return GetProperty(OldUnitShippingProperty); }
            set { SetProperty(OldUnitShippingProperty, value); }
        }

        private static readonly PropertyInfo<decimal> OldUnitShippingProperty = RegisterProperty<decimal>(c => c.OldUnitShipping);
        #endregion

        #region NewUnitShipping

        public decimal NewUnitShipping
        {
            get { return GetProperty(NewUnitShippingProperty); }
            set { SetProperty(NewUnitShippingProperty, value); }
        }

        private static readonly PropertyInfo<decimal> NewUnitShippingProperty = RegisterProperty<decimal>(c => c.NewUnitShipping);
        #endregion

        #region NewUnitTaxCost

        public decimal NewUnitTaxCost
        {
            get { return GetProperty(NewUnitTaxCostProperty); }
            set { SetProperty(NewUnitTaxCostProperty, value); }
        }

        private static readonly PropertyInfo<decimal> NewUnitTaxCostProperty = RegisterProperty<decimal>(c => c.NewUnitTaxCost);
        #endregion

        #region OldUnitTaxCost

        public decimal OldUnitTaxCost
        {
            get { return GetProperty(OldUnitTaxCostProperty); }
            set { SetProperty(OldUnitTaxCostProperty, value); }
        }

        private static readonly PropertyInfo<decimal> OldUnitTaxCostProperty = RegisterProperty<decimal>(c => c.OldUnitTaxCost);
        #endregion

        #region PartPriceAdjustmentReasonID

        public int PartPriceAdjustmentReasonID
        {
            get { return GetProperty(PartPriceAdjustmentReasonIDProperty); }
            set { SetProperty(PartPriceAdjustmentReasonIDProperty, value); }
        }

        private static readonly PropertyInfo<int> PartPriceAdjustmentReasonIDProperty = RegisterProperty<int>(c => c.PartPriceAdjustmentReasonID);
        #endregion

        #region AdditionalComments

        public string AdditionalComments
        {
            get { return GetProperty(AdditionalCommentsProperty); }
            set { SetProperty(AdditionalCommentsProperty, value); }
        }

        private static readonly PropertyInfo<string> AdditionalCommentsProperty = RegisterProperty<string>(c => c.AdditionalComments);
        #endregion

        #region CreatedDate

        public DateTime CreatedDate
        {
            // The getter passes the stored value through Function.ToLocalTime and the setter
            // through Function.ToUtc. Fetch and SetParameters bypass both conversions by using
            // LoadProperty and ReadProperty on the raw field.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
            set { SetProperty(CreatedDateProperty, Function.ToUtc(value)); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        #endregion

        #region CreatedUserID

        /// <summary>
        /// Read-only. It is set in DataPortal_Create and set again in SetParameters from the
        /// current identity, so the value written on insert is the saving user.
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        #endregion

        #region Crc32

        /// <summary>
        /// Holds Function.GetChecksum(FieldManager), computed at the end of Fetch and after an
        /// insert, so it reflects the field values loaded at that point.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        #endregion

        #region IsNewPart

        /// <summary>
        /// Not sent to the insert procedure. It is only passed to TransactionHelper in
        /// AddPerpetualLayer, as are TransactionID and ReceiptTransactionID.
        /// </summary>
        public bool IsNewPart
        {
            get { return GetProperty(IsNewPartProperty); }
            set { SetProperty(IsNewPartProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsNewPartProperty = RegisterProperty<bool>(c => c.IsNewPart);
        #endregion

        #region TransactionID

        public int TransactionID
        {
            get { return GetProperty(TransactionIDProperty); }
            set { SetProperty(TransactionIDProperty, value); }
        }

        private static readonly PropertyInfo<int> TransactionIDProperty = RegisterProperty<int>(c => c.TransactionID);
        #endregion

        #region ReceiptTransactionID

        public int? ReceiptTransactionID
        {
            get { return GetProperty(ReceiptTransactionIDProperty); }
            set { SetProperty(ReceiptTransactionIDProperty, value); }
        }

        private static readonly PropertyInfo<int?> ReceiptTransactionIDProperty = RegisterProperty<int?>(c => c.ReceiptTransactionID);
        #endregion
        #endregion

        #region Validation Rules
        /// <summary>
        /// Qty must lie between 0.000 and 999999999.999 inclusive. For example, a Qty of -1 breaks
        /// the MinValue rule and leaves the object invalid, and CSLA refuses to save an invalid
        /// object.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            //Qty
            BusinessRules.AddRule(new MinValue<decimal>(QtyProperty, 0.000m));
            BusinessRules.AddRule(new MaxValue<decimal>(QtyProperty, 999999999.999m));
        }
        #endregion

        #region Factory Methods
        private PartPriceAdjustment() { }

        /// <summary>
        /// Used by PartPriceAdjustmentList for each reader row. MarkOld flags the object as
        /// existing, so a later save is not routed to DataPortal_Insert.
        /// </summary>
        internal PartPriceAdjustment(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// All three permission checks return true, so the SecurityException branches in the
        /// factory methods and in Save are not reached as the code stands.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        public static PartPriceAdjustment NewPartPriceAdjustment()
        {
            if (!CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartPriceAdjustment"));
            }
            return DataPortal.Create<PartPriceAdjustment>();
        }

        public static PartPriceAdjustment NewChildPartPriceAdjustment()
        {
            if (!CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartPriceAdjustment"));
            }
            // Creates the object as a child, for use inside a parent list. When that parent saves
            // it, the data portal calls Child_Insert.
            return DataPortal.CreateChild<PartPriceAdjustment>();
        }

        public static PartPriceAdjustment Get(int partPriceAdjustmentID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartPriceAdjustment"));
            }
            return DataPortal.Fetch<PartPriceAdjustment>(partPriceAdjustmentID);
        }

        /// <summary>
        /// Only new objects are checked for add permission. base.Save returns the saved instance,
        /// and callers should continue with that returned object rather than this one.
        /// </summary>
        public PartPriceAdjustment Save()
        {
            if (this.IsNew)
            {
                if (!CanAddObject())
                {
                    throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartPriceAdjustment"));
                }
            }

            return base.Save();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal runs creation on the client without a data portal hop. The existing cast
        /// comment covers the identity requirement.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Sets the creator from the current identity. This cast throws if the principal's
            // identity is not a ZENNOTIAIdentity.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);

            // Runs the registered rules, including the Qty range, so a fresh object has a known
            // validity state.
            CheckObjectRules();
        }

        /// <summary>
        /// Loads the ID, part, reason, comments, created date and creating user. Qty, prices,
        /// shipping, tax and the transaction fields are not read, so they keep their default
        /// values.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(PartPriceAdjustmentIDProperty, rdr.GetInt32("PartPriceAdjustmentID"));
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(PartPriceAdjustmentReasonIDProperty, rdr.GetInt32("PartPriceAdjustmentReasonID"));
            LoadProperty(AdditionalCommentsProperty, rdr.GetNullableString("AdditionalComments"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// The TransactionScope covers the insert procedure and the AddPerpetualLayer call together
        /// when the data portal invokes this method directly.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartPriceAdjustmentInsert"))
                {
                    SetParameters(ctx, cmd);
                    // The procedure fills this output parameter with the new row's ID. It is read
                    // back only after the command has executed.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_PartPriceAdjustmentID", DbType.Int32));

                    // The affected-row count is passed to Function.CheckRowsAffected together with
                    // the PartPriceAdjustmentNew message and this object.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PartPriceAdjustmentNew, this);

                    // The ID must be loaded before AddPerpetualLayer runs, because that method
                    // passes it to TransactionHelper.
                    LoadProperty(PartPriceAdjustmentIDProperty, (int)cmd.Parameters["@p_PartPriceAdjustmentID"].Value);
                    // Recomputed after the ID is loaded, so the checksum includes the new ID.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

                    AddPerpetualLayer();
                }
            }
        }

        /// <summary>
        /// Overwrites CreatedUserID with the current identity's UserId before adding parameters, so
        /// each insert records whoever saves. The cast throws if the identity is not a
        /// ZENNOTIAIdentity.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartPriceAdjustmentReasonID", ReadProperty(PartPriceAdjustmentReasonIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AdditionalComments", ReadProperty(AdditionalCommentsProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedDate", ReadProperty(CreatedDateProperty)));

            cmd.Parameters.Add(ctx.CreateParameter("@p_Qty", ReadProperty(QtyProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OldUnitPrice", ReadProperty(OldUnitPriceProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_NewUnitPrice", ReadProperty(NewUnitPriceProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OldUnitShipping", ReadProperty(OldUnitShippingProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_NewUnitShipping", ReadProperty(NewUnitShippingProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OldUnitTaxCost", ReadProperty(OldUnitTaxCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_NewUnitTaxCost", ReadProperty(NewUnitTaxCostProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("PartPriceAdjustment DataPortal_DeleteSelf");

            // Deletes by the ID currently held in the object, which is loaded by Fetch or after an
            // insert.
            DataPortal_Delete(ReadProperty(PartPriceAdjustmentIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartPriceAdjustmentDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartPriceAdjustmentID", criteria));
                    // Passes the current user's name as @p_ContextInfo alongside the ID.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PartPriceAdjustmentDelete, this);
                }
            }
        }

        /// <summary>
        /// Invoked by the data portal when the parent list saves a new child. It calls
        /// DataPortal_Insert as a plain method, so that method's Transactional attribute does not
        /// apply here. The transaction comes from the list's DataPortal_Update.
        /// </summary>
        private void Child_Insert()
        {
            DataPortal_Insert();
        }

        /// <summary>
        /// Passes only the new unit price, shipping and tax cost (not the old ones), together with
        /// the created date, part, adjustment ID, quantity and transaction fields, to
        /// TransactionHelper.CreateTransactionForPriceAdjustment.
        /// </summary>
        private void AddPerpetualLayer()
        {
            TransactionHelper.CreateTransactionForPriceAdjustment(ReadProperty(CreatedDateProperty),
                ReadProperty(PartIDProperty), ReadProperty(PartPriceAdjustmentIDProperty), ReadProperty(QtyProperty),
                ReadProperty(NewUnitPriceProperty), ReadProperty(NewUnitShippingProperty),
                ReadProperty(NewUnitTaxCostProperty), ReadProperty(IsNewPartProperty),
                ReadProperty(TransactionIDProperty), ReadProperty(ReceiptTransactionIDProperty));
        }
        #endregion
    }
}
