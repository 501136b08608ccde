namespace FASTER.Application.Common {
    public partial class StringResources {
        
        /// <summary>
        ///   Looks up a localized string similar to Account locked..
        /// </summary>
        public static string AccountLocked {
            get {
                return ResourceManager.GetString("AccountLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Account not existsor not active..
        /// </summary>
        public static string AccountNotExistsorNotActive {
            get {
                return ResourceManager.GetString("AccountNotExistsorNotActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Acquire reading must valid..
        /// </summary>
        public static string AcquireReadingMustValid {
            get {
                return ResourceManager.GetString("AcquireReadingMustValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Acquisition Plan.
        /// </summary>
        public static string AcquisitionPlanAutoEmailTemplate {
            get {
                return ResourceManager.GetString("AcquisitionPlanAutoEmailTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Active.
        /// </summary>
        public static string Active {
            get {
                return ResourceManager.GetString("Active", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Activity type and organization already exist..
        /// </summary>
        public static string ActivityTypeAndOrganizationAlreadyExist {
            get {
                return ResourceManager.GetString("ActivityTypeAndOrganizationAlreadyExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adjustment Amount.
        /// </summary>
        public static string AdjustmentAmountDisplayText {
            get {
                return ResourceManager.GetString("AdjustmentAmountDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adjustment Charge Type Desc.
        /// </summary>
        public static string AdjustmentChargeTypeDescDisplayText {
            get {
                return ResourceManager.GetString("AdjustmentChargeTypeDescDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fuel issue deleted: transaction {0}, statement {1}, number {2}, fuel {3}, site {4}, quantity {5}, unit cost {6}, tax {7}, markup {8}, part {9}..
        /// </summary>
        public static string AdjustmentReasonFuelIssueDeleted {
            get {
                return ResourceManager.GetString("AdjustmentReasonFuelIssueDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fuel issue edited: transaction {0}, statement {1}, number {2}, fuel {3}, site {4}, quantity {5}, unit cost {6}, tax {7}, markup {8}, part {9}..
        /// </summary>
        public static string AdjustmentReasonFuelIssueEdited {
            get {
                return ResourceManager.GetString("AdjustmentReasonFuelIssueEdited", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adjustment reason fuel receipt deleted: {0}, {1}, {2}, {3}, {4}..
        /// </summary>
        public static string AdjustmentReasonFuelReceiptDeleted {
            get {
                return ResourceManager.GetString("AdjustmentReasonFuelReceiptDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adjustment reason fuel receipt edited: {0}, {1}, {2}, {3}, {4}..
        /// </summary>
        public static string AdjustmentReasonFuelReceiptEdited {
            get {
                return ResourceManager.GetString("AdjustmentReasonFuelReceiptEdited", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adjustment reason other cost edit: {0}, {1}, {2}, {3}, {4}..
        /// </summary>
        public static string AdjustmentReasonOtherCostEdit {
            get {
                return ResourceManager.GetString("AdjustmentReasonOtherCostEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adjustment reason receipt deleted: {0}, {1}, {2}, {3}, {4}..
        /// </summary>
        public static string AdjustmentReasonReceiptDeleted {
            get {
                return ResourceManager.GetString("AdjustmentReasonReceiptDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adjustment reason receipt edited: {0}, {1}, {2}, {3}, {4}..
        /// </summary>
        public static string AdjustmentReasonReceiptEdited {
            get {
                return ResourceManager.GetString("AdjustmentReasonReceiptEdited", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AD title not provided..
        /// </summary>
        public static string ADTitleNotProvidedMessage {
            get {
                return ResourceManager.GetString("ADTitleNotProvidedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alert.
        /// </summary>
        public static string AlertAutoNotification {
            get {
                return ResourceManager.GetString("AlertAutoNotification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alert auto notification default..
        /// </summary>
        public static string AlertAutoNotificationDefaultMessage {
            get {
                return ResourceManager.GetString("AlertAutoNotificationDefaultMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} - {1}.
        /// </summary>
        public static string AlertCodeAlertDescriptionToolTip {
            get {
                return ResourceManager.GetString("AlertCodeAlertDescriptionToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Amount exceeds available funds..
        /// </summary>
        public static string AmountExceedsAvailableFunds {
            get {
                return ResourceManager.GetString("AmountExceedsAvailableFunds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Another instance running auto..
        /// </summary>
        public static string AnotherInstanceRunningAuto {
            get {
                return ResourceManager.GetString("AnotherInstanceRunningAuto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Another instance running manual..
        /// </summary>
        public static string AnotherInstanceRunningManual {
            get {
                return ResourceManager.GetString("AnotherInstanceRunningManual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Appointment already exists for unavailable date range..
        /// </summary>
        public static string AppointmentAlreadyExistsForUnavailableDateRange {
            get {
                return ResourceManager.GetString("AppointmentAlreadyExistsForUnavailableDateRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Appointment.
        /// </summary>
        public static string AppointmentAutoEmailTemplate {
            get {
                return ResourceManager.GetString("AppointmentAutoEmailTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ArchiveFolderPath.
        /// </summary>
        public static string ArchiveFolderPathKeyName {
            get {
                return ResourceManager.GetString("ArchiveFolderPathKeyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Asset closed or disposed..
        /// </summary>
        public static string AssetClosedOrDisposed {
            get {
                return ResourceManager.GetString("AssetClosedOrDisposed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Asset has open work order direct charge..
        /// </summary>
        public static string AssetHasOpenWorkOrderDirectCharge {
            get {
                return ResourceManager.GetString("AssetHasOpenWorkOrderDirectCharge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Asset not found for web api..
        /// </summary>
        public static string AssetNotFoundForWebApi {
            get {
                return ResourceManager.GetString("AssetNotFoundForWebApi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Asset not under warranty..
        /// </summary>
        public static string AssetNotUnderWarranty {
            get {
                return ResourceManager.GetString("AssetNotUnderWarranty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Asset Number.
        /// </summary>
        public static string AssetNumber {
            get {
                return ResourceManager.GetString("AssetNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Asset Number.
        /// </summary>
        public static string AssetNumberFieldName {
            get {
                return ResourceManager.GetString("AssetNumberFieldName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Asset number not available: {0}..
        /// </summary>
        public static string AssetNumberNotAvailableText {
            get {
                return ResourceManager.GetString("AssetNumberNotAvailableText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Asset Organization.
        /// </summary>
        public static string AssetOrganizationFieldName {
            get {
                return ResourceManager.GetString("AssetOrganizationFieldName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Asset status not active: {0}, {1}, {2}..
        /// </summary>
        public static string AssetStatusNotActive {
            get {
                return ResourceManager.GetString("AssetStatusNotActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Asset utilization rejection mail body: {0}, {1}, {2}..
        /// </summary>
        public static string AssetUtilizationRejectionMailBody {
            get {
                return ResourceManager.GetString("AssetUtilizationRejectionMailBody", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Asset utilization rejection mail subject..
        /// </summary>
        public static string AssetUtilizationRejectionMailSubject {
            get {
                return ResourceManager.GetString("AssetUtilizationRejectionMailSubject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auth0.
        /// </summary>
        public static string Auth0 {
            get {
                return ResourceManager.GetString("Auth0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auth 0 client id: {0}..
        /// </summary>
        public static string Auth0ClientId {
            get {
                return ResourceManager.GetString("Auth0ClientId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auth 0 redirect to identity provider..
        /// </summary>
        public static string Auth0RedirectToIdentityProvider {
            get {
                return ResourceManager.GetString("Auth0RedirectToIdentityProvider", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication mode display..
        /// </summary>
        public static string AuthenticationModeDisplayMessage {
            get {
                return ResourceManager.GetString("AuthenticationModeDisplayMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication mode is ADFS display..
        /// </summary>
        public static string AuthenticationModeIsADFSDisplayMessage {
            get {
                return ResourceManager.GetString("AuthenticationModeIsADFSDisplayMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication provider api identifier: {0}..
        /// </summary>
        public static string AuthenticationProviderApiIdentifier {
            get {
                return ResourceManager.GetString("AuthenticationProviderApiIdentifier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication provider configuration display: {0}, {1}, {2}, {3}, {4}..
        /// </summary>
        public static string AuthenticationProviderConfigurationDisplayMessage {
            get {
                return ResourceManager.GetString("AuthenticationProviderConfigurationDisplayMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication provider handle response..
        /// </summary>
        public static string AuthenticationProviderHandleResponse {
            get {
                return ResourceManager.GetString("AuthenticationProviderHandleResponse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication providerlogout..
        /// </summary>
        public static string AuthenticationProviderlogout {
            get {
                return ResourceManager.GetString("AuthenticationProviderlogout", resourceCulture);
            }
        }
    }
}
