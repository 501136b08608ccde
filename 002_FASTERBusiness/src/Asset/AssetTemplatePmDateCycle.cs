/*
 * Loads, creates, saves and deletes one preventive-maintenance date-cycle row, keyed by an asset
 * PM ID and a date cycle ID, through stored procedures under CSLA's DataPortal. The static
 * factories and Save run the permission checks, then hand off to DataPortal, which runs the
 * matching DataPortal_Create, Fetch, Insert, Update or DeleteSelf method. Fetch keeps the keys as
 * loaded and a checksum of the loaded fields. Before a write, the stored row is read again and
 * compared by checksum, and duplicate keys are rejected. After an insert or update the object
 * reloads itself, so its checksum, original keys, description and next date match what was stored.
 * Dates are held in UTC and shown in local time.
 */
using System;
using System.Data;
using FASTER.Application.Common;
using Csla;

namespace FASTER.Business.Asset
{
    [Serializable()]
    public class AssetTemplatePmDateCycle : BusinessBase<AssetTemplatePmDateCycle>
    {
        /// <summary>
        /// AssetPmID and DateCycleID together form the key. GetIdValue, fetch, delete, the
        /// concurrency check and the duplicate checks all use this pair.
        /// </summary>
        private static readonly PropertyInfo<int> AssetPmIDProperty = RegisterProperty<int>(typeof(AssetTemplatePmDateCycle), new PropertyInfo<int>("AssetPmID", "Asset Pm ID"));
        public int AssetPmID
        {
            get { return GetProperty(AssetPmIDProperty); }
            set { SetProperty(AssetPmIDProperty, value); }	
        }

        private static readonly PropertyInfo<int> DateCycleIDProperty = RegisterProperty<int>(typeof(AssetTemplatePmDateCycle), new PropertyInfo<int>("DateCycleID", "Date Cycle ID"));
        public int DateCycleID
        {
            get { return GetProperty(DateCycleIDProperty); }
            set { SetProperty(DateCycleIDProperty, value); }	
        }

        private static readonly PropertyInfo<int> PmLengthProperty = RegisterProperty<int>(typeof(AssetTemplatePmDateCycle), new PropertyInfo<int>("PmLength", "Pm Length"));
        public int PmLength
        {
            get { return GetProperty(PmLengthProperty); }
            set { SetProperty(PmLengthProperty, value); }	
        }

        /// <summary>
        /// Read-only here. Only Fetch loads it, so a new object keeps the default value until the
        /// reload that follows a successful insert.
        /// </summary>
        private static readonly PropertyInfo<string> DateCycleDescProperty = RegisterProperty<string>(typeof(AssetTemplatePmDateCycle), new PropertyInfo<string>("DateCycleDesc", "Date Cycle Description"));
        public string DateCycleDesc
        {
            get { return GetProperty(DateCycleDescProperty); }
        }

        /// <summary>
        /// The field holds UTC: the setter converts the value to UTC and the getter converts it
        /// back to local time. ReadProperty in SetValues therefore sends the UTC value to the
        /// database.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> PmDatePreviousDateProperty = RegisterProperty<DateTime?>(typeof(AssetTemplatePmDateCycle), new PropertyInfo<DateTime?>("PmDatePreviousDate", "Pm Date Previous Date"));
        public DateTime? PmDatePreviousDate
        {
            get { return Function.ToLocalTime(GetProperty(PmDatePreviousDateProperty)); }
            set { SetProperty(PmDatePreviousDateProperty, Function.ToUtc(value)); }	
        }

        /// <summary>
        /// SetValues does not send this field. It sends a value computed by CalculateNextDate, and
        /// the reload after a save replaces whatever was set here with the stored value.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> PmDateNextDateProperty = RegisterProperty<DateTime?>(typeof(AssetTemplatePmDateCycle), new PropertyInfo<DateTime?>("PmDateNextDate", "Pm Date Next Date"));
        public DateTime? PmDateNextDate
        {
            get { return Function.ToLocalTime(GetProperty(PmDateNextDateProperty)); }
            set { SetProperty(PmDateNextDateProperty, Function.ToUtc(value)); }	
        }

        /// <summary>
        /// Copies of the two keys as of the last fetch. CheckUpdate compares them with the current
        /// keys to tell whether the key pair has changed since loading.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalDateCycleIDProperty = RegisterProperty<int>(typeof(AssetTemplatePmDateCycle), new PropertyInfo<int>("OriginalDateCycleID", "Original Date Cycle ID"));
        public int OriginalDateCycleID
        {
            get { return GetProperty(OriginalDateCycleIDProperty); }
        }
        private static readonly PropertyInfo<int> OriginalAssetPmIDProperty = RegisterProperty<int>(typeof(AssetTemplatePmDateCycle), new PropertyInfo<int>("OriginalAssetPmID", "Original Asset Pm ID"));
        public int OriginalAssetPmID
        {
            get { return GetProperty(OriginalAssetPmIDProperty); }
        }

        /// <summary>
        /// The checksum of the field state, computed at the end of Fetch. CheckConcurrency compares
        /// it with a checksum computed the same way from a fresh read of the stored row.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(AssetTemplatePmDateCycle), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        /// <summary>
        /// An immutable key pair passed through DataPortal to DataPortal_Fetch and
        /// DataPortal_Delete. It is serializable so it can travel with the call.
        /// </summary>
        [Serializable()]
        private class CriteriaDate
        {
            private readonly int _assetPmID;
            public int AssetPmID
            {
                get { return _assetPmID; }
            }

            private readonly int _dateCycleID;
            public int DateCycleID
            {
                get { return _dateCycleID; }
            }
            public CriteriaDate(int assetPmID, int dateCycleID)
            {
                _assetPmID = assetPmID;
                _dateCycleID = dateCycleID;
            }
        }

        /// <summary>
        /// Private, so callers go through the static factories. DataPortal creates the instance
        /// itself.
        /// </summary>
        private AssetTemplatePmDateCycle() { /* Prevent direct creation */ }

        /// <summary>
        /// Builds an object from a reader that is already on a row. CheckConcurrency uses it for
        /// its snapshot. MarkOld flags the object as already stored rather than new.
        /// </summary>
        internal AssetTemplatePmDateCycle(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Joins the two keys with a colon: AssetPmID 5 and DateCycleID 12 give "5:12".
        /// </summary>
        protected override object GetIdValue()
        {
            return String.Format("{0}:{1}", ReadProperty(AssetPmIDProperty), ReadProperty(DateCycleIDProperty)); 
        }

        /// <summary>
        /// All four permission checks return true, so the SecurityException branches in the
        /// factories and in Save do not fire as written.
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
        /// DataPortal.Create runs DataPortal_Create, which only checks the business rules; no
        /// database call is made.
        /// </summary>
        public static AssetTemplatePmDateCycle NewAssetPmDateCycle()
        {
            if (!CanAddObject())
            {
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplatePmDateCycle"));
            }
            return DataPortal.Create<AssetTemplatePmDateCycle>();
        }

        /// <summary>
        /// Reaches DataPortal_Fetch with the key pair. A missing row raises DataPortalException,
        /// not a null result.
        /// </summary>
        public static AssetTemplatePmDateCycle GetDateCycle(int assetPmID, int dateCycleID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplatePmDateCycle"));
            }
            return DataPortal.Fetch<AssetTemplatePmDateCycle>(new CriteriaDate(assetPmID, dateCycleID));
        }


        /// <summary>
        /// The Obsolete attribute with error set to true makes any call to this method a compile
        /// error.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetPmID, int dateCycleID)
        {
            if (!CanDeleteObject())
            {
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplatePmDateCycle"));
            }
            DataPortal.Delete<AssetTemplatePmDateCycle>(new CriteriaDate(assetPmID, dateCycleID));
        }

        /// <summary>
        /// Save runs the permission guards, then base.Save, which picks insert, update or delete
        /// from IsNew and IsDeleted. CanEditObject is checked on every save, including new and
        /// deleted objects. base.Save returns an object, and this method passes that object back to
        /// the caller.
        /// </summary>
        public AssetTemplatePmDateCycle Save()
        {
            if (IsDeleted && !CanDeleteObject())
            {
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplatePmDateCycle"));
            }
            if (IsNew && !CanAddObject())
            {
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplatePmDateCycle"));
            }
            if (!CanEditObject())
            {
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetTemplatePmDateCycle"));
            }
            return base.Save();
        }
        
        /// <summary>
        /// RunLocal keeps this call on the caller's side. Only the rule check runs, and no row is
        /// written until Save.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// Reads exactly one row for the key pair and throws if there is none, so an object that
        /// fetched without error always holds stored data.
        /// </summary>
        private void DataPortal_Fetch(CriteriaDate criteriaDate)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmDateCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", criteriaDate.AssetPmID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", criteriaDate.DateCycleID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetPmDateCycleGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The order of steps matters. The original keys are copied only after the keys are loaded.
        /// The checksum is taken last, so it covers every field loaded before it. The
        /// CheckConcurrency snapshot goes through this same method, so both checksums are computed
        /// in the same way.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetPmIDProperty, rdr.GetInt32("AssetPmID"));
            LoadProperty(DateCycleIDProperty, rdr.GetInt32("DateCycleID"));
            LoadProperty(PmLengthProperty, rdr.GetInt32("PmDateLength"));
            LoadProperty(PmDatePreviousDateProperty, rdr.GetNullableDateTime("PmDatePreviousDate"));
            LoadProperty(PmDateNextDateProperty, rdr.GetNullableDateTime("PmDateNextDate"));
            LoadProperty(DateCycleDescProperty, rdr.GetNullableString("DateCycleDesc"));
            LoadProperty(OriginalDateCycleIDProperty, ReadProperty(DateCycleIDProperty));
            LoadProperty(OriginalAssetPmIDProperty, ReadProperty(AssetPmIDProperty));
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Rejects an insert whose key pair already exists. This runs before the insert
                // procedure is called.
                CheckInsert(ReadProperty(AssetPmIDProperty), ReadProperty(DateCycleIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmDateCycleInsert"))
                {
                    SetValues(ctx, cmd);
                    
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetPmDateCycleNew, this);
                    // Reloaded after a successful write. The next save then compares against the
                    // state just stored (next date and description included), not the state first
                    // loaded.
                    DataPortal_Fetch(new CriteriaDate(ReadProperty(AssetPmIDProperty), ReadProperty(DateCycleIDProperty)));
                }
            }
        }

        /// <summary>
        /// Sets the parameters shared by insert and update. The next date is computed from the
        /// cycle ID, the stored-form previous date and the length, rather than taken from
        /// PmDateNextDate.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmDatePreviousDate", ReadProperty(PmDatePreviousDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", ReadProperty(AssetPmIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmLength", ReadProperty(PmLengthProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmDateNextDate", Function.CalculateNextDate(ReadProperty(DateCycleIDProperty), ReadProperty(PmDatePreviousDateProperty), ReadProperty(PmLengthProperty))));
            // Sends the current user's identity name as @p_ContextInfo.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Reads the row at the current keys. It throws if that row is missing or if its
                // checksum differs from the one taken at load.
                CheckConcurrency(ReadProperty(AssetPmIDProperty), ReadProperty(DateCycleIDProperty));
                // Runs the duplicate check only when the key pair differs from the one originally
                // loaded.
                CheckUpdate(ReadProperty(AssetPmIDProperty), ReadProperty(DateCycleIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmDateCycleUpdate"))
                {
                    SetValues(ctx, cmd);
                    
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetPmDateCycleUpdate, this);
                    // The reload resets Crc32 and the original keys to the stored state, so the
                    // next save compares against this write.
                    DataPortal_Fetch(new CriteriaDate(ReadProperty(AssetPmIDProperty), ReadProperty(DateCycleIDProperty)));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletes by the object's current key pair, through the same method the criteria path
            // uses.
            DataPortal_Delete(new CriteriaDate(ReadProperty(AssetPmIDProperty), ReadProperty(DateCycleIDProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(CriteriaDate criteriaDate)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Deletion also requires the stored row to exist and to still match the checksum
                // taken at load. The object is not reloaded afterwards.
                CheckConcurrency(criteriaDate.AssetPmID, criteriaDate.DateCycleID);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmDateCycleDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", criteriaDate.AssetPmID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", criteriaDate.DateCycleID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetPmDateCycleDelete, this);
                }
            }
        }

        /// <summary>
        /// Reads the stored row and builds a separate snapshot object from it, which computes its
        /// own checksum in Fetch. No row gives EntityNotExist; a different checksum gives
        /// ConcurrencyException. For example, if user A loads a row and user B then saves a new
        /// previous date, A's stored Crc32 no longer equals the snapshot's, so A's update or delete
        /// throws.
        /// </summary>
        private void CheckConcurrency(int assetPmID, int dateCycleID)
        {
            AssetTemplatePmDateCycle current = null;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmDateCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", assetPmID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", dateCycleID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            current = new AssetTemplatePmDateCycle(rdr);
                        }
                    }
                }
            }

            // A null snapshot means the read returned no row.
            if (current is null)
            {
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "AssetTemplatePmDateCycle"), this);
            }

            if (!this.ReadProperty(Crc32Property).Equals(current.Crc32))
            {
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "AssetTemplatePmDateCycle"), this);
            }
        }

        /// <summary>
        /// Asks the exists procedure about the key pair. Any non-null scalar result counts as the
        /// row existing and raises EntityExist.
        /// </summary>
        private void CheckInsert(int assetPmID, int dateCycleID)
        {
            bool isExists = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmDateCycleIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", assetPmID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", dateCycleID));
                    isExists = cmd.ExecuteScalar() != null;
                }
            }

            if (isExists)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// GetChangeState compares the original keys with the given ones. With no change the check
        /// is skipped, because the row's own key would otherwise count as a duplicate. For example,
        /// an original 5:12 edited to 5:13 leads to CheckInsert(5, 13), which throws if 5:13
        /// already exists.
        /// </summary>
        private void CheckUpdate(int assetPmID, int dateCycleID)
        {
            if (Function.GetChangeState(ReadProperty(OriginalAssetPmIDProperty), assetPmID, ReadProperty(OriginalDateCycleIDProperty), dateCycleID).Equals(ChangeState.None))
            {
                return;
            }
            CheckInsert(assetPmID, dateCycleID);
        }
    }
}
