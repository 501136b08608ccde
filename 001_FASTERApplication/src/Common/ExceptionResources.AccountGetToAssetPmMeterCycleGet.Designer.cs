namespace FASTER.Application.Common {
    public partial class ExceptionResources {
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Account..
        /// </summary>
        public static string AccountGet {
            get {
                return ResourceManager.GetString("AccountGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Account Info..
        /// </summary>
        public static string AccountInfoGet {
            get {
                return ResourceManager.GetString("AccountInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while loading Account Info List..
        /// </summary>
        public static string AccountInfoList {
            get {
                return ResourceManager.GetString("AccountInfoList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Account..
        /// </summary>
        public static string AccountNew {
            get {
                return ResourceManager.GetString("AccountNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Account Type..
        /// </summary>
        public static string AccountTypeGet {
            get {
                return ResourceManager.GetString("AccountTypeGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Account..
        /// </summary>
        public static string AccountUpdate {
            get {
                return ResourceManager.GetString("AccountUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Acquisition Email Notification..
        /// </summary>
        public static string AcquisitionEmailNotificationDelete {
            get {
                return ResourceManager.GetString("AcquisitionEmailNotificationDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Acquisition Email Notification..
        /// </summary>
        public static string AcquisitionEmailNotificationNew {
            get {
                return ResourceManager.GetString("AcquisitionEmailNotificationNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Acquisition Planning..
        /// </summary>
        public static string AcquisitionPlanningDelete {
            get {
                return ResourceManager.GetString("AcquisitionPlanningDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Acquisition Planning Info..
        /// </summary>
        public static string AcquisitionPlanningInfoGet {
            get {
                return ResourceManager.GetString("AcquisitionPlanningInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Acquisition Planning..
        /// </summary>
        public static string AcquisitionPlanningNew {
            get {
                return ResourceManager.GetString("AcquisitionPlanningNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Acquisition Planning..
        /// </summary>
        public static string AcquisitionPlanningUpdate {
            get {
                return ResourceManager.GetString("AcquisitionPlanningUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Active Element Info..
        /// </summary>
        public static string ActiveElementInfoGet {
            get {
                return ResourceManager.GetString("ActiveElementInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Active Element..
        /// </summary>
        public static string ActiveElementNew {
            get {
                return ResourceManager.GetString("ActiveElementNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Active Element..
        /// </summary>
        public static string ActiveElementUpdate {
            get {
                return ResourceManager.GetString("ActiveElementUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Active..
        /// </summary>
        public static string ActiveGet {
            get {
                return ResourceManager.GetString("ActiveGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Active Info..
        /// </summary>
        public static string ActiveInfoGet {
            get {
                return ResourceManager.GetString("ActiveInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Active..
        /// </summary>
        public static string ActiveNew {
            get {
                return ResourceManager.GetString("ActiveNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Active..
        /// </summary>
        public static string ActiveUpdate {
            get {
                return ResourceManager.GetString("ActiveUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Adjustment..
        /// </summary>
        public static string AdjustmentDelete {
            get {
                return ResourceManager.GetString("AdjustmentDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Adjustment..
        /// </summary>
        public static string AdjustmentGet {
            get {
                return ResourceManager.GetString("AdjustmentGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Adjustment Info..
        /// </summary>
        public static string AdjustmentInfoGet {
            get {
                return ResourceManager.GetString("AdjustmentInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Adjustment..
        /// </summary>
        public static string AdjustmentNew {
            get {
                return ResourceManager.GetString("AdjustmentNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Adjustment..
        /// </summary>
        public static string AdjustmentUpdate {
            get {
                return ResourceManager.GetString("AdjustmentUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Alert Code Mapping Info..
        /// </summary>
        public static string AlertCodeMappingInfoGet {
            get {
                return ResourceManager.GetString("AlertCodeMappingInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Alert Code Mapping..
        /// </summary>
        public static string AlertCodeMappingNew {
            get {
                return ResourceManager.GetString("AlertCodeMappingNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Alert..
        /// </summary>
        public static string AlertDelete {
            get {
                return ResourceManager.GetString("AlertDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Alert Info..
        /// </summary>
        public static string AlertInfoGet {
            get {
                return ResourceManager.GetString("AlertInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Alert Lookup..
        /// </summary>
        public static string AlertLookupDelete {
            get {
                return ResourceManager.GetString("AlertLookupDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Alert Lookup..
        /// </summary>
        public static string AlertLookupNew {
            get {
                return ResourceManager.GetString("AlertLookupNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Alert Lookup..
        /// </summary>
        public static string AlertLookupUpdate {
            get {
                return ResourceManager.GetString("AlertLookupUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Alert Mapping..
        /// </summary>
        public static string AlertMappingDelete {
            get {
                return ResourceManager.GetString("AlertMappingDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Alert Mapping..
        /// </summary>
        public static string AlertMappingGet {
            get {
                return ResourceManager.GetString("AlertMappingGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Alert Mapping..
        /// </summary>
        public static string AlertMappingNew {
            get {
                return ResourceManager.GetString("AlertMappingNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Alert Mapping..
        /// </summary>
        public static string AlertMappingUpdate {
            get {
                return ResourceManager.GetString("AlertMappingUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Alert Notification Message..
        /// </summary>
        public static string AlertNotificationMessageDelete {
            get {
                return ResourceManager.GetString("AlertNotificationMessageDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Alert Notification Message..
        /// </summary>
        public static string AlertNotificationMessageNew {
            get {
                return ResourceManager.GetString("AlertNotificationMessageNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Alert Notification Message..
        /// </summary>
        public static string AlertNotificationMessageUpdate {
            get {
                return ResourceManager.GetString("AlertNotificationMessageUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Alert..
        /// </summary>
        public static string AlertUpdate {
            get {
                return ResourceManager.GetString("AlertUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Application Settings..
        /// </summary>
        public static string ApplicationSettingsGet {
            get {
                return ResourceManager.GetString("ApplicationSettingsGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Application Settings Info: {0}..
        /// </summary>
        public static string ApplicationSettingsInfoGet {
            get {
                return ResourceManager.GetString("ApplicationSettingsInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Application Settings..
        /// </summary>
        public static string ApplicationSettingsUpdate {
            get {
                return ResourceManager.GetString("ApplicationSettingsUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Asset Acquire..
        /// </summary>
        public static string AssetAcquireDelete {
            get {
                return ResourceManager.GetString("AssetAcquireDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Acquire..
        /// </summary>
        public static string AssetAcquireGet {
            get {
                return ResourceManager.GetString("AssetAcquireGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Asset Acquire..
        /// </summary>
        public static string AssetAcquireNew {
            get {
                return ResourceManager.GetString("AssetAcquireNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Asset Acquire..
        /// </summary>
        public static string AssetAcquireUpdate {
            get {
                return ResourceManager.GetString("AssetAcquireUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Asset Attachment..
        /// </summary>
        public static string AssetAttachmentDelete {
            get {
                return ResourceManager.GetString("AssetAttachmentDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Asset Attachment..
        /// </summary>
        public static string AssetAttachmentNew {
            get {
                return ResourceManager.GetString("AssetAttachmentNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Assetattachment..
        /// </summary>
        public static string AssetattachmentUpdate {
            get {
                return ResourceManager.GetString("AssetattachmentUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Attachmnet..
        /// </summary>
        public static string AssetAttachmnetGet {
            get {
                return ResourceManager.GetString("AssetAttachmnetGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Asset Bill..
        /// </summary>
        public static string AssetBillDelete {
            get {
                return ResourceManager.GetString("AssetBillDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Bill..
        /// </summary>
        public static string AssetBillGet {
            get {
                return ResourceManager.GetString("AssetBillGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Asset Bill..
        /// </summary>
        public static string AssetBillNew {
            get {
                return ResourceManager.GetString("AssetBillNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Asset Bill..
        /// </summary>
        public static string AssetBillUpdate {
            get {
                return ResourceManager.GetString("AssetBillUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Book Value..
        /// </summary>
        public static string AssetBookValueGet {
            get {
                return ResourceManager.GetString("AssetBookValueGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Asset Contact..
        /// </summary>
        public static string AssetContactDelete {
            get {
                return ResourceManager.GetString("AssetContactDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Contact..
        /// </summary>
        public static string AssetContactGet {
            get {
                return ResourceManager.GetString("AssetContactGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Asset Contact..
        /// </summary>
        public static string AssetContactNew {
            get {
                return ResourceManager.GetString("AssetContactNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Asset Contact Role..
        /// </summary>
        public static string AssetContactRoleDelete {
            get {
                return ResourceManager.GetString("AssetContactRoleDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Asset Contact Role..
        /// </summary>
        public static string AssetContactRoleNew {
            get {
                return ResourceManager.GetString("AssetContactRoleNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Asset Contact..
        /// </summary>
        public static string AssetContactUpdate {
            get {
                return ResourceManager.GetString("AssetContactUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Asset Custom Spec..
        /// </summary>
        public static string AssetCustomSpecDelete {
            get {
                return ResourceManager.GetString("AssetCustomSpecDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Custom Spec..
        /// </summary>
        public static string AssetCustomSpecGet {
            get {
                return ResourceManager.GetString("AssetCustomSpecGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Custom Spec Info..
        /// </summary>
        public static string AssetCustomSpecInfoGet {
            get {
                return ResourceManager.GetString("AssetCustomSpecInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Asset Custom Spec..
        /// </summary>
        public static string AssetCustomSpecNew {
            get {
                return ResourceManager.GetString("AssetCustomSpecNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Asset Custom Spec..
        /// </summary>
        public static string AssetCustomSpecUpdate {
            get {
                return ResourceManager.GetString("AssetCustomSpecUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Asset Dispose..
        /// </summary>
        public static string AssetDisposeDelete {
            get {
                return ResourceManager.GetString("AssetDisposeDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Dispose..
        /// </summary>
        public static string AssetDisposeGet {
            get {
                return ResourceManager.GetString("AssetDisposeGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Asset Dispose..
        /// </summary>
        public static string AssetDisposeNew {
            get {
                return ResourceManager.GetString("AssetDisposeNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Asset Dispose..
        /// </summary>
        public static string AssetDisposeUpdate {
            get {
                return ResourceManager.GetString("AssetDisposeUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Asset Engine..
        /// </summary>
        public static string AssetEngineDelete {
            get {
                return ResourceManager.GetString("AssetEngineDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Engine..
        /// </summary>
        public static string AssetEngineGet {
            get {
                return ResourceManager.GetString("AssetEngineGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Asset Engine Idle Hours..
        /// </summary>
        public static string AssetEngineIdleHoursNew {
            get {
                return ResourceManager.GetString("AssetEngineIdleHoursNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Engine Info..
        /// </summary>
        public static string AssetEngineInfoGet {
            get {
                return ResourceManager.GetString("AssetEngineInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Asset Engine..
        /// </summary>
        public static string AssetEngineNew {
            get {
                return ResourceManager.GetString("AssetEngineNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Asset Engine..
        /// </summary>
        public static string AssetEngineUpdate {
            get {
                return ResourceManager.GetString("AssetEngineUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Asset Fuel..
        /// </summary>
        public static string AssetFuelDelete {
            get {
                return ResourceManager.GetString("AssetFuelDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Fuel..
        /// </summary>
        public static string AssetFuelGet {
            get {
                return ResourceManager.GetString("AssetFuelGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Fuel Info..
        /// </summary>
        public static string AssetFuelInfoGet {
            get {
                return ResourceManager.GetString("AssetFuelInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Asset Fuel..
        /// </summary>
        public static string AssetFuelNew {
            get {
                return ResourceManager.GetString("AssetFuelNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Asset Fuel..
        /// </summary>
        public static string AssetFuelUpdate {
            get {
                return ResourceManager.GetString("AssetFuelUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Asset History Detail..
        /// </summary>
        public static string AssetHistoryDetailDelete {
            get {
                return ResourceManager.GetString("AssetHistoryDetailDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset History Detail..
        /// </summary>
        public static string AssetHistoryDetailGet {
            get {
                return ResourceManager.GetString("AssetHistoryDetailGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Asset History Detail..
        /// </summary>
        public static string AssetHistoryDetailNew {
            get {
                return ResourceManager.GetString("AssetHistoryDetailNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while posting asset history..
        /// </summary>
        public static string AssetHistoryException {
            get {
                return ResourceManager.GetString("AssetHistoryException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset History Info..
        /// </summary>
        public static string AssetHistoryInfoGet {
            get {
                return ResourceManager.GetString("AssetHistoryInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving asset maintenance life-to-date history..
        /// </summary>
        public static string AssetHistoryMaintenanceLTD {
            get {
                return ResourceManager.GetString("AssetHistoryMaintenanceLTD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset History Max Year..
        /// </summary>
        public static string AssetHistoryMaxYearGet {
            get {
                return ResourceManager.GetString("AssetHistoryMaxYearGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset History Min Year..
        /// </summary>
        public static string AssetHistoryMinYearGet {
            get {
                return ResourceManager.GetString("AssetHistoryMinYearGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating asset history..
        /// </summary>
        public static string AssetHistoryUpdateException {
            get {
                return ResourceManager.GetString("AssetHistoryUpdateException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Identification..
        /// </summary>
        public static string AssetIdentificationGet {
            get {
                return ResourceManager.GetString("AssetIdentificationGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Asset Identification..
        /// </summary>
        public static string AssetIdentificationNew {
            get {
                return ResourceManager.GetString("AssetIdentificationNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Asset Identification..
        /// </summary>
        public static string AssetIdentificationUpdate {
            get {
                return ResourceManager.GetString("AssetIdentificationUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Info..
        /// </summary>
        public static string AssetInfoGet {
            get {
                return ResourceManager.GetString("AssetInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Asset Key Change..
        /// </summary>
        public static string AssetKeyChangeNew {
            get {
                return ResourceManager.GetString("AssetKeyChangeNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Log Info..
        /// </summary>
        public static string AssetLogInfoGet {
            get {
                return ResourceManager.GetString("AssetLogInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Asset Log..
        /// </summary>
        public static string AssetLogNew {
            get {
                return ResourceManager.GetString("AssetLogNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Asset Mass Update List..
        /// </summary>
        public static string AssetMassUpdateListUpdate {
            get {
                return ResourceManager.GetString("AssetMassUpdateListUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Asset Meter..
        /// </summary>
        public static string AssetMeterDelete {
            get {
                return ResourceManager.GetString("AssetMeterDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Meter..
        /// </summary>
        public static string AssetMeterGet {
            get {
                return ResourceManager.GetString("AssetMeterGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Meter Info..
        /// </summary>
        public static string AssetMeterInfoGet {
            get {
                return ResourceManager.GetString("AssetMeterInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Asset Meter..
        /// </summary>
        public static string AssetMeterNew {
            get {
                return ResourceManager.GetString("AssetMeterNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Meter Transaction..
        /// </summary>
        public static string AssetMeterTransactionGet {
            get {
                return ResourceManager.GetString("AssetMeterTransactionGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Meter Transaction Info..
        /// </summary>
        public static string AssetMeterTransactionInfoGet {
            get {
                return ResourceManager.GetString("AssetMeterTransactionInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Meter Transaction Info List..
        /// </summary>
        public static string AssetMeterTransactionInfoListGet {
            get {
                return ResourceManager.GetString("AssetMeterTransactionInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Asset Meter Transaction..
        /// </summary>
        public static string AssetMeterTransactionNew {
            get {
                return ResourceManager.GetString("AssetMeterTransactionNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Asset Meter Transaction..
        /// </summary>
        public static string AssetMeterTransactionUpdate {
            get {
                return ResourceManager.GetString("AssetMeterTransactionUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Asset Meter..
        /// </summary>
        public static string AssetMeterUpdate {
            get {
                return ResourceManager.GetString("AssetMeterUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Asset..
        /// </summary>
        public static string AssetNew {
            get {
                return ResourceManager.GetString("AssetNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Asset Note..
        /// </summary>
        public static string AssetNoteDelete {
            get {
                return ResourceManager.GetString("AssetNoteDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Note..
        /// </summary>
        public static string AssetNoteGet {
            get {
                return ResourceManager.GetString("AssetNoteGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Note Info..
        /// </summary>
        public static string AssetNoteInfoGet {
            get {
                return ResourceManager.GetString("AssetNoteInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Asset Note..
        /// </summary>
        public static string AssetNoteNew {
            get {
                return ResourceManager.GetString("AssetNoteNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Asset Note..
        /// </summary>
        public static string AssetNoteUpdate {
            get {
                return ResourceManager.GetString("AssetNoteUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Asset Org Utilization..
        /// </summary>
        public static string AssetOrgUtilizationNew {
            get {
                return ResourceManager.GetString("AssetOrgUtilizationNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Asset Parent Child..
        /// </summary>
        public static string AssetParentChildDelete {
            get {
                return ResourceManager.GetString("AssetParentChildDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Parent Child..
        /// </summary>
        public static string AssetParentChildGet {
            get {
                return ResourceManager.GetString("AssetParentChildGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Parent Child Info..
        /// </summary>
        public static string AssetParentChildInfoGet {
            get {
                return ResourceManager.GetString("AssetParentChildInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Asset Parent Child..
        /// </summary>
        public static string AssetParentChildNew {
            get {
                return ResourceManager.GetString("AssetParentChildNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Asset Parent Child..
        /// </summary>
        public static string AssetParentChildUpdate {
            get {
                return ResourceManager.GetString("AssetParentChildUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Asset Parent..
        /// </summary>
        public static string AssetParentDelete {
            get {
                return ResourceManager.GetString("AssetParentDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Parent..
        /// </summary>
        public static string AssetParentGet {
            get {
                return ResourceManager.GetString("AssetParentGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Parent Info..
        /// </summary>
        public static string AssetParentInfoGet {
            get {
                return ResourceManager.GetString("AssetParentInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Asset Parent..
        /// </summary>
        public static string AssetParentNew {
            get {
                return ResourceManager.GetString("AssetParentNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Asset Parent..
        /// </summary>
        public static string AssetParentUpdate {
            get {
                return ResourceManager.GetString("AssetParentUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while inserting Asset Pm Cycle..
        /// </summary>
        public static string AssetPmCycleInsert {
            get {
                return ResourceManager.GetString("AssetPmCycleInsert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Asset Pm Date Cycle..
        /// </summary>
        public static string AssetPmDateCycleDelete {
            get {
                return ResourceManager.GetString("AssetPmDateCycleDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Pm Date Cycle..
        /// </summary>
        public static string AssetPmDateCycleGet {
            get {
                return ResourceManager.GetString("AssetPmDateCycleGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Asset Pm Date Cycle..
        /// </summary>
        public static string AssetPmDateCycleNew {
            get {
                return ResourceManager.GetString("AssetPmDateCycleNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Asset Pm Date Cycle..
        /// </summary>
        public static string AssetPmDateCycleUpdate {
            get {
                return ResourceManager.GetString("AssetPmDateCycleUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Asset Pm..
        /// </summary>
        public static string AssetPmDelete {
            get {
                return ResourceManager.GetString("AssetPmDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Asset Pm Fuel Cycle..
        /// </summary>
        public static string AssetPmFuelCycleDelete {
            get {
                return ResourceManager.GetString("AssetPmFuelCycleDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Pm Fuel Cycle..
        /// </summary>
        public static string AssetPmFuelCycleGet {
            get {
                return ResourceManager.GetString("AssetPmFuelCycleGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Asset Pm Fuel Cycle..
        /// </summary>
        public static string AssetPmFuelCycleNew {
            get {
                return ResourceManager.GetString("AssetPmFuelCycleNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Asset Pm Fuel Cycle..
        /// </summary>
        public static string AssetPmFuelCycleUpdate {
            get {
                return ResourceManager.GetString("AssetPmFuelCycleUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Pm..
        /// </summary>
        public static string AssetPmGet {
            get {
                return ResourceManager.GetString("AssetPmGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Pm Info..
        /// </summary>
        public static string AssetPmInfoGet {
            get {
                return ResourceManager.GetString("AssetPmInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Asset Pm Meter Cycle..
        /// </summary>
        public static string AssetPmMeterCycleDelete {
            get {
                return ResourceManager.GetString("AssetPmMeterCycleDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Asset Pm Meter Cycle..
        /// </summary>
        public static string AssetPmMeterCycleGet {
            get {
                return ResourceManager.GetString("AssetPmMeterCycleGet", resourceCulture);
            }
        }
    }
}
