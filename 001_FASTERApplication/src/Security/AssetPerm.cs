/*
 * Asset permission codes in the 20000 range, mixing an implicitly numbered first part with an
 * explicitly numbered tail. AssetCreate fixes 20001 and each following member adds one until
 * AssetWarrantyClaimNoteOthersDelete at 20064; explicit values then restart at 20080 and 20082,
 * and from AcquisitionPlanningAdd on every member has its own written value up to WOLab at 20180.
 * Inserting or removing a line in the implicit part shifts the value of each member after it until
 * the next explicit value.
 */
namespace FASTER.Application.Security
{
    public enum AssetPerm
    {
        /// <summary>
        /// Implicit numbering counts from here: through the View, Edit and Delete groups,
        /// AssetIdentificationView lands on 20009 and AssetMetersView on 20024.
        /// </summary>
        AssetCreate = 20001,
        AssetManageTemplates,
        AssetAcquisitionPlanning,
        AssetAcquisitionPlanningView,

        AssetAcquisitionPlanningEdit,
        AssetAcquisitionPlanningDelete,
        AssetReassignByAsset,
        AssetReassignByDepartment,

        AssetIdentificationView,
        AssetIdentificationEdit,
        AssetIdentificationDelete,

        AssetStandardSpecView,
        AssetStandardSpecEdit,
        AssetStandardSpecDelete,

        AssetCustomSpecView,
        AssetCustomSpecEdit,
        AssetCustomSpecDelete,

        AssetLifeCycleView,
        AssetLifeCycleEdit,
        AssetLifeCycleDelete,

        AssetBillingView,
        AssetBillingEdit,
        AssetBillingDelete,
        
        AssetMetersView,
        AssetMetersEdit,
        AssetMetersDelete,
        
        AssetPMsView,
        AssetPMsEdit,
        AssetPMsDelete,

        AssetSAsView,
        AssetSAsEdit,
        AssetSAsDelete,

        AssetWarrantiesView,
        AssetWarrantiesEdit,
        AssetWarrantiesDelete,

        /// <summary>
        /// Meter reading edit, delete and override take 20036, 20037 and 20038, unlike the View,
        /// Edit and Delete triples above.
        /// </summary>
        AssetMeterReadingEdit,
        AssetMeterReadingDelete,
        AssetMeterReadingOverride,
        AssetParentAndChildView,
        AssetParentAndChildEdit,
        AssetParentAndChildDelete,

        AssetNotesView,
        AssetNotesEdit,
        AssetNotesDelete,

        AssetNotesOthersEdit,
        AssetNotesOthersDelete,

        AssetContactsView,
        AssetContactsEdit,
        AssetContactsDelete,

        AssetAttachmentsView,
        AssetAttachmentsEdit,
        AssetAttachmentsDelete,

        AssetPartIssueView,

        AssetWarrantyClaimView,
        AssetWarrantyClaimEdit,
        AssetWarrantyClaimDelete,

        AssetWarrantyClaimNoteView,
        AssetWarrantyClaimNoteEdit,
        AssetWarrantyClaimNoteDelete,

        AssetWarrantyClaimAttachmentView,
        AssetWarrantyClaimAttachmentEdit,
        AssetWarrantyClaimAttachmentDelete,

        /// <summary>
        /// These two end the implicit run at 20063 and 20064; 20065 to 20079 belong to no member.
        /// </summary>
        AssetWarrantyClaimNoteOthersEdit,
        AssetWarrantyClaimNoteOthersDelete,

        AssetRequiredMeterEdit = 20080,
        /// <summary>
        /// The explicit 20082 skips 20081; the members after it continue implicitly, so
        /// AssetUtilizationManage becomes 20088.
        /// </summary>
        AssetIdleHoursEdit = 20082,
        AssetMapLocationView,
        AssetMapLocationEdit,
        AssetCreateFromVINDecoder,

        AssetUtilizationEdit,
        AssetUtilizationDelete,
        /// <summary>
        /// AcquisitionPlanningAdd is pinned at 20089, so a new implicit member placed after this
        /// one would also get 20089; C# permits the duplicate and the two would then compare equal.
        /// </summary>
        AssetUtilizationManage,

        /// <summary>
        /// Codes the business objects of parts 002 and 003 check; each has its own value, on from 20089.
        /// </summary>
        AcquisitionPlanningAdd = 20089,
        /// <summary>
        /// From here each line's value is 20090 plus its distance from Add, ending at WOLab with
        /// 20180.
        /// </summary>
        Add = 20090,
        ADD_PM = 20091,
        AddIncomingAsset = 20092,
        AddTire = 20093,
        Admin = 20094,
        AS_UTILIZATION_WRITE = 20095,
        Asset_CanDelete = 20096,
        Asset_CanEdit = 20097,
        Asset_CanView = 20098,
        AssetAcquireManagement_Delete = 20099,
        AssetAcquireManagement_Read = 20100,
        AssetAcquireManagement_Write = 20101,
        AssetAdmin = 20102,
        AssetBill_Add = 20103,
        AssetBill_Delete = 20104,
        AssetBill_View = 20105,
        AssetCycleDelete = 20106,
        AssetCycleEdit = 20107,
        AssetCycleView = 20108,
        AssetDelete = 20109,
        AssetDisposeDelete = 20110,
        AssetDisposeEdit = 20111,
        AssetDisposeView = 20112,
        AssetEdit = 20113,
        AssetEngineAdd = 20114,
        AssetEngineDelete = 20115,
        AssetEngineIdleHoursAdd = 20116,
        AssetEngineView = 20117,
        AssetFuelDelete = 20118,
        AssetFuelEdit = 20119,
        AssetFuelNew = 20120,
        AssetKeyChangeWrite = 20121,
        AssetMantenanceDelete = 20122,
        AssetMantenanceEdit = 20123,
        AssetMantenanceView = 20124,
        AssetMaximumMeterLimitOverride = 20125,
        AssetMeter_Add = 20126,
        AssetMeter_Full = 20127,
        AssetMeterTransactionAdd = 20128,
        AssetMeterTransactionDelete = 20129,
        AssetMeterTransactionsImport = 20130,
        AssetMeterTransactionView = 20131,
        AssetNoteAdd = 20132,
        AssetPmRead = 20133,
        AssetPmUpdate = 20134,
        AssetPmWrite = 20135,
        AssetPreventative = 20136,
        AssetReassignByNumber = 20137,
        AssetSummaryView = 20138,
        AssetUpdate = 20139,
        AssetView = 20140,
        AssetView_200_30 = 20141,
        AssetWarrantyAdd = 20142,
        AssetWarrantyClaimNote_Add = 20143,
        AssetWarrantyDateCycleDelete = 20144,
        AssetWarrantyDateCycleEmployee = 20145,
        AssetWarrantyDateCycleView = 20146,
        AssetWarrantyMeterCycleAdd = 20147,
        AssetWarrantyMeterCycleDelete = 20148,
        AssetWarrantyMeterCycleGet = 20149,
        /// <summary>
        /// CanAssetDelete, CanAssetEdit and CanAssetView (20150 to 20152) are values separate from
        /// Asset_CanDelete, Asset_CanEdit and Asset_CanView (20096 to 20098) and from AssetDelete
        /// at 20109.
        /// </summary>
        CanAssetDelete = 20150,
        CanAssetEdit = 20151,
        CanAssetView = 20152,
        Delete = 20153,
        DELETE_PM = 20154,
        DeleteAssetReplace = 20155,
        DeleteIncomingAsset = 20156,
        DeleteTire = 20157,
        Edit = 20158,
        Get = 20159,
        GET_PM = 20160,
        GetAsset = 20161,
        GetAssetIncoming = 20162,
        Maintenance = 20163,
        ModifyAssetReplace = 20164,
        PmAdd = 20165,
        PmMeterCycleAdd = 20166,
        PmMeterCycleRemove = 20167,
        PmMeterCycleView = 20168,
        ReadTire = 20169,
        Sch_Modi = 20170,
        TAssetOdometer_SelectAssetWithinOrganization = 20171,
        Transmission_Delete = 20172,
        Transmission_Edit = 20173,
        Transmission_View = 20174,
        Vehicle = 20175,
        View = 20176,
        ViewAssetReplace = 20177,
        ViewIncomingAsset = 20178,
        WarrantyClaimAttachmentLookup = 20179,
        WOLab = 20180

    }
}
