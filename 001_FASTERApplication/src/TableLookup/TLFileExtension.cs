/*
 * Represents one editable file-extension lookup row and saves it through stored procedures via the
 * CSLA data portal. The factory methods and Save run the static permission checks, then hand off
 * to DataPortal, which calls the matching DataPortal_ method. Every read goes through Fetch, which
 * also keeps the loaded extension and description as "original" values and computes a checksum
 * over the field manager. Insert and Update reject duplicate extensions or descriptions before
 * writing. Update and Delete first compare the stored checksum with one built from a fresh read of
 * the row. Each successful write refreshes the originals and the checksum, so the next save
 * compares against what was just written.
 */
using System;
using System.Security;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Serializable so the data portal can carry the object between caller and server; the
    /// identifying value returned by GetIdValue is the extension text, not the numeric key.
    /// </summary>
    [Serializable]
    public class TLFileExtension : BusinessBase<TLFileExtension>
    {
        #region Business Methods

        /// <summary>
        /// Database key with no public setter; it is set only by Fetch or from the insert's output
        /// parameter, so a new object keeps the default 0 until it has been inserted.
        /// </summary>
        private static readonly PropertyInfo<int> FileExtensionIDProperty = RegisterProperty<int>(typeof(TLFileExtension), new PropertyInfo<int>("FileExtensionID", "File Extension ID"));
        public int FileExtensionID
        {
            get { return GetProperty(FileExtensionIDProperty); }
        }

        /// <summary>
        /// Required and limited to 4 characters by AddBusinessRules; its value also drives the
        /// duplicate checks and the foreign-key check before delete.
        /// </summary>
        private static readonly PropertyInfo<string> FileExtensionProperty = RegisterProperty<string>(typeof(TLFileExtension), new PropertyInfo<string>("FileExtension", "File Extension"));
        public string FileExtension
        {
            get { return GetProperty(FileExtensionProperty); }
            set { SetProperty(FileExtensionProperty, value); }
        }

        private static readonly PropertyInfo<string> FileDescProperty = RegisterProperty<string>(typeof(TLFileExtension), new PropertyInfo<string>("FileDesc", "File Description"));
        public string FileDesc
        {
            get { return GetProperty(FileDescProperty); }
            set { SetProperty(FileDescProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsAllowedProperty = RegisterProperty<bool>(typeof(TLFileExtension), new PropertyInfo<bool>("IsAllowed", "Is Allowed"));
        public bool IsAllowed
        {
            get { return GetProperty(IsAllowedProperty); }
            set { SetProperty(IsAllowedProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLFileExtension), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Copy of FileExtension taken on each load and after each successful insert or update;
        /// CheckUpdate compares it with the current value to decide which duplicate lookups to run.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalFileExtensionProperty = RegisterProperty<string>(typeof(TLFileExtension), new PropertyInfo<string>("OriginalFileExtension", "Original File Extension"));
        public string OriginalFileExtension
        {
            get { return GetProperty(OriginalFileExtensionProperty); }
        }

        /// <summary>
        /// Copy of FileDesc kept on the same schedule as OriginalFileExtension and used as the
        /// second pair in CheckUpdate.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalFileDescProperty = RegisterProperty<string>(typeof(TLFileExtension), new PropertyInfo<string>("OriginalFileDesc", "Original File Description"));
        public string OriginalFileDesc
        {
            get { return GetProperty(OriginalFileDescProperty); }
        }

        /// <summary>
        /// Checksum set last in Fetch, DataPortal_Insert and DataPortal_Update; CheckConcurrency
        /// compares it with the checksum of a freshly fetched copy of the row and throws when they
        /// differ.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLFileExtension), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Gets the identifying value of the object.
        /// </summary>
        /// <returns></returns>
        protected override object GetIdValue()
        {
            return FileExtension;
        }

        #endregion

        #region Validation

        /// <summary>
        /// Add object-specific business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // The object is invalid while either text is empty or too long; for example "jpeg"
            // passes the 4-character limit, while "jpeg2" breaks it, and a description of 61
            // characters breaks the 60 limit.
            BusinessRules.AddRule(new Required(FileExtensionProperty));
            BusinessRules.AddRule(new Required(FileDescProperty));
            BusinessRules.AddRule(new MaxLength(FileExtensionProperty, 4));
            BusinessRules.AddRule(new MaxLength(FileDescProperty, 60));
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Can the user add this object?
        /// </summary>
        /// <returns>A value indicating whether the user can add the object.</returns>
        public static bool CanAddObject()
        {
            // Each Can* method in this class returns true with no condition, so the
            // SecurityException guards in the factory methods and in Save do not throw as the code
            // stands.
            return true;
        }

        /// <summary>
        /// Can the user retrieve this object?
        /// </summary>
        /// <returns>A value indicating whether the user can retrieve the object.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Can the user delete this object?
        /// </summary>
        /// <returns>A value indicating whether the user can delete the object.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }


        /// <summary>
        /// Can the user edit this object?
        /// </summary>
        /// <returns>A value indicating whether the user can edit the object.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Private, so instances come only from the data portal or from the internal reader
        /// constructor.
        /// </summary>
        private TLFileExtension()
        {
        }

        /// <summary>
        /// Creates an existing file extension from the data reader
        /// </summary>
        /// <param name="rdr"></param>
        internal TLFileExtension(NullableDataReader rdr)
        {
            // MarkOld flags the instance as an existing, unchanged row, so a Save would route to
            // DataPortal_Update. CheckConcurrency uses this constructor to build a throwaway copy
            // whose checksum is computed exactly as Fetch does it.
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Create the new
        /// </summary>
        /// <returns></returns>
        public static TLFileExtension NewTLFileExtension()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLFileExtension"));

            // DataPortal_Create is marked RunLocal, so the new object is built on the calling side
            // without a database trip.
            return DataPortal.Create<TLFileExtension>();
        }

        /// <summary>
        /// Gets file extension by id.
        /// </summary>
        /// <param name="fileExtensionID"></param>
        /// <returns></returns>
        public static TLFileExtension Get(int fileExtensionID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLFileExtension"));

            // Runs DataPortal_Fetch(int); if no row matches the ID, the fetch throws a
            // DataPortalException instead of returning an empty object.
            return DataPortal.Fetch<TLFileExtension>(fileExtensionID);
        }


        /// <summary>
        /// Delete the file extension
        /// </summary>
        /// <param name="fileExtensionID"></param>
        /// <returns></returns>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int fileExtensionID)
        {
            // The Obsolete attribute is set with error=true, so any call to this method fails to
            // compile; deletion goes through saving an object marked deleted, which reaches
            // DataPortal_DeleteSelf.
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLFileExtension"));

            DataPortal.Delete<TLFileExtension>(new SingleCriteria<TLFileExtension, int>(fileExtensionID));
        }

        /// <summary>
        /// save the file extension
        /// </summary>
        /// <returns></returns>
        public TLFileExtension Save()
        {
            // The checks run in this order and the edit check applies to every save, so a new
            // object needs both CanAddObject and CanEditObject, and a deleted one needs both
            // CanDeleteObject and CanEditObject.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLFileExtension"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLFileExtension"));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLFileExtension"));

            // base.Save picks Insert, Update or DeleteSelf from IsNew and IsDeleted and returns
            // the object sent back by the data portal, which callers use in place of this
            // instance.
            return base.Save();
        }

        #endregion

        #region Data Access Portal

        /// <summary>
        /// Executed when a new object is created.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs every rule on the blank object, so a new instance starts invalid until both
            // required fields hold values within their length limits.
            CheckObjectRules();
        }

        /// <summary>
        /// Load the column from the database
        /// </summary>
        /// <param name="fileExtensionID"></param>
        private void DataPortal_Fetch(int fileExtensionID)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLFileExtensionGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_FileExtensionID", fileExtensionID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; if there is no row the ID does not exist and
                        // the fetch fails.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLFileExtensionGet, this);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Load fil;e extension from data reader
        /// </summary>
        /// <param name="dr"></param>
        private void Fetch(NullableDataReader dr)
        {
            // Load properties
            LoadProperty(FileExtensionIDProperty, dr.GetInt32("FileExtensionID"));
            LoadProperty(FileExtensionProperty, dr.GetString("FileExtension"));
            LoadProperty(FileDescProperty, dr.GetString("FileDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(IsAllowedProperty, dr.GetBoolean("IsAllowed"));
            // The originals are copied from the values just loaded, so right after a fetch
            // CheckUpdate sees no change. The checksum is computed only after every other field,
            // originals included, has been loaded.
            LoadProperty(OriginalFileExtensionProperty, ReadProperty(FileExtensionProperty));
            LoadProperty(OriginalFileDescProperty, ReadProperty(FileDescProperty));

            // load the check sum
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Called by Save(), inserts into database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Runs inside the TransactionScope before the insert command is built; if the
                // extension or the description is already present, it throws EntityExist and
                // nothing is written.
                CheckInsert(ReadProperty(FileExtensionProperty), ReadProperty(FileDescProperty));

                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLFileExtensionInsert"))
                {
                    SetParameters(cm, cmd);
                    // The new key comes back through this output parameter and is cast to int
                    // after execution, so the procedure has to set it.
                    cmd.Parameters.Add(cm.CreateOutParameter("@p_FileExtensionID", System.Data.DbType.Int32));

                    // The affected-row count is checked with the TLFileExtensionNew message before
                    // the output ID is read.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLFileExtensionNew, this);

                    LoadProperty(FileExtensionIDProperty, (int)cmd.Parameters["@p_FileExtensionID"].Value);
                    // After a successful insert the originals and checksum are refreshed from the
                    // saved values, so a following Update or Delete compares against the row as
                    // written rather than the empty state the object had before the insert.
                    LoadProperty(OriginalFileExtensionProperty, ReadProperty(FileExtensionProperty));
                    LoadProperty(OriginalFileDescProperty, ReadProperty(FileDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// set the parameters
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="cmd"></param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Shared by insert and update for the four value parameters; each caller adds its own
            // ID parameter, an output for insert and an input for update.
            cmd.Parameters.Add(ctx.CreateParameter("@p_FileExtension", ReadProperty(TLFileExtension.FileExtensionProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FileDesc", ReadProperty(TLFileExtension.FileDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsAllowed", ReadProperty(TLFileExtension.IsAllowedProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(TLFileExtension.IsObsoleteProperty)));
        }

        /// <summary>
        /// Called by Save(), updates the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("TLFileExtension DataPortal_Update");

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The concurrency check runs before the duplicate check and before the update
                // command. An object whose row was removed since loading fails with
                // EntityNotExist, and one whose row was changed fails with ConcurrencyException,
                // before any lookup by value.
                CheckConcurrency(ReadProperty(FileExtensionIDProperty));
                CheckUpdate(ReadProperty(FileExtensionProperty), ReadProperty(FileDescProperty));

                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLFileExtensionUpdate"))
                {
                    SetParameters(cm, cmd);

                    // The key selects the row to update; the four value parameters come from
                    // SetParameters.
                    cmd.Parameters.Add(cm.CreateParameter("@p_FileExtensionID", ReadProperty(FileExtensionIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLFileExtensionUpdate, this);

                    // The refresh matches insert: the new originals and checksum make the next
                    // save compare against the values just written.
                    LoadProperty(OriginalFileExtensionProperty, ReadProperty(FileExtensionProperty));
                    LoadProperty(OriginalFileDescProperty, ReadProperty(FileDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Called by Delete(), removes the object from the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("TLFileExtension DataPortal_DeleteSelf");
            // Passes the object's own key to DataPortal_Delete, which carries the same
            // TransactionScope attribute.
            DataPortal_Delete(ReadProperty(FileExtensionIDProperty));
        }

        /// <summary>
        /// Called by DeleteSelf() in the data portal
        /// </summary>
        /// <param name="fileExtensionID"></param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int fileExtensionID)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The delete is refused with EntityNotExist or ConcurrencyException if the row is
                // gone or differs from the checksum taken at load.
                CheckConcurrency(fileExtensionID);

                // Any reference to the current extension text under the "FileExtension" key blocks
                // the delete. The count uses this object's FileExtension value, not the
                // fileExtensionID argument.
                if (ForeignKeyInfoList.GetForeignKeyCount("FileExtension", ReadProperty(FileExtensionProperty)) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLFileExtensionDelete"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_FileExtensionID", fileExtensionID));

                    // The affected-row count is checked with the TLFileExtensionDelete message.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLFileExtensionDelete, this);
                }
            }
        }

        /// <summary>
        /// Check if the file extension exists or if the desc exists already
        /// </summary>
        /// <param name="fileExtension"></param>
        /// <param name="fileDesc"></param>
        private void CheckInsert(string fileExtension, string fileDesc)
        {
            bool isExists = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLFileExtensionGet"))
                {
                    // The first lookup passes only the extension; any non-null scalar counts as an
                    // existing match.
                    cmd.Parameters.Add(cm.CreateParameter("@p_FileExtension", fileExtension));
                    isExists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);

                    // Only when no extension match is found is the same command reused. The
                    // description is added and the extension parameter's value is set to null, so
                    // the second lookup is sent with the description and a null extension.
                    if (isExists.Equals(false))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_FileDesc", fileDesc));
                        cmd.Parameters["@p_FileExtension"].Value = null;
                        isExists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                }
            }
            // A match from either lookup rejects the insert with EntityExist.
            if (isExists) throw new DataPortalException(StringResources.EntityExist, this);
        }
        /// <summary>
        /// Compares the checksum for the object in the DB to the one in the Business Object
        /// </summary>
        /// <param name="fileExtensionID"></param>
        private void CheckConcurrency(int fileExtensionID)
        {
            // Reads the row by key into a temporary instance through the reader constructor, so
            // its checksum is built the same way Fetch built this object's.
            TLFileExtension tmpTLFileExtension = null;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLFileExtensionGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_FileExtensionID", fileExtensionID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            tmpTLFileExtension = new TLFileExtension(dr);
                        }
                    }
                }
            }
            // No row means the record no longer exists; a checksum that differs from the one
            // stored at load means the row changed since then.
            if (object.Equals(tmpTLFileExtension, null)) throw new DataPortalException(String.Format(StringResources.EntityNotExist, "TLFileExtension"), this);
            if (ReadProperty(Crc32Property).Equals(tmpTLFileExtension.Crc32).Equals(false)) throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "TLFileExtension"), this);
        }

        /// <summary>
        /// check if the field updated valid if first time (no change), second time (1st param changed), third time (2nd param change) , fourth time both changed
        /// </summary>
        /// <param name="fileExtension"></param>
        /// <param name="fileDesc"></param>
        private void CheckUpdate(string fileExtension, string fileDesc)
        {
            bool isExists = false;

            // The extension is the first pair and the description the second, matching
            // ParamOneOnly and ParamTwoOnly in the branches below.
            ChangeState cs = Function.GetChangeState(ReadProperty(OriginalFileExtensionProperty), fileExtension,
                                                        ReadProperty(OriginalFileDescProperty), fileDesc);

            // NoChange returns before any database call, so a save that only changes IsAllowed or
            // IsObsolete never runs a duplicate lookup.
            if (cs.Equals(ChangeState.NoChange))
            {
                return;
            }

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLFileExtensionGet"))
                {
                    // Only the field that changed is looked up; for example, changing the
                    // extension from "doc" to "docx" while keeping the description sends only
                    // "docx".
                    if (cs.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_FileExtension", fileExtension));
                        isExists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                    else if (cs.Equals(ChangeState.ParamTwoOnly))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_FileDesc", fileDesc));
                        isExists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                    else //both parameters changed
                    {
                        // Any other state is handled as both fields changed. The extension is
                        // looked up first, then the description is looked up with a null
                        // extension, as in CheckInsert.
                        cmd.Parameters.Add(cm.CreateParameter("@p_FileExtension", fileExtension));
                        isExists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                        if (isExists.Equals(false))
                        {
                            cmd.Parameters.Add(cm.CreateParameter("@p_FileDesc", fileDesc));
                            cmd.Parameters["@p_FileExtension"].Value = null;
                            isExists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                        }
                    }
                }
            }
            // A match from any branch rejects the update with EntityExist.
            if (isExists) throw new DataPortalException(StringResources.EntityExist, this);
        }
        #endregion
    }
}
