/*
 * Maintenance permission codes in the 40000 range. From MaintenanceWorkOrderCreate at 40001 each
 * member takes the previous value plus one, through MaintenanceWorkOrderMaintenanceShopUpdate at
 * 40090; CanAuthorizeDocument is then pinned at 40098 and the alert group restarts at 40100. From
 * Alert at 40113 to WorkOrderAttachmentViewEdit at 40151 each member has its own written value.
 * Adding or moving a line above any explicit value shifts every implicit value that follows, so a
 * number already recorded for a member would then name a different one.
 */
namespace FASTER.Application.Security
{
    public enum MaintenancePerm {

        MaintenanceWorkOrderCreate = 40001,
        MaintenanceWorkOrderDisableDowntime,
        MaintenanceWorkOrderOverrideMeter,
        MaintenanceWorkOrderUpdateDepartment,
        MaintenanceWorkOrderUpdateBillCode,
        MaintenanceDirectChargeUpdateBillCode,
        MaintenanceRepairDelete,
        MaintenanceRepairReOpen,
        MaintenanceScheduleRepairs,
        MaintenanceTechWorkstation,
        /// <summary>
        /// Blank lines do not reset numbering: MaintenanceDashboards is 40011 and
        /// MaintenanceDocumentAttachmentsView below it is 40012.
        /// </summary>
        MaintenanceDashboards,

        MaintenanceDocumentAttachmentsView,
        MaintenanceDocumentAttachmentsEdit,
        MaintenanceDocumentAttachmentsDelete,

        MaintenanceDocumentLaborEdit,
        MaintenanceDocumentLaborView,
        MaintenanceDocumentLaborDelete,
        
        MaintenanceDocumentSubletEdit,
        MaintenanceDocumentSubletView,
        MaintenanceDocumentSubletDelete,

        MaintenanceDocumentOtherCostEdit,
        MaintenanceDocumentOtherCostView,
        MaintenanceDocumentOtherCostDelete,

        MaintenanceDocumentMaintNoteEdit,
        MaintenanceDocumentMaintNoteView,
        MaintenanceDocumentMaintNoteDelete,

        MaintenanceDocumentPartIssueEdit,
        MaintenanceDocumentPartIssueView,
        MaintenanceDocumentPartIssueReturnEdit,

        MaintenanceDocumentIndirectLaborEdit,
        MaintenanceDocumentIndirectLaborView,
        MaintenanceDocumentIndirectLaborDelete,

        MaintenanceDocumentIndirectRepairEdit,
        MaintenanceDocumentIndirectRepairView,
        MaintenanceDocumentIndirectRepairDelete,

        MaintenanceDocumentMaintNoteOthersEdit,
        MaintenanceDocumentMaintNoteOthersDelete,
        MaintenanceManageShopFloor,
        MaintenanceWIP,
        MaintenanceWIPLogOff,

        /// <summary>
        /// The pending repair group starts at 40041 and ends with MaintenancePendingRepair at
        /// 40056.
        /// </summary>
        MaintenancePendingRepairView,
        MaintenancePendingRepairEdit,
        MaintenancePendingRepairDelete,

        MaintenancePendingRepairNotesView,
        MaintenancePendingRepairNotesEdit,
        MaintenancePendingRepairNotesDelete,

        MaintenancePendingRepairNotesOthersEdit,
        MaintenancePendingRepairNotesOthersDelete,

        MaintenancePendingRepairAttachmentView,
        MaintenancePendingRepairAttachmentEdit,
        MaintenancePendingRepairAttachmentDelete,
        MaintenancePendingRepairProductivityReviewView,
        MaintenancePendingRepairServiceRequestView,
        MaintenancePendingRepairServiceRequestEdit,
        MaintenancePendingRepairServiceRequestDelete,
        MaintenancePendingRepair,
        
        /// <summary>
        /// MaintenanceDirectChargeCreate is 40057; the direct charge groups then run to
        /// MaintenanceDirectChargeAttachmentsDelete at 40074.
        /// </summary>
        MaintenanceDirectChargeCreate,

        MaintenanceDirectChargeRepairView,
        MaintenanceDirectChargeRepairEdit,
        MaintenanceDirectChargeRepairDelete,

        MaintenanceDirectChargePartIssueView,
        MaintenanceDirectChargePartIssueEdit,
        MaintenanceDirectChargePartIssueDelete,

        MaintenanceDirectChargeOtherCostView,
        MaintenanceDirectChargeOtherCostEdit,
        MaintenanceDirectChargeOtherCostDelete,

        MaintenanceDirectChargeNotesView,
        MaintenanceDirectChargeNotesEdit,
        MaintenanceDirectChargeNotesDelete,

        MaintenanceDirectChargeNotesOthersEdit,
        MaintenanceDirectChargeNotesOthersDelete,

        MaintenanceDirectChargeAttachmentsView,
        MaintenanceDirectChargeAttachmentsEdit,
        MaintenanceDirectChargeAttachmentsDelete,
        MaintenancePartIssueSearch,
        MaintenanceCertificationView,
        MaintenanceCertificationAssign,
        MaintenanceCertificationEdit,
        MaintenanceCertificationDelete,
        /// <summary>
        /// MaintenanceWorkOrderReOpen is 40080, a value separate from MaintenanceRepairReOpen at
        /// 40008.
        /// </summary>
        MaintenanceWorkOrderReOpen,


        /// <summary>
        /// The task list group takes 40081 to 40085.
        /// </summary>
        MaintenanceTaskListDelete,
        MaintenanceTaskListEdit,
        MaintenanceTaskListView,
        MaintenanceTaskCommentEdit,
        MaintenanceTaskResultEdit,

        MaintenanceRepairReasonChange,
        MaintenanceDirectChargeDelete,
        MaintenanceWorkOrderDelete,
        MaintenanceUpdateRepairsLaborView,
        /// <summary>
        /// This is 40090, the last implicit value before the pin; 40091 to 40097 are held by no
        /// member.
        /// </summary>
        MaintenanceWorkOrderMaintenanceShopUpdate,

        CanAuthorizeDocument=40098,
        

        /// <summary>
        /// 40099 is skipped; counting resumes at 40100 and runs to 40103 before the explicit 40104.
        /// </summary>
        MaintenanceAlertView = 40100,
        MaintenanceAlertEdit,
        MaintenanceAlertLookupView,
        MaintenanceAlertLookupEdit,
        /// <summary>
        /// 40104 matches the implicit count at this point, so if a member were inserted among the
        /// alert entries above, it would take 40104 too and duplicate this one.
        /// </summary>
        MaintenanceCustomerAppointmentView = 40104,
        MaintenanceCustomerAppointmentEdit,
        MaintenanceCustomerAppointmentCancel,
        MaintenanceAlertLookupDelete,
        /// <summary>
        /// 40108 is again the implicit value; the planned indirect labor entries follow at 40109 to
        /// 40111 and RepairTimeStandardEdit at 40112, directly below Alert at 40113.
        /// </summary>
        MaintenanceCalendarView = 40108,
        MaintenancePlannedIndirectLaborEdit,
        MaintenancePlannedIndirectLaborView,
        MaintenancePlannedIndirectLaborDelete,
        RepairTimeStandardEdit,

        /// <summary>
        /// Codes the business objects of parts 002 and 003 check; each has its own value, on from 40113.
        /// </summary>
        Alert = 40113,
        /// <summary>
        /// Each entry here is 40114 plus its distance from AlertCodeMappingView, reaching 40151 at
        /// the end.
        /// </summary>
        AlertCodeMappingView = 40114,
        AlertGet = 40115,
        AlertLookupAdd = 40116,
        AlertLookupRead = 40117,
        AlertMappingDelete = 40118,
        AlertMappingEdit = 40119,
        AlertMappingGet = 40120,
        AlertNotificationMessageView = 40121,
        AlertProperties = 40122,
        EditRepairRules = 40123,
        GetAlertLookupInfo = 40124,
        GetAlertLookupList = 40125,
        IndirectLabor_Add = 40126,
        IndirectLabor_Delete = 40127,
        IndirectLabor_View = 40128,
        IndirectLaborGet = 40129,
        IndirectRepairDelete = 40130,
        IndirectRepairEdit = 40131,
        IndirectRepairView = 40132,
        MaintAlertNotificationMessageDelete = 40133,
        MaintAlertNotificationMessageEdit = 40134,
        MaintAlertNotificationMessageView = 40135,
        MaintDelete = 40136,
        MaintEdit = 40137,
        MaintenanceAlertWrite = 40138,
        MaintReferenceAlertNew = 40139,
        MaintReferenceAlertView = 40140,
        MaintView = 40141,
        PartAdd = 40142,
        PartGet = 40143,
        PlannedIndirectLaborInquire = 40144,
        ReturnAndReceivePerm = 40145,
        ServicePlannerCreate = 40146,
        ServicePlannerView = 40147,
        ViewRepairRules = 40148,
        WorkOrderAttachment = 40149,
        WorkOrderAttachmentView = 40150,
        WorkOrderAttachmentViewEdit = 40151
    }
}
