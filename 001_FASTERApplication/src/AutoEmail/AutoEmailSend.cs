/*
 * Sends one HTML email over SMTP, using host, port, delivery method, SSL and credential settings
 * read from application configuration. A constructor stores the recipient lists, sender, body and
 * subject, plus optional calendar text and attachment file paths. SendAutoEmail then builds the
 * MailMessage, configures an SmtpClient and sends the message. Failures reading the delivery
 * method or SSL setting are wrapped in one exception type. Any later failure, while building or
 * sending, is wrapped in another exception that names the To list.
 */
using Csla;
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Net.Mime;
using Csla.Data;
using System.Collections;
using System.Net;
using FASTER.Application.Common;

namespace FASTER.Application.AutoEmail
{
    [Serializable]
    public class AutoEmailSend : BusinessBase<AutoEmailSend>
    {
        #region Class variable declarations

        /// <summary>
        /// File paths to attach. Each path becomes an Attachment, which opens the file while the
        /// message is being built.
        /// </summary>
        private IList<string> _attachmentPath;
        /// <summary>
        /// Calendar text. When it is non-empty, the body is sent as alternate views instead of
        /// through MailMessage.Body.
        /// </summary>
        private string _calendarAppointmentFile;
        private string _emailToListCommaSeperated = string.Empty;
        private string _emailCCListCommaSeperatedProperty = string.Empty;
        private string _emailBCCListCommaSeperatedProperty = string.Empty;
        private string _emailFromProperty = string.Empty;
        private string _messageBody = string.Empty;
        private string _subject = string.Empty;
        #endregion

        /// <summary>
        /// Prepares an auto email for sending.
        /// </summary>
        /// <param name="emailToListCommaSeperated">Comma seperate list of the emails to send to</param>
        /// <param name="emailCCListCommaSeperatedProperty">Comma seperate list of the emails to be added in CC email</param>
        /// <param name="emailFromProperty">Sender email address</param>
        /// <param name="messageBody">Message Body</param>
        /// <param name="subject">Subject of the message</param>
        public AutoEmailSend(string emailToListCommaSeperated, string emailCCListCommaSeperatedProperty, string emailFromProperty, string messageBody, string subject)
        {
            // This constructor leaves BCC empty and the calendar text and attachments null, so
            // SendAutoEmail skips all three.
            _emailToListCommaSeperated = emailToListCommaSeperated;
            _emailCCListCommaSeperatedProperty = emailCCListCommaSeperatedProperty;
            _emailFromProperty = emailFromProperty;
            _messageBody = messageBody;
            _subject = subject;
        }

        public AutoEmailSend(string emailToListCommaSeperated, string emailCCListCommaSeperatedProperty, string emailBCCListCommaSeperatedProperty, string emailFromProperty
           , string messageBody, string subject, string calendarAppointmentFile = null, IList<String> attachmentPath = null)
        {
            _emailToListCommaSeperated = emailToListCommaSeperated;
            _emailCCListCommaSeperatedProperty = emailCCListCommaSeperatedProperty;
            _emailBCCListCommaSeperatedProperty = emailBCCListCommaSeperatedProperty;
            _emailFromProperty = emailFromProperty;
            _messageBody = messageBody;
            _subject = subject;
            _calendarAppointmentFile = calendarAppointmentFile;
            _attachmentPath = attachmentPath;
        }
        #region Members

        public void SendAutoEmail()
        {
            System.Net.Mail.SmtpClient client = null;
            System.Net.Mail.MailMessage email = new System.Net.Mail.MailMessage();
            SmtpDeliveryMethod objSmtpDeliveryMethod;
            bool SMTPEnableSSL = false;
            try
            {
                // The delivery method setting is parsed by enum name, for example "Network". These
                // settings are read before the message is built, so a bad value fails before any
                // attachment file is opened.
                objSmtpDeliveryMethod = (SmtpDeliveryMethod)Enum.Parse(typeof(SmtpDeliveryMethod), FASTER.Application.FieldConfiguration.ApplicationSettingsInfo.GetInfo(Common.ApplicationSetting.DeliveryMethod).Value);
                SMTPEnableSSL = Convert.ToBoolean(FASTER.Application.FieldConfiguration.ApplicationSettingsInfo.GetInfo(Common.ApplicationSetting.SMTPEnableSSL).Value);
            }
            catch (Exception ex)
            {
                throw new Exception(ExceptionResources.ApplicationSettingsInfoGet, ex);
            }
            try
            {
                FieldConfiguration.ApplicationSettingsInfo port;
                if (_attachmentPath != null && _attachmentPath.Count > 0)
                {
                    foreach (var item in _attachmentPath)
                    {
                        // Attachment file handles opened here are released by the Dispose call in
                        // the finally block.
                        email.Attachments.Add(new Attachment(item));
                    }
                }
                // MailAddressCollection.Add accepts a comma-separated list, so several recipients
                // can be passed in one string.
                email.To.Add(_emailToListCommaSeperated.Trim());
                email.From = new MailAddress(_emailFromProperty.Trim());
                email.Priority = MailPriority.High;
                // CC and BCC are added only when they are non-blank after trimming.
                if (_emailCCListCommaSeperatedProperty != null && !string.IsNullOrEmpty(_emailCCListCommaSeperatedProperty.Trim()))
                {
                    email.CC.Add(_emailCCListCommaSeperatedProperty.Trim());
                }
                if (_emailBCCListCommaSeperatedProperty != null && !string.IsNullOrEmpty(_emailBCCListCommaSeperatedProperty.Trim()))
                {
                    email.Bcc.Add(_emailBCCListCommaSeperatedProperty.Trim());
                }
                if (!string.IsNullOrEmpty(_subject))
                {
                    email.Subject = _subject;
                }
                if (!string.IsNullOrEmpty(_calendarAppointmentFile))
                {
                    // With calendar text present, the HTML body becomes the first alternate view
                    // and the calendar becomes the second.
                    ContentType contentMessageBody = new ContentType(StringResources.HtmlTypeFormat);
                    AlternateView messageBodyView = AlternateView.CreateAlternateViewFromString(_messageBody, contentMessageBody);
                    email.AlternateViews.Add(messageBodyView);

                    ContentType ct = new ContentType(StringResources.CalendarEventTypeFormat);
                    // The method value sits between "METHOD:" and "PRODID". The extra minus 2
                    // drops the two line-break characters before PRODID. For
                    // "METHOD:REQUEST\r\nPRODID:...", the value taken is "REQUEST".
                    ct.Parameters.Add("method", _calendarAppointmentFile.Substring(_calendarAppointmentFile.IndexOf("METHOD:") + 7, _calendarAppointmentFile.IndexOf("PRODID") - 2 - (_calendarAppointmentFile.IndexOf("METHOD:") + 7)));
                    ct.Parameters.Add("name", string.Format("{0}{1}", StringResources.AppointmentAutoEmailTemplate, StringResources.CalendarEventFileExtension));
                    AlternateView avCal = AlternateView.CreateAlternateViewFromString(_calendarAppointmentFile, ct);
                    // SevenBit sends the calendar text as plain text without base64 or
                    // quoted-printable encoding.
                    avCal.TransferEncoding = TransferEncoding.SevenBit;
                    email.AlternateViews.Add(avCal);

                }
                else
                {
                    email.Body = _messageBody;
                }
                // IsBodyHtml is set on both paths. On the calendar path, each alternate view also
                // carries its own content type.
                email.IsBodyHtml = true;
                FieldConfiguration.ApplicationSettingsInfo objSmtpHostName = FieldConfiguration.ApplicationSettingsInfo.GetInfo(Common.ApplicationSetting.SmtpHostName);
                port = FieldConfiguration.ApplicationSettingsInfo.GetInfo(Common.ApplicationSetting.SmtpPort);
                // The port setting is converted with Convert.ToInt32. A non-numeric value throws
                // here, and the catch below wraps it as a delivery failure.
                client = new System.Net.Mail.SmtpClient(objSmtpHostName.Value, Convert.ToInt32(port.Value));
                client.DeliveryMethod = objSmtpDeliveryMethod;
                client.EnableSsl = SMTPEnableSSL;
                // For authenticated sending, the stored password is decoded through the membership
                // provider in Encrypted format before it is placed in the NetworkCredential.
                if (Convert.ToBoolean(FASTER.Application.FieldConfiguration.ApplicationSettingsInfo.GetInfo(Common.ApplicationSetting.SmtpUseAuthenticatedEmails).Value))
                {
                    client.UseDefaultCredentials = false;
                    FieldConfiguration.ApplicationSettingsInfo userName = FieldConfiguration.ApplicationSettingsInfo.GetInfo(Common.ApplicationSetting.SmtpUsername);
                    FieldConfiguration.ApplicationSettingsInfo password = FieldConfiguration.ApplicationSettingsInfo.GetInfo(Common.ApplicationSetting.SmtpPassword);

                    client.Credentials = new System.Net.NetworkCredential(userName.Value, new FASTER.MembershipProvider.ZENNOTIAMembershipProvider(System.Web.Security.MembershipPasswordFormat.Encrypted).UnEncodePassword(password.Value));
                }
                client.Send(email);
            }
            catch (Exception ex)
            {
                // Wraps any failure in this block, including attachment, setting and send errors,
                // and keeps the original exception as the inner exception.
                throw new Exception(String.Format(ExceptionResources.EmailDeliveryFailed, _emailToListCommaSeperated.Trim()), ex);
            }
            finally
            {
                // Dispose runs whether or not sending succeeds, which also releases the attachment
                // file handles.
                email.Dispose();
            }
        }
        #endregion
    }
}
