/*
 * Loads, validates and saves one custom specification type row, made of its ID, name and obsolete
 * flag, through the CSLA data portal and stored procedures. The static factories check the Can*
 * permissions and call DataPortal, which routes to the DataPortal_* methods below. Save adds the
 * same checks before CSLA picks insert, update or delete. Each fetch or save records the stored
 * name in OriginalCustomSpecType and a checksum of the field values in Crc32. Update and delete
 * first re-read the row and compare checksums, so a row changed elsewhere since loading is
 * refused. An insert, or a rename, is refused when another row already has the name.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Custom Specification Type (editable root object).<br/>
    /// This is a generated <see cref="TLCustomSpecType"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is an editable root object.<br/>
    /// </remarks>
    [Serializable]
    public class TLCustomSpecType : BusinessBase<TLCustomSpecType>
    {
        #region Constructors

        /// <summary>
        /// Private so instances come only from the factories and the data portal, which creates the
        /// object through this constructor before calling DataPortal_Create or DataPortal_Fetch.
        /// </summary>
        private TLCustomSpecType()
        {
            /* Require use of factory methods */
        }
        
        /// <summary>
        /// Builds a copy of an existing row from a reader already positioned on it; only
        /// CheckConcurrency uses it, to obtain the checksum of the row as now stored, and MarkOld
        /// flags the copy as an existing rather than new object.
        /// </summary>
        private TLCustomSpecType(NullableDataReader dr)
        { 
            MarkOld();
            Fetch(dr);
        }
        #endregion

        #region Properties and Methods

        #region Properties

        /// <summary>
        /// Gets the Custom Specification Type ID.
        /// </summary>
        /// <value>The Custom Specification Type ID.</value>
        public int CustomSpecTypeID
        {
            get { return GetProperty(CustomSpecTypeIDProperty); }
        }

        /// <summary>
        /// Callers can only read this; it is set by LoadProperty in Fetch and in DataPortal_Insert,
        /// the latter from the insert procedure's output parameter.
        /// </summary>
        private static readonly PropertyInfo<int> CustomSpecTypeIDProperty =
        RegisterProperty<int>(typeof(TLCustomSpecType),
        new PropertyInfo<int>("CustomSpecTypeID", "Custom Specification Type ID"));


        /// <summary>
        /// Gets and sets the Custom Specification Type value.
        /// </summary>
        /// <value>The Custom Specification Type.</value>
        public string CustomSpecType
        {
            get { return GetProperty(CustomSpecTypeProperty); }
            set { SetProperty(CustomSpecTypeProperty, value); }
        }

        private static readonly PropertyInfo<string> CustomSpecTypeProperty =
        RegisterProperty<string>(typeof(TLCustomSpecType),
        new PropertyInfo<string>("CustomSpecType", "Custom Specification Type"));

        /// <summary>
        /// Gets and sets the Is Obsolete value.
        /// </summary>
        /// <value>The Is Obsolete.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty =
        RegisterProperty<bool>(typeof(TLCustomSpecType),
        new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        /// <summary>
        /// Gets the Original Custom Specification Type value.
        /// </summary>
        /// <value>The Original Custom Specification Type.</value>
        public string OriginalCustomSpecType
        {
            get
            {
                return GetProperty(OriginalCustomSpecTypeProperty);
            }
        }

        /// <summary>
        /// Name as last read from or written to the database, reset after fetch, insert and update;
        /// CheckUpdate compares against it to decide whether a duplicate-name lookup is needed.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalCustomSpecTypeProperty =
        RegisterProperty<string>(typeof(TLCustomSpecType),
        new PropertyInfo<string>("OriginalCustomSpecType", "Original Custom Specification Type"));
        
        /// <summary>
        /// Checksum of the field values taken when the row was fetched or last saved, not of later
        /// edits; CheckConcurrency compares it with a checksum of the row as currently stored.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property =
            RegisterProperty<uint>(typeof(TLCustomSpecType),
            new PropertyInfo<uint>("Crc32", "Checksum"));
        

        /// <summary>
        /// Gets the Checksum. Used to check for concurrency.
        /// </summary>
        /// <value>The Checksum.</value>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// The database ID serves as the object's identity; a new, unsaved object still holds the
        /// default 0.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(CustomSpecTypeIDProperty);
        }

        #endregion Properties

        #region Authorization Rules

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Required breaks on a missing or empty name, and MaxLength allows up to 60
            // characters, so a 61-character name leaves the object invalid.
            BusinessRules.AddRule(new Required(CustomSpecTypeProperty));
            BusinessRules.AddRule(new MaxLength(CustomSpecTypeProperty, 60));
        }

        /// <summary>
        /// All four permission checks return true as written, so the SecurityException branches in
        /// the factories and in Save never fire.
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

        #region Factory Methods

        public static TLCustomSpecType NewTLCustomSpecType()
        {
            if (!CanAddObject())
              throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLCustomSpecType"));
            
            // Runs DataPortal_Create, which is marked RunLocal, so creating a new object makes no
            // database call.
            return DataPortal.Create<TLCustomSpecType>(); 
        }

        public static TLCustomSpecType Get(int customSpecTypeID)
        {
            if (!CanGetObject())
              throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCustomSpecType")); 

            // Routes to DataPortal_Fetch(int); an ID with no matching row ends in a
            // DataPortalException rather than an empty object.
            return DataPortal.Fetch<TLCustomSpecType>(customSpecTypeID);
        }

        /// <summary>
        /// Marked obsolete with error set to true, so any call fails to compile; deleting goes
        /// through the instance and Save, which reaches DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int customSpecTypeID)
        {
            if (!CanDeleteObject())
              throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLCustomSpecType"));

            DataPortal.Delete<TLCustomSpecType>(new SingleCriteria<TLCustomSpecType, int>(customSpecTypeID));
        }

        public TLCustomSpecType Save()
        {
            // Checks run in this order: delete permission for a deleted object, add permission for
            // a new one, then edit permission for every save, including new and deleted objects.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLCustomSpecType"));

            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLCustomSpecType"));
            
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLCustomSpecType"));
            
            // CSLA chooses insert, update or delete from IsNew and IsDeleted and returns the
            // object that comes back from the data portal, which callers keep in place of this
            // one.
            return base.Save();
        }

        #endregion

        #region Data Access Portal

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs the validation rules at once, so a fresh object whose name is not yet set
            // already reports the Required rule as broken.
            CheckObjectRules(); 
        }
        
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLCustomSpecTypeGet"))
                {
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_CustomSpecTypeID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read; no row means the ID does not exist and
                        // raises TLCustomSpecTypeGet.
                        if (dr.Read())
                            Fetch(dr);
                        else

                            throw new DataPortalException(ExceptionResources.TLCustomSpecTypeGet, this);
                    }

                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(CustomSpecTypeIDProperty, dr.GetInt32("CustomSpecTypeID"));
            LoadProperty(CustomSpecTypeProperty, dr.GetString("CustomSpecType"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // Original name and checksum are loaded last because both derive from the values
            // loaded just above.
            LoadProperty(OriginalCustomSpecTypeProperty, ReadProperty(CustomSpecTypeProperty));
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Rejects the insert with EntityExist before any write when another row already
                // uses the name.
                CheckInsert(ReadProperty(CustomSpecTypeProperty));

                using (CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLCustomSpecTypeInsert"))
                {
                    SetParameters(connMgr, cmd);

                    // The procedure returns the new row's ID through this output parameter, which
                    // is read back after execution.
                    cmd.Parameters.Add(connMgr.CreateOutParameter("@p_CustomSpecTypeID", DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLCustomSpecTypeNew, this);

                    LoadProperty(CustomSpecTypeIDProperty, (int)cmd.Parameters["@p_CustomSpecTypeID"].Value);
                    // After the insert the object matches the stored row, so the original name and
                    // checksum are reset; a later update's concurrency check then compares against
                    // this saved state.
                    LoadProperty(OriginalCustomSpecTypeProperty, ReadProperty(CustomSpecTypeProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }

        }
        
        /// <summary>
        /// Shared by insert and update, since both procedures take the name and obsolete flag; each
        /// caller adds the ID parameter itself, as output for insert and input for update.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecType", ReadProperty(CustomSpecTypeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("CustomSpecType DataPortal_Update");
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency is checked before the name check and the write, so a row changed or
                // removed elsewhere fails here with ConcurrencyException or EntityNotExist.
                CheckConcurrency(ReadProperty(CustomSpecTypeIDProperty));

                // Only a changed name triggers the duplicate lookup; keeping the same name is
                // allowed even though a row with it exists, because that row is this one.
                CheckUpdate(ReadProperty(CustomSpecTypeProperty));

                using (CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLCustomSpecTypeUpdate"))
                {
                    SetParameters(connMgr, cmd);

                    cmd.Parameters.Add(connMgr.CreateParameter("@p_CustomSpecTypeID", ReadProperty(CustomSpecTypeIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLCustomSpecTypeUpdate, this);
                    LoadProperty(OriginalCustomSpecTypeProperty, ReadProperty(CustomSpecTypeProperty));

                    // Recomputing the checksum from the saved values lets this same instance be
                    // updated again without failing its own concurrency check.
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("CustomSpecType DataPortal_Delete");
            // Deletes by this object's own ID, and the checksum this object holds is what the
            // concurrency check in DataPortal_Delete compares against.
            DataPortal_Delete(ReadProperty(CustomSpecTypeIDProperty));
        }
        
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {

            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                CheckConcurrency(criteria);

                // A type still referenced through CustomSpecTypeID is kept: any count above zero
                // raises DatabaseForeignKeyError before the delete procedure runs.
                if (ForeignKeyInfoList.GetForeignKeyCount("CustomSpecTypeID", criteria) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLCustomSpecTypeDelete"))
                {
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_CustomSpecTypeID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLCustomSpecTypeDelete, this);
                }
            }
        }

        #region Custom Methods

        /// <summary>
        /// Looks the name up with the same get procedure used for fetching; a non-null scalar
        /// result means some row already has this name.
        /// </summary>
        private void CheckInsert(string customSpecType)
        {
            bool exists = false;
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLCustomSpecTypeGet"))
                {
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_CustomSpecType", customSpecType));

                    exists = !Equals(cmd.ExecuteScalar(), null);
                }
            }

            if (exists)
                throw new DataPortalException(StringResources.EntityExist, this); 
        }

        private void CheckUpdate(string customSpecType)
        {
            if (customSpecType.Equals(ReadProperty(OriginalCustomSpecTypeProperty)))
                return;

            CheckInsert(customSpecType); 
        }

        /// <summary>
        /// Re-reads the row by ID into a throwaway instance whose Fetch computes the checksum the
        /// same way. A mismatch with the checksum kept here means the row changed since loading.
        /// For example, users A and B both load a row and B saves a new name; the stored checksum
        /// changes, so A's later update or delete fails with ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int customSpecTypeID)
        {
            TLCustomSpecType tmp = null;
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLCustomSpecTypeGet"))
                {
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_CustomSpecTypeID", customSpecTypeID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            tmp = new TLCustomSpecType(dr);

                        else
                            throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLCustomSpecType"), this); 
                    }
                }
            }

            if (!ReadProperty(Crc32Property).Equals(tmp.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLCustomSpecType"), this); 
        }

        #endregion

        #endregion

        #endregion
    }
}
