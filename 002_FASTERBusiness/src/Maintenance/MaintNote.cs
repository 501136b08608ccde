#region Using Directives
using System;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;
#endregion

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class MaintNote : BusinessBase<MaintNote>
    {
        #region Business Rules

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // A note must belong to a document; 0, the default for a new object, fails this rule.
            BusinessRules.AddRule(new MinValue<int>(DocumentIDProperty, 1));
            // Subject is limited to 60 characters. Text has no length rule here.
            BusinessRules.AddRule(new MaxLength(MaintNoteSubjectProperty, 60));
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance can add object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can add object]; otherwise, <c>false</c>
        /// </returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can delete object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can delete object]; otherwise, <c>false</c>
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can edit object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can edit object]; otherwise, <c>false</c>
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the Maintenance Note ID value.
        /// </summary>
        /// <value>The Maintenance Note ID.</value>
        public int MaintNoteID
        {
            get { return GetProperty<int>(MaintNoteIDProperty); }
        }
        private static readonly PropertyInfo<int> MaintNoteIDProperty =
            RegisterProperty<int>(typeof(MaintNote), new PropertyInfo<int>("MaintNoteID", "Maintenance Note ID"));

        /// <summary>
        /// Gets or sets the Document ID value.
        /// </summary>
        /// <value>The Document ID.</value>
        public int DocumentID
        {
            get { return GetProperty<int>(DocumentIDProperty); }
            set { SetProperty<int>(DocumentIDProperty, value); }
        }
        private static readonly PropertyInfo<int> DocumentIDProperty =
            RegisterProperty<int>(typeof(MaintNote), new PropertyInfo<int>("DocumentID", "Document ID"));

        /// <summary>
        /// Gets or sets the Maintenance Note Text value.
        /// </summary>
        /// <value>The Maintenance Note Text.</value>
        public string MaintNoteText
        {
            get { return GetProperty<string>(MaintNoteTextProperty); }
            set { SetProperty<string>(MaintNoteTextProperty, value); }
        }
        private static readonly PropertyInfo<string> MaintNoteTextProperty =
            RegisterProperty<string>(typeof(MaintNote), new PropertyInfo<string>("MaintNoteText", "Maintenance Note Text"));

        /// <summary>
        /// Gets or sets the Maintenance Note Subject value.
        /// </summary>
        /// <value>The Maintenance Note Subject.</value>
        public string MaintNoteSubject
        {
            get { return GetProperty<string>(MaintNoteSubjectProperty); }
            set { SetProperty<string>(MaintNoteSubjectProperty, value); }
        }
        private static readonly PropertyInfo<string> MaintNoteSubjectProperty =
            RegisterProperty<string>(typeof(MaintNote), new PropertyInfo<string>("MaintNoteSubject", "Maintenance Note Subject"));

        /// <summary>
        /// Gets the created date value.
        /// </summary>
        /// <value>The Created date.</value>
        public DateTime? CreatedDate
        {
            // Dates are kept as stored and converted to local time only when read, so the stored
            // values and the checksum are unaffected by the time zone.
            get { return Function.ToLocalTime(GetProperty<DateTime?>(CreatedDateProperty)); }
        }
        private static readonly PropertyInfo<DateTime?> CreatedDateProperty =
            RegisterProperty<DateTime?>(c => c.CreatedDate);

        /// <summary>
        /// Gets the modified date value.
        /// </summary>
        /// <value>The Modified date.</value>
        public DateTime? ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime?>(ModifiedDateProperty)); }
        }
        private static readonly PropertyInfo<DateTime?> ModifiedDateProperty =
            RegisterProperty<DateTime?>(c => c.ModifiedDate);

        /// <summary>
        /// Gets the created user ID value.
        /// </summary>
        /// <value>The Created User ID.</value>
        public int? CreatedUserID
        {
            get { return GetProperty<int?>(CreatedUserIDProperty); }
        }
        private static readonly PropertyInfo<int?> CreatedUserIDProperty =
            RegisterProperty<int?>(c => c.CreatedUserID);

        /// <summary>
        /// Gets the modified user ID value.
        /// </summary>
        /// <value>The Modified User ID.</value>
        public int? ModifiedUserID
        {
            get { return GetProperty<int?>(ModifiedUserIDProperty); }
        }
        private static readonly PropertyInfo<int?> ModifiedUserIDProperty =
            RegisterProperty<int?>(c => c.ModifiedUserID);

        /// <summary>
        /// Gets or sets the created technician ID value.
        /// </summary>
        /// <value>The Created Technician ID.</value>
        public int? CreatedTechnicianID
        {
            get { return GetProperty<int?>(CreatedTechnicianIDProperty); }
            set { SetProperty<int?>(CreatedTechnicianIDProperty, value); }
        }
        private static readonly PropertyInfo<int?> CreatedTechnicianIDProperty =
            RegisterProperty<int?>(typeof(MaintNote), new PropertyInfo<int?>("CreatedTechnicianID", "Created Technician ID"));

        /// <summary>
        /// Gets or sets the modified technician ID value.
        /// </summary>
        /// <value>The Modified Technician ID.</value>
        public int? ModifiedTechnicianID
        {
            get { return GetProperty<int?>(ModifiedTechnicianIDProperty); }
            set { SetProperty<int?>(ModifiedTechnicianIDProperty, value); }
        }
        private static readonly PropertyInfo<int?> ModifiedTechnicianIDProperty =
            RegisterProperty<int?>(typeof(MaintNote), new PropertyInfo<int?>("ModifiedTechnicianID", "Modified Technician ID"));

        /// <summary>
        /// Gets the created technician date value.
        /// </summary>
        /// <value>The Created Technician date.</value>
        public DateTime? CreatedTechnicianDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime?>(CreatedTechnicianDateProperty)); }
        }
        private static readonly PropertyInfo<DateTime?> CreatedTechnicianDateProperty =
            RegisterProperty<DateTime?>(typeof(MaintNote), new PropertyInfo<DateTime?>("CreatedTechnicianDate", "Created Technician Date"));

        /// <summary>
        /// Gets the modified technician date value.
        /// </summary>
        /// <value>The Modified Technician date.</value>
        public DateTime? ModifiedTechnicianDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime?>(ModifiedTechnicianDateProperty)); }
        }
        private static readonly PropertyInfo<DateTime?> ModifiedTechnicianDateProperty =
            RegisterProperty<DateTime?>(typeof(MaintNote), new PropertyInfo<DateTime?>("ModifiedTechnicianDate", "Modified Technician Date"));

        /// <summary>
        /// Gets or sets indicator whether the data has been come from the technician or not.
        /// </summary>
        /// <value><c>true</c> if added or modified by a technician.</value>
        public bool IsAddedModifiedByTechnician
        {
            get { return GetProperty<bool>(IsAddedModifiedByTechnicianProperty); }
            set { SetProperty<bool>(IsAddedModifiedByTechnicianProperty, value); }
        }
        private static readonly PropertyInfo<bool> IsAddedModifiedByTechnicianProperty =
            RegisterProperty<bool>(c => c.IsAddedModifiedByTechnician);

        /// <summary>
        /// Gets CRC32 checksum value.
        /// </summary>
        /// <value>CRC32 checksum value.</value>
        public uint Crc32
        {
            get { return GetProperty<uint>(Crc32Property); }
        }
        /// <summary>
        /// Kept out of undo so that cancelling edits never rolls back the checksum of the last
        /// database state, which concurrency checks depend on.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property =
            RegisterProperty<uint>(typeof(MaintNote), new PropertyInfo<uint>("Crc32", "Checksum"));

        #endregion

        #region Factory Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="MaintNote"/> class.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // IsAddedModifiedByTechnician is still at its default here, so a new note created
            // through NewMaintNote is stamped with the current user. The identity must be a
            // ZENNOTIAIdentity or the cast throws.
            if (!ReadProperty(IsAddedModifiedByTechnicianProperty))
                LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            // Runs validation at once so a new note starts invalid until DocumentID is at least 1.
            CheckObjectRules();
        }

        /// <summary>
        /// Initializes a new instance of <see cref="MaintNote"/> class.
        /// </summary>
        protected MaintNote()
        {
            // Prevent direct creation
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MaintNote"/> class.
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        internal MaintNote(NullableDataReader rdr)
        {
            // Marked old before loading so the object counts as existing, and a later Save updates
            // instead of inserting.
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Create a new object.
        /// </summary>
        /// <returns>A reference to the created <see cref="MaintNote"/> object.</returns>
        public static MaintNote NewMaintNote()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, typeof(MaintNote).Name));
            return DataPortal.Create<MaintNote>();
        }

        /// <summary>
        /// Loads an existing object.
        /// </summary>
        /// <param name="maintNoteID">The Maintenance Note ID parameter of the MaintNote to fetch.</param>
        /// <returns>A reference to the fetched <see cref="MaintNote"/> object.</returns>
        public static MaintNote GetMaintNote(int maintNoteID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(MaintNote).Name));
            return DataPortal.Fetch<MaintNote>(maintNoteID);
        }

        /// <summary>
        /// Deletes an existing object.
        /// </summary>
        /// <param name="maintNoteID">The Maintenance Note ID of the MaintNote to delete.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void DeleteMaintNote(int maintNoteID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, typeof(MaintNote).Name));
            // Delete goes through a single-value criteria. Calling this method causes a compile
            // error because it is marked obsolete with error set to true.
            DataPortal.Delete<MaintNote>(new SingleCriteria<MaintNote, int>(maintNoteID));
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        /// <returns>The saved <see cref="MaintNote"/> object.</returns>
        public new MaintNote Save()
        {
            // Deletion and creation are checked by their own rules, but every save, including
            // delete and insert, also needs edit permission.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, typeof(MaintNote).Name));
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, typeof(MaintNote).Name));
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, typeof(MaintNote).Name));
            return base.Save();
        }

        /// <summary>
        /// Fetches the specified criteria.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.MaintNoteGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MaintNoteID", criteria));
                    using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // No row for the ID throws instead of returning an empty note.
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.MaintNoteGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a Maintenance Note object from the given data reader.
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(MaintNoteIDProperty, rdr.GetInt32("MaintNoteID"));

            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(MaintNoteTextProperty, rdr.GetString("MaintNoteText"));
            // Subject and the audit columns may be null in the database; ID, DocumentID and text
            // are read as non-nullable.
            LoadProperty(MaintNoteSubjectProperty, rdr.GetNullableString("MaintNoteSubject"));
            LoadProperty(CreatedUserIDProperty, rdr.GetNullableInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, rdr.GetNullableDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetNullableInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetNullableDateTime("ModifiedDate"));
            LoadProperty(CreatedTechnicianIDProperty, rdr.GetNullableInt32("CreatedTechnicianID"));
            LoadProperty(CreatedTechnicianDateProperty, rdr.GetNullableDateTime("CreatedTechnicianDate"));
            LoadProperty(ModifiedTechnicianIDProperty, rdr.GetNullableInt32("ModifiedTechnicianID"));
            LoadProperty(ModifiedTechnicianDateProperty, rdr.GetNullableDateTime("ModifiedTechnicianDate"));
            // The checksum is taken over all loaded fields right after loading; it is the baseline
            // that CheckConcurrency compares against before an update or delete.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Inserts this instance.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.MaintNoteInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_MaintNoteID", System.Data.DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", System.Data.DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedTechnicianDate", System.Data.DbType.DateTime));
                    SetParameters(ctx, cmd);

                    // Exactly one creator is sent: the technician ID for notes from the field,
                    // otherwise the office user ID set in DataPortal_Create.
                    if(ReadProperty(IsAddedModifiedByTechnicianProperty))
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedTechnicianID", ReadProperty(CreatedTechnicianIDProperty)));
                    else
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));

                    // The second argument makes a result of zero affected rows raise the given
                    // error instead of passing silently.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.MaintNoteNew, this);

                    // Only the date pair matching the creator kind is read back; the other pair
                    // stays as it was, since the procedure is expected to fill just one of them.
                    if (ReadProperty(IsAddedModifiedByTechnicianProperty))
                    {
                        LoadProperty(CreatedTechnicianDateProperty, (DateTime)cmd.Parameters["@p_CreatedTechnicianDate"].Value);
                        // @p_ModifiedTechnicianDate and @p_ModifiedDate are output parameters
                        // added by SetParameters, so they exist only because SetParameters ran
                        // before execution.
                        LoadProperty(ModifiedTechnicianDateProperty, (DateTime)cmd.Parameters["@p_ModifiedTechnicianDate"].Value);
                    }
                    else
                    {
                        LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                        LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    }

                    // The new ID is known only after the insert; until then MaintNoteID stays 0.
                    LoadProperty(MaintNoteIDProperty, (int)cmd.Parameters["@p_MaintNoteID"].Value);
                    // Recomputed after insert so the object's baseline reflects the
                    // database-assigned ID and dates; a later update on this same instance would
                    // otherwise fail the concurrency check.
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Sets the parameters.
        /// </summary>
        /// <param name="ctx">The CTX.</param>
        /// <param name="cmd">The CMD.</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // For office edits the modifier is always the current signed-in user, overwriting any
            // earlier value. For technician edits ModifiedTechnicianID must be set by the caller
            // beforehand.
            if (!ReadProperty(IsAddedModifiedByTechnicianProperty))
                LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedTechnicianID", ReadProperty(ModifiedTechnicianIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", ReadProperty(DocumentIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaintNoteSubject", ReadProperty(MaintNoteSubjectProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaintNoteText", ReadProperty(MaintNoteTextProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", System.Data.DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedTechnicianDate", System.Data.DbType.DateTime));
        }

        /// <summary>
        /// Updates this instance.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Update and delete are logged; insert and fetch are not.
            Logger.Info("MaintNote DataPortal_Update");

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before the update command is built, so a stale note never reaches the
                // update procedure.
                CheckConcurrency(ReadProperty(MaintNoteIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.MaintNoteUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MaintNoteID", ReadProperty(MaintNoteIDProperty)));
                    SetParameters(ctx, cmd);

                    // Tells the update procedure which modifier and date columns to write, since
                    // both modifier IDs are always sent.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsModifiedByTechnician", ReadProperty(IsAddedModifiedByTechnicianProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.MaintNoteUpdate, this);

                    // Casts to DateTime? because the procedure may leave the output unset; insert
                    // casts to DateTime and would throw on a database null.
                    if (ReadProperty(IsAddedModifiedByTechnicianProperty))
                        LoadProperty(ModifiedTechnicianDateProperty, (DateTime?)cmd.Parameters["@p_ModifiedTechnicianDate"].Value);
                    else
                        LoadProperty(ModifiedDateProperty, (DateTime?)cmd.Parameters["@p_ModifiedDate"].Value);
                    // Refreshes the baseline after a successful update so the same instance can be
                    // saved again without a false concurrency failure.
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Deletes self from the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("MaintNote DataPortal_DeleteSelf");

            DataPortal_Delete(ReadProperty(MaintNoteIDProperty));
        }

        /// <summary>
        /// Deletes the specified criteria.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Checked before the foreign key test so a stale or already-deleted note is
                // reported as such rather than as a reference conflict.
                CheckConcurrency(criteria);

                // Notes still referenced from other tables are refused here instead of relying on
                // the database to reject the delete.
                if (ForeignKeyInfoList.GetForeignKeyCount("MaintNoteID", criteria) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.MaintNoteDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MaintNoteID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.MaintNoteDelete, this);
                }
            }
        }

        /// <summary>
        /// Checks the concurrency.
        /// </summary>
        /// <param name="maintNoteID">The Maintenance Note ID.</param>
        private void CheckConcurrency(int maintNoteID)
        {
            // Reloads the current row through the same stored procedure and Fetch path as a normal
            // load, so both checksums are computed over identically loaded fields.
            MaintNote m = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.MaintNoteGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MaintNoteID", maintNoteID));
                    using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (reader.Read())
                            m = new MaintNote(reader);
                    }
                }
            }

            // A missing row means the note was deleted by someone else since it was loaded; this
            // is reported separately from a checksum mismatch.
            if (object.Equals(m, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, typeof(MaintNote).Name), this);
            // Optimistic concurrency: the checksum taken when this note was loaded or last saved
            // must match a checksum of the row as it stands now. If another user saved in between,
            // the values differ and the change is refused rather than overwriting theirs.
            if (ReadProperty(Crc32Property).Equals(m.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, typeof(MaintNote).Name), this);
        }

        /// <summary>
        /// Removes every note of one document in a single call, with no per-note concurrency or
        /// reference checks.
        /// </summary>
        [Serializable]
        private class DeleteDocumentNoteCommand : CommandBase<DeleteDocumentNoteCommand>
        {
            private readonly int _documentID;
            private readonly bool _enableDeadlockRetry;

            /// <summary>
            /// Initializes a new instance of the <see cref="DeleteDocumentNoteCommand"/> class.
            /// </summary>
            /// <param name="documentID">The document ID.</param>
            /// <param name="enableDeadlockRetry">if set to <c>true</c> [enable deadlock retry].</param>
            public DeleteDocumentNoteCommand(int documentID, bool enableDeadlockRetry)
            {
                _documentID = documentID;
                _enableDeadlockRetry = enableDeadlockRetry;
            }

            /// <summary>
            /// Called when [execute].
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.MaintNoteDelete"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", _documentID));

                        // The flag decides whether the call is retried on deadlock. The affected
                        // row count is not checked, so a document with no notes is not an error.
                        cmd.ExecuteNonQuery(_enableDeadlockRetry);
                    }
                }
            }
        }

        /// <summary>
        /// Deadlock retry is on unless the caller turns it off.
        /// </summary>
        static public void DeleteDocumentNote(int documentID, bool enableDeadlockRetry = true)
        {
            DataPortal.Execute(new DeleteDocumentNoteCommand(documentID, enableDeadlockRetry));
        }

        #endregion
    }
}
