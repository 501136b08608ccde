/*
 * Keeps one fuel issue to an asset as a CSLA editable root object. Permission-checked factories
 * create it or load it through a stored procedure, and Save sends it to insert, update or delete.
 * Every write first guards the row: inserts and key changes get a duplicate check on asset, fuel,
 * pump and date, and updates and deletes compare checksums for concurrency. The write then sends
 * the row, pushes the child fuel meter list and follows up in three ways: inventory
 * out-transactions when a part is linked, a fuel cost adjustment when a statement is linked, and
 * asset fuel history with PM fuel cycle flags, chosen by product type. The Original* fields are
 * the baseline those follow-ups compare against, so they are refreshed only after the follow-ups
 * run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security;
using Csla;
using Csla.Core;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;

using FASTER.Application;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.BusinessInfo.Asset;
using FASTER.BusinessInfo.Accounting;
using FASTER.Business.Asset;
using FASTER.Business.Accounting;
using FASTER.Business.Helper;
using FASTER.Business.Inventory;
using FASTER.Business.Vendor;
using MeterValidationError = FASTER.Business.Maintenance.MeterValidationError;

using static FASTER.Application.Common.Function;
using static FASTER.Application.Common.StringResources;
using static FASTER.Application.Common.ExceptionResources;

namespace FASTER.Business.Fuel
{
    /// <summary>
    /// FuelTransaction (editable root business object).
    /// </summary>
    [Serializable]
    public class FuelTransaction : BusinessBase<FuelTransaction>
    {
        #region Business Methods

        private static readonly PropertyInfo<int> TransactionIDProperty = RegisterProperty<int>(typeof(FuelTransaction), new PropertyInfo<int>("TransactionID", "Transaction ID"));
        public int TransactionID
        {
            get { return GetProperty(TransactionIDProperty); }
        }

        private static readonly PropertyInfo<int?> TransactionNumberProperty = RegisterProperty<int?>(typeof(FuelTransaction), new PropertyInfo<int?>("TransactionNumber", "Transaction Number"));
        public int? TransactionNumber
        {
            get { return GetProperty(TransactionNumberProperty); }
            set { SetProperty(TransactionNumberProperty, value); }
        }

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(FuelTransaction), new PropertyInfo<int>("AssetID", "Asset ID"));
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// The setter stores the value as converted by ToUtc, and the getter converts it back with
        /// ToLocalTime. ReadProperty therefore sees the stored form, and that form is what goes to
        /// the database parameters, the duplicate check and the month and year used for PM history.
        /// </summary>
        private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(typeof(FuelTransaction), new PropertyInfo<DateTime>("TransactionDate", "Transaction Date"));
        public DateTime TransactionDate
        {
            get { return ToLocalTime(GetProperty(TransactionDateProperty)); }
            set { SetProperty(TransactionDateProperty, ToUtc(value)); }
        }

        private static readonly PropertyInfo<int?> DisbursementIDProperty = RegisterProperty<int?>(typeof(FuelTransaction), new PropertyInfo<int?>("DisbursementID", "Disbursement ID"));
        public int? DisbursementID
        {
            get { return GetProperty(DisbursementIDProperty); }
            set { SetProperty(DisbursementIDProperty, value); }
        }

        private static readonly PropertyInfo<string> DisbursementDetailProperty = RegisterProperty<string>(typeof(FuelTransaction), new PropertyInfo<string>("DisbursementDetail", "Disbursement Detail"));
        public string DisbursementDetail
        {
            get { return GetProperty(DisbursementDetailProperty); }
            set { SetProperty(DisbursementDetailProperty, value); }
        }

        /// <summary>
        /// Checked by the range rules in AddBusinessRules. It is compared with OriginalQty to
        /// choose the inventory adjustment and is multiplied by the unit cost for Cost.
        /// </summary>
        private static readonly PropertyInfo<decimal> QtyProperty = RegisterProperty<decimal>(typeof(FuelTransaction), new PropertyInfo<decimal>("Qty", "Quantity"));
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// Must stay between 0 and 9999999.999 under the business rules. When no part is linked, it
        /// is the unit cost used to reprice the fuel adjustment.
        /// </summary>
        private static readonly PropertyInfo<decimal> CalculatedUnitCostProperty = RegisterProperty<decimal>(typeof(FuelTransaction), new PropertyInfo<decimal>("CalculatedUnitCost", "Calculated Unit Cost"));
        public decimal CalculatedUnitCost
        {
            get { return GetProperty(CalculatedUnitCostProperty); }
            set { SetProperty(CalculatedUnitCostProperty, value); }
        }

        private static readonly PropertyInfo<decimal> TaxProperty = RegisterProperty<decimal>(typeof(FuelTransaction), new PropertyInfo<decimal>("Tax", "Tax"));
        public decimal Tax
        {
            get { return GetProperty(TaxProperty); }
            set { SetProperty(TaxProperty, value); }
        }

        private static readonly PropertyInfo<int?> FuelMarkupIDProperty = RegisterProperty<int?>(typeof(FuelTransaction), new PropertyInfo<int?>("FuelMarkupID", "Fuel Markup ID"));
        public int? FuelMarkupID
        {
            get { return GetProperty(FuelMarkupIDProperty); }
            set { SetProperty(FuelMarkupIDProperty, value); }
        }

        /// <summary>
        /// Used by SetCostWithMarkup either as a fraction of cost (0.1 adds 10%) or as an amount
        /// per unit of quantity, depending on the markup value description.
        /// </summary>
        private static readonly PropertyInfo<decimal?> MarkupProperty = RegisterProperty<decimal?>(typeof(FuelTransaction), new PropertyInfo<decimal?>("Markup", "Markup"));
        public decimal? Markup
        {
            get { return GetProperty(MarkupProperty); }
            set { SetProperty(MarkupProperty, value); }
        }

        private static readonly PropertyInfo<int> VendorFuelSitePumpIDProperty = RegisterProperty<int>(typeof(FuelTransaction), new PropertyInfo<int>("VendorFuelSitePumpID", "Vendor Fuel Site Pump ID"));
        public int VendorFuelSitePumpID
        {
            get { return GetProperty(VendorFuelSitePumpIDProperty); }
            set { SetProperty(VendorFuelSitePumpIDProperty, value); }
        }

        /// <summary>
        /// SetCostWithMarkup adds a markup only when this is true. Otherwise the markup cost is
        /// just the cost rounded to three places.
        /// </summary>
        private static readonly PropertyInfo<bool> ApplyMarkupProperty = RegisterProperty<bool>(typeof(FuelTransaction), new PropertyInfo<bool>("ApplyMarkup", "Apply Markup"));
        public bool ApplyMarkup
        {
            get { return GetProperty(ApplyMarkupProperty); }
            set { SetProperty(ApplyMarkupProperty, value); }
        }

        private static readonly PropertyInfo<int> TransactionTypeIDProperty = RegisterProperty<int>(typeof(FuelTransaction), new PropertyInfo<int>("TransactionTypeID", "Transaction Type ID"));
        public int TransactionTypeID
        {
            get { return GetProperty(TransactionTypeIDProperty); }
            set { SetProperty(TransactionTypeIDProperty, value); }
        }

        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(FuelTransaction), new PropertyInfo<int>("VendorID", "Vendor ID"));
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }

        private static readonly PropertyInfo<int> DepartmentIDProperty = RegisterProperty<int>(typeof(FuelTransaction), new PropertyInfo<int>("DepartmentID", "Department ID"));
        public int DepartmentID
        {
            get { return GetProperty(DepartmentIDProperty); }
            set { SetProperty(DepartmentIDProperty, value); }
        }

        private static readonly PropertyInfo<int> FuelIDProperty = RegisterProperty<int>(typeof(FuelTransaction), new PropertyInfo<int>("FuelID", "Fuel ID"));
        public int FuelID
        {
            get { return GetProperty(FuelIDProperty); }
            set { SetProperty(FuelIDProperty, value); }
        }

        /// <summary>
        /// Loaded only from the database: from the output parameter on insert, or by Fetch. The
        /// getter converts it with ToLocalTime.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(FuelTransaction), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public DateTime CreatedDate
        {
            get { return ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(FuelTransaction), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate
        {
            get { return ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Filled from the current identity in DataPortal_Create and sent only on insert.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(FuelTransaction), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        /// <summary>
        /// Overwritten by SetParameters from the current identity on every insert and update,
        /// before the parameters are built.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(FuelTransaction), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// This field and the read-only lookup fields after it have no setter, and only Fetch loads
        /// them. After an insert they keep their defaults until the object is fetched again.
        /// </summary>
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(typeof(FuelTransaction), new PropertyInfo<string>("AssetNumber", "Asset Number"));
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        private static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(typeof(FuelTransaction), new PropertyInfo<string>("AssetOrganization", "Asset Organization"));
        public string AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
        }

        private static readonly PropertyInfo<int> VendorFuelSiteIDProperty = RegisterProperty<int>(typeof(FuelTransaction), new PropertyInfo<int>("VendorFuelSiteID", "Vendor Fuel Site ID"));
        public int VendorFuelSiteID
        {
            get { return GetProperty(VendorFuelSiteIDProperty); }
        }

        private static readonly PropertyInfo<int> VendorFuelPumpIDProperty = RegisterProperty<int>(typeof(FuelTransaction), new PropertyInfo<int>("VendorFuelPumpID", "Vendor Fuel Pump ID"));
        public int VendorFuelPumpID
        {
            get { return GetProperty(VendorFuelPumpIDProperty); }
        }

        private static readonly PropertyInfo<string> FuelDescProperty = RegisterProperty<string>(typeof(FuelTransaction), new PropertyInfo<string>("FuelDesc", "Fuel Desc"));
        public string FuelDesc
        {
            get { return GetProperty(FuelDescProperty); }
        }

        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(typeof(FuelTransaction), new PropertyInfo<string>("VendorCode", "Vendor Code"));
        public string VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
        }

        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(FuelTransaction), new PropertyInfo<string>("VendorName", "Vendor Name"));
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }

        /// <summary>
        /// Derived in Fetch as Qty times CalculatedUnitCost, rounded to three places. Editing Qty
        /// or the unit cost does not refresh it.
        /// </summary>
        private static readonly PropertyInfo<decimal> CostProperty = RegisterProperty<decimal>(typeof(FuelTransaction), new PropertyInfo<decimal>("Cost", "Cost"));
        public decimal Cost
        {
            get { return GetProperty(CostProperty); }
        }

        /// <summary>
        /// Total cost with markup, computed by SetCostWithMarkup in Fetch. GetOldFuelCost uses it
        /// as the pre-edit cost unless a statement and part are both linked.
        /// </summary>
        public static readonly PropertyInfo<decimal> CostWithMarkupProperty = RegisterProperty<decimal>(typeof(FuelTransaction), new PropertyInfo<decimal>("CostWithMarkup", "Cost With Markup"));
        public decimal CostWithMarkup
        {
            get { return GetProperty(CostWithMarkupProperty); }
            private set { SetProperty(CostWithMarkupProperty, value); }
        }

        private static readonly PropertyInfo<int?> FuelMarkupValueIDProperty = RegisterProperty<int?>(typeof(FuelTransaction), new PropertyInfo<int?>("FuelMarkupValueID", "Fuel Markup Value ID"));
        public int? FuelMarkupValueID
        {
            get { return GetProperty(FuelMarkupValueIDProperty); }
        }

        private static readonly PropertyInfo<string> FuelMarkupValueDescProperty = RegisterProperty<string>(typeof(FuelTransaction), new PropertyInfo<string>("FuelMarkupValueDesc", "Fuel Markup Value Desc"));
        public string FuelMarkupValueDesc
        {
            get { return GetProperty(FuelMarkupValueDescProperty); }
        }

        private static readonly PropertyInfo<int?> FuelMarkupTypeIDProperty = RegisterProperty<int?>(typeof(FuelTransaction), new PropertyInfo<int?>("FuelMarkupTypeID", "Fuel Markup Type ID"));
        public int? FuelMarkupTypeID
        {
            get { return GetProperty(FuelMarkupTypeIDProperty); }
        }

        private static readonly PropertyInfo<string> FuelMarkupTypeDescProperty = RegisterProperty<string>(typeof(FuelTransaction), new PropertyInfo<string>("FuelMarkupTypeDesc", "Fuel Markup Type Desc"));
        public string FuelMarkupTypeDesc
        {
            get { return GetProperty(FuelMarkupTypeDescProperty); }
        }

        private static readonly PropertyInfo<string> DisbursementDescProperty = RegisterProperty<string>(typeof(FuelTransaction), new PropertyInfo<string>("DisbursementDesc", "Disbursement Desc"));
        public string DisbursementDesc
        {
            get { return GetProperty(DisbursementDescProperty); }
        }

        /// <summary>
        /// Child meter readings. DataPortal_Create starts it empty, Fetch loads it by
        /// TransactionID, and UpdateChildren saves it after the transaction row is written.
        /// </summary>
        private static readonly PropertyInfo<FuelMeterList> FuelMeterListProperty = RegisterProperty<FuelMeterList>(typeof(FuelTransaction), new PropertyInfo<FuelMeterList>("FuelMeterList", "Fuel Meter List"));
        public FuelMeterList FuelMeterList
        {
            get { return GetProperty(FuelMeterListProperty); }
            set { SetProperty(FuelMeterListProperty, value); }
        }

        /// <summary>
        /// UpdateChildren checks this after the meter list is saved and aborts the save when the
        /// list holds any entry.
        /// </summary>
        private static readonly PropertyInfo<List<MeterValidationError>> MeterValidationErrorListProperty = RegisterProperty<List<MeterValidationError>>(typeof(FuelTransaction), new PropertyInfo<List<MeterValidationError>>("MeterValidationErrorList", "Meter Validation Error List"));
        public List<MeterValidationError> MeterValidationErrorList
        {
            get { return GetProperty(MeterValidationErrorListProperty); }
            set { SetProperty(MeterValidationErrorListProperty, value); }
        }

        /// <summary>
        /// Original asset, fuel, pump and date are the key baseline. CheckUpdate compares them with
        /// the current values to decide whether to repeat the duplicate check.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalAssetIDProperty = RegisterProperty<int>(c => c.OriginalAssetID);
        public int OriginalAssetID
        {
            get { return GetProperty(OriginalAssetIDProperty); }
        }

        private static readonly PropertyInfo<int> OriginalFuelIDProperty = RegisterProperty<int>(c => c.OriginalFuelID);
        public int OriginalFuelID
        {
            get { return GetProperty(OriginalFuelIDProperty); }
        }

        private static readonly PropertyInfo<int> OriginalVendorFuelSitePumpIDProperty = RegisterProperty<int>(c => c.OriginalVendorFuelSitePumpID);
        public int OriginalVendorFuelSitePumpID
        {
            get { return GetProperty(OriginalVendorFuelSitePumpIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> OriginalTransactionDateProperty = RegisterProperty<DateTime>(c => c.OriginalTransactionDate);
        public DateTime OriginalTransactionDate
        {
            get { return ToLocalTime(GetProperty(OriginalTransactionDateProperty)); }
        }

        /// <summary>
        /// A value above zero means a part is linked. That value drives the perpetual inventory
        /// calls and the unit-cost lookup. Zero or less is sent to the database as DBNull.
        /// </summary>
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }

        /// <summary>
        /// Quantity handed to the inventory return adjustment on delete or on a quantity decrease.
        /// It is only set through its public setter, and nothing in this class derives it from
        /// OriginalQty and Qty.
        /// </summary>
        private static readonly PropertyInfo<decimal> ReturnQtyProperty = RegisterProperty<decimal>(c => c.ReturnQty);
        public decimal ReturnQty
        {
            get { return GetProperty(ReturnQtyProperty); }
            set { SetProperty(ReturnQtyProperty, value); }
        }

        /// <summary>
        /// Quantity as last loaded or saved. UpdatePerpetualLayer compares it with Qty,
        /// GetOldFuelCost reprices it, and the adjustment reason text prints it.
        /// </summary>
        private static readonly PropertyInfo<decimal> OriginalQtyProperty = RegisterProperty<decimal>(c => c.OriginalQty);
        public decimal OriginalQty
        {
            get { return GetProperty(OriginalQtyProperty); }
            set { SetProperty(OriginalQtyProperty, value); }
        }

        /// <summary>
        /// When it has a value, updates and deletes post a fuel cost adjustment, and GetOldFuelCost
        /// may reprice the old cost.
        /// </summary>
        private static readonly PropertyInfo<int?> StatementIDProperty = RegisterProperty<int?>(c => c.StatementID);
        public int? StatementID
        {
            get { return GetProperty(StatementIDProperty); }
            set { SetProperty(StatementIDProperty, value); }
        }

        /// <summary>
        /// Checksum of the field manager, taken after fetch, insert and update. CheckConcurrency
        /// compares it with the checksum of a freshly read copy of the row.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(FuelTransaction), new PropertyInfo<UInt32>("Crc32", "Checksum"));
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// The private setter uses LoadProperty, so Fetch can fill this display value without
        /// running rules or marking the object dirty. Fuel and FuelSite below work the same way.
        /// </summary>
        public static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(c => c.PartNumber);
        public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
            private set { LoadProperty(PartNumberProperty, value); }
        }

        public static readonly PropertyInfo<string> FuelProperty = RegisterProperty<string>(c => c.Fuel);
        public string Fuel
        {
            get { return GetProperty(FuelProperty); }
            private set { LoadProperty(FuelProperty, value); }
        }

        public static readonly PropertyInfo<string> FuelSiteProperty = RegisterProperty<string>(c => c.FuelSite);
        public string FuelSite
        {
            get { return GetProperty(FuelSiteProperty); }
            private set { LoadProperty(FuelSiteProperty, value); }
        }

        /// <summary>
        /// Markup as loaded. It is used to reprice the pre-edit cost and is printed in the
        /// adjustment reason.
        /// </summary>
        public static readonly PropertyInfo<decimal?> OriginalMarkupProperty = RegisterProperty<decimal?>(c => c.OriginalMarkup);
        public decimal? OriginalMarkup
        {
            get { return GetProperty(OriginalMarkupProperty); }
            private set { SetProperty(OriginalMarkupProperty, value); }
        }

        #endregion

        #region Validation Rules

        /// <summary>
        /// Add business validation rules
        /// </summary>
        protected override void AddBusinessRules()
        {
            // With these rules a newly created object is invalid until AssetID,
            // VendorFuelSitePumpID and TransactionTypeID are set, because int properties start at
            // zero.
            base.AddBusinessRules();
            // Minimum 1 makes zero or negative keys broken rules, for example an asset that was
            // never chosen.
            BusinessRules.AddRule(new MinValue<int>(AssetIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(VendorFuelSitePumpIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(TransactionTypeIDProperty, 1));
            // Qty may be negative, within the symmetric range of ±9999999.999.
            BusinessRules.AddRule(new MinValue<decimal>(QtyProperty, -9999999.999M));
            BusinessRules.AddRule(new MaxValue<decimal>(QtyProperty, 9999999.999M));
            // Unit cost cannot be negative. Zero is allowed.
            BusinessRules.AddRule(new MinValue<decimal>(CalculatedUnitCostProperty, 0));
            BusinessRules.AddRule(new MaxValue<decimal>(CalculatedUnitCostProperty, 9999999.999M));
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Does not persist
        /// </summary>
        /// <exception cref="System.Security.SecurityException"></exception>
        public static FuelTransaction NewFuelTransaction()
        {
            // Creation needs the change permission. DataPortal.Create then runs DataPortal_Create.
            if (!CanAddObject())
                throw new SecurityException(string.Format(ObjectAddNotAllowed, "FuelTransaction"));

            return DataPortal.Create<FuelTransaction>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="FuelTransaction"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="transactionID">Primary key value.</param>
        /// <returns>A reference to the fetched <see cref="FuelTransaction"/> object.</returns>
        /// <exception cref="System.Security.SecurityException"></exception>
        public static FuelTransaction Get(int transactionID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ObjectViewNotAllowed, "FuelTransaction"));

            // Needs view permission. DataPortal_Fetch throws when the stored procedure returns no
            // row.
            return DataPortal.Fetch<FuelTransaction>(transactionID);
        }

        /// <summary>
        /// Saves the object to the database.
        /// </summary>
        /// <exception cref="System.Security.SecurityException"></exception>
        public new FuelTransaction Save()
        {
            // The permission checks stack. A deleted object needs delete permission, and every
            // save also needs the change permission, because the edit check below runs for new,
            // changed and deleted objects alike.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ObjectDeleteNotAllowed, "FuelTransaction"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ObjectAddNotAllowed, "FuelTransaction"));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ObjectUpdateNotAllowed, "FuelTransaction"));

            return base.Save();
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FuelTransaction"/> class.
        /// </summary>
        private FuelTransaction() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FuelTransaction"/> class.
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        internal FuelTransaction(NullableDataReader rdr)
        {
            // Marks the object as existing and clean before loading, so a reader-built copy, as
            // used by CheckConcurrency, is not treated as new.
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region IsNew, IsDirty, IsValid, IsSavable override functions

        /// <summary>
        /// Returns the primary key value of this object
        /// </summary>
        protected override object GetIdValue()
        {
            // Identity value is the TransactionID, which is zero for an object that has not been
            // inserted.
            return ReadProperty(TransactionIDProperty);
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Logic to determine whether or not the object can be modified
        /// </summary>
        public static bool CanAddObject()
        {
            // Adding and editing both check FuelTransactionChange, so a user who may add may also
            // edit.
            return FuelPermission.Check(FuelPerm.FuelTransactionChange);
        }

        /// <summary>
        /// Logic to determine whether or not the object can be accessed
        /// </summary>
        public static bool CanGetObject()
        {
            return FuelPermission.Check(FuelPerm.FuelTransactionView);
        }

        /// <summary>
        /// Logic to determine whether or not the object can be deleted
        /// </summary>
        public static bool CanDeleteObject()
        {
            return FuelPermission.Check(FuelPerm.FuelTransactionDelete);
        }

        /// <summary>
        /// Logic to determine whether or not the object can be changed
        /// </summary>
        public static bool CanEditObject()
        {
            return FuelPermission.Check(FuelPerm.FuelTransactionChange);
        }

        #endregion

        #region Data Access - Create

        /// <summary>
        /// Loads default values for the <see cref="FuelTransaction"/> object properties.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Records the creating user from the current principal's identity. This cast throws if
            // the identity is not a ZENNOTIAIdentity.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            // An empty meter list lets AddMeterReading and UpdateChildren work on a new object.
            LoadProperty(FuelMeterListProperty, FuelMeterList.NewFuelMeterList());

            // Runs the business rules once, so broken rules on default values show before any
            // edit.
            CheckObjectRules();
        }

        #endregion

        #region Data Access - Retrieve

        /// <summary>
        /// Loads a <see cref="FuelTransaction"/> object from the database, based on given parameters
        /// </summary>
        /// <param name="criteria">The Transaction ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Runs Inventory.FuelTransactionGet for one TransactionID and loads only the first row
            // through Fetch.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.FuelTransactionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionID", criteria));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // No row means the ID does not exist, and the fetch fails with a
                        // DataPortalException instead of returning an empty object.
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(FuelTransactionGet, this);
                    }
                }
            }
        }

        #endregion

        #region Data Access - Insert

        /// <summary>
        /// Inserts a new <see cref="FuelTransaction"/> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // The whole insert, including child meters, inventory and history calls, runs inside
            // one TransactionScope, so a later exception undoes the earlier writes.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Rejects the insert when a transaction already exists for the same asset, fuel,
                // pump and stored transaction date.
                CheckInsert(ReadProperty(AssetIDProperty), ReadProperty(FuelIDProperty), ReadProperty(VendorFuelSitePumpIDProperty), ReadProperty(TransactionDateProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.FuelTransactionInsert"))
                {
                    // SetParameters goes first. It also refreshes ModifiedUserID and adds the
                    // @p_ModifiedDate output parameter read back below.
                    SetParameters(ctx, cmd);
                    // The database assigns the new key and returns it through this output
                    // parameter.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_TransactionID", DbType.Int32));

                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionTypeID", ReadProperty(TransactionTypeIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@P_VendorID", ReadProperty(VendorIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));

                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    // Checks the affected-row count from ExecuteNonQuery, with FuelTransactionNew
                    // as the error message.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, FuelTransactionNew, this);
                    // The key has to be loaded before UpdateChildren and the inventory and history
                    // calls, because each of them uses TransactionID.
                    LoadProperty(TransactionIDProperty, Convert.ToInt32(cmd.Parameters["@p_TransactionID"].Value));
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    // The @p_ModifiedDate output parameter is added by SetParameters, not in this
                    // method.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // Records the saved asset, fuel, pump, date, quantity and markup as the
                    // baseline for later updates.
                    LoadOriginalValues();
                    // The checksum is taken after the key and dates are loaded, so it covers the
                    // saved state that CheckConcurrency will later compare against.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    // Meters are saved only after the parent key exists. A meter validation error
                    // thrown here rolls back the new row.
                    UpdateChildren();
                    // Only a transaction linked to a part records an inventory out-transaction for
                    // the issued quantity.
                    if(ReadProperty(PartIDProperty) > 0)
                    {
                        AddPerpetualLayer();
                    }
                    // This goes through CreateorEditHistoryTransaction, which re-reads the row
                    // through the Get factory, so the user also needs view permission or the
                    // insert fails.
                    CreateHistoryTransaction();
                }
            }
        }

        /// <summary>
        /// Inserts a new <see cref="FuelTransaction"/> object in the database.
        /// </summary>
        private void Child_Insert()
        {
		   // Same sequence as DataPortal_Insert, used when the transaction is saved as a child
		   // through the child data portal.
		   using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckInsert(ReadProperty(AssetIDProperty), ReadProperty(FuelIDProperty), ReadProperty(VendorFuelSitePumpIDProperty), ReadProperty(TransactionDateProperty));
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.FuelTransactionInsert"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_TransactionID", DbType.Int32));

                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionTypeID", ReadProperty(TransactionTypeIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@P_VendorID", ReadProperty(VendorIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));

                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, FuelTransactionNew, this);
                    LoadProperty(TransactionIDProperty, Convert.ToInt32(cmd.Parameters["@p_TransactionID"].Value));
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadOriginalValues();
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    UpdateChildren();
                    if (ReadProperty(PartIDProperty) > 0)
                    {
                        AddPerpetualLayer();
                    }
                    CreateHistoryTransaction();
                }
            }
        }

        #endregion

        #region Data Access - Update
        /// <summary>
        /// Updates in the database all changes made to the child objects of the <see cref="FuelTransaction"/> object.
        /// </summary>
        private void UpdateChildren()
        {
            // Saves the meter list through the child data portal, passing this object as the
            // parent.
            FuelMeterList fuelMeterList = ReadProperty(FuelMeterListProperty);

            Logger.Info("FuelTransaction UpdateChildren");
            DataPortal.UpdateChild(fuelMeterList, this);


            // Any entry in the error list aborts the surrounding save with ErrorInMeter. In the
            // transactional callers the exception also undoes the transaction row written just
            // before.
            if (MeterValidationErrorList != null && MeterValidationErrorList.Count > 0)
            {
                throw new DataPortalException(StringResources.ErrorInMeter, this);
            }
        }

        /// <summary>
        /// Set Parameters Function
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // The modifying user is taken from the current identity on every insert and update,
            // even when nothing else changed.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionNumber", ReadProperty(TransactionNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionDate", ReadProperty(TransactionDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DisbursementID", ReadProperty(DisbursementIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DisbursementDetail", ReadProperty(DisbursementDetailProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Qty", ReadProperty(QtyProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CalculatedUnitCost", ReadProperty(CalculatedUnitCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Tax", ReadProperty(TaxProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelMarkupID", ReadProperty(FuelMarkupIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@P_Markup", ReadProperty(MarkupProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSitePumpID", ReadProperty(VendorFuelSitePumpIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ApplyMarkup", ReadProperty(ApplyMarkupProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@P_DepartmentID", ReadProperty(DepartmentIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@P_FuelID", ReadProperty(FuelIDProperty)));

            // Output parameter for the database-assigned modified date. The insert and update
            // methods both read it after execution.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            // A PartID of zero or less goes out as DBNull, so an unlinked transaction stores no
            // part.
            if (ReadProperty(PartIDProperty) > 0)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@P_PartID", ReadProperty(PartIDProperty)));
            }
            else
                cmd.Parameters.Add(ctx.CreateParameter("@P_PartID", DBNull.Value));
        }

        /// <summary>
        /// Updates in the database all changes made to the <see cref="FuelTransaction"/> object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Order matters in this method: guard checks, old cost captured, row written, children
            // saved, inventory, adjustment, history, and then baseline and checksum refreshed.
            Logger.Info("FuelTransaction DataPortal_Update");

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Fails when the row is gone, or when its checksum differs from the one taken at
                // load, which means another save changed it in between.
                CheckConcurrency(ReadProperty(TransactionIDProperty));
                // Repeats the duplicate check only when the asset, fuel, pump or date moved away
                // from the saved baseline.
                CheckUpdate(ReadProperty(AssetIDProperty), ReadProperty(FuelIDProperty), ReadProperty(VendorFuelSitePumpIDProperty), ReadProperty(TransactionDateProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.FuelTransactionUpdate"))
                {

                    // The old cost must be taken before the update is sent and before
                    // LoadOriginalValues, while OriginalQty and OriginalMarkup still describe the
                    // saved row.
                    decimal oldFuelCost = GetOldFuelCost();

                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionID", ReadProperty(TransactionIDProperty)));
                    SetParameters(ctx, cmd);
                    
                    // Checks the affected-row count from ExecuteNonQuery, with
                    // FuelTransactionUpdate as the error message.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, FuelTransactionUpdate, this);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                    // Meter changes are saved after the parent row. A meter validation error rolls
                    // back the row update as well.
                    UpdateChildren();

                    // Adjusts the part's inventory out-transactions by comparing Qty and date with
                    // their saved baseline. This runs before LoadOriginalValues replaces that
                    // baseline.
                    if (ReadProperty(PartIDProperty) > 0)
                    {
                        UpdatePerpetualLayer(false);
                    }
                    // Posts the cost difference between the newly computed cost and oldFuelCost
                    // when a statement is linked.
                    InsertFuelAdjustment(false, oldFuelCost);
                    // Rewrites the asset fuel history for this transaction in edit mode and
                    // re-flags PM fuel cycles.
                    EditHistoryTransaction();
                    // The baseline is refreshed only now, after the inventory and adjustment steps
                    // have compared against it.
                    LoadOriginalValues();
                    // A fresh checksum lets the next save of this same instance pass
                    // CheckConcurrency.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Takes the values just saved as the originals that CheckUpdate and the fuel adjustment
        /// compare against.
        /// </summary>
        private void LoadOriginalValues()
        {
            // Does not touch Crc32. Both callers recompute the checksum after calling this.
            LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
            LoadProperty(OriginalFuelIDProperty, ReadProperty(FuelIDProperty));
            LoadProperty(OriginalVendorFuelSitePumpIDProperty, ReadProperty(VendorFuelSitePumpIDProperty));
            LoadProperty(OriginalTransactionDateProperty, ReadProperty(TransactionDateProperty));
            LoadProperty(OriginalQtyProperty, ReadProperty(QtyProperty));
            LoadProperty(OriginalMarkupProperty, ReadProperty(MarkupProperty));
        }

        #endregion

        #region Data Access - Delete

        /// <summary>
        /// Deletes a <see cref="FuelTransaction"/> object from the database, based on a given criteria.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
           
            // Deletes by the object's own key through DataPortal_Delete, which holds all of the
            // delete logic.
            Logger.Info("FuelTransaction DataPortal_DeleteSelf");

            DataPortal_Delete(ReadProperty(TransactionIDProperty));
        }

        /// <summary>
        /// Deletes a <see cref="FuelTransaction"/> object from the database, based on a given criteria.
        /// </summary>
        /// <param name="criteria">The Transaction ID.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // A delete is refused when the row changed or disappeared since this object was
                // loaded.
                CheckConcurrency(criteria);

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.FuelTransactionDelete"))
                {
                    
                    // Captured before the delete, because the adjustment posts the negative of
                    // this cost.
                    decimal oldFuelCost = GetOldFuelCost();

                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionID", criteria));

                    // The expected affected-row count is three per meter plus one, for example 2
                    // meters give 7. A count that differs fails the delete.
                    CheckRowsAffected(cmd.ExecuteNonQuery(true), FuelMeterList.Count * 3 + 1, FuelTransactionDelete, this);
                    // Runs after the delete statement, so each meter lookup sees the rows as they
                    // stand after it.
                    UpdateActualReading();

                    // A part-linked delete always reaches the return branch of
                    // UpdatePerpetualLayer unless Qty exceeds OriginalQty.
                    if (ReadProperty(PartIDProperty) > 0)
                    {
                        UpdatePerpetualLayer(true);
                    }
                    // With isDelete true, the adjustment is the negative of oldFuelCost. For
                    // example, an old cost of 105.000 posts -105.000.
                    InsertFuelAdjustment(true, oldFuelCost);

                    // Removes this transaction's fuel history according to product type and the
                    // asset fuel history reference.
                    DeleteHistoryTransaction();
                }
            }
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Updates the actual reading.
        /// </summary>
        private void UpdateActualReading()
        {
            // For each meter on this transaction, looks up the meter's current transaction info
            // and copies its reading into the asset meter's actual reading.
            foreach (FuelMeter fuelMeter in FuelMeterList)
            {
                AssetMeterTransactionInfo assetMeterTransactionInfo = null;

                
                    // The lookup is keyed by meter ID alone. The first argument is passed as null.
                    assetMeterTransactionInfo = AssetMeterTransactionInfo.GetInfo(null, meterID: fuelMeter.MeterID);

                    // Only a reading that is valid, or one marked as an override, updates the
                    // asset meter. Other readings leave it unchanged.
                    if (assetMeterTransactionInfo.IsValid || assetMeterTransactionInfo.IsOverride)
                    {
                        {
                            AssetMeter am = AssetMeter.Get(assetMeterTransactionInfo.MeterID);
                            am.ActualReading = assetMeterTransactionInfo.Reading;
                            am.Save();
                        }
                    }
               
            }
        }

        /// <summary>
        /// Fetch Function
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            // Fills every field from one row of Inventory.FuelTransactionGet. GetInt32 and
            // GetString are used for columns treated as required, and the GetNullable readers for
            // optional ones.
            LoadProperty(TransactionIDProperty, rdr.GetInt32("TransactionID"));
            LoadProperty(TransactionNumberProperty, rdr.GetNullableInt32("TransactionNumber"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(TransactionDateProperty, rdr.GetDateTime("TransactionDate"));
            LoadProperty(DisbursementIDProperty, rdr.GetNullableInt32("DisbursementID"));
            LoadProperty(DisbursementDetailProperty, rdr.GetNullableString("DisbursementDetail"));
            LoadProperty(QtyProperty, rdr.GetDecimal("Qty"));
            // OriginalQty is loaded from the same Qty column, so a freshly fetched object starts
            // with Qty equal to OriginalQty.
            LoadProperty(OriginalQtyProperty, rdr.GetDecimal("Qty"));
            LoadProperty(CalculatedUnitCostProperty, rdr.GetDecimal("CalculatedUnitCost"));
            LoadProperty(TaxProperty, rdr.GetDecimal("Tax"));
            LoadProperty(FuelMarkupIDProperty, rdr.GetNullableInt32("FuelMarkupID"));
            LoadProperty(MarkupProperty, rdr.GetNullableDecimal("Markup"));
            LoadProperty(VendorFuelSitePumpIDProperty, rdr.GetInt32("VendorFuelSitePumpID"));
            LoadProperty(ApplyMarkupProperty, rdr.GetBoolean("ApplyMarkup"));
            LoadProperty(TransactionTypeIDProperty, rdr.GetInt32("TransactionTypeID"));
            LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
            LoadProperty(DepartmentIDProperty, rdr.GetInt32("DepartmentID"));
            LoadProperty(FuelIDProperty, rdr.GetInt32("FuelID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
            LoadProperty(AssetOrganizationProperty, rdr.GetString("AssetOrganization"));
            LoadProperty(VendorFuelSiteIDProperty, rdr.GetInt32("VendorFuelSiteID"));
            LoadProperty(VendorFuelPumpIDProperty, rdr.GetInt32("VendorFuelPumpID"));
            LoadProperty(FuelDescProperty, rdr.GetString("FuelDesc"));
            LoadProperty(VendorCodeProperty, rdr.GetString("VendorCode"));
            LoadProperty(VendorNameProperty, rdr.GetString("VendorName"));


            LoadProperty(FuelMarkupValueIDProperty, rdr.GetNullableInt32("FuelMarkupValueID"));
            LoadProperty(FuelMarkupValueDescProperty, rdr.GetNullableString("FuelMarkupValueDesc"));
            LoadProperty(FuelMarkupTypeIDProperty, rdr.GetNullableInt32("FuelMarkupTypeID"));
            LoadProperty(FuelMarkupTypeDescProperty, rdr.GetNullableString("FuelMarkupTypeDesc"));
            LoadProperty(DisbursementDescProperty, rdr.GetNullableString("DisbursementDesc"));
            // Read as a non-nullable int, so an unlinked part must come back as a number and not
            // as NULL.
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));

            LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
            LoadProperty(OriginalFuelIDProperty, ReadProperty(FuelIDProperty));
            LoadProperty(OriginalVendorFuelSitePumpIDProperty, ReadProperty(VendorFuelSitePumpIDProperty));
            LoadProperty(OriginalTransactionDateProperty, ReadProperty(TransactionDateProperty));
            // For example, Qty 12 and unit cost 3.1234 give 37.4808, which rounds to 37.481.
            LoadProperty(CostProperty, Math.Round(ReadProperty(QtyProperty) * ReadProperty(CalculatedUnitCostProperty), 3));

            // Meters are loaded by a separate query keyed on the TransactionID loaded above.
            LoadProperty(FuelMeterListProperty, FuelMeterList.GetFuelMeterList(ReadProperty(TransactionIDProperty)));

            LoadProperty(StatementIDProperty, rdr.GetNullableInt32("StatementID"));

            // Bypassing property checks lets the private setters, including the SetProperty-based
            // ones, assign values without authorization or rule checks during the load.
            using (BypassPropertyChecks)
            {
                PartNumber = rdr.GetNullableString("PartNumber");
                Fuel = rdr.GetString("Fuel");
                FuelSite = rdr.GetString("FuelSite");
                // Reads the same Markup column as MarkupProperty, so the markup baseline starts
                // equal to Markup.
                OriginalMarkup = rdr.GetNullableDecimal("Markup");
                // Must come after Cost, Qty, Markup, ApplyMarkup, FuelMarkupID and the markup
                // descriptions are loaded, because SetCostWithMarkup reads all of them.
                CostWithMarkup = SetCostWithMarkup(FuelMarkupValueDesc, Cost, Qty, Markup);
            }
            // The checksum is computed last, so it covers every value loaded above.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Re-reads the row through the reader constructor, which computes its own checksum, and
        /// compares that checksum with the one this object holds.
        /// </summary>
        private void CheckConcurrency(int fuelTransactionID)
        {
            FuelTransaction fuelTransaction = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.FuelTransactionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionID", fuelTransactionID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            // Building a second FuelTransaction runs Fetch in full, including its
                            // meter list query.
                            fuelTransaction = new FuelTransaction(rdr);
                        }
                    }
                }
            }

            // A missing row is reported as EntityNotExist, separately from a checksum mismatch.
            if (Equals(fuelTransaction, null))
                throw new DataPortalException(String.Format(EntityNotExist, "FuelTransaction"), this);

            // A checksum that differs means the stored row no longer matches what this object
            // loaded or last saved.
            if (ReadProperty(Crc32Property).Equals(fuelTransaction.Crc32).Equals(false))
                throw new DataPortalException(string.Format(ConcurrencyException, "FuelTransaction"), this);
        }

        /// <summary>
        /// Asks Inventory.FuelTransactionIsExist about the asset, fuel, pump and date combination,
        /// and throws EntityExist when that check finds one.
        /// </summary>
        private void CheckInsert(int assetID, int fuelID, int vendorFuelSitePumpID, DateTime transactionDate)
        {
            bool IsExist = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.FuelTransactionIsExist"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", fuelID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSitePumpID", vendorFuelSitePumpID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionDate", transactionDate));

                    // Any non-null scalar counts as "exists". Only a null result, meaning no row,
                    // lets the write continue.
                    IsExist = !Equals(cmd.ExecuteScalar(), null);
                }
            }
            if (IsExist)
                throw new DataPortalException(EntityExist, this);
        }

        /// <summary>
        /// Compares the asset and fuel pair, and the date and pump pair, with the saved baseline
        /// through GetChangeState.
        /// </summary>
        private void CheckUpdate(int assetID, int fuelID, int vendorFuelSitePumpID, DateTime transactionDate)
        {
            ChangeState assetIDChangeState = GetChangeState(ReadProperty(OriginalAssetIDProperty), assetID, ReadProperty(OriginalFuelIDProperty), fuelID);
            ChangeState transactionDateChangeState = GetChangeState(ReadProperty(OriginalTransactionDateProperty), transactionDate, ReadProperty(OriginalVendorFuelSitePumpIDProperty), vendorFuelSitePumpID);

            // When both pairs report Unchanged, the row keeps its own key combination and the
            // duplicate check is skipped. Otherwise CheckInsert runs against the new values.
            if (assetIDChangeState.Equals(ChangeState.Unchanged) && transactionDateChangeState.Equals(ChangeState.Unchanged))
                return;

            CheckInsert(assetID, fuelID, vendorFuelSitePumpID, transactionDate);
        }

        /// <summary>
        /// Forwards a changed reading to the meter list together with this transaction's ID.
        /// </summary>
        public void UpdateMeterNewReading(int meterTransactionID, int reading, int meterID, int offset, bool isValid, bool isOverride, int departmentID, DateTime transactionDate, bool validationOptionSelected, string meterValidationErrorMsg)
        {
            ReadProperty(FuelMeterListProperty).UpdateNewReading(ReadProperty(TransactionIDProperty), meterTransactionID, reading, meterID, offset, isValid, isOverride, departmentID, transactionDate, validationOptionSelected,meterValidationErrorMsg);
        }

        /// <summary>
        /// Adds a new meter reading through the meter list. On a new object the TransactionID
        /// passed is still zero.
        /// </summary>
        public void AddMeterReading(int reading, int meterID, int offset, bool isValid, bool isOverride, int departmentID, int meterSourceID, DateTime transactionDate, bool validationOptionSelected, string meterValidationErrorMsg)
        {
            ReadProperty(FuelMeterListProperty).Add(ReadProperty(TransactionIDProperty), reading, meterID, offset, isValid, isOverride, departmentID, meterSourceID, transactionDate, validationOptionSelected, meterValidationErrorMsg);
        }

        /// <summary>
        /// Get the total fuel quantity from the transactions of an asset and fuel
        /// </summary>
        /// <param name="assetID"></param>
        /// <param name="fuelID"></param>
        public static int GetFuelTransactionQty(int assetID, int fuelID)
        {
            // Runs the quantity command through the data portal and returns its whole-number
            // total.
            GetFuelTransactionQtyCommand getFuelTransactionQtyCommand = DataPortal.Execute(new GetFuelTransactionQtyCommand(assetID: assetID, fuelID: fuelID));
            return getFuelTransactionQtyCommand.Qty;
        }


        /// <summary>
        /// Check employee numbers
        /// </summary>
        /// <param name="DisbursementType"></param>
        /// <param name="DisbursementDetail"></param>
        public static int ValidateDisbursementDetails(string DisbursementType, string DisbursementDetail)
        {
            // Only a disbursement type equal to "employee", compared case-insensitively, is
            // checked against persons, and the result is the matching person count. Any other type
            // returns 1. A null type throws when ToLower is called.
            int empCount;
            if (DisbursementType.ToLower().Equals("employee"))
            {
                try
                {
                    var cmd = DataPortal.Execute(new DisbursementDetailsGetCommand(EmployeeNumber: DisbursementDetail));
                    empCount = cmd.DisbursementDetailCount;
                }
                catch (DataPortalException ex)
                {
                    // Data portal failures are wrapped with the PersonInfoGet message. Other
                    // exceptions are rethrown.
                    throw new DataPortalException(PersonInfoGet, ex, null);
                }
                catch (Exception ex)
                {
                    throw ex;
                }

            }
            else
                return 1;
            // A count of zero means no person matched the given number.
            return empCount;
        }

        /// <summary>
        /// Check employee numbers
        /// </summary>
        /// <param name="DisbursementTID"></param>
        /// <param name="DisbursementDetail"></param>
        public static int ValidateDisbursementDetailsEmployee(string DisbursementTID, string DisbursementDetail)
        {
            // Same check as ValidateDisbursementDetails, but the lookup runs only when the type ID
            // is exactly the string "2". Any other value returns 1.
            int empCount;
            if (DisbursementTID == "2")
            {
                try
                {
                    var cmd = DataPortal.Execute(new DisbursementDetailsGetCommand(EmployeeNumber: DisbursementDetail));
                    empCount = cmd.DisbursementDetailCount;
                }
                catch (DataPortalException ex)
                {
                    throw new DataPortalException(PersonInfoGet, ex, null);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            else
                return 1;
            return empCount;
        }

        /// <summary>
        /// Follows the pump to its vendor fuel and returns that record's ProductTypeID. It returns
        /// 0 when either lookup ends without a record.
        /// </summary>
        private int GetProductTypeID()
        {
            int vendorFuelSitePumpID = ReadProperty(VendorFuelSitePumpIDProperty);
            VendorFuelSitePump fuelSitePump = null;
            VendorFuel vendorFuel = null;

            // Lookup failures go to ExceptionHandler. If the handler returns without throwing,
            // fuelSitePump stays null and the method falls through to return 0.
            try
            {
                fuelSitePump = VendorFuelSitePump.Get(vendorFuelSitePumpID);
            }
            catch (SecurityException ex)
            {
                ExceptionHandler exceptionHandler = new ExceptionHandler();
                exceptionHandler.HandleException(ex);
            }
            catch (DataPortalException ex)
            {
                ExceptionHandler exceptionHandler = new ExceptionHandler();
                exceptionHandler.HandleException(ex);
            }
            catch (Exception ex)
            {
                ExceptionHandler exceptionHandler = new ExceptionHandler();
                exceptionHandler.HandleException(ex, ExceptionResources.VendorFuelSitePumpGet);
            }

            // The vendor fuel is fetched only when the pump was found.
            if(!Equals(fuelSitePump, null))
            {
                try
                {
                    vendorFuel = VendorFuel.Get(fuelSitePump.VendorFuelID);
                }
                catch (SecurityException ex)
                {
                    ExceptionHandler exceptionHandler = new ExceptionHandler();
                    exceptionHandler.HandleException(ex);
                }
                catch (DataPortalException ex)
                {
                    ExceptionHandler exceptionHandler = new ExceptionHandler();
                    exceptionHandler.HandleException(ex);
                }
                catch (Exception ex)
                {
                    ExceptionHandler exceptionHandler = new ExceptionHandler();
                    exceptionHandler.HandleException(ex, ExceptionResources.VendorFuelGet);
                }
            }

            if (!Equals(vendorFuel, null))
            {
                return vendorFuel.ProductTypeID;
            }

            // Callers cast this to AssetHistoryDisbursementProductType, where zero selects their
            // "do nothing" case.
            return 0;
        }

        /// <summary>
        /// Insert path: the history is written with isEdit false.
        /// </summary>
        private void CreateHistoryTransaction()
        {
            CreateorEditHistoryTransaction(false);
        }

        /// <summary>
        /// Update path: the history is written with isEdit true.
        /// </summary>
        private void EditHistoryTransaction()
        {
            CreateorEditHistoryTransaction(true);
        }

        /// <summary>
        /// Removes history only under the same product-type rules that
        /// CreateorEditHistoryTransaction uses to write it.
        /// </summary>
        private void DeleteHistoryTransaction()
        {
            AssetFuelInfo assetFuelInfo = AssetFuelInfo.GetInfo(ReadProperty(AssetIDProperty), ReadProperty(FuelIDProperty));
            // Zero from GetProductTypeID matches case 0 below, so an unresolved product type
            // leaves history alone.
            AssetHistoryDisbursementProductType productTypeID = (AssetHistoryDisbursementProductType)GetProductTypeID();

            switch (productTypeID)
            {
                case 0:
                    break;
                case AssetHistoryDisbursementProductType.DieselFuel:
                    // Diesel fuel history is deleted only when the asset fuel record has a history
                    // quantity reference.
                    if (assetFuelInfo.HistoryQtyReference.HasValue)
                    {
                        AssetHistory.DeleteFuelHistory(ReadProperty(TransactionIDProperty));
                    }
                    break;
                default:
                    AssetHistory.DeleteFuelHistory(ReadProperty(TransactionIDProperty));
                    break;
            }
        }

        /// <summary>
        /// Marks PM fuel cycles for this fuel as due once the month's history quantity reaches
        /// NextDue × 0.91, for example 455 when NextDue is 500. It saves the PM list only if any
        /// flag changed it.
        /// </summary>
        private void UpdatePmFuelCycle(int assetID, int fuelID, short? historyQtyRef)
        {
            PmList pmList = PmList.GetList(assetID, false);

            // The Select and Where are deferred, so each loop below re-filters the in-memory
            // pmList. Flags set in the loop land on pmList's own cycle objects, and that is what
            // makes pmList.IsDirty true.
            var rs = pmList.Select(pm => pm.PmFuelCycleList.Where(pmFuelCycle => pmFuelCycle.FuelID == fuelID));

            // Any is true once the list holds a single PM, because each PM yields an inner
            // sequence even when it is empty. PMs without a cycle for this fuel add nothing in the
            // loops.
            if(rs.Any())
            {
                DateTime transactionDate = ReadProperty(TransactionDateProperty);

                // History is read for the month and year of the stored transaction date.
                AssetHistoryInfo assetHistoryInfo = AssetHistoryInfo.GetInfo(assetID, transactionDate.Month, transactionDate.Year, false, false);

                // Without a history quantity reference nothing is flagged and nothing is saved.
                if(historyQtyRef.HasValue)
                {
                    switch ((HistoryQtyReference)historyQtyRef.Value)
                    {
                        case HistoryQtyReference.Fuel1:
                            foreach (var pmFuelCycleList in rs)
                            {
                                foreach (var pmFuelCycle in pmFuelCycleList)
                                {
                                    // A null QtyFuel1 never marks a cycle. The same holds for the
                                    // Fuel2 and Fuel3 branches and their quantities.
                                    if(assetHistoryInfo.QtyFuel1.HasValue && (assetHistoryInfo.QtyFuel1 >= (pmFuelCycle.NextDue * Convert.ToDecimal(0.91))))
                                    {
                                        pmFuelCycle.IsPmFuelCycleDue = true;
                                    }
                                }
                            }
                            break;
                        case HistoryQtyReference.Fuel2:
                            foreach (var pmFuelCycleList in rs)
                            {
                                foreach (var pmFuelCycle in pmFuelCycleList)
                                {
                                    if (assetHistoryInfo.QtyFuel2.HasValue && (assetHistoryInfo.QtyFuel2 >= (pmFuelCycle.NextDue * Convert.ToDecimal(0.91))))
                                    {
                                        pmFuelCycle.IsPmFuelCycleDue = true;
                                    }
                                }
                            }
                            break;
                        case HistoryQtyReference.Fuel3:
                            foreach (var pmFuelCycleList in rs)
                            {
                                foreach (var pmFuelCycle in pmFuelCycleList)
                                {
                                    if (assetHistoryInfo.QtyFuel3.HasValue && (assetHistoryInfo.QtyFuel3 >= (pmFuelCycle.NextDue * Convert.ToDecimal(0.91))))
                                    {
                                        pmFuelCycle.IsPmFuelCycleDue = true;
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }

                    // Saves only when at least one cycle was flagged.
                    if (pmList.IsDirty)
                    {
                        pmList.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Writes the asset fuel history for this transaction, chosen by product type, and then
        /// re-evaluates PM fuel cycles.
        /// </summary>
        private void CreateorEditHistoryTransaction(bool isEdit)
        {
            int fuelID = ReadProperty(FuelIDProperty);
            int assetID = ReadProperty(AssetIDProperty);

            AssetFuelInfo assetFuelInfo = AssetFuelInfo.GetInfo(assetID, fuelID);

            // Re-reads the saved row through the Get factory, which needs view permission, to take
            // its CostWithMarkup and Cost.
            FuelTransaction oldFuelTransaction = FuelTransaction.Get(TransactionID);

            // The markup portion as computed at fetch. For example, CostWithMarkup 110.000 and
            // Cost 100.000 give 10.000.
            decimal markupDifference = oldFuelTransaction.CostWithMarkup - oldFuelTransaction.Cost;

            // Zero skips history entirely. Diesel fuel requires a history quantity reference, and
            // any other type always writes history.
            AssetHistoryDisbursementProductType productTypeID = (AssetHistoryDisbursementProductType)GetProductTypeID();

            switch (productTypeID)
            {
                case 0:
                    break;
                case AssetHistoryDisbursementProductType.DieselFuel:
                    if (assetFuelInfo.HistoryQtyReference.HasValue)
                    {
                        // The cost here is CalculatedUnitCost × Qty without rounding, for example
                        // 3.1234 × 12 = 37.4808. The reference is converted to Int16 and is known
                        // to have a value on this branch.
                        AssetHistory.CreateFuelHistory(assetID: assetID, transactionDate: ReadProperty(TransactionDateProperty), cost: ReadProperty(CalculatedUnitCostProperty) * ReadProperty(QtyProperty), quantity: ReadProperty(QtyProperty), disbursementProductType: productTypeID, transactionID: ReadProperty(TransactionIDProperty), isEdit: isEdit, historyQtyRef: Convert.ToInt16(assetFuelInfo.HistoryQtyReference), markupCost: markupDifference);
                        UpdatePmFuelCycle(assetID, fuelID, assetFuelInfo.HistoryQtyReference);
                    }
                    break;
                default:
                    // For other product types a missing history reference is passed as 0 through
                    // GetValueOrDefault.
                    AssetHistory.CreateFuelHistory(assetID: assetID, transactionDate: ReadProperty(TransactionDateProperty), cost: ReadProperty(CalculatedUnitCostProperty) * ReadProperty(QtyProperty), quantity: ReadProperty(QtyProperty), disbursementProductType: productTypeID, transactionID: ReadProperty(TransactionIDProperty), isEdit: isEdit, historyQtyRef: assetFuelInfo.HistoryQtyReference.GetValueOrDefault(), markupCost: markupDifference);
                    UpdatePmFuelCycle(assetID, fuelID, assetFuelInfo.HistoryQtyReference);
                    break;
            }
        }

        /// <summary>
        /// Records the issued quantity as an inventory out-transaction of type PartIssuedToFuel for
        /// the linked part.
        /// </summary>
        private void AddPerpetualLayer()
        {
            TransactionHelper.CreateInventoryOutTransaction(InventoryTransactionType.PartIssuedToFuel, ReadProperty(PartIDProperty), ReadProperty(TransactionIDProperty), ReadProperty(QtyProperty), ReadProperty(TransactionDateProperty));
        }

        /// <summary>
        /// Chooses one inventory change by comparing Qty and the date with their saved baseline.
        /// The branches are tested in order, and only the first match runs.
        /// </summary>
        private void UpdatePerpetualLayer(bool isDelete)
        {
            // On an increase, for example OriginalQty 10 and Qty 15, the existing issue is updated
            // with the original 10 under RecalculatedOutTransaction, and a new out-transaction is
            // then created for the full 15.
            if (ReadProperty(OriginalQtyProperty) < ReadProperty(QtyProperty))
            {
                TransactionHelper.UpdateOutTransactionQty(ReadProperty(TransactionIDProperty), ReadProperty(PartIDProperty), ReadProperty(OriginalQtyProperty), InventoryTransactionType.PartIssuedToFuel, InventoryTransactionType.RecalculatedOutTransaction, InventoryTransactionStatus.Active, ReadProperty(TransactionDateProperty));
                TransactionHelper.CreateInventoryOutTransaction(InventoryTransactionType.PartIssuedToFuel, ReadProperty(PartIDProperty), ReadProperty(TransactionIDProperty), ReadProperty(QtyProperty), ReadProperty(TransactionDateProperty));
            }
            else if (isDelete || ReadProperty(OriginalQtyProperty) > ReadProperty(QtyProperty))
            {
                // On a delete or a quantity decrease, the ReturnQty is applied as
                // PartReturnedFromFuel. A delete dates the return at the current UTC date, and an
                // edit dates it at the transaction's date.
                DateTime adjustmentDate = isDelete ? GetCurrentUtcDate() : ReadProperty(TransactionDateProperty);
                TransactionHelper.UpdateOutTransactionQty(ReadProperty(TransactionIDProperty), ReadProperty(PartIDProperty), ReadProperty(ReturnQtyProperty), InventoryTransactionType.PartIssuedToFuel, InventoryTransactionType.PartReturnedFromFuel, InventoryTransactionStatus.Active, adjustmentDate);
            }
            else if (ReadProperty(OriginalTransactionDateProperty) != ReadProperty(TransactionDateProperty))
            {
                // When the quantity is unchanged but the date moved, only the inventory
                // transaction date is updated.
                TransactionHelper.UpdateTransactionDate(ReadProperty(PartIDProperty), InventoryTransactionType.PartIssuedToFuel, ReadProperty(TransactionIDProperty), ReadProperty(TransactionDateProperty));
            }
        }

        /// <summary>
        /// Returns cost rounded to three places, plus a markup only when ApplyMarkup is set,
        /// FuelMarkupID and Markup have values, and both markup descriptions are non-blank. The
        /// HasValue check reads the Markup property, while the amount comes from the markup
        /// argument. A null argument converts to zero.
        /// </summary>
        private decimal SetCostWithMarkup(string fuelMarkupValueDesc, decimal cost, decimal qty, decimal? markup)
        {
            // This is the result whenever the markup conditions fail or the value description
            // matches neither known kind.
            decimal markUpCost = Math.Round(cost, 3);

            if (ApplyMarkup)
            {
                if (FuelMarkupID.HasValue && !string.IsNullOrWhiteSpace(FuelMarkupTypeDesc) && !string.IsNullOrWhiteSpace(fuelMarkupValueDesc))
                {
                    if (Markup.HasValue)
                    {
                        if (fuelMarkupValueDesc.ToLower().Trim().Equals(FuelMarkupValueDescPercentage.ToLower().Trim()))
                        {
                            // Percentage markup: 100 with a markup of 0.1 gives 110.000.
                            markUpCost = Math.Round(cost + (cost * Convert.ToDecimal(markup)), 3);
                        }
                        else if (fuelMarkupValueDesc.ToLower().Trim().Equals(FuelMarkupValueDescCostperGallon.ToLower().Trim()))
                        {
                            // Per-gallon markup scales with quantity: cost 100, quantity 20 and a
                            // markup of 0.25 give 105.000.
                            markUpCost = Math.Round(cost + (qty * Convert.ToDecimal(markup)), 3);
                        }
                    }
                }
            }
            return markUpCost;
        }

        /// <summary>
        /// Returns the cost as it stood before this save, used as the base of the fuel adjustment.
        /// Callers must run it before LoadOriginalValues.
        /// </summary>
        private decimal GetOldFuelCost()
        {
            using (BypassPropertyChecks)
            {
                decimal oldFuelCost = CostWithMarkup;
                // When both a statement and a part are linked, the old cost is repriced from the
                // part's current fuel unit cost at OriginalQty with OriginalMarkup, instead of
                // taking the loaded CostWithMarkup.
                if (StatementID.HasValue && PartID > 0)
                {

                    decimal oldCost = TransactionHelper.CalculateFuelUnitCost(partID: PartID, fuelTransactionID: TransactionID) * OriginalQty;
                    oldFuelCost = SetCostWithMarkup(FuelMarkupValueDesc, oldCost, OriginalQty, OriginalMarkup);
                }
                return oldFuelCost;
            }
        }

        /// <summary>
        /// Posts the difference between the new and old cost as an adjustment document, only for
        /// transactions on a statement.
        /// </summary>
        private void InsertFuelAdjustment(bool isDelete, decimal oldFuelCost)
        {
            using (BypassPropertyChecks)
            {
                // Without a StatementID no adjustment is computed or saved.
                if (StatementID.HasValue)
                {
                    decimal fuelCostAdjustment = default(decimal);
                    if (isDelete)
                    {
                        // A delete reverses the whole old cost.
                        fuelCostAdjustment = -oldFuelCost;
                    }
                    else
                    {
                        // Part-linked transactions take their unit cost from the part's fuel unit
                        // cost. Others use CalculatedUnitCost.
                        if (PartID > 0)
                        {
                            decimal cost = TransactionHelper.CalculateFuelUnitCost(partID: PartID, fuelTransactionID: TransactionID) * Qty;
                            fuelCostAdjustment = SetCostWithMarkup(FuelMarkupValueDesc, cost, Qty, Markup) - oldFuelCost;
                        }
                        else
                        {
                            // For example, unit cost 3 and Qty 40 give 120.000. Against an old
                            // cost of 105.000 with no markup, the adjustment is 15.000.
                            decimal cost = Math.Round(CalculatedUnitCost * Qty, 3);
                            fuelCostAdjustment = SetCostWithMarkup(FuelMarkupValueDesc, cost, Qty, Markup) - oldFuelCost;
                        }
                    }

                    // A zero difference posts nothing.
                    if (fuelCostAdjustment != 0.00M)
                    {
                        // The charge type comes from billing info for the asset's organization and
                        // the fuel accounting charge organization.
                        int accountChargeTypeID = BillingInfo.GetInfo(AssetOrganization, FuelAccountingChargeOrganization).AccountChargeTypeID;
                        // The reason text shows the pre-edit quantity, with unit cost derived as
                        // Cost / OriginalQty (Cost 30.000 over OriginalQty 10 gives "3.00000"); a
                        // transaction loaded with a zero quantity shows a unit cost of zero.
                        string fuelAdjustmentReason = string.Format(isDelete ? AdjustmentReasonFuelIssueDeleted : AdjustmentReasonFuelIssueEdited, TransactionID, StatementID, TransactionNumber, Fuel, FuelSite, OriginalQty, string.Format("{0:0.00000}", OriginalQty != 0M ? Cost / OriginalQty : 0M), Tax, Convert.ToDecimal(OriginalMarkup), !string.IsNullOrWhiteSpace(PartNumber) ? PartNumber : "N/A");
                        // Builds the adjustment for this department, organization and asset with
                        // the signed amount, and saves it inside the caller's transaction scope.
                        BusinessHelper.FillAdjustmentDetails(Convert.ToInt32(AdjustmentDocumentType.FuelTransaction), DepartmentID, AssetOrganization, AssetID, accountChargeTypeID, fuelAdjustmentReason, fuelCostAdjustment).Save();
                    }
                }
            }
        }

        #endregion

        #region Common Datasource Holder Class
        /// <summary>
        /// Counts the persons matching a disbursement detail employee number
        /// </summary>
        [Serializable()]
        private class DisbursementDetailsGetCommand : CommandBase<DisbursementDetailsGetCommand>
        {
            #region Fields
            /// <summary>
            /// Both number fields are set from the same argument, so the person query is run with
            /// one number for both the employee and vendor employee parameters.
            /// </summary>
            string _EmployeeNumber;
            string _VendorEmployeeNumber;
            int _DisbursementDetailCount;
            #endregion

            #region Constructor
            /// <summary>
            /// Keeps the number only. The query runs in DataPortal_Execute.
            /// </summary>
            public DisbursementDetailsGetCommand(string EmployeeNumber)
            {
                _EmployeeNumber = EmployeeNumber;
                _VendorEmployeeNumber = EmployeeNumber;
            }
            #endregion

            #region Properties
            public int DisbursementDetailCount { get { return _DisbursementDetailCount; } }
            #endregion

            #region Server Side Code
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.PersonGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_EmployeeNumber", _EmployeeNumber));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VendorEmployeeNumber", _VendorEmployeeNumber));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsForFuelerID", true));
                        // Returns a SqlDataReader over the persons matching either number, with
                        // the fueler flag set.
                        SqlDataReader rdr = ((SqlDataReader)cmd.ExecuteReader(true));

                        if (rdr != null)
                        {
                            // Enumerating a data reader yields one record per row, so this counts
                            // the rows of the result.
                            _DisbursementDetailCount = rdr.Cast<object>().Count();
                        }
                        else
                        {
                            _DisbursementDetailCount = 0;
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Get Fuel Transaction Qty Class
        /// </summary>
        [Serializable()]
        private class GetFuelTransactionQtyCommand : CommandBase<GetFuelTransactionQtyCommand>
        {
            #region Fields
            /// <summary>
            /// Asset and fuel keys fixed at construction. _qty is filled on the server side.
            /// </summary>
            readonly int _assetID;
            readonly int _fuelID;
            int _qty;
            #endregion

            #region Constructor
            public GetFuelTransactionQtyCommand(int assetID, int fuelID)
            {
                _assetID = assetID;
                _fuelID = fuelID;
            }
            #endregion
            #region Properties
            public int Qty { get { return _qty; } }
            #endregion

            #region Server Side Code
            protected override void DataPortal_Execute()
            {
                // Sums Qty over every transaction for the asset and fuel. ISNULL turns an empty
                // set into 0, and ROUND takes the total to whole units, for example 12.4 + 7.3 =
                // 19.7, which becomes 20. The keys are ints, so only their digits enter the text.
                string query = "SELECT ROUND(ISNULL(SUM(FuelTransaction.Qty), 0), 0) Qty FROM Inventory.FuelTransaction WHERE AssetID =" + _assetID.ToString() + " AND FuelID =" + _fuelID.ToString();

                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.Text, query))
                    {
                        using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            if (rdr.Read())
                            {
                                // The rounded total has no fraction left. Convert.ToInt32 throws
                                // an OverflowException if the sum is outside the int range.
                                _qty = Convert.ToInt32(rdr.GetDecimal("Qty"));
                            }
                        }
                    }
                }
            }
            #endregion
        }
        #endregion
    }
}
