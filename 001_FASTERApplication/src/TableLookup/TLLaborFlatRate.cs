/*
 * Maintains one labor flat rate row as an editable CSLA business object: a rate for a repair group
 * component action, optionally narrowed by organization, asset number, class, year, make, model,
 * engine and maintenance shop. Static factory methods go through the CSLA DataPortal, which calls
 * the DataPortal_* methods to read, insert, update or delete through stored procedures. Fetch
 * fills the fields, copies the key fields into read-only Original* snapshots and stores a checksum
 * of the loaded state in Crc32. Before writing, insert rejects duplicate key combinations. Update
 * first re-reads the row to compare checksums, then repeats the duplicate check only when key
 * fields changed. Delete also refuses rows still referenced elsewhere, and each save recomputes
 * PrecedenceValue from which narrowing fields are filled in.
 */
using System;
using System.Data;
using System.Linq.Expressions;
using System.Security;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Marked serializable so the CSLA data portal can serialize the object when it carries it
    /// through a fetch or save.
    /// </summary>
    [Serializable]
    public class TLLaborFlatRate : BusinessBase<TLLaborFlatRate>
    {
        #region Properties
        /// <summary>
        /// The database key; it has no public setter and is filled only from a fetched row or from
        /// the insert procedure's output parameter.
        /// </summary>
        private static readonly PropertyInfo<int> LaborFlatRateIDProperty = RegisterProperty<int>(c => c.LaborFlatRateID);
        private static readonly PropertyInfo<int> RepairGroupComponentActionIDProperty = RegisterProperty<int>(c => c.RepairGroupComponentActionID);
        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        private static readonly PropertyInfo<string> ClassProperty = RegisterProperty<string>(c => c.Class);
        private static readonly PropertyInfo<short?> YearProperty = RegisterProperty<short?>(c => c.Year);
        private static readonly PropertyInfo<int?> MakeIDProperty = RegisterProperty<int?>(c => c.MakeID);
        private static readonly PropertyInfo<int?> ModelIDProperty = RegisterProperty<int?>(c => c.ModelID);
        private static readonly PropertyInfo<int?> EngineIDProperty = RegisterProperty<int?>(c => c.EngineID);
        private static readonly PropertyInfo<int?> MaintShopIDProperty = RegisterProperty<int?>(c => c.MaintShopID); 
        private static readonly PropertyInfo<decimal> RateProperty = RegisterProperty<decimal>(c => c.Rate);
        private static readonly PropertyInfo<int> LaborFlatRateTypeIDProperty = RegisterProperty<int>(c => c.LaborFlatRateTypeID);
        private static readonly PropertyInfo<bool> IsMultipleChargeProperty = RegisterProperty<bool>(c => c.IsMultipleCharge);
        /// <summary>
        /// Computed, not entered: CalculatePrecedence sets it during every insert or update, and
        /// the public property has no setter.
        /// </summary>
        private static readonly PropertyInfo<byte> PrecedenceValueProperty = RegisterProperty<byte>(c => c.PrecedenceValue);
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);

        /// <summary>
        /// Read-only snapshots of the key fields as last fetched or saved; CheckUpdate compares the
        /// current values against them to decide whether the duplicate lookup must run again.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalRepairGroupComponentActionIDProperty = RegisterProperty<int>(c => c.OriginalRepairGroupComponentActionID);
        private static readonly PropertyInfo<string> OriginalOrganizationProperty = RegisterProperty<string>(c => c.OriginalOrganization);
        private static readonly PropertyInfo<string> OriginalClassProperty = RegisterProperty<string>(c => c.OriginalClass);
        private static readonly PropertyInfo<string> OriginalAssetNumberProperty = RegisterProperty<string>(c => c.OriginalAssetNumber);
        private static readonly PropertyInfo<short?> OriginalYearProperty = RegisterProperty<short?>(c => c.OriginalYear);
        private static readonly PropertyInfo<int?> OriginalMakeIDProperty = RegisterProperty<int?>(c => c.OriginalMakeID);
        private static readonly PropertyInfo<int?> OriginalModelIDProperty = RegisterProperty<int?>(c => c.OriginalModelID);
        private static readonly PropertyInfo<int?> OriginalEngineIDProperty = RegisterProperty<int?>(c => c.OriginalEngineID);
        private static readonly PropertyInfo<int?> OriginalMaintShopIDProperty = RegisterProperty<int?>(c => c.OriginalMaintShopID);
        private static readonly PropertyInfo<int> OriginalLaborFlatRateTypeIDProperty = RegisterProperty<int>(c => c.OriginalLaborFlatRateTypeID);
        /// <summary>
        /// Holds the checksum taken at the last fetch or save; no setter changes it, and
        /// CheckConcurrency compares it with a checksum computed from the row as it is now stored.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);

        #region Attributes

        /// <summary>
        /// Zero on a new object until the insert returns the generated key.
        /// </summary>
        public int LaborFlatRateID
        {
            get { return GetProperty(LaborFlatRateIDProperty); }
        }
        
        public int RepairGroupComponentActionID
        {
            get { return GetProperty(RepairGroupComponentActionIDProperty); }
            set { SetProperty(RepairGroupComponentActionIDProperty, value); }
        }
        
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
            set { SetProperty(OrganizationProperty, value); }
        }
        
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
            set { SetProperty(AssetNumberProperty, value); }
        }
        
        public string Class
        {
            get { return GetProperty(ClassProperty); }
            set { SetProperty(ClassProperty, value); }
        }
        
        public short? Year
        {
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value); }
        }
        
        public int? MakeID
        {
            get { return GetProperty(MakeIDProperty); }
            set { SetProperty(MakeIDProperty, value); }
        }
        
        public int? ModelID
        {
            get { return GetProperty(ModelIDProperty); }
            set { SetProperty(ModelIDProperty, value); }
        }
        
        public int? EngineID
        {
            get { return GetProperty(EngineIDProperty); }
            set { SetProperty(EngineIDProperty, value); }
        }
        
        public int? MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
            set { SetProperty(MaintShopIDProperty, value); }
        }
        
        /// <summary>
        /// Allowed from 0 to 999999999.999 inclusive by the rules in AddBusinessRules; a value such
        /// as -1 or 1000000000 breaks a rule, and CSLA refuses to save an object with broken rules.
        /// </summary>
        public decimal Rate
        {
            get { return GetProperty(RateProperty); }
            set { SetProperty(RateProperty, value); }
        }
        
        public int LaborFlatRateTypeID
        {
            get { return GetProperty(LaborFlatRateTypeIDProperty); }
            set { SetProperty(LaborFlatRateTypeIDProperty, value); }
        }
        
        public bool IsMultipleCharge
        {
            get { return GetProperty(IsMultipleChargeProperty); }
            set { SetProperty(IsMultipleChargeProperty, value); }
        }
        
        /// <summary>
        /// No setter; the value shown is what CalculatePrecedence stored at the last save, or what
        /// the row held when fetched.
        /// </summary>
        public byte PrecedenceValue
        {
            get { return GetProperty(PrecedenceValueProperty); }
        }
        
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        public int OriginalRepairGroupComponentActionID
        {
            get { return GetProperty(OriginalRepairGroupComponentActionIDProperty); }
        }
        
        public string OriginalOrganization
        {
            get { return GetProperty(OriginalOrganizationProperty); }
        }
        
        public string OriginalClass
        {
            get { return GetProperty(OriginalClassProperty); }
        }
        
        public string OriginalAssetNumber
        {
            get { return GetProperty(OriginalAssetNumberProperty); }
        }
        
        public short? OriginalYear
        {
            get { return GetProperty(OriginalYearProperty); }
        }
        
        public int? OriginalMakeID
        {
            get { return GetProperty(OriginalMakeIDProperty); }
        }
        
        public int? OriginalModelID
        {
            get { return GetProperty(OriginalModelIDProperty); }
        }
        
        public int? OriginalEngineID
        {
            get { return GetProperty(OriginalEngineIDProperty); }
        }
        
        public int? OriginalMaintShopID
        {
            get { return GetProperty(OriginalMaintShopIDProperty); }
        }
        
        public int OriginalLaborFlatRateTypeID
        {
            get { return GetProperty(OriginalLaborFlatRateTypeIDProperty); }
        }

        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        #endregion

        /// <summary>
        /// CSLA uses this as the object's identity; a new object reports 0 until the insert loads
        /// the generated key.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(LaborFlatRateIDProperty);
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Private so that new instances come from NewTLLaborFlatRate through the data portal,
        /// which still needs a parameterless constructor to build the object.
        /// </summary>
        private TLLaborFlatRate()
        {
        }

        /// <summary>
        /// Builds an already-saved instance straight from a reader positioned on a row. MarkOld
        /// runs first so the object counts as existing rather than new. Fetch then also takes the
        /// checksum, which CheckConcurrency relies on when it builds a fresh copy this way.
        /// </summary>
        internal TLLaborFlatRate(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Determines whether this instance can get the object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can get the object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // Returns true unconditionally, so the SecurityException in Get is never thrown as
            // written; the same holds for the other three Can* methods below and the checks in
            // NewTLLaborFlatRate, Delete and Save.
            return true;
        }
        /// <summary>
        /// Determines whether this instance can add the object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can add the object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            return true;
        }
        /// <summary>
        /// Determines whether this instance can delete the object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can delete the object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can edit the object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can edit the object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }
        #endregion

        #region Validation Rules
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Maximum lengths of 3, 20 and 10 characters for organization, asset number and class;
            // CSLA runs each rule when SetProperty changes its property and again on
            // CheckObjectRules, but not on LoadProperty.
            BusinessRules.AddRule(new MaxLength(OrganizationProperty, 3));
            BusinessRules.AddRule(new MaxLength(AssetNumberProperty, 20));
            BusinessRules.AddRule(new MaxLength(ClassProperty, 10));
            // This rule and the one on LaborFlatRateTypeID reject the int default of 0, so a
            // freshly created object stays invalid until both IDs are set to 1 or more.
            BusinessRules.AddRule(new MinValue<int>(RepairGroupComponentActionIDProperty, 1));
            BusinessRules.AddRule(new MinValue<byte>(PrecedenceValueProperty, 0));
            BusinessRules.AddRule(new MaxValue<byte>(PrecedenceValueProperty, 255));
            // The lower bound is inclusive, so a rate of exactly 0 is accepted.
            BusinessRules.AddRule(new MinValue<decimal>(RateProperty, 0));
            BusinessRules.AddRule(new MaxValue<decimal>(RateProperty, 999999999.999m));
            BusinessRules.AddRule(new MinValue<int>(LaborFlatRateTypeIDProperty, 1));
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Factory method. Creates a new <see cref="TLLaborFlatRate"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="TLLaborFlatRate"/> object.</returns>
        public static TLLaborFlatRate NewTLLaborFlatRate()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLLaborFlatRate"));
            
            // RunLocal on DataPortal_Create keeps creation on the client side, with no database
            // call.
            return DataPortal.Create<TLLaborFlatRate>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLLaborFlatRate"/> object from the database.
        /// </summary>
        /// <param name="laborFlatRateID">The Labor Flat Rate ID.</param>
        /// <returns>A reference to the retrieved <see cref="TLLaborFlatRate"/> object.</returns>
        public static TLLaborFlatRate Get(int laborFlatRateID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLLaborFlatRate"));
            
            // The data portal passes this ID to DataPortal_Fetch; a missing row ends in a
            // DataPortalException rather than a null result.
            return DataPortal.Fetch<TLLaborFlatRate>(laborFlatRateID);
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="TLLaborFlatRate"/> object from the database.
        /// </summary>
        /// <param name="laborFlatRateID">The delete criteria.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int laborFlatRateID)
        {
            // The Obsolete attribute has its error flag set, so any call to this method fails to
            // compile; deletion instead runs through DataPortal_DeleteSelf when a deleted object
            // is saved.
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLLaborFlatRate"));
            
            DataPortal.Delete<TLLaborFlatRate>(new SingleCriteria<TLLaborFlatRate, int>(laborFlatRateID));
        }

        /// <summary>
        /// Factory method. Saves a <see cref="TLLaborFlatRate"/> object in the database.
        /// </summary>
        /// <returns>A reference to the saved <see cref="TLLaborFlatRate"/> object.</returns>
        public new TLLaborFlatRate Save()
        {
            // Checks run in order: a deleted object needs delete rights, and a new one needs add
            // rights. Any object that gets past those two, including deleted and new ones, must
            // also pass CanEditObject. Since all four checks return true, none throws.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLLaborFlatRate"));
            else if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLLaborFlatRate"));
            else if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLLaborFlatRate"));

            // base.Save validates, picks insert, update or delete from IsNew and IsDeleted, and
            // returns the saved instance, which callers should keep in place of this one.
            return base.Save();
        }
        #endregion

        #region Data Access
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs all business rules against the default values, so the new object's broken-rule
            // list already shows RepairGroupComponentActionID and LaborFlatRateTypeID at 0, below
            // their minimum of 1.
            CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborFlatRateGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LaborFlatRateID", criteria));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; no row means the ID does not exist, and a
                        // DataPortalException is raised inside the using blocks, which still
                        // dispose reader, command and manager.
                        if (rdr.Read())
                            Fetch(rdr);

                        else
                            throw new DataPortalException(ExceptionResources.TLLaborFlatRateGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Expects a reader already advanced with Read; columns are read by name, and the
        /// key-narrowing columns use the nullable readers.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(LaborFlatRateIDProperty, rdr.GetInt32("LaborFlatRateID"));
            LoadProperty(RepairGroupComponentActionIDProperty, rdr.GetInt32("RepairGroupComponentActionID"));
            LoadProperty(OrganizationProperty, rdr.GetNullableString("Organization"));
            LoadProperty(ClassProperty, rdr.GetNullableString("Class"));
            LoadProperty(AssetNumberProperty, rdr.GetNullableString("AssetNumber"));
            LoadProperty(YearProperty, rdr.GetNullableInt16("Year"));
            LoadProperty(MakeIDProperty, rdr.GetNullableInt32("MakeID"));
            LoadProperty(ModelIDProperty, rdr.GetNullableInt32("ModelID"));
            LoadProperty(EngineIDProperty, rdr.GetNullableInt32("EngineID"));
            LoadProperty(MaintShopIDProperty, rdr.GetNullableInt32("MaintShopID"));
            LoadProperty(LaborFlatRateTypeIDProperty, rdr.GetInt32("LaborFlatRateTypeID"));
            LoadProperty(RateProperty, rdr.GetDecimal("Rate"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(IsMultipleChargeProperty, rdr.GetBoolean("IsMultipleCharge"));
            LoadProperty(PrecedenceValueProperty, rdr.GetByte("PrecedenceValue"));

            // Originals are copied from the values just loaded, so right after a fetch CheckUpdate
            // sees no key change.
            LoadProperty(OriginalRepairGroupComponentActionIDProperty, ReadProperty(RepairGroupComponentActionIDProperty));
            LoadProperty(OriginalOrganizationProperty, ReadProperty(OrganizationProperty));
            LoadProperty(OriginalClassProperty, ReadProperty(ClassProperty));
            LoadProperty(OriginalAssetNumberProperty, ReadProperty(AssetNumberProperty));
            LoadProperty(OriginalYearProperty, ReadProperty(YearProperty));
            LoadProperty(OriginalMakeIDProperty, ReadProperty(MakeIDProperty));
            LoadProperty(OriginalModelIDProperty, ReadProperty(ModelIDProperty));
            LoadProperty(OriginalEngineIDProperty, ReadProperty(EngineIDProperty));
            LoadProperty(OriginalMaintShopIDProperty, ReadProperty(MaintShopIDProperty));
            LoadProperty(OriginalLaborFlatRateTypeIDProperty, ReadProperty(LaborFlatRateTypeIDProperty));
            // Taken last, after every field including the Original* snapshots is set, so the
            // checksum reflects the complete loaded state that CheckConcurrency later compares
            // against.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Order matters: year range check, then duplicate check, and only then the insert,
                // so a rejected record never reaches the insert procedure.
                Function.CheckYearRange(ReadProperty(YearProperty), this);
                // CheckInsert throws if the check-insert procedure finds a row with the same key
                // combination.
                CheckInsert(ReadProperty(RepairGroupComponentActionIDProperty),
                            ReadProperty(OrganizationProperty),
                            ReadProperty(AssetNumberProperty),
                            ReadProperty(YearProperty),
                            ReadProperty(MakeIDProperty),
                            ReadProperty(ModelIDProperty),
                            ReadProperty(EngineIDProperty),
                            ReadProperty(MaintShopIDProperty),
                            ReadProperty(ClassProperty),
                            ReadProperty(LaborFlatRateTypeIDProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborFlatRateInsert"))
                {
                    SetParameters(ctx, cmd);
                    // Output parameter that receives the generated key; it is read back as an int
                    // after execution.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_LaborFlatRateID", DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLLaborFlatRateNew, this);

                    // The Original values are recorded and Crc32 is reset after the insert so that a
                    // later update of this same instance passes CheckConcurrency.
                    LoadProperty(LaborFlatRateIDProperty, (int)cmd.Parameters["@p_LaborFlatRateID"].Value);
                    LoadOriginalValues();
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // CheckConcurrency runs before CheckUpdate, so a row changed or deleted elsewhere
                // fails with the concurrency or not-exists error instead of a duplicate error.
                Function.CheckYearRange(ReadProperty(YearProperty), this);
                CheckConcurrency(ReadProperty(LaborFlatRateIDProperty));
                CheckUpdate(ReadProperty(RepairGroupComponentActionIDProperty),
                            ReadProperty(OrganizationProperty),
                            ReadProperty(AssetNumberProperty),
                            ReadProperty(YearProperty),
                            ReadProperty(MakeIDProperty),
                            ReadProperty(ModelIDProperty),
                            ReadProperty(EngineIDProperty),
                            ReadProperty(MaintShopIDProperty),
                            ReadProperty(ClassProperty),
                            ReadProperty(LaborFlatRateTypeIDProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborFlatRateUpdate"))
                {
                    SetParameters(ctx, cmd);
                    // Unlike insert, the key goes in as an input parameter naming the row to
                    // change.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LaborFlatRateID", ReadProperty(LaborFlatRateIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLLaborFlatRateUpdate, this);

                    // The Original values and the checksum are refreshed to the saved state so the
                    // instance can be saved again without a false concurrency error.
                    LoadOriginalValues();
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", ReadProperty(RepairGroupComponentActionIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", string.IsNullOrEmpty(ReadProperty(OrganizationProperty)) ? null : ReadProperty(OrganizationProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNumber", string.IsNullOrEmpty(ReadProperty(AssetNumberProperty)) ? null : ReadProperty(AssetNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Class", string.IsNullOrEmpty(ReadProperty(ClassProperty)) ? null : ReadProperty(ClassProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Year", ReadProperty(YearProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MakeID", ReadProperty(MakeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModelID", ReadProperty(ModelIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_EngineID", ReadProperty(EngineIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopID", ReadProperty(MaintShopIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Rate", ReadProperty(RateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborFlatRateTypeID", ReadProperty(LaborFlatRateTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsMultipleCharge", ReadProperty(IsMultipleChargeProperty)));

            // Must run before the @p_PrecedenceValue parameter is added, because that parameter
            // reads the value this call stores.
            CalculatePrecedence();

            cmd.Parameters.Add(ctx.CreateParameter("@p_PrecedenceValue", ReadProperty(PrecedenceValueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        /// <summary>
        /// Adds a fixed weight for each narrowing field that is set: asset number 128, organization
        /// 64, class 32, year 16, make 8, model 4, engine 2 and maintenance shop 1. For example, an
        /// asset number, a year and an engine give 128 + 16 + 2 = 146. With all eight set the sum
        /// is 255, the byte maximum, so it cannot overflow, and with none set it stays 0. Each
        /// weight exceeds the sum of all smaller ones, so a rate with an asset number always gets a
        /// higher value than one without.
        /// </summary>
        private void CalculatePrecedence()
        {
            var precedenceValue = default(byte);

            // Plain assignment is enough because this is the first weight and the value still
            // starts at 0.
            if (!string.IsNullOrEmpty(ReadProperty(AssetNumberProperty)))
                precedenceValue = 128;

            if (!string.IsNullOrEmpty(ReadProperty(OrganizationProperty)))
                precedenceValue += 64;

            if (!string.IsNullOrEmpty(ReadProperty(ClassProperty)))
                precedenceValue += 32;

            if (ReadProperty(YearProperty).HasValue)
                precedenceValue += 16;

            if (ReadProperty(MakeIDProperty).HasValue)
                precedenceValue += 8;

            if (ReadProperty(ModelIDProperty).HasValue)
                precedenceValue += 4;

            if (ReadProperty(EngineIDProperty).HasValue)
                precedenceValue += 2;

            if (ReadProperty(MaintShopIDProperty).HasValue)
                precedenceValue++;

            // LoadProperty stores the result without running rules or marking the object as
            // changed.
            LoadProperty(PrecedenceValueProperty, precedenceValue);
        }


        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Passes the object's own key, so deleting through Save reaches the same delete logic.
            DataPortal_Delete(ReadProperty(LaborFlatRateIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency first: the row must still exist and match the checksum from the last
                // load. Then the delete is refused if ForeignKeyInfoList counts any references to
                // this LaborFlatRateID.
                CheckConcurrency(criteria);
                if (ForeignKeyInfoList.GetForeignKeyCount("LaborFlatRateID", LaborFlatRateID) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborFlatRateDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LaborFlatRateID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLLaborFlatRateDelete, this);
                }
            }
        }

        /// <summary>
        /// Takes the Original* snapshots from the saved values, as Fetch loads them (an empty
        /// organization, class or asset number as null).
        /// </summary>
        private void LoadOriginalValues()
        {
            // Called after a successful insert or update, so the snapshots match what was just
            // written and the next CheckUpdate compares against the saved key.
            LoadProperty(OriginalRepairGroupComponentActionIDProperty, ReadProperty(RepairGroupComponentActionIDProperty));
            LoadProperty(OriginalOrganizationProperty, string.IsNullOrEmpty(ReadProperty(OrganizationProperty)) ? null : ReadProperty(OrganizationProperty));
            LoadProperty(OriginalClassProperty, string.IsNullOrEmpty(ReadProperty(ClassProperty)) ? null : ReadProperty(ClassProperty));
            LoadProperty(OriginalAssetNumberProperty, string.IsNullOrEmpty(ReadProperty(AssetNumberProperty)) ? null : ReadProperty(AssetNumberProperty));
            LoadProperty(OriginalYearProperty, ReadProperty(YearProperty));
            LoadProperty(OriginalMakeIDProperty, ReadProperty(MakeIDProperty));
            LoadProperty(OriginalModelIDProperty, ReadProperty(ModelIDProperty));
            LoadProperty(OriginalEngineIDProperty, ReadProperty(EngineIDProperty));
            LoadProperty(OriginalMaintShopIDProperty, ReadProperty(MaintShopIDProperty));
            LoadProperty(OriginalLaborFlatRateTypeIDProperty, ReadProperty(LaborFlatRateTypeIDProperty));
        }

        /// <summary>
        /// Asks the check-insert procedure whether a row already has this key combination; any
        /// non-null scalar counts as a match and raises StringResources.EntityExist. Empty strings
        /// are sent as null, the same conversion SetParameters makes, so the lookup sees values the
        /// way they are written. Rate, IsMultipleCharge and IsObsolete are not part of the lookup.
        /// </summary>
        private void CheckInsert(int repairGroupComponentActionID, string organization, string assetNumber, short? year, int? makeID, int? modelID, int? engineID, int? maintShopID, string classDesc, int laborFlatRateTypeID)
        {
            bool exist = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.TLLaborFlatRateGetForCheckInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", repairGroupComponentActionID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", string.IsNullOrEmpty(organization) ? null : organization));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNumber", string.IsNullOrEmpty(assetNumber) ? null : assetNumber));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Year", year));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MakeID", makeID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ModelID", modelID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_EngineID", engineID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopID", maintShopID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Class", string.IsNullOrEmpty(classDesc) ? null : classDesc));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LaborFlatRateTypeID", laborFlatRateTypeID));
                    exist = !Equals(cmd.ExecuteScalar(), null);
                }
            }
            // The exception is raised only after the using blocks have disposed the command and
            // connection manager.
            if (exist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Skips the duplicate lookup only when Function.GetChangeState reports NoChange for the
        /// action and type IDs and every other key field equals its Original* snapshot; any
        /// difference falls through to CheckInsert. Empty strings count as null on the new side.
        /// Organization and class use exact equality, while the asset number compares
        /// case-insensitively, so changing "ab12" to "AB12" counts as no change. A rate-only edit
        /// never triggers the lookup.
        /// </summary>
        private void CheckUpdate(int repairGroupComponentActionID, string organization, string assetNumber, short? year, int? makeID, int? modelID, int? engineID, int? maintShopID, string classDesc, int laborFlatRateTypeID)
        {
            if (ChangeState.NoChange.Equals(Function.GetChangeState(
                    ReadProperty(OriginalRepairGroupComponentActionIDProperty), repairGroupComponentActionID,
                    ReadProperty(OriginalLaborFlatRateTypeIDProperty), laborFlatRateTypeID)))
            {
                if (Equals(ReadProperty(OriginalOrganizationProperty), (string.IsNullOrEmpty(organization) ? null : organization)))
                {
                    if (string.Equals(ReadProperty(OriginalAssetNumberProperty), string.IsNullOrEmpty(assetNumber) ? null : assetNumber, StringComparison.OrdinalIgnoreCase))
                    {
                        if (Equals(ReadProperty(OriginalMakeIDProperty), makeID) &&
                            Equals(ReadProperty(OriginalModelIDProperty), modelID) &&
                            Equals(ReadProperty(OriginalEngineIDProperty), engineID) &&
                            Equals(ReadProperty(OriginalMaintShopIDProperty), maintShopID))
                        {
                            if (Equals(ReadProperty(OriginalClassProperty), (string.IsNullOrEmpty(classDesc) ? null : classDesc))
                                && Equals(ReadProperty(OriginalYearProperty), year))
                            {
                                // no chage for the primary key
                                return;
                            }
                        }
                    }
                }
            }
            CheckInsert(repairGroupComponentActionID, organization, assetNumber, year, makeID, modelID, engineID, maintShopID, classDesc, laborFlatRateTypeID);
        }

        /// <summary>
        /// Re-reads the stored row into a separate instance through the internal constructor, whose
        /// Fetch computes its own checksum. A missing row raises EntityNotExist, and a checksum
        /// differing from this object's stored Crc32 raises ConcurrencyException. The comparison
        /// uses the stored Crc32 rather than the current field values, so local edits made since
        /// loading are not what it measures.
        /// </summary>
        private void CheckConcurrency(int laborFlatRateID)
        {
            var current = default(TLLaborFlatRate);
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborFlatRateGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LaborFlatRateID", laborFlatRateID));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used; the internal constructor marks the copy as
                        // old and gives it its checksum.
                        if (rdr.Read())
                            current = new TLLaborFlatRate(rdr);
                    }
                }
            }
            if (Equals(current, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLLaborFlatRate"), this);
            if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLLaborFlatRate"), this);
        }
        #endregion
    }
}
