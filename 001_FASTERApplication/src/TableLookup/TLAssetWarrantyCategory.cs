/*
 * Represents one editable asset warranty category row (ID, name and obsolete flag) and moves it to
 * and from the database through stored procedures run by CSLA's data portal. Factory methods and
 * Save first check permission methods, then hand off to DataPortal, which calls the matching
 * DataPortal_ method. Fetch, insert and update each end by recording the current name as
 * OriginalAssetWarrantyCategory and a checksum of the fields as Crc32. Update and delete later
 * reload the row and compare checksums. Insert and rename first look for an existing row with the
 * same name.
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
    [Serializable()]
    public class TLAssetWarrantyCategory : BusinessBase<TLAssetWarrantyCategory>
    {
        #region Business Methods

        private static readonly PropertyInfo<int> AssetWarrantyCategoryIDProperty = RegisterProperty(typeof(TLAssetWarrantyCategory), new PropertyInfo<int>("AssetWarrantyCategoryID", "Asset Warranty Category ID"));
        private static readonly PropertyInfo<string> AssetWarrantyCategoryProperty = RegisterProperty(typeof(TLAssetWarrantyCategory), new PropertyInfo<string>("AssetWarrantyCategory", "Asset Warranty Category"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty(typeof(TLAssetWarrantyCategory), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Holds the name as it stood after the last fetch, insert or update; CheckUpdate compares
        /// the current name with it to decide whether a rename needs a duplicate check.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalAssetWarrantyCategoryProperty = RegisterProperty(typeof(TLAssetWarrantyCategory), new PropertyInfo<string>("OriginalAssetWarrantyCategory", "Original AssetWarrantyCategory"));
        /// <summary>
        /// Checksum taken over the field manager at the end of each fetch, insert and update;
        /// CheckConcurrency compares it with one computed from a fresh read of the same row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty(typeof(TLAssetWarrantyCategory), new PropertyInfo<uint>("Crc32", "Checksum"));

        /// <summary>
        /// Read-only to callers; it changes only through LoadProperty, when a row is read or when
        /// the insert procedure returns the new key.
        /// </summary>
        public int AssetWarrantyCategoryID
        {
            get
            {
                return GetProperty(AssetWarrantyCategoryIDProperty);
            }
        }


        public string AssetWarrantyCategory
        {
            get
            {
                return GetProperty(AssetWarrantyCategoryProperty);
            }
            set
            {
                SetProperty(AssetWarrantyCategoryProperty, value);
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


        public string OriginalAssetWarrantyCategory
        {
            get { return GetProperty(OriginalAssetWarrantyCategoryProperty); }
        }

        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Supplies the database ID as the identity value CSLA uses for this object.
        /// </summary>
        protected override object GetIdValue()
        {
            return (ReadProperty(AssetWarrantyCategoryIDProperty));
        }

        #endregion

        #region Object Authentication Rules

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // A name must be non-empty and at most 60 characters; these rules run when
            // DataPortal_Create calls CheckObjectRules and again whenever the name is set.
            BusinessRules.AddRule(new Required(AssetWarrantyCategoryProperty));
            BusinessRules.AddRule(new MaxLength(AssetWarrantyCategoryProperty, 60));
        }

        /// <summary>
        /// Checks if the object can be added to the database.
        /// </summary>
        public static bool CanAddObject()
        {
            // No condition is checked here or in the three methods below, so every caller passes
            // and the SecurityException branches in the factory methods and Save are not reached.
            return true;
        }

        /// <summary>
        /// Checks if the current user can retrieve this object.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Checks if the current user can delete this object.
        /// </summary>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Checks if the current user can edit this object.
        /// </summary>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        private TLAssetWarrantyCategory() { /* require use of factory method */ }

        /// <summary>
        /// Builds a separate copy straight from a reader row for CheckConcurrency; MarkOld flags it
        /// as an existing row rather than a new one before its fields load.
        /// </summary>
        private TLAssetWarrantyCategory(NullableDataReader dr)
        {
            MarkOld();
            Fetch(dr);
        }

        /// <summary>
        /// Runs DataPortal_Create, giving a new object whose rules have already been checked, so it
        /// starts invalid until a name is set.
        /// </summary>
        public static TLAssetWarrantyCategory NewTLAssetWarrantyCategory()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAssetWarrantyCategory"));
            }
            return DataPortal.Create<TLAssetWarrantyCategory>();
        }

        /// <summary>
        /// Reaches DataPortal_Fetch(int) with the ID; a missing row surfaces as a
        /// DataPortalException.
        /// </summary>
        public static TLAssetWarrantyCategory Get(int assetWarrantyCategoryID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetWarrantyCategory"));
            }
            return DataPortal.Fetch<TLAssetWarrantyCategory>(assetWarrantyCategoryID);
        }

        /// <summary>
        /// Marked obsolete as a compile error, so no code can call it; deletion instead goes
        /// through marking the object deleted and calling Save, which reaches
        /// DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetWarrantyCategoryID)
        {
            if (!CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAssetWarrantyCategory"));
            }
            DataPortal.Delete<TLAssetWarrantyCategory>(new SingleCriteria<TLAssetWarrantyCategory, int>(assetWarrantyCategoryID));
        }

        /// <summary>
        /// Checks run in order: delete permission for a deleted object, add permission for a new
        /// one, then edit permission for every save, so new and deleted objects must also pass
        /// CanEditObject before base.Save picks the insert, update or delete method.
        /// </summary>
        public override TLAssetWarrantyCategory Save()
        {
            if (IsDeleted && !CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAssetWarrantyCategory"));
            }
            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAssetWarrantyCategory"));
            }
            if (!CanEditObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLAssetWarrantyCategory"));
            }
            return base.Save();
        }


        #endregion

        #region Data Access partial

        /// <summary>
        /// RunLocal keeps creation on the calling side with no database work; CheckObjectRules
        /// evaluates the Required and MaxLength rules against the still-empty name.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }


        /// <summary>
        /// Runs the Get procedure for the given ID and loads the first row returned; when no row
        /// comes back it throws with the TLAssetWarrantyCategoryGet message.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetWarrantyCategoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyCategoryID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLAssetWarrantyCategoryGet, this);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Loads fields from the current reader row with LoadProperty, which sets values without
        /// running rules or marking the object dirty.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(AssetWarrantyCategoryIDProperty, dr.GetInt32("AssetWarrantyCategoryID"));
            LoadProperty(AssetWarrantyCategoryProperty, dr.GetString("AssetWarrantyCategory"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // Must follow the name load, because it copies the value just read into the
            // original-name snapshot.
            LoadProperty(OriginalAssetWarrantyCategoryProperty, ReadProperty(AssetWarrantyCategoryProperty));
            // Computed last so that all the fields above are already loaded when the checksum is
            // taken.
            LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
        }

        #region Private

        /// <summary>
        /// The data portal runs the duplicate-name check and the insert inside one
        /// TransactionScope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Throws before the command is built when another row already has this name.
                CheckInsert(ReadProperty(AssetWarrantyCategoryProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetWarrantyCategoryInsert"))
                {
                    SetParameters(ctx, cmd);

                    // The procedure returns the new key through this output parameter, which is
                    // read after execution and loaded as the object's ID.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetWarrantyCategoryID", DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLAssetWarrantyCategoryNew, this);
                    LoadProperty(AssetWarrantyCategoryIDProperty, (int)cmd.Parameters["@p_AssetWarrantyCategoryID"].Value);
                    // Refreshes the snapshot and checksum so a later update or delete compares
                    // against the state just saved.
                    LoadProperty(OriginalAssetWarrantyCategoryProperty, ReadProperty(AssetWarrantyCategoryProperty));
                    LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Adds the two writable columns shared by insert and update; each caller adds the ID
        /// parameter itself, as an output for insert and as an input for update.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyCategory", ReadProperty(AssetWarrantyCategoryProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        /// <summary>
        /// Before writing, it reloads the row to compare checksums and, if the name changed, checks
        /// that the new name is not taken; after writing it refreshes the snapshot and checksum.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            FASTER.Application.Common.Logger.Info("AssetWarrantyCategory DataPortal_Update");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs first, so a row that is missing or whose checksum differs stops the update
                // before any name check or write.
                CheckConcurrency(ReadProperty(AssetWarrantyCategoryIDProperty));
                CheckUpdate(ReadProperty(AssetWarrantyCategoryProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetWarrantyCategoryUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyCategoryID", ReadProperty(AssetWarrantyCategoryIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLAssetWarrantyCategoryUpdate, this);
                    LoadProperty(OriginalAssetWarrantyCategoryProperty, ReadProperty(AssetWarrantyCategoryProperty));
                    LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Delete path taken when a loaded object is marked deleted and saved; it passes its own ID
        /// on to DataPortal_Delete.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            FASTER.Application.Common.Logger.Info("AssetWarrantyCategory DataPortal_Delete");

            DataPortal_Delete(ReadProperty(AssetWarrantyCategoryIDProperty));
        }

        /// <summary>
        /// Refuses to delete when the checksum check fails or when GetForeignKeyCount reports any
        /// count above zero for this ID, and only then runs the delete procedure.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);
                if (ForeignKeyInfoList.GetForeignKeyCount("AssetWarrantyCategoryID", criteria) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetWarrantyCategoryDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyCategoryID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLAssetWarrantyCategoryDelete, this);
                }
            }
        }

        /// <summary>
        /// Calls the Get procedure with a name parameter instead of an ID; ExecuteScalar returns
        /// the first column of the first row, or null when no row comes back, so any non-null
        /// result counts as an existing entry. Inserting Extended while a row named Extended exists
        /// throws EntityExist.
        /// </summary>
        private void CheckInsert(string assetWarrantyCategory)
        {
            bool exists = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetWarrantyCategoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyCategory", assetWarrantyCategory));
                    exists = !object.Equals(cmd.ExecuteScalar(), null);
                }
            }
            if (exists)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Reloads the row by ID into a separate object through the reader constructor, whose Fetch
        /// computes a checksum the same way. A missing row throws EntityNotExist; a checksum
        /// different from this object's stored Crc32 throws ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int assetWarrantyCategoryID)
        {
            TLAssetWarrantyCategory db = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetWarrantyCategoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyCategoryID", assetWarrantyCategoryID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            db = new TLAssetWarrantyCategory(dr);
                        }
                    }
                }
            }
            if (object.Equals(db, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLAssetWarrantyCategory"), this);
            }
            if (!ReadProperty(Crc32Property).Equals(db.Crc32))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLAssetWarrantyCategory"), this);
            }
        }

        /// <summary>
        /// Skips the duplicate check when the name equals the snapshot, since the only match would
        /// be this row itself. The comparison is ordinal and case-sensitive, so renaming Extended
        /// to extended still runs CheckInsert.
        /// </summary>
        private void CheckUpdate(string assetWarrantyCategory)
        {
            if (assetWarrantyCategory.Equals(ReadProperty(OriginalAssetWarrantyCategoryProperty)))
            {
                return;
            }
            CheckInsert(assetWarrantyCategory);
        }

        #endregion

        #endregion
    }
}
