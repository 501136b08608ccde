/*
 * Maintains one part category row as an editable CSLA root object. The row holds a short code, a
 * description, an obsolete flag and four special-use strings. Factory methods check permissions
 * and hand off to the data portal, which calls the Create, Fetch, Insert, Update and Delete
 * overrides. Each override opens its own connection and calls a faster.TLPartCategory stored
 * procedure. Every fetch, insert and update records the code and description as loaded or saved,
 * plus a checksum of all fields. Later updates and deletes compare that checksum with a fresh read
 * of the row, and inserts and updates refuse a code or description that already exists.
 */
using System;
using Csla.Data;
using Csla;
using Csla.Rules.CommonRules;
using System.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLPartCategory (editable root object).
    /// </summary>
    [Serializable]
    public class TLPartCategory : BusinessBase<TLPartCategory>
    {       
        #region Properties
        [NotUndoableAttribute]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLPartCategory), new PropertyInfo<uint>("Crc32", "Checksum"));

        /// <summary>
        /// Checksum of the field values as of the last fetch, insert or update. CheckConcurrency
        /// compares it with the checksum of a freshly read copy of the same row. It has no setter,
        /// so only LoadProperty changes it.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #region PartCategoryID

        /// <summary>
        /// Callers can only read this. It is set by Fetch, or from the insert procedure's output
        /// parameter.
        /// </summary>
        private static readonly PropertyInfo<int> PartCategoryIDProperty = RegisterProperty<int>(typeof(TLPartCategory), new PropertyInfo<int>("PartCategoryID", "Part Category ID"));
        public int PartCategoryID
        {
            get { return GetProperty(PartCategoryIDProperty); }
        }

        #endregion

        #region PartCategory

        private static readonly PropertyInfo<string> PartCategoryProperty = RegisterProperty<string>(typeof(TLPartCategory), new PropertyInfo<string>("PartCategory", "Part Category"));
        public string PartCategory
        {
            get { return GetProperty(PartCategoryProperty); }
            set { SetProperty(PartCategoryProperty, value); }
        }

        #endregion

        #region PartCategoryDesc

        private static readonly PropertyInfo<string> PartCategoryDescProperty = RegisterProperty<string>(typeof(TLPartCategory), new PropertyInfo<string>("PartCategoryDesc", "Part Category Description"));
        public string PartCategoryDesc
        {
            get { return GetProperty(PartCategoryDescProperty); }
            set { SetProperty(PartCategoryDescProperty, value); }
        }

        #endregion

        #region SpecialUse1

        /// <summary>
        /// Unlike the other property fields, the four special-use fields are public. In
        /// SetParameters and Fetch they go through their public accessors inside
        /// BypassPropertyChecks, not through ReadProperty or LoadProperty.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty<string>(typeof(TLPartCategory), new PropertyInfo<string>("SpecialUse1", "Special Use 1"));
        public string SpecialUse1
        {
            get { return GetProperty(SpecialUse1Property); }
            set { SetProperty(SpecialUse1Property, value); }
        }

        #endregion

        #region SpecialUse2

        public static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty<string>(typeof(TLPartCategory), new PropertyInfo<string>("SpecialUse2", "Special Use 2"));
        public string SpecialUse2
        {
            get { return GetProperty(SpecialUse2Property); }
            set { SetProperty(SpecialUse2Property, value); }
        }

        #endregion

        #region SpecialUse3

        public static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty<string>(typeof(TLPartCategory), new PropertyInfo<string>("SpecialUse3", "Special Use 3"));
        public string SpecialUse3
        {
            get { return GetProperty(SpecialUse3Property); }
            set { SetProperty(SpecialUse3Property, value); }
        }

        #endregion

        #region SpecialUse4

        public static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty<string>(typeof(TLPartCategory), new PropertyInfo<string>("SpecialUse4", "Special Use 4"));
        public string SpecialUse4
        {
            get { return GetProperty(SpecialUse4Property); }
            set { SetProperty(SpecialUse4Property, value); }
        }

        #endregion

        #region IsObsolete

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLPartCategory), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        #endregion

        #region OriginalPartCategory
        /// <summary>
        /// Holds the code as last loaded or saved. CheckUpdate compares the new code with it to
        /// decide which duplicate lookups to run. The delete path passes it to the foreign-key
        /// count, so a pending edit of the code does not affect that check.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalPartCategoryProperty = RegisterProperty(typeof(TLPartCategory), new PropertyInfo<string>("OriginalPartCategory", "Original PartCategory"));
        public string OriginalPartCategory
        {
            get { return GetProperty(OriginalPartCategoryProperty); }
        }

        #endregion

        #region OriginalPartCategoryDesc
        /// <summary>
        /// Holds the description as last loaded or saved. It is the second original value handed to
        /// Function.GetChangeState in CheckUpdate.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalPartCategoryDescProperty = RegisterProperty(typeof(TLPartCategory), new PropertyInfo<string>("OriginalPartCategoryDesc", "Original Part Category Description"));
        public string OriginalPartCategoryDesc
        {
            get { return GetProperty(OriginalPartCategoryDescProperty); }
        }

        #endregion
        #endregion

        #region Constructors

        private TLPartCategory()
        {
            // Prevent direct creation
        }

        /// <summary>
        /// Builds an existing-row instance from a positioned reader; CheckConcurrency uses it for
        /// its copy of the stored row. MarkOld flags the object as not new, so a save on it would
        /// take the update path, not insert.
        /// </summary>
        internal TLPartCategory(NullableDataReader dr)
        {
            MarkOld();
            Fetch(dr);
        }

        /// <summary>
        /// Identity comes from the code string, not from the numeric PartCategoryID.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(PartCategoryProperty);
        }

        #endregion

        #region Rules

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

              
            // DataPortal_Create runs these rules at once, so a freshly created object reports
            // broken Required rules until the code and description are filled in.
            BusinessRules.AddRule(new Required(PartCategoryProperty));
            BusinessRules.AddRule(new Required(PartCategoryDescProperty));
            // Limits are 10 characters for the code and 60 for the description. For example, an
            // 11-character code breaks the first MaxLength rule and leaves the object invalid.
            BusinessRules.AddRule(new MaxLength(PartCategoryProperty, 10));
            BusinessRules.AddRule(new MaxLength(PartCategoryDescProperty, 60));
        }

        # endregion


        #region Factory Methods

        /// <summary>
        /// All four permission checks return true, so none of the SecurityException branches in the
        /// factory methods or Save throw as written.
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

        public static TLPartCategory NewTLPartCategory()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLPartCategory"));
            return DataPortal.Create<TLPartCategory>();
        }

        /// <summary>
        /// Routes to DataPortal_Fetch(Criteria), which sends both the code and the description to
        /// the Get procedure and no ID.
        /// </summary>
        public static TLPartCategory Get(string partCategory, string partCategoryDesc)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartCategory"));
            return DataPortal.Fetch<TLPartCategory>(new Criteria(partCategory, partCategoryDesc));
        }

        public static TLPartCategory Get(int partCategoryID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartCategory"));
            return DataPortal.Fetch<TLPartCategory>(partCategoryID);
        }

        /// <summary>
        /// Marked obsolete with the error flag set, so any call to this overload fails to compile.
        /// Deleting by ID, or deleting a loaded instance through Save, remain usable.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(string partCategory, string partCategoryDesc)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLPartCategory"));
            DataPortal.Delete<TLPartCategory>(new Criteria(partCategory, partCategoryDesc));
        }

        /// <summary>
        /// DataPortal_Delete(int) reloads the row when the instance's ID differs from the criteria,
        /// then checks concurrency and references. With an ID of 0 the default ID already matches,
        /// so no reload happens before CheckConcurrency(0).
        /// </summary>
        public static void Delete(int partCategoryID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLPartCategory"));
            DataPortal.Delete<TLPartCategory>(partCategoryID);
        }

        /// <summary>
        /// Checks run in order: delete, then add, then edit. The edit check applies to every save,
        /// including inserts and deletes.
        /// </summary>
        public TLPartCategory Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLPartCategory"));
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLPartCategory"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLPartCategory"));

            // The base Save dispatches to DataPortal_Insert, DataPortal_Update or
            // DataPortal_DeleteSelf according to IsNew and IsDeleted.
            return base.Save();
        }

        #endregion

        #region Data Access

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // RunLocal keeps creation in the calling process without a database call. Running the
            // rules here is what makes the Required rules show as broken on a new object.
            CheckObjectRules();
        }

        /// <summary>
        /// Load a  TLPartCategory object using the search criteria.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCategoryGet"))
                {
                    // Both criteria values are sent, and the procedure decides how they match.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategory", criteria.PartCategory));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategoryDesc", criteria.PartCategoryDesc));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLPartCategoryGet, this);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Load a  TLPartCategory object using the key field.
        /// </summary>
        /// <param name="criteria">Search criteria; field value of the key field.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCategoryGet"))
                {
                    // Lookup by ID only. DataPortal_Delete also calls this to load the row before
                    // it checks the checksum.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategoryID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLPartCategoryGet, this);
                        }
                    }
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                // The duplicate check runs before anything is written. A clashing code or
                // description raises EntityExist and the insert procedure is never called.
                CheckInsert(ReadProperty(PartCategoryProperty), ReadProperty(PartCategoryDescProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCategoryInsert"))
                {
                    SetParameters(ctx, cmd);
                    // Output parameter for the new key. After execution its value is cast directly
                    // to int and stored as PartCategoryID.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_PartCategoryID", DbType.Int32));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLPartCategoryNew, this);

                    LoadProperty(PartCategoryIDProperty, (int)cmd.Parameters["@p_PartCategoryID"].Value);
                    // Originals and checksum are reset to the values just saved. A later update
                    // then compares against this state rather than against a blank object.
                    LoadProperty(OriginalPartCategoryProperty, ReadProperty(PartCategoryProperty));
                    LoadProperty(OriginalPartCategoryDescProperty, ReadProperty(PartCategoryDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategory", ReadProperty(PartCategoryProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategoryDesc", ReadProperty(PartCategoryDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            // The public special-use getters are read inside BypassPropertyChecks, which lifts
            // CSLA's property checks for these reads.
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategorySpecialUse1", SpecialUse1));
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategorySpecialUse2", SpecialUse2));
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategorySpecialUse3", SpecialUse3));
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategorySpecialUse4", SpecialUse4));
            }
        }

        
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("Unit DataPortal_Update");
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Runs before the duplicate check and the update. The stored row must still exist
                // and must match this instance's checksum, otherwise a DataPortalException stops
                // the save.
                CheckConcurrency(ReadProperty(PartCategoryIDProperty));
                // Passes the new code and description. CheckUpdate compares them with
                // OriginalPartCategory and OriginalPartCategoryDesc.
                CheckUpdate(ReadProperty(PartCategoryProperty), ReadProperty(PartCategoryDescProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCategoryUpdate"))
                {
                    SetParameters(ctx, cmd);
                    // The ID is added after the shared parameters and selects which row the update
                    // procedure changes.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategoryID", ReadProperty(PartCategoryIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLPartCategoryUpdate, this);

                    // Resets the originals and checksum after a successful update, so a second
                    // save on the same object passes CheckConcurrency.
                    LoadProperty(OriginalPartCategoryProperty, ReadProperty(PartCategoryProperty));
                    LoadProperty(OriginalPartCategoryDescProperty, ReadProperty(PartCategoryDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Passes this instance's own ID. DataPortal_Delete then skips the reload and checks
            // against the checksum held here.
            DataPortal_Delete(ReadProperty(PartCategoryIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Checks against this instance's own ID and checksum. A fresh object from the
                // static Delete is loaded by the criteria first.
                if (ReadProperty(PartCategoryIDProperty) != criteria)
                    DataPortal_Fetch(criteria);
                // The checksum here comes either from this instance or from the row just reloaded
                // by DataPortal_Fetch(int).
                CheckConcurrency(ReadProperty(PartCategoryIDProperty));

                // Refuses to delete a code that other tables still reference, before the delete
                // procedure is called. The stored code is looked up, not an unsaved edit of it.
                if (ForeignKeyInfoList.GetForeignKeyCount("PartCategory", ReadProperty(OriginalPartCategoryProperty)) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);


                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCategoryDelete"))
                {
                    // The delete procedure receives the criteria ID, which matches the instance's
                    // ID after the reload above.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategoryID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLPartCategoryDelete, this);
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            // Code, description and flag are loaded straight into field storage with LoadProperty.
            LoadProperty(PartCategoryIDProperty, dr.GetInt32("PartCategoryID"));
            LoadProperty(PartCategoryProperty, dr.GetString("PartCategory"));
            // The description is read as nullable, while the code is read with GetString.
            LoadProperty(PartCategoryDescProperty, dr.GetNullableString("PartCategoryDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // Originals are copied from the values just loaded. Right after a fetch, CheckUpdate
            // therefore sees no change and runs no duplicate lookups.
            LoadProperty(OriginalPartCategoryProperty, ReadProperty(PartCategoryProperty));
            LoadProperty(OriginalPartCategoryDescProperty, ReadProperty(PartCategoryDescProperty));
            // The special-use values go through their public setters. BypassPropertyChecks lifts
            // CSLA's property checks for these assignments.
            using (BypassPropertyChecks)
            {
                SpecialUse1 = dr.GetNullableString("SpecialUse1");
                SpecialUse2 = dr.GetNullableString("SpecialUse2");
                SpecialUse3 = dr.GetNullableString("SpecialUse3");
                SpecialUse4 = dr.GetNullableString("SpecialUse4");
            }
            // The checksum covers all loaded fields, including the special-use fields.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

        }

        /// <summary>
        /// Refuses a new code or description that already exists. The first call sends only the
        /// code, and any non-null scalar counts as an existing match. If none is found, the
        /// description is added and the code parameter's value is set to null before a second call.
        /// For example, inserting code "B7" when "B7" is stored throws at the first call. A new
        /// code with an already used description throws at the second.
        /// </summary>
        private void CheckInsert(string partCategory, string partCategoryDesc)
        {
            bool dataIsInvalid = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCategoryGet"))
                {

                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategory", partCategory));

                    // ExecuteScalar yields the first column of the first row, or null when the
                    // procedure returns no row.
                    dataIsInvalid = (cmd.ExecuteScalar() == null).Equals(false);

                    if (dataIsInvalid.Equals(false))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategoryDesc", partCategoryDesc));
                        // The code parameter stays in the collection, but its value is cleared for
                        // the second call.
                        cmd.Parameters["@p_PartCategory"].Value = null;
                        dataIsInvalid = (cmd.ExecuteScalar() == null).Equals(false);
                    }
                }
            }

            if (dataIsInvalid)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }


        /// <summary>
        /// Reads the stored row by ID into a separate instance. That instance's Fetch computes a
        /// checksum from the stored values, which is compared with this instance's Crc32. A missing
        /// row raises EntityNotExist; a different checksum raises ConcurrencyException. For
        /// example, if user A loads a category and user B then saves a new description, A's later
        /// save or delete fails here. A's checksum was taken before B's change.
        /// </summary>
        private void CheckConcurrency(int partCategoryID)
        {
            TLPartCategory current = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCategoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategoryID", partCategoryID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            // Building the copy with the reader constructor runs Fetch, which is
                            // what computes current.Crc32.
                            current = new TLPartCategory(dr);
                        }
                    }
                }
            }

            if (object.Equals(current, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLPartCategory"), this);
            }

            if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLPartCategory"), this);
            }

        }

        /// <summary>
        /// Runs duplicate lookups only for fields that differ from their originals. NoChange
        /// returns without a query. ParamOneOnly looks up just the new code, and ParamTwoOnly just
        /// the new description. Any other state checks the code first, then the description, as
        /// CheckInsert does. A match in any lookup raises EntityExist.
        /// </summary>
        private void CheckUpdate(string partCategory, string partCategoryDesc)
        {
            bool dataIsInvalid = false;

            // Arguments go in pairs, original then new, with the code pair first and the
            // description pair second.
            ChangeState result = Function.GetChangeState(ReadProperty(OriginalPartCategoryProperty), partCategory, ReadProperty(OriginalPartCategoryDescProperty), partCategoryDesc);

            if (result.Equals(ChangeState.NoChange))
                return;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCategoryGet"))
                {

                    if (result.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategory", partCategory));
                        dataIsInvalid = (cmd.ExecuteScalar() == null).Equals(false);
                    }
                    else
                    if (result.Equals(ChangeState.ParamTwoOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategoryDesc", partCategoryDesc));
                        dataIsInvalid = (cmd.ExecuteScalar() == null).Equals(false);
                    }
                    else
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategory", partCategory));
                        dataIsInvalid = (cmd.ExecuteScalar() == null).Equals(false);

                        if (dataIsInvalid.Equals(false))
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategoryDesc", partCategoryDesc));
                            // As in CheckInsert, the code value is cleared so the second call
                            // carries only the description.
                            cmd.Parameters["@p_PartCategory"].Value = null;
                            dataIsInvalid = (cmd.ExecuteScalar() == null).Equals(false);
                        }

                    }
                }
            }

            if (dataIsInvalid)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }

        }

        #endregion

        #region Criteria

        /// <summary>
        /// Criteria for TLPartCategory class.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            /// <summary>
            /// The constructor overwrites both defaults, so a null argument is stored as null
            /// rather than empty.
            /// </summary>
            private readonly string _partCategory = string.Empty;
            private readonly string _partCategoryDesc = string.Empty;

            public string PartCategory
            {
                get { return _partCategory; }
            }
            public string PartCategoryDesc
            {
                get { return _partCategoryDesc; }
            }

            public Criteria(string partCategory, string partCategoryDesc)
            {
                _partCategory = partCategory;
                _partCategoryDesc = partCategoryDesc;
            }
        }
        #endregion
    }
}
