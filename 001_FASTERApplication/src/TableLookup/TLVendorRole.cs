/*
 * Holds one vendor role row as an editable object and moves it to and from the database through
 * stored procedures. Loading, inserting and updating each end by copying the current name into
 * OriginalVendorRole and recomputing Crc32 from the loaded fields. Later updates and deletes
 * re-read the stored row, rebuild its checksum the same way and refuse to write if the two
 * checksums differ. Inserts and renames first query by name and fail if a matching row comes back.
 * Deletes also fail while any foreign key count for the ID is above zero.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLVendorRole (editable root business object).
    /// </summary>
    /// <remarks>
    /// This is a generated <see cref="TLVendorRole"/> business object.
    /// </remarks>
    [Serializable()]
    public class TLVendorRole : BusinessBase<TLVendorRole>
    {
        #region Attributes and Properties
        #region private attribute
        
        /// <summary>
        /// Assigned only by Fetch or by the insert's output parameter, because the public property
        /// has no setter.
        /// </summary>
        private static PropertyInfo<int> VendorRoleIDProperty = RegisterProperty<int>(typeof(TLVendorRole), new PropertyInfo<int>("VendorRoleID", "Vendor Role ID"));
        private static PropertyInfo<string> VendorRoleProperty = RegisterProperty<string>(typeof(TLVendorRole), new PropertyInfo<string>("VendorRole", "Vendor Role"));
        private static PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLVendorRole), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Holds the name as last read from or written to the database. CheckUpdate compares
        /// against it so that an unchanged name skips the duplicate-name query.
        /// </summary>
        private static PropertyInfo<string> OriginalVendorRoleProperty = RegisterProperty<string>(typeof(TLVendorRole), new PropertyInfo<string>("OriginalVendorRole", "Original VendorRole"));
        /// <summary>
        /// Holds the checksum captured at the last load or save. SetProperty calls do not recompute
        /// it, so it keeps describing the stored row until the next save.
        /// </summary>
        [NotUndoable()]
        private static PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLVendorRole), new PropertyInfo<uint>("Crc32", "Checksum"));
        #endregion
        
        #region public property

        /// <summary>
        /// Gets the Vendor Role ID.
        /// </summary>
        /// <value>The Vendor Role ID.</value>
        public int VendorRoleID
        {
            get { return GetProperty(VendorRoleIDProperty); }
        }
        
        
        /// <summary>
        /// Gets and sets the Vendor Role.
        /// </summary>
        /// <value>The Vendor Role.</value>
        public string VendorRole
        {
            get { return GetProperty(VendorRoleProperty); }
            set { SetProperty(VendorRoleProperty, value); }
        }
        
        
        /// <summary>
        /// Gets and sets the Is Obsolete.
        /// </summary>
        /// <value>The Is Obsolete.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Gets the Original VendorRole.
        /// </summary>
        /// <value>The Original VendorRole.</value>
        public string OriginalVendorRole
        {
            get { return GetProperty(OriginalVendorRoleProperty); }
        }

        /// <summary>
        /// Gets the Crc32 checksum.
        /// </summary>
        /// <value>The Crc32 checksum.</value>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        
        #endregion
        #endregion

        #region Child Properties

        #endregion
        #region Factory Methods

        /// <summary>
        /// Private, so callers must go through NewTLVendorRole or Get, which run the permission
        /// checks first.
        /// </summary>
        private TLVendorRole()
        { /* Require use of factory method */ }
        /// <summary>
        /// Load constructor
        /// </summary>
        private TLVendorRole(NullableDataReader dr)
        {
            // Marks the object as existing rather than new before loading. CheckConcurrency uses
            // this constructor to build a copy of the current database row.
            MarkOld();
            Fetch(dr);
        }
        /// <summary>
        /// Gets the ID value for this object.
        /// </summary>
        /// <returns>Primary key value.</returns>
        protected override object GetIdValue()
        {
            // ReadProperty reads the key without going through the property's authorization check.
            return ReadProperty(VendorRoleIDProperty);
        }
        
        /// <summary>
        /// Checks if the current user can create a new TLVendorRole object.
        /// </summary>
        /// <returns>A value indicating whether the user can create a new object.</returns>
        public static bool CanAddObject()
        {
            // Each Can* method returns true as written, so the SecurityException guards that call
            // them never fire.
            return true;
        }
        /// <summary>
        /// Checks if the current user can retrieve TLVendorRole's properties.
        /// </summary>
        /// <returns>A value indicating whether the user can get the object.</returns>
        public static bool CanGetObject()
        {
            return true;
        }
        /// <summary>
        /// Checks if the current user can delete a TLVendorRole object.
        /// </summary>
        /// <returns>A value indicating whether the user can delete the object.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }
        /// <summary>
        /// Checks if the current user can change TLVendorRole's properties.
        /// </summary>
        /// <returns>A value indicating whether the user can edit the object.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Creates a new TLVendorRole object.
        /// </summary>
        /// <returns>A reference to the created object.</returns>
        public static TLVendorRole NewTLVendorRole()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLVendorRole"));
            
            // DataPortal_Create runs locally because of RunLocal, so creating a new object does
            // not touch the database.
            return DataPortal.Create<TLVendorRole>();
        }
        
        /// <summary>
        /// Factory method. Loads a <see cref="TLVendorRole"/> object from the database.
        /// </summary>
        /// <param name="vendorRoleID">The VendorRoleID parameter of the TLVendorRole to fetch.</param>
        /// <returns>A reference to the fetched object.</returns>
        public static TLVendorRole Get(int vendorRoleID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLVendorRole"));
            
            // If no row matches, DataPortal_Fetch throws instead of returning an empty object.
            return DataPortal.Fetch<TLVendorRole>(vendorRoleID);
        }
        
        /// <summary>
        /// Factory method. Deletes a <see cref="TLVendorRole"/> object from the database.
        /// </summary>
        /// <param name="vendorRoleID">The delete criteria.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int vendorRoleID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLVendorRole"));
            
            // Because the Obsolete attribute's error flag is true, calls to this method fail to
            // compile. Deletion goes through DataPortal_DeleteSelf with the object's own ID.
            DataPortal.Delete<TLVendorRole>(new SingleCriteria<TLVendorRole, int>(vendorRoleID));
        }
        /// <summary>
        /// Factory method. Saves the <see cref="TLVendorRole"/> object to the database.
        /// </summary>
        public TLVendorRole Save()
        {
            // The checks run in order: delete, then add, then edit. The edit check applies to
            // every save, including new and deleted objects.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLVendorRole"));

            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLVendorRole"));
            
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLVendorRole"));
            
            // The base Save sends the object to DataPortal_Insert, DataPortal_Update or
            // DataPortal_DeleteSelf depending on IsNew and IsDeleted.
            return base.Save();
        }
        #endregion
        #region Data Access

        [RunLocal()]
        protected override void DataPortal_Create()
        {
            // Validation runs against the default values, so a new object starts with its rule
            // results already set.
            CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLVendorRoleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorRoleID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read. When there are zero rows, the
                        // DataPortalException below is raised.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLVendorRoleGet, this);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Order matters here. VendorRole has to be loaded before it is copied into
        /// OriginalVendorRole, and the checksum comes last so that it covers every field loaded
        /// before it.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(VendorRoleIDProperty, dr.GetInt32("VendorRoleID"));

            LoadProperty(VendorRoleProperty, dr.GetString("VendorRole"));

            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));

            LoadProperty(OriginalVendorRoleProperty, ReadProperty(VendorRoleProperty));
            // Comparing this same computation on a fresh load against the stored value is how
            // CheckConcurrency detects that another save changed the row.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
            }
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before the insert command, so a duplicate name aborts before anything is
                // written.
                CheckInsert(ReadProperty(VendorRoleProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLVendorRoleInsert"))
                {
                    SetParameters(ctx, cmd);
                    // The stored procedure fills this output parameter with the new key, which is
                    // read back after the insert succeeds.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_VendorRoleID", DbType.Int32));
                    // The true argument together with the error resource makes the insert fail if
                    // the affected row count is not accepted.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLVendorRoleNew, this);
                    // Loading the generated ID here turns the new object into one that later
                    // updates and deletes can address.
                    LoadProperty(VendorRoleIDProperty, (int)cmd.Parameters["@p_VendorRoleID"].Value);
                    // Refreshing the snapshot and checksum here lets a later update of this same
                    // instance pass CheckConcurrency and CheckUpdate.
                    LoadProperty(OriginalVendorRoleProperty, ReadProperty(VendorRoleProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Insert and update both use this helper, so it adds only the editable columns. Each
        /// caller adds its own ID parameter, as an output for insert and an input for update.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorRole", ReadProperty(VendorRoleProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("VendorRole DataPortal_Update");
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs first, so a row that was changed or removed since this object was loaded
                // stops the update before the name check. It throws EntityNotExist if the row is
                // gone and ConcurrencyException if the checksums differ.
                CheckConcurrency(ReadProperty(VendorRoleIDProperty));
                // Example: the object was loaded as "A" and is saved still as "A", so the name
                // query is skipped. If it was renamed to "B", the insert check runs and throws
                // when a row named "B" exists.
                CheckUpdate(ReadProperty(VendorRoleProperty));
                
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLVendorRoleUpdate"))
                {
                    SetParameters(ctx, cmd);
                    
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorRoleID", ReadProperty(VendorRoleIDProperty)));
                    
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLVendorRoleUpdate, this);
                    // After a successful write, the snapshot and checksum are refreshed so that a
                    // second save from this instance compares against the new stored state.
                    LoadProperty(OriginalVendorRoleProperty, ReadProperty(VendorRoleProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("VendorRole DataPortal_Delete");
            // Deletes by this object's own key and reuses the same concurrency and foreign-key
            // checks as a delete by criteria.
            DataPortal_Delete(ReadProperty(VendorRoleIDProperty));
        }
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // A stale or missing row stops the delete here, before the foreign key count is
                // consulted.
                CheckConcurrency(criteria);
                // Any count above zero means other records still point at this ID, so the delete
                // is refused rather than left to the database.
                if (ForeignKeyInfoList.GetForeignKeyCount("VendorRoleID", criteria) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLVendorRoleDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorRoleID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLVendorRoleDelete, this);
                }
            }
        }

        /// <summary>
        /// Looks up rows by name through the get procedure and treats any non-null scalar result as
        /// an existing row with that name.
        /// </summary>
        private void CheckInsert(string vendorRole)
        {
            bool isExist = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLVendorRoleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorRole", vendorRole));                    
                        // ExecuteScalar returns null when the query yields no rows, which is the
                        // only outcome that lets the insert go ahead.
                        isExist = !(cmd.ExecuteScalar()==null);
                }
            }
            if (isExist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        private void CheckUpdate(string vendorRole)
        {
            // Calling Equals on vendorRole means a null VendorRole throws here before any query
            // runs.
            if (vendorRole.Equals(ReadProperty(OriginalVendorRoleProperty)))
                return;
            CheckInsert(vendorRole);
        }
        /// <summary>
        /// Builds a second instance from the current database row with the load constructor. That
        /// instance's Fetch recomputes the checksum, which is then compared with the one this
        /// object holds.
        /// </summary>
        private void CheckConcurrency(int vendorRoleID)
        {
            TLVendorRole current = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLVendorRoleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorRoleID", vendorRoleID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            // The constructor marks the copy as old and fills it, including its
                            // own Crc32.
                            current = new TLVendorRole(dr);
                        }
                    }
                }
            }
            // A missing row is reported separately from a changed one, so callers can tell
            // deletion apart from a concurrent edit.
            if (current == null)
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLVendorRole"), this);
            // A mismatch means the stored fields no longer produce the checksum captured when this
            // object was loaded or last saved.
            if (!ReadProperty(Crc32Property).Equals(current.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLVendorRole"), this);
        }
        #endregion
    }

}
