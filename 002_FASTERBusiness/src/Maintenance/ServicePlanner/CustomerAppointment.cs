/*
 * Represents one customer appointment for an asset as an editable CSLA business object: it is
 * created on the client, loaded through a stored procedure, and inserted or updated in a
 * transaction together with its contact list. The reader constructor and Fetch fill the fields,
 * copy the original date, shop and status, and take a checksum of the loaded state. Save checks
 * permissions before the data portal calls DataPortal_Insert or DataPortal_Update. Before writing,
 * an update can recheck for a clashing appointment in the shop's default time window and compare
 * checksums with the stored row. After each write, the checksum is refreshed from the database so
 * the next update's comparison starts from the saved state.
 */
using System;
using System.Data;

using Csla;
using Csla.Data;

using FASTER.Application.Security;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;

namespace FASTER.Business.Maintenance.ServicePlanner
{
    /// <summary>
    /// CustomerAppointment (editable business object).
    /// </summary>
    [Serializable()]
    public class CustomerAppointment : BusinessBase<CustomerAppointment>
    {
        #region Property

        /// <summary>
        /// Settable asset key; it is sent only by DataPortal_Insert, so changing it on an existing
        /// object has no effect on the database row.
        /// </summary>
        private static readonly PropertyInfo<Int32> AssetIDProperty = RegisterProperty<Int32>(c => c.AssetID);
        /// <summary>
        /// AssetID
        /// </summary>
        public Int32 AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// Display-only fields such as this one have no setter and are filled only by Fetch from
        /// the joined columns of the get procedure.
        /// </summary>
        private static readonly PropertyInfo<String> AssetNumberProperty = RegisterProperty<String>(c => c.AssetNumber);
        /// <summary>
        /// AssetNumber
        /// </summary>
        public String AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        private static readonly PropertyInfo<String> AssetOrganizationProperty = RegisterProperty<String>(c => c.AssetOrganization);
        /// <summary>
        /// AssetOrganization
        /// </summary>
        public String AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
        }

        private static readonly PropertyInfo<String> OrganizationDescProperty = RegisterProperty<String>(c => c.OrganizationDesc);
        /// <summary>
        /// OrganizationDesc
        /// </summary>
        public String OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }

        private static readonly PropertyInfo<String> OrganizationDescExProperty = RegisterProperty<String>(c => c.OrganizationDescEx);
        /// <summary>
        /// OrganizationDescEx
        /// </summary>
        public String OrganizationDescEx
        {
            get { return GetProperty(OrganizationDescExProperty); }
        }

        /// <summary>
        /// Stays 0 until DataPortal_Insert loads the generated key from the output parameter; the
        /// clash check sends it only when it is above 0.
        /// </summary>
        private static readonly PropertyInfo<Int32> CustomerAppointmentIDProperty = RegisterProperty<Int32>(c => c.CustomerAppointmentID);
        /// <summary>
        /// CustomerAppointmentID
        /// </summary>
        public Int32 CustomerAppointmentID
        {
            get { return GetProperty(CustomerAppointmentIDProperty); }
        }

        private static readonly PropertyInfo<Int32> CustomerAppointmentStatusIDProperty = RegisterProperty<Int32>(c => c.CustomerAppointmentStatusID);
        /// <summary>
        /// CustomerAppointmentStatusID
        /// </summary>
        public Int32 CustomerAppointmentStatusID
        {
            get { return GetProperty(CustomerAppointmentStatusIDProperty); }
            set { SetProperty(CustomerAppointmentStatusIDProperty, value); }
        }

        /// <summary>
        /// The Original* fields hold what Fetch read from the database, so CheckUpdate can tell
        /// whether date, shop or status changed since loading.
        /// </summary>
        private static readonly PropertyInfo<Int32> OriginalCustomerAppointmentStatusIDProperty = RegisterProperty<Int32>(c => c.OriginalCustomerAppointmentStatusID);
        /// <summary>
        /// OriginalCustomerAppointmentStatusID
        /// </summary>
        public Int32 OriginalCustomerAppointmentStatusID
        {
            get { return GetProperty(OriginalCustomerAppointmentStatusIDProperty); }
            set { SetProperty(OriginalCustomerAppointmentStatusIDProperty, value); }
        }

        private static readonly PropertyInfo<String> CustomerAppointmentStatusProperty = RegisterProperty<String>(c => c.CustomerAppointmentStatus);
        /// <summary>
        /// CustomerAppointmentStatus
        /// </summary>
        public String CustomerAppointmentStatus
        {
            get { return GetProperty(CustomerAppointmentStatusProperty); }
        }

        private static readonly PropertyInfo<String> CustomerAppointmentStatusDescProperty = RegisterProperty<String>(c => c.CustomerAppointmentStatusDesc);
        /// <summary>
        /// CustomerAppointmentStatusDesc
        /// </summary>
        public String CustomerAppointmentStatusDesc
        {
            get { return GetProperty(CustomerAppointmentStatusDescProperty); }
        }

        /// <summary>
        /// The setter stores the value after Function.ToUtc and the getter returns it through
        /// Function.ToLocalTime, so the backing field holds the converted form, and ReadProperty,
        /// which the data-access code uses, sees that form rather than the local one.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CustomerAppointmentDateTimeProperty = RegisterProperty<DateTime>(c => c.CustomerAppointmentDateTime);
        /// <summary>
        /// CustomerAppointmentDateTime
        /// </summary>
        public DateTime CustomerAppointmentDateTime
        {
            get { return Function.ToLocalTime(GetProperty(CustomerAppointmentDateTimeProperty)); }
            set { SetProperty(CustomerAppointmentDateTimeProperty, Function.ToUtc(value)); }
        }

        private static readonly PropertyInfo<DateTime> OriginalCustomerAppointmentDateTimeProperty = RegisterProperty<DateTime>(c => c.OriginalCustomerAppointmentDateTime);
        /// <summary>
        /// OriginalCustomerAppointmentDateTime
        /// </summary>
        public DateTime OriginalCustomerAppointmentDateTime
        {
            get { return Function.ToLocalTime(GetProperty(OriginalCustomerAppointmentDateTimeProperty)); }
            set { SetProperty(OriginalCustomerAppointmentDateTimeProperty, Function.ToUtc(value)); }
        }

        private static readonly PropertyInfo<String> CustomerAppointmentNoteProperty = RegisterProperty<String>(c => c.CustomerAppointmentNote);
        /// <summary>
        /// CustomerAppointmentNote
        /// </summary>
        public String CustomerAppointmentNote
        {
            get { return GetProperty(CustomerAppointmentNoteProperty); }
            set { SetProperty(CustomerAppointmentNoteProperty, value); }
        }

        private static readonly PropertyInfo<Int32> MaintShopIDProperty = RegisterProperty<Int32>(c => c.MaintShopID);
        /// <summary>
        /// MaintShopID
        /// </summary>
        public Int32 MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
            set { SetProperty(MaintShopIDProperty, value); }
        }

        private static readonly PropertyInfo<Int32> OriginalMaintShopIDProperty = RegisterProperty<Int32>(c => c.OriginalMaintShopID);
        /// <summary>
        /// OriginalMaintShopID
        /// </summary>
        public Int32 OriginalMaintShopID
        {
            get { return GetProperty(OriginalMaintShopIDProperty); }
            set { SetProperty(OriginalMaintShopIDProperty, value); }
        }

        private static readonly PropertyInfo<String> MaintShopProperty = RegisterProperty<String>(c => c.MaintShop);
        /// <summary>
        /// MaintShop
        /// </summary>
        public String MaintShop
        {
            get { return GetProperty(MaintShopProperty); }
        }

        private static readonly PropertyInfo<String> MaintShopDescProperty = RegisterProperty<String>(c => c.MaintShopDesc);
        /// <summary>
        /// MaintShopDesc
        /// </summary>
        public String MaintShopDesc
        {
            get { return GetProperty(MaintShopDescProperty); }
        }

        private static readonly PropertyInfo<String> MaintShopDescExProperty = RegisterProperty<String>(c => c.MaintShopDescEx);
        /// <summary>
        /// MaintShopDescEx
        /// </summary>
        public String MaintShopDescEx
        {
            get { return GetProperty(MaintShopDescExProperty); }
        }

        /// <summary>
        /// Read-only audit dates are loaded from output parameters on insert and update and are
        /// returned through Function.ToLocalTime like the other dates.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        /// <summary>
        /// CreatedDate
        /// </summary>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        /// <summary>
        /// ModifiedDate
        /// </summary>
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<Int32> CreatedUserIDProperty = RegisterProperty<Int32>(c => c.CreatedUserID);
        /// <summary>
        /// CreatedUserID
        /// </summary>
        public Int32 CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
            set { SetProperty(CreatedUserIDProperty, value); }
        }

        private static readonly PropertyInfo<Int32> ModifiedUserIDProperty = RegisterProperty<Int32>(c => c.ModifiedUserID);
        /// <summary>
        /// ModifiedUserID
        /// </summary>
        public Int32 ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
            set { SetProperty(ModifiedUserIDProperty, value); }
        }


        /// <summary>
        /// DataPortal_Update sends this only when the stored value is above DateTime.MinValue, so
        /// an unset date adds no parameter to the update.
        /// </summary>
        private static readonly PropertyInfo<DateTime> LastNotifiedDateProperty = RegisterProperty<DateTime>(c => c.LastNotifiedDate);

        /// <summary>
        /// LastNotifiedDate
        /// </summary>
        public DateTime LastNotifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(LastNotifiedDateProperty)); }
            set { SetProperty(LastNotifiedDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Checksum that Fetch takes over the loaded field values; CheckConcurrency compares it
        /// with the stored row's checksum, and RefreshCrc32 resets it after each write.
        /// </summary>
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// When true, DataPortal_Update skips both the clash check and the concurrency check and
        /// goes straight to the write.
        /// </summary>
        private static readonly PropertyInfo<Boolean> IsLastNotificationDateUpdateProperty = RegisterProperty<Boolean>(c => c.IsLastNotificationDateUpdate);
        public Boolean IsLastNotificationDateUpdate
        {
            get { return GetProperty(IsLastNotificationDateUpdateProperty); }
            set { SetProperty(IsLastNotificationDateUpdateProperty, value); }
        }

        private static readonly PropertyInfo<Boolean> IsAfterHoursAppointmentProperty = RegisterProperty<Boolean>(c => c.IsAfterHoursAppointment);
        /// <summary>
        /// Is After Hours Appointment
        /// </summary>
        public Boolean IsAfterHoursAppointment
        {
            get { return GetProperty(IsAfterHoursAppointmentProperty); }
            set { SetProperty(IsAfterHoursAppointmentProperty, value); }
        }

        /// <summary>
        /// Child list with no setter; it is loaded by DataPortal_Create as an empty list or by
        /// Fetch for the appointment's ID, and saved after this object's own row.
        /// </summary>
        private static readonly PropertyInfo<CustomerAppointmentContactList> CustomerAppointmentContactListProperty = RegisterProperty<CustomerAppointmentContactList>(c => c.CustomerAppointmentContactList);
        public CustomerAppointmentContactList CustomerAppointmentContactList
        {
            get { return GetProperty(CustomerAppointmentContactListProperty); }
        }

        /// <summary>
        /// Unlike the other property registrations, this one is public; it is read and written
        /// inside BypassPropertyChecks in Fetch and SetInsertUpdateParameters.
        /// </summary>
        public static readonly PropertyInfo<Boolean> IsConfirmedFromPortalProperty = RegisterProperty<Boolean>(c => c.IsConfirmedFromPortal);
        /// <summary>
        /// Indicates if the appointment was confirmed from the FASTER Customer Portal.
        /// </summary>
        public Boolean IsConfirmedFromPortal
        {
            get { return GetProperty(IsConfirmedFromPortalProperty); }
            set { SetProperty(IsConfirmedFromPortalProperty, value); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Private so that callers go through NewCustomerAppointment or Get, which check
        /// permissions before reaching the data portal.
        /// </summary>
        private CustomerAppointment() { /* require use of factory method */ }

        /// <summary>
        /// Used for rows read elsewhere, including GetStored: MarkOld flags the object as existing,
        /// so a later save runs DataPortal_Update, not DataPortal_Insert.
        /// </summary>
        internal CustomerAppointment(SafeDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Check if user is allowed to add new object.
        /// </summary>
        /// <returns></returns>
        public static bool CanAddObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.ServicePlannerCreate);
        }

        /// <summary>
        /// Check if user is allowed to retrieve object.
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.ServicePlannerView);
        }
        
        /// <summary>
        /// Check if user is allowed to update object.
        /// </summary>
        /// <returns></returns>
        public static bool CanEditObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.ServicePlannerCreate);
        }

        /// <summary>
        /// Create new object.
        /// </summary>
        /// <returns></returns>
        public static CustomerAppointment NewCustomerAppointment()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "CustomerAppointment"));
            // DataPortal.Create runs DataPortal_Create, which is marked RunLocal and so runs in
            // the calling process.
            return DataPortal.Create<CustomerAppointment>();
        }

        /// <summary>
        /// Get Customer Appointment.
        /// </summary>
        /// <returns></returns>
        public static CustomerAppointment Get(Int32 customerAppointmentID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "CustomerAppointment"));
            // DataPortal.Fetch calls DataPortal_Fetch with this ID; if no row exists, that method
            // throws rather than returning an empty object.
            return DataPortal.Fetch<CustomerAppointment>(customerAppointmentID);
        }

        /// <summary>
        /// Save new object.
        /// </summary>
        /// <returns></returns>
        public CustomerAppointment Save()
        {
            // New objects need the add permission; every save, new or not, then also has to pass
            // the edit check below before base.Save is reached.
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "CustomerAppointment"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "CustomerAppointment"));
            return base.Save();
        }

        #endregion

        #region Data Access Portal

        /// <summary>
        /// Loads only the first row; when the procedure returns none, a DataPortalException is
        /// thrown with this object attached.
        /// </summary>
        private void DataPortal_Fetch(Int32 criteria)
        {
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "maint.CustomerAppointmentGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_CustomerAppointmentID", criteria));

                    using (var rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(
                                ExceptionResources.CustomerAppointmentInfoGet, this);
                        }
                    }
                }
            }
        }

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs the validation rules on the blank object so that its broken-rule state is set
            // as soon as it is created.
            CheckObjectRules();
            LoadProperty(CustomerAppointmentContactListProperty, CustomerAppointmentContactList.NewCustomerAppointmentContactList());
        }

        /// <summary>
        /// The TransactionScope covers the appointment insert and the contact list update, so a
        /// failure in either rolls back both.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "maint.CustomerAppointmentInsert"))
                {
                    // The identity is cast to ZENNOTIAIdentity, so a user whose identity is another
                    // type gets an InvalidCastException here, before anything is written.
                    var user = (ZENNOTIAIdentity)ApplicationContext.User.Identity;
                    // The creator ID is put on the object before it is read back into the
                    // parameter below, so the object and the row agree.
                    LoadProperty(CreatedUserIDProperty, user.UserId);

                    // Both the new ID and the created date come back as output parameters, which
                    // are read once the procedure has run.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CustomerAppointmentID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                    // The shared parameters include the @p_ModifiedDate output parameter; reading
                    // it below depends on this call having added it.
                    SetInsertUpdateParameters(ctx, cmd);

                    var result = cmd.ExecuteNonQuery(true);

                    // Function.CheckRowsAffected receives the affected-row count and the formatted
                    // CustomerAppointmentNew message so it can throw if the insert did not go
                    // through.
                    Function.CheckRowsAffected(result, true, string.Format(ExceptionResources.CustomerAppointmentNew, this), this);

                    // The new ID has to be loaded before the contact list update, which receives
                    // that ID to tie its rows to this appointment.
                    LoadProperty(CustomerAppointmentIDProperty, (Int32)cmd.Parameters["@p_CustomerAppointmentID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                    ReadProperty(CustomerAppointmentContactListProperty).Update(ReadProperty(CustomerAppointmentIDProperty));
                    // Rereads the new row so the stored checksum becomes this object's Crc32,
                    // letting the next update's concurrency check pass.
                    RefreshCrc32();
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Checks run before the connection opens; each of them issues its own queries and
            // throws a DataPortalException to stop the update.
            if (!IsLastNotificationDateUpdate)
            {
                CheckUpdate();
                CheckConcurrency();
            }

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "maint.CustomerAppointmentUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CustomerAppointmentID", ReadProperty(CustomerAppointmentIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                    // DateTime.MinValue is what an unset date holds, so this condition keeps an
                    // unset last-notified date out of the parameters.
                    if (ReadProperty(LastNotifiedDateProperty) > DateTime.MinValue)
                        cmd.Parameters.Add(ctx.CreateParameter("@p_LastNotifiedDate", ReadProperty(LastNotifiedDateProperty)));

                    SetInsertUpdateParameters(ctx, cmd);

                    var result = cmd.ExecuteNonQuery(true);

                    // The same row check as on insert; the update message is formatted with this
                    // object.
                    Function.CheckRowsAffected(result, true, string.Format(ExceptionResources.CustomerAppointmentUpdate, this), this);

                    // Only the modified date comes back from an update; the created fields keep
                    // the values loaded earlier.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    ReadProperty(CustomerAppointmentContactListProperty).Update(ReadProperty(CustomerAppointmentIDProperty));
                    // Refreshing after the contact list update means the checksum comes from a
                    // full reload, including the contact list that Fetch loads.
                    RefreshCrc32();
                }
            }
        }

        private void SetInsertUpdateParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_CustomerAppointmentStatusID", ReadProperty(CustomerAppointmentStatusIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopID", ReadProperty(MaintShopIDProperty)));
            // The backing value is read directly, so the date sent is the form stored by the
            // setter after Function.ToUtc, not the local form the getter returns.
            cmd.Parameters.Add(ctx.CreateParameter("@p_CustomerAppointmentDateTime", ReadProperty(CustomerAppointmentDateTimeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CustomerAppointmentNote", ReadProperty(CustomerAppointmentNoteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsAfterHoursAppointment", ReadProperty(IsAfterHoursAppointmentProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            // Like DataPortal_Insert, this casts the identity to ZENNOTIAIdentity, so a user whose
            // identity is another type gets an InvalidCastException before the command runs.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId));
            // IsConfirmedFromPortal is read through its public getter, so property checks are
            // bypassed for this read.
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsConfirmedFromPortal", IsConfirmedFromPortal));
            }
        }

        /// <summary>
        /// Check if concurrency exists.
        /// </summary>
        private void CheckConcurrency()
        {
            // Reads the row again through a separate object instead of using this object's own
            // fields, which may hold unsaved edits.
            CustomerAppointment current = GetStored(CustomerAppointmentID);

            // A missing row means the appointment was deleted since loading, which is reported as
            // not existing rather than as a conflict.
            if (object.Equals(current, null))
            {
                throw new DataPortalException(
                    string.Format(StringResources.EntityNotExist, "CustomerAppointment"), this);
            }

            // A stored checksum of 0 skips the comparison, so only nonzero checksums can raise a
            // conflict.
            if (!current.Crc32.Equals(0))
            {
                // For example, if this object loaded with checksum 1234 and another save has since
                // changed the row so that it now reloads as 5678, the update is refused with a
                // concurrency exception.
                if (!ReadProperty(Crc32Property).Equals(current.Crc32))
                {
                    throw new DataPortalException(
                        string.Format(StringResources.ConcurrencyException, "CustomerAppointment"), this);
                }
            }
        }

        /// <summary>
        /// Takes the checksum of the stored row, computed the same way as on load.
        /// </summary>
        private void RefreshCrc32()
        {
            // Uses the ID already loaded on this object; after an insert, that is the new key from
            // the output parameter.
            CustomerAppointment stored = GetStored(ReadProperty(CustomerAppointmentIDProperty));
            // If the row cannot be reread, the old checksum stays in place.
            if (stored != null)
                LoadProperty(Crc32Property, stored.Crc32);
        }

        /// <summary>
        /// The stored row for the ID, or null when there is none.
        /// </summary>
        private CustomerAppointment GetStored(Int32 customerAppointmentID)
        {
            // Opens its own connection and command, separate from the caller's, so it can run
            // before or after the caller's write command.
            using (var cn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = cn.CreateCommand(System.Data.CommandType.StoredProcedure, "maint.CustomerAppointmentGet"))
                {
                    cmd.Parameters.Add(cn.CreateParameter("@p_CustomerAppointmentID", customerAppointmentID));

                    using (var rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // The reader constructor calls Fetch, so the stored row gets its checksum
                        // computed the same way as this object's.
                        if (rdr.Read())
                            return new CustomerAppointment(rdr);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Looks for a clashing appointment only when date, shop or status differ from what was
        /// loaded; an unchanged appointment skips the shop lookup and the clash query.
        /// </summary>
        private void CheckUpdate()
        {
            ChangeState changeState = Function.GetChangeState(ReadProperty(OriginalCustomerAppointmentDateTimeProperty), ReadProperty(CustomerAppointmentDateTimeProperty),
                                                               ReadProperty(OriginalMaintShopIDProperty), ReadProperty(MaintShopIDProperty),
                                                               ReadProperty(OriginalCustomerAppointmentStatusIDProperty), CustomerAppointmentStatusID);

            if (changeState.Equals(ChangeState.Unchanged))
                return;

            // The shop is looked up by the current MaintShopID, so moving an appointment to
            // another shop uses the new shop's default duration.
            TLMaintShop maintShop = TLMaintShop.Get(MaintShopID);

            // The window starts at the appointment time and ends that many minutes later; for
            // example, 09:00 with a 60-minute default gives 09:00 to 10:00. This object's own ID
            // is passed with it.
            bool isExist = CustomerAppointmentExists(AssetID, CustomerAppointmentDateTime, CustomerAppointmentDateTime.AddMinutes(maintShop.AppointmentDefaultDuration), CustomerAppointmentID);
            if (isExist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// The Original* copies and the display strings are built from values already loaded above,
        /// so they must stay after those loads.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
            LoadProperty(AssetOrganizationProperty, rdr.GetString("AssetOrganization"));
            LoadProperty(OrganizationDescProperty, rdr.GetString("OrganizationDesc"));
            LoadProperty(CustomerAppointmentIDProperty, rdr.GetInt32("CustomerAppointmentID"));
            LoadProperty(CustomerAppointmentNoteProperty, rdr.GetString("CustomerAppointmentNote"));
            LoadProperty(CustomerAppointmentDateTimeProperty, rdr.GetDateTime("CustomerAppointmentDateTime"));
            LoadProperty(CustomerAppointmentStatusIDProperty, rdr.GetInt32("CustomerAppointmentStatusID"));
            LoadProperty(IsAfterHoursAppointmentProperty, rdr.GetBoolean("IsAfterHoursAppointment"));

            LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty(MaintShopProperty, rdr.GetString("MaintShop"));
            LoadProperty(MaintShopDescProperty, rdr.GetString("MaintShopDesc"));
            LoadProperty(CustomerAppointmentStatusProperty, rdr.GetString("CustomerAppointmentStatus"));
            LoadProperty(CustomerAppointmentStatusDescProperty, rdr.GetString("CustomerAppointmentStatusDesc"));

            // The display strings put the code in brackets after the description; for example, a
            // description of "North" and a code of "N1" give "North [N1]".
            LoadProperty(OrganizationDescExProperty, string.Format("{0} [{1}]", ReadProperty(OrganizationDescProperty), ReadProperty(AssetOrganizationProperty)));
            LoadProperty(MaintShopDescExProperty, string.Format("{0} [{1}]", ReadProperty(MaintShopDescProperty), ReadProperty(MaintShopProperty)));

            LoadProperty(OriginalCustomerAppointmentDateTimeProperty, ReadProperty(CustomerAppointmentDateTimeProperty));
            LoadProperty(OriginalCustomerAppointmentStatusIDProperty, ReadProperty(CustomerAppointmentStatusIDProperty));
            LoadProperty(OriginalMaintShopIDProperty, ReadProperty(MaintShopIDProperty));
            // Reading LastNotifiedDate last from the reader keeps it out of the Original* copies,
            // which cover only the date, shop and status.
            LoadProperty(LastNotifiedDateProperty, rdr.GetDateTime("LastNotifiedDate"));

            // The contact list is fetched by this appointment's ID, which has to be loaded first.
            LoadProperty(CustomerAppointmentContactListProperty, CustomerAppointmentContactList.GetCustomerAppointmentContactList(ReadProperty(CustomerAppointmentIDProperty)));
            // The checksum is taken over the field manager as it stands here, after the contact
            // list is loaded and before IsConfirmedFromPortal is set below.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
            using (BypassPropertyChecks)
            {
                IsConfirmedFromPortal = rdr.GetBoolean("IsConfirmedFromPortal");
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Callable without an instance; it runs the command through the data portal and returns
        /// the flag from the command instance the portal gives back.
        /// </summary>
        public static bool CustomerAppointmentExists(int assetID, DateTime customerAppointmentDateTime, DateTime customerAppointmentEndDateTime, int customerAppointmentID)
        {
            CustomerAppointmentIsExistsCommand cmd = new CustomerAppointmentIsExistsCommand(assetID, customerAppointmentDateTime, customerAppointmentEndDateTime, customerAppointmentID);
            // The returned instance replaces the local one, because the result is read from the
            // object that DataPortal.Execute returns.
            cmd = DataPortal.Execute(cmd);

            return cmd.IsExist;
        }

        #endregion

        #region CustomerAppointmentExistsCommand

        /// <summary>
        /// Serializable so that the data portal can send the command across and return it, carrying
        /// the result in _isExist.
        /// </summary>
        [Serializable]
        private class CustomerAppointmentIsExistsCommand : CommandBase<CustomerAppointmentIsExistsCommand>
        {
            readonly int _assetID;
            readonly DateTime? _customerAppointmentStartDateTime;
            readonly DateTime? _customerAppointmentEndDateTime;
            readonly int _customerAppointmentID;

            /// <summary>
            /// False until DataPortal_Execute runs; only the instance returned by the portal holds
            /// the result.
            /// </summary>
            bool _isExist;
            public bool IsExist
            {
                get { return _isExist; }
            }

            public CustomerAppointmentIsExistsCommand(int assetID, DateTime customerAppointmentStartDateTime, DateTime customerAppointmentEndDateTime, int customerAppointmentID)
            {
                _assetID = assetID;
                // Both ends are converted with Function.ToUtc, so callers pass local times such as
                // the CustomerAppointmentDateTime getter returns.
                _customerAppointmentStartDateTime = Function.ToUtc(customerAppointmentStartDateTime);
                _customerAppointmentEndDateTime = Function.ToUtc(customerAppointmentEndDateTime);
                _customerAppointmentID = customerAppointmentID;
            }

            protected override void DataPortal_Execute()
            {
                using (var cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "maint.CustomerAppointmentIsExists"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_AssetID", _assetID));

                        if (_customerAppointmentStartDateTime.HasValue)
                            cmd.Parameters.Add(cm.CreateParameter("@p_CustomerAppointmentStartDateTime", _customerAppointmentStartDateTime));

                        if (_customerAppointmentEndDateTime.HasValue)
                            cmd.Parameters.Add(cm.CreateParameter("@p_CustomerAppointmentEndDateTime", _customerAppointmentEndDateTime));

                        // The ID is sent only when it is above 0, so a new appointment with ID 0
                        // sends no ID parameter.
                        if (_customerAppointmentID > 0)
                            cmd.Parameters.Add(cm.CreateParameter("@p_CustomerAppointmentID", _customerAppointmentID));

                        // Any result other than a null reference counts as a clash; only a null
                        // result yields false.
                        if (cmd.ExecuteScalar() != null)
                        {
                            _isExist = true;
                        }
                        else
                        {
                            _isExist = false;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
