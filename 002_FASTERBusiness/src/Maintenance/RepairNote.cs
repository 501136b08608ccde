/*
 * Represents one note attached to a repair as a CSLA editable object that can be used as a root or
 * as a child in RepairNoteList. Each instance holds a subject, text, pending flag and audit
 * fields. Rows are loaded through Fetch, which also computes a CRC32 checksum over the loaded
 * field values. Inserts, updates and deletes run through stored procedures inside a transaction
 * scope. Update and delete first re-read the row and compare checksums, so a row changed by
 * someone else since the last load is rejected. Insert and delete then invalidate the
 * RepairNoteInfo cache of the parent repair.
 */
using System;
using System.Security.Authentication;
using System.Security.Principal;
using System.Data;
using System.Data.SqlClient;

using Csla;
using Csla.Data;
using Csla.Core;

using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Business.Maintenance;
using FASTER.BusinessInfo.Maintenance;


namespace FASTER.Business.Maintenance
{
	/// <summary>
	/// RepairNote is Csla.BusinessBase based class.
	/// </summary>
	[Serializable]
    public class RepairNote : DeadlockRetryBusinessBase<RepairNote>
    {
		#region Business Methods

        /// <summary>
        /// Assigning this static field in the constructor and in OnDeserialized makes the class's
        /// static initializers run, including the RegisterProperty calls below, before an instance
        /// touches any PropertyInfo field.
        /// </summary>
        private static int _forceInit;

		// id
		private static readonly PropertyInfo<int> RepairNoteIDProperty = RegisterProperty<int>(typeof(RepairNote), new PropertyInfo<int>("RepairNoteID", "Repair Note ID"));
		// parent
		private static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(typeof(RepairNote), new PropertyInfo<int>("RepairID", "Repair ID"));
		/// <summary>
		/// Free note text; unlike the subject, it has no length rule.
		/// </summary>
		private static readonly PropertyInfo<string> RepairNoteTextProperty = RegisterProperty<string>(typeof(RepairNote), new PropertyInfo<string>("RepairNoteText", "Repair Note Text"));
		/// <summary>
		/// Limited to 60 characters by AddBusinessRules; Fetch reads it as a nullable column, so it
		/// may hold null.
		/// </summary>
		private static readonly PropertyInfo<string> RepairNoteSubjectProperty = RegisterProperty<string>(typeof(RepairNote), new PropertyInfo<string>("RepairNoteSubject", "Repair Note Subject"));
		/// <summary>
		/// Sent to the insert procedure only; SetParameters does not pass it, so an update does not
		/// change it.
		/// </summary>
		private static readonly PropertyInfo<bool> IsPendingProperty = RegisterProperty<bool>(typeof(RepairNote), new PropertyInfo<bool>("IsPending", "Is Pending"));

		/// <summary>
		/// Filled from the database by Fetch or from insert output parameters; the public getter
		/// converts it through Function.ToLocalTime rather than returning the stored value.
		/// </summary>
		private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(RepairNote), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
		private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(RepairNote), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
		/// <summary>
		/// Stamped with the current user's id on create, then overwritten by the stored value
		/// whenever a row is fetched.
		/// </summary>
		private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(RepairNote), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(RepairNote), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(RepairNote), new PropertyInfo<uint>("Crc32", "Checksum"));

        #region Accessor Properties

        public int RepairNoteID
        {
            get { return GetProperty<int>(RepairNoteIDProperty); }
        }

        /// <summary>
        /// Foreign key of the owning repair; InvalidateCache uses it to decide which cached note
        /// info to drop.
        /// </summary>
        public int RepairID
        {
            get { return GetProperty<int>(RepairIDProperty); }
            set { SetProperty<int>(RepairIDProperty, value); }
        }

        public string RepairNoteText
        {
            get { return GetProperty<string>(RepairNoteTextProperty); }
            set { SetProperty<string>(RepairNoteTextProperty, value); }
        }

        public string RepairNoteSubject
        {
            get { return GetProperty<string>(RepairNoteSubjectProperty); }
            set { SetProperty<string>(RepairNoteSubjectProperty, value); }
        }

        public bool IsPending
        {
            get { return GetProperty<bool>(IsPendingProperty); }
            set { SetProperty<bool>(IsPendingProperty, value); }
        }

        public DateTime CreatedDate
        {
            // The backing field keeps the value as stored; every read returns a converted copy.
            get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
        }

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty)); }
        }

        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
        }

        public int ModifiedUserID
        {
            get { return GetProperty<int>(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Exposed so CheckConcurrency can read the checksum of the temporary copy it builds.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty<uint>(Crc32Property); }
        }

		#endregion

		#endregion

		#region Validation Rules

		/// <summary>
		/// Add object-specific rules.
		/// </summary>
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();

            // A subject longer than 60 characters makes the object invalid, which blocks saving
            // through CSLA's validity check.
            var max = new Csla.Rules.CommonRules.MaxLength(RepairNoteSubjectProperty, 60);
            BusinessRules.AddRule(max);
		}

		#endregion

		#region Factory Methods

        /// <summary>
        /// This method is called on a newly deserialized object
        /// after deserialization is complete.
        /// </summary>
        protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Deserialization bypasses the constructor, so the static-initialization trigger must
            // be repeated here.
            _forceInit = 0;
        }

        private RepairNote ()
        {
            _forceInit = 0;
        }
        
        /// <summary>
        /// Used by CheckConcurrency to materialize the current database row; MarkOld marks it as an
        /// existing object, and Fetch computes its checksum.
        /// </summary>
        internal RepairNote(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

		/// <summary>
		/// Determines whether the current user can create a new RepairNote
		/// </summary>
		/// <returns>true if the user can create a new RepairNote; otherwise, false.</returns>
		public static bool CanAddObject()
		{
			// Each permission check returns true unconditionally, so the SecurityException
			// branches in the factory methods and Save are never reached as written.
			return true;
		}

		/// <summary>
		/// Determines whether the current user can retrieve the requested RepairNote
		/// </summary>
		/// <returns>true if the user can retrieve the requested RepairNote; otherwise, false.</returns>
		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		/// Determines whether the current user can delete the object
		/// </summary>
		/// <returns>true if the user can delete the RepairNote; otherwise, false.</returns>
		public static bool CanDeleteObject()
		{
			return true;
		}

		/// <summary>
		/// Determines whether the current user can edit the object
		/// </summary>
		/// <returns>true if the user can edit the RepairNote; otherwise, false.</returns>
		public static bool CanEditObject()
		{
			return true;
		}

		/// <summary>
		/// Factory method. Creates a new <see cref="RepairNote"/> object, initializes it.
		/// </summary>
		/// <returns>A reference to the created <see cref="RepairNote"/> object.</returns>
		public static RepairNote NewRepairNote()
		{
			if (!CanAddObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "RepairNote"));
			}
			// Root creation; the data portal runs DataPortal_Create, which stamps CreatedUserID
			// and runs object rules.
			return DataPortal.Create<RepairNote>();
		}

		/// <summary>
		/// Factory method. Creates a new <see cref="RepairNote"/> child object, initializes it.
		/// </summary>
		/// <returns>A reference to the created <see cref="RepairNote"/> object.</returns>
        public static RepairNote NewChildRepairNote()
        {
            if (!CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "RepairNote"));
            }
            // Child creation for use inside a parent list; the data portal runs Child_Create
            // rather than DataPortal_Create.
            return DataPortal.CreateChild<RepairNote>();
        }



		/// <summary>
		/// Factory method. Creates a new <see cref="RepairNote"/> object, initializes it from
		/// nullable data reader.
		/// </summary>
		/// <param name="rdr">
		/// An <see cref="NullableDataReader"/> supporting nullable
		/// database values.
		/// </param>
		/// <returns>A reference to the created <see cref="RepairNote"/> object.</returns>
        public static RepairNote NewRepairNote(NullableDataReader rdr)
        {
            if (!CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "RepairNote"));
            }
            // Used by RepairNoteList while reading rows; it reaches
            // Child_Create(NullableDataReader), so the result is filled from the current reader
            // row and marked old, not new.
            return DataPortal.CreateChild<RepairNote>(rdr);
        }

		/// <summary>
		/// Factory method. Retrieves a <see cref="RepairNote"/> object based on KeyValues.
		/// </summary>
		/// <param name="repairNoteID">the repair note id.</param>
		/// <returns>A reference to the created <see cref="RepairNote"/> object.</returns>
		public static RepairNote Get(int repairNoteID)
		{
			if (!CanGetObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "RepairNote"));
			}
			// Same path as GetRepairNote; both reach DataPortal_Fetch(int), which throws if no row
			// matches.
			return DataPortal.Fetch<RepairNote>(repairNoteID);
		}

		/// <summary>
		/// Factory method. Retrieves a <see cref="RepairNote"/> object based on KeyValues.
		/// </summary>
		/// <param name="repairNoteID">the repair note id.</param>
		/// <returns>A reference to the retrieved <see cref="RepairNote"/> object.</returns>
        public static RepairNote GetRepairNote(int repairNoteID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "RepairNote"));
            }
            return DataPortal.Fetch<RepairNote>(repairNoteID);
        }

        /// <summary>
        /// Factory method. Saves a <see cref="RepairNote"/> object.
        /// </summary>
        /// <returns>A reference to the saved <see cref="RepairNote"/> object.</returns>
        public RepairNote Save()
        {
            // The branches form an else-if chain, so a deleted or new object that passes its first
            // check still reaches the CanEditObject check.
            if (this.IsDeleted && !CanDeleteObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "RepairNote"));
            }
            else if (this.IsNew && !CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "RepairNote"));
            }
            else if (!CanEditObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "RepairNote"));
            }
            return base.Save();
        }

		#endregion

	#region Data Access

		#region Create

        /// <summary>
        /// RunLocal keeps creation on the client, since it only stamps the user and runs rules
        /// without touching the database.
        /// </summary>
        [RunLocal]
		protected override void DataPortal_Create()
		{
            // The cast throws if the current principal's identity is not a ZENNOTIAIdentity.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            // Call any editable root object rules here
            CheckObjectRules();
		}

        [RunLocal]
        protected override void Child_Create()
        {
            // Requires the current identity to be a ZENNOTIAIdentity; otherwise the cast throws.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            // Call any editable child object rules here
            CheckObjectRules();
        }

        [RunLocal]
        protected void Child_Create(NullableDataReader rdr)
        {
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            // Runs the plain child create first, which stamps the user again and checks rules.
            // Fetch then overwrites CreatedUserID with the stored value.
            Child_Create();

            // MarkOld makes the object count as an existing row, so a later save runs an update
            // rather than an insert.
            MarkOld();
            Fetch(rdr);

        }

        /// <summary>
        /// Root counterpart of Child_Create(NullableDataReader): the same steps of stamp, rules,
        /// mark old and load from the current reader row.
        /// </summary>
        private void DataPortal_Create(NullableDataReader rdr)
        {
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            // Call any editable child object rules here
            Child_Create();

            MarkOld();
            Fetch(rdr);
        }

        
		#endregion

		#region Fetch

        /// <summary>
        /// Loads a single note by id; an empty result is treated as an error rather than returning
        /// a blank object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var tenancy = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = tenancy.CreateCommand(CommandType.StoredProcedure, "Maint.RepairNoteGet"))
                {
                    cmd.Parameters.Add(tenancy.CreateParameter("@p_RepairNoteID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // Thrown when the procedure returns no row for the id, for example an
                            // id that was deleted.
                            throw new DataPortalException(ExceptionResources.RepairNoteGet, this);
                        }
                    }
                }

            }

        }

        /// <summary>
        /// Reads the current reader row only and does not advance it; callers must call Read first.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(RepairNoteIDProperty, rdr.GetInt32("RepairNoteID"));
            LoadProperty(RepairIDProperty, rdr.GetInt32("RepairID"));
            LoadProperty(IsPendingProperty, rdr.GetBoolean("IsPending"));
            LoadProperty(RepairNoteTextProperty, rdr.GetString("RepairNoteText"));
            LoadProperty(RepairNoteSubjectProperty, rdr.GetNullableString("RepairNoteSubject"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));

            // Computed last so the checksum covers every value loaded above; a property loaded
            // after this line would not be reflected in the concurrency check.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

		#endregion

		#region Insert

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
            using (var tenancy = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = tenancy.CreateCommand(CommandType.StoredProcedure, "Maint.RepairNoteInsert"))
                {
				    // SetParameters adds subject, text and modified user, stamps ModifiedUserID
				    // and adds the @p_ModifiedDate output parameter that is read back below.
				    SetParameters(tenancy, cmd);

                    // The procedure returns the new id and creation date through output parameters
                    // instead of a result set.
                    cmd.Parameters.Add(tenancy.CreateOutParameter("@p_RepairNoteID", DbType.Int32));
                    cmd.Parameters.Add(tenancy.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(tenancy.CreateParameter("@p_RepairID", ReadProperty<int>(RepairIDProperty)));
                    cmd.Parameters.Add(tenancy.CreateParameter("@p_IsPending", ReadProperty<bool>(IsPendingProperty)));
                    cmd.Parameters.Add(tenancy.CreateParameter("@p_CreatedUserID", ReadProperty<int>(CreatedUserIDProperty)));

				    // BypassPropertyChecks lets the data access run without per-property
				    // authorization while the command executes; the retry flag comes from the
				    // deadlock-retry base class.
				    using (BypassPropertyChecks)
					    Function.CheckRowsAffected(cmd.ExecuteNonQuery(this.EnableDeadlockRetry), true, ExceptionResources.RepairNoteNew, this);
			
                    // Output values are read only after execution; the casts assume the procedure
                    // set them to non-null values.
                    LoadProperty(RepairNoteIDProperty, (int)cmd.Parameters["@p_RepairNoteID"].Value);

                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                    // Recomputed from the stored values so the first later update or delete passes
                    // its concurrency check.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
			    }
            }

            // Cached note info for the parent repair is dropped so readers see the new note.
            InvalidateCache();
		}

		/// <summary>
		/// Child counterpart of DataPortal_Insert, called when a parent list saves; it executes
		/// without the retry flag and marks itself old explicitly.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		private void Child_Insert()
		{
            using (var tenancy = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = tenancy.CreateCommand(CommandType.StoredProcedure, "Maint.RepairNoteInsert"))
                {
				    SetParameters(tenancy, cmd);

                    cmd.Parameters.Add(tenancy.CreateOutParameter("@p_RepairNoteID", DbType.Int32));
                    cmd.Parameters.Add(tenancy.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(tenancy.CreateParameter("@p_RepairID", ReadProperty<int>(RepairIDProperty)));
                    cmd.Parameters.Add(tenancy.CreateParameter("@p_IsPending", ReadProperty<bool>(IsPendingProperty)));
                    cmd.Parameters.Add(tenancy.CreateParameter("@p_CreatedUserID", ReadProperty<int>(CreatedUserIDProperty)));


                    // Executed without the deadlock-retry flag used by the root insert.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.RepairNoteNew, this);

                    LoadProperty(RepairNoteIDProperty, (int)cmd.Parameters["@p_RepairNoteID"].Value);

                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

                    // Marks the inserted child as existing so the next parent save updates it
                    // instead of inserting again.
                    MarkOld();
			    }
            }

            InvalidateCache();
		}

        /// <summary>
        /// Fills the parameters shared by insert and update. It also stamps ModifiedUserID with the
        /// current user, so the caller's identity must be a ZENNOTIAIdentity.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Loaded before the parameter is read, so the row and the object both record the
            // saving user.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
			
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairNoteSubject", ReadProperty<string>(RepairNoteSubjectProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairNoteText", ReadProperty<string>(RepairNoteTextProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty<int>(ModifiedUserIDProperty)));
            // Added here for both insert and update, so both callers can read @p_ModifiedDate
            // after execution.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
        }

		#endregion

		#region Update

        /// <summary>
        /// Runs the concurrency check, then the update procedure, then refreshes the modified date
        /// and checksum.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("RepairNote DataPortal_Update");

            using (var tenancy = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Throws before any write if the row is missing or its checksum differs from the
                // one taken at the last load or save.
                CheckConcurrency(ReadProperty<int>(RepairNoteIDProperty));

                using (var cmd = tenancy.CreateCommand(CommandType.StoredProcedure, "Maint.RepairNoteUpdate"))
                {
                    SetParameters(tenancy, cmd);

                    // Only the update adds the id as an input parameter; the insert receives it as
                    // output.
                    cmd.Parameters.Add(tenancy.CreateParameter("@p_RepairNoteID", ReadProperty<int>(RepairNoteIDProperty)));

                    using (BypassPropertyChecks)
                    {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(this.EnableDeadlockRetry), true, ExceptionResources.RepairNoteUpdate, this);
                    }

                    // The stored modified date and a fresh checksum replace the old ones, so a
                    // second save of the same object passes the check.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

                }
            }

        }

		#endregion

		#region Delete

		[Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("RepairNote DataPortal_DeleteSelf");

			// Deletes by this object's own id, so the concurrency check in DataPortal_Delete
			// compares against this instance's checksum.
			DataPortal_Delete(ReadProperty<int>(RepairNoteIDProperty));
		}

        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_DeleteSelf()
		{
            Logger.Info("PendingRepairAsset DataPortal_DeleteSelf");

			// Child deletion takes the same path as root deletion, including the concurrency check
			// and cache invalidation.
			DataPortal_Delete(ReadProperty<int>(RepairNoteIDProperty));
		}

        /// <summary>
        /// CheckConcurrency compares against this instance's checksum, so the id passed in must
        /// belong to this same note.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var tenancy = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Rejects the delete if another user changed or removed the row after it was
                // loaded.
                CheckConcurrency(criteria);

                using (var cmd = tenancy.CreateCommand(CommandType.StoredProcedure, "Maint.RepairNoteDelete"))
                {
                    cmd.Parameters.Add(tenancy.CreateParameter("@p_RepairNoteID", criteria));

                    using (BypassPropertyChecks)
                    {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(this.EnableDeadlockRetry), true, ExceptionResources.RepairNoteDelete, this);
                    }
                }
            }

            // Drops cached note info for the parent repair after the row is gone.
            InvalidateCache();
        }

		#endregion

        #region Reflection

        /// <summary>
        /// Invalidate the object cache for any RepairNoteInfo objects that are affected by this object
        /// </summary>
        private void InvalidateCache()
        {
            // Reading RepairID through its public getter inside BypassPropertyChecks avoids
            // per-property authorization during data access.
            using (BypassPropertyChecks)
            {
                RepairNoteInfo.InvalidateCache(this.RepairID);
            }
        }

        #endregion

		#region Concurrency Checking

		/// <summary>
		/// Re-reads the row into a temporary RepairNote whose Fetch computes the checksum from
		/// current database values. It then compares that checksum with the one this object stored
		/// at its last load or save.
		/// </summary>
		private void CheckConcurrency(int repairNoteID)
		{
			RepairNote tmp = null;

            using (var tenancy = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = tenancy.CreateCommand(CommandType.StoredProcedure, "Maint.RepairNoteGet"))
                {
                    cmd.Parameters.Add(tenancy.CreateParameter("@p_RepairNoteID", repairNoteID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is used; with no row, tmp stays null.
                        if (dr.Read())
                            tmp = new RepairNote(dr);
                    }
                }
            }

			// A missing row, for example one deleted by another user, is reported as not existing
			// rather than as a conflict.
			if (object.Equals(tmp, null))
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "RepairNote"), this);

			// The stored checksum ignores unsaved local edits, so only changes written by others
			// cause a mismatch. For example, a note loaded with checksum X and edited locally
			// still stores X; if another user saved first, the fresh read gives Y, and the save
			// fails.
			if (!ReadProperty<uint>(Crc32Property).Equals(tmp.Crc32))
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "RepairNote"), this);
		}

        #endregion

        #endregion
	}
}
