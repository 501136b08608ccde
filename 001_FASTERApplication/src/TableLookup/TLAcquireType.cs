/*
 * Editable acquire-type lookup record that CSLA's data portal saves through stored procedures,
 * with a duplicate-name check and a checksum-based concurrency check. Get and NewTLAcquireType
 * reach DataPortal_Fetch or DataPortal_Create. Save reaches DataPortal_Insert, DataPortal_Update
 * or DataPortal_DeleteSelf, depending on IsNew and IsDeleted. Every load or successful write
 * stores the current name as OriginalAcquireType and stores a Crc32 checksum of the fields. Before
 * an update or delete, the row is re-read and its checksum must match the stored one. The stored
 * original name lets an update skip the duplicate lookup when the name is unchanged.
 */
using System;
using Csla;
using System.Data;
using System.Security;
using System.Data.SqlClient;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLAcquireType : Csla.BusinessBase<TLAcquireType>
    {
        #region " Property Registration "

        private static readonly PropertyInfo<int> AcquireTypeIDProperty = RegisterProperty<int>(typeof(TLAcquireType), new PropertyInfo<int>("AcquireTypeID", "Acquire Type ID"));
        private static readonly PropertyInfo<string> AcquireTypeProperty = RegisterProperty<string>(typeof(TLAcquireType), new PropertyInfo<string>("AcquireType", "Acquire Type"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLAcquireType), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Holds the name as last loaded or saved. CheckUpdate compares the current name against
        /// it, and fetch, insert and update each refresh it.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalAcquireTypeProperty = RegisterProperty<string>(typeof(TLAcquireType), new PropertyInfo<string>("OriginalAcquireType", "Original AcquireType"));
        /// <summary>
        /// Holds a checksum of the field values taken at load or save time. CheckConcurrency
        /// compares it with a checksum of the row as it is re-read from the database.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLAcquireType), new PropertyInfo<uint>("Crc32", "Checksum"));

        #endregion

        #region " Properties "

        public int AcquireTypeID
        {
            get { return GetProperty(AcquireTypeIDProperty); }
            set { SetProperty(AcquireTypeIDProperty, value); }
        }

        public string AcquireType
        {
            get { return GetProperty(AcquireTypeProperty); }
            set { SetProperty(AcquireTypeProperty, value); }
        }

        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        public string OriginalAcquireType
        {
            get
            {   //** This is specifically used by user interface to display original value if changed by user **
                return GetProperty(OriginalAcquireTypeProperty);
            }
        }

        /// <summary>
        /// There is no setter, and in this class only Fetch, insert and update load this value, so
        /// callers cannot change the concurrency baseline.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region " Authorization Rules and Required Permissions "

        private TLAcquireType() { /* Require use of factory methods */ }

        /// <summary>
        /// Builds an existing, non-new object from the reader's current row. CheckConcurrency uses
        /// it to get a checksum of the row as stored now. MarkOld runs first so the object is not
        /// treated as new.
        /// </summary>
        internal TLAcquireType(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region " Factory Methods "

        protected override object GetIdValue() { return ReadProperty(AcquireTypeIDProperty); }

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // These are the only validation rules: a blank name or one longer than 60 characters
            // leaves the object invalid.
            BusinessRules.AddRule(new Required(AcquireTypeProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AcquireTypeProperty, 60));
        }

        /// <summary>
        /// All four permission checks return true unconditionally, so the security exceptions in
        /// the factories and in Save cannot be thrown as written.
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

        public static TLAcquireType NewTLAcquireType()
        {
            if (!CanAddObject()) { throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAssetAcquire")); }
            return Csla.DataPortal.Create<TLAcquireType>();
        }

        public static TLAcquireType Get(int acquireTypeID)
        {
            if (!CanGetObject()) { throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetAcquire")); }
            return Csla.DataPortal.Fetch<TLAcquireType>(acquireTypeID);
        }

        /// <summary>
        /// The error flag of Obsolete is true, so any call fails to compile. Deletion goes through
        /// marking the object deleted and saving it, which reaches DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int acquireTypeID)
        {
            if (!CanDeleteObject()) { throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAssetAcquire")); }
            Csla.DataPortal.Delete<TLAcquireType>(new Csla.SingleCriteria<TLAcquireType, int>(acquireTypeID));
        }

        /// <summary>
        /// Hides BusinessBase.Save so the permission checks run first. The delete check applies
        /// only to deleted objects and the add check only to new ones. The edit check applies to
        /// every save, including inserts and deletes.
        /// </summary>
        public new TLAcquireType Save()
        {
            if (IsDeleted && !CanDeleteObject()) { throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAssetAcquire")); }
            if (IsNew && !CanAddObject()) { throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAssetAcquire")); }
            if (!CanEditObject()) { throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLAssetAcquire")); }
            return base.Save();
        }

        /// <summary>
        /// RunLocal keeps creation on the calling side with no database work. CheckObjectRules runs
        /// the rules at once, so a new object starts invalid because its name is empty.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// Loads a record by ID. Only the first row is read, and if no row comes back a
        /// DataPortalException is raised.
        /// </summary>
        private void DataPortal_Fetch(int acquireTypeID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAcquireTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireTypeID", acquireTypeID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else { throw new Csla.DataPortalException(ExceptionResources.TLAcquireTypeGet, this); }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AcquireTypeIDProperty, rdr.GetInt32("AcquireTypeID"));
            LoadProperty(AcquireTypeProperty, rdr.GetString("AcquireType"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            // Copies the loaded name into the original name, so CheckUpdate can later recognise a
            // rename.
            LoadProperty(OriginalAcquireTypeProperty, ReadProperty(AcquireTypeProperty));

            //** Load Checksum **
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Runs inside a TransactionScope, so the duplicate-name check, the insert and the reading
        /// back of the new ID share one transaction.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                //** Before any processing check concurrency, it is no longer a new record **
                CheckInsert(ReadProperty(AcquireTypeProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAcquireTypeInsert"))
                {
                    //** Get Values **
                    SetValues(ctx, cmd);
                    // Output parameter through which the procedure returns the generated ID. It is
                    // read back after execution.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AcquireTypeID", DbType.Int32));
                    // The row count goes to CheckRowsAffected together with the new-record error
                    // text. The ID is read only after that call returns.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLAcquireTypeNew, this);

                    // Stores the generated ID, then resets the original name and the checksum. The
                    // object's baseline then matches the row just written, which the next update's
                    // concurrency check relies on.
                    LoadProperty(AcquireTypeIDProperty, (int)cmd.Parameters["@p_AcquireTypeID"].Value);
                    LoadProperty(OriginalAcquireTypeProperty, ReadProperty(AcquireTypeProperty));
                    //** Load Checksum **
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Order matters here. CheckConcurrency compares the stored checksum with the current row
        /// before CheckUpdate looks for a name clash, and both run before the update command.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                //** Check for concurrency **
                CheckConcurrency(ReadProperty(AcquireTypeIDProperty));
                CheckUpdate(ReadProperty(AcquireTypeProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAcquireTypeUpdate"))
                {
                    SetValues(ctx, cmd);
                    // The ID is added after the two value parameters from SetValues and identifies
                    // the row to change.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireTypeID", ReadProperty(AcquireTypeIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLAcquireTypeUpdate, this);
                    // Refreshes the original name and the checksum after a successful update, so a
                    // second Save on the same object passes the concurrency check.
                    LoadProperty(OriginalAcquireTypeProperty, ReadProperty(AcquireTypeProperty));
                    //** Load Checksum **
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Adds the name and obsolete-flag parameters shared by insert and update. The caller adds
        /// the ID parameter: as output for insert, as input for update.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireType", ReadProperty(AcquireTypeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletes by this object's own ID, so the concurrency check below compares against
            // this object's stored checksum.
            DataPortal_Delete(ReadProperty(AcquireTypeIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int acquireTypeID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                //** Check for concurrency **
                CheckConcurrency(acquireTypeID);
                // If any rows elsewhere reference this ID, the delete stops with a foreign-key
                // error before the delete procedure runs.
                if (ForeignKeyInfoList.GetForeignKeyCount("AcquireTypeID", acquireTypeID) > 0)
                {
                    throw new Csla.DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAcquireTypeDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireTypeID", acquireTypeID));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLAcquireTypeDelete, this);
                }
            }
        }
        #endregion

        #region " Concurrency "

        /// <summary>
        /// Looks up the name through the get procedure. A non-null first column means a record with
        /// this name already exists, and the save stops with EntityExist before any write.
        /// </summary>
        private void CheckInsert(string acquireType)
        {
            bool exists = false;
            //** First check database if there is another record with the same acquire type **
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAcquireTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireType", acquireType));
                    exists = !Equals(cmd.ExecuteScalar(), null);
                }
            }
            //** If the acquire type already exists return error **
            if (exists) { throw new Csla.DataPortalException(StringResources.EntityExist, this); }
        }

        /// <summary>
        /// Re-reads the row by ID and builds a temporary object from it, whose constructor computes
        /// the checksum the same way. A missing row raises EntityNotExist. A checksum that differs
        /// from the one stored at load or last save means the row has changed since, so
        /// ConcurrencyException is raised.
        /// </summary>
        private void CheckConcurrency(int acquireTypeID)
        {
            TLAcquireType current = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAcquireTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AcquireTypeID", acquireTypeID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            current = new TLAcquireType(rdr);
                        }
                    }
                }
            }
            if (Equals(current, null)) { throw new Csla.DataPortalException(String.Format(StringResources.EntityNotExist, "TLAcquireType"), this); }
            //** No exception mean data exist and now we need to compare the data. CRC32 checksum is use for comparison **
            if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
            {
                throw new Csla.DataPortalException(String.Format(StringResources.ConcurrencyException, "TLAcquireType"), this);
            }
        }

        /// <summary>
        /// Returns early when the name equals the original, so only a rename is checked for
        /// duplicates. For example, original A saved as A skips the lookup, while A renamed to B
        /// runs CheckInsert with B.
        /// </summary>
        private void CheckUpdate(string acquireType)
        {
            //** No exception if it is own data or the name is unchanged **
            if (acquireType.Equals(ReadProperty(OriginalAcquireTypeProperty)).Equals(true)) { return; }
            CheckInsert(acquireType);
        }

        #endregion
    }
}
