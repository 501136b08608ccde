/*
 * Holds one editable other-charge-type row (ID, name, obsolete flag, core-deposit flag) and stores
 * it through the faster.TLOtherChargeType* stored procedures. Factory methods go through the CSLA
 * DataPortal, which calls the private DataPortal_* methods. Fetch loads a reader row, and so do
 * insert and update after they write: each one snapshots the name into OriginalOtherChargeType and
 * recomputes Crc32. Update and delete first run CheckConcurrency, which re-reads the row and
 * compares checksums, so Crc32 must match the last load or save. CheckInsert and CheckUpdate keep
 * names unique before any insert or rename.
 */
using System;
using System.Security;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System.Data;
using System.Data.SqlClient;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Serializable so the DataPortal can move the object between client and server. Each property
    /// is backed by a static PropertyInfo registered with CSLA.
    /// </summary>
    [Serializable]
    public class TLOtherChargeType : BusinessBase<TLOtherChargeType>
    {
        #region Business Methods
        #region Properties
        /// <summary>
        /// Database identity. It has no setter and is filled only by Fetch or from the insert
        /// output parameter.
        /// </summary>
        private static readonly PropertyInfo<int> OtherChargeTypeIDProperty =
            RegisterProperty<int>(
                typeof(TLOtherChargeType),
                new PropertyInfo<int>("OtherChargeTypeID", "OtherChargeTypeID"));
        public int OtherChargeTypeID
        {
            get { return GetProperty<int>(OtherChargeTypeIDProperty); }
        }
        /// <summary>
        /// Display name of the charge type. This is the value checked for uniqueness and by the
        /// Required and 60-character rules.
        /// </summary>
        private static readonly PropertyInfo<string> OtherChargeTypeProperty
            = RegisterProperty<string>(
                typeof(TLOtherChargeType),
                new PropertyInfo<string>("OtherChargeType", "OtherChargeType"));
        public string OtherChargeType
        {
            get { return GetProperty<string>(OtherChargeTypeProperty); }
            set { SetProperty<string>(OtherChargeTypeProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty<bool>(
                typeof(TLOtherChargeType),
                new PropertyInfo<bool>("IsObsolete", "IsObsolete"));
        public bool IsObsolete
        {
            get { return GetProperty<bool>(IsObsoleteProperty); }
            set { SetProperty<bool>(IsObsoleteProperty, value); }
        }
        /// <summary>
        /// Registered through the expression overload of RegisterProperty, which takes the name
        /// from c.IsCoreDeposit. It is read, written and saved like IsObsolete.
        /// </summary>
        private static readonly PropertyInfo<bool> IsCoreDepositProperty =
    RegisterProperty<bool>(c => c.IsCoreDeposit);
        public bool IsCoreDeposit
        {
            get { return GetProperty<bool>(IsCoreDepositProperty); }
            set { SetProperty<bool>(IsCoreDepositProperty, value); }
        }

        /// <summary>
        /// Snapshot of OtherChargeType as last loaded or saved. CheckUpdate compares the current
        /// name against it to decide whether a rename needs the duplicate-name lookup.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalOtherChargeTypeProperty =
            RegisterProperty<string>(
                typeof(TLOtherChargeType),
                new PropertyInfo<string>("OriginalOtherChargeType", "Original OtherChargeType"));
        public string OriginalOtherChargeType
        {
            get { return GetProperty<string>(OriginalOtherChargeTypeProperty); }
        }
        /// <summary>
        /// Checksum from Function.GetChecksum over the field manager, set after every fetch, insert
        /// and update. CheckConcurrency compares it with a fresh database read to detect changes
        /// made elsewhere.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property =
            RegisterProperty<uint>(
                typeof(TLOtherChargeType),
                new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get { return GetProperty<uint>(Crc32Property); }
        }

        #endregion

        #region Validation
        /// <summary>
        /// Example: an empty or null name fails Required, and a 61-character name fails MaxLength.
        /// Either one leaves the object invalid.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Required(OtherChargeTypeProperty));
            BusinessRules.AddRule(new MaxLength(OtherChargeTypeProperty, 60));
        }
        #endregion

        #region Authorization
        /// <summary>
        /// Empty, so no object-level authorization rules are registered.
        /// </summary>
        private static void AddObjectAuthorizationRules()
        {
        }

        /// <summary>
        /// All four Can* methods return true, so the SecurityException branches in the factories
        /// and in Save are never taken as the code stands.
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
        /// <summary>
        /// Creates a new TLOtherChargeType.
        /// </summary>
        private TLOtherChargeType() { /* Prevent direct creation */ }

        /// <summary>
        /// Creates an existing TLOtherChargeType from a data reader.
        /// </summary>
        private TLOtherChargeType(NullableDataReader dr)
        {
            // Used only by CheckConcurrency. MarkOld flags the instance as existing rather than
            // new before the row is loaded.
            MarkOld();
            Fetch(dr);
        }

        /// <summary>
        /// Create a new TLOtherChargeType.
        /// </summary>
        public static TLOtherChargeType NewTLOtherChargeType()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLOtherChargeType"));
            // No criteria is passed, so the ID stays at its default until DataPortal_Insert reads
            // the output parameter.
            return DataPortal.Create<TLOtherChargeType>();
        }

        /// <summary>
        /// Loads an existing TLOtherChargeType (by id).
        /// </summary>
        public static TLOtherChargeType Get(int otherChargeTypeID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLOtherChargeType"));
            // The int criteria selects the DataPortal_Fetch(int) overload below.
            return DataPortal.Fetch<TLOtherChargeType>(otherChargeTypeID);
        }

        /// <summary>
        /// Marked obsolete with error set to true, so any call to it fails to compile. Deletion
        /// instead goes through deleting an instance and saving it, which reaches
        /// DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int otherChargeTypeID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLOtherChargeType"));
            DataPortal.Delete<TLOtherChargeType>(new SingleCriteria<TLOtherChargeType, int>(otherChargeTypeID));
        }

        #endregion

        #region Save
        /// <summary>
        /// Hides BusinessBase.Save so permissions are checked first. The branches run in order, and
        /// the last one is reached whenever the first two do not throw. So every save, inserts and
        /// deletes included, also needs CanEditObject to return true.
        /// </summary>
        public new TLOtherChargeType Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLOtherChargeType"));
            else if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLOtherChargeType"));
            else if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLOtherChargeType"));
            return base.Save();
        }
        #endregion

        #region Data Access

        #region Data Access - Fetch
        /// <summary>
        /// Called by the server-side DataPortal to retrieve
        /// An existing object from the database, based on
        /// an ID stored in criteria.
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(int criteria)
        {
            // Get the current connection
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLOtherChargeTypeGet"))
                {
                    // Add parameters
                    cmd.Parameters.Add(mgr.CreateParameter("@p_OtherChargeTypeID", criteria));

                    // Get data from the database
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // When the procedure returns no row, the fetch fails with a
                        // DataPortalException instead of producing an empty object.
                        if (rdr.Read())
                            Fetch(rdr);// Create data object
                        else
                            throw new DataPortalException(ExceptionResources.TLOtherChargeTypeGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a OtherChargeType object from the database.
        /// </summary>
        /// <param name="rdr">NullableDataReader which contains the values</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Load data
            LoadProperty<int>(OtherChargeTypeIDProperty, rdr.GetInt32("OtherChargeTypeID"));
            LoadProperty<string>(OtherChargeTypeProperty, rdr.GetString("OtherChargeType"));
            LoadProperty<bool>(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty<bool>(IsCoreDepositProperty, rdr.GetBoolean("IsCoreDeposit"));
            // Copies the just-loaded name so CheckUpdate can later tell whether it changed. It
            // must follow the OtherChargeType load.
            LoadProperty<string>(OriginalOtherChargeTypeProperty, ReadProperty(OtherChargeTypeProperty));
            // The checksum is computed after every other field is loaded. CheckConcurrency builds
            // its comparison object through this same method, so both checksums come from
            // identical steps.
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
        }
        #endregion

        #region Data Access - Insert
        /// <summary>
        /// Called by the server-side DataPortal to create a new object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // Get the current connection 
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Rejects the insert before any write if a row with the same name already exists.
                // It runs inside the transaction scope declared on the method.
                CheckInsert(ReadProperty(OtherChargeTypeProperty));
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLOtherChargeTypeInsert"))
                {
                    // Add common update parameter
                    SetParameters(mgr, cmd);

                    // Output parameter through which the procedure returns the new identity value.
                    cmd.Parameters.Add(mgr.CreateOutParameter("@p_OtherChargeTypeID", DbType.Int32));

                    // The affected-row count goes to Function.CheckRowsAffected together with the
                    // insert failure message.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLOtherChargeTypeNew, this);

                    // Load the identity column's value.
                    LoadProperty<int>(OtherChargeTypeIDProperty, (int)cmd.Parameters["@p_OtherChargeTypeID"].Value);
                    // Resets the name snapshot and checksum to the saved values, so a later
                    // update's CheckUpdate and CheckConcurrency compare against this state.
                    LoadProperty<string>(OriginalOtherChargeTypeProperty, ReadProperty(OtherChargeTypeProperty));
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        #endregion

        #region Data Access - SetParameters
        /// <summary>
        /// Adds the three parameters shared by insert and update, read straight from the fields
        /// through ReadProperty. Each caller adds the ID parameter itself, as output for insert and
        /// as input for update.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_OtherChargeType", ReadProperty(OtherChargeTypeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsCoreDeposit", ReadProperty(IsCoreDepositProperty)));
        }
        #endregion

        #region Data Access - Update
        /// <summary>
        /// Called by the server-side DataPortal to update an object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("OtherChargeType DataPortal_Update");
            // Get the current connection
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Order matters here. The concurrency check runs first, so a row changed or
                // removed elsewhere fails before the name check or the update.
                CheckConcurrency(ReadProperty(OtherChargeTypeIDProperty));
                CheckUpdate(ReadProperty(OtherChargeTypeProperty));
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLOtherChargeTypeUpdate"))
                {
                    // Add common update parameter
                    SetParameters(mgr, cmd);

                    // Add Specific parameters
                    cmd.Parameters.Add(mgr.CreateParameter("@p_OtherChargeTypeID", ReadProperty(OtherChargeTypeIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLOtherChargeTypeUpdate, this);

                    // Example: renaming Fee to Rent stores Rent as the new original. Saving again
                    // without changes then skips the duplicate lookup.
                    LoadProperty<string>(OriginalOtherChargeTypeProperty, ReadProperty(OtherChargeTypeProperty));
                    // Load the checksum's value
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        #endregion

        #region Data Access - Delete

        /// <summary>
        /// Called by the server-side DataPortal to delete an object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("OtherChargeType DataPortal_Delete");
            // Passes the object's own ID, so self-deletion goes through the same concurrency and
            // foreign-key checks as DataPortal_Delete.
            DataPortal_Delete(GetProperty(OtherChargeTypeIDProperty));
        }

        /// <summary>
        /// Called by the server-side DataPortal to delete a specific object from the database.
        /// </summary>
        /// <param name="criteria">Contains the ID of the object to delete.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            // Get the current connection
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Compares against this instance's Crc32, so the delete fails if the row changed
                // after this object was loaded.
                CheckConcurrency(criteria);
                // Refuses the delete while ForeignKeyInfoList counts any reference to this ID
                // under OtherChargeTypeID.
                if (ForeignKeyInfoList.GetForeignKeyCount("OtherChargeTypeID", criteria) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                // Remove object
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLOtherChargeTypeDelete"))
                {
                    // Add parameters
                    cmd.Parameters.Add(mgr.CreateParameter("@p_OtherChargeTypeID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLOtherChargeTypeDelete, this);
                }
            }
        }

        #endregion

        #region Data Access - CheckInsert

        /// <summary>
        /// Looks the name up through the same Get procedure, but by name. ExecuteScalar yields null
        /// when no row comes back, so any returned row means the name is taken and EntityExist is
        /// thrown.
        /// </summary>
        private void CheckInsert(string otherChargeType)
        {
            bool exist = false;
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLOtherChargeTypeGet"))
                {
                    // Add parameters
                    cmd.Parameters.Add(mgr.CreateParameter("@p_OtherChargeType", otherChargeType));
                    exist = !object.Equals(cmd.ExecuteScalar(), null);
                }
            }
            if (exist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }
        #endregion

        #region Data Access - CheckUpdate

        private void CheckUpdate(string otherChargeType)
        {
            // string.Equals here is ordinal and case-sensitive. Fee against Fee returns early,
            // while fee against Fee goes on to the lookup.
            if (otherChargeType.Equals(ReadProperty(OriginalOtherChargeTypeProperty)))
                return;
            CheckInsert(otherChargeType);
        }
        #endregion

        #region Data Access - CheckConcurrency

        /// <summary>
        /// Re-reads the row by ID into a new instance through the reader constructor, whose Fetch
        /// recomputes the checksum. It throws EntityNotExist when no row comes back and
        /// ConcurrencyException when that checksum differs from this object's Crc32.
        /// </summary>
        private void CheckConcurrency(int otherChargeTypeID)
        {
            TLOtherChargeType dbOtherChargeType = null;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLOtherChargeTypeGet"))
                {
                    // Add parameters
                    cmd.Parameters.Add(mgr.CreateParameter("@p_OtherChargeTypeID", otherChargeTypeID));

                    // Get data from the database
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                            dbOtherChargeType = new TLOtherChargeType(rdr);
                    }
                }
            }
            if (Equals(dbOtherChargeType, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLOtherChargeType"), this);
            if (!(ReadProperty(Crc32Property).Equals(dbOtherChargeType.Crc32)))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLOtherChargeType"), this);
        }

        #endregion

        #endregion
        #endregion
    }
}
