/*
 * Loads, creates, updates and deletes one record that pairs an asset ID with a one-character Pm
 * value, using CSLA's data portal and stored procedures. Reads go through Fetch, which keeps
 * copies of the loaded AssetID and Pm and a checksum of the loaded fields. Update and delete
 * compare that checksum with a fresh read before writing, and reject the write if the stored row
 * has changed. Insert picks one of three stored procedures by checking the meter, fuel and date
 * cycle IDs in that order. After a write it reloads the row through Get to refresh the checksum.
 * Delete first clears the history list tied to the same ID.
 */
using System;
using System.Text;
using Csla;
using System.Data.SqlClient;
using System.Data;
using System.Security;
using FASTER.Application.Security;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Callers obtain instances only through the static factories or Save. Each of these checks a
    /// permission from AssetPermission and throws SecurityException when the check fails.
    /// </summary>
    [Serializable()]
    public class AssetPm : BusinessBase<AssetPm>
    {
        #region Business Properties

        private static PropertyInfo<int> AssetPmIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetPmID", "Asset Pm ID"));
        public int AssetPmID
        {
            get { return GetProperty(AssetPmIDProperty); }
        }

        private static PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetID", "Asset ID"));
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        private static PropertyInfo<string> PmProperty = RegisterProperty<string>(new PropertyInfo<string>("Pm", "Pm"));
        public string Pm
        {
            get { return GetProperty(PmProperty); }
            set { SetProperty(PmProperty, value); }
        }

        /// <summary>
        /// Used only by the insert. Fetch does not load it, so an object obtained through Get keeps
        /// the default null here. The same holds for PmLength, PmDatePreviousDate, PmPrevious,
        /// AssetMeterID, FuelID and IsPmFuelCycleDue.
        /// </summary>
        private static PropertyInfo<int?> DateCycleIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("DateCycleID", "Date Cycle ID"));
        public int? DateCycleID
        {
            get { return GetProperty(DateCycleIDProperty); }
            set { SetProperty(DateCycleIDProperty, value); }
        }

        private static PropertyInfo<int> PmLengthProperty = RegisterProperty<int>(new PropertyInfo<int>("PmLength", "Pm Length"));
        public int PmLength
        {
            get { return GetProperty(PmLengthProperty); }
            set { SetProperty(PmLengthProperty, value); }
        }

        /// <summary>
        /// The field stores UTC, and the accessors convert at the boundary. The getter returns
        /// local time through Function.ToLocalTime, and the setter converts to UTC through
        /// Function.ToUtc before storing.
        /// </summary>
        private static PropertyInfo<DateTime?> PmDatePreviousDateProperty = RegisterProperty<DateTime?>(new PropertyInfo<DateTime?>("PmDatePreviousDate", "Pm Date Previous Date"));
        public DateTime? PmDatePreviousDate
        {
            get { return Function.ToLocalTime(GetProperty(PmDatePreviousDateProperty)); }
            set { SetProperty(PmDatePreviousDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Nullable, so the next value computed in the insert (PmPrevious + PmLength) becomes null
        /// through lifted addition when this is null.
        /// </summary>
        private static PropertyInfo<int?> PmPreviousProperty = RegisterProperty<int?>(new PropertyInfo<int?>("PmPrevious", "Pm Previous"));
        public int? PmPrevious
        {
            get { return GetProperty(PmPreviousProperty); }
            set { SetProperty(PmPreviousProperty, value); }
        }

        private static PropertyInfo<int?> AssetMeterIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("AssetMeterID", "Asset Meter ID"));
        public int? AssetMeterID
        {
            get { return GetProperty(AssetMeterIDProperty); }
            set { SetProperty(AssetMeterIDProperty, value); }
        }

        private static PropertyInfo<int?> FuelIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("FuelID", "Fuel ID"));
        public int? FuelID
        {
            get { return GetProperty(FuelIDProperty); }
            set { SetProperty(FuelIDProperty, value); }
        }

        private static PropertyInfo<bool> IsPmFuelCycleDueProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsPmFuelCycleDue", "Is Pm Fuel Cycle Due"));
        public bool IsPmFuelCycleDue
        {
            get { return GetProperty(IsPmFuelCycleDueProperty); }
            set { SetProperty(IsPmFuelCycleDueProperty, value); }
        }

        /// <summary>
        /// Holds the AssetID as of the last fetch, insert or update. CheckUpdate compares it with
        /// the current value to decide whether the duplicate check must run.
        /// </summary>
        private static PropertyInfo<int> OriginalAssetIDProperty = RegisterProperty<int>(new PropertyInfo<int>("OriginalAssetID", "Original Asset ID"));
        public int OriginalAssetID
        {
            get { return GetProperty(OriginalAssetIDProperty); }
        }

        private static PropertyInfo<string> OriginalPmProperty = RegisterProperty<string>(new PropertyInfo<string>("OriginalPm", "Original Pm"));
        public string OriginalPm
        {
            get { return GetProperty(OriginalPmProperty); }
        }

        /// <summary>
        /// NotUndoable, so a CSLA undo leaves the checksum alone. It must keep matching the stored
        /// row for CheckConcurrency to pass.
        /// </summary>
        [NotUndoable()]
        private static PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(new PropertyInfo<UInt32>("Crc32", "Checksum"));
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Business Methods

        /// <summary>
        /// Pm must be present and at most one character long. A value such as "AB" breaks the
        /// MaxLength rule, and the object is then invalid for Save.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(PmProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(PmProperty, 1));
        }

        private AssetPm() { /* require use of factory method */ }

        /// <summary>
        /// Builds an existing (non-new) object straight from the current reader row.
        /// CheckConcurrency uses it to compute a fresh checksum in the same way as a normal fetch.
        /// </summary>
        internal AssetPm(NullableDataReader rdr)
        {
            MarkOld();
            this.Fetch(rdr);
        }

        protected override object GetIdValue()
        {
            return ReadProperty(AssetPmIDProperty);
        }

        #endregion

        #region Authorization

        public static bool CanAddObject()
        {
            return AssetPermission.Check(AssetPerm.ADD_PM);
        }

        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.GET_PM);
        }

        public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.DELETE_PM);
        }

        /// <summary>
        /// Editing checks the same ADD_PM permission used for adding.
        /// </summary>
        public static bool CanEditObject()
        {
            return AssetPermission.Check(AssetPerm.ADD_PM);
        }
        #endregion

        #region Factory Methods

        public static AssetPm NewAssetPm()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetPm"));

            return Csla.DataPortal.Create<AssetPm>();
        }

        /// <summary>
        /// The data portal routes the int criteria to DataPortal_Fetch(int). That method throws
        /// DataPortalException when no row is found.
        /// </summary>
        public static AssetPm Get(int assetPmID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetPm"));

            return Csla.DataPortal.Fetch<AssetPm>(assetPmID);
        }

        /// <summary>
        /// Obsolete with error set to true, so any call fails to compile. Deletion goes through
        /// marking the object deleted and calling Save.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetPmID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetPm"));

            Csla.DataPortal.Delete<AssetPm>(new SingleCriteria<AssetPm, int>(assetPmID));
        }

        /// <summary>
        /// The permission is chosen by state, and IsDeleted is checked first. A new object that has
        /// been marked deleted therefore needs only the delete permission. An existing, undeleted
        /// object needs the edit permission.
        /// </summary>
        public AssetPm Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetPm"));
            else if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetPm"));
            else if (!IsDeleted && !IsNew && !CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetPm"));

            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal keeps creation on the client side with no database access. Checking rules at
        /// once marks a fresh object invalid until Pm is set.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", criteria));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                            this.Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.AssetPmGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Only AssetPmID, AssetID and Pm are read from the row. The original-value copies are
        /// taken from those just-loaded values. The checksum is computed last, so it reflects every
        /// value loaded before it.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            this.LoadProperty(AssetPmIDProperty, rdr.GetInt32("AssetPmID"));
            this.LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            this.LoadProperty(PmProperty, rdr.GetString("Pm"));
            LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
            LoadProperty(OriginalPmProperty, ReadProperty(PmProperty));
            this.LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        /// <summary>
        /// Runs in a TransactionScope. It rejects a duplicate AssetID and Pm pair first, then
        /// requires at least one of the three cycle IDs before anything is written.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckInsert(ReadProperty(AssetIDProperty), ReadProperty(PmProperty));
                if (ReadProperty(AssetMeterIDProperty) == null && ReadProperty(FuelIDProperty) == null && ReadProperty(DateCycleIDProperty) == null)
                    throw new DataPortalException(ExceptionResources.AssetPmNew, this);
                
                // Only one cycle kind is stored, checked in the order meter, fuel, date. If none
                // of the three IDs is set, the insert is refused above.
                if (ReadProperty(AssetMeterIDProperty) != null)
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmWithMeterCycleInsert"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", ReadProperty(AssetMeterIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PmPrevious", ReadProperty(PmPreviousProperty)));
                        // PmNext is the previous reading plus the length. For example, PmPrevious
                        // 1000 and PmLength 250 send 1250.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PmNext", ReadProperty(PmPreviousProperty) + ReadProperty(PmLengthProperty)));
                        // Adds the shared parameters, including the @p_AssetPmID output parameter
                        // that is read two lines below.
                        SetValues(ctx, cmd);
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.AssetPmNew, this);
                        LoadProperty(AssetPmIDProperty, (int)cmd.Parameters["@p_AssetPmID"].Value);
                    }
                }
                else if (ReadProperty(FuelIDProperty) != null)
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmWithFuelCycleInsert"))
                    {
                       
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", ReadProperty(FuelIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PmPrevious", ReadProperty(PmPreviousProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PmNext", ReadProperty(PmPreviousProperty) + ReadProperty(PmLengthProperty)));
                        // The due flag is sent only on the fuel path. The meter and date
                        // procedures do not receive it.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsPmFuelCycleDue", ReadProperty(IsPmFuelCycleDueProperty)));
                        SetValues(ctx, cmd);
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.AssetPmNew, this);
                        LoadProperty(AssetPmIDProperty, (int)cmd.Parameters["@p_AssetPmID"].Value);
                    }
                }
                else if (ReadProperty(DateCycleIDProperty) != null)
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmWithDateCycleInsert"))
                    {
                        
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
                        // The stored previous date is UTC, so it is converted to local time before
                        // Function.CalculateNextDate applies the cycle ID and length. The result
                        // is converted back to UTC for storage. The previous date itself is passed
                        // unconverted, as UTC, on the next line.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PmDateNextDate", Function.ToUtc(Convert.ToDateTime(Function.CalculateNextDate(ReadProperty(DateCycleIDProperty), Function.ToLocalTime(ReadProperty(PmDatePreviousDateProperty)), ReadProperty(PmLengthProperty))))));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PmDatePreviousDate", ReadProperty(PmDatePreviousDateProperty)));
                        SetValues(ctx, cmd);
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.AssetPmNew, this);
                        LoadProperty(AssetPmIDProperty, (int)cmd.Parameters["@p_AssetPmID"].Value);
                    }
                }                               
                // The originals are reset to the saved values, so a following update of this
                // instance treats only later edits as changes.
                LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
                LoadProperty(OriginalPmProperty, ReadProperty(PmProperty));
                // Taken from the stored row, as CheckConcurrency reads it, so a later update or
                // delete of this same instance passes CheckConcurrency without being reloaded.
                LoadProperty(Crc32Property, Get(ReadProperty(AssetPmIDProperty)).Crc32);
            }
        }

        /// <summary>
        /// Appends the parameters common to all three insert procedures. These are the output ID,
        /// Pm, AssetID, PmLength and the current user's name as context info. It must be called
        /// before ExecuteNonQuery, so the output parameter exists when its value is read
        /// afterwards.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetPmID", DbType.Int32));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Pm", ReadProperty(PmProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmLength", ReadProperty(PmLengthProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
        }

        /// <summary>
        /// Order matters here. The concurrency check runs first, then the duplicate check when
        /// AssetID or Pm changed, then the write. Only the ID, Pm and user name are passed to the
        /// update procedure.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(ReadProperty(AssetPmIDProperty));
                CheckUpdate(ReadProperty(AssetIDProperty), ReadProperty(PmProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", ReadProperty(AssetPmIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Pm", ReadProperty(PmProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetPmUpdate, this);
                    LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
                    LoadProperty(OriginalPmProperty, ReadProperty(PmProperty));
                    // Refreshes the checksum from the stored row through Get, so a second Save on
                    // this instance passes CheckConcurrency. Get needs GET_PM and throws
                    // SecurityException without it.
                    this.LoadProperty(Crc32Property, Get(ReadProperty(AssetPmIDProperty)).Crc32);
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Delete uses the object's own ID as the criteria, so the concurrency check compares
            // against this instance's checksum.
            DataPortal_Delete(ReadProperty(AssetPmIDProperty));
        }

        /// <summary>
        /// Runs in a TransactionScope. It checks concurrency, then clears the history list, then
        /// deletes the row. The delete procedure receives the AssetPmID property value.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);
                DeletePmHistTransaction();

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", ReadProperty(AssetPmIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetPmDelete, this);
                }
            }
        }

        /// <summary>
        /// Loads the Pm_HistList for this ID, removes every entry and saves the list so the
        /// removals are persisted. When the list is empty, the save is skipped.
        /// </summary>
        private void DeletePmHistTransaction()
        {
            var pmHists = Pm_HistList.GetList(ReadProperty(AssetPmIDProperty));
            if (pmHists.Count > 0)
            {
                pmHists.Clear();
                pmHists.Save();
            }
        }

        /// <summary>
        /// Re-reads the row with the same procedure Fetch uses, and builds a temporary instance
        /// whose checksum is computed in the same way. If the row is gone, it throws
        /// EntityNotExist. If the fresh checksum differs from the one held here, for example
        /// because the Pm was changed elsewhere since this instance was loaded, it throws
        /// ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int assetPmID)
        {
            AssetPm __instance = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", assetPmID));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                        if (rdr.Read())
                            __instance = new AssetPm(rdr);
                }
            }

            if (object.Equals(__instance, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetPm"), this);

            if (!ReadProperty(Crc32Property).Equals(__instance.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetPm"), this);
        }

        /// <summary>
        /// Asks AssetPmIsExists whether the pair is already stored. ExecuteScalar returns null when
        /// the procedure yields no rows, so any non-null result is treated as a duplicate and
        /// raises EntityExist.
        /// </summary>
        private void CheckInsert(int assetID, string pm)
        {
            bool __isExists = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Pm", pm));
                    __isExists = !object.Equals(cmd.ExecuteScalar(), null);
                }
            }

            if (__isExists)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Skips the duplicate check when Function.GetChangeState reports NoChange for both the
        /// original AssetID and Pm. Otherwise it runs the same check as the insert. For example,
        /// changing Pm from "A" to "B" on asset 7 checks whether asset 7 already has "B".
        /// </summary>
        private void CheckUpdate(int assetID, string pm)
        {
            if (Function.GetChangeState(ReadProperty(OriginalAssetIDProperty), assetID, ReadProperty(OriginalPmProperty), pm).Equals(ChangeState.NoChange))
                return;

            CheckInsert(assetID, pm);
        }

        #endregion
    }
}
