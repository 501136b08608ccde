/*
 * Loads, creates, saves and deletes one editable return reason row through the
 * `faster.TLReturnReason*` stored procedures, using the CSLA data portal. The static factories and
 * `Save` first run the `Can*` permission checks, and then the data portal calls the matching
 * `DataPortal_*` method. `Fetch` loads the columns and then records two snapshots: the name as
 * loaded (`OriginalReturnReason`) and a checksum of the fields (`Crc32`). Before update and
 * delete, `CheckConcurrency` re-reads the row and compares checksums. Before insert, and before an
 * update that changes the name, `CheckInsert` rejects a name that already exists.
 */
using Csla;
using System;
using System.Security;
using System.Data;
using System.Data.SqlClient;
using FASTER.Application.Common;
using FASTER.Host.View;

namespace FASTER.Application.TableLookup
{
	[Serializable]
	public class TLReturnReason : BusinessBase<TLReturnReason>
	{
        #region fields
        /// <summary>
        /// Registered property metadata that CSLA's `LoadProperty`, `ReadProperty`, `GetProperty`
        /// and `SetProperty` use to store and reach each field value.
        /// </summary>
        private static readonly PropertyInfo<int> ReturnReasonIDProperty = RegisterProperty<int>(typeof(TLReturnReason), new PropertyInfo<int>("ReturnReasonID", "Return Reason ID"));
        private static readonly PropertyInfo<string> ReturnReasonProperty = RegisterProperty<string>(typeof(TLReturnReason), new PropertyInfo<string>("ReturnReason", "Return Reason"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLReturnReason), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Holds the name as it was last loaded or saved, so `CheckUpdate` can skip the duplicate
        /// lookup when the name is unchanged.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalReturnReasonProperty = RegisterProperty<string>(typeof(TLReturnReason), new PropertyInfo<string>("OriginalReturnReason", "Original Return Reason "));
        /// <summary>
        /// Holds the checksum of the fields taken at the last load or save; `CheckConcurrency`
        /// compares it with a fresh read of the row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLReturnReason), new PropertyInfo<uint>("Crc32", "Checksum"));
        #endregion

        #region factory method
        #region constructor
        protected TLReturnReason() { /* Require use of factory methods */ }
        #endregion

        /// <summary>
        /// Builds an existing-row instance straight from a reader; `CheckConcurrency` uses it to
        /// get a snapshot of the row as the database now holds it. `MarkOld` flags the object as
        /// not new, so a later `Save` would update rather than insert.
        /// </summary>
        internal TLReturnReason(NullableDataReader rdr)
        {
            this.MarkOld();
            this.Fetch(rdr);
        }
        #endregion

        #region authorization
        /// <summary>
        /// All four permission checks return true, so the `SecurityException` branches in the
        /// factories and in `Save` never throw as written.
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

        #region create new object
        public static TLReturnReason NewTLReturnReason()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLReturnReason"));

            return DataPortal.Create<TLReturnReason>();
        }
        #endregion

        #region retrieving object
        public static TLReturnReason Get(int returnReasonID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLReturnReason"));

            return DataPortal.Fetch<TLReturnReason>(returnReasonID);
        }
        #endregion

        #region serialization
        /// <summary>
        /// Checks delete, add and edit permission in turn, then hands off to CSLA's `Save`. That
        /// call runs `DataPortal_DeleteSelf`, `DataPortal_Insert` or `DataPortal_Update` depending
        /// on `IsDeleted` and `IsNew`. A new object must also pass the edit check.
        /// </summary>
        public TLReturnReason Save()
        {
            if (IsDeleted && CanDeleteObject() == false)
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLReturnReason"));

            if (IsNew && CanAddObject() == false)
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLReturnReason"));

            if (CanEditObject() == false)
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLReturnReason"));

            return base.Save();
        }
        #endregion

        #region system level data access

        //create new object
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs the object's rules right after creation, so a new instance starts with its rule
            // results in place. `[RunLocal]` keeps this on the calling side without touching the
            // database.
            CheckObjectRules();
        }

        //retrieve existing object
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLReturnReasonGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnReasonID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // The ID lookup is expected to return one row; when none comes back, a
                        // `DataPortalException` with the `TLReturnReasonGet` resource is thrown
                        // instead of leaving an empty object.
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.TLReturnReasonGet, this);
                    }

                }
            }
        }


        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(ReturnReasonIDProperty, rdr.GetInt32("ReturnReasonID"));
            LoadProperty<string>(ReturnReasonProperty, rdr.GetString("ReturnReason"));
            LoadProperty<bool>(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));

            // `OriginalReturnReason` is copied after the name is loaded. The checksum is taken
            // last so that it covers the values as they were just read.
            LoadProperty<string>(OriginalReturnReasonProperty, ReadProperty(ReturnReasonProperty));
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        //insert new object
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
				// The duplicate-name check runs before the insert command, inside the same
				// transaction scope; an existing name throws `EntityExist` and nothing is
				// inserted.
				CheckInsert(this.ReturnReason);

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLReturnReasonInsert"))
                {
                    // The ID is an output parameter that the procedure fills in; it is read back
                    // into `ReturnReasonID` once the command has run.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ReturnReasonID", DbType.Int32));

                    this.SetParameters(ctx, cmd);

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLReturnReasonNew, this);

                    // After a successful insert, the new ID, the original name and the checksum
                    // are all refreshed, so a later update's concurrency check compares against
                    // the values just written.
                    LoadProperty<int>(ReturnReasonIDProperty, (int)cmd.Parameters["@p_ReturnReasonID"].Value);
                    LoadProperty<string>(OriginalReturnReasonProperty, ReadProperty(ReturnReasonProperty));
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }


        /// <summary>
        /// Adds the editable columns (name and obsolete flag), which insert and update share; each
        /// caller adds the ID parameter itself.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnReason", this.ReadProperty(ReturnReasonProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", this.ReadProperty(IsObsoleteProperty)));
        }

        //update existing object
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
			Logger.Info("TLReturnReason DataPortal_Update");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check comes first: if another save changed the row since this
                // object was loaded, the checksums differ and `ConcurrencyException` is thrown
                // before any write. For example, one user loads ID 5, a second user renames it and
                // saves, and the first user's save then fails here.
                this.CheckConcurrency(this.ReadProperty(ReturnReasonIDProperty));
				// A rename to a name that another row already holds is rejected here, before the
				// update command runs.
				this.CheckUpdate(this.ReturnReason);
                   
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLReturnReasonUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnReasonID", this.ReadProperty<int>(ReturnReasonIDProperty)));
                    this.SetParameters(ctx, cmd);

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLReturnReasonUpdate, this);
                    // Resets the original name and the checksum to the saved values, so the object
                    // can be saved again without a false concurrency error.
                    LoadProperty<string>(OriginalReturnReasonProperty, ReadProperty(ReturnReasonProperty));
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
							
                // Removes the `conn` entry from CSLA's local context once the update's commands
                // are done.
                ApplicationContext.LocalContext.Remove("conn");
            }    
       }

        //self deletion
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("TLReturnReason DataPortal_DeleteSelf");
                
            // Deletes by this object's own ID; `DataPortal_Delete` then compares this object's
            // stored checksum with the current row.
            DataPortal_Delete(this.ReadProperty<int>(ReturnReasonIDProperty));
        }

        //delete specified object
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Verifies the row still exists and still matches this object's checksum before
                // deleting it. A missing row raises `EntityNotExist`, and a changed row raises
                // `ConcurrencyException`.
                this.CheckConcurrency(criteria);

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLReturnReasonDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnReasonID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLReturnReasonDelete, this);
                }
            }
        }
		#endregion

        #region private method
        /// <summary>
        /// Looks up the name through the same Get procedure, using the name parameter. Any non-null
        /// scalar result counts as a match and throws `EntityExist`. A null result means the name
        /// is free.
        /// </summary>
        private void CheckInsert(string returnReason)
        {
            var exist = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
				using(var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLReturnReasonGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnReason", returnReason));
					exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
				}
            }

	        if (exist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Re-reads the row by ID into a separate instance, whose own `Fetch` recomputes the
        /// checksum from the current database values, then compares that checksum with this
        /// object's stored `Crc32`.
        /// </summary>
        private void CheckConcurrency(int returnReasonID)
        {
            TLReturnReason current = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLReturnReasonGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnReasonID", returnReasonID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                            current = new TLReturnReason(rdr);
                    }
                }
            }

            if (object.Equals(current, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLReturnReason"), this);
            }

            if (this.ReadProperty<uint>(Crc32Property).Equals(current.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLReturnReason"), this);
            }
        }
	
		/// <summary>
		/// Expects a non-null name, because `Equals` is called on it. An unchanged name (for
		/// example "Damaged" still equal to the original "Damaged") skips the lookup; any other
		/// value goes through `CheckInsert`.
		/// </summary>
		private void CheckUpdate(string returnReason)
        {
            if (returnReason.Equals(ReadProperty<string>(OriginalReturnReasonProperty)).Equals(true))
            {
                return;
            }

            CheckInsert(returnReason);
        }
        #endregion

        #region properties
        /// <summary>
        /// Read-only: the ID is set only by `Fetch` or by the insert's output parameter.
        /// </summary>
        public int ReturnReasonID
        {
            get
            {
                return GetProperty(ReturnReasonIDProperty);
            }
        }

        public string ReturnReason
        {
            get
            {
                return GetProperty(ReturnReasonProperty);
            }
            set
            {
                SetProperty(ReturnReasonProperty, value);
            }
        }

        public bool IsObsolete
        {
            get
            {
                return GetProperty(IsObsoleteProperty);
            }
            set
            {
                SetProperty(IsObsoleteProperty, value);
            }
        }

        /// <summary>
        /// Exposes the name as last loaded or saved, which stays unchanged while `ReturnReason` is
        /// edited.
        /// </summary>
        public string OriginalReturnReason
        {
            get
            {
                return GetProperty(OriginalReturnReasonProperty);
            }
        }

        public uint Crc32
        {
            get
            {
                return GetProperty(Crc32Property);
            }
        }
        #endregion
    }
}
