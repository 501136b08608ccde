/*
 * Loads, validates and saves one inventory part's identification record through the CSLA data
 * portal, using stored procedures run through the application's connection manager. The static Get
 * overloads pick a criteria type, and the matching DataPortal_Fetch maps the first result row
 * through Fetch and the second result set into the usage list. Fetch also records the original
 * part number, the original storeroom and a checksum. DataPortal_Update relies on those three
 * values: it rereads the stored row to compare checksums, and it checks for a duplicate number and
 * storeroom only when they changed. It then writes the row, refreshes that baseline, and saves the
 * usage list inside one transaction scope. A nested command updates the cycle number for a set of
 * parts in one call.
 */
using Csla;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Text;
using System.Transactions;
using FASTER.Application.Common;

namespace FASTER.Business.Part
{
    /// <summary>
    /// Editable root-style business object. It is serializable so the data portal can move it
    /// between client and server, and it is also updatable as a child through Child_Update. New
    /// instances come only from the data portal or from the internal data-reader constructor.
    /// </summary>
    [Serializable]
    public class PartIdentification : BusinessBase<PartIdentification>
    {
        #region Property Definitions

        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty(new PropertyInfo<int>("PartID", "Part ID"));
        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty(new PropertyInfo<string>("PartNumber", "Part Number"));
        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty(new PropertyInfo<string>("Storeroom", "Storeroom"));
        private static readonly PropertyInfo<string> StoreroomDescProperty = RegisterProperty(new PropertyInfo<string>("StoreroomDesc", "Storeroom Description"));
        /// <summary>
        /// The three "Ex" description fields are display values. Only StoreroomDescEx is filled by
        /// Fetch, and none of them is sent by SetParameters, so changes to them are never
        /// persisted.
        /// </summary>
        private static readonly PropertyInfo<string> StoreroomDescExProperty = RegisterProperty(new PropertyInfo<string>("StoreroomDescEx", "Storeroom Description Extended"));
        private static readonly PropertyInfo<string> PartStatusProperty = RegisterProperty(new PropertyInfo<string>("PartStatus", "Part Status"));
        private static readonly PropertyInfo<string> PartStatusDescProperty = RegisterProperty(new PropertyInfo<string>("PartStatusDesc", "Part Status Description"));
        private static readonly PropertyInfo<string> PartStatusDescExProperty = RegisterProperty(new PropertyInfo<string>("PartStatusDescEx", "Part Status Description Extended"));
        private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty(new PropertyInfo<string>("PartName", "Part Name"));
        private static readonly PropertyInfo<int> PartTypeIDProperty = RegisterProperty(new PropertyInfo<int>("PartTypeID", "Part Type ID"));
        private static readonly PropertyInfo<string> PartTypeDescProperty = RegisterProperty(new PropertyInfo<string>("PartTypeDesc", "Part Type Description"));
        private static readonly PropertyInfo<int> PartStockTypeIDProperty = RegisterProperty(new PropertyInfo<int>("PartStockTypeID", "Part Stock Type ID"));
        private static readonly PropertyInfo<string> PartStockTypeDescProperty = RegisterProperty(new PropertyInfo<string>("PartStockTypeDesc", "Part Stock Type Description"));
        private static readonly PropertyInfo<string> PartCategoryProperty = RegisterProperty(new PropertyInfo<string>("PartCategory", "Part Category"));
        private static readonly PropertyInfo<string> PartCategoryDescProperty = RegisterProperty(new PropertyInfo<string>("PartCategoryDesc", "Part Category Description"));
        private static readonly PropertyInfo<string> PartCategoryDescExProperty = RegisterProperty(new PropertyInfo<string>("PartCategoryDescEx", "Part Category Description Extended"));
        private static readonly PropertyInfo<int> CycleNumberProperty = RegisterProperty(new PropertyInfo<int>("CycleNumber", "Cycle Number"));
        private static readonly PropertyInfo<int?> VendorIDProperty = RegisterProperty(new PropertyInfo<int?>("VendorID", "Vendor ID"));
        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty(new PropertyInfo<string>("VendorCode", "Vendor Code"));
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty(new PropertyInfo<string>("VendorName", "Vendor Name"));
        private static readonly PropertyInfo<string> RepairTypeProperty = RegisterProperty(new PropertyInfo<string>("RepairType", "Repair Type"));
        private static readonly PropertyInfo<string> PartDescProperty = RegisterProperty(new PropertyInfo<string>("PartDesc", "Part Description"));
        private static readonly PropertyInfo<string> BinLocationProperty = RegisterProperty(new PropertyInfo<string>("BinLocation", "Bin Location"));
        private static readonly PropertyInfo<string> AlternateLocationProperty = RegisterProperty(new PropertyInfo<string>("AlternateLocation", "Alternate Location"));
        private static readonly PropertyInfo<int?> PartVarianceIDProperty = RegisterProperty(new PropertyInfo<int?>("PartVarianceID", "Part Variance ID"));
        /// <summary>
        /// Snapshot of the key values as last read or saved. CheckUpdate compares against this
        /// snapshot so it can skip the duplicate lookup when neither value changed.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalPartNumberProperty = RegisterProperty(new PropertyInfo<string>("OriginalPartNumber", "Original Part Number"));
        private static readonly PropertyInfo<string> OriginalStoreroomProperty = RegisterProperty(new PropertyInfo<string>("OriginalStoreroom", "Original Storeroom"));
        private static readonly PropertyInfo<bool> IsCycleDoneProperty = RegisterProperty(new PropertyInfo<bool>("IsCycleDone", "Is Cycle Done"));
        /// <summary>
        /// The checksum is loaded only through LoadProperty, in Fetch and after an update, and is
        /// never sent to the database; it serves only as a concurrency token compared in
        /// CheckConcurrency.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty(new PropertyInfo<uint>("Crc32", "Checksum"));
        public static readonly PropertyInfo<string> FileNameProperty = RegisterProperty<string>(c => c.FileName);
        public static readonly PropertyInfo<byte[]> PartThumbnailProperty = RegisterProperty<byte[]>(c => c.PartThumbnail);
        public static readonly PropertyInfo<string> PartFileExtensionProperty = RegisterProperty<string>(c => c.PartFileExtension);
        private static readonly PropertyInfo<int> UnitOfIssueIDProperty = RegisterProperty(new PropertyInfo<int>("UnitOfIssueID", "Unit Of Issue ID"));
        private static readonly PropertyInfo<string> UnitOfIssueDescProperty = RegisterProperty(new PropertyInfo<string>("UnitOfIssueDesc", "Unit Of Issue Description"));
        /// <summary>
        /// Child collection saved after the part row in DataPortal_Update, using this part's ID.
        /// </summary>
        private static readonly PropertyInfo<PartUsageList> PartUsageListProperty = RegisterProperty(new PropertyInfo<PartUsageList>("PartUsageList", "Part Usage List"));

        #endregion

        #region Business Properties / Methods

        /**
         * Primary key is PartID only
         */

        /// <summary>
        /// Part ID
        /// </summary>
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }

        /// <summary>
        /// Part number
        /// </summary>
        public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
            set { SetProperty(PartNumberProperty, value); }
        }
        
        /// <summary>
        /// Storeroom code
        /// </summary>

        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
            set { SetProperty(StoreroomProperty, value); }
        }

        /// <summary>
        /// Storeroom description
        /// </summary>
        public string StoreroomDesc
        {
            get { return GetProperty(StoreroomDescProperty); }
            set { SetProperty(StoreroomDescProperty, value); }
        }

        /// <summary>
        /// Extended storeroom description
        /// </summary>
        public string StoreroomDescEx
        {
            get { return GetProperty(StoreroomDescExProperty); }
            set { SetProperty(StoreroomDescExProperty, value); }
        }

        /// <summary>
        /// Part status
        /// </summary>
        public string PartStatus
        {
            get { return GetProperty(PartStatusProperty); }
            set { SetProperty(PartStatusProperty, value); }
        }

        /// <summary>
        /// Part status description
        /// </summary>
        public string PartStatusDesc
        {
            get { return GetProperty(PartStatusDescProperty); }
            set { SetProperty(PartStatusDescProperty, value); }
        }

        /// <summary>
        /// Part status extended description
        /// </summary>
        public string PartStatusDescEx
        {
            get { return GetProperty(PartStatusDescExProperty); }
            set { SetProperty(PartStatusDescExProperty, value); }
        }

        /// <summary>
        /// Part name
        /// </summary>
        public string PartName
        {
            get { return GetProperty(PartNameProperty); }
            set { SetProperty(PartNameProperty, value); }
        }

        /// <summary>
        /// Part type ID
        /// </summary>
        public int PartTypeID
        {
            get { return GetProperty(PartTypeIDProperty); }
            set { SetProperty(PartTypeIDProperty, value); }
        }

        /// <summary>
        /// Part type description
        /// </summary>
        public string PartTypeDesc
        {
            get { return GetProperty(PartTypeDescProperty); }
            set { SetProperty(PartTypeDescProperty, value); }
        }

        /// <summary>
        /// Part Stock Type ID
        /// </summary>
        public int PartStockTypeID
        {
            get { return GetProperty(PartStockTypeIDProperty); }
            set { SetProperty(PartStockTypeIDProperty, value); }
        }

        /// <summary>
        /// Part stock type description
        /// </summary>
        public string PartStockTypeDesc
        {
            get { return GetProperty(PartStockTypeDescProperty); }
            set { SetProperty(PartStockTypeDescProperty, value); }
        }

        /// <summary>
        /// Part category
        /// </summary>
        public string PartCategory
        {
            get { return GetProperty(PartCategoryProperty); }
            set { SetProperty(PartCategoryProperty, value); }
        }

        /// <summary>
        /// Part category description
        /// </summary>
        public string PartCategoryDesc
        {
            get { return GetProperty(PartCategoryDescProperty); }
            set { SetProperty(PartCategoryDescProperty, value); }
        }

        /// <summary>
        /// Part category extended description
        /// </summary>
        public string PartCategoryDescEx
        {
            get { return GetProperty(PartCategoryDescExProperty); }
            set { SetProperty(PartCategoryDescExProperty, value); }
        }

        /// <summary>
        /// Cycle count number
        /// </summary>
        public int CycleNumber
        {
            get { return GetProperty(CycleNumberProperty); }
            set { SetProperty(CycleNumberProperty, value); }
        }

        /// <summary>
        /// Vendor ID
        /// </summary>
        public int? VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }

        /// <summary>
        /// Vendor code
        /// </summary>
        public string VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
            set { SetProperty(VendorCodeProperty, value); }
        }

        /// <summary>
        /// Vendor name
        /// </summary>
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
            set { SetProperty(VendorNameProperty, value); }
        }

        /// <summary>
        /// Repair type
        /// </summary>
        public string RepairType
        {
            get { return GetProperty(RepairTypeProperty); }
            set { SetProperty(RepairTypeProperty, value); }
        }

        /// <summary>
        /// Default part description
        /// </summary>
        public string PartDesc
        {
            get { return GetProperty(PartDescProperty); }
            set { SetProperty(PartDescProperty, value); }
        }

        /// <summary>
        /// Bin location
        /// </summary>
        public string BinLocation
        {
            get { return GetProperty(BinLocationProperty); }
            set { SetProperty(BinLocationProperty, value); }
        }

        /// <summary>
        /// Alternate location
        /// </summary>
        public string AlternateLocation
        {
            get { return GetProperty(AlternateLocationProperty); }
            set { SetProperty(AlternateLocationProperty, value); }
        }

        /// <summary>
        /// Part Variance ID
        /// </summary>
        public int? PartVarianceID
        {
            get { return GetProperty(PartVarianceIDProperty); }
            set { SetProperty(PartVarianceIDProperty, value); }
        }

        /// <summary>
        /// Original part number
        /// </summary>
        public string OriginalPartNumber
        {
            // Read-only to callers; it changes only through LoadProperty, in Fetch and after a
            // successful update.
            get { return GetProperty(OriginalPartNumberProperty); }
        }

        /// <summary>
        /// Original storeroom
        /// </summary>
        public string OriginalStoreroom
        {
            // Read-only to callers; it is refreshed together with OriginalPartNumber so the pair
            // always describes the same saved state.
            get { return GetProperty(OriginalStoreroomProperty); }
        }

        /// <summary>
        /// Is cycle done
        /// </summary>
        public bool IsCycleDone
        {
            get { return GetProperty(IsCycleDoneProperty); }
            set { SetProperty(IsCycleDoneProperty, value); }
        }

        /// <summary>
        /// Checksum for concurrency checking
        /// </summary>
        public uint Crc32
        {
            // Exposed read-only, so callers cannot reset the token to bypass the concurrency check
            // on save.
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Image file name
        /// </summary>
        public string FileName
        {
            get { return GetProperty(FileNameProperty); }
            set { SetProperty(FileNameProperty, value); }
        }

        /// <summary>
        /// Thumbnail as binary
        /// </summary>
        public Byte[] PartThumbnail
        {
            get { return GetProperty(PartThumbnailProperty); }
            set { SetProperty(PartThumbnailProperty, value); }
        }

        /// <summary>
        /// Image file extension
        /// </summary>
        public string PartFileExtension
        {
            get { return GetProperty(PartFileExtensionProperty); }
            set { SetProperty(PartFileExtensionProperty, value); }
        }

        /// <summary>
        /// Unit of issue ID
        /// </summary>
        public int UnitOfIssueID
        {
            get { return GetProperty(UnitOfIssueIDProperty); }
            set { SetProperty(UnitOfIssueIDProperty, value); }
        }

        /// <summary>
        /// Unit of issue description
        /// </summary>
        public string UnitOfIssueDesc
        {
            get { return GetProperty(UnitOfIssueDescProperty); }
            set { SetProperty(UnitOfIssueDescProperty, value); }
        }
        
        /// <summary>
        /// Part usage list
        /// </summary>
        public PartUsageList UsageList
        {
            // No setter: the list is created in DataPortal_Create or loaded by a fetch that found
            // a row. When a fetch finds no row, the list is left unloaded.
            get { return GetProperty(PartUsageListProperty); }
        }

        /// <summary>
        /// These rules run on property changes through SetProperty and on CheckObjectRules. An
        /// object breaking any of them is invalid, and CSLA refuses to save an invalid object.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            /**
             * Database constraint conditions
             */

            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(PartNumberProperty));
            // Required on strings fails for null or empty values, so clearing the storeroom (for
            // example, to "") makes the object invalid until a value is set.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(StoreroomProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(PartNameProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(PartTypeDescProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(PartStatusProperty));
            // Stock type IDs below 1 are rejected. A new object whose stock type was never set
            // holds 0, so it starts out invalid on this rule.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(PartStockTypeIDProperty, 1));
            // Length limits count characters: a 41-character part name breaks this rule, while
            // exactly 40 characters passes.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(PartNameProperty, 40));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(RepairTypeProperty, 15));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(PartDescProperty, 120));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(BinLocationProperty, 20));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AlternateLocationProperty, 20));

        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Private, so callers must go through the static Get methods or the data portal, which
        /// creates instances by reflection.
        /// </summary>
        private PartIdentification()
        { /* Require use of factory methods */ }

        /// <summary>
        /// MarkOld flags the instance as existing and not dirty, so a later save of it goes to the
        /// update path. GetStored builds its comparison copy through this constructor.
        /// </summary>
        internal PartIdentification(FASTER.Application.Common.NullableDataReader dr)
        {
            MarkOld();
            Fetch(dr);
        }

        /// <summary>
        /// CSLA uses this value as the object's identity, so two instances with the same PartID are
        /// treated as the same object.
        /// </summary>
        protected override object GetIdValue()
        {
            return this.ReadProperty(PartIDProperty);
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Allows this object to be retrived
        /// </summary>
        /// <returns>True</returns>
        public static bool CanGetObject()
        {
            // Always returns true, so the SecurityException branches in both Get overloads are
            // never taken as written.
            return true;
        }

        /// <summary>
        /// Allows this object to be created, modified and removed
        /// </summary>
        /// <returns>True</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Common Factory Methods

        /// <summary>
        /// When isLegacy is true (the default), a missing part throws. When it is false, a missing
        /// part yields an object whose properties keep their defaults and whose usage list is
        /// unloaded.
        /// </summary>
        public static PartIdentification Get(int partID, bool isLegacy = true)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "PartIdentification"));

            // DoubleCriteria carries the ID as Value1 and the missing-row flag as Value2; the data
            // portal routes it to the matching DataPortal_Fetch overload by type.
            return DataPortal.Fetch<PartIdentification>(new DoubleCriteria<int, bool>(partID, isLegacy));

        }

        /// <summary>
        /// Looks a part up by number and storeroom instead of ID. This overload never throws for a
        /// missing row and returns an object with nothing loaded.
        /// </summary>
        public static PartIdentification Get(string partNumber, string storeroom)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "PartIdentification"));

            // PartCriteria is a private nested type, so this overload is the only way to fetch by
            // number and storeroom.
            return DataPortal.Fetch<PartIdentification>(new PartCriteria()
            {
                PartNumber = partNumber,
                Storeroom = storeroom
            });

        }


        /// <summary>
        /// Shadows the base Save so callers get a typed PartIdentification back. Callers should
        /// keep the returned instance, since the data portal may return a different object than the
        /// one saved.
        /// </summary>
        public PartIdentification Save()
        {
            if (!CanEditObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "PartIdentification"));

            return base.Save();
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// RunLocal keeps creation on the client, because it needs no database work; it only builds
        /// an empty usage list.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // The list must exist before rules run or any update, because DataPortal_Update calls
            // Update on it without a null check.
            LoadProperty(PartUsageListProperty, PartUsageList.NewPartUsageList());
            CheckObjectRules();
        }


        /// <summary>
        /// Only Value1 is sent to the procedure; Value2 is used solely to decide whether a missing
        /// row is an error.
        /// </summary>
        private void DataPortal_Fetch(DoubleCriteria<int, bool> criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartIdentificationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria.Value1));

                    using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // The procedure returns the part row first and the usage rows in a second
                        // result set. The second set is read only when the first produced a row.
                        if (dr.Read())
                        {
                            Fetch(dr);
                            
                            // Fetch reads only the current row. NextResult moves past the rest of
                            // the first set, so the usage list reader starts on the usage rows.
                            dr.NextResult();
                            LoadProperty(PartUsageListProperty, PartUsageList.GetPartUsageList(dr));

                        }
                        else if (criteria.Value2)
                        {
                            // Thrown from inside the fetch, so the data portal surfaces it to the
                            // caller of Get rather than returning an empty object.
                            throw new DataPortalException(ExceptionResources.PartIdentificationGet, this);
                        }
                        
                    }
                }
            }
        }

        /// <summary>
        /// Same procedure as the ID fetch but keyed by number and storeroom. A missing row leaves
        /// the object empty with no exception.
        /// </summary>
        private void DataPortal_Fetch(PartCriteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartIdentificationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartNumber", criteria.PartNumber));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", criteria.Storeroom));

                    using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first matching row is mapped; any further rows in the first
                        // result set are skipped by NextResult.
                        if (dr.Read())
                        {
                            Fetch(dr);

                            dr.NextResult();
                            LoadProperty(PartUsageListProperty, PartUsageList.GetPartUsageList(dr));

                        }
                    }
                }
            }
        }

        /// <summary>
        /// The transaction scope covers the part update and the usage list update. If the usage
        /// list save throws, the part row change is rolled back with it.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Runs first so a stale object fails before any duplicate lookup or write. It
                // compares this object's checksum with one computed from a fresh read of the same
                // row.
                CheckConcurrency(ReadProperty(PartIDProperty));
                // Passes the current key values; the method compares them with the Original values
                // to decide whether a duplicate lookup is needed.
                CheckUpdate(ReadProperty(PartNumberProperty), ReadProperty(StoreroomProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartIdentificationUpdate"))
                {
                    SetParameters(ctx, cmd);

                    // The second argument is true here and false in the cycle-number command;
                    // either way, the helper receives the affected row count and the message used
                    // when it rejects that count.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PartIdentificationUpdate, this);

                    // The checksum is taken from a fresh read of the saved row, built the same way
                    // as in the concurrency check, so that a second save of this same object passes
                    // the concurrency check against the row it has just written.
                    var stored = GetStored(ReadProperty(PartIDProperty));
                    if (stored != null) { this.LoadProperty<uint>(Crc32Property, stored.Crc32); }
                    // Refreshed only after the write succeeded, so a later save of this object
                    // compares against the values now stored, not those first fetched.
                    LoadProperty<string>(OriginalPartNumberProperty, ReadProperty(PartNumberProperty));
                    LoadProperty<string>(OriginalStoreroomProperty, ReadProperty(StoreroomProperty));
                    
                    // Runs after the part row is written, inside the same transaction, passing the
                    // part ID the usage rows belong to.
                    ReadProperty(PartUsageListProperty).Update(ReadProperty(PartIDProperty));
                }
            }
        }

        /// <summary>
        /// Lets a parent save this object as a child; it takes the same concurrency, duplicate and
        /// write path as a root update.
        /// </summary>
        private void Child_Update()
        {
            DataPortal_Update();
        }

        #endregion

        #region Persistence Methods

        /// <summary>
        /// Adds parameters in a fixed set that the update procedure expects. Display-only values
        /// such as descriptions, vendor code and name, and unit of issue are not sent.
        /// </summary>
        private void SetParameters(FASTER.Application.Common.ZennotiaConnectionManager ctx, FASTER.Application.Common.CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", this.ReadProperty(PartIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartNumber", this.ReadProperty(PartNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", this.ReadProperty(StoreroomProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartStatus", this.ReadProperty(PartStatusProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartName", this.ReadProperty(PartNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartTypeID", this.ReadProperty(PartTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartStockTypeID", this.ReadProperty(PartStockTypeIDProperty)));
            // An empty category is sent as null. A null category takes the first branch and also
            // passes null, so both reach the procedure the same way.
            if (this.ReadProperty(PartCategoryProperty) != string.Empty)
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategory", this.ReadProperty(PartCategoryProperty)));
            else
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategory", null));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", this.ReadProperty(VendorIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairType", this.ReadProperty(RepairTypeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartDesc", this.ReadProperty(PartDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_BinLocation", this.ReadProperty(BinLocationProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AlternateLocation", this.ReadProperty(AlternateLocationProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CycleNumber", this.ReadProperty(CycleNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartVarianceID", this.ReadProperty(PartVarianceIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsCycleDone", this.ReadProperty(IsCycleDoneProperty)));
            // The current user's name is sent with every write, taken from the CSLA application
            // context at the moment of the call.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FileName", this.ReadProperty(FileNameProperty)));

            // The DbType is set explicitly so the parameter is typed binary even when the
            // thumbnail is null and no type can be taken from its value.
            var pPartThumbnail = ctx.CreateParameter("@p_PartThumbnail", this.ReadProperty(PartThumbnailProperty));
            pPartThumbnail.DbType = DbType.Binary;
            cmd.Parameters.Add(pPartThumbnail);

            cmd.Parameters.Add(ctx.CreateParameter("@p_PartFileExtension", this.ReadProperty(PartFileExtensionProperty)));
        }

        /// <summary>
        /// Maps one row into the object with LoadProperty, so no rules run and nothing is marked
        /// dirty. Columns read with GetString or GetInt32, rather than the nullable variants, are
        /// expected to be present.
        /// </summary>
        private void Fetch(FASTER.Application.Common.NullableDataReader dr)
        {
            LoadProperty<int>(PartIDProperty, dr.GetInt32("PartID"));
            LoadProperty<string>(PartNumberProperty, dr.GetString("PartNumber"));
            LoadProperty<string>(StoreroomProperty, dr.GetNullableString("Storeroom"));
            LoadProperty<string>(StoreroomDescProperty, dr.GetNullableString("StoreroomDesc"));
            // Built from the two values just loaded, so it must follow them. For example,
            // description "Main Store" and code "MS1" give "Main Store [MS1]"; a null description
            // gives " [MS1]".
            LoadProperty<string>(StoreroomDescExProperty, $"{ReadProperty(StoreroomDescProperty)} [{ReadProperty(StoreroomProperty)}]");
            LoadProperty<string>(PartStatusProperty, dr.GetString("PartStatus"));
            LoadProperty<string>(PartStatusDescProperty, dr.GetNullableString("PartStatusDesc"));
            LoadProperty<string>(PartNameProperty, dr.GetString("PartName"));
            LoadProperty<int>(PartTypeIDProperty, dr.GetInt32("PartTypeID"));
            LoadProperty<string>(PartTypeDescProperty, dr.GetNullableString("PartTypeDesc"));
            LoadProperty<int>(PartStockTypeIDProperty, dr.GetInt32("PartStockTypeID"));
            LoadProperty<string>(PartStockTypeDescProperty, dr.GetNullableString("PartStockTypeDesc"));
            LoadProperty<string>(PartCategoryProperty, dr.GetNullableString("PartCategory"));
            LoadProperty<string>(PartCategoryDescProperty, dr.GetNullableString("PartCategoryDesc"));
            LoadProperty<int?>(VendorIDProperty, dr.GetNullableInt32("VendorID"));
            LoadProperty<string>(VendorCodeProperty, dr.GetNullableString("VendorCode"));
            LoadProperty<string>(VendorNameProperty, dr.GetNullableString("VendorName"));
            LoadProperty<string>(RepairTypeProperty, dr.GetNullableString("RepairType"));
            LoadProperty<string>(PartDescProperty, dr.GetNullableString("PartDesc"));
            LoadProperty<string>(BinLocationProperty, dr.GetNullableString("BinLocation"));
            LoadProperty<string>(AlternateLocationProperty, dr.GetNullableString("AlternateLocation"));
            LoadProperty<bool>(IsCycleDoneProperty, dr.GetBoolean("IsCycleDone"));
            LoadProperty<int>(CycleNumberProperty, dr.GetInt32("CycleNumber"));
            // The original part number and storeroom are captured here, after the current values
            // are loaded, and refreshed after each successful update; they are the baseline for
            // the duplicate check on save.
            LoadProperty<string>(OriginalPartNumberProperty, ReadProperty(PartNumberProperty));
            LoadProperty<string>(OriginalStoreroomProperty, ReadProperty(StoreroomProperty));
            LoadProperty<string>(FileNameProperty, dr.GetNullableString("FileName"));
            // A null thumbnail column leaves the property untouched, so it keeps whatever it held
            // before (null on a newly built object).
            if (dr["PartThumbnail"] != System.DBNull.Value)
            {
                LoadProperty<Byte[]>(PartThumbnailProperty, (Byte[])dr["PartThumbnail"]);
            }
            LoadProperty<string>(PartFileExtensionProperty, dr.GetNullableString("PartFileExtension"));
            LoadProperty<int?>(PartVarianceIDProperty, dr.GetNullableInt32("PartVarianceID"));
            // The checksum is taken from the field manager at this point, so it reflects only the
            // values loaded above. Moving this line changes which values it covers and breaks the
            // comparison with checksums already held by loaded objects.
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
            // The unit of issue values come from columns named differently from the properties,
            // and they are loaded after the checksum is taken.
            LoadProperty<int>(UnitOfIssueIDProperty, dr.GetInt32("UnitOfIssue"));
            LoadProperty<string>(UnitOfIssueDescProperty, dr.GetString("UnitMeasure"));
        }

        #endregion

        #region Custom Methods

        /// <summary>
        /// Index 0 clears the category regardless of text; any other index stores text as given.
        /// For example, (0, "Bolts") sets null and (3, "Bolts") sets "Bolts".
        /// </summary>
        public void SetPartCategory(int index, string text)
        {
            if (index == 0)
            {
                PartCategory = null;
                return;
            }

            PartCategory = text;
        }

        /// <summary>
        /// Index 0 clears the vendor to null and ignores id; any other index stores id. For
        /// example, (0, 42) sets null and (2, 42) sets 42.
        /// </summary>
        public void SetVendor(int index, int id)
        {
            if (index == 0)
            {
                VendorID = null;
                return;
            }

            VendorID = id;
        }

        /// <summary>
        /// Null or empty text is stored as null rather than "". Whitespace is kept as given, so " "
        /// is stored and counts toward the 15-character limit.
        /// </summary>
        public void SetRepairType(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                RepairType = null;
                return;
            }
               
            RepairType = text;
        }

        /// <summary>
        /// Same rule as SetRepairType: null or empty becomes null, and any other text, including
        /// whitespace, is stored and checked against the 120-character limit.
        /// </summary>
        public void SetDefaultPartDesc(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                PartDesc = null;
                return;
            }

            PartDesc = text;
        }

        /// <summary>
        /// Empty or null input clears the bin location to null; other text is stored and checked
        /// against the 20-character limit.
        /// </summary>
        public void SetBinLocation(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                BinLocation = null;
                return;
            }

            BinLocation = text;
        }

        /// <summary>
        /// Empty or null input clears the alternate location to null; other text is stored and
        /// checked against the 20-character limit.
        /// </summary>
        public void SetAlternateLocation(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                AlternateLocation = null;
                return;
            }

            AlternateLocation = text;
        }

        /// <summary>
        /// Reads the stored row of a part, or returns null when there is none.
        /// </summary>
        private static PartIdentification GetStored(int partID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartIdentificationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", partID));

                    using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // The stored object is built through the data-reader constructor, which
                        // marks it old and computes its checksum by the same Fetch used for this
                        // object, so both checksums come from the same field set.
                        return dr.Read() ? new PartIdentification(dr) : null;
                    }
                }
            }
        }

        /// <summary>
        /// Throws when the row no longer exists or when its recomputed checksum differs from the
        /// one held here. For example, if this object holds 1234 and another save changed the row
        /// so the fresh read yields 5678, the update is refused.
        /// </summary>
        private void CheckConcurrency(int partID)
        {
            PartIdentification current = GetStored(partID);

            // A deleted row is reported as not existing rather than as a concurrency conflict.
            if (Equals(current, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "PartIdentification"), this);

            // Only the checksum is compared, so any stored field difference that changes the
            // checksum counts as a conflict.
            if (!ReadProperty(Crc32Property).Equals(current.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "PartIdentification"), this);
        }

        /// <summary>
        /// Rejects a save that would give this part a number and storeroom already used elsewhere.
        /// The lookup runs only when the helper reports a change against the Original values.
        /// </summary>
        private void CheckUpdate(string partNumber, string storeroom)
        {
            var result = false;

            // When neither the part number nor the storeroom changed, the part's own row would
            // match the lookup, so it is skipped to avoid rejecting an unchanged part.
            if (Function.GetChangeState(ReadProperty(OriginalPartNumberProperty), partNumber, ReadProperty(OriginalStoreroomProperty), storeroom).Equals(ChangeState.NoChange))
            {
                return;
            }

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartNumberIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartNumber", partNumber));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", storeroom));

                    // Any non-null scalar counts as a match, including DBNull from a row whose
                    // first column is null; only a result with no rows at all (null) means no
                    // duplicate.
                    result = Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            // Raised before the update runs, so the transaction writes nothing when the key is
            // taken.
            if(result)
                throw new DataPortalException(StringResources.EntityExist, this);
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Sends the parts string and cycle number to the server in one command. The parts string
        /// is passed through unchanged, so its format is whatever the procedure accepts.
        /// </summary>
        public static void UpdateCycleNumber(string parts, int cycleNumber)
        {
            DataPortal.Execute(new UpdateCycleNumberCommand(parts, cycleNumber));
        }
        #endregion

        #region Command Definition

        /// <summary>
        /// Serializable so the data portal can carry it to the server. The values are read-only
        /// once constructed.
        /// </summary>
        [Serializable()]
        private class UpdateCycleNumberCommand : CommandBase<UpdateCycleNumberCommand>
        {
            private readonly int _cycleNumber;
            private readonly string _parts;

            public int CycleNumber
            {
                get { return _cycleNumber; }
            }

            public string Parts
            {
                get { return _parts; }
            }

            public UpdateCycleNumberCommand(string parts, int cycleNumber)
            {
                _parts = parts;
                _cycleNumber = cycleNumber;
            }

            /// <summary>
            /// Runs on the server side of the data portal. It updates all listed parts in one
            /// procedure call, stamped with the current user's name.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.CycleNumberUpdate"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Parts", _parts));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CycleNumber", _cycleNumber));
                        // The user name is read when the command executes, so it is the identity
                        // on the side where the data portal runs it.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                        // The second argument is false here, unlike the single-part update; the
                        // procedure's affected-row count is still passed through the same check.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.PartIdentificationUpdate, this);
                    }
                }
            }
        }

        #endregion

        #region Ctiteria Definition

        /// <summary>
        /// Serializable criteria, so it can travel through the data portal; its type selects the
        /// number-and-storeroom fetch overload.
        /// </summary>
        [Serializable()]
        private class PartCriteria : CriteriaBase<PartCriteria>
        {
            public static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(c => c.PartNumber);
            public string PartNumber
            {
                get { return ReadProperty(PartNumberProperty); }
                // Uses LoadProperty, so setting values in the object initializer runs no rules.
                set { LoadProperty(PartNumberProperty, value); }
            }

            public static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(c => c.Storeroom);
            public string Storeroom
            {
                get { return ReadProperty(StoreroomProperty); }
                set { LoadProperty(StoreroomProperty, value); }
            }

            /// <summary>
            /// The public parameterless constructor lets the Get overload build it with an object
            /// initializer and lets serialization recreate it.
            /// </summary>
            public PartCriteria() { /* Require use of factory methods. */ }

        }

        #endregion
    }
}
