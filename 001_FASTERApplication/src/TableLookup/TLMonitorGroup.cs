/*
 * Loads, validates and saves one monitor group lookup row through CSLA, calling the
 * faster.TLMonitorGroup stored procedures on the multi-tenant connection manager. Get fetches a
 * row by its code, NewTLMonitorGroup creates an unsaved object, and Save hands the object to the
 * data portal, which routes it to insert, update or delete-self by its state. Each load or save
 * records the code and description as "original" values and takes a checksum of the fields.
 * Updates and deletes first reload the row by ID and compare checksums so that stale edits are
 * refused. Inserts and updates query for rows with the same code or description before they write.
 */
using System;
using System.Text;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Editable business object for one monitor group. The numeric ID is read-only and comes from
    /// the database. The code and description are user-editable, and the duplicate checks guard
    /// them.
    /// </summary>
    [Serializable]
    public class TLMonitorGroup : BusinessBase<TLMonitorGroup>
    {
        #region Business Methods

        /// <summary>
        /// The identity column is set only by Fetch or by the insert's output parameter, so the
        /// public property has no setter.
        /// </summary>
        private static readonly PropertyInfo<int> MonitorGroupIDProperty =
            RegisterProperty<int>(typeof(TLMonitorGroup), new PropertyInfo<int>("MonitorGroupID", "Monitor Group ID"));
        private static readonly PropertyInfo<string> MonitorGroupProperty =
            RegisterProperty<string>(typeof(TLMonitorGroup), new PropertyInfo<string>("MonitorGroup", "Monitor Group"));
        private static readonly PropertyInfo<string> MonitorGroupDescProperty =
            RegisterProperty<string>(typeof(TLMonitorGroup), new PropertyInfo<string>("MonitorGroupDesc", "Monitor Group Description"));
        public static readonly PropertyInfo<string> SpecialUse1Property =
            RegisterProperty<string>(typeof(TLMonitorGroup), new PropertyInfo<string>("SpecialUse1", "Special Use 1"));
        public static readonly PropertyInfo<string> SpecialUse2Property =
            RegisterProperty<string>(typeof(TLMonitorGroup), new PropertyInfo<string>("SpecialUse2", "Special Use 2"));
        public static readonly PropertyInfo<string> SpecialUse3Property =
            RegisterProperty<string>(typeof(TLMonitorGroup), new PropertyInfo<string>("SpecialUse3", "Special Use 3"));
        public static readonly PropertyInfo<string> SpecialUse4Property =
            RegisterProperty<string>(typeof(TLMonitorGroup), new PropertyInfo<string>("SpecialUse4", "Special Use 4"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty<bool>(typeof(TLMonitorGroup), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Holds the code as last loaded or saved. CheckUpdate compares against it to learn which
        /// fields changed, and the foreign-key check on delete looks it up instead of an unsaved
        /// edit.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalMonitorGroupProperty =
            RegisterProperty<string>(typeof(TLMonitorGroup), new PropertyInfo<string>("OriginalMonitorGroup", "Original MonitorGroup"));
        private static readonly PropertyInfo<string> OriginalMonitorGroupDescProperty =
            RegisterProperty<string>(typeof(TLMonitorGroup), new PropertyInfo<string>("OriginalMonitorGroupDesc", "Original Monitor Group Description"));
        /// <summary>
        /// Holds a checksum of the field manager, taken at load and after each save.
        /// CheckConcurrency compares it with the checksum of the row as it is stored now.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property =
            RegisterProperty<uint>(typeof(TLMonitorGroup), new PropertyInfo<uint>("Crc32", "Checksum"));

        public int MonitorGroupID
        {
            get { return GetProperty(MonitorGroupIDProperty); }
        }

        public string MonitorGroup
        {
            get { return GetProperty(MonitorGroupProperty); }
            set { SetProperty(MonitorGroupProperty, value); }
        }

        public string MonitorGroupDesc
        {
            get { return GetProperty(MonitorGroupDescProperty); }
            set { SetProperty(MonitorGroupDescProperty, value); }
        }

        public string SpecialUse1
        {
            get { return GetProperty(SpecialUse1Property); }
            set { SetProperty(SpecialUse1Property, value); }
        }

        public string SpecialUse2
        {
            get { return GetProperty(SpecialUse2Property); }
            set { SetProperty(SpecialUse2Property, value); }
        }

        public string SpecialUse3
        {
            get { return GetProperty(SpecialUse3Property); }
            set { SetProperty(SpecialUse3Property, value); }
        }

        public string SpecialUse4
        {
            get { return GetProperty(SpecialUse4Property); }
            set { SetProperty(SpecialUse4Property, value); }
        }

        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        public string OriginalMonitorGroup
        {
            get { return GetProperty(OriginalMonitorGroupProperty); }
        }

        public string OriginalMonitorGroupDesc
        {
            get { return GetProperty(OriginalMonitorGroupDescProperty); }
        }

        public uint Crc32
        {
            get { return GetProperty(Crc32Property);}
        }

        #endregion

        #region Factory Methods

        private TLMonitorGroup()
        { /* require use of factory methods */ }

        /// <summary>
        /// Builds an already-existing (old) object straight from a reader row. CheckConcurrency
        /// uses it to hold the current database row.
        /// </summary>
        private TLMonitorGroup(NullableDataReader dr)
        {
            MarkOld();
            Fetch(dr);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The identity reported to CSLA is the code rather than the numeric ID, which an unsaved
        /// object has not yet been given.
        /// </summary>
        protected override object GetIdValue()
        {
            return (ReadProperty(MonitorGroupProperty));
        }

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Both fields are required and length-capped. For example, the code "ABCDE" has 5
            // characters, breaks the 4-character limit, and leaves the object invalid until it is
            // shortened.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(MonitorGroupProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(MonitorGroupDescProperty));

            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(MonitorGroupProperty, 4));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(MonitorGroupDescProperty, 60));
        }

        #endregion

        #region Permission Policies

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

        #region Data Access

        /// <summary>
        /// Creates the object through the data portal, where DataPortal_Create runs the rules on
        /// the new, empty object.
        /// </summary>
        public static TLMonitorGroup NewTLMonitorGroup()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLMonitorGroup"));

            return DataPortal.Create<TLMonitorGroup>();
        }

        /// <summary>
        /// Fetches by code. DataPortal_Fetch throws when no row matches, so a null result is never
        /// returned for a missing code.
        /// </summary>
        public static TLMonitorGroup Get(string monitorGroup)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLMonitorGroup"));

            return DataPortal.Fetch<TLMonitorGroup>(monitorGroup);
        }

        /// <summary>
        /// The error flag on Obsolete makes any call a compile error. Deletion instead goes through
        /// marking the object deleted and saving it, which reaches DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(string monitorGroup)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLMonitorGroup"));

            DataPortal.Delete<TLMonitorGroup>(new SingleCriteria<TLMonitorGroup, string>(monitorGroup));
        }

        /// <summary>
        /// Checks permission for the pending operation, then base.Save dispatches to insert, update
        /// or delete-self. The edit check applies in every case, including deletes and inserts.
        /// Because every Can method here returns true, none of these checks throws.
        /// </summary>
        public TLMonitorGroup Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLMonitorGroup"));
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLMonitorGroup"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLMonitorGroup"));

            return base.Save();
        }

        /// <summary>
        /// RunLocal keeps creation on the calling side. CheckObjectRules evaluates the rules at
        /// once, so the Required rules mark a new object invalid until a code and description are
        /// set.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// Looks up by code only. A missing row raises the TLMonitorGroupGet error rather than
        /// leaving an empty object.
        /// </summary>
        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLMonitorGroupGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MonitorGroup", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLMonitorGroupGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by DataPortal_Fetch and the reader constructor. LoadProperty writes values
        /// without running rules or marking the object dirty. The originals are copied from the
        /// values just loaded, so a freshly loaded object reads as unchanged to CheckUpdate.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(MonitorGroupIDProperty, dr.GetInt32("MonitorGroupID"));
            LoadProperty(MonitorGroupProperty, dr.GetString("MonitorGroup"));
            LoadProperty(MonitorGroupDescProperty, dr.GetString("MonitorGroupDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));

            LoadProperty(OriginalMonitorGroupProperty, ReadProperty(MonitorGroupProperty));
            LoadProperty(OriginalMonitorGroupDescProperty, ReadProperty(MonitorGroupDescProperty));

            using (BypassPropertyChecks)
            {
                SpecialUse1 = dr.GetNullableString("SpecialUse1");
                SpecialUse2 = dr.GetNullableString("SpecialUse2");
                SpecialUse3 = dr.GetNullableString("SpecialUse3");
                SpecialUse4 = dr.GetNullableString("SpecialUse4");
            }
            // The checksum is taken after the SpecialUse fields are set, so it covers the same
            // fields as the checksum recomputed after a save.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// The transaction scope makes the duplicate check and the insert commit or roll back
        /// together.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Refuses the insert before anything is written if the code or description already
                // exists.
                CheckInsert(ReadProperty(MonitorGroupProperty), ReadProperty(MonitorGroupDescProperty));
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLMonitorGroupInsert"))
                {
                    SetParameters(ctx, cmd);
                    // Output parameter that receives the new row's ID from the procedure.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_MonitorGroupID", System.Data.DbType.Int32));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLMonitorGroupNew, this);

                    // Refreshes the ID, the originals and the checksum from what was just saved. A
                    // later update of the same object then compares against the saved state.
                    LoadProperty(MonitorGroupIDProperty, (int)cmd.Parameters["@p_MonitorGroupID"].Value);
                    LoadProperty(OriginalMonitorGroupProperty, ReadProperty(MonitorGroupProperty));
                    LoadProperty(OriginalMonitorGroupDescProperty, ReadProperty(MonitorGroupDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Adds the parameters common to insert and update, using the current, possibly edited
        /// values. Each caller then adds the ID parameter its procedure needs: an output for
        /// insert, an input for update.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_MonitorGroup", ReadProperty(MonitorGroupProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MonitorGroupDesc", ReadProperty(MonitorGroupDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));

            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_MonitorGroupSpecialUse1", SpecialUse1));
                cmd.Parameters.Add(ctx.CreateParameter("@p_MonitorGroupSpecialUse2", SpecialUse2));
                cmd.Parameters.Add(ctx.CreateParameter("@p_MonitorGroupSpecialUse3", SpecialUse3));
                cmd.Parameters.Add(ctx.CreateParameter("@p_MonitorGroupSpecialUse4", SpecialUse4));
            }
        }

        /// <summary>
        /// Verifies the row is unchanged since load, then checks the new code or description
        /// against other rows, then writes by ID. Writing by ID lets an edited code still target
        /// the same row.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("MonitorGroup DataPortal_Update");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(ReadProperty(MonitorGroupIDProperty));
                CheckUpdate(ReadProperty(MonitorGroupProperty), ReadProperty(MonitorGroupDescProperty));
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLMonitorGroupUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MonitorGroupID", ReadProperty(MonitorGroupIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLMonitorGroupUpdate, this);

                    // Resetting the originals and the checksum after a successful write lets the
                    // same object be edited and saved again without a false concurrency or
                    // duplicate error.
                    LoadProperty(OriginalMonitorGroupProperty, ReadProperty(MonitorGroupProperty));
                    LoadProperty(OriginalMonitorGroupDescProperty, ReadProperty(MonitorGroupDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Deletes by the loaded ID, not by the code, which may hold an unsaved edit.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("MonitorGroup DataPortal_Delete");

            DataPortal_Delete(ReadProperty(MonitorGroupIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Stops the delete if the row was changed or removed since this object loaded it.
                CheckConcurrency(criteria);

                // Refuses to delete a code that other records still reference, with a clear error
                // instead of a database constraint failure. The stored code is looked up, not an
                // unsaved edit of it.
                if (FASTER.Application.Security.ForeignKeyInfoList.GetForeignKeyCount("MonitorGroup", ReadProperty(OriginalMonitorGroupProperty)) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLMonitorGroupDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MonitorGroupID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLMonitorGroupDelete, this);
                }
            }
        }

        /// <summary>
        /// Refuses an insert whose code matches an existing row, or whose description matches one
        /// when the code does not. Either case raises EntityExist.
        /// </summary>
        private void CheckInsert(string monitorGroup, string monitorGroupDesc)
        {
            bool duplicate = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLMonitorGroupGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MonitorGroup", monitorGroup));
                    // ExecuteScalar yields null when the procedure returns no row, so any returned
                    // row counts as a duplicate.
                    duplicate = !(cmd.ExecuteScalar() == null);

                    if (!duplicate)
                    {
                        // For the second query the description is added and the code value is set
                        // to null, so this call passes only the description.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MonitorGroupDesc", monitorGroupDesc));
                        cmd.Parameters["@p_MonitorGroup"].Value = null;
                        duplicate = !(cmd.ExecuteScalar() == null);
                    }
                }
            }
            if (duplicate)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Reloads the row by ID into a separate object, whose Fetch computes its checksum the same
        /// way Fetch does here. No row raises EntityNotExist. A checksum that differs from the one
        /// recorded at load or last save raises ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int monitorGroupID)
        {
            TLMonitorGroup current = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLMonitorGroupGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MonitorGroupID", monitorGroupID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            current = new TLMonitorGroup(dr);
                    }
                }
            }

            if (object.Equals(current, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLMonitorGroup"), this);
            if (!ReadProperty(Crc32Property).Equals(current.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLMonitorGroup"), this);
        }

        /// <summary>
        /// Checks for duplicates only among the fields changed since load, because an unchanged
        /// value would find the object's own row. Depending on the change state, it queries by the
        /// code, by the description, or by both in turn.
        /// </summary>
        private void CheckUpdate(string monitorGroup, string monitorGroupDesc)
        {
            bool duplicate = false;
            ChangeState stateParam = Function.GetChangeState(
                ReadProperty(OriginalMonitorGroupProperty), monitorGroup, ReadProperty(OriginalMonitorGroupDescProperty), monitorGroupDesc
            );

            // When neither field changed, no query is run and the update proceeds.
            if (stateParam.Equals(ChangeState.NoChange))
                return;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLMonitorGroupGet"))
                {
                    if (stateParam.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MonitorGroup", monitorGroup));
                        duplicate = !(cmd.ExecuteScalar() == null);
                    }
                    else if (stateParam.Equals(ChangeState.ParamTwoOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MonitorGroupDesc", monitorGroupDesc));
                        duplicate = !(cmd.ExecuteScalar() == null);
                    }
                    else
                    {
                        // Both fields changed, so this branch uses the same two-step lookup as
                        // CheckInsert: first the code, then the description with the code set to
                        // null.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MonitorGroup", monitorGroup));
                        duplicate = !(cmd.ExecuteScalar() == null);

                        if (!duplicate)
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_MonitorGroupDesc", monitorGroupDesc));
                            cmd.Parameters["@p_MonitorGroup"].Value = null;
                            duplicate = !(cmd.ExecuteScalar() == null);
                        }
                    }
                }
            }
            if (duplicate)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        #endregion
    }
}
