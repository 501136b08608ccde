/*
 * Loads, creates, updates and deletes one field-category record through the CSLA data portal and
 * stored procedures on a multi-tenant connection. Static factories first ask the permission
 * methods, which all return true here, and then hand off to DataPortal_Create, DataPortal_Fetch or
 * DataPortal_Delete; Save routes to insert, update or self-delete. Each load or write recomputes
 * Crc32 with Function.GetChecksum over the managed fields. Before an update or delete,
 * CheckConcurrency rereads the stored row and compares checksums. OriginalFieldCategory keeps the
 * last saved name, so CheckUpdate can skip the duplicate-name lookup when the name has not
 * changed.
 */
using Csla;
using FASTER.Application.Common;
using System;
using System.Data;
using System.IO;
using System.Security;
using System.Xml.Serialization;

namespace FASTER.Business.Field
{
    [Serializable()]
    public class FieldCategory : BusinessBase<FieldCategory>
    {
        #region Properties

        /// <summary>
        /// Has no public setter: the value comes only from LoadProperty, with a fetched row or the
        /// insert's output parameter.
        /// </summary>
        public int FieldCategoryID
        {
            get { return GetProperty(FieldCategoryIDProperty); }
        }

        /// <summary>
        /// Get and set OriginalField Category Property.
        /// </summary>
        public string OriginalFieldCategory
        {
            get { return GetProperty(OriginalFieldCategoryProperty); }
            // Writing this by hand changes the baseline that CheckUpdate compares against, so a
            // renamed category could skip its duplicate check.
            set { SetProperty(OriginalFieldCategoryProperty, value); }
        }

        /// <summary>
        /// Get and set Field Category Property.
        /// </summary>
        public string FFieldCategory
        {
            get { return GetProperty(FieldCategoryProperty); }
            set { SetProperty(FieldCategoryProperty, value); }
        }

        /// <summary>
        /// NotUndoable keeps CSLA's undo from rolling the checksum back, so it always reflects the
        /// last load or save rather than an earlier edit level.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property =
            RegisterProperty<uint>(typeof(FieldCategory), new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Returns a CRC representing the state of this object.
        /// </summary>        
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Business Methods

        private static readonly PropertyInfo<int> FieldCategoryIDProperty = RegisterProperty<int>(typeof(FieldCategory), new PropertyInfo<int>("FieldCategoryID", "Field Category ID"));
        private static readonly PropertyInfo<string> OriginalFieldCategoryProperty = RegisterProperty<string>(typeof(FieldCategory), new PropertyInfo<string>("OriginalFieldCategory", "Original Field Category"));
        private static readonly PropertyInfo<string> FieldCategoryProperty = RegisterProperty<string>(typeof(FieldCategory), new PropertyInfo<string>("FieldCategory", "Field Category"));

        #endregion

        #region Constructor

        private FieldCategory()
        { }

        /// <summary>
        /// Used by CheckConcurrency to build a comparison copy straight from a reader; MarkOld
        /// flags it as an existing row instead of a new one.
        /// </summary>
        internal FieldCategory(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }
        #endregion

        #region Authorization Rules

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

        public static FieldCategory NewFieldCategory()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "FieldCategory"));

            // DataPortal_Create is marked RunLocal, so creation does not travel to a remote data
            // portal.
            return DataPortal.Create<FieldCategory>();
        }

        public static FieldCategory Get(int fieldCategoryID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FieldCategory"));

            // Ends in DataPortal_Fetch, which throws a DataPortalException when no row matches the
            // ID.
            return DataPortal.Fetch<FieldCategory>(fieldCategoryID);
        }

        public static void Delete(int fieldCategoryID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "FieldCategory"));

            // Runs DataPortal_Delete on a fresh instance, which is new, so it fetches the row
            // first and then passes the concurrency check.
            DataPortal.Delete<FieldCategory>(fieldCategoryID);
        }

        /// <summary>
        /// Every save must pass CanEditObject, even when it is a delete or an insert; base.Save
        /// returns the saved object, and callers should keep that reference.
        /// </summary>
        public FieldCategory Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "FieldCategory"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "FieldCategory"));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "FieldCategory"));

            return base.Save();
        }

        #endregion

        #region Data Access

        [RunLocal()]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FieldCategoryGet")) {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FieldCategoryID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true))) {
                        // Only the first row is read; an empty result throws with the
                        // FieldCategoryGet message.
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.FieldCategoryGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            // LoadProperty sets values without running rules or marking the object dirty. The
            // checksum comes last so it covers the values just loaded.
            LoadProperty(FieldCategoryIDProperty, rdr.GetInt32("FieldCategoryID"));
            LoadProperty(FieldCategoryProperty, rdr.GetString("FieldCategory"));
            LoadProperty(OriginalFieldCategoryProperty, rdr.GetString("OriginalFieldCategory"));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // The whole insert runs inside the TransactionScope, so the duplicate check and the
            // insert commit or roll back together.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Throws EntityExist if a category with this name is already stored.
                CheckInsert(this.ReadProperty(FieldCategoryProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FieldCategoryInsert"))
                {
                    SetValues(ctx, cmd);
                    // The ID is an output parameter here but an input in the update, which is why
                    // SetValues leaves it out.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_FieldCategoryID", DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FieldCategoryNew, this);

                    LoadProperty(FieldCategoryIDProperty, (int)cmd.Parameters["@p_FieldCategoryID"].Value);
                    // After a successful insert the current name becomes the baseline, so an
                    // immediate update with no rename skips the duplicate lookup.
                    LoadProperty(OriginalFieldCategoryProperty, ReadProperty(FieldCategoryProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The duplicate check runs before the concurrency check, so a clashing new name
                // fails with EntityExist even when the row is also stale.
                CheckUpdate(this.ReadProperty(FieldCategoryProperty));
                CheckConcurrency(this.ReadProperty(FieldCategoryIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FieldCategoryUpdate"))
                {
                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FieldCategoryID", this.ReadProperty(FieldCategoryIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FieldCategoryUpdate, this);
                    // The baseline and checksum are refreshed only after the row-count check
                    // passes; a failed update leaves the old values in place.
                    LoadProperty(OriginalFieldCategoryProperty, ReadProperty(FieldCategoryProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update; adds only the name parameter.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_FieldCategory", ReadProperty(FieldCategoryProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Reached when Save is called on an object marked for deletion; it deletes by its own
            // loaded ID.
            DataPortal_Delete(this.ReadProperty(FieldCategoryIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                if (IsNew)
                    DataPortal_Fetch(criteria);
                // A delete by ID through the static Delete runs on a new object, which is loaded
                // first so that its checksum matches the stored row's checksum.
                CheckConcurrency(criteria);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FieldCategoryDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FieldCategoryID", criteria));
                    // Failure here throws inside the TransactionScope, so the delete does not
                    // commit.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FieldCategoryDelete, this);
                }
            }
        }

        #endregion

        #region Concurrency

        /// <summary>
        /// Reads the stored row with its own connection and builds a copy through the reader
        /// constructor, which computes its checksum the same way Fetch does. Example: this object
        /// loaded with checksum X, another user then renamed the row, so the copy's checksum Y
        /// differs from X and ConcurrencyException is thrown. If no row exists, EntityNotExist is
        /// thrown instead.
        /// </summary>
        private void CheckConcurrency(int fieldCategoryID)
        {
            FieldCategory fieldCategory = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FieldCategoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FieldCategoryID", fieldCategoryID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                            fieldCategory = new FieldCategory(rdr);
                    }
                }
            }
            if (Object.Equals(fieldCategory, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "FieldCategory"), this);

            // The chained Equals(false) is true when the two checksums differ.
            if (this.ReadProperty(Crc32Property).Equals(fieldCategory.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "FieldCategory"), this);
        }

        #endregion

        #region Internal Insert and Update Method

        /// <summary>
        /// Looks the name up through FieldCategoryGet with a name parameter rather than an ID. Any
        /// non-null scalar counts as an existing match and throws EntityExist; a null result lets
        /// the insert go on.
        /// </summary>
        private void CheckInsert(string fieldCategory)
        {
            bool check = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.FieldCategoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FieldCategory", fieldCategory));
                    check = Object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }
            if (check)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        private void CheckUpdate(string fieldCategory)
        {

            // Function.GetChangeState compares the saved name with the proposed one. None returns
            // at once, so an unchanged name never queries the database.
            ChangeState change = Function.GetChangeState(this.ReadProperty(OriginalFieldCategoryProperty), fieldCategory);
            if (change.Equals(ChangeState.None))
                return;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.FieldCategoryGet")) {
                    // Only ChangeState.Change leads to the duplicate lookup; any other state that
                    // is not None returns with no check.
                    if (change.Equals(ChangeState.Change))
                        CheckInsert(fieldCategory);
                }
            }
        }

        #endregion
    }
}
