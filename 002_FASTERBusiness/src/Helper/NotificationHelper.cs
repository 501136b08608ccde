using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Csla;
using FASTER.Application.AutoEmail;
using FASTER.Application.Common;
using FASTER.Business.Maintenance.ServicePlanner;
using FASTER.BusinessInfo.Asset;
using FASTER.Application.TableLookup;
using System.Text.RegularExpressions;

namespace FASTER.Business.Helper
{
    /// <summary>
    /// Helper that dispenses notification email to each contact of an asset.
    /// </summary>
    [Serializable()]
    public class NotificationHelper : BusinessBase<NotificationHelper>
    {
        /// <summary>
        /// Method that dispenses notifications to each contact of an asset.
        /// </summary>
        /// <param name="assetID">AssetID of the asset for which to send notifications.</param>
        /// <param name="assetNumber">Asset number of the asset for which to send notifications.</param>
        /// <param name="notificationCategory">The category of notification, i.e. maintenance notifications, service provider notifications, or service planner email notifications.</param>
        /// <param name="notificationCategoryType">Type of notification, either text or email notification.</param>
        /// <param name="templateID">The ID of the template being used for this message.</param>
        /// <param name="message">Message to send.</param>
        /// <param name="fromAddress">Address to send it from.</param>
        /// <param name="appointmentDefaultDuration">Used with calendar notifications: the default duration in minutes for the appointment in the notification.</param>
        public static void SendNotifications(
            int assetID,
            string assetNumber,
            string referenceID,
            NotificationCategory notificationCategory,
            NotificationCategoryType notificationCategoryType,
            int templateID,
            string message,
            string fromAddress,
            string subject = null,
            Dictionary<string, List<string>> toContactList = null,
            bool isIncludeCalendarAppointment = false,
            int customerAppointmentID = 0,
            int appointmentDefaultDuration = 0) 
        {
            // Keys are destination addresses, and values are [channel, id kind, id].
            // SaveNotificationToLog reads them by position, so the order must be kept.
            var toList = new Dictionary<string, List<string>>();
            string eventFileString = string.Empty;
            AssetContactInfoList contactList = AssetContactInfoList.GetInfoList(assetID);
            // The caller's dictionary is filled in place when one is passed, so the caller sees
            // the ServicePlanner recipients that were added.
            if (toContactList == null)
            {
                toContactList = new Dictionary<string, List<string>>();
            }
            foreach (AssetContactInfo info in contactList)
            {
                switch(notificationCategory)
                {
                    // Maintenance and ServiceProvider contacts go into toList. For
                    // ServiceProvider, email is always false here, so only text is added.
                    case NotificationCategory.Maintenance:
                        bool canEmail = info.CanEmailAlerts;
                        bool canText = info.CanTextAlerts;
                        ConfigureAssetContactToList(notificationCategoryType, toList, info, canEmail, canText);
                        break;
                    case NotificationCategory.ServiceProvider:
                        bool canTextSp = info.CanTextService;
                        ConfigureAssetContactToList(notificationCategoryType, toList, info, false, canTextSp);
                        break;
                    case NotificationCategory.ServicePlanner:
                        // Only contacts whose end date is still in the future receive planner
                        // notifications.
                        var contactEndDate = Function.ToUtc(info.ContactEndDate);
                        DateTime dateTimeNow = DateTime.UtcNow;
                        if (contactEndDate > dateTimeNow)
                        {
                            // ServicePlanner contacts go into toContactList, not toList. For
                            // text-only ServicePlanner sends, toList then holds only persons,
                            // because the swap below applies to email only.
                            ConfigureAssetContactToList(notificationCategoryType, toContactList, info, info.CanEmailAppointment, info.CanTextAppointment);
                        }
                        break;
                }
            }
            if (notificationCategory.Equals(NotificationCategory.ServiceProvider) || notificationCategory.Equals(NotificationCategory.ServicePlanner))
            {
                if (notificationCategoryType.Equals(NotificationCategoryType.EMailNotification))
                {
                    // For ServiceProvider email, this replaces the contact-built list with the
                    // caller-supplied one, because asset contacts were never given email for that
                    // category.
                    toList = toContactList;
                }
            }
            // Assigned persons are added after contacts. The duplicate check keeps the first
            // entry, so an address shared by a contact and a person is logged against the contact.
            ConfigurePersonToList(notificationCategory, notificationCategoryType, toList, referenceID);
            // The invite is built only after all recipients are known, because every key becomes
            // an attendee. All four conditions must hold, or the email goes without an attachment.
            if (toList.Count > 0 & isIncludeCalendarAppointment && customerAppointmentID > 0 && appointmentDefaultDuration > 0)
            {
                CustomerAppointment customerAppointment = CustomerAppointment.Get(customerAppointmentID);
                eventFileString = GetCalendarEventStringFile(customerAppointment, appointmentDefaultDuration, message, fromAddress, toList);
            }
            foreach (KeyValuePair<string, List<string>> address in toList)
            {
                try
                {
                    // One recipient's failure is logged and skipped so the remaining recipients
                    // still get the message; it is then not written to the notification log.
                    SendContactEmail(message, fromAddress, address.Key, subject, eventFileString);
                }
                catch (Exception ex)
                {
                    new FASTER.Application.Common.ExceptionHandler().HandleException(ex, String.Format(ExceptionResources.EmailDeliveryFailed, address.Key));
                    continue;
                }
                try
                {
                    // A logging failure does not stop delivery to the remaining recipients.
                    SaveNotificationToLog(assetID, assetNumber, templateID, message, subject, fromAddress, address);
                }
                catch (Exception ex)
                {
                    new FASTER.Application.Common.ExceptionHandler().HandleException(ex, ExceptionResources.NotificationLogNew);
                }
            }
        }

        /// <summary>
        /// Method that creates a properly formatted list of notifications to send.
        /// </summary>
        /// <param name="notificationCategoryType">Type of notification, either text or email notification.</param>
        /// <param name="toList">List in which to add proper notifications to.</param>
        /// <param name="contact">The asset contact to be evaluated.</param>
        /// <param name="canEmailContact">Indicates if the contact can receive email notifications</param>
        /// <param name="canTextContact">Indicates if the contact can receive text notifications.</param>
        private static void ConfigureAssetContactToList(NotificationCategoryType notificationCategoryType, Dictionary<string, List<string>> toList, AssetContactInfo contact, bool canEmailContact, bool canTextContact)
        {
            // The single & evaluates both sides, but since they are bools the result is the same
            // as &&. The ContainsKey check stops duplicates from throwing in Dictionary.Add.
            if ((notificationCategoryType.Equals(NotificationCategoryType.BothNotifications) || notificationCategoryType.Equals(NotificationCategoryType.EMailNotification)) 
                & canEmailContact && !string.IsNullOrEmpty(contact.Email) && !toList.ContainsKey(contact.Email))
            {
                toList.Add(contact.Email, new List<string> { "Email", "ContactID", contact.ContactID.ToString() });
            }
            if ((notificationCategoryType.Equals(NotificationCategoryType.BothNotifications) || notificationCategoryType.Equals(NotificationCategoryType.TextNotification))
                & canTextContact && contact.MobilePhoneCarrierID != 0 && !string.IsNullOrEmpty(contact.MobilePhone))
            {
                // MobilePhoneCarrierID 0 means no carrier, and the lookup is skipped for it.
                string textAddress = ConfigureTextAddress(contact.MobilePhoneCarrierID, contact.MobilePhone);
                if (!string.IsNullOrEmpty(textAddress) && !toList.ContainsKey(textAddress))
                {
                    toList.Add(textAddress, new List<string> { "Text Message", "ContactID", contact.ContactID.ToString() });
                }
            }
        }

        /// <summary>
        /// Method that creates a properly formatted list of notifications to send.
        /// </summary>
        /// <param name="notificationCategory">The type of notification category (maintenance or service provider)</param>
        /// <param name="notificationCategoryType">Type of notification, either text or email notification.</param>
        /// <param name="toList">List in which to add proper addresses and send it to.</param>
        /// <param name="referenceID">The ID of the record that the Notification Table will use to refine its list of recipients.</param>
        /// <returns>Recipients notification list.</returns>
        private static void ConfigurePersonToList(NotificationCategory notificationCategory, NotificationCategoryType notificationCategoryType, Dictionary<string, List<string>> toList, string referenceID)
        {
            NotificationCriteria criteria = new NotificationCriteria();
            criteria.NotificationCategoryID = Convert.ToInt32(notificationCategory);
            criteria.ReferenceID = referenceID;
            PersonNotificationAssignmentInfoList personNotificationAssignmentInfoList = PersonNotificationAssignmentInfoList.GetInfoList(criteria);
            if (personNotificationAssignmentInfoList != null)
            {
                PersonNotificationSettingsInfo personNotificationSettingsInfo = null;

                foreach (PersonNotificationAssignmentInfo personNotificationAssignmentInfo in personNotificationAssignmentInfoList)
                {
                    criteria.PersonNotificationSettingsID = personNotificationAssignmentInfo.PersonNotificationSettingsID;
                    // The same criteria object is reused and only the settings ID changes for each
                    // assignment.
                    personNotificationSettingsInfo = PersonNotificationSettingsInfo.GetInfo(criteria);
                    if (personNotificationSettingsInfo != null && personNotificationSettingsInfo.PersonID > 0)
                    {
                        if (notificationCategoryType.Equals(NotificationCategoryType.BothNotifications) || notificationCategoryType.Equals(NotificationCategoryType.EMailNotification))
                        {
                            if (personNotificationSettingsInfo.SendEmailNotification)
                            {
                                // The lookup assumes a person always exists for a positive
                                // PersonID; personContact is used without a null check.
                                PersonInfo personContact = PersonInfo.GetInfo(personNotificationSettingsInfo.PersonID);
                                if (!string.IsNullOrEmpty(personContact.Email) && !toList.ContainsKey(personContact.Email))
                                {
                                    toList.Add(personContact.Email, new List<string> { "Email", "PersonID", personContact.PersonID.ToString() });
                                }
                            }
                        }
                        if (notificationCategoryType.Equals(NotificationCategoryType.BothNotifications) || notificationCategoryType.Equals(NotificationCategoryType.TextNotification))
                        {
                            if (personNotificationSettingsInfo.SendTextNotification)
                            {
                                PersonInfo personContact = PersonInfo.GetInfo(personNotificationSettingsInfo.PersonID);
                                if (personContact.MobilePhoneCarrierID != 0 && !string.IsNullOrEmpty(personContact.MobilePhone))
                                {
                                    string textAddress = ConfigureTextAddress(personContact.MobilePhoneCarrierID, personContact.MobilePhone);
                                    if (!string.IsNullOrEmpty(textAddress) && !toList.ContainsKey(textAddress))
                                    {
                                        toList.Add(textAddress, new List<string> { "Text Message", "PersonID", personContact.PersonID.ToString() });
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method that concatenates a mobile carrier gateway to a phone number.
        /// </summary>
        /// <param name="mobilePhoneCarrierID">Mobile phone carrier.</param>
        /// <param name="mobilePhone">Phone number to append email domain to.</param>
        /// <returns>Formatted text address.</returns>
        private static string ConfigureTextAddress(int mobilePhoneCarrierID, string mobilePhone)
        {
            TLMobilePhoneCarrierInfo mobileCarrier = TLMobilePhoneCarrierInfo.GetInfo(mobilePhoneCarrierID);
            string textAddress = string.Empty;
            // Obsolete carriers give an empty address, which callers skip.
            if (!mobileCarrier.IsObsolete)
            {
                textAddress = string.Format("{0}@{1}", Regex.Replace(mobilePhone, @"[^\d]", ""), mobileCarrier.MobileCarrierGateway);
            }
            return textAddress;
        }

        /// <summary>
        /// Sends a given message to a given address.
        /// </summary>
        /// <param name="message">The message to send to the user.</param>
        /// <param name="fromAddress">The address to send it from.</param>
        /// <param name="toAddress">The address to send it to.</param>
        private static void SendContactEmail(string message, string fromAddress, string toAddress, string subject, string calenderAppointmentFile = null)
        {
            AutoEmailSend email = new AutoEmailSend(
                toAddress,
                null,
                null,
                fromAddress,
                message,
                subject,
                calenderAppointmentFile,
                null);
            email.SendAutoEmail();
        }

        /// <summary>
        /// Saves a completed notification to the notification log.
        /// </summary>
        /// <param name="assetID">The ID of the asset the notification was sent to.</param>
        /// <param name="assetNumber">The assetNumber of the asset the notification was sent to.</param>
        /// <param name="templateID">The ID of the template used to generate the notification.</param>
        /// <param name="message">The message that was sent.</param>
        /// <param name="fromAddress">The address of the email sender.</param>
        /// <param name="toAddress">The contact's record that the notification was sent to.</param>
        public static void SaveNotificationToLog(int assetID, string assetNumber, int templateID, string message, string subject, string fromAddress, KeyValuePair<string, List<string>> toAddress)
        {
            NotificationLog notificationLog = NotificationLog.NewNotificationLog();
            notificationLog.AutoEmailTemplateID = templateID;
            notificationLog.AssetID = assetID;
            notificationLog.AssetNumber = assetNumber;
            // Entries with fewer than three values, or an empty id, are logged without a PersonID
            // or ContactID.
            if (toAddress.Value.Count > 2 && !string.IsNullOrEmpty(toAddress.Value[2]))
            {
                // Value[1] tells which id column Value[2] belongs in; any value other than
                // "PersonID" is stored as a ContactID.
                if (toAddress.Value[1].Contains("PersonID"))
                {
                    notificationLog.PersonID = Convert.ToInt32(toAddress.Value[2]);
                }
                else
                {
                    notificationLog.ContactID = Convert.ToInt32(toAddress.Value[2]);
                }
            }
            notificationLog.From = fromAddress;
            notificationLog.To = toAddress.Key;
            notificationLog.Description = message;
            // Value[0] must exist; an empty list throws here.
            notificationLog.NotificationType = toAddress.Value[0];
            notificationLog.Subject = subject;
            notificationLog.Save();
        }

        /// <summary>
        /// Method to get the calendar invite string that contains the appointment information. This string is to be saved as invite .ics
        /// </summary>
        /// <param name="customerAppointment">The customer appointment the notification is regarding.</param>
        /// <param name="appointmentDefaultDuration">The default duration of the appointment.</param>
        /// <param name="messageBody">The message to be included in the calendar invite.</param>
        /// <param name="emailFrom">The email address the email is being sent from.</param>
        /// <param name="emailToAddressList">The dictionary of contacts/people to include who will be receiving the notification.</param>
        /// <returns>Returns the string to be used for the file attachment.</returns>
        public static string GetCalendarEventStringFile(CustomerAppointment customerAppointment, int appointmentDefaultDuration, string messageBody, string emailFrom, Dictionary<string, List<string>> emailToAddressList)
        {
            string invitationType = string.Empty;
            string status = string.Empty;
            //method and status depends on the customer appointment status
            if (customerAppointment.CustomerAppointmentStatusID == (int)CustomerAppointmentStatus.Canceled)
            {
                invitationType = StringResources.CalendarAppointmentCancelMethod;
                status = "CANCELLED";
            }
            else
            {
                invitationType = StringResources.CalendarAppointmentRequestMethod;
                status = "CONFIRMED";
            }
            //summary for appointment
            string eventSummary = string.Format("{0}, {1}, ({2} Customer Appointment)", customerAppointment.AssetNumber, customerAppointment.MaintShopDesc, customerAppointment.CustomerAppointmentStatusDesc);
            string startDateString = string.Empty;
            string endDateString = string.Empty;
            string currentDateTime = DateTime.UtcNow.ToString(StringResources.CalendarAppointmentDateTimeFormat);
            // gets UTC datetime value
            startDateString = Function.ToUtc(customerAppointment.CustomerAppointmentDateTime).ToString(StringResources.CalendarAppointmentDateTimeFormat);
            // The end time is the start time plus the duration in minutes, for example 10:00 UTC +
            // 60 gives 11:00 UTC. Callers only reach this with a duration above 0.
            endDateString = Function.ToUtc(customerAppointment.CustomerAppointmentDateTime).AddMinutes(appointmentDefaultDuration).ToString(StringResources.CalendarAppointmentDateTimeFormat);
            // create calendar invitation string
            StringBuilder eventString = new StringBuilder();
            eventString.AppendLine(StringResources.CalendarAppointmentBeginCalendar);
            eventString.AppendLine(string.Format(StringResources.CalendarAppointmentMethod, invitationType));
            eventString.AppendLine(StringResources.CalendarAppointmentProdID);
            eventString.AppendLine(StringResources.CalendarAppointmentVersion);
            eventString.AppendLine(StringResources.CalendarAppointmentBeginEvent);
            eventString.AppendLine(string.Format(StringResources.CalendarAppointmentStartDate, startDateString));
            eventString.AppendLine(string.Format(StringResources.CalendarAppointmentStampDate, currentDateTime));
            eventString.AppendLine(string.Format(StringResources.CalendarAppointmentEndDate, endDateString));
            // Using the appointment ID as the UID lets a later cancel or update match the same
            // calendar event.
            eventString.AppendLine(string.Format(StringResources.CalendarAppointmentUID, customerAppointment.CustomerAppointmentID));
            eventString.AppendLine(string.Format(StringResources.CalendarAppointmentDescription, messageBody));
            eventString.AppendLine(string.Format(StringResources.CalendarAppointmentSummary, eventSummary));
            eventString.AppendLine(string.Format(StringResources.CalendarAppointmentOrganizer, emailFrom));
            // There is one attendee line per address key, including text gateway addresses. The
            // lines are joined with CRLF to match the line endings that AppendLine produces on
            // Windows.
            eventString.AppendLine(string.Join("\r\n", (from a in emailToAddressList select string.Format(StringResources.CalendarAppointmentAttendee, a.Key, StringResources.CalendarAppointmentAttendeeNeedsActionStatus))));
            eventString.AppendLine(string.Format(StringResources.CalendarAppointmentStatus, status));
            eventString.AppendLine(StringResources.CalendarAppointmentBeginAlarm);
            eventString.AppendLine(StringResources.CalendarAppointmentAlarmTrigger);
            eventString.AppendLine(StringResources.CalendarAppointmentAlarmAction);
            eventString.AppendLine(StringResources.CalendarAppointmentAlarmDescription);
            eventString.AppendLine(StringResources.CalendarAppointmentEndAlarm);
            eventString.AppendLine(StringResources.CalendarAppointmentEndEvent);
            eventString.AppendLine(StringResources.CalendarAppointmentEndCalendar);
            return eventString.ToString();
        }
    }
}
