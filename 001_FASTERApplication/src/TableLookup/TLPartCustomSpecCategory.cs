using System;
using System.Data;

using Csla;
using Csla.Core;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Serialization;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLPartCustomSpecCategory (editable object).
    /// </summary>
    [Serializable]
    public class TLPartCustomSpecCategory : BusinessBase<TLPartCustomSpecCategory>
    {
        #region Business Methods

        /// <summary>
        /// Storage for the property value
        /// </summary>
        private static readonly PropertyInfo<int> PartCustomSpecCategoryIDProperty = RegisterProperty<int>(typeof(TLPartCustomSpecCategory), new PropertyInfo<int>("PartCustomSpecCategoryID", "Part Custom Specification Category ID"));
        /// <summary>
        /// Gets the Part Custom Specification Category ID value.
        /// </summary>
        /// <value>The Part Custom Specification Category ID.</value>
        public int PartCustomSpecCategoryID
        {
            get { return GetProperty(PartCustomSpecCategoryIDProperty); }
        }

        /// <summary>
        /// Storage for the property value
        /// </summary>
        private static readonly PropertyInfo<string> PartCustomSpecCategoryProperty = RegisterProperty<string>(typeof(TLPartCustomSpecCategory), new PropertyInfo<string>("PartCustomSpecCategory", "Part Custom Specification Category"));
        /// <summary>
        /// Gets and sets the Part Custom Specification Category value.
        /// </summary>
        /// <value>The Part Custom Specification Category.</value>
        public string PartCustomSpecCategory
        {
            get { return GetProperty(PartCustomSpecCategoryProperty); }
            set { SetProperty(PartCustomSpecCategoryProperty, value); }
        }

        /// <summary>
        /// Storage for the property value
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLPartCustomSpecCategory), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Gets and sets the Is Obsolete value.
        /// </summary>
        /// <value><c>true</c> if Is Obsolete; otherwise, <c>false</c>.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Storage for the property value
        /// </summary>
        private static readonly PropertyInfo<string> OriginalPartCustomSpecCategoryProperty = RegisterProperty<string>(typeof(TLPartCustomSpecCategory), new PropertyInfo<string>("OriginalPartCustomSpecCategory", "Original Part Custom Specification Category"));
        /// <summary>
        /// Gets the Original Part Custom Specification Category value.
        /// </summary>
        /// <value>The Original Part Custom Specification Category.</value>
        public string OriginalPartCustomSpecCategory
        {
            get { return GetProperty(OriginalPartCustomSpecCategoryProperty); }
        }

        /// <summary>
        /// Storage for the property value
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLPartCustomSpecCategory), new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Gets the Checksum value.
        /// </summary>
        /// <value>The Checksum.</value>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Gets the id value for the business object.
        /// </summary>
        /// <returns>The id value.</returns>
        protected override object GetIdValue()
        {
            // The identity is the database ID; a new object keeps ID 0 until the insert assigns
            // one.
            return ReadProperty(PartCustomSpecCategoryIDProperty);
        }

        #endregion

        #region Business rules

        /// <summary>
        /// Add business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Required plus MaxLength 60 keep the name non-empty and within 60 characters before
            // any save reaches the database.
            BusinessRules.AddRule(new Required(PartCustomSpecCategoryProperty));
            BusinessRules.AddRule(new MaxLength(PartCustomSpecCategoryProperty, 60));
        }

        #endregion

        #region Authorization rules

        /// <summary>
        /// Determines whether this instance can add the object.
        /// </summary>
        /// <returns>A value indicating if the user can add the object.</returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can get the object.
        /// </summary>
        /// <returns>A value indicating if the user can get the object.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can delete the object.
        /// </summary>
        /// <returns>A value indicating if the user can delete the object.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can edit the object.
        /// </summary>
        /// <returns>A value indicating if the user can edit the object.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory methods

        /// <summary>
        /// Factory method. Creates a new <see cref="TLPartCustomSpecCategory"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="TLPartCustomSpecCategory"/> object.</returns>
        public static TLPartCustomSpecCategory NewTLPartCustomSpecCategory()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLPartCustomSpecCategory"));

            return DataPortal.Create<TLPartCustomSpecCategory>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLPartCustomSpecCategory"/> object.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLPartCustomSpecCategory"/> object.</returns>
        public static TLPartCustomSpecCategory Get(int partCustomSpecCategoryID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartCustomSpecCategory"));

            return DataPortal.Fetch<TLPartCustomSpecCategory>(partCustomSpecCategoryID);
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="TLPartCustomSpecCategory"/> object.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int partCustomSpecCategoryID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLPartCustomSpecCategory"));

            DataPortal.Delete<TLPartCustomSpecCategory>(new SingleCriteria<TLPartCustomSpecCategory, int>(partCustomSpecCategoryID));
        }

        /// <summary>
        /// Factory method. Saves a <see cref="TLPartCustomSpecCategory"/> object.
        /// </summary>
        /// <returns>A reference to the updated <see cref="TLPartCustomSpecCategory"/> object.</returns>
        public new TLPartCustomSpecCategory Save()
        {
            // The three checks run in this order; a deleted or new object must also pass the edit
            // check, since CanEditObject is tested for every save. All of them currently return
            // true.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLPartCustomSpecCategory"));
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLPartCustomSpecCategory"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLPartCustomSpecCategory"));

            return base.Save();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TLPartCustomSpecCategory"/> class.
        /// </summary>
        private TLPartCustomSpecCategory() { }      // prevent direct creation

        /// <summary>
        /// Initializes a new instance of the <see cref="TLPartCustomSpecCategory"/> class.
        /// </summary>
        internal TLPartCustomSpecCategory(NullableDataReader dr)
        {
            // MarkOld comes before loading so the object counts as an existing row; a later Save
            // then updates or deletes instead of inserting.
            MarkOld();
            Fetch(dr);
        }

        #endregion

        #region Data Access Methods

        /// <summary>
        /// Set the default Value Behind the class
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs the rules once on creation so a new object is invalid until a name is given,
            // because Required fails on an empty name.
            CheckObjectRules();
        }

        /// <summary>
        /// Fetch the object.
        /// </summary>
        /// <param name="criteria">The Part Custom Specification Category ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCustomSpecCategoryGet"))
            {
                cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_PartCustomSpecCategoryID", criteria));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (dr.Read())
                    {
                        Fetch(dr);
                    }
                    else
                        throw new DataPortalException(ExceptionResources.TLPartCustomSpecCategoryGet, this);
                }
            }
        }

        /// <summary>
        /// Fetch the base object
        /// </summary>
        /// <param name="dr">data reader containing the row of objects</param>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(PartCustomSpecCategoryIDProperty, dr.GetInt32("PartCustomSpecCategoryID"));
            LoadProperty(PartCustomSpecCategoryProperty, dr.GetString("PartCustomSpecCategory"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));

            // Records the loaded name so CheckUpdate can skip the duplicate check when the name is
            // unchanged.
            LoadProperty(OriginalPartCustomSpecCategoryProperty, ReadProperty(PartCustomSpecCategoryProperty));
            // The checksum is taken over all loaded fields; CheckConcurrency compares it against a
            // fresh read, so it must be computed after every field is loaded.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Insert the object
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The duplicate-name check runs before the insert, inside the same transaction
                // scope; a matching name throws EntityExist and nothing is inserted.
                CheckInsert(ReadProperty(PartCustomSpecCategoryProperty));
                using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCustomSpecCategoryInsert"))
                {
                    SetParameters(zennotiaConnectionManager, cmd);
                    cmd.Parameters.Add(zennotiaConnectionManager.CreateOutParameter("@p_PartCustomSpecCategoryID", DbType.Int32));

                    // The insert must affect rows or the resource exception is thrown; the new ID
                    // is only valid after this succeeds.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLPartCustomSpecCategoryNew, this);
                    LoadProperty(PartCustomSpecCategoryIDProperty, (int)cmd.Parameters["@p_PartCustomSpecCategoryID"].Value);
                    LoadProperty(OriginalPartCustomSpecCategoryProperty, ReadProperty(PartCustomSpecCategoryProperty));
                    // The checksum is recomputed after the new ID is loaded so a later update
                    // compares against the saved state.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Add input entities for the stored procedure
        /// </summary>
        /// <param name="ctx">Connection manager</param>
        /// <param name="cmd">DBCommand</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartCustomSpecCategory", ReadProperty(PartCustomSpecCategoryProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        /// <summary>
        /// Update the object
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("PartCustomSpecCategory DataPortal_Update");

            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency is checked first: a missing row throws EntityNotExist, and a changed
                // row throws ConcurrencyException before the name check or the write.
                CheckConcurrency(ReadProperty(PartCustomSpecCategoryIDProperty));
                CheckUpdate(ReadProperty(PartCustomSpecCategoryProperty));
                using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCustomSpecCategoryUpdate"))
                {
                    SetParameters(zennotiaConnectionManager, cmd);
                    cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_PartCustomSpecCategoryID", ReadProperty(PartCustomSpecCategoryIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLPartCustomSpecCategoryUpdate, this);
                    LoadProperty(OriginalPartCustomSpecCategoryProperty, ReadProperty(PartCustomSpecCategoryProperty));

                    // The checksum is refreshed after a successful update; without it the next
                    // save of the same object would fail its concurrency check.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Self deletion
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("PartCustomSpecCategory DataPortal_Delete");
            // Self-deletion goes through the same path as delete by ID, so the concurrency and
            // in-use checks always apply.
            DataPortal_Delete(ReadProperty(PartCustomSpecCategoryIDProperty));
        }

        /// <summary>
        /// Delete it self from DB
        /// </summary>
        /// <param name="criteria">The Part Custom Specification Category ID.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Uses this instance's checksum, so deleting by ID works only on an object that
                // was loaded; a fresh instance has checksum 0 and would fail unless the stored row
                // also hashes to 0.
                CheckConcurrency(criteria);
                // Any rows that still refer to this ID block the delete with
                // DatabaseForeignKeyError before the delete procedure runs.
                if (ForeignKeyInfoList.GetForeignKeyCount("PartCustomSpecCategoryID", criteria) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCustomSpecCategoryDelete"))
                {
                    cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_PartCustomSpecCategoryID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLPartCustomSpecCategoryDelete, this);
                }
            }
        }

        #endregion

        #region Common Data Access Methods

        /// <summary>
        /// CheckInsert
        /// </summary>
        private void CheckInsert(string partCustomSpecCategory)
        {
            bool dataFound = false;

            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCustomSpecCategoryGet"))
            {
                cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_PartCustomSpecCategory", partCustomSpecCategory));

                // Any non-null first column counts as a match; an empty result or a null value
                // both mean the name is free.
                dataFound = !object.Equals(cmd.ExecuteScalar(), null);
            }

            if (dataFound)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// CheckUpdate
        /// </summary>
        private void CheckUpdate(string partCustomSpecCategory)
        {
            // An unchanged name skips the duplicate check; otherwise a row would always match
            // itself. The comparison is case-sensitive, so changing only the letter case still
            // runs the check.
            if (partCustomSpecCategory.Equals(ReadProperty(OriginalPartCustomSpecCategoryProperty)))
                return;

            CheckInsert(partCustomSpecCategory);
        }

        /// <summary>
        /// CheckConcurrency
        /// </summary>
        private void CheckConcurrency(int partCustomSpecCategoryID)
        {
            TLPartCustomSpecCategory tlPartCustomSpecCategory = null;

            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCustomSpecCategoryGet"))
            {
                cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_PartCustomSpecCategoryID", partCustomSpecCategoryID));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    // The row is loaded through the internal constructor, which builds a full
                    // object and its checksum from the current database state.
                    if (dr.Read())
                        tlPartCustomSpecCategory = new TLPartCustomSpecCategory(dr);
                }
            }

            if (object.Equals(tlPartCustomSpecCategory, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLPartCustomSpecCategory"), this);
            // A different checksum means the row changed after this object was loaded; that
            // rejects the save or delete rather than overwriting the other change.
            if (!ReadProperty(Crc32Property).Equals(tlPartCustomSpecCategory.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLPartCustomSpecCategory"), this);
        }

        #endregion
    }
}
