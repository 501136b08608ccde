/*
 * Represents one note attached to a part, loaded from and written to the database through stored
 * procedures in the Inventory schema. Factory methods and Save apply authorization checks, then
 * hand off to the CSLA data portal, which calls the DataPortal_* methods here. Every load and
 * every write recomputes a checksum over the loaded fields, and update and delete reread the row
 * first and compare that checksum to detect changes made by someone else since this copy was
 * loaded. Inserts and deletes also invalidate the cached note info for the owning part.
 */
using System;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Security;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Part;

namespace FASTER.Business.Part
{
    [Serializable]
    public class PartNote : BusinessBase<PartNote>
    {
        #region Data

        /// <summary>
        /// Each field is registered against PartNote so that CSLA's FieldManager tracks its value,
        /// dirty state and rules. The public properties and the data access code both read and
        /// write through these fields.
        /// </summary>
        private static readonly PropertyInfo<int> PartNoteIDProperty = RegisterProperty(typeof(PartNote), new PropertyInfo<int>("PartNoteID", "Part Note ID"));
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty(typeof(PartNote), new PropertyInfo<int>("PartID", "Part ID"));
        private static readonly PropertyInfo<string> PartNoteTextProperty = RegisterProperty(typeof(PartNote), new PropertyInfo<string>("PartNoteText", "Part Note Text"));
        private static readonly PropertyInfo<string> PartNoteSubjectProperty = RegisterProperty(typeof(PartNote), new PropertyInfo<string>("PartNoteSubject", "Part Note Subject"));
        private static readonly PropertyInfo<int> PartNoteCreatedUserIDProperty = RegisterProperty(typeof(PartNote), new PropertyInfo<int>("PartNoteCreatedUserID", "Part Note Created User ID"));
        private static readonly PropertyInfo<string> PartNoteCreatedUserFirstNameProperty = RegisterProperty(typeof(PartNote), new PropertyInfo<string>("PartNoteCreatedUserFirstName", "Part Note Created User First Name"));
        private static readonly PropertyInfo<string> PartNoteCreatedUserLastNameProperty = RegisterProperty(typeof(PartNote), new PropertyInfo<string>("PartNoteCreatedUserLastName", "Part Note Created User Last Name"));
        private static readonly PropertyInfo<DateTime> PartNoteCreatedDateProperty = RegisterProperty(typeof(PartNote), new PropertyInfo<DateTime>("PartNoteCreatedDate", "Part Note Created Date"));
        private static readonly PropertyInfo<int> PartNoteModifiedUserIDProperty = RegisterProperty(typeof(PartNote), new PropertyInfo<int>("PartNoteModifiedUserID", "Part Note Modified User ID"));
        private static readonly PropertyInfo<string> PartNoteModifiedUserFirstNameProperty = RegisterProperty(typeof(PartNote), new PropertyInfo<string>("PartNoteModifiedUserFirstName", "Part Note Modified User First Name"));
        private static readonly PropertyInfo<string> PartNoteModifiedUserLastNameProperty = RegisterProperty(typeof(PartNote), new PropertyInfo<string>("PartNoteModifiedUserLastName", "Part Note Modified User Last Name"));
        private static readonly PropertyInfo<DateTime> PartNoteModifiedDateProperty = RegisterProperty(typeof(PartNote), new PropertyInfo<DateTime>("PartNoteModifiedDate", "Part Note Modified Date"));
        /// <summary>
        /// Holds the checksum taken at load or save time, which CheckConcurrency compares against a
        /// fresh read of the row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty(typeof(PartNote), new PropertyInfo<uint>("Crc32", "Checksum"));

        #endregion

        #region Public Properties

        /// <summary>
        /// Read-only because the database assigns the identifier, which DataPortal_Insert loads
        /// from an output parameter.
        /// </summary>
        public Int32 PartNoteID => GetProperty(PartNoteIDProperty);

        public Int32 PartID
        {
            get => GetProperty(PartIDProperty);
            set => SetProperty(PartIDProperty, value);
        }

        public String PartNoteText
        {
            get => GetProperty(PartNoteTextProperty);
            set => SetProperty(PartNoteTextProperty, value);
        }

        public String PartNoteSubject
        {
            get => GetProperty(PartNoteSubjectProperty);
            set => SetProperty(PartNoteSubjectProperty, value);
        }

        public Int32 PartNoteCreatedUserID => GetProperty(PartNoteCreatedUserIDProperty);

        public String PartNoteCreatedUserFirstName
        {
            get => GetProperty(PartNoteCreatedUserFirstNameProperty);
            set => SetProperty(PartNoteCreatedUserFirstNameProperty, value);
        }

        public String PartNoteCreatedUserLastName
        {
            get => GetProperty(PartNoteCreatedUserLastNameProperty);
            set => SetProperty(PartNoteCreatedUserLastNameProperty, value);
        }

        /// <summary>
        /// Passes the stored value through Function.ToLocalTime on every read, so the value held in
        /// the field stays as the database returned it.
        /// </summary>
        public DateTime PartNoteCreatedDate => Function.ToLocalTime(GetProperty<DateTime>(PartNoteCreatedDateProperty));

        public Int32 PartNoteModifiedUserID => GetProperty(PartNoteModifiedUserIDProperty);

        public String PartNoteModifiedUserFirstName
        {
            get => GetProperty(PartNoteModifiedUserFirstNameProperty);
            set => SetProperty(PartNoteModifiedUserFirstNameProperty, value);
        }

        public String PartNoteModifiedUserLastName
        {
            get => GetProperty(PartNoteModifiedUserLastNameProperty);
            set => SetProperty(PartNoteModifiedUserLastNameProperty, value);
        }

        public DateTime PartNoteModifiedDate => Function.ToLocalTime(GetProperty<DateTime>(PartNoteModifiedDateProperty));

        public UInt32 Crc32 => GetProperty(Crc32Property);

        #endregion

        #region Business Rules

        /// <summary>
        /// Limits PartNoteSubject to 60 characters; the subject and text have no other rules here.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new MaxLength(PartNoteSubjectProperty, 60));
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// All four authorization methods as written return true, so the security checks in the
        /// factory methods and in Save pass unconditionally.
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

        public static PartNote NewPartNote()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, nameof(PartNote)));
            return DataPortal.Create<PartNote>();
        }

        public static PartNote Get(int partNoteID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, nameof(PartNote)));
            return DataPortal.Fetch<PartNote>(partNoteID);
        }

        /// <summary>
        /// The true argument to Obsolete turns any call into a compile error, so deletion has to go
        /// through an instance marked deleted and saved, which reaches DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int partNoteID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, nameof(PartNote)));
            DataPortal.Delete<PartNote>(new SingleCriteria<PartNote, int>(partNoteID));
        }

        #endregion

        #region Save Overrides

        /// <summary>
        /// The checks run in order (delete, then add, then edit), and the edit check applies to
        /// every save, including inserts and deletes. base.Save returns a new instance, so callers
        /// must keep the returned object.
        /// </summary>
        public new PartNote Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, nameof(PartNote)));
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, nameof(PartNote)));
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, nameof(PartNote)));

            return base.Save();
        }

        #endregion

        #region Constructors

        private PartNote()
        { /* require use of factory method */ }

        /// <summary>
        /// Used to build notes straight from a reader row, by the list fetch and by
        /// CheckConcurrency. MarkOld comes first so that the object counts as existing rather than
        /// new, so a later save updates instead of inserting.
        /// </summary>
        internal PartNote(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Identity for CSLA equality is the database key, so all unsaved notes share the default
        /// key of 0.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(PartNoteIDProperty);
        }
        
        /// <summary>
        /// Runs on the client without a database round trip. The cast assumes the current identity
        /// is a ZENNOTIAIdentity and throws if it is anything else.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Stamps the creating user, which DataPortal_Insert later sends as
            // @p_PartNoteCreatedUserID. CheckObjectRules then runs the rules on the new object so
            // that its validity is known before any edits.
            LoadProperty(PartNoteCreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            CheckObjectRules();
        }

        /// <summary>
        /// If no row matches the id, a DataPortalException is thrown with the PartNoteGet resource
        /// message, so Get never returns an empty note.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cmgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cmgr.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartNoteGet"))
                {
                    cmd.Parameters.Add(cmgr.CreateParameter("@p_PartNoteID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.PartNoteGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Copies one reader row into the fields without raising rules or dirty tracking. The name
        /// columns use GetNullableString, and the ids, text, subject and dates use the plain
        /// getters. The checksum is computed last, after every other field is loaded, so it
        /// reflects the values just read.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(PartNoteIDProperty, dr.GetInt32("PartNoteID"));
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            LoadProperty(PartNoteTextProperty, dr.GetString("PartNoteText"));
            LoadProperty(PartNoteSubjectProperty, dr.GetString("PartNoteSubject"));
            LoadProperty(PartNoteCreatedUserIDProperty, dr.GetInt32("PartNoteCreatedUserID"));
            LoadProperty(PartNoteCreatedUserFirstNameProperty, dr.GetNullableString("PartNoteCreatedUserFirstName"));
            LoadProperty(PartNoteCreatedUserLastNameProperty, dr.GetNullableString("PartNoteCreatedUserLastName"));
            LoadProperty(PartNoteCreatedDateProperty, dr.GetDateTime("PartNoteCreatedDate"));
            LoadProperty(PartNoteModifiedUserIDProperty, dr.GetInt32("PartNoteModifiedUserID"));
            LoadProperty(PartNoteModifiedUserFirstNameProperty, dr.GetNullableString("PartNoteModifiedUserFirstName"));
            LoadProperty(PartNoteModifiedUserLastNameProperty, dr.GetNullableString("PartNoteModifiedUserLastName"));
            LoadProperty(PartNoteModifiedDateProperty, dr.GetDateTime("PartNoteModifiedDate"));
            LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// The TransactionScope attribute makes the data portal wrap the insert in a transaction,
        /// so a failure rolls back the database write.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager cmgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cmgr.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartNoteInsert"))
                {
                    // SetParameters adds the fields shared with update, including the
                    // @p_PartNoteModifiedDate output parameter read back below. The insert-only
                    // parameters are then added after it.
                    SetParameters(cmgr, cmd);
                    
                    cmd.Parameters.Add(cmgr.CreateOutParameter("@p_PartNoteID", System.Data.DbType.Int32));
                    cmd.Parameters.Add(cmgr.CreateOutParameter("@p_PartNoteCreatedDate", System.Data.DbType.DateTime));
                    cmd.Parameters.Add(cmgr.CreateParameter("@p_PartNoteCreatedUserID", ReadProperty(PartNoteCreatedUserIDProperty)));


                    // The row count goes to Function.CheckRowsAffected with the PartNoteNew
                    // resource message and this object, before any output value is read.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartNoteNew, this);
                    // Loads the database-generated id and dates back into the object, so it
                    // matches the stored row without a second fetch.
                    LoadProperty(PartNoteIDProperty, (int)cmd.Parameters["@p_PartNoteID"].Value);
                    LoadProperty(PartNoteCreatedDateProperty, (System.DateTime)cmd.Parameters["@p_PartNoteCreatedDate"].Value);
                    LoadProperty(PartNoteModifiedDateProperty, (System.DateTime)cmd.Parameters["@p_PartNoteModifiedDate"].Value);
                    // The checksum is recomputed after the generated values are loaded, so a
                    // following update's concurrency check compares against the row as stored.
                    LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
                }
            }
            // Runs after the connection is disposed, so the cached info for this note's part is
            // cleared once the insert has gone through.
            InvalidateCache();
        }
        
        /// <summary>
        /// Besides building parameters, this sets the modified user to the current identity as a
        /// side effect; like DataPortal_Create, it casts the identity to ZENNOTIAIdentity. Callers
        /// add their own key and output parameters after it.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty(PartNoteModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartNoteText", ReadProperty(PartNoteTextProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartNoteSubject", ReadProperty(PartNoteSubjectProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartNoteModifiedUserID", ReadProperty(PartNoteModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_PartNoteModifiedDate", System.Data.DbType.DateTime));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            FASTER.Application.Common.Logger.Info("PartNote DataPortal_Update");
            using (ZennotiaConnectionManager cmgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check opens its own connection and must pass before the update
                // command is built; a changed or missing row stops the update with an exception.
                CheckConcurrency(ReadProperty(PartNoteIDProperty));
                using (var cmd = cmgr.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartNoteUpdate"))
                {
                    SetParameters(cmgr, cmd);
                    cmd.Parameters.Add(cmgr.CreateParameter("@p_PartNoteID", ReadProperty(PartNoteIDProperty)));
                    // Sends the current identity's name along with the update as @p_ContextInfo.
                    cmd.Parameters.Add(cmgr.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartNoteUpdate, this);
                    // Only the modified date comes back from the update, and the checksum is then
                    // recomputed so that the next save compares against the updated row.
                    LoadProperty(PartNoteModifiedDateProperty, (System.DateTime)cmd.Parameters["@p_PartNoteModifiedDate"].Value);
                    LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Lets a parent list save this note as a child, using the same update path, concurrency
        /// check and logging as a standalone save.
        /// </summary>
        private void Child_Update()
        {
            DataPortal_Update();
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            FASTER.Application.Common.Logger.Info("PartNote DataPortal_DeleteSelf");
            // Deletes by this object's current id, so the concurrency check inside compares this
            // instance's checksum with the stored row.
            DataPortal_Delete(ReadProperty(PartNoteIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager cmgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Because the checksum compared is this instance's, deleting a note whose row was
                // changed elsewhere since it was loaded fails with a concurrency exception.
                CheckConcurrency(criteria);
                using (var cmd = cmgr.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartNoteDelete"))
                {
                    cmd.Parameters.Add(cmgr.CreateParameter("@p_PartNoteID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartNoteDelete, this);
                }
            }
            InvalidateCache();
        }
        
        private void InvalidateCache()
        {
            // BypassPropertyChecks lets PartID be read without CSLA property authorization,
            // because the delete and insert paths need the part id.
            using (BypassPropertyChecks)
                PartNoteInfo.InvalidateCache(PartID);
        }

        /// <summary>
        /// Rereads the row and builds a second PartNote from it through the reader constructor,
        /// which computes its checksum the same way Fetch does. For example, a note loaded with
        /// checksum A whose subject someone else has since edited reads back with a different
        /// checksum B, and the update is refused.
        /// </summary>
        private void CheckConcurrency(int partNoteID)
        {
            PartNote partNote = null;

            using (ZennotiaConnectionManager cmgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cmgr.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartNoteGet"))
                {
                    cmd.Parameters.Add(cmgr.CreateParameter("@p_PartNoteID", partNoteID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            partNote = new PartNote(dr);
                    }
                }
            }

            // No row for the id means the note was deleted elsewhere, which gets a different
            // message (EntityNotExist) from the mismatch case below.
            if (object.Equals(partNote, null))
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, nameof(PartNote)), this);
            if (this.ReadProperty(Crc32Property) != partNote.Crc32)
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, nameof(PartNote)), this);
        }
        #endregion
    }

}
