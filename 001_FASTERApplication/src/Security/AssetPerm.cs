namespace FASTER.Application.Security
{
    public enum AssetPerm
    {
        /// <summary>
        /// Asset codes start at 20001 and number themselves in order, so inserting or removing a
        /// member above AssetRequiredMeterEdit shifts every later value up to 20079.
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

        AssetWarrantyClaimNoteOthersEdit,
        AssetWarrantyClaimNoteOthersDelete,

        /// <summary>
        /// Explicit values pin this member to 20080 and the next to 20082; 20081 is left out and
        /// later members count on from 20082.
        /// </summary>
        AssetRequiredMeterEdit = 20080,
        AssetIdleHoursEdit = 20082,
        AssetMapLocationView,
        AssetMapLocationEdit,
        AssetCreateFromVINDecoder,

        AssetUtilizationEdit,
        AssetUtilizationDelete,
        AssetUtilizationManage

    }
}
