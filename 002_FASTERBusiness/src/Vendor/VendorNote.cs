/*
 * A CSLA editable business object for one note attached to a vendor, loaded, inserted, updated and
 * deleted through the Vendor.VendorNote* stored procedures. The static factories and Save pass
 * through permission checks and then go through the data portal, which calls the matching
 * DataPortal_* method. Every load or save finishes by storing a checksum of the loaded fields in
 * Crc32. Before an update or delete, CheckConcurrency re-reads the row and compares that checksum,
 * so a note changed or removed by someone else since it was loaded is refused. Inserts and deletes
 * then clear the cached note info for the note's vendor.
 */
using System;
using Csla;
using System.Data;
using FASTER.Application.Common;
using Csla.Security;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Security;

namespace FASTER.Business.Vendor
{
    [Serializable]
    public class VendorNote : BusinessBase<VendorNote>
    {
        /// <summary>
        /// Read-only to callers: it is set only from a fetched row or from the insert's output
        /// parameter, and stays zero on a new note until it is inserted.
        /// </summary>
        private static readonly PropertyInfo<int> VendorNoteIDProperty = RegisterProperty<int>(typeof(VendorNote), new PropertyInfo<int>("VendorNoteID", "Vendor Note ID"));
        public int VendorNoteID
        {
            get { return GetProperty(VendorNoteIDProperty); }
        }

        /// <summary>
        /// VendorID is sent to the database only on insert; the update procedure receives no
        /// VendorID parameter.
        /// </summary>
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(VendorNote), new PropertyInfo<int>("VendorID", "Vendor ID"));
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }

        private static readonly PropertyInfo<string> VendorNoteTextProperty = RegisterProperty<string>(typeof(VendorNote), new PropertyInfo<string>("VendorNoteText", "Vendor Note Text"));
        public string VendorNoteText
        {
            get { return GetProperty(VendorNoteTextProperty); }
            set { SetProperty(VendorNoteTextProperty, value); }
        }

        private static readonly PropertyInfo<string> VendorNoteSubjectProperty = RegisterProperty<string>(typeof(VendorNote), new PropertyInfo<string>("VendorNoteSubject", "Vendor Note Subject"));
        public string VendorNoteSubject
        {
            get { return GetProperty(VendorNoteSubjectProperty); }
            set { SetProperty(VendorNoteSubjectProperty, value); }
        }

        /// <summary>
        /// The field keeps the value as read from the database; only the getter converts it with
        /// Function.ToLocalTime, on every read.
        /// </summary>
        private static readonly PropertyInfo<DateTime> VendorNoteCreatedDateProperty = RegisterProperty<DateTime>(typeof(VendorNote), new PropertyInfo<DateTime>("VendorNoteCreatedDate", "Vendor Note Created Date"));
        public DateTime VendorNoteCreatedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(VendorNoteCreatedDateProperty));
            }
        }

        private static readonly PropertyInfo<DateTime> VendorNoteModifiedDateProperty = RegisterProperty<DateTime>(typeof(VendorNote), new PropertyInfo<DateTime>("VendorNoteModifiedDate", "Vendor Note Modified Date"));
        public DateTime VendorNoteModifiedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(VendorNoteModifiedDateProperty));
            }
        }

        private static readonly PropertyInfo<int> VendorNoteModifiedUserIDProperty = RegisterProperty<int>(typeof(VendorNote), new PropertyInfo<int>("VendorNoteModifiedUserID", "Vendor Note Modified User ID"));
        public int VendorNoteModifiedUserID
        {
            get { return GetProperty(VendorNoteModifiedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> VendorNoteUserIDProperty = RegisterProperty<int>(typeof(VendorNote), new PropertyInfo<int>("VendorNoteUserID", "Vendor Note User ID"));
        public int VendorNoteUserID
        {
            get { return GetProperty(VendorNoteUserIDProperty); }
        }

        /// <summary>
        /// Holds the checksum taken when the note was last fetched, inserted or updated;
        /// CheckConcurrency compares it with a fresh checksum of the stored row.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(VendorNote), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #region Business Rules

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Only the subject is length-checked, at 60 characters; the note text has no rule
            // here.
            BusinessRules.AddRule(new MaxLength(VendorNoteSubjectProperty, 60));
        }
        #endregion
        #region Constructors

        private VendorNote()
        { }

        /// <summary>
        /// Builds a note from a reader positioned on a row. MarkOld flags it as existing rather
        /// than new, so a Save on it would route to update instead of insert. CheckConcurrency uses
        /// this to build its fresh copy.
        /// </summary>
        internal VendorNote(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion
        #region Data Access

        /// <summary>
        /// Returns the database ID, which is zero for a note that has not been inserted yet.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(VendorNoteIDProperty);
        }

        /// <summary>
        /// All four permission checks return true, so the SecurityException branches in the
        /// factories and in Save are never taken as written.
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



        #region New

        public static VendorNote NewVendorNote()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed,
                                                                          "VendorNote"));
            return DataPortal.Create<VendorNote>();
        }

        #endregion
        #region Get

        /// <summary>
        /// The int is passed as the fetch criteria, so the data portal calls DataPortal_Fetch(int).
        /// It throws a DataPortalException if no row has that ID.
        /// </summary>
        public static VendorNote Get(int vendorNoteID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                                                                          "VendorNote"));
            return DataPortal.Fetch<VendorNote>(vendorNoteID);
        }

        #endregion
        #region Delete

        /// <summary>
        /// The true argument makes any call a compile error. A note is deleted by marking it
        /// deleted and saving it, which reaches DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int vendorNoteID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed,
                                                                          "VendorNote"));
            DataPortal.Delete<VendorNote>(new SingleCriteria<VendorNote, int>(vendorNoteID));
        }

        #endregion
        #region Save

        /// <summary>
        /// The delete and add checks apply only to deleted or new notes, but the edit check runs on
        /// every save, including inserts and deletes. Callers should keep the returned object,
        /// since the CSLA Save returns the object that came back from the data portal.
        /// </summary>
        public new VendorNote Save()
        {
            if (IsDeleted && !CanDeleteObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed,
                                                                          "VendorNote"));
            }

            if (IsNew && !CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed,
                                                                          "VendorNote"));
            }

            if (!CanEditObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed,
                                                                          "VendorNote"));
            }
            return base.Save();
        }

        #endregion
        #region Create

        [RunLocal()]
        protected override void DataPortal_Create()
        {
            // The creating user is taken from the current identity when the object is created, and
            // is sent only on insert. The cast throws if the identity is not a ZENNOTIAIdentity.
            LoadProperty(VendorNoteUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            // Runs the rules at once, so a new note reports broken rules, such as an over-long
            // subject, before any edit.
            CheckObjectRules();
        }

        #endregion
        #region Fetch

        /// <summary>
        /// Only the first row returned is used; an empty result throws with the VendorNoteGet
        /// message.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorNoteGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_VendorNoteID", criteria));
                    
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(
                                ExceptionResources.VendorNoteGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(VendorNoteIDProperty, rdr.GetInt32("VendorNoteID"));
            LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
            LoadProperty(VendorNoteTextProperty, rdr.GetString("VendorNoteText"));
            // The subject may be null in the database, so it is read with the nullable reader; the
            // text is read as a plain string.
            LoadProperty(VendorNoteSubjectProperty, rdr.GetNullableString("VendorNoteSubject"));
            LoadProperty(VendorNoteCreatedDateProperty, rdr.GetDateTime("VendorNoteCreatedDate"));
            LoadProperty(VendorNoteModifiedDateProperty, rdr.GetDateTime("VendorNoteModifiedDate"));
            LoadProperty(VendorNoteModifiedUserIDProperty, rdr.GetInt32("VendorNoteModifiedUserID"));
            LoadProperty(VendorNoteUserIDProperty, rdr.GetInt32("VendorNoteUserID"));
            // The checksum is taken last, after every field above is loaded, so it covers the row
            // exactly as read.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        #endregion
        #region Insert

        /// <summary>
        /// SetValues must run first: it stamps the modifying user and adds the shared parameters,
        /// including the modified-date output that is read back below. The ID and created-date
        /// outputs and the creating user are added only for inserts.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorNoteInsert"))
                {
                    SetValues(mgr, cmd);

                    cmd.Parameters.Add(mgr.CreateOutParameter("@p_VendorNoteID", DbType.Int32));
                    cmd.Parameters.Add(mgr.CreateOutParameter("@p_VendorNoteCreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_VendorNoteUserID", ReadProperty(VendorNoteUserIDProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_VendorID", ReadProperty(VendorIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                                                        ExceptionResources.VendorNoteNew, this);

                    // The output values are copied in before the checksum is recomputed, so the
                    // stored Crc32 reflects the inserted row for a later concurrency check.
                    LoadProperty(VendorNoteIDProperty, (int)cmd.Parameters["@p_VendorNoteID"].Value);
                    LoadProperty(VendorNoteCreatedDateProperty, (DateTime)cmd.Parameters["@p_VendorNoteCreatedDate"].Value);
                    LoadProperty(VendorNoteModifiedDateProperty, (DateTime)cmd.Parameters["@p_VendorNoteModifiedDate"].Value);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
            // The vendor's cached note info is cleared after inserts and deletes; the update path
            // does not call this.
            InvalidateCache();
        }

        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty(VendorNoteModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorNoteText", ReadProperty(VendorNoteTextProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorNoteSubject", ReadProperty(VendorNoteSubjectProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorNoteModifiedUserID", ReadProperty(VendorNoteModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_VendorNoteModifiedDate", DbType.DateTime));
        }

        #endregion
        #region Update

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Runs before the update command, inside the same transaction scope, and throws if
                // the stored row no longer matches this note's checksum.
                CheckConcurrency(ReadProperty(VendorNoteIDProperty));

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorNoteUpdate"))
                {
                    SetValues(mgr, cmd);

                    cmd.Parameters.Add(mgr.CreateParameter("@p_VendorNoteID", ReadProperty(VendorNoteIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                                                        ExceptionResources.VendorNoteUpdate, this);

                    // Only the modified date comes back from the update, and the checksum is
                    // recomputed afterwards so a second save without refetching compares against
                    // the new values.
                    LoadProperty(VendorNoteModifiedDateProperty, (DateTime)cmd.Parameters["@p_VendorNoteModifiedDate"].Value);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        #endregion
        #region DeleteSelf

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletes by the note's own current ID through the same path, including the
            // concurrency check.
            DataPortal_Delete(ReadProperty(VendorNoteIDProperty));
        }

        #endregion
        #region Delete

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // A note whose row changed since it was loaded is not deleted; the check throws
                // before the delete command runs.
                CheckConcurrency(criteria);

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorNoteDelete"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_VendorNoteID", criteria));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(
                        cmd.ExecuteNonQuery(true), true,
                        ExceptionResources.VendorNoteDelete, this);
                }
            }
            InvalidateCache();
        }

        private void InvalidateCache()
        {
            // BypassPropertyChecks lets VendorID be read without property authorization checks.
            // The cache is cleared by vendor, not by note.
            using (BypassPropertyChecks)
            BusinessInfo.Vendor.VendorNoteInfo.InvalidateCache(VendorID);
        }

        #endregion
        #region CheckConcurrency

        /// <summary>
        /// Re-reads the row into a new VendorNote, whose Fetch computes a fresh checksum. Example:
        /// this note was loaded with checksum X; another user then edits the text, so the re-read
        /// row gives checksum Y. Y differs from X, so a ConcurrencyException message is thrown. If
        /// the row is gone, current stays null and EntityNotExist is thrown instead.
        /// </summary>
        private void CheckConcurrency(int vendorNoteID)
        {
            VendorNote current = null;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorNoteGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_VendorNoteID", vendorNoteID));
                    
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        if (rdr.Read())
                            current = new VendorNote(rdr);
                }
            }

            // The static object.Equals is used, so the null test works without calling a member on
            // current.
            if (Equals(current, null))
            {
                throw new DataPortalException(
                    string.Format(StringResources.EntityNotExist, "VendorNote"), this);
            }

            if (!ReadProperty(Crc32Property).Equals(current.Crc32))
            {
                throw new DataPortalException(
                    string.Format(StringResources.ConcurrencyException, "VendorNote"), this);
            }
        }

        #endregion

        #endregion
    }
}
