using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.BusinessInfo;

namespace FASTER.Business.Asset
{
	/// <summary>
	/// AssetContact (edit root child).<br/>
	/// This is a generated <see cref="AssetContact"/> business object.
	/// This class is a root object.
	/// </summary>
	/// <remarks>
	/// This class contains one child collection: <see cref="AssetContact.AssetContactRoleList"/> of type <see cref="AssetContactRoleList"/> (1:M relation to <see cref="AssetContactRole"/>)
	/// </remarks>
	[Serializable()]
	public class AssetContactFromTemplate : BusinessBase<AssetContactFromTemplate>
	{
		#region Business Properties

		/// <summary>
		/// Maintains metadata about <see cref="ContactID"/> property.
		/// </summary>
		private static readonly PropertyInfo<Int32> ContactIDProperty = RegisterProperty<Int32>(c => c.ContactID);
		/// <summary>
		/// Gets the Contact ID.
		/// </summary>
		/// <value>The Contact ID.</value>
		public int ContactID
		{
			get { return GetProperty(ContactIDProperty); }
          
		}

		/// <summary>
		/// Maintains metadata about <see cref="PersonID"/> property.
		/// </summary>
		private static readonly PropertyInfo<Int32> PersonIDProperty = RegisterProperty<Int32>(c => c.PersonID);
		/// <summary>
		/// Gets or sets the Person ID.
		/// </summary>
		/// <value>The Person ID.</value>
		public int PersonID
		{
			get { return GetProperty(PersonIDProperty); }
			set { SetProperty(PersonIDProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="AssetID"/> property.
		/// </summary>
		private static readonly PropertyInfo<int> AssetIDProperty =
			RegisterProperty<int>(new PropertyInfo<int>("AssetID", "Asset ID"));

		/// <summary>
		/// Gets ot sets the Asset ID.
		/// </summary>
		/// <value>The Asset ID.</value>
		public int AssetID
		{
			get { return GetProperty(AssetIDProperty); }
			set { SetProperty(AssetIDProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="FirstName"/> property.
		/// </summary>
		private static readonly PropertyInfo<String> FirstNameProperty = RegisterProperty<String>(c => c.FirstName);
		/// <summary>
		/// Gets the First Name.
		/// </summary>
		/// <value>The First Name.</value>
		public string FirstName
		{
			get { return GetProperty(FirstNameProperty); }

		}

		/// <summary>
		/// Maintains metadata about <see cref="LastName"/> property.
		/// </summary>
		private static readonly PropertyInfo<String> LastNameProperty = RegisterProperty<String>(c => c.LastName);
		/// <summary>
		/// Gets the Last Name.
		/// </summary>
		/// <value>The Last Name.</value>
		public string LastName
		{
			get { return GetProperty(LastNameProperty); }

		}

		/// <summary>
		/// Maintains metadata about <see cref="PrimaryPhone"/> property.
		/// </summary>
		private static readonly PropertyInfo<String> PrimaryPhoneProperty = RegisterProperty<String>(c => c.PrimaryPhone);
		/// <summary>
		/// Gets the Primary Phone.
		/// </summary>
		/// <value>The Primary Phone.</value>
		public string PrimaryPhone
		{
			get { return GetProperty(PrimaryPhoneProperty); }

		}

		/// <summary>
		/// Maintains metadata about <see cref="AlternatePhone"/> property.
		/// </summary>
		private static readonly PropertyInfo<String> AlternatePhoneProperty = RegisterProperty<String>(c => c.AlternatePhone);
		/// <summary>
		/// Gets the Alternate Phone.
		/// </summary>
		/// <value>The Alternate Phone.</value>
		public string AlternatePhone
		{
			get { return GetProperty(AlternatePhoneProperty); }

		}

		/// <summary>
		/// Maintains metadata about <see cref="Fax"/> property.
		/// </summary>
		private static readonly PropertyInfo<String> FaxProperty = RegisterProperty<String>(c => c.Fax);
		/// <summary>
		/// Gets the Fax.
		/// </summary>
		/// <value>The Fax.</value>
		public string Fax
		{
			get { return GetProperty(FaxProperty); }

		}

		/// <summary>
		/// Maintains metadata about <see cref="Email"/> property.
		/// </summary>
		private static readonly PropertyInfo<String> EmailProperty = RegisterProperty<String>(c => c.Email);
		/// <summary>
		/// Gets the Email Address.
		/// </summary>
		/// <value>The Email Address.</value>
		public string Email
		{
			get { return GetProperty(EmailProperty); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="CanEmailPM"/> property.
		/// </summary>
		private static readonly PropertyInfo<bool> CanEmailPMProperty =
			RegisterProperty<bool>(new PropertyInfo<bool>("CanEmailPM", "Can Email PM"));

		/// <summary>
		/// Gets or sets Can email PM indicator.
		/// </summary>
		/// <value>Can email PM.</value>
		public bool CanEmailPM
		{
			get { return GetProperty(CanEmailPMProperty); }
			set { SetProperty(CanEmailPMProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="ContactStartDate"/> property.
		/// </summary>
		private static readonly PropertyInfo<DateTime?> ContactStartDateProperty =
			RegisterProperty<DateTime?>(new PropertyInfo<DateTime?>("ContactStartDate", "Contact Start Date"));

		/// <summary>
		/// Gets or sets the Start Date.
		/// </summary>
		/// <value>The Contact Start Date.</value>
		public DateTime? ContactStartDate
		{
			// Dates are stored in UTC and converted to local time only on read, so the backing
			// field and the value sent to the database are always UTC.
			get { return Function.ToLocalTime(GetProperty(ContactStartDateProperty)); }
			// The setter converts to UTC before storing; a caller passing a UTC value here would
			// have it shifted a second time.
			set { SetProperty(ContactStartDateProperty, Function.ToUtc(value)); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="ContactEndDate"/> property.
		/// </summary>
		private static readonly PropertyInfo<DateTime?> ContactEndDateProperty =
			RegisterProperty<DateTime?>(new PropertyInfo<DateTime?>("ContactEndDate", "Contact End Date"));

		/// <summary>
		/// Gets or sets the End Date.
		/// </summary>
		/// <value>The Contact End Date.</value>
		public DateTime? ContactEndDate
		{
			// Same UTC storage rule as the start date; no check is made that the end date falls
			// after the start date.
			get { return Function.ToLocalTime(GetProperty(ContactEndDateProperty)); }
			// Converted to UTC on write so Insert can pass the backing field straight to the
			// stored procedure.
			set { SetProperty(ContactEndDateProperty, Function.ToUtc(value)); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="AssetContactRoleList"/> property.
		/// </summary>
		private static readonly PropertyInfo<AssetContactRoleListFromTemplate> AssetContactRoleListProperty =
			RegisterProperty<AssetContactRoleListFromTemplate>(
				new PropertyInfo<AssetContactRoleListFromTemplate>("AssetContactRoleList", "Asset Contact Role List"));
		/// <summary>
		/// Gets the Asset Contact Role List.
		/// </summary>
		/// <value>The Asset Contact Role List.</value>
		public AssetContactRoleListFromTemplate AssetContactRoleList
		{ get { return GetProperty(AssetContactRoleListProperty); } }

		/// <summary>
		/// Maintains metadata about <see cref="CanEmailService"/> property.
		/// </summary>
		private static readonly PropertyInfo<bool> CanEmailServiceProperty = RegisterProperty<bool>(c => c.CanEmailService);
		/// <summary>
		/// Gets or sets Can email servic indicator.
		/// </summary>
		/// <value>Can email service.</value>
		public bool CanEmailService
		{
			get { return GetProperty(CanEmailServiceProperty); }
			set { SetProperty(CanEmailServiceProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="CanEmailAlerts"/> property.
		/// </summary>
		private static readonly PropertyInfo<bool> CanEmailAlertsProperty = RegisterProperty<bool>(c => c.CanEmailAlerts);
		/// <summary>
		/// Gets or sets the Email Alerts.
		/// </summary>
		/// <value>Can email alerts.</value>
		public bool CanEmailAlerts
		{
			get { return GetProperty(CanEmailAlertsProperty); }
			set { SetProperty(CanEmailAlertsProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="CanEmailAppointment"/> property.
		/// </summary>
		private static readonly PropertyInfo<bool> CanEmailAppointmentProperty = RegisterProperty<bool>(c => c.CanEmailAppointment);
		/// <summary>
		/// Gets or sets the Email Appointment.
		/// </summary>
		/// <value>CanEmailAppointment.</value>
		public bool CanEmailAppointment
		{
			get { return GetProperty(CanEmailAppointmentProperty); }
			set { SetProperty(CanEmailAppointmentProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="CanTextPM"/> property.
		/// </summary>
		private static readonly PropertyInfo<bool> CanTextPMProperty = RegisterProperty<bool>(c => c.CanTextPM);
		/// <summary>
		/// Gets or sets Can text PM indicator.
		/// </summary>
		/// <value>Can text PM.</value>
		public bool CanTextPM
		{
			get { return GetProperty(CanTextPMProperty); }
			set { SetProperty(CanTextPMProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="CanTextService"/> property.
		/// </summary>
		private static readonly PropertyInfo<bool> CanTextServiceProperty = RegisterProperty<bool>(c => c.CanTextService);
		/// <summary>
		/// Gets or sets the Can Text Service indicator.
		/// </summary>
		/// <value>Can text service.</value>
		public bool CanTextService
		{
			get { return GetProperty(CanTextServiceProperty); }
			set { SetProperty(CanTextServiceProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="CanTextAlerts"/> property.
		/// </summary>
		private static readonly PropertyInfo<bool> CanTextAlertsProperty = RegisterProperty<bool>(c => c.CanTextAlerts);
		/// <summary>
		/// Gets or sets the Can Text Alerts indicator.
		/// </summary>
		/// <value>Can text alert.</value>
		public bool CanTextAlerts
		{
			get { return GetProperty(CanTextAlertsProperty); }
			set { SetProperty(CanTextAlertsProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="CanTextAppointment"/> property.
		/// </summary>
		private static readonly PropertyInfo<bool> CanTextAppointmentProperty = RegisterProperty<bool>(c => c.CanTextAppointment);
		/// <summary>
		/// Gets or sets the Can Text Appointment indicator.
		/// </summary>
		/// <value>Can text appointment.</value>
		public bool CanTextAppointment
		{
			get { return GetProperty(CanTextAppointmentProperty); }
			set { SetProperty(CanTextAppointmentProperty, value); }
		}

		#endregion //Business Properties and Methods

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="AssetContactFromTemplate"/> class.
		/// </summary>
		/// <remarks> Do not use to create a Csla object. Use factory methods instead. </remarks>
		private AssetContactFromTemplate()
		{

		}

		/// <summary>
		/// Rows read from the database are marked as existing children, so Insert skips them; no
		/// fields are loaded from the reader here, so every property keeps its default.
		/// </summary>
		internal AssetContactFromTemplate(NullableDataReader rdr)
		{
			// Marking as child lets the parent list own saving, so this object is never saved on
			// its own through the data portal.
			MarkAsChild();
			// MarkOld clears IsNew, which is what keeps the parent list from inserting this
			// contact again.
			MarkOld();
		}

		#endregion //Constructor

		#region DataAccess

		/// <summary>
		/// Gets the object's Id value.
		/// </summary>
		/// <returns></returns>
		protected override object GetIdValue()
		{
			// The identity is the database-assigned contact ID, which stays 0 until Insert reads
			// it back, so all unsaved contacts share the same identity.
			return ReadProperty(ContactIDProperty);
		}
		#endregion //DataAccess

		#region Factory Methods

		/// <summary>
		/// Called by foundation to determine whether critical data is available to allow object creation.
		/// </summary>
		/// <returns></returns>
		public static bool CanAddObject()
		{
			return true;
		}

		/// <summary>
		/// Called by foundation to determine whether critical data is available to allow object retrieval.
		/// </summary>
		/// <returns></returns>
		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		/// Called by foundation to determine whether critical data is available to allow object unload.
		/// </summary>
		/// <returns></returns>
		public static bool CanDeleteObject()
		{
			return true;
		}

		/// <summary>
		/// Called by foundation to determine whether critical data is available to allow object updating.
		/// </summary>
		/// <returns></returns>
		public static bool CanEditObject()
		{
			return true;
		}

		/// <summary>
		/// Factory method. Creates a new <see cref="AssetContactFromTemplate"/> Task object.
		/// </summary>
		/// <returns>Asset Contact Role Task</returns>
		public static AssetContactFromTemplate NewAssetContact()
		{
			if(!CanAddObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed,
					"AssetContactFromTemplate"));
			}
			// Creates the object as a root; DataPortal_Create then builds the empty role list and
			// runs the rules.
			return DataPortal.Create<AssetContactFromTemplate>();
		}

		/// <summary>
		/// Factory method. Creates a new <see cref="AssetContactFromTemplate"/> as a child requiring reference to the parent object.
		/// </summary>
		/// <returns>The by id.</returns>
		public static AssetContactFromTemplate NewChildAssetContact()
		{
			if (!CanAddObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed,
					"AssetContactFromTemplate"));
			}
			// Creates the object as a child; Child_Create sets up the same defaults as the root
			// path.
			return DataPortal.CreateChild<AssetContactFromTemplate>();
		}

		#endregion //Factory Methods

		#region Data Access

		/// <summary>
		/// Loads property defaults
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			// The role list must exist before Insert runs, because Insert calls it unconditionally
			// after saving the contact.
			LoadProperty(AssetContactRoleListProperty, AssetContactRoleListFromTemplate.NewAssetContactRoleList());
			// Running rules now flags the default PersonID of 0 as broken until a real person is
			// set.
			CheckObjectRules();
		}

		/// <summary>
		/// Loads child defaults.
		/// </summary>
		[RunLocal]
		protected override void Child_Create()
		{
			LoadProperty(AssetContactRoleListProperty, AssetContactRoleListFromTemplate.NewAssetContactRoleList());
			CheckObjectRules();
		}
		#endregion //Data Access

		/// <summary>
		/// Saves this contact and then its new roles; the asset ID comes from the caller rather
		/// than from the AssetID property.
		/// </summary>
		internal void Insert(int incomingAssetID)
		{
			using (ZennotiaConnectionManager zennotiaConnection = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper command = zennotiaConnection.CreateCommand(CommandType.StoredProcedure,
												"faster.AssetContactInsert"))
				{
					// Output parameter that receives the new contact ID generated by the database.
					command.Parameters.Add(zennotiaConnection.CreateOutParameter("@p_ContactID", DbType.Int32));
					command.Parameters.Add(zennotiaConnection.CreateParameter("@p_PersonID", ReadProperty(PersonIDProperty)));
					command.Parameters.Add(zennotiaConnection.CreateParameter("@p_AssetID", incomingAssetID));
					command.Parameters.Add(zennotiaConnection.CreateParameter("@p_CanEmailPM", ReadProperty(CanEmailPMProperty)));
					// Start and end dates are sent as stored, which means in UTC, and may be null.
					command.Parameters.Add(zennotiaConnection.CreateParameter("@p_ContactStartDate", ReadProperty(ContactStartDateProperty))); //Nullable
					command.Parameters.Add(zennotiaConnection.CreateParameter("@p_ContactEndDate", ReadProperty(ContactEndDateProperty))); //Nullable
					command.Parameters.Add(zennotiaConnection.CreateParameter("@p_CanEmailService", ReadProperty(CanEmailServiceProperty)));
					command.Parameters.Add(zennotiaConnection.CreateParameter("@p_CanEmailAlerts", ReadProperty(CanEmailAlertsProperty)));
					command.Parameters.Add(zennotiaConnection.CreateParameter("@p_CanEmailAppointment", ReadProperty(CanEmailAppointmentProperty)));
					command.Parameters.Add(zennotiaConnection.CreateParameter("@p_CanTextPM", ReadProperty(CanTextPMProperty)));
					command.Parameters.Add(zennotiaConnection.CreateParameter("@p_CanTextService", ReadProperty(CanTextServiceProperty)));
					command.Parameters.Add(zennotiaConnection.CreateParameter("@p_CanTextAlerts", ReadProperty(CanTextAlertsProperty)));
					command.Parameters.Add(zennotiaConnection.CreateParameter("@p_CanTextAppointment", ReadProperty(CanTextAppointmentProperty)));

					// The second argument is false here but true for role inserts, so the
					// row-count check is applied differently for contacts than for roles.
					Function.CheckRowsAffected(command.ExecuteNonQuery(true),
						false, ExceptionResources.AssetContactNew, this);

					// The ID must be read back before the roles are saved, because every role row
					// needs it as its foreign key.
					LoadProperty(ContactIDProperty, (Int32)command.Parameters["@p_ContactID"].Value);

					// Roles are inserted only after the contact row exists; if the contact insert
					// throws, no roles are written.
					ReadProperty(AssetContactRoleListProperty).Insert(ReadProperty(ContactIDProperty));
				}
			}
		}

		#region Validation

		/// <summary>
		/// Adds contact business rules.
		/// </summary>
		protected override void AddBusinessRules()
		{
			// Keeps any rules defined by the base class before adding this class's own rules.
			base.AddBusinessRules();

			//Id rules
			BusinessRules.AddRule(new MinValue<int>(PersonIDProperty, 1));

		}

		#endregion //Validation Rules

	}
}
