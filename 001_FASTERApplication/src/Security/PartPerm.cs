/*
 * Part and inventory permission codes, every member with an explicit value. PartCreate holds 30001
 * and the block starting at AddCostingMethod fills 30002 to 30021 without gaps, while the view,
 * edit and delete members in between use four-digit values 3003 to 3076, also without gaps. Since
 * no value is implicit, reordering lines leaves the numbers unchanged, but a new member must be
 * given a value no other member holds, because C# compiles duplicate enum values silently.
 */
namespace FASTER.Application.Security
{
    public enum PartPerm
    {
        PartCreate = 30001,

        /// <summary>
        /// These four-digit codes start at 3003; no member uses 3001 or 3002.
        /// </summary>
        PartIdentificationView = 3003,
        PartIdentificationEdit = 3004,

        PartStockSettingsView = 3005,
        PartStockSettingsEdit = 3006,
        PartInventoryCountView = 3007,
        PartCyclicalCycleView = 3008,

        PartVendorPartView = 3009,
        PartVendorPartEdit = 3010,
        PartVendorPartDelete = 3011,

        PartEquivPartView = 3012,
        PartEquivPartEdit = 3013,
        PartEquivPartDelete = 3014,
        
        PartCustomSpecView = 3015,
        PartCustomSpecEdit = 3016,
        PartCustomSpecDelete = 3017,

        PartPriceSettingView = 3018,
        PartPriceSettingEdit = 3019,

        PartWarrantiesView = 3020,
        PartWarrantiesEdit = 3021,
        PartWarrantiesDelete = 3022,

        PartNotesView = 3023,
        PartNotesEdit = 3024,
        PartNotesDelete = 3025,

        PartNotesOthersEdit = 3026,
        PartNotesOthersDelete = 3027,


        PartAttachmentsView = 3028,
        PartAttachmentsEdit = 3029,
        PartAttachmentsDelete = 3030,

        /// <summary>
        /// Single actions such as PartAdjustCount at 3031 sit between the triples and take the next
        /// free number, so the sequence stays unbroken.
        /// </summary>
        PartAdjustCount = 3031,

        PartOrderNotesView = 3032,
        PartOrderNotesEdit = 3033,
        PartOrderNotesDelete = 3034,

        PartOrderNotesOthersEdit = 3035,
        PartOrderNotesOthersDelete = 3036,

        PartVendorReturnView = 3037,
        PartVendorReturnEdit = 3038,
        PartVendorReturnDelete = 3039,

        PartPerformInventory = 3040,
        PartTransferPartView = 3041,
        PartTransferPartEdit = 3042,
        PartTransferPartDelete = 3043,
        PartTransferInventory = 3044,
        PartOrderItems = 3045,
        PartReceiveItems = 3046,

        PartInventoryReturnEdit = 3047,
        PartInventoryReturnView = 3048,
        PartInventoryReturnDelete = 3049,
        CoreReturnEdit = 3050,
        CoreReturnView = 3051,
        CoreReturnDelete = 3052,
        WarrantyReturnEdit = 3053,
        WarrantyReturnView = 3054,
        WarrantyReturnDelete = 3055,
        PartSubstitutePartView = 3056,
        PartSubstitutePartEdit = 3057,
        PartSubstitutePartDelete = 3058,
        PartIssueSearch = 3059,
        PartReassign = 3060,
        PartHistoryView = 3061,
        /// <summary>
        /// From PartMerge at 3062 the values continue one by one to PartRequestUnassignUser at
        /// 3076; the next unused four-digit code is 3077.
        /// </summary>
        PartMerge = 3062,
        PartsCostingMethodChange=3063,
        PartsCostingMethodView=3064,
        PartBarcodeRangePrint=3065,
        PartBarcodeFieldPrint=3066,
        PartReorderItems = 3067,
        PartListView = 3068,
        PartListEdit = 3069,
        PartListDelete = 3070,
        PartSetObsolete =3071,
        PartCanOverridePriceVariance=3072,
        PartAdjustPrice = 3073,
        PartItemRequestNoteEdit = 3074,
        PartItemRequestNoteDelete = 3075,
        PartRequestUnassignUser = 3076,

        /// <summary>
        /// Codes the business objects of parts 002 and 003 check; each has its own value, on from 30002
        /// (after PartCreate, inside the Inventory block 30000 to 39999).
        /// </summary>
        AddCostingMethod = 30002,
        /// <summary>
        /// AddPartSubstitute is 30003, a value different from PartIdentificationView at 3003
        /// despite the shared digits.
        /// </summary>
        AddPartSubstitute = 30003,
        DeletePartRequestNote = 30004,
        DeletePartSubstitute = 30005,
        ItemRequestNote = 30006,
        MergedPartDetail_Add = 30007,
        PartAddObject = 30008,
        PartAttachmentCreate = 30009,
        PartGetObject = 30010,
        PartListObjectAdd = 30011,
        PartListObjectDelete = 30012,
        PartListObjectView = 30013,
        PartMergeEdit = 30014,
        PartPriceOverride = 30015,
        PartPriceView = 30016,
        PartRemoveObject = 30017,
        PartStockSettingsGet = 30018,
        VendorPartUpdate = 30019,
        ViewCostingMethod = 30020,
        /// <summary>
        /// ViewPartSubstitute closes this run at 30021.
        /// </summary>
        ViewPartSubstitute = 30021
        
    }
}
