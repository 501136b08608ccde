/*
 * Editable object for one row of a person's notification choice in one category, holding the email
 * and text flags. It is loaded either by the internal reader constructor used by the list or
 * through Get. After every load, insert and update it stores a checksum of its field values in
 * Crc32. Before an update it fetches the row again by person and category and compares checksums.
 * Before a delete it only checks that a row exists. Get and Save throw a SecurityException unless
 * the SetupManagePersons permission check passes.
 */
using System;
using System.Data;
using System.Security;

using Csla;
using Csla.Data;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class PersonNotificationSettings : BusinessBase<PersonNotificationSettings>
    {
        #region Business Methods

        private static readonly PropertyInfo<int> PersonNotificationSettingsIDProperty = RegisterProperty<int>(c => c.PersonNotificationSettingsID);

        private static readonly PropertyInfo<int> PersonIDProperty =
                                            RegisterProperty<int>(c => c.PersonID);
        private static readonly PropertyInfo<int> NotificationCategoryIDProperty =
                                            RegisterProperty<int>(c => c.NotificationCategoryID);

        private static readonly PropertyInfo<bool> SendEmailNotificationProperty =
                                            RegisterProperty<bool>(c => c.SendEmailNotification);

        private static readonly PropertyInfo<bool> SendTextNotificationProperty =
                                            RegisterProperty<bool>(c => c.SendTextNotification);

        /// <summary>
        /// Read-only to callers. It is loaded only in Fetch, DataPortal_Insert and
        /// DataPortal_Update, and CheckConcurrency compares it against a fresh fetch.
        /// </summary>
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);

        public int PersonNotificationSettingsID
        {
            get { return GetProperty(PersonNotificationSettingsIDProperty); }
            set { SetProperty(PersonNotificationSettingsIDProperty, value); }
        }
        public int PersonID
        {
            get { return GetProperty(PersonIDProperty); }
            set { SetProperty(PersonIDProperty, value); }
        }

        public int NotificationCategoryID
        {
            get { return GetProperty(NotificationCategoryIDProperty); }
            set { SetProperty(NotificationCategoryIDProperty, value); }
        }

        public bool SendEmailNotification
        {
            get { return GetProperty(SendEmailNotificationProperty); }
            set { SetProperty(SendEmailNotificationProperty, value); }
        }

        public bool SendTextNotification
        {
            get { return GetProperty(SendTextNotificationProperty); }
            set { SetProperty(SendTextNotificationProperty, value); }
        }

        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Inserted into the concurrency and not-exist messages built in this class.
        /// </summary>
        private const string _exceptionText = "Person notification setting";
        #endregion

        #region Constructor

        private PersonNotificationSettings()
        { /* Require use of factory methods */ }

        #endregion

        #region Factory

        public static PersonNotificationSettings NewPersonNotificationSettings()
        {
            return DataPortal.Create<PersonNotificationSettings>();
        }

        /// <summary>
        /// Public wrapper over the base MarkAsChild. The list's fetch calls it on each row it
        /// reads, so the row is saved as a child of that list.
        /// </summary>
        public void MarkAsChild()
        {
            base.MarkAsChild();
        }
        #endregion

        #region Constructor

        /// <summary>
        /// MarkOld runs before the values are loaded, so the object counts as an existing row.
        /// Saving it then goes to update rather than insert.
        /// </summary>
        internal PersonNotificationSettings(SafeDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Permissions

        public static bool CheckPermission()
        {
            return SetupPermission.Check(SetupPerm.SetupManagePersons);
        }
        #endregion
        #region Factory
        [RunLocal]
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();
        }
        /// <summary>
        /// Checks the permission before contacting the data portal, so a denied caller never
        /// reaches the database.
        /// </summary>
        public static PersonNotificationSettings Get(NotificationCriteria criteria)
        {
            if (!CheckPermission())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PersonNotificationSettings"));
            }
            return DataPortal.Fetch<PersonNotificationSettings>(criteria);
        }
        #endregion


        #region Data Access

        /// <summary>
        /// Each row read overwrites the values of the one before, so several matching rows leave
        /// the last one loaded. With no rows, Fetch never runs: the IDs stay 0, both flags stay
        /// false and Crc32 stays 0.
        /// </summary>
        private void DataPortal_Fetch(NotificationCriteria criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.PersonNotificationSettingsGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", criteria.PersonID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_NotificationCategoryID", criteria.NotificationCategoryID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PersonNotificationSettingsID", criteria.PersonNotificationSettingsID));

                    using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The checksum is taken last, after the five column values are in the field manager.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(PersonNotificationSettingsIDProperty, rdr.GetInt32("PersonNotificationSettingsID"));
            LoadProperty(PersonIDProperty, rdr.GetInt32("PersonID"));
            LoadProperty(NotificationCategoryIDProperty, rdr.GetInt32("NotificationCategoryID"));
            LoadProperty(SendEmailNotificationProperty, rdr.GetBoolean("SendEmailNotification"));
            LoadProperty(SendTextNotificationProperty, rdr.GetBoolean("SendTextNotification"));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
        #endregion


        #region Save Overrides

        /// <summary>
        /// Both branches call the same permission check. They differ only in the message: add for a
        /// new object, update for an existing one. The saved object returned by base.Save is what
        /// callers should keep.
        /// </summary>
        public new PersonNotificationSettings Save()
        {
            if (IsNew)
            {
                if (!CheckPermission())
                {
                    throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PersonNotificationSettings"));
                }
            }
            else if (!CheckPermission())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "PersonNotificationSettings"));
            }
            return base.Save();
        }
        #endregion

        #region Insert

        /// <summary>
        /// Child saves go through here to the same insert code a root save runs.
        /// </summary>
        private void Child_Insert()
        {
            DataPortal_Insert();
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            try
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.PersonNotificationSettingsInsert"))
                    {
                        // Output parameter for the new row's ID, read back after the procedure
                        // runs.
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_PersonNotificationSettingsID", DbType.Int32));
                        SetParameters(ctx, cmd);
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PersonNotificationSettingsNew, this);
                        // The new ID is loaded before the checksum is taken. The stored checksum
                        // is then computed over the same values a later fetch of this row loads.
                        LoadProperty(PersonNotificationSettingsIDProperty, (int)cmd.Parameters["@p_PersonNotificationSettingsID"].Value);
                        LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    }
                }
            }
            catch (Exception ex)
            {
                // Duplicate-key errors are rethrown as a concurrency error; other exceptions are
                // rethrown as they are.
                if (ex.Message.Contains("Cannot insert duplicate key row in object"))
                {
                    // The match is on the database error text, so any other wording of a
                    // duplicate-key error is rethrown unchanged.
                    throw new DataPortalException(string.Format(StringResources.ConcurrencyException, _exceptionText), this);
                }
                throw;
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// Child saves go through here to the same update code a root save runs.
        /// </summary>
        private void Child_Update()
        {
            DataPortal_Update();
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Only person and category are set, so the concurrency fetch finds the row by that
                // pair and not by settings ID.
                var criteria = new NotificationCriteria();

                criteria.PersonID = ReadProperty(PersonIDProperty);
                criteria.NotificationCategoryID = ReadProperty(NotificationCategoryIDProperty);
            
              
                // Runs before the update command, so a stale object writes nothing. For example,
                // if another save changed SendTextNotification after this object was loaded, the
                // fetched checksum differs and a DataPortalException is thrown.
                CheckConcurrency(criteria);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.PersonNotificationSettingsUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PersonNotificationSettingsID", ReadProperty(PersonNotificationSettingsIDProperty)));
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PersonNotificationSettingsUpdate, this);
                    // Refreshing the checksum lets a second save of this same object pass the
                    // concurrency check.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        #endregion

        #region Delete

        /// <summary>
        /// Internal entry point that runs the same delete code as DataPortal_DeleteSelf.
        /// </summary>
        internal void DeleteSelf()
        {
            DataPortal_DeleteSelf();
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete();
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Only PersonID is set, so the existence check uses the person alone.
                var criteria = new NotificationCriteria();

                criteria.PersonID = ReadProperty(PersonIDProperty);
                CheckExistence(criteria);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.PersonNotificationSettingsDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", criteria.PersonID));
                    // The delete is keyed on this row's settings ID; a settings ID of zero (a new
                    // object carrying only the person, as the person's delete builds it) deletes
                    // every setting of the person.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PersonNotificationSettingsID", ReadProperty(PersonNotificationSettingsIDProperty)));
                    // The rows-affected count is not checked here, so a delete that matches no row
                    // does not throw at this step.
                    cmd.ExecuteNonQuery(true);
                }
            }
        }

        #endregion

        #region Check Concurrency and Existence

        /// <summary>
        /// Fetches the row through the data portal with the caller's criteria. It throws if the
        /// result is null, or if its checksum differs from the one this object holds.
        /// </summary>
        public void CheckConcurrency(NotificationCriteria criteria)
        {
            PersonNotificationSettings person = DataPortal.Fetch<PersonNotificationSettings>(criteria);

            if (object.Equals(person, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, _exceptionText), this);
            }


            if (!ReadProperty(Crc32Property).Equals(person.Crc32))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, _exceptionText), this);
            }
        }

        /// <summary>
        /// Same fetch and null check as CheckConcurrency, without comparing checksums.
        /// </summary>
        private void CheckExistence(NotificationCriteria criteria)
        {
            PersonNotificationSettings person = DataPortal.Fetch<PersonNotificationSettings>(criteria);

            if (object.Equals(person, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, _exceptionText), this);
            }
        }

        #endregion

        #region CommandWrapper SetParameters
        /// <summary>
        /// Shared by insert and update. Callers add the settings ID parameter themselves: an output
        /// for insert, an input for update.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", ReadProperty(PersonIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_NotificationCategoryID", ReadProperty(NotificationCategoryIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SendEmailNotification", ReadProperty(SendEmailNotificationProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SendTextNotification", ReadProperty(SendTextNotificationProperty)));
        }

        #endregion
    }
}
