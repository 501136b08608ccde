namespace FASTER.Application.Common {
    
    
    public partial class ExceptionResources {
        
        public static string SubletUpdate {
            get {
                return ResourceManager.GetString("SubletUpdate", resourceCulture);
            }
        }
        
        public static string TaskListSearchInfoListGet {
            get {
                return ResourceManager.GetString("TaskListSearchInfoListGet", resourceCulture);
            }
        }
        
        public static string TaskTemplateDelete {
            get {
                return ResourceManager.GetString("TaskTemplateDelete", resourceCulture);
            }
        }
        
        public static string TaskTemplateGet {
            get {
                return ResourceManager.GetString("TaskTemplateGet", resourceCulture);
            }
        }
        
        public static string TaskTemplateInfoGet {
            get {
                return ResourceManager.GetString("TaskTemplateInfoGet", resourceCulture);
            }
        }
        
        public static string TaskTemplateInfoListGet {
            get {
                return ResourceManager.GetString("TaskTemplateInfoListGet", resourceCulture);
            }
        }
        
        public static string TaskTemplateNew {
            get {
                return ResourceManager.GetString("TaskTemplateNew", resourceCulture);
            }
        }
        
        public static string TaskTemplateOrganizationDelete {
            get {
                return ResourceManager.GetString("TaskTemplateOrganizationDelete", resourceCulture);
            }
        }
        
        public static string TaskTemplateOrganizationNew {
            get {
                return ResourceManager.GetString("TaskTemplateOrganizationNew", resourceCulture);
            }
        }
        
        public static string TaskTemplateOrganizationUpdate {
            get {
                return ResourceManager.GetString("TaskTemplateOrganizationUpdate", resourceCulture);
            }
        }
        
        public static string TaskTemplateTaskDelete {
            get {
                return ResourceManager.GetString("TaskTemplateTaskDelete", resourceCulture);
            }
        }
        
        public static string TaskTemplateTaskInfoListGet {
            get {
                return ResourceManager.GetString("TaskTemplateTaskInfoListGet", resourceCulture);
            }
        }
        
        public static string TaskTemplateTaskNew {
            get {
                return ResourceManager.GetString("TaskTemplateTaskNew", resourceCulture);
            }
        }
        
        public static string TaskTemplateTaskUpdate {
            get {
                return ResourceManager.GetString("TaskTemplateTaskUpdate", resourceCulture);
            }
        }
        
        public static string TaskTemplateUpdate {
            get {
                return ResourceManager.GetString("TaskTemplateUpdate", resourceCulture);
            }
        }
        
        public static string TechnicianDirectDelete {
            get {
                return ResourceManager.GetString("TechnicianDirectDelete", resourceCulture);
            }
        }
        
        public static string TechnicianDirectGet {
            get {
                return ResourceManager.GetString("TechnicianDirectGet", resourceCulture);
            }
        }
        
        public static string TechnicianDirectInfoGet {
            get {
                return ResourceManager.GetString("TechnicianDirectInfoGet", resourceCulture);
            }
        }
        
        public static string TechnicianDirectInfoListGet {
            get {
                return ResourceManager.GetString("TechnicianDirectInfoListGet", resourceCulture);
            }
        }
        
        public static string TechnicianDirectNew {
            get {
                return ResourceManager.GetString("TechnicianDirectNew", resourceCulture);
            }
        }
        
        public static string TechnicianDirectUpdate {
            get {
                return ResourceManager.GetString("TechnicianDirectUpdate", resourceCulture);
            }
        }
        
        public static string TechnicianIndirectDelete {
            get {
                return ResourceManager.GetString("TechnicianIndirectDelete", resourceCulture);
            }
        }
        
        public static string TechnicianIndirectGet {
            get {
                return ResourceManager.GetString("TechnicianIndirectGet", resourceCulture);
            }
        }
        
        public static string TechnicianIndirectInfoGet {
            get {
                return ResourceManager.GetString("TechnicianIndirectInfoGet", resourceCulture);
            }
        }
        
        public static string TechnicianIndirectInfoListGet {
            get {
                return ResourceManager.GetString("TechnicianIndirectInfoListGet", resourceCulture);
            }
        }
        
        public static string TechnicianIndirectNew {
            get {
                return ResourceManager.GetString("TechnicianIndirectNew", resourceCulture);
            }
        }
        
        public static string TechnicianIndirectUpdate {
            get {
                return ResourceManager.GetString("TechnicianIndirectUpdate", resourceCulture);
            }
        }
        
        public static string TechnicianProductivityDetailsInfoListGet {
            get {
                return ResourceManager.GetString("TechnicianProductivityDetailsInfoListGet", resourceCulture);
            }
        }
        
        public static string TechnicianProductivityInfoListGet {
            get {
                return ResourceManager.GetString("TechnicianProductivityInfoListGet", resourceCulture);
            }
        }
        
        public static string TempFuelTransactionDelete {
            get {
                return ResourceManager.GetString("TempFuelTransactionDelete", resourceCulture);
            }
        }
        
        public static string TempFuelTransactionGet {
            get {
                return ResourceManager.GetString("TempFuelTransactionGet", resourceCulture);
            }
        }
        
        public static string TempFuelTransactionInfoGet {
            get {
                return ResourceManager.GetString("TempFuelTransactionInfoGet", resourceCulture);
            }
        }
        
        public static string TempFuelTransactionInfoListGet {
            get {
                return ResourceManager.GetString("TempFuelTransactionInfoListGet", resourceCulture);
            }
        }
        
        public static string TempFuelTransactionNew {
            get {
                return ResourceManager.GetString("TempFuelTransactionNew", resourceCulture);
            }
        }
        
        public static string TempFuelTransactionUpdate {
            get {
                return ResourceManager.GetString("TempFuelTransactionUpdate", resourceCulture);
            }
        }
        
        public static string TitleSetStringGet {
            get {
                return ResourceManager.GetString("TitleSetStringGet", resourceCulture);
            }
        }
        
        public static string TLAccidentHistoryDelete {
            get {
                return ResourceManager.GetString("TLAccidentHistoryDelete", resourceCulture);
            }
        }
        
        public static string TLAccidentHistoryGet {
            get {
                return ResourceManager.GetString("TLAccidentHistoryGet", resourceCulture);
            }
        }
        
        public static string TLAccidentHistoryInfoGet {
            get {
                return ResourceManager.GetString("TLAccidentHistoryInfoGet", resourceCulture);
            }
        }
        
        public static string TLAccidentHistoryInfoListGet {
            get {
                return ResourceManager.GetString("TLAccidentHistoryInfoListGet", resourceCulture);
            }
        }
        
        public static string TLAccidentHistoryNew {
            get {
                return ResourceManager.GetString("TLAccidentHistoryNew", resourceCulture);
            }
        }
        
        public static string TLAccidentHistoryUpdate {
            get {
                return ResourceManager.GetString("TLAccidentHistoryUpdate", resourceCulture);
            }
        }
        
        public static string TLAccountChargeTypeGet {
            get {
                return ResourceManager.GetString("TLAccountChargeTypeGet", resourceCulture);
            }
        }
        
        public static string TLAccountChargeTypeInfoGet {
            get {
                return ResourceManager.GetString("TLAccountChargeTypeInfoGet", resourceCulture);
            }
        }
        
        public static string TLAccountChargeTypeInfoListGet {
            get {
                return ResourceManager.GetString("TLAccountChargeTypeInfoListGet", resourceCulture);
            }
        }
        
        public static string TLAccountChargeTypeNew {
            get {
                return ResourceManager.GetString("TLAccountChargeTypeNew", resourceCulture);
            }
        }
        
        public static string TLAccountChargeTypeUpdate {
            get {
                return ResourceManager.GetString("TLAccountChargeTypeUpdate", resourceCulture);
            }
        }
        
        public static string TLAccountElementTypeGet {
            get {
                return ResourceManager.GetString("TLAccountElementTypeGet", resourceCulture);
            }
        }
        
        public static string TLAccountElementTypeInfoGet {
            get {
                return ResourceManager.GetString("TLAccountElementTypeInfoGet", resourceCulture);
            }
        }
        
        public static string TLAccountElementTypeInfoListGet {
            get {
                return ResourceManager.GetString("TLAccountElementTypeInfoListGet", resourceCulture);
            }
        }
        
        public static string TLAccountElementTypeNew {
            get {
                return ResourceManager.GetString("TLAccountElementTypeNew", resourceCulture);
            }
        }
        
        public static string TLAccountElementTypeUpdate {
            get {
                return ResourceManager.GetString("TLAccountElementTypeUpdate", resourceCulture);
            }
        }
        
        public static string TLAccountSeparatorGet {
            get {
                return ResourceManager.GetString("TLAccountSeparatorGet", resourceCulture);
            }
        }
        
        public static string TLAccountSeparatorInfoGet {
            get {
                return ResourceManager.GetString("TLAccountSeparatorInfoGet", resourceCulture);
            }
        }
        
        public static string TLAccountSeparatorNew {
            get {
                return ResourceManager.GetString("TLAccountSeparatorNew", resourceCulture);
            }
        }
        
        public static string TLAccountSeparatorUpdate {
            get {
                return ResourceManager.GetString("TLAccountSeparatorUpdate", resourceCulture);
            }
        }
        
        public static string TLAccountStatusDelete {
            get {
                return ResourceManager.GetString("TLAccountStatusDelete", resourceCulture);
            }
        }
        
        public static string TLAccountStatusGet {
            get {
                return ResourceManager.GetString("TLAccountStatusGet", resourceCulture);
            }
        }
        
        public static string TLAccountStatusInfoGet {
            get {
                return ResourceManager.GetString("TLAccountStatusInfoGet", resourceCulture);
            }
        }
        
        public static string TLAccountStatusNew {
            get {
                return ResourceManager.GetString("TLAccountStatusNew", resourceCulture);
            }
        }
        
        public static string TLAccountStatusUpdate {
            get {
                return ResourceManager.GetString("TLAccountStatusUpdate", resourceCulture);
            }
        }
        
        public static string TLAccountTableGet {
            get {
                return ResourceManager.GetString("TLAccountTableGet", resourceCulture);
            }
        }
        
        public static string TLAccountTableInfoGet {
            get {
                return ResourceManager.GetString("TLAccountTableInfoGet", resourceCulture);
            }
        }
        
        public static string TLAccountTableNew {
            get {
                return ResourceManager.GetString("TLAccountTableNew", resourceCulture);
            }
        }
        
        public static string TLAccountTableUpdate {
            get {
                return ResourceManager.GetString("TLAccountTableUpdate", resourceCulture);
            }
        }
        
        public static string TLAccoutBillingTypeInfoListGet {
            get {
                return ResourceManager.GetString("TLAccoutBillingTypeInfoListGet", resourceCulture);
            }
        }
        
        public static string TLAccoutChargeTypeInfoListGet {
            get {
                return ResourceManager.GetString("TLAccoutChargeTypeInfoListGet", resourceCulture);
            }
        }
        
        public static string TLAccoutElementTypeInfoListGet {
            get {
                return ResourceManager.GetString("TLAccoutElementTypeInfoListGet", resourceCulture);
            }
        }
        
        public static string TLAccoutSeparatorInfoListGet {
            get {
                return ResourceManager.GetString("TLAccoutSeparatorInfoListGet", resourceCulture);
            }
        }
        
        public static string TLAccoutStatusInfoListGet {
            get {
                return ResourceManager.GetString("TLAccoutStatusInfoListGet", resourceCulture);
            }
        }
        
        public static string TLAccoutTableInfoListGet {
            get {
                return ResourceManager.GetString("TLAccoutTableInfoListGet", resourceCulture);
            }
        }
        
        public static string TLAcquireTypeDelete {
            get {
                return ResourceManager.GetString("TLAcquireTypeDelete", resourceCulture);
            }
        }
        
        public static string TLAcquireTypeGet {
            get {
                return ResourceManager.GetString("TLAcquireTypeGet", resourceCulture);
            }
        }
        
        public static string TLAcquireTypeInfoGet {
            get {
                return ResourceManager.GetString("TLAcquireTypeInfoGet", resourceCulture);
            }
        }
        
        public static string TLAcquireTypeInfoListGet {
            get {
                return ResourceManager.GetString("TLAcquireTypeInfoListGet", resourceCulture);
            }
        }
        
        public static string TLAcquireTypeNew {
            get {
                return ResourceManager.GetString("TLAcquireTypeNew", resourceCulture);
            }
        }
        
        public static string TLAcquireTypeUpdate {
            get {
                return ResourceManager.GetString("TLAcquireTypeUpdate", resourceCulture);
            }
        }
        
        public static string TLAcquisitionStatusDelete {
            get {
                return ResourceManager.GetString("TLAcquisitionStatusDelete", resourceCulture);
            }
        }
        
        public static string TLAcquisitionStatusGet {
            get {
                return ResourceManager.GetString("TLAcquisitionStatusGet", resourceCulture);
            }
        }
        
        public static string TLAcquisitionStatusInfoGet {
            get {
                return ResourceManager.GetString("TLAcquisitionStatusInfoGet", resourceCulture);
            }
        }
        
        public static string TLAcquisitionStatusInfoListGet {
            get {
                return ResourceManager.GetString("TLAcquisitionStatusInfoListGet", resourceCulture);
            }
        }
        
        public static string TLAcquisitionStatusNew {
            get {
                return ResourceManager.GetString("TLAcquisitionStatusNew", resourceCulture);
            }
        }
        
        public static string TLAcquisitionStatusUpdate {
            get {
                return ResourceManager.GetString("TLAcquisitionStatusUpdate", resourceCulture);
            }
        }
        
        public static string TLAddressTypeDelete {
            get {
                return ResourceManager.GetString("TLAddressTypeDelete", resourceCulture);
            }
        }
        
        public static string TLAddressTypeGet {
            get {
                return ResourceManager.GetString("TLAddressTypeGet", resourceCulture);
            }
        }
        
        public static string TLAddressTypeInfoGet {
            get {
                return ResourceManager.GetString("TLAddressTypeInfoGet", resourceCulture);
            }
        }
        
        public static string TLAddressTypeInfoListGet {
            get {
                return ResourceManager.GetString("TLAddressTypeInfoListGet", resourceCulture);
            }
        }
        
        public static string TLAddressTypeNew {
            get {
                return ResourceManager.GetString("TLAddressTypeNew", resourceCulture);
            }
        }
        
        public static string TLAddressTypeUpdate {
            get {
                return ResourceManager.GetString("TLAddressTypeUpdate", resourceCulture);
            }
        }
        
        public static string TLAdjustmentReasonDelete {
            get {
                return ResourceManager.GetString("TLAdjustmentReasonDelete", resourceCulture);
            }
        }
        
        public static string TLAdjustmentReasonGet {
            get {
                return ResourceManager.GetString("TLAdjustmentReasonGet", resourceCulture);
            }
        }
        
        public static string TLAdjustmentReasonInfoGet {
            get {
                return ResourceManager.GetString("TLAdjustmentReasonInfoGet", resourceCulture);
            }
        }
        
        public static string TLAdjustmentReasonInfoListGet {
            get {
                return ResourceManager.GetString("TLAdjustmentReasonInfoListGet", resourceCulture);
            }
        }
        
        public static string TLAdjustmentReasonNew {
            get {
                return ResourceManager.GetString("TLAdjustmentReasonNew", resourceCulture);
            }
        }
        
        public static string TLAdjustmentReasonUpdate {
            get {
                return ResourceManager.GetString("TLAdjustmentReasonUpdate", resourceCulture);
            }
        }
        
        public static string TLAssetRoleDelete {
            get {
                return ResourceManager.GetString("TLAssetRoleDelete", resourceCulture);
            }
        }
        
        public static string TLAssetRoleGet {
            get {
                return ResourceManager.GetString("TLAssetRoleGet", resourceCulture);
            }
        }
        
        public static string TLAssetRoleInfoGet {
            get {
                return ResourceManager.GetString("TLAssetRoleInfoGet", resourceCulture);
            }
        }
        
        public static string TLAssetRoleInfoListGet {
            get {
                return ResourceManager.GetString("TLAssetRoleInfoListGet", resourceCulture);
            }
        }
        
        public static string TLAssetRoleNew {
            get {
                return ResourceManager.GetString("TLAssetRoleNew", resourceCulture);
            }
        }
        
        public static string TLAssetRoleUpdate {
            get {
                return ResourceManager.GetString("TLAssetRoleUpdate", resourceCulture);
            }
        }
        
        public static string TLAssetShopDelete {
            get {
                return ResourceManager.GetString("TLAssetShopDelete", resourceCulture);
            }
        }
        
        public static string TLAssetShopGet {
            get {
                return ResourceManager.GetString("TLAssetShopGet", resourceCulture);
            }
        }
        
        public static string TLAssetShopInfoGet {
            get {
                return ResourceManager.GetString("TLAssetShopInfoGet", resourceCulture);
            }
        }
        
        public static string TLAssetShopInfoListGet {
            get {
                return ResourceManager.GetString("TLAssetShopInfoListGet", resourceCulture);
            }
        }
        
        public static string TLAssetShopNew {
            get {
                return ResourceManager.GetString("TLAssetShopNew", resourceCulture);
            }
        }
        
        public static string TLAssetShopUpdate {
            get {
                return ResourceManager.GetString("TLAssetShopUpdate", resourceCulture);
            }
        }
        
        public static string TLAssetStatusDelete {
            get {
                return ResourceManager.GetString("TLAssetStatusDelete", resourceCulture);
            }
        }
        
        public static string TLAssetStatusGet {
            get {
                return ResourceManager.GetString("TLAssetStatusGet", resourceCulture);
            }
        }
        
        public static string TLAssetStatusInfoGet {
            get {
                return ResourceManager.GetString("TLAssetStatusInfoGet", resourceCulture);
            }
        }
        
        public static string TLAssetStatusInfoListGet {
            get {
                return ResourceManager.GetString("TLAssetStatusInfoListGet", resourceCulture);
            }
        }
        
        public static string TLAssetStatusNew {
            get {
                return ResourceManager.GetString("TLAssetStatusNew", resourceCulture);
            }
        }
        
        public static string TLAssetStatusUpdate {
            get {
                return ResourceManager.GetString("TLAssetStatusUpdate", resourceCulture);
            }
        }
        
        public static string TLAssetUsageDelete {
            get {
                return ResourceManager.GetString("TLAssetUsageDelete", resourceCulture);
            }
        }
        
        public static string TLAssetUsageGet {
            get {
                return ResourceManager.GetString("TLAssetUsageGet", resourceCulture);
            }
        }
        
        public static string TLAssetUsageInfoGet {
            get {
                return ResourceManager.GetString("TLAssetUsageInfoGet", resourceCulture);
            }
        }
        
        public static string TLAssetUsageInfoListGet {
            get {
                return ResourceManager.GetString("TLAssetUsageInfoListGet", resourceCulture);
            }
        }
        
        public static string TLAssetUsageNew {
            get {
                return ResourceManager.GetString("TLAssetUsageNew", resourceCulture);
            }
        }
        
        public static string TLAssetUsageUpdate {
            get {
                return ResourceManager.GetString("TLAssetUsageUpdate", resourceCulture);
            }
        }
        
        public static string TLAssetWarrantyCategoryDelete {
            get {
                return ResourceManager.GetString("TLAssetWarrantyCategoryDelete", resourceCulture);
            }
        }
        
        public static string TLAssetWarrantyCategoryGet {
            get {
                return ResourceManager.GetString("TLAssetWarrantyCategoryGet", resourceCulture);
            }
        }
        
        public static string TLAssetWarrantyCategoryInfoGet {
            get {
                return ResourceManager.GetString("TLAssetWarrantyCategoryInfoGet", resourceCulture);
            }
        }
        
        public static string TLAssetWarrantyCategoryInfoListGet {
            get {
                return ResourceManager.GetString("TLAssetWarrantyCategoryInfoListGet", resourceCulture);
            }
        }
        
        public static string TLAssetWarrantyCategoryNew {
            get {
                return ResourceManager.GetString("TLAssetWarrantyCategoryNew", resourceCulture);
            }
        }
        
        public static string TLAssetWarrantyCategoryUpdate {
            get {
                return ResourceManager.GetString("TLAssetWarrantyCategoryUpdate", resourceCulture);
            }
        }
        
        public static string TLAssetWarrantyTypeDelete {
            get {
                return ResourceManager.GetString("TLAssetWarrantyTypeDelete", resourceCulture);
            }
        }
        
        public static string TLAssetWarrantyTypeGet {
            get {
                return ResourceManager.GetString("TLAssetWarrantyTypeGet", resourceCulture);
            }
        }
        
        public static string TLAssetWarrantyTypeInfoGet {
            get {
                return ResourceManager.GetString("TLAssetWarrantyTypeInfoGet", resourceCulture);
            }
        }
        
        public static string TLAssetWarrantyTypeInfoListGet {
            get {
                return ResourceManager.GetString("TLAssetWarrantyTypeInfoListGet", resourceCulture);
            }
        }
        
        public static string TLAssetWarrantyTypeNew {
            get {
                return ResourceManager.GetString("TLAssetWarrantyTypeNew", resourceCulture);
            }
        }
        
        public static string TLAssetWarrantyTypeUpdate {
            get {
                return ResourceManager.GetString("TLAssetWarrantyTypeUpdate", resourceCulture);
            }
        }
        
        public static string TLAttachCategoryDelete {
            get {
                return ResourceManager.GetString("TLAttachCategoryDelete", resourceCulture);
            }
        }
        
        public static string TLAttachCategoryGet {
            get {
                return ResourceManager.GetString("TLAttachCategoryGet", resourceCulture);
            }
        }
        
        public static string TLAttachCategoryInfoGet {
            get {
                return ResourceManager.GetString("TLAttachCategoryInfoGet", resourceCulture);
            }
        }
        
        public static string TLAttachCategoryNew {
            get {
                return ResourceManager.GetString("TLAttachCategoryNew", resourceCulture);
            }
        }
        
        public static string TLAttachCategoryUpdate {
            get {
                return ResourceManager.GetString("TLAttachCategoryUpdate", resourceCulture);
            }
        }
        
        public static string TLAvailabilityDelete {
            get {
                return ResourceManager.GetString("TLAvailabilityDelete", resourceCulture);
            }
        }
        
        public static string TLAvailabilityGet {
            get {
                return ResourceManager.GetString("TLAvailabilityGet", resourceCulture);
            }
        }
        
        public static string TLAvailabilityInfoGet {
            get {
                return ResourceManager.GetString("TLAvailabilityInfoGet", resourceCulture);
            }
        }
        
        public static string TLAvailabilityInfoListGet {
            get {
                return ResourceManager.GetString("TLAvailabilityInfoListGet", resourceCulture);
            }
        }
        
        public static string TLAvailabilityNew {
            get {
                return ResourceManager.GetString("TLAvailabilityNew", resourceCulture);
            }
        }
        
        public static string TLAvailabilityUpdate {
            get {
                return ResourceManager.GetString("TLAvailabilityUpdate", resourceCulture);
            }
        }
        
        public static string TLBillCodeDelete {
            get {
                return ResourceManager.GetString("TLBillCodeDelete", resourceCulture);
            }
        }
        
        public static string TLBillCodeGet {
            get {
                return ResourceManager.GetString("TLBillCodeGet", resourceCulture);
            }
        }
        
        public static string TLBillCodeInfoGet {
            get {
                return ResourceManager.GetString("TLBillCodeInfoGet", resourceCulture);
            }
        }
        
        public static string TLBillCodeInfoListGet {
            get {
                return ResourceManager.GetString("TLBillCodeInfoListGet", resourceCulture);
            }
        }
        
        public static string TLBillCodeNew {
            get {
                return ResourceManager.GetString("TLBillCodeNew", resourceCulture);
            }
        }
        
        public static string TLBillCodeUpdate {
            get {
                return ResourceManager.GetString("TLBillCodeUpdate", resourceCulture);
            }
        }
        
        public static string TLBudgetStatusDelete {
            get {
                return ResourceManager.GetString("TLBudgetStatusDelete", resourceCulture);
            }
        }
        
        public static string TLBudgetStatusGet {
            get {
                return ResourceManager.GetString("TLBudgetStatusGet", resourceCulture);
            }
        }
        
        public static string TLBudgetStatusInfoGet {
            get {
                return ResourceManager.GetString("TLBudgetStatusInfoGet", resourceCulture);
            }
        }
        
        public static string TLBudgetStatusInfoListGet {
            get {
                return ResourceManager.GetString("TLBudgetStatusInfoListGet", resourceCulture);
            }
        }
        
        public static string TLBudgetStatusNew {
            get {
                return ResourceManager.GetString("TLBudgetStatusNew", resourceCulture);
            }
        }
        
        public static string TLBudgetStatusUpdate {
            get {
                return ResourceManager.GetString("TLBudgetStatusUpdate", resourceCulture);
            }
        }
        
        public static string TLBudgetYearDelete {
            get {
                return ResourceManager.GetString("TLBudgetYearDelete", resourceCulture);
            }
        }
        
        public static string TLBudgetYearGet {
            get {
                return ResourceManager.GetString("TLBudgetYearGet", resourceCulture);
            }
        }
        
        public static string TLBudgetYearInfoGet {
            get {
                return ResourceManager.GetString("TLBudgetYearInfoGet", resourceCulture);
            }
        }
        
        public static string TLBudgetYearInfoListGet {
            get {
                return ResourceManager.GetString("TLBudgetYearInfoListGet", resourceCulture);
            }
        }
        
        public static string TLBudgetYearNew {
            get {
                return ResourceManager.GetString("TLBudgetYearNew", resourceCulture);
            }
        }
        
        public static string TLBudgetYearUpdate {
            get {
                return ResourceManager.GetString("TLBudgetYearUpdate", resourceCulture);
            }
        }
        
        public static string TLCapitalizationHistoryDelete {
            get {
                return ResourceManager.GetString("TLCapitalizationHistoryDelete", resourceCulture);
            }
        }
        
        public static string TLCapitalizationHistoryGet {
            get {
                return ResourceManager.GetString("TLCapitalizationHistoryGet", resourceCulture);
            }
        }
        
        public static string TLCapitalizationHistoryInfoGet {
            get {
                return ResourceManager.GetString("TLCapitalizationHistoryInfoGet", resourceCulture);
            }
        }
        
        public static string TLCapitalizationHistoryInfoListGet {
            get {
                return ResourceManager.GetString("TLCapitalizationHistoryInfoListGet", resourceCulture);
            }
        }
        
        public static string TLCapitalizationHistoryNew {
            get {
                return ResourceManager.GetString("TLCapitalizationHistoryNew", resourceCulture);
            }
        }
        
        public static string TLCapitalizationHistoryUpdate {
            get {
                return ResourceManager.GetString("TLCapitalizationHistoryUpdate", resourceCulture);
            }
        }
        
        public static string TLCertificationCertificationClassDelete {
            get {
                return ResourceManager.GetString("TLCertificationCertificationClassDelete", resourceCulture);
            }
        }
        
        public static string TLCertificationCertificationClassNew {
            get {
                return ResourceManager.GetString("TLCertificationCertificationClassNew", resourceCulture);
            }
        }
        
        public static string TLCertificationCertificationClassUpdate {
            get {
                return ResourceManager.GetString("TLCertificationCertificationClassUpdate", resourceCulture);
            }
        }
        
        public static string TLCertificationCertificatoinClassInfoGet {
            get {
                return ResourceManager.GetString("TLCertificationCertificatoinClassInfoGet", resourceCulture);
            }
        }

        public static string TLCertificationCertificatoinClassInfoListGet {
            get {
                return ResourceManager.GetString("TLCertificationCertificatoinClassInfoListGet", resourceCulture);
            }
        }
        
        public static string TLCertificationClassDelete {
            get {
                return ResourceManager.GetString("TLCertificationClassDelete", resourceCulture);
            }
        }
        
        public static string TLCertificationClassGet {
            get {
                return ResourceManager.GetString("TLCertificationClassGet", resourceCulture);
            }
        }
        
        public static string TLCertificationClassInfoGet {
            get {
                return ResourceManager.GetString("TLCertificationClassInfoGet", resourceCulture);
            }
        }
        
        public static string TLCertificationClassInfoListGet {
            get {
                return ResourceManager.GetString("TLCertificationClassInfoListGet", resourceCulture);
            }
        }
        
        public static string TLCertificationClassNew {
            get {
                return ResourceManager.GetString("TLCertificationClassNew", resourceCulture);
            }
        }
        
        public static string TLCertificationClassUpdate {
            get {
                return ResourceManager.GetString("TLCertificationClassUpdate", resourceCulture);
            }
        }
        
        public static string TLCertificationDelete {
            get {
                return ResourceManager.GetString("TLCertificationDelete", resourceCulture);
            }
        }
        
        public static string TLCertificationGet {
            get {
                return ResourceManager.GetString("TLCertificationGet", resourceCulture);
            }
        }
        
        public static string TLCertificationInfoGet {
            get {
                return ResourceManager.GetString("TLCertificationInfoGet", resourceCulture);
            }
        }
        
        public static string TLCertificationInfoListGet {
            get {
                return ResourceManager.GetString("TLCertificationInfoListGet", resourceCulture);
            }
        }
        
        public static string TLCertificationNew {
            get {
                return ResourceManager.GetString("TLCertificationNew", resourceCulture);
            }
        }
        
        public static string TLCertificationUpdate {
            get {
                return ResourceManager.GetString("TLCertificationUpdate", resourceCulture);
            }
        }
        
        public static string TLClassDelete {
            get {
                return ResourceManager.GetString("TLClassDelete", resourceCulture);
            }
        }
        
        public static string TLClassGet {
            get {
                return ResourceManager.GetString("TLClassGet", resourceCulture);
            }
        }
        
        public static string TLClassInfoGet {
            get {
                return ResourceManager.GetString("TLClassInfoGet", resourceCulture);
            }
        }
        
        public static string TLClassInfoListGet {
            get {
                return ResourceManager.GetString("TLClassInfoListGet", resourceCulture);
            }
        }
        
        public static string TLClassNew {
            get {
                return ResourceManager.GetString("TLClassNew", resourceCulture);
            }
        }
        
        public static string TLClassUpdate {
            get {
                return ResourceManager.GetString("TLClassUpdate", resourceCulture);
            }
        }
        
        public static string TLColorDelete {
            get {
                return ResourceManager.GetString("TLColorDelete", resourceCulture);
            }
        }
        
        public static string TLColorGet {
            get {
                return ResourceManager.GetString("TLColorGet", resourceCulture);
            }
        }
        
        public static string TLColorInfoGet {
            get {
                return ResourceManager.GetString("TLColorInfoGet", resourceCulture);
            }
        }
        
        public static string TLColorInfoListGet {
            get {
                return ResourceManager.GetString("TLColorInfoListGet", resourceCulture);
            }
        }
        
        public static string TLColorNew {
            get {
                return ResourceManager.GetString("TLColorNew", resourceCulture);
            }
        }
        
        public static string TLColorUpdate {
            get {
                return ResourceManager.GetString("TLColorUpdate", resourceCulture);
            }
        }
        
        public static string TLCostPerMeterGet {
            get {
                return ResourceManager.GetString("TLCostPerMeterGet", resourceCulture);
            }
        }
        
        public static string TLCostPerMeterInfoGet {
            get {
                return ResourceManager.GetString("TLCostPerMeterInfoGet", resourceCulture);
            }
        }
        
        public static string TLCostPerMeterInfoListGet {
            get {
                return ResourceManager.GetString("TLCostPerMeterInfoListGet", resourceCulture);
            }
        }
        
        public static string TLCostPerMeterNew {
            get {
                return ResourceManager.GetString("TLCostPerMeterNew", resourceCulture);
            }
        }
        
        public static string TLCostPerMeterUpdate {
            get {
                return ResourceManager.GetString("TLCostPerMeterUpdate", resourceCulture);
            }
        }
        
        public static string TLCreditCardTypeDelete {
            get {
                return ResourceManager.GetString("TLCreditCardTypeDelete", resourceCulture);
            }
        }
        
        public static string TLCreditCardTypeGet {
            get {
                return ResourceManager.GetString("TLCreditCardTypeGet", resourceCulture);
            }
        }
        
        public static string TLCreditCardTypeInfoGet {
            get {
                return ResourceManager.GetString("TLCreditCardTypeInfoGet", resourceCulture);
            }
        }
        
        public static string TLCreditCardTypeInfoListGet {
            get {
                return ResourceManager.GetString("TLCreditCardTypeInfoListGet", resourceCulture);
            }
        }
        
        public static string TLCreditCardTypeNew {
            get {
                return ResourceManager.GetString("TLCreditCardTypeNew", resourceCulture);
            }
        }
        
        public static string TLCreditCardTypeUpdate {
            get {
                return ResourceManager.GetString("TLCreditCardTypeUpdate", resourceCulture);
            }
        }
        
        public static string TLCustomRateTypeDelete {
            get {
                return ResourceManager.GetString("TLCustomRateTypeDelete", resourceCulture);
            }
        }
    }
}
