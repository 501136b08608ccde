namespace FASTER.Application.Common {
    public partial class ExceptionResources {
        
        public static string TLCustomRateTypeGet {
            get {
                return ResourceManager.GetString("TLCustomRateTypeGet", resourceCulture);
            }
        }
        
        public static string TLCustomRateTypeInfoGet {
            get {
                return ResourceManager.GetString("TLCustomRateTypeInfoGet", resourceCulture);
            }
        }
        
        public static string TLCustomRateTypeInfoListGet {
            get {
                return ResourceManager.GetString("TLCustomRateTypeInfoListGet", resourceCulture);
            }
        }
        
        public static string TLCustomRateTypeNew {
            get {
                return ResourceManager.GetString("TLCustomRateTypeNew", resourceCulture);
            }
        }
        
        public static string TLCustomRateTypeUpdate {
            get {
                return ResourceManager.GetString("TLCustomRateTypeUpdate", resourceCulture);
            }
        }
        
        public static string TLCustomSpecCategoryDelete {
            get {
                return ResourceManager.GetString("TLCustomSpecCategoryDelete", resourceCulture);
            }
        }
        
        public static string TLCustomSpecCategoryGet {
            get {
                return ResourceManager.GetString("TLCustomSpecCategoryGet", resourceCulture);
            }
        }
        
        public static string TLCustomSpecCategoryInfoGet {
            get {
                return ResourceManager.GetString("TLCustomSpecCategoryInfoGet", resourceCulture);
            }
        }
        
        public static string TLCustomSpecCategoryInfoListGet {
            get {
                return ResourceManager.GetString("TLCustomSpecCategoryInfoListGet", resourceCulture);
            }
        }
        
        public static string TLCustomSpecCategoryNew {
            get {
                return ResourceManager.GetString("TLCustomSpecCategoryNew", resourceCulture);
            }
        }
        
        public static string TLCustomSpecCategoryUpdate {
            get {
                return ResourceManager.GetString("TLCustomSpecCategoryUpdate", resourceCulture);
            }
        }
        
        public static string TLCustomSpecTypeDelete {
            get {
                return ResourceManager.GetString("TLCustomSpecTypeDelete", resourceCulture);
            }
        }
        
        public static string TLCustomSpecTypeGet {
            get {
                return ResourceManager.GetString("TLCustomSpecTypeGet", resourceCulture);
            }
        }
        
        public static string TLCustomSpecTypeInfoGet {
            get {
                return ResourceManager.GetString("TLCustomSpecTypeInfoGet", resourceCulture);
            }
        }
        
        public static string TLCustomSpecTypeInfoListGet {
            get {
                return ResourceManager.GetString("TLCustomSpecTypeInfoListGet", resourceCulture);
            }
        }
        
        public static string TLCustomSpecTypeNew {
            get {
                return ResourceManager.GetString("TLCustomSpecTypeNew", resourceCulture);
            }
        }
        
        public static string TLCustomSpecTypeUpdate {
            get {
                return ResourceManager.GetString("TLCustomSpecTypeUpdate", resourceCulture);
            }
        }
        
        public static string TLDepartmentDelete {
            get {
                return ResourceManager.GetString("TLDepartmentDelete", resourceCulture);
            }
        }
        
        public static string TLDepartmentGet {
            get {
                return ResourceManager.GetString("TLDepartmentGet", resourceCulture);
            }
        }
        
        public static string TLDepartmentInfoGet {
            get {
                return ResourceManager.GetString("TLDepartmentInfoGet", resourceCulture);
            }
        }
        
        public static string TLDepartmentInfoListGet {
            get {
                return ResourceManager.GetString("TLDepartmentInfoListGet", resourceCulture);
            }
        }
        
        public static string TLDepartmentNew {
            get {
                return ResourceManager.GetString("TLDepartmentNew", resourceCulture);
            }
        }
        
        public static string TLDepartmentUpdate {
            get {
                return ResourceManager.GetString("TLDepartmentUpdate", resourceCulture);
            }
        }
        
        public static string TLDirectChargeStatusDelete {
            get {
                return ResourceManager.GetString("TLDirectChargeStatusDelete", resourceCulture);
            }
        }
        
        public static string TLDirectChargeStatusGet {
            get {
                return ResourceManager.GetString("TLDirectChargeStatusGet", resourceCulture);
            }
        }
        
        public static string TLDirectChargeStatusInfoGet {
            get {
                return ResourceManager.GetString("TLDirectChargeStatusInfoGet", resourceCulture);
            }
        }
        
        public static string TLDirectChargeStatusNew {
            get {
                return ResourceManager.GetString("TLDirectChargeStatusNew", resourceCulture);
            }
        }
        
        public static string TLDirectChargeStatusUpdate {
            get {
                return ResourceManager.GetString("TLDirectChargeStatusUpdate", resourceCulture);
            }
        }
        
        public static string TLDisposeStatusDelete {
            get {
                return ResourceManager.GetString("TLDisposeStatusDelete", resourceCulture);
            }
        }
        
        public static string TLDisposeStatusGet {
            get {
                return ResourceManager.GetString("TLDisposeStatusGet", resourceCulture);
            }
        }
        
        public static string TLDisposeStatusInfoGet {
            get {
                return ResourceManager.GetString("TLDisposeStatusInfoGet", resourceCulture);
            }
        }
        
        public static string TLDisposeStatusInfoListGet {
            get {
                return ResourceManager.GetString("TLDisposeStatusInfoListGet", resourceCulture);
            }
        }
        
        public static string TLDisposeStatusNew {
            get {
                return ResourceManager.GetString("TLDisposeStatusNew", resourceCulture);
            }
        }
        
        public static string TLDisposeStatusUpdate {
            get {
                return ResourceManager.GetString("TLDisposeStatusUpdate", resourceCulture);
            }
        }
        
        public static string TLDiversityCodeDelete {
            get {
                return ResourceManager.GetString("TLDiversityCodeDelete", resourceCulture);
            }
        }
        
        public static string TLDiversityCodeGet {
            get {
                return ResourceManager.GetString("TLDiversityCodeGet", resourceCulture);
            }
        }
        
        public static string TLDiversityCodeInfoGet {
            get {
                return ResourceManager.GetString("TLDiversityCodeInfoGet", resourceCulture);
            }
        }
        
        public static string TLDiversityCodeInfoListGet {
            get {
                return ResourceManager.GetString("TLDiversityCodeInfoListGet", resourceCulture);
            }
        }
        
        public static string TLDiversityCodeNew {
            get {
                return ResourceManager.GetString("TLDiversityCodeNew", resourceCulture);
            }
        }
        
        public static string TLDiversityCodeUpdate {
            get {
                return ResourceManager.GetString("TLDiversityCodeUpdate", resourceCulture);
            }
        }
        
        public static string TLDocumentStatusDelete {
            get {
                return ResourceManager.GetString("TLDocumentStatusDelete", resourceCulture);
            }
        }
        
        public static string TLDocumentStatusGet {
            get {
                return ResourceManager.GetString("TLDocumentStatusGet", resourceCulture);
            }
        }
        
        public static string TLDocumentStatusInfoDelete {
            get {
                return ResourceManager.GetString("TLDocumentStatusInfoDelete", resourceCulture);
            }
        }
        
        public static string TLDocumentStatusInfoGet {
            get {
                return ResourceManager.GetString("TLDocumentStatusInfoGet", resourceCulture);
            }
        }
        
        public static string TLDocumentStatusInfoListGet {
            get {
                return ResourceManager.GetString("TLDocumentStatusInfoListGet", resourceCulture);
            }
        }
        
        public static string TLDocumentStatusNew {
            get {
                return ResourceManager.GetString("TLDocumentStatusNew", resourceCulture);
            }
        }
        
        public static string TLDocumentStatusUpdate {
            get {
                return ResourceManager.GetString("TLDocumentStatusUpdate", resourceCulture);
            }
        }
        
        public static string TLDriveTrainDelete {
            get {
                return ResourceManager.GetString("TLDriveTrainDelete", resourceCulture);
            }
        }
        
        public static string TLDriveTrainGet {
            get {
                return ResourceManager.GetString("TLDriveTrainGet", resourceCulture);
            }
        }
        
        public static string TLDriveTrainInfoGet {
            get {
                return ResourceManager.GetString("TLDriveTrainInfoGet", resourceCulture);
            }
        }
        
        public static string TLDriveTrainInfoListGet {
            get {
                return ResourceManager.GetString("TLDriveTrainInfoListGet", resourceCulture);
            }
        }
        
        public static string TLDriveTrainNew {
            get {
                return ResourceManager.GetString("TLDriveTrainNew", resourceCulture);
            }
        }
        
        public static string TLDriveTrainUpdate {
            get {
                return ResourceManager.GetString("TLDriveTrainUpdate", resourceCulture);
            }
        }
        
        public static string TLEngineDelete {
            get {
                return ResourceManager.GetString("TLEngineDelete", resourceCulture);
            }
        }
        
        public static string TLEngineGet {
            get {
                return ResourceManager.GetString("TLEngineGet", resourceCulture);
            }
        }
        
        public static string TLEngineInfoGet {
            get {
                return ResourceManager.GetString("TLEngineInfoGet", resourceCulture);
            }
        }
        
        public static string TLEngineInfoListGet {
            get {
                return ResourceManager.GetString("TLEngineInfoListGet", resourceCulture);
            }
        }
        
        public static string TLEngineLocationDelete {
            get {
                return ResourceManager.GetString("TLEngineLocationDelete", resourceCulture);
            }
        }
        
        public static string TLEngineLocationGet {
            get {
                return ResourceManager.GetString("TLEngineLocationGet", resourceCulture);
            }
        }
        
        public static string TLEngineLocationInfoGet {
            get {
                return ResourceManager.GetString("TLEngineLocationInfoGet", resourceCulture);
            }
        }
        
        public static string TLEngineLocationInfoListGet {
            get {
                return ResourceManager.GetString("TLEngineLocationInfoListGet", resourceCulture);
            }
        }
        
        public static string TLEngineLocationNew {
            get {
                return ResourceManager.GetString("TLEngineLocationNew", resourceCulture);
            }
        }
        
        public static string TLEngineLocationUpdate {
            get {
                return ResourceManager.GetString("TLEngineLocationUpdate", resourceCulture);
            }
        }
        
        public static string TLEngineNew {
            get {
                return ResourceManager.GetString("TLEngineNew", resourceCulture);
            }
        }
        
        public static string TLEngineUpdate {
            get {
                return ResourceManager.GetString("TLEngineUpdate", resourceCulture);
            }
        }
        
        public static string TLExternalGroupDescDelete {
            get {
                return ResourceManager.GetString("TLExternalGroupDescDelete", resourceCulture);
            }
        }
        
        public static string TLExternalGroupDescGet {
            get {
                return ResourceManager.GetString("TLExternalGroupDescGet", resourceCulture);
            }
        }
        
        public static string TLExternalGroupDescInfoGet {
            get {
                return ResourceManager.GetString("TLExternalGroupDescInfoGet", resourceCulture);
            }
        }
        
        public static string TLExternalGroupDescInfoListGet {
            get {
                return ResourceManager.GetString("TLExternalGroupDescInfoListGet", resourceCulture);
            }
        }
        
        public static string TLExternalGroupDescNew {
            get {
                return ResourceManager.GetString("TLExternalGroupDescNew", resourceCulture);
            }
        }
        
        public static string TLExternalGroupDescUpdate {
            get {
                return ResourceManager.GetString("TLExternalGroupDescUpdate", resourceCulture);
            }
        }
        
        public static string TLFileExtensionDelete {
            get {
                return ResourceManager.GetString("TLFileExtensionDelete", resourceCulture);
            }
        }
        
        public static string TLFileExtensionGet {
            get {
                return ResourceManager.GetString("TLFileExtensionGet", resourceCulture);
            }
        }
        
        public static string TLFileExtensionInfoGet {
            get {
                return ResourceManager.GetString("TLFileExtensionInfoGet", resourceCulture);
            }
        }
        
        public static string TLFileExtensionInfoListGet {
            get {
                return ResourceManager.GetString("TLFileExtensionInfoListGet", resourceCulture);
            }
        }
        
        public static string TLFileExtensionNew {
            get {
                return ResourceManager.GetString("TLFileExtensionNew", resourceCulture);
            }
        }
        
        public static string TLFileExtensionUpdate {
            get {
                return ResourceManager.GetString("TLFileExtensionUpdate", resourceCulture);
            }
        }
        
        public static string TLFluidDelete {
            get {
                return ResourceManager.GetString("TLFluidDelete", resourceCulture);
            }
        }
        
        public static string TLFluidGet {
            get {
                return ResourceManager.GetString("TLFluidGet", resourceCulture);
            }
        }
        
        public static string TLFluidInfoGet {
            get {
                return ResourceManager.GetString("TLFluidInfoGet", resourceCulture);
            }
        }
        
        public static string TLFluidInfoListGet {
            get {
                return ResourceManager.GetString("TLFluidInfoListGet", resourceCulture);
            }
        }
        
        public static string TLFluidNew {
            get {
                return ResourceManager.GetString("TLFluidNew", resourceCulture);
            }
        }
        
        public static string TLFluidUpdate {
            get {
                return ResourceManager.GetString("TLFluidUpdate", resourceCulture);
            }
        }
        
        public static string TLFuelDelete {
            get {
                return ResourceManager.GetString("TLFuelDelete", resourceCulture);
            }
        }
        
        public static string TLFuelGet {
            get {
                return ResourceManager.GetString("TLFuelGet", resourceCulture);
            }
        }
        
        public static string TLFuelInfoGet {
            get {
                return ResourceManager.GetString("TLFuelInfoGet", resourceCulture);
            }
        }
        
        public static string TLFuelInfoListGet {
            get {
                return ResourceManager.GetString("TLFuelInfoListGet", resourceCulture);
            }
        }
        
        public static string TLFuelNew {
            get {
                return ResourceManager.GetString("TLFuelNew", resourceCulture);
            }
        }
        
        public static string TLFuelSiteDelete {
            get {
                return ResourceManager.GetString("TLFuelSiteDelete", resourceCulture);
            }
        }
        
        public static string TLFuelSiteGet {
            get {
                return ResourceManager.GetString("TLFuelSiteGet", resourceCulture);
            }
        }
        
        public static string TLFuelSiteInfoGet {
            get {
                return ResourceManager.GetString("TLFuelSiteInfoGet", resourceCulture);
            }
        }
        
        public static string TLFuelSiteInfoListGet {
            get {
                return ResourceManager.GetString("TLFuelSiteInfoListGet", resourceCulture);
            }
        }
        
        public static string TLFuelSiteNew {
            get {
                return ResourceManager.GetString("TLFuelSiteNew", resourceCulture);
            }
        }
        
        public static string TLFuelSiteUpdate {
            get {
                return ResourceManager.GetString("TLFuelSiteUpdate", resourceCulture);
            }
        }
        
        public static string TLFuelUpdate {
            get {
                return ResourceManager.GetString("TLFuelUpdate", resourceCulture);
            }
        }
        
        public static string TLHolidayDelete {
            get {
                return ResourceManager.GetString("TLHolidayDelete", resourceCulture);
            }
        }
        
        public static string TLHolidayGet {
            get {
                return ResourceManager.GetString("TLHolidayGet", resourceCulture);
            }
        }
        
        public static string TLHolidayInfoGet {
            get {
                return ResourceManager.GetString("TLHolidayInfoGet", resourceCulture);
            }
        }
        
        public static string TLHolidayInfoListGet {
            get {
                return ResourceManager.GetString("TLHolidayInfoListGet", resourceCulture);
            }
        }
        
        public static string TLHolidayNew {
            get {
                return ResourceManager.GetString("TLHolidayNew", resourceCulture);
            }
        }
        
        public static string TLHolidayUpdate {
            get {
                return ResourceManager.GetString("TLHolidayUpdate", resourceCulture);
            }
        }
        
        public static string TLLaborFlatRateDelete {
            get {
                return ResourceManager.GetString("TLLaborFlatRateDelete", resourceCulture);
            }
        }
        
        public static string TLLaborFlatRateGet {
            get {
                return ResourceManager.GetString("TLLaborFlatRateGet", resourceCulture);
            }
        }
        
        public static string TLLaborFlatRateInfoGet {
            get {
                return ResourceManager.GetString("TLLaborFlatRateInfoGet", resourceCulture);
            }
        }
        
        public static string TLLaborFlatRateInfoListGet {
            get {
                return ResourceManager.GetString("TLLaborFlatRateInfoListGet", resourceCulture);
            }
        }
        
        public static string TLLaborFlatRateNew {
            get {
                return ResourceManager.GetString("TLLaborFlatRateNew", resourceCulture);
            }
        }
        
        public static string TLLaborFlatRateUpdate {
            get {
                return ResourceManager.GetString("TLLaborFlatRateUpdate", resourceCulture);
            }
        }
        
        public static string TLLaborRateDelete {
            get {
                return ResourceManager.GetString("TLLaborRateDelete", resourceCulture);
            }
        }
        
        public static string TLLaborRateGet {
            get {
                return ResourceManager.GetString("TLLaborRateGet", resourceCulture);
            }
        }
        
        public static string TLLaborRateInfoGet {
            get {
                return ResourceManager.GetString("TLLaborRateInfoGet", resourceCulture);
            }
        }
        
        public static string TLLaborRateInfoListGet {
            get {
                return ResourceManager.GetString("TLLaborRateInfoListGet", resourceCulture);
            }
        }
        
        public static string TLLaborRateNew {
            get {
                return ResourceManager.GetString("TLLaborRateNew", resourceCulture);
            }
        }
        
        public static string TLLaborRateUpdate {
            get {
                return ResourceManager.GetString("TLLaborRateUpdate", resourceCulture);
            }
        }
        
        public static string TLLaborShiftDelete {
            get {
                return ResourceManager.GetString("TLLaborShiftDelete", resourceCulture);
            }
        }
        
        public static string TLLaborShiftGet {
            get {
                return ResourceManager.GetString("TLLaborShiftGet", resourceCulture);
            }
        }
        
        public static string TLLaborShiftInfoGet {
            get {
                return ResourceManager.GetString("TLLaborShiftInfoGet", resourceCulture);
            }
        }
        
        public static string TLLaborShiftInfoListGet {
            get {
                return ResourceManager.GetString("TLLaborShiftInfoListGet", resourceCulture);
            }
        }
        
        public static string TLLaborShiftNew {
            get {
                return ResourceManager.GetString("TLLaborShiftNew", resourceCulture);
            }
        }
        
        public static string TLLaborShiftUpdate {
            get {
                return ResourceManager.GetString("TLLaborShiftUpdate", resourceCulture);
            }
        }
        
        public static string TLLaborStandardDelete {
            get {
                return ResourceManager.GetString("TLLaborStandardDelete", resourceCulture);
            }
        }
        
        public static string TLLaborStandardGet {
            get {
                return ResourceManager.GetString("TLLaborStandardGet", resourceCulture);
            }
        }
        
        public static string TLLaborStandardInfoGet {
            get {
                return ResourceManager.GetString("TLLaborStandardInfoGet", resourceCulture);
            }
        }
        
        public static string TLLaborStandardInfoListGet {
            get {
                return ResourceManager.GetString("TLLaborStandardInfoListGet", resourceCulture);
            }
        }
        
        public static string TLLaborStandardNew {
            get {
                return ResourceManager.GetString("TLLaborStandardNew", resourceCulture);
            }
        }
        
        public static string TLLaborStandardUpdate {
            get {
                return ResourceManager.GetString("TLLaborStandardUpdate", resourceCulture);
            }
        }
        
        public static string TLMaintenanceHistoryDelete {
            get {
                return ResourceManager.GetString("TLMaintenanceHistoryDelete", resourceCulture);
            }
        }
        
        public static string TLMaintenanceHistoryInfoGet {
            get {
                return ResourceManager.GetString("TLMaintenanceHistoryInfoGet", resourceCulture);
            }
        }
        
        public static string TLMaintenanceHistoryInfoListGet {
            get {
                return ResourceManager.GetString("TLMaintenanceHistoryInfoListGet", resourceCulture);
            }
        }
        
        public static string TLMaintenanceHistoryNew {
            get {
                return ResourceManager.GetString("TLMaintenanceHistoryNew", resourceCulture);
            }
        }
        
        public static string TLMaintShopDelete {
            get {
                return ResourceManager.GetString("TLMaintShopDelete", resourceCulture);
            }
        }
        
        public static string TLMaintShopGet {
            get {
                return ResourceManager.GetString("TLMaintShopGet", resourceCulture);
            }
        }
        
        public static string TLMaintShopInfoGet {
            get {
                return ResourceManager.GetString("TLMaintShopInfoGet", resourceCulture);
            }
        }
        
        public static string TLMaintShopInfoListGet {
            get {
                return ResourceManager.GetString("TLMaintShopInfoListGet", resourceCulture);
            }
        }
        
        public static string TLMaintShopNew {
            get {
                return ResourceManager.GetString("TLMaintShopNew", resourceCulture);
            }
        }
        
        public static string TLMaintShopUnavailabilityDelete {
            get {
                return ResourceManager.GetString("TLMaintShopUnavailabilityDelete", resourceCulture);
            }
        }
        
        public static string TLMaintShopUnavailabilityNew {
            get {
                return ResourceManager.GetString("TLMaintShopUnavailabilityNew", resourceCulture);
            }
        }
        
        public static string TLMaintShopUnavailabilityUpdate {
            get {
                return ResourceManager.GetString("TLMaintShopUnavailabilityUpdate", resourceCulture);
            }
        }
        
        public static string TLMaintShopUpdate {
            get {
                return ResourceManager.GetString("TLMaintShopUpdate", resourceCulture);
            }
        }
        
        public static string TLMakeDelete {
            get {
                return ResourceManager.GetString("TLMakeDelete", resourceCulture);
            }
        }
        
        public static string TLMakeGet {
            get {
                return ResourceManager.GetString("TLMakeGet", resourceCulture);
            }
        }
        
        public static string TLMakeInfoGet {
            get {
                return ResourceManager.GetString("TLMakeInfoGet", resourceCulture);
            }
        }
        
        public static string TLMakeInfoListGet {
            get {
                return ResourceManager.GetString("TLMakeInfoListGet", resourceCulture);
            }
        }
        
        public static string TLMakeNew {
            get {
                return ResourceManager.GetString("TLMakeNew", resourceCulture);
            }
        }
        
        public static string TLMakeUpdate {
            get {
                return ResourceManager.GetString("TLMakeUpdate", resourceCulture);
            }
        }
        
        public static string TLManualInvoiceTypeDelete {
            get {
                return ResourceManager.GetString("TLManualInvoiceTypeDelete", resourceCulture);
            }
        }
        
        public static string TLManualInvoiceTypeGet {
            get {
                return ResourceManager.GetString("TLManualInvoiceTypeGet", resourceCulture);
            }
        }
        
        public static string TLManualInvoiceTypeInfoGet {
            get {
                return ResourceManager.GetString("TLManualInvoiceTypeInfoGet", resourceCulture);
            }
        }
        
        public static string TLManualInvoiceTypeInfoListGet {
            get {
                return ResourceManager.GetString("TLManualInvoiceTypeInfoListGet", resourceCulture);
            }
        }
        
        public static string TLManualInvoiceTypeNew {
            get {
                return ResourceManager.GetString("TLManualInvoiceTypeNew", resourceCulture);
            }
        }
        
        public static string TLManualInvoiceTypeUpdate {
            get {
                return ResourceManager.GetString("TLManualInvoiceTypeUpdate", resourceCulture);
            }
        }
        
        public static string TLMergeReasonDelete {
            get {
                return ResourceManager.GetString("TLMergeReasonDelete", resourceCulture);
            }
        }
        
        public static string TLMergeReasonGet {
            get {
                return ResourceManager.GetString("TLMergeReasonGet", resourceCulture);
            }
        }
        
        public static string TLMergeReasonInfoGet {
            get {
                return ResourceManager.GetString("TLMergeReasonInfoGet", resourceCulture);
            }
        }
        
        public static string TLMergeReasonInfoListGet {
            get {
                return ResourceManager.GetString("TLMergeReasonInfoListGet", resourceCulture);
            }
        }
        
        public static string TLMergeReasonNew {
            get {
                return ResourceManager.GetString("TLMergeReasonNew", resourceCulture);
            }
        }
        
        public static string TLMergeReasonUpdate {
            get {
                return ResourceManager.GetString("TLMergeReasonUpdate", resourceCulture);
            }
        }
        
        public static string TLMeterDelete {
            get {
                return ResourceManager.GetString("TLMeterDelete", resourceCulture);
            }
        }
        
        public static string TLMeterGet {
            get {
                return ResourceManager.GetString("TLMeterGet", resourceCulture);
            }
        }
        
        public static string TLMeterInfoGet {
            get {
                return ResourceManager.GetString("TLMeterInfoGet", resourceCulture);
            }
        }
        
        public static string TLMeterInfoListGet {
            get {
                return ResourceManager.GetString("TLMeterInfoListGet", resourceCulture);
            }
        }
        
        public static string TLMeterNew {
            get {
                return ResourceManager.GetString("TLMeterNew", resourceCulture);
            }
        }
        
        public static string TLMeterTypeDelete {
            get {
                return ResourceManager.GetString("TLMeterTypeDelete", resourceCulture);
            }
        }
        
        public static string TLMeterTypeGet {
            get {
                return ResourceManager.GetString("TLMeterTypeGet", resourceCulture);
            }
        }
        
        public static string TLMeterTypeInfoGet {
            get {
                return ResourceManager.GetString("TLMeterTypeInfoGet", resourceCulture);
            }
        }
        
        public static string TLMeterTypeInfoListGet {
            get {
                return ResourceManager.GetString("TLMeterTypeInfoListGet", resourceCulture);
            }
        }
        
        public static string TLMeterTypeInsert {
            get {
                return ResourceManager.GetString("TLMeterTypeInsert", resourceCulture);
            }
        }
        
        public static string TLMeterTypeNew {
            get {
                return ResourceManager.GetString("TLMeterTypeNew", resourceCulture);
            }
        }
        
        public static string TLMeterTypeUpdate {
            get {
                return ResourceManager.GetString("TLMeterTypeUpdate", resourceCulture);
            }
        }
        
        public static string TLMeterUpdate {
            get {
                return ResourceManager.GetString("TLMeterUpdate", resourceCulture);
            }
        }
        
        public static string TLMobileCarrierDelete {
            get {
                return ResourceManager.GetString("TLMobileCarrierDelete", resourceCulture);
            }
        }
        
        public static string TLMobileCarrierGet {
            get {
                return ResourceManager.GetString("TLMobileCarrierGet", resourceCulture);
            }
        }
        
        public static string TLMobileCarrierInfoGet {
            get {
                return ResourceManager.GetString("TLMobileCarrierInfoGet", resourceCulture);
            }
        }
        
        public static string TLMobileCarrierInfoListGet {
            get {
                return ResourceManager.GetString("TLMobileCarrierInfoListGet", resourceCulture);
            }
        }
        
        public static string TLMobileCarrierNew {
            get {
                return ResourceManager.GetString("TLMobileCarrierNew", resourceCulture);
            }
        }
        
        public static string TLMobileCarrierUpdate {
            get {
                return ResourceManager.GetString("TLMobileCarrierUpdate", resourceCulture);
            }
        }
        
        public static string TLModelDelete {
            get {
                return ResourceManager.GetString("TLModelDelete", resourceCulture);
            }
        }
        
        public static string TLModelGet {
            get {
                return ResourceManager.GetString("TLModelGet", resourceCulture);
            }
        }
        
        public static string TLModelInfoGet {
            get {
                return ResourceManager.GetString("TLModelInfoGet", resourceCulture);
            }
        }
        
        public static string TLModelInfoListGet {
            get {
                return ResourceManager.GetString("TLModelInfoListGet", resourceCulture);
            }
        }
        
        public static string TLModelNew {
            get {
                return ResourceManager.GetString("TLModelNew", resourceCulture);
            }
        }
        
        public static string TLModelUpdate {
            get {
                return ResourceManager.GetString("TLModelUpdate", resourceCulture);
            }
        }
        
        public static string TLMonitorGroupDelete {
            get {
                return ResourceManager.GetString("TLMonitorGroupDelete", resourceCulture);
            }
        }
        
        public static string TLMonitorGroupGet {
            get {
                return ResourceManager.GetString("TLMonitorGroupGet", resourceCulture);
            }
        }
        
        public static string TLMonitorGroupInfoGet {
            get {
                return ResourceManager.GetString("TLMonitorGroupInfoGet", resourceCulture);
            }
        }
        
        public static string TLMonitorGroupInfoListGet {
            get {
                return ResourceManager.GetString("TLMonitorGroupInfoListGet", resourceCulture);
            }
        }
        
        public static string TLMonitorGroupNew {
            get {
                return ResourceManager.GetString("TLMonitorGroupNew", resourceCulture);
            }
        }
        
        public static string TLMonitorGroupUpdate {
            get {
                return ResourceManager.GetString("TLMonitorGroupUpdate", resourceCulture);
            }
        }
        
        public static string TLOilDelete {
            get {
                return ResourceManager.GetString("TLOilDelete", resourceCulture);
            }
        }
        
        public static string TLOilGet {
            get {
                return ResourceManager.GetString("TLOilGet", resourceCulture);
            }
        }
        
        public static string TLOilInfoGet {
            get {
                return ResourceManager.GetString("TLOilInfoGet", resourceCulture);
            }
        }
        
        public static string TLOilInfoListGet {
            get {
                return ResourceManager.GetString("TLOilInfoListGet", resourceCulture);
            }
        }
        
        public static string TLOilNew {
            get {
                return ResourceManager.GetString("TLOilNew", resourceCulture);
            }
        }
        
        public static string TLOilUpdate {
            get {
                return ResourceManager.GetString("TLOilUpdate", resourceCulture);
            }
        }
        
        public static string TLOrganizationDelete {
            get {
                return ResourceManager.GetString("TLOrganizationDelete", resourceCulture);
            }
        }
        
        public static string TLOrganizationGet {
            get {
                return ResourceManager.GetString("TLOrganizationGet", resourceCulture);
            }
        }
        
        public static string TLOrganizationInfoGet {
            get {
                return ResourceManager.GetString("TLOrganizationInfoGet", resourceCulture);
            }
        }
        
        public static string TLOrganizationInfoListGet {
            get {
                return ResourceManager.GetString("TLOrganizationInfoListGet", resourceCulture);
            }
        }
        
        public static string TLOrganizationNew {
            get {
                return ResourceManager.GetString("TLOrganizationNew", resourceCulture);
            }
        }
        
        public static string TLOrganizationUpdate {
            get {
                return ResourceManager.GetString("TLOrganizationUpdate", resourceCulture);
            }
        }
        
        public static string TLOtherChargeTypeDelete {
            get {
                return ResourceManager.GetString("TLOtherChargeTypeDelete", resourceCulture);
            }
        }
        
        public static string TLOtherChargeTypeGet {
            get {
                return ResourceManager.GetString("TLOtherChargeTypeGet", resourceCulture);
            }
        }
        
        public static string TLOtherChargeTypeInfoGet {
            get {
                return ResourceManager.GetString("TLOtherChargeTypeInfoGet", resourceCulture);
            }
        }
        
        public static string TLOtherChargeTypeInfoListGet {
            get {
                return ResourceManager.GetString("TLOtherChargeTypeInfoListGet", resourceCulture);
            }
        }
        
        public static string TLOtherChargeTypeNew {
            get {
                return ResourceManager.GetString("TLOtherChargeTypeNew", resourceCulture);
            }
        }
        
        public static string TLOtherChargeTypeUpdate {
            get {
                return ResourceManager.GetString("TLOtherChargeTypeUpdate", resourceCulture);
            }
        }
        
        public static string TLOtherCostTypeDelete {
            get {
                return ResourceManager.GetString("TLOtherCostTypeDelete", resourceCulture);
            }
        }
        
        public static string TLOtherCostTypeGet {
            get {
                return ResourceManager.GetString("TLOtherCostTypeGet", resourceCulture);
            }
        }
        
        public static string TLOtherCostTypeInfoGet {
            get {
                return ResourceManager.GetString("TLOtherCostTypeInfoGet", resourceCulture);
            }
        }
        
        public static string TLOtherCostTypeInfoListGet {
            get {
                return ResourceManager.GetString("TLOtherCostTypeInfoListGet", resourceCulture);
            }
        }
        
        public static string TLOtherCostTypeNew {
            get {
                return ResourceManager.GetString("TLOtherCostTypeNew", resourceCulture);
            }
        }
        
        public static string TLOtherCostTypeUpdate {
            get {
                return ResourceManager.GetString("TLOtherCostTypeUpdate", resourceCulture);
            }
        }
        
        public static string TLPartCategoryDelete {
            get {
                return ResourceManager.GetString("TLPartCategoryDelete", resourceCulture);
            }
        }
        
        public static string TLPartCategoryGet {
            get {
                return ResourceManager.GetString("TLPartCategoryGet", resourceCulture);
            }
        }
    }
}
