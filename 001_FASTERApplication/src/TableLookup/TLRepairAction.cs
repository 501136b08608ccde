using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TL Repair Action Class.
    /// </summary>
    [Serializable]
    public class TLRepairAction : BusinessBase<TLRepairAction>
    {
        #region " Properties "

        /// <summary>
        /// Gets the Repair Action ID.
        /// </summary>
        /// <value>The Repair Action ID.</value>
        public int RepairActionID
        {
            get { return GetProperty(RepairActionIDProperty); }
        }

        private static readonly PropertyInfo<int> RepairActionIDProperty = RegisterProperty<int>(typeof(TLRepairAction), new PropertyInfo<int>("RepairActionID", "ID"));

        /// <summary>
        /// Gets or sets the Action.
        /// </summary>
        /// <value>The Action.</value>
        public string Action
        {
            get { return GetProperty(ActionProperty); }
            set { SetProperty(ActionProperty, value); }
        }

        /// <summary>
        /// The <see cref="TLRepairAction"/> <see cref="Csla.PropertyInfo{T}"/>.
        /// </summary>
        public static readonly PropertyInfo<string> ActionProperty = RegisterProperty<string>(typeof(TLRepairAction), new PropertyInfo<string>("Action", "Action"));

        /// <summary>
        /// Gets or sets the Action Description.
        /// </summary>
        /// <value>The Action Description.</value>
        public string ActionDesc
        {
            get { return GetProperty(ActionDescProperty); }
            set { SetProperty(ActionDescProperty, value); }
        }

        /// <summary>
        /// The <see cref="TLRepairAction"/> <see cref="Csla.PropertyInfo{T}"/>.
        /// </summary>
        public static readonly PropertyInfo<string> ActionDescProperty = RegisterProperty<string>(typeof(TLRepairAction), new PropertyInfo<string>("ActionDesc", "Action Description"));

        /// <summary>
        /// Gets or sets the Is Obsolete.
        /// </summary>
        /// <value>The Is Obsolete.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// The <see cref="TLRepairAction"/> <see cref="Csla.PropertyInfo{T}"/>.
        /// </summary>
        public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLRepairAction), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        /// <summary>
        /// Gets or sets the Is Default.
        /// </summary>
        /// <value>The Is Default.</value>
        public bool IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
            set { SetProperty(IsDefaultProperty, value); }
        }

        /// <summary>
        /// The <see cref="TLRepairAction"/> <see cref="Csla.PropertyInfo{T}"/>.
        /// </summary>
        public static readonly PropertyInfo<bool> IsDefaultProperty = RegisterProperty<bool>(c => c.IsDefault);

        /// <summary>
        /// Gets the Row CRC.
        /// This is used to validate that the row hasn't been changed since it was fetched
        /// for update.
        /// </summary>
        /// <value>The Row CRC.</value>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Kept out of undo, so cancelling edits never rolls the checksum back to a value the
        /// database no longer matches.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLRepairAction), new PropertyInfo<uint>("Crc32", "Checksum"));

        #region temporarily stored for comparing changes
        /// <summary>
        /// Gets the Original Action.
        /// </summary>
        /// <value>The Original Action.</value>
        public string OriginalAction
        {
            get { return GetProperty(OriginalActionProperty); }
        }

        /// <summary>
        /// The <see cref="TLRepairAction"/> <see cref="Csla.PropertyInfo{T}"/>.
        /// </summary>
        public static readonly PropertyInfo<string> OriginalActionProperty = RegisterProperty<string>(typeof(TLRepairAction), new PropertyInfo<string>("OriginalAction", "Original Action"));

        /// <summary>
        /// Gets the Original ActionDesc.
        /// </summary>
        /// <value>The Original ActionDesc.</value>
        public string OriginalActionDesc
        {
            get { return GetProperty(OriginalActionDescProperty); }
        }

        /// <summary>
        /// The <see cref="TLRepairAction"/> <see cref="Csla.PropertyInfo{T}"/>.
        /// </summary>
        public static readonly PropertyInfo<string> OriginalActionDescProperty = RegisterProperty<string>(typeof(TLRepairAction), new PropertyInfo<string>("OriginalActionDesc", "Original Action Description"));

        #endregion

        #endregion

        #region custom code

        /// <summary>
        /// The code must be present and at most 3 characters. The description must be present and
        /// at most 40. These rules are checked on the client, before any database lookup.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(ActionProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(ActionProperty, 3));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(ActionDescProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(ActionDescProperty, 40));
        }

        #region custom csla magic methods
        /// <summary>
        /// Identity for equality is the database ID, so two unsaved objects both report zero.
        /// </summary>
        protected override object GetIdValue()
        {
            return RepairActionID;
        }
        #endregion

        #endregion

        #region " Csla Magic "

        /// <summary>
        /// Private so that instances come only from the factory methods or from a data reader.
        /// </summary>
        private TLRepairAction()
        { }

        /// <summary>
        /// Rows built from a reader already exist in the database, so they are marked old and a
        /// save becomes an update, not an insert.
        /// </summary>
        internal TLRepairAction(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Factory methods.
        /// </summary>
        #region Factory Methods

        /// <summary>
        /// Returns a value indicating whether the current user is
        /// authorized to create a new <see cref="TLRepairAction"/> object.
        /// </summary>
        /// <returns><c>true</c> if allowed; otherwise, <c>false</c>.</returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Returns a value indicating whether the current user is
        /// authorized to retrieve <see cref="TLRepairAction"/> objects.
        /// </summary>
        /// <returns><c>true</c> if allowed; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns a value indicating whether the current user is
        /// authorized to delete <see cref="TLRepairAction"/> objects.
        /// </summary>
        /// <returns><c>true</c> if allowed; otherwise, <c>false</c>.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Returns a value indicating whether the current user is
        /// authorized to update <see cref="TLRepairAction"/> objects.
        /// </summary>
        /// <returns><c>true</c> if allowed; otherwise, <c>false</c>.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Creates a new <see cref="TLRepairAction"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="TLRepairAction"/> object.</returns>
        public static TLRepairAction NewTLRepairAction()
        {
            if (!CanAddObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "TLRepairAction"));

            return DataPortal.Create<TLRepairAction>();
        }

        /// <summary>
        /// Returns a <see cref="TLRepairAction"/> object.
        /// </summary>
        /// <param name="repairActionID">The Repair Action ID parameter of the TLRepairAction to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TLRepairAction"/> object.</returns>
        public static TLRepairAction Get(int repairActionID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairAction"));

            return DataPortal.Fetch<TLRepairAction>(repairActionID);
        }

        /// <summary>
        /// Deletes the <see cref="TLRepairAction"/> object from database.
        /// </summary>
        /// <param name="repairActionID">The Repair Action ID parameter of the TLRepairAction to delete.</param>
        public static void Delete(int repairActionID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLRepairAction"));

            DataPortal.Delete<TLRepairAction>(repairActionID);
        }

        /// <summary>
        /// Save changes to database.
        /// </summary>
        public new TLRepairAction Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLRepairAction"));

            if (IsNew && !CanAddObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "TLRepairAction"));

            if (!CanEditObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLRepairAction"));

            return base.Save();
        }

        #endregion

        #region " Data Access "

        #region " Create "

        /// <summary>
        /// Called by CSLA.NET when a new <see cref="TLRepairAction"/> object is created.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs the rules on a blank object, so a new instance starts out invalid until code
            // and description are filled in.
            CheckObjectRules();
        }

        #endregion

        #region " Fetch "
        /// <summary>
        /// Called by CSLA.NET when returning a <see cref="TLRepairAction"/> object.
        /// </summary>
        /// <param name="criteria">The Repair Action ID to fetch.</param>
        private void DataPortal_Fetch(int criteria)
        {
            
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairActionGet"))
            {   
                cmd.Parameters.Add(ctx.CreateParameter("@p_RepairActionID", criteria));
                using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    if (dr.Read())
                    {
                        Fetch(dr);
                    }
                    else
                    {
                        // No row for the ID raises a data portal error instead of returning an
                        // empty object.
                        throw new Csla.DataPortalException(
                            ExceptionResources.TLRepairActionGet, this);
                    }
                }
            }
        }


        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(RepairActionIDProperty, rdr.GetInt32("RepairActionID"));
            LoadProperty(ActionProperty, rdr.GetString("Action"));
            LoadProperty(ActionDescProperty, rdr.GetString("ActionDesc"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(IsDefaultProperty, rdr.GetBoolean("IsDefault"));

            // Snapshot of the loaded values. CheckUpdate compares the current values with it to
            // decide which duplicate lookups an update needs.
            LoadProperty<string>(OriginalActionProperty, this.Action);
            LoadProperty<string>(OriginalActionDescProperty, this.ActionDesc);
            // Taken after every other property is loaded, including the two Original values, so it
            // covers the full loaded state. CheckConcurrency compares against it.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
        #endregion

        #region " Insert "
        /// <summary>
        /// Called by CSLA.NET when inserting a <see cref="TLRepairAction"/> object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before the insert command, so a duplicate code or description throws before
                // anything is written.
                CheckInsert(Action, ActionDesc);

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairActionInsert"))
                {
                    SetValues(ctx, cmd);
                    // The ID is output only on insert; on update it is passed in as an input.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_RepairActionID", DbType.Int32));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                        ExceptionResources.TLRepairActionNew, this);

                    // The new ID exists only in the output parameter after the command runs.
                    // Reading it before ExecuteNonQuery would give no value.
                    LoadProperty(RepairActionIDProperty, (int)cmd.Parameters["@p_RepairActionID"].Value);
                    LoadProperty<string>(OriginalActionProperty, this.Action);
                    LoadProperty<string>(OriginalActionDescProperty, this.ActionDesc);
                    // The checksum is recomputed after the row is written, so a later save of this
                    // same instance compares against what was just stored.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        #endregion

        #region " Update "
        /// <summary>
        /// Called by CSLA.NET when updating a <see cref="TLRepairAction"/> object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Order matters: first confirm the row is unchanged since load, then check for
                // duplicates, then write. A stale edit is reported as a concurrency error, not as
                // a duplicate.
                CheckConcurrency(ReadProperty(RepairActionIDProperty));
                CheckUpdate(Action, ActionDesc);

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairActionUpdate"))
                {
                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairActionID", ReadProperty(RepairActionIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                        ExceptionResources.TLRepairActionUpdate, this);

                    LoadProperty<string>(OriginalActionProperty, this.Action);
                    LoadProperty<string>(OriginalActionDescProperty, this.ActionDesc);
                    // Recomputed for the same reason as after an insert: without it, a second save
                    // from this instance would see a mismatch against its own write.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        #endregion

        /// <summary>
        /// Shared by insert and update so both send the same four values. The caller adds the ID
        /// parameter separately.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Action", ReadProperty(ActionProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ActionDesc", ReadProperty(ActionDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsDefault", ReadProperty(IsDefaultProperty)));
        }

        #region " Delete "
        /// <summary>
        /// Called by CSLA.NET when deleting a <see cref="TLRepairAction"/> object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deleting an instance goes through the same path as deleting by ID, including the
            // concurrency check against this instance's checksum.
            DataPortal_Delete(ReadProperty(RepairActionIDProperty));
        }

        /// <summary>
        /// Called by CSLA.NET when deleting a <see cref="TLRepairAction"/> object.
        /// </summary>
        /// <param name="criteria">The Repair Action ID to delete.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The checksum compared here comes from this instance. For a delete by ID through
                // the static method, that is a blank instance, so no comparison is made.
                if (!IsNew)
                    CheckConcurrency(criteria);

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLRepairActionDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairActionID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                        ExceptionResources.TLRepairActionDelete, this);
                }
            }
        }
        #endregion

        #region " Check "

        /// <summary>
        /// Rejects a new row when an exact match exists on the code, or otherwise on the
        /// description. The command is reused: the second lookup adds the description and clears
        /// the code value, so it searches by description alone.
        /// </summary>
        private void CheckInsert(string action, string actionDesc)
        {
            bool exist = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairActionGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsExactMatch", true));

                cmd.Parameters.Add(ctx.CreateParameter("@p_Action", action));
                // A null scalar means no match. Any returned value counts as an existing entry.
                exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);

                if (exist.Equals(false))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ActionDesc", actionDesc));
                    // The code parameter stays on the command but carries no value, so the second
                    // lookup does not filter on code.
                    cmd.Parameters["@p_Action"].Value = null;
                    exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            if (exist)
                throw new Csla.DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Looks up only the fields that changed since load. Unchanged fields are skipped, so the
        /// row's own current values never count as duplicates. If nothing changed, no lookup is
        /// made.
        /// </summary>
        private void CheckUpdate(string action, string actionDesc)
        {
            bool exist = false;
            // Compares original and current values pairwise. ParamOneOnly means only the code
            // changed, ParamTwoOnly only the description, and anything else besides NoChange means
            // both changed.
            ChangeState state = Function.GetChangeState(ReadProperty(OriginalActionProperty), action, ReadProperty(OriginalActionDescProperty), actionDesc);
            if (state.Equals(ChangeState.NoChange))
                return;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairActionGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsExactMatch", true));

                if (state.Equals(ChangeState.ParamOneOnly))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Action", action));
                    exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
                else if (state.Equals(ChangeState.ParamTwoOnly))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ActionDesc", actionDesc));
                    exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
                else
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Action", action));
                    exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);

                    if (exist.Equals(false))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ActionDesc", actionDesc));
                        cmd.Parameters["@p_Action"].Value = null;
                        exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                }
            }

            if (exist)
                throw new Csla.DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Reloads the row by ID into a separate instance, whose constructor computes a checksum
        /// from the current database values. Throws if the row no longer exists. This runs before
        /// the update or delete command is built.
        /// </summary>
        private void CheckConcurrency(int repairActionID)
        {
            TLRepairAction obj = null;
            
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairActionGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_RepairActionID", repairActionID));
                using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    // The constructor marks the copy as old and loads it through the same Fetch,
                    // so both checksums come from the same set of fields.
                    if (dr.Read())
                        obj = new TLRepairAction(dr);
                }
            }
            
            if (object.Equals(obj, null))
                throw new Csla.DataPortalException(
                    String.Format(StringResources.EntityNotExist, "TLRepairAction"), this);

            // The stored checksum was taken when this object was loaded or last saved. The fresh
            // copy's checksum is taken from the row as it is now. Any difference means the row
            // changed in between, so the save stops with a concurrency error.
            if (ReadProperty(Crc32Property).Equals(obj.Crc32).Equals(false))
                throw new Csla.DataPortalException(String.Format(StringResources.ConcurrencyException,
                    "TLRepairAction"), this);
        }
        #endregion

        #endregion
        #endregion
    }
}
