/*
 * Keeps one holiday record as an editable CSLA object and moves it between callers and the
 * database through the data portal. Rows are read from the faster.TLHolidayGet stored procedure by
 * ID. Each load, insert or update takes a snapshot of the date and description and a checksum of
 * the fields. Before an update or delete, the row is read again and its checksum is compared with
 * the stored one, so a row changed since the load is refused. New or changed dates and
 * descriptions are first looked up among existing rows, and a match stops the save. Dates are
 * stored in UTC and returned in local time.
 */
using System;
using System.Data;
using System.Security;

using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLHoliday (editable root object).<br/>
    /// </summary>
    [Serializable]
    public class TLHoliday : BusinessBase<TLHoliday>
    {
        #region Business Methods

        /// <summary>
        /// Data access reads these fields raw with ReadProperty, so the date fields hold UTC values
        /// there, while the public getters convert them to local time.
        /// </summary>
        private static readonly PropertyInfo<int> HolidayIDProperty = RegisterProperty<int>(new PropertyInfo<int>("HolidayID", "Holiday ID"));
        private static readonly PropertyInfo<DateTime> HolidayProperty = RegisterProperty<DateTime>(new PropertyInfo<DateTime>("Holiday", "Holiday"));
        private static readonly PropertyInfo<string> HolidayDescProperty = RegisterProperty<string>(new PropertyInfo<string>("HolidayDesc", "Holiday Description"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// OriginalHoliday and OriginalHolidayDesc keep the values as they were at the last load or
        /// save. CheckUpdate compares them with the current values to decide which duplicate
        /// lookups it needs.
        /// </summary>
        private static readonly PropertyInfo<DateTime> OriginalHolidayProperty = RegisterProperty<DateTime>(new PropertyInfo<DateTime>("OriginalHoliday", "Original Holiday"));
        private static readonly PropertyInfo<string> OriginalHolidayDescProperty = RegisterProperty<string>(new PropertyInfo<string>("OriginalHolidayDesc", "Original Holiday Description"));
        /// <summary>
        /// Crc32 is loaded only in Fetch, DataPortal_Insert and DataPortal_Update, never by a
        /// setter. It therefore describes the row as last read or written, and CheckConcurrency
        /// compares it with the checksum from a fresh read.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(new PropertyInfo<uint>("Crc32", "Checksum"));

        /// <summary>
        /// Gets the <see cref="HolidayID"/> property.
        /// </summary>
        public int HolidayID
        {
            get { return GetProperty<int>(HolidayIDProperty); }
        }

        /// <summary>
        /// Gets or sets the <see cref="Holiday"/> property.
        /// </summary>
        public DateTime Holiday
        {
            // The setter converts to UTC before storing and the getter converts back. The field
            // and the stored-procedure parameters carry UTC while callers see local time.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty<DateTime>(HolidayProperty)); }
            set { SetProperty<DateTime>(HolidayProperty, FASTER.Application.Common.Function.ToUtc(value)); }
        }

        /// <summary>
        /// Gets or sets the <see cref="HolidayDesc"/> property.
        /// </summary>
        public string HolidayDesc
        {
            get { return GetProperty<string>(HolidayDescProperty); }
            set { SetProperty<string>(HolidayDescProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <see cref="IsObsolete"/> property.
        /// </summary>
        public bool IsObsolete
        {
            get { return GetProperty<bool>(IsObsoleteProperty); }
            set { SetProperty<bool>(IsObsoleteProperty, value); }
        }

        
        /// <summary>
        /// Gets the <see cref="OriginalHoliday"/> property.
        /// </summary>
        public DateTime OriginalHoliday
        {
            // Read-only here. Fetch, DataPortal_Insert and DataPortal_Update set it to the stored
            // Holiday value.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty<DateTime>(OriginalHolidayProperty)); }
        }

        /// <summary>
        /// Gets the <see cref="OriginalHolidayDesc"/> property.
        /// </summary>
        public string OriginalHolidayDesc
        {
            get { return GetProperty<string>(OriginalHolidayDescProperty); }
        }

        /// <summary>
        /// Gets the <see cref="Crc32"/> property.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty<uint>(Crc32Property); }
        }

        /// <summary>
        /// Gets the ID value for this object.
        /// </summary>
        /// <returns>The unique ID for this object.</returns>
        protected override object GetIdValue()
        {
            // The identity value is the holiday date in local time, not HolidayID.
            return Function.ToLocalTime(GetProperty<DateTime>(HolidayProperty));
        }

        #endregion

        #region Business Rules

        /// <summary>
        /// Adds the business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // A new object starts without a description, so Required leaves it invalid until one
            // is set. MaxLength rejects, for example, a 61-character description.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(HolidayDescProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(HolidayDescProperty, 60));
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Private, so instances come only from NewTLHoliday, Get or the reader constructor.
        /// </summary>
        private TLHoliday()
        { /* require use of factory methods */}

        /// <summary>
        /// Builds an already-saved instance straight from a reader row. CheckConcurrency uses it to
        /// get the current row and that row's checksum.
        /// </summary>
        internal TLHoliday(NullableDataReader rdr)
        {
            // MarkOld comes before loading so the instance counts as existing, as a row read from
            // the database is, and not as new.
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Checks if the current user can add a Holiday.
        /// </summary>
        /// <returns><c>true</c> if the user can add a Holiday; otherwise, <c>false</c>.</returns>
        public static bool CanAddObject()
        {
            // Each Can method here returns true, so the permission checks in the factory and Save
            // methods pass as the code stands.
            return true;
        }

        /// <summary>
        /// Checks if the current user can retrieve Holiday.
        /// </summary>
        /// <returns><c>true</c> if the user can retrieve a Holiday; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Checks if the current user can delete Holiday.
        /// </summary>
        /// <returns><c>true</c> if the user can delete a Holiday; otherwise, <c>false</c>.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Checks if the current user can edit Holiday.
        /// </summary>
        /// <returns><c>true</c> if the user can edit a Holiday; otherwise, <c>false</c>.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        public static TLHoliday NewTLHoliday()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLHoliday"));

            // Goes to DataPortal_Create, which runs locally and only checks rules, so no database
            // call is made.
            return DataPortal.Create<TLHoliday>();
        }

        /// <summary>
        /// Loads the <see cref="TLHoliday"/> with the given ID.
        /// </summary>
        public static TLHoliday Get(int holidayID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLHoliday"));
            // The int criterion routes to DataPortal_Fetch(int). An ID with no row raises a
            // DataPortalException.
            return DataPortal.Fetch<TLHoliday>(holidayID);
        }

      
        #endregion

        #region Save Methods

        /// <summary>
        /// Saves the TLHoliday record.
        /// </summary>
        /// <returns></returns>
        public new TLHoliday Save()
        {
            // The checks run in the order delete, add, edit. The edit check applies to every save,
            // including inserts and deletes.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLHoliday"));

            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLHoliday"));

            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLHoliday"));

            return base.Save();
        }

        /// <summary>
        /// Marks the <see cref="TLHoliday"/> as deleted.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(DateTime holiday)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLHoliday"));
            DataPortal.Delete<TLHoliday>(new SingleCriteria<TLHoliday, DateTime>(holiday));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal keeps creation on the calling side of the data portal. CheckObjectRules runs
        /// every rule so the broken-rule state of the empty object is correct from the start.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLHolidayGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_HolidayID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used. An empty result means the ID is unknown.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.TLHolidayGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by Get and the reader constructor. It loads the four columns, then the snapshot,
        /// then the checksum.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<int>(HolidayIDProperty, dr.GetInt32("HolidayID"));
            LoadProperty<DateTime>(HolidayProperty, dr.GetDateTime("Holiday"));
            LoadProperty<string>(HolidayDescProperty, dr.GetString("HolidayDesc"));
            LoadProperty<bool>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));

            // The snapshot is copied from the fields just loaded, so CheckUpdate sees no change
            // until a setter runs.
            LoadProperty<DateTime>(OriginalHolidayProperty, ReadProperty(HolidayProperty));
            LoadProperty<string>(OriginalHolidayDescProperty, ReadProperty(HolidayDescProperty));
            // The checksum is computed last, after the snapshot fields are filled. A fresh
            // instance built from the same unchanged row in CheckConcurrency therefore goes
            // through the same steps from the same values.
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
        }
        

        /// <summary>
        /// Insert, update and delete each run under a TransactionScope, so their check queries and
        /// the write share one ambient transaction.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The duplicate check runs before the insert command. A clash stops the save with
                // EntityExist and nothing is written.
                CheckInsert(ReadProperty(HolidayProperty), ReadProperty(HolidayDescProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLHolidayInsert"))
                {
                    SetParameters(ctx, cmd);
                    // The new key comes back in this output parameter. The update path sends the
                    // key as an input instead.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_HolidayID", DbType.Int32));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLHolidayNew, this);

                    // After the write, the new ID, the snapshot and the checksum are loaded as in
                    // Fetch, so the instance can be updated later without being reloaded.
                    LoadProperty<int>(HolidayIDProperty, (int)cmd.Parameters["@p_HolidayID"].Value);
                    LoadProperty<DateTime>(OriginalHolidayProperty, ReadProperty(HolidayProperty));
                    LoadProperty<string>(OriginalHolidayDescProperty, ReadProperty(HolidayDescProperty));
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update. It passes the raw UTC date through ReadProperty, not the
        /// local-time getter.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Holiday", ReadProperty(HolidayProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_HolidayDesc", ReadProperty(HolidayDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("Holiday DataPortal_Update");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                // Concurrency is checked first, so a row changed or removed by someone else fails
                // before the duplicate lookup and the write.
                CheckConcurrency(ReadProperty(HolidayIDProperty));
                CheckUpdate(ReadProperty(HolidayProperty), ReadProperty(HolidayDescProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLHolidayUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_HolidayID", ReadProperty<int>(HolidayIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLHolidayUpdate, this);
                    // The snapshot and checksum are refreshed after the write so the same instance
                    // can be saved again. Without this, the next CheckConcurrency would compare
                    // the new row against the checksum taken from the old one.
                    LoadProperty<DateTime>(OriginalHolidayProperty, ReadProperty(HolidayProperty));
                    LoadProperty<string>(OriginalHolidayDescProperty, ReadProperty(HolidayDescProperty));
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("Holiday DataPortal_Delete");
            // Self-deletion reuses the ID-based delete with this instance's own key.
            DataPortal_Delete(ReadProperty<int>(HolidayIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                // This uses this instance's Crc32, so the delete fails if the row changed after
                // this instance loaded it.
                CheckConcurrency(criteria);

                // When other rows still refer to this HolidayID, a foreign-key error is raised
                // before the delete procedure runs.
                if (Security.ForeignKeyInfoList.GetForeignKeyCount("HolidayID", criteria) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLHolidayDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_HolidayID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLHolidayDelete, this);
                }
            }
        }

        #endregion

        #region Check Methods

        /// <summary>
        /// Runs up to two lookups on faster.TLHolidayGet and throws EntityExist if either one
        /// returns a value.
        /// </summary>
        private void CheckInsert(DateTime holiday, string holidayDesc)
        {

            bool bExists = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLHolidayGet"))
                {

                    cmd.Parameters.Add(ctx.CreateParameter("@p_Holiday", holiday));
                    // ExecuteScalar gives null when no row comes back, so any non-null result
                    // counts as a match.
                    bExists = (!Object.Equals(cmd.ExecuteScalar(), null));
                    if (!bExists)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_HolidayDesc", holidayDesc));
                        // The same command is reused: the description is added and the date
                        // parameter is cleared, so the second lookup goes by description. A new
                        // date whose description is already in use passes the first lookup and
                        // fails the second.
                        cmd.Parameters["@p_Holiday"].Value = null;
                        bExists = (!Object.Equals(cmd.ExecuteScalar(), null));
                    }
                }
            }

            if (bExists)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        private void CheckUpdate(DateTime holiday, string holidayDesc)
        {

            bool bExists = false;
            // GetChangeState compares the snapshot with the new values.
            ChangeState changeState = Function.GetChangeState(ReadProperty(OriginalHolidayProperty), holiday, ReadProperty(OriginalHolidayDescProperty), holidayDesc);
            // When neither value changed there is nothing to look up. Looking up unchanged values
            // could also find this record's own row.
            if (changeState.Equals(ChangeState.NoChange))
                return;


            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLHolidayGet"))
                {

                    // Only changed values are looked up. ParamOneOnly checks the date,
                    // ParamTwoOnly checks the description, and any other state checks both in the
                    // same two-step order as CheckInsert.
                    if (changeState.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Holiday", holiday));
                        bExists = (!Object.Equals(cmd.ExecuteScalar(), null));
                    }
                    else if (changeState.Equals(ChangeState.ParamTwoOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_HolidayDesc", holidayDesc));
                        bExists = (!Object.Equals(cmd.ExecuteScalar(), null));
                    }
                    else
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Holiday", holiday));
                        bExists = (!Object.Equals(cmd.ExecuteScalar(), null));
                        if (!bExists)
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_HolidayDesc", holidayDesc));
                            cmd.Parameters["@p_Holiday"].Value = null;
                            bExists = (!Object.Equals(cmd.ExecuteScalar(), null));
                        }
                    }
                }
            }

            if (bExists)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        private void CheckConcurrency(int holidayID)
        {
            // Reads the row again by ID into a new instance, whose Fetch computes its own
            // checksum.
            TLHoliday current = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLHolidayGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_HolidayID", holidayID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            current = new TLHoliday(dr);
                        }
                    }
                }
            }

            // No row means it was removed after this instance loaded it.
            if (Object.Equals(current, null))
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "TLHoliday"), this);

            // A different checksum means the stored row no longer matches what this instance
            // loaded, for example after another save changed the description.
            if (!ReadProperty<uint>(Crc32Property).Equals(current.Crc32))
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "TLHoliday"), this);
        }

        #endregion

    }
}
