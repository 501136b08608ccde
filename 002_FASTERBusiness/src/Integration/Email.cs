/*
 * Validates an outgoing message and sends it when saved. Nothing is stored in a database. Creation
 * fills every text field with a single space, and Send checks rules under a chosen rule set before
 * calling Save. Because the object is always new, Save goes through the data portal to
 * DataPortal_Insert, which hands the fields to the automatic email sender.
 */
namespace FASTER.Business.Integration
{
    using FASTER.Application;
    using System;
    using Csla;
    using Csla.Rules;
    using Csla.Rules.CommonRules;
    using Csla.Data;
    using System.Security;


    /// <summary>
    /// Sends an email on demand to a specified email address. 
    /// </summary>
    [Serializable]
    public class Email : BusinessBase<Email>
	{
		#region Properties

		public static readonly PropertyInfo<string> FromEmailAddressProperty = RegisterProperty<string>(c => c.FromEmailAddress);
		/// <summary>
		/// Gets or sets the From Email Address value
		/// </summary>
		public string FromEmailAddress
        {
			get { return GetProperty(FromEmailAddressProperty); }
			set { SetProperty(FromEmailAddressProperty, value); }
		}

		public static readonly PropertyInfo<string> ToEmailAddressProperty = RegisterProperty<string>(c => c.ToEmailAddress);
		/// <summary>
		/// Gets or sets the To Email Address value
		/// </summary>
		public string ToEmailAddress
        {
			get { return GetProperty(ToEmailAddressProperty); }
			set { SetProperty(ToEmailAddressProperty, value); }
		}

		public static readonly PropertyInfo<string> CcEmailAddressProperty = RegisterProperty<string>(c => c.CcEmailAddress);
		/// <summary>
		/// Gets or sets the cc Email Address value
		/// </summary>
		public string CcEmailAddress
        {
			get { return GetProperty(CcEmailAddressProperty); }
			set { SetProperty(CcEmailAddressProperty, value); }
		}

		public static readonly PropertyInfo<string> RecipientNameProperty = RegisterProperty<string>(c => c.RecipientName);
		/// <summary>
		/// Gets or sets the Recipient Name value
		/// </summary>
		public string RecipientName
        {
			get { return GetProperty(RecipientNameProperty); }
			set { SetProperty(RecipientNameProperty, value); }
		}

		public static readonly PropertyInfo<string> SubjectProperty = RegisterProperty<string>(c => c.Subject);
		/// <summary>
		/// Gets or sets the Subject value
		/// </summary>
		public string Subject
        {
			get { return GetProperty(SubjectProperty); }
			set { SetProperty(SubjectProperty, value); }
		}

		public static readonly PropertyInfo<string> MessageBodyProperty = RegisterProperty<string>(c => c.MessageBody);
		/// <summary>
		/// Gets or sets the Message Body value
		/// </summary>
		public string MessageBody
        {
			get { return GetProperty(MessageBodyProperty); }
			set { SetProperty(MessageBodyProperty, value); }
		}

		/// <summary>
		/// Held and validated with the other fields, but not among the values DataPortal_Insert
		/// passes to the sender.
		/// </summary>
		public static readonly PropertyInfo<bool> IsHtmlMessageBodyProperty = RegisterProperty<bool>(c => c.IsHtmlMessageBody);
		/// <summary>
		/// Gets or sets the Is Html Message Body value
		/// </summary>
		public bool IsHtmlMessageBody
        {
			get { return GetProperty(IsHtmlMessageBodyProperty); }
			set { SetProperty(IsHtmlMessageBodyProperty, value); }
		}

		/// <summary>
		/// 32-bit CRC check value used for concurrency checking.
		/// </summary>
		[NotUndoable()]
		public static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
		public UInt32 Crc32
        {
			get { return GetProperty(Crc32Property); }
			private set { LoadProperty(Crc32Property, value); }
		}

		#endregion

		#region Business Rules

		/// <summary>
		/// RuleSet is set before any rule is added, so every rule here belongs to the "WebApi" set
		/// and is evaluated only while that set is active. Send must therefore be called with
		/// "WebApi" for this validation to apply.
		/// </summary>
		protected override void AddBusinessRules()
        {
			base.AddBusinessRules();
			BusinessRules.RuleSet = "WebApi";
			BusinessRules.AddRule(new Required(FromEmailAddressProperty));
			BusinessRules.AddRule(new MaxLength(FromEmailAddressProperty, 512));
			// The address is trimmed before the pattern test, so padding spaces do not fail it.
			// The rule reads FromEmailAddress directly, which is why DataPortal_Create gives it a
			// non-null starting value.
			BusinessRules.AddRule(new Lambda(FromEmailAddressProperty, (context) =>
			{
				var emailMsg = (Email)context.Target;
				if (!System.Text.RegularExpressions.Regex.IsMatch(emailMsg.FromEmailAddress.Trim(), Application.Common.StringResources.EmailValidationRegEx, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
					context.AddErrorResult(FromEmailAddressProperty, Application.Common.StringResources.InvalidFromEmailAddress);
				}
			}));
			BusinessRules.AddRule(new Required(ToEmailAddressProperty));
			BusinessRules.AddRule(new MaxLength(ToEmailAddressProperty, 1024));
			BusinessRules.AddRule(new MaxLength(CcEmailAddressProperty, 1024));
			BusinessRules.AddRule(new Required(RecipientNameProperty));
			// The limits are 512 characters for the sender, 1024 for the to and cc fields, 103 for
			// the recipient name and 255 for the subject. The message body has no length limit.
			BusinessRules.AddRule(new MaxLength(RecipientNameProperty, 103));
			BusinessRules.AddRule(new Required(SubjectProperty));
			BusinessRules.AddRule(new MaxLength(SubjectProperty, 255));
			BusinessRules.AddRule(new Required(MessageBodyProperty));
		}

		#endregion

		#region Factory Methods

		private Email()
        {
		}

		/// <summary>
		/// Identity combines sender and subject; a sender "sender" with subject "Report" gives
		/// "[sender]: [Report]".
		/// </summary>
		protected override object GetIdValue()
		{
			return $"[{ReadProperty(FromEmailAddressProperty)}]: [{ReadProperty(SubjectProperty)}]"; 
		}

		#endregion

		#region Authorization Rules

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

		public static Email NewEmail()
		{
			if (!CanAddObject())
            {
				throw new SecurityException("User is not authorized to add a Email");
			}
			return DataPortal.Create<Email>();
		}

		public Email Save()
		{
			if (IsDeleted && !CanDeleteObject())
            {
				throw new SecurityException("User not authorized to delete a Email");
			}
			if (IsNew && !CanAddObject())
            {
				throw new SecurityException("User not authorized to add a Email");
			}
			if (!CanEditObject())
            {
				throw new SecurityException("User not authorized to edit a Email");
			}
			return base.Save();
		}

		/// <summary>
		/// The rule set is switched before checking so that the chosen set's rules decide validity.
		/// Save then runs the authorization checks and, for this new object, sends the message.
		/// </summary>
		public Email Send(string ruleSet)
		{
			BusinessRules.RuleSet = ruleSet;
			BusinessRules.CheckRules();
			return Save();
		}

		#endregion

		#region Data Access

		/// <summary>
		/// The chained assignment gives all six string fields a single space, so no rule or sender
		/// call meets a null value. CheckObjectRules evaluates only object-level rules at creation.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
        {
			this.CcEmailAddress = this.RecipientName = this.ToEmailAddress = this.FromEmailAddress = this.MessageBody = this.Subject = " ";
			this.IsHtmlMessageBody = false;
			CheckObjectRules();
		}

		/// <summary>
		/// The send happens inside a transaction scope, but the only action is the email call. The
		/// third, seventh and eighth sender arguments are passed as null.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
        {
			using (BypassPropertyChecks)
            {
				var emailSend = new FASTER.Application.AutoEmail.AutoEmailSend(ToEmailAddress, CcEmailAddress, null, FromEmailAddress, MessageBody, Subject, null, null);
				emailSend.SendAutoEmail();
            }
		}

		#endregion

	}
}
