namespace FASTER.Application.Common {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class ExceptionResources {
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Repair Task Info List.
        /// </summary>
        public static string RepairTaskInfoListGet {
            get {
                return ResourceManager.GetString("RepairTaskInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Repair Task List.
        /// </summary>
        public static string RepairTaskListGet {
            get {
                return ResourceManager.GetString("RepairTaskListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Repair Task List.
        /// </summary>
        public static string RepairTaskListUpdate {
            get {
                return ResourceManager.GetString("RepairTaskListUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Repair Task.
        /// </summary>
        public static string RepairTaskNew {
            get {
                return ResourceManager.GetString("RepairTaskNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Repair Task.
        /// </summary>
        public static string RepairTaskUpdate {
            get {
                return ResourceManager.GetString("RepairTaskUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while updating repair information.
        /// </summary>
        public static string RepairUpdate {
            get {
                return ResourceManager.GetString("RepairUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Report Configuration.
        /// </summary>
        public static string ReportConfigurationDelete {
            get {
                return ResourceManager.GetString("ReportConfigurationDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Report Configuration.
        /// </summary>
        public static string ReportConfigurationGet {
            get {
                return ResourceManager.GetString("ReportConfigurationGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Report Configuration.
        /// </summary>
        public static string ReportConfigurationNew {
            get {
                return ResourceManager.GetString("ReportConfigurationNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Report Configuration.
        /// </summary>
        public static string ReportConfigurationUpdate {
            get {
                return ResourceManager.GetString("ReportConfigurationUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Report Deployment Log.
        /// </summary>
        public static string ReportDeploymentLog {
            get {
                return ResourceManager.GetString("ReportDeploymentLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Report Deployment Log Detail.
        /// </summary>
        public static string ReportDeploymentLogDetail {
            get {
                return ResourceManager.GetString("ReportDeploymentLogDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Development Backup Information.
        /// </summary>
        public static string ReportDevelopmentBackup {
            get {
                return ResourceManager.GetString("ReportDevelopmentBackup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Development Backup Log.
        /// </summary>
        public static string ReportDevelopmentBackupLog {
            get {
                return ResourceManager.GetString("ReportDevelopmentBackupLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Report Schedule.
        /// </summary>
        public static string ReportScheduleDelete {
            get {
                return ResourceManager.GetString("ReportScheduleDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Report Schedule Log Info.
        /// </summary>
        public static string ReportScheduleLogInfoGet {
            get {
                return ResourceManager.GetString("ReportScheduleLogInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Report Schedule.
        /// </summary>
        public static string ReportScheduleNew {
            get {
                return ResourceManager.GetString("ReportScheduleNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Report Scheduler.
        /// </summary>
        public static string ReportSchedulerGet {
            get {
                return ResourceManager.GetString("ReportSchedulerGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while stopping Report Scheduler.
        /// </summary>
        public static string ReportSchedulerStop {
            get {
                return ResourceManager.GetString("ReportSchedulerStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Report Schedule.
        /// </summary>
        public static string ReportScheduleUpdate {
            get {
                return ResourceManager.GetString("ReportScheduleUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Request.
        /// </summary>
        public static string RequestDelete {
            get {
                return ResourceManager.GetString("RequestDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Request.
        /// </summary>
        public static string RequestGet {
            get {
                return ResourceManager.GetString("RequestGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Request Info.
        /// </summary>
        public static string RequestInfoGet {
            get {
                return ResourceManager.GetString("RequestInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Request Info List.
        /// </summary>
        public static string RequestInfoListGet {
            get {
                return ResourceManager.GetString("RequestInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Request.
        /// </summary>
        public static string RequestNew {
            get {
                return ResourceManager.GetString("RequestNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Other Service Info.
        /// </summary>
        public static string RequestOtherServiceInfoGet {
            get {
                return ResourceManager.GetString("RequestOtherServiceInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Other Service.
        /// </summary>
        public static string RequestOtherServiceNew {
            get {
                return ResourceManager.GetString("RequestOtherServiceNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Other Service.
        /// </summary>
        public static string RequestOtherServiceUpdate {
            get {
                return ResourceManager.GetString("RequestOtherServiceUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Request Service.
        /// </summary>
        public static string RequestServiceGet {
            get {
                return ResourceManager.GetString("RequestServiceGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Request Service Info.
        /// </summary>
        public static string RequestServiceInfoGet {
            get {
                return ResourceManager.GetString("RequestServiceInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Request Service Info List.
        /// </summary>
        public static string RequestServiceInfoListGet {
            get {
                return ResourceManager.GetString("RequestServiceInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Request Service.
        /// </summary>
        public static string RequestServiceNew {
            get {
                return ResourceManager.GetString("RequestServiceNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Request.
        /// </summary>
        public static string RequestUpdate {
            get {
                return ResourceManager.GetString("RequestUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while retrieving attachment.
        /// </summary>
        public static string RetrieveAttachmentFailed {
            get {
                return ResourceManager.GetString("RetrieveAttachmentFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while retrieving image.
        /// </summary>
        public static string RetrieveAttachmentImageFailed {
            get {
                return ResourceManager.GetString("RetrieveAttachmentImageFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while retrieving inspection form image.
        /// </summary>
        public static string RetrieveImageFailed {
            get {
                return ResourceManager.GetString("RetrieveImageFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Return Core.
        /// </summary>
        public static string ReturnCoreDelete {
            get {
                return ResourceManager.GetString("ReturnCoreDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Return Core.
        /// </summary>
        public static string ReturnCoreGet {
            get {
                return ResourceManager.GetString("ReturnCoreGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Return Core.
        /// </summary>
        public static string ReturnCoreNew {
            get {
                return ResourceManager.GetString("ReturnCoreNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Return Core.
        /// </summary>
        public static string ReturnCoreUpdate {
            get {
                return ResourceManager.GetString("ReturnCoreUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Return Inventory.
        /// </summary>
        public static string ReturnInventoryDelete {
            get {
                return ResourceManager.GetString("ReturnInventoryDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Return Inventory.
        /// </summary>
        public static string ReturnInventoryGet {
            get {
                return ResourceManager.GetString("ReturnInventoryGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Return Inventory Info List.
        /// </summary>
        public static string ReturnInventoryInfoListGet {
            get {
                return ResourceManager.GetString("ReturnInventoryInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Return Inventory.
        /// </summary>
        public static string ReturnInventoryNew {
            get {
                return ResourceManager.GetString("ReturnInventoryNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Return Inventory.
        /// </summary>
        public static string ReturnInventoryUpdate {
            get {
                return ResourceManager.GetString("ReturnInventoryUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Return Part Issue.
        /// </summary>
        public static string ReturnPartIssueDelete {
            get {
                return ResourceManager.GetString("ReturnPartIssueDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Return Part Issue.
        /// </summary>
        public static string ReturnPartIssueGet {
            get {
                return ResourceManager.GetString("ReturnPartIssueGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Return Part Issue Info.
        /// </summary>
        public static string ReturnPartIssueInfoGet {
            get {
                return ResourceManager.GetString("ReturnPartIssueInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Return Part Issue Info List.
        /// </summary>
        public static string ReturnPartIssueInfoListGet {
            get {
                return ResourceManager.GetString("ReturnPartIssueInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Return Part Issue.
        /// </summary>
        public static string ReturnPartIssueNew {
            get {
                return ResourceManager.GetString("ReturnPartIssueNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Return Part Issue.
        /// </summary>
        public static string ReturnPartIssueUpdate {
            get {
                return ResourceManager.GetString("ReturnPartIssueUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Return Warranty.
        /// </summary>
        public static string ReturnWarrantyDelete {
            get {
                return ResourceManager.GetString("ReturnWarrantyDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Return Warranty.
        /// </summary>
        public static string ReturnWarrantyGet {
            get {
                return ResourceManager.GetString("ReturnWarrantyGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Return Warranty Issue.
        /// </summary>
        public static string ReturnWarrantyIssueDelete {
            get {
                return ResourceManager.GetString("ReturnWarrantyIssueDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Return Warranty Issue.
        /// </summary>
        public static string ReturnWarrantyIssueGet {
            get {
                return ResourceManager.GetString("ReturnWarrantyIssueGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Return Warranty.
        /// </summary>
        public static string ReturnWarrantyNew {
            get {
                return ResourceManager.GetString("ReturnWarrantyNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Return Warranty.
        /// </summary>
        public static string ReturnWarrantyUpdate {
            get {
                return ResourceManager.GetString("ReturnWarrantyUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Role.
        /// </summary>
        public static string RoleDelete {
            get {
                return ResourceManager.GetString("RoleDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while checking for duplicate Role.
        /// </summary>
        public static string RoleDuplicate {
            get {
                return ResourceManager.GetString("RoleDuplicate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Role.
        /// </summary>
        public static string RoleGet {
            get {
                return ResourceManager.GetString("RoleGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Role Info.
        /// </summary>
        public static string RoleInfoGet {
            get {
                return ResourceManager.GetString("RoleInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Role Info List.
        /// </summary>
        public static string RoleInfoListGet {
            get {
                return ResourceManager.GetString("RoleInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Role.
        /// </summary>
        public static string RoleNew {
            get {
                return ResourceManager.GetString("RoleNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Role Permission.
        /// </summary>
        public static string RolePermissionDelete {
            get {
                return ResourceManager.GetString("RolePermissionDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Role Permission.
        /// </summary>
        public static string RolePermissionNew {
            get {
                return ResourceManager.GetString("RolePermissionNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Role Permission.
        /// </summary>
        public static string RolePermissionUpdate {
            get {
                return ResourceManager.GetString("RolePermissionUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Role.
        /// </summary>
        public static string RoleUpdate {
            get {
                return ResourceManager.GetString("RoleUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Sa Hist.
        /// </summary>
        public static string Sa_HistDelete {
            get {
                return ResourceManager.GetString("Sa_HistDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Sa Hist.
        /// </summary>
        public static string Sa_HistGet {
            get {
                return ResourceManager.GetString("Sa_HistGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Sa Hist.
        /// </summary>
        public static string Sa_HistNew {
            get {
                return ResourceManager.GetString("Sa_HistNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Sa Cycle Date History.
        /// </summary>
        public static string SaDateCycle_HistNew {
            get {
                return ResourceManager.GetString("SaDateCycle_HistNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Sa Cycle Fuel History.
        /// </summary>
        public static string SaFuelCycle_HistNew {
            get {
                return ResourceManager.GetString("SaFuelCycle_HistNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Sa Cycle Meter History.
        /// </summary>
        public static string SaMeterCycle_HistNew {
            get {
                return ResourceManager.GetString("SaMeterCycle_HistNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You don&apos;t have a permission to view SA.
        /// </summary>
        public static string SaViewNotAllowed {
            get {
                return ResourceManager.GetString("SaViewNotAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Scheduled Non Scheduled Repairs Details Info List.
        /// </summary>
        public static string ScheduledNonscheduledRepairsDetailsInfoListGet {
            get {
                return ResourceManager.GetString("ScheduledNonscheduledRepairsDetailsInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Scheduled Non Scheduled Repairs Info List.
        /// </summary>
        public static string ScheduledNonscheduledRepairsInfoListGet {
            get {
                return ResourceManager.GetString("ScheduledNonscheduledRepairsInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Scheduled Repairs Details Info List.
        /// </summary>
        public static string ScheduledRepairsDetailsInfoListGet {
            get {
                return ResourceManager.GetString("ScheduledRepairsDetailsInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database user does not have permission to perform this operation..
        /// </summary>
        public static string SchemaPermissionCheck {
            get {
                return ResourceManager.GetString("SchemaPermissionCheck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Serial Number/Chip ID already registered to another organization. Contact administrator for support..
        /// </summary>
        public static string SerialKeyAlreadyRegistered {
            get {
                return ResourceManager.GetString("SerialKeyAlreadyRegistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Serial Key.
        /// </summary>
        public static string SerialKeyDelete {
            get {
                return ResourceManager.GetString("SerialKeyDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Serial Key.
        /// </summary>
        public static string SerialKeyInfoGet {
            get {
                return ResourceManager.GetString("SerialKeyInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Serial Key Info List.
        /// </summary>
        public static string SerialKeyInfoListGet {
            get {
                return ResourceManager.GetString("SerialKeyInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Serial Key.
        /// </summary>
        public static string SerialKeyNew {
            get {
                return ResourceManager.GetString("SerialKeyNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Serial Key.
        /// </summary>
        public static string SerialKeyUpdate {
            get {
                return ResourceManager.GetString("SerialKeyUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while validating Serial Key.
        /// </summary>
        public static string SerialKeyValidation {
            get {
                return ResourceManager.GetString("SerialKeyValidation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Service Transaction.
        /// </summary>
        public static string ServiceTransactionGet {
            get {
                return ResourceManager.GetString("ServiceTransactionGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Service Transaction Info.
        /// </summary>
        public static string ServiceTransactionInfoGet {
            get {
                return ResourceManager.GetString("ServiceTransactionInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Service Transaction.
        /// </summary>
        public static string ServiceTransactionNew {
            get {
                return ResourceManager.GetString("ServiceTransactionNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while setting focus.
        /// </summary>
        public static string SetFocus {
            get {
                return ResourceManager.GetString("SetFocus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Shop Turn Around Repair Details Info List.
        /// </summary>
        public static string ShopTurnAroundDetailsInfoListGet {
            get {
                return ResourceManager.GetString("ShopTurnAroundDetailsInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Shop Turn Around Repair Info List.
        /// </summary>
        public static string ShopTurnAroundInfoListGet {
            get {
                return ResourceManager.GetString("ShopTurnAroundInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Sql Agent Job.
        /// </summary>
        public static string SqlAgentJobNew {
            get {
                return ResourceManager.GetString("SqlAgentJobNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Ssis.
        /// </summary>
        public static string SSISDelete {
            get {
                return ResourceManager.GetString("SSISDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Ssis.
        /// </summary>
        public static string SsisGet {
            get {
                return ResourceManager.GetString("SsisGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Ssis Info.
        /// </summary>
        public static string SsisServerNameNotFound {
            get {
                return ResourceManager.GetString("SsisServerNameNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while retrieving Ssis Sql Agent Proxy Info.
        /// </summary>
        public static string SsisSqlAgentProxyNotFound {
            get {
                return ResourceManager.GetString("SsisSqlAgentProxyNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating Ssis.
        /// </summary>
        public static string SsisUpdate {
            get {
                return ResourceManager.GetString("SsisUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Statement.
        /// </summary>
        public static string StatementDelete {
            get {
                return ResourceManager.GetString("StatementDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Statement Info.
        /// </summary>
        public static string StatementInfoGet {
            get {
                return ResourceManager.GetString("StatementInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Statement Info List.
        /// </summary>
        public static string StatementInfoListGet {
            get {
                return ResourceManager.GetString("StatementInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while updating Statement motor pool.
        /// </summary>
        public static string StatementMotorPoolUpdate {
            get {
                return ResourceManager.GetString("StatementMotorPoolUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Account Activity Info.
        /// </summary>
        public static string IXLATOAccountActivityInfoGet {
            get {
                return ResourceManager.GetString("IXLATOAccountActivityInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Account Billing Type Info.
        /// </summary>
        public static string IXLATOAccountBillingTypeInfoGet {
            get {
                return ResourceManager.GetString("IXLATOAccountBillingTypeInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Account Billing Type Info List.
        /// </summary>
        public static string IXLATOAccountBillingTypeInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOAccountBillingTypeInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Account Charge Type Level Info.
        /// </summary>
        public static string IXLATOAccountChargeTypeLevelInfoGet {
            get {
                return ResourceManager.GetString("IXLATOAccountChargeTypeLevelInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Account Type Info.
        /// </summary>
        public static string IXLATOAccountTypeInfoGet {
            get {
                return ResourceManager.GetString("IXLATOAccountTypeInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Adjustment Document Info.
        /// </summary>
        public static string IXLATOAdjustmentDocumentInfoGet {
            get {
                return ResourceManager.GetString("IXLATOAdjustmentDocumentInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving adjustment document info list.
        /// </summary>
        public static string IXLATOAdjustmentDocumentInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOAdjustmentDocumentInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating IXLATO Adjustment Document.
        /// </summary>
        public static string IXLATOAdjustmentDocumentUpdate {
            get {
                return ResourceManager.GetString("IXLATOAdjustmentDocumentUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Auto Email Template Field Info.
        /// </summary>
        public static string IXLATOAutoEmailTemplateFieldInfoGet {
            get {
                return ResourceManager.GetString("IXLATOAutoEmailTemplateFieldInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Auto Email Template Field Info List.
        /// </summary>
        public static string IXLATOAutoEmailTemplateFieldInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOAutoEmailTemplateFieldInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Auto Email Template Info.
        /// </summary>
        public static string IXLATOAutoEmailTemplateInfoGet {
            get {
                return ResourceManager.GetString("IXLATOAutoEmailTemplateInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Budget Status Info.
        /// </summary>
        public static string IXLATOBudgetStatusInfoGet {
            get {
                return ResourceManager.GetString("IXLATOBudgetStatusInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Calendar View Info.
        /// </summary>
        public static string IXLATOCalendarViewInfoGet {
            get {
                return ResourceManager.GetString("IXLATOCalendarViewInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Claim Status Info.
        /// </summary>
        public static string IXLATOClaimStatusInfoGet {
            get {
                return ResourceManager.GetString("IXLATOClaimStatusInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Condition Factor Info.
        /// </summary>
        public static string IXLATOConditionFactorInfoGet {
            get {
                return ResourceManager.GetString("IXLATOConditionFactorInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Condition Factor Info List.
        /// </summary>
        public static string IXLATOConditionFactorInfoGetListGet {
            get {
                return ResourceManager.GetString("IXLATOConditionFactorInfoGetListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Country Info.
        /// </summary>
        public static string IXLATOCountryInfoGet {
            get {
                return ResourceManager.GetString("IXLATOCountryInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Country Info List.
        /// </summary>
        public static string IXLATOCountryInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOCountryInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Date Cycle Info.
        /// </summary>
        public static string IXLATODateCycleInfoGet {
            get {
                return ResourceManager.GetString("IXLATODateCycleInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Date Cycle Info List.
        /// </summary>
        public static string IXLATODateCycleInfoListGet {
            get {
                return ResourceManager.GetString("IXLATODateCycleInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Disbursement Info.
        /// </summary>
        public static string IXLATODisbursementInfoGet {
            get {
                return ResourceManager.GetString("IXLATODisbursementInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Disbursement Info List.
        /// </summary>
        public static string IXLATODisbursementInfoListGet {
            get {
                return ResourceManager.GetString("IXLATODisbursementInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Fuel Import Data Type Info.
        /// </summary>
        public static string IXLATOFuelImportDataTypeInfoGet {
            get {
                return ResourceManager.GetString("IXLATOFuelImportDataTypeInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Fuel Import Data Type Operator Info.
        /// </summary>
        public static string IXLATOFuelImportDataTypeOperatorInfoGet {
            get {
                return ResourceManager.GetString("IXLATOFuelImportDataTypeOperatorInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Fuel Import Field Info List.
        /// </summary>
        public static string IXLATOFuelImportFieldInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOFuelImportFieldInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Fuel Import Operator Info.
        /// </summary>
        public static string IXLATOFuelImportOperatorInfoGet {
            get {
                return ResourceManager.GetString("IXLATOFuelImportOperatorInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Fuel Markup Type Info.
        /// </summary>
        public static string IXLATOFuelMarkupTypeInfoGet {
            get {
                return ResourceManager.GetString("IXLATOFuelMarkupTypeInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Fuel Markup Value Info.
        /// </summary>
        public static string IXLATOFuelMarkupValueInfoGet {
            get {
                return ResourceManager.GetString("IXLATOFuelMarkupValueInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Ignition Status Info.
        /// </summary>
        public static string IXLATOIgnitionStatusInfoGet {
            get {
                return ResourceManager.GetString("IXLATOIgnitionStatusInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Import Configuration Delimiter Info.
        /// </summary>
        public static string IXLATOImportConfigurationDelimeterInfoGet {
            get {
                return ResourceManager.GetString("IXLATOImportConfigurationDelimeterInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Integration Execution Status Info.
        /// </summary>
        public static string IXLATOIntegrationExecutionStatusInfoGet {
            get {
                return ResourceManager.GetString("IXLATOIntegrationExecutionStatusInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Intra-State Tax Policy Info.
        /// </summary>
        public static string IXLATOIntraStateTaxPolicyInfoGet {
            get {
                return ResourceManager.GetString("IXLATOIntraStateTaxPolicyInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Intra-State Tax Policy Info List.
        /// </summary>
        public static string IXLATOIntraStateTaxPolicyInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOIntraStateTaxPolicyInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Invoice Type Info.
        /// </summary>
        public static string IXLATOInvoiceTypeInfoGet {
            get {
                return ResourceManager.GetString("IXLATOInvoiceTypeInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO KPI Info.
        /// </summary>
        public static string IXLATOKpiInfoGet {
            get {
                return ResourceManager.GetString("IXLATOKpiInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO KPI Info List.
        /// </summary>
        public static string IXLATOKpiInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOKpiInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO KPI Info.
        /// </summary>
        public static string IXLATOKpiSettingsInfoGet {
            get {
                return ResourceManager.GetString("IXLATOKpiSettingsInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Labor Flat Rate Type Info.
        /// </summary>
        public static string IXLATOLaborFlatRateTypeInfoGet {
            get {
                return ResourceManager.GetString("IXLATOLaborFlatRateTypeInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Labor Rate Type Info.
        /// </summary>
        public static string IXLATOLaborRateTypeInfoGet {
            get {
                return ResourceManager.GetString("IXLATOLaborRateTypeInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Link Status Info.
        /// </summary>
        public static string IXLATOLinkStatusInfoGet {
            get {
                return ResourceManager.GetString("IXLATOLinkStatusInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Link Status Info List.
        /// </summary>
        public static string IXLATOLinkStatusInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOLinkStatusInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Meter Source.
        /// </summary>
        public static string IXLATOMeterSourceInfoGet {
            get {
                return ResourceManager.GetString("IXLATOMeterSourceInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Meter Validation Option.
        /// </summary>
        public static string IXLATOMeterValidationOptionInfoGet {
            get {
                return ResourceManager.GetString("IXLATOMeterValidationOptionInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while retrieving Order Delivery Status Info.
        /// </summary>
        public static string IXLATOOrderDeliveryStatusInfoGet {
            get {
                return ResourceManager.GetString("IXLATOOrderDeliveryStatusInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while retrieving Order Delivery Status Info List.
        /// </summary>
        public static string IXLATOOrderDeliveryStatusInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOOrderDeliveryStatusInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while retrieving Order Receive Status Info.
        /// </summary>
        public static string IXLATOOrderReceiveStatusInfoGet {
            get {
                return ResourceManager.GetString("IXLATOOrderReceiveStatusInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while retrieving Order Receive Status Info List.
        /// </summary>
        public static string IXLATOOrderReceiveStatusInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOOrderReceiveStatusInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Other Cost Category Info.
        /// </summary>
        public static string IXLATOOtherCostCategoryInfoGet {
            get {
                return ResourceManager.GetString("IXLATOOtherCostCategoryInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Other Storeroom Info List.
        /// </summary>
        public static string IXLATOOtherCostCategoryInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOOtherCostCategoryInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating IXLATO Other Cost Category.
        /// </summary>
        public static string IXLATOOtherCostCategoryUpdate {
            get {
                return ResourceManager.GetString("IXLATOOtherCostCategoryUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Part Status Info.
        /// </summary>
        public static string IXLATOPartStatusInfoGet {
            get {
                return ResourceManager.GetString("IXLATOPartStatusInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Part Status Info List.
        /// </summary>
        public static string IXLATOPartStatusInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOPartStatusInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Part Stock Type Info.
        /// </summary>
        public static string IXLATOPartStockTypeInfoGet {
            get {
                return ResourceManager.GetString("IXLATOPartStockTypeInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Part Stock Type Info List.
        /// </summary>
        public static string IXLATOPartStockTypeInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOPartStockTypeInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while updating IXLATO Part Stock Type.
        /// </summary>
        public static string IXLATOPartStockTypeUpdate {
            get {
                return ResourceManager.GetString("IXLATOPartStockTypeUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Part Transfer Status.
        /// </summary>
        public static string IXLATOPartTransferStatusInfoGet {
            get {
                return ResourceManager.GetString("IXLATOPartTransferStatusInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Payment Category Info.
        /// </summary>
        public static string IXLATOPaymentCategoryInfoGet {
            get {
                return ResourceManager.GetString("IXLATOPaymentCategoryInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Payment Type Info.
        /// </summary>
        public static string IXLATOPaymentTypeInfoGet {
            get {
                return ResourceManager.GetString("IXLATOPaymentTypeInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Payment Type Info List.
        /// </summary>
        public static string IXLATOPaymentTypeInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOPaymentTypeInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving PM Date Cycle Info.
        /// </summary>
        public static string IXLATOPmDateCycleInfoGet {
            get {
                return ResourceManager.GetString("IXLATOPmDateCycleInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving PM Date Cycle Info List.
        /// </summary>
        public static string IXLATOPmDateCycleInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOPmDateCycleInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving PM Fuel Cycle Info.
        /// </summary>
        public static string IXLATOPmFuelCycleInfoGet {
            get {
                return ResourceManager.GetString("IXLATOPmFuelCycleInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving PM Fuel Cycle Info List.
        /// </summary>
        public static string IXLATOPmFuelCycleInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOPmFuelCycleInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving PM Meter Cycle Info.
        /// </summary>
        public static string IXLATOPmMeterCycleInfoGet {
            get {
                return ResourceManager.GetString("IXLATOPmMeterCycleInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving PM Meter Cycle Info List.
        /// </summary>
        public static string IXLATOPmMeterCycleInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOPmMeterCycleInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Product Type Info.
        /// </summary>
        public static string IXLATOProductTypeInfoGet {
            get {
                return ResourceManager.GetString("IXLATOProductTypeInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Purchase Type Info.
        /// </summary>
        public static string IXLATOPurchaseTypeInfoGet {
            get {
                return ResourceManager.GetString("IXLATOPurchaseTypeInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Recurrence Type Info.
        /// </summary>
        public static string IXLATORecurrenceTypeInfoGet {
            get {
                return ResourceManager.GetString("IXLATORecurrenceTypeInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Recurrence Type Info List.
        /// </summary>
        public static string IXLATORecurrenceTypeInfoListGet {
            get {
                return ResourceManager.GetString("IXLATORecurrenceTypeInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Rejected Reason Type Info.
        /// </summary>
        public static string IXLATORejectedReasonTypeInfoGet {
            get {
                return ResourceManager.GetString("IXLATORejectedReasonTypeInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Relation By Info.
        /// </summary>
        public static string IXLATORelationByInfoGet {
            get {
                return ResourceManager.GetString("IXLATORelationByInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Relation Info.
        /// </summary>
        public static string IXLATORelationInfoGet {
            get {
                return ResourceManager.GetString("IXLATORelationInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Repair Category Info.
        /// </summary>
        public static string IXLATORepairCategoryInfoGet {
            get {
                return ResourceManager.GetString("IXLATORepairCategoryInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Repair Category Info List.
        /// </summary>
        public static string IXLATORepairCategoryInfoListGet {
            get {
                return ResourceManager.GetString("IXLATORepairCategoryInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Repair Status Info.
        /// </summary>
        public static string IXLATORepairStatusInfoGet {
            get {
                return ResourceManager.GetString("IXLATORepairStatusInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Report Application.
        /// </summary>
        public static string IXLATOReportApplicationGet {
            get {
                return ResourceManager.GetString("IXLATOReportApplicationGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Report Module Info.
        /// </summary>
        public static string IXLATOReportModuleInfoGet {
            get {
                return ResourceManager.GetString("IXLATOReportModuleInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Request Part Status Info.
        /// </summary>
        public static string IXLATORequestPartStatusInfoGet {
            get {
                return ResourceManager.GetString("IXLATORequestPartStatusInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Request Urgency Info.
        /// </summary>
        public static string IXLATORequestUrgencyInfoGet {
            get {
                return ResourceManager.GetString("IXLATORequestUrgencyInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Request Part Status Info.
        /// </summary>
        public static string IXLATOResultInfoGet {
            get {
                return ResourceManager.GetString("IXLATOResultInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Return Status.
        /// </summary>
        public static string IXLATOReturnStatusInfoGet {
            get {
                return ResourceManager.GetString("IXLATOReturnStatusInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Return Type.
        /// </summary>
        public static string IXLATOReturnTypeInfoGet {
            get {
                return ResourceManager.GetString("IXLATOReturnTypeInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Service Rating Info.
        /// </summary>
        public static string IXLATOServiceRatingInfoGet {
            get {
                return ResourceManager.GetString("IXLATOServiceRatingInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Service Rating Info List.
        /// </summary>
        public static string IXLATOServiceRatingInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOServiceRatingInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Snapshot From Info.
        /// </summary>
        public static string IXLATOSnapshotFromInfoGet {
            get {
                return ResourceManager.GetString("IXLATOSnapshotFromInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Snapshot Type Info.
        /// </summary>
        public static string IXLATOSnapshotTypeInfoGet {
            get {
                return ResourceManager.GetString("IXLATOSnapshotTypeInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO State Info.
        /// </summary>
        public static string IXLATOStateInfoGet {
            get {
                return ResourceManager.GetString("IXLATOStateInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO State Info List.
        /// </summary>
        public static string IXLATOStateInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOStateInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Statement Type Info.
        /// </summary>
        public static string IXLATOStatementTypeInfoGet {
            get {
                return ResourceManager.GetString("IXLATOStatementTypeInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Statement Type Info List.
        /// </summary>
        public static string IXLATOStatementTypeInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOStatementTypeInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Time Zone Info.
        /// </summary>
        public static string IXLATOTimeZoneInfoGet {
            get {
                return ResourceManager.GetString("IXLATOTimeZoneInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Time Zone Info List.
        /// </summary>
        public static string IXLATOTimeZoneInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOTimeZoneInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Transaction Type Info.
        /// </summary>
        public static string IXLATOTransactionTypeInfoGet {
            get {
                return ResourceManager.GetString("IXLATOTransactionTypeInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Vendor Status Info.
        /// </summary>
        public static string IXLATOVendorStatusInfoGet {
            get {
                return ResourceManager.GetString("IXLATOVendorStatusInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Vendor Status Info List.
        /// </summary>
        public static string IXLATOVendorStatusInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOVendorStatusInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Warranty Date Cycle Info.
        /// </summary>
        public static string IXLATOWarrantyDateCycleInfoGet {
            get {
                return ResourceManager.GetString("IXLATOWarrantyDateCycleInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Warranty Date Cycle Info List.
        /// </summary>
        public static string IXLATOWarrantyDateCycleInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOWarrantyDateCycleInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Meter Link Configuration Info.
        /// </summary>
        public static string IXLATOWarrantyMeterCycleInfoGet {
            get {
                return ResourceManager.GetString("IXLATOWarrantyMeterCycleInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Meter Link Configuration Info List.
        /// </summary>
        public static string IXLATOWarrantyMeterCycleInfoListGet {
            get {
                return ResourceManager.GetString("IXLATOWarrantyMeterCycleInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Web Service.
        /// </summary>
        public static string IXLATOWebServiceInfoGet {
            get {
                return ResourceManager.GetString("IXLATOWebServiceInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving IXLATO Web Service List.
        /// </summary>
        public static string IXLATOWebServiceInfoList {
            get {
                return ResourceManager.GetString("IXLATOWebServiceInfoList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Storeroom.
        /// </summary>
        public static string StoreroomListGet {
            get {
                return ResourceManager.GetString("StoreroomListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while deleting Sublet.
        /// </summary>
        public static string SubletDelete {
            get {
                return ResourceManager.GetString("SubletDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Sublet.
        /// </summary>
        public static string SubletGet {
            get {
                return ResourceManager.GetString("SubletGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Sublet Info.
        /// </summary>
        public static string SubletInfoGet {
            get {
                return ResourceManager.GetString("SubletInfoGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while retrieving Sublet Info List.
        /// </summary>
        public static string SubletInfoListGet {
            get {
                return ResourceManager.GetString("SubletInfoListGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred while creating Sublet.
        /// </summary>
        public static string SubletNew {
            get {
                return ResourceManager.GetString("SubletNew", resourceCulture);
            }
        }
    }
}
