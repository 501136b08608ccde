namespace FASTER.Application.Common {
    public partial class StringResources {
        
        /// <summary>
        ///   Looks up a localized string similar to Lessthan: {0}, {1}..
        /// </summary>
        public static string LessthanMessage {
            get {
                return ResourceManager.GetString("LessthanMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Less than previous reading..
        /// </summary>
        public static string LessThanPreviousReading {
            get {
                return ResourceManager.GetString("LessThanPreviousReading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to List Of Error.
        /// </summary>
        public static string ListOfErrorText {
            get {
                return ResourceManager.GetString("ListOfErrorText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to List Of Success With Warning.
        /// </summary>
        public static string ListOfSuccessWithWarningText {
            get {
                return ResourceManager.GetString("ListOfSuccessWithWarningText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Log file generation failed..
        /// </summary>
        public static string LogFileGenerationFailed {
            get {
                return ResourceManager.GetString("LogFileGenerationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login path display: {0}, {1}..
        /// </summary>
        public static string LoginPathDisplayMessage {
            get {
                return ResourceManager.GetString("LoginPathDisplayMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login request called..
        /// </summary>
        public static string LoginRequestCalledMessage {
            get {
                return ResourceManager.GetString("LoginRequestCalledMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logout request called..
        /// </summary>
        public static string LogoutRequestCalledMessage {
            get {
                return ResourceManager.GetString("LogoutRequestCalledMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logout request id token display: {0}..
        /// </summary>
        public static string LogoutRequestIdTokenDisplayMessage {
            get {
                return ResourceManager.GetString("LogoutRequestIdTokenDisplayMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Longitude..
        /// </summary>
        public static string Longitude {
            get {
                return ResourceManager.GetString("Longitude", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Longitude required..
        /// </summary>
        public static string LongitudeRequired {
            get {
                return ResourceManager.GetString("LongitudeRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maintenance.
        /// </summary>
        public static string MaintenanceAutoEmailTemplate {
            get {
                return ResourceManager.GetString("MaintenanceAutoEmailTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mandatory field..
        /// </summary>
        public static string MandatoryField {
            get {
                return ResourceManager.GetString("MandatoryField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manual process started..
        /// </summary>
        public static string ManualProcessStarted {
            get {
                return ResourceManager.GetString("ManualProcessStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mapped faster useris..
        /// </summary>
        public static string mappedFasterUserisMessage {
            get {
                return ResourceManager.GetString("mappedFasterUserisMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mapped Repair.
        /// </summary>
        public static string MappedRepairDisplayText {
            get {
                return ResourceManager.GetString("MappedRepairDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Markup.
        /// </summary>
        public static string MarkupDisplayText {
            get {
                return ResourceManager.GetString("MarkupDisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ~|~.
        /// </summary>
        public static string MassUpdateFieldSeparator {
            get {
                return ResourceManager.GetString("MassUpdateFieldSeparator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum length is {0} characters..
        /// </summary>
        public static string MaximumLengthMessage {
            get {
                return ResourceManager.GetString("MaximumLengthMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} cannot be longer than {1} characters..
        /// </summary>
        public static string MaxLengthValidationMessage {
            get {
                return ResourceManager.GetString("MaxLengthValidationMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max purchase limit exceeds funded amount..
        /// </summary>
        public static string MaxPurchaseLimitExceedsFundedAmount {
            get {
                return ResourceManager.GetString("MaxPurchaseLimitExceedsFundedAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meter import all rejected..
        /// </summary>
        public static string MeterImportAllRejected {
            get {
                return ResourceManager.GetString("MeterImportAllRejected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meter import archived folder path incorrect error..
        /// </summary>
        public static string MeterImportArchivedFolderPathIncorrectError {
            get {
                return ResourceManager.GetString("MeterImportArchivedFolderPathIncorrectError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Asset Meter.
        /// </summary>
        public static string MeterReadingAssetMeterSourceDesc {
            get {
                return ResourceManager.GetString("MeterReadingAssetMeterSourceDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meter Reading.
        /// </summary>
        public static string MeterReadingFieldName {
            get {
                return ResourceManager.GetString("MeterReadingFieldName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meter reading greater than digits..
        /// </summary>
        public static string MeterReadingGreaterThanDigits {
            get {
                return ResourceManager.GetString("MeterReadingGreaterThanDigits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meter reading plus offset..
        /// </summary>
        public static string MeterReadingPlusOffset {
            get {
                return ResourceManager.GetString("MeterReadingPlusOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meter reading range..
        /// </summary>
        public static string MeterReadingRange {
            get {
                return ResourceManager.GetString("MeterReadingRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Work Order.
        /// </summary>
        public static string MeterReadingWorkOrderSourceDesc {
            get {
                return ResourceManager.GetString("MeterReadingWorkOrderSourceDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meter Import.
        /// </summary>
        public static string MeterSourceType {
            get {
                return ResourceManager.GetString("MeterSourceType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meter Type.
        /// </summary>
        public static string MeterTypeFieldName {
            get {
                return ResourceManager.GetString("MeterTypeFieldName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meter type inactive..
        /// </summary>
        public static string MeterTypeInactive {
            get {
                return ResourceManager.GetString("MeterTypeInactive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meter type not exist..
        /// </summary>
        public static string MeterTypeNotExist {
            get {
                return ResourceManager.GetString("MeterTypeNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modal is in use..
        /// </summary>
        public static string ModalIsInUse {
            get {
                return ResourceManager.GetString("ModalIsInUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mon.
        /// </summary>
        public static string MonAbbrev {
            get {
                return ResourceManager.GetString("MonAbbrev", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to More than one asset: {0}..
        /// </summary>
        public static string MoreThanOneAssetText {
            get {
                return ResourceManager.GetString("MoreThanOneAssetText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to More than one employee: {0}..
        /// </summary>
        public static string MoreThanOneEmployeeText {
            get {
                return ResourceManager.GetString("MoreThanOneEmployeeText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MotorPoolUsername.
        /// </summary>
        public static string MotorPoolUsernameKeyName {
            get {
                return ResourceManager.GetString("MotorPoolUsernameKeyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MotorPoolWebApi.
        /// </summary>
        public static string MotorPoolWebApiAppName {
            get {
                return ResourceManager.GetString("MotorPoolWebApiAppName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multiple assets for same serial number..
        /// </summary>
        public static string MultipleAssetsForSameSerialNumber {
            get {
                return ResourceManager.GetString("MultipleAssetsForSameSerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Negative meter reading: {0}..
        /// </summary>
        public static string NegativeMeterReading {
            get {
                return ResourceManager.GetString("NegativeMeterReading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NetworkFilePath.
        /// </summary>
        public static string NetworkFilePathKeyName {
            get {
                return ResourceManager.GetString("NetworkFilePathKeyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New certification added..
        /// </summary>
        public static string NewCertificationAdded {
            get {
                return ResourceManager.GetString("NewCertificationAdded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No.
        /// </summary>
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Document.
        /// </summary>
        public static string NoDocumentAvailable {
            get {
                return ResourceManager.GetString("NoDocumentAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No error records..
        /// </summary>
        public static string NoErrorRecords {
            get {
                return ResourceManager.GetString("NoErrorRecords", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Non billable..
        /// </summary>
        public static string NonBillable {
            get {
                return ResourceManager.GetString("NonBillable", resourceCulture);
            }
        }
    }
}
