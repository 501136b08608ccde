namespace FASTER.Application.Common {
    public partial class ExceptionResources {
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating TL Tire Position..
        /// </summary>
        public static string TLTirePositionUpdate {
            get {
                return ResourceManager.GetString("TLTirePositionUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating TL Tire..
        /// </summary>
        public static string TLTireUpdate {
            get {
                return ResourceManager.GetString("TLTireUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting TL Transmission..
        /// </summary>
        public static string TLTransmissionDelete {
            get {
                return ResourceManager.GetString("TLTransmissionDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving TL Transmission..
        /// </summary>
        public static string TLTransmissionGet {
            get {
                return ResourceManager.GetString("TLTransmissionGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving TL Transmission Info..
        /// </summary>
        public static string TLTransmissionInfoGet {
            get {
                return ResourceManager.GetString("TLTransmissionInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating TL Transmission..
        /// </summary>
        public static string TLTransmissionNew {
            get {
                return ResourceManager.GetString("TLTransmissionNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating TL Transmission..
        /// </summary>
        public static string TLTransmissionUpdate {
            get {
                return ResourceManager.GetString("TLTransmissionUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting TL Unit..
        /// </summary>
        public static string TLUnitDelete {
            get {
                return ResourceManager.GetString("TLUnitDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving TL Unit..
        /// </summary>
        public static string TLUnitGet {
            get {
                return ResourceManager.GetString("TLUnitGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving TL Unit Info..
        /// </summary>
        public static string TLUnitInfoGet {
            get {
                return ResourceManager.GetString("TLUnitInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating TL Unit..
        /// </summary>
        public static string TLUnitNew {
            get {
                return ResourceManager.GetString("TLUnitNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating TL Unit..
        /// </summary>
        public static string TLUnitUpdate {
            get {
                return ResourceManager.GetString("TLUnitUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting TL User Defined..
        /// </summary>
        public static string TLUserDefinedDelete {
            get {
                return ResourceManager.GetString("TLUserDefinedDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating TL User Defined..
        /// </summary>
        public static string TLUserDefinedNew {
            get {
                return ResourceManager.GetString("TLUserDefinedNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating TL User Defined..
        /// </summary>
        public static string TLUserDefinedUpdate {
            get {
                return ResourceManager.GetString("TLUserDefinedUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting TL Utilization Account Code..
        /// </summary>
        public static string TLUtilizationAccountCodeDelete {
            get {
                return ResourceManager.GetString("TLUtilizationAccountCodeDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating TL Utilization Account Code..
        /// </summary>
        public static string TLUtilizationAccountCodeNew {
            get {
                return ResourceManager.GetString("TLUtilizationAccountCodeNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating TL Utilization Account Code..
        /// </summary>
        public static string TLUtilizationAccountCodeUpdate {
            get {
                return ResourceManager.GetString("TLUtilizationAccountCodeUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting TL Vehicle Equivalency Class..
        /// </summary>
        public static string TLVehicleEquivalencyClassDelete {
            get {
                return ResourceManager.GetString("TLVehicleEquivalencyClassDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating TL Vehicle Equivalency Class..
        /// </summary>
        public static string TLVehicleEquivalencyClassNew {
            get {
                return ResourceManager.GetString("TLVehicleEquivalencyClassNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating TL Vehicle Equivalency Class..
        /// </summary>
        public static string TLVehicleEquivalencyClassUpdate {
            get {
                return ResourceManager.GetString("TLVehicleEquivalencyClassUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting TL Vehicle Type..
        /// </summary>
        public static string TLVehicleTypeDelete {
            get {
                return ResourceManager.GetString("TLVehicleTypeDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving TL Vehicle Type..
        /// </summary>
        public static string TLVehicleTypeGet {
            get {
                return ResourceManager.GetString("TLVehicleTypeGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving TL Vehicle Type Info..
        /// </summary>
        public static string TLVehicleTypeInfoGet {
            get {
                return ResourceManager.GetString("TLVehicleTypeInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating TL Vehicle Type..
        /// </summary>
        public static string TLVehicleTypeNew {
            get {
                return ResourceManager.GetString("TLVehicleTypeNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating TL Vehicle Type..
        /// </summary>
        public static string TLVehicleTypeUpdate {
            get {
                return ResourceManager.GetString("TLVehicleTypeUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting TL Vendor Category..
        /// </summary>
        public static string TLVendorCategoryDelete {
            get {
                return ResourceManager.GetString("TLVendorCategoryDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving TL Vendor Category..
        /// </summary>
        public static string TLVendorCategoryGet {
            get {
                return ResourceManager.GetString("TLVendorCategoryGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving TL Vendor Category Info..
        /// </summary>
        public static string TLVendorCategoryInfoGet {
            get {
                return ResourceManager.GetString("TLVendorCategoryInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating TL Vendor Category..
        /// </summary>
        public static string TLVendorCategoryNew {
            get {
                return ResourceManager.GetString("TLVendorCategoryNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating TL Vendor Category..
        /// </summary>
        public static string TLVendorCategoryUpdate {
            get {
                return ResourceManager.GetString("TLVendorCategoryUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting TL Vendor Role..
        /// </summary>
        public static string TLVendorRoleDelete {
            get {
                return ResourceManager.GetString("TLVendorRoleDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving TL Vendor Role..
        /// </summary>
        public static string TLVendorRoleGet {
            get {
                return ResourceManager.GetString("TLVendorRoleGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving TL Vendor Role Info..
        /// </summary>
        public static string TLVendorRoleInfoGet {
            get {
                return ResourceManager.GetString("TLVendorRoleInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating TL Vendor Role..
        /// </summary>
        public static string TLVendorRoleNew {
            get {
                return ResourceManager.GetString("TLVendorRoleNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating TL Vendor Role..
        /// </summary>
        public static string TLVendorRoleUpdate {
            get {
                return ResourceManager.GetString("TLVendorRoleUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting TL Warranty History..
        /// </summary>
        public static string TLWarrantyHistoryDelete {
            get {
                return ResourceManager.GetString("TLWarrantyHistoryDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving TL Warranty History Info..
        /// </summary>
        public static string TLWarrantyHistoryInfoGet {
            get {
                return ResourceManager.GetString("TLWarrantyHistoryInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating TL Warranty History..
        /// </summary>
        public static string TLWarrantyHistoryNew {
            get {
                return ResourceManager.GetString("TLWarrantyHistoryNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting TL Work Order Status..
        /// </summary>
        public static string TLWorkOrderStatusDelete {
            get {
                return ResourceManager.GetString("TLWorkOrderStatusDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving TL Work Order Status..
        /// </summary>
        public static string TLWorkOrderStatusGet {
            get {
                return ResourceManager.GetString("TLWorkOrderStatusGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving TL Work Order Status Info..
        /// </summary>
        public static string TLWorkOrderStatusInfoGet {
            get {
                return ResourceManager.GetString("TLWorkOrderStatusInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating TL Work Order Status..
        /// </summary>
        public static string TLWorkOrderStatusNew {
            get {
                return ResourceManager.GetString("TLWorkOrderStatusNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating TL Work Order Status..
        /// </summary>
        public static string TLWorkOrderStatusUpdate {
            get {
                return ResourceManager.GetString("TLWorkOrderStatusUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Transaction Error Log Info..
        /// </summary>
        public static string TransactionErrorLogInfoGet {
            get {
                return ResourceManager.GetString("TransactionErrorLogInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Transaction Error Log..
        /// </summary>
        public static string TransactionErrorLogNew {
            get {
                return ResourceManager.GetString("TransactionErrorLogNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Transaction..
        /// </summary>
        public static string TransactionGet {
            get {
                return ResourceManager.GetString("TransactionGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Transaction Info..
        /// </summary>
        public static string TransactionInfoGet {
            get {
                return ResourceManager.GetString("TransactionInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Transaction..
        /// </summary>
        public static string TransactionNew {
            get {
                return ResourceManager.GetString("TransactionNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Transaction Other Charge..
        /// </summary>
        public static string TransactionOtherChargeDelete {
            get {
                return ResourceManager.GetString("TransactionOtherChargeDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Transaction Other Charge..
        /// </summary>
        public static string TransactionOtherChargeGet {
            get {
                return ResourceManager.GetString("TransactionOtherChargeGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Transaction Other Charge Info..
        /// </summary>
        public static string TransactionOtherChargeInfoGet {
            get {
                return ResourceManager.GetString("TransactionOtherChargeInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Transaction Other Charge..
        /// </summary>
        public static string TransactionOtherChargeNew {
            get {
                return ResourceManager.GetString("TransactionOtherChargeNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Transaction Other Charge..
        /// </summary>
        public static string TransactionOtherChargeUpdate {
            get {
                return ResourceManager.GetString("TransactionOtherChargeUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Transaction..
        /// </summary>
        public static string TransactionUpdate {
            get {
                return ResourceManager.GetString("TransactionUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting User..
        /// </summary>
        public static string UserDelete {
            get {
                return ResourceManager.GetString("UserDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting User Domain..
        /// </summary>
        public static string UserDomainDelete {
            get {
                return ResourceManager.GetString("UserDomainDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating User Domain..
        /// </summary>
        public static string UserDomainNew {
            get {
                return ResourceManager.GetString("UserDomainNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating User Domain..
        /// </summary>
        public static string UserDomainUpdate {
            get {
                return ResourceManager.GetString("UserDomainUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting User Fuel Site..
        /// </summary>
        public static string UserFuelSiteDelete {
            get {
                return ResourceManager.GetString("UserFuelSiteDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating User Fuel Site..
        /// </summary>
        public static string UserFuelSiteNew {
            get {
                return ResourceManager.GetString("UserFuelSiteNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating User Fuel Site..
        /// </summary>
        public static string UserFuelSiteUpdate {
            get {
                return ResourceManager.GetString("UserFuelSiteUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving User..
        /// </summary>
        public static string UserGet {
            get {
                return ResourceManager.GetString("UserGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating User Grid Save Position: {0}..
        /// </summary>
        public static string UserGridSavePositionNew {
            get {
                return ResourceManager.GetString("UserGridSavePositionNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating User Grid Save Position: {0}..
        /// </summary>
        public static string UserGridSavePositionUpdate {
            get {
                return ResourceManager.GetString("UserGridSavePositionUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving User Info: {0}..
        /// </summary>
        public static string UserInfoGet {
            get {
                return ResourceManager.GetString("UserInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting User Maint Shop..
        /// </summary>
        public static string UserMaintShopDelete {
            get {
                return ResourceManager.GetString("UserMaintShopDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving User Maint Shop..
        /// </summary>
        public static string UserMaintShopGet {
            get {
                return ResourceManager.GetString("UserMaintShopGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating User Maint Shop..
        /// </summary>
        public static string UserMaintShopNew {
            get {
                return ResourceManager.GetString("UserMaintShopNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating User Maint Shop..
        /// </summary>
        public static string UserMaintShopUpdate {
            get {
                return ResourceManager.GetString("UserMaintShopUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating User..
        /// </summary>
        public static string UserNew {
            get {
                return ResourceManager.GetString("UserNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting User Organization..
        /// </summary>
        public static string UserOrganizationDelete {
            get {
                return ResourceManager.GetString("UserOrganizationDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating User Organization..
        /// </summary>
        public static string UserOrganizationNew {
            get {
                return ResourceManager.GetString("UserOrganizationNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating User Organization..
        /// </summary>
        public static string UserOrganizationUpdate {
            get {
                return ResourceManager.GetString("UserOrganizationUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting User Storeroom..
        /// </summary>
        public static string UserStoreroomDelete {
            get {
                return ResourceManager.GetString("UserStoreroomDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating User Storeroom..
        /// </summary>
        public static string UserStoreroomNew {
            get {
                return ResourceManager.GetString("UserStoreroomNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating User Storeroom..
        /// </summary>
        public static string UserStoreroomUpdate {
            get {
                return ResourceManager.GetString("UserStoreroomUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating User..
        /// </summary>
        public static string UserUpdate {
            get {
                return ResourceManager.GetString("UserUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Vehicle Equivalency Analysis Schedule..
        /// </summary>
        public static string VehicleEquivalencyAnalysisScheduleDelete {
            get {
                return ResourceManager.GetString("VehicleEquivalencyAnalysisScheduleDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Vehicle Equivalency Analysis Schedule..
        /// </summary>
        public static string VehicleEquivalencyAnalysisScheduleNew {
            get {
                return ResourceManager.GetString("VehicleEquivalencyAnalysisScheduleNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Vehicle Equivalency Analysis Schedule..
        /// </summary>
        public static string VehicleEquivalencyAnalysisScheduleUpdate {
            get {
                return ResourceManager.GetString("VehicleEquivalencyAnalysisScheduleUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Vendor Address..
        /// </summary>
        public static string VendorAddressDelete {
            get {
                return ResourceManager.GetString("VendorAddressDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Vendor Address..
        /// </summary>
        public static string VendorAddressGet {
            get {
                return ResourceManager.GetString("VendorAddressGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Vendor Address Info..
        /// </summary>
        public static string VendorAddressInfoGet {
            get {
                return ResourceManager.GetString("VendorAddressInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Vendor Address..
        /// </summary>
        public static string VendorAddressNew {
            get {
                return ResourceManager.GetString("VendorAddressNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Vendor Address..
        /// </summary>
        public static string VendorAddressUpdate {
            get {
                return ResourceManager.GetString("VendorAddressUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Vendor Attachment..
        /// </summary>
        public static string VendorAttachmentDelete {
            get {
                return ResourceManager.GetString("VendorAttachmentDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Vendor Attachment..
        /// </summary>
        public static string VendorAttachmentGet {
            get {
                return ResourceManager.GetString("VendorAttachmentGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Vendor Attachment..
        /// </summary>
        public static string VendorAttachmentNew {
            get {
                return ResourceManager.GetString("VendorAttachmentNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Vendor Attachment..
        /// </summary>
        public static string VendorAttachmentUpdate {
            get {
                return ResourceManager.GetString("VendorAttachmentUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Vendor Authentication Log Info..
        /// </summary>
        public static string VendorAuthenticationLogInfoGet {
            get {
                return ResourceManager.GetString("VendorAuthenticationLogInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Vendor Category..
        /// </summary>
        public static string VendorCategoryDelete {
            get {
                return ResourceManager.GetString("VendorCategoryDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Vendor Category..
        /// </summary>
        public static string VendorCategoryNew {
            get {
                return ResourceManager.GetString("VendorCategoryNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Vendor Contact..
        /// </summary>
        public static string VendorContactDelete {
            get {
                return ResourceManager.GetString("VendorContactDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Vendor Contact..
        /// </summary>
        public static string VendorContactGet {
            get {
                return ResourceManager.GetString("VendorContactGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Vendor Contact Info..
        /// </summary>
        public static string VendorContactInfoGet {
            get {
                return ResourceManager.GetString("VendorContactInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Vendor Contact..
        /// </summary>
        public static string VendorContactNew {
            get {
                return ResourceManager.GetString("VendorContactNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Vendor Contact Role..
        /// </summary>
        public static string VendorContactRoleDelete {
            get {
                return ResourceManager.GetString("VendorContactRoleDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Vendor Contact Role..
        /// </summary>
        public static string VendorContactRoleNew {
            get {
                return ResourceManager.GetString("VendorContactRoleNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Vendor Contact..
        /// </summary>
        public static string VendorContactUpdate {
            get {
                return ResourceManager.GetString("VendorContactUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Vendor..
        /// </summary>
        public static string VendorDelete {
            get {
                return ResourceManager.GetString("VendorDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Vendor Diversity Code..
        /// </summary>
        public static string VendorDiversityCodeDelete {
            get {
                return ResourceManager.GetString("VendorDiversityCodeDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Vendor Diversity Code..
        /// </summary>
        public static string VendorDiversityCodeNew {
            get {
                return ResourceManager.GetString("VendorDiversityCodeNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Vendor Fuel Cost Info..
        /// </summary>
        public static string VendorFuelCostInfoGet {
            get {
                return ResourceManager.GetString("VendorFuelCostInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Vendor Fuel Cost..
        /// </summary>
        public static string VendorFuelCostUpdate {
            get {
                return ResourceManager.GetString("VendorFuelCostUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Vendor Fuel..
        /// </summary>
        public static string VendorFuelGet {
            get {
                return ResourceManager.GetString("VendorFuelGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Vendor Fuel..
        /// </summary>
        public static string VendorFuelNew {
            get {
                return ResourceManager.GetString("VendorFuelNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Vendor Fuel Pump..
        /// </summary>
        public static string VendorFuelPumpGet {
            get {
                return ResourceManager.GetString("VendorFuelPumpGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Vendor Fuel Pump Info..
        /// </summary>
        public static string VendorFuelPumpInfoGet {
            get {
                return ResourceManager.GetString("VendorFuelPumpInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Vendor Fuel Pump..
        /// </summary>
        public static string VendorFuelPumpNew {
            get {
                return ResourceManager.GetString("VendorFuelPumpNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Vendor Fuel Pump..
        /// </summary>
        public static string VendorFuelPumpUpdate {
            get {
                return ResourceManager.GetString("VendorFuelPumpUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Vendor Fuel Site..
        /// </summary>
        public static string VendorFuelSiteGet {
            get {
                return ResourceManager.GetString("VendorFuelSiteGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Vendor Fuel Site Info..
        /// </summary>
        public static string VendorFuelSiteInfoGet {
            get {
                return ResourceManager.GetString("VendorFuelSiteInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Vendor Fuel Site..
        /// </summary>
        public static string VendorFuelSiteNew {
            get {
                return ResourceManager.GetString("VendorFuelSiteNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Vendor Fuel Site Pump..
        /// </summary>
        public static string VendorFuelSitePumpGet {
            get {
                return ResourceManager.GetString("VendorFuelSitePumpGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Vendor Fuel Site Pump Info..
        /// </summary>
        public static string VendorFuelSitePumpInfoGet {
            get {
                return ResourceManager.GetString("VendorFuelSitePumpInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Vendor Fuel Site Pump..
        /// </summary>
        public static string VendorFuelSitePumpNew {
            get {
                return ResourceManager.GetString("VendorFuelSitePumpNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Vendor Fuel Site Pump..
        /// </summary>
        public static string VendorFuelSitePumpUpdate {
            get {
                return ResourceManager.GetString("VendorFuelSitePumpUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Vendor Fuel Site..
        /// </summary>
        public static string VendorFuelSiteUpdate {
            get {
                return ResourceManager.GetString("VendorFuelSiteUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Vendor Fuel..
        /// </summary>
        public static string VendorFuelUpdate {
            get {
                return ResourceManager.GetString("VendorFuelUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Vendor..
        /// </summary>
        public static string VendorGet {
            get {
                return ResourceManager.GetString("VendorGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Vendor Info..
        /// </summary>
        public static string VendorInfoGet {
            get {
                return ResourceManager.GetString("VendorInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Vendor..
        /// </summary>
        public static string VendorNew {
            get {
                return ResourceManager.GetString("VendorNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Vendor Note..
        /// </summary>
        public static string VendorNoteDelete {
            get {
                return ResourceManager.GetString("VendorNoteDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Vendor Note..
        /// </summary>
        public static string VendorNoteGet {
            get {
                return ResourceManager.GetString("VendorNoteGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Vendor Note Info..
        /// </summary>
        public static string VendorNoteInfoGet {
            get {
                return ResourceManager.GetString("VendorNoteInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Vendor Note..
        /// </summary>
        public static string VendorNoteNew {
            get {
                return ResourceManager.GetString("VendorNoteNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Vendor Note..
        /// </summary>
        public static string VendorNoteUpdate {
            get {
                return ResourceManager.GetString("VendorNoteUpdate", resourceCulture);
            }
        }
    }
}
