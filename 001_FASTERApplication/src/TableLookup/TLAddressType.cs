using System;
using System.Data;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
   /// <summary>
   /// Editable address type. Saves go through the data portal, and a checksum taken at load time
   /// guards updates and deletes against edits made by others in between.
   /// </summary>
   [Serializable]
    public class TLAddressType :
        BusinessBase<TLAddressType>
    {

        #region Business Properties

        private static readonly PropertyInfo<Int32> AddressTypeIDProperty = RegisterProperty<Int32>(typeof(TLAddressType), new PropertyInfo<Int32>("AddressTypeID", "Address Type ID"));
        public Int32 AddressTypeID
        {
            get
            {
                return GetProperty(AddressTypeIDProperty);
            }
          
        }

        private static readonly PropertyInfo<string> AddressTypeProperty = RegisterProperty<string>(typeof(TLAddressType), new PropertyInfo<string>("AddressType", "Address Type"));
        public string AddressType
        {
            get
            {
                return GetProperty(AddressTypeProperty);
            }
            set
            {
                SetProperty(AddressTypeProperty, value);
            }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLAddressType), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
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

        #endregion

        #region Concurrency Properties

        /// <summary>
        /// Original Name.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalAddressTypeProperty = RegisterProperty<string>(typeof(TLAddressType), new PropertyInfo<string>("OriginalAddressType", "Original AddressType"));
        public string OriginalAddressType
        {
            get { return GetProperty(OriginalAddressTypeProperty); }
        }

        /// <summary>
        /// First Phase Concurrency Checksum
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLAddressType), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        /// <summary>
        /// Private Constructor, use Factory Methods to create new objects.
        /// </summary>
        private TLAddressType()
        {


        }

        /// <summary>
        /// Fetch TLAddressType
        /// </summary>
        /// <param name="dr">Data reader positioned on the TLAddressType row.</param>
        private TLAddressType(NullableDataReader dr)
        {
            // MarkOld runs before Fetch so the loaded object counts as existing and unchanged.
            MarkOld();
            Fetch(dr);
        }

        protected override object GetIdValue()
        {
            return ReadProperty<Int32>(AddressTypeIDProperty);
        }

        #region Authorization Rules

        /// <summary>
        /// Returns true if current logged in user has proper permission to create new object.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Returns true if current logged in user has proper permission to read or view an object.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns true if current logged in user has proper permission to delete an object.
        /// </summary>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Returns true if current logged in user has proper permission to edit an object.
        /// </summary>
        public static bool CanEditObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="TLAddressType"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="TLAddressType"/> object.</returns>
        public static TLAddressType NewTLAddressType()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "TLAddressType"));

            return DataPortal.Create<TLAddressType>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLAddressType"/> object, based on given AddressTypeID.
        /// </summary>
        public static TLAddressType Get(int addressTypeID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLAddressType"));

            return DataPortal.Fetch<TLAddressType>(addressTypeID);
        }

        /// <summary>
        /// The attribute is set to raise an error, so any call to this method fails to compile.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        /// <summary>
        /// Factory method. Deletes a <see cref="TLAddressType"/> object, based on given AddressTypeID.
        /// </summary>
        public static void Delete(int addressTypeID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAddressType"));

            DataPortal.Delete<TLAddressType>(new SingleCriteria<TLAddressType, int>(addressTypeID));
        }

        /// <summary>
        /// Factory method. Saves a <see cref="TLAddressType"/> object.
        /// </summary>
        public new TLAddressType Save()
        {

            // Delete, add and edit permissions are each checked. A new or deleted object must also
            // pass CanEditObject.
            if (IsDeleted & !CanDeleteObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAddressType"));

            if (IsNew & !CanAddObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "TLAddressType"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLAddressType"));

            return base.Save();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Loads default values for the <see cref="TLAddressType"/> object properties.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Nothing is loaded from the database. Validation rules run at once, so a new object
            // starts out with its broken rules known.
            CheckObjectRules();
        }

        /// <summary>
        /// Loads a <see cref="TLAddressType"/> object, based on given AddressTypeID.
        /// </summary>
        /// <param name="criteria">The AddressTypeID parameter of the TLAddressType to fetch.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAddressTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AddressTypeID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // A missing ID raises an exception instead of returning an empty object.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLAddressTypeGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="TLAddressType"/> object from the database, based on given criteria.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(AddressTypeIDProperty, dr.GetInt32("AddressTypeID"));
            LoadProperty(AddressTypeProperty, dr.GetString("AddressType"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // The name as loaded is kept so that CheckUpdate can skip the duplicate-name lookup
            // when the name has not changed.
            LoadProperty(OriginalAddressTypeProperty, ReadProperty(AddressTypeProperty));
            // The checksum is taken last, after every field is loaded. CheckConcurrency compares
            // it with a checksum built the same way from a fresh read, so adding or reordering
            // loaded fields changes both sides alike.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Inserts a new <see cref="TLAddressType"/> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                // The duplicate check runs inside the same transaction scope as the insert.
                CheckInsert(this.ReadProperty(AddressTypeProperty));

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAddressTypeInsert"))
                {
                    SetParameters(ctx, cmd);
                    // The database assigns the new ID and returns it through this output
                    // parameter. It is read back after the insert runs.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AddressTypeID", DbType.Int32));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLAddressTypeNew, this);
                    LoadProperty(AddressTypeIDProperty, (int)cmd.Parameters["@p_AddressTypeID"].Value);
                    LoadProperty(OriginalAddressTypeProperty, ReadProperty(AddressTypeProperty));

                    // assign new concurrency checksum
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Set parameters for the command object before execute in order to insert and update.
        /// </summary>
        void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AddressType", this.ReadProperty(AddressTypeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", this.ReadProperty(IsObsoleteProperty)));
        }

        /// <summary>
        /// Updates in the database all changes made to the <see cref="TLAddressType"/> object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("AddressType DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                // Both checks run before any write. The concurrency check reads the stored row,
                // while CheckUpdate tests the name that is about to be saved.
                CheckConcurrency(this.ReadProperty(AddressTypeIDProperty));
                CheckUpdate(this.ReadProperty(AddressTypeProperty));

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAddressTypeUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AddressTypeID", this.ReadProperty(AddressTypeIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLAddressTypeUpdate, this);
                    LoadProperty(OriginalAddressTypeProperty, ReadProperty(AddressTypeProperty));
                    // assign new concurrency checksum
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Self deletes the <see cref="TLAddressType"/> object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("AddressType DataPortal_Delete");
            // The stored ID is passed on, so this goes through the same concurrency and reference
            // checks as a delete by ID.
            DataPortal_Delete(this.ReadProperty(AddressTypeIDProperty));
        }

        /// <summary>
        /// Deletes the <see cref="TLAddressType"/> object from database.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                CheckConcurrency(criteria);

                // Deletion is refused while any row still refers to this AddressTypeID. The check
                // runs after the concurrency check, so a stale object fails on concurrency first.
                if (ForeignKeyInfoList.GetForeignKeyCount("AddressTypeID", criteria) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAddressTypeDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AddressTypeID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLAddressTypeDelete, this);
                }
            }
        }

        private void CheckInsert(string addressType)
        {
            bool alreadyExist = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAddressTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AddressType", addressType));
                    // The same stored procedure is called with a name instead of an ID. Any
                    // non-null first column counts as a match.
                    alreadyExist = !Object.Equals(cmd.ExecuteScalar(), null);
                }
            }
            // Duplicate names are refused before anything is written.
            if (alreadyExist) { throw new DataPortalException(StringResources.EntityExist, this); }
        }

        /// <summary>
        /// Checks the concurrency of data.
        /// </summary>
        private void CheckConcurrency(int addressTypeID)
        {
            TLAddressType tempLoadedBO = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAddressTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AddressTypeID", addressTypeID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // This constructor marks the object old and runs Fetch, so its Crc32
                            // is computed exactly as it was for this instance.
                            tempLoadedBO = new TLAddressType(dr);
                        }
                    }
                }
            }

            // The row was deleted after this object was loaded.
            if (object.Equals(tempLoadedBO, null))
                throw new DataPortalException(
                    String.Format(StringResources.EntityNotExist, "TLAddressType"), this);

            // A mismatch means the stored row no longer matches what this object loaded, so the
            // save or delete is refused.
            if (!ReadProperty(Crc32Property).Equals(tempLoadedBO.Crc32))
                throw new DataPortalException(
                    String.Format(StringResources.ConcurrencyException, "TLAddressType"), this);
        }

        private void CheckUpdate(string addressType)
        {
            // The comparison is ordinal and case-sensitive, so renaming only the letter case still
            // goes through the duplicate lookup. A null name would throw here.
            if (addressType.Equals(ReadProperty(OriginalAddressTypeProperty)))
                return;

            CheckInsert(addressType);
        }

        #endregion

    }
}
