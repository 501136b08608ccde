using System;
using System.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;
using Csla.Rules.CommonRules;
namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLEngine : BusinessBase<TLEngine>
    {
        private static readonly PropertyInfo<int> EngineIDProperty = RegisterProperty<int>(typeof(TLEngine), new PropertyInfo<int>("EngineID", "Engine ID"));
        /// <summary>
        /// Gets the Engine ID.
        /// </summary>
        /// <value>The Engine ID.</value>
        public int EngineID
        {
            get { return GetProperty<int>(EngineIDProperty); }
        }
        private static readonly PropertyInfo<string> EngineProperty = RegisterProperty<string>(typeof(TLEngine), new PropertyInfo<string>("Engine", "Engine"));
        /// <summary>
        /// Gets or sets the Engine value.
        /// </summary>
        /// <value>The Engine value.</value>
        public string Engine
        {
            get { return GetProperty<string>(EngineProperty); }
            set { SetProperty<string>(EngineProperty, value); }
        }
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLEngine), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Gets or sets the Is Obsolete.
        /// </summary>
        /// <value><c>true</c> if Is Obsolete; otherwise, <c>false</c>.</value>
        public bool IsObsolete
        {
            get { return GetProperty<bool>(IsObsoleteProperty); }
            set { SetProperty<bool>(IsObsoleteProperty, value); }
        }

        #region OriginalPropertyValue

        private static readonly PropertyInfo<string> OriginalEngineProperty = RegisterProperty<string>(typeof(TLEngine), new PropertyInfo<string>("OriginalEngine", "Original Engine"));
        /// <summary>
        /// Original Engine
        /// </summary>
        /// <value>The Original Engine.</value>
        public string OriginalEngine
        {
            get { return GetProperty<string>(OriginalEngineProperty); }
        }
        #endregion

        #region CompareValue

        [NotUndoable()]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(TLEngine), new PropertyInfo<UInt32>("Crc32", "Checksum"));
        /// <summary>
        /// Get the current row checksum.
        /// </summary>
        /// <value>The Checksum value.</value>
        public UInt32 Crc32
        {
            get { return GetProperty<UInt32>(Crc32Property); }
        }
        #endregion
        #region Constructor

        private TLEngine()
        { /* require use of factory methods */ }

        private TLEngine(NullableDataReader dr)
        {
            // Marking the object old before loading means instances built from a reader are
            // treated as existing rows, not new ones.
            MarkOld();
            Fetch(dr);
        }

        #endregion

        #region Methods

        #region Validation Rules

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            #region Add property to rule

            BusinessRules.AddRule(new Required(EngineProperty));
            // The 60-character limit is checked in the object only; values loaded from the
            // database are not checked until rules run again.
            BusinessRules.AddRule(new MaxLength(EngineProperty, 60));
            #endregion
        }

        #endregion

        #region Factory Methods

        #region GetIdValue

        protected override object GetIdValue()
        {
            return ReadProperty<int>(EngineIDProperty);
        }
        #endregion


        /// <summary>
        /// Determines whether a new <see cref="TLEngine"/> can be created.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can add the <see cref="TLEngine"/>; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the specified <see cref="TLEngine"/> can be retrieved.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can get the <see cref="TLEngine"/>; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the specified <see cref="TLEngine"/> can be deleted.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can delete the object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the specified <see cref="TLEngine"/> can be changed.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can change the <see cref="TLEngine"/>; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }


        /// <summary>
        /// Factory method. Creates a new <see cref="TLEngine"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="TLEngine"/> object.</returns>

        public static TLEngine NewTLEngine()
        {
            if (!TLEngine.CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLEngine"));

               return DataPortal.Create<TLEngine>();
        }
        /// <summary>
        /// Factory method. Loads a <see cref="TLEngine"/> object, based on given parameters.
        /// </summary>
        /// <param name="engineID">The EngineID parameter of the TLEngine to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TLEngine"/> object.</returns>
        public static TLEngine Get(int engineID)
        {
            if (!TLEngine.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLEngine"));

            return DataPortal.Fetch<TLEngine>(new object[] 
                                                    { 
                                                       engineID
                                                     });
        }
        /// <summary>
        /// Factory method. Deletes a <see cref="TLEngine"/> object, based on given parameters.
        /// </summary>
        /// <param name="engineID">The EngineID of the TLEngine to delete.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int engineID)
        {
            if (!TLEngine.CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLEngine"));

            DataPortal.Delete<TLEngine>(new SingleCriteria<TLEngine, int>(engineID));
        }

     
        public TLEngine Save()
        {
            // Permission checks run in order delete, add, edit; a deleted object that is also new
            // is checked only for delete permission.
            if (this.IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLEngine"));
            else if (this.IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLEngine"));
            else if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLEngine"));
            return base.Save();
        }

        #endregion

        #region Data Access

        [RunLocal()]
        protected override void DataPortal_Create()
        {
            // Rules are run at creation so a new, empty object starts invalid because Engine is
            // required.
            CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLEngineGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_EngineID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; if the ID matches nothing, an exception is
                        // thrown instead of returning an empty object.
                        if (dr.Read())
                        {
                            // load the object from the data source
                            Fetch(dr);
                        }
                        else
                        {
                            // the data store says that the item in question does not exist
                            throw new DataPortalException(ExceptionResources.TLEngineGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<int>(EngineIDProperty, dr.GetInt32("EngineID"));
            LoadProperty<string>(EngineProperty, dr.GetString("Engine"));
            LoadProperty<bool>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // OriginalEngine is copied from the value just loaded, so it holds the stored name
            // until the next fetch or save; CheckUpdate compares against it to decide whether a rename
            // needs a duplicate check.
            LoadProperty<string>(OriginalEngineProperty, ReadProperty<string>(EngineProperty));
            // The checksum is taken over the field values after they are loaded, so it acts as the
            // row version that CheckConcurrency later compares against a fresh read of the same
            // row.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager)); // Store the row version.
        }

        #region Save Operation
        /// <summary>
        /// Used by Transactional DataPortal
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Check for duplicate object.
                CheckInsert(ReadProperty<string>(EngineProperty));

                // call the stored procedure to create the object   
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLEngineInsert"))
                {
                    SetParameters(cm, cmd);

                    // Set output parameter to get newly created id. 
                    cmd.Parameters.Add(cm.CreateOutParameter("@p_EngineID", DbType.Int32));

                    // Check for any error in the database. 
                    // Value should Affected is 1 record since Insert 1 record. (Boolean vaue is 'true')  
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLEngineNew, this);

                    // Assign newly created id to current business object.
                    LoadProperty<int>(EngineIDProperty, (int)cmd.Parameters["@p_EngineID"].Value);
                    LoadProperty<string>(OriginalEngineProperty, ReadProperty<string>(EngineProperty));

                    // The checksum is refreshed after the new ID is loaded so it matches what a
                    // later fetch of this row computes.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager)); // Store the row version.
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Engine", ReadProperty<string>(EngineProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty<bool>(IsObsoleteProperty)));
        }

        /// <summary>
        /// Used by Transactional DataPortal
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {

            Logger.Info("Engine DataPortal_Update");
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Check for concurrency checking.
                CheckConcurrency(ReadProperty<int>(EngineIDProperty));

                // Check for duplicate object.
                CheckUpdate(ReadProperty<string>(EngineProperty));

                // call the stored procedure to update the object   
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLEngineUpdate"))
                {
                    SetParameters(cm, cmd);
                    cmd.Parameters.Add(cm.CreateParameter("@p_EngineID", ReadProperty<int>(EngineIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLEngineUpdate, this);
                    LoadProperty<string>(OriginalEngineProperty, ReadProperty<string>(EngineProperty));
                    // Refreshing the checksum after a successful update lets the same instance be
                    // saved again without tripping its own concurrency check.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager)); // Store the row version.
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("Engine DataPortal_Delete");
            // Self-delete goes through the same path as delete by ID, including the concurrency
            // and foreign-key checks.
            DataPortal_Delete(ReadProperty<int>(EngineIDProperty));
        }


        /// <summary>
        /// Used by Transactional DataPortal
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Delete is also guarded by the checksum, so a row changed by someone else since
                // it was loaded is not removed.
                CheckConcurrency(criteria);

                // for Foreign Key checking before delete
                if (ForeignKeyInfoList.GetForeignKeyCount("EngineID", criteria) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLEngineDelete"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_EngineID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLEngineDelete, this);
                }
            }
        }
        #endregion

        #region CheckConcurrency / CheckInsert / CheckUpdate
        /// <summary>
        /// Looks the name up with the same stored procedure used for fetching; any match blocks the
        /// save with an "entity exists" error.
        /// </summary>
        private void CheckInsert(string engine)
        {
            // check if another object created with the same key
            bool recordExists = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLEngineGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_Engine", engine));
                    // Only whether the scalar is null matters: any first column from a row with
                    // this name counts as a duplicate, whatever its value.
                    recordExists = !(Object.Equals(cmd.ExecuteScalar(), null));
                }
            }
            // if something is returned, the object exists already
            if (recordExists)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        private void CheckUpdate(string engine)
        {
            // Keeping the original name skips the duplicate lookup, which would otherwise find
            // this very row and reject the save. The comparison is exact, so a change of letter
            // case alone still runs the check.
            if (engine.Equals(ReadProperty<string>(OriginalEngineProperty)))
                return;

            CheckInsert(engine);

        }


        /// <summary>
        /// To check the data consistency on update / delete
        /// </summary>
        private void CheckConcurrency(int engineID)
        {


            TLEngine current = null;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLEngineGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_EngineID", engineID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // Building a full TLEngine through the reader constructor runs Fetch,
                            // so its Crc32 is computed the same way as this object's stored
                            // checksum and the two can be compared directly.
                            current = new TLEngine(dr);
                        }
                    }
                }
            }
            // A missing row means it was deleted after this object was loaded; this is reported as
            // not existing rather than as a concurrency conflict.
            if (Object.Equals(current, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLEngine"), this);
            }
            else
            {
                // Compare the Checksum Value to verify whether record is modifed.
                if (!ReadProperty<UInt32>(Crc32Property).Equals(current.Crc32))
                {
                    throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLEngine"), this);
                }
            }
        }


        #endregion

        #endregion

        #endregion
    }
}
