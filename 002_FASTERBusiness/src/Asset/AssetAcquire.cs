/*
 * Loads, validates and saves one asset's acquisition details (dates, costs, purchase order,
 * acquire type and vendor) as a CSLA editable object backed by faster.AssetAcquire stored
 * procedures. The static factories and Save check AssetPermission before handing off to the data
 * portal, which then runs the matching DataPortal_ method. Fetch maps a reader row into the fields
 * and stores a checksum of them. Update and Delete first re-read the row and compare checksums, so
 * a row changed since this object was loaded is refused. After an update, the linked AssetReplace
 * expiry date is recomputed, and a nested command can recalculate the capitalized cost for a
 * repair.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Security.Principal;
using FASTER.Application;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Serialization;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Serializable so the data portal can move the object between client and server; every value
    /// lives in CSLA managed fields, not in plain instance fields.
    /// </summary>
    [Serializable]
    public class AssetAcquire : BusinessBase<AssetAcquire>
    {
        #region Business Properties
        /// <summary>
        /// Gets or sets the Asset ID.
        /// </summary>
        /// <value>The Asset ID.</value>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }
        /// <summary>
        /// Registered with an explicit PropertyInfo so "Asset ID" serves as the friendly name in
        /// rule messages. This value is also the primary key that GetIdValue, Fetch, Insert, Update
        /// and Delete all use.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetAcquire), new PropertyInfo<int>("AssetID", "Asset ID"));

        /// <summary>
        /// Gets or sets the Acquire Date.
        /// </summary>
        /// <value>The Acquire Date.</value>
        public DateTime? AcquireDate
        {
            // The getter passes the stored value through Function.ToLocalTime and the setter
            // through Function.ToUtc, so the field holds the converted form. SetValues and Fetch
            // use ReadProperty and LoadProperty, which skip both conversions, so the database sees
            // the field exactly as held.
            get { return Function.ToLocalTime(GetProperty(AcquireDateProperty)); }
            set { SetProperty(AcquireDateProperty, Function.ToUtc(value)); }
        }
        private static readonly PropertyInfo<DateTime?> AcquireDateProperty = RegisterProperty<DateTime?>(c => c.AcquireDate);

        /// <summary>
        /// Gets or sets the In Service Date.
        /// </summary>
        /// <value>The In Service Date.</value>
        public DateTime? InServiceDate
        {
            // Converted on get and set the same way as AcquireDate. UpdateAssetReplace tests the
            // raw field for null but adds months to the value this getter returns.
            get { return Function.ToLocalTime(GetProperty(InServiceDateProperty)); }
            set { SetProperty(InServiceDateProperty, Function.ToUtc(value)); }
        }
        private static readonly PropertyInfo<DateTime?> InServiceDateProperty = RegisterProperty<DateTime?>(c => c.InServiceDate);

        /// <summary>
        /// Gets or sets the Acquire Cost.
        /// </summary>
        /// <value>The Acquire Cost.</value>
        public decimal AcquireCost
        {
            get { return GetProperty(AcquireCostProperty); }
            set { SetProperty(AcquireCostProperty, value); }
        }
        /// <summary>
        /// Both rule sets limit this to the range 0 through 9999999.99; the WebApi set also marks
        /// it Required.
        /// </summary>
        private static readonly PropertyInfo<decimal> AcquireCostProperty = RegisterProperty<decimal>(c => c.AcquireCost);

        /// <summary>
        /// Gets or sets the Acquire Capitalized Cost.
        /// </summary>
        /// <value>The Acquire Capitalized Cost.</value>
        public decimal AcquireCapitalizedCost
        {
            get { return GetProperty(AcquireCapitalizedCostProperty); }
            set { SetProperty(AcquireCapitalizedCostProperty, value); }
        }
        /// <summary>
        /// Written to the database by SetValues, but this class never computes it. The nested
        /// capitalized-cost command updates it on the server by repair ID, so a loaded instance can
        /// hold a value that is out of date.
        /// </summary>
        private static readonly PropertyInfo<decimal> AcquireCapitalizedCostProperty = RegisterProperty<decimal>(typeof(AssetAcquire), new PropertyInfo<decimal>("AcquireCapitalizedCost", "Acquire Capitalized Cost"));

        /// <summary>
        /// Gets or sets the Purchase Order ID.
        /// </summary>
        /// <value>The Purchase Order ID.</value>
        public int? PurchaseOrderID
        {
            get { return GetProperty(PurchaseOrderIDProperty); }
            set { SetProperty(PurchaseOrderIDProperty, value); }
        }
        private static readonly PropertyInfo<int?> PurchaseOrderIDProperty = RegisterProperty<int?>(typeof(AssetAcquire), new PropertyInfo<int?>("PurchaseOrderID", "Purchase Order ID"));

        /// <summary>
        /// Gets or sets the Purchase Order Number.
        /// </summary>
        /// <value>The Purchase Order Number.</value>
        public string PurchaseOrderNumber
        {
            get { return GetProperty(PurchaseOrderNumberProperty); }
            set { SetProperty(PurchaseOrderNumberProperty, value); }
        }
        /// <summary>
        /// Loaded by Fetch but not sent by SetValues, so a change here is only checked against the
        /// Default rule set's 15-character limit and is never saved by this class.
        /// </summary>
        private static readonly PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty<string>(c => c.PurchaseOrderNumber);

        /// <summary>
        /// Gets or sets the Purchase Order Description.
        /// </summary>
        /// <value>The Purchase Order Description.</value>
        public string PurchaseOrderDesc
        {
            get { return GetProperty(PurchaseOrderDescProperty); }
            set { SetProperty(PurchaseOrderDescProperty, value); }
        }
        /// <summary>
        /// Read-only in practice: Fetch loads it, but no stored procedure parameter carries it
        /// back.
        /// </summary>
        private static readonly PropertyInfo<string> PurchaseOrderDescProperty = RegisterProperty<string>(typeof(AssetAcquire), new PropertyInfo<string>("PurchaseOrderDesc", "Purchase Order Description"));

        /// <summary>
        /// Gets or sets the Acquire Title.
        /// </summary>
        /// <value>The Acquire Title.</value>
        public string AcquireTitle
        {
            get { return GetProperty(AcquireTitleProperty); }
            set { SetProperty(AcquireTitleProperty, value); }
        }
        private static readonly PropertyInfo<string> AcquireTitleProperty = RegisterProperty<string>(typeof(AssetAcquire), new PropertyInfo<string>("AcquireTitle", "Acquire Title"));

        /// <summary>
        /// Gets or sets the Asset Organization.
        /// </summary>
        /// <value>The Asset Organization.</value>
        public string AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
            set { SetProperty(AssetOrganizationProperty, value); }
        }
        private static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(typeof(AssetAcquire), new PropertyInfo<string>("AssetOrganization", "Asset Organization"));

        /// <summary>
        /// Gets or sets the Acquire Type ID.
        /// </summary>
        /// <value>The Acquire Type ID.</value>
        public int? AcquireTypeID
        {
            get { return GetProperty(AcquireTypeIDProperty); }
            set { SetProperty(AcquireTypeIDProperty, value); }
        }
        private static readonly PropertyInfo<int?> AcquireTypeIDProperty = RegisterProperty<int?>(typeof(AssetAcquire), new PropertyInfo<int?>("AcquireTypeID", "Acquire Type ID"));

        /// <summary>
        /// Gets or sets the Acqusition ID.
        /// </summary>
        /// <value>The Acqusition ID.</value>
        public int? AcqusitionID
        {
            get { return GetProperty(AcqusitionIDProperty); }
            set { SetProperty(AcqusitionIDProperty, value); }
        }
        private static readonly PropertyInfo<int?> AcqusitionIDProperty = RegisterProperty<int?>(typeof(AssetAcquire), new PropertyInfo<int?>("AcqusitionID", "Acqusition ID"));

        /// <summary>
        /// Gets or sets the Acquire Type.
        /// </summary>
        /// <value>The Acquire Type.</value>
        public string AcquireType
        {
            get { return GetProperty(AcquireTypeProperty); }
            set { SetProperty(AcquireTypeProperty, value); }
        }
        /// <summary>
        /// Text looked up with the row; only AcquireTypeID is saved. In the WebApi rule set, it is
        /// limited to 60 characters and checked by AcquireTypeIsExistsRule together with
        /// AcquireTypeID.
        /// </summary>
        private static readonly PropertyInfo<string> AcquireTypeProperty = RegisterProperty<string>(c => c.AcquireType);

        /// <summary>
        /// Gets or sets the Vendor ID.
        /// </summary>
        /// <value>The Vendor ID.</value>
        public int? VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }
        /// <summary>
        /// Mapped to the AcquireVendorID column both when read and when written.
        /// </summary>
        private static readonly PropertyInfo<int?> VendorIDProperty = RegisterProperty<int?>(typeof(AssetAcquire), new PropertyInfo<int?>("VendorID", "Vendor ID"));

        /// <summary>
        /// Gets or sets the Vendor Name.
        /// </summary>
        /// <value>The Vendor Name.</value>
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
            set { SetProperty(VendorNameProperty, value); }
        }
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(c => c.VendorName);

        /// <summary>
        /// Gets or sets the Vendor Code.
        /// </summary>
        /// <value>The Vendor Code.</value>
        public string VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
            set { SetProperty(VendorCodeProperty, value); }
        }
        /// <summary>
        /// Not saved, but in the WebApi rule set it is checked with VendorName by
        /// AcquireVendorIsExistsRule.
        /// </summary>
        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(c => c.VendorCode);

        /// <summary>
        /// Gets the checksum value.
        /// </summary>
        /// <value>The checksum value.</value>
        public UInt32 Crc32
        {
            // There is no setter, so only LoadProperty inside this class changes it: in Fetch, and
            // after Insert or Update. Editing other properties leaves it unchanged, which lets it
            // stand for the row as last read.
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Friendly name "Checksum". CheckConcurrency compares this value with a fresh read of the
        /// row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(AssetAcquire), new PropertyInfo<UInt32>("Crc32", "Checksum"));

        /// <summary>
        /// Gets or sets the Acquisition Number.
        /// </summary>
        /// <value>The Acquisition Number.</value>
        public string AcquisitionNumber
        {
            get { return GetProperty(AcquisitionNumberProperty); }
            set { SetProperty(AcquisitionNumberProperty, value); }
        }
        private static readonly PropertyInfo<string> AcquisitionNumberProperty = RegisterProperty<string>(c => c.AcquisitionNumber);

        /// <summary>
        /// Gets or sets the Replaced Asset Number.
        /// </summary>
        /// <value>The Replaced Asset Number.</value>
        public string ReplacedAssetNumber
        {
            get { return GetProperty(ReplacedAssetNumberProperty); }
            set { SetProperty(ReplacedAssetNumberProperty, value); }
        }
        private static readonly PropertyInfo<string> ReplacedAssetNumberProperty = RegisterProperty<string>(c => c.ReplacedAssetNumber);
        
        /// <summary>
        /// Gets or sets the Acquisition Organization.
        /// </summary>
        /// <value>The Acquisition Organization.</value>
        public string AcquisitionOrganization
        {
            get { return GetProperty(AcquisitionOrganizationProperty); }
            set { SetProperty(AcquisitionOrganizationProperty, value); }
        }
        private static readonly PropertyInfo<string> AcquisitionOrganizationProperty = RegisterProperty<string>(c => c.AcquisitionOrganization);
        /// <summary>
        /// Gets or sets the Acquisition Status ID.
        /// </summary>
        /// <value>The Acquisition Status ID.</value>
        public int? AcquisitionStatusID
        {
            get { return GetProperty(AcquisitionStatusIDProperty); }
            set { SetProperty(AcquisitionStatusIDProperty, value); }
        }
        /// <summary>
        /// Loaded from the row for display only; SetValues does not send it.
        /// </summary>
        private static readonly PropertyInfo<int?> AcquisitionStatusIDProperty = RegisterProperty<int?>(c => c.AcquisitionStatusID);
        #endregion

        #region Object Authorization

        /// <summary>
        /// Determines whether [is user allowed to add object].
        /// </summary>
        /// <returns>true if [is user allowed to add object]; otherwise, false.</returns>
        public static bool CanAddObject()
        {
            // Adding and editing both map to the same Write permission, so any user who passes one
            // check passes the other.
            return AssetPermission.Check(AssetPerm.AssetAcquireManagement_Write);
        }

        /// <summary>
        /// Determines whether [is user allowed to get object].
        /// </summary>
        /// <returns>true if [is user allowed to get object]; otherwise, false.</returns>
        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.AssetAcquireManagement_Read);
        }

        /// <summary>
        /// Determines whether [is user allowed to delete object].
        /// </summary>
        /// <returns>true if [is user allowed to delete object]; otherwise, false.</returns>
        public static bool CanDeleteObject()
        {
            // Checked by Save for deleted objects and by the obsolete static Delete.
            return AssetPermission.Check(AssetPerm.AssetAcquireManagement_Delete);
        }

        /// <summary>
        /// Determines whether [is user allowed to edit object].
        /// </summary>
        /// <returns>true if [is user allowed to edit object]; otherwise, false.</returns>
        public static bool CanEditObject()
        {
            return AssetPermission.Check(AssetPerm.AssetAcquireManagement_Write);
        }

        #endregion

        #region Factory methods

        /// <summary>
        /// Adds the new AssetAcquire.
        /// </summary>
        /// <returns></returns>
        public static AssetAcquire NewAssetAcquire()
        {
            // The permission is checked before any data portal call, so an unauthorised caller
            // gets a SecurityException and no object is created.
            if (!CanAddObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetAcquire"));

            // Runs DataPortal_Create locally because of RunLocal; nothing is read from the
            // database, so numeric fields start at zero and nullable ones at null.
            return DataPortal.Create<AssetAcquire>();
        }

        /// <summary>
        /// Gets the AssetAcquire with the specified asset ID.
        /// </summary>
        /// <param name="assetID">The AssetAcquire ID arguments.</param>
        /// <returns>An AssetAcquire Object</returns>
        public static AssetAcquire Get(int assetID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetAcquire"));

            // Routes to DataPortal_Fetch(int), which throws a DataPortalException when no row
            // exists for the ID, so a null is never returned.
            return DataPortal.Fetch<AssetAcquire>(assetID);
        }

        /// <summary>
        /// Deletes the specified asset ID.
        /// </summary>
        /// <param name="assetID">Asset ID.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetAcquire"));

            DataPortal.Delete<AssetAcquire>(new SingleCriteria<AssetAcquire, int>(assetID));
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        /// <returns></returns>
        public new AssetAcquire Save()
        {
            // The checks run in order, and the edit check at the end runs for every save. A
            // deleted object therefore needs both Delete and Write permission: a user with only
            // Delete permission gets ObjectUpdateNotAllowed.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetAcquire"));
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetAcquire"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetAcquire"));

            // base.Save returns a new instance, so callers must keep the returned object rather
            // than the one they called Save on.
            return base.Save();
        }

        #endregion

        #region Object Rules

        /// <summary>
        /// Rules are added to whichever rule set is current, so the RuleSet assignments must come
        /// before each group of AddRule calls. Default gets the length limits and the cost range;
        /// WebApi gets the cost range plus the required, length and existence checks.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            BusinessRules.RuleSet = "Default";

            // These length limits (15 for purchase order number, 20 for title) exist only in the
            // Default set.
            RulesForAsset();
            CommonRulesForAsset();

            BusinessRules.RuleSet = "WebApi";
            CommonRulesForAsset();
            RulesForAssetAPI();
        }

        /// <summary>
        /// This only switches the active rule set and runs nothing. Callers must follow it with
        /// CheckAllRules, or with a property change, to see results under the new set.
        /// </summary>
        public void CheckBusinessRules(string ruleSetValue)
        {
            BusinessRules.RuleSet = ruleSetValue;
        }

        public void CheckAllRules()
        {
            // Re-runs every rule of the current rule set, so the broken-rule state reflects
            // whatever set was last selected.
            this.BusinessRules.CheckRules();
        }

        private void RulesForAsset()
        {
            BusinessRules.AddRule(new MaxLength(PurchaseOrderNumberProperty, 15));
            BusinessRules.AddRule(new MaxLength(AcquireTitleProperty, 20));
        }

        private void CommonRulesForAsset()
        {
            BusinessRules.AddRule(new MinValue<Decimal>(AcquireCostProperty, Decimal.Zero));
            // Both limits are inclusive bounds on the same property; for example, 10000000 fails
            // MaxValue and -0.01 fails MinValue.
            BusinessRules.AddRule(new MaxValue<Decimal>(AcquireCostProperty, 9999999.99m));
        }

        private void RulesForAssetAPI()
        {
            BusinessRules.AddRule(new Required(AcquireCostProperty));
            BusinessRules.AddRule(new MaxLength(AcquireTypeProperty, 60));
            // The trailing 1 is passed through as the rule's own argument; AcquireType is the
            // primary property and AcquireTypeID is also supplied to the rule.
            BusinessRules.AddRule(new AcquireTypeIsExistsRule(AcquireTypeProperty, AcquireTypeIDProperty, 1));
            // Pairs the vendor code with the vendor name; neither is saved by this class, only
            // VendorID is.
            BusinessRules.AddRule(new AcquireVendorIsExistsRule(VendorCodeProperty, VendorNameProperty, 1));
        }
        #endregion

        #region Constructor/CSLA Framework Code

        /// <summary>
        /// Initializes a new instance of the AssetAcquire class.
        /// </summary>
        private AssetAcquire() { }

        /// <summary>
        /// Initializes a new instance of the AssetAcquire class.
        /// </summary>
        /// <param name="rdr">The rdr.</param>
        internal AssetAcquire(NullableDataReader rdr)
        {
            // MarkOld marks the instance as an existing row rather than a new one.
            // CheckConcurrency uses this constructor to build a throwaway copy whose checksum
            // comes from the same Fetch mapping.
            MarkOld();
            Fetch(rdr);
        }

        protected override object GetIdValue()
        {
            // Returns the raw AssetID with no conversion, so two instances with the same ID count
            // as the same object.
            return ReadProperty<int>(AssetIDProperty);
        }

        /// <summary>
        /// Runs on the client without a database trip; creation only triggers the object rule
        /// check, and no values are loaded.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }
        #endregion

        #region Child/Data Access

        /// <summary>
        /// A server-side command that runs one stored procedure; it holds only its two constructor
        /// arguments and returns nothing to the caller.
        /// </summary>
        [Serializable]
        private class AssetAcquireCapitalizedCostUpdateCommand : CommandBase<AssetAcquireCapitalizedCostUpdateCommand>
        {
            private readonly int _repairID;
            private readonly bool _includeMarkup; 

            public AssetAcquireCapitalizedCostUpdateCommand(int repairID, bool includeMarkup)
            {
                _repairID = repairID;
                _includeMarkup = includeMarkup;
            }

            /// <summary>
            /// Runs inside a TransactionScope. ExecuteScalar's result is discarded, so only an
            /// exception from the procedure signals failure.
            /// </summary>
            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.AcquireCapitalizedCostUpdate"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", _repairID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IncludeMarkup", _includeMarkup));
                        cmd.ExecuteScalar();
                    }
                }
            }
        }

        /// <summary>
        /// Updates the database with the Custom Parameter Capitalized cost.
        /// </summary>
        /// <param name="repairID">Repair ID.</param>
        /// <param name="includeMarkup">True if includes Markuop, else False</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        public static void AssetAcquireCapitalizedCostUpdate(int repairID, bool includeMarkup = false)
        {
            try
            {
                DataPortal.Execute(new AssetAcquireCapitalizedCostUpdateCommand(repairID, includeMarkup));
            }
            catch (System.Exception ex)
            {
                throw new DataPortalException(ExceptionResources.AssetAcquireUpdate, ex, null);
            }
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Reached through Get. It reads at most one row, and no row at all raises AssetAcquireGet
        /// rather than returning an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetAcquireGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetAcquireGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shared by DataPortal_Fetch and the reader constructor. Both must map columns the same
        /// way, or CheckConcurrency would compare checksums built from different field sets.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(AcqusitionIDProperty, rdr.GetNullableInt32("AcquisitionID"));
            // AssetID, AssetOrganization and both costs are read with the non-nullable getters;
            // the other columns go through the nullable variants.
            LoadProperty(AssetOrganizationProperty, rdr.GetString("AssetOrganization"));
            LoadProperty(AcquireDateProperty, rdr.GetNullableDateTime("AcquireDate"));
            LoadProperty(InServiceDateProperty, rdr.GetNullableDateTime("InServiceDate"));
            LoadProperty(AcquireCostProperty, rdr.GetDecimal("AcquireCost"));
            LoadProperty(AcquireCapitalizedCostProperty, rdr.GetDecimal("AcquireCapitalizedCost"));
            LoadProperty(PurchaseOrderIDProperty, rdr.GetNullableInt32("PurchaseOrderID"));
            LoadProperty(PurchaseOrderNumberProperty, rdr.GetNullableString("PurchaseOrderNumber"));
            LoadProperty(PurchaseOrderDescProperty, rdr.GetNullableString("PurchaseOrderDesc"));
            LoadProperty(AcquireTitleProperty, rdr.GetNullableString("AcquireTitle"));
            LoadProperty(AcquireTypeIDProperty, rdr.GetNullableInt32("AcquireTypeID"));
            LoadProperty(AcquireTypeProperty, rdr.GetNullableString("AcquireType"));
            // The column is AcquireVendorID, while the property is VendorID.
            LoadProperty(VendorIDProperty, rdr.GetNullableInt32("AcquireVendorID"));
            LoadProperty(VendorNameProperty, rdr.GetNullableString("VendorName"));
            LoadProperty(VendorCodeProperty, rdr.GetNullableString("VendorCode"));
            LoadProperty(AcquisitionOrganizationProperty, rdr.GetNullableString("AcquisitionOrganization"));
            LoadProperty(AcquisitionStatusIDProperty, rdr.GetNullableInt32("AcquisitionStatusID"));
            LoadProperty(AcquisitionNumberProperty, rdr.GetNullableString("AcquisitionNumber"));
            LoadProperty(ReplacedAssetNumberProperty, rdr.GetNullableString("ReplacedAssetNumber"));
            // The checksum is computed from FieldManager after every field is loaded; a save takes
            // it from this same read, so CheckConcurrency compares like with like.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

        }

        /// <summary>
        /// Runs inside a TransactionScope. AssetID is sent as an input parameter and never read
        /// back, so it must be set before a new object is saved, or the follow-up fetch looks up
        /// the wrong row.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetAcquireInsert"))
                {
                    // The same parameter set is used for insert and update, so both stored
                    // procedures must accept every parameter SetValues adds.
                    SetValues(ctx, cmd);

                    // The affected-row count is handed to Function.CheckRowsAffected along with
                    // this object, for use in the error it raises.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false,
                        ExceptionResources.AssetAcquireNew, this);
                
                    // Taken from the stored row, as CheckConcurrency reads it, so the looked-up
                    // texts (acquire type) this object does not refresh cannot make it differ.
                    LoadProperty(Crc32Property, DataPortal.Fetch<AssetAcquire>(ReadProperty(AssetIDProperty)).Crc32);
                }
            }
        }

        /// <summary>
        /// Sends the raw field values through ReadProperty, so no property getters or authorization
        /// checks run. Purchase order texts, vendor name and code, acquisition number and
        /// organization, status and acquire type text are not sent, so edits to them are not saved.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));

            cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireDate", ReadProperty(AcquireDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_InServiceDate", ReadProperty(InServiceDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireCost", ReadProperty(AcquireCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireCapitalizedCost", ReadProperty(AcquireCapitalizedCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireVendorID", ReadProperty(VendorIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AcquisitionID", ReadProperty(AcqusitionIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderID", ReadProperty(PurchaseOrderIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireTitle", ReadProperty(AcquireTitleProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireTypeID", ReadProperty(AcquireTypeIDProperty)));
            // Passes the current user's identity name with each write, taken from the CSLA
            // ApplicationContext rather than from a property.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReplacedAssetNumber", ReadProperty(ReplacedAssetNumberProperty)));

        }

        /// <summary>
        /// The order matters: concurrency check first, then the write, then the AssetReplace sync,
        /// then the checksum refresh. Any exception before the refresh rolls back the
        /// TransactionScope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // CheckConcurrency opens its own connection manager for the read, and a mismatch
                // throws before the update command is created.
                CheckConcurrency(ReadProperty(AssetIDProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetAcquireUpdate"))
                {
                    SetValues(ctx, cmd);

                    // The affected-row count is passed with 2 and the object to
                    // Function.CheckRowsAffected.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), 2,
                        ExceptionResources.AssetAcquireUpdate, this);
                    // Runs after the row is written, so the expiry calculation sees the saved
                    // in-service date.
                    UpdateAssetReplace();
                    // The checksum is taken again after a successful save, from the stored row as
                    // CheckConcurrency reads it, so the next CheckConcurrency compares against
                    // the row this instance just wrote, looked-up texts (acquire type) included;
                    // without it, a second save of the same object would fail the concurrency
                    // check.
                    LoadProperty(Crc32Property, DataPortal.Fetch<AssetAcquire>(ReadProperty(AssetIDProperty)).Crc32);
                }
            }
        }

        /// <summary>
        /// Keeps the linked AssetReplace expiry date in step with this row's in-service date.
        /// Expiry is the in-service date plus UsefulLife months, or null when either value is
        /// missing. For example, a UsefulLife of 60 adds five years. AddMonths clamps the day, so
        /// the 31st plus one month into a 30-day month lands on the 30th.
        /// </summary>
        private void UpdateAssetReplace()
        {
            try
            {
                DateTime? dtExpireDate;
                var objAssetReplace = AssetReplace.Get(ReadProperty(AssetIDProperty));
                // On a Nullable, Equals(null) is true when no value is present, so this tests for
                // a null in-service date.
                if (ReadProperty(InServiceDateProperty).Equals(null) || !objAssetReplace.UsefulLife.HasValue)
                    dtExpireDate = null;
                else
                    dtExpireDate = Convert.ToDateTime(InServiceDate).AddMonths(Convert.ToInt32(objAssetReplace.UsefulLife));

                // Nullable equality treats two nulls as equal, so the AssetReplace is only saved
                // when the expiry date actually changes.
                if (!objAssetReplace.ExpireDate.Equals(dtExpireDate))
                {
                    objAssetReplace.ExpireDate = dtExpireDate;
                    // The reassignment keeps the instance that Save returns, following the CSLA
                    // save pattern.
                    objAssetReplace = objAssetReplace.Save();
                }
            }
            catch (System.Security.SecurityException ex)
            {
                // Exceptions are handed to ExceptionHandler and not rethrown here, so a failed
                // expiry sync does not by itself stop DataPortal_Update from refreshing the
                // checksum.
                new ExceptionHandler().HandleException(ex);
            }
            catch (DataPortalException ex)
            {
                new ExceptionHandler().HandleException(ex);
            }
            catch (System.Exception ex)
            {

                // Only general exceptions get the AssetReplaceUpdate message and the asset ID as
                // context; the two more specific types above are passed on as they are.
                new ExceptionHandler().HandleException(ex, ExceptionResources.AssetReplaceUpdate, ReadProperty(AssetIDProperty).ToString());
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Uses the instance's own AssetID, so the concurrency check inside compares this
            // object's checksum with the stored row.
            DataPortal_Delete(ReadProperty(AssetIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                CheckConcurrency(criteria);
                // Any other row that refers to this AssetID blocks the delete with
                // DatabaseForeignKeyError, before the delete command is built.
                if (ForeignKeyInfoList.GetForeignKeyCount("AssetID", criteria) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetAcquireDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria));

                    // The affected-row count is passed with true and the object to
                    // Function.CheckRowsAffected.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                        ExceptionResources.AssetAcquireDelete, this);
                }
            }
        }

        /// <summary>
        /// Implements optimistic concurrency by re-reading the row and rebuilding its checksum
        /// through the reader constructor. For example, if two users load the same asset and one
        /// saves, that save changes the stored checksum. The second user's older Crc32 then no
        /// longer matches, and that user's save or delete is refused.
        /// </summary>
        private void CheckConcurrency(int assetID)
        {
            AssetAcquire obj = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetAcquireGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                            obj = new AssetAcquire(rdr);
                    }
                }
            }
            // A missing row raises EntityNotExist rather than a concurrency error, so a deleted
            // asset is reported differently from a changed one.
            if (Object.Equals(obj, null))
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "AssetAcquire"), this);

            // Equals(false) on the comparison result means the checksums differ. Only the loaded
            // checksum is compared, never the edited values, so local changes alone do not trigger
            // this.
            if (ReadProperty(Crc32Property).Equals(obj.Crc32).Equals(false))
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "AssetAcquire"), this);
        }

        #endregion           
    }
}
