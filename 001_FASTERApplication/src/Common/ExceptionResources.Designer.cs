namespace FASTER.Application.Common {
    public partial class ExceptionResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ExceptionResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FASTER.Application.Common.Resources.ExceptionResources", typeof(ExceptionResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AssetPmMeterCycleInfoGet {
            get {
                return ResourceManager.GetString("AssetPmMeterCycleInfoGet", resourceCulture);
            }
        }
        
        public static string AssetPmMeterCycleInfoListGet {
            get {
                return ResourceManager.GetString("AssetPmMeterCycleInfoListGet", resourceCulture);
            }
        }
        
        public static string AssetPmMeterCycleNew {
            get {
                return ResourceManager.GetString("AssetPmMeterCycleNew", resourceCulture);
            }
        }
        
        public static string AssetPmMeterCycleUpdate {
            get {
                return ResourceManager.GetString("AssetPmMeterCycleUpdate", resourceCulture);
            }
        }
        
        public static string AssetPmNew {
            get {
                return ResourceManager.GetString("AssetPmNew", resourceCulture);
            }
        }
        
        public static string AssetPmSAInfoListGet {
            get {
                return ResourceManager.GetString("AssetPmSAInfoListGet", resourceCulture);
            }
        }
        
        public static string AssetPmUpdate {
            get {
                return ResourceManager.GetString("AssetPmUpdate", resourceCulture);
            }
        }
        
        public static string AssetReassignByDepartmentUpdate {
            get {
                return ResourceManager.GetString("AssetReassignByDepartmentUpdate", resourceCulture);
            }
        }
        
        public static string AssetReassignByNumberOrganizationUpdate {
            get {
                return ResourceManager.GetString("AssetReassignByNumberOrganizationUpdate", resourceCulture);
            }
        }
        
        public static string AssetReassignNew {
            get {
                return ResourceManager.GetString("AssetReassignNew", resourceCulture);
            }
        }
        
        public static string AssetReassignUpdate {
            get {
                return ResourceManager.GetString("AssetReassignUpdate", resourceCulture);
            }
        }
        
        public static string AssetReplaceDelete {
            get {
                return ResourceManager.GetString("AssetReplaceDelete", resourceCulture);
            }
        }
        
        public static string AssetReplaceGet {
            get {
                return ResourceManager.GetString("AssetReplaceGet", resourceCulture);
            }
        }
        
        public static string AssetReplaceInfoGet {
            get {
                return ResourceManager.GetString("AssetReplaceInfoGet", resourceCulture);
            }
        }
        
        public static string AssetReplaceInfoListGet {
            get {
                return ResourceManager.GetString("AssetReplaceInfoListGet", resourceCulture);
            }
        }
        
        public static string AssetReplaceNew {
            get {
                return ResourceManager.GetString("AssetReplaceNew", resourceCulture);
            }
        }
        
        public static string AssetReplaceUpdate {
            get {
                return ResourceManager.GetString("AssetReplaceUpdate", resourceCulture);
            }
        }
        
        public static string AssetRootsInfoListGet {
            get {
                return ResourceManager.GetString("AssetRootsInfoListGet", resourceCulture);
            }
        }
        
        public static string AssetSaCycleInfoListGet {
            get {
                return ResourceManager.GetString("AssetSaCycleInfoListGet", resourceCulture);
            }
        }
        
        public static string AssetSaCycleInsert {
            get {
                return ResourceManager.GetString("AssetSaCycleInsert", resourceCulture);
            }
        }
        
        public static string AssetSaDateCycleDelete {
            get {
                return ResourceManager.GetString("AssetSaDateCycleDelete", resourceCulture);
            }
        }
        
        public static string AssetSaDateCycleGet {
            get {
                return ResourceManager.GetString("AssetSaDateCycleGet", resourceCulture);
            }
        }
        
        public static string AssetSaDateCycleInfoGet {
            get {
                return ResourceManager.GetString("AssetSaDateCycleInfoGet", resourceCulture);
            }
        }
        
        public static string AssetSaDateCycleInfoListGet {
            get {
                return ResourceManager.GetString("AssetSaDateCycleInfoListGet", resourceCulture);
            }
        }
        
        public static string AssetSaDateCycleNew {
            get {
                return ResourceManager.GetString("AssetSaDateCycleNew", resourceCulture);
            }
        }
        
        public static string AssetSaDateCycleUpdate {
            get {
                return ResourceManager.GetString("AssetSaDateCycleUpdate", resourceCulture);
            }
        }
        
        public static string AssetSaDelete {
            get {
                return ResourceManager.GetString("AssetSaDelete", resourceCulture);
            }
        }
        
        public static string AssetSaFuelCycleDelete {
            get {
                return ResourceManager.GetString("AssetSaFuelCycleDelete", resourceCulture);
            }
        }
        
        public static string AssetSaFuelCycleGet {
            get {
                return ResourceManager.GetString("AssetSaFuelCycleGet", resourceCulture);
            }
        }
        
        public static string AssetSaFuelCycleInfoGet {
            get {
                return ResourceManager.GetString("AssetSaFuelCycleInfoGet", resourceCulture);
            }
        }
        
        public static string AssetSaFuelCycleInfoListGet {
            get {
                return ResourceManager.GetString("AssetSaFuelCycleInfoListGet", resourceCulture);
            }
        }
        
        public static string AssetSaFuelCycleNew {
            get {
                return ResourceManager.GetString("AssetSaFuelCycleNew", resourceCulture);
            }
        }
        
        public static string AssetSaFuelCycleUpdate {
            get {
                return ResourceManager.GetString("AssetSaFuelCycleUpdate", resourceCulture);
            }
        }
        
        public static string AssetSaGet {
            get {
                return ResourceManager.GetString("AssetSaGet", resourceCulture);
            }
        }
        
        public static string AssetSaInfoGet {
            get {
                return ResourceManager.GetString("AssetSaInfoGet", resourceCulture);
            }
        }
        
        public static string AssetSaInfoListGet {
            get {
                return ResourceManager.GetString("AssetSaInfoListGet", resourceCulture);
            }
        }
        
        public static string AssetSaMeterCycleDelete {
            get {
                return ResourceManager.GetString("AssetSaMeterCycleDelete", resourceCulture);
            }
        }
        
        public static string AssetSaMeterCycleGet {
            get {
                return ResourceManager.GetString("AssetSaMeterCycleGet", resourceCulture);
            }
        }
        
        public static string AssetSaMeterCycleInfoGet {
            get {
                return ResourceManager.GetString("AssetSaMeterCycleInfoGet", resourceCulture);
            }
        }
        
        public static string AssetSaMeterCycleInfoListGet {
            get {
                return ResourceManager.GetString("AssetSaMeterCycleInfoListGet", resourceCulture);
            }
        }
        
        public static string AssetSaMeterCycleNew {
            get {
                return ResourceManager.GetString("AssetSaMeterCycleNew", resourceCulture);
            }
        }
        
        public static string AssetSaMeterCycleUpdate {
            get {
                return ResourceManager.GetString("AssetSaMeterCycleUpdate", resourceCulture);
            }
        }
        
        public static string AssetSaNew {
            get {
                return ResourceManager.GetString("AssetSaNew", resourceCulture);
            }
        }
        
        public static string AssetSaUpdate {
            get {
                return ResourceManager.GetString("AssetSaUpdate", resourceCulture);
            }
        }
        
        public static string AssetSearchInfoListGet {
            get {
                return ResourceManager.GetString("AssetSearchInfoListGet", resourceCulture);
            }
        }
        
        public static string AssetTemplateAcquireInfoGet {
            get {
                return ResourceManager.GetString("AssetTemplateAcquireInfoGet", resourceCulture);
            }
        }
        
        public static string AssetTemplateContactAndRoleInfoGet {
            get {
                return ResourceManager.GetString("AssetTemplateContactAndRoleInfoGet", resourceCulture);
            }
        }
        
        public static string AssetTemplateContactGet {
            get {
                return ResourceManager.GetString("AssetTemplateContactGet", resourceCulture);
            }
        }
        
        public static string AssetTemplateContactInfoGet {
            get {
                return ResourceManager.GetString("AssetTemplateContactInfoGet", resourceCulture);
            }
        }
        
        public static string AssetTemplateContactInfoListGet {
            get {
                return ResourceManager.GetString("AssetTemplateContactInfoListGet", resourceCulture);
            }
        }
        
        public static string AssetTemplateContactNew {
            get {
                return ResourceManager.GetString("AssetTemplateContactNew", resourceCulture);
            }
        }
        
        public static string AssetTemplateContactUpdate {
            get {
                return ResourceManager.GetString("AssetTemplateContactUpdate", resourceCulture);
            }
        }
        
        public static string AssetTemplateDelete {
            get {
                return ResourceManager.GetString("AssetTemplateDelete", resourceCulture);
            }
        }
        
        public static string AssetTemplateFuelInfoGet {
            get {
                return ResourceManager.GetString("AssetTemplateFuelInfoGet", resourceCulture);
            }
        }
        
        public static string AssetTemplateGet {
            get {
                return ResourceManager.GetString("AssetTemplateGet", resourceCulture);
            }
        }
        
        public static string AssetTemplateIdentificationGet {
            get {
                return ResourceManager.GetString("AssetTemplateIdentificationGet", resourceCulture);
            }
        }
        
        public static string AssetTemplateIdentificationInfoGet {
            get {
                return ResourceManager.GetString("AssetTemplateIdentificationInfoGet", resourceCulture);
            }
        }
        
        public static string AssetTemplateInfoGet {
            get {
                return ResourceManager.GetString("AssetTemplateInfoGet", resourceCulture);
            }
        }
        
        public static string AssetTemplateInfoListGet {
            get {
                return ResourceManager.GetString("AssetTemplateInfoListGet", resourceCulture);
            }
        }
        
        public static string AssetTemplateNew {
            get {
                return ResourceManager.GetString("AssetTemplateNew", resourceCulture);
            }
        }
        
        public static string AssetTemplatePmCyclesInfoListGet {
            get {
                return ResourceManager.GetString("AssetTemplatePmCyclesInfoListGet", resourceCulture);
            }
        }
        
        public static string AssetTemplatePmInfoGet {
            get {
                return ResourceManager.GetString("AssetTemplatePmInfoGet", resourceCulture);
            }
        }
        
        public static string AssetTemplateSaInfoGet {
            get {
                return ResourceManager.GetString("AssetTemplateSaInfoGet", resourceCulture);
            }
        }
        
        public static string AssetTemplateUpdate {
            get {
                return ResourceManager.GetString("AssetTemplateUpdate", resourceCulture);
            }
        }
        
        public static string AssetTemplateUsageNew {
            get {
                return ResourceManager.GetString("AssetTemplateUsageNew", resourceCulture);
            }
        }
        
        public static string AssetTemplateWarrantyInfoGet {
            get {
                return ResourceManager.GetString("AssetTemplateWarrantyInfoGet", resourceCulture);
            }
        }
        
        public static string AssetTireDelete {
            get {
                return ResourceManager.GetString("AssetTireDelete", resourceCulture);
            }
        }
        
        public static string AssetTireGet {
            get {
                return ResourceManager.GetString("AssetTireGet", resourceCulture);
            }
        }
        
        public static string AssetTireInfoGet {
            get {
                return ResourceManager.GetString("AssetTireInfoGet", resourceCulture);
            }
        }
        
        public static string AssetTireInfoListGet {
            get {
                return ResourceManager.GetString("AssetTireInfoListGet", resourceCulture);
            }
        }
        
        public static string AssetTireNew {
            get {
                return ResourceManager.GetString("AssetTireNew", resourceCulture);
            }
        }
        
        public static string AssetTireUpdate {
            get {
                return ResourceManager.GetString("AssetTireUpdate", resourceCulture);
            }
        }
        
        public static string AssetTransmissionDelete {
            get {
                return ResourceManager.GetString("AssetTransmissionDelete", resourceCulture);
            }
        }
        
        public static string AssetTransmissionGet {
            get {
                return ResourceManager.GetString("AssetTransmissionGet", resourceCulture);
            }
        }
        
        public static string AssetTransmissionInfoGet {
            get {
                return ResourceManager.GetString("AssetTransmissionInfoGet", resourceCulture);
            }
        }
        
        public static string AssetTransmissionInfoListGet {
            get {
                return ResourceManager.GetString("AssetTransmissionInfoListGet", resourceCulture);
            }
        }
        
        public static string AssetTransmissionNew {
            get {
                return ResourceManager.GetString("AssetTransmissionNew", resourceCulture);
            }
        }
        
        public static string AssetTransmissionUpdate {
            get {
                return ResourceManager.GetString("AssetTransmissionUpdate", resourceCulture);
            }
        }
        
        public static string AssetUpdate {
            get {
                return ResourceManager.GetString("AssetUpdate", resourceCulture);
            }
        }
        
        public static string AssetUsageDelete {
            get {
                return ResourceManager.GetString("AssetUsageDelete", resourceCulture);
            }
        }
        
        public static string AssetUsageGet {
            get {
                return ResourceManager.GetString("AssetUsageGet", resourceCulture);
            }
        }
        
        public static string AssetUsageInfoGet {
            get {
                return ResourceManager.GetString("AssetUsageInfoGet", resourceCulture);
            }
        }
        
        public static string AssetUsageInfoListGet {
            get {
                return ResourceManager.GetString("AssetUsageInfoListGet", resourceCulture);
            }
        }
        
        public static string AssetUsageNew {
            get {
                return ResourceManager.GetString("AssetUsageNew", resourceCulture);
            }
        }
        
        public static string AssetUsageUpdate {
            get {
                return ResourceManager.GetString("AssetUsageUpdate", resourceCulture);
            }
        }
        
        public static string AssetUtilizationDelete {
            get {
                return ResourceManager.GetString("AssetUtilizationDelete", resourceCulture);
            }
        }
        
        public static string AssetUtilizationInfoGet {
            get {
                return ResourceManager.GetString("AssetUtilizationInfoGet", resourceCulture);
            }
        }
        
        public static string AssetUtilizationInfoListGet {
            get {
                return ResourceManager.GetString("AssetUtilizationInfoListGet", resourceCulture);
            }
        }
        
        public static string AssetUtilizationNew {
            get {
                return ResourceManager.GetString("AssetUtilizationNew", resourceCulture);
            }
        }
        
        public static string AssetUtilizationUpdate {
            get {
                return ResourceManager.GetString("AssetUtilizationUpdate", resourceCulture);
            }
        }
        
        public static string AssetWarrantyCycleInfoListGet {
            get {
                return ResourceManager.GetString("AssetWarrantyCycleInfoListGet", resourceCulture);
            }
        }
        
        public static string AssetWarrantyDateCycleDelete {
            get {
                return ResourceManager.GetString("AssetWarrantyDateCycleDelete", resourceCulture);
            }
        }
        
        public static string AssetWarrantyDateCycleGet {
            get {
                return ResourceManager.GetString("AssetWarrantyDateCycleGet", resourceCulture);
            }
        }
        
        public static string AssetWarrantyDateCycleInfoGet {
            get {
                return ResourceManager.GetString("AssetWarrantyDateCycleInfoGet", resourceCulture);
            }
        }
        
        public static string AssetWarrantyDateCycleInfoListGet {
            get {
                return ResourceManager.GetString("AssetWarrantyDateCycleInfoListGet", resourceCulture);
            }
        }
        
        public static string AssetWarrantyDateCycleNew {
            get {
                return ResourceManager.GetString("AssetWarrantyDateCycleNew", resourceCulture);
            }
        }
        
        public static string AssetWarrantyDateCycleUpdate {
            get {
                return ResourceManager.GetString("AssetWarrantyDateCycleUpdate", resourceCulture);
            }
        }
        
        public static string AssetWarrantyDelete {
            get {
                return ResourceManager.GetString("AssetWarrantyDelete", resourceCulture);
            }
        }
        
        public static string AssetWarrantyGet {
            get {
                return ResourceManager.GetString("AssetWarrantyGet", resourceCulture);
            }
        }
        
        public static string AssetWarrantyInfoGet {
            get {
                return ResourceManager.GetString("AssetWarrantyInfoGet", resourceCulture);
            }
        }
        
        public static string AssetWarrantyInfoListGet {
            get {
                return ResourceManager.GetString("AssetWarrantyInfoListGet", resourceCulture);
            }
        }
        
        public static string AssetWarrantyMeterCycleDelete {
            get {
                return ResourceManager.GetString("AssetWarrantyMeterCycleDelete", resourceCulture);
            }
        }
        
        public static string AssetWarrantyMeterCycleGet {
            get {
                return ResourceManager.GetString("AssetWarrantyMeterCycleGet", resourceCulture);
            }
        }
        
        public static string AssetWarrantyMeterCycleInfoGet {
            get {
                return ResourceManager.GetString("AssetWarrantyMeterCycleInfoGet", resourceCulture);
            }
        }
        
        public static string AssetWarrantyMeterCycleInfoListGet {
            get {
                return ResourceManager.GetString("AssetWarrantyMeterCycleInfoListGet", resourceCulture);
            }
        }
        
        public static string AssetWarrantyMeterCycleNew {
            get {
                return ResourceManager.GetString("AssetWarrantyMeterCycleNew", resourceCulture);
            }
        }
        
        public static string AssetWarrantyMeterCycleUpdate {
            get {
                return ResourceManager.GetString("AssetWarrantyMeterCycleUpdate", resourceCulture);
            }
        }
        
        public static string AssetWarrantyNew {
            get {
                return ResourceManager.GetString("AssetWarrantyNew", resourceCulture);
            }
        }
        
        public static string AssetWarrantyUpdate {
            get {
                return ResourceManager.GetString("AssetWarrantyUpdate", resourceCulture);
            }
        }
        
        public static string AssignAssetsInfoListGet {
            get {
                return ResourceManager.GetString("AssignAssetsInfoListGet", resourceCulture);
            }
        }
        
        public static string AssignedAssetsInfoGet {
            get {
                return ResourceManager.GetString("AssignedAssetsInfoGet", resourceCulture);
            }
        }
        
        public static string AsyncFuelImportGet {
            get {
                return ResourceManager.GetString("AsyncFuelImportGet", resourceCulture);
            }
        }
        
        public static string AsyncFuelImportInfoGet {
            get {
                return ResourceManager.GetString("AsyncFuelImportInfoGet", resourceCulture);
            }
        }
        
        public static string AsyncFuelImportUpdate {
            get {
                return ResourceManager.GetString("AsyncFuelImportUpdate", resourceCulture);
            }
        }
        
        public static string AttachmentNotExist {
            get {
                return ResourceManager.GetString("AttachmentNotExist", resourceCulture);
            }
        }
        
        public static string AuthenticationFailed {
            get {
                return ResourceManager.GetString("AuthenticationFailed", resourceCulture);
            }
        }
        
        public static string AutoEmailMessageBodyGenerate {
            get {
                return ResourceManager.GetString("AutoEmailMessageBodyGenerate", resourceCulture);
            }
        }
        
        public static string AutoEmailMessageBodyInfoGet {
            get {
                return ResourceManager.GetString("AutoEmailMessageBodyInfoGet", resourceCulture);
            }
        }
        
        public static string AutoEmailTemplateBodyDelete {
            get {
                return ResourceManager.GetString("AutoEmailTemplateBodyDelete", resourceCulture);
            }
        }
        
        public static string AutoEmailTemplateBodyGet {
            get {
                return ResourceManager.GetString("AutoEmailTemplateBodyGet", resourceCulture);
            }
        }
        
        public static string AutoEmailTemplateBodyInfoGet {
            get {
                return ResourceManager.GetString("AutoEmailTemplateBodyInfoGet", resourceCulture);
            }
        }
        
        public static string AutoEmailTemplateBodyNew {
            get {
                return ResourceManager.GetString("AutoEmailTemplateBodyNew", resourceCulture);
            }
        }
        
        public static string AutoEmailTemplateBodyUpdate {
            get {
                return ResourceManager.GetString("AutoEmailTemplateBodyUpdate", resourceCulture);
            }
        }
        
        public static string AvailableAssetsCountInfoListGet {
            get {
                return ResourceManager.GetString("AvailableAssetsCountInfoListGet", resourceCulture);
            }
        }
        
        public static string AverageAgeOfAssetClassWiseDetailsInfoListGet {
            get {
                return ResourceManager.GetString("AverageAgeOfAssetClassWiseDetailsInfoListGet", resourceCulture);
            }
        }
        
        public static string AverageAgeOfAssetDetailsInfoListGet {
            get {
                return ResourceManager.GetString("AverageAgeOfAssetDetailsInfoListGet", resourceCulture);
            }
        }
        
        public static string AverageAgeOfAssetInfoListGet {
            get {
                return ResourceManager.GetString("AverageAgeOfAssetInfoListGet", resourceCulture);
            }
        }
        
        public static string AverageCostDelete {
            get {
                return ResourceManager.GetString("AverageCostDelete", resourceCulture);
            }
        }
        
        public static string AverageCostGet {
            get {
                return ResourceManager.GetString("AverageCostGet", resourceCulture);
            }
        }
        
        public static string AverageCostNew {
            get {
                return ResourceManager.GetString("AverageCostNew", resourceCulture);
            }
        }
        
        public static string AverageCostUpdate {
            get {
                return ResourceManager.GetString("AverageCostUpdate", resourceCulture);
            }
        }
        
        public static string AverageTransactionDelete {
            get {
                return ResourceManager.GetString("AverageTransactionDelete", resourceCulture);
            }
        }
        
        public static string AverageTransactionGet {
            get {
                return ResourceManager.GetString("AverageTransactionGet", resourceCulture);
            }
        }
        
        public static string AverageTransactionInfoGet {
            get {
                return ResourceManager.GetString("AverageTransactionInfoGet", resourceCulture);
            }
        }
        
        public static string AverageTransactionNew {
            get {
                return ResourceManager.GetString("AverageTransactionNew", resourceCulture);
            }
        }
        
        public static string AverageTransactionUpdate {
            get {
                return ResourceManager.GetString("AverageTransactionUpdate", resourceCulture);
            }
        }
        
        public static string BarcodeNotGenerated {
            get {
                return ResourceManager.GetString("BarcodeNotGenerated", resourceCulture);
            }
        }
        
        public static string BarcodeSettingsGet {
            get {
                return ResourceManager.GetString("BarcodeSettingsGet", resourceCulture);
            }
        }
        
        public static string BeginFYMeterReadingGet {
            get {
                return ResourceManager.GetString("BeginFYMeterReadingGet", resourceCulture);
            }
        }
        
        public static string BeginFYMeterReadingNew {
            get {
                return ResourceManager.GetString("BeginFYMeterReadingNew", resourceCulture);
            }
        }
        
        public static string BeginFYMeterReadingsInfoGet {
            get {
                return ResourceManager.GetString("BeginFYMeterReadingsInfoGet", resourceCulture);
            }
        }
        
        public static string BeginFYMeterReadingsInfoListGet {
            get {
                return ResourceManager.GetString("BeginFYMeterReadingsInfoListGet", resourceCulture);
            }
        }
        
        public static string BillingGet {
            get {
                return ResourceManager.GetString("BillingGet", resourceCulture);
            }
        }
        
        public static string BillingInfoGet {
            get {
                return ResourceManager.GetString("BillingInfoGet", resourceCulture);
            }
        }
        
        public static string BillingInfoListGet {
            get {
                return ResourceManager.GetString("BillingInfoListGet", resourceCulture);
            }
        }
        
        public static string BillingNew {
            get {
                return ResourceManager.GetString("BillingNew", resourceCulture);
            }
        }
        
        public static string BillingTypeNotMapped {
            get {
                return ResourceManager.GetString("BillingTypeNotMapped", resourceCulture);
            }
        }
        
        public static string BillingUpdate {
            get {
                return ResourceManager.GetString("BillingUpdate", resourceCulture);
            }
        }
        
        public static string BudgetAmendmentDelete {
            get {
                return ResourceManager.GetString("BudgetAmendmentDelete", resourceCulture);
            }
        }
        
        public static string BudgetAmendmentGet {
            get {
                return ResourceManager.GetString("BudgetAmendmentGet", resourceCulture);
            }
        }
        
        public static string BudgetAmendmentInfoGet {
            get {
                return ResourceManager.GetString("BudgetAmendmentInfoGet", resourceCulture);
            }
        }
        
        public static string BudgetAmendmentNew {
            get {
                return ResourceManager.GetString("BudgetAmendmentNew", resourceCulture);
            }
        }
        
        public static string BudgetAmendmentUpdate {
            get {
                return ResourceManager.GetString("BudgetAmendmentUpdate", resourceCulture);
            }
        }
        
        public static string BudgetDelete {
            get {
                return ResourceManager.GetString("BudgetDelete", resourceCulture);
            }
        }
        
        public static string BudgetEncumbranceDelete {
            get {
                return ResourceManager.GetString("BudgetEncumbranceDelete", resourceCulture);
            }
        }
        
        public static string BudgetEncumbranceUpdate {
            get {
                return ResourceManager.GetString("BudgetEncumbranceUpdate", resourceCulture);
            }
        }
        
        public static string BudgetEncumranceInfoListGet {
            get {
                return ResourceManager.GetString("BudgetEncumranceInfoListGet", resourceCulture);
            }
        }
        
        public static string BudgetGet {
            get {
                return ResourceManager.GetString("BudgetGet", resourceCulture);
            }
        }
        
        public static string BudgetInfoGet {
            get {
                return ResourceManager.GetString("BudgetInfoGet", resourceCulture);
            }
        }
        
        public static string BudgetInfoNew {
            get {
                return ResourceManager.GetString("BudgetInfoNew", resourceCulture);
            }
        }
        
        public static string BudgetNew {
            get {
                return ResourceManager.GetString("BudgetNew", resourceCulture);
            }
        }
        
        public static string BudgetStatusGet {
            get {
                return ResourceManager.GetString("BudgetStatusGet", resourceCulture);
            }
        }
        
        public static string BudgetStatusInfoGet {
            get {
                return ResourceManager.GetString("BudgetStatusInfoGet", resourceCulture);
            }
        }
        
        public static string BudgetStatusUpdate {
            get {
                return ResourceManager.GetString("BudgetStatusUpdate", resourceCulture);
            }
        }
        
        public static string BudgetUpdate {
            get {
                return ResourceManager.GetString("BudgetUpdate", resourceCulture);
            }
        }
        
        public static string ChargeElementGet {
            get {
                return ResourceManager.GetString("ChargeElementGet", resourceCulture);
            }
        }
        
        public static string ChargeElementInfoGet {
            get {
                return ResourceManager.GetString("ChargeElementInfoGet", resourceCulture);
            }
        }
        
        public static string ChargeElementInfoListGet {
            get {
                return ResourceManager.GetString("ChargeElementInfoListGet", resourceCulture);
            }
        }
        
        public static string ChargeElementNew {
            get {
                return ResourceManager.GetString("ChargeElementNew", resourceCulture);
            }
        }
        
        public static string ChargeElementUpdate {
            get {
                return ResourceManager.GetString("ChargeElementUpdate", resourceCulture);
            }
        }
        
        public static string ChargeGet {
            get {
                return ResourceManager.GetString("ChargeGet", resourceCulture);
            }
        }
        
        public static string ChargeInfoGet {
            get {
                return ResourceManager.GetString("ChargeInfoGet", resourceCulture);
            }
        }
        
        public static string ChargeInfoListGet {
            get {
                return ResourceManager.GetString("ChargeInfoListGet", resourceCulture);
            }
        }
        
        public static string ChargeNew {
            get {
                return ResourceManager.GetString("ChargeNew", resourceCulture);
            }
        }
        
        public static string ChargePercentGet {
            get {
                return ResourceManager.GetString("ChargePercentGet", resourceCulture);
            }
        }
        
        public static string ChargePercentInfoGet {
            get {
                return ResourceManager.GetString("ChargePercentInfoGet", resourceCulture);
            }
        }
        
        public static string ChargePercentInfoListGet {
            get {
                return ResourceManager.GetString("ChargePercentInfoListGet", resourceCulture);
            }
        }
        
        public static string ChargePercentInsert {
            get {
                return ResourceManager.GetString("ChargePercentInsert", resourceCulture);
            }
        }
        
        public static string ChargePercentNew {
            get {
                return ResourceManager.GetString("ChargePercentNew", resourceCulture);
            }
        }
        
        public static string ChargePercentUpdate {
            get {
                return ResourceManager.GetString("ChargePercentUpdate", resourceCulture);
            }
        }
        
        public static string ChargeUpdate {
            get {
                return ResourceManager.GetString("ChargeUpdate", resourceCulture);
            }
        }
        
        public static string ComebackRepairsDetailsInfoListGet {
            get {
                return ResourceManager.GetString("ComebackRepairsDetailsInfoListGet", resourceCulture);
            }
        }
        
        public static string ComebackRepairsInfoListGet {
            get {
                return ResourceManager.GetString("ComebackRepairsInfoListGet", resourceCulture);
            }
        }
        
        public static string ConfigurationChangeLogNew {
            get {
                return ResourceManager.GetString("ConfigurationChangeLogNew", resourceCulture);
            }
        }
        
        public static string CostingMethodGet {
            get {
                return ResourceManager.GetString("CostingMethodGet", resourceCulture);
            }
        }
        
        public static string CostingMethodInfoGet {
            get {
                return ResourceManager.GetString("CostingMethodInfoGet", resourceCulture);
            }
        }
        
        public static string CostingMethodInfoListGet {
            get {
                return ResourceManager.GetString("CostingMethodInfoListGet", resourceCulture);
            }
        }
        
        public static string CostingMethodNew {
            get {
                return ResourceManager.GetString("CostingMethodNew", resourceCulture);
            }
        }
        
        public static string CostPerMeterDetailsInfoListGet {
            get {
                return ResourceManager.GetString("CostPerMeterDetailsInfoListGet", resourceCulture);
            }
        }
        
        public static string CostPerMeterInfoListGet {
            get {
                return ResourceManager.GetString("CostPerMeterInfoListGet", resourceCulture);
            }
        }
        
        public static string CreditCardAccountDelete {
            get {
                return ResourceManager.GetString("CreditCardAccountDelete", resourceCulture);
            }
        }
        
        public static string CreditCardAccountGet {
            get {
                return ResourceManager.GetString("CreditCardAccountGet", resourceCulture);
            }
        }
        
        public static string CreditCardAccountInfoGet {
            get {
                return ResourceManager.GetString("CreditCardAccountInfoGet", resourceCulture);
            }
        }
        
        public static string CreditCardAccountInfoListGet {
            get {
                return ResourceManager.GetString("CreditCardAccountInfoListGet", resourceCulture);
            }
        }
        
        public static string CreditCardAccountNew {
            get {
                return ResourceManager.GetString("CreditCardAccountNew", resourceCulture);
            }
        }
        
        public static string CreditCardAccountUpdate {
            get {
                return ResourceManager.GetString("CreditCardAccountUpdate", resourceCulture);
            }
        }
        
        public static string CreditCardDelete {
            get {
                return ResourceManager.GetString("CreditCardDelete", resourceCulture);
            }
        }
        
        public static string CreditCardGet {
            get {
                return ResourceManager.GetString("CreditCardGet", resourceCulture);
            }
        }
        
        public static string CreditCardInfoGet {
            get {
                return ResourceManager.GetString("CreditCardInfoGet", resourceCulture);
            }
        }
        
        public static string CreditCardInfoListGet {
            get {
                return ResourceManager.GetString("CreditCardInfoListGet", resourceCulture);
            }
        }
        
        public static string CreditCardNew {
            get {
                return ResourceManager.GetString("CreditCardNew", resourceCulture);
            }
        }
        
        public static string CreditCardUpdate {
            get {
                return ResourceManager.GetString("CreditCardUpdate", resourceCulture);
            }
        }
        
        public static string CreditCardVendorDelete {
            get {
                return ResourceManager.GetString("CreditCardVendorDelete", resourceCulture);
            }
        }
        
        public static string CreditCardVendorGet {
            get {
                return ResourceManager.GetString("CreditCardVendorGet", resourceCulture);
            }
        }
        
        public static string CreditCardVendorInfoGet {
            get {
                return ResourceManager.GetString("CreditCardVendorInfoGet", resourceCulture);
            }
        }
        
        public static string CreditCardVendorInfoListGet {
            get {
                return ResourceManager.GetString("CreditCardVendorInfoListGet", resourceCulture);
            }
        }
        
        public static string CreditCardVendorListGet {
            get {
                return ResourceManager.GetString("CreditCardVendorListGet", resourceCulture);
            }
        }
        
        public static string CreditCardVendorListUpdate {
            get {
                return ResourceManager.GetString("CreditCardVendorListUpdate", resourceCulture);
            }
        }
        
        public static string CreditCardVendorNew {
            get {
                return ResourceManager.GetString("CreditCardVendorNew", resourceCulture);
            }
        }
        
        public static string CreditCardVendorUpdate {
            get {
                return ResourceManager.GetString("CreditCardVendorUpdate", resourceCulture);
            }
        }
        
        public static string CreditDelete {
            get {
                return ResourceManager.GetString("CreditDelete", resourceCulture);
            }
        }
        
        public static string CreditGet {
            get {
                return ResourceManager.GetString("CreditGet", resourceCulture);
            }
        }
    }
}
