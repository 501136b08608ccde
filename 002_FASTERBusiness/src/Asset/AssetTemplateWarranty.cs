/*
 * Holds one warranty row for an asset as a CSLA editable object: validation rules plus the
 * stored-procedure calls that load, insert, update and delete it. Factory methods and Save go
 * through the data portal, which dispatches to DataPortal_Create, DataPortal_Fetch,
 * DataPortal_Insert, DataPortal_Update or the delete methods. Every row read from the database
 * passes through Fetch, which also copies asset, category and type into the Original fields and
 * stamps a checksum. Update and delete first re-read the row and compare checksums, refusing a row
 * whose checksum no longer matches the one this instance holds. Insert, and any update that
 * changes asset, category or type, first asks the database whether that combination already
 * exists.
 */
using System;

using Csla;
using Csla.Data;
using Csla.Core;
using Csla.Rules;
using Csla.Rules.CommonRules;

using FASTER.Application.Common;


namespace FASTER.Business.Asset
{
    [Serializable()]
    public class AssetTemplateWarranty : BusinessBase<AssetTemplateWarranty>
    {
        #region Business Properties and Methods

        // begin class implementations
        private static readonly PropertyInfo<int> AssetWarrantyIDProperty = RegisterProperty<int>(typeof(AssetTemplateWarranty), new PropertyInfo<int>("AssetWarrantyID", "Asset Warranty ID"));
        /// <summary>
        /// Read-only to callers. It is filled by LoadProperty in Fetch and from the insert's output
        /// parameter, and stays 0 on a new object until DataPortal_Insert runs.
        /// </summary>
        public int AssetWarrantyID
        {
            get { return GetProperty(AssetWarrantyIDProperty); }
        }

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTemplateWarranty), new PropertyInfo<int>("AssetID", "Asset ID"));
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            // SetProperty marks the object dirty and reruns this property's rules. Fetch and the
            // Original copies use LoadProperty instead, so loading a row does not count as an
            // edit.
            set { SetProperty<int>(AssetIDProperty, value); }
        }

        /// <summary>
        /// Must be at least 1 under AddBusinessRules. Together with AssetID and
        /// AssetWarrantyCategoryID it forms the combination that CheckInsert refuses to duplicate.
        /// </summary>
        private static readonly PropertyInfo<int> AssetWarrantyTypeIDProperty = RegisterProperty<int>(typeof(AssetTemplateWarranty), new PropertyInfo<int>("AssetWarrantyTypeID", "Asset Warranty Type ID"));
        public int AssetWarrantyTypeID
        {
            get { return GetProperty(AssetWarrantyTypeIDProperty); }
            set { SetProperty<int>(AssetWarrantyTypeIDProperty, value); }
        }

        /// <summary>
        /// Must be at least 1 under AddBusinessRules. A new object starts at 0, so it is invalid
        /// until this is set.
        /// </summary>
        private static readonly PropertyInfo<int> AssetWarrantyCategoryIDProperty = RegisterProperty<int>(typeof(AssetTemplateWarranty), new PropertyInfo<int>("AssetWarrantyCategoryID", "Asset Warranty Category ID"));
        public int AssetWarrantyCategoryID
        {
            get { return GetProperty(AssetWarrantyCategoryIDProperty); }
            set { SetProperty<int>(AssetWarrantyCategoryIDProperty, value); }
        }

        /// <summary>
        /// Kept between 0 and 999999.99 by AddBusinessRules. For example, 1000000 or -0.01 breaks a
        /// rule and leaves IsValid false.
        /// </summary>
        private static readonly PropertyInfo<decimal> AssetWarrantyCostProperty = RegisterProperty<decimal>(typeof(AssetTemplateWarranty), new PropertyInfo<decimal>("AssetWarrantyCost", "Asset Warranty Cost"));
        public decimal AssetWarrantyCost
        {
            get { return GetProperty(AssetWarrantyCostProperty); }
            set { SetProperty<decimal>(AssetWarrantyCostProperty, value); }
        }

        private static readonly PropertyInfo<string> AssetWarrantyDescProperty = RegisterProperty<string>(typeof(AssetTemplateWarranty), new PropertyInfo<string>("AssetWarrantyDesc", "Asset Warranty Description"));
        public string AssetWarrantyDesc
        {
            get { return GetProperty(AssetWarrantyDescProperty); }
            set { SetProperty<string>(AssetWarrantyDescProperty, value); }
        }

        /// <summary>
        /// Kept between 0 and 99999.99, which is one digit less than the warranty cost allows.
        /// </summary>
        private static readonly PropertyInfo<decimal> DeductibleCostProperty = RegisterProperty<decimal>(typeof(AssetTemplateWarranty), new PropertyInfo<decimal>("DeductibleCost", "Deductible Cost"));
        public decimal DeductibleCost
        {
            get { return GetProperty(DeductibleCostProperty); }
            set { SetProperty<decimal>(DeductibleCostProperty, value); }
        }

        /// <summary>
        /// Nullable. Fetch loads a database null as null through GetNullableInt32, and SetValues
        /// passes the value to every write as it stands.
        /// </summary>
        private static readonly PropertyInfo<int?> AssetWarrantyVendorIDProperty = RegisterProperty<int?>(typeof(AssetTemplateWarranty), new PropertyInfo<int?>("AssetWarrantyVendorID", "Asset Warranty Vendor ID"));
        public int? AssetWarrantyVendorID
        {
            get { return GetProperty(AssetWarrantyVendorIDProperty); }
            set { SetProperty<int?>(AssetWarrantyVendorIDProperty, value); }
        }

        /// <summary>
        /// Limited to 20 characters by the MaxLength rule, so a 21-character value makes the object
        /// invalid.
        /// </summary>
        private static readonly PropertyInfo<string> ReferenceNumberProperty = RegisterProperty<string>(typeof(AssetTemplateWarranty), new PropertyInfo<string>("ReferenceNumber", "Reference Number"));
        public string ReferenceNumber
        {
            get { return GetProperty(ReferenceNumberProperty); }
            set { SetProperty<string>(ReferenceNumberProperty, value); }
        }

        /// <summary>
        /// Fetch never loads this, so it is null on a fetched object. Only DataPortal_Insert reads
        /// it, to pick the date-cycle procedure when AssetMeterID is null.
        /// </summary>
        private static readonly PropertyInfo<int?> DateCycleIDProperty = RegisterProperty<int?>(typeof(AssetTemplateWarranty), new PropertyInfo<int?>("DateCycleID", "Date Cycle ID"));
        public int? DateCycleID
        {
            get { return GetProperty(DateCycleIDProperty); }
            set { SetProperty<int?>(DateCycleIDProperty, value); }
        }

        /// <summary>
        /// Sent only by the two insert procedures. DataPortal_Update does not send it and Fetch
        /// does not read it, so on a fetched object it stays 0.
        /// </summary>
        private static readonly PropertyInfo<int> WarrantyLengthProperty = RegisterProperty<int>(typeof(AssetTemplateWarranty), new PropertyInfo<int>("WarrantyLength", "Warranty Length"));
        public int WarrantyLength
        {
            get { return GetProperty(WarrantyLengthProperty); }
            set { SetProperty<int>(WarrantyLengthProperty, value); }
        }

        private static readonly PropertyInfo<DateTime?> WarrantyDateStartDateProperty = RegisterProperty<DateTime?>(typeof(AssetTemplateWarranty), new PropertyInfo<DateTime?>("WarrantyDateStartDate", "Warranty Date Start Date"));
        /// <summary>
        /// The setter stores Function.ToUtc(value) and the getter returns Function.ToLocalTime of
        /// the stored value. DataPortal_Insert uses ReadProperty, so the database receives the
        /// stored, setter-converted value, not the getter's result.
        /// </summary>
        public DateTime? WarrantyDateStartDate
        {
            get { return Function.ToLocalTime(this.GetProperty(WarrantyDateStartDateProperty)); }
            set { SetProperty<DateTime?>(WarrantyDateStartDateProperty, Function.ToUtc(value)); }
        }

        private static readonly PropertyInfo<int?> WarrantyPreviousProperty = RegisterProperty<int?>(typeof(AssetTemplateWarranty), new PropertyInfo<int?>("WarrantyPrevious", "Warranty Previous"));
        public int? WarrantyPrevious
        {
            get { return GetProperty(WarrantyPreviousProperty); }
            set { SetProperty<int?>(WarrantyPreviousProperty, value); }
        }

        /// <summary>
        /// Fetch does not load this either, so a fetched object has it null. Only DataPortal_Insert
        /// reads it.
        /// </summary>
        private static readonly PropertyInfo<int?> AssetMeterIDProperty = RegisterProperty<int?>(typeof(AssetTemplateWarranty), new PropertyInfo<int?>("AssetMeterID", "Asset Meter ID"));
        public int? AssetMeterID
        {
            get { return GetProperty(AssetMeterIDProperty); }
            set { SetProperty<int?>(AssetMeterIDProperty, value); }
        }

        private static readonly PropertyInfo<int> OriginalAssetWarrantyCategoryIDProperty = RegisterProperty<int>(typeof(AssetTemplateWarranty), new PropertyInfo<int>("OriginalAssetWarrantyCategoryID", "Original Asset Warranty Category ID"));
        /// <summary>
        /// The three Original properties are read-only copies of category, type and asset as last
        /// loaded or saved. Fetch, DataPortal_Insert and DataPortal_Update set them, and
        /// CheckUpdate compares the current values against them.
        /// </summary>
        public int OriginalAssetWarrantyCategoryID
        {
            get { return GetProperty(OriginalAssetWarrantyCategoryIDProperty); }
        }

        private static readonly PropertyInfo<int> OriginalAssetWarrantyTypeIDProperty = RegisterProperty<int>(typeof(AssetTemplateWarranty), new PropertyInfo<int>("OriginalAssetWarrantyTypeID", "Original Asset Warranty Type ID"));
        public int OriginalAssetWarrantyTypeID
        {
            get { return GetProperty(OriginalAssetWarrantyTypeIDProperty); }
        }

        private static readonly PropertyInfo<int> OriginalAssetIDProperty = RegisterProperty<int>(typeof(AssetTemplateWarranty), new PropertyInfo<int>("OriginalAssetID", "Original Asset ID"));
        public int OriginalAssetID
        {
            get { return GetProperty(OriginalAssetIDProperty); }
        }

        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(AssetTemplateWarranty), new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Set last in Fetch from the FieldManager's state. CheckConcurrency compares this
        /// instance's value with that of a freshly fetched copy, and DataPortal_Insert and
        /// DataPortal_Update replace it after writing.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Rules run on each SetProperty and all at once in DataPortal_Create. A new object has
        /// type 0 and category 0, which break both MinValue 1 rules, so it stays invalid until both
        /// are set to 1 or more.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new MinValue<int>(AssetWarrantyTypeIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(AssetWarrantyCategoryIDProperty, 1));
            BusinessRules.AddRule(new MinValue<Decimal>(AssetWarrantyCostProperty, 0));
            BusinessRules.AddRule(new MaxValue<Decimal>(AssetWarrantyCostProperty, 999999.99M));
            BusinessRules.AddRule(new MinValue<Decimal>(DeductibleCostProperty, 0));
            BusinessRules.AddRule(new MaxValue<Decimal>(DeductibleCostProperty, 99999.99M));
            BusinessRules.AddRule(new MaxLength(ReferenceNumberProperty, 20));
        }

        #endregion // Business Properties and Methods

        #region Constructors

        /// <summary>
        /// Private, so instances come only from the data portal (for create and fetch) or from the
        /// internal reader constructors.
        /// </summary>
        private AssetTemplateWarranty()
        { }

        /// <summary>
        /// MarkOld runs before Fetch so the object counts as existing and clean. CheckConcurrency
        /// uses this constructor to build its comparison copy.
        /// </summary>
        internal AssetTemplateWarranty(NullableDataReader rdr)
        {
            this.MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Same as the reader constructor, but MarkAsChild follows Fetch when isChild is true.
        /// Deleting a child object goes through Child_DeleteSelf.
        /// </summary>
        internal AssetTemplateWarranty(NullableDataReader rdr, bool isChild)
        {
            this.MarkOld();
            Fetch(rdr);
            if (isChild) { MarkAsChild(); }
        }

        /// <summary>
        /// Returns the key, which is 0 for every unsaved object, so two new instances report the
        /// same id value.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetWarrantyIDProperty);
        }

        #endregion // Constructors

        #region Factory Methods

        /// <summary>
        /// As written, all four permission checks return true, so the SecurityException branches in
        /// the factory methods and in Save are never taken.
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
        /// DataPortal.Create reaches DataPortal_Create, which carries RunLocal. The result has
        /// default values and its rules already evaluated.
        /// </summary>
        public static AssetTemplateWarranty NewAssetWarranty()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateWarranty"));

            return DataPortal.Create<AssetTemplateWarranty>();
        }

        /// <summary>
        /// The int criteria routes to DataPortal_Fetch(int). If no row has this id, that method
        /// throws a DataPortalException.
        /// </summary>
        public static AssetTemplateWarranty Get(int assetWarrantyID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateWarranty"));

            return DataPortal.Fetch<AssetTemplateWarranty>(assetWarrantyID);
        }

        /// <summary>
        /// The Obsolete attribute's error flag makes any call to this method a compile error.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead",true)]
        public static void Delete(int assetWarrantyID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateWarranty"));

            DataPortal.Delete<AssetTemplateWarranty>(new SingleCriteria<AssetTemplateWarranty, int>(assetWarrantyID));
        }

        /// <summary>
        /// The checks run in order: delete permission for deleted objects, add permission for new
        /// ones, then edit permission for every save. base.Save then dispatches on IsNew and
        /// IsDeleted and returns the object the data portal hands back, which callers should keep
        /// in place of this one.
        /// </summary>
        public AssetTemplateWarranty Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateWarranty"));
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateWarranty"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetTemplateWarranty"));
            
            return base.Save();
        }
        
        #endregion // Factory Methods

        #region Data Access

        /// <summary>
        /// RunLocal keeps creation on the client because it touches no database. CheckObjectRules
        /// evaluates every rule against the default values, so the broken type and category rules
        /// show at once.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// Reads the row through faster.AssetWarrantyGet, using only the first row returned. An
        /// empty result throws with the AssetWarrantyGet message, so Get never returns a blank
        /// object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.AssetWarrantyGet,
                                this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads nine columns only. DateCycleID, WarrantyLength, WarrantyDateStartDate,
        /// WarrantyPrevious and AssetMeterID keep their defaults on any fetched object.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(AssetWarrantyIDProperty, rdr.GetInt32("AssetWarrantyID"));
            LoadProperty<int>(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty<int>(AssetWarrantyTypeIDProperty, rdr.GetInt32("AssetWarrantyTypeID"));
            LoadProperty<int>(AssetWarrantyCategoryIDProperty, rdr.GetInt32("AssetWarrantyCategoryID"));
            LoadProperty<decimal>(AssetWarrantyCostProperty, rdr.GetDecimal("AssetWarrantyCost"));
            LoadProperty<string>(AssetWarrantyDescProperty, rdr.GetNullableString("AssetWarrantyDesc"));
            LoadProperty<decimal>(DeductibleCostProperty, rdr.GetDecimal("DeductibleCost"));
            LoadProperty<int?>(AssetWarrantyVendorIDProperty, rdr.GetNullableInt32("AssetWarrantyVendorID"));
            LoadProperty<string>(ReferenceNumberProperty, rdr.GetNullableString("ReferenceNumber"));

            //for concurrency
            LoadProperty<int>(OriginalAssetWarrantyCategoryIDProperty, ReadProperty(AssetWarrantyCategoryIDProperty));
            // The Original values are taken from the fields just loaded, so right after a fetch
            // CheckUpdate sees no change.
            LoadProperty<int>(OriginalAssetWarrantyTypeIDProperty, ReadProperty(AssetWarrantyTypeIDProperty));
            LoadProperty<int>(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));

            // Taken after every load above, including the Original copies. This instance and the
            // copy built in CheckConcurrency therefore compute it from the same kind of state.
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Runs in a TransactionScope. CheckInsert queries for a duplicate before either procedure
        /// writes anything.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                //check first before insert
                CheckInsert(ReadProperty<int>(AssetIDProperty),
                    ReadProperty<int>(AssetWarrantyCategoryIDProperty),
                    ReadProperty<int>(AssetWarrantyTypeIDProperty));

                // The meter cycle takes precedence: when both AssetMeterID and DateCycleID are
                // set, only the meter procedure runs and the date cycle values are not sent. When
                // neither is set, the insert is refused.
                if (ReadProperty<int?>(AssetMeterIDProperty) != null)
                {
                    // The meter branch sends the shared values, an output parameter for the new
                    // key, the meter id, the asset and the warranty length. The date-cycle fields
                    // are not sent.
                    using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure,
                    "faster.AssetWarrantyWithMeterCycleInsert"))
                    {
                        SetValues(ctx, cmd);

                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetWarrantyID", System.Data.DbType.Int32));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", ReadProperty<int?>(AssetMeterIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty<int>(AssetIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyLength", ReadProperty<int>(WarrantyLengthProperty)));

                        // The row count from ExecuteNonQuery goes to Function.CheckRowsAffected
                        // with the AssetWarrantyNew message, before the output key is read.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(),
                           false, ExceptionResources.AssetWarrantyNew,
                           this);

                        // The new key comes back through the output parameter. LoadProperty stores
                        // it without marking the object dirty.
                        LoadProperty<int>(AssetWarrantyIDProperty, (int)cmd.Parameters["@p_AssetWarrantyID"].Value);
                    }
                }
                else if (ReadProperty<int?>(DateCycleIDProperty) != null)
                {
                    // The date branch adds DateCycleID and the stored start date to the same
                    // shared values, asset and length, with no meter id.
                    using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure,
                    "faster.AssetWarrantyWithDateCycleInsert"))
                    {
                        SetValues(ctx, cmd);

                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetWarrantyID", System.Data.DbType.Int32));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty<int?>(DateCycleIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyDateStartDate", ReadProperty<DateTime?>(WarrantyDateStartDateProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty<int>(AssetIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyLength", ReadProperty<int>(WarrantyLengthProperty)));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(),
                           false, ExceptionResources.AssetWarrantyNew,
                           this);

                        LoadProperty<int>(AssetWarrantyIDProperty, (int)cmd.Parameters["@p_AssetWarrantyID"].Value);
                    }
                }
                else
                    throw new DataPortalException(ExceptionResources.AssetWarrantyNew, this);

                // The Original copies are reset to the values just inserted, so a later update on
                // this instance compares against them.
                LoadProperty<int>(OriginalAssetWarrantyCategoryIDProperty, ReadProperty(AssetWarrantyCategoryIDProperty));
                LoadProperty<int>(OriginalAssetWarrantyTypeIDProperty, ReadProperty(AssetWarrantyTypeIDProperty));
                LoadProperty<int>(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
                // Taken from a fetch of the new row, so the cycle fields a fetch never loads stay
                // out of it and a later update or delete matches the row as re-fetched.
                LoadProperty<uint>(Crc32Property, DataPortal.Fetch<AssetTemplateWarranty>(ReadProperty<int>(AssetWarrantyIDProperty)).Crc32);
                
            }
        }

        /// <summary>
        /// Adds the parameters shared by both inserts and the update: the current user's identity
        /// name as context, plus the editable warranty values. Each caller adds the key, the asset
        /// and any cycle values itself. ReadProperty reads the stored fields directly.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyTypeID", ReadProperty<int>(AssetWarrantyTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyCategoryID", ReadProperty<int>(AssetWarrantyCategoryIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyCost", ReadProperty<decimal>(AssetWarrantyCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyDesc", ReadProperty(AssetWarrantyDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DeductibleCost", ReadProperty<decimal>(DeductibleCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyVendorID", ReadProperty(AssetWarrantyVendorIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReferenceNumber", ReadProperty(ReferenceNumberProperty)));
        }

        /// <summary>
        /// Order matters here: the concurrency check comes first, then the duplicate check, then
        /// the write, then the refresh of the Originals and the checksum. A stale object is refused
        /// before any query for duplicates or any write.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(ReadProperty<int>(AssetWarrantyIDProperty));
                CheckUpdate(ReadProperty<int>(AssetIDProperty),
                    ReadProperty<int>(AssetWarrantyCategoryIDProperty),
                    ReadProperty<int>(AssetWarrantyTypeIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure,
                    "faster.AssetWarrantyUpdate"))
                {
                    SetValues(ctx, cmd);
                    // Only the shared values and the key are sent. AssetID, WarrantyLength and the
                    // cycle fields are not written by this procedure.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", ReadProperty<int>(AssetWarrantyIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(),
                      true, ExceptionResources.AssetWarrantyUpdate,
                      this);

                    // Refreshing the Originals here means a second save with no further key change
                    // skips the duplicate query in CheckUpdate.
                    LoadProperty<int>(OriginalAssetWarrantyCategoryIDProperty, ReadProperty(AssetWarrantyCategoryIDProperty));
                    LoadProperty<int>(OriginalAssetWarrantyTypeIDProperty, ReadProperty(AssetWarrantyTypeIDProperty));
                    LoadProperty<int>(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
                    // Refreshed from the row just written, as a fetch reads it, so a second save on
                    // this same instance passes CheckConcurrency.
                    LoadProperty<uint>(Crc32Property, DataPortal.Fetch<AssetTemplateWarranty>(ReadProperty<int>(AssetWarrantyIDProperty)).Crc32);
                }
            }
            
        }

        /// <summary>
        /// Save reaches this method for a deleted, non-child object. It passes the object's own
        /// key, so the checksum compared is this instance's.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        { DataPortal_Delete(ReadProperty<int>(AssetWarrantyIDProperty)); }

        /// <summary>
        /// The child counterpart of DataPortal_DeleteSelf, also passing the object's own key.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty<int>(AssetWarrantyIDProperty));
        }

        /// <summary>
        /// The concurrency check compares against this instance's Crc32. The result is only
        /// meaningful when criteria is this object's own key, which is what both callers pass.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);

                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure,
                    "faster.AssetWarrantyDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", criteria));
                    // The current user's identity name goes with the delete, as SetValues sends it
                    // with every insert and update.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(),
                      true, ExceptionResources.AssetWarrantyDelete,
                      this);
                }
            }
        }

        /// <summary>
        /// Re-reads the row into a new instance through the reader constructor, so that copy's
        /// Crc32 comes from the same Fetch logic. A missing row throws EntityNotExist, and a
        /// different checksum throws ConcurrencyException. Either exception stops the caller before
        /// it writes.
        /// </summary>
        private void CheckConcurrency(int assetWarrantyID)
        {
            AssetTemplateWarranty current = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure,
                    "faster.AssetWarrantyGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", assetWarrantyID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                            current = new AssetTemplateWarranty(rdr);
                    }
                }
            }

            // object.Equals with null covers the case where the reader returned no row and current
            // was never assigned.
            if (object.Equals(current, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist,
                    "AssetTemplateWarranty"), this);
            else if (!this.ReadProperty<uint>(Crc32Property).Equals(current.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, 
                    "AssetTemplateWarranty"), this);
        }

        /// <summary>
        /// Asks faster.AssetWarrantyIsExists about the asset, category and type combination. Any
        /// non-null scalar result counts as an existing row and throws EntityExist.
        /// </summary>
        private void CheckInsert(int assetID, int assetWarrantyCategoryID,
            int assetWarrantyTypeID)
        {
            bool exist = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure,
                    "faster.AssetWarrantyIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyCategoryID", assetWarrantyCategoryID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyTypeID", assetWarrantyTypeID));

                    exist = !object.Equals(cmd.ExecuteScalar(), null);
                }
            }

            if (exist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Skips the query only when both change reports are NoChange. For example: originals are
        /// asset 5, category 2, type 3, and type is edited to 4. The second report compares 3 with
        /// 4; if it shows a change, CheckInsert looks for (5, 2, 4). Unchanged keys are never
        /// checked, so the row is not refused for matching itself.
        /// </summary>
        private void CheckUpdate(int assetID, int assetWarrantyCategoryID,
            int assetWarrantyTypeID)
        {        
            ChangeState changeState = Function.GetChangeState(ReadProperty<int>(OriginalAssetIDProperty),
               assetID, ReadProperty<int>(OriginalAssetWarrantyCategoryIDProperty), assetWarrantyCategoryID);
            ChangeState changeState2 = Function.GetChangeState(ReadProperty<int>(OriginalAssetWarrantyTypeIDProperty),
                assetWarrantyTypeID);

            if (changeState.Equals(ChangeState.NoChange) &&
                changeState2.Equals(ChangeState.NoChange))
                return;

            CheckInsert(assetID, assetWarrantyCategoryID, assetWarrantyTypeID);
        }
        #endregion // Data Access
    }
}
