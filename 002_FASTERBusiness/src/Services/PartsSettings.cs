/*
 * Holds one vendor's import-handling switches as a child of a VendorSecurity, read from and
 * written to the database through stored procedures. A standalone fetch by vendor ID fills the
 * object through Fetch, while the internal reader constructor builds an already-saved child from a
 * row the caller supplies. Every load and every write that passes its row-count check recomputes a
 * checksum over the field values and keeps it in Crc32. Before an update, CheckConcurrency rereads
 * the row, builds a second instance from it and compares checksums, so a change made elsewhere
 * since the last load stops the update. Inserts first check that no row exists for the current ID.
 */
using System;
using System.Web;
using Csla;
using Csla.Data;
using System.Data.SqlClient;
using System.Security;
using System.Reflection;
using System.Data;
using Csla.Validation;
using FASTER.Application.Common;
using Csla.Server;

namespace FASTER.Business.Services
{
    [Serializable()]
    public class PartsSettings : BusinessBase<PartsSettings>
    {
        #region Methods - Properties

        /// <summary>
        /// Has no setter; its value arrives only through LoadProperty in Fetch, so an object that
        /// was created rather than fetched keeps the default 0, and nothing in the insert path
        /// loads it afterwards.
        /// </summary>
        private static readonly PropertyInfo<int> PartsSettingsIDProperty = RegisterProperty<int>(c => c.PartsSettingsID);
        public int PartsSettingsID
        {
            get { return GetProperty(PartsSettingsIDProperty); }
        }

        private static readonly PropertyInfo<int> VendorSecurityIDProperty = RegisterProperty<int>(c => c.VendorSecurityID);
        public int VendorSecurityID
        {
            get { return GetProperty(VendorSecurityIDProperty); }
            set { SetProperty(VendorSecurityIDProperty, value); }
        }

        /// <summary>
        /// This flag and the two that follow are sent by SetParameters on both insert and update
        /// and reloaded by Fetch, so all three live in the field manager that the checksum is
        /// computed from.
        /// </summary>
        private static readonly PropertyInfo<bool> DoNotImportIfMappingNotFoundProperty = RegisterProperty<bool>(c => c.DoNotImportIfMappingNotFound);
        public bool DoNotImportIfMappingNotFound
        {
            get { return GetProperty(DoNotImportIfMappingNotFoundProperty); }
            set { SetProperty(DoNotImportIfMappingNotFoundProperty, value); }
        }

        private static readonly PropertyInfo<bool> DoNotImportIfMoreFieldLengthProperty = RegisterProperty<bool>(c => c.DoNotImportIfMoreFieldLength);
        public bool DoNotImportIfMoreFieldLength
        {
            get { return GetProperty(DoNotImportIfMoreFieldLengthProperty); }
            set { SetProperty(DoNotImportIfMoreFieldLengthProperty, value); }
        }

        private static readonly PropertyInfo<bool> TruncateIfMoreFieldLengthProperty = RegisterProperty<bool>(c => c.TruncateIfMoreFieldLength);
        public bool TruncateIfMoreFieldLength
        {
            get { return GetProperty(TruncateIfMoreFieldLengthProperty); }
            set { SetProperty(TruncateIfMoreFieldLengthProperty, value); }
        }
        
        /// <summary>
        /// Checksum of the field values taken at the last load or write; CheckConcurrency compares
        /// it with one computed from the row as it now stands in the database.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion
        #region Methods - Constructors & Factory Methods

        private PartsSettings()
        {
            /* require use of factory methods */
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PartsSettings"/> class.
        /// </summary>
        internal PartsSettings(NullableDataReader rdr)
        {
            // Marking the object as a child that is already saved means a later save through its
            // parent goes to Child_Update rather than Child_Insert.
            MarkAsChild();
            MarkOld();
            // Fetch also computes Crc32, so the checksum reflects the row exactly as it was read.
            Fetch(rdr);
        }

        #endregion
        #region Methods - Authorizations

        /// <summary>
        /// These checks guard the factory methods and Save; each one returns true, so as written
        /// the guards never throw.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        #endregion
        #region Methods - Factory Methods

        /// <summary>
        /// Creates a new instance of PartsSettings.
        /// </summary>
        /// <returns>A reference to the created entity.</returns>
        public static PartsSettings NewPartsSettings()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartsSettings"));

            return DataPortal.Create<PartsSettings>();
        }

        /// <summary>
        /// Returns the entity object if the currently logged on user has View access.
        /// </summary>
        /// <returns>A reference to the fetched entity.</returns>
        public static PartsSettings Get(int vendorSecurityID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartsSettings"));

            return DataPortal.Fetch<PartsSettings>(vendorSecurityID);
        }

        public PartsSettings Save()
        {
            // A new object is checked for add permission before the general edit check, which
            // decides only which message is raised when both would fail.
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartsSettings"));

            // If user doesn't have permission to change data.
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "PartsSettings"));

            return base.Save();
        }

        #endregion
        #region Methods - DataPortal

        /// <summary>
        /// Called by the data portal when creating a new instance; values
        /// may be assigned but no database access should occur.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            // Marked RunLocal, so creation happens in the caller's process with no database
            // access; the object's rules are evaluated on the fresh default values before it is
            // returned.
            CheckObjectRules();
        }

        /// <summary>
        /// Called by the data portal when fetching an existing entity; the database will normally
        /// be accessed.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            /* make stored procedure/proxy call to database */
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The procedure is keyed by the vendor ID passed to Get, not by PartsSettingsID;
                // only the first returned row is used, and an empty result raises
                // DataPortalException.
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "WebService.PartsSettingsGet"))
                {
                    /* set up stored procedure parameters */
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorSecurityID", criteria));

                    /* extract the dataset and process it */
                    /* call user function to create a single entity */
                    using (NullableDataReader dataReader = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dataReader.Read())
                            Fetch(dataReader);
                        else
                            throw new DataPortalException(ExceptionResources.PartsSettingsInfoGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
                /* transfer data from stored procedure result set */
                LoadProperty(PartsSettingsIDProperty, dr.GetInt32("PartsSettingsID"));
                LoadProperty(VendorSecurityIDProperty, dr.GetInt32("VendorSecurityID"));
                LoadProperty(DoNotImportIfMappingNotFoundProperty, dr.GetBoolean("DoNotImportIfMappingNotFound"));
                LoadProperty(DoNotImportIfMoreFieldLengthProperty, dr.GetBoolean("DoNotImportIfMoreFieldLength"));
                LoadProperty(TruncateIfMoreFieldLengthProperty, dr.GetBoolean("TruncateIfMoreFieldLength"));
                // The checksum is taken only after all four columns are loaded; moving this line
                // earlier could store a checksum that no reread row matches, which would make
                // every later update fail the concurrency check.
                LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }


        /// <summary>
        /// TransactionScope runs the existence check and the insert inside one ambient transaction,
        /// so an exception from either step leaves nothing committed.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected void Child_Insert(VendorSecurity parent)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                // For an object that was created rather than fetched, PartsSettingsID is still 0,
                // so this asks whether a row with ID 0 exists; any non-null scalar result aborts
                // the insert.
                CheckInsert(ReadProperty(PartsSettingsIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "WebService.PartsSettingsInsert"))
                {
                    // The vendor ID comes from the parent rather than from this object's own
                    // VendorSecurityID property, so the saved row always belongs to the parent
                    // passed in.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorSecurityID", parent.VendorSecurityID));
                    SetParameters(ctx, cmd);

                    // The checksum below is refreshed only if CheckRowsAffected returns normally,
                    // so an insert that fails this check leaves the previous Crc32 in place.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartsSettingsNew, this);
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update so both procedures receive the same three flag parameters;
        /// each caller adds the vendor ID itself before calling this.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_DoNotImportIfMappingNotFound", ReadProperty(DoNotImportIfMappingNotFoundProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DoNotImportIfMoreFieldLength", ReadProperty(DoNotImportIfMoreFieldLengthProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TruncateIfMoreFieldLength", ReadProperty(TruncateIfMoreFieldLengthProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected void Child_Update(VendorSecurity parent)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency is checked before the update command is built, using the ID read
                // through the parent's PartsSettings property rather than this object's own field.
                CheckConcurrency(parent.PartsSettings.PartsSettingsID);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "WebService.PartsSettingsUpdate"))
                {
                    // The update is addressed by the parent's VendorSecurityID; PartsSettingsID is
                    // not sent.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorSecurityID", parent.VendorSecurityID));
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.VendorSecurityUpdate, this);
                    // Recomputing after the write means the next update is compared against the
                    // values just saved rather than those first loaded.
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Example: if another session changed TruncateIfMoreFieldLength after this object was
        /// loaded, the reread row gives a different checksum and the update is refused with the
        /// concurrency message.
        /// </summary>
        private void CheckConcurrency(int partsSettingsID)
        {
            PartsSettings current = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "WebService.PartsSettingsGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartsSettingsID", partsSettingsID));

                    // The reader constructor fills the second instance and computes its checksum
                    // the same way Fetch does for this one, which is what makes the two Crc32
                    // values comparable.
                    using (NullableDataReader dataReader = new NullableDataReader(cmd.ExecuteReader()))
                        if (dataReader.Read())
                            current = new PartsSettings(dataReader);
                }
            }

            // No row for the ID is reported as a missing record, separately from a checksum
            // mismatch.
            if (Equals(current, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "PartsSettings"), this);

            if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "PartsSettings"), this);
        }

        private void CheckInsert(int partsSettingsID)
        {
            bool ret = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "WebService.PartsSettingsGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartsSettingsID", partsSettingsID));

                    // True when ExecuteScalar returns anything other than null, meaning the lookup
                    // produced a value and the record is treated as already existing.
                    ret = Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            if (ret)
                throw new DataPortalException(StringResources.EntityExist, this);
        }
        #endregion

    }
}
