/*
 * Represents one IP address row tied to a vendor security ID as a CSLA editable business object.
 * It can be used on its own or as a child in a list. The factory methods check the permission
 * methods, which always return true, and then go through the CSLA data portal. The data portal
 * routes to the DataPortal_ and Child_ methods here, and each Child_ save method delegates to its
 * DataPortal_ counterpart. Fetch loads the three columns and then stores a checksum of the field
 * manager in Crc32. Update and delete first re-read the stored row in CheckConcurrency and compare
 * its checksum with this object's Crc32, so the object must carry the checksum from its last fetch
 * or save.
 */
using System;
using System.Text;
using Csla;
using FASTER.Application.Security;
using FASTER.Application.Common;

namespace FASTER.Business.Services
{
    ///
    /// <summary>
    /// Adrress of vendor MPC server.
    ///</summary>
    [Serializable]
    public class VendorIPAddress : BusinessBase<VendorIPAddress>
    {
        #region Constructors
        private VendorIPAddress()
        { /* require use of factory methods */ }
        /// <summary>
        /// Builds an existing object from the reader's current row. MarkOld is called first so that
        /// a later Save takes the update path rather than insert. CheckConcurrency uses this
        /// constructor to get the stored copy and its checksum.
        /// </summary>
        internal VendorIPAddress(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }
        /// <summary>
        /// Works like the one-argument constructor, but also marks the object as a child when
        /// isChild is true. A child is saved through its parent list's Child_ calls.
        /// VendorIPAddressList passes true for each row it reads.
        /// </summary>
        internal VendorIPAddress(NullableDataReader rdr, bool isChild)
        {
            MarkOld();
            if (isChild.Equals(true))
                MarkAsChild();
            Fetch(rdr);
        }
        #endregion

        #region Constants
        #endregion

        #region Mehtods

        /// <summary>
        /// Returns whether user has permission to get object.
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            // This and the two methods below always return true, so the permission checks in the
            // factories and in Save never throw as written.
            return true;
        }
        /// <summary>
        /// Returns whether user has permission to add object.
        /// </summary>
        /// <returns></returns>
        public static bool CanAddObject()
        {
            return true;
        }
        /// <summary>
        /// Returns whether user has permission to edit object.
        /// </summary>
        /// <returns></returns>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Creates a new vendor IP address object.
        /// </summary>
        /// <returns></returns>
        public static VendorIPAddress NewIPAddress()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(System.String.Format(ExceptionResources.ObjectAddNotAllowed, "IPAddress"));
            // The data portal runs DataPortal_Create locally because of RunLocal. That method only
            // runs the validation rules, so no database access happens until Save.
            return DataPortal.Create<VendorIPAddress>();
        }
        /// <summary>
        /// Creates a new child vendor IP address.
        /// </summary>
        /// <returns></returns>
        public static VendorIPAddress NewChildIPAddress()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(System.String.Format(ExceptionResources.ObjectAddNotAllowed, "IPAddress"));
            // The child variant runs Child_Create, and the returned object is marked as a child,
            // to be saved through a parent collection.
            return DataPortal.CreateChild<VendorIPAddress>();
        }

        /// <summary>
        /// Gets a vendor IP address object by id.
        /// </summary>
        /// <param name="iPAddress"></param>
        /// <returns></returns>
        public static VendorIPAddress Get(int iPAddress)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(System.String.Format(ExceptionResources.ObjectViewNotAllowed, "IPAddress"));
            // The integer is the IPAddressID and becomes the criteria of DataPortal_Fetch. A
            // missing row ends in a DataPortalException.
            return DataPortal.Fetch<VendorIPAddress>(iPAddress);
        }
        /// <summary>
        /// Saves the object to the database.
        /// </summary>
        /// <returns></returns>
        public VendorIPAddress Save()
        {
            // A new object needs add permission, and then every object, new or not, also needs
            // edit permission.
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(System.String.Format(ExceptionResources.ObjectUpdateNotAllowed, "IPAddress"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(System.String.Format(ExceptionResources.ObjectAddNotAllowed, "IPAddress"));
            // The base Save picks insert, update or DeleteSelf from the IsNew and IsDeleted flags.
            return base.Save();
        }

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Re-running the object rules makes IsValid reflect the default values of a freshly
            // created object.
            CheckObjectRules();
        }

        #endregion

        #region Data Access

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The insert is refused if a row already exists with the current ID. On a new
                // object that ID is still the int default of 0.
                CheckInsert(ReadProperty(IPAddressIDProperty));
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.IPAddressInsert"))
                {
                    SetParameters(ctx, cmd);
                    // The stored procedure returns the generated key through this output
                    // parameter, which is read back after execution.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_IPAddressID", System.Data.DbType.Int32));

                    // The affected-row count is checked before the generated ID is read.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.IPAddressNew, this);
                    // LoadProperty stores the new key without running rules or marking the object
                    // dirty.
                    LoadProperty(IPAddressIDProperty, (int)cmd.Parameters["@p_IPAddressID"].Value);
                    // The checksum is recomputed after the ID is loaded, so it is taken over the
                    // same three values that Fetch loads, and the next CheckConcurrency can
                    // compare like with like.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Adds the two editable values shared by insert and update. Each caller adds the ID
        /// parameter itself: as an output on insert and as an input on update.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_IPAddress", ReadProperty(IPAddressProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorSecurityID", ReadProperty(VendorSecurityIDProperty)));
        }


        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The order matters here. The stored row is re-read and compared before anything
                // is written, so a missing row or a changed checksum stops the update.
                CheckConcurrency(ReadProperty(IPAddressIDProperty));
                // The duplicate-key check in CheckUpdate runs only when Function.GetChangeState
                // reports a change for the ID.
                CheckUpdate(ReadProperty(IPAddressIDProperty));
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.IPAddressUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IPAddressID", ReadProperty(IPAddressIDProperty)));
                    SetParameters(ctx, cmd);

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.IPAddressUpdate, this);
                    // The checksum is refreshed after the write, so saving the same instance again
                    // passes CheckConcurrency.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// The data portal calls this for Get, with the IPAddressID as criteria. Only the first row
        /// is read, and an empty result throws a DataPortalException with the IPAddressGet message.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.IPAddressGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IPAddressID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                            return;
                        }
                        throw new DataPortalException(ExceptionResources.IPAddressGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by DataPortal_Fetch and both reader constructors. Crc32 is computed last, so the
        /// checksum is taken after all three values are in place.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(IPAddressIDProperty, dr.GetInt32("IPAddressID"));
            LoadProperty(IPAddressProperty, dr.GetString("IPAddress"));
            LoadProperty(VendorSecurityIDProperty, dr.GetInt32("VendorSecurityID"));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }


        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Bug("VendorIPAddress DataPortal_DeleteSelf()");
            // Deletes by the object's own current ID through the same path as a delete by
            // criteria.
            DataPortal_Delete(GetProperty(IPAddressIDProperty));
        }

        /// <summary>
        /// The concurrency check runs first. The delete is then refused with
        /// DatabaseForeignKeyError when ForeignKeyInfoList reports any rows referencing this
        /// IPAddressID, and only after that is the delete procedure run.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                CheckConcurrency(criteria);
                if (ForeignKeyInfoList.GetForeignKeyCount("IPAddressID", criteria) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.IPAddressDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IPAddressID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.IPAddressDelete, this);
                }
            }
        }
        #endregion

        #region Data Access - Child

        /// <summary>
        /// This is the child counterpart of DataPortal_Create, reached through NewChildIPAddress.
        /// </summary>
        [RunLocal]
        protected override void Child_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// A parent list calls these Child_ methods when it saves. Each one reuses the matching
        /// root method, so child saves and root saves go through the same checks and procedures.
        /// </summary>
        private void Child_DeleteSelf()
        {
            DataPortal_DeleteSelf();
        }

        private void Child_Insert()
        {
            DataPortal_Insert();
        }

        private void Child_Update()
        {
            DataPortal_Update();
        }

        #endregion

        #region Checks

        /// <summary>
        /// Loads a fresh copy of the row through the reader constructor, which computes its
        /// checksum the same way Fetch does. Throws EntityNotExist when no row comes back, and
        /// ConcurrencyException when the stored copy's Crc32 differs from this object's.
        /// </summary>
        private void CheckConcurrency(int iPAddressID)
        {
            VendorIPAddress exist = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.IPAddressGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IPAddressID", iPAddressID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            exist = new VendorIPAddress(dr);
                        }
                    }
                }
                if (object.Equals(exist, null))
                {
                    throw new DataPortalException(System.String.Format(StringResources.EntityNotExist, "IPAddress"), this);
                }

                if (ReadProperty(Crc32Property).Equals(exist.Crc32)
                    .Equals(false))
                {
                    throw new DataPortalException(System.String.Format(StringResources.ConcurrencyException, "IPAddress"), this);
                }
            } //ctx
        }

        /// <summary>
        /// A non-null scalar result from the get procedure counts as an existing row, and the
        /// insert is then refused with EntityExist.
        /// </summary>
        private void CheckInsert(int iPAddressID)
        {
            bool exist = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.IPAddressGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IPAddressID", iPAddressID));

                    exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            } //ctx

            if (exist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// The existence check is skipped when GetChangeState reports ChangeState.None for the
        /// current ID and the given one. Otherwise the given ID must not already exist.
        /// </summary>
        private void CheckUpdate(int iPAddressID)
        {
            if (Function.GetChangeState(
                 ReadProperty(IPAddressIDProperty),
                 iPAddressID).
                  Equals(ChangeState.None))
            {
                return;
            }

            CheckInsert(iPAddressID);
        }
        #endregion

        #region Business Methods

        /// <summary>
        /// Maintain property values and status.
        /// </summary>

        private static PropertyInfo<int> IPAddressIDProperty = RegisterProperty<int>(c => c.IPAddressID);
        /// <summary>
        /// Gets the IP address ID. (Key).
        /// </summary>
        /// <value>Property IPAddressID.</value>
        public int IPAddressID
        {
            // The key is read-only. Only Fetch or the insert's output parameter sets it.
            get
            {
                return GetProperty(IPAddressIDProperty);
            }
        }

        private static PropertyInfo<string> IPAddressProperty = RegisterProperty<string>(c => c.IPAddress);
        /// <summary>
        /// Gets or sets the Address for this IPAddress.
        /// </summary>
        /// <value>Property Address.</value>
        public string IPAddress
        {
            get
            {
                return GetProperty(IPAddressProperty);
            }
            set
            {
                // SetProperty runs the rules for this property and marks the object dirty, so a
                // later Save writes the change.
                SetProperty(IPAddressProperty, value);
            }
        }

        private static PropertyInfo<int> VendorSecurityIDProperty = RegisterProperty<int>(c => c.VendorSecurityID);
        /// <summary>
        /// Gets or sets the VendorSecurityID for this IPAddress.
        /// </summary>
        /// <value>Property VendorSecurityID.</value>
        public int VendorSecurityID
        {
            get
            {
                return GetProperty(VendorSecurityIDProperty);
            }
            set
            {
                SetProperty(VendorSecurityIDProperty, value);
            }
        }

        /// <summary>
        /// NotUndoable keeps the checksum out of CSLA's n-level undo, so cancelling an edit does
        /// not roll back the value taken at the last fetch or save.
        /// </summary>
        [NotUndoable]
        private static PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
        /// <summary>
        /// CheckConcurrency compares this value between the current object and the freshly read
        /// copy.
        /// </summary>
        public UInt32 Crc32
        {
            get
            {
                return GetProperty(Crc32Property);
            }
        }
        #endregion
    }
}
