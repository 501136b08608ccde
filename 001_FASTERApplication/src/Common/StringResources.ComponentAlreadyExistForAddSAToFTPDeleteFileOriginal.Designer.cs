namespace FASTER.Application.Common {
    public partial class StringResources {
        
        /// <summary>
        ///   Looks up a localized string similar to Component already exist for add SA..
        /// </summary>
        public static string ComponentAlreadyExistForAddSA {
            get {
                return ResourceManager.GetString("ComponentAlreadyExistForAddSA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Component already exist for edit SA..
        /// </summary>
        public static string ComponentAlreadyExistForEditSA {
            get {
                return ResourceManager.GetString("ComponentAlreadyExistForEditSA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} has been changed by another user. Please reload and try again..
        /// </summary>
        public static string ConcurrencyException {
            get {
                return ResourceManager.GetString("ConcurrencyException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuration method end..
        /// </summary>
        public static string ConfigurationMethodEndMessage {
            get {
                return ResourceManager.GetString("ConfigurationMethodEndMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuration method start..
        /// </summary>
        public static string ConfigurationMethodStartMessage {
            get {
                return ResourceManager.GetString("ConfigurationMethodStartMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cookie display: {0}, {1}..
        /// </summary>
        public static string CookieDisplayMessage {
            get {
                return ResourceManager.GetString("CookieDisplayMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Correct invalid reading based on prev or next transaction..
        /// </summary>
        public static string CorrectInvalidReadingBasedOnPrevOrNextTransaction {
            get {
                return ResourceManager.GetString("CorrectInvalidReadingBasedOnPrevOrNextTransaction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Correct invalid reading exceed max meter limit..
        /// </summary>
        public static string CorrectInvalidReadingExceedMaxMeterLimit {
            get {
                return ResourceManager.GetString("CorrectInvalidReadingExceedMaxMeterLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create authentication provider get http client ended..
        /// </summary>
        public static string CreateAuthenticationProviderGetHttpClientEndedMessage {
            get {
                return ResourceManager.GetString("CreateAuthenticationProviderGetHttpClientEndedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create authentication provider get http client started..
        /// </summary>
        public static string CreateAuthenticationProviderGetHttpClientStartedMessage {
            get {
                return ResourceManager.GetString("CreateAuthenticationProviderGetHttpClientStartedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create authentication provider user ended..
        /// </summary>
        public static string CreateAuthenticationProviderUserEndedMessage {
            get {
                return ResourceManager.GetString("CreateAuthenticationProviderUserEndedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create authentication provider user started..
        /// </summary>
        public static string CreateAuthenticationProviderUserStartedMessage {
            get {
                return ResourceManager.GetString("CreateAuthenticationProviderUserStartedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit card amount exceeds max purchase limit..
        /// </summary>
        public static string CreditCardAmountExceedsMaxPurchaseLimit {
            get {
                return ResourceManager.GetString("CreditCardAmountExceedsMaxPurchaseLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit card expired..
        /// </summary>
        public static string CreditCardExpiredMessage {
            get {
                return ResourceManager.GetString("CreditCardExpiredMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Card Holder Name.
        /// </summary>
        public static string CreditCardHolderNameDisplayText {
            get {
                return ResourceManager.GetString("CreditCardHolderNameDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit card insufficient available funds..
        /// </summary>
        public static string CreditCardInsufficientAvailableFunds {
            get {
                return ResourceManager.GetString("CreditCardInsufficientAvailableFunds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit card insufficient unencumbered budget..
        /// </summary>
        public static string CreditCardInsufficientUnencumberedBudget {
            get {
                return ResourceManager.GetString("CreditCardInsufficientUnencumberedBudget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Card Last Four Digit.
        /// </summary>
        public static string CreditCardLastFourDigitDisplayText {
            get {
                return ResourceManager.GetString("CreditCardLastFourDigitDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit card not exist for vendor..
        /// </summary>
        public static string CreditCardNotExistForVendorMessage {
            get {
                return ResourceManager.GetString("CreditCardNotExistForVendorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit card obsolete for vendor..
        /// </summary>
        public static string CreditCardObsoleteForVendorMessage {
            get {
                return ResourceManager.GetString("CreditCardObsoleteForVendorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit card other charge exceed max purchase limit..
        /// </summary>
        public static string CreditCardOtherChargeExceedMaxPurchaseLimit {
            get {
                return ResourceManager.GetString("CreditCardOtherChargeExceedMaxPurchaseLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit card other charge receive insufficient funds..
        /// </summary>
        public static string CreditCardOtherChargeReceiveInsufficientFunds {
            get {
                return ResourceManager.GetString("CreditCardOtherChargeReceiveInsufficientFunds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit card receive amount exceeds max purchase limit..
        /// </summary>
        public static string CreditCardReceiveAmountExceedsMaxPurchaseLimit {
            get {
                return ResourceManager.GetString("CreditCardReceiveAmountExceedsMaxPurchaseLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit card receive insufficient funds..
        /// </summary>
        public static string CreditCardReceiveInsufficientFunds {
            get {
                return ResourceManager.GetString("CreditCardReceiveInsufficientFunds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Card Type.
        /// </summary>
        public static string CreditCardTypeDisplayText {
            get {
                return ResourceManager.GetString("CreditCardTypeDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Customer Portal.
        /// </summary>
        public static string CustomerPortalAutoEmailTemplate {
            get {
                return ResourceManager.GetString("CustomerPortalAutoEmailTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date in after transaction date..
        /// </summary>
        public static string DateInAfterTransactionDate {
            get {
                return ResourceManager.GetString("DateInAfterTransactionDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date out before transaction date..
        /// </summary>
        public static string DateOutBeforeTransactionDate {
            get {
                return ResourceManager.GetString("DateOutBeforeTransactionDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date returned required for meter reading..
        /// </summary>
        public static string DateReturnedRequiredForMeterReading {
            get {
                return ResourceManager.GetString("DateReturnedRequiredForMeterReading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date returned required for meter replacement..
        /// </summary>
        public static string DateReturnedRequiredForMeterReplacement {
            get {
                return ResourceManager.GetString("DateReturnedRequiredForMeterReplacement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Combined.
        /// </summary>
        public static string DateTimeCombined {
            get {
                return ResourceManager.GetString("DateTimeCombined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MM/dd/yyyy HH:mm.
        /// </summary>
        public static string DateTimeFormat_MMddyyyy_HHmm {
            get {
                return ResourceManager.GetString("DateTimeFormat_MMddyyyy_HHmm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Separated.
        /// </summary>
        public static string DateTimeSeparated {
            get {
                return ResourceManager.GetString("DateTimeSeparated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Days incorrect for purge error..
        /// </summary>
        public static string DaysIncorrectForPurgeError {
            get {
                return ResourceManager.GetString("DaysIncorrectForPurgeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Direct Charge.
        /// </summary>
        public static string DCAccountingChargeOrganization {
            get {
                return ResourceManager.GetString("DCAccountingChargeOrganization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to deadlock.
        /// </summary>
        public static string DeadlockError {
            get {
                return ResourceManager.GetString("DeadlockError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deadlock error..
        /// </summary>
        public static string DeadlockErrorMessage {
            get {
                return ResourceManager.GetString("DeadlockErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Decimal Max Value.
        /// </summary>
        public static string DecimalMaxValueDisplayText {
            get {
                return ResourceManager.GetString("DecimalMaxValueDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Decimal range: {0}, {1}..
        /// </summary>
        public static string DecimalRangeMessage {
            get {
                return ResourceManager.GetString("DecimalRangeMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default.
        /// </summary>
        public static string DefaultAdjustmentReason {
            get {
                return ResourceManager.GetString("DefaultAdjustmentReason", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default.
        /// </summary>
        public static string DefaultPriceAdjustmentReason {
            get {
                return ResourceManager.GetString("DefaultPriceAdjustmentReason", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete default domain..
        /// </summary>
        public static string DeleteDefaultDomain {
            get {
                return ResourceManager.GetString("DeleteDefaultDomain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delivered date greater than return date..
        /// </summary>
        public static string DeliveredDateGreaterThanReturnDateMessage {
            get {
                return ResourceManager.GetString("DeliveredDateGreaterThanReturnDateMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delivered date not between in and out date..
        /// </summary>
        public static string DeliveredDateNotBetweenInAndOutDate {
            get {
                return ResourceManager.GetString("DeliveredDateNotBetweenInAndOutDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delivered Date Time.
        /// </summary>
        public static string DeliveredDateTimeDisplayText {
            get {
                return ResourceManager.GetString("DeliveredDateTimeDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Department already on override list..
        /// </summary>
        public static string DepartmentAlreadyOnOverrideList {
            get {
                return ResourceManager.GetString("DepartmentAlreadyOnOverrideList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Department error..
        /// </summary>
        public static string DepartmentError {
            get {
                return ResourceManager.GetString("DepartmentError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Direct Charge.
        /// </summary>
        public static string DirectCharge {
            get {
                return ResourceManager.GetString("DirectCharge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Direct Charge Number.
        /// </summary>
        public static string DirectChargeNumberDisplayText {
            get {
                return ResourceManager.GetString("DirectChargeNumberDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Directory entryinitialized..
        /// </summary>
        public static string DirectoryEntryinitializedMessage {
            get {
                return ResourceManager.GetString("DirectoryEntryinitializedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Directory searcherinitialized..
        /// </summary>
        public static string DirectorySearcherinitializedMessage {
            get {
                return ResourceManager.GetString("DirectorySearcherinitializedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {1} (xxxx-{0}).
        /// </summary>
        public static string DisplayCreditCardNameFormat {
            get {
                return ResourceManager.GetString("DisplayCreditCardNameFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} - {1} - {2}.
        /// </summary>
        public static string DisplayGroupComponentActionFormat {
            get {
                return ResourceManager.GetString("DisplayGroupComponentActionFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} - {1}.
        /// </summary>
        public static string DisplayNameCodeFormat {
            get {
                return ResourceManager.GetString("DisplayNameCodeFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document authorization approved..
        /// </summary>
        public static string DocumentAuthorizationApproved {
            get {
                return ResourceManager.GetString("DocumentAuthorizationApproved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document authorization not approved..
        /// </summary>
        public static string DocumentAuthorizationNotApproved {
            get {
                return ResourceManager.GetString("DocumentAuthorizationNotApproved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document Type.
        /// </summary>
        public static string DocumentTypeDisplayText {
            get {
                return ResourceManager.GetString("DocumentTypeDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document type invalid..
        /// </summary>
        public static string DocumentTypeInvalidMessage {
            get {
                return ResourceManager.GetString("DocumentTypeInvalidMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} does not exist..
        /// </summary>
        public static string DoesNotExistMessage {
            get {
                return ResourceManager.GetString("DoesNotExistMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duplicate vendor records..
        /// </summary>
        public static string DuplicateVendorRecords {
            get {
                return ResourceManager.GetString("DuplicateVendorRecords", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Each.
        /// </summary>
        public static string Each {
            get {
                return ResourceManager.GetString("Each", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ^[\w!#$%&amp;\'*+/=?^`{|}~.-]+@[\w-]+(\.[\w-]+)*\.[A-Za-z]{2,}$.
        /// </summary>
        public static string EmailValidationRegEx {
            get {
                return ResourceManager.GetString("EmailValidationRegEx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Employee ID not available: {0}..
        /// </summary>
        public static string EmployeeIDNotAvailableText {
            get {
                return ResourceManager.GetString("EmployeeIDNotAvailableText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This record already exists..
        /// </summary>
        public static string EntityExist {
            get {
                return ResourceManager.GetString("EntityExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} does not exist. It may have been deleted by another user..
        /// </summary>
        public static string EntityNotExist {
            get {
                return ResourceManager.GetString("EntityNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error FTP connection failed..
        /// </summary>
        public static string Err_FTP_Connection_Failed {
            get {
                return ResourceManager.GetString("Err_FTP_Connection_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error FTP file not available..
        /// </summary>
        public static string Err_FTP_File_NotAvailable {
            get {
                return ResourceManager.GetString("Err_FTP_File_NotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error move network path processed file failed..
        /// </summary>
        public static string Err_Move_NetworkPath_Processed_File_Failed {
            get {
                return ResourceManager.GetString("Err_Move_NetworkPath_Processed_File_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error move processed file failed..
        /// </summary>
        public static string Err_Move_Processed_File_Failed {
            get {
                return ResourceManager.GetString("Err_Move_Processed_File_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error move SFTP processed file failed..
        /// </summary>
        public static string Err_Move_SFTP_Processed_File_Failed {
            get {
                return ResourceManager.GetString("Err_Move_SFTP_Processed_File_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error network connection failed..
        /// </summary>
        public static string Err_Network_Connection_Failed {
            get {
                return ResourceManager.GetString("Err_Network_Connection_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error network file not available..
        /// </summary>
        public static string Err_Network_File_NotAvailable {
            get {
                return ResourceManager.GetString("Err_Network_File_NotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error SFTP connection failed..
        /// </summary>
        public static string Err_SFTP_Connection_Failed {
            get {
                return ResourceManager.GetString("Err_SFTP_Connection_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error SFTP file not available..
        /// </summary>
        public static string Err_SFTP_File_NotAvailable {
            get {
                return ResourceManager.GetString("Err_SFTP_File_NotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error in meter..
        /// </summary>
        public static string ErrorInMeter {
            get {
                return ResourceManager.GetString("ErrorInMeter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error records log: {0}..
        /// </summary>
        public static string ErrorRecordsLogText {
            get {
                return ResourceManager.GetString("ErrorRecordsLogText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exceed meter maxlimit..
        /// </summary>
        public static string ExceedMeterMaxlimit {
            get {
                return ResourceManager.GetString("ExceedMeterMaxlimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exceed next reading..
        /// </summary>
        public static string ExceedNextReading {
            get {
                return ResourceManager.GetString("ExceedNextReading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export File Location Invalid.
        /// </summary>
        public static string ExportFileLocationInvalidText {
            get {
                return ResourceManager.GetString("ExportFileLocationInvalidText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed error xml..
        /// </summary>
        public static string FailedErrorXml {
            get {
                return ResourceManager.GetString("FailedErrorXml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed success xml..
        /// </summary>
        public static string FailedSuccessXml {
            get {
                return ResourceManager.GetString("FailedSuccessXml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to archive automated..
        /// </summary>
        public static string FailedToArchiveAutomated {
            get {
                return ResourceManager.GetString("FailedToArchiveAutomated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to archive manual..
        /// </summary>
        public static string FailedToArchiveManual {
            get {
                return ResourceManager.GetString("FailedToArchiveManual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fetch authentication mode..
        /// </summary>
        public static string FetchAuthenticationModeMessage {
            get {
                return ResourceManager.GetString("FetchAuthenticationModeMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fetch open ID configurations..
        /// </summary>
        public static string FetchOpenIDConfigurationsMessage {
            get {
                return ResourceManager.GetString("FetchOpenIDConfigurationsMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field format invalid: {0}, {1}..
        /// </summary>
        public static string FieldFormatInvalidText {
            get {
                return ResourceManager.GetString("FieldFormatInvalidText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field null or empty: {0}..
        /// </summary>
        public static string FieldNullOrEmptyMessage {
            get {
                return ResourceManager.GetString("FieldNullOrEmptyMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field null or empty: {0}, {1}..
        /// </summary>
        public static string FieldNullOrEmptyText {
            get {
                return ResourceManager.GetString("FieldNullOrEmptyText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File createdin errors folder: {0}..
        /// </summary>
        public static string FileCreatedinErrorsFolder {
            get {
                return ResourceManager.GetString("FileCreatedinErrorsFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File createdin success folder: {0}..
        /// </summary>
        public static string FileCreatedinSuccessFolder {
            get {
                return ResourceManager.GetString("FileCreatedinSuccessFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File header is not proper format: {0}..
        /// </summary>
        public static string FileHeaderIsNotProperFormatText {
            get {
                return ResourceManager.GetString("FileHeaderIsNotProperFormatText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File is empty at FTP..
        /// </summary>
        public static string FileIsEmptyAtFTP {
            get {
                return ResourceManager.GetString("FileIsEmptyAtFTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File is empty at network location..
        /// </summary>
        public static string FileIsEmptyAtNetworkLocation {
            get {
                return ResourceManager.GetString("FileIsEmptyAtNetworkLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File is empty at SFTP..
        /// </summary>
        public static string FileIsEmptyAtSFTP {
            get {
                return ResourceManager.GetString("FileIsEmptyAtSFTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File list: {0}..
        /// </summary>
        public static string FileListText {
            get {
                return ResourceManager.GetString("FileListText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FilenamePrefix.
        /// </summary>
        public static string FilenamePrefixKeyName {
            get {
                return ResourceManager.GetString("FilenamePrefixKeyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File not found..
        /// </summary>
        public static string FileNotFound {
            get {
                return ResourceManager.GetString("FileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File records log: {0}..
        /// </summary>
        public static string FileRecordsLogText {
            get {
                return ResourceManager.GetString("FileRecordsLogText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to First nameand last namefrom search result: {0}, {1}..
        /// </summary>
        public static string FirstNameandLastNamefromSearchResultMessage {
            get {
                return ResourceManager.GetString("FirstNameandLastNamefromSearchResultMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fri.
        /// </summary>
        public static string FriAbbrev {
            get {
                return ResourceManager.GetString("FriAbbrev", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FTP delete file custom..
        /// </summary>
        public static string FTPDeleteFileCustom {
            get {
                return ResourceManager.GetString("FTPDeleteFileCustom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FTP delete file original..
        /// </summary>
        public static string FTPDeleteFileOriginal {
            get {
                return ResourceManager.GetString("FTPDeleteFileOriginal", resourceCulture);
            }
        }
    }
}
