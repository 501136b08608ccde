using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Core;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;

namespace FASTER.Business.Part {
    /// <summary>
    ///     Part Business Object. Serializable
    /// </summary>
    [Serializable()]
    public class Part : BusinessBase<Part> {
        /// <summary>
        ///     Part ID property definition
        /// </summary>
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(p => p.PartID,
            "Part ID");

        /// <summary>
        ///     Gets the Part ID
        /// </summary>
        public int PartID {
            get { return GetProperty(PartIDProperty); }
        }

        /// <summary>
        ///     Part Number property definition
        /// </summary>
        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(p => p.PartNumber,
            "Part Number");

        /// <summary>
        ///     Part Number Description
        /// </summary>
        public string PartNumber {
            get { return GetProperty(PartNumberProperty); }
            set { SetProperty(PartNumberProperty, value); }
        }

        /// <summary>
        ///     Storeroom property definition
        /// </summary>
        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(p => p.Storeroom,
            "Storeroom");

        /// <summary>
        ///     Storeroom Description
        /// </summary>
        public string Storeroom {
            get { return GetProperty(StoreroomProperty); }
            set { SetProperty(StoreroomProperty, value); }
        }

        /// <summary>
        ///     Storeroom Description Property Definition
        /// </summary>
        private static readonly PropertyInfo<string> StoreroomDescProperty =
            RegisterProperty<string>(p => p.StoreroomDesc,
                "Storeroom Description");

        /// <summary>
        ///     Gets the Storeroom Description from the database
        /// </summary>
        public string StoreroomDesc {
            get { return GetProperty(StoreroomDescProperty); }
            set { SetProperty(StoreroomDescProperty, value); }
        }

        /// <summary>
        ///     Part Status Property Definition
        /// </summary>
        private static readonly PropertyInfo<string> PartStatusProperty = RegisterProperty<string>(p => p.PartStatus,
            "Part Status");

        /// <summary>
        ///     Gets the Part Status Code
        /// </summary>
        public string PartStatus {
            get { return GetProperty(PartStatusProperty); }
            set { SetProperty(PartStatusProperty, value); }
        }

        /// <summary>
        ///     Part Status Description property definition
        /// </summary>
        private static readonly PropertyInfo<string> PartStatusDescProperty =
            RegisterProperty<string>(
                p => p.PartStatusDesc, "Part Status Description");

        /// <summary>
        ///     Gets the Part Status Desc from the database
        /// </summary>
        public string PartStatusDesc {
            get { return GetProperty(PartStatusDescProperty); }
            set { SetProperty(PartStatusDescProperty, value); }
        }

        /// <summary>
        ///     Part Name Property Definition
        /// </summary>
        private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(p => p.PartName,
            "Part Name");

        /// <summary>
        ///     Gets the Part Name
        /// </summary>
        public string PartName {
            get { return GetProperty(PartNameProperty); }
            set { SetProperty(PartNameProperty, value); }
        }

        /// <summary>
        ///     Part Type ID property definition
        /// </summary>
        private static readonly PropertyInfo<int> PartTypeIDProperty = RegisterProperty<int>(p => p.PartTypeID,
            "Part Type ID");

        /// <summary>
        ///     Gets the Part TypeID
        /// </summary>
        public int PartTypeID {
            get { return GetProperty(PartTypeIDProperty); }
            set { SetProperty(PartTypeIDProperty, value); }
        }

        /// <summary>
        ///     Part Type Description proeprty definition
        /// </summary>
        private static readonly PropertyInfo<string> PartTypeDescProperty = RegisterProperty<string>(p => p.PartTypeDesc,
            "Part Type Description");

        /// <summary>
        ///     Gets the Part Type Description
        /// </summary>
        public string PartTypeDesc {
            get { return GetProperty(PartTypeDescProperty); }
            set { SetProperty(PartTypeDescProperty, value); }
        }

        /// <summary>
        ///     Gets the Part StockTypeID
        /// </summary>
        private static readonly PropertyInfo<int> PartStockTypeIDProperty = RegisterProperty<int>(
            p => p.PartStockTypeID,
            "Part Stock Type ID");

        public int PartStockTypeID {
            get { return GetProperty(PartStockTypeIDProperty); }
            set { SetProperty(PartStockTypeIDProperty, value); }
        }

        /// <summary>
        ///     Unit Of Order Property Definition
        /// </summary>
        private static readonly PropertyInfo<int> UnitOfOrderProperty = RegisterProperty<int>(
            p => p.UnitOfOrder,
            "Unit Of Order");

        /// <summary>
        ///     Gets Unit of Order
        /// </summary>
        public int UnitOfOrder {
            get { return GetProperty(UnitOfOrderProperty); }
            set { SetProperty(UnitOfOrderProperty, value); }
        }

        /// <summary>
        ///     Unit Of Issue property definition
        /// </summary>
        private static readonly PropertyInfo<int> UnitOfIssueProperty = RegisterProperty<int>(
            p => p.UnitOfIssue,
            "Unit Of Issue");

        /// <summary>
        ///     Gets Unit of Issue
        /// </summary>
        public int UnitOfIssue {
            get { return GetProperty(UnitOfIssueProperty); }
            set { SetProperty(UnitOfIssueProperty, value); }
        }

        /// <summary>
        ///     Unit Multiplier Property Definition
        /// </summary>
        private static readonly PropertyInfo<int> UnitMultiplierProperty = RegisterProperty<int>(
            p => p.UnitMultiplier,
            "Unit Multiplier");

        public int UnitMultiplier {
            get { return GetProperty(UnitMultiplierProperty); }
            set { SetProperty(UnitMultiplierProperty, value); }
        }

        /// <summary>
        ///     Part Stock Type Description Property Definition
        /// </summary>
        private static readonly PropertyInfo<string> PartStockTypeDescProperty = RegisterProperty<string>(p =>
                p.PartStockTypeDesc,
            "Part Stock Type Description");

        /// <summary>
        ///     Gets the Part Stock Type Description
        /// </summary>
        public string PartStockTypeDesc {
            get { return GetProperty(PartStockTypeDescProperty); }
            set { SetProperty(PartStockTypeDescProperty, value); }
        }

        /// <summary>
        ///     Part Category Property Definition
        /// </summary>
        private static readonly PropertyInfo<string> PartCategoryProperty = RegisterProperty<string>(
            p => p.PartCategory,
            "Part Category");

        /// <summary>
        ///     Gets the Part Category
        /// </summary>
        public string PartCategory {
            get { return GetProperty(PartCategoryProperty); }
            set { SetProperty(PartCategoryProperty, value); }
        }

        /// <summary>
        ///     Part Category Description Property definition
        /// </summary>
        private static readonly PropertyInfo<string> PartCategoryDescProperty =
            RegisterProperty<string>(p => p.PartCategoryDesc, "Part Category Description");

        /// <summary>
        ///     Gets the Part Category Description
        /// </summary>
        public string PartCategoryDesc {
            get { return GetProperty(PartCategoryDescProperty); }
            set { SetProperty(PartCategoryDescProperty, value); }
        }

        /// <summary>
        ///     Vendor ID property definition
        /// </summary>
        private static readonly PropertyInfo<int?> VendorIDProperty = RegisterProperty<int?>(
            p => p.VendorID,
            "Vendor ID");

        /// <summary>
        ///     Gets the Vendor ID. This is an Nullable Field
        /// </summary>
        public int? VendorID {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }

        /// <summary>
        ///     Account ID property definition
        /// </summary>
        private static readonly PropertyInfo<int?> AccountIDProperty = RegisterProperty<int?>(
            p => p.AccountID);

        /// <summary>
        ///     Gets the Account ID. This is an Nullable field
        /// </summary>
        public int? AccountID {
            get { return GetProperty(AccountIDProperty); }
            set { SetProperty(AccountIDProperty, value); }
        }

        /// <summary>
        ///     PartVarianceID property definition
        /// </summary>
        private static readonly PropertyInfo<int?> PartVarianceIDProperty = RegisterProperty<int?>(
            p => p.PartVarianceID);

        /// <summary>
        ///     Gets the Part Variance ID, This is an Nullable Field
        /// </summary>
        public int? PartVarianceID {
            get { return GetProperty(PartVarianceIDProperty); }
            set { SetProperty(PartVarianceIDProperty, value); }
        }

        /// <summary>
        ///     CycleNumber property definition
        /// </summary>
        private static readonly PropertyInfo<int> CycleNumberProperty = RegisterProperty<int>(
            p => p.CycleNumber);

        /// <summary>
        ///     Gets the CycleNumber
        /// </summary>
        public int CycleNumber {
            get { return GetProperty(CycleNumberProperty); }
            set { SetProperty(CycleNumberProperty, value); }
        }

        /// <summary>
        ///     IsCycleDone property definition
        /// </summary>
        private static readonly PropertyInfo<bool> IsCycleDoneProperty = RegisterProperty<bool>(
            p => p.IsCycleDone);

        /// <summary>
        ///     Gets the IsCycleDone
        /// </summary>
        public bool IsCycleDone {
            get { return GetProperty(IsCycleDoneProperty); }
            set { SetProperty(IsCycleDoneProperty, value); }
        }

        /// <summary>
        ///     Vendor Code property definition
        /// </summary>
        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(
            p => p.VendorCode, "Vendor Code");

        /// <summary>
        ///     Gets the Vendor Code
        /// </summary>
        public string VendorCode {
            get { return GetProperty(VendorCodeProperty); }
            set { SetProperty(VendorCodeProperty, value); }
        }

        /// <summary>
        ///     Vendor Name property definition
        /// </summary>
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(
            p => p.VendorName,
            "Vendor Name");

        /// <summary>
        ///     Gets the Vendor Name
        /// </summary>
        public string VendorName {
            get { return GetProperty(VendorNameProperty); }
            set { SetProperty(VendorNameProperty, value); }
        }

        /// <summary>
        ///     Repair Type property definition
        /// </summary>
        private static readonly PropertyInfo<string> RepairTypeProperty = RegisterProperty<string>(
            p => p.RepairType, "Repair Type");

        /// <summary>
        ///     Gets the Repair Type
        /// </summary>
        public string RepairType {
            get { return GetProperty(RepairTypeProperty); }
            set { SetProperty(RepairTypeProperty, value); }
        }

        /// <summary>
        ///     Part Description property definition
        /// </summary>
        private static readonly PropertyInfo<string> PartDescProperty = RegisterProperty<string>(
            p => p.PartDesc,
            "Part Description");

        /// <summary>
        ///     Gets the Part Description
        /// </summary>
        public string PartDesc {
            get { return GetProperty(PartDescProperty); }
            set { SetProperty(PartDescProperty, value); }
        }

        /// <summary>
        ///     Bin Location property definition
        /// </summary>
        private static readonly PropertyInfo<string> BinLocationProperty = RegisterProperty<string>(
            p => p.BinLocation,
            "Bin Location");

        /// <summary>
        ///     Gets the Bin Location
        /// </summary>
        public string BinLocation {
            get { return GetProperty(BinLocationProperty); }
            set { SetProperty(BinLocationProperty, value); }
        }

        /// <summary>
        ///     Alternate location property definition
        /// </summary>
        private static readonly PropertyInfo<string> AlternateLocationProperty = RegisterProperty<string>(
            p => p.AlternateLocation, "Alternate Location");

        /// <summary>
        ///     Gets the Alternate Location
        /// </summary>
        public string AlternateLocation {
            get { return GetProperty(AlternateLocationProperty); }
            set { SetProperty(AlternateLocationProperty, value); }
        }

        /// <summary>
        ///     Markup property definition
        /// </summary>
        private static readonly PropertyInfo<decimal> MarkupProperty = RegisterProperty<decimal>(p => p.Markup,
            "Mark up");

        /// <summary>
        ///     Gets the markup
        /// </summary>
        public decimal Markup {
            get { return GetProperty(MarkupProperty); }
            set { SetProperty(MarkupProperty, value); }
        }

        /// <summary>
        ///     Crc32 property definition
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(
            p => p.Crc32);

        /// <summary>
        ///     Gets the CRC 32
        /// </summary>
        public uint Crc32 {
            // There is only a getter. The checksum changes only through Fetch and Insert, and it
            // is excluded from undo.
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        ///     UsageList Property
        /// </summary>
        private static readonly PropertyInfo<PartUsageList> UsageListProperty = RegisterProperty<PartUsageList>(
            p => p.UsageList, "Usage List");

        /// <summary>
        ///     Gets the Usage List
        /// </summary>
        public PartUsageList UsageList {
            get { return GetProperty(UsageListProperty); }
        }

        /// <summary>
        ///     <see cref="BusinessBase.AddBusinessRules" />
        /// </summary>
        protected override void AddBusinessRules() {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Required(PartNumberProperty));
            BusinessRules.AddRule(new Required(StoreroomProperty));
            BusinessRules.AddRule(new Required(PartNameProperty));
            BusinessRules.AddRule(new Required(PartStatusProperty));
            // A stock type ID below 1 breaks this rule, so a new part whose default is 0 is
            // invalid until a stock type is chosen.
            BusinessRules.AddRule(new MinValue<int>(PartStockTypeIDProperty, 1));
            // Length limits apply to name, description and both locations only. Part number and
            // storeroom are required but have no length rule here.
            BusinessRules.AddRule(new MaxLength(PartNameProperty, 40));
            BusinessRules.AddRule(new MaxLength(PartDescProperty, 120));
            BusinessRules.AddRule(new MaxLength(BinLocationProperty, 20));
            BusinessRules.AddRule(new MaxLength(AlternateLocationProperty, 20));
        }

        /// <summary>
        ///     Default Constructor
        /// </summary>
        private Part() {
        }

        /// <summary>
        ///     For child usage only
        /// </summary>
        /// <param name="rdr">Nullable reader for use in object construction</param>
        internal Part(NullableDataReader rdr) {
            // A row that comes from the reader is already stored data, so the object is marked old
            // before loading. Save then takes the update or delete path rather than insert.
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        ///     <see cref="BusinessBase.GetIdValue" />
        /// </summary>
        /// <returns>PartID</returns>
        protected override object GetIdValue() {
            // The object's identity is its PartID, which stays 0 until the insert loads the
            // generated ID.
            return ReadProperty(PartIDProperty);
        }

        /// <summary>
        ///     Check if user has enough privileges to retrieve object
        /// </summary>
        /// <returns>True if user has privileges</returns>
        public static bool CanGetObject() {
            return true;
        }

        /// <summary>
        ///     Check if user has enough privileges to add object
        /// </summary>
        /// <returns>True if user has privileges</returns>
        public static bool CanAddObject() {
            return true;
        }

        /// <summary>
        ///     Check if user has enough privileges to edit object
        /// </summary>
        /// <returns>True if user has privileges</returns>
        public static bool CanEditObject() {
            return true;
        }

        /// <summary>
        ///     Retrieve new Part from data store
        /// </summary>
        /// <returns>New Part with default values from data store</returns>
        public static Part NewPart() {
            if (!CanAddObject()) {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Part"));
            }
            return DataPortal.Create<Part>();
        }

        /// <summary>
        ///     Retrieve Part with specified PartID
        /// </summary>
        /// <param name="partID">PartID of the Part to retrieve</param>
        /// <returns>Part with the specified PartID</returns>
        public static Part Get(int partID) {
            if (!CanGetObject()) {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Part"));
            }
            return DataPortal.Fetch<Part>(partID);
        }

        /// <summary>
        ///     Insert/update/delete a Part and the underlying data store
        /// </summary>
        /// <returns>Part</returns>
        /// <exception cref="SecurityException">Thrown if user doens't have add privileges</exception>
        /// <exception cref="SecurityException">Thrown if user doens't have edit privileges</exception>
        public new Part Save() {
            if (!CanAddObject()) {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Part"));
            }
            if (!CanEditObject()) {
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Part"));
            }
            return base.Save();
        }

        /// <summary>
        ///     Override CSLA standard constructors to define default property values
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create() {
            // A new Part starts with an empty usage list, so the insert can call Update on it
            // without a null check.
            LoadProperty(UsageListProperty, PartUsageList.NewPartUsageList());
            // Rules are checked straight away so that a new object reports its required fields as
            // broken until they are filled in.
            CheckObjectRules();
        }

        /// <summary>
        ///     Override CSLA standard property to retrieve values from data store
        /// </summary>
        /// <param name="criteria">PartID of the Part to retrieve</param>
        /// <exception cref="DataPortalException">
        ///     Occurs when no parts match the part id, or the object tries to set data after it has been
        ///     destroyed
        /// </exception>
        private void DataPortal_Fetch(int criteria) {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartGet")) {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true))) {
                        if (rdr.Read()) {
                            Fetch(rdr);
                        } else {
                            throw new DataPortalException(
                                ExceptionResources.PartGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Fetch method to populate the object from the specified NullableDataReader
        /// </summary>
        /// <param name="rdr">NullableDataReader to fetch from</param>
        private void Fetch(NullableDataReader rdr) {
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(PartNumberProperty, rdr.GetString("PartNumber"));
            LoadProperty(StoreroomProperty, rdr.GetString("Storeroom"));
            LoadProperty(PartStatusProperty, rdr.GetString("PartStatus"));
            LoadProperty(PartNameProperty, rdr.GetString("PartName"));
            LoadProperty(PartTypeIDProperty, rdr.GetInt32("PartTypeID"));
            LoadProperty(PartStockTypeIDProperty, rdr.GetInt32("PartStockTypeID"));
            LoadProperty(UnitOfOrderProperty, rdr.GetInt32("UnitOfOrder"));
            LoadProperty(UnitOfIssueProperty, rdr.GetInt32("UnitOfIssue"));
            LoadProperty(UnitMultiplierProperty, rdr.GetInt32("UnitMultiplier"));
            LoadProperty(PartCategoryProperty, rdr.GetNullableString("PartCategory"));
            LoadProperty(VendorIDProperty, rdr.GetNullableInt32("VendorID"));
            LoadProperty(AccountIDProperty, rdr.GetNullableInt32("AccountID"));
            LoadProperty(CycleNumberProperty, rdr.GetInt32("CycleNumber"));
            LoadProperty(PartVarianceIDProperty, rdr.GetNullableInt32("PartVarianceID"));
            LoadProperty(RepairTypeProperty, rdr.GetNullableString("RepairType"));
            LoadProperty(PartDescProperty, rdr.GetNullableString("PartDesc"));
            LoadProperty(IsCycleDoneProperty, rdr.GetBoolean("IsCycleDone"));
            LoadProperty(BinLocationProperty, rdr.GetNullableString("BinLocation"));
            LoadProperty(AlternateLocationProperty, rdr.GetNullableString("AlternateLocation"));
            LoadProperty(MarkupProperty, rdr.GetDecimal("Markup"));
            // Crc32 is computed only after every other field is loaded, so the checksum covers the
            // values just read. Moving this line up would hash a half-filled object, and the
            // delete-time concurrency check would then always fail.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        /// <summary>
        ///     Override CSLA standard DataPortal_Insert method to insert data into data store
        /// </summary>
        /// <exception cref="SecurityException">If user doesn't have privileges to add</exception>
        /// <exception cref="DataPortalException">If server failed to insert the data into data store</exception>
        protected override void DataPortal_Insert() {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                // The duplicate check for this part number and storeroom runs before the insert
                // command is sent. A match throws EntityExist, and the insert procedure is never
                // called.
                CheckInsert(ReadProperty(PartNumberProperty), ReadProperty(StoreroomProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartInsert")) {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_PartID", System.Data.DbType.Int32));

                    int iNoOfRecordEffected = cmd.ExecuteNonQuery(true);
                    // The false flag is passed on to Function.CheckRowsAffected, and the delete
                    // path passes true instead. What each flag means is defined in that function.
                    Function.CheckRowsAffected(iNoOfRecordEffected, false, ExceptionResources.PartNew, this);
                    // The new PartID exists only in the output parameter after execution. It must
                    // be loaded before the usage list is saved, because the children are written
                    // against this ID.
                    this.LoadProperty(PartIDProperty, (int) cmd.Parameters["@p_PartID"].Value);
                    // Child usage rows are saved only after the parent row exists and its ID is
                    // known. Reordering this would store the children against the default ID of 0.
                    ReadProperty(UsageListProperty).Update(ReadProperty(PartIDProperty));
                    // The checksum is taken again after the insert, so a later delete of this same
                    // instance compares against the values that were just saved.
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        ///     Method to set the command parameters used in DataPortal_Insert
        /// </summary>
        /// <param name="ctx">ConnectionManager</param>
        /// <param name="cmd">DataCommand</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd) {
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartNumber", ReadProperty(PartNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", ReadProperty(StoreroomProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartStatus", ReadProperty(PartStatusProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartName", ReadProperty(PartNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartTypeID", ReadProperty(PartTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_UnitOfOrder", ReadProperty(UnitOfOrderProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_UnitOfIssue", ReadProperty(UnitOfIssueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_UnitMultiplier", ReadProperty(UnitMultiplierProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartStockTypeID", ReadProperty(PartStockTypeIDProperty)));
            // An empty category is sent as a null parameter rather than an empty string. A null
            // category also takes this branch, because null is not equal to string.Empty.
            if (ReadProperty(PartCategoryProperty) != string.Empty) cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategory", ReadProperty(PartCategoryProperty)));
            else cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategory", null));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty(VendorIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairType", ReadProperty(RepairTypeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartDesc", ReadProperty(PartDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_BinLocation", ReadProperty(BinLocationProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AlternateLocation", ReadProperty(AlternateLocationProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Markup", ReadProperty(MarkupProperty)));
            // Every write sends the current user's identity name as @p_ContextInfo. Insert, delete
            // and reassign all do this.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
            // @p_MarkupBy is always sent as 1, whatever the object's state.
            cmd.Parameters.Add(ctx.CreateParameter("@p_MarkupBy", (int)PartMarkupBy.Storeroom));
        }

        /// <summary>
        ///     Override CSLA standard DataPortal_DeleteSelf method to delete this object from the data store
        /// </summary>
        /// <exception cref="DataPortalException">If server failed to delete the data from the data store</exception>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf() {
            Logger.Info("Part DataPortal_DeleteSelf");
            // Delete of self uses this object's PartID, so the same concurrency check runs against
            // this instance's checksum.
            DataPortal_Delete(ReadProperty(PartIDProperty));
        }

        /// <summary>
        ///     Override CSLA standard DataPortal_Delete method to delete data from the data store
        /// </summary>
        /// <param name="criteria">PartID of the Part to be deleted</param>
        /// <exception cref="SecurityException">If user doesn't have privileges to delete</exception>
        /// <exception cref="DataPortalException">If server failed to delete the data from the data store</exception>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria) {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                // The concurrency check runs before the delete command is built. The whole method
                // is marked transactional, so a failure here leaves the row untouched.
                CheckConcurrency(criteria);
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartDelete")) {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PartDelete, this);
                }
            }
        }

        /// <summary>
        ///     Call before insert
        /// </summary>
        private void CheckInsert(string partNumber, string storeroom) {
            var exist = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartNumberIsExists")) {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartNumber", partNumber));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", storeroom));
                    // Any non-null scalar, whatever its value, counts as a match. Only a null
                    // result, meaning no row came back, lets the insert go ahead.
                    exist = Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            if (exist) {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        ///     Call before delete
        /// </summary>
        private void CheckConcurrency(int partID) {
            Part current = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartGet")) {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", partID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true))) {
                        if (rdr.Read()) {
                            // The comparison copy is built through the child constructor, so its
                            // Crc32 is computed by the same Fetch code as this object's. Both
                            // checksums must come from the same set of loaded fields to be
                            // comparable.
                            current = new Part(rdr);
                        }
                    }
                }
            }

            // A missing row is reported as "not exist" before the checksum is compared, which
            // keeps current from being dereferenced when it is null.
            if (Equals(current, null)) {
                throw new DataPortalException(
                    string.Format(StringResources.EntityNotExist, "Part"), this);
            }

            // A delete goes ahead only when the checksum taken at load time matches one freshly
            // computed from the stored row. Any change to the row since this object was fetched
            // throws a concurrency exception, so an edit made by someone else is never deleted
            // unseen.
            if (!ReadProperty(Crc32Property).Equals(current.Crc32)) {
                throw new DataPortalException(
                    string.Format(StringResources.ConcurrencyException, "Part"), this);
            }
        }

        /// <summary>
        ///     static method to check a duplicate record exists
        /// </summary>
        /// <param name="partNumber"></param>
        /// <param name="storeroom"></param>
        /// <returns></returns>
        public static object CheckExists(string partNumber, string storeroom) {
            // The raw scalar is returned as it is. It is null when no match is found, and callers
            // test it against null the same way CheckInsert does.
            return DataPortal.Execute(new CheckExistsCommand(partNumber, storeroom)).CheckExists;
        }

        /// <summary>
        ///     Check exists command object
        /// </summary>
        [Serializable()]
        private class CheckExistsCommand : CommandBase<CheckExistsCommand> {
            private readonly string _PartNumber;
            private readonly string _Storeroom;
            /// <summary>
            /// The result stays null until Execute runs. It holds whatever scalar the procedure
            /// returns.
            /// </summary>
            private object _CheckExists;

            public object CheckExists {
                get { return _CheckExists; }
            }

            public CheckExistsCommand(string partNumber, string storeroom) {
                _PartNumber = partNumber;
                _Storeroom = storeroom;
                _CheckExists = null;
            }

            protected override void DataPortal_Execute() {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartNumberIsExists")) {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartNumber", _PartNumber));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", _Storeroom));
                        _CheckExists = cmd.ExecuteScalar();
                    }
                }
            }
        }

        /// <summary>
        ///  Sets the Part Category selected from available part categories
        /// </summary>
        /// <param name="index"></param>
        /// <param name="text"></param>
        public void SetPartCategory(int index, string text) {
            // Index 0 is the first list entry and clears the category to null. Any other index
            // stores the given text.
            if (index == 0) {
                PartCategory = null;
            } else {
                PartCategory = text;
            }
        }

        /// <summary>
        /// Sets the Part Vendor selected from available part vendors
        /// </summary>
        /// <param name="index"></param>
        /// <param name="id"></param>
        public void SetVendor(int index, int id) {
            // Index 0 clears the vendor. Any other index stores the given ID, even when that ID is
            // 0.
            if (index == 0) { VendorID = null; } else VendorID = id;
        }

        /// <summary>
        ///  Sets the Part Repair Type selected from available part repair type
        /// </summary>
        /// <param name="text"></param>
        public void SetRepairType(string text) {
            // An empty string is stored as null, so optional text fields never hold an empty
            // string. This applies to repair type, description and both locations.
            if (string.IsNullOrEmpty(text)) {
                RepairType = null;
            } else {
                RepairType = text;
            }
        }

        /// <summary>
        ///  Sets the Part Description
        /// </summary>
        /// <param name="text"></param>
        public void SetDefaultPartDesc(string text) {
            if (string.IsNullOrEmpty(text)) {
                PartDesc = null;
            } else {
                PartDesc = text;
            }
        }

        /// <summary>
        ///  Sets the Part Bin Location
        /// </summary>
        /// <param name="text"></param>
        public void SetBinLocation(string text) {
            if (string.IsNullOrEmpty(text)) {
                BinLocation = null;
            } else {
                BinLocation = text;
            }
        }

        /// <summary>
        ///  Sets the Part Alternate Location
        /// </summary>
        /// <param name="text"></param>
        public void SetAlternateLocation(string text) {
            if (string.IsNullOrEmpty(text)) {
                AlternateLocation = null;
            } else {
                AlternateLocation = text;
            }
        }

        /// <summary>
        ///     static method to reassign part number or storeroom of  part
        /// </summary>
        /// <param name="partID"></param>
        /// <param name="newPartNumber"></param>
        /// <param name="newStoreroom"></param>
        /// <returns></returns>
        public static void ReassignPartNumberStoreroom(int partID, string newPartNumber, string newStoreroom) {
            DataPortal.Execute(new PartNumberStoreroomReassignCommand(partID, newPartNumber, newStoreroom));
        }

        /// <summary>
        ///     Update Command object
        /// </summary>
        [Serializable()]
        private class PartNumberStoreroomReassignCommand : CommandBase<PartNumberStoreroomReassignCommand> {
            private readonly int _partID;
            private readonly string _newPartNumber;
            private readonly string _newStoreroom;

            /// <summary>
            /// Arguments are stored as given, with no check for empty or duplicate values. The
            /// stored procedure decides whether the move is allowed.
            /// </summary>
            public PartNumberStoreroomReassignCommand(int partID, string newPartNumber, string newStoreroom) {
                _partID = partID;
                _newStoreroom = newStoreroom;
                _newPartNumber = newPartNumber;
            }

            protected override void DataPortal_Execute() {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                        "Inventory.PartNumberStoreroomUpdate")) {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", _partID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_NewPartNumber", _newPartNumber));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_NewStoreroom", _newStoreroom));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                        // The rows-affected count is not checked here, so a PartID that matches no
                        // row ends without an error.
                        cmd.ExecuteNonQuery(true);
                    }
                }
            }
        }

        /// <summary>
        ///     Update Command object after calling  "WebService.PartObsoleteSet" by webservice
        /// </summary>
        [Serializable()]
        private class PartObsoleteSetCommand : CommandBase<PartObsoleteSetCommand> {
            private readonly string _partNumber;
            private readonly string _storeroom;

            public PartObsoleteSetCommand(string partNumber, string storeroom) {
                _storeroom = storeroom;
                _partNumber = partNumber;
            }

            protected override void DataPortal_Execute() {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                    // The command here is not wrapped in a using block, unlike the other commands
                    // in this file. Only the connection manager is disposed when the block exits.
                    var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "WebService.PartObsoleteSet");
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartNumber", _partNumber));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", _storeroom));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true))) {
                        // Any row returned by the procedure is treated as a failure and throws
                        // with the PartDelete message. Only an empty result counts as success.
                        if (rdr.Read()) {
                            throw new DataPortalException(ExceptionResources.PartDelete,
                                this);
                        }
                    }
                }
            }
        }

        /// <summary>
        ///  Method to call "WebService.PartObsoleteSet" using static function
        /// </summary>
        /// <param name="partNumber"></param>
        /// <param name="storeRoom"></param>
        public static void PartObsoleteSet(string partNumber, string storeRoom) {
            // The part is identified by number and storeroom rather than by PartID.
            DataPortal.Execute(new PartObsoleteSetCommand(partNumber, storeRoom));
        }
    }
}
