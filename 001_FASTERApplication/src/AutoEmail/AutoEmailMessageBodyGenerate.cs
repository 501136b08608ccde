/*
 * Fills an email template with record data and exposes the result as a read-only message body,
 * subject and sender. Each public Generate method passes a different mix of IDs and a template
 * name to GetFriendlyNameAndReplace. That method loads the template and the list of known
 * placeholder names, then chooses one data lookup by template name. It scans the template text for
 * bracketed names such as [Asset Number], and for each known name GenerateMessageWithDBValues
 * replaces every occurrence with the matching data value. MessageBody, Subject and EmailFrom are
 * loaded only at the end of that pass, so a Generate method must run before they are read.
 */
using System.Linq;

namespace FASTER.Application.AutoEmail
{
    [System.Serializable]
    public class AutoEmailMessageBodyGenerate : Csla.BusinessBase<AutoEmailMessageBodyGenerate>
    {
        #region Class variables and properties

        /// <summary>
        /// Registration behind MessageBody. The property has only a getter, so its value is set
        /// only through LoadProperty at the end of GetFriendlyNameAndReplace.
        /// </summary>
        private static readonly Csla.PropertyInfo<string> MessageBodyProeprty = RegisterProperty<string>(typeof(AutoEmailMessageBodyGenerate), new Csla.PropertyInfo<string>("MessageBody", "Message Body"));
        public string MessageBody
        {
            get { return GetProperty(MessageBodyProeprty); }
        }

        /// <summary>
        /// Subject holds the template's subject, or StringResources.NoSubject when the template's
        /// subject is null or empty.
        /// </summary>
        private static readonly Csla.PropertyInfo<string> SubjectProeprty = RegisterProperty<string>(typeof(AutoEmailMessageBodyGenerate), new Csla.PropertyInfo<string>("Subject", "Subject"));
        public string Subject
        {
            get { return GetProperty(SubjectProeprty); }
        }

        /// <summary>
        /// EmailFrom is copied from the template as it is, with no fallback value.
        /// </summary>
        private static readonly Csla.PropertyInfo<string> EmailFromProeprty = RegisterProperty<string>(typeof(AutoEmailMessageBodyGenerate), new Csla.PropertyInfo<string>("EmailFrom", "Email From"));
        public string EmailFrom
        {
            get { return GetProperty(EmailFromProeprty); }
        }

        #endregion

        /// <summary>
        /// Public parameterless constructor that sets nothing. All state comes from a later
        /// Generate call.
        /// </summary>
        public AutoEmailMessageBodyGenerate()
        {
            //This intentionally empty.
        }

        /// <summary>
        /// Generate message body for alert auto email
        /// </summary>
        /// <param name="alertID">AlertID</param>
        /// <param name="assetID">AssetID</param>
        /// <param name="autoEmailTemplateName">Auto Email Template</param>
        /// <returns>Returns true of success, false for failue</returns>
        public bool GenerateMessageBody(int alertID, int assetID, string autoEmailTemplateName)
        {
            // Alert overload. The request and repair IDs are 0 and there is no document or PM.
            // Only the PendingRepairFromAlertEmailTemplate branch reads alertID, and that branch
            // also needs alertID and assetID to be above 0.
            return GetFriendlyNameAndReplace(null, assetID, null, autoEmailTemplateName, null, 0, 0, alertID);
        }

        public bool GenerateMessageBody(int acquisitionNumber)
        {
            // Acquisition overload. The template name is fixed here, and acquisitionNumber is
            // passed in the last position, acquisitionID. The acquisition branch reads only that
            // value, so the zeros passed for the other IDs have no effect.
            return GetFriendlyNameAndReplace(0, 0, null, FASTER.Application.Common.StringResources.AcquisitionPlanAutoEmailTemplate, 0, 0, 0, 0, 0, 0, acquisitionNumber);
        }

        /// <summary>
        /// Generate message body for Pm auto email
        /// </summary>
        /// <param name="assetID">AssetID</param>
        /// <param name="pm">Pm</param>
        /// <param name="autoEmailTemplateName">Auto Email Template</param>
        /// <returns>Returns true of success, false for failue</returns>
        public bool GenerateMessageBody(int assetID, string pm, string autoEmailTemplateName, int? personID)
        {
            // PM overload. The PM branch runs only when the template name equals
            // PmAutoEmailTemplate and pm is non-empty. When personID is given, the lookup also
            // receives that person's time zone.
            return GetFriendlyNameAndReplace(null, assetID, pm, autoEmailTemplateName, personID, 0, 0);
        }

        public bool GenerateMessageBodyForCustomerPortal(int assetID, string autoEmailTemplateName, int requestID)
        {
            // Customer portal overload with no repair request, so repairRequestID and
            // pendingRepairID both go in as 0. The customer portal branch loads no data unless
            // requestID is above 0.
            return GetFriendlyNameAndReplace(null, assetID, null, autoEmailTemplateName, null, requestID, 0);
        }

        public bool GenerateMessageBodyForCustomerPortal(int assetID, string autoEmailTemplateName, int requestID, int repairRequestID, int pendingRepairID)
        {
            // pendingRepairID is passed by name because alertID comes before it among the optional
            // parameters. alertID keeps its default of 0.
            return GetFriendlyNameAndReplace(null, assetID, null, autoEmailTemplateName, null, requestID, repairRequestID, pendingRepairID: pendingRepairID);
        }

        /// <summary>
        /// Generate message body for auto email
        /// </summary>
        /// <param name="documentID">Document ID</param>
        /// <param name="autoEmailTemplateName">Auto Email Template</param>
        /// <returns>Returns true of success, false for failue</returns>
        public bool GenerateMessageBody(int documentID, string autoEmailTemplateName)
        {
            // Document overload. documentID always has a value here, so the document lookup runs
            // whenever the template name equals WorkOrderAutoEmailTemplate.
            return GetFriendlyNameAndReplace(documentID, null, null, autoEmailTemplateName, null, 0, 0);
        }

        /// <summary>
        /// Generate message body for base appointment
        /// </summary>
        /// <param name="assetID"></param>
        /// <param name="appointmentID"></param>
        /// <returns></returns>
        public bool GenerateMessageBodyForAppointment(int assetID, int appointmentID)
        {
            // Uses the literal template name "Appointment". The appointment branch below is
            // selected by the same literal, so the two strings must stay identical.
            return GetFriendlyNameAndReplace(null, assetID, null, "Appointment", null, 0, 0, appointmentID: appointmentID);
        }

        /// <summary>
        /// Function to construct message body
        /// </summary>
        /// <param name="documentID">Document ID</param>
        /// <param name="assetID">Asset ID</param>
        /// <param name="pm">Pm</param>
        /// <param name="autoEmailTemplateName">Auto Email Template</param>
        /// <returns>Returns true of success, false for failue</returns>
        private bool GetFriendlyNameAndReplace(int? documentID, int? assetID, string pm, string autoEmailTemplateName, int? personID, int requestID, int repairRequestID, int alertID = 0, int pendingRepairID = 0, int appointmentID = 0, int acquisitionID = 0)
        {
            // Returns true on every path that completes. An error from a lookup surfaces as an
            // exception rather than as false.
            FASTER.Application.TableLookup.IXLATOAutoEmailTemplateFieldInfoList ixlaToAutoEmailTemplateFieldInfoList = null;
            AutoEmailTemplateBodyInfo autoEmailTemplateBodyInfo = null;
            AutoEmailMessageBodyInfo autoEmailMessageBodyInfo = null;
            FASTER.Application.TableLookup.PersonInfo personInfo = null;

            string inputString = string.Empty;
            string outputString = string.Empty;
            string friendlyName = string.Empty;

            // Placeholders are delimited by square brackets. strIndex is the scan position, and
            // the two brace indexes mark the current candidate name.
            char lBraceSeparator = '[';
            char rBraceSeparator = ']';
            int strIndex = 0;
            int lbraceIndex = 0;
            int rBraceIndex = 0;

            // Resolves the template name to its ID and loads that template's message, subject and
            // sender. This happens before any record data is fetched.
            autoEmailTemplateBodyInfo = AutoEmailTemplateBodyInfo.GetInfoOfExistTemplate(FASTER.Application.TableLookup.IXLATOAutoEmailTemplateInfo.GetInfo(autoEmailTemplateName).AutoEmailTemplateID);

            //Get all the field list information
            ixlaToAutoEmailTemplateFieldInfoList = FASTER.Application.TableLookup.IXLATOAutoEmailTemplateFieldInfoList.GetInfoList();

            ////Get all the data for the given document ID
            if (autoEmailTemplateName.Equals(FASTER.Application.Common.StringResources.WorkOrderAutoEmailTemplate) && documentID.HasValue)
            {
                // The branches are tested in order and the first matching template name wins. If
                // no branch matches, or a matching branch's ID checks fail,
                // autoEmailMessageBodyInfo stays null.
                autoEmailMessageBodyInfo = AutoEmailMessageBodyInfo.GetInfo(System.Convert.ToInt32(documentID));
            }
            else if (autoEmailTemplateName.Equals(FASTER.Application.Common.StringResources.CustomerPortalAutoEmailTemplate) || autoEmailTemplateName.Equals(FASTER.Application.Common.StringResources.MaintenanceAutoEmailTemplate))
            {
                // Both the customer portal and maintenance templates use this lookup. They need an
                // asset and a request ID above 0.
                if (assetID.HasValue && requestID > 0)
                {
                    // repairRequestID and pendingRepairID may be 0 here, as the three-argument
                    // customer portal overload passes them.
                    autoEmailMessageBodyInfo = AutoEmailMessageBodyInfo.GetInfo(System.Convert.ToInt32(assetID), null, System.Convert.ToInt32(requestID), System.Convert.ToInt32(repairRequestID), pendingRepairID);
                }
            }
            else if (autoEmailTemplateName.Equals(FASTER.Application.Common.StringResources.PmAutoEmailTemplate) && assetID.HasValue && !string.IsNullOrEmpty(pm))
            {
                if (personID.HasValue)
                {
                    // The person is read from a cache, and its TimeZone is passed along with the
                    // PM. Without personID, the lookup runs with the asset and PM only.
                    personInfo = FASTER.Application.TableLookup.PersonInfo.GetInfoFromCache(personID.Value);
                    autoEmailMessageBodyInfo = AutoEmailMessageBodyInfo.GetInfo(System.Convert.ToInt32(assetID), pm, personInfo.TimeZone);
                }
                else
                {
                    autoEmailMessageBodyInfo = AutoEmailMessageBodyInfo.GetInfo(System.Convert.ToInt32(assetID), pm);
                }

            }

            else if (autoEmailTemplateName.Equals(FASTER.Application.Common.StringResources.PendingRepairFromAlertEmailTemplate) && alertID > 0 && assetID.GetValueOrDefault(0) > 0)
            {
                // assetID.GetValueOrDefault(0) turns a null assetID into 0, which fails the
                // condition, so assetID.Value always has a value when this line runs.
                autoEmailMessageBodyInfo = AutoEmailMessageBodyInfo.GetInfo(alertID, assetID.Value);
            }

            //Call for Appointment AutoEmail
            else if (autoEmailTemplateName.Equals("Appointment"))
            {
                // assetID.Value requires assetID to have a value. The appointment overload always
                // supplies one.
                autoEmailMessageBodyInfo = AutoEmailMessageBodyInfo.GetInfoForAppointment(assetID.Value, appointmentID);
            }
            else if (autoEmailTemplateName.Equals(FASTER.Application.Common.StringResources.AcquisitionPlanAutoEmailTemplate))
            {
                // The acquisition lookup takes only acquisitionID. Every other ID is ignored for
                // this template.
                autoEmailMessageBodyInfo = AutoEmailMessageBodyInfo.GetInfoForAcquisition(acquisitionID);
            }


            // The scan reads inputString, the unchanged template, while replacements go into
            // outputString. Inserted data values are therefore never scanned for brackets.
            inputString = autoEmailTemplateBodyInfo.Message;

            outputString = inputString;

            // Example: for "Hi [Asset Number], [x", the first pass finds '[' at 3 and ']' at 16,
            // takes "Asset Number", and moves strIndex to 4. The next pass finds '[' at 19 with no
            // ']' after it, so rBraceIndex becomes -1 and the loop ends.
            while (strIndex < inputString.Length)
            {
                lbraceIndex = inputString.IndexOf(lBraceSeparator, strIndex);
                if (lbraceIndex >= 0)
                {
                    // The ']' search starts at the '[' itself. With text like "[a [b]", the first
                    // candidate name is "a [b", which matches no known field and is skipped.
                    rBraceIndex = inputString.IndexOf(rBraceSeparator, lbraceIndex);
                }
                // strIndex moves just past the '[', not past the ']'. A '[' inside a skipped name
                // is found on the next pass, so "[a [b]" still yields the name "b".
                strIndex = lbraceIndex + 1;
                // The loop stops when no '[' remains or when a '[' has no ']' after it. Text after
                // the last complete pair is left unchanged.
                if (lbraceIndex < 0 || rBraceIndex < 0)
                {
                    break;
                }
                // The length is the gap between the braces, so "[]" gives an empty name, which the
                // next check skips.
                friendlyName = inputString.Substring(lbraceIndex + 1, rBraceIndex - lbraceIndex - 1);
                // Only names found in the field list by exact, case-sensitive comparison are
                // replaced. Any other bracketed text stays in the output as written.
                if (!string.IsNullOrEmpty(friendlyName) && ixlaToAutoEmailTemplateFieldInfoList.Where(ixlaToAutoEmailTemplateFieldInfo => ixlaToAutoEmailTemplateFieldInfo.FriendlyName == friendlyName).Any())
                {
                    // String.Replace swaps every occurrence in outputString at once. When the same
                    // placeholder is met again later in the scan, there is nothing left to replace
                    // and the call changes nothing.
                    GenerateMessageWithDBValues(ref outputString, friendlyName, autoEmailMessageBodyInfo);
                }
            }
            // LoadProperty writes the values directly because the properties have no setters.
            LoadProperty(MessageBodyProeprty, outputString);
            LoadProperty(SubjectProeprty, !string.IsNullOrEmpty(autoEmailTemplateBodyInfo.Subject) ? autoEmailTemplateBodyInfo.Subject : FASTER.Application.Common.StringResources.NoSubject);
            LoadProperty(EmailFromProeprty, autoEmailTemplateBodyInfo.EmailFrom);
            return true;
        }

        /// <summary>
        /// This function will replace friendly name with values from database
        /// </summary>
        /// <param name="friendlyName">Friendly Name</param>
        /// <param name="messageBody">Message Body</param>
        /// <param name="autoEmailMessageBodyInfo">Auto EMail Message Body</param>
        private void GenerateMessageWithDBValues(ref string messageBody, string friendlyName, AutoEmailMessageBodyInfo autoEmailMessageBodyInfo)
        {
            // Rebuilds the token exactly as the scanner extracted it, with one bracket on each
            // side. emptyValue starts as ValueNotExist and is overwritten only by cases that first
            // check for a value.
            string replaceString = string.Format("{0}{1}{2}", '[', friendlyName, ']');
            string emptyValue = FASTER.Application.Common.StringResources.ValueNotExist;
            // Case labels must equal the FriendlyName values in the field list. A listed name with
            // no case here falls through, and the bracketed text stays in the body.
            switch (friendlyName)
            {
                case "Asset Number":
                    // This case and a few others (shop, organization, serial number, license,
                    // acquisition number and status) have no ValueNotExist fallback.
                    // WebUtility.HtmlEncode returns null for null input, and String.Replace with a
                    // null replacement removes the token, so a null value leaves nothing in its
                    // place.
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(autoEmailMessageBodyInfo.AssetNumber));
                    break;
                case "Asset Shop Description":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(autoEmailMessageBodyInfo.AssetShopDesc));
                    break;
                case "Asset Organization Description":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(autoEmailMessageBodyInfo.OrganizationDesc));
                    break;
                case "WorkOrder PromiseDate":
                    // PromiseDate is rendered with the current culture's default DateTime format
                    // and is not HTML-encoded.
                    messageBody = messageBody.Replace(replaceString, autoEmailMessageBodyInfo.PromiseDate.HasValue ? autoEmailMessageBodyInfo.PromiseDate.ToString() : FASTER.Application.Common.StringResources.ValueNotExist);
                    break;
                case "Document MaintShop Description":
                    // Fallback pattern: a null or empty value becomes ValueNotExist before
                    // encoding, so the fallback text is HTML-encoded as well.
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(!string.IsNullOrEmpty(autoEmailMessageBodyInfo.DocumentMaintShopDesc) ? autoEmailMessageBodyInfo.DocumentMaintShopDesc : FASTER.Application.Common.StringResources.ValueNotExist));
                    break;
                case "Document ContactEmail":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(!string.IsNullOrEmpty(autoEmailMessageBodyInfo.Email) ? autoEmailMessageBodyInfo.Email : FASTER.Application.Common.StringResources.ValueNotExist));
                    break;
                case "PendingRepair MaintShop Description":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(!string.IsNullOrEmpty(autoEmailMessageBodyInfo.PendingRepairMaintShopDesc) ? autoEmailMessageBodyInfo.PendingRepairMaintShopDesc : FASTER.Application.Common.StringResources.ValueNotExist));
                    break;
                case "PendingRepair Repair Description":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(!string.IsNullOrEmpty(autoEmailMessageBodyInfo.PendingRepairDesc) ? autoEmailMessageBodyInfo.PendingRepairDesc : FASTER.Application.Common.StringResources.ValueNotExist));
                    break;
                case "PendingRepairAsset EstimatedStartDate":
                    // Uses an explicit 12-hour format with no leading zero on the hour. A missing
                    // date becomes ValueNotExist.
                    messageBody = messageBody.Replace(replaceString, autoEmailMessageBodyInfo.EstimatedStartDate.HasValue ? autoEmailMessageBodyInfo.EstimatedStartDate.Value.ToString("MM/dd/yyyy h:mm tt") : FASTER.Application.Common.StringResources.ValueNotExist);
                    break;
                case "Asset Pm Description":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(!string.IsNullOrEmpty(autoEmailMessageBodyInfo.PmDesc) ? autoEmailMessageBodyInfo.PmDesc : FASTER.Application.Common.StringResources.ValueNotExist));
                    break;
                case "Asset PmDateLength":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(!string.IsNullOrEmpty(autoEmailMessageBodyInfo.PmDateLength) ? autoEmailMessageBodyInfo.PmDateLength : FASTER.Application.Common.StringResources.ValueNotExist));
                    break;
                case "Asset PmDatePreviousDate":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(!string.IsNullOrEmpty(autoEmailMessageBodyInfo.PmDatePreviousDate) ? autoEmailMessageBodyInfo.PmDatePreviousDate : FASTER.Application.Common.StringResources.ValueNotExist));
                    break;
                case "Asset PmDateNextDate":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(!string.IsNullOrEmpty(autoEmailMessageBodyInfo.PmDateNextDate) ? autoEmailMessageBodyInfo.PmDateNextDate : FASTER.Application.Common.StringResources.ValueNotExist));
                    break;
                case "Asset PmMeterLength":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(!string.IsNullOrEmpty(autoEmailMessageBodyInfo.PmMeterLength) ? autoEmailMessageBodyInfo.PmMeterLength : FASTER.Application.Common.StringResources.ValueNotExist));
                    break;
                case "Asset PmMeterPrevious":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(!string.IsNullOrEmpty(autoEmailMessageBodyInfo.PmMeterPrevious) ? autoEmailMessageBodyInfo.PmMeterPrevious : FASTER.Application.Common.StringResources.ValueNotExist));
                    break;
                case "Asset PmMeterNext":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(!string.IsNullOrEmpty(autoEmailMessageBodyInfo.PmMeterNext) ? autoEmailMessageBodyInfo.PmMeterNext : FASTER.Application.Common.StringResources.ValueNotExist));
                    break;
                case "Asset PmFuelLength":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(!string.IsNullOrEmpty(autoEmailMessageBodyInfo.PmFuelLength) ? autoEmailMessageBodyInfo.PmFuelLength : FASTER.Application.Common.StringResources.ValueNotExist));
                    break;
                case "Asset PmFuelPrevious":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(!string.IsNullOrEmpty(autoEmailMessageBodyInfo.PmFuelPrevious) ? autoEmailMessageBodyInfo.PmFuelPrevious : FASTER.Application.Common.StringResources.ValueNotExist));
                    break;
                case "Asset PmFuelNext":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(!string.IsNullOrEmpty(autoEmailMessageBodyInfo.PmFuelNext) ? autoEmailMessageBodyInfo.PmFuelNext : FASTER.Application.Common.StringResources.ValueNotExist));
                    break;
                case "Asset VIN/Serial Number":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(autoEmailMessageBodyInfo.SerialNumber));
                    break;
                case "Asset License":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(autoEmailMessageBodyInfo.License));
                    break;
                case "Asset Year":
                    // If Year is a nullable type with no value, ToString gives an empty string and
                    // ValueNotExist is used. A present value is inserted without HTML encoding.
                    messageBody = messageBody.Replace(replaceString, !string.IsNullOrEmpty(autoEmailMessageBodyInfo.Year.ToString()) ? autoEmailMessageBodyInfo.Year.ToString() : FASTER.Application.Common.StringResources.ValueNotExist);
                    break;
                case "Asset Make":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(!string.IsNullOrEmpty(autoEmailMessageBodyInfo.Make) ? autoEmailMessageBodyInfo.Make : FASTER.Application.Common.StringResources.ValueNotExist));
                    break;
                case "Asset Model":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(!string.IsNullOrEmpty(autoEmailMessageBodyInfo.Model) ? autoEmailMessageBodyInfo.Model : FASTER.Application.Common.StringResources.ValueNotExist));
                    break;
                case "Asset Department Description":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(!string.IsNullOrEmpty(autoEmailMessageBodyInfo.DepartmentDesc) ? autoEmailMessageBodyInfo.DepartmentDesc : FASTER.Application.Common.StringResources.ValueNotExist));
                    break;
                case "WorkOrder Status":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(!string.IsNullOrEmpty(autoEmailMessageBodyInfo.StatusDesc) ? autoEmailMessageBodyInfo.StatusDesc : FASTER.Application.Common.StringResources.ValueNotExist));
                    break;
                case "Service":
                    // The service lists are inserted exactly as the lookup returns them, without
                    // HTML encoding or a fallback.
                    messageBody = messageBody.Replace(replaceString, autoEmailMessageBodyInfo.ServiceList);
                    break;
                case "OtherServicesList":
                    messageBody = messageBody.Replace(replaceString, autoEmailMessageBodyInfo.OtherServiceList);
                    break;
                case "Alert":
                    // Uses the emptyValue pattern: the encoded alert text replaces the default
                    // only when it is non-empty.
                    if (!string.IsNullOrEmpty(autoEmailMessageBodyInfo.Alert))
                    {
                        emptyValue = System.Net.WebUtility.HtmlEncode(autoEmailMessageBodyInfo.Alert);
                    }
                    messageBody = messageBody.Replace(replaceString, emptyValue);
                    break;
                case "Alert Code Description":
                    if (!string.IsNullOrEmpty(autoEmailMessageBodyInfo.AlertCodeDescription))
                    {
                        emptyValue = System.Net.WebUtility.HtmlEncode(autoEmailMessageBodyInfo.AlertCodeDescription);
                    }
                    messageBody = messageBody.Replace(replaceString, emptyValue);
                    break;
                case "First Occurrence Date":
                    // DateTime.MinValue is treated as missing, the same as null, so the token then
                    // becomes ValueNotExist.
                    if (autoEmailMessageBodyInfo.FirstOccurrenceDate.GetValueOrDefault(System.DateTime.MinValue) != System.DateTime.MinValue)
                    {
                        // Taking .Date drops the time of day, so the hh:mm tt part always prints
                        // midnight as 12:00 AM.
                        emptyValue = System.Convert.ToDateTime(autoEmailMessageBodyInfo.FirstOccurrenceDate.Value).Date.ToString("MM/dd/yyyy hh:mm tt");
                    }
                    messageBody = messageBody.Replace(replaceString, emptyValue);
                    break;
                case "Last Occurrence Date":
                    if (autoEmailMessageBodyInfo.LastOccurrenceDate.GetValueOrDefault(System.DateTime.MinValue) != System.DateTime.MinValue)
                    {
                        emptyValue = System.Convert.ToDateTime(autoEmailMessageBodyInfo.LastOccurrenceDate.Value).Date.ToString("MM/dd/yyyy hh:mm tt");
                    }
                    messageBody = messageBody.Replace(replaceString, emptyValue);
                    break;
                case "Occurrence Count":
                    // If OccurrenceCount is nullable and has no value, ToString gives an empty
                    // string and ValueNotExist stays. The count is not HTML-encoded.
                    if (!string.IsNullOrEmpty(autoEmailMessageBodyInfo.OccurrenceCount.ToString()))
                    {
                        emptyValue = autoEmailMessageBodyInfo.OccurrenceCount.ToString();
                    }
                    messageBody = messageBody.Replace(replaceString, emptyValue);
                    break;
                case "Customer Appointment Status":
                    if (!string.IsNullOrEmpty(autoEmailMessageBodyInfo.CustomerAppointmentStatus))
                    {
                        emptyValue = System.Net.WebUtility.HtmlEncode(autoEmailMessageBodyInfo.CustomerAppointmentStatus.ToString());
                    }
                    messageBody = messageBody.Replace(replaceString, emptyValue);
                    break;
                case "Customer Appointment Maint Shop":
                    if (!string.IsNullOrEmpty(autoEmailMessageBodyInfo.CustomerAppointmentMaintShopDesc))
                    {
                        emptyValue = System.Net.WebUtility.HtmlEncode(autoEmailMessageBodyInfo.CustomerAppointmentMaintShopDesc.ToString());
                    }
                    messageBody = messageBody.Replace(replaceString, emptyValue);
                    break;
                case "Customer Appointment DateTime":
                    if (autoEmailMessageBodyInfo.CustomerAppointmentDateTime.GetValueOrDefault(System.DateTime.MinValue) != System.DateTime.MinValue)
                    {
                        // This date keeps its time of day and uses the current culture's default
                        // format, unlike the occurrence dates above.
                        emptyValue = System.Convert.ToDateTime(autoEmailMessageBodyInfo.CustomerAppointmentDateTime.Value).ToString();
                    }
                    messageBody = messageBody.Replace(replaceString, emptyValue);
                    break;
                case "Customer Appointment Note":
                    if (!string.IsNullOrEmpty(autoEmailMessageBodyInfo.CustomerAppointmentNote))
                    {
                        emptyValue = System.Net.WebUtility.HtmlEncode(autoEmailMessageBodyInfo.CustomerAppointmentNote.ToString());
                    }
                    messageBody = messageBody.Replace(replaceString, emptyValue);
                    break;
                case "Acquisition Number":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(autoEmailMessageBodyInfo.AcquisitionNumber));
                    break;
                case "Bid/Request Number":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(!string.IsNullOrEmpty(autoEmailMessageBodyInfo.BidNumber) ? autoEmailMessageBodyInfo.BidNumber : FASTER.Application.Common.StringResources.ValueNotExist));
                    break;
                case "Acquisition Status":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(autoEmailMessageBodyInfo.AcquisitionStatus));
                    break;
                case "Purchase Type":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(!string.IsNullOrEmpty(autoEmailMessageBodyInfo.PurchaseType) ? autoEmailMessageBodyInfo.PurchaseType : FASTER.Application.Common.StringResources.ValueNotExist));
                    break;
                case "Acquisition Qty":
                    // Qty falls back to ValueNotExist only when its ToString is empty. It is
                    // inserted without HTML encoding.
                    messageBody = messageBody.Replace(replaceString, !string.IsNullOrEmpty(autoEmailMessageBodyInfo.Qty.ToString()) ? autoEmailMessageBodyInfo.Qty.ToString() : FASTER.Application.Common.StringResources.ValueNotExist);
                    break;
                case "Vendor Name":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(!string.IsNullOrEmpty(autoEmailMessageBodyInfo.VendorName) ? autoEmailMessageBodyInfo.VendorName : FASTER.Application.Common.StringResources.ValueNotExist));
                    break;
                case "Purchase Order Number":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(!string.IsNullOrEmpty(autoEmailMessageBodyInfo.PurchaseOrderNumber) ? autoEmailMessageBodyInfo.PurchaseOrderNumber : FASTER.Application.Common.StringResources.ValueNotExist));
                    break;
                case "Acquisition Assets Received Date":
                    // AssetReceiveDate follows the same rule and uses the culture's default format
                    // for a present value.
                    messageBody = messageBody.Replace(replaceString, !string.IsNullOrEmpty(autoEmailMessageBodyInfo.AssetReceiveDate.ToString()) ? autoEmailMessageBodyInfo.AssetReceiveDate.ToString() : FASTER.Application.Common.StringResources.ValueNotExist);
                    break;
                case "Acquisition Comment":
                    messageBody = messageBody.Replace(replaceString, System.Net.WebUtility.HtmlEncode(!string.IsNullOrEmpty(autoEmailMessageBodyInfo.Comment) ? autoEmailMessageBodyInfo.Comment : FASTER.Application.Common.StringResources.ValueNotExist));
                    break;
            }
        }
    }
}
