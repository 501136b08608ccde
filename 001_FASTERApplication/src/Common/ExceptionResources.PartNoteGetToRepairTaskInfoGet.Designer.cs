namespace FASTER.Application.Common {
    public partial class ExceptionResources {

        public static string PartNoteGet {
            get {
                return ResourceManager.GetString("PartNoteGet", resourceCulture);
            }
        }
        
        public static string PartNoteInfoGet {
            get {
                return ResourceManager.GetString("PartNoteInfoGet", resourceCulture);
            }
        }
        
        public static string PartNoteInfoListGet {
            get {
                return ResourceManager.GetString("PartNoteInfoListGet", resourceCulture);
            }
        }
        
        public static string PartNoteNew {
            get {
                return ResourceManager.GetString("PartNoteNew", resourceCulture);
            }
        }
        
        public static string PartNoteUpdate {
            get {
                return ResourceManager.GetString("PartNoteUpdate", resourceCulture);
            }
        }
        
        public static string PartOrderCancel {
            get {
                return ResourceManager.GetString("PartOrderCancel", resourceCulture);
            }
        }
        
        public static string PartOrderDelete {
            get {
                return ResourceManager.GetString("PartOrderDelete", resourceCulture);
            }
        }
        
        public static string PartOrderGet {
            get {
                return ResourceManager.GetString("PartOrderGet", resourceCulture);
            }
        }
        
        public static string PartOrderInfoListGet {
            get {
                return ResourceManager.GetString("PartOrderInfoListGet", resourceCulture);
            }
        }
        
        public static string PartOrderNew {
            get {
                return ResourceManager.GetString("PartOrderNew", resourceCulture);
            }
        }
        
        public static string PartOrderSearchInfoListGet {
            get {
                return ResourceManager.GetString("PartOrderSearchInfoListGet", resourceCulture);
            }
        }
        
        public static string PartOrderUpdate {
            get {
                return ResourceManager.GetString("PartOrderUpdate", resourceCulture);
            }
        }
        
        public static string PartOtherChargeDelete {
            get {
                return ResourceManager.GetString("PartOtherChargeDelete", resourceCulture);
            }
        }
        
        public static string PartOtherChargeGet {
            get {
                return ResourceManager.GetString("PartOtherChargeGet", resourceCulture);
            }
        }
        
        public static string PartOtherChargeInfoGet {
            get {
                return ResourceManager.GetString("PartOtherChargeInfoGet", resourceCulture);
            }
        }
        
        public static string PartOtherChargeNew {
            get {
                return ResourceManager.GetString("PartOtherChargeNew", resourceCulture);
            }
        }
        
        public static string PartOtherChargeUpdate {
            get {
                return ResourceManager.GetString("PartOtherChargeUpdate", resourceCulture);
            }
        }
        
        public static string PartPriceAdjustmentDelete {
            get {
                return ResourceManager.GetString("PartPriceAdjustmentDelete", resourceCulture);
            }
        }
        
        public static string PartPriceAdjustmentGet {
            get {
                return ResourceManager.GetString("PartPriceAdjustmentGet", resourceCulture);
            }
        }
        
        public static string PartPriceAdjustmentInfoGet {
            get {
                return ResourceManager.GetString("PartPriceAdjustmentInfoGet", resourceCulture);
            }
        }
        
        public static string PartPriceAdjustmentInfoListGet {
            get {
                return ResourceManager.GetString("PartPriceAdjustmentInfoListGet", resourceCulture);
            }
        }
        
        public static string PartPriceAdjustmentNew {
            get {
                return ResourceManager.GetString("PartPriceAdjustmentNew", resourceCulture);
            }
        }
        
        public static string PartPriceAdjustmentUpdate {
            get {
                return ResourceManager.GetString("PartPriceAdjustmentUpdate", resourceCulture);
            }
        }
        
        public static string PartPriceSettingDelete {
            get {
                return ResourceManager.GetString("PartPriceSettingDelete", resourceCulture);
            }
        }
        
        public static string PartPriceSettingGet {
            get {
                return ResourceManager.GetString("PartPriceSettingGet", resourceCulture);
            }
        }
        
        public static string PartPriceSettingInfoGet {
            get {
                return ResourceManager.GetString("PartPriceSettingInfoGet", resourceCulture);
            }
        }
        
        public static string PartPriceSettingNew {
            get {
                return ResourceManager.GetString("PartPriceSettingNew", resourceCulture);
            }
        }
        
        public static string PartPriceSettingUpdate {
            get {
                return ResourceManager.GetString("PartPriceSettingUpdate", resourceCulture);
            }
        }
        
        public static string PartReceiveCountInfoListGet {
            get {
                return ResourceManager.GetString("PartReceiveCountInfoListGet", resourceCulture);
            }
        }
        
        public static string PartReceiveSearchInfoListGet {
            get {
                return ResourceManager.GetString("PartReceiveSearchInfoListGet", resourceCulture);
            }
        }
        
        public static string PartRequestDelete {
            get {
                return ResourceManager.GetString("PartRequestDelete", resourceCulture);
            }
        }
        
        public static string PartRequestGet {
            get {
                return ResourceManager.GetString("PartRequestGet", resourceCulture);
            }
        }
        
        public static string PartRequestInfoGet {
            get {
                return ResourceManager.GetString("PartRequestInfoGet", resourceCulture);
            }
        }
        
        public static string PartRequestInfoListGet {
            get {
                return ResourceManager.GetString("PartRequestInfoListGet", resourceCulture);
            }
        }
        
        public static string PartRequestNew {
            get {
                return ResourceManager.GetString("PartRequestNew", resourceCulture);
            }
        }
        
        public static string PartRequestUpdate {
            get {
                return ResourceManager.GetString("PartRequestUpdate", resourceCulture);
            }
        }
        
        public static string PartSearchInfoListGet {
            get {
                return ResourceManager.GetString("PartSearchInfoListGet", resourceCulture);
            }
        }
        
        public static string PartsIssueDelete {
            get {
                return ResourceManager.GetString("PartsIssueDelete", resourceCulture);
            }
        }
        
        public static string PartsIssueGet {
            get {
                return ResourceManager.GetString("PartsIssueGet", resourceCulture);
            }
        }
        
        public static string PartsIssueInfoGet {
            get {
                return ResourceManager.GetString("PartsIssueInfoGet", resourceCulture);
            }
        }
        
        public static string PartsIssueInfoListGet {
            get {
                return ResourceManager.GetString("PartsIssueInfoListGet", resourceCulture);
            }
        }
        
        public static string PartsIssueNew {
            get {
                return ResourceManager.GetString("PartsIssueNew", resourceCulture);
            }
        }
        
        public static string PartsIssueUpdate {
            get {
                return ResourceManager.GetString("PartsIssueUpdate", resourceCulture);
            }
        }
        
        public static string PartsMassUpdateGet {
            get {
                return ResourceManager.GetString("PartsMassUpdateGet", resourceCulture);
            }
        }
        
        public static string PartsMassUpdateInfoListGet {
            get {
                return ResourceManager.GetString("PartsMassUpdateInfoListGet", resourceCulture);
            }
        }
        
        public static string PartsMassUpdateListUpdate {
            get {
                return ResourceManager.GetString("PartsMassUpdateListUpdate", resourceCulture);
            }
        }
        
        public static string PartsSettingsInfoGet {
            get {
                return ResourceManager.GetString("PartsSettingsInfoGet", resourceCulture);
            }
        }
        
        public static string PartsSettingsNew {
            get {
                return ResourceManager.GetString("PartsSettingsNew", resourceCulture);
            }
        }
        
        public static string PartStockSettingDelete {
            get {
                return ResourceManager.GetString("PartStockSettingDelete", resourceCulture);
            }
        }
        
        public static string PartStockSettingGet {
            get {
                return ResourceManager.GetString("PartStockSettingGet", resourceCulture);
            }
        }
        
        public static string PartStockSettingInfoGet {
            get {
                return ResourceManager.GetString("PartStockSettingInfoGet", resourceCulture);
            }
        }
        
        public static string PartStockSettingInfoListGet {
            get {
                return ResourceManager.GetString("PartStockSettingInfoListGet", resourceCulture);
            }
        }
        
        public static string PartStockSettingNew {
            get {
                return ResourceManager.GetString("PartStockSettingNew", resourceCulture);
            }
        }
        
        public static string PartStockSettingUpdate {
            get {
                return ResourceManager.GetString("PartStockSettingUpdate", resourceCulture);
            }
        }
        
        public static string PartSubsituteDelete {
            get {
                return ResourceManager.GetString("PartSubsituteDelete", resourceCulture);
            }
        }
        
        public static string PartSubstituteGet {
            get {
                return ResourceManager.GetString("PartSubstituteGet", resourceCulture);
            }
        }
        
        public static string PartSubstituteInfoGet {
            get {
                return ResourceManager.GetString("PartSubstituteInfoGet", resourceCulture);
            }
        }
        
        public static string PartSubstituteInfoListGet {
            get {
                return ResourceManager.GetString("PartSubstituteInfoListGet", resourceCulture);
            }
        }
        
        public static string PartSubstituteListUpdate {
            get {
                return ResourceManager.GetString("PartSubstituteListUpdate", resourceCulture);
            }
        }
        
        public static string PartSubstituteNew {
            get {
                return ResourceManager.GetString("PartSubstituteNew", resourceCulture);
            }
        }
        
        public static string PartSubstituteUpdate {
            get {
                return ResourceManager.GetString("PartSubstituteUpdate", resourceCulture);
            }
        }
        
        public static string PartTransferDelete {
            get {
                return ResourceManager.GetString("PartTransferDelete", resourceCulture);
            }
        }
        
        public static string PartTransferGet {
            get {
                return ResourceManager.GetString("PartTransferGet", resourceCulture);
            }
        }
        
        public static string PartTransferInfoListGet {
            get {
                return ResourceManager.GetString("PartTransferInfoListGet", resourceCulture);
            }
        }
        
        public static string PartTransferNew {
            get {
                return ResourceManager.GetString("PartTransferNew", resourceCulture);
            }
        }
        
        public static string PartTransferUpdate {
            get {
                return ResourceManager.GetString("PartTransferUpdate", resourceCulture);
            }
        }
        
        public static string PartUpdate {
            get {
                return ResourceManager.GetString("PartUpdate", resourceCulture);
            }
        }
        
        public static string PartUsageDelete {
            get {
                return ResourceManager.GetString("PartUsageDelete", resourceCulture);
            }
        }
        
        public static string PartUsageGet {
            get {
                return ResourceManager.GetString("PartUsageGet", resourceCulture);
            }
        }
        
        public static string PartUsageInfoGet {
            get {
                return ResourceManager.GetString("PartUsageInfoGet", resourceCulture);
            }
        }
        
        public static string PartUsageInfoList {
            get {
                return ResourceManager.GetString("PartUsageInfoList", resourceCulture);
            }
        }
        
        public static string PartUsageNew {
            get {
                return ResourceManager.GetString("PartUsageNew", resourceCulture);
            }
        }
        
        public static string PartUsageUpdate {
            get {
                return ResourceManager.GetString("PartUsageUpdate", resourceCulture);
            }
        }
        
        public static string PartVarianceDelete {
            get {
                return ResourceManager.GetString("PartVarianceDelete", resourceCulture);
            }
        }
        
        public static string PartVarianceGet {
            get {
                return ResourceManager.GetString("PartVarianceGet", resourceCulture);
            }
        }
        
        public static string PartVarianceNew {
            get {
                return ResourceManager.GetString("PartVarianceNew", resourceCulture);
            }
        }
        
        public static string PartVarianceUpdate {
            get {
                return ResourceManager.GetString("PartVarianceUpdate", resourceCulture);
            }
        }
        
        public static string PartWarrantyDelete {
            get {
                return ResourceManager.GetString("PartWarrantyDelete", resourceCulture);
            }
        }
        
        public static string PartWarrantyGet {
            get {
                return ResourceManager.GetString("PartWarrantyGet", resourceCulture);
            }
        }
        
        public static string PartWarrantyInfoGet {
            get {
                return ResourceManager.GetString("PartWarrantyInfoGet", resourceCulture);
            }
        }
        
        public static string PartWarrantyInfoListGet {
            get {
                return ResourceManager.GetString("PartWarrantyInfoListGet", resourceCulture);
            }
        }
        
        public static string PartWarrantyNew {
            get {
                return ResourceManager.GetString("PartWarrantyNew", resourceCulture);
            }
        }
        
        public static string PartWarrantyUpdate {
            get {
                return ResourceManager.GetString("PartWarrantyUpdate", resourceCulture);
            }
        }
        
        public static string PayableGet {
            get {
                return ResourceManager.GetString("PayableGet", resourceCulture);
            }
        }
        
        public static string PayableInfoGet {
            get {
                return ResourceManager.GetString("PayableInfoGet", resourceCulture);
            }
        }
        
        public static string PayableInvoiceNumberInfoGet {
            get {
                return ResourceManager.GetString("PayableInvoiceNumberInfoGet", resourceCulture);
            }
        }
        
        public static string PayableInvoiceTypeInfoGet {
            get {
                return ResourceManager.GetString("PayableInvoiceTypeInfoGet", resourceCulture);
            }
        }
        
        public static string PayableInvoiceVendorsInfoGet {
            get {
                return ResourceManager.GetString("PayableInvoiceVendorsInfoGet", resourceCulture);
            }
        }
        
        public static string PayableNew {
            get {
                return ResourceManager.GetString("PayableNew", resourceCulture);
            }
        }
        
        public static string PendingRepairAssetDelete {
            get {
                return ResourceManager.GetString("PendingRepairAssetDelete", resourceCulture);
            }
        }
        
        public static string PendingRepairAssetGet {
            get {
                return ResourceManager.GetString("PendingRepairAssetGet", resourceCulture);
            }
        }
        
        public static string PendingRepairAssetInfoGet {
            get {
                return ResourceManager.GetString("PendingRepairAssetInfoGet", resourceCulture);
            }
        }
        
        public static string PendingRepairAssetInfoListGet {
            get {
                return ResourceManager.GetString("PendingRepairAssetInfoListGet", resourceCulture);
            }
        }
        
        public static string PendingRepairAssetNew {
            get {
                return ResourceManager.GetString("PendingRepairAssetNew", resourceCulture);
            }
        }
        
        public static string PendingRepairAssetUpdate {
            get {
                return ResourceManager.GetString("PendingRepairAssetUpdate", resourceCulture);
            }
        }
        
        public static string PendingRepairDelete {
            get {
                return ResourceManager.GetString("PendingRepairDelete", resourceCulture);
            }
        }
        
        public static string PendingRepairGet {
            get {
                return ResourceManager.GetString("PendingRepairGet", resourceCulture);
            }
        }
        
        public static string PendingRepairInfoGet {
            get {
                return ResourceManager.GetString("PendingRepairInfoGet", resourceCulture);
            }
        }
        
        public static string PendingRepairInfoListGet {
            get {
                return ResourceManager.GetString("PendingRepairInfoListGet", resourceCulture);
            }
        }
        
        public static string PendingRepairNew {
            get {
                return ResourceManager.GetString("PendingRepairNew", resourceCulture);
            }
        }
        
        public static string PendingRepairUpdate {
            get {
                return ResourceManager.GetString("PendingRepairUpdate", resourceCulture);
            }
        }
        
        public static string PermissionDelete {
            get {
                return ResourceManager.GetString("PermissionDelete", resourceCulture);
            }
        }
        
        public static string PermissionGet {
            get {
                return ResourceManager.GetString("PermissionGet", resourceCulture);
            }
        }
        
        public static string PermissionNew {
            get {
                return ResourceManager.GetString("PermissionNew", resourceCulture);
            }
        }
        
        public static string PermissionUpdate {
            get {
                return ResourceManager.GetString("PermissionUpdate", resourceCulture);
            }
        }
        
        public static string PersonCertificationDelete {
            get {
                return ResourceManager.GetString("PersonCertificationDelete", resourceCulture);
            }
        }
        
        public static string PersonCertificationGet {
            get {
                return ResourceManager.GetString("PersonCertificationGet", resourceCulture);
            }
        }
        
        public static string PersonCertificationInfoGet {
            get {
                return ResourceManager.GetString("PersonCertificationInfoGet", resourceCulture);
            }
        }
        
        public static string PersonCertificationInfoListGet {
            get {
                return ResourceManager.GetString("PersonCertificationInfoListGet", resourceCulture);
            }
        }
        
        public static string PersonCertificationNew {
            get {
                return ResourceManager.GetString("PersonCertificationNew", resourceCulture);
            }
        }
        
        public static string PersonCertificationSearchInfoListGet {
            get {
                return ResourceManager.GetString("PersonCertificationSearchInfoListGet", resourceCulture);
            }
        }
        
        public static string PersonCertificationUpdate {
            get {
                return ResourceManager.GetString("PersonCertificationUpdate", resourceCulture);
            }
        }
        
        public static string PersonDelete {
            get {
                return ResourceManager.GetString("PersonDelete", resourceCulture);
            }
        }
        
        public static string PersonGet {
            get {
                return ResourceManager.GetString("PersonGet", resourceCulture);
            }
        }
        
        public static string PersonInfoGet {
            get {
                return ResourceManager.GetString("PersonInfoGet", resourceCulture);
            }
        }
        
        public static string PersonInfoListGet {
            get {
                return ResourceManager.GetString("PersonInfoListGet", resourceCulture);
            }
        }
        
        public static string PersonNew {
            get {
                return ResourceManager.GetString("PersonNew", resourceCulture);
            }
        }
        
        public static string PersonNotificationAssignmentDelete {
            get {
                return ResourceManager.GetString("PersonNotificationAssignmentDelete", resourceCulture);
            }
        }
        
        public static string PersonNotificationAssignmentNew {
            get {
                return ResourceManager.GetString("PersonNotificationAssignmentNew", resourceCulture);
            }
        }
        
        public static string PersonNotificationFetchFailedMessage {
            get {
                return ResourceManager.GetString("PersonNotificationFetchFailedMessage", resourceCulture);
            }
        }
        
        public static string PersonNotificationSettingsDelete {
            get {
                return ResourceManager.GetString("PersonNotificationSettingsDelete", resourceCulture);
            }
        }
        
        public static string PersonNotificationSettingsNew {
            get {
                return ResourceManager.GetString("PersonNotificationSettingsNew", resourceCulture);
            }
        }
        
        public static string PersonNotificationSettingsUpdate {
            get {
                return ResourceManager.GetString("PersonNotificationSettingsUpdate", resourceCulture);
            }
        }
        
        public static string PersonNotificationUpdateFailedMessage {
            get {
                return ResourceManager.GetString("PersonNotificationUpdateFailedMessage", resourceCulture);
            }
        }
        
        public static string PersonUpdate {
            get {
                return ResourceManager.GetString("PersonUpdate", resourceCulture);
            }
        }
        
        public static string PlannedIndirectLaborDelete {
            get {
                return ResourceManager.GetString("PlannedIndirectLaborDelete", resourceCulture);
            }
        }
        
        public static string PlannedIndirectLaborGet {
            get {
                return ResourceManager.GetString("PlannedIndirectLaborGet", resourceCulture);
            }
        }
        
        public static string PlannedIndirectLaborInfoGet {
            get {
                return ResourceManager.GetString("PlannedIndirectLaborInfoGet", resourceCulture);
            }
        }
        
        public static string PlannedIndirectLaborInfoListGet {
            get {
                return ResourceManager.GetString("PlannedIndirectLaborInfoListGet", resourceCulture);
            }
        }
        
        public static string PlannedIndirectLaborListNew {
            get {
                return ResourceManager.GetString("PlannedIndirectLaborListNew", resourceCulture);
            }
        }
        
        public static string PlannedIndirectLaborListUpdate {
            get {
                return ResourceManager.GetString("PlannedIndirectLaborListUpdate", resourceCulture);
            }
        }
        
        public static string PlannedIndirectLaborNew {
            get {
                return ResourceManager.GetString("PlannedIndirectLaborNew", resourceCulture);
            }
        }
        
        public static string PlannedIndirectLaborUpdate {
            get {
                return ResourceManager.GetString("PlannedIndirectLaborUpdate", resourceCulture);
            }
        }
        
        public static string Pm_HistDelete {
            get {
                return ResourceManager.GetString("Pm_HistDelete", resourceCulture);
            }
        }
        
        public static string Pm_HistGet {
            get {
                return ResourceManager.GetString("Pm_HistGet", resourceCulture);
            }
        }
        
        public static string Pm_HistNew {
            get {
                return ResourceManager.GetString("Pm_HistNew", resourceCulture);
            }
        }
        
        public static string PmComplianceDetailsInfoListGet {
            get {
                return ResourceManager.GetString("PmComplianceDetailsInfoListGet", resourceCulture);
            }
        }
        
        public static string PmComplianceInfoListGet {
            get {
                return ResourceManager.GetString("PmComplianceInfoListGet", resourceCulture);
            }
        }
        
        public static string PmDateCycle_HistNew {
            get {
                return ResourceManager.GetString("PmDateCycle_HistNew", resourceCulture);
            }
        }
        
        public static string PmDateCycleInfoListGet {
            get {
                return ResourceManager.GetString("PmDateCycleInfoListGet", resourceCulture);
            }
        }
        
        public static string PmFuelCycle_HistNew {
            get {
                return ResourceManager.GetString("PmFuelCycle_HistNew", resourceCulture);
            }
        }
        
        public static string PmMeterCycle_HistNew {
            get {
                return ResourceManager.GetString("PmMeterCycle_HistNew", resourceCulture);
            }
        }
        
        public static string PmSchedulerGet {
            get {
                return ResourceManager.GetString("PmSchedulerGet", resourceCulture);
            }
        }
        
        public static string PmSchedulerInfoGet {
            get {
                return ResourceManager.GetString("PmSchedulerInfoGet", resourceCulture);
            }
        }
        
        public static string PmSchedulerNew {
            get {
                return ResourceManager.GetString("PmSchedulerNew", resourceCulture);
            }
        }
        
        public static string PmViewNotAllowed {
            get {
                return ResourceManager.GetString("PmViewNotAllowed", resourceCulture);
            }
        }
        
        public static string PortalConfigurationGet {
            get {
                return ResourceManager.GetString("PortalConfigurationGet", resourceCulture);
            }
        }
        
        public static string PortalConfigurationInfoGet {
            get {
                return ResourceManager.GetString("PortalConfigurationInfoGet", resourceCulture);
            }
        }
        
        public static string PortalConfigurationNew {
            get {
                return ResourceManager.GetString("PortalConfigurationNew", resourceCulture);
            }
        }
        
        public static string PortalConfigurationUpdate {
            get {
                return ResourceManager.GetString("PortalConfigurationUpdate", resourceCulture);
            }
        }
        
        public static string PotentialRepairSearchInfoList {
            get {
                return ResourceManager.GetString("PotentialRepairSearchInfoList", resourceCulture);
            }
        }
        
        public static string ProductTypeGet {
            get {
                return ResourceManager.GetString("ProductTypeGet", resourceCulture);
            }
        }
        
        public static string PurchaseOrderAccountDelete {
            get {
                return ResourceManager.GetString("PurchaseOrderAccountDelete", resourceCulture);
            }
        }
        
        public static string PurchaseOrderAccountGet {
            get {
                return ResourceManager.GetString("PurchaseOrderAccountGet", resourceCulture);
            }
        }
        
        public static string PurchaseOrderAccountInfoGet {
            get {
                return ResourceManager.GetString("PurchaseOrderAccountInfoGet", resourceCulture);
            }
        }
        
        public static string PurchaseOrderAccountInfoListGet {
            get {
                return ResourceManager.GetString("PurchaseOrderAccountInfoListGet", resourceCulture);
            }
        }
        
        public static string PurchaseOrderAccountNew {
            get {
                return ResourceManager.GetString("PurchaseOrderAccountNew", resourceCulture);
            }
        }
        
        public static string PurchaseOrderAccountUpdate {
            get {
                return ResourceManager.GetString("PurchaseOrderAccountUpdate", resourceCulture);
            }
        }
        
        public static string PurchaseOrderNotExistForVendor {
            get {
                return ResourceManager.GetString("PurchaseOrderNotExistForVendor", resourceCulture);
            }
        }
        
        public static string ReceivableInfoGet {
            get {
                return ResourceManager.GetString("ReceivableInfoGet", resourceCulture);
            }
        }
        
        public static string ReceivableInfoListGet {
            get {
                return ResourceManager.GetString("ReceivableInfoListGet", resourceCulture);
            }
        }
        
        public static string ReceivablePaymentDelete {
            get {
                return ResourceManager.GetString("ReceivablePaymentDelete", resourceCulture);
            }
        }
        
        public static string ReceivablePaymentGet {
            get {
                return ResourceManager.GetString("ReceivablePaymentGet", resourceCulture);
            }
        }
        
        public static string ReceivablePaymentInfoGet {
            get {
                return ResourceManager.GetString("ReceivablePaymentInfoGet", resourceCulture);
            }
        }
        
        public static string ReceivablePaymentInfoListGet {
            get {
                return ResourceManager.GetString("ReceivablePaymentInfoListGet", resourceCulture);
            }
        }
        
        public static string ReceivablePaymentNew {
            get {
                return ResourceManager.GetString("ReceivablePaymentNew", resourceCulture);
            }
        }
        
        public static string ReceivablePaymentUpdate {
            get {
                return ResourceManager.GetString("ReceivablePaymentUpdate", resourceCulture);
            }
        }
        
        public static string ReceiveLineItemDelete {
            get {
                return ResourceManager.GetString("ReceiveLineItemDelete", resourceCulture);
            }
        }
        
        public static string ReceiveLineItemGet {
            get {
                return ResourceManager.GetString("ReceiveLineItemGet", resourceCulture);
            }
        }
        
        public static string ReceiveLineItemInfoGet {
            get {
                return ResourceManager.GetString("ReceiveLineItemInfoGet", resourceCulture);
            }
        }
        
        public static string ReceiveLineItemInfoListGet {
            get {
                return ResourceManager.GetString("ReceiveLineItemInfoListGet", resourceCulture);
            }
        }
        
        public static string ReceiveLineItemNew {
            get {
                return ResourceManager.GetString("ReceiveLineItemNew", resourceCulture);
            }
        }
        
        public static string ReceiveLineItemUpdate {
            get {
                return ResourceManager.GetString("ReceiveLineItemUpdate", resourceCulture);
            }
        }
        
        public static string ReceiveOtherChargeDelete {
            get {
                return ResourceManager.GetString("ReceiveOtherChargeDelete", resourceCulture);
            }
        }
        
        public static string ReceiveOtherChargeGet {
            get {
                return ResourceManager.GetString("ReceiveOtherChargeGet", resourceCulture);
            }
        }
        
        public static string ReceiveOtherChargeInfoGet {
            get {
                return ResourceManager.GetString("ReceiveOtherChargeInfoGet", resourceCulture);
            }
        }
        
        public static string ReceiveOtherChargeInfoListGet {
            get {
                return ResourceManager.GetString("ReceiveOtherChargeInfoListGet", resourceCulture);
            }
        }
        
        public static string ReceiveOtherChargeNew {
            get {
                return ResourceManager.GetString("ReceiveOtherChargeNew", resourceCulture);
            }
        }
        
        public static string ReceiveOtherChargeUpdate {
            get {
                return ResourceManager.GetString("ReceiveOtherChargeUpdate", resourceCulture);
            }
        }
        
        public static string RecordNotExist {
            get {
                return ResourceManager.GetString("RecordNotExist", resourceCulture);
            }
        }
        
        public static string ReorderPartSearchInfoListGet {
            get {
                return ResourceManager.GetString("ReorderPartSearchInfoListGet", resourceCulture);
            }
        }
        
        public static string RepairCostCalculation {
            get {
                return ResourceManager.GetString("RepairCostCalculation", resourceCulture);
            }
        }
        
        public static string RepairDelete {
            get {
                return ResourceManager.GetString("RepairDelete", resourceCulture);
            }
        }
        
        public static string RepairDirectChargeGet {
            get {
                return ResourceManager.GetString("RepairDirectChargeGet", resourceCulture);
            }
        }
        
        public static string RepairGet {
            get {
                return ResourceManager.GetString("RepairGet", resourceCulture);
            }
        }
        
        public static string RepairInfoGet {
            get {
                return ResourceManager.GetString("RepairInfoGet", resourceCulture);
            }
        }
        
        public static string RepairInfoListGet {
            get {
                return ResourceManager.GetString("RepairInfoListGet", resourceCulture);
            }
        }
        
        public static string RepairListGet {
            get {
                return ResourceManager.GetString("RepairListGet", resourceCulture);
            }
        }
        
        public static string RepairMeterInfoGet {
            get {
                return ResourceManager.GetString("RepairMeterInfoGet", resourceCulture);
            }
        }
        
        public static string RepairMeterNew {
            get {
                return ResourceManager.GetString("RepairMeterNew", resourceCulture);
            }
        }
        
        public static string RepairNew {
            get {
                return ResourceManager.GetString("RepairNew", resourceCulture);
            }
        }
        
        public static string RepairNoteDelete {
            get {
                return ResourceManager.GetString("RepairNoteDelete", resourceCulture);
            }
        }
        
        public static string RepairNoteGet {
            get {
                return ResourceManager.GetString("RepairNoteGet", resourceCulture);
            }
        }
        
        public static string RepairNoteInfoGet {
            get {
                return ResourceManager.GetString("RepairNoteInfoGet", resourceCulture);
            }
        }
        
        public static string RepairNoteNew {
            get {
                return ResourceManager.GetString("RepairNoteNew", resourceCulture);
            }
        }
        
        public static string RepairNoteUpdate {
            get {
                return ResourceManager.GetString("RepairNoteUpdate", resourceCulture);
            }
        }
        
        public static string RepairRelationDelete {
            get {
                return ResourceManager.GetString("RepairRelationDelete", resourceCulture);
            }
        }
        
        public static string RepairRelationGet {
            get {
                return ResourceManager.GetString("RepairRelationGet", resourceCulture);
            }
        }
        
        public static string RepairRelationInfoGet {
            get {
                return ResourceManager.GetString("RepairRelationInfoGet", resourceCulture);
            }
        }
        
        public static string RepairRelationNew {
            get {
                return ResourceManager.GetString("RepairRelationNew", resourceCulture);
            }
        }
        
        public static string RepairRelationOrganizationDelete {
            get {
                return ResourceManager.GetString("RepairRelationOrganizationDelete", resourceCulture);
            }
        }
        
        public static string RepairRelationOrganizationNew {
            get {
                return ResourceManager.GetString("RepairRelationOrganizationNew", resourceCulture);
            }
        }
        
        public static string RepairRelationTaskDelete {
            get {
                return ResourceManager.GetString("RepairRelationTaskDelete", resourceCulture);
            }
        }
        
        public static string RepairRelationTaskInfoGet {
            get {
                return ResourceManager.GetString("RepairRelationTaskInfoGet", resourceCulture);
            }
        }
        
        public static string RepairRelationTaskInfoListGet {
            get {
                return ResourceManager.GetString("RepairRelationTaskInfoListGet", resourceCulture);
            }
        }
        
        public static string RepairRelationTaskListGet {
            get {
                return ResourceManager.GetString("RepairRelationTaskListGet", resourceCulture);
            }
        }
        
        public static string RepairRelationTaskListUpdate {
            get {
                return ResourceManager.GetString("RepairRelationTaskListUpdate", resourceCulture);
            }
        }
        
        public static string RepairRelationTaskNew {
            get {
                return ResourceManager.GetString("RepairRelationTaskNew", resourceCulture);
            }
        }
        
        public static string RepairRelationTaskUpdate {
            get {
                return ResourceManager.GetString("RepairRelationTaskUpdate", resourceCulture);
            }
        }
        
        public static string RepairRelationUpdate {
            get {
                return ResourceManager.GetString("RepairRelationUpdate", resourceCulture);
            }
        }
        
        public static string RepairRelationValueDelete {
            get {
                return ResourceManager.GetString("RepairRelationValueDelete", resourceCulture);
            }
        }
        
        public static string RepairRelationValueInfoListGet {
            get {
                return ResourceManager.GetString("RepairRelationValueInfoListGet", resourceCulture);
            }
        }
        
        public static string RepairRelationValueListNew {
            get {
                return ResourceManager.GetString("RepairRelationValueListNew", resourceCulture);
            }
        }
        
        public static string RepairRelationValueListUpdate {
            get {
                return ResourceManager.GetString("RepairRelationValueListUpdate", resourceCulture);
            }
        }
        
        public static string RepairRelationValueNew {
            get {
                return ResourceManager.GetString("RepairRelationValueNew", resourceCulture);
            }
        }
        
        public static string RepairRelationValueUpdate {
            get {
                return ResourceManager.GetString("RepairRelationValueUpdate", resourceCulture);
            }
        }
        
        public static string RepairTaskDelete {
            get {
                return ResourceManager.GetString("RepairTaskDelete", resourceCulture);
            }
        }
        
        public static string RepairTaskGet {
            get {
                return ResourceManager.GetString("RepairTaskGet", resourceCulture);
            }
        }
        
        public static string RepairTaskInfoGet {
            get {
                return ResourceManager.GetString("RepairTaskInfoGet", resourceCulture);
            }
        }
    }
}
