namespace FASTER.Application.Common {
    public partial class StringResources {
        
        /// <summary>
        ///   Looks up a localized string similar to https://analysis.windows.net/powerbi/api/.default.
        /// </summary>
        public static string PowerBiScope {
            get {
                return ResourceManager.GetString("PowerBiScope", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Primary group..
        /// </summary>
        public static string PrimaryGroupMessage {
            get {
                return ResourceManager.GetString("PrimaryGroupMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Process completed successfully..
        /// </summary>
        public static string ProcessCompletedSuccessfully {
            get {
                return ResourceManager.GetString("ProcessCompletedSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Process completed with errors..
        /// </summary>
        public static string ProcessCompletedWithErrors {
            get {
                return ResourceManager.GetString("ProcessCompletedWithErrors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Processed\.
        /// </summary>
        public static string ProcessedDirectory {
            get {
                return ResourceManager.GetString("ProcessedDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ProcessingQueue\.
        /// </summary>
        public static string ProcessingQueueDirectory {
            get {
                return ResourceManager.GetString("ProcessingQueueDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purchase order amount exceeds max purchase limit..
        /// </summary>
        public static string PurchaseOrderAmountExceedsMaxPurchaseLimit {
            get {
                return ResourceManager.GetString("PurchaseOrderAmountExceedsMaxPurchaseLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purchase order aquire is expired..
        /// </summary>
        public static string PurchaseOrderAquireIsExpired {
            get {
                return ResourceManager.GetString("PurchaseOrderAquireIsExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purchase order disposed is expired..
        /// </summary>
        public static string PurchaseOrderDisposedIsExpired {
            get {
                return ResourceManager.GetString("PurchaseOrderDisposedIsExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purchase order expiration date invalid..
        /// </summary>
        public static string PurchaseOrderExpirationDateInvalid {
            get {
                return ResourceManager.GetString("PurchaseOrderExpirationDateInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purchase order info not for acquire..
        /// </summary>
        public static string PurchaseOrderInfoNotForAcquire {
            get {
                return ResourceManager.GetString("PurchaseOrderInfoNotForAcquire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purchase order info not for dispose..
        /// </summary>
        public static string PurchaseOrderInfoNotForDispose {
            get {
                return ResourceManager.GetString("PurchaseOrderInfoNotForDispose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purchase Order Number.
        /// </summary>
        public static string PurchaseOrderNumberDisplayText {
            get {
                return ResourceManager.GetString("PurchaseOrderNumberDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purchase order number exists..
        /// </summary>
        public static string PurchaseOrderNumberExists {
            get {
                return ResourceManager.GetString("PurchaseOrderNumberExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purchase order number not exist for vendor..
        /// </summary>
        public static string PurchaseOrderNumberNotExistForVendor {
            get {
                return ResourceManager.GetString("PurchaseOrderNumberNotExistForVendor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purchase order other charge exceed max purchase limit..
        /// </summary>
        public static string PurchaseOrderOtherChargeExceedMaxPurchaseLimit {
            get {
                return ResourceManager.GetString("PurchaseOrderOtherChargeExceedMaxPurchaseLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purchase order other charge receive insufficient funds..
        /// </summary>
        public static string PurchaseOrderOtherChargeReceiveInsufficientFunds {
            get {
                return ResourceManager.GetString("PurchaseOrderOtherChargeReceiveInsufficientFunds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purchase order receive amount exceeds max purchase limit..
        /// </summary>
        public static string PurchaseOrderReceiveAmountExceedsMaxPurchaseLimit {
            get {
                return ResourceManager.GetString("PurchaseOrderReceiveAmountExceedsMaxPurchaseLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purchase order receive insufficient funds..
        /// </summary>
        public static string PurchaseOrderReceiveInsufficientFunds {
            get {
                return ResourceManager.GetString("PurchaseOrderReceiveInsufficientFunds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purchase order start date less than current date..
        /// </summary>
        public static string PurchaseOrderStartDateLessThanCurrentDate {
            get {
                return ResourceManager.GetString("PurchaseOrderStartDateLessThanCurrentDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purging aborted..
        /// </summary>
        public static string PurgingAborted {
            get {
                return ResourceManager.GetString("PurgingAborted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purging successful..
        /// </summary>
        public static string PurgingSuccessful {
            get {
                return ResourceManager.GetString("PurgingSuccessful", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Range validation inclusive both: {0}, {1}, {2}..
        /// </summary>
        public static string RangeValidationInclusiveBothMessage {
            get {
                return ResourceManager.GetString("RangeValidationInclusiveBothMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reading already exist for date and time..
        /// </summary>
        public static string ReadingAlreadyExistForDateAndTime {
            get {
                return ResourceManager.GetString("ReadingAlreadyExistForDateAndTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reading already exist for date and time meter source repair..
        /// </summary>
        public static string ReadingAlreadyExistForDateAndTimeMeterSourceRepair {
            get {
                return ResourceManager.GetString("ReadingAlreadyExistForDateAndTimeMeterSourceRepair", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reading already exist on same date..
        /// </summary>
        public static string ReadingAlreadyExistOnSameDate {
            get {
                return ResourceManager.GetString("ReadingAlreadyExistOnSameDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reading exceed max meter limit..
        /// </summary>
        public static string ReadingExceedMaxMeterLimit {
            get {
                return ResourceManager.GetString("ReadingExceedMaxMeterLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reading greater than digits..
        /// </summary>
        public static string ReadingGreaterThanDigits {
            get {
                return ResourceManager.GetString("ReadingGreaterThanDigits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reading must after acquired..
        /// </summary>
        public static string ReadingMustAfterAcquired {
            get {
                return ResourceManager.GetString("ReadingMustAfterAcquired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reading plus offset less than acquire..
        /// </summary>
        public static string ReadingPlusOffsetLessThanAcquire {
            get {
                return ResourceManager.GetString("ReadingPlusOffsetLessThanAcquire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reason For Adjustment.
        /// </summary>
        public static string ReasonForAdjustmentDisplayText {
            get {
                return ResourceManager.GetString("ReasonForAdjustmentDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reason for adjustment part issue: {0}, {1}, {2}, {3}, {4}, {5}, {6}..
        /// </summary>
        public static string ReasonForAdjustmentPartIssue {
            get {
                return ResourceManager.GetString("ReasonForAdjustmentPartIssue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Receive other charge delete conflict..
        /// </summary>
        public static string ReceiveOtherChargeDeleteConflict {
            get {
                return ResourceManager.GetString("ReceiveOtherChargeDeleteConflict", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Record exists on multiple item list..
        /// </summary>
        public static string RecordExistsOnMultipleItemList {
            get {
                return ResourceManager.GetString("RecordExistsOnMultipleItemList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Record exists on multiple list: {0}..
        /// </summary>
        public static string RecordExistsOnMultipleList {
            get {
                return ResourceManager.GetString("RecordExistsOnMultipleList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Record exists on single item list..
        /// </summary>
        public static string RecordExistsOnSingleItemList {
            get {
                return ResourceManager.GetString("RecordExistsOnSingleItemList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Record exists on single list: {0}..
        /// </summary>
        public static string RecordExistsOnSingleList {
            get {
                return ResourceManager.GetString("RecordExistsOnSingleList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Refine search..
        /// </summary>
        public static string RefineSearch {
            get {
                return ResourceManager.GetString("RefineSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rejected count: {0}..
        /// </summary>
        public static string RejectedCount {
            get {
                return ResourceManager.GetString("RejectedCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RejectQueue\.
        /// </summary>
        public static string RejectQueueDirectory {
            get {
                return ResourceManager.GetString("RejectQueueDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Repair Action Code.
        /// </summary>
        public static string RepairActionCodeDisplayText {
            get {
                return ResourceManager.GetString("RepairActionCodeDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Repair Component Code.
        /// </summary>
        public static string RepairComponentCodeDisplayText {
            get {
                return ResourceManager.GetString("RepairComponentCodeDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Repair Group Code.
        /// </summary>
        public static string RepairGroupCodeDisplayText {
            get {
                return ResourceManager.GetString("RepairGroupCodeDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Repair in working mode..
        /// </summary>
        public static string RepairInWorkingMode {
            get {
                return ResourceManager.GetString("RepairInWorkingMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Repair note subject..
        /// </summary>
        public static string RepairNoteSubject {
            get {
                return ResourceManager.GetString("RepairNoteSubject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Repair not mapped..
        /// </summary>
        public static string RepairNotMappedMessage {
            get {
                return ResourceManager.GetString("RepairNotMappedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Repair Reason.
        /// </summary>
        public static string RepairReasonDisplayText {
            get {
                return ResourceManager.GetString("RepairReasonDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Required field validation: {0}..
        /// </summary>
        public static string RequiredFieldValidationMessage {
            get {
                return ResourceManager.GetString("RequiredFieldValidationMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resend invite to user ended..
        /// </summary>
        public static string ResendInviteToUserEndedMessage {
            get {
                return ResourceManager.GetString("ResendInviteToUserEndedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resend invite to user started..
        /// </summary>
        public static string ResendInviteToUserStartedMessage {
            get {
                return ResourceManager.GetString("ResendInviteToUserStartedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Return date not between in and out date for api..
        /// </summary>
        public static string ReturnDateNotBetweenInAndOutDateForApi {
            get {
                return ResourceManager.GetString("ReturnDateNotBetweenInAndOutDateForApi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Returned Date Time.
        /// </summary>
        public static string ReturnedDateTimeDisplayText {
            get {
                return ResourceManager.GetString("ReturnedDateTimeDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Role desc exist..
        /// </summary>
        public static string RoleDescExist {
            get {
                return ResourceManager.GetString("RoleDescExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Role name and role desc exist..
        /// </summary>
        public static string RoleNameAndRoleDescExist {
            get {
                return ResourceManager.GetString("RoleNameAndRoleDescExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Role name exist..
        /// </summary>
        public static string RoleNameExist {
            get {
                return ResourceManager.GetString("RoleNameExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to S FTP connection failed..
        /// </summary>
        public static string S_FTP_Connection_Failed {
            get {
                return ResourceManager.GetString("S_FTP_Connection_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sat.
        /// </summary>
        public static string SatAbbrev {
            get {
                return ResourceManager.GetString("SatAbbrev", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Serial number does not exist..
        /// </summary>
        public static string SerialNumberDoesNotExist {
            get {
                return ResourceManager.GetString("SerialNumberDoesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Serial number exists..
        /// </summary>
        public static string SerialNumberExists {
            get {
                return ResourceManager.GetString("SerialNumberExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set csla application context..
        /// </summary>
        public static string SetCslaApplicationContextMessage {
            get {
                return ResourceManager.GetString("SetCslaApplicationContextMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set default sign in as authentication type: {0}..
        /// </summary>
        public static string SetDefaultSignInAsAuthenticationTypeMessage {
            get {
                return ResourceManager.GetString("SetDefaultSignInAsAuthenticationTypeMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set id token: {0}..
        /// </summary>
        public static string SetIdTokenMessage {
            get {
                return ResourceManager.GetString("SetIdTokenMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SFTP file delete failed..
        /// </summary>
        public static string SFTPFileDeleteFailed {
            get {
                return ResourceManager.GetString("SFTPFileDeleteFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shipping location not exist..
        /// </summary>
        public static string ShippingLocationNotExist {
            get {
                return ResourceManager.GetString("ShippingLocationNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source file copied: {0}..
        /// </summary>
        public static string SourceFileCopiedMessage {
            get {
                return ResourceManager.GetString("SourceFileCopiedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source file moved: {0}..
        /// </summary>
        public static string SourceFileMovedMessage {
            get {
                return ResourceManager.GetString("SourceFileMovedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SSISDB.
        /// </summary>
        public static string SsisDbCatalogDefaultName {
            get {
                return ResourceManager.GetString("SsisDbCatalogDefaultName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ssis db catalogue not configured error..
        /// </summary>
        public static string SsisDbCatalogueNotConfiguredErrorMessage {
            get {
                return ResourceManager.GetString("SsisDbCatalogueNotConfiguredErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ssis domain username invalid error: {0}..
        /// </summary>
        public static string SsisDomainUsernameInvalidErrorMessage {
            get {
                return ResourceManager.GetString("SsisDomainUsernameInvalidErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ssis domain username invalid format error: {0}..
        /// </summary>
        public static string SsisDomainUsernameInvalidFormatErrorMessage {
            get {
                return ResourceManager.GetString("SsisDomainUsernameInvalidFormatErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data Source={0};Initial Catalog=master;Integrated Security=SSPI;.
        /// </summary>
        public static string SspiConnectionString {
            get {
                return ResourceManager.GetString("SspiConnectionString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start validate active directory user..
        /// </summary>
        public static string StartValidateActiveDirectoryUserMessage {
            get {
                return ResourceManager.GetString("StartValidateActiveDirectoryUserMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stored procedure call failed..
        /// </summary>
        public static string StoredProcedureCallFailed {
            get {
                return ResourceManager.GetString("StoredProcedureCallFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to StoredProcedureName.
        /// </summary>
        public static string StoredProcedureNameKeyName {
            get {
                return ResourceManager.GetString("StoredProcedureNameKeyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Storeroom does not exists..
        /// </summary>
        public static string StoreroomDoesNotExists {
            get {
                return ResourceManager.GetString("StoreroomDoesNotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ^(?=.*[a-z])(?=.*[A-Z])(?=.*\d)(?=.*[^A-Za-z\d]).{8,}$.
        /// </summary>
        public static string StrongPasswordRegex {
            get {
                return ResourceManager.GetString("StrongPasswordRegex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sublet cost not matching..
        /// </summary>
        public static string SubletCostNotMatching {
            get {
                return ResourceManager.GetString("SubletCostNotMatching", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sublet credit card amount exceeds max purchase limit..
        /// </summary>
        public static string SubletCreditCardAmountExceedsMaxPurchaseLimit {
            get {
                return ResourceManager.GetString("SubletCreditCardAmountExceedsMaxPurchaseLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sublet credit card insufficient funds..
        /// </summary>
        public static string SubletCreditCardInsufficientFunds {
            get {
                return ResourceManager.GetString("SubletCreditCardInsufficientFunds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sublet purchase order amount exceeds max purchase limit..
        /// </summary>
        public static string SubletPurchaseOrderAmountExceedsMaxPurchaseLimit {
            get {
                return ResourceManager.GetString("SubletPurchaseOrderAmountExceedsMaxPurchaseLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sublet purchase order insufficient funds..
        /// </summary>
        public static string SubletPurchaseOrderInsufficientFunds {
            get {
                return ResourceManager.GetString("SubletPurchaseOrderInsufficientFunds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sub Total Cost.
        /// </summary>
        public static string SubTotalCostDisplayText {
            get {
                return ResourceManager.GetString("SubTotalCostDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Successful posted count: {0}..
        /// </summary>
        public static string SuccessfulPostedCount {
            get {
                return ResourceManager.GetString("SuccessfulPostedCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Successful records log: {0}..
        /// </summary>
        public static string SuccessfulRecordsLogText {
            get {
                return ResourceManager.GetString("SuccessfulRecordsLogText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Success with errors log count: {0}..
        /// </summary>
        public static string SuccessWithErrorsLogCount {
            get {
                return ResourceManager.GetString("SuccessWithErrorsLogCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sum Of Costs.
        /// </summary>
        public static string SumOfCostsDisplayText {
            get {
                return ResourceManager.GetString("SumOfCostsDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sun.
        /// </summary>
        public static string SunAbbrev {
            get {
                return ResourceManager.GetString("SunAbbrev", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to api/SystemCache.
        /// </summary>
        public static string SystemCacheApiMethod {
            get {
                return ResourceManager.GetString("SystemCacheApiMethod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SystemCache.
        /// </summary>
        public static string SystemCachePassword {
            get {
                return ResourceManager.GetString("SystemCachePassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SystemCacheClient.
        /// </summary>
        public static string SystemCacheUserAgent {
            get {
                return ResourceManager.GetString("SystemCacheUserAgent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System switch file not accessible..
        /// </summary>
        public static string SystemSwitchFileNotAccessible {
            get {
                return ResourceManager.GetString("SystemSwitchFileNotAccessible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Task list..
        /// </summary>
        public static string TaskList {
            get {
                return ResourceManager.GetString("TaskList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tax code not exist..
        /// </summary>
        public static string TaxCodeNotExist {
            get {
                return ResourceManager.GetString("TaxCodeNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tax Cost.
        /// </summary>
        public static string TaxCostDisplayText {
            get {
                return ResourceManager.GetString("TaxCostDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Thu.
        /// </summary>
        public static string ThuAbbrev {
            get {
                return ResourceManager.GetString("ThuAbbrev", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TimezoneKeyName.
        /// </summary>
        public static string TimezoneKeyNameKeyName {
            get {
                return ResourceManager.GetString("TimezoneKeyNameKeyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total Cost.
        /// </summary>
        public static string TotalCostLabel {
            get {
                return ResourceManager.GetString("TotalCostLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transaction date before acquire reading transaction..
        /// </summary>
        public static string TransactionDateBeforeAcquireReadingTransaction {
            get {
                return ResourceManager.GetString("TransactionDateBeforeAcquireReadingTransaction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transaction date before acquire reading transaction meter source repair..
        /// </summary>
        public static string TransactionDateBeforeAcquireReadingTransactionMeterSourceRepair {
            get {
                return ResourceManager.GetString("TransactionDateBeforeAcquireReadingTransactionMeterSourceRepair", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transaction date not valid..
        /// </summary>
        public static string TransactionDateNotValid {
            get {
                return ResourceManager.GetString("TransactionDateNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transaction time conflicts warning..
        /// </summary>
        public static string TransactionTimeConflictsWarning {
            get {
                return ResourceManager.GetString("TransactionTimeConflictsWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tue.
        /// </summary>
        public static string TueAbbrev {
            get {
                return ResourceManager.GetString("TueAbbrev", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 24 Hours.
        /// </summary>
        public static string TwentyFourHours {
            get {
                return ResourceManager.GetString("TwentyFourHours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Un handled error reason..
        /// </summary>
        public static string UnHandledErrorReason {
            get {
                return ResourceManager.GetString("UnHandledErrorReason", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unit Cost.
        /// </summary>
        public static string UnitCost {
            get {
                return ResourceManager.GetString("UnitCost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use cookie authentication..
        /// </summary>
        public static string UseCookieAuthenticationMessage {
            get {
                return ResourceManager.GetString("UseCookieAuthenticationMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use open id connect authentication..
        /// </summary>
        public static string UseOpenIdConnectAuthenticationMessage {
            get {
                return ResourceManager.GetString("UseOpenIdConnectAuthenticationMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User domain name..
        /// </summary>
        public static string UserDomainNameMessage {
            get {
                return ResourceManager.GetString("UserDomainNameMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User group..
        /// </summary>
        public static string UserGroupMessage {
            get {
                return ResourceManager.GetString("UserGroupMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User invalid: {0}..
        /// </summary>
        public static string UserInvalidText {
            get {
                return ResourceManager.GetString("UserInvalidText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Userloggingwith faster web credential..
        /// </summary>
        public static string UserloggingwithFasterWebCredentialMessage {
            get {
                return ResourceManager.GetString("UserloggingwithFasterWebCredentialMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User name..
        /// </summary>
        public static string UserNameMessage {
            get {
                return ResourceManager.GetString("UserNameMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Validate active directory user exception..
        /// </summary>
        public static string ValidateActiveDirectoryUserExceptionMessage {
            get {
                return ResourceManager.GetString("ValidateActiveDirectoryUserExceptionMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Validate active directory useris..
        /// </summary>
        public static string ValidateActiveDirectoryUserisMessage {
            get {
                return ResourceManager.GetString("ValidateActiveDirectoryUserisMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Validate date time: {0}, {1}, {2}..
        /// </summary>
        public static string ValidateDateTimeMessage {
            get {
                return ResourceManager.GetString("ValidateDateTimeMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Validate date time with range: {0}, {1}, {2}..
        /// </summary>
        public static string ValidateDateTimeWithRangeMessage {
            get {
                return ResourceManager.GetString("ValidateDateTimeWithRangeMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        public static string ValueNotExist {
            get {
                return ResourceManager.GetString("ValueNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vendor Code.
        /// </summary>
        public static string VendorCodeDisplayName {
            get {
                return ResourceManager.GetString("VendorCodeDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vendor.
        /// </summary>
        public static string VendorDisplayName {
            get {
                return ResourceManager.GetString("VendorDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vendor is obsolete..
        /// </summary>
        public static string VendorIsObsolete {
            get {
                return ResourceManager.GetString("VendorIsObsolete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vendor Name.
        /// </summary>
        public static string VendorNameDisplayName {
            get {
                return ResourceManager.GetString("VendorNameDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vendor not exist..
        /// </summary>
        public static string VendorNotExist {
            get {
                return ResourceManager.GetString("VendorNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vendor not having category: {0}..
        /// </summary>
        public static string VendorNotHavingCategoryMessage {
            get {
                return ResourceManager.GetString("VendorNotHavingCategoryMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vendor required for PO..
        /// </summary>
        public static string VendorRequiredForPO {
            get {
                return ResourceManager.GetString("VendorRequiredForPO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vin serial asset not found..
        /// </summary>
        public static string VinSerialAssetNotFound {
            get {
                return ResourceManager.GetString("VinSerialAssetNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vin Serial.
        /// </summary>
        public static string VinSerialFieldName {
            get {
                return ResourceManager.GetString("VinSerialFieldName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vin serial number does not exist..
        /// </summary>
        public static string VinSerialNumberDoesNotExist {
            get {
                return ResourceManager.GetString("VinSerialNumberDoesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Web service user name exist..
        /// </summary>
        public static string WebServiceUserNameExist {
            get {
                return ResourceManager.GetString("WebServiceUserNameExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wed.
        /// </summary>
        public static string WedAbbrev {
            get {
                return ResourceManager.GetString("WedAbbrev", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Misc Costs.
        /// </summary>
        public static string WOAccountingBillingTypeMiscCosts {
            get {
                return ResourceManager.GetString("WOAccountingBillingTypeMiscCosts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Work Order.
        /// </summary>
        public static string WOAccountingChargeOrganization {
            get {
                return ResourceManager.GetString("WOAccountingChargeOrganization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Work Order.
        /// </summary>
        public static string WorkOrder {
            get {
                return ResourceManager.GetString("WorkOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Work Order.
        /// </summary>
        public static string WorkOrderAutoEmailTemplate {
            get {
                return ResourceManager.GetString("WorkOrderAutoEmailTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Closed.
        /// </summary>
        public static string WorkOrderClosedStatus {
            get {
                return ResourceManager.GetString("WorkOrderClosedStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Work order in working mode..
        /// </summary>
        public static string WorkOrderInWorkingMode {
            get {
                return ResourceManager.GetString("WorkOrderInWorkingMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Work order is closed..
        /// </summary>
        public static string WorkOrderIsClosedMessage {
            get {
                return ResourceManager.GetString("WorkOrderIsClosedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Work Order Number.
        /// </summary>
        public static string WorkOrderNumberDisplayText {
            get {
                return ResourceManager.GetString("WorkOrderNumberDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XML file format error automated..
        /// </summary>
        public static string XMLFileFormatErrorAutomated {
            get {
                return ResourceManager.GetString("XMLFileFormatErrorAutomated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XML file format error manual..
        /// </summary>
        public static string XMLFileFormatErrorManual {
            get {
                return ResourceManager.GetString("XMLFileFormatErrorManual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Y.
        /// </summary>
        public static string Y {
            get {
                return ResourceManager.GetString("Y", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
