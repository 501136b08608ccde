namespace FASTER.Application.Common {
    public partial class ExceptionResources {
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IP Address..
        /// </summary>
        public static string IPAddressGet {
            get {
                return ResourceManager.GetString("IPAddressGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IP Address Info..
        /// </summary>
        public static string IPAddressInfoGet {
            get {
                return ResourceManager.GetString("IPAddressInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating IP Address..
        /// </summary>
        public static string IPAddressNew {
            get {
                return ResourceManager.GetString("IPAddressNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating IP Address..
        /// </summary>
        public static string IPAddressUpdate {
            get {
                return ResourceManager.GetString("IPAddressUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Issue Warranty..
        /// </summary>
        public static string IssueWarrantyDelete {
            get {
                return ResourceManager.GetString("IssueWarrantyDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Issue Warranty..
        /// </summary>
        public static string IssueWarrantyGet {
            get {
                return ResourceManager.GetString("IssueWarrantyGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Issue Warranty Info..
        /// </summary>
        public static string IssueWarrantyInfoGet {
            get {
                return ResourceManager.GetString("IssueWarrantyInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Issue Warranty..
        /// </summary>
        public static string IssueWarrantyNew {
            get {
                return ResourceManager.GetString("IssueWarrantyNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Issue Warranty..
        /// </summary>
        public static string IssueWarrantyUpdate {
            get {
                return ResourceManager.GetString("IssueWarrantyUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The item number exists but is not associated with the storeroom..
        /// </summary>
        public static string ItemNumberExistNotAssociatedStoreroom {
            get {
                return ResourceManager.GetString("ItemNumberExistNotAssociatedStoreroom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Item Request Note..
        /// </summary>
        public static string ItemRequestNoteDelete {
            get {
                return ResourceManager.GetString("ItemRequestNoteDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Item Request Note..
        /// </summary>
        public static string ItemRequestNoteNew {
            get {
                return ResourceManager.GetString("ItemRequestNoteNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Item Request Note..
        /// </summary>
        public static string ItemRequestNoteUpdate {
            get {
                return ResourceManager.GetString("ItemRequestNoteUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Kpi Default Settings..
        /// </summary>
        public static string KpiDefaultSettingsDelete {
            get {
                return ResourceManager.GetString("KpiDefaultSettingsDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Kpi Default Settings..
        /// </summary>
        public static string KpiDefaultSettingsGet {
            get {
                return ResourceManager.GetString("KpiDefaultSettingsGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Kpi Default Settings..
        /// </summary>
        public static string KpiDefaultSettingsNew {
            get {
                return ResourceManager.GetString("KpiDefaultSettingsNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Kpi Default Settings..
        /// </summary>
        public static string KpiDefaultSettingsUpdate {
            get {
                return ResourceManager.GetString("KpiDefaultSettingsUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Kpi Individual Settings Info..
        /// </summary>
        public static string KpiIndividualSettingsInfoGet {
            get {
                return ResourceManager.GetString("KpiIndividualSettingsInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Kpi Settings..
        /// </summary>
        public static string KpiSettingsDelete {
            get {
                return ResourceManager.GetString("KpiSettingsDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Kpi Settings..
        /// </summary>
        public static string KpiSettingsGet {
            get {
                return ResourceManager.GetString("KpiSettingsGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Kpi Settings Info..
        /// </summary>
        public static string KpiSettingsInfoGet {
            get {
                return ResourceManager.GetString("KpiSettingsInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Kpi Settings..
        /// </summary>
        public static string KpiSettingsNew {
            get {
                return ResourceManager.GetString("KpiSettingsNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Kpi Settings..
        /// </summary>
        public static string KpiSettingsUpdate {
            get {
                return ResourceManager.GetString("KpiSettingsUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Kpi Views..
        /// </summary>
        public static string KpiViewsGet {
            get {
                return ResourceManager.GetString("KpiViewsGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Kpi Views Info..
        /// </summary>
        public static string KpiViewsInfoGet {
            get {
                return ResourceManager.GetString("KpiViewsInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Kpi Views..
        /// </summary>
        public static string KpiViewsNew {
            get {
                return ResourceManager.GetString("KpiViewsNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Kpi Views..
        /// </summary>
        public static string KpiViewsUpdate {
            get {
                return ResourceManager.GetString("KpiViewsUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Labor..
        /// </summary>
        public static string LaborDelete {
            get {
                return ResourceManager.GetString("LaborDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Labor Flat Rate..
        /// </summary>
        public static string LaborFlatRateDelete {
            get {
                return ResourceManager.GetString("LaborFlatRateDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Labor Flat Rate..
        /// </summary>
        public static string LaborFlatRateGet {
            get {
                return ResourceManager.GetString("LaborFlatRateGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Labor Flat Rate..
        /// </summary>
        public static string LaborFlatRateNew {
            get {
                return ResourceManager.GetString("LaborFlatRateNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Labor..
        /// </summary>
        public static string LaborGet {
            get {
                return ResourceManager.GetString("LaborGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Labor Info..
        /// </summary>
        public static string LaborInfoGet {
            get {
                return ResourceManager.GetString("LaborInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Labor Info List..
        /// </summary>
        public static string LaborInfoListGet {
            get {
                return ResourceManager.GetString("LaborInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Labor..
        /// </summary>
        public static string LaborNew {
            get {
                return ResourceManager.GetString("LaborNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Labor..
        /// </summary>
        public static string LaborUpdate {
            get {
                return ResourceManager.GetString("LaborUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Maint Note..
        /// </summary>
        public static string MaintNoteDelete {
            get {
                return ResourceManager.GetString("MaintNoteDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Maint Note..
        /// </summary>
        public static string MaintNoteGet {
            get {
                return ResourceManager.GetString("MaintNoteGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Maint Note Info..
        /// </summary>
        public static string MaintNoteInfoGet {
            get {
                return ResourceManager.GetString("MaintNoteInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Maint Note..
        /// </summary>
        public static string MaintNoteNew {
            get {
                return ResourceManager.GetString("MaintNoteNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Maint Note..
        /// </summary>
        public static string MaintNoteUpdate {
            get {
                return ResourceManager.GetString("MaintNoteUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Manual Invoice..
        /// </summary>
        public static string ManualInvoiceDelete {
            get {
                return ResourceManager.GetString("ManualInvoiceDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Manual Invoice..
        /// </summary>
        public static string ManualInvoiceGet {
            get {
                return ResourceManager.GetString("ManualInvoiceGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Manual Invoice Info..
        /// </summary>
        public static string ManualInvoiceInfoGet {
            get {
                return ResourceManager.GetString("ManualInvoiceInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Manual Invoice..
        /// </summary>
        public static string ManualInvoiceNew {
            get {
                return ResourceManager.GetString("ManualInvoiceNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Manual Invoice..
        /// </summary>
        public static string ManualInvoiceUpdate {
            get {
                return ResourceManager.GetString("ManualInvoiceUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Merged Part Detail..
        /// </summary>
        public static string MergedPartDetailGet {
            get {
                return ResourceManager.GetString("MergedPartDetailGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Merged Part Detail Info..
        /// </summary>
        public static string MergedPartDetailInfoGet {
            get {
                return ResourceManager.GetString("MergedPartDetailInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Message..
        /// </summary>
        public static string MessageDelete {
            get {
                return ResourceManager.GetString("MessageDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Message..
        /// </summary>
        public static string MessageGet {
            get {
                return ResourceManager.GetString("MessageGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Message Info..
        /// </summary>
        public static string MessageInfoGet {
            get {
                return ResourceManager.GetString("MessageInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Message..
        /// </summary>
        public static string MessageNew {
            get {
                return ResourceManager.GetString("MessageNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Message..
        /// </summary>
        public static string MessageUpdate {
            get {
                return ResourceManager.GetString("MessageUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while billing the motor pool reservation..
        /// </summary>
        public static string MotorPoolBillingError {
            get {
                return ResourceManager.GetString("MotorPoolBillingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Notification Log..
        /// </summary>
        public static string NotificationLogGet {
            get {
                return ResourceManager.GetString("NotificationLogGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Notification Log Info..
        /// </summary>
        public static string NotificationLogInfoGet {
            get {
                return ResourceManager.GetString("NotificationLogInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Notification Log List..
        /// </summary>
        public static string NotificationLogListDelete {
            get {
                return ResourceManager.GetString("NotificationLogListDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Notification Log..
        /// </summary>
        public static string NotificationLogNew {
            get {
                return ResourceManager.GetString("NotificationLogNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while marking Notification Logs as deleted..
        /// </summary>
        public static string NotificationLogsMarkAsDeleted {
            get {
                return ResourceManager.GetString("NotificationLogsMarkAsDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You don't have a permission to add {0}..
        /// </summary>
        public static string ObjectAddNotAllowed {
            get {
                return ResourceManager.GetString("ObjectAddNotAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You don't have a permission to delete {0}..
        /// </summary>
        public static string ObjectDeleteNotAllowed {
            get {
                return ResourceManager.GetString("ObjectDeleteNotAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You don't have a permission to manage {0}..
        /// </summary>
        public static string ObjectManageNotAllowed {
            get {
                return ResourceManager.GetString("ObjectManageNotAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You don't have a permission to update {0}..
        /// </summary>
        public static string ObjectUpdateNotAllowed {
            get {
                return ResourceManager.GetString("ObjectUpdateNotAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You don't have a permission to view {0}..
        /// </summary>
        public static string ObjectViewNotAllowed {
            get {
                return ResourceManager.GetString("ObjectViewNotAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Order Info..
        /// </summary>
        public static string OrderInfoGet {
            get {
                return ResourceManager.GetString("OrderInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Order Line Item..
        /// </summary>
        public static string OrderLineItemDelete {
            get {
                return ResourceManager.GetString("OrderLineItemDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Order Line Item..
        /// </summary>
        public static string OrderLineItemGet {
            get {
                return ResourceManager.GetString("OrderLineItemGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Order Line Item..
        /// </summary>
        public static string OrderLineItemNew {
            get {
                return ResourceManager.GetString("OrderLineItemNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Order Line Item..
        /// </summary>
        public static string OrderLineItemUpdate {
            get {
                return ResourceManager.GetString("OrderLineItemUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Order Note..
        /// </summary>
        public static string OrderNoteDelete {
            get {
                return ResourceManager.GetString("OrderNoteDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Order Note..
        /// </summary>
        public static string OrderNoteGet {
            get {
                return ResourceManager.GetString("OrderNoteGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Order Note..
        /// </summary>
        public static string OrderNoteUpdate {
            get {
                return ResourceManager.GetString("OrderNoteUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Order Other Charge..
        /// </summary>
        public static string OrderOtherChargeDelete {
            get {
                return ResourceManager.GetString("OrderOtherChargeDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Order Other Charge..
        /// </summary>
        public static string OrderOtherChargeGet {
            get {
                return ResourceManager.GetString("OrderOtherChargeGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Order Other Charge Info..
        /// </summary>
        public static string OrderOtherChargeInfoGet {
            get {
                return ResourceManager.GetString("OrderOtherChargeInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Order Other Charge..
        /// </summary>
        public static string OrderOtherChargeNew {
            get {
                return ResourceManager.GetString("OrderOtherChargeNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Order Other Charge..
        /// </summary>
        public static string OrderOtherChargeUpdate {
            get {
                return ResourceManager.GetString("OrderOtherChargeUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Other Cost..
        /// </summary>
        public static string OtherCostDelete {
            get {
                return ResourceManager.GetString("OtherCostDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Other Cost..
        /// </summary>
        public static string OtherCostGet {
            get {
                return ResourceManager.GetString("OtherCostGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Other Cost Info..
        /// </summary>
        public static string OtherCostInfoGet {
            get {
                return ResourceManager.GetString("OtherCostInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Other Cost..
        /// </summary>
        public static string OtherCostNew {
            get {
                return ResourceManager.GetString("OtherCostNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Other Cost..
        /// </summary>
        public static string OtherCostUpdate {
            get {
                return ResourceManager.GetString("OtherCostUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Outsourced Part Issue..
        /// </summary>
        public static string OutsourcedPartIssueGet {
            get {
                return ResourceManager.GetString("OutsourcedPartIssueGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Outsourced Part Issue..
        /// </summary>
        public static string OutsourcedPartIssueNew {
            get {
                return ResourceManager.GetString("OutsourcedPartIssueNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Packing Slip..
        /// </summary>
        public static string PackingSlipDelete {
            get {
                return ResourceManager.GetString("PackingSlipDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Packing Slip..
        /// </summary>
        public static string PackingSlipGet {
            get {
                return ResourceManager.GetString("PackingSlipGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Packing Slip Info..
        /// </summary>
        public static string PackingSlipInfoGet {
            get {
                return ResourceManager.GetString("PackingSlipInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Packing Slip..
        /// </summary>
        public static string PackingSlipNew {
            get {
                return ResourceManager.GetString("PackingSlipNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Packing Slip Receive Line Item..
        /// </summary>
        public static string PackingSlipReceiveLineItemDelete {
            get {
                return ResourceManager.GetString("PackingSlipReceiveLineItemDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Packing Slip Receive Line Item..
        /// </summary>
        public static string PackingSlipReceiveLineItemGet {
            get {
                return ResourceManager.GetString("PackingSlipReceiveLineItemGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Packing Slip..
        /// </summary>
        public static string PackingSlipUpdate {
            get {
                return ResourceManager.GetString("PackingSlipUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Part Attachment..
        /// </summary>
        public static string PartAttachmentDelete {
            get {
                return ResourceManager.GetString("PartAttachmentDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Part Attachment..
        /// </summary>
        public static string PartAttachmentGet {
            get {
                return ResourceManager.GetString("PartAttachmentGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Part Attachment..
        /// </summary>
        public static string PartAttachmentNew {
            get {
                return ResourceManager.GetString("PartAttachmentNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Partattachment..
        /// </summary>
        public static string PartattachmentUpdate {
            get {
                return ResourceManager.GetString("PartattachmentUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Part Barcode Detail..
        /// </summary>
        public static string PartBarcodeDetailDelete {
            get {
                return ResourceManager.GetString("PartBarcodeDetailDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Part Barcode Detail..
        /// </summary>
        public static string PartBarcodeDetailNew {
            get {
                return ResourceManager.GetString("PartBarcodeDetailNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Part Closeout Info..
        /// </summary>
        public static string PartCloseoutInfoGet {
            get {
                return ResourceManager.GetString("PartCloseoutInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Part Custom Spec..
        /// </summary>
        public static string PartCustomSpecDelete {
            get {
                return ResourceManager.GetString("PartCustomSpecDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Part Custom Spec..
        /// </summary>
        public static string PartCustomSpecGet {
            get {
                return ResourceManager.GetString("PartCustomSpecGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Part Custom Spec Info..
        /// </summary>
        public static string PartCustomSpecInfoGet {
            get {
                return ResourceManager.GetString("PartCustomSpecInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Part Custom Spec..
        /// </summary>
        public static string PartCustomSpecNew {
            get {
                return ResourceManager.GetString("PartCustomSpecNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Part Custom Spec..
        /// </summary>
        public static string PartCustomSpecUpdate {
            get {
                return ResourceManager.GetString("PartCustomSpecUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Part..
        /// </summary>
        public static string PartDelete {
            get {
                return ResourceManager.GetString("PartDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Part Fill..
        /// </summary>
        public static string PartFillDelete {
            get {
                return ResourceManager.GetString("PartFillDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Part Fill..
        /// </summary>
        public static string PartFillGet {
            get {
                return ResourceManager.GetString("PartFillGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Part Fill Info..
        /// </summary>
        public static string PartFillInfoGet {
            get {
                return ResourceManager.GetString("PartFillInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Part Fill..
        /// </summary>
        public static string PartFillNew {
            get {
                return ResourceManager.GetString("PartFillNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Part Fill..
        /// </summary>
        public static string PartFillUpdate {
            get {
                return ResourceManager.GetString("PartFillUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Part..
        /// </summary>
        public static string PartGet {
            get {
                return ResourceManager.GetString("PartGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Part History..
        /// </summary>
        public static string PartHistoryDelete {
            get {
                return ResourceManager.GetString("PartHistoryDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Part History..
        /// </summary>
        public static string PartHistoryGet {
            get {
                return ResourceManager.GetString("PartHistoryGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Part History Max Year..
        /// </summary>
        public static string PartHistoryMaxYearGet {
            get {
                return ResourceManager.GetString("PartHistoryMaxYearGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Part History Min Year..
        /// </summary>
        public static string PartHistoryMinYearGet {
            get {
                return ResourceManager.GetString("PartHistoryMinYearGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Part History..
        /// </summary>
        public static string PartHistoryNew {
            get {
                return ResourceManager.GetString("PartHistoryNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Part History..
        /// </summary>
        public static string PartHistoryUpdate {
            get {
                return ResourceManager.GetString("PartHistoryUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Part Identification..
        /// </summary>
        public static string PartIdentificationGet {
            get {
                return ResourceManager.GetString("PartIdentificationGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Part Identification Info..
        /// </summary>
        public static string PartIdentificationInfoGet {
            get {
                return ResourceManager.GetString("PartIdentificationInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Part Identification..
        /// </summary>
        public static string PartIdentificationUpdate {
            get {
                return ResourceManager.GetString("PartIdentificationUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Part Info..
        /// </summary>
        public static string PartInfoGet {
            get {
                return ResourceManager.GetString("PartInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Part Issue Other Charge..
        /// </summary>
        public static string PartIssueOtherChargeDelete {
            get {
                return ResourceManager.GetString("PartIssueOtherChargeDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Part Issue Other Charge..
        /// </summary>
        public static string PartIssueOtherChargeGet {
            get {
                return ResourceManager.GetString("PartIssueOtherChargeGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Part Issue Other Charge Info..
        /// </summary>
        public static string PartIssueOtherChargeInfoGet {
            get {
                return ResourceManager.GetString("PartIssueOtherChargeInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Part Issue Other Charge..
        /// </summary>
        public static string PartIssueOtherChargeNew {
            get {
                return ResourceManager.GetString("PartIssueOtherChargeNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Part Issue Other Charge..
        /// </summary>
        public static string PartIssueOtherChargeUpdate {
            get {
                return ResourceManager.GetString("PartIssueOtherChargeUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Part List Asset..
        /// </summary>
        public static string PartListAssetDelete {
            get {
                return ResourceManager.GetString("PartListAssetDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Part List Asset..
        /// </summary>
        public static string PartListAssetNew {
            get {
                return ResourceManager.GetString("PartListAssetNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Part List..
        /// </summary>
        public static string PartListDelete {
            get {
                return ResourceManager.GetString("PartListDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Part List..
        /// </summary>
        public static string PartListGet {
            get {
                return ResourceManager.GetString("PartListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Part List Info..
        /// </summary>
        public static string PartListInfoGet {
            get {
                return ResourceManager.GetString("PartListInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Part List Make Model..
        /// </summary>
        public static string PartListMakeModelDelete {
            get {
                return ResourceManager.GetString("PartListMakeModelDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Part List Make Model..
        /// </summary>
        public static string PartListMakeModelNew {
            get {
                return ResourceManager.GetString("PartListMakeModelNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Part List Make Model..
        /// </summary>
        public static string PartListMakeModelUpdate {
            get {
                return ResourceManager.GetString("PartListMakeModelUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Part List..
        /// </summary>
        public static string PartListNew {
            get {
                return ResourceManager.GetString("PartListNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Part List Organization..
        /// </summary>
        public static string PartListOrganizationDelete {
            get {
                return ResourceManager.GetString("PartListOrganizationDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Part List Organization..
        /// </summary>
        public static string PartListOrganizationNew {
            get {
                return ResourceManager.GetString("PartListOrganizationNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Part List Part Class..
        /// </summary>
        public static string PartListPartClassDelete {
            get {
                return ResourceManager.GetString("PartListPartClassDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Part List Part Class..
        /// </summary>
        public static string PartListPartClassNew {
            get {
                return ResourceManager.GetString("PartListPartClassNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Part List Part Class..
        /// </summary>
        public static string PartListPartClassUpdate {
            get {
                return ResourceManager.GetString("PartListPartClassUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Part List Part..
        /// </summary>
        public static string PartListPartDelete {
            get {
                return ResourceManager.GetString("PartListPartDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Part List Part Info..
        /// </summary>
        public static string PartListPartInfoGet {
            get {
                return ResourceManager.GetString("PartListPartInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Part List Part..
        /// </summary>
        public static string PartListPartNew {
            get {
                return ResourceManager.GetString("PartListPartNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Part List Part..
        /// </summary>
        public static string PartListPartUpdate {
            get {
                return ResourceManager.GetString("PartListPartUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Part List..
        /// </summary>
        public static string PartListUpdate {
            get {
                return ResourceManager.GetString("PartListUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Part Merge..
        /// </summary>
        public static string PartMergeGet {
            get {
                return ResourceManager.GetString("PartMergeGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Part Merge Info..
        /// </summary>
        public static string PartMergeInfoGet {
            get {
                return ResourceManager.GetString("PartMergeInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Part Merge..
        /// </summary>
        public static string PartMergeNew {
            get {
                return ResourceManager.GetString("PartMergeNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Part Merge..
        /// </summary>
        public static string PartMergeUpdate {
            get {
                return ResourceManager.GetString("PartMergeUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Part..
        /// </summary>
        public static string PartNew {
            get {
                return ResourceManager.GetString("PartNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Part Note..
        /// </summary>
        public static string PartNoteDelete {
            get {
                return ResourceManager.GetString("PartNoteDelete", resourceCulture);
            }
        }
    }
}
