/*
 * Represents one customer portal service request as a CSLA editable business object. Its fields
 * are registered CSLA properties; Fetch fills them from the Maint.RequestGet stored procedure, and
 * insert, update and delete go through the Maint.RequestInsert, Maint.RequestUpdate and
 * Maint.RequestDelete procedures inside transaction scopes. Two child lists of requested services
 * are written after the parent row through UpdateChildren. Optimistic concurrency depends on
 * Crc32: a checksum of the whole field state is stored after every fetch, insert and update.
 * Before an update or delete, CheckConcurrency rebuilds a fresh copy from the database and
 * compares the two checksums. Delete also clears a linked alert.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Data;
using Csla;
using System.Reflection;
using System.Linq;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Business.Maintenance;
using System.Data.SqlTypes;

namespace FASTER.Business.CustomerPortal
{
    /// <summary>
    /// The class is Serializable so the CSLA data portal and undo support can serialize it. All
    /// state lives in the registered properties below, which CSLA's field manager reads and writes.
    /// </summary>
    [Serializable()]
    public class Request : BusinessBase<Request>
    {
        #region Business Properties and Methods

        #region Properties

        private static PropertyInfo<int> RequestIDProperty = RegisterProperty<int>(typeof(Request), new PropertyInfo<int>("RequestID", "Request ID"));
        public int RequestID
        {
            get
            {
                return GetProperty(RequestIDProperty);
            }
        }

        /// <summary>
        /// AddBusinessRules requires AssetID to be at least 1, so a new request holding 0 is
        /// invalid until an asset is set. NewRequest(int) does not store its argument here; that
        /// argument only selects the scheduled service list.
        /// </summary>
        private static PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(Request), new PropertyInfo<int>("AssetID", "Asset ID"));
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
        /// Read-only display value that only Fetch loads. It is never sent back to the database.
        /// </summary>
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        /// <summary>
        /// PersonID is nullable and is sent on both insert and update through SetParameters.
        /// </summary>
        private static readonly PropertyInfo<Nullable<int>> PersonIDProperty = RegisterProperty<Nullable<int>>(c => c.PersonID);
        public Nullable<int> PersonID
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
        /// DriverPersonID is sent only by DataPortal_Insert, not by SetParameters, so
        /// DataPortal_Update does not write a changed value.
        /// </summary>
        private static readonly PropertyInfo<Nullable<int>> DriverPersonIDProperty = RegisterProperty<Nullable<int>>(c => c.DriverPersonID);
        public Nullable<int> DriverPersonID
        {
            get
            {
                return GetProperty(DriverPersonIDProperty);
            }
            set
            {
                SetProperty(DriverPersonIDProperty, value);
            }
        }

        /// <summary>
        /// MaintShopID has the same minimum-of-1 rule as AssetID, so the default 0 leaves a new
        /// request invalid.
        /// </summary>
        private static PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>(typeof(Request), new PropertyInfo<int>("MaintShopID", "Maint Shop ID"));
        public int MaintShopID
        {
            get
            {
                return GetProperty(MaintShopIDProperty);
            }
            set
            {
                SetProperty(MaintShopIDProperty, value);
            }
        }

        /// <summary>
        /// The setter stores the value after ToUtc and the getter returns ToLocalTime of the stored
        /// value. Fetch loads the database value directly, and SetParameters sends the stored form
        /// rather than the local one.
        /// </summary>
        private static PropertyInfo<System.DateTime> RequestDateProperty = RegisterProperty<System.DateTime>(typeof(Request), new PropertyInfo<System.DateTime>("RequestDate", "Request Date"));
        public System.DateTime RequestDate
        {
            get
            {
                return GetProperty(RequestDateProperty).ToLocalTime();
            }
            set
            {
                SetProperty(RequestDateProperty, value.ToUtc());
            }
        }

        /// <summary>
        /// FirstName and LastName are both required and limited to 50 characters by
        /// AddBusinessRules.
        /// </summary>
        private static PropertyInfo<string> FirstNameProperty = RegisterProperty<string>(typeof(Request), new PropertyInfo<string>("FirstName", "First Name"));
        public string FirstName
        {
            get
            {
                return GetProperty(FirstNameProperty);
            }
            set
            {
                SetProperty(FirstNameProperty, value);
            }
        }

        private static PropertyInfo<string> LastNameProperty = RegisterProperty<string>(typeof(Request), new PropertyInfo<string>("LastName", "Last Name"));
        public string LastName
        {
            get
            {
                return GetProperty(LastNameProperty);
            }
            set
            {
                SetProperty(LastNameProperty, value);
            }
        }

        /// <summary>
        /// Email is required and may be up to 512 characters.
        /// </summary>
        private static PropertyInfo<string> EmailProperty = RegisterProperty<string>(typeof(Request), new PropertyInfo<string>("Email", "Email"));
        public string Email
        {
            get
            {
                return GetProperty(EmailProperty);
            }
            set
            {
                SetProperty(EmailProperty, value);
            }
        }
        /// <summary>
        /// CustomData has no rule attached. Fetch reads it with GetString rather than the nullable
        /// variant, and it is sent on both insert and update.
        /// </summary>
        private static PropertyInfo<string> CustomDataProperty = RegisterProperty<string>(typeof(Request), new PropertyInfo<string>("CustomData", "CustomData"));
        public string CustomData
        {
            get
            {
                return GetProperty(CustomDataProperty);
            }
            set
            {
                SetProperty(CustomDataProperty, value);
            }
        }

        /// <summary>
        /// Phone is required and limited to 30 characters.
        /// </summary>
        private static PropertyInfo<string> PhoneProperty = RegisterProperty<string>(typeof(Request), new PropertyInfo<string>("Phone", "Phone"));
        public string Phone
        {
            get
            {
                return GetProperty(PhoneProperty);
            }
            set
            {
                SetProperty(PhoneProperty, value);
            }
        }

        /// <summary>
        /// Comment is the only optional text field with a length rule (500). Fetch reads it with
        /// GetNullableString.
        /// </summary>
        private static PropertyInfo<string> CommentProperty = RegisterProperty<string>(typeof(Request), new PropertyInfo<string>("Comment", "Comment"));
        public string Comment
        {
            get
            {
                return GetProperty(CommentProperty);
            }
            set
            {
                SetProperty(CommentProperty, value);
            }
        }


        /// <summary>
        /// IsLoaner is sent on both insert and update through SetParameters.
        /// </summary>
        private static PropertyInfo<bool> IsLoanerProperty = RegisterProperty<bool>(typeof(Request), new PropertyInfo<bool>("IsLoaner", "Is Loaner"));
        public bool IsLoaner
        {
            get
            {
                return GetProperty(IsLoanerProperty);
            }
            set
            {
                SetProperty(IsLoanerProperty, value);
            }
        }

        /// <summary>
        /// Read-only shop description that Fetch loads for display. It is not sent on save.
        /// </summary>
        private static readonly PropertyInfo<string> MaintShopDescProperty = RegisterProperty<string>(c => c.MaintShopDesc);
        public string MaintShopDesc
        {
            get
            {
                return GetProperty(MaintShopDescProperty);
            }
        }

        private static PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(Request), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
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

        private static PropertyInfo<System.DateTime> CreatedDateProperty = RegisterProperty<System.DateTime>(typeof(Request), new PropertyInfo<System.DateTime>("CreatedDate", "Created Date"));
        public System.DateTime CreatedDate
        {
            get
            {
                return GetProperty(CreatedDateProperty).ToLocalTime();
            }
        }

        /// <summary>
        /// CreatedUserID is stamped from the current identity in both create methods and is sent
        /// only on insert.
        /// </summary>
        private static PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(Request), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID
        {
            get
            {
                return GetProperty(CreatedUserIDProperty);
            }
        }

        private static PropertyInfo<System.DateTime> ModifiedDateProperty = RegisterProperty<System.DateTime>(typeof(Request), new PropertyInfo<System.DateTime>("ModifiedDate", "Modified Date"));
        public System.DateTime ModifiedDate
        {
            get
            {
                return GetProperty(ModifiedDateProperty).ToLocalTime();
            }
        }

        /// <summary>
        /// SetParameters overwrites ModifiedUserID with the current user before each insert or
        /// update, so any loaded value is replaced on save.
        /// </summary>
        private static PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(Request), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        public int ModifiedUserID
        {
            get
            {
                return GetProperty(ModifiedUserIDProperty);
            }
        }

        /// <summary>
        /// Both create overloads start this child list empty. Fetch reloads it by RequestID, and
        /// UpdateChildren saves it after the parent row has been written.
        /// </summary>
        private static PropertyInfo<RequestServiceList> RequestServiceListProperty = RegisterProperty<RequestServiceList>(typeof(Request), new PropertyInfo<RequestServiceList>("RequestServiceList", "Request Service List"));
        public RequestServiceList RequestServiceList
        {
            get
            {
                return GetProperty(RequestServiceListProperty);
            }
            set
            {
                SetProperty(RequestServiceListProperty, value);
            }
        }

        /// <summary>
        /// This list follows the same lifecycle as RequestServiceList: it is created empty, fetched
        /// by RequestID and saved in UpdateChildren.
        /// </summary>
        private static readonly PropertyInfo<RequestOtherServiceList> RequestOtherServiceListProperty = RegisterProperty<RequestOtherServiceList>(c => c.RequestOtherServiceList);
        public RequestOtherServiceList RequestOtherServiceList
        {
            get { return GetProperty(RequestOtherServiceListProperty); }
            set { SetProperty(RequestOtherServiceListProperty, value); }
        }

        /// <summary>
        /// RequestOtherServiceID is loaded by Fetch only and is not part of the saved parameters.
        /// </summary>
        private static readonly PropertyInfo<Nullable<int>> RequestOtherServiceIDProperty = RegisterProperty<Nullable<int>>(c => c.RequestOtherServiceID);
        public Nullable<int> RequestOtherServiceID
        {
            get { return GetProperty(RequestOtherServiceIDProperty); }
            set { SetProperty(RequestOtherServiceIDProperty, value); }
        }

        /// <summary>
        /// This list has no setter and only DataPortal_Create(int) loads it, for the asset passed
        /// to NewRequest(int). Requests from NewRequest() or Get leave it null, and
        /// AddRequestService then skips its duplicate check.
        /// </summary>
        private static PropertyInfo<RequestServiceList> ScheduledRequestServiceListProperty = RegisterProperty<RequestServiceList>(typeof(Request), new PropertyInfo<RequestServiceList>("ScheduledRequestServiceList", "Scheduled Request Service List"));
        public RequestServiceList ScheduledRequestServiceList
        {
            get
            {
                return GetProperty(ScheduledRequestServiceListProperty);
            }
        }

        /// <summary>
        /// Crc32 holds the FieldManager checksum taken after Fetch, insert and update.
        /// CheckConcurrency compares it with the checksum of a freshly fetched copy.
        /// </summary>
        [NotUndoable]
        private static PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(Request), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get
            {
                return GetProperty(Crc32Property);
            }
        }

        #endregion

        #region PermaBuilder

        /// <summary>
        /// RequestUrgencyID is sent on insert and update. The matching description below is only
        /// loaded by Fetch.
        /// </summary>
        private static readonly PropertyInfo<Nullable<int>> RequestUrgencyIDProperty = RegisterProperty<Nullable<int>>(c => c.RequestUrgencyID);
        public Nullable<int> RequestUrgencyID
        {
            get { return GetProperty(RequestUrgencyIDProperty); }
            set { SetProperty(RequestUrgencyIDProperty, value); }
        }

        private static readonly PropertyInfo<string> RequestUrgencyDescProperty = RegisterProperty<string>(c => c.RequestUrgencyDesc);
        public string RequestUrgencyDesc
        {
            get { return GetProperty(RequestUrgencyDescProperty); }
        }


        /// <summary>
        /// Organization and OrganizationDesc are read-only values from Fetch. OrganizationEx is
        /// derived from them there.
        /// </summary>
        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
        }

        private static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(c => c.OrganizationDesc);
        public string OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }

        /// <summary>
        /// OrganizationEx is built in Fetch as "desc [code]". For example, OrganizationDesc "North"
        /// and Organization "A1" give "North [A1]".
        /// </summary>
        private static readonly PropertyInfo<string> OrganizationExProperty = RegisterProperty<string>(c => c.OrganizationEx);
        public string OrganizationEx
        {
            get { return GetProperty(OrganizationExProperty); }
        }

        /// <summary>
        /// AlertID of Alert, not part of Request transaction
        /// </summary>
        public static readonly PropertyInfo<Nullable<int>> AlertIDProperty = RegisterProperty<Nullable<int>>(c => c.AlertID);
        /// <summary>
        /// The private setter uses LoadProperty, so assignments skip rules and change tracking.
        /// Only Fetch sets it, and DataPortal_Delete reads it to decide whether to clear the alert.
        /// </summary>
        public Nullable<int> AlertID
        {
            get { return GetProperty(AlertIDProperty); }
            private set { LoadProperty(AlertIDProperty, value); }
        }

        /// <summary>
        /// AlertCode and AlertDescription are read-only values that Fetch loads. Neither is saved.
        /// </summary>
        private static readonly PropertyInfo<string> AlertCodeProperty = RegisterProperty<string>(c => c.AlertCode);
        public string AlertCode
        {
            get { return GetProperty(AlertCodeProperty); }
        }

        private static readonly PropertyInfo<string> AlertDescriptionProperty = RegisterProperty<string>(c => c.AlertDescription);
        public string AlertDescription
        {
            get { return GetProperty(AlertDescriptionProperty); }
        }

        /// <summary>
        /// The repair IDs and IsBillable below are read-only and come only from Fetch. None of them
        /// is sent on insert or update.
        /// </summary>
        private static readonly PropertyInfo<Nullable<int>> RepairGroupComponentActionIDProperty = RegisterProperty<Nullable<int>>(c => c.RepairGroupComponentActionID);
        public Nullable<int> RepairGroupComponentActionID
        {
            get { return GetProperty(RepairGroupComponentActionIDProperty); }
        }

        private static readonly PropertyInfo<Nullable<int>> RepairReasonIDProperty = RegisterProperty<Nullable<int>>(c => c.RepairReasonID);
        public Nullable<int> RepairReasonID
        {
            get { return GetProperty(RepairReasonIDProperty); }
        }

        private static readonly PropertyInfo<Nullable<int>> RepairScheduleIDProperty = RegisterProperty<Nullable<int>>(c => c.RepairScheduleID);
        public Nullable<int> RepairScheduleID
        {
            get { return GetProperty(RepairScheduleIDProperty); }
        }

        private static readonly PropertyInfo<Nullable<bool>> IsBillableProperty = RegisterProperty<Nullable<bool>>(c => c.IsBillable);
        public Nullable<bool> IsBillable
        {
            get { return GetProperty(IsBillableProperty); }
        }

        private static readonly PropertyInfo<Nullable<DateTime>> CustomerAppointmentDateTimeProperty = RegisterProperty<Nullable<DateTime>>(c => c.CustomerAppointmentDateTime);
        /// <summary>
        /// Uses the same conversion as RequestDate: ToUtc when set, ToLocalTime when read. It is
        /// sent on insert and update.
        /// </summary>
        public Nullable<DateTime> CustomerAppointmentDateTime
        {
            get { return GetProperty(CustomerAppointmentDateTimeProperty).ToLocalTime(); }
            set { SetProperty(CustomerAppointmentDateTimeProperty, value.ToUtc()); }
        }
        #endregion

        #region Validation Rules

        /// <summary>
        /// The rules cover the asset and shop IDs, the required contact fields and their lengths.
        /// Both create methods call CheckObjectRules, so a blank request starts with these rules
        /// broken.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(AssetIDProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(MaintShopIDProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(FirstNameProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(FirstNameProperty, 50));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(LastNameProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(LastNameProperty, 50));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(EmailProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(EmailProperty, 512));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(PhoneProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(PhoneProperty, 30));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(CommentProperty, 500));
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The private constructor lets the data portal build instances. Callers use the factory
        /// methods instead.
        /// </summary>
        private Request() { }
        /// <summary>
        /// CheckConcurrency uses this constructor to build a copy from an open reader. MarkOld
        /// flags it as an existing record before Fetch loads its fields and child lists.
        /// </summary>
        internal Request(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Returns a value indicating whether the user has Add permissions.
        /// </summary>
        public static bool CanAddObject()
        {
            // All four Can*Object methods return true for every caller, so the permission checks
            // in the factory methods and Save never throw as written.
            return true;
        }

        /// <summary>
        /// Returns a value indicating whether the user has Get permissions.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns a value indicating whether the user has Delete permissions.
        /// </summary>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Returns a value indicating whether the user has Edit permissions.
        /// </summary>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// DataPortal.Create with no criteria runs the parameterless DataPortal_Create.
        /// </summary>
        public static Request NewRequest()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Request"));
            return Csla.DataPortal.Create<Request>();
        }

        /// <summary>
        /// DataPortal.Create with an int runs DataPortal_Create(int). That overload treats the int
        /// as the asset whose scheduled services are loaded.
        /// </summary>
        public static Request NewRequest(int assetID)
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Request"));
            return Csla.DataPortal.Create<Request>(assetID);
        }

        /// <summary>
        /// DataPortal.Fetch runs DataPortal_Fetch(int), which throws a DataPortalException when no
        /// row matches the ID.
        /// </summary>
        public static Request Get(int requestID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Request"));
            return Csla.DataPortal.Fetch<Request>(requestID);
        }

        /// <summary>
        /// The checks form an else-if chain. A deleted object that passes the delete check, or a
        /// new one that passes the add check, still reaches the edit check, so CanEditObject is
        /// required for every save. Because Save is declared with new, a call through a
        /// BusinessBase reference skips these checks. base.Save then dispatches to insert, update
        /// or DeleteSelf.
        /// </summary>
        public new Request Save()
        {
            if (this.IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Request"));
            else if (this.IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Request"));
            else if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Request"));

            return base.Save();
        }

        /// <summary>
        /// Marking Obsolete with error set to true makes any call to this method a compile error.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void DeleteRequest(int requestID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Request"));
            Csla.DataPortal.Delete(new SingleCriteria<Request, int>(requestID));
        }

        #endregion

        /// <summary>
        /// RunLocal makes CSLA run this create on the calling side. The method does no database
        /// work. CheckObjectRules runs first so the blank object reports its broken rules
        /// immediately.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            LoadProperty(RequestServiceListProperty, RequestServiceList.NewRequestServiceList());
            LoadProperty(RequestOtherServiceListProperty, RequestOtherServiceList.NewRequestOtherServiceList());
        }

        /// <summary>
        /// The criteria is the asset ID from NewRequest(int). Apart from loading
        /// ScheduledRequestServiceList for that asset, this overload matches the parameterless
        /// create.
        /// </summary>
        private void DataPortal_Create(System.Int32 criteria)
        {
            CheckObjectRules();
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            LoadProperty(RequestServiceListProperty, RequestServiceList.NewRequestServiceList());
            LoadProperty(ScheduledRequestServiceListProperty, RequestServiceList.GetRequestServiceList(null, null, criteria, false));
            LoadProperty(RequestOtherServiceListProperty, RequestOtherServiceList.NewRequestOtherServiceList());
        }

        /// <summary>
        /// Reads a single row from Maint.RequestGet. If the procedure returns no rows, it throws
        /// instead of leaving a half-empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RequestGet"))
                {
                    command.Parameters.Add(ctx.CreateParameter("@p_RequestID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.RequestGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Columns are read by name and loaded with LoadProperty, so no rules or change
        /// notifications run. RequestID is loaded first because the child list fetches read it;
        /// Organization and OrganizationDesc come before OrganizationEx, and the checksum is taken
        /// last.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(RequestIDProperty, rdr.GetInt32("RequestID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
            LoadProperty(PersonIDProperty, rdr.GetNullableInt32("PersonID"));
            LoadProperty(DriverPersonIDProperty, rdr.GetNullableInt32("DriverPersonID"));
            LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty(RequestDateProperty, rdr.GetDateTime("RequestDate"));
            LoadProperty(FirstNameProperty, rdr.GetString("FirstName"));
            LoadProperty(LastNameProperty, rdr.GetString("LastName"));
            LoadProperty(PhoneProperty, rdr.GetString("Phone"));
            LoadProperty(EmailProperty, rdr.GetString("Email"));
            LoadProperty(CommentProperty, rdr.GetNullableString("Comment"));
            LoadProperty(IsLoanerProperty, rdr.GetBoolean("IsLoaner"));
            LoadProperty(MaintShopDescProperty, rdr.GetString("MaintShopDesc"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(RequestUrgencyIDProperty, rdr.GetNullableInt32("RequestUrgencyID"));
            LoadProperty(RequestUrgencyDescProperty, rdr.GetNullableString("RequestUrgencyDesc"));

            // Both child lists are fetched with the RequestID that was just loaded, while this
            // reader is still open.
            LoadProperty(RequestServiceListProperty, RequestServiceList.GetRequestServiceList(ReadProperty(RequestIDProperty), null, null, null));
            LoadProperty(RequestOtherServiceListProperty, RequestOtherServiceList.GetRequestOtherServiceList(ReadProperty(RequestIDProperty)));
            LoadProperty(RequestOtherServiceIDProperty, rdr.GetNullableInt32("RequestOtherServiceID"));

            #region PermaBuilder
            LoadProperty(OrganizationProperty, rdr.GetString("Organization"));
            LoadProperty(OrganizationDescProperty, rdr.GetString("OrganizationDesc"));
            LoadProperty(OrganizationExProperty, string.Format("{0} [{1}]", ReadProperty(OrganizationDescProperty), ReadProperty(OrganizationProperty)));
            LoadProperty(AlertCodeProperty, rdr.GetNullableString("AlertCode"));
            LoadProperty(AlertDescriptionProperty, rdr.GetNullableString("AlertDescription"));
            LoadProperty(RepairGroupComponentActionIDProperty, rdr.GetNullableInt32("RepairGroupComponentActionID"));
            LoadProperty(RepairReasonIDProperty, rdr.GetNullableInt32("RepairReasonID"));
            LoadProperty(RepairScheduleIDProperty, rdr.GetNullableInt32("RepairScheduleID"));
            LoadProperty(IsBillableProperty, rdr.GetNullableBoolean("IsBillable"));
            LoadProperty(CustomerAppointmentDateTimeProperty, rdr.GetNullableDateTime("CustomerAppointmentDateTime"));

            // The private setter is used inside BypassPropertyChecks, so this assignment runs
            // without property authorization or rule checks.
            using (BypassPropertyChecks)
            {
                AlertID = rdr.GetNullableInt32("AlertID");
            }
            LoadProperty(CustomDataProperty, rdr.GetString("CustomData"));
            #endregion
            // The checksum is taken after every field and both child lists are loaded, so it
            // covers the whole loaded state, as it does after a save. CheckConcurrency compares
            // against a freshly fetched copy built by this same method.
            LoadProperty(Crc32Property, FieldManager.GetChecksum());
        }

        /// <summary>
        /// Insert and update share these parameters. Each caller adds its own: RequestID,
        /// CreatedUserID, DriverPersonID and the CreatedDate output on insert, or RequestID and
        /// IsObsolete on update.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // The cast assumes the current principal's identity is a ZENNOTIAIdentity; any other
            // identity type throws an InvalidCastException here.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            // Both callers read this output parameter back into ModifiedDate after the command
            // runs.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopID", ReadProperty(MaintShopIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RequestDate", ReadProperty(RequestDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FirstName", ReadProperty(FirstNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LastName", ReadProperty(LastNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Email", ReadProperty(EmailProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Phone", ReadProperty(PhoneProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Comment", ReadProperty(CommentProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", ReadProperty(PersonIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsLoaner", ReadProperty(IsLoanerProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RequestUrgencyID", ReadProperty(RequestUrgencyIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CustomerAppointmentDateTime", ReadProperty(CustomerAppointmentDateTimeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CustomData", ReadProperty(CustomDataProperty)));
        }

        /// <summary>
        /// TransactionScope makes the parent row and both child lists commit together. If any step
        /// throws, the whole insert rolls back.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            Logger.Info("Request DataPortal_Insert");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RequestInsert"))
                {
                    SetParameters(ctx, command);
                    command.Parameters.Add(ctx.CreateOutParameter("@p_RequestID", DbType.Int32));
                    command.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    command.Parameters.Add(ctx.CreateParameter("@p_DriverPersonID", ReadProperty(DriverPersonIDProperty)));
                    command.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    // The output parameters only hold values after ExecuteNonQuery. RequestID must
                    // be loaded before UpdateChildren, which passes this object as the parent.
                    command.ExecuteNonQuery(true).CheckRowsAffected(true, ExceptionResources.RequestNew, this);
                    LoadProperty(RequestIDProperty, (int)command.Parameters["@p_RequestID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)command.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)command.Parameters["@p_ModifiedDate"].Value);

                    UpdateChildren();
                    // The checksum is taken after the children are saved, so Crc32 covers the same
                    // state that Fetch would produce for a later CheckConcurrency.
                    LoadProperty(Crc32Property, FieldManager.GetChecksum());
                }
            }
        }

        /// <summary>
        /// Each child list is saved through the data portal with this request as its parent
        /// argument: requested services first, then other services.
        /// </summary>
        private void UpdateChildren()
        {
            Logger.Info("RequestService UpdateChildren");
            DataPortal.UpdateChild(ReadProperty(RequestServiceListProperty), this);
            DataPortal.UpdateChild(ReadProperty(RequestOtherServiceListProperty), this);

        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("Request DataPortal_Update");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Checking concurrency before building the command means a row that changed since
                // this object was loaded or saved throws here, and nothing gets written.
                CheckConcurrency(ReadProperty(RequestIDProperty));
                using (CommandWrapper command = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RequestUpdate"))
                {
                    // RequestID and IsObsolete are added only for the update. SetParameters
                    // supplies the rest.
                    command.Parameters.Add(ctx.CreateParameter("@p_RequestID", ReadProperty(RequestIDProperty)));
                    command.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
                    SetParameters(ctx, command);

                    command.ExecuteNonQuery(true).CheckRowsAffected(true, ExceptionResources.RequestUpdate, this);
                    LoadProperty(ModifiedDateProperty, (DateTime)command.Parameters["@p_ModifiedDate"].Value);

                    UpdateChildren();
                    LoadProperty(Crc32Property, FieldManager.GetChecksum());
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Save calls this when the object is marked deleted. It passes the object's own
            // RequestID to DataPortal_Delete.
            Logger.Info("Request DataPortal_DeleteSelf");
            this.DataPortal_Delete(ReadProperty(RequestIDProperty));
        }

        /// <summary>
        /// The steps run in a fixed order: concurrency check, child rows, the request row, and then
        /// the alert. Since the method reads this object's Crc32 and AlertID, the instance must be
        /// the one that was loaded or saved.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected void DataPortal_Delete(int criteria)
        {
            Logger.Info("Request DataPortal_Delete");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);

                // Cascade delete request service
                RequestService.DeleteRequestService(criteria, null);
                RequestOtherService.DeleteRequestOtherService(criteria, null);

                using (CommandWrapper command = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RequestDelete"))
                {
                    command.Parameters.Add(ctx.CreateParameter("@p_RequestID", criteria));
                    command.ExecuteNonQuery(true).CheckRowsAffected(true, ExceptionResources.RequestDelete, this);
                }

                // AlertID is nullable, and a lifted comparison with null is false. So the alert is
                // cleared only when AlertID holds a positive value.
                if (AlertID > 0)
                {
                    ClearAlert();
                }
            }
        }

        #region PermaBuilder

        /// <summary>
        /// Returns false, without adding anything, when repairRequestID is already in the scheduled
        /// list. For example, 42 returns false if a scheduled item has RepairRequestID 42. A null
        /// repairRequestID, or a request with no scheduled list, is always added. The child gets
        /// the current RequestID, which is 0 before the first save.
        /// </summary>
        public bool AddRequestService(int? repairRequestID, bool isPending)
        {
            RequestServiceList requestServiceList = ReadProperty(RequestServiceListProperty);
            if (repairRequestID.HasValue && ReadProperty(ScheduledRequestServiceListProperty) != null && (from requestService in ReadProperty(ScheduledRequestServiceListProperty) where requestService.RepairRequestID == repairRequestID select repairRequestID).Any())
                return false;
            requestServiceList.Add(ReadProperty(RequestIDProperty), repairRequestID, isPending);
            return true;
        }

        public bool AddRequestOtherService(string otherServiceDesc, bool isPending)
        {
            // This method does no duplicate check and always returns true.
            RequestOtherServiceList requestOtherServiceList = ReadProperty(RequestOtherServiceListProperty);
            requestOtherServiceList.Add(ReadProperty(RequestIDProperty), otherServiceDesc, isPending);
            return true;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Rebuilds a copy of the stored request and compares checksums. It throws EntityNotExist
        /// when the row is gone and ConcurrencyException when the stored state differs from what
        /// this object last loaded or saved.
        /// </summary>
        private void CheckConcurrency(int requestID)
        {
            Request savedRequest = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RequestGet"))
                {
                    command.Parameters.Add(ctx.CreateParameter("@p_RequestID", requestID));

                    using (NullableDataReader rdr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                            savedRequest = new Request(rdr);
                    }
                }
            }

            if (Object.Equals(savedRequest, null))
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "Request"), this);

            if (!ReadProperty(Crc32Property).Equals(savedRequest.Crc32))
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "Request"), this);
        }

        /// <summary>
        /// Fetches the linked alert by AlertID, marks it cleared, sets its RequestID to 0 and saves
        /// it separately. DataPortal_Delete calls this only after the request row is deleted.
        /// </summary>
        private void ClearAlert()
        {
            Alert alert = Alert.Get(new AlertCriteria
            {
                AlertID = AlertID
            });

            alert.IsCleared = true;
            alert.RequestID = 0;
            alert.Save();
        }

        /// <summary>
        /// A CSLA command object. Its fields carry the inputs to DataPortal_Execute and bring
        /// RequestID back to the caller.
        /// </summary>
        [Serializable]
        private class RequestIDGetCommand : CommandBase<RequestIDGetCommand>
        {
            int _pendingRepairID;
            int _requestID;
            bool _isPending;
            public int RequestID
            {
                get { return _requestID; }
            }

            public RequestIDGetCommand(int pendingRepairID, bool isPending)
            {
                _pendingRepairID = pendingRepairID;
                _isPending = isPending;
            }

            /// <summary>
            /// Runs Maint.RequestGet with the pending repair parameters and reads RequestID from
            /// the first row. When there are no rows, _requestID stays 0.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper command = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RequestGet"))
                    {
                        command.Parameters.Add(ctx.CreateParameter("@p_PendingRepairID", _pendingRepairID));
                        command.Parameters.Add(ctx.CreateParameter("@p_IsPending", _isPending));

                        using (NullableDataReader rdr = new NullableDataReader(command.ExecuteReader(true)))
                        {
                            if (rdr.Read())
                            {
                                _requestID = rdr.GetInt32("RequestID");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// DataPortal.Execute returns the executed command, so the result is read from that
        /// returned instance. The result is 0 when no row matched.
        /// </summary>
        static public int RequestIDGet(int pendingRepairID, bool isPending)
        {
            RequestIDGetCommand requestIDGetCommand = DataPortal.Execute(new RequestIDGetCommand(pendingRepairID, isPending));
            return requestIDGetCommand.RequestID;
        }
        #endregion

        #endregion
    }
}
