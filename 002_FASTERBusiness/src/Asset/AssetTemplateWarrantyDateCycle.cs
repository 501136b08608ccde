/*
 * Manages one pairing of an asset warranty with a date cycle, keyed by both IDs, and loads,
 * inserts, updates and deletes it through stored procedures. Every load goes through Fetch, which
 * copies the loaded keys into the Original fields and records a checksum over the loaded fields.
 * Update and delete first re-read the stored row and compare its checksum with the one this
 * instance holds, so a row that has changed since it was read is refused. After an insert or
 * update the instance reads its own row back, which refreshes the originals and the checksum for
 * the next save.
 */
using System;
using Csla;
using System.Security;
using Csla.Validation;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable()]
    public class AssetTemplateWarrantyDateCycle : BusinessBase<AssetTemplateWarrantyDateCycle>
    {
        #region Property

        /// <summary>
        /// First half of the composite key. On an existing object it can be changed: the update
        /// sends both this value and OriginalAssetWarrantyID, and CheckUpdate then requires that
        /// the new pair is not already taken.
        /// </summary>
        private static readonly PropertyInfo<int> AssetWarrantyIDProperty
            = RegisterProperty<int>(typeof(AssetTemplateWarrantyDateCycle), new PropertyInfo<int>("AssetWarrantyID", "Asset Warranty ID"));

        public int AssetWarrantyID
        {
            get { return GetProperty(AssetWarrantyIDProperty); }
            set { SetProperty(AssetWarrantyIDProperty, value); }
        }

        private static readonly PropertyInfo<int> DateCycleIDProperty
            = RegisterProperty<int>(typeof(AssetTemplateWarrantyDateCycle), new PropertyInfo<int>("DateCycleID", "Date Cycle ID"));

        public int DateCycleID
        {
            get { return GetProperty(DateCycleIDProperty); }
            set { SetProperty(DateCycleIDProperty, value); }
        }

        private static readonly PropertyInfo<int> WarrantyLengthProperty
            = RegisterProperty<int>(typeof(AssetTemplateWarrantyDateCycle), new PropertyInfo<int>("WarrantyLength", "Warranty Length"));

        public int WarrantyLength
        {
            get { return GetProperty(WarrantyLengthProperty); }
            set { SetProperty(WarrantyLengthProperty, value); }
        }

        private static readonly PropertyInfo<DateTime?> WarrantyDateStartDateProperty
            = RegisterProperty<DateTime?>(typeof(AssetTemplateWarrantyDateCycle), new PropertyInfo<DateTime?>("WarrantyDateStartDate", "Warranty Date Start Date"));

        /// <summary>
        /// The getter passes the stored value through Function.ToLocalTime and the setter through
        /// Function.ToUtc. The property field therefore holds the converted form, and that form is
        /// what the procedures receive through ReadProperty.
        /// </summary>
        public DateTime? WarrantyDateStartDate
        {
            get { return Function.ToLocalTime(GetProperty(WarrantyDateStartDateProperty)); }
            set { SetProperty(WarrantyDateStartDateProperty, Function.ToUtc(value)); }
        }

        private static readonly PropertyInfo<DateTime?> WarrantyDateExpireDateProperty
            = RegisterProperty<DateTime?>(typeof(AssetTemplateWarrantyDateCycle), new PropertyInfo<DateTime?>("WarrantyDateExpireDate", "Warranty Date Expire Date"));

        public DateTime? WarrantyDateExpireDate
        {
            get { return Function.ToLocalTime(GetProperty(WarrantyDateExpireDateProperty)); }
            set { SetProperty(WarrantyDateExpireDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Read-only and filled only from the row's DateCycleDesc column, which may be null. A new
        /// object that has not been saved has no description.
        /// </summary>
        private static readonly PropertyInfo<string> DateCycleDescProperty = RegisterProperty<string>(typeof(AssetTemplateWarrantyDateCycle), new PropertyInfo<string>("DateCycleDesc", "Date Cycle Description"));
        public string DateCycleDesc => GetProperty(DateCycleDescProperty);

        /// <summary>
        /// Set only by Fetch, to the keys the row was loaded with. Update uses these originals to
        /// find the stored row when the current keys have been edited.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalDateCycleIDProperty = RegisterProperty<int>(typeof(AssetTemplateWarrantyDateCycle), new PropertyInfo<int>("OriginalDateCycleID", "Original Date Cycle ID"));
        public int OriginalDateCycleID => GetProperty(OriginalDateCycleIDProperty);

        private static readonly PropertyInfo<int> OriginalAssetWarrantyIDProperty = RegisterProperty<int>(typeof(AssetTemplateWarrantyDateCycle), new PropertyInfo<int>("OriginalAssetWarrantyID", "Original Asset Warranty ID"));
        public int OriginalAssetWarrantyID => GetProperty(OriginalAssetWarrantyIDProperty);

        /// <summary>
        /// Fetch never loads this flag, so it keeps whatever the caller set, and a copy built from
        /// a reader has it false. Update sends the start date only when it is true, and both insert
        /// and update pass it to their procedure.
        /// </summary>
        private static readonly PropertyInfo<bool> IsWarrantyDateStartDateInputProperty = RegisterProperty<bool>(typeof(AssetTemplateWarrantyDateCycle), new PropertyInfo<bool>("IsWarrantyDateStartDateInput", "Is WarrantyDateStartDate Input"));
        public bool IsWarrantyDateStartDateInput { get { return GetProperty(IsWarrantyDateStartDateInputProperty); } set { SetProperty(IsWarrantyDateStartDateInputProperty, value); } }

        /// <summary>
        /// Computed by Fetch over the field manager once all other fields are loaded.
        /// CheckConcurrency compares it with the checksum of a freshly read copy of the row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(AssetTemplateWarrantyDateCycle), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32 => GetProperty(Crc32Property);

        #endregion

        #region Constructor

        /// <summary>
        /// Private so that callers go through the factory methods, which reach it through
        /// DataPortal.Create.
        /// </summary>
        AssetTemplateWarrantyDateCycle() { }

        /// <summary>
        /// Builds an instance from the reader's current row and marks it old, so that it counts as
        /// an existing record rather than a new one. CheckConcurrency uses it to get a fresh copy
        /// of the stored row.
        /// </summary>
        internal AssetTemplateWarrantyDateCycle(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Override Function

        /// <summary>
        /// The identity joins both keys with a colon, for example warranty 12 and cycle 3 give
        /// "12:3". Two objects with the same pair therefore share an identity.
        /// </summary>
        protected override object GetIdValue()
        {
            return string.Format("{0}:{1}", ReadProperty(AssetWarrantyIDProperty), ReadProperty(DateCycleIDProperty));
        }
        #endregion

        #region Authorization Rules

        /// <summary>
        /// All four permission methods return true, so the SecurityException branches in the
        /// factories and in Save are not reached as the code stands.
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
        /// DataPortal_Create runs locally and only checks rules, so the new object starts with zero
        /// keys and length, null dates and a zero checksum.
        /// </summary>
        public static AssetTemplateWarrantyDateCycle NewAssetWarrantyDateCycle()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateWarrantyDateCycle"));

            return DataPortal.Create<AssetTemplateWarrantyDateCycle>();
        }

        /// <summary>
        /// Throws a DataPortalException from DataPortal_Fetch when no row matches the pair.
        /// </summary>
        public static AssetTemplateWarrantyDateCycle GetDateCycle(int assetWarrantyID, int dateCycleID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateWarrantyDateCycle"));

            return DataPortal.Fetch<AssetTemplateWarrantyDateCycle>(new CriteriaDate(assetWarrantyID, dateCycleID));
        }

        /// <summary>
        /// Marked obsolete with the error flag set, so any call to it fails to compile. Deleting is
        /// done by marking the object deleted and saving, which reaches DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetWarrantyID, int dateCycleID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateWarrantyDateCycle"));

            DataPortal.Delete<AssetTemplateWarrantyDateCycle>(new CriteriaDate(assetWarrantyID, dateCycleID));
        }

        /// <summary>
        /// The checks run in a fixed order: delete permission for a deleted object, add permission
        /// for a new one, then edit permission for every save. Returns the object the data portal
        /// gives back, which callers should use from then on.
        /// </summary>
        public new AssetTemplateWarrantyDateCycle Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateWarrantyDateCycle"));

            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateWarrantyDateCycle"));

            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetTemplateWarrantyDateCycle"));

            return base.Save();
        }

        #endregion

        #region DataPortal Methods

        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        //================== Fetch Methods =====================
        private void DataPortal_Fetch(CriteriaDate criteriaDate)
        {
            // Opens its own connection context. If the procedure returns no row, it throws after
            // the reader is read once. It loads only the first row, so a second matching row would
            // be ignored.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyDateCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", criteriaDate.AssetWarrantyID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", criteriaDate.DateCycleID));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                            return;
                        }

                        throw new DataPortalException(ExceptionResources.AssetWarrantyDateCycleGet, this);
                    }
                }
            }
        }
        /// <summary>
        /// Column names here must match what AssetWarrantyDateCycleGet returns. Nullable getters
        /// are used for the two dates and the description, while the three integers are read as
        /// required values.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetWarrantyIDProperty, rdr.GetInt32("AssetWarrantyID"));
            LoadProperty(DateCycleIDProperty, rdr.GetInt32("DateCycleID"));
            LoadProperty(WarrantyLengthProperty, rdr.GetInt32("WarrantyDateLength"));
            LoadProperty(WarrantyDateStartDateProperty, rdr.GetNullableDateTime("WarrantyDateStartDate"));
            LoadProperty(WarrantyDateExpireDateProperty, rdr.GetNullableDateTime("WarrantyDateExpireDate"));
            LoadProperty(DateCycleDescProperty, rdr.GetNullableString("DateCycleDesc"));

            // The originals follow the keys just loaded, so after any fetch or reload the object
            // counts as unchanged in key terms.
            LoadProperty(OriginalDateCycleIDProperty, ReadProperty(DateCycleIDProperty));
            LoadProperty(OriginalAssetWarrantyIDProperty, ReadProperty(AssetWarrantyIDProperty));

            // This runs last so the checksum covers every field loaded above. Any field added to
            // Fetch must be loaded before this line, or the checksums from Fetch and from
            // CheckConcurrency would be computed over different states.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        //================== Insert Methods =====================
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The check for an existing pair runs before the insert command is built and
                // throws EntityExist if the pair is taken. The insert procedure is not called in
                // that case.
                this.CheckInsert(ReadProperty(AssetWarrantyIDProperty), ReadProperty(DateCycleIDProperty));

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyDateCycleInsert"))
                {
                    this.SetValues(ctx, cmd);
                    // The entered start date goes in and the procedure returns the start date it
                    // stored, which may have been computed by the database. The row, that date
                    // included, is read back below.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyDateStartDate", System.Data.DbType.DateTime, System.Data.ParameterDirection.InputOutput, 0, this.ReadProperty(WarrantyDateStartDateProperty)));

                    // Passing true requires rows to be affected, or an exception is raised with
                    // the AssetWarrantyDateCycleNew message. Reload then runs only after a
                    // successful write.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetWarrantyDateCycleNew, this);
                    this.Reload();
                }
            }
        }
        /// <summary>
        /// These are the parameters shared by insert and update. The start date is added by each
        /// caller because insert sends it and reads it back and update only sends it.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsWarrantyDateStartDateInput", this.ReadProperty(IsWarrantyDateStartDateInputProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", this.ReadProperty(DateCycleIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", this.ReadProperty(AssetWarrantyIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyLength", this.ReadProperty(WarrantyLengthProperty)));
        }

        //================== Update Methods =====================
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check must come first and uses the original keys, so the row
                // looked up is the one this instance was loaded from or last saved as.
                this.CheckConcurrency(ReadProperty(OriginalAssetWarrantyIDProperty), ReadProperty(OriginalDateCycleIDProperty));
                // When the keys have been edited, this makes sure the new pair does not already
                // belong to another row. Both checks run before any write, inside the same
                // transaction scope.
                this.CheckUpdate(ReadProperty(AssetWarrantyIDProperty), ReadProperty(DateCycleIDProperty));

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyDateCycleUpdate"))
                {
                    this.SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OriginalAssetWarrantyID", this.ReadProperty(OriginalAssetWarrantyIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OriginalDateCycleID", this.ReadProperty(OriginalDateCycleIDProperty)));

                    // With the flag set, the edited start date is sent. Otherwise the parameter is
                    // added with only a DbType and no value.
                    if (this.ReadProperty(IsWarrantyDateStartDateInputProperty))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyDateStartDate", this.ReadProperty(WarrantyDateStartDateProperty)));
                    }
                    else
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyDateStartDate", System.Data.DbType.DateTime));
                    }
                    // The fields are reloaded after the update, so the new checksum matches a fresh
                    // read of the row.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetWarrantyDateCycleUpdate, this);
                    this.Reload();
                }
            }
        }

        /// <summary>
        /// Reads the row just written back through Fetch. The input flag, which Fetch does not
        /// load, is left out of the checksum as it is for a fetched copy, and then kept.
        /// </summary>
        private void Reload()
        {
            bool isInput = this.ReadProperty(IsWarrantyDateStartDateInputProperty);
            LoadProperty(IsWarrantyDateStartDateInputProperty, false);
            // This reads by the current keys, which after an update are the new ones. Fetch then
            // sets the originals to these keys and recomputes the checksum.
            DataPortal_Fetch(new CriteriaDate(ReadProperty(AssetWarrantyIDProperty), ReadProperty(DateCycleIDProperty)));
            LoadProperty(IsWarrantyDateStartDateInputProperty, isInput);
        }

        //================== Delete Methods =====================
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletes by the current keys rather than the originals. The concurrency check inside
            // DataPortal_Delete looks up the row under those same keys.
            DataPortal_Delete(new CriteriaDate(ReadProperty(AssetWarrantyIDProperty), ReadProperty(DateCycleIDProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(CriteriaDate criteriaDate)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before the delete so that a row that is missing or has changed raises an
                // exception and nothing is removed.
                this.CheckConcurrency(criteriaDate.AssetWarrantyID, criteriaDate.DateCycleID);

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyDateCycleDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", criteriaDate.AssetWarrantyID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", criteriaDate.DateCycleID));
                    // Requires at least one affected row, or an exception is raised with the
                    // AssetWarrantyDateCycleDelete message.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetWarrantyDateCycleDelete, this);
                }
            }
        }


        //================== Check Methods =====================
        private void CheckConcurrency(int assetWarrantyID, int dateCycleID)
        {
            // Stays null when the lookup returns no row, and that is how the missing case is
            // detected below.
            AssetTemplateWarrantyDateCycle newDateCycle = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyDateCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", assetWarrantyID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", dateCycleID));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            // The reader constructor runs Fetch, so this copy's checksum is
                            // computed exactly as this instance's was when it was last loaded. Its
                            // input flag is false, which matches Reload leaving the flag false
                            // while computing.
                            newDateCycle = new AssetTemplateWarrantyDateCycle(rdr);
                        }
                    }
                }
            }

            if (object.Equals(newDateCycle, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetTemplateWarrantyDateCycle"), this);
            }

            // Any difference in a checksummed field between the held state and the stored row ends
            // the save here. A held checksum of zero, as on an object that was never fetched, will
            // differ from a real row's checksum unless that checksum also happens to be zero.
            if (!this.ReadProperty(Crc32Property).Equals(newDateCycle.Crc32))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetTemplateWarrantyDateCycle"), this);

            }
        }

        private void CheckInsert(int assetWarrantyID, int dateCycleID)
        {
            // The procedure signals an existing row by returning a scalar. A null result, which
            // includes an empty result set, means the pair is free.
            bool existVerify = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyDateCycleIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", assetWarrantyID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", dateCycleID));
                    existVerify = !object.Equals(cmd.ExecuteScalar(), null);
                }
            }

            if (existVerify)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        private void CheckUpdate(int assetWarrantyID, int dateCycleID)
        {
            // Compares the original pair with the pair being saved. For example, original 5:2
            // saved as 5:2 gives None and returns at once, while 5:2 saved as 5:3 checks that 5:3
            // does not already exist.
            if (Function.GetChangeState(ReadProperty(OriginalAssetWarrantyIDProperty), assetWarrantyID, ReadProperty(OriginalDateCycleIDProperty), dateCycleID).Equals(ChangeState.None))
            {
                return;
            }
            else
            {
                this.CheckInsert(assetWarrantyID, dateCycleID);
            }

        }
        #endregion

        #region Criteria

        /// <summary>
        /// Immutable carrier for the key pair passed to the fetch and delete data portal methods.
        /// It is serializable so it can be sent through the data portal.
        /// </summary>
        [Serializable]
        private class CriteriaDate
        {
            private int _assetWarrantyID;
            public int AssetWarrantyID { get { return _assetWarrantyID; } }

            private int _dateCycleID;
            public int DateCycleID { get { return _dateCycleID; } }

            public CriteriaDate(int assetWarrantyID, int dateCycleID)
            {
                this._assetWarrantyID = assetWarrantyID;
                this._dateCycleID = dateCycleID;
            }
        }
        #endregion
    }
}
