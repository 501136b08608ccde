using System;
using System.Data;
using System.Linq;

using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup {
    /// <summary>
    /// TLMake (editable root object).<br/>
    /// </summary>
    [Serializable]
    public class TLMake : BusinessBase<TLMake>
    {
        #region Business Properties

		/// <summary>
		/// MakeID has no setter; it is set only from a fetched row or from the insert output
		/// parameter.
		/// </summary>
		private static readonly PropertyInfo<int> MakeIDProperty = RegisterProperty<int>(new PropertyInfo<int>("MakeID", "Make ID"));
        public int MakeID
        {
            get { return GetProperty<int>(MakeIDProperty); }
        }

        private static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(new PropertyInfo<string>("Make", "Make"));
        public string Make
        {
            get { return GetProperty<string>(MakeProperty); }
            set { SetProperty<string>(MakeProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty<bool>(IsObsoleteProperty); }
            set { SetProperty<bool>(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Holds the Make value as last read from the database so CheckUpdate can skip the
        /// duplicate check when the name is unchanged.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalMakeProperty = RegisterProperty<string>(new PropertyInfo<string>("OriginalMake", "Original Make"));
        public string OriginalMake
        {
            get { return GetProperty<string>(OriginalMakeProperty); }
        }

		/// <summary>
		/// Excluded from undo so cancelling edits never restores an older checksum that
		/// CheckConcurrency would then compare against the database.
		/// </summary>
		[NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get { return GetProperty<uint>(Crc32Property); }
        }

		#endregion

        #region Business Methods

        /// <summary>
        /// The database MakeID is the identity, so new objects all report 0 until inserted.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<int>(MakeIDProperty);
        }

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            #region Property Rules
            // Make must be non-empty and at most 60 characters before the object is valid to save.
            BusinessRules.AddRule(new Required(MakeProperty));
			BusinessRules.AddRule(new MaxLength(MakeProperty, 60));
			#endregion
        }


		#endregion

        #region Authorization Rules

        /// <summary>
        /// Determines whether the CanAddObject is allowed
        /// </summary>
        /// <returns></returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the CanGetObject is allowed
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the CanDeleteObject is allowed
        /// </summary>
        /// <returns></returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the CanEditObject is allowed
        /// </summary>
        /// <returns></returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="TLMake"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="TLMake"/> object.</returns>
        public static TLMake NewTLMake()
        {
            // CanAddObject always returns true here, so this throw only matters once the rule
            // changes.
            if (!CanAddObject()) throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectAddNotAllowed, "TLMake"));

            return DataPortal.Create<TLMake>();
        }

        /// <summary>
        /// Factory method. Loads an existing <see cref="TLMake"/> object.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLMake"/> object.</returns>
        public static TLMake Get(int makeID)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "TLMake"));

            return DataPortal.Fetch<TLMake>(makeID);
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="TLMake"/> object, based on given parameters.
        /// [Invoke Delete_Self() instead]
        /// </summary>
        /// <param name="makeID">The MakeID of the TLMake to delete.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int makeID)
        {
            // Marked obsolete with error, so any call fails to compile; deletion goes through
            // DataPortal_DeleteSelf.
            if (!CanDeleteObject()) throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectDeleteNotAllowed, "TLMake"));

            DataPortal.Delete<TLMake>(new SingleCriteria<TLMake, int>(makeID));
        }

        /// <summary>
        /// Factory method. Saves a <see cref="TLMake"/> object to the database based on changes made from the Business Logic Layer.
        /// </summary>
        /// <returns>A reference to the updated <see cref="TLMake"/> object.</returns>
        public TLMake Save()
        {
            // Checks run in order delete, add, edit; a new object must pass both the add and the
            // edit checks.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectDeleteNotAllowed, "TLMake"));
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectAddNotAllowed, "TLMake"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectUpdateNotAllowed, "TLMake"));

            return base.Save();
        }

        #endregion

        #region Constructor

        private TLMake()
        { /* require use of factory method */ }

        /// <summary>
        /// Used for rows already in the database, so the object is marked old before loading to
        /// make a later save an update.
        /// </summary>
        internal TLMake(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads default values for the <see cref="TLMake"/> object properties.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
			// Runs locally with no database call; only the validation rules run, so an empty Make
			// is flagged as broken at once.
			CheckObjectRules();
        }
        /// <summary>
        /// Loads a <see cref="TLMake"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The MakeID.</param>
        private void DataPortal_Fetch(int criteria)
        {
		    using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMakeGet")) {
                cmd.Parameters.Add(ctx.CreateParameter("@p_MakeID", criteria));

                using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true))) {
                    if (rdr.Read()) {
                        this.Fetch(rdr);
                    } else {
                        // A missing MakeID raises an error instead of returning an empty object.
                        throw new DataPortalException(FASTER.Application.Common.ExceptionResources.TLMakeGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="TLMake"/> object from the database.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(MakeIDProperty, rdr.GetInt32("MakeID"));
            LoadProperty<string>(MakeProperty, rdr.GetString("Make"));
            LoadProperty<bool>(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            // The snapshot of Make and the checksum are taken after the three stored fields load,
            // so both reflect the database row.
            LoadProperty<string>(OriginalMakeProperty, ReadProperty<string>(MakeProperty));
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Inserts a new <see cref="TLMake"/> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
		    using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                // Runs before the insert inside the transaction; a Make already present raises
                // EntityExist and nothing is inserted.
                CheckInsert(ReadProperty<string>(MakeProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMakeInsert")) {
                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_MakeID", DbType.Int32));

                    // A zero row count raises TLMakeNew and the transaction scope rolls back.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, FASTER.Application.Common.ExceptionResources.TLMakeNew, this);

                    // The new key comes back through the output parameter; the checksum is
                    // recomputed with the key in place.
                    LoadProperty<int>(MakeIDProperty, (int) cmd.Parameters["@p_MakeID"].Value);
                    LoadProperty<string>(OriginalMakeProperty, ReadProperty<string>(MakeProperty));
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update so both send the same Make and IsObsolete parameters.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Make", ReadProperty<string>(MakeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty<bool>(IsObsoleteProperty)));
        }

        /// <summary>
        /// Updates in the database all changes made to the <see cref="TLMake"/> object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
		    using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                // The concurrency check runs first, so a stale or deleted row fails before the
                // duplicate name check and the write.
                CheckConcurrency(ReadProperty<int>(MakeIDProperty));
                CheckUpdate(ReadProperty<string>(MakeProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMakeUpdate")) {
                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MakeID", this.ReadProperty<int>(MakeIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, FASTER.Application.Common.ExceptionResources.TLMakeUpdate, this);

                    // Refreshes the checksum so a second save of this object matches the row just
                    // written.
                    LoadProperty<string>(OriginalMakeProperty, ReadProperty<string>(MakeProperty));
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Deletes in the database all changes made to the <see cref="TLMake"/> object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Reuses the keyed delete with this object's MakeID so the concurrency and foreign key
            // checks apply.
            DataPortal_Delete(ReadProperty<int>(MakeIDProperty));
        }

        /// <summary>
        /// Deletes in the database all changes made to the <see cref="TLMake"/> object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            // Compares this object's checksum with the current row; a missing row or a mismatch
            // throws before any delete.
            CheckConcurrency(criteria);

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                // Check Foreign Keys.
                if (FASTER.Application.Security.ForeignKeyInfoList.GetForeignKeyCount("MakeID", criteria) > 0) throw new DataPortalException(FASTER.Application.Common.ExceptionResources.DatabaseForeignKeyError, this);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMakeDelete")) {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MakeID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, FASTER.Application.Common.ExceptionResources.TLMakeDelete, this);
                }
            }
        }

        #endregion

        #region Check Methods
       
        private void CheckInsert(string make)
        {
            bool result = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMakeGet")) {
                cmd.Parameters.Add(ctx.CreateParameter("@p_Make", make));

                // True when the lookup by name returns any first-column value; a null scalar means
                // no match.
                result = Object.Equals(cmd.ExecuteScalar(), null).Equals(false);
            }

            if (result) throw new DataPortalException(FASTER.Application.Common.StringResources.EntityExist, this);
        }

        /// <summary>
        /// Fetches the lastest data from the database and update the property pair and the checksum value.
        /// This will prevent the user from editing an already modified object and lost the follwing data.
        /// </summary>
        private void CheckConcurrency(int makeID)
        {
            // Builds a fresh object from the current row so its checksum can be compared with the
            // one this object holds.
            TLMake current = null;
            
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMakeGet")) {
                cmd.Parameters.Add(ctx.CreateParameter("@p_MakeID", makeID));

                using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true))) {
                    if (rdr.Read()) {
                        current = new TLMake(rdr);
                    }
                }
            }

            if (Object.Equals(current, null)) {
                throw new DataPortalException(string.Format(FASTER.Application.Common.StringResources.EntityNotExist, "TLMake"), this);
            }

            // A checksum differing from the current row means someone changed it since this object
            // loaded.
            if (this.ReadProperty<uint>(Crc32Property).Equals(current.Crc32).Equals(false)) {
                throw new DataPortalException(string.Format(FASTER.Application.Common.StringResources.ConcurrencyException, "TLMake"), this);
            }
        }

        private void CheckUpdate(string make)
        {
            // An unchanged name skips the duplicate lookup, which would otherwise find this same
            // row and fail.
            if (make.Equals(ReadProperty<string>(OriginalMakeProperty)).Equals(true)) return;
            
            CheckInsert(make);
        }

        #endregion
    }
}
