namespace FASTER.Application.Common {
    public partial class ExceptionResources {
        
        public static string TLPartCategoryInfoGet {
            get {
                return ResourceManager.GetString("TLPartCategoryInfoGet", resourceCulture);
            }
        }
        
        public static string TLPartCategoryInfoListGet {
            get {
                return ResourceManager.GetString("TLPartCategoryInfoListGet", resourceCulture);
            }
        }
        
        public static string TLPartCategoryNew {
            get {
                return ResourceManager.GetString("TLPartCategoryNew", resourceCulture);
            }
        }
        
        public static string TLPartCategoryUpdate {
            get {
                return ResourceManager.GetString("TLPartCategoryUpdate", resourceCulture);
            }
        }
        
        public static string TLPartCustomSpecCategoryDelete {
            get {
                return ResourceManager.GetString("TLPartCustomSpecCategoryDelete", resourceCulture);
            }
        }
        
        public static string TLPartCustomSpecCategoryGet {
            get {
                return ResourceManager.GetString("TLPartCustomSpecCategoryGet", resourceCulture);
            }
        }
        
        public static string TLPartCustomSpecCategoryInfo {
            get {
                return ResourceManager.GetString("TLPartCustomSpecCategoryInfo", resourceCulture);
            }
        }
        
        public static string TLPartCustomSpecCategoryInfoGet {
            get {
                return ResourceManager.GetString("TLPartCustomSpecCategoryInfoGet", resourceCulture);
            }
        }
        
        public static string TLPartCustomSpecCategoryInfoListGet {
            get {
                return ResourceManager.GetString("TLPartCustomSpecCategoryInfoListGet", resourceCulture);
            }
        }
        
        public static string TLPartCustomSpecCategoryNew {
            get {
                return ResourceManager.GetString("TLPartCustomSpecCategoryNew", resourceCulture);
            }
        }
        
        public static string TLPartCustomSpecCategoryUpdate {
            get {
                return ResourceManager.GetString("TLPartCustomSpecCategoryUpdate", resourceCulture);
            }
        }
        
        public static string TLPartCustomSpecTypeDelete {
            get {
                return ResourceManager.GetString("TLPartCustomSpecTypeDelete", resourceCulture);
            }
        }
        
        public static string TLPartCustomSpecTypeGet {
            get {
                return ResourceManager.GetString("TLPartCustomSpecTypeGet", resourceCulture);
            }
        }
        
        public static string TLPartCustomSpecTypeInfo {
            get {
                return ResourceManager.GetString("TLPartCustomSpecTypeInfo", resourceCulture);
            }
        }
        
        public static string TLPartCustomSpecTypeInfoGet {
            get {
                return ResourceManager.GetString("TLPartCustomSpecTypeInfoGet", resourceCulture);
            }
        }
        
        public static string TLPartCustomSpecTypeInfoListGet {
            get {
                return ResourceManager.GetString("TLPartCustomSpecTypeInfoListGet", resourceCulture);
            }
        }
        
        public static string TLPartCustomSpecTypeNew {
            get {
                return ResourceManager.GetString("TLPartCustomSpecTypeNew", resourceCulture);
            }
        }
        
        public static string TLPartCustomSpecTypeUpdate {
            get {
                return ResourceManager.GetString("TLPartCustomSpecTypeUpdate", resourceCulture);
            }
        }
        
        public static string TLPartPriceAdjustmentReasonDelete {
            get {
                return ResourceManager.GetString("TLPartPriceAdjustmentReasonDelete", resourceCulture);
            }
        }
        
        public static string TLPartPriceAdjustmentReasonGet {
            get {
                return ResourceManager.GetString("TLPartPriceAdjustmentReasonGet", resourceCulture);
            }
        }
        
        public static string TLPartPriceAdjustmentReasonInfoGet {
            get {
                return ResourceManager.GetString("TLPartPriceAdjustmentReasonInfoGet", resourceCulture);
            }
        }
        
        public static string TLPartPriceAdjustmentReasonInfoListGet {
            get {
                return ResourceManager.GetString("TLPartPriceAdjustmentReasonInfoListGet", resourceCulture);
            }
        }
        
        public static string TLPartPriceAdjustmentReasonNew {
            get {
                return ResourceManager.GetString("TLPartPriceAdjustmentReasonNew", resourceCulture);
            }
        }
        
        public static string TLPartPriceAdjustmentReasonUpdate {
            get {
                return ResourceManager.GetString("TLPartPriceAdjustmentReasonUpdate", resourceCulture);
            }
        }
        
        public static string TLPartTypeDelete {
            get {
                return ResourceManager.GetString("TLPartTypeDelete", resourceCulture);
            }
        }
        
        public static string TLPartTypeGet {
            get {
                return ResourceManager.GetString("TLPartTypeGet", resourceCulture);
            }
        }
        
        public static string TLPartTypeInfo {
            get {
                return ResourceManager.GetString("TLPartTypeInfo", resourceCulture);
            }
        }
        
        public static string TLPartTypeInfoList {
            get {
                return ResourceManager.GetString("TLPartTypeInfoList", resourceCulture);
            }
        }
        
        public static string TLPartTypeInfoListGet {
            get {
                return ResourceManager.GetString("TLPartTypeInfoListGet", resourceCulture);
            }
        }
        
        public static string TLPartTypeNew {
            get {
                return ResourceManager.GetString("TLPartTypeNew", resourceCulture);
            }
        }
        
        public static string TLPartTypeUpdate {
            get {
                return ResourceManager.GetString("TLPartTypeUpdate", resourceCulture);
            }
        }
        
        public static string TLPartUnitDelete {
            get {
                return ResourceManager.GetString("TLPartUnitDelete", resourceCulture);
            }
        }
        
        public static string TLPartUnitGet {
            get {
                return ResourceManager.GetString("TLPartUnitGet", resourceCulture);
            }
        }
        
        public static string TLPartUnitInfoGet {
            get {
                return ResourceManager.GetString("TLPartUnitInfoGet", resourceCulture);
            }
        }
        
        public static string TLPartUnitInfoListGet {
            get {
                return ResourceManager.GetString("TLPartUnitInfoListGet", resourceCulture);
            }
        }
        
        public static string TLPartUnitNew {
            get {
                return ResourceManager.GetString("TLPartUnitNew", resourceCulture);
            }
        }
        
        public static string TLPartUnitUpdate {
            get {
                return ResourceManager.GetString("TLPartUnitUpdate", resourceCulture);
            }
        }
        
        public static string TLPartUsageDelete {
            get {
                return ResourceManager.GetString("TLPartUsageDelete", resourceCulture);
            }
        }
        
        public static string TLPartUsageGet {
            get {
                return ResourceManager.GetString("TLPartUsageGet", resourceCulture);
            }
        }
        
        public static string TLPartUsageInfoGet {
            get {
                return ResourceManager.GetString("TLPartUsageInfoGet", resourceCulture);
            }
        }
        
        public static string TLPartUsageInfoList {
            get {
                return ResourceManager.GetString("TLPartUsageInfoList", resourceCulture);
            }
        }
        
        public static string TLPartUsageInfoListGet {
            get {
                return ResourceManager.GetString("TLPartUsageInfoListGet", resourceCulture);
            }
        }
        
        public static string TLPartUsageNew {
            get {
                return ResourceManager.GetString("TLPartUsageNew", resourceCulture);
            }
        }
        
        public static string TLPartUsageUpdate {
            get {
                return ResourceManager.GetString("TLPartUsageUpdate", resourceCulture);
            }
        }
        
        public static string TLPaymentMethodDelete {
            get {
                return ResourceManager.GetString("TLPaymentMethodDelete", resourceCulture);
            }
        }
        
        public static string TLPaymentMethodGet {
            get {
                return ResourceManager.GetString("TLPaymentMethodGet", resourceCulture);
            }
        }
        
        public static string TLPaymentMethodInfoGet {
            get {
                return ResourceManager.GetString("TLPaymentMethodInfoGet", resourceCulture);
            }
        }
        
        public static string TLPaymentMethodInfoListGet {
            get {
                return ResourceManager.GetString("TLPaymentMethodInfoListGet", resourceCulture);
            }
        }
        
        public static string TLPaymentMethodNew {
            get {
                return ResourceManager.GetString("TLPaymentMethodNew", resourceCulture);
            }
        }
        
        public static string TLPaymentMethodUpdate {
            get {
                return ResourceManager.GetString("TLPaymentMethodUpdate", resourceCulture);
            }
        }
        
        public static string TLPaymentTermDelete {
            get {
                return ResourceManager.GetString("TLPaymentTermDelete", resourceCulture);
            }
        }
        
        public static string TLPaymentTermGet {
            get {
                return ResourceManager.GetString("TLPaymentTermGet", resourceCulture);
            }
        }
        
        public static string TLPaymentTermInfoGet {
            get {
                return ResourceManager.GetString("TLPaymentTermInfoGet", resourceCulture);
            }
        }
        
        public static string TLPaymentTermListGet {
            get {
                return ResourceManager.GetString("TLPaymentTermListGet", resourceCulture);
            }
        }
        
        public static string TLPaymentTermNew {
            get {
                return ResourceManager.GetString("TLPaymentTermNew", resourceCulture);
            }
        }
        
        public static string TLPaymentTermUpdate {
            get {
                return ResourceManager.GetString("TLPaymentTermUpdate", resourceCulture);
            }
        }
        
        public static string TLPmDelete {
            get {
                return ResourceManager.GetString("TLPmDelete", resourceCulture);
            }
        }
        
        public static string TLPmGet {
            get {
                return ResourceManager.GetString("TLPmGet", resourceCulture);
            }
        }
        
        public static string TLPmInfoGet {
            get {
                return ResourceManager.GetString("TLPmInfoGet", resourceCulture);
            }
        }
        
        public static string TLPmInfoListGet {
            get {
                return ResourceManager.GetString("TLPmInfoListGet", resourceCulture);
            }
        }
        
        public static string TLPmNew {
            get {
                return ResourceManager.GetString("TLPmNew", resourceCulture);
            }
        }
        
        public static string TLPmUpdate {
            get {
                return ResourceManager.GetString("TLPmUpdate", resourceCulture);
            }
        }
        
        public static string TLPriorityDelete {
            get {
                return ResourceManager.GetString("TLPriorityDelete", resourceCulture);
            }
        }
        
        public static string TLPriorityGet {
            get {
                return ResourceManager.GetString("TLPriorityGet", resourceCulture);
            }
        }
        
        public static string TLPriorityInfoGet {
            get {
                return ResourceManager.GetString("TLPriorityInfoGet", resourceCulture);
            }
        }
        
        public static string TLPriorityInfoListGet {
            get {
                return ResourceManager.GetString("TLPriorityInfoListGet", resourceCulture);
            }
        }
        
        public static string TLPriorityNew {
            get {
                return ResourceManager.GetString("TLPriorityNew", resourceCulture);
            }
        }
        
        public static string TLPriorityUpdate {
            get {
                return ResourceManager.GetString("TLPriorityUpdate", resourceCulture);
            }
        }
        
        public static string TLPumpDelete {
            get {
                return ResourceManager.GetString("TLPumpDelete", resourceCulture);
            }
        }
        
        public static string TLPumpGet {
            get {
                return ResourceManager.GetString("TLPumpGet", resourceCulture);
            }
        }
        
        public static string TLPumpInfoGet {
            get {
                return ResourceManager.GetString("TLPumpInfoGet", resourceCulture);
            }
        }
        
        public static string TLPumpInfoListGet {
            get {
                return ResourceManager.GetString("TLPumpInfoListGet", resourceCulture);
            }
        }
        
        public static string TLPumpNew {
            get {
                return ResourceManager.GetString("TLPumpNew", resourceCulture);
            }
        }
        
        public static string TLPumpUpdate {
            get {
                return ResourceManager.GetString("TLPumpUpdate", resourceCulture);
            }
        }
        
        public static string TLRateOverrideDelete {
            get {
                return ResourceManager.GetString("TLRateOverrideDelete", resourceCulture);
            }
        }
        
        public static string TLRateOverrideGet {
            get {
                return ResourceManager.GetString("TLRateOverrideGet", resourceCulture);
            }
        }
        
        public static string TLRateOverrideInfoGet {
            get {
                return ResourceManager.GetString("TLRateOverrideInfoGet", resourceCulture);
            }
        }
        
        public static string TLRateOverrideInfoListGet {
            get {
                return ResourceManager.GetString("TLRateOverrideInfoListGet", resourceCulture);
            }
        }
        
        public static string TLRateOverrideNew {
            get {
                return ResourceManager.GetString("TLRateOverrideNew", resourceCulture);
            }
        }
        
        public static string TLRateOverrideUpdate {
            get {
                return ResourceManager.GetString("TLRateOverrideUpdate", resourceCulture);
            }
        }
        
        public static string TLRepairActionDelete {
            get {
                return ResourceManager.GetString("TLRepairActionDelete", resourceCulture);
            }
        }
        
        public static string TLRepairActionGet {
            get {
                return ResourceManager.GetString("TLRepairActionGet", resourceCulture);
            }
        }
        
        public static string TLRepairActionInfoGet {
            get {
                return ResourceManager.GetString("TLRepairActionInfoGet", resourceCulture);
            }
        }
        
        public static string TLRepairActionInfoListGet {
            get {
                return ResourceManager.GetString("TLRepairActionInfoListGet", resourceCulture);
            }
        }
        
        public static string TLRepairActionNew {
            get {
                return ResourceManager.GetString("TLRepairActionNew", resourceCulture);
            }
        }
        
        public static string TLRepairActionUpdate {
            get {
                return ResourceManager.GetString("TLRepairActionUpdate", resourceCulture);
            }
        }
        
        public static string TLRepairComponentActionDelete {
            get {
                return ResourceManager.GetString("TLRepairComponentActionDelete", resourceCulture);
            }
        }
        
        public static string TLRepairComponentActionGet {
            get {
                return ResourceManager.GetString("TLRepairComponentActionGet", resourceCulture);
            }
        }
        
        public static string TLRepairComponentActionNew {
            get {
                return ResourceManager.GetString("TLRepairComponentActionNew", resourceCulture);
            }
        }
        
        public static string TLRepairComponentActionUpdate {
            get {
                return ResourceManager.GetString("TLRepairComponentActionUpdate", resourceCulture);
            }
        }
        
        public static string TLRepairComponentDelete {
            get {
                return ResourceManager.GetString("TLRepairComponentDelete", resourceCulture);
            }
        }
        
        public static string TLRepairComponentGet {
            get {
                return ResourceManager.GetString("TLRepairComponentGet", resourceCulture);
            }
        }
        
        public static string TLRepairComponentInfoGet {
            get {
                return ResourceManager.GetString("TLRepairComponentInfoGet", resourceCulture);
            }
        }
        
        public static string TLRepairComponentInfoListGet {
            get {
                return ResourceManager.GetString("TLRepairComponentInfoListGet", resourceCulture);
            }
        }
        
        public static string TLRepairComponentNew {
            get {
                return ResourceManager.GetString("TLRepairComponentNew", resourceCulture);
            }
        }
        
        public static string TLRepairComponentUpdate {
            get {
                return ResourceManager.GetString("TLRepairComponentUpdate", resourceCulture);
            }
        }
        
        public static string TLRepairGroupComponentActionDelete {
            get {
                return ResourceManager.GetString("TLRepairGroupComponentActionDelete", resourceCulture);
            }
        }
        
        public static string TLRepairGroupComponentActionGet {
            get {
                return ResourceManager.GetString("TLRepairGroupComponentActionGet", resourceCulture);
            }
        }
        
        public static string TLRepairGroupComponentActionInfoGet {
            get {
                return ResourceManager.GetString("TLRepairGroupComponentActionInfoGet", resourceCulture);
            }
        }
        
        public static string TLRepairGroupComponentActionInfoListGet {
            get {
                return ResourceManager.GetString("TLRepairGroupComponentActionInfoListGet", resourceCulture);
            }
        }
        
        public static string TLRepairGroupComponentActionListGet {
            get {
                return ResourceManager.GetString("TLRepairGroupComponentActionListGet", resourceCulture);
            }
        }
        
        public static string TLRepairGroupComponentActionListNew {
            get {
                return ResourceManager.GetString("TLRepairGroupComponentActionListNew", resourceCulture);
            }
        }
        
        public static string TLRepairGroupComponentActionListUpdate {
            get {
                return ResourceManager.GetString("TLRepairGroupComponentActionListUpdate", resourceCulture);
            }
        }
        
        public static string TLRepairGroupComponentActionNew {
            get {
                return ResourceManager.GetString("TLRepairGroupComponentActionNew", resourceCulture);
            }
        }
        
        public static string TLRepairGroupComponentActionUpdate {
            get {
                return ResourceManager.GetString("TLRepairGroupComponentActionUpdate", resourceCulture);
            }
        }
        
        public static string TLRepairGroupComponentDelete {
            get {
                return ResourceManager.GetString("TLRepairGroupComponentDelete", resourceCulture);
            }
        }
        
        public static string TLRepairGroupComponentInfoGet {
            get {
                return ResourceManager.GetString("TLRepairGroupComponentInfoGet", resourceCulture);
            }
        }
        
        public static string TLRepairGroupComponentInfoListGet {
            get {
                return ResourceManager.GetString("TLRepairGroupComponentInfoListGet", resourceCulture);
            }
        }
        
        public static string TLRepairGroupComponentListGet {
            get {
                return ResourceManager.GetString("TLRepairGroupComponentListGet", resourceCulture);
            }
        }
        
        public static string TLRepairGroupComponentListNew {
            get {
                return ResourceManager.GetString("TLRepairGroupComponentListNew", resourceCulture);
            }
        }
        
        public static string TLRepairGroupComponentListUpdate {
            get {
                return ResourceManager.GetString("TLRepairGroupComponentListUpdate", resourceCulture);
            }
        }
        
        public static string TLRepairGroupComponentNew {
            get {
                return ResourceManager.GetString("TLRepairGroupComponentNew", resourceCulture);
            }
        }
        
        public static string TLRepairGroupComponentUpdate {
            get {
                return ResourceManager.GetString("TLRepairGroupComponentUpdate", resourceCulture);
            }
        }
        
        public static string TLRepairGroupDelete {
            get {
                return ResourceManager.GetString("TLRepairGroupDelete", resourceCulture);
            }
        }
        
        public static string TLRepairGroupGet {
            get {
                return ResourceManager.GetString("TLRepairGroupGet", resourceCulture);
            }
        }
        
        public static string TLRepairGroupInfoGet {
            get {
                return ResourceManager.GetString("TLRepairGroupInfoGet", resourceCulture);
            }
        }
        
        public static string TLRepairGroupInfoListGet {
            get {
                return ResourceManager.GetString("TLRepairGroupInfoListGet", resourceCulture);
            }
        }
        
        public static string TLRepairGroupNew {
            get {
                return ResourceManager.GetString("TLRepairGroupNew", resourceCulture);
            }
        }
        
        public static string TLRepairGroupUpdate {
            get {
                return ResourceManager.GetString("TLRepairGroupUpdate", resourceCulture);
            }
        }
        
        public static string TLRepairReasonDelete {
            get {
                return ResourceManager.GetString("TLRepairReasonDelete", resourceCulture);
            }
        }
        
        public static string TLRepairReasonGet {
            get {
                return ResourceManager.GetString("TLRepairReasonGet", resourceCulture);
            }
        }
        
        public static string TLRepairReasonInfoGet {
            get {
                return ResourceManager.GetString("TLRepairReasonInfoGet", resourceCulture);
            }
        }
        
        public static string TLRepairReasonInfoListGet {
            get {
                return ResourceManager.GetString("TLRepairReasonInfoListGet", resourceCulture);
            }
        }
        
        public static string TLRepairReasonNew {
            get {
                return ResourceManager.GetString("TLRepairReasonNew", resourceCulture);
            }
        }
        
        public static string TLRepairReasonUpdate {
            get {
                return ResourceManager.GetString("TLRepairReasonUpdate", resourceCulture);
            }
        }
        
        public static string TLRepairRequestDelete {
            get {
                return ResourceManager.GetString("TLRepairRequestDelete", resourceCulture);
            }
        }
        
        public static string TLRepairRequestGet {
            get {
                return ResourceManager.GetString("TLRepairRequestGet", resourceCulture);
            }
        }
        
        public static string TLRepairRequestInfoGet {
            get {
                return ResourceManager.GetString("TLRepairRequestInfoGet", resourceCulture);
            }
        }
        
        public static string TLRepairRequestInfoListGet {
            get {
                return ResourceManager.GetString("TLRepairRequestInfoListGet", resourceCulture);
            }
        }
        
        public static string TLRepairRequestNew {
            get {
                return ResourceManager.GetString("TLRepairRequestNew", resourceCulture);
            }
        }
        
        public static string TLRepairRequestUpdate {
            get {
                return ResourceManager.GetString("TLRepairRequestUpdate", resourceCulture);
            }
        }
        
        public static string TLRepairScheduleDelete {
            get {
                return ResourceManager.GetString("TLRepairScheduleDelete", resourceCulture);
            }
        }
        
        public static string TLRepairScheduleGet {
            get {
                return ResourceManager.GetString("TLRepairScheduleGet", resourceCulture);
            }
        }
        
        public static string TLRepairScheduleInfoGet {
            get {
                return ResourceManager.GetString("TLRepairScheduleInfoGet", resourceCulture);
            }
        }
        
        public static string TLRepairScheduleInfoListGet {
            get {
                return ResourceManager.GetString("TLRepairScheduleInfoListGet", resourceCulture);
            }
        }
        
        public static string TLRepairScheduleNew {
            get {
                return ResourceManager.GetString("TLRepairScheduleNew", resourceCulture);
            }
        }
        
        public static string TLRepairScheduleUpdate {
            get {
                return ResourceManager.GetString("TLRepairScheduleUpdate", resourceCulture);
            }
        }
        
        public static string TLReplaceFundDelete {
            get {
                return ResourceManager.GetString("TLReplaceFundDelete", resourceCulture);
            }
        }
        
        public static string TLReplaceFundGet {
            get {
                return ResourceManager.GetString("TLReplaceFundGet", resourceCulture);
            }
        }
        
        public static string TLReplaceFundInfoGet {
            get {
                return ResourceManager.GetString("TLReplaceFundInfoGet", resourceCulture);
            }
        }
        
        public static string TLReplaceFundInfoListGet {
            get {
                return ResourceManager.GetString("TLReplaceFundInfoListGet", resourceCulture);
            }
        }
        
        public static string TLReplaceFundNew {
            get {
                return ResourceManager.GetString("TLReplaceFundNew", resourceCulture);
            }
        }
        
        public static string TLReplaceFundUpdate {
            get {
                return ResourceManager.GetString("TLReplaceFundUpdate", resourceCulture);
            }
        }
        
        public static string TLReplaceGroupDelete {
            get {
                return ResourceManager.GetString("TLReplaceGroupDelete", resourceCulture);
            }
        }
        
        public static string TLReplaceGroupGet {
            get {
                return ResourceManager.GetString("TLReplaceGroupGet", resourceCulture);
            }
        }
        
        public static string TLReplaceGroupInfoGet {
            get {
                return ResourceManager.GetString("TLReplaceGroupInfoGet", resourceCulture);
            }
        }
        
        public static string TLReplaceGroupInfoListGet {
            get {
                return ResourceManager.GetString("TLReplaceGroupInfoListGet", resourceCulture);
            }
        }
        
        public static string TLReplaceGroupNew {
            get {
                return ResourceManager.GetString("TLReplaceGroupNew", resourceCulture);
            }
        }
        
        public static string TLReplaceGroupUpdate {
            get {
                return ResourceManager.GetString("TLReplaceGroupUpdate", resourceCulture);
            }
        }
        
        public static string TLReturnReasonDelete {
            get {
                return ResourceManager.GetString("TLReturnReasonDelete", resourceCulture);
            }
        }
        
        public static string TLReturnReasonGet {
            get {
                return ResourceManager.GetString("TLReturnReasonGet", resourceCulture);
            }
        }
        
        public static string TLReturnReasonNew {
            get {
                return ResourceManager.GetString("TLReturnReasonNew", resourceCulture);
            }
        }
        
        public static string TLReturnReasonUpdate {
            get {
                return ResourceManager.GetString("TLReturnReasonUpdate", resourceCulture);
            }
        }
        
        public static string TLSaDelete {
            get {
                return ResourceManager.GetString("TLSaDelete", resourceCulture);
            }
        }
        
        public static string TLSaGet {
            get {
                return ResourceManager.GetString("TLSaGet", resourceCulture);
            }
        }
        
        public static string TLSaInfoGet {
            get {
                return ResourceManager.GetString("TLSaInfoGet", resourceCulture);
            }
        }
        
        public static string TLSaInfoListGet {
            get {
                return ResourceManager.GetString("TLSaInfoListGet", resourceCulture);
            }
        }
        
        public static string TLSaNew {
            get {
                return ResourceManager.GetString("TLSaNew", resourceCulture);
            }
        }
        
        public static string TLSaUpdate {
            get {
                return ResourceManager.GetString("TLSaUpdate", resourceCulture);
            }
        }
        
        public static string TLShippingLocationDelete {
            get {
                return ResourceManager.GetString("TLShippingLocationDelete", resourceCulture);
            }
        }
        
        public static string TLShippingLocationGet {
            get {
                return ResourceManager.GetString("TLShippingLocationGet", resourceCulture);
            }
        }
        
        public static string TLShippingLocationInfoGet {
            get {
                return ResourceManager.GetString("TLShippingLocationInfoGet", resourceCulture);
            }
        }
        
        public static string TLShippingLocationInfoListGet {
            get {
                return ResourceManager.GetString("TLShippingLocationInfoListGet", resourceCulture);
            }
        }
        
        public static string TLShippingLocationNew {
            get {
                return ResourceManager.GetString("TLShippingLocationNew", resourceCulture);
            }
        }
        
        public static string TLShippingLocationUpdate {
            get {
                return ResourceManager.GetString("TLShippingLocationUpdate", resourceCulture);
            }
        }
        
        public static string TLSiteDelete {
            get {
                return ResourceManager.GetString("TLSiteDelete", resourceCulture);
            }
        }
        
        public static string TLSiteGet {
            get {
                return ResourceManager.GetString("TLSiteGet", resourceCulture);
            }
        }
        
        public static string TLSiteInfoGet {
            get {
                return ResourceManager.GetString("TLSiteInfoGet", resourceCulture);
            }
        }
        
        public static string TLSiteInfoListGet {
            get {
                return ResourceManager.GetString("TLSiteInfoListGet", resourceCulture);
            }
        }
        
        public static string TLSiteNew {
            get {
                return ResourceManager.GetString("TLSiteNew", resourceCulture);
            }
        }
        
        public static string TLSiteUpdate {
            get {
                return ResourceManager.GetString("TLSiteUpdate", resourceCulture);
            }
        }
        
        public static string TLStoreroomDelete {
            get {
                return ResourceManager.GetString("TLStoreroomDelete", resourceCulture);
            }
        }
        
        public static string TLStoreroomGet {
            get {
                return ResourceManager.GetString("TLStoreroomGet", resourceCulture);
            }
        }
        
        public static string TLStoreroomInfoGet {
            get {
                return ResourceManager.GetString("TLStoreroomInfoGet", resourceCulture);
            }
        }
        
        public static string TLStoreroomInfoListGet {
            get {
                return ResourceManager.GetString("TLStoreroomInfoListGet", resourceCulture);
            }
        }
        
        public static string TLStoreroomNew {
            get {
                return ResourceManager.GetString("TLStoreroomNew", resourceCulture);
            }
        }
        
        public static string TLStoreroomUpdate {
            get {
                return ResourceManager.GetString("TLStoreroomUpdate", resourceCulture);
            }
        }
        
        public static string TLTaxCodeDelete {
            get {
                return ResourceManager.GetString("TLTaxCodeDelete", resourceCulture);
            }
        }
        
        public static string TLTaxCodeGet {
            get {
                return ResourceManager.GetString("TLTaxCodeGet", resourceCulture);
            }
        }
        
        public static string TLTaxCodeInfoGet {
            get {
                return ResourceManager.GetString("TLTaxCodeInfoGet", resourceCulture);
            }
        }
        
        public static string TLTaxCodeInfoListGet {
            get {
                return ResourceManager.GetString("TLTaxCodeInfoListGet", resourceCulture);
            }
        }
        
        public static string TLTaxCodeNew {
            get {
                return ResourceManager.GetString("TLTaxCodeNew", resourceCulture);
            }
        }
        
        public static string TLTaxCodeUpdate {
            get {
                return ResourceManager.GetString("TLTaxCodeUpdate", resourceCulture);
            }
        }
        
        public static string TLTaxLineDelete {
            get {
                return ResourceManager.GetString("TLTaxLineDelete", resourceCulture);
            }
        }
        
        public static string TLTaxLineGet {
            get {
                return ResourceManager.GetString("TLTaxLineGet", resourceCulture);
            }
        }
        
        public static string TLTaxLineInfoGet {
            get {
                return ResourceManager.GetString("TLTaxLineInfoGet", resourceCulture);
            }
        }
        
        public static string TLTaxLineInfoListGet {
            get {
                return ResourceManager.GetString("TLTaxLineInfoListGet", resourceCulture);
            }
        }
        
        public static string TLTaxLineNew {
            get {
                return ResourceManager.GetString("TLTaxLineNew", resourceCulture);
            }
        }
        
        public static string TLTaxLineUpdate {
            get {
                return ResourceManager.GetString("TLTaxLineUpdate", resourceCulture);
            }
        }
        
        public static string TLTechnicianDelete {
            get {
                return ResourceManager.GetString("TLTechnicianDelete", resourceCulture);
            }
        }
        
        public static string TLTechnicianGet {
            get {
                return ResourceManager.GetString("TLTechnicianGet", resourceCulture);
            }
        }
        
        public static string TLTechnicianInfoGet {
            get {
                return ResourceManager.GetString("TLTechnicianInfoGet", resourceCulture);
            }
        }
        
        public static string TLTechnicianInfoListGet {
            get {
                return ResourceManager.GetString("TLTechnicianInfoListGet", resourceCulture);
            }
        }
        
        public static string TLTechnicianNew {
            get {
                return ResourceManager.GetString("TLTechnicianNew", resourceCulture);
            }
        }
        
        public static string TLTechnicianRepairCategoryDelete {
            get {
                return ResourceManager.GetString("TLTechnicianRepairCategoryDelete", resourceCulture);
            }
        }
        
        public static string TLTechnicianRepairCategoryGet {
            get {
                return ResourceManager.GetString("TLTechnicianRepairCategoryGet", resourceCulture);
            }
        }
        
        public static string TLTechnicianRepairCategoryInfoGet {
            get {
                return ResourceManager.GetString("TLTechnicianRepairCategoryInfoGet", resourceCulture);
            }
        }
        
        public static string TLTechnicianRepairCategoryNew {
            get {
                return ResourceManager.GetString("TLTechnicianRepairCategoryNew", resourceCulture);
            }
        }
        
        public static string TLTechnicianRepairCategoryUpdate {
            get {
                return ResourceManager.GetString("TLTechnicianRepairCategoryUpdate", resourceCulture);
            }
        }
        
        public static string TLTechnicianThumbnailImageUpdate {
            get {
                return ResourceManager.GetString("TLTechnicianThumbnailImageUpdate", resourceCulture);
            }
        }
        
        public static string TLTechnicianUpdate {
            get {
                return ResourceManager.GetString("TLTechnicianUpdate", resourceCulture);
            }
        }
        
        public static string TLTireDelete {
            get {
                return ResourceManager.GetString("TLTireDelete", resourceCulture);
            }
        }
        
        public static string TLTireGet {
            get {
                return ResourceManager.GetString("TLTireGet", resourceCulture);
            }
        }
        
        public static string TLTireInfoGet {
            get {
                return ResourceManager.GetString("TLTireInfoGet", resourceCulture);
            }
        }
        
        public static string TLTireInfoListGet {
            get {
                return ResourceManager.GetString("TLTireInfoListGet", resourceCulture);
            }
        }
        
        public static string TLTireNew {
            get {
                return ResourceManager.GetString("TLTireNew", resourceCulture);
            }
        }
        
        public static string TLTirePositionDelete {
            get {
                return ResourceManager.GetString("TLTirePositionDelete", resourceCulture);
            }
        }
        
        public static string TLTirePositionGet {
            get {
                return ResourceManager.GetString("TLTirePositionGet", resourceCulture);
            }
        }
        
        public static string TLTirePositionInfoGet {
            get {
                return ResourceManager.GetString("TLTirePositionInfoGet", resourceCulture);
            }
        }
        
        public static string TLTirePositionInfoListGet {
            get {
                return ResourceManager.GetString("TLTirePositionInfoListGet", resourceCulture);
            }
        }
        
        public static string TLTirePositionNew {
            get {
                return ResourceManager.GetString("TLTirePositionNew", resourceCulture);
            }
        }
    }
}
