namespace FASTER.Application.Common {
    public partial class StringResources {

        public static string InvalidOldReading {
            get {
                return ResourceManager.GetString("InvalidOldReading", resourceCulture);
            }
        }

        public static string InvalidOrderDateCycle {
            get {
                return ResourceManager.GetString("InvalidOrderDateCycle", resourceCulture);
            }
        }

        public static string InvalidOrderQty {
            get {
                return ResourceManager.GetString("InvalidOrderQty", resourceCulture);
            }
        }

        public static string InvalidOrderStatus {
            get {
                return ResourceManager.GetString("InvalidOrderStatus", resourceCulture);
            }
        }

        public static string InvalidPartUsage {
            get {
                return ResourceManager.GetString("InvalidPartUsage", resourceCulture);
            }
        }

        public static string InvalidPassword {
            get {
                return ResourceManager.GetString("InvalidPassword", resourceCulture);
            }
        }

        public static string InvalidPasswordMessage {
            get {
                return ResourceManager.GetString("InvalidPasswordMessage", resourceCulture);
            }
        }

        public static string InvalidPhoneNumber {
            get {
                return ResourceManager.GetString("InvalidPhoneNumber", resourceCulture);
            }
        }

        public static string InvalidPINCode {
            get {
                return ResourceManager.GetString("InvalidPINCode", resourceCulture);
            }
        }

        public static string InvalidPlannedIndirectRepairReason {
            get {
                return ResourceManager.GetString("InvalidPlannedIndirectRepairReason", resourceCulture);
            }
        }

        public static string InvalidPMType {
            get {
                return ResourceManager.GetString("InvalidPMType", resourceCulture);
            }
        }

        public static string InvalidQuanityError {
            get {
                return ResourceManager.GetString("InvalidQuanityError", resourceCulture);
            }
        }

        public static string InvalidQuantity {
            get {
                return ResourceManager.GetString("InvalidQuantity", resourceCulture);
            }
        }

        public static string InvalidReadingBasedOnPrevOrNextTransaction {
            get {
                return ResourceManager.GetString("InvalidReadingBasedOnPrevOrNextTransaction", resourceCulture);
            }
        }

        public static string InvalidReadingBasedOnPrevOrNextTransactionMessage {
            get {
                return ResourceManager.GetString("InvalidReadingBasedOnPrevOrNextTransactionMessage", resourceCulture);
            }
        }

        public static string InvalidReceiveQty {
            get {
                return ResourceManager.GetString("InvalidReceiveQty", resourceCulture);
            }
        }

        public static string InvalidRecordMessage {
            get {
                return ResourceManager.GetString("InvalidRecordMessage", resourceCulture);
            }
        }

        public static string InvalidRecordType {
            get {
                return ResourceManager.GetString("InvalidRecordType", resourceCulture);
            }
        }

        public static string InvalidReportServerCredentials {
            get {
                return ResourceManager.GetString("InvalidReportServerCredentials", resourceCulture);
            }
        }

        public static string InvalidRequestedQty {
            get {
                return ResourceManager.GetString("InvalidRequestedQty", resourceCulture);
            }
        }

        public static string InvalidReturnQty {
            get {
                return ResourceManager.GetString("InvalidReturnQty", resourceCulture);
            }
        }

        public static string InvalidSearchString {
            get {
                return ResourceManager.GetString("InvalidSearchString", resourceCulture);
            }
        }

        public static string InvalidShippingLocation {
            get {
                return ResourceManager.GetString("InvalidShippingLocation", resourceCulture);
            }
        }

        public static string InvalidStandardReportFilesPath {
            get {
                return ResourceManager.GetString("InvalidStandardReportFilesPath", resourceCulture);
            }
        }

        public static string InvalidStartDate {
            get {
                return ResourceManager.GetString("InvalidStartDate", resourceCulture);
            }
        }

        public static string InvalidStartTime {
            get {
                return ResourceManager.GetString("InvalidStartTime", resourceCulture);
            }
        }

        public static string InvalidStatementRecordRange {
            get {
                return ResourceManager.GetString("InvalidStatementRecordRange", resourceCulture);
            }
        }

        public static string InvalidStockType {
            get {
                return ResourceManager.GetString("InvalidStockType", resourceCulture);
            }
        }

        public static string InvalidSubtotal {
            get {
                return ResourceManager.GetString("InvalidSubtotal", resourceCulture);
            }
        }

        public static string InvalidSufficientQty {
            get {
                return ResourceManager.GetString("InvalidSufficientQty", resourceCulture);
            }
        }

        public static string InvalidTime {
            get {
                return ResourceManager.GetString("InvalidTime", resourceCulture);
            }
        }

        public static string InvalidTransferDateOut {
            get {
                return ResourceManager.GetString("InvalidTransferDateOut", resourceCulture);
            }
        }

        public static string InvalidTransferOutQty {
            get {
                return ResourceManager.GetString("InvalidTransferOutQty", resourceCulture);
            }
        }

        public static string InvalidTransferQty {
            get {
                return ResourceManager.GetString("InvalidTransferQty", resourceCulture);
            }
        }

        public static string InvalidUnitOfIssue {
            get {
                return ResourceManager.GetString("InvalidUnitOfIssue", resourceCulture);
            }
        }

        public static string InvalidUnitOfOrder {
            get {
                return ResourceManager.GetString("InvalidUnitOfOrder", resourceCulture);
            }
        }

        public static string InvalidUnitPrice {
            get {
                return ResourceManager.GetString("InvalidUnitPrice", resourceCulture);
            }
        }

        public static string InvalidUseFTP {
            get {
                return ResourceManager.GetString("InvalidUseFTP", resourceCulture);
            }
        }

        public static string InvalidUser {
            get {
                return ResourceManager.GetString("InvalidUser", resourceCulture);
            }
        }

        public static string InvalidUsernamePassword {
            get {
                return ResourceManager.GetString("InvalidUsernamePassword", resourceCulture);
            }
        }

        public static string InvalidUseVinSerial {
            get {
                return ResourceManager.GetString("InvalidUseVinSerial", resourceCulture);
            }
        }

        public static string InvalidValidationOption {
            get {
                return ResourceManager.GetString("InvalidValidationOption", resourceCulture);
            }
        }

        public static string InvalidValuesInTemplate {
            get {
                return ResourceManager.GetString("InvalidValuesInTemplate", resourceCulture);
            }
        }

        public static string InvalidVendorCategory {
            get {
                return ResourceManager.GetString("InvalidVendorCategory", resourceCulture);
            }
        }

        public static string InvalidVendorCreditCard {
            get {
                return ResourceManager.GetString("InvalidVendorCreditCard", resourceCulture);
            }
        }

        public static string InvalidVendorItemStatus {
            get {
                return ResourceManager.GetString("InvalidVendorItemStatus", resourceCulture);
            }
        }

        public static string InvalidVendorPurchaseOrder {
            get {
                return ResourceManager.GetString("InvalidVendorPurchaseOrder", resourceCulture);
            }
        }

        public static string InvalidWarrantyCycle1 {
            get {
                return ResourceManager.GetString("InvalidWarrantyCycle1", resourceCulture);
            }
        }

        public static string InvalidWarrantyCycle2 {
            get {
                return ResourceManager.GetString("InvalidWarrantyCycle2", resourceCulture);
            }
        }

        public static string InvalidWarrantyDateReturn {
            get {
                return ResourceManager.GetString("InvalidWarrantyDateReturn", resourceCulture);
            }
        }

        public static string InvalidWarrantyLength {
            get {
                return ResourceManager.GetString("InvalidWarrantyLength", resourceCulture);
            }
        }

        public static string InvalidWarrantyReturnQty {
            get {
                return ResourceManager.GetString("InvalidWarrantyReturnQty", resourceCulture);
            }
        }

        public static string Inventory {
            get {
                return ResourceManager.GetString("Inventory", resourceCulture);
            }
        }

        public static string InventoryCategoryMissing {
            get {
                return ResourceManager.GetString("InventoryCategoryMissing", resourceCulture);
            }
        }

        public static string InventoryItemMultipleAssociation {
            get {
                return ResourceManager.GetString("InventoryItemMultipleAssociation", resourceCulture);
            }
        }

        public static string InventoryItemMultipleFuelTypeAssociation {
            get {
                return ResourceManager.GetString("InventoryItemMultipleFuelTypeAssociation", resourceCulture);
            }
        }

        public static string InventoryItemMultipleSiteAssociation {
            get {
                return ResourceManager.GetString("InventoryItemMultipleSiteAssociation", resourceCulture);
            }
        }

        public static string InventoryRequestPageTitle {
            get {
                return ResourceManager.GetString("InventoryRequestPageTitle", resourceCulture);
            }
        }

        public static string InventorySnapshotHistory {
            get {
                return ResourceManager.GetString("InventorySnapshotHistory", resourceCulture);
            }
        }

        public static string InventorySnapshotProcessed {
            get {
                return ResourceManager.GetString("InventorySnapshotProcessed", resourceCulture);
            }
        }

        public static string InventoryTurnKPI {
            get {
                return ResourceManager.GetString("InventoryTurnKPI", resourceCulture);
            }
        }

        public static string InvoiceAlreadyClosed {
            get {
                return ResourceManager.GetString("InvoiceAlreadyClosed", resourceCulture);
            }
        }

        public static string InvoiceAlreadyExistsAsManualInvoice {
            get {
                return ResourceManager.GetString("InvoiceAlreadyExistsAsManualInvoice", resourceCulture);
            }
        }

        public static string InvoiceCanNotCreateWithPOAndCC {
            get {
                return ResourceManager.GetString("InvoiceCanNotCreateWithPOAndCC", resourceCulture);
            }
        }

        public static string InvoiceDiscrepancy {
            get {
                return ResourceManager.GetString("InvoiceDiscrepancy", resourceCulture);
            }
        }

        public static string InvoiceExistsAsClosedPaid {
            get {
                return ResourceManager.GetString("InvoiceExistsAsClosedPaid", resourceCulture);
            }
        }

        public static string InvoiceExistsWithDifferentPaymentType {
            get {
                return ResourceManager.GetString("InvoiceExistsWithDifferentPaymentType", resourceCulture);
            }
        }

        public static string InvoiceExistsWithStatusClosed {
            get {
                return ResourceManager.GetString("InvoiceExistsWithStatusClosed", resourceCulture);
            }
        }

        public static string InvoiceHasBeenPaid {
            get {
                return ResourceManager.GetString("InvoiceHasBeenPaid", resourceCulture);
            }
        }

        public static string InvoiceNotApplicableForOutsourcedItem {
            get {
                return ResourceManager.GetString("InvoiceNotApplicableForOutsourcedItem", resourceCulture);
            }
        }

        public static string InvoiceNumberDisplayText {
            get {
                return ResourceManager.GetString("InvoiceNumberDisplayText", resourceCulture);
            }
        }

        public static string InvoiceNumberDoesNotExist {
            get {
                return ResourceManager.GetString("InvoiceNumberDoesNotExist", resourceCulture);
            }
        }

        public static string InvoiceNumberExist {
            get {
                return ResourceManager.GetString("InvoiceNumberExist", resourceCulture);
            }
        }

        public static string InvoiceNumberNotExist {
            get {
                return ResourceManager.GetString("InvoiceNumberNotExist", resourceCulture);
            }
        }

        public static string InvoicePaidDateRequired {
            get {
                return ResourceManager.GetString("InvoicePaidDateRequired", resourceCulture);
            }
        }

        public static string InvoicePriceVarianceExceeded {
            get {
                return ResourceManager.GetString("InvoicePriceVarianceExceeded", resourceCulture);
            }
        }

        public static string InvoiceRequiredFieldsMissing {
            get {
                return ResourceManager.GetString("InvoiceRequiredFieldsMissing", resourceCulture);
            }
        }

        public static string InvventoryCategoryNotAssigned {
            get {
                return ResourceManager.GetString("InvventoryCategoryNotAssigned", resourceCulture);
            }
        }

        public static string IPAddressDoesnotExistInTheSpecifiedRange {
            get {
                return ResourceManager.GetString("IPAddressDoesnotExistInTheSpecifiedRange", resourceCulture);
            }
        }

        public static string IPAddressFormat {
            get {
                return ResourceManager.GetString("IPAddressFormat", resourceCulture);
            }
        }

        public static string IpAddressIncorrect {
            get {
                return ResourceManager.GetString("IpAddressIncorrect", resourceCulture);
            }
        }

        public static string IpAddressMissMatch {
            get {
                return ResourceManager.GetString("IpAddressMissMatch", resourceCulture);
            }
        }

        public static string IpAddressRangeIncorrect {
            get {
                return ResourceManager.GetString("IpAddressRangeIncorrect", resourceCulture);
            }
        }

        public static string IsAssetNumberExists {
            get {
                return ResourceManager.GetString("IsAssetNumberExists", resourceCulture);
            }
        }

        public static string IsAssetReplacemantsExists {
            get {
                return ResourceManager.GetString("IsAssetReplacemantsExists", resourceCulture);
            }
        }

        public static string IsAssetWarrantyExists {
            get {
                return ResourceManager.GetString("IsAssetWarrantyExists", resourceCulture);
            }
        }

        public static string IsAssetWorkOrderActive {
            get {
                return ResourceManager.GetString("IsAssetWorkOrderActive", resourceCulture);
            }
        }

        public static string IsDisableMessage {
            get {
                return ResourceManager.GetString("IsDisableMessage", resourceCulture);
            }
        }

        public static string IsObsoleteMessage {
            get {
                return ResourceManager.GetString("IsObsoleteMessage", resourceCulture);
            }
        }

        public static string IsRepairGroupComponentActionIDDateExists {
            get {
                return ResourceManager.GetString("IsRepairGroupComponentActionIDDateExists", resourceCulture);
            }
        }

        public static string IsRequiredMessage {
            get {
                return ResourceManager.GetString("IsRequiredMessage", resourceCulture);
            }
        }

        public static string IssuedAmount {
            get {
                return ResourceManager.GetString("IssuedAmount", resourceCulture);
            }
        }

        public static string IssuedDateGreaterThanReturnDate {
            get {
                return ResourceManager.GetString("IssuedDateGreaterThanReturnDate", resourceCulture);
            }
        }

        public static string IssuedItemHistoryExist {
            get {
                return ResourceManager.GetString("IssuedItemHistoryExist", resourceCulture);
            }
        }

        public static string IssuedQtyGreaterThanRequestedQty {
            get {
                return ResourceManager.GetString("IssuedQtyGreaterThanRequestedQty", resourceCulture);
            }
        }

        public static string IssuedQuantity {
            get {
                return ResourceManager.GetString("IssuedQuantity", resourceCulture);
            }
        }

        public static string IssuePart {
            get {
                return ResourceManager.GetString("IssuePart", resourceCulture);
            }
        }

        public static string IssuerMessage {
            get {
                return ResourceManager.GetString("IssuerMessage", resourceCulture);
            }
        }

        public static string ItemAlreadyConfiguredforFuelDispensing {
            get {
                return ResourceManager.GetString("ItemAlreadyConfiguredforFuelDispensing", resourceCulture);
            }
        }

        public static string ItemAlreadyExists {
            get {
                return ResourceManager.GetString("ItemAlreadyExists", resourceCulture);
            }
        }

        public static string ItemAlreadyIssued {
            get {
                return ResourceManager.GetString("ItemAlreadyIssued", resourceCulture);
            }
        }

        public static string ItemAlreadyIssuedForUnFill {
            get {
                return ResourceManager.GetString("ItemAlreadyIssuedForUnFill", resourceCulture);
            }
        }

        public static string ItemCanOverridePriceVariance {
            get {
                return ResourceManager.GetString("ItemCanOverridePriceVariance", resourceCulture);
            }
        }

        public static string ItemClosed {
            get {
                return ResourceManager.GetString("ItemClosed", resourceCulture);
            }
        }

        public static string ItemCloseoutErrorMessage {
            get {
                return ResourceManager.GetString("ItemCloseoutErrorMessage", resourceCulture);
            }
        }

        public static string ItemCostQuantityCannotbeAdjusted {
            get {
                return ResourceManager.GetString("ItemCostQuantityCannotbeAdjusted", resourceCulture);
            }
        }

        public static string ItemDetailsObsolete {
            get {
                return ResourceManager.GetString("ItemDetailsObsolete", resourceCulture);
            }
        }

        public static string ItemDoesNotExists {
            get {
                return ResourceManager.GetString("ItemDoesNotExists", resourceCulture);
            }
        }

        public static string ItemFillDoesNotExist {
            get {
                return ResourceManager.GetString("ItemFillDoesNotExist", resourceCulture);
            }
        }

        public static string ItemFillMessage {
            get {
                return ResourceManager.GetString("ItemFillMessage", resourceCulture);
            }
        }

        public static string ItemHasBeenUnfilled {
            get {
                return ResourceManager.GetString("ItemHasBeenUnfilled", resourceCulture);
            }
        }

        public static string ItemHistoryMinOrMaxYearGet {
            get {
                return ResourceManager.GetString("ItemHistoryMinOrMaxYearGet", resourceCulture);
            }
        }

        public static string ItemIsInactive {
            get {
                return ResourceManager.GetString("ItemIsInactive", resourceCulture);
            }
        }

        public static string ItemIsNotActive {
            get {
                return ResourceManager.GetString("ItemIsNotActive", resourceCulture);
            }
        }

        public static string ItemIssue {
            get {
                return ResourceManager.GetString("ItemIssue", resourceCulture);
            }
        }

        public static string ItemIssueDateValidation {
            get {
                return ResourceManager.GetString("ItemIssueDateValidation", resourceCulture);
            }
        }

        public static string ItemIssuedNotReturnWithOtherCharge {
            get {
                return ResourceManager.GetString("ItemIssuedNotReturnWithOtherCharge", resourceCulture);
            }
        }

        public static string ItemIssueDoesNotExists {
            get {
                return ResourceManager.GetString("ItemIssueDoesNotExists", resourceCulture);
            }
        }

        public static string ItemIssuedWasNotReturned {
            get {
                return ResourceManager.GetString("ItemIssuedWasNotReturned", resourceCulture);
            }
        }

        public static string ItemIssueQuantityInvalid {
            get {
                return ResourceManager.GetString("ItemIssueQuantityInvalid", resourceCulture);
            }
        }

        public static string ItemIssueQuantityZero {
            get {
                return ResourceManager.GetString("ItemIssueQuantityZero", resourceCulture);
            }
        }

        public static string ItemIssueRequiredFieldsMissing {
            get {
                return ResourceManager.GetString("ItemIssueRequiredFieldsMissing", resourceCulture);
            }
        }

        public static string ItemIssueReturnQtyZeroErrorMessage {
            get {
                return ResourceManager.GetString("ItemIssueReturnQtyZeroErrorMessage", resourceCulture);
            }
        }

        public static string ItemListPartExist {
            get {
                return ResourceManager.GetString("ItemListPartExist", resourceCulture);
            }
        }

        public static string ItemMassUpdateAutoOrderMessage {
            get {
                return ResourceManager.GetString("ItemMassUpdateAutoOrderMessage", resourceCulture);
            }
        }

        public static string ItemMassUpdateWarningMessage {
            get {
                return ResourceManager.GetString("ItemMassUpdateWarningMessage", resourceCulture);
            }
        }

        public static string ItemMergeConfirmation {
            get {
                return ResourceManager.GetString("ItemMergeConfirmation", resourceCulture);
            }
        }

        public static string ItemMergeLabel {
            get {
                return ResourceManager.GetString("ItemMergeLabel", resourceCulture);
            }
        }

        public static string ItemMergeSuccessMessage {
            get {
                return ResourceManager.GetString("ItemMergeSuccessMessage", resourceCulture);
            }
        }

        public static string ItemNameDemoString {
            get {
                return ResourceManager.GetString("ItemNameDemoString", resourceCulture);
            }
        }

        public static string ItemNameString {
            get {
                return ResourceManager.GetString("ItemNameString", resourceCulture);
            }
        }

        public static string ItemNotActive {
            get {
                return ResourceManager.GetString("ItemNotActive", resourceCulture);
            }
        }

        public static string ItemNotCountedSinceDateGreaterThanCurrentDate {
            get {
                return ResourceManager.GetString("ItemNotCountedSinceDateGreaterThanCurrentDate", resourceCulture);
            }
        }

        public static string ItemNotFoundWarning {
            get {
                return ResourceManager.GetString("ItemNotFoundWarning", resourceCulture);
            }
        }

        public static string ItemNotObsoleteSet {
            get {
                return ResourceManager.GetString("ItemNotObsoleteSet", resourceCulture);
            }
        }

        public static string ItemNotSelected {
            get {
                return ResourceManager.GetString("ItemNotSelected", resourceCulture);
            }
        }

        public static string ItemNumberDemoString {
            get {
                return ResourceManager.GetString("ItemNumberDemoString", resourceCulture);
            }
        }

        public static string ItemNumberDoesNotExist {
            get {
                return ResourceManager.GetString("ItemNumberDoesNotExist", resourceCulture);
            }
        }

        public static string ItemNumberNotFound {
            get {
                return ResourceManager.GetString("ItemNumberNotFound", resourceCulture);
            }
        }

        public static string ItemNumberNotFoundMessageWithNumberAndStoreroom {
            get {
                return ResourceManager.GetString("ItemNumberNotFoundMessageWithNumberAndStoreroom", resourceCulture);
            }
        }

        public static string ItemNumberNotProvided {
            get {
                return ResourceManager.GetString("ItemNumberNotProvided", resourceCulture);
            }
        }

        public static string ItemNumberVerify {
            get {
                return ResourceManager.GetString("ItemNumberVerify", resourceCulture);
            }
        }

        public static string ItemReassignExists {
            get {
                return ResourceManager.GetString("ItemReassignExists", resourceCulture);
            }
        }

        public static string ItemReassignLabel {
            get {
                return ResourceManager.GetString("ItemReassignLabel", resourceCulture);
            }
        }

        public static string ItemReceivedEmailBody {
            get {
                return ResourceManager.GetString("ItemReceivedEmailBody", resourceCulture);
            }
        }

        public static string ItemReceivedEmailSubject {
            get {
                return ResourceManager.GetString("ItemReceivedEmailSubject", resourceCulture);
            }
        }

        public static string ItemRequestCanceled {
            get {
                return ResourceManager.GetString("ItemRequestCanceled", resourceCulture);
            }
        }

        public static string ItemRequestCannotBeCancelled {
            get {
                return ResourceManager.GetString("ItemRequestCannotBeCancelled", resourceCulture);
            }
        }

        public static string ItemRequestDoesNotExist {
            get {
                return ResourceManager.GetString("ItemRequestDoesNotExist", resourceCulture);
            }
        }

        public static string ItemRequestHasBeenCancelled {
            get {
                return ResourceManager.GetString("ItemRequestHasBeenCancelled", resourceCulture);
            }
        }

        public static string ItemRequestHasBeenUpdated {
            get {
                return ResourceManager.GetString("ItemRequestHasBeenUpdated", resourceCulture);
            }
        }

        public static string ItemRequiredForBarcodePrint {
            get {
                return ResourceManager.GetString("ItemRequiredForBarcodePrint", resourceCulture);
            }
        }

        public static string ItemsAlreadyUnfilled {
            get {
                return ResourceManager.GetString("ItemsAlreadyUnfilled", resourceCulture);
            }
        }

        public static string ItemsCloseoutProcessWarning {
            get {
                return ResourceManager.GetString("ItemsCloseoutProcessWarning", resourceCulture);
            }
        }

        public static string ItemSnapshot {
            get {
                return ResourceManager.GetString("ItemSnapshot", resourceCulture);
            }
        }

        public static string ItemsOnCreditMemoInvoice {
            get {
                return ResourceManager.GetString("ItemsOnCreditMemoInvoice", resourceCulture);
            }
        }

        public static string ItemsReceivedDateGreaterThanCurrentDate {
            get {
                return ResourceManager.GetString("ItemsReceivedDateGreaterThanCurrentDate", resourceCulture);
            }
        }

        public static string ItemStatusClosed {
            get {
                return ResourceManager.GetString("ItemStatusClosed", resourceCulture);
            }
        }

        public static string ItemStatusObsoleted {
            get {
                return ResourceManager.GetString("ItemStatusObsoleted", resourceCulture);
            }
        }

        public static string ItemStockHighLevelValidate {
            get {
                return ResourceManager.GetString("ItemStockHighLevelValidate", resourceCulture);
            }
        }

        public static string ItemStockLowLevelLessThanHighLevel {
            get {
                return ResourceManager.GetString("ItemStockLowLevelLessThanHighLevel", resourceCulture);
            }
        }

        public static string ItemStockLowLevelLessThanReorderPoint {
            get {
                return ResourceManager.GetString("ItemStockLowLevelLessThanReorderPoint", resourceCulture);
            }
        }

        public static string ItemStockLowLevelValidate {
            get {
                return ResourceManager.GetString("ItemStockLowLevelValidate", resourceCulture);
            }
        }

        public static string ItemStockTypeNoUpdate {
            get {
                return ResourceManager.GetString("ItemStockTypeNoUpdate", resourceCulture);
            }
        }

        public static string ItemStoreroomDemoString {
            get {
                return ResourceManager.GetString("ItemStoreroomDemoString", resourceCulture);
            }
        }

        public static string ItemTarnsferIntAcceptedErrorMessage {
            get {
                return ResourceManager.GetString("ItemTarnsferIntAcceptedErrorMessage", resourceCulture);
            }
        }

        public static string ItemTarnsferOutAcceptedErrorMessage {
            get {
                return ResourceManager.GetString("ItemTarnsferOutAcceptedErrorMessage", resourceCulture);
            }
        }

        public static string ItemTransferAlreadyAccepted {
            get {
                return ResourceManager.GetString("ItemTransferAlreadyAccepted", resourceCulture);
            }
        }

        public static string ItemTransferEnrtiesNotSelectedErrorMessage {
            get {
                return ResourceManager.GetString("ItemTransferEnrtiesNotSelectedErrorMessage", resourceCulture);
            }
        }

        public static string ItemTransferInvalidDate {
            get {
                return ResourceManager.GetString("ItemTransferInvalidDate", resourceCulture);
            }
        }

        public static string ItemTransferLabel {
            get {
                return ResourceManager.GetString("ItemTransferLabel", resourceCulture);
            }
        }

        public static string ItemTransferNotSelected {
            get {
                return ResourceManager.GetString("ItemTransferNotSelected", resourceCulture);
            }
        }

        public static string ItemTransferOutDateGreaterThanCurrentDate {
            get {
                return ResourceManager.GetString("ItemTransferOutDateGreaterThanCurrentDate", resourceCulture);
            }
        }

        public static string ItemTransferStatus {
            get {
                return ResourceManager.GetString("ItemTransferStatus", resourceCulture);
            }
        }

        public static string ItemTypeDoesNotExist {
            get {
                return ResourceManager.GetString("ItemTypeDoesNotExist", resourceCulture);
            }
        }

        public static string ItemTypeNotOutsourced {
            get {
                return ResourceManager.GetString("ItemTypeNotOutsourced", resourceCulture);
            }
        }

        public static string ItemUnFillMessage {
            get {
                return ResourceManager.GetString("ItemUnFillMessage", resourceCulture);
            }
        }

        public static string ItemUnFillMessageSubject {
            get {
                return ResourceManager.GetString("ItemUnFillMessageSubject", resourceCulture);
            }
        }

        public static string JobStepCommand {
            get {
                return ResourceManager.GetString("JobStepCommand", resourceCulture);
            }
        }

        public static string JobStepCommandFtp {
            get {
                return ResourceManager.GetString("JobStepCommandFtp", resourceCulture);
            }
        }

        public static string JobTrackerDataImport {
            get {
                return ResourceManager.GetString("JobTrackerDataImport", resourceCulture);
            }
        }

        public static string KeyValueDisplayMessage {
            get {
                return ResourceManager.GetString("KeyValueDisplayMessage", resourceCulture);
            }
        }

        public static string KPIName {
            get {
                return ResourceManager.GetString("KPIName", resourceCulture);
            }
        }

        public static string KpiSettingsDoesnotExistMessage {
            get {
                return ResourceManager.GetString("KpiSettingsDoesnotExistMessage", resourceCulture);
            }
        }

        public static string KpiSettingsNotAvailable {
            get {
                return ResourceManager.GetString("KpiSettingsNotAvailable", resourceCulture);
            }
        }

        public static string LabelSize4X1HtmlTable {
            get {
                return ResourceManager.GetString("LabelSize4X1HtmlTable", resourceCulture);
            }
        }

        public static string LabelSize4X2HtmlTable {
            get {
                return ResourceManager.GetString("LabelSize4X2HtmlTable", resourceCulture);
            }
        }

        public static string LaborCostDisplayText {
            get {
                return ResourceManager.GetString("LaborCostDisplayText", resourceCulture);
            }
        }

        public static string LaborDateValidation {
            get {
                return ResourceManager.GetString("LaborDateValidation", resourceCulture);
            }
        }

        public static string LaborEndValidation {
            get {
                return ResourceManager.GetString("LaborEndValidation", resourceCulture);
            }
        }

        public static string LaborFutureEndValidation {
            get {
                return ResourceManager.GetString("LaborFutureEndValidation", resourceCulture);
            }
        }

        public static string LaborFutureStartValidation {
            get {
                return ResourceManager.GetString("LaborFutureStartValidation", resourceCulture);
            }
        }

        public static string LaborHoursDisplayText {
            get {
                return ResourceManager.GetString("LaborHoursDisplayText", resourceCulture);
            }
        }

        public static string LaborIsObsolete {
            get {
                return ResourceManager.GetString("LaborIsObsolete", resourceCulture);
            }
        }

        public static string LaborOverTimePromptMessage {
            get {
                return ResourceManager.GetString("LaborOverTimePromptMessage", resourceCulture);
            }
        }

        public static string LaborStandardHoursExistsForAddErrorMessage {
            get {
                return ResourceManager.GetString("LaborStandardHoursExistsForAddErrorMessage", resourceCulture);
            }
        }

        public static string LaborStandardHoursExistsForEditErrorMessage {
            get {
                return ResourceManager.GetString("LaborStandardHoursExistsForEditErrorMessage", resourceCulture);
            }
        }

        public static string LaborStartValidation {
            get {
                return ResourceManager.GetString("LaborStartValidation", resourceCulture);
            }
        }

        public static string LaborTimeValidation {
            get {
                return ResourceManager.GetString("LaborTimeValidation", resourceCulture);
            }
        }

        public static string LandingPageTitle {
            get {
                return ResourceManager.GetString("LandingPageTitle", resourceCulture);
            }
        }

        public static string LastBackupTakenOn {
            get {
                return ResourceManager.GetString("LastBackupTakenOn", resourceCulture);
            }
        }

        public static string LastBackupTakenOnDesc {
            get {
                return ResourceManager.GetString("LastBackupTakenOnDesc", resourceCulture);
            }
        }

        public static string LastEmptyConditionGridRecord {
            get {
                return ResourceManager.GetString("LastEmptyConditionGridRecord", resourceCulture);
            }
        }

        public static string LastFourDigitsMinimumLength {
            get {
                return ResourceManager.GetString("LastFourDigitsMinimumLength", resourceCulture);
            }
        }

        public static string LastInventorySnapshotDataProcessed {
            get {
                return ResourceManager.GetString("LastInventorySnapshotDataProcessed", resourceCulture);
            }
        }

        public static string LastName {
            get {
                return ResourceManager.GetString("LastName", resourceCulture);
            }
        }

        public static string LastNameNotMatch {
            get {
                return ResourceManager.GetString("LastNameNotMatch", resourceCulture);
            }
        }

        public static string Latitude {
            get {
                return ResourceManager.GetString("Latitude", resourceCulture);
            }
        }

        public static string LatitudeRequired {
            get {
                return ResourceManager.GetString("LatitudeRequired", resourceCulture);
            }
        }

        public static string LdapPersonInformationMessage {
            get {
                return ResourceManager.GetString("LdapPersonInformationMessage", resourceCulture);
            }
        }
    }
}
