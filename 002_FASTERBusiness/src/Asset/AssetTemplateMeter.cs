/*
 * Represents one meter of an asset template: an asset, a meter type, a digit count and four flags,
 * loaded and saved through CSLA's data portal and stored procedures. Single objects come from Get,
 * and list rows come from the reader constructors, and both paths go through Fetch, which records
 * the original asset and meter type plus a checksum of the fields. Insert and update first reject
 * a duplicate asset/meter-type pair. Update and delete also compare the held checksum with a fresh
 * read of the row. Deleting a meter first deletes the template PM, SA and warranty cycles of the
 * same asset whose cycle type equals this meter type.
 */
using System;
using System.Data;
using System.Security;
using System.Transactions;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.BusinessInfo.Asset;
using System.Linq.Expressions;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class AssetTemplateMeter : BusinessBase<AssetTemplateMeter>
    {
        #region PROPERTY

        private static readonly PropertyInfo<int> AssetMeterIDProperty = RegisterProperty<int>(typeof(AssetTemplateMeter), new PropertyInfo<int>("AssetMeterID", "Asset Meter ID"));

        /// <summary>
        /// Together with MeterTypeID this forms the pair that CheckInsert requires to be unique,
        /// and the pair that GetIdValue builds the identity from.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTemplateMeter), new PropertyInfo<int>("AssetID", "Asset ID"));
        public int AssetMeterID
        {
            get { return GetProperty(AssetMeterIDProperty); }
        }

        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty<int>(AssetIDProperty, value); }
        }

        /// <summary>
        /// The MinValue rule requires at least 1, so a new object, which starts at 0, is invalid
        /// until a meter type is set.
        /// </summary>
        private static readonly PropertyInfo<int> MeterTypeIDProperty = RegisterProperty<int>(typeof(AssetTemplateMeter), new PropertyInfo<int>("MeterTypeID", "Meter Type ID"));
        public int MeterTypeID
        {
            get { return GetProperty(MeterTypeIDProperty); }
            set { SetProperty<int>(MeterTypeIDProperty, value); }
        }

        private static readonly PropertyInfo<int> DigitProperty = RegisterProperty<int>(typeof(AssetTemplateMeter), new PropertyInfo<int>("Digit", "Digit"));
        public int Digit
        {
            get { return GetProperty(DigitProperty); }
            set { SetProperty<int>(DigitProperty, value); }
        }
        // get the Original TypeID
        private static readonly PropertyInfo<int> OriginalMeterTypeIDProperty = RegisterProperty<int>(typeof(AssetTemplateMeter), new PropertyInfo<int>("OriginaMeterTypeID", "Original Meter TypeID"));
        /// <summary>
        /// Snapshot of MeterTypeID taken after each fetch, insert and update; CheckUpdate compares
        /// against it and OriginalAssetID so the duplicate query runs only when the pair changed.
        /// </summary>
        public int OriginalMeterTypeID
        {
            get { return GetProperty(OriginalMeterTypeIDProperty); }
        }

        // get the Original AssetID
        private static readonly PropertyInfo<int> OriginalAssetIDProperty = RegisterProperty<int>(typeof(AssetTemplateMeter), new PropertyInfo<int>("OriginalAssetID", "Original Asset ID"));
        public int OriginalAssetID
        {
            get { return GetProperty(OriginalAssetIDProperty); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(AssetTemplateMeter), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(AssetTemplateMeter), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        private static readonly PropertyInfo<System.DateTime> CreatedDateProperty = RegisterProperty<System.DateTime>(typeof(AssetTemplateMeter), new PropertyInfo<System.DateTime>("CreatedDate", "Created Date"));
        public System.DateTime CreatedDate
        {
            get
            {
                // Only the getter converts with Function.ToLocalTime; the field keeps the value as
                // read from the database or the insert output.
                return Function.ToLocalTime(GetProperty(CreatedDateProperty));
            }
        }

        private static readonly PropertyInfo<System.DateTime> ModifiedDateProperty = RegisterProperty<System.DateTime>(typeof(AssetTemplateMeter), new PropertyInfo<System.DateTime>("ModifiedDate", "Modified Date"));
        public System.DateTime ModifiedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(ModifiedDateProperty));
            }
        }

        /// <summary>
        /// Set after every fetch, insert and update; CheckConcurrency compares it with the checksum
        /// of a freshly read copy, so a row changed elsewhere since this object was loaded makes
        /// update or delete throw.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(AssetTemplateMeter), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        private static readonly PropertyInfo<bool> IsRequiredWorkOrderProperty = RegisterProperty<bool>(c => c.IsRequiredWorkOrder);
        public bool IsRequiredWorkOrder
        {
            get { return GetProperty(IsRequiredWorkOrderProperty); }
            set { SetProperty(IsRequiredWorkOrderProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsRequiredFuelProperty = RegisterProperty<bool>(c => c.IsRequiredFuel);
        public bool IsRequiredFuel
        {
            get { return GetProperty(IsRequiredFuelProperty); }
            set { SetProperty(IsRequiredFuelProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsRequiredTelematicsProperty = RegisterProperty<bool>(c => c.IsRequiredTelematics);
        public bool IsRequiredTelematics
        {
            get { return GetProperty(IsRequiredTelematicsProperty); }
            set { SetProperty(IsRequiredTelematicsProperty, value); }
        }

        private static readonly PropertyInfo<bool> ValidateOnImportProperty = RegisterProperty<bool>(c => c.ValidateOnImport);
        public bool ValidateOnImport
        {
            get { return GetProperty(ValidateOnImportProperty); }
            set { SetProperty(ValidateOnImportProperty, value); }
        }

        /// <summary>
        /// MeterTypeID below 1 breaks the rule, which makes the object invalid for saving.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(
                new MinValue<int>(MeterTypeIDProperty, 1));
        }

        #endregion

        #region CONSTRUCTORS

        private AssetTemplateMeter() { }

        /// <summary>
        /// MarkOld makes a later save take the update or delete path instead of insert;
        /// CheckConcurrency also uses this constructor to build a throwaway copy of the stored row.
        /// </summary>
        internal AssetTemplateMeter(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// The list passes true so each row is marked as a child and is saved through its parent
        /// list rather than on its own.
        /// </summary>
        internal AssetTemplateMeter(NullableDataReader rdr, bool isChild)
        {
            MarkOld();
            Fetch(rdr);
            if (isChild.Equals(true))
                MarkAsChild();
        }

        /// <summary>
        /// Identity is "AssetID:MeterTypeID", e.g. asset 12 with meter type 3 gives "12:3"; the
        /// meter ID is not part of it.
        /// </summary>
        protected override object GetIdValue()
        {
            return string.Format("{0}:{1}", ReadProperty(AssetIDProperty), ReadProperty(MeterTypeIDProperty));
        }

        #endregion

        #region AUTHORIZATION RULES

        /// <summary>
        /// Each of the four Can* methods returns true unconditionally, so the SecurityException
        /// branches in the factory methods and Save are not reached as written.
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

        #endregion

        #region FACTORY METHODS

        /// <summary>
        /// DataPortal_Create runs locally, so the new object carries the current user as creator
        /// and already has its rules checked.
        /// </summary>
        public static AssetTemplateMeter NewAssetMeter()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateMeter"));
            return DataPortal.Create<AssetTemplateMeter>();
        }

        public static AssetTemplateMeter Get(int assetMeterID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateMeter"));
            return DataPortal.Fetch<AssetTemplateMeter>(assetMeterID);
        }

        /// <summary>
        /// The obsolete attribute is set to error, so any call fails to compile; a meter is instead
        /// marked deleted and saved, which reaches DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetMeterID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateMeter"));
            DataPortal.Delete<AssetTemplateMeter>(new SingleCriteria<AssetTemplateMeter, int>(assetMeterID));
        }

        /// <summary>
        /// The checks run in the order delete, add, edit, and the edit check applies to every save,
        /// including new and deleted objects, before base.Save dispatches to insert, update or
        /// delete.
        /// </summary>
        public AssetTemplateMeter Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateMeter"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateMeter"));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetTemplateMeter"));
            return base.Save();
        }

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // The cast requires the current identity to be a ZENNOTIAIdentity; any other identity
            // type throws InvalidCastException here.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            // Running the rules now lets the MinValue rule on MeterTypeID mark the fresh object
            // invalid from the start.
            CheckObjectRules();
        }

        /// <summary>
        /// Loads by meter ID; when no row comes back, a DataPortalException is thrown instead of
        /// returning an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterID", criteria));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.AssetMeterGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetMeterIDProperty, rdr.GetInt32("MeterID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(MeterTypeIDProperty, rdr.GetInt32("MeterTypeID"));
            LoadProperty(DigitProperty, rdr.GetInt32("Digit"));
            // Originals are copied from the just-loaded values, so a fetched object counts as
            // unchanged for CheckUpdate.
            LoadProperty(OriginalMeterTypeIDProperty, ReadProperty(MeterTypeIDProperty));
            LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));

            LoadProperty(IsRequiredWorkOrderProperty, rdr.GetBoolean("IsRequiredWorkOrder"));
            LoadProperty(IsRequiredFuelProperty, rdr.GetBoolean("IsRequiredFuel"));
            LoadProperty(IsRequiredTelematicsProperty, rdr.GetBoolean("IsRequiredTelematics"));
            LoadProperty(ValidateOnImportProperty, rdr.GetBoolean("ValidateOnImport"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            // The checksum is taken after the four flags and the created and modified stamps, as
            // insert and update take it, so a freshly saved object and one fetched from the
            // database agree.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        /// <summary>
        /// The duplicate check and the insert run inside one TransactionScope, so an exception
        /// anywhere leaves the scope uncompleted and the insert is not committed.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before the insert and opens its own connection manager; an existing pair
                // throws before any row is written.
                CheckInsert(ReadProperty(AssetIDProperty), ReadProperty(MeterTypeIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetTemplateMeterInsert"))
                {
                    // SetValues also adds the @p_ModifiedDate output parameter that is read back
                    // below together with the two outputs added here.
                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetMeterID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Meter", ReadProperty(MeterTypeIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetMeterNew, this);

                    // The casts require the procedure to fill the outputs; a DBNull value would
                    // throw InvalidCastException.
                    LoadProperty(AssetMeterIDProperty, (int)cmd.Parameters["@p_AssetMeterID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // Refreshing the originals and the checksum makes the saved state the new
                    // baseline for CheckUpdate and CheckConcurrency.
                    LoadProperty(OriginalMeterTypeIDProperty, ReadProperty(MeterTypeIDProperty));
                    LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update. It writes the current user into ModifiedUserID on the
        /// object before the command runs, so the property changes even if the command later fails.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Digit", ReadProperty(DigitProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            // The identity name is passed as context info on every write and on delete.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsRequiredWorkOrder", ReadProperty(IsRequiredWorkOrderProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsRequiredFuel", ReadProperty(IsRequiredFuelProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsRequiredTelematics", ReadProperty(IsRequiredTelematicsProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ValidateOnImport", ReadProperty(ValidateOnImportProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency is checked first, so a stale object fails with ConcurrencyException
                // before any duplicate query or write.
                CheckConcurrency(ReadProperty(AssetMeterIDProperty));
                // Only queries for duplicates when the asset or meter type differs from the
                // originals.
                CheckUpdate(ReadProperty(AssetIDProperty), ReadProperty(MeterTypeIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetTemplateMeterUpdate"))
                {
                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", ReadProperty(AssetMeterIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetMeterUpdate, this);
                    // Only ModifiedDate is returned by update; CreatedDate keeps its fetched
                    // value.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(OriginalMeterTypeIDProperty, ReadProperty(MeterTypeIDProperty));
                    LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Uses the meter ID held by the object; Child_DeleteSelf below does the same when a
            // parent list saves a removed child.
            DataPortal_Delete(ReadProperty(AssetMeterIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(AssetMeterIDProperty));
        }

        /// <summary>
        /// The concurrency check, the removal of matching PM, SA and warranty cycles and the meter
        /// row delete share one transaction scope, so a failure in any step throws and the scope is
        /// not completed.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterDelete"))
                {
                    // Dependent cycles are deleted before the meter row, each through its own
                    // fetch, delete mark and save.
                    DeleteAssociatedPms();
                    DeleteAssociatedSas();
                    DeleteAssociatedWarrantys();
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterID", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetMeterDelete, this);
                }
            }
        }

        /// <summary>
        /// Any non-null scalar from AssetMeterIsExists counts as an existing row. For example, if
        /// asset 12 already has meter type 3, inserting 12/3 throws EntityExist.
        /// </summary>
        private void CheckInsert(int assetID, int meterTypeID)
        {
            bool isDuplicate = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeID", meterTypeID));
                    isDuplicate = cmd.ExecuteScalar() != null;
                }
            }

            if (isDuplicate)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        private void CheckUpdate(int assetID, int meterTypeID)
        {
            // Example: originals 12/3 and current 12/3 return early; current 12/5 runs
            // CheckInsert(12, 5).
            if (Function.GetChangeState(ReadProperty(OriginalAssetIDProperty), assetID, ReadProperty(OriginalMeterTypeIDProperty),
                meterTypeID) == ChangeState.Unchanged)
                return;

            CheckInsert(assetID, meterTypeID);
        }

        /// <summary>
        /// Re-reads the row through the reader constructor, whose Fetch computes the checksum the
        /// same way. A missing row throws EntityNotExist, and a different checksum throws
        /// ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int meterID)
        {
            AssetTemplateMeter tmp = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterID", meterID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                            tmp = new AssetTemplateMeter(rdr);
                    }
                }
            }

            if (tmp == null)
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetTemplateMeter"), this);

            if (!ReadProperty(Crc32Property).Equals(tmp.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetTemplateMeter"), this);
        }

        /// <summary>
        /// Example: for asset 12 and meter type 3, PM cycles whose PmCycleType is 3 are deleted and
        /// those with other types are kept.
        /// </summary>
        private void DeleteAssociatedPms()
        {
            foreach (AssetTemplatePmCyclesInfo item in AssetTemplatePmCyclesInfoList.GetInfoList(ReadProperty(AssetIDProperty)))
            {
                if (item.PmCycleType == ReadProperty(MeterTypeIDProperty))
                {
                    AssetTemplatePm workPm = AssetTemplatePm.Get(item.AssetPmID).Clone();
                    workPm.Delete();
                    workPm.Save();
                }
            }
        }

        private void DeleteAssociatedSas()
        {
            foreach (AssetTemplateSaCyclesInfo item in AssetTemplateSaCyclesInfoList.GetInfoList(ReadProperty(AssetIDProperty)))
            {
                if (item.SaCycleType == ReadProperty(MeterTypeIDProperty))
                {
                    // SA cycles are loaded through GetSaWithMeterInterval before being cloned,
                    // marked deleted and saved.
                    AssetSa workSa = AssetSa.GetSaWithMeterInterval(item.AssetSaID).Clone();
                    workSa.Delete();
                    workSa.Save();
                }
            }
        }

        private void DeleteAssociatedWarrantys()
        {
            foreach (AssetTemplateWarrantyCyclesInfo item in AssetTemplateWarrantyCyclesInfoList.GetInfoList(ReadProperty(AssetIDProperty)))
            {
                // Same matching as the PM and SA cascades: only warranty cycles whose type equals
                // this meter type are deleted.
                if (item.WarrantyCycleType == ReadProperty(MeterTypeIDProperty))
                {
                    AssetTemplateWarranty workWarranty = AssetTemplateWarranty.Get(item.AssetWarrantyID).Clone();
                    workWarranty.Delete();
                    workWarranty.Save();
                }
            }
        }

        #endregion
    }
}
