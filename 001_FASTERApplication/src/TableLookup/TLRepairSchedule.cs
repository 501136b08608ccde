using System;
using System.Security;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Editable schedule entry. Saves reject a Schedule name already in the table, and updates and
    /// deletes compare a checksum taken at load time with one taken from a fresh read, so a row
    /// changed by someone else since it was loaded is refused.
    /// </summary>
    [Serializable()]
    public class TLRepairSchedule : BusinessBase<TLRepairSchedule>
    {
        #region Business Methods

        /// <summary>
        /// Maintains metadata about <see cref="RepairScheduleID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> RepairScheduleIDProperty = 
            RegisterProperty<int>(typeof(TLRepairSchedule), new PropertyInfo<int>("RepairScheduleID", "ID"));
        /// <summary>
        /// Gets the ID value.
        /// </summary>
        public int RepairScheduleID
        {
            // Read-only to callers; only the fetch and the insert's output parameter set it.
            get { return GetProperty(RepairScheduleIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Schedule"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> ScheduleProperty = 
            RegisterProperty<string>(typeof(TLRepairSchedule), new PropertyInfo<string>("Schedule", "Schedule"));
        /// <summary>
        /// Gets or sets the Schedule value.
        /// </summary>
        /// <value>A <see cref="System.String"/> value.</value>
        public string Schedule
        {
            get { return GetProperty(ScheduleProperty); }
            set { SetProperty(ScheduleProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="SpecialUse1"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty<string>(a => a.SpecialUse1);
        /// <summary>
        /// Gets or sets the SpecialUse1 value.
        /// </summary>
        /// <value>A <see cref="System.String"/> value.</value>
        public string SpecialUse1
        {
            get { return GetProperty(SpecialUse1Property); }
            set { SetProperty(SpecialUse1Property, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="SpecialUse2"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty<string>(a => a.SpecialUse2);
        /// <summary>
        /// Gets or sets the SpecialUse2 value.
        /// </summary>
        /// <value>A <see cref="System.String"/> value.</value>
        public string SpecialUse2
        {
            get { return GetProperty(SpecialUse2Property); }
            set { SetProperty(SpecialUse2Property, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="SpecialUse3"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty<string>(a => a.SpecialUse3);
        /// <summary>
        /// Gets or sets the SpecialUse3 value.
        /// </summary>
        /// <value>A <see cref="System.String"/> value.</value>
        public string SpecialUse3
        {
            get { return GetProperty(SpecialUse3Property); }
            set { SetProperty(SpecialUse3Property, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="SpecialUse4"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty<string>(a => a.SpecialUse4);
        /// <summary>
        /// Gets or sets the SpecialUse4 value.
        /// </summary>
        /// <value>A <see cref="System.String"/> value.</value>
        public string SpecialUse4
        {
            get { return GetProperty(SpecialUse4Property); }
            set { SetProperty(SpecialUse4Property, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsObsolete"/> property.
        /// </summary>
        public static readonly PropertyInfo<bool> IsObsoleteProperty = 
            RegisterProperty<bool>(typeof(TLRepairSchedule), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Gets or sets the Is Obsolete value.
        /// </summary>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Crc32"/> property.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = 
            RegisterProperty<uint>(typeof(TLRepairSchedule), new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Gets the Checksum value.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="OriginalSchedule"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> OriginalScheduleProperty = 
            RegisterProperty<string>(typeof(TLRepairSchedule), new PropertyInfo<string>("OriginalSchedule", "Original Schedule"));
        /// <summary>
        /// Gets the Original Schedule value.
        /// </summary>
        public string OriginalSchedule
        {
            get { return GetProperty(OriginalScheduleProperty); }
        }

        /// <summary>
        /// Returns the identifier value of this instance.
        /// </summary>
        /// <returns>
        /// The RepairScheduleID of this instance.
        /// </returns>
        protected override object GetIdValue()
        {
            return RepairScheduleID;
        }

        #endregion

        #region Object Authorization

        /// <summary>
        /// Adds the business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // The name must be present and at most 25 characters; the rules are rechecked at
            // create time so a blank new object starts out invalid.
            BusinessRules.AddRule(new Required(ScheduleProperty));
            BusinessRules.AddRule(new MaxLength(ScheduleProperty, 25));
        }

        /// <summary>
        /// Determines whether this instance can add object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can add object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            // Every permission check in this class returns true, so the SecurityException branches
            // in the factory methods are never reached as written.
            return true;
        }

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can delete object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can delete object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can edit object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can edit object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="TLRepairSchedule"/> object, if user is authorized.
        /// </summary>
        public static TLRepairSchedule NewTLRepairSchedule()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLRepairSchedule"));

            return DataPortal.Create<TLRepairSchedule>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLRepairSchedule"/> object, based on given RepairScheduleID.
        /// </summary>
        /// <param name="repairScheduleID">The RepairScheduleID.</param>
        /// <returns>A reference to the fetched <see cref="TLRepairSchedule"/> object.</returns>
        public static TLRepairSchedule Get(int repairScheduleID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairSchedule"));

            return DataPortal.Fetch<TLRepairSchedule>(repairScheduleID);
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="TLRepairSchedule"/> object, based on given RepairScheduleID.
        /// </summary>
        /// <param name="repairScheduleID">The RepairScheduleID.</param>
        public static void Delete(int repairScheduleID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLRepairSchedule"));

            DataPortal.Delete<TLRepairSchedule>(repairScheduleID);
        }

        /// <summary>
        /// Factory method. Saves a <see cref="TLRepairSchedule"/> object, if it has changes and user is authorized.
        /// </summary>
        public TLRepairSchedule Save()
        {
            // Checks run delete, then add, then edit; the edit check applies to every save,
            // including new and deleted objects.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLRepairSchedule"));

            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLRepairSchedule"));

            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLRepairSchedule"));

            return base.Save();
        }

        /// <summary>
        /// Used to fetch a default blank instance of the object.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs locally with no database call, only to evaluate the Required and MaxLength
            // rules on the empty object.
            CheckObjectRules();
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TLRepairSchedule"/> class.
        /// </summary>
        private TLRepairSchedule()
        { /* require use of factory methods */ }

        /// <summary>
        /// Creates an instance of this class, loading it from the given reader
        /// </summary>
        /// <param name="rdr">The data reader.</param>
        internal TLRepairSchedule(NullableDataReader rdr)
        {
            // Marked old so a save of this instance would be routed to update rather than insert.
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="TLRepairSchedule"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The RepairScheduleID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairScheduleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairScheduleID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.TLRepairScheduleGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="TLRepairSchedule"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(RepairScheduleIDProperty, rdr.GetInt32("RepairScheduleID"));
            LoadProperty(ScheduleProperty, rdr.GetString("Schedule"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            // Snapshot of the loaded name, compared later in CheckUpdate.
            LoadProperty(OriginalScheduleProperty, Schedule);
            // Property checks are bypassed so the nullable SpecialUse values can be assigned
            // through the setters while loading.
            using (BypassPropertyChecks)
            {
                SpecialUse1 = rdr.GetNullableString("SpecialUse1");
                SpecialUse2 = rdr.GetNullableString("SpecialUse2");
                SpecialUse3 = rdr.GetNullableString("SpecialUse3");
                SpecialUse4 = rdr.GetNullableString("SpecialUse4");
            }
            // The checksum is taken after the SpecialUse fields are set, so it covers every loaded
            // field. Keep this order: the fresh copy built in CheckConcurrency loads through the
            // same method, and both checksums must cover the same fields to match.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Inserts a new <see cref="TLRepairSchedule"/> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The duplicate-name check opens its own connection; both run inside the
                // transaction scope of this method.
                CheckInsert(Schedule);

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairScheduleInsert"))
                {
                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_RepairScheduleID", System.Data.DbType.Int32));

                    // A result of zero affected rows is passed to CheckRowsAffected, which is
                    // given the error to raise.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLRepairScheduleNew, this);

                    // The new ID is only readable from the output parameter after ExecuteNonQuery
                    // has run.
                    LoadProperty(RepairScheduleIDProperty, (int)cmd.Parameters["@p_RepairScheduleID"].Value);
                    // Re-taken after insert so a later update of this same instance passes the
                    // concurrency check.
                    LoadProperty(OriginalScheduleProperty, Schedule);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Updates a <see cref="TLRepairSchedule"/> object's properties in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency runs before the name check so a stale or deleted row is reported
                // first.
                CheckConcurrency(ReadProperty(RepairScheduleIDProperty));
                CheckUpdate(Schedule);

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairScheduleUpdate"))
                {
                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairScheduleID", ReadProperty(RepairScheduleIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLRepairScheduleUpdate, this);

                    // Refreshed so that saving the same instance again compares against the values
                    // just written.
                    LoadProperty(OriginalScheduleProperty, Schedule);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        
        /// <summary>
        /// Load command object with <see cref="CommandWrapper"/> parameters for the current <see cref="TLRepairSchedule"/> object.
        /// </summary>
        /// <param name="ctx">The database connection context.</param>
        /// <param name="cmd">The database command object.</param>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Schedule", ReadProperty(ScheduleProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            // Bypassing checks lets nullable SpecialUse values be read out without rule or
            // authorization checks.
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_RepairScheduleSpecialUse1", SpecialUse1));
                cmd.Parameters.Add(ctx.CreateParameter("@p_RepairScheduleSpecialUse2", SpecialUse2));
                cmd.Parameters.Add(ctx.CreateParameter("@p_RepairScheduleSpecialUse3", SpecialUse3));
                cmd.Parameters.Add(ctx.CreateParameter("@p_RepairScheduleSpecialUse4", SpecialUse4));
            }
        }

        /// <summary>
        /// Deletes an instance of <see cref="TLRepairSchedule"/> from the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            CheckConcurrency(ReadProperty(RepairScheduleIDProperty));
            DataPortal_Delete(ReadProperty(RepairScheduleIDProperty));
        }

        /// <summary>
        /// Deletes an instance of <see cref="TLRepairSchedule"/> from the database.
        /// </summary>
        /// <param name="criteria">The primary key value.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Also reached from the static Delete(int); there the instance was never fetched,
                // so the checksum comparison is made only in DataPortal_DeleteSelf.

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairScheduleDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairScheduleID", criteria));
                    
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLRepairScheduleDelete, this);
                }
            }
        }

        #endregion

        #region Validation

        private void CheckInsert(string schedule)
        {
            bool check = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairScheduleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Schedule", schedule));

                    // Any non-null scalar means a row with that name exists; an empty result is
                    // treated as no duplicate.
                    check = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            if (check)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        private void CheckUpdate(string schedule)
        {
            bool check = false;

            // Renaming to the same value, or leaving the name as it was, skips the lookup, so
            // saving an unchanged record does not find itself as a duplicate.
            if (Function.GetChangeState(ReadProperty(OriginalScheduleProperty), schedule).Equals(ChangeState.NoChange))
                return;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairScheduleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Schedule", schedule));

                    check = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            if (check)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Reloads the row through the same Fetch path so both checksums come from identical
        /// fields; throws if the row is gone or its checksum differs from the one this instance
        /// holds.
        /// </summary>
        private void CheckConcurrency(int repairScheduleID)
        {
            TLRepairSchedule tlrepairschedule = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairScheduleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairScheduleID", repairScheduleID));


                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            tlrepairschedule = new TLRepairSchedule(rdr);
                        }
                    }
                }
            }

            if (object.Equals(tlrepairschedule, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLRepairSchedule"), this);

            if (ReadProperty(Crc32Property).Equals(tlrepairschedule.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLRepairSchedule"), this);
        }

        #endregion
    }
}
