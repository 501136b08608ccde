/*
 * Holds an asset's replacement-planning values as a CSLA editable object: condition factor, life
 * figures, rates, fund, group and meter. It moves them to and from the database through stored
 * procedures. Static factories check permissions and then go through the DataPortal, which calls
 * the DataPortal_ methods. Those methods share Fetch for loading and SetValues for building
 * parameters. Each fetch, insert and update records the key as OriginalAssetID and a checksum over
 * the loaded fields. Update and delete re-read the row and compare checksums to detect changes
 * made elsewhere, and an update that changes AssetID must find the new key unused.
 */
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System;
using System.Security;
using System.Data;

namespace FASTER.Business.Asset
{
    [Serializable()]
    public class AssetReplace : BusinessBase<AssetReplace>
    {
        #region " Declarations "
        /// <summary>
        /// AssetID is the row key: GetIdValue and every stored procedure call in this class use it.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty =
            RegisterProperty(type: typeof(AssetReplace),
                             info: new PropertyInfo<int>(name: "AssetID", friendlyName: "Asset ID"));
        /// <summary>
        /// Uses the lambda registration form with a default of 0.00m, so a new object starts at
        /// zero. That is inside the -2.0 to 2.0 range enforced in AddBusinessRules.
        /// </summary>
        private static readonly PropertyInfo<decimal> ConditionFactorProperty =
             RegisterProperty<decimal>(c => c.ConditionFactor,
                              "Condition Factor", 0.00m);
        private static readonly PropertyInfo<int?> DeprecLifeExpectProperty =
            RegisterProperty(type: typeof(AssetReplace),
                             info: new PropertyInfo<int?>(name: "DeprecLifeExpect", friendlyName: "Deprec Life Expect"));
        private static readonly PropertyInfo<DateTime?> ExpireDateProperty =
            RegisterProperty(type: typeof(AssetReplace),
                             info: new PropertyInfo<DateTime?>(name: "ExpireDate", friendlyName: "Expire Date"));
        private static readonly PropertyInfo<decimal> InflationRateProperty =
            RegisterProperty(type: typeof(AssetReplace),
                             info: new PropertyInfo<decimal>(name: "InflationRate", friendlyName: "Inflation Rate"));
        private static readonly PropertyInfo<int?> MeterIDProperty =
            RegisterProperty(type: typeof(AssetReplace),
                             info: new PropertyInfo<int?>(name: "MeterID", friendlyName: "Meter ID"));
        private static readonly PropertyInfo<decimal> ReplaceCollectedProperty =
            RegisterProperty(type: typeof(AssetReplace),
                             info: new PropertyInfo<decimal>(name: "ReplaceCollected", friendlyName: "Replace Collected"));
        private static readonly PropertyInfo<int?> ReplaceFundIDProperty =
            RegisterProperty(type: typeof(AssetReplace),
                             info: new PropertyInfo<int?>(name: "ReplaceFundID", friendlyName: "Replace Fund ID"));
        private static readonly PropertyInfo<int?> ReplaceGroupIDProperty =
            RegisterProperty(type: typeof(AssetReplace),
                             info: new PropertyInfo<int?>(name: "ReplaceGroupID", friendlyName: "Replace Group ID"));
        private static readonly PropertyInfo<decimal> ResidualValueProperty =
            RegisterProperty(type: typeof(AssetReplace),
                             info: new PropertyInfo<decimal>(name: "ResidualValue", friendlyName: "Residual Value"));
        private static readonly PropertyInfo<decimal> SalvageRateProperty =
            RegisterProperty(type: typeof(AssetReplace),
                             info: new PropertyInfo<decimal>(name: "SalvageRate", friendlyName: "Salvage Rate"));
        private static readonly PropertyInfo<int?> UsefulLifeProperty =
            RegisterProperty(type: typeof(AssetReplace),
                             info: new PropertyInfo<int?>(name: "UsefulLife", friendlyName: "Useful Life"));
        private static readonly PropertyInfo<string> ReplaceFundDescProperty =
          RegisterProperty(type: typeof(AssetReplace),
                           info: new PropertyInfo<string>(name: "ReplaceFundDesc",
                                                          friendlyName: "Replace Fund Description"));
        private static readonly PropertyInfo<string> ReplaceGroupDescProperty =
          RegisterProperty(type: typeof(AssetReplace),
                           info: new PropertyInfo<string>(name: "ReplaceGroupDesc",
                                                          friendlyName: "Replace Group Description"));
        private static readonly PropertyInfo<string> MeterDescProperty =
          RegisterProperty(type: typeof(AssetReplace),
                           info: new PropertyInfo<string>(name: "MeterDesc",
                                                          friendlyName: "Meter Description"));
        /// <summary>
        /// The key as last fetched or saved, kept apart from AssetID so CheckUpdate can tell
        /// whether the key has been edited. It is set only in Fetch, DataPortal_Insert and
        /// DataPortal_Update.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalAssetIDProperty =
            RegisterProperty(type: typeof(AssetReplace),
                             info: new PropertyInfo<int>(name: "OriginalAssetID", friendlyName: "Original Asset ID"));

        /// <summary>
        /// Checksum of the field values, taken at the end of Fetch, DataPortal_Insert and
        /// DataPortal_Update. CheckConcurrency compares it with the checksum of a fresh read of the
        /// same row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property =
            RegisterProperty(type: typeof(AssetReplace),
                             info: new PropertyInfo<uint>(name: "Crc32", friendlyName: "Checksum"));
        #endregion

        #region " Properties "
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }
        public decimal ConditionFactor
        {
            get { return GetProperty(ConditionFactorProperty); }
            set { SetProperty(ConditionFactorProperty, value); }
        }
        public int? DeprecLifeExpect
        {
            get { return GetProperty(DeprecLifeExpectProperty); }
            set { SetProperty(DeprecLifeExpectProperty, value); }
        }
        /// <summary>
        /// The field holds UTC and is converted to local time on every get. SetValues reads the
        /// field directly, so the database receives the UTC value rather than the local one.
        /// </summary>
        public DateTime? ExpireDate
        {
            get { return Function.ToLocalTime(GetProperty(ExpireDateProperty)); }
            set { SetProperty(ExpireDateProperty, Function.ToUtc(value)); }
        }
        public decimal InflationRate
        {
            get { return GetProperty(InflationRateProperty); }
            set { SetProperty(InflationRateProperty, value); }
        }
        public int? MeterID
        {
            get { return GetProperty(MeterIDProperty); }
            set { SetProperty(MeterIDProperty, value); }
        }
        public decimal ReplaceCollected
        {
            get { return GetProperty(ReplaceCollectedProperty); }
            set { SetProperty(ReplaceCollectedProperty, value); }
        }
        public int? ReplaceFundID
        {
            get { return GetProperty(ReplaceFundIDProperty); }
            set { SetProperty(ReplaceFundIDProperty, value); }
        }
        public int? ReplaceGroupID
        {
            get { return GetProperty(ReplaceGroupIDProperty); }
            set { SetProperty(ReplaceGroupIDProperty, value); }
        }
        public decimal ResidualValue
        {
            get { return GetProperty(ResidualValueProperty); }
            set { SetProperty(ResidualValueProperty, value); }
        }
        public decimal SalvageRate
        {
            get { return GetProperty(SalvageRateProperty); }
            set { SetProperty(SalvageRateProperty, value); }
        }
        public int? UsefulLife
        {
            get { return GetProperty(UsefulLifeProperty); }
            set { SetProperty(UsefulLifeProperty, value); }
        }
        public string ReplaceFundDesc
        {
            get { return GetProperty(ReplaceFundDescProperty); }
            set { SetProperty(ReplaceFundDescProperty, value); }
        }
        public string ReplaceGroupDesc
        {
            get { return GetProperty(ReplaceGroupDescProperty); }
            set { SetProperty(ReplaceGroupDescProperty, value); }
        }
        public string MeterDesc
        {
            get { return GetProperty(MeterDescProperty); }
            set { SetProperty(MeterDescProperty, value); }
        }

        /// <summary>
        /// Read-only to callers; only the load and save paths change it.
        /// </summary>
        public int OriginalAssetID
        {
            get { return GetProperty(OriginalAssetIDProperty); }
        }
        /// <summary>
        /// No setter: the value comes only from Function.GetChecksum over the FieldManager.
        /// </summary>
        public UInt32 Crc32
        {
            get { return (GetProperty(Crc32Property)); }
        }
        #endregion

        #region " Business Rules "
        /// <summary>
        /// CSLA checks these rules when a property is set and again in DataPortal_Create.
        /// ConditionFactor must lie within -2.0 to 2.0 inclusive, so 2.5 or -2.1 is broken while
        /// -2.0 passes. ResidualValue and SalvageRate are capped at 9.99999, ReplaceCollected at
        /// 9999999.99 and InflationRate at 999999.99999. No field other than ConditionFactor has a
        /// minimum.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new MinValue<decimal>(ConditionFactorProperty, -2.0m));
            BusinessRules.AddRule(new MaxValue<decimal>(ConditionFactorProperty, 2.0m));
            // DeprecLifeExpect and UsefulLife are capped at 9999.
            BusinessRules.AddRule(new MaxValue<int>(DeprecLifeExpectProperty, 9999));
            BusinessRules.AddRule(new MaxValue<decimal>(ReplaceCollectedProperty, 9999999.99m));
            BusinessRules.AddRule(new MaxValue<decimal>(ResidualValueProperty, 9.99999m));
            BusinessRules.AddRule(new MaxValue<decimal>(SalvageRateProperty, 9.99999m));
            BusinessRules.AddRule(new MaxValue<decimal>(InflationRateProperty, 999999.99999m));
            BusinessRules.AddRule(new MaxValue<int>(UsefulLifeProperty, 9999));
        }
        #endregion

        #region " Constructor "
        /// <summary>
        /// Private, so instances come only from the factories, the DataPortal or the reader
        /// constructor below.
        /// </summary>
        private AssetReplace() { }
        #endregion

        #region " Private Methods "
        /// <summary>
        /// Builds an already persisted object from a reader that is already positioned on a row.
        /// MarkOld makes it count as existing rather than new. CheckConcurrency uses it to hold the
        /// database copy for the checksum comparison.
        /// </summary>
        internal AssetReplace(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }
        /// <summary>
        /// CSLA identity for this object is its AssetID.
        /// </summary>
        protected override object GetIdValue()
        {
            return (ReadProperty(AssetIDProperty));
        }
        #endregion

        #region " Security "
        /// <summary>
        /// Adding and editing both map to ModifyAssetReplace, so a single permission grants both.
        /// </summary>
        public static bool CanAddObject()
        {
            return AssetPermission.Check(AssetPerm.ModifyAssetReplace);
        }
        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.ViewAssetReplace);
        }
        public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.DeleteAssetReplace);
        }
        public static bool CanEditObject()
        {
            return AssetPermission.Check(AssetPerm.ModifyAssetReplace);
        }
        #endregion

        #region " Factory Methods "
        /// <summary>
        /// Throws SecurityException before reaching the DataPortal if the modify permission is
        /// missing. Otherwise DataPortal_Create runs locally.
        /// </summary>
        public static AssetReplace NewAssetReplace()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "AssetReplace"));
            }
            return DataPortal.Create<AssetReplace>();
        }
        /// <summary>
        /// Checks the view permission, then hands assetID to DataPortal_Fetch as its criteria. If
        /// no row exists, a DataPortalException is raised there.
        /// </summary>
        public static AssetReplace Get(Int32 assetID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "AssetReplace"));
            }
            return DataPortal.Fetch<AssetReplace>(new object[] { assetID });
        }
        /// <summary>
        /// Marked obsolete with error set to true, so any call fails at compile time. Deletion
        /// instead goes through the object's own delete and save, which reach
        /// DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(Int32 assetID)
        {
            if (!CanDeleteObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetReplace"));
            }
            DataPortal.Delete<AssetReplace>(new SingleCriteria<AssetReplace, Int32>(assetID));
        }

        /// <summary>
        /// All the checks that apply must pass, in order. A deleted object needs the delete
        /// permission, a new one needs the add permission, and every save also needs the edit
        /// permission. For example, a user who holds the delete permission but not the modify one
        /// still cannot save a deleted object, because the final check fails.
        /// </summary>
        public new AssetReplace Save()
        {
            if (IsDeleted && !CanDeleteObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetReplace"));
            }
            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "AssetReplace"));
            }
            if (!CanEditObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetReplace"));
            }
            return base.Save();
        }
        #endregion

        #region " DP Methods "
        /// <summary>
        /// RunLocal keeps creation on the client. CheckObjectRules evaluates every rule against the
        /// default values, so broken rules are known before the first edit.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }
        /// <summary>
        /// criteria is the assetID passed by the Get factory.
        /// </summary>
        private void DataPortal_Fetch(Int32 criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetReplaceGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used. A missing row throws instead of leaving the
                        // object with default values.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetReplaceGet, this);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Shared by DataPortal_Fetch and the reader constructor. Columns are read by name, with
        /// the nullable getters used for columns that may hold null. The last two steps depend on
        /// everything above being loaded first.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(ConditionFactorProperty, rdr.GetDecimal("ConditionFactor"));
            LoadProperty(DeprecLifeExpectProperty, rdr.GetNullableInt32("DeprecLifeExpect"));
            LoadProperty(ExpireDateProperty, rdr.GetNullableDateTime("ExpireDate"));
            LoadProperty(InflationRateProperty, rdr.GetDecimal("InflationRate"));
            LoadProperty(MeterIDProperty, rdr.GetNullableInt32("MeterID"));
            LoadProperty(ReplaceCollectedProperty, rdr.GetDecimal("ReplaceCollected"));
            LoadProperty(ReplaceFundIDProperty, rdr.GetNullableInt32("ReplaceFundID"));
            LoadProperty(ReplaceGroupIDProperty, rdr.GetNullableInt32("ReplaceGroupID"));
            LoadProperty(ResidualValueProperty, rdr.GetDecimal("ResidualValue"));
            LoadProperty(SalvageRateProperty, rdr.GetDecimal("SalvageRate"));
            LoadProperty(UsefulLifeProperty, rdr.GetNullableInt32("UsefulLife"));
            LoadProperty(ReplaceFundDescProperty, rdr.GetNullableString("ReplaceFundDesc"));
            LoadProperty(ReplaceGroupDescProperty, rdr.GetNullableString("ReplaceGroupDesc"));
            LoadProperty(MeterDescProperty, rdr.GetNullableString("MeterDesc"));
            // Records the key just loaded as the original key, so a later edit of AssetID can be
            // detected by CheckUpdate.
            LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
            // Taken last so the checksum covers every field loaded above. CheckConcurrency
            // recomputes it the same way on a fresh read.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
        /// <summary>
        /// Runs inside a TransactionScope. CheckInsert rejects an AssetID that already has a row
        /// before the insert command is built.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                CheckInsert(ReadProperty(AssetIDProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetReplaceInsert"))
                {
                    SetValues(ctx, cmd);
                    // The row count returned by the insert goes to Function.CheckRowsAffected,
                    // together with the insert error message and this object.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                        ExceptionResources.AssetReplaceNew, this);
                    // After the insert, the saved key becomes the original key and the checksum is
                    // refreshed. The next update therefore compares against the values just
                    // written.
                    LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        /// <summary>
        /// Order matters: first the concurrency check against the stored checksum, then the
        /// key-change check, and only then the write.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                CheckConcurrency(ReadProperty(AssetIDProperty));
                CheckUpdate(ReadProperty(AssetIDProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetReplaceUpdate"))
                {
                    SetValues(ctx, cmd);
                    // SetValues does not add @p_MeterID, so the update adds it here; the insert
                    // sends no meter parameter.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterID", ReadProperty(MeterIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                        ExceptionResources.AssetReplaceUpdate, this);
                    // Refreshes the original key and checksum exactly as DataPortal_Insert does,
                    // so another save from this object compares against what it just wrote.
                    LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ConditionFactor", ReadProperty(ConditionFactorProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DeprecLifeExpect", ReadProperty(DeprecLifeExpectProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ExpireDate", ReadProperty(ExpireDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_InflationRate", ReadProperty(InflationRateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceCollected", ReadProperty(ReplaceCollectedProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFundID", ReadProperty(ReplaceFundIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceGroupID", ReadProperty(ReplaceGroupIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ResidualValue", ReadProperty(ResidualValueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SalvageRate", ReadProperty(SalvageRateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_UsefulLife", ReadProperty(UsefulLifeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

        }
        /// <summary>
        /// Deletes by the current AssetID value. If the key was edited since the load, the edited
        /// key is the one deleted.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(AssetIDProperty));
        }
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(Int32 criteria)
        {
            // Three steps in order: confirm the row is unchanged, refuse if other rows reference
            // it, then delete it.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // verify that still exists
                CheckConcurrency(criteria);
                // check for foreign keys
                if (ForeignKeyInfoList.GetForeignKeyCount("AssetID", criteria) > 0)
                {
                    // Any count above zero from GetForeignKeyCount for the AssetID column blocks
                    // the delete before the stored procedure runs.
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetReplaceDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria));
                    // The user's identity name goes along with the delete, as it does in
                    // SetValues.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                        ExceptionResources.AssetReplaceDelete, this);
                }
            }
        }
        #endregion

        #region " Precondition Methods "
        /// <summary>
        /// Re-reads the row for assetID into a fresh AssetReplace, whose Fetch computes its own
        /// checksum. That checksum is compared with this object's Crc32 as recorded at its last
        /// load or save, not with its current edits. Local edits made since the fetch therefore
        /// never fail the check, but a stored change to any loaded column does. A missing row
        /// throws EntityNotExist.
        /// </summary>
        private void CheckConcurrency(Int32 assetID)
        {
            AssetReplace item = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetReplaceGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            item = new AssetReplace(rdr);
                        }
                    }
                }
            }
            if (Equals(item, null))
            {
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "AssetReplace"), this);
            }
            // For example: this object was loaded with ConditionFactor 1.0, and another save then
            // stored 1.5. The re-read checksum differs, so ConcurrencyException is thrown.
            if (!ReadProperty(Crc32Property).Equals(item.Crc32))
            {
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "AssetReplace"), this);
            }
        }
        /// <summary>
        /// ExecuteScalar returns the first column of the first row, or null when the query returns
        /// no row. Any non-null result means a row exists for assetID, and the insert is refused
        /// with EntityExist.
        /// </summary>
        private void CheckInsert(Int32 assetID)
        {
            var itemExist = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetReplaceGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    // The double Equals is true exactly when the scalar result is not null.
                    itemExist = Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }
            if (itemExist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }
        /// <summary>
        /// An unchanged key needs no check: loaded as 10 and still 10, the method returns. A
        /// changed key must not collide: for an edit from 10 to 12, CheckInsert(12) throws if a row
        /// with key 12 already exists.
        /// </summary>
        private void CheckUpdate(Int32 assetID)
        {
            if (assetID.Equals(ReadProperty(OriginalAssetIDProperty)))
            {
                return;
            }
            else
            {
                CheckInsert(assetID);
            }
        }
        #endregion
    }
}
