namespace FASTER.Application.Common;

public partial class ExceptionResources {
    public static string CreditInfoGet {
        get {
            return ResourceManager.GetString("CreditInfoGet", resourceCulture);
        }
    }

    public static string CreditInfoListGet {
        get {
            return ResourceManager.GetString("CreditInfoListGet", resourceCulture);
        }
    }

    public static string CreditNew {
        get {
            return ResourceManager.GetString("CreditNew", resourceCulture);
        }
    }

    public static string CreditUpdate {
        get {
            return ResourceManager.GetString("CreditUpdate", resourceCulture);
        }
    }

    public static string CriteriaDidNotMatch {
        get {
            return ResourceManager.GetString("CriteriaDidNotMatch", resourceCulture);
        }
    }

    public static string CslaApplicationContextUserIdentityGet {
        get {
            return ResourceManager.GetString("CslaApplicationContextUserIdentityGet", resourceCulture);
        }
    }

    public static string CustomerAppointmentContactDelete {
        get {
            return ResourceManager.GetString("CustomerAppointmentContactDelete", resourceCulture);
        }
    }

    public static string CustomerAppointmentContactGet {
        get {
            return ResourceManager.GetString("CustomerAppointmentContactGet", resourceCulture);
        }
    }

    public static string CustomerAppointmentContactNew {
        get {
            return ResourceManager.GetString("CustomerAppointmentContactNew", resourceCulture);
        }
    }

    public static string CustomerAppointmentInfoGet {
        get {
            return ResourceManager.GetString("CustomerAppointmentInfoGet", resourceCulture);
        }
    }

    public static string CustomerAppointmentInfoListGet {
        get {
            return ResourceManager.GetString("CustomerAppointmentInfoListGet", resourceCulture);
        }
    }

    public static string CustomerAppointmentNew {
        get {
            return ResourceManager.GetString("CustomerAppointmentNew", resourceCulture);
        }
    }

    public static string CustomerAppointmentUpdate {
        get {
            return ResourceManager.GetString("CustomerAppointmentUpdate", resourceCulture);
        }
    }

    public static string CustomRoleNew {
        get {
            return ResourceManager.GetString("CustomRoleNew", resourceCulture);
        }
    }

    public static string CustomSchemaPermission {
        get {
            return ResourceManager.GetString("CustomSchemaPermission", resourceCulture);
        }
    }

    public static string DashboardStoreroomsGet {
        get {
            return ResourceManager.GetString("DashboardStoreroomsGet", resourceCulture);
        }
    }

    public static string DashboardStoreroomsNew {
        get {
            return ResourceManager.GetString("DashboardStoreroomsNew", resourceCulture);
        }
    }

    public static string DashboardStoreroomsUpdate {
        get {
            return ResourceManager.GetString("DashboardStoreroomsUpdate", resourceCulture);
        }
    }

    public static string DatabaseForeignKeyError {
        get {
            return ResourceManager.GetString("DatabaseForeignKeyError", resourceCulture);
        }
    }

    public static string DatabaseObjectGet {
        get {
            return ResourceManager.GetString("DatabaseObjectGet", resourceCulture);
        }
    }

    public static string DatabaseObjectSave {
        get {
            return ResourceManager.GetString("DatabaseObjectSave", resourceCulture);
        }
    }

    public static string DataTransformationGet {
        get {
            return ResourceManager.GetString("DataTransformationGet", resourceCulture);
        }
    }

    public static string DataTransformationGetList {
        get {
            return ResourceManager.GetString("DataTransformationGetList", resourceCulture);
        }
    }

    public static string DataTransformationNew {
        get {
            return ResourceManager.GetString("DataTransformationNew", resourceCulture);
        }
    }

    public static string DateTimeConvertorLocalTimeToUTCConvert {
        get {
            return ResourceManager.GetString("DateTimeConvertorLocalTimeToUTCConvert", resourceCulture);
        }
    }

    public static string DateTimeConvertorUserLocalTimeGet {
        get {
            return ResourceManager.GetString("DateTimeConvertorUserLocalTimeGet", resourceCulture);
        }
    }

    public static string DateTimeConvertorUTCToLocalTimeConvert {
        get {
            return ResourceManager.GetString("DateTimeConvertorUTCToLocalTimeConvert", resourceCulture);
        }
    }

    public static string DefaultApplicationGet {
        get {
            return ResourceManager.GetString("DefaultApplicationGet", resourceCulture);
        }
    }

    public static string DefaultIndirectRepairInfoGet {
        get {
            return ResourceManager.GetString("DefaultIndirectRepairInfoGet", resourceCulture);
        }
    }

    public static string DeleteFileFromFileSystem {
        get {
            return ResourceManager.GetString("DeleteFileFromFileSystem", resourceCulture);
        }
    }

    public static string DirectChargeAttachmentDelete {
        get {
            return ResourceManager.GetString("DirectChargeAttachmentDelete", resourceCulture);
        }
    }

    public static string DirectChargeAttachmentGet {
        get {
            return ResourceManager.GetString("DirectChargeAttachmentGet", resourceCulture);
        }
    }

    public static string DirectChargeAttachmentNew {
        get {
            return ResourceManager.GetString("DirectChargeAttachmentNew", resourceCulture);
        }
    }

    public static string DirectChargeAttachmentUpdate {
        get {
            return ResourceManager.GetString("DirectChargeAttachmentUpdate", resourceCulture);
        }
    }

    public static string DirectChargeDelete {
        get {
            return ResourceManager.GetString("DirectChargeDelete", resourceCulture);
        }
    }

    public static string DirectChargeGet {
        get {
            return ResourceManager.GetString("DirectChargeGet", resourceCulture);
        }
    }

    public static string DirectChargeInfoGet {
        get {
            return ResourceManager.GetString("DirectChargeInfoGet", resourceCulture);
        }
    }

    public static string DirectChargeNew {
        get {
            return ResourceManager.GetString("DirectChargeNew", resourceCulture);
        }
    }

    public static string DirectChargeObsolete {
        get {
            return ResourceManager.GetString("DirectChargeObsolete", resourceCulture);
        }
    }

    public static string DirectChargeRepairDeleteCheck {
        get {
            return ResourceManager.GetString("DirectChargeRepairDeleteCheck", resourceCulture);
        }
    }

    public static string DirectChargeRepairInfoGet {
        get {
            return ResourceManager.GetString("DirectChargeRepairInfoGet", resourceCulture);
        }
    }

    public static string DirectChargeRepairInfoListGet {
        get {
            return ResourceManager.GetString("DirectChargeRepairInfoListGet", resourceCulture);
        }
    }

    public static string DirectChargeTransactionExist {
        get {
            return ResourceManager.GetString("DirectChargeTransactionExist", resourceCulture);
        }
    }

    public static string DirectChargeUpdate {
        get {
            return ResourceManager.GetString("DirectChargeUpdate", resourceCulture);
        }
    }

    public static string DocumentAttachmentGet {
        get {
            return ResourceManager.GetString("DocumentAttachmentGet", resourceCulture);
        }
    }

    public static string DocumentAttachmentInfoListGet {
        get {
            return ResourceManager.GetString("DocumentAttachmentInfoListGet", resourceCulture);
        }
    }

    public static string DocumentAttachmentUpload {
        get {
            return ResourceManager.GetString("DocumentAttachmentUpload", resourceCulture);
        }
    }

    public static string DomainDelete {
        get {
            return ResourceManager.GetString("DomainDelete", resourceCulture);
        }
    }

    public static string DomainGet {
        get {
            return ResourceManager.GetString("DomainGet", resourceCulture);
        }
    }

    public static string DomainListGet {
        get {
            return ResourceManager.GetString("DomainListGet", resourceCulture);
        }
    }

    public static string DomainNew {
        get {
            return ResourceManager.GetString("DomainNew", resourceCulture);
        }
    }

    public static string DomainUpdate {
        get {
            return ResourceManager.GetString("DomainUpdate", resourceCulture);
        }
    }

    public static string DowntimeStatusInfoGet {
        get {
            return ResourceManager.GetString("DowntimeStatusInfoGet", resourceCulture);
        }
    }

    public static string DowntimeStatusNew {
        get {
            return ResourceManager.GetString("DowntimeStatusNew", resourceCulture);
        }
    }

    public static string EmailDeliveryFailed {
        get {
            return ResourceManager.GetString("EmailDeliveryFailed", resourceCulture);
        }
    }

    public static string EmailSmtpClientIsNull {
        get {
            return ResourceManager.GetString("EmailSmtpClientIsNull", resourceCulture);
        }
    }

    public static string EncumbranceAdjustmentsGet {
        get {
            return ResourceManager.GetString("EncumbranceAdjustmentsGet", resourceCulture);
        }
    }

    public static string EncumbranceAdjustmentsNew {
        get {
            return ResourceManager.GetString("EncumbranceAdjustmentsNew", resourceCulture);
        }
    }

    public static string EncumbranceAdjustmentsUpdate {
        get {
            return ResourceManager.GetString("EncumbranceAdjustmentsUpdate", resourceCulture);
        }
    }

    public static string EncumbranceGet {
        get {
            return ResourceManager.GetString("EncumbranceGet", resourceCulture);
        }
    }

    public static string ExportAndScheduleDelete {
        get {
            return ResourceManager.GetString("ExportAndScheduleDelete", resourceCulture);
        }
    }

    public static string ExportAndScheduleNew {
        get {
            return ResourceManager.GetString("ExportAndScheduleNew", resourceCulture);
        }
    }

    public static string ExportAndScheduleUpdate {
        get {
            return ResourceManager.GetString("ExportAndScheduleUpdate", resourceCulture);
        }
    }

    public static string ExternalGroupDelete {
        get {
            return ResourceManager.GetString("ExternalGroupDelete", resourceCulture);
        }
    }

    public static string ExternalGroupGet {
        get {
            return ResourceManager.GetString("ExternalGroupGet", resourceCulture);
        }
    }

    public static string ExternalGroupNew {
        get {
            return ResourceManager.GetString("ExternalGroupNew", resourceCulture);
        }
    }

    public static string ExternalGroupUpdate {
        get {
            return ResourceManager.GetString("ExternalGroupUpdate", resourceCulture);
        }
    }

    public static string FieldCategoryDelete {
        get {
            return ResourceManager.GetString("FieldCategoryDelete", resourceCulture);
        }
    }

    public static string FieldCategoryGet {
        get {
            return ResourceManager.GetString("FieldCategoryGet", resourceCulture);
        }
    }

    public static string FieldCategoryNew {
        get {
            return ResourceManager.GetString("FieldCategoryNew", resourceCulture);
        }
    }

    public static string FieldCategoryUpdate {
        get {
            return ResourceManager.GetString("FieldCategoryUpdate", resourceCulture);
        }
    }

    public static string FieldControlDelete {
        get {
            return ResourceManager.GetString("FieldControlDelete", resourceCulture);
        }
    }

    public static string FieldControlGet {
        get {
            return ResourceManager.GetString("FieldControlGet", resourceCulture);
        }
    }

    public static string FieldControlNew {
        get {
            return ResourceManager.GetString("FieldControlNew", resourceCulture);
        }
    }

    public static string FieldControlUpdate {
        get {
            return ResourceManager.GetString("FieldControlUpdate", resourceCulture);
        }
    }

    public static string FieldDelete {
        get {
            return ResourceManager.GetString("FieldDelete", resourceCulture);
        }
    }

    public static string FieldFormatGet {
        get {
            return ResourceManager.GetString("FieldFormatGet", resourceCulture);
        }
    }

    public static string FieldGet {
        get {
            return ResourceManager.GetString("FieldGet", resourceCulture);
        }
    }

    public static string FieldInfoGet {
        get {
            return ResourceManager.GetString("FieldInfoGet", resourceCulture);
        }
    }

    public static string FieldInfoListGet {
        get {
            return ResourceManager.GetString("FieldInfoListGet", resourceCulture);
        }
    }

    public static string FieldLabelInfoGet {
        get {
            return ResourceManager.GetString("FieldLabelInfoGet", resourceCulture);
        }
    }

    public static string FieldRelabelDelete {
        get {
            return ResourceManager.GetString("FieldRelabelDelete", resourceCulture);
        }
    }

    public static string FieldRelabelGet {
        get {
            return ResourceManager.GetString("FieldRelabelGet", resourceCulture);
        }
    }

    public static string FieldRelabelNew {
        get {
            return ResourceManager.GetString("FieldRelabelNew", resourceCulture);
        }
    }

    public static string FieldRelabelUpdate {
        get {
            return ResourceManager.GetString("FieldRelabelUpdate", resourceCulture);
        }
    }

    public static string FieldUpdate {
        get {
            return ResourceManager.GetString("FieldUpdate", resourceCulture);
        }
    }

    public static string FuelCarbonOutputMonthWiseInfoListGet {
        get {
            return ResourceManager.GetString("FuelCarbonOutputMonthWiseInfoListGet", resourceCulture);
        }
    }

    public static string FuelCarbonOutputSummaryInfoListGet {
        get {
            return ResourceManager.GetString("FuelCarbonOutputSummaryInfoListGet", resourceCulture);
        }
    }

    public static string FuelCostConsumptionInfoList {
        get {
            return ResourceManager.GetString("FuelCostConsumptionInfoList", resourceCulture);
        }
    }

    public static string FuelCostInfoListGet {
        get {
            return ResourceManager.GetString("FuelCostInfoListGet", resourceCulture);
        }
    }

    public static string FuelCostListNew {
        get {
            return ResourceManager.GetString("FuelCostListNew", resourceCulture);
        }
    }

    public static string FuelCostListUpdate {
        get {
            return ResourceManager.GetString("FuelCostListUpdate", resourceCulture);
        }
    }

    public static string FuelGallonCarbonOutputInfoListGet {
        get {
            return ResourceManager.GetString("FuelGallonCarbonOutputInfoListGet", resourceCulture);
        }
    }

    public static string FuelGallonDispenseInfoListGet {
        get {
            return ResourceManager.GetString("FuelGallonDispenseInfoListGet", resourceCulture);
        }
    }

    public static string FuelImportAssetMeterValidation {
        get {
            return ResourceManager.GetString("FuelImportAssetMeterValidation", resourceCulture);
        }
    }

    public static string FuelImportConfigurationDelete {
        get {
            return ResourceManager.GetString("FuelImportConfigurationDelete", resourceCulture);
        }
    }

    public static string FuelImportConfigurationGet {
        get {
            return ResourceManager.GetString("FuelImportConfigurationGet", resourceCulture);
        }
    }

    public static string FuelImportConfigurationInfoGet {
        get {
            return ResourceManager.GetString("FuelImportConfigurationInfoGet", resourceCulture);
        }
    }

    public static string FuelImportConfigurationInfoListGet {
        get {
            return ResourceManager.GetString("FuelImportConfigurationInfoListGet", resourceCulture);
        }
    }

    public static string FuelImportConfigurationNew {
        get {
            return ResourceManager.GetString("FuelImportConfigurationNew", resourceCulture);
        }
    }

    public static string FuelImportConfigurationUpdate {
        get {
            return ResourceManager.GetString("FuelImportConfigurationUpdate", resourceCulture);
        }
    }

    public static string FuelImportFieldGet {
        get {
            return ResourceManager.GetString("FuelImportFieldGet", resourceCulture);
        }
    }

    public static string FuelImportIntegrationInsert {
        get {
            return ResourceManager.GetString("FuelImportIntegrationInsert", resourceCulture);
        }
    }

    public static string FuelImportIntegrationRemove {
        get {
            return ResourceManager.GetString("FuelImportIntegrationRemove", resourceCulture);
        }
    }

    public static string FuelImportLayoutDelete {
        get {
            return ResourceManager.GetString("FuelImportLayoutDelete", resourceCulture);
        }
    }

    public static string FuelImportLayoutGet {
        get {
            return ResourceManager.GetString("FuelImportLayoutGet", resourceCulture);
        }
    }

    public static string FuelImportLayoutInfoGet {
        get {
            return ResourceManager.GetString("FuelImportLayoutInfoGet", resourceCulture);
        }
    }

    public static string FuelImportLayoutInfoListGet {
        get {
            return ResourceManager.GetString("FuelImportLayoutInfoListGet", resourceCulture);
        }
    }

    public static string FuelImportLayoutNew {
        get {
            return ResourceManager.GetString("FuelImportLayoutNew", resourceCulture);
        }
    }

    public static string FuelImportLayoutUpdate {
        get {
            return ResourceManager.GetString("FuelImportLayoutUpdate", resourceCulture);
        }
    }

    public static string FuelImportOrganizationGet {
        get {
            return ResourceManager.GetString("FuelImportOrganizationGet", resourceCulture);
        }
    }

    public static string FuelImportOrganizationNew {
        get {
            return ResourceManager.GetString("FuelImportOrganizationNew", resourceCulture);
        }
    }

    public static string FuelImportRecordValidationDelete {
        get {
            return ResourceManager.GetString("FuelImportRecordValidationDelete", resourceCulture);
        }
    }

    public static string FuelImportRecordValidationGet {
        get {
            return ResourceManager.GetString("FuelImportRecordValidationGet", resourceCulture);
        }
    }

    public static string FuelImportRecordValidationNew {
        get {
            return ResourceManager.GetString("FuelImportRecordValidationNew", resourceCulture);
        }
    }

    public static string FuelImportRecordValidationUpdate {
        get {
            return ResourceManager.GetString("FuelImportRecordValidationUpdate", resourceCulture);
        }
    }

    public static string FuelImportValidationDelete {
        get {
            return ResourceManager.GetString("FuelImportValidationDelete", resourceCulture);
        }
    }

    public static string FuelImportValidationGet {
        get {
            return ResourceManager.GetString("FuelImportValidationGet", resourceCulture);
        }
    }

    public static string FuelImportValidationInfoGet {
        get {
            return ResourceManager.GetString("FuelImportValidationInfoGet", resourceCulture);
        }
    }

    public static string FuelImportValidationNew {
        get {
            return ResourceManager.GetString("FuelImportValidationNew", resourceCulture);
        }
    }

    public static string FuelImportValidationUpdate {
        get {
            return ResourceManager.GetString("FuelImportValidationUpdate", resourceCulture);
        }
    }

    public static string FuelMarkupDelete {
        get {
            return ResourceManager.GetString("FuelMarkupDelete", resourceCulture);
        }
    }

    public static string FuelMarkupGet {
        get {
            return ResourceManager.GetString("FuelMarkupGet", resourceCulture);
        }
    }

    public static string FuelMarkupInfoGet {
        get {
            return ResourceManager.GetString("FuelMarkupInfoGet", resourceCulture);
        }
    }

    public static string FuelMarkupInfoListGet {
        get {
            return ResourceManager.GetString("FuelMarkupInfoListGet", resourceCulture);
        }
    }

    public static string FuelMarkupListGet {
        get {
            return ResourceManager.GetString("FuelMarkupListGet", resourceCulture);
        }
    }

    public static string FuelMarkupNew {
        get {
            return ResourceManager.GetString("FuelMarkupNew", resourceCulture);
        }
    }

    public static string FuelMarkupUpdate {
        get {
            return ResourceManager.GetString("FuelMarkupUpdate", resourceCulture);
        }
    }

    public static string FuelMeterDelete {
        get {
            return ResourceManager.GetString("FuelMeterDelete", resourceCulture);
        }
    }

    public static string FuelMeterGet {
        get {
            return ResourceManager.GetString("FuelMeterGet", resourceCulture);
        }
    }

    public static string FuelMeterListGet {
        get {
            return ResourceManager.GetString("FuelMeterListGet", resourceCulture);
        }
    }

    public static string FuelMeterNew {
        get {
            return ResourceManager.GetString("FuelMeterNew", resourceCulture);
        }
    }

    public static string FuelMeterNewAssetMeterUpdate {
        get {
            return ResourceManager.GetString("FuelMeterNewAssetMeterUpdate", resourceCulture);
        }
    }

    public static string FuelMeterUpdate {
        get {
            return ResourceManager.GetString("FuelMeterUpdate", resourceCulture);
        }
    }

    public static string FuelMeterUpdateAssetMeterUpdate {
        get {
            return ResourceManager.GetString("FuelMeterUpdateAssetMeterUpdate", resourceCulture);
        }
    }

    public static string FuelSiteListGet {
        get {
            return ResourceManager.GetString("FuelSiteListGet", resourceCulture);
        }
    }

    public static string FuelSitePumpGet {
        get {
            return ResourceManager.GetString("FuelSitePumpGet", resourceCulture);
        }
    }

    public static string FuelSitePumpInfoGet {
        get {
            return ResourceManager.GetString("FuelSitePumpInfoGet", resourceCulture);
        }
    }

    public static string FuelSitePumpInfoListGet {
        get {
            return ResourceManager.GetString("FuelSitePumpInfoListGet", resourceCulture);
        }
    }

    public static string FuelSitePumpListNew {
        get {
            return ResourceManager.GetString("FuelSitePumpListNew", resourceCulture);
        }
    }

    public static string FuelSitePumpListUpdate {
        get {
            return ResourceManager.GetString("FuelSitePumpListUpdate", resourceCulture);
        }
    }

    public static string FuelSitePumpNew {
        get {
            return ResourceManager.GetString("FuelSitePumpNew", resourceCulture);
        }
    }

    public static string FuelSitePumpUpdate {
        get {
            return ResourceManager.GetString("FuelSitePumpUpdate", resourceCulture);
        }
    }

    public static string FuelTransactionDelete {
        get {
            return ResourceManager.GetString("FuelTransactionDelete", resourceCulture);
        }
    }

    public static string FuelTransactionGet {
        get {
            return ResourceManager.GetString("FuelTransactionGet", resourceCulture);
        }
    }

    public static string FuelTransactionInfoGet {
        get {
            return ResourceManager.GetString("FuelTransactionInfoGet", resourceCulture);
        }
    }

    public static string FuelTransactionInfoListGet {
        get {
            return ResourceManager.GetString("FuelTransactionInfoListGet", resourceCulture);
        }
    }

    public static string FuelTransactionInvalidEmployeeGet {
        get {
            return ResourceManager.GetString("FuelTransactionInvalidEmployeeGet", resourceCulture);
        }
    }

    public static string FuelTransactionNew {
        get {
            return ResourceManager.GetString("FuelTransactionNew", resourceCulture);
        }
    }

    public static string FuelTransactionUpdate {
        get {
            return ResourceManager.GetString("FuelTransactionUpdate", resourceCulture);
        }
    }

    public static string FueSitePumpDelete {
        get {
            return ResourceManager.GetString("FueSitePumpDelete", resourceCulture);
        }
    }

    public static string GlobalSettingsInfoListGet {
        get {
            return ResourceManager.GetString("GlobalSettingsInfoListGet", resourceCulture);
        }
    }

    public static string IClaimsPrincipalTypeNotProvided {
        get {
            return ResourceManager.GetString("IClaimsPrincipalTypeNotProvided", resourceCulture);
        }
    }

    public static string IgnitionStatusFormatIsNotValid {
        get {
            return ResourceManager.GetString("IgnitionStatusFormatIsNotValid", resourceCulture);
        }
    }

    public static string IgnitionStatusIsNULL {
        get {
            return ResourceManager.GetString("IgnitionStatusIsNULL", resourceCulture);
        }
    }

    public static string ImportConfigurationDelimeterGet {
        get {
            return ResourceManager.GetString("ImportConfigurationDelimeterGet", resourceCulture);
        }
    }

    public static string ImportExportErrorLogDelete {
        get {
            return ResourceManager.GetString("ImportExportErrorLogDelete", resourceCulture);
        }
    }

    public static string ImportExportErrorLogGet {
        get {
            return ResourceManager.GetString("ImportExportErrorLogGet", resourceCulture);
        }
    }

    public static string ImportExportErrorLogInfoGet {
        get {
            return ResourceManager.GetString("ImportExportErrorLogInfoGet", resourceCulture);
        }
    }

    public static string ImportExportErrorLogInfoListGet {
        get {
            return ResourceManager.GetString("ImportExportErrorLogInfoListGet", resourceCulture);
        }
    }

    public static string ImportExportErrorLogNew {
        get {
            return ResourceManager.GetString("ImportExportErrorLogNew", resourceCulture);
        }
    }

    public static string ImportExportErrorLogUpdate {
        get {
            return ResourceManager.GetString("ImportExportErrorLogUpdate", resourceCulture);
        }
    }

    public static string IncomingAssetDelete {
        get {
            return ResourceManager.GetString("IncomingAssetDelete", resourceCulture);
        }
    }

    public static string IncomingAssetGet {
        get {
            return ResourceManager.GetString("IncomingAssetGet", resourceCulture);
        }
    }

    public static string IncomingAssetInfoGet {
        get {
            return ResourceManager.GetString("IncomingAssetInfoGet", resourceCulture);
        }
    }

    public static string IncomingAssetInfoListGet {
        get {
            return ResourceManager.GetString("IncomingAssetInfoListGet", resourceCulture);
        }
    }

    public static string IncomingAssetNew {
        get {
            return ResourceManager.GetString("IncomingAssetNew", resourceCulture);
        }
    }

    public static string IncomingAssetUpdate {
        get {
            return ResourceManager.GetString("IncomingAssetUpdate", resourceCulture);
        }
    }

    public static string IndirectLaborDelete {
        get {
            return ResourceManager.GetString("IndirectLaborDelete", resourceCulture);
        }
    }

    public static string IndirectLaborGet {
        get {
            return ResourceManager.GetString("IndirectLaborGet", resourceCulture);
        }
    }

    public static string IndirectLaborInfoGet {
        get {
            return ResourceManager.GetString("IndirectLaborInfoGet", resourceCulture);
        }
    }

    public static string IndirectLaborInfoListGet {
        get {
            return ResourceManager.GetString("IndirectLaborInfoListGet", resourceCulture);
        }
    }

    public static string IndirectLaborListNew {
        get {
            return ResourceManager.GetString("IndirectLaborListNew", resourceCulture);
        }
    }

    public static string IndirectLaborListUpdate {
        get {
            return ResourceManager.GetString("IndirectLaborListUpdate", resourceCulture);
        }
    }

    public static string IndirectLaborNew {
        get {
            return ResourceManager.GetString("IndirectLaborNew", resourceCulture);
        }
    }

    public static string IndirectLaborUpdate {
        get {
            return ResourceManager.GetString("IndirectLaborUpdate", resourceCulture);
        }
    }

    public static string IndirectRepairDelete {
        get {
            return ResourceManager.GetString("IndirectRepairDelete", resourceCulture);
        }
    }

    public static string IndirectRepairGet {
        get {
            return ResourceManager.GetString("IndirectRepairGet", resourceCulture);
        }
    }

    public static string IndirectRepairInfoGet {
        get {
            return ResourceManager.GetString("IndirectRepairInfoGet", resourceCulture);
        }
    }

    public static string IndirectRepairNew {
        get {
            return ResourceManager.GetString("IndirectRepairNew", resourceCulture);
        }
    }

    public static string IndirectRepairUpdate {
        get {
            return ResourceManager.GetString("IndirectRepairUpdate", resourceCulture);
        }
    }

    public static string InstallerExecutionDetailNew {
        get {
            return ResourceManager.GetString("InstallerExecutionDetailNew", resourceCulture);
        }
    }

    public static string IntegrationConfigurationDelete {
        get {
            return ResourceManager.GetString("IntegrationConfigurationDelete", resourceCulture);
        }
    }

    public static string IntegrationConfigurationInfoGet {
        get {
            return ResourceManager.GetString("IntegrationConfigurationInfoGet", resourceCulture);
        }
    }

    public static string IntegrationConfigurationInfoGetEmpty {
        get {
            return ResourceManager.GetString("IntegrationConfigurationInfoGetEmpty", resourceCulture);
        }
    }

    public static string IntegrationConfigurationUpdate {
        get {
            return ResourceManager.GetString("IntegrationConfigurationUpdate", resourceCulture);
        }
    }

    public static string IntegrationDeployment {
        get {
            return ResourceManager.GetString("IntegrationDeployment", resourceCulture);
        }
    }

    public static string IntegrationExecution {
        get {
            return ResourceManager.GetString("IntegrationExecution", resourceCulture);
        }
    }

    public static string IntegrationExecutionHistInfoGet {
        get {
            return ResourceManager.GetString("IntegrationExecutionHistInfoGet", resourceCulture);
        }
    }

    public static string IntegrationInfoGet {
        get {
            return ResourceManager.GetString("IntegrationInfoGet", resourceCulture);
        }
    }

    public static string IntegrationIsInProgress {
        get {
            return ResourceManager.GetString("IntegrationIsInProgress", resourceCulture);
        }
    }

    public static string IntegrationLogInfoGet {
        get {
            return ResourceManager.GetString("IntegrationLogInfoGet", resourceCulture);
        }
    }

    public static string IntegrationLogNew {
        get {
            return ResourceManager.GetString("IntegrationLogNew", resourceCulture);
        }
    }

    public static string IntegrationSchedulerDelete {
        get {
            return ResourceManager.GetString("IntegrationSchedulerDelete", resourceCulture);
        }
    }

    public static string IntegrationSchedulerGet {
        get {
            return ResourceManager.GetString("IntegrationSchedulerGet", resourceCulture);
        }
    }

    public static string IntegrationSchedulerInfoGet {
        get {
            return ResourceManager.GetString("IntegrationSchedulerInfoGet", resourceCulture);
        }
    }

    public static string IntegrationSchedulerNew {
        get {
            return ResourceManager.GetString("IntegrationSchedulerNew", resourceCulture);
        }
    }

    public static string IntegrationSchedulerStop {
        get {
            return ResourceManager.GetString("IntegrationSchedulerStop", resourceCulture);
        }
    }

    public static string IntegrationSchedulerUpdate {
        get {
            return ResourceManager.GetString("IntegrationSchedulerUpdate", resourceCulture);
        }
    }

    public static string IntegrationSignatureDelete {
        get {
            return ResourceManager.GetString("IntegrationSignatureDelete", resourceCulture);
        }
    }

    public static string IntegrationSignatureInsert {
        get {
            return ResourceManager.GetString("IntegrationSignatureInsert", resourceCulture);
        }
    }

    public static string InventoryCountInfoGet {
        get {
            return ResourceManager.GetString("InventoryCountInfoGet", resourceCulture);
        }
    }

    public static string InventoryImportQueueNew {
        get {
            return ResourceManager.GetString("InventoryImportQueueNew", resourceCulture);
        }
    }

    public static string InventoryImportQueueUpdate {
        get {
            return ResourceManager.GetString("InventoryImportQueueUpdate", resourceCulture);
        }
    }

    public static string InventorySnapshotInfoGet {
        get {
            return ResourceManager.GetString("InventorySnapshotInfoGet", resourceCulture);
        }
    }

    public static string InventorySnapshotInfoListGet {
        get {
            return ResourceManager.GetString("InventorySnapshotInfoListGet", resourceCulture);
        }
    }

    public static string InventoryTurnInfoGet {
        get {
            return ResourceManager.GetString("InventoryTurnInfoGet", resourceCulture);
        }
    }

    public static string InvoiceDelete {
        get {
            return ResourceManager.GetString("InvoiceDelete", resourceCulture);
        }
    }

    public static string InvoiceGet {
        get {
            return ResourceManager.GetString("InvoiceGet", resourceCulture);
        }
    }

    public static string InvoiceInfoGet {
        get {
            return ResourceManager.GetString("InvoiceInfoGet", resourceCulture);
        }
    }

    public static string InvoiceInfoListGet {
        get {
            return ResourceManager.GetString("InvoiceInfoListGet", resourceCulture);
        }
    }

    public static string InvoiceNew {
        get {
            return ResourceManager.GetString("InvoiceNew", resourceCulture);
        }
    }

    public static string InvoiceUpdate {
        get {
            return ResourceManager.GetString("InvoiceUpdate", resourceCulture);
        }
    }

    public static string IPAddressDelete {
        get {
            return ResourceManager.GetString("IPAddressDelete", resourceCulture);
        }
    }
}
