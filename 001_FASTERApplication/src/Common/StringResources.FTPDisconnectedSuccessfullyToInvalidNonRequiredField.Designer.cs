namespace FASTER.Application.Common {
    public partial class StringResources {
        
        public static string FTPDisconnectedSuccessfully {
            get {
                return ResourceManager.GetString("FTPDisconnectedSuccessfully", resourceCulture);
            }
        }
        
        public static string FTPFileDeleteFailed {
            get {
                return ResourceManager.GetString("FTPFileDeleteFailed", resourceCulture);
            }
        }
        
        public static string FTPS {
            get {
                return ResourceManager.GetString("FTPS", resourceCulture);
            }
        }
        
        public static string FTPSConnectedSuccessfully {
            get {
                return ResourceManager.GetString("FTPSConnectedSuccessfully", resourceCulture);
            }
        }
        
        public static string FTPSDisconnectedSuccessfully {
            get {
                return ResourceManager.GetString("FTPSDisconnectedSuccessfully", resourceCulture);
            }
        }
        
        public static string FTPSuffix {
            get {
                return ResourceManager.GetString("FTPSuffix", resourceCulture);
            }
        }
        
        public static string FuelAccountingChargeOrganization {
            get {
                return ResourceManager.GetString("FuelAccountingChargeOrganization", resourceCulture);
            }
        }
        
        public static string FuelCostConsumption {
            get {
                return ResourceManager.GetString("FuelCostConsumption", resourceCulture);
            }
        }
        
        public static string FuelCostConsumptionTitle {
            get {
                return ResourceManager.GetString("FuelCostConsumptionTitle", resourceCulture);
            }
        }
        
        public static string FuelCostMissingforPump {
            get {
                return ResourceManager.GetString("FuelCostMissingforPump", resourceCulture);
            }
        }
        
        public static string FuelCostQuantityNegativeError {
            get {
                return ResourceManager.GetString("FuelCostQuantityNegativeError", resourceCulture);
            }
        }
        
        public static string FuelDisbursementDetailInvalid {
            get {
                return ResourceManager.GetString("FuelDisbursementDetailInvalid", resourceCulture);
            }
        }
        
        public static string FuelEmployeeDisbursementDetailInvalid {
            get {
                return ResourceManager.GetString("FuelEmployeeDisbursementDetailInvalid", resourceCulture);
            }
        }
        
        public static string FuelImport {
            get {
                return ResourceManager.GetString("FuelImport", resourceCulture);
            }
        }
        
        public static string FuelImportCompletedStatus {
            get {
                return ResourceManager.GetString("FuelImportCompletedStatus", resourceCulture);
            }
        }
        
        public static string FuelImportConfigurationAdd {
            get {
                return ResourceManager.GetString("FuelImportConfigurationAdd", resourceCulture);
            }
        }
        
        public static string FuelImportConfigurationPassword {
            get {
                return ResourceManager.GetString("FuelImportConfigurationPassword", resourceCulture);
            }
        }
        
        public static string FuelImportConfigurationSettingsMissing {
            get {
                return ResourceManager.GetString("FuelImportConfigurationSettingsMissing", resourceCulture);
            }
        }
        
        public static string FuelImportFailedStatus {
            get {
                return ResourceManager.GetString("FuelImportFailedStatus", resourceCulture);
            }
        }
        
        public static string FuelImportInProgressStatus {
            get {
                return ResourceManager.GetString("FuelImportInProgressStatus", resourceCulture);
            }
        }
        
        public static string FuelImportIntegrationRemoveConfirmationMessage {
            get {
                return ResourceManager.GetString("FuelImportIntegrationRemoveConfirmationMessage", resourceCulture);
            }
        }
        
        public static string FuelInventoryItemMergeError {
            get {
                return ResourceManager.GetString("FuelInventoryItemMergeError", resourceCulture);
            }
        }
        
        public static string FuelItemStoreroomNoAssignedError {
            get {
                return ResourceManager.GetString("FuelItemStoreroomNoAssignedError", resourceCulture);
            }
        }
        
        public static string FuelMappingInventoryItemModified {
            get {
                return ResourceManager.GetString("FuelMappingInventoryItemModified", resourceCulture);
            }
        }
        
        public static string FuelMarkupTypeDescFuel {
            get {
                return ResourceManager.GetString("FuelMarkupTypeDescFuel", resourceCulture);
            }
        }
        
        public static string FuelMarkupValueDescCostperGallon {
            get {
                return ResourceManager.GetString("FuelMarkupValueDescCostperGallon", resourceCulture);
            }
        }
        
        public static string FuelMarkupValueDescPercentage {
            get {
                return ResourceManager.GetString("FuelMarkupValueDescPercentage", resourceCulture);
            }
        }
        
        public static string FuelModule {
            get {
                return ResourceManager.GetString("FuelModule", resourceCulture);
            }
        }
        
        public static string FuelNumber {
            get {
                return ResourceManager.GetString("FuelNumber", resourceCulture);
            }
        }
        
        public static string FuelNumberMissing {
            get {
                return ResourceManager.GetString("FuelNumberMissing", resourceCulture);
            }
        }
        
        public static string FuelNumberWithMultipleAssets {
            get {
                return ResourceManager.GetString("FuelNumberWithMultipleAssets", resourceCulture);
            }
        }
        
        public static string FuelProcessErrorNoRecordSelectMessage {
            get {
                return ResourceManager.GetString("FuelProcessErrorNoRecordSelectMessage", resourceCulture);
            }
        }
        
        public static string FuelProductError {
            get {
                return ResourceManager.GetString("FuelProductError", resourceCulture);
            }
        }
        
        public static string FuelPumpNotExists {
            get {
                return ResourceManager.GetString("FuelPumpNotExists", resourceCulture);
            }
        }
        
        public static string FuelPumpNotSelected {
            get {
                return ResourceManager.GetString("FuelPumpNotSelected", resourceCulture);
            }
        }
        
        public static string FuelSiteNotAssignedToUser {
            get {
                return ResourceManager.GetString("FuelSiteNotAssignedToUser", resourceCulture);
            }
        }
        
        public static string FuelSiteNotAssociatedWithUser {
            get {
                return ResourceManager.GetString("FuelSiteNotAssociatedWithUser", resourceCulture);
            }
        }
        
        public static string FuelsiteNotExists {
            get {
                return ResourceManager.GetString("FuelsiteNotExists", resourceCulture);
            }
        }
        
        public static string FuelSiteNotFound {
            get {
                return ResourceManager.GetString("FuelSiteNotFound", resourceCulture);
            }
        }
        
        public static string FuelSiteNotSelected {
            get {
                return ResourceManager.GetString("FuelSiteNotSelected", resourceCulture);
            }
        }
        
        public static string FuelTransactionDate {
            get {
                return ResourceManager.GetString("FuelTransactionDate", resourceCulture);
            }
        }
        
        public static string FuelTransactionDateGreaterThanCurrentDate {
            get {
                return ResourceManager.GetString("FuelTransactionDateGreaterThanCurrentDate", resourceCulture);
            }
        }
        
        public static string FuelTransactionDateTimeGreaterThanCurrentDateTime {
            get {
                return ResourceManager.GetString("FuelTransactionDateTimeGreaterThanCurrentDateTime", resourceCulture);
            }
        }
        
        public static string FuelTransactionManual {
            get {
                return ResourceManager.GetString("FuelTransactionManual", resourceCulture);
            }
        }
        
        public static string FuelTransactionMeterInvalid {
            get {
                return ResourceManager.GetString("FuelTransactionMeterInvalid", resourceCulture);
            }
        }
        
        public static string FuelTransactionNumber {
            get {
                return ResourceManager.GetString("FuelTransactionNumber", resourceCulture);
            }
        }
        
        public static string FuelTransactionQuantityExceedsAvailableQty {
            get {
                return ResourceManager.GetString("FuelTransactionQuantityExceedsAvailableQty", resourceCulture);
            }
        }
        
        public static string FuelTransactionQuantityGreaterThanFuelCapacityOfAsset {
            get {
                return ResourceManager.GetString("FuelTransactionQuantityGreaterThanFuelCapacityOfAsset", resourceCulture);
            }
        }
        
        public static string FuelTransactions {
            get {
                return ResourceManager.GetString("FuelTransactions", resourceCulture);
            }
        }
        
        public static string FuelTransactionVendorMappingModified {
            get {
                return ResourceManager.GetString("FuelTransactionVendorMappingModified", resourceCulture);
            }
        }
        
        public static string FuelTypeNotAllowed {
            get {
                return ResourceManager.GetString("FuelTypeNotAllowed", resourceCulture);
            }
        }
        
        public static string FuelTypeNotAllowedBlank {
            get {
                return ResourceManager.GetString("FuelTypeNotAllowedBlank", resourceCulture);
            }
        }
        
        public static string FuelTypeNotAllowedForAsset {
            get {
                return ResourceManager.GetString("FuelTypeNotAllowedForAsset", resourceCulture);
            }
        }
        
        public static string FuelTypeNotAllowedForDispenser {
            get {
                return ResourceManager.GetString("FuelTypeNotAllowedForDispenser", resourceCulture);
            }
        }
        
        public static string FuelTypeNotAssociatedWithAsset {
            get {
                return ResourceManager.GetString("FuelTypeNotAssociatedWithAsset", resourceCulture);
            }
        }
        
        public static string FuelTypeNotExists {
            get {
                return ResourceManager.GetString("FuelTypeNotExists", resourceCulture);
            }
        }
        
        public static string FuelTypeNotMatching {
            get {
                return ResourceManager.GetString("FuelTypeNotMatching", resourceCulture);
            }
        }
        
        public static string FuelTypeNotSelected {
            get {
                return ResourceManager.GetString("FuelTypeNotSelected", resourceCulture);
            }
        }
        
        public static string FuelTypeObsolete {
            get {
                return ResourceManager.GetString("FuelTypeObsolete", resourceCulture);
            }
        }
        
        public static string FuelVendor {
            get {
                return ResourceManager.GetString("FuelVendor", resourceCulture);
            }
        }
        
        public static string FuelVendorMappingSave {
            get {
                return ResourceManager.GetString("FuelVendorMappingSave", resourceCulture);
            }
        }
        
        public static string FuelVendorObsolete {
            get {
                return ResourceManager.GetString("FuelVendorObsolete", resourceCulture);
            }
        }
        
        public static string FuelVendorObsoleteMessageForScheduler {
            get {
                return ResourceManager.GetString("FuelVendorObsoleteMessageForScheduler", resourceCulture);
            }
        }
        
        public static string FueTransactionCost {
            get {
                return ResourceManager.GetString("FueTransactionCost", resourceCulture);
            }
        }
        
        public static string FueTransactionMaterReading1 {
            get {
                return ResourceManager.GetString("FueTransactionMaterReading1", resourceCulture);
            }
        }
        
        public static string FueTransactionMaterReading2 {
            get {
                return ResourceManager.GetString("FueTransactionMaterReading2", resourceCulture);
            }
        }
        
        public static string FueTransactionMaterReading3 {
            get {
                return ResourceManager.GetString("FueTransactionMaterReading3", resourceCulture);
            }
        }
        
        public static string FueTransactionTax {
            get {
                return ResourceManager.GetString("FueTransactionTax", resourceCulture);
            }
        }
        
        public static string FundedAmountDisplayText {
            get {
                return ResourceManager.GetString("FundedAmountDisplayText", resourceCulture);
            }
        }
        
        public static string FundedAmountExceedAvailableAmount {
            get {
                return ResourceManager.GetString("FundedAmountExceedAvailableAmount", resourceCulture);
            }
        }
        
        public static string FundedAmountExceededAvailableFund {
            get {
                return ResourceManager.GetString("FundedAmountExceededAvailableFund", resourceCulture);
            }
        }
        
        public static string FundedAmountExceedsMessage {
            get {
                return ResourceManager.GetString("FundedAmountExceedsMessage", resourceCulture);
            }
        }
        
        public static string FundedAmountLessThanSumOfEncumberedExpended {
            get {
                return ResourceManager.GetString("FundedAmountLessThanSumOfEncumberedExpended", resourceCulture);
            }
        }
        
        public static string GeneralError {
            get {
                return ResourceManager.GetString("GeneralError", resourceCulture);
            }
        }
        
        public static string GeneralException {
            get {
                return ResourceManager.GetString("GeneralException", resourceCulture);
            }
        }
        
        public static string GeocodeWebServiceError {
            get {
                return ResourceManager.GetString("GeocodeWebServiceError", resourceCulture);
            }
        }
        
        public static string GetCookieMessage {
            get {
                return ResourceManager.GetString("GetCookieMessage", resourceCulture);
            }
        }
        
        public static string GetDefaultViewLayoutMethod {
            get {
                return ResourceManager.GetString("GetDefaultViewLayoutMethod", resourceCulture);
            }
        }
        
        public static string GetLoginPathMessage {
            get {
                return ResourceManager.GetString("GetLoginPathMessage", resourceCulture);
            }
        }
        
        public static string GetPrimaryGroupNameofADuserMessage {
            get {
                return ResourceManager.GetString("GetPrimaryGroupNameofADuserMessage", resourceCulture);
            }
        }
        
        public static string GetRelabledFields {
            get {
                return ResourceManager.GetString("GetRelabledFields", resourceCulture);
            }
        }
        
        public static string GetViewLayoutMethod {
            get {
                return ResourceManager.GetString("GetViewLayoutMethod", resourceCulture);
            }
        }
        
        public static string GraphID {
            get {
                return ResourceManager.GetString("GraphID", resourceCulture);
            }
        }
        
        public static string GreaterThan14PrintMessage {
            get {
                return ResourceManager.GetString("GreaterThan14PrintMessage", resourceCulture);
            }
        }
        
        public static string GreaterThanNextReading {
            get {
                return ResourceManager.GetString("GreaterThanNextReading", resourceCulture);
            }
        }
        
        public static string GridItemNotSelected {
            get {
                return ResourceManager.GetString("GridItemNotSelected", resourceCulture);
            }
        }
        
        public static string groupCountMessage {
            get {
                return ResourceManager.GetString("groupCountMessage", resourceCulture);
            }
        }
        
        public static string GroupObsolete {
            get {
                return ResourceManager.GetString("GroupObsolete", resourceCulture);
            }
        }
        
        public static string GuestUser {
            get {
                return ResourceManager.GetString("GuestUser", resourceCulture);
            }
        }
        
        public static string HideInstruction {
            get {
                return ResourceManager.GetString("HideInstruction", resourceCulture);
            }
        }
        
        public static string HierachicalSettingsChanged {
            get {
                return ResourceManager.GetString("HierachicalSettingsChanged", resourceCulture);
            }
        }
        
        public static string HighlightBelowThreshold {
            get {
                return ResourceManager.GetString("HighlightBelowThreshold", resourceCulture);
            }
        }
        
        public static string HistoryQtyReferenceRemove {
            get {
                return ResourceManager.GetString("HistoryQtyReferenceRemove", resourceCulture);
            }
        }
        
        public static string HistoryYearValueBetweenRange {
            get {
                return ResourceManager.GetString("HistoryYearValueBetweenRange", resourceCulture);
            }
        }
        
        public static string HomeModule {
            get {
                return ResourceManager.GetString("HomeModule", resourceCulture);
            }
        }
        
        public static string HostingScenarioFASTERToOther {
            get {
                return ResourceManager.GetString("HostingScenarioFASTERToOther", resourceCulture);
            }
        }
        
        public static string HostingScenarioOthersToFASTER {
            get {
                return ResourceManager.GetString("HostingScenarioOthersToFASTER", resourceCulture);
            }
        }
        
        public static string HostnameNotValidMessage {
            get {
                return ResourceManager.GetString("HostnameNotValidMessage", resourceCulture);
            }
        }
        
        public static string HoursExceedLimit {
            get {
                return ResourceManager.GetString("HoursExceedLimit", resourceCulture);
            }
        }
        
        public static string HoursExceedsMaxValue {
            get {
                return ResourceManager.GetString("HoursExceedsMaxValue", resourceCulture);
            }
        }
        
        public static string HtmlTypeFormat {
            get {
                return ResourceManager.GetString("HtmlTypeFormat", resourceCulture);
            }
        }
        
        public static string HTTPErrorCode {
            get {
                return ResourceManager.GetString("HTTPErrorCode", resourceCulture);
            }
        }
        
        public static string IefFileRequired {
            get {
                return ResourceManager.GetString("IefFileRequired", resourceCulture);
            }
        }
        
        public static string IgnitionStatusIDInvalid {
            get {
                return ResourceManager.GetString("IgnitionStatusIDInvalid", resourceCulture);
            }
        }
        
        public static string IgnitionStatusRequired {
            get {
                return ResourceManager.GetString("IgnitionStatusRequired", resourceCulture);
            }
        }
        
        public static string ImportDateTimeLogText {
            get {
                return ResourceManager.GetString("ImportDateTimeLogText", resourceCulture);
            }
        }
        
        public static string ImportedFileNameLogText {
            get {
                return ResourceManager.GetString("ImportedFileNameLogText", resourceCulture);
            }
        }
        
        public static string ImportExportDelimiterCharacter {
            get {
                return ResourceManager.GetString("ImportExportDelimiterCharacter", resourceCulture);
            }
        }
        
        public static string ImportExportErrorGridColumnHeader {
            get {
                return ResourceManager.GetString("ImportExportErrorGridColumnHeader", resourceCulture);
            }
        }
        
        public static string ImportFileInappropriateAccordingToFileprefix {
            get {
                return ResourceManager.GetString("ImportFileInappropriateAccordingToFileprefix", resourceCulture);
            }
        }
        
        public static string ImportFileProcessing {
            get {
                return ResourceManager.GetString("ImportFileProcessing", resourceCulture);
            }
        }
        
        public static string ImportFileRequired {
            get {
                return ResourceManager.GetString("ImportFileRequired", resourceCulture);
            }
        }
        
        public static string ImportFilesInappropriateAccordingToSelection {
            get {
                return ResourceManager.GetString("ImportFilesInappropriateAccordingToSelection", resourceCulture);
            }
        }
        
        public static string ImportInvalidUser {
            get {
                return ResourceManager.GetString("ImportInvalidUser", resourceCulture);
            }
        }
        
        public static string ImportMenuText {
            get {
                return ResourceManager.GetString("ImportMenuText", resourceCulture);
            }
        }
        
        public static string ImportNoRegisteredEntity {
            get {
                return ResourceManager.GetString("ImportNoRegisteredEntity", resourceCulture);
            }
        }
        
        public static string ImportProcessCompleted {
            get {
                return ResourceManager.GetString("ImportProcessCompleted", resourceCulture);
            }
        }
        
        public static string ImportProcessLaunchedText {
            get {
                return ResourceManager.GetString("ImportProcessLaunchedText", resourceCulture);
            }
        }
        
        public static string ImportStartedForFileNameText {
            get {
                return ResourceManager.GetString("ImportStartedForFileNameText", resourceCulture);
            }
        }
        
        public static string ImportStartedText {
            get {
                return ResourceManager.GetString("ImportStartedText", resourceCulture);
            }
        }
        
        public static string IncorrectAssetChildSelection {
            get {
                return ResourceManager.GetString("IncorrectAssetChildSelection", resourceCulture);
            }
        }
        
        public static string IncorrectAssetSelection {
            get {
                return ResourceManager.GetString("IncorrectAssetSelection", resourceCulture);
            }
        }
        
        public static string IncorrectCreditAmmount {
            get {
                return ResourceManager.GetString("IncorrectCreditAmmount", resourceCulture);
            }
        }
        
        public static string IncorrectMeterType {
            get {
                return ResourceManager.GetString("IncorrectMeterType", resourceCulture);
            }
        }
        
        public static string IncorrectPassword {
            get {
                return ResourceManager.GetString("IncorrectPassword", resourceCulture);
            }
        }
        
        public static string IncorrectSelection {
            get {
                return ResourceManager.GetString("IncorrectSelection", resourceCulture);
            }
        }
        
        public static string IncorrectSeverHosName {
            get {
                return ResourceManager.GetString("IncorrectSeverHosName", resourceCulture);
            }
        }
        
        public static string IndirectLaborDateValidation {
            get {
                return ResourceManager.GetString("IndirectLaborDateValidation", resourceCulture);
            }
        }
        
        public static string IndirectLaborHourMessage {
            get {
                return ResourceManager.GetString("IndirectLaborHourMessage", resourceCulture);
            }
        }
        
        public static string IndirectLaborOverTimePromptMessage {
            get {
                return ResourceManager.GetString("IndirectLaborOverTimePromptMessage", resourceCulture);
            }
        }
        
        public static string IndirectLaborSaveMessage {
            get {
                return ResourceManager.GetString("IndirectLaborSaveMessage", resourceCulture);
            }
        }
        
        public static string IndirectLaborSearchWarning {
            get {
                return ResourceManager.GetString("IndirectLaborSearchWarning", resourceCulture);
            }
        }
        
        public static string IndirectLaborTimeValidation {
            get {
                return ResourceManager.GetString("IndirectLaborTimeValidation", resourceCulture);
            }
        }
        
        public static string InitializeADFSFederationEndMessage {
            get {
                return ResourceManager.GetString("InitializeADFSFederationEndMessage", resourceCulture);
            }
        }
        
        public static string InitializeADFSFederationStartMessage {
            get {
                return ResourceManager.GetString("InitializeADFSFederationStartMessage", resourceCulture);
            }
        }
        
        public static string InitializedDirectoryEntryforMessage {
            get {
                return ResourceManager.GetString("InitializedDirectoryEntryforMessage", resourceCulture);
            }
        }
        
        public static string InProgressText {
            get {
                return ResourceManager.GetString("InProgressText", resourceCulture);
            }
        }
        
        public static string InsufficientQuantityItem {
            get {
                return ResourceManager.GetString("InsufficientQuantityItem", resourceCulture);
            }
        }
        
        public static string InsufficientReportDeploymentPermission {
            get {
                return ResourceManager.GetString("InsufficientReportDeploymentPermission", resourceCulture);
            }
        }
        
        public static string InsufficientStandardReportDeploymentPermission {
            get {
                return ResourceManager.GetString("InsufficientStandardReportDeploymentPermission", resourceCulture);
            }
        }
        
        public static string IntegrationCompleted_CustomExport {
            get {
                return ResourceManager.GetString("IntegrationCompleted_CustomExport", resourceCulture);
            }
        }
        
        public static string IntegrationConfigurationNotAvailableText {
            get {
                return ResourceManager.GetString("IntegrationConfigurationNotAvailableText", resourceCulture);
            }
        }
        
        public static string IntegrationDeploymentSuccessfully {
            get {
                return ResourceManager.GetString("IntegrationDeploymentSuccessfully", resourceCulture);
            }
        }
        
        public static string IntegrationErrorLogMessage {
            get {
                return ResourceManager.GetString("IntegrationErrorLogMessage", resourceCulture);
            }
        }
        
        public static string IntegrationExecuted {
            get {
                return ResourceManager.GetString("IntegrationExecuted", resourceCulture);
            }
        }
        
        public static string IntegrationExecutionStatusInvalid {
            get {
                return ResourceManager.GetString("IntegrationExecutionStatusInvalid", resourceCulture);
            }
        }
        
        public static string IntegrationID {
            get {
                return ResourceManager.GetString("IntegrationID", resourceCulture);
            }
        }
        
        public static string IntegrationIDInvalid {
            get {
                return ResourceManager.GetString("IntegrationIDInvalid", resourceCulture);
            }
        }
        
        public static string IntegrationIDParameterName {
            get {
                return ResourceManager.GetString("IntegrationIDParameterName", resourceCulture);
            }
        }
        
        public static string IntegrationLogLevelInvalid {
            get {
                return ResourceManager.GetString("IntegrationLogLevelInvalid", resourceCulture);
            }
        }
        
        public static string IntegrationLogMessageTypeInvalid {
            get {
                return ResourceManager.GetString("IntegrationLogMessageTypeInvalid", resourceCulture);
            }
        }
        
        public static string IntegrationNameInvalid {
            get {
                return ResourceManager.GetString("IntegrationNameInvalid", resourceCulture);
            }
        }
        
        public static string IntegrationPassword {
            get {
                return ResourceManager.GetString("IntegrationPassword", resourceCulture);
            }
        }
        
        public static string IntegrationSignature {
            get {
                return ResourceManager.GetString("IntegrationSignature", resourceCulture);
            }
        }
        
        public static string IntegrationUsername {
            get {
                return ResourceManager.GetString("IntegrationUsername", resourceCulture);
            }
        }
        
        public static string IntegrationValidationError {
            get {
                return ResourceManager.GetString("IntegrationValidationError", resourceCulture);
            }
        }
        
        public static string InternalAccessViaInternet {
            get {
                return ResourceManager.GetString("InternalAccessViaInternet", resourceCulture);
            }
        }
        
        public static string InternalAccessViaNetwork {
            get {
                return ResourceManager.GetString("InternalAccessViaNetwork", resourceCulture);
            }
        }
        
        public static string InternalErrorPrefixMessage {
            get {
                return ResourceManager.GetString("InternalErrorPrefixMessage", resourceCulture);
            }
        }
        
        public static string InternalSetup {
            get {
                return ResourceManager.GetString("InternalSetup", resourceCulture);
            }
        }
        
        public static string Invalid_MeterImportFilePath {
            get {
                return ResourceManager.GetString("Invalid_MeterImportFilePath", resourceCulture);
            }
        }
        
        public static string InvalidAccountNumberBudgetYear {
            get {
                return ResourceManager.GetString("InvalidAccountNumberBudgetYear", resourceCulture);
            }
        }
        
        public static string InvalidActiveDirectoryUser {
            get {
                return ResourceManager.GetString("InvalidActiveDirectoryUser", resourceCulture);
            }
        }
        
        public static string InvalidAddDate {
            get {
                return ResourceManager.GetString("InvalidAddDate", resourceCulture);
            }
        }
        
        public static string InvalidaStatementId {
            get {
                return ResourceManager.GetString("InvalidaStatementId", resourceCulture);
            }
        }
        
        public static string InvalidAutoEmailTemplateMessage {
            get {
                return ResourceManager.GetString("InvalidAutoEmailTemplateMessage", resourceCulture);
            }
        }
        
        public static string InvalidBillType {
            get {
                return ResourceManager.GetString("InvalidBillType", resourceCulture);
            }
        }
        
        public static string InvalidChar {
            get {
                return ResourceManager.GetString("InvalidChar", resourceCulture);
            }
        }
        
        public static string InvalidConfigurations {
            get {
                return ResourceManager.GetString("InvalidConfigurations", resourceCulture);
            }
        }
        
        public static string InvalidConfigurationSettingsForWorkerProcess {
            get {
                return ResourceManager.GetString("InvalidConfigurationSettingsForWorkerProcess", resourceCulture);
            }
        }
        
        public static string InvalidCostError {
            get {
                return ResourceManager.GetString("InvalidCostError", resourceCulture);
            }
        }
        
        public static string InvalidCredentials {
            get {
                return ResourceManager.GetString("InvalidCredentials", resourceCulture);
            }
        }
        
        public static string InvalidData {
            get {
                return ResourceManager.GetString("InvalidData", resourceCulture);
            }
        }
        
        public static string InvalidDate {
            get {
                return ResourceManager.GetString("InvalidDate", resourceCulture);
            }
        }
        
        public static string InvalidDateBeforeMeterReplacementRepair {
            get {
                return ResourceManager.GetString("InvalidDateBeforeMeterReplacementRepair", resourceCulture);
            }
        }
        
        public static string InvalidDateFormatOrEmpty {
            get {
                return ResourceManager.GetString("InvalidDateFormatOrEmpty", resourceCulture);
            }
        }
        
        public static string InvalidDateTime {
            get {
                return ResourceManager.GetString("InvalidDateTime", resourceCulture);
            }
        }
        
        public static string InvalidDatetimeforBeginFYReadings {
            get {
                return ResourceManager.GetString("InvalidDatetimeforBeginFYReadings", resourceCulture);
            }
        }
        
        public static string InvalidDigit {
            get {
                return ResourceManager.GetString("InvalidDigit", resourceCulture);
            }
        }
        
        public static string InvalidDocumentNumber {
            get {
                return ResourceManager.GetString("InvalidDocumentNumber", resourceCulture);
            }
        }
        
        public static string InvalidDueQuantity {
            get {
                return ResourceManager.GetString("InvalidDueQuantity", resourceCulture);
            }
        }
        
        public static string InvalidEffectiveDate {
            get {
                return ResourceManager.GetString("InvalidEffectiveDate", resourceCulture);
            }
        }
        
        public static string InvalidEmailAddress {
            get {
                return ResourceManager.GetString("InvalidEmailAddress", resourceCulture);
            }
        }
        
        public static string InValidFieldMessage {
            get {
                return ResourceManager.GetString("InValidFieldMessage", resourceCulture);
            }
        }
        
        public static string InvalidFile {
            get {
                return ResourceManager.GetString("InvalidFile", resourceCulture);
            }
        }
        
        public static string InvalidFileName {
            get {
                return ResourceManager.GetString("InvalidFileName", resourceCulture);
            }
        }
        
        public static string InvalidFileSize {
            get {
                return ResourceManager.GetString("InvalidFileSize", resourceCulture);
            }
        }
        
        public static string InvalidFillQty {
            get {
                return ResourceManager.GetString("InvalidFillQty", resourceCulture);
            }
        }
        
        public static string InvalidFromEmailAddress {
            get {
                return ResourceManager.GetString("InvalidFromEmailAddress", resourceCulture);
            }
        }
        
        public static string InvalidFuelNumber {
            get {
                return ResourceManager.GetString("InvalidFuelNumber", resourceCulture);
            }
        }
        
        public static string InvalidFuelType {
            get {
                return ResourceManager.GetString("InvalidFuelType", resourceCulture);
            }
        }
        
        public static string InvalidFundedAmount {
            get {
                return ResourceManager.GetString("InvalidFundedAmount", resourceCulture);
            }
        }
        
        public static string InvalidIssueFillQty {
            get {
                return ResourceManager.GetString("InvalidIssueFillQty", resourceCulture);
            }
        }
        
        public static string InvalidIssueItemRequestSelection {
            get {
                return ResourceManager.GetString("InvalidIssueItemRequestSelection", resourceCulture);
            }
        }
        
        public static string InvalidIssueQty {
            get {
                return ResourceManager.GetString("InvalidIssueQty", resourceCulture);
            }
        }
        
        public static string InvalidItemCategory {
            get {
                return ResourceManager.GetString("InvalidItemCategory", resourceCulture);
            }
        }
        
        public static string InvalidItemDeliveryDate {
            get {
                return ResourceManager.GetString("InvalidItemDeliveryDate", resourceCulture);
            }
        }
        
        public static string InvalidItemStatus {
            get {
                return ResourceManager.GetString("InvalidItemStatus", resourceCulture);
            }
        }
        
        public static string InvalidLdapUser {
            get {
                return ResourceManager.GetString("InvalidLdapUser", resourceCulture);
            }
        }
        
        public static string InvalidLdapUserGroupMessage {
            get {
                return ResourceManager.GetString("InvalidLdapUserGroupMessage", resourceCulture);
            }
        }
        
        public static string InvalidLdapUserInformationMessage {
            get {
                return ResourceManager.GetString("InvalidLdapUserInformationMessage", resourceCulture);
            }
        }
        
        public static string InvalidListItem {
            get {
                return ResourceManager.GetString("InvalidListItem", resourceCulture);
            }
        }
        
        public static string InvalidMaintShopDescription {
            get {
                return ResourceManager.GetString("InvalidMaintShopDescription", resourceCulture);
            }
        }
        
        public static string InvalidMaximumCharge {
            get {
                return ResourceManager.GetString("InvalidMaximumCharge", resourceCulture);
            }
        }
        
        public static string InvalidMaxPurchaseLimit {
            get {
                return ResourceManager.GetString("InvalidMaxPurchaseLimit", resourceCulture);
            }
        }
        
        public static string InvalidMeanTimeFailureDateCycle {
            get {
                return ResourceManager.GetString("InvalidMeanTimeFailureDateCycle", resourceCulture);
            }
        }
        
        public static string InvalidMessageBodyText {
            get {
                return ResourceManager.GetString("InvalidMessageBodyText", resourceCulture);
            }
        }
        
        public static string InvalidMeterReading {
            get {
                return ResourceManager.GetString("InvalidMeterReading", resourceCulture);
            }
        }
        
        public static string InvalidMeterReplacementRepairDate {
            get {
                return ResourceManager.GetString("InvalidMeterReplacementRepairDate", resourceCulture);
            }
        }
        
        public static string InvalidMeterTransactionValues {
            get {
                return ResourceManager.GetString("InvalidMeterTransactionValues", resourceCulture);
            }
        }
        
        public static string InvalidMeterType {
            get {
                return ResourceManager.GetString("InvalidMeterType", resourceCulture);
            }
        }
        
        public static string InvalidNewUnitPrice {
            get {
                return ResourceManager.GetString("InvalidNewUnitPrice", resourceCulture);
            }
        }
        
        public static string InvalidNonRequiredField {
            get {
                return ResourceManager.GetString("InvalidNonRequiredField", resourceCulture);
            }
        }
    }
}
