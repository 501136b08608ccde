/*
 * Loads, validates, inserts, updates and deletes one PM row of an asset template through stored
 * procedures. Get and DataPortal_Fetch read a row into the properties. Insert picks a stored
 * procedure by which cycle field (meter, fuel or date) is set. Update and delete first re-read the
 * row and compare checksums to detect concurrent changes. The Original* snapshot and Crc32, taken
 * after each load or save, are the shared state that CheckUpdate and CheckConcurrency compare
 * against.
 */
using System;
using System.Security;
using Csla;
using Csla.Core;
using Csla.Data;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// AssetTemplatePm Business Object represents a PM of an asset template.
    /// </summary>
    [Serializable()]
    public class AssetTemplatePm : BusinessBase<AssetTemplatePm>
    {
        #region Business Properties
        private static readonly PropertyInfo<int> AssetPmIDProperty = RegisterProperty<int>(typeof(AssetTemplatePm), new PropertyInfo<int>("AssetPmID", "Asset Pm ID"));
        /// <summary>
        /// Asset  Pm  ID.
        /// </summary>
        /// <value>The value of the Asset  Pm  ID.</value>
        public int AssetPmID
        {
            get { return GetProperty(AssetPmIDProperty); }
        }

        /// <summary>
        /// Together with Pm this forms the key that CheckInsert tests for duplicates;
        /// OriginalAssetID keeps its last loaded or saved value.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTemplatePm), new PropertyInfo<int>("AssetID", "Asset ID"));
        /// <summary>
        /// Asset  Iden.
        /// </summary>
        /// <value>The value of the Asset  Iden.</value>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }


        /// <summary>
        /// Validated as required and at most one character long by the rules in AddBusinessRules.
        /// </summary>
        private static readonly PropertyInfo<string> PmProperty = RegisterProperty<string>(typeof(AssetTemplatePm), new PropertyInfo<string>("Pm", "Pm"));
        /// <summary>
        /// PM  Iden.
        /// </summary>
        /// <value>The value of the PM  Iden.</value>
        public string Pm
        {
            get { return GetProperty(PmProperty); }
            set { SetProperty(PmProperty, value); }
        }

        /// <summary>
        /// One of three cycle selectors; DataPortal_Insert uses the date-cycle procedure only when
        /// both AssetMeterID and FuelID are null and this is set.
        /// </summary>
        private static readonly PropertyInfo<int?> AssetDateCycleIDProperty = RegisterProperty<int?>(typeof(AssetTemplatePm), new PropertyInfo<int?>("DateCycleID", "Date Cycle ID"));
        /// <summary>
        /// Asset  Date  Cycle  ID.
        /// </summary>
        /// <value>The value of the Asset  Date  Cycle  ID.</value>
        public int? DateCycleID
        {
            get { return GetProperty(AssetDateCycleIDProperty); }
            set { SetProperty(AssetDateCycleIDProperty, value); }
        }


        private static readonly PropertyInfo<int> PmLengthProperty = RegisterProperty<int>(typeof(AssetTemplatePm), new PropertyInfo<int>("PmLength", "Pm Length"));
        /// <summary>
        /// PM  Length.
        /// </summary>
        /// <value>The value of the PM  Length.</value>
        public int PmLength
        {
            get { return GetProperty(PmLengthProperty); }
            set { SetProperty(PmLengthProperty, value); }
        }

        
        private static readonly PropertyInfo<bool> IsPmFuelCycleDueProperty = RegisterProperty<bool>(c => c.IsPmFuelCycleDue);
        /// <summary>
        /// Is  Pm  Fuel  Cycle  Due.
        /// </summary>
        /// <value>The value of the Is  Pm  Fuel  Cycle  Due.</value>
        public bool IsPmFuelCycleDue
        {
            get { return GetProperty(IsPmFuelCycleDueProperty); }
            set { SetProperty(IsPmFuelCycleDueProperty, value); }
        }

        /// <summary>
        /// Held in UTC; the getter converts to local time and the setter converts back, so code
        /// that calls ReadProperty gets the UTC value.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> PmDatePreviousDateProperty = RegisterProperty<DateTime?>(typeof(AssetTemplatePm), new PropertyInfo<DateTime?>("PmDatePreviousDate", "Pm Date Previous Date"));
        /// <summary>
        /// PM  Date  Previous  Date  Time.
        /// </summary>
        /// <value>The value of the PM  Date  Previous  Date  Time.</value>
        public DateTime? PmDatePreviousDate
        {
            get { return Function.ToLocalTime(GetProperty(PmDatePreviousDateProperty)); }
            // A local time assigned here is stored after Function.ToUtc, which keeps the stored
            // value in the same form the getter expects to convert back.
            set { SetProperty(PmDatePreviousDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Start value of a meter or fuel cycle; its sum with PmLength becomes the next due value
        /// on insert.
        /// </summary>
        private static readonly PropertyInfo<int?> PmPreviousProperty = RegisterProperty<int?>(typeof(AssetTemplatePm), new PropertyInfo<int?>("PmPrevious", "Pm Previous"));
        /// <summary>
        /// PM  Previous.
        /// </summary>
        /// <value>The value of the PM  Previous.</value>
        public int? PmPrevious
        {
            get { return GetProperty(PmPreviousProperty); }
            set { SetProperty(PmPreviousProperty, value); }
        }

        /// <summary>
        /// When non-null, this selects the meter-cycle insert ahead of both fuel and date cycles.
        /// </summary>
        private static readonly PropertyInfo<int?> AssetMeterIDProperty = RegisterProperty<int?>(typeof(AssetTemplatePm), new PropertyInfo<int?>("AssetMeterID", "Asset Meter ID"));
        /// <summary>
        /// Asset  Meter  ID.
        /// </summary>
        /// <value>The value of the Asset  Meter  ID.</value>
        public int? AssetMeterID
        {
            get { return GetProperty(AssetMeterIDProperty); }
            set { SetProperty(AssetMeterIDProperty, value); }
        }

        /// <summary>
        /// Selects the fuel-cycle insert when AssetMeterID is null.
        /// </summary>
        private static readonly PropertyInfo<int?> FuelIDProperty = RegisterProperty<int?>(typeof(AssetTemplatePm), new PropertyInfo<int?>("FuelID", "Fuel ID"));
        /// <summary>
        /// Fuel  Iden.
        /// </summary>
        /// <value>The value of the Fuel  Iden.</value>
        public int? FuelID
        {
            get { return GetProperty(FuelIDProperty); }
            set { SetProperty(FuelIDProperty, value); }
        }

        /// <summary>
        /// Snapshot of Pm as last loaded or saved; CheckUpdate compares the current Pm against it
        /// to decide whether a duplicate check is needed.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalPmProperty = RegisterProperty<string>(typeof(AssetTemplatePm), new PropertyInfo<string>("OriginalPm", "Original Pm"));
        /// <summary>
        /// Original  Pm.
        /// </summary>
        /// <value>The value of the Original  Pm.</value>
        public string OriginalPm
        {
            get { return GetProperty(OriginalPmProperty); }
        }

        private static readonly PropertyInfo<int> OriginalAssetIDProperty = RegisterProperty<int>(typeof(AssetTemplatePm), new PropertyInfo<int>("OriginalAssetID", "Original Asset ID"));
        /// <summary>
        /// Original  Asset  ID.
        /// </summary>
        /// <value>The value of the Original  Asset  ID.</value>
        public int OriginalAssetID
        {
            get { return GetProperty(OriginalAssetIDProperty); }
        }

        /// <summary>
        /// Checksum of the loaded field values; CheckConcurrency compares it with a freshly read
        /// copy of the same row.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(AssetTemplatePm), new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Data  Checksum.
        /// </summary>
        /// <value>The value of the Data  Checksum.</value>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        # region Business Rules
        /// <summary>
        /// Adds the business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Because DataPortal_Create runs CheckObjectRules, a new object starts broken until Pm
            // is given a value.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(PmProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(PmProperty, 1));
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Private constructor template.
        /// </summary>
        private AssetTemplatePm()
        {
        }

        /// <summary>
        /// Used by CheckConcurrency to build a comparison copy; MarkOld runs before Fetch so the
        /// object counts as an existing row, not a new one.
        /// </summary>
        internal AssetTemplatePm(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// The same as the reader constructor, plus MarkAsChild when isChild is true so that a
        /// parent object handles its saving.
        /// </summary>
        internal AssetTemplatePm(NullableDataReader rdr, Boolean isChild)
        {
            MarkOld();
            Fetch(rdr);
            if (isChild)
            {
                MarkAsChild();
            }
        }

        /// <summary>
        /// Identity for CSLA equality is the database key, so two instances of the same row compare
        /// by AssetPmID.
        /// </summary>
        protected override object GetIdValue()
        {
            return this.ReadProperty(AssetPmIDProperty);
        }
        #endregion

        #region Authorization Rules

        /// <summary>
        /// As written, this and the other Can* methods return true, so the SecurityException guards
        /// in the factory methods and Save do not throw.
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

        #region Factory Methods

        /// <summary>
        /// DataPortal.Create runs DataPortal_Create locally, which only runs the validation rules;
        /// no database call is made until Save.
        /// </summary>
        public static AssetTemplatePm NewAssetPm()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplatePm"));

            return DataPortal.Create<AssetTemplatePm>();
        }

        /// <summary>
        /// Routes through the data portal to DataPortal_Fetch(int), which throws if no row has this
        /// ID.
        /// </summary>
        public static AssetTemplatePm Get(int assetPmID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplatePm"));

            return DataPortal.Fetch<AssetTemplatePm>(assetPmID);
        }

        /// <summary>
        /// Marked obsolete with error set to true, so any call to it fails at compile time;
        /// deletion goes through Delete_Self and DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetPmID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplatePm"));

            DataPortal.Delete<AssetTemplatePm>(new SingleCriteria<AssetTemplatePm, int>(assetPmID));
        }

        /// <summary>
        /// After the permission guards, base.Save dispatches to DataPortal_Insert,
        /// DataPortal_Update or DataPortal_DeleteSelf according to IsNew and IsDeleted.
        /// </summary>
        public AssetTemplatePm Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplatePm"));

            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplatePm"));

            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetTemplatePm"));

            return base.Save();
        }

        /// <summary>
        /// Create New Asset  Template  Pm .
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// Load an instance of AssetPm.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // Reads a single row through faster.AssetTemplatePmGet; an empty result raises a
            // DataPortalException rather than returning an empty object.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetTemplatePmGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", criteria));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetPmGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads only the key, AssetID and Pm, then copies the Original* snapshot; the checksum
        /// comes last so it is taken after these loads.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetPmIDProperty, rdr.GetInt32("AssetPmID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));

            LoadProperty(PmProperty, rdr.GetString("Pm"));

            LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
            LoadProperty(OriginalPmProperty, ReadProperty(PmProperty));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Insert a new AssetPm object in database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The duplicate check runs first inside the transaction, so a clash on (AssetID,
                // Pm) aborts before any insert procedure runs.
                CheckInsert(ReadProperty(AssetIDProperty), ReadProperty(PmProperty));

                //Insert AssetPM for Meter Cycle
                if (this.ReadProperty(AssetMeterIDProperty) != null)
                {
                    // Cycle precedence is meter, then fuel, then date: an object with both
                    // AssetMeterID and FuelID set is inserted as a meter cycle only.
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmWithMeterCycleInsert"))
                    {
                        SetValues(ctx, cmd);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", ReadProperty(AssetMeterIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PmPrevious", ReadProperty(PmPreviousProperty)));
                        // Next due value is previous plus length; with PmPrevious 1000 and
                        // PmLength 250 this passes 1250.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PmNext", ReadProperty(PmPreviousProperty) + ReadProperty(PmLengthProperty)));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.AssetPmNew, this);
                        // The new key is read from the output parameter that SetValues added, and
                        // only after ExecuteNonQuery has run.
                        LoadProperty(AssetPmIDProperty, (int)cmd.Parameters["@p_AssetPmID"].Value);
                    }
                }

                //Insert AssetPM for Fuel Cycle
                else if (this.ReadProperty(FuelIDProperty) != null)
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmWithFuelCycleInsert"))
                    {
                        SetValues(ctx, cmd);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", ReadProperty(FuelIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PmPrevious", ReadProperty(PmPreviousProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PmNext", ReadProperty(PmPreviousProperty) + ReadProperty(PmLengthProperty)));
                        // Only this branch sends the fuel-due flag; the meter and date branches
                        // leave IsPmFuelCycleDue unused.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsPmFuelCycleDue", ReadProperty(IsPmFuelCycleDueProperty)));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.AssetPmNew, this);
                        LoadProperty(AssetPmIDProperty, (int)cmd.Parameters["@p_AssetPmID"].Value);
                    }
                }
                else if (this.ReadProperty(AssetDateCycleIDProperty) != null)
                {

                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmWithDateCycleInsert"))
                    {
                        SetValues(ctx, cmd);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(AssetDateCycleIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PmDatePreviousDate", ReadProperty(PmDatePreviousDateProperty)));
                        // The next date is derived by Function.CalculateNextDate from the cycle
                        // ID, the previous date and PmLength; the previous date passed is the
                        // stored UTC value read through ReadProperty.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PmDateNextDate", Function.CalculateNextDate(this.ReadProperty(AssetDateCycleIDProperty), this.ReadProperty(PmDatePreviousDateProperty), this.ReadProperty(PmLengthProperty))));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.AssetPmNew, this);
                        LoadProperty(AssetPmIDProperty, (int)cmd.Parameters["@p_AssetPmID"].Value);
                    }
                }
                else
                {
                    // Reached when no cycle selector is set; at this point only CheckInsert has
                    // touched the database.
                    throw new DataPortalException(ExceptionResources.AssetPmNew, this);
                }


                // Refreshing the snapshot makes a later CheckUpdate on this same instance treat
                // these saved values as unchanged.
                LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
                LoadProperty(OriginalPmProperty, ReadProperty(PmProperty));
                // Taken from a fresh read of the new row, so the checksum matches what a fetch
                // yields; the cycle fields a fetch never loads stay out of it.
                LoadProperty(Crc32Property, Get(ReadProperty(AssetPmIDProperty)).Crc32);
            }
        }

        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            //Common Parameters.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetPmID", System.Data.DbType.Int32));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Pm", ReadProperty(PmProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmLength", ReadProperty(PmLengthProperty)));
            // The current user name from the CSLA application context is passed as @p_ContextInfo,
            // as in update and delete.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
        }

        /// <summary>
        /// Update(save) changes of Asset PM object in database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Concurrency is checked before the duplicate check, so a stale instance fails on its
            // checksum before any key lookup.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(this.ReadProperty(AssetPmIDProperty));
                CheckUpdate(ReadProperty(AssetIDProperty), ReadProperty(PmProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmUpdate"))
                {
                    // Only the key and Pm are sent to faster.AssetPmUpdate; AssetID takes part
                    // only in the duplicate check in CheckUpdate.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", this.ReadProperty(AssetPmIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Pm", ReadProperty(PmProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetPmUpdate, this);
                    // The snapshot is moved to the saved values so that a second save without
                    // edits skips the duplicate check.
                    LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
                    LoadProperty(OriginalPmProperty, ReadProperty(PmProperty));
                    // The checksum is refreshed from the stored row after a successful update so
                    // that a later save or delete of this same instance passes CheckConcurrency.
                    LoadProperty(Crc32Property, Get(ReadProperty(AssetPmIDProperty)).Crc32);
                }
            }
        }

        /// <summary>
        /// Self deleting the current object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Delegates to DataPortal_Delete with this object's own key, which runs the same
            // checksum check as an update.
            DataPortal_Delete(ReadProperty(AssetPmIDProperty));
        }

        /// <summary>
        /// Self deleting the current object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_DeleteSelf()
        {
            // Called by CSLA when a parent object deletes this child; it shares the same
            // concurrency-checked delete path.
            DataPortal_Delete(ReadProperty(AssetPmIDProperty));
        }

        /// <summary>
        /// Delete this object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // A delete is refused if the row is gone or its checksum no longer matches the one
                // this instance loaded.
                CheckConcurrency(criteria);
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetPmDelete, this);
                }
            }
        }
        #endregion

        #region Check Methods

        /// <summary>
        /// Check concurrent  task that modify the concurrent task information.
        /// </summary>
        private void CheckConcurrency(int assetPmID)
        {
            // Re-reads the row with the same procedure and Fetch logic that produced this object's
            // Crc32, so both checksums are computed the same way.
            AssetTemplatePm assetpm = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetTemplatePmGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", assetPmID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            assetpm = new AssetTemplatePm(rdr);
                        }
                    }
                }
            }

            // No row was read, so the record was removed after this instance loaded it.
            if (object.Equals(assetpm, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetTemplatePm"), this);
            }

            // A mismatch means the stored row differs from what was loaded; for example, if
            // another save changed Pm from "A" to "B", the checksums differ and this save is
            // rejected.
            if (!this.ReadProperty(Crc32Property).Equals(assetpm.Crc32))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetTemplatePm"), this);
            }
        }

        /// <summary>
        /// Check if the record already exists. Prevent duplicate records to save.
        /// </summary>
        private void CheckInsert(int assetID, string pm)
        {
            // ExecuteScalar gives null only when no row is returned, so any returned row counts as
            // a duplicate of (AssetID, Pm).
            var exists = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Pm", pm));
                    exists = !object.Equals(cmd.ExecuteScalar(), null);
                }
            }

            // If there is duplicated record then, prevent create new
            if (exists)
            {
                // Thrown inside the transactional insert or update, which stops the save before
                // its stored procedure runs.
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Check Update method.
        /// </summary>
        private void CheckUpdate(int assetID, string pm)
        {
            // When both AssetID and Pm equal the Original* snapshot, no duplicate lookup is made;
            // otherwise the new pair is checked, for example changing Pm from "A" to "B" on asset
            // 5 checks (5, "B").
            if (Function.GetChangeState
                    (
                         ReadProperty(OriginalAssetIDProperty), assetID,
                         ReadProperty(OriginalPmProperty), pm
                    ).Equals(ChangeState.NoChange))
            {
                return;
            }

            // An update that changes the key pair reuses the insert duplicate check and throws
            // EntityExist if the new pair is already taken.
            CheckInsert(assetID, pm);
        }
        #endregion
    }
}
