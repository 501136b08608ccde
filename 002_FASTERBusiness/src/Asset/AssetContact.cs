/*
 * Represents one contact person linked to an asset as a CSLA business object, read and written
 * through stored procedures in a multi-tenant database. Callers get instances from the
 * permission-checked factory methods, or as a child through the internal reader constructor, which
 * loads either a full contact row with its role list result set or only asset detail columns.
 * Updates and deletes first reread the row and compare checksums to detect concurrent changes.
 * Inserts, and updates that change the asset, person or start date, then run a duplicate query.
 * After a successful write the role list is saved under the contact ID, the original-value
 * snapshots and checksum are refreshed, and the cached person lists are invalidated.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Runtime.Serialization;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using System.Security;
using FASTER.Application.Security;

namespace FASTER.Business.Asset
{
    [Serializable()]
    public class AssetContact : DeadlockRetryBusinessBase<AssetContact>
    {
        /// <summary>
        /// Written by both constructors and after deserialization. Touching a static field makes
        /// the runtime run this class's static initializers, so every RegisterProperty call below
        /// has run before an instance reads a property.
        /// </summary>
        private static int _forceInit;

        #region Business Methods

        /// <summary>
        /// Read-only to callers. It is set only by LoadProperty, from the reader in Fetch or from
        /// the insert command's output parameter, and it is the identity returned by GetIdValue.
        /// </summary>
        public static readonly PropertyInfo<int> ContactIDProperty = RegisterProperty<int>(c => c.ContactID);
        public int ContactID
        {
            get { return GetProperty(ContactIDProperty); }
        }

        public static readonly PropertyInfo<int> PersonIDProperty = RegisterProperty<int>(c => c.PersonID);
        public int PersonID
        {
            get { return GetProperty(PersonIDProperty); }
            set { SetProperty(PersonIDProperty, value); }
        }

        /// <summary>
        /// Part of the duplicate and change checks. Only the insert command receives it as a
        /// parameter, because SetValues does not add it.
        /// </summary>
        public static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// Loaded only from the reader and combined with LastName, and with MiddleInitial when
        /// present, into FullName.
        /// </summary>
        public static readonly PropertyInfo<string> FirstNameProperty = RegisterProperty<string>(c => c.FirstName);
        public string FirstName
        {
            get { return GetProperty(FirstNameProperty); }
        }

        public static readonly PropertyInfo<string> LastNameProperty = RegisterProperty<string>(c => c.LastName);
        public string LastName
        {
            get { return GetProperty(LastNameProperty); }
        }

        /// <summary>
        /// Like the other phone, fax and email values, this is read with GetNullableString and
        /// exposed read-only; SetValues never writes it back.
        /// </summary>
        public static readonly PropertyInfo<string> PrimaryPhoneProperty = RegisterProperty<string>(c => c.PrimaryPhone);
        public string PrimaryPhone
        {
            get { return GetProperty(PrimaryPhoneProperty); }
        }

        public static readonly PropertyInfo<string> AlternatePhoneProperty = RegisterProperty<string>(c => c.AlternatePhone);
        public string AlternatePhone
        {
            get { return GetProperty(AlternatePhoneProperty); }
        }

        public static readonly PropertyInfo<string> FaxProperty = RegisterProperty<string>(c => c.Fax);
        public string Fax
        {
            get { return GetProperty(FaxProperty); }
        }
        public static readonly PropertyInfo<string> EmailProperty = RegisterProperty<string>(c => c.Email);
        public string Email
        {
            get { return GetProperty(EmailProperty); }
        }
        /// <summary>
        /// One of eight email and text preference flags. Each is loaded with GetBoolean in Fetch
        /// and written as a parameter of the same name by SetValues.
        /// </summary>
        public static readonly PropertyInfo<bool> CanEmailPMProperty = RegisterProperty<bool>(c => c.CanEmailPM);
        public bool CanEmailPM
        {
            get { return GetProperty(CanEmailPMProperty); }
            set { SetProperty(CanEmailPMProperty, value); }
        }
        /// <summary>
        /// The getter returns Function.ToLocalTime of the stored value and the setter stores
        /// Function.ToUtc of the input. The field therefore holds the converted value, and that
        /// value, not the one callers see, goes to the command parameters and the duplicate check.
        /// </summary>
        public static readonly PropertyInfo<DateTime?> ContactStartDateProperty = RegisterProperty<DateTime?>(c => c.ContactStartDate);
        public DateTime? ContactStartDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(ContactStartDateProperty));
            }
            set
            {
                SetProperty(ContactStartDateProperty, Function.ToUtc(value));
            }
        }

        /// <summary>
        /// Converted the same way as ContactStartDate, but it takes no part in the duplicate or
        /// change checks.
        /// </summary>
        public static readonly PropertyInfo<DateTime?> ContactEndDateProperty = RegisterProperty<DateTime?>(c => c.ContactEndDate);
        public DateTime? ContactEndDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(ContactEndDateProperty));
            }
            set
            {
                SetProperty(ContactEndDateProperty, Function.ToUtc(value));
            }
        }

        /// <summary>
        /// A new empty list from DataPortal_Create, or the list read from the second result set in
        /// Fetch. It is saved after the contact row with the contact ID, so it depends on that ID
        /// being loaded first.
        /// </summary>
        public static readonly PropertyInfo<AssetContactRoleList> ContactRoleListProperty = RegisterProperty<AssetContactRoleList>(c => c.ContactRoleList);
        public AssetContactRoleList ContactRoleList
        {
            get
            {
                return GetProperty(ContactRoleListProperty);
            }
        }


        #region Original Properties
        /// <summary>
        /// Snapshot of PersonID taken after each fetch and each successful insert or update.
        /// CheckUpdate compares the current value against it.
        /// </summary>
        public static readonly PropertyInfo<int> OriginalPersonIDProperty = RegisterProperty<int>(c => c.OriginalPersonID);
        public int OriginalPersonID
        {
            get
            {
                return GetProperty(OriginalPersonIDProperty);
            }
        }

        public static readonly PropertyInfo<int> OriginalAssetIDProperty = RegisterProperty<int>(c => c.OriginalAssetID);
        public int OriginalAssetID
        {
            get
            {
                return GetProperty(OriginalAssetIDProperty);
            }
        }

        /// <summary>
        /// Null when the fetched row had no start date. CheckUpdate then leaves the date out of its
        /// comparison.
        /// </summary>
        public static readonly PropertyInfo<DateTime?> OriginalContactStartDateProperty = RegisterProperty<DateTime?>(c => c.OriginalContactStartDate);
        public DateTime? OriginalContactStartDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(OriginalContactStartDateProperty));
            }
        }
        #endregion

        /// <summary>
        /// Checksum of the FieldManager, taken only at the end of Fetch and after a successful
        /// insert or update, so edits do not change it. CheckConcurrency compares it with the
        /// checksum of a freshly reread copy.
        /// </summary>
        [NotUndoable]
        public static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        public uint Crc32
        {
            get
            {
                return GetProperty(Crc32Property);
            }
        }

        /// <summary>
        /// Built once in Fetch from the name parts. It stays null for objects that were created new
        /// or loaded through FetchAssetDetails.
        /// </summary>
        public static readonly PropertyInfo<string> FullNameProperty = RegisterProperty<string>(c => c.FullName);
        public string FullName
        {
            get { return GetProperty(FullNameProperty); }
        }

        /// <summary>
        /// A null or empty value selects the two-part form of FullName.
        /// </summary>
        public static readonly PropertyInfo<string> MiddleInitialProperty = RegisterProperty<string>(c => c.MiddleInitial);
        public string MiddleInitial
        {
            get { return GetProperty(MiddleInitialProperty); }
        }

        public static readonly PropertyInfo<bool> CanEmailServiceProperty = RegisterProperty<bool>(c => c.CanEmailService);
        public bool CanEmailService
        {
            get { return GetProperty(CanEmailServiceProperty); }
            set { SetProperty(CanEmailServiceProperty, value); }
        }

        public static readonly PropertyInfo<bool> CanEmailAlertsProperty = RegisterProperty<bool>(c => c.CanEmailAlerts);
        public bool CanEmailAlerts
        {
            get { return GetProperty(CanEmailAlertsProperty); }
            set { SetProperty(CanEmailAlertsProperty, value); }
        }

        public static readonly PropertyInfo<bool> CanEmailAppointmentProperty = RegisterProperty<bool>(c => c.CanEmailAppointment);
        public bool CanEmailAppointment
        {
            get { return GetProperty(CanEmailAppointmentProperty); }
            set { SetProperty(CanEmailAppointmentProperty, value); }
        }

        public static readonly PropertyInfo<bool> CanTextPMProperty = RegisterProperty<bool>(c => c.CanTextPM);
        public bool CanTextPM
        {
            get { return GetProperty(CanTextPMProperty); }
            set { SetProperty(CanTextPMProperty, value); }
        }

        public static readonly PropertyInfo<bool> CanTextServiceProperty = RegisterProperty<bool>(c => c.CanTextService);
        public bool CanTextService
        {
            get { return GetProperty(CanTextServiceProperty); }
            set { SetProperty(CanTextServiceProperty, value); }
        }

        public static readonly PropertyInfo<bool> CanTextAlertsProperty = RegisterProperty<bool>(c => c.CanTextAlerts);
        public bool CanTextAlerts
        {
            get { return GetProperty(CanTextAlertsProperty); }
            set { SetProperty(CanTextAlertsProperty, value); }
        }

        public static readonly PropertyInfo<bool> CanTextAppointmentProperty = RegisterProperty<bool>(c => c.CanTextAppointment);
        public bool CanTextAppointment
        {
            get { return GetProperty(CanTextAppointmentProperty); }
            set { SetProperty(CanTextAppointmentProperty, value); }
        }


        #region Dealer Asset Extended Properties  [Non DB Related Properties]

        /// <summary>
        /// The properties in this region are filled only by FetchAssetDetails. Fetch never loads
        /// them and SetValues never sends them.
        /// </summary>
        public static readonly PropertyInfo<string> AssetOrganizationDescExProperty = RegisterProperty<string>(c => c.AssetOrganizationDescEx);
        public string AssetOrganizationDescEx
        {
            get { return GetProperty(AssetOrganizationDescExProperty); }
            set { SetProperty(AssetOrganizationDescExProperty, value); }
        }

        public static readonly PropertyInfo<string> AssetDepartmentDescExProperty = RegisterProperty<string>(c => c.AssetDepartmentDescEx);
        public string AssetDepartmentDescEx
        {
            get { return GetProperty(AssetDepartmentDescExProperty); }
            set { SetProperty(AssetDepartmentDescExProperty, value); }
        }

        public static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
            set { SetProperty(AssetNumberProperty, value); }
        }

        public static readonly PropertyInfo<string> AssetShopDescProperty = RegisterProperty<string>(c => c.AssetShopDesc);
        public string AssetShopDesc
        {
            get { return GetProperty(AssetShopDescProperty); }
            set { SetProperty(AssetShopDescProperty, value); }
        }

        public static readonly PropertyInfo<string> ClassDescExProperty = RegisterProperty<string>(c => c.ClassDescEx);
        public string ClassDescEx
        {
            get { return GetProperty(ClassDescExProperty); }
            set { SetProperty(ClassDescExProperty, value); }
        }

        public static readonly PropertyInfo<string> LicenseProperty = RegisterProperty<string>(c => c.License);
        public string License
        {
            get { return GetProperty(LicenseProperty); }
            set { SetProperty(LicenseProperty, value); }
        }

        public static readonly PropertyInfo<string> ChassisSerialNumberProperty = RegisterProperty<string>(c => c.ChassisSerialNumber);
        public string ChassisSerialNumber
        {
            get { return GetProperty(ChassisSerialNumberProperty); }
            set { SetProperty(ChassisSerialNumberProperty, value); }
        }

        public static readonly PropertyInfo<Int16> YearProperty = RegisterProperty<Int16>(c => c.Year);
        public Int16 Year
        {
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value); }
        }

        public static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(c => c.Make);
        public string Make
        {
            get { return GetProperty(MakeProperty); }
            set { SetProperty(MakeProperty, value); }
        }

        public static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(c => c.Model);
        public string Model
        {
            get { return GetProperty(ModelProperty); }
            set { SetProperty(ModelProperty, value); }
        }

        /// <summary>
        /// Loaded from the asset detail reader only; nothing else in this class reads it.
        /// </summary>
        public static readonly PropertyInfo<bool> IsUpdatedAssetProperty = RegisterProperty<bool>(c => c.IsUpdatedAsset);
        public bool IsUpdatedAsset
        {
            get { return GetProperty(IsUpdatedAssetProperty); }
            set { SetProperty(IsUpdatedAssetProperty, value); }
        }
        #endregion


        /// <summary>
        /// Repeats the constructor's static write so the registration initializers are forced to
        /// run for an instance that arrives by deserialization, which bypasses constructors.
        /// </summary>
        protected override void OnDeserialized(StreamingContext context)
        {
            _forceInit = 0;
        }


        #endregion

        #region Factory Methods

        /// <summary>
        /// Private so that new objects come only through DataPortal, which can still invoke it.
        /// </summary>
        private AssetContact()
        {
            /* require use of factory methods */
            _forceInit = 0;
        }

        /// <summary>
        /// Used by parent collections and by CheckConcurrency. MarkAsChild means the object is
        /// saved through its parent rather than on its own, and MarkOld makes a later save run
        /// update or delete instead of insert. With isGetAssetDetails set, only asset columns are
        /// read: no role list, checksum or original snapshots are loaded.
        /// </summary>
        internal AssetContact(NullableDataReader rdr, bool isGetAssetDetails = false)
        {
            MarkAsChild();
            MarkOld();//only load

            if (isGetAssetDetails)
                this.FetchAssetDetails(rdr);
            else
                this.Fetch(rdr);
        }

        /// <summary>
        /// Supplies ContactID as the identity CSLA uses for this object.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(ContactIDProperty);
        }

        /// <summary>
        /// Adding and editing check the same AssetContactsEdit permission.
        /// </summary>
        public static bool CanAddObject()
        {
            return AssetPermission.Check(AssetPerm.AssetContactsEdit);
        }

        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.AssetContactsView);
        }

        public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.AssetContactsDelete);
        }

        public static bool CanEditObject()
        {
            return AssetPermission.Check(AssetPerm.AssetContactsEdit);
        }

        /// <summary>
        /// Throws before reaching the data portal when the add permission is missing. Otherwise
        /// DataPortal.Create ends in DataPortal_Create.
        /// </summary>
        public static AssetContact NewAssetContact()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetContact"));
            }

            return DataPortal.Create<AssetContact>();
        }

        /// <summary>
        /// Checks the view permission and then fetches by ID. DataPortal_Fetch throws when no row
        /// matches.
        /// </summary>
        public static AssetContact Get(int contactID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetContact"));
            }

            return DataPortal.Fetch<AssetContact>(contactID);
        }

        /// <summary>
        /// The true flag makes any call a compile error. Deletion goes through marking the object
        /// deleted and saving it, which runs DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int contactID)
        {
            if (!CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetContact"));
            }

            DataPortal.Delete<AssetContact>(new SingleCriteria<AssetContact, int>(contactID));
        }
        /// <summary>
        /// The checks run in order, and the edit check applies to every save. Deleting therefore
        /// needs both the delete and edit permissions, and adding needs the edit permission, which
        /// is also the add permission.
        /// </summary>
        public new AssetContact Save()
        {
            if (IsDeleted && !CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetContact"));
            }

            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetContact"));
            }

            if (!CanEditObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetContact"));
            }

            return base.Save();
        }

        /// <summary>
        /// RunLocal keeps creation on the calling side. Loading an empty role list here means
        /// ContactRoleList is never null for a new contact when insert calls Update on it.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            LoadProperty(ContactRoleListProperty, AssetContactRoleList.NewAssetContactRoleList());
            CheckObjectRules();
        }

        /// <summary>
        /// Expects at least one row from faster.AssetContactGet. No row raises a
        /// DataPortalException with the AssetContactGet message. Fetch also consumes the role list
        /// result set.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ContactID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            this.Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetContactGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the contact from the current row of the first result set, then moves to the next
        /// result set for the role list. The checksum is computed last so that it covers every
        /// loaded field.
        /// </summary>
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

            // The snapshots are taken right after reading, so they start equal to the current
            // values. ContactStartDate is copied in its stored form, not the local form.
            LoadProperty(OriginalPersonIDProperty, ReadProperty(PersonIDProperty));
            LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
            LoadProperty(OriginalContactStartDateProperty, ReadProperty(ContactStartDateProperty));
            LoadProperty(MiddleInitialProperty, rdr.GetNullableString("MiddleInitial"));
            // For example, First "Ann", MiddleInitial "B" and Last "Lee" give "Ann B Lee". With a
            // null or empty initial the result is "Ann Lee".
            if (string.IsNullOrEmpty(ReadProperty(MiddleInitialProperty)))
                LoadProperty(FullNameProperty, string.Format("{0} {1}", ReadProperty(FirstNameProperty), ReadProperty(LastNameProperty)));
            else
                LoadProperty(FullNameProperty, string.Format("{0} {1} {2}", ReadProperty(FirstNameProperty), ReadProperty(MiddleInitialProperty), ReadProperty(LastNameProperty)));

            LoadProperty(CanTextPMProperty, rdr.GetBoolean("CanTextPM"));
            LoadProperty(CanTextServiceProperty, rdr.GetBoolean("CanTextService"));
            LoadProperty(CanTextAlertsProperty, rdr.GetBoolean("CanTextAlerts"));
            LoadProperty(CanTextAppointmentProperty, rdr.GetBoolean("CanTextAppointment"));

            // Must come after every first-set column has been read, because the reader cannot go
            // back once it has moved on.
            rdr.NextResult();

            // The role list reads its rows from the second result set of the same reader.
            LoadProperty(ContactRoleListProperty, AssetContactRoleList.GetAssetContactRoleList(rdr));

            // CheckConcurrency rebuilds a copy through this same method and compares this value
            // against the copy's.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        /// <summary>
        /// Reads an asset-details row instead of a contact row. BypassPropertyChecks lets the
        /// public setters run without authorization or validation rules. Contact fields, the role
        /// list and the checksum stay unset.
        /// </summary>
        private void FetchAssetDetails(NullableDataReader rdr)
        {
            using (BypassPropertyChecks)
            {
                this.AssetID = rdr.GetInt32("AssetID");
                this.AssetNumber = rdr.GetString("AssetNumber");

                /*Extended Properties*/
                this.AssetOrganizationDescEx = string.Format("{0} [{1}]",
                    rdr.GetString("OrganizationDesc"),
                    rdr.GetString("AssetOrganization"));

                this.AssetDepartmentDescEx = string.Format("{0} [{1}]",
                    rdr.GetString("DepartmentDesc"),
                    rdr.GetString("AssetDepartment"));

                this.AssetShopDesc = rdr.GetString("AssetShopDesc");

                this.Year = rdr.GetInt16("Year");
                this.Make = rdr.GetNullableString("Make");
                this.Model = rdr.GetNullableString("Model");

                this.ClassDescEx = string.Format("{0} [{1}]",
                    rdr.GetString("ClassDesc"),
                    rdr.GetString("Class"));

                this.License = rdr.GetString("License");
                this.ChassisSerialNumber = rdr.GetNullableString("ChassisSerialNumber");

                this.IsUpdatedAsset = rdr.GetBoolean("IsUpdatedAsset");
            }
        }

        /// <summary>
        /// Runs inside a TransactionScope, so an exception from the duplicate check, the insert or
        /// the role list update leaves the scope uncompleted and InvalidateCache is not reached.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var dba = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Throws EntityExist before anything is written when the same asset, person and
                // start date already exist.
                CheckInsert(ReadProperty(AssetIDProperty), ReadProperty(PersonIDProperty), ReadProperty(ContactStartDateProperty));

                using (var cmd = dba.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactInsert"))
                {
                    // SetValues adds the shared parameters. ContactID comes back as an output
                    // parameter, and AssetID is added here because SetValues leaves it out.
                    SetValues(dba, cmd);
                    cmd.Parameters.Add(dba.CreateOutParameter("@p_ContactID", DbType.Int32));
                    cmd.Parameters.Add(dba.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));

                    // Passes the affected row count to Function.CheckRowsAffected together with
                    // the AssetContactNew message.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.AssetContactNew, this);

                    // Must run before the role list update, which saves its rows under this ID.
                    LoadProperty(ContactIDProperty, (int)cmd.Parameters["@p_ContactID"].Value);

                    ReadProperty(ContactRoleListProperty).Update(ReadProperty(ContactIDProperty));

                    // Refreshing the snapshots makes the next update's change check compare
                    // against the values just saved.
                    LoadProperty(OriginalPersonIDProperty, ReadProperty(PersonIDProperty));
                    LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
                    LoadProperty(OriginalContactStartDateProperty, ReadProperty(ContactStartDateProperty));
                    // Recomputed so the next concurrency check compares against the state just
                    // saved rather than the state at fetch.
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
            // Placed after the connection block, so it runs only when every step above succeeded.
            InvalidateCache();
        }

        /// <summary>
        /// The concurrency check comes first, so a row that is missing or changed since loading
        /// fails before the duplicate check or the write.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var dba = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(ReadProperty(ContactIDProperty));

                CheckUpdate(ReadProperty(AssetIDProperty), ReadProperty(PersonIDProperty), ReadProperty(ContactStartDateProperty));

                using (var cmd = dba.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactUpdate"))
                {

                    SetValues(dba, cmd);

                    // Identifies which row the update changes. AssetID is not among the
                    // parameters.
                    cmd.Parameters.Add(dba.CreateParameter("@p_ContactID", ReadProperty(ContactIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.AssetContactUpdate, this);

                    ReadProperty(ContactRoleListProperty).Update(ReadProperty(ContactIDProperty));

                    LoadProperty(OriginalPersonIDProperty, ReadProperty(PersonIDProperty));
                    LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
                    LoadProperty(OriginalContactStartDateProperty, ReadProperty(ContactStartDateProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
            InvalidateCache();
        }

        /// <summary>
        /// Adds the person, the start and end dates and the eight preference flags to an insert or
        /// update command. Name, phone, fax and email values are not written.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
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
        /// Deletes by this object's own ContactID within a TransactionScope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(ContactIDProperty));
        }

        /// <summary>
        /// The concurrency check reads ContactID from this object, not from criteria. The two are
        /// the same when called from DataPortal_DeleteSelf.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var dba = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(ReadProperty(ContactIDProperty));

                using (var cmd = dba.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactDelete"))
                {
                    cmd.Parameters.Add(dba.CreateParameter("@p_ContactID", criteria));

                    // Passes true here as the second argument to CheckRowsAffected, where insert
                    // and update pass false.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetContactDelete, this);
                }
            }
            InvalidateCache();
        }

        /// <summary>
        /// Uses its own connection manager. ExecuteScalar returns null when the query yields no
        /// rows, so any other result, including DBNull, counts as an existing match and raises
        /// EntityExist.
        /// </summary>
        private void CheckInsert(int assetID, int personID, DateTime? contactStartDate)
        {
            bool isExist = false;
            using (var dba = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = dba.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactIsExists"))
                {
                    cmd.Parameters.Add(dba.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(dba.CreateParameter("@p_PersonID", personID));
                    cmd.Parameters.Add(dba.CreateParameter("@p_ContactStartDate", contactStartDate));

                    isExist = !object.Equals(cmd.ExecuteScalar(), null);
                }
            }

            if (isExist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        private void CheckUpdate(int assetID, int personID, DateTime? contactStartDate)
        {
            // Reports a change only when Function.GetChangeState returns something other than
            // Unchanged for the pairs below.
            var changeState = ChangeState.Unchanged;

            //Added OriginalContactStartDateProperty.HasValue to support old records with no Original ContactStartDate i.e. null
            if (this.ReadProperty(OriginalContactStartDateProperty).HasValue && contactStartDate.HasValue)
            {
                changeState = Function.GetChangeState(
                    this.ReadProperty(OriginalAssetIDProperty), assetID,
                    this.ReadProperty(OriginalPersonIDProperty), personID,
                    this.ReadProperty(OriginalContactStartDateProperty), contactStartDate
                    );
            }
            else
            {
                changeState = Function.GetChangeState(
                    this.ReadProperty(OriginalAssetIDProperty), assetID,
                    this.ReadProperty(OriginalPersonIDProperty), personID
                    );
            }

            // Skips the duplicate query when nothing relevant changed, so saving other edits does
            // not make the row collide with itself.
            if (changeState.Equals(ChangeState.Unchanged))
                return;

            // Runs the same query as insert. For example, original asset 5, person 7 and date D
            // changed to date E checks (5, 7, E) and throws if another row already has it.
            CheckInsert(assetID, personID, contactStartDate);
        }

        /// <summary>
        /// Rereads the row by ID and rebuilds it through the child constructor, which runs Fetch
        /// and computes a checksum in the same way as this object's.
        /// </summary>
        private void CheckConcurrency(int contactID)
        {
            AssetContact current = null;
            using (var dba = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = dba.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactGet"))
                {
                    cmd.Parameters.Add(dba.CreateParameter("@p_ContactID", contactID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            current = new AssetContact(rdr);
                        }
                    }
                }
            }

            // No row means the contact no longer exists, and the save fails with EntityNotExist.
            if (object.Equals(current, null))
            {
                string message = string.Format(StringResources.EntityNotExist, "AssetContact");
                throw new DataPortalException(message, this);
            }

            // Any difference between the checksum stored on this object and the reread copy's
            // checksum raises ConcurrencyException before anything is written.
            if (!this.ReadProperty(Crc32Property).Equals(current.Crc32))
            {
                string message = string.Format(StringResources.ConcurrencyException, "AssetContact");
                throw new DataPortalException(message, this);
            }
        }

        /// <summary>
        /// Static because it touches only the cache. The per-asset key template is formatted with
        /// an empty string and passed to InvalidateAny, and the plain PersonInfoList key is
        /// invalidated separately.
        /// </summary>
        private static void InvalidateCache()
        {
            DataPortalCache.InvalidateAny(string.Format(CacheKeyResources.PersonInfoList_AssetID, string.Empty));
            DataPortalCache.Invalidate(CacheKeyResources.PersonInfoList);
        }
        #endregion
    }
}
