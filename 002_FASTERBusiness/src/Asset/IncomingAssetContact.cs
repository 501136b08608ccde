/*
 * Represents one contact person linked to an incoming asset and writes that contact to the
 * database. The contact carries email and text permission flags and an optional start and end
 * date. NewAssetContact or NewChildAssetContact create a new contact, and both give it an empty
 * IncomingAssetContactRoleList. Saving is started from outside: IncomingAssetContactList.Insert
 * calls Insert here for each new contact. Insert runs faster.AssetContactInsert, reads the
 * generated ContactID from its output parameter, and passes that id to the role list so each new
 * role is stored under this contact.
 */
using System;
using Csla;
using System.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using System.Linq.Expressions;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class IncomingAssetContact : BusinessBase<IncomingAssetContact>
    {
        #region Business Methods

        /// <summary>
        /// ContactID has no setter; it is 0 on a new contact, gets its value only from the output
        /// parameter in Insert, and is what GetIdValue returns.
        /// </summary>
        private static readonly PropertyInfo<int> ContactIDProperty = RegisterProperty<int>(c => c.ContactID);
        public int ContactID
        {
            get { return GetProperty(ContactIDProperty); }
        }

        private static readonly PropertyInfo<int> PersonIDProperty = RegisterProperty<int>(c => c.PersonID);
        public int PersonID
        {
            get { return GetProperty(PersonIDProperty); }
            set { SetProperty(PersonIDProperty, value); }
        }

        /// <summary>
        /// Insert sends the asset id passed in by its caller, not the value of this property.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetID", "Asset ID"));
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// FirstName, LastName, PrimaryPhone, AlternatePhone, Fax and Email have getters only, and
        /// Insert sends none of them to the stored procedure.
        /// </summary>
        private static readonly PropertyInfo<string> FirstNameProperty = RegisterProperty<string>(c => c.FirstName);
        public string FirstName
        {
            get { return GetProperty(FirstNameProperty); }
        }

        private static readonly PropertyInfo<string> LastNameProperty = RegisterProperty<string>(c => c.LastName);
        public string LastName
        {
            get { return GetProperty(LastNameProperty); }
        }

        private static readonly PropertyInfo<string> PrimaryPhoneProperty = RegisterProperty<string>(c => c.PrimaryPhone);
        public string PrimaryPhone
        {
            get { return GetProperty(PrimaryPhoneProperty); }
        }

        private static readonly PropertyInfo<string> AlternatePhoneProperty = RegisterProperty<string>(c => c.AlternatePhone);
        public string AlternatePhone
        {
            get { return GetProperty(AlternatePhoneProperty); }
        }

        private static readonly PropertyInfo<string> FaxProperty = RegisterProperty<string>(c => c.Fax);
        public string Fax
        {
            get { return GetProperty(FaxProperty); }
        }

        private static readonly PropertyInfo<string> EmailProperty = RegisterProperty<string>(c => c.Email);
        public string Email
        {
            get { return GetProperty(EmailProperty); }
        }

        private static readonly PropertyInfo<bool> CanEmailPMProperty = RegisterProperty<bool>(new PropertyInfo<bool>("CanEmailPM", "Can Email PM"));
        public bool CanEmailPM
        {
            get { return GetProperty(CanEmailPMProperty); }
            set { SetProperty(CanEmailPMProperty, value); }
        }

        private static readonly PropertyInfo<DateTime?> ContactStartDateProperty = RegisterProperty<DateTime?>(new PropertyInfo<DateTime?>("ContactStartDate", "Contact Start Date"));
        public DateTime? ContactStartDate
        {
            // The stored value is whatever Function.ToUtc returned in the setter, and the getter
            // passes it back through Function.ToLocalTime; Insert reads the stored form directly
            // with ReadProperty, not this getter.
            get { return Function.ToLocalTime(GetProperty(ContactStartDateProperty)); }
            set { SetProperty(ContactStartDateProperty, Function.ToUtc(value)); }
        }

        private static readonly PropertyInfo<DateTime?> ContactEndDateProperty = RegisterProperty<DateTime?>(new PropertyInfo<DateTime?>("ContactEndDate", "Contact End Date"));
        public DateTime? ContactEndDate
        {
            get { return Function.ToLocalTime(GetProperty(ContactEndDateProperty)); }
            set { SetProperty(ContactEndDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Read-only; the list object is loaded once by DataPortal_Create or Child_Create, and
        /// roles are then added or removed through the list's own methods.
        /// </summary>
        private static readonly PropertyInfo<IncomingAssetContactRoleList> AssetContactRoleListProperty = RegisterProperty<IncomingAssetContactRoleList>(new PropertyInfo<IncomingAssetContactRoleList>("AssetContactRoleList", "Asset Contact Role List"));
        public IncomingAssetContactRoleList AssetContactRoleList
        {
            get { return GetProperty(AssetContactRoleListProperty); }
        }

        private static readonly PropertyInfo<bool> CanEmailServiceProperty = RegisterProperty<bool>(c => c.CanEmailService);
        public bool CanEmailService
        {
            get { return GetProperty(CanEmailServiceProperty); }
            set { SetProperty(CanEmailServiceProperty, value); }
        }

        private static readonly PropertyInfo<bool> CanEmailAlertsProperty = RegisterProperty<bool>(c => c.CanEmailAlerts);
        public bool CanEmailAlerts
        {
            get { return GetProperty(CanEmailAlertsProperty); }
            set { SetProperty(CanEmailAlertsProperty, value); }
        }

        private static readonly PropertyInfo<bool> CanEmailAppointmentProperty = RegisterProperty<bool>(c => c.CanEmailAppointment);
        public bool CanEmailAppointment
        {
            get { return GetProperty(CanEmailAppointmentProperty); }
            set { SetProperty(CanEmailAppointmentProperty, value); }
        }

        private static readonly PropertyInfo<bool> CanTextPMProperty = RegisterProperty<bool>(c => c.CanTextPM);
        public bool CanTextPM
        {
            get { return GetProperty(CanTextPMProperty); }
            set { SetProperty(CanTextPMProperty, value); }
        }

        private static readonly PropertyInfo<bool> CanTextServiceProperty = RegisterProperty<bool>(c => c.CanTextService);
        public bool CanTextService
        {
            get { return GetProperty(CanTextServiceProperty); }
            set { SetProperty(CanTextServiceProperty, value); }
        }

        private static readonly PropertyInfo<bool> CanTextAlertsProperty = RegisterProperty<bool>(c => c.CanTextAlerts);
        public bool CanTextAlerts
        {
            get { return GetProperty(CanTextAlertsProperty); }
            set { SetProperty(CanTextAlertsProperty, value); }
        }

        private static readonly PropertyInfo<bool> CanTextAppointmentProperty = RegisterProperty<bool>(c => c.CanTextAppointment);
        public bool CanTextAppointment
        {
            get { return GetProperty(CanTextAppointmentProperty); }
            set { SetProperty(CanTextAppointmentProperty, value); }
        }

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // A new contact starts with PersonID 0, which fails this rule, so the contact counts
            // as broken once rules are checked until a PersonID of 1 or more is set; for example,
            // 42 passes.
            BusinessRules.AddRule(new MinValue<int>(PersonIDProperty, 1));
        }
        #endregion

        #region Constructors

        /// <summary>
        /// The data portal uses this constructor when it runs DataPortal_Create or Child_Create.
        /// </summary>
        private IncomingAssetContact()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Marks the contact as a child and as already existing, so
        /// IncomingAssetContactList.Insert, which handles only new children, skips it.
        /// </summary>
        internal IncomingAssetContact(NullableDataReader rdr)
        {
            MarkAsChild();
            MarkOld();
        }
        #endregion

        #region Overrides

        /// <summary>
        /// The identity is the ContactID alone, so every unsaved contact shares the id 0 until
        /// Insert loads the generated value.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(ContactIDProperty);
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// All four checks return true unconditionally, so the SecurityException branches in the
        /// factory methods are never taken as the code stands.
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

        #region Factory Methods - Note: all require static Data Access methods

        /// <summary>
        /// Goes through DataPortal.Create, which ends in DataPortal_Create below.
        /// </summary>
        public static IncomingAssetContact NewAssetContact()
        {
            if (!IncomingAssetContact.CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetContact"));
            return DataPortal.Create<IncomingAssetContact>();
        }

        /// <summary>
        /// Goes through DataPortal.CreateChild, which ends in Child_Create below, so the contact is
        /// created as a child of its list.
        /// </summary>
        public static IncomingAssetContact NewChildAssetContact()
        {
            if (!IncomingAssetContact.CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetContact"));

            return DataPortal.CreateChild<IncomingAssetContact>();
        }

        /// <summary>
        /// RunLocal keeps creation on the calling side instead of sending it to a remote data
        /// portal, which is possible because no database access is needed here.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            LoadProperty(AssetContactRoleListProperty, IncomingAssetContactRoleList.NewAssetContactRoleList());
            CheckObjectRules();
        }

        [RunLocal]
        protected override void Child_Create()
        {
            LoadProperty(AssetContactRoleListProperty, IncomingAssetContactRoleList.NewAssetContactRoleList());
            CheckObjectRules();
        }

        #endregion

        #region Shared methods

        /// <summary>
        /// The caller supplies the asset id and must already hold the new asset's key. The whole
        /// save runs inside one connection manager obtained with a null argument: the contact row
        /// first, then its roles.
        /// </summary>
        internal void Insert(int incomingAssetID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactInsert"))
                {

                    // Output parameter that receives the ContactID generated for the new row; it
                    // is read back after execution.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ContactID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", ReadProperty(PersonIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", incomingAssetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CanEmailPM", ReadProperty(CanEmailPMProperty)));
                    // Both dates go to the database in their stored form, the value produced by
                    // Function.ToUtc when it was set, and may be null.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContactStartDate", ReadProperty(ContactStartDateProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContactEndDate", ReadProperty(ContactEndDateProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CanEmailService", ReadProperty(CanEmailServiceProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CanEmailAlerts", ReadProperty(CanEmailAlertsProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CanEmailAppointment", ReadProperty(CanEmailAppointmentProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CanTextPM", ReadProperty(CanTextPMProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CanTextService", ReadProperty(CanTextServiceProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CanTextAlerts", ReadProperty(CanTextAlertsProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CanTextAppointment", ReadProperty(CanTextAppointmentProperty)));

                    // The affected-row count is checked, and ExceptionResources.AssetContactNew is
                    // the message supplied for a failure. The false flag differs from the true
                    // used in IncomingAssetContactRole.Insert.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.AssetContactNew, this);
                    
                    // LoadProperty is used because ContactID has no setter, and loading the
                    // database key should not go through the normal set path.
                    LoadProperty(ContactIDProperty, (int)cmd.Parameters["@p_ContactID"].Value);
                    // Roles are inserted only after the ContactID is known, because each role row
                    // is written with this id; reversing these two steps would send 0 to every
                    // role.
                    ReadProperty(AssetContactRoleListProperty).Insert(ReadProperty(ContactIDProperty));
                    // Marking the contact old makes IsNew false, so a later
                    // IncomingAssetContactList.Insert will not insert this contact a second time.
                    MarkOld();
                }
            }
        }
        #endregion
    }
}
