using System;
using Csla;
using System.Security;
using Csla.Security;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Serialization;
using FASTER.Application.Common;
using System.Data;
using System.Data.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// AssetTemplateContact (editable child object).
    /// </summary>
    [Serializable]
    public class AssetTemplateContact : BusinessBase<AssetTemplateContact>
    {
        #region Property Infos

        private static readonly PropertyInfo<int> ContactIDProperty = RegisterProperty<int>(c => c.ContactID);
        private static readonly PropertyInfo<int> PersonIDProperty = RegisterProperty<int>(c => c.PersonID);
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        private static readonly PropertyInfo<string> FirstNameProperty = RegisterProperty<string>(c => c.FirstName);
        private static readonly PropertyInfo<string> LastNameProperty = RegisterProperty<string>(c => c.LastName);
        private static readonly PropertyInfo<string> PrimaryPhoneProperty = RegisterProperty<string>(c => c.PrimaryPhone);
        private static readonly PropertyInfo<string> AlternatePhoneProperty = RegisterProperty<string>(c => c.AlternatePhone);
        private static readonly PropertyInfo<string> FaxProperty = RegisterProperty<string>(c => c.Fax);
        private static readonly PropertyInfo<string> EmailProperty = RegisterProperty<string>(c => c.Email);
        private static readonly PropertyInfo<bool> CanEmailPMProperty = RegisterProperty<bool>(c => c.CanEmailPM);
        private static readonly PropertyInfo<DateTime?> ContactStartDateProperty = RegisterProperty<DateTime?>(c => c.ContactStartDate);
        private static readonly PropertyInfo<DateTime?> ContactEndDateProperty = RegisterProperty<DateTime?>(c => c.ContactEndDate);
        private static readonly PropertyInfo<AssetTemplateContactRoleList> ContactRoleListProperty = RegisterProperty<AssetTemplateContactRoleList>(c => c.ContactRoleList);
        /// <summary>
        /// OriginalPersonID and OriginalAssetID hold the key pair as last loaded, so CheckUpdate
        /// can tell whether an edit moved the contact onto a pair that may already exist.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalPersonIDProperty = RegisterProperty<int>(c => c.OriginalPersonID);
        private static readonly PropertyInfo<int> OriginalAssetIDProperty = RegisterProperty<int>(c => c.OriginalAssetID);
        /// <summary>
        /// NotUndoable keeps the checksum out of undo snapshots, so CancelEdit never rolls it back
        /// to a value that no longer matches what the database holds after a save.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        private static readonly PropertyInfo<string> FullNameProperty = RegisterProperty<string>(c => c.FullName);
        private static readonly PropertyInfo<string> MiddleInitialProperty = RegisterProperty<string>(c => c.MiddleInitial);
        private static readonly PropertyInfo<bool> CanEmailServiceProperty = RegisterProperty<bool>(c => c.CanEmailService);
        private static readonly PropertyInfo<bool> CanEmailAlertsProperty = RegisterProperty<bool>(c => c.CanEmailAlerts);
        private static readonly PropertyInfo<bool> CanEmailAppointmentProperty = RegisterProperty<bool>(c => c.CanEmailAppointment);
        private static readonly PropertyInfo<bool> CanTextPMProperty = RegisterProperty<bool>(c => c.CanTextPM);
        private static readonly PropertyInfo<bool> CanTextServiceProperty = RegisterProperty<bool>(c => c.CanTextService);
        private static readonly PropertyInfo<bool> CanTextAlertsProperty = RegisterProperty<bool>(c => c.CanTextAlerts);
        private static readonly PropertyInfo<bool> CanTextAppointmentProperty = RegisterProperty<bool>(c => c.CanTextAppointment);

        #endregion

        /// <summary>
        /// Gets the Contact ID.
        /// </summary>
        /// <value>The Contact ID.</value>
        public Int32 ContactID
        {
            get
            {
                return GetProperty(ContactIDProperty);
            }
        }

        /// <summary>
        /// Gets or sets the person ID.
        /// </summary>
        /// <value>The person ID.</value>
        public Int32 PersonID
        {
            get
            {
                return GetProperty(PersonIDProperty);
            }
            set
            {
                SetProperty(PersonIDProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the asset ID.
        /// </summary>
        /// <value>The asset ID.</value>
        public int AssetID
        {
            get
            {
                return GetProperty(AssetIDProperty);
            }
            set
            {
                SetProperty(AssetIDProperty, value);
            }
        }

        /// <summary>
        /// Gets the first name.
        /// </summary>
        /// <value>The first name.</value>
        public string FirstName
        {
            get
            {
                return GetProperty(FirstNameProperty);
            }
        }

        /// <summary>
        /// Gets the last name.
        /// </summary>
        /// <value>The last name.</value>
        public string LastName
        {
            get
            {
                return GetProperty(LastNameProperty);
            }
        }

        /// <summary>
        /// Gets the primary phone.
        /// </summary>
        /// <value>The primary phone.</value>
        public string PrimaryPhone
        {
            get
            {
                return GetProperty(PrimaryPhoneProperty);
            }
        }

        /// <summary>
        /// Gets the alternate phone.
        /// </summary>
        /// <value>The alternate phone.</value>
        public string AlternatePhone
        {
            get
            {
                return GetProperty(AlternatePhoneProperty);
            }
        }

        /// <summary>
        /// Gets the Fax.
        /// </summary>
        /// <value>The Fax.</value>
        public string Fax
        {
            get
            {
                return GetProperty(FaxProperty);
            }
        }

        /// <summary>
        /// Gets the email.
        /// </summary>
        /// <value>The email.</value>
        public string Email
        {
            get
            {
                return GetProperty(EmailProperty);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can email PM.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can email PM; otherwise, <c>false</c>.
        /// </value>
        public bool CanEmailPM
        {
            get
            {
                return GetProperty(CanEmailPMProperty);
            }
            set
            {
                SetProperty(CanEmailPMProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the contact start date.
        /// </summary>
        /// <value>The contact start date.</value>
        [System.ComponentModel.DataObjectFieldAttribute(true)]
        public DateTime? ContactStartDate
        {
            get
            {
                // Dates are stored in UTC and shown in local time; the getter and setter must stay
                // paired, or each read and write cycle would shift the stored value by the UTC
                // offset.
                return Function.ToLocalTime(GetProperty(ContactStartDateProperty));
            }
            set
            {
                // Converting here means ReadProperty in SetValues sends the UTC value straight to
                // the stored procedure without converting again.
                SetProperty(ContactStartDateProperty, Function.ToUtc(value));
            }
        }

        /// <summary>
        /// Gets or sets the contact end date.
        /// </summary>
        /// <value>The contact end date.</value>
        [System.ComponentModel.DataObjectFieldAttribute(true)]
        public DateTime? ContactEndDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(ContactEndDateProperty));
            }
            set
            {
                // Same UTC rule as the start date; both dates must go through the same conversion
                // for comparisons between them to hold.
                SetProperty(ContactEndDateProperty, Function.ToUtc(value));
            }
        }

        /// <summary>
        /// Gets the contact role list.
        /// </summary>
        /// <value>The contact role list.</value>
        public AssetTemplateContactRoleList ContactRoleList
        {
            get
            {
                return GetProperty(ContactRoleListProperty);
            }
        }

        /// <summary>
        /// Gets the original person ID.
        /// </summary>
        /// <value>The original person ID.</value>
        public Int32 OriginalPersonID
        {
            get
            {
                return GetProperty(OriginalPersonIDProperty);
            }
        }

        /// <summary>
        /// Gets the original asset ID.
        /// </summary>
        /// <value>The original asset ID.</value>
        public Int32 OriginalAssetID
        {
            get
            {
                return GetProperty(OriginalAssetIDProperty);
            }
        }

        /// <summary>
        /// Gets the CRC32.
        /// </summary>
        /// <value>The CRC32.</value>
        public uint Crc32
        {
            get
            {
                return GetProperty(Crc32Property);
            }
        }

        /// <summary>
        /// Gets the name of the full.
        /// </summary>
        /// <value>The name of the full.</value>
        public string FullName
        {
            get { return GetProperty(FullNameProperty); }
        }

        /// <summary>
        /// Gets the middle initial.
        /// </summary>
        /// <value>The middle initial.</value>
        public string MiddleInitial
        {
            get { return GetProperty(MiddleInitialProperty); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can email service.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can email service; otherwise, <c>false</c>.
        /// </value>
        public bool CanEmailService
        {
            get
            {
                return GetProperty(CanEmailServiceProperty);
            }
            set
            {
                SetProperty(CanEmailServiceProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can email alerts.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can email alerts; otherwise, <c>false</c>.
        /// </value>
        public bool CanEmailAlerts
        {
            get
            {
                return GetProperty(CanEmailAlertsProperty);
            }
            set
            {
                SetProperty(CanEmailAlertsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can email appointment.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can email appointment; otherwise, <c>false</c>.
        /// </value>
        public bool CanEmailAppointment
        {
            get
            {
                return GetProperty(CanEmailAppointmentProperty);
            }
            set
            {
                SetProperty(CanEmailAppointmentProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can text PM.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can text PM; otherwise, <c>false</c>.
        /// </value>
        public bool CanTextPM
        {
            get
            {
                return GetProperty(CanTextPMProperty);
            }
            set
            {
                SetProperty(CanTextPMProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can text service.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can text service; otherwise, <c>false</c>.
        /// </value>
        public bool CanTextService
        {
            get
            {
                return GetProperty(CanTextServiceProperty);
            }
            set
            {
                SetProperty(CanTextServiceProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can text alerts.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can text alerts; otherwise, <c>false</c>.
        /// </value>
        public bool CanTextAlerts
        {
            get
            {
                return GetProperty(CanTextAlertsProperty);
            }
            set
            {
                SetProperty(CanTextAlertsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can text appointment.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can text appointment; otherwise, <c>false</c>.
        /// </value>
        public bool CanTextAppointment
        {
            get
            {
                return GetProperty(CanTextAppointmentProperty);
            }
            set
            {
                SetProperty(CanTextAppointmentProperty, value);
            }
        }
        #region Business Rules

        /// <summary>
        /// Add business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // PersonID and AssetID start at zero on a new object, so these rules keep it invalid
            // until both refer to real rows, which blocks saving an unassigned contact.
            BusinessRules.AddRule(new MinValue<int>(PersonIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(AssetIDProperty, 1));
        }

        #endregion

        #region Factory Methods
        /// <summary>
        /// Prevents a default instance of the <see cref="AssetTemplateContact"/> class from being created.
        /// </summary>
        private AssetTemplateContact()
        {

            // Prevent direct creation
        }

        /// <summary>
        /// Factory method. Loads a <see cref="AssetTemplateContact"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        internal AssetTemplateContact(NullableDataReader rdr)
        {
            // Rows read from the database are existing records, so the object is marked old before
            // loading; a later save then runs update or delete, not insert.
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Factory method. Loads a <see cref="AssetTemplateContact"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        /// <param name="isChild">true if this is a nested child object</param>
        internal AssetTemplateContact(NullableDataReader rdr, bool isChild)
        {
            // Same as the one-argument constructor, and the list passes true so the object is
            // saved through its parent's child update rather than on its own.
            MarkOld();
            Fetch(rdr);
            if (isChild)
                MarkAsChild();
        }
        #endregion

        #region Data Access

        #region Object Authorization

        /// <summary>
        /// The contact ID is the identity, so a new object has ID zero until the insert sets it
        /// from the output parameter.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(ContactIDProperty);
        }

        /// <summary>
        /// Determines whether this instance can add object.
        /// </summary>
        /// <returns>true if this instance can add object; otherwise, false.</returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns>true if this instance can get object; otherwise, false.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can delete object.
        /// </summary>
        /// <returns>true if this instance can delete object; otherwise, false.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can edit object.
        /// </summary>
        /// <returns>true if this instance can edit object; otherwise, false.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Creates a new <see cref="AssetTemplateContact"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="AssetTemplateContact"/> object.</returns>
        public static AssetTemplateContact NewAssetTemplateContact()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateContact"));

            return Csla.DataPortal.Create<AssetTemplateContact>();
        }

        /// <summary>
        /// Loads a <see cref="AssetTemplateContact"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="contactID">The Contact ID.</param>
        /// <returns>A reference to the fetched <see cref="AssetTemplateContact"/> object.</returns>
        public static AssetTemplateContact Get(int contactID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateContact"));

            return DataPortal.Fetch<AssetTemplateContact>(contactID);
        }

        /// <summary>
        /// Deletes the <see cref="AssetTemplateContact"/> object from database.
        /// </summary>
        /// <param name="contactID">The delete criteria.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int contactID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateContact"));

            DataPortal.Delete<AssetTemplateContact>(new SingleCriteria<AssetTemplateContact, int>(contactID));
        }

        /// <summary>
        /// Saves the <see cref="AssetTemplateContact"/> object to database.
        /// </summary>
        /// <returns>A reference to the updated <see cref="AssetTemplateContact"/> object.</returns>
        public new AssetTemplateContact Save()
        {
            // Checks run in the order delete, add, then edit; edit permission is required even for
            // new or deleted objects.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateContact"));

            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateContact"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetTemplateContact"));

            return base.Save();
        }

        /// <summary>
        /// Called when a new <see cref="AssetTemplateContact"/> object is being created.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {

            // A new contact gets an empty role list so the insert can save roles under the new
            // contact ID without a null check.
            LoadProperty(ContactRoleListProperty, AssetTemplateContactRoleList.NewAssetContactRoleList());

            // Runs the MinValue rules at once, so a fresh object reports itself invalid before any
            // field is set.
            CheckObjectRules();
        }

        /// <summary>
        /// Called when a <see cref="AssetTemplateContact"/> object is being loaded from the database, based on given parameters.
        /// </summary>
        /// <param name="criteria">The criteria that match  with the primary key in the database.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContactID", criteria));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Exactly one row is expected for a contact ID; no row means the contact
                        // was removed, and an exception is raised rather than returning an empty
                        // object.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new Csla.DataPortalException(ExceptionResources.AssetContactGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="AssetTemplateContact"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader rdr)
        {

            LoadProperty(ContactIDProperty, rdr.GetInt32("ContactID"));
            LoadProperty(PersonIDProperty, rdr.GetInt32("PersonID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(FirstNameProperty, rdr.GetString("FirstName"));
            LoadProperty(LastNameProperty, rdr.GetString("LastName"));
            LoadProperty(PrimaryPhoneProperty, rdr.GetNullableString("PrimaryPhone"));
            LoadProperty(AlternatePhoneProperty, rdr.GetNullableString("AlternatePhone"));
            LoadProperty(FaxProperty, rdr.GetNullableString("Fax"));
            LoadProperty(EmailProperty, rdr.GetNullableString("Email"));
            LoadProperty(CanEmailPMProperty, rdr.GetBoolean("CanEmailPM"));
            LoadProperty(CanEmailServiceProperty, rdr.GetBoolean("CanEmailService"));
            LoadProperty(CanEmailAlertsProperty, rdr.GetBoolean("CanEmailAlerts"));
            LoadProperty(CanEmailAppointmentProperty, rdr.GetBoolean("CanEmailAppointment"));
            LoadProperty(ContactStartDateProperty, rdr.GetNullableDateTime("ContactStartDate"));
            LoadProperty(ContactEndDateProperty, rdr.GetNullableDateTime("ContactEndDate"));
            // The original key pair is taken from the values just read, after PersonID and AssetID
            // are loaded; moving these lines above them would copy zeros.
            LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
            LoadProperty(OriginalPersonIDProperty, ReadProperty(PersonIDProperty));
            LoadProperty(MiddleInitialProperty, rdr.GetNullableString("MiddleInitial"));
            // With no middle initial the full name is "first last", so a missing initial never
            // leaves a double space; for example "Ann B Lee" versus "Ann Lee".
            if (string.IsNullOrEmpty(ReadProperty(MiddleInitialProperty)))
            {
                LoadProperty(FullNameProperty, string.Format("{0} {1}", ReadProperty(FirstNameProperty), ReadProperty(LastNameProperty)));
            }
            else
            {
                LoadProperty(FullNameProperty, string.Format("{0} {1} {2}", ReadProperty(FirstNameProperty), ReadProperty(MiddleInitialProperty), ReadProperty(LastNameProperty)));
            }
            LoadProperty(CanTextPMProperty, rdr.GetBoolean("CanTextPM"));
            LoadProperty(CanTextServiceProperty, rdr.GetBoolean("CanTextService"));
            LoadProperty(CanTextAlertsProperty, rdr.GetBoolean("CanTextAlerts"));
            LoadProperty(CanTextAppointmentProperty, rdr.GetBoolean("CanTextAppointment"));

            // Roles are loaded with a separate query per contact, so fetching a list of n contacts
            // runs n extra role queries.
            LoadProperty(ContactRoleListProperty, AssetTemplateContactRoleList.GetAssetContactRoleList(rdr.GetInt32("ContactID")));

            // The checksum must be taken last, after every field including roles is loaded, so it
            // matches the one CheckConcurrency computes from a fresh load of the same row.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Called when a new <see cref="AssetTemplateContact"/> object is being saved.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The duplicate check runs before the insert, inside the same transaction scope,
                // so an existing asset and person pair stops the insert with EntityExist.
                CheckInsert(ReadProperty(AssetIDProperty), ReadProperty(PersonIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactInsert"))
                {

                    SetValues(ctx, cmd);

                    // The database assigns the contact ID and returns it through this output
                    // parameter.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ContactID", DbType.Int32));

                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));

                    // Exactly one affected row is required; anything else raises the
                    // AssetContactNew error and the transaction scope rolls the insert back.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetContactNew, this);

                    // The new ID must be loaded before the role list is saved, since the roles are
                    // keyed on it.
                    LoadProperty(ContactIDProperty, (Int32)cmd.Parameters["@p_ContactID"].Value);

                    ReadProperty(ContactRoleListProperty).Update(ReadProperty(ContactIDProperty));

                    LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
                    LoadProperty(OriginalPersonIDProperty, ReadProperty(PersonIDProperty));
                    // The checksum is recomputed after saving so the next update compares against
                    // the state just written, not the state first loaded.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Sets the no prams values.
        /// </summary>
        /// <param name="ctx">The CTX.</param>
        /// <param name="cmd">The cmd.</param>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {

            // Only the fields the contact's own stored procedures accept are sent; names, phones
            // and e-mail are read-only here and are never written.
            cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", ReadProperty(PersonIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CanEmailPM", ReadProperty(CanEmailPMProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContactStartDate", ReadProperty(ContactStartDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContactEndDate", ReadProperty(ContactEndDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CanEmailService", ReadProperty(CanEmailServiceProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CanEmailAlerts", ReadProperty(CanEmailAlertsProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CanEmailAppointment", ReadProperty(CanEmailAppointmentProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CanTextPM", ReadProperty(CanTextPMProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CanTextService", ReadProperty(CanTextServiceProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CanTextAlerts", ReadProperty(CanTextAlertsProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CanTextAppointment", ReadProperty(CanTextAppointmentProperty)));
        }

        /// <summary>
        /// Called when a <see cref="AssetTemplateContact"/> object is being saved.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check comes first, so a stale object fails before the duplicate
                // check or any write runs.
                CheckConcurrency(ReadProperty(ContactIDProperty));
                // The duplicate check only runs when the asset or person key changed, so saving
                // other fields never clashes with this record's own row.
                CheckUpdate(ReadProperty(AssetIDProperty), ReadProperty(PersonIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactUpdate"))
                {

                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContactID", ReadProperty(ContactIDProperty)));

                    // Zero affected rows means the row is gone or unchanged at the database, and
                    // the update is treated as failed.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetContactUpdate, this);

                    // Roles are saved after the contact row inside the same transaction, so a role
                    // failure rolls back the contact update too.
                    ReadProperty(ContactRoleListProperty).Update(ReadProperty(ContactIDProperty));

                    LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
                    LoadProperty(OriginalPersonIDProperty, ReadProperty(PersonIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Called when a <see cref="AssetTemplateContact"/> object is being deleted.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Both delete paths go through DataPortal_Delete, so the concurrency check also
            // applies to deletes.
            DataPortal_Delete(ReadProperty(ContactIDProperty));
        }

        /// <summary>
        /// Called when deleting itself in a parent <see cref="AssetTemplateContactList"/>.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(ContactIDProperty));
        }

        /// <summary>
        /// Called when a <see cref="AssetTemplateContact"/> object is being deleted.
        /// </summary>
        /// <param name="criteria">The parameters to use to delete the object from database.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // A delete is refused if the row changed since it was loaded, or if it no longer
                // exists.
                CheckConcurrency(criteria);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContactID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetContactDelete, this);
                }
            }
        }

        /// <summary>
        /// Checks the insert.
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        /// <param name="personID">The person ID.</param>
        private void CheckInsert(int assetID, int personID)
        {

            bool isExist = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactIsExists"))
                {

                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", personID));
                    // Any non-null scalar counts as a match, so the procedure only has to return
                    // some value for an existing pair and null otherwise.
                    isExist = (cmd.ExecuteScalar() != null);
                }
            }
            if (isExist)
                throw new Csla.DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Checks the update.
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        /// <param name="personID">The person ID.</param>
        private void CheckUpdate(int assetID, int personID)
        {
            // This is to check if there are changed to the Key that will make production of duplicates
            if (Function.GetChangeState(ReadProperty(OriginalAssetIDProperty), assetID,
                ReadProperty(OriginalPersonIDProperty), personID).Equals(ChangeState.NoChange))
                return;
            // A changed key is checked exactly like a new insert, so moving to a pair held by
            // another contact raises EntityExist.
            CheckInsert(assetID, personID);
        }

        /// <summary>
        /// Checks the concurrency.
        /// </summary>
        /// <param name="contactID">The contact ID.</param>
        private void CheckConcurrency(int contactID)
        {

            AssetTemplateContact savedAssetTemplateContact = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContactID", contactID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            // The saved copy is built with the reader constructor, so its checksum
                            // is computed by the same Fetch as this object's and the two can be
                            // compared.
                            savedAssetTemplateContact = new AssetTemplateContact(rdr);
                        }
                    }
                }
            }

            // A missing row means another user deleted the contact, reported as EntityNotExist
            // rather than as a concurrency conflict.
            if (object.Equals(savedAssetTemplateContact, null))
                throw new Csla.DataPortalException(string.Format(StringResources.EntityNotExist, "AssetTemplateContact"), this);

            // Any difference in the checksum, including in the roles, counts as a concurrent edit
            // and stops the save.
            if (!ReadProperty(Crc32Property).Equals(savedAssetTemplateContact.Crc32))
                throw new Csla.DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetTemplateContact"), this);
        }

        #endregion
    }
}
