/*
 * Exposes a long run of localized text entries as static, read-only string properties. Each getter
 * passes its own key literal, together with the shared resourceCulture member, to
 * ResourceManager.GetString and returns the result as it is. The getters hold no state of their
 * own and cache nothing, so every read repeats the lookup. Each read reflects whatever
 * resourceCulture holds at that moment. Callers may read the properties in any order, because the
 * only thing they share is that lookup object and culture, which no getter here assigns.
 */
namespace FASTER.Application.Common
{
    public partial class StringResources
    {
        /// <summary>
        /// In every getter in this class the key literal equals the property name. A new entry
        /// follows the same pattern: add the resource entry and a getter whose literal matches it
        /// character for character. If a property is renamed but its literal is not, it still finds
        /// the old entry. If only the literal is changed, the lookup goes to a different entry, or
        /// to none.
        /// </summary>
        public static string NonStock
        {
            get
            {
                // The lookup runs again on every read and uses resourceCulture as it stands at
                // that instant. Two reads of NonStock on either side of a change to
                // resourceCulture can therefore return text resolved for two different cultures.
                return ResourceManager.GetString("NonStock", resourceCulture);
            }
        }

        public static string NonWebAPIUserDefaultDomainErrorMessage
        {
            get
            {
                // The getter adds no formatting, trimming or fallback of its own. Whatever
                // GetString hands back for this key reaches the caller unchanged.
                return ResourceManager.GetString("NonWebAPIUserDefaultDomainErrorMessage", resourceCulture);
            }
        }

        public static string NoOrganizationAssigned
        {
            get
            {
                return ResourceManager.GetString("NoOrganizationAssigned", resourceCulture);
            }
        }

        public static string NoOrganizationAvailable
        {
            get
            {
                return ResourceManager.GetString("NoOrganizationAvailable", resourceCulture);
            }
        }

        /// <summary>
        /// NoOrgAssigned, NoOrganizationAssigned and OrganizationNotAssignedToUser are three
        /// separate keys. Editing the text of one entry leaves the other two as they were, so each
        /// caller gets the wording of the property it names.
        /// </summary>
        public static string NoOrgAssigned
        {
            get
            {
                return ResourceManager.GetString("NoOrgAssigned", resourceCulture);
            }
        }

        /// <summary>
        /// The literal is passed exactly as written, and the match to the resource entry depends on
        /// that character sequence. Renaming this property needs no change to the literal. Changing
        /// the literal needs the resource entry renamed with it, or the lookup no longer reaches
        /// the same text.
        /// </summary>
        public static string NoPermisionOnAlert
        {
            get
            {
                return ResourceManager.GetString("NoPermisionOnAlert", resourceCulture);
            }
        }

        /// <summary>
        /// NoPermission and PermissionDenied further down are independent keys. Neither getter
        /// falls back to the other, so switching a caller from one to the other can change the text
        /// the user sees.
        /// </summary>
        public static string NoPermission
        {
            get
            {
                return ResourceManager.GetString("NoPermission", resourceCulture);
            }
        }

        /// <summary>
        /// This is the first of nine getters whose keys start with NoPermissionFor. Each is its own
        /// entry and none is built from another. Adding a variant means adding both a resource
        /// entry and a getter for it.
        /// </summary>
        public static string NoPermissionForBeginFYMeterReadingsAdd
        {
            get
            {
                return ResourceManager.GetString("NoPermissionForBeginFYMeterReadingsAdd", resourceCulture);
            }
        }

        public static string NoPermissionForMaintenanceShop
        {
            get
            {
                return ResourceManager.GetString("NoPermissionForMaintenanceShop", resourceCulture);
            }
        }

        public static string NoPermissionForOrganization
        {
            get
            {
                return ResourceManager.GetString("NoPermissionForOrganization", resourceCulture);
            }
        }

        public static string NoPermissionForOverridePriceVariance
        {
            get
            {
                return ResourceManager.GetString("NoPermissionForOverridePriceVariance", resourceCulture);
            }
        }

        public static string NoPermissionForSelectedOrganization
        {
            get
            {
                return ResourceManager.GetString("NoPermissionForSelectedOrganization", resourceCulture);
            }
        }

        public static string NoPermissionForStoreroom
        {
            get
            {
                return ResourceManager.GetString("NoPermissionForStoreroom", resourceCulture);
            }
        }

        public static string NoPermissionForVEUAnalysisAdd
        {
            get
            {
                return ResourceManager.GetString("NoPermissionForVEUAnalysisAdd", resourceCulture);
            }
        }

        public static string NoPermissionForWebServiceStoreroom
        {
            get
            {
                // One key here is a leading part of the next key,
                // NoPermissionForWebServiceStoreroomPartUsage. The lookup matches whole keys, so
                // the two entries never overlap or substitute for each other.
                return ResourceManager.GetString("NoPermissionForWebServiceStoreroom", resourceCulture);
            }
        }

        public static string NoPermissionForWebServiceStoreroomPartUsage
        {
            get
            {
                return ResourceManager.GetString("NoPermissionForWebServiceStoreroomPartUsage", resourceCulture);
            }
        }

        public static string NoPriceAvailableForItem
        {
            get
            {
                return ResourceManager.GetString("NoPriceAvailableForItem", resourceCulture);
            }
        }

        public static string NoQuantityItem
        {
            get
            {
                return ResourceManager.GetString("NoQuantityItem", resourceCulture);
            }
        }

        public static string NoReceiveTransactionAvailableForItem
        {
            get
            {
                return ResourceManager.GetString("NoReceiveTransactionAvailableForItem", resourceCulture);
            }
        }

        /// <summary>
        /// NoRecords is also the leading part of the seven longer keys that follow it. Each lookup
        /// uses the full literal, so this getter returns only the entry named exactly NoRecords.
        /// </summary>
        public static string NoRecords
        {
            get
            {
                return ResourceManager.GetString("NoRecords", resourceCulture);
            }
        }

        public static string NoRecordsAreSelectedMessage
        {
            get
            {
                return ResourceManager.GetString("NoRecordsAreSelectedMessage", resourceCulture);
            }
        }

        public static string NoRecordsExportedLog
        {
            get
            {
                return ResourceManager.GetString("NoRecordsExportedLog", resourceCulture);
            }
        }

        public static string NoRecordsForSearch
        {
            get
            {
                return ResourceManager.GetString("NoRecordsForSearch", resourceCulture);
            }
        }

        public static string NoRecordsForSearchCriteria
        {
            get
            {
                return ResourceManager.GetString("NoRecordsForSearchCriteria", resourceCulture);
            }
        }

        public static string NoRecordsSelected
        {
            get
            {
                return ResourceManager.GetString("NoRecordsSelected", resourceCulture);
            }
        }

        public static string NoRecordsSelectedToUnAssign
        {
            get
            {
                return ResourceManager.GetString("NoRecordsSelectedToUnAssign", resourceCulture);
            }
        }

        public static string NoRecordsToImportForFileText
        {
            get
            {
                return ResourceManager.GetString("NoRecordsToImportForFileText", resourceCulture);
            }
        }

        public static string NoScriptOrReportSelected
        {
            get
            {
                return ResourceManager.GetString("NoScriptOrReportSelected", resourceCulture);
            }
        }

        public static string NoSubject
        {
            get
            {
                return ResourceManager.GetString("NoSubject", resourceCulture);
            }
        }

        public static string NoSuccessRecords
        {
            get
            {
                return ResourceManager.GetString("NoSuccessRecords", resourceCulture);
            }
        }

        public static string NotAllowSpace
        {
            get
            {
                // NotAllowSpace and NotAllowSpaceStartEnd are looked up separately. Changing the
                // text of one does not carry over to the other.
                return ResourceManager.GetString("NotAllowSpace", resourceCulture);
            }
        }

        public static string NotAllowSpaceStartEnd
        {
            get
            {
                return ResourceManager.GetString("NotAllowSpaceStartEnd", resourceCulture);
            }
        }

        public static string NotBetweenValidation
        {
            get
            {
                return ResourceManager.GetString("NotBetweenValidation", resourceCulture);
            }
        }

        public static string NotBilled
        {
            get
            {
                return ResourceManager.GetString("NotBilled", resourceCulture);
            }
        }

        public static string NoteBodyText
        {
            get
            {
                // NoteBodyText and NoteSubjectText, two getters below, are distinct keys. They are
                // read independently even when a caller uses both together.
                return ResourceManager.GetString("NoteBodyText", resourceCulture);
            }
        }

        public static string NoteMessageForFuelConfig
        {
            get
            {
                return ResourceManager.GetString("NoteMessageForFuelConfig", resourceCulture);
            }
        }

        public static string NoteSubjectText
        {
            get
            {
                return ResourceManager.GetString("NoteSubjectText", resourceCulture);
            }
        }

        public static string NotExcluded
        {
            get
            {
                return ResourceManager.GetString("NotExcluded", resourceCulture);
            }
        }

        public static string Notification
        {
            get
            {
                // Notification is a key in its own right. The NotificationDetailsNotProvided and
                // NotificationDoesNotExist getters that follow look up their own entries and do
                // not build on this one.
                return ResourceManager.GetString("Notification", resourceCulture);
            }
        }

        public static string NotificationDetailsNotProvided
        {
            get
            {
                return ResourceManager.GetString("NotificationDetailsNotProvided", resourceCulture);
            }
        }

        public static string NotificationDoesNotExist
        {
            get
            {
                return ResourceManager.GetString("NotificationDoesNotExist", resourceCulture);
            }
        }

        public static string NotifiedQtyExceedsAvailableQty
        {
            get
            {
                // The three NotifiedQty getters return fixed text only. They compare no quantities
                // themselves, so any check of the quantities happens wherever the text is used.
                return ResourceManager.GetString("NotifiedQtyExceedsAvailableQty", resourceCulture);
            }
        }

        public static string NotifiedQtyExceedsRequestedQty
        {
            get
            {
                return ResourceManager.GetString("NotifiedQtyExceedsRequestedQty", resourceCulture);
            }
        }

        public static string NotifiedQtyShouldBeGreaterThanZero
        {
            get
            {
                return ResourceManager.GetString("NotifiedQtyShouldBeGreaterThanZero", resourceCulture);
            }
        }

        public static string NoTLAccountChargeTypeExist
        {
            get
            {
                return ResourceManager.GetString("NoTLAccountChargeTypeExist", resourceCulture);
            }
        }

        public static string NoTransactionHistoryForItem
        {
            get
            {
                return ResourceManager.GetString("NoTransactionHistoryForItem", resourceCulture);
            }
        }

        public static string NotValidation
        {
            get
            {
                return ResourceManager.GetString("NotValidation", resourceCulture);
            }
        }

        public static string NoVendorsAvailableForFuel
        {
            get
            {
                return ResourceManager.GetString("NoVendorsAvailableForFuel", resourceCulture);
            }
        }

        public static string NullOrEmptyBillType
        {
            get
            {
                return ResourceManager.GetString("NullOrEmptyBillType", resourceCulture);
            }
        }

        public static string NumericCharacters
        {
            get
            {
                return ResourceManager.GetString("NumericCharacters", resourceCulture);
            }
        }

        public static string Obsolete
        {
            get
            {
                // Obsolete here is just a property name. It carries no System.ObsoleteAttribute,
                // so reading it produces no compiler warning. It also does not mark anything in
                // the code as deprecated. It is the first of nine keys starting with that word.
                return ResourceManager.GetString("Obsolete", resourceCulture);
            }
        }

        public static string ObsoleteBudgetLineItem
        {
            get
            {
                return ResourceManager.GetString("ObsoleteBudgetLineItem", resourceCulture);
            }
        }

        public static string ObsoleteDocumentMessage
        {
            get
            {
                return ResourceManager.GetString("ObsoleteDocumentMessage", resourceCulture);
            }
        }

        public static string ObsoleteItemListMessage
        {
            get
            {
                return ResourceManager.GetString("ObsoleteItemListMessage", resourceCulture);
            }
        }

        public static string ObsoletePicklistValue
        {
            get
            {
                return ResourceManager.GetString("ObsoletePicklistValue", resourceCulture);
            }
        }

        public static string ObsoleteRoadTaxConfirmation
        {
            get
            {
                return ResourceManager.GetString("ObsoleteRoadTaxConfirmation", resourceCulture);
            }
        }

        public static string ObsoleteTaskListMessage
        {
            get
            {
                return ResourceManager.GetString("ObsoleteTaskListMessage", resourceCulture);
            }
        }

        public static string ObsoleteWarningRadWindowTitleLabel
        {
            get
            {
                return ResourceManager.GetString("ObsoleteWarningRadWindowTitleLabel", resourceCulture);
            }
        }

        public static string ObsoleteWorkorderMessage
        {
            get
            {
                return ResourceManager.GetString("ObsoleteWorkorderMessage", resourceCulture);
            }
        }

        public static string Off
        {
            get
            {
                // Off and On, further down, are two independent short keys. Each returns only its
                // own entry, with no pairing or toggling logic in the getters.
                return ResourceManager.GetString("Off", resourceCulture);
            }
        }

        public static string Ok
        {
            get
            {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }

        public static string OldPasswordReconfirmFailed
        {
            get
            {
                // OldPasswordReconfirmFailed and PasswordReconfirmFailed are separate entries. A
                // change to one message leaves the other as it was.
                return ResourceManager.GetString("OldPasswordReconfirmFailed", resourceCulture);
            }
        }

        public static string OldReadingDisplayText
        {
            get
            {
                return ResourceManager.GetString("OldReadingDisplayText", resourceCulture);
            }
        }

        public static string OldReadingLessThanActual
        {
            get
            {
                return ResourceManager.GetString("OldReadingLessThanActual", resourceCulture);
            }
        }

        public static string OMExternalBillingExport
        {
            get
            {
                return ResourceManager.GetString("OMExternalBillingExport", resourceCulture);
            }
        }

        public static string OMInternalBillingExport
        {
            get
            {
                return ResourceManager.GetString("OMInternalBillingExport", resourceCulture);
            }
        }

        public static string On
        {
            get
            {
                return ResourceManager.GetString("On", resourceCulture);
            }
        }

        public static string OneEntryProcessedSuccesfully
        {
            get
            {
                // The literal must stay as written here, because the lookup matches the resource
                // entry name exactly.
                return ResourceManager.GetString("OneEntryProcessedSuccesfully", resourceCulture);
            }
        }

        public static string OnlineRequestSeeComments
        {
            get
            {
                return ResourceManager.GetString("OnlineRequestSeeComments", resourceCulture);
            }
        }

        public static string OnlineRequestsString
        {
            get
            {
                return ResourceManager.GetString("OnlineRequestsString", resourceCulture);
            }
        }

        public static string OnOrderPartNotObsolete
        {
            get
            {
                return ResourceManager.GetString("OnOrderPartNotObsolete", resourceCulture);
            }
        }

        public static string Open
        {
            get
            {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }

        public static string OpenIDConfigurationDisplayMessage
        {
            get
            {
                return ResourceManager.GetString("OpenIDConfigurationDisplayMessage", resourceCulture);
            }
        }

        public static string OpenMeterReplacementExist
        {
            get
            {
                return ResourceManager.GetString("OpenMeterReplacementExist", resourceCulture);
            }
        }

        public static string OpenRepairExistsForCurrentMeterReplacementRepairCode
        {
            get
            {
                return ResourceManager.GetString("OpenRepairExistsForCurrentMeterReplacementRepairCode", resourceCulture);
            }
        }

        public static string OpenRepairExistsForMeterReplacementRepairCode
        {
            get
            {
                return ResourceManager.GetString("OpenRepairExistsForMeterReplacementRepairCode", resourceCulture);
            }
        }

        public static string OpenWorkOrderByStatusKPI
        {
            get
            {
                // The digits in the OpenWorkOrder key names belong to the key text only. None of
                // these getters applies a time threshold or computes anything from them.
                return ResourceManager.GetString("OpenWorkOrderByStatusKPI", resourceCulture);
            }
        }

        public static string OpenWorkOrderOver48Hours
        {
            get
            {
                return ResourceManager.GetString("OpenWorkOrderOver48Hours", resourceCulture);
            }
        }

        public static string OpenWorkOrderUnder24Hours
        {
            get
            {
                return ResourceManager.GetString("OpenWorkOrderUnder24Hours", resourceCulture);
            }
        }

        public static string OpenWorkOrderUnder48Hours
        {
            get
            {
                return ResourceManager.GetString("OpenWorkOrderUnder48Hours", resourceCulture);
            }
        }

        public static string OptionalMeterWarning
        {
            get
            {
                return ResourceManager.GetString("OptionalMeterWarning", resourceCulture);
            }
        }

        public static string OrderDeleteNotAllowed
        {
            get
            {
                return ResourceManager.GetString("OrderDeleteNotAllowed", resourceCulture);
            }
        }

        public static string OrderLineItemOtherChargesOrderExtended
        {
            get
            {
                return ResourceManager.GetString("OrderLineItemOtherChargesOrderExtended", resourceCulture);
            }
        }

        public static string OrderLineItemOtherChargesOrderTotal
        {
            get
            {
                return ResourceManager.GetString("OrderLineItemOtherChargesOrderTotal", resourceCulture);
            }
        }

        public static string OrderLineItemOtherChargesShipping
        {
            get
            {
                return ResourceManager.GetString("OrderLineItemOtherChargesShipping", resourceCulture);
            }
        }

        public static string OrderLineItemOtherChargesTaxes
        {
            get
            {
                return ResourceManager.GetString("OrderLineItemOtherChargesTaxes", resourceCulture);
            }
        }

        public static string OrderNotReceivedHasFutureOrderDate
        {
            get
            {
                return ResourceManager.GetString("OrderNotReceivedHasFutureOrderDate", resourceCulture);
            }
        }

        public static string OrderNumberDoesNotExist
        {
            get
            {
                return ResourceManager.GetString("OrderNumberDoesNotExist", resourceCulture);
            }
        }

        public static string OrderQtyRequired
        {
            get
            {
                return ResourceManager.GetString("OrderQtyRequired", resourceCulture);
            }
        }

        public static string OrdetDateInvalid
        {
            get
            {
                // The lookup depends on this exact literal. Changing the spelling here without
                // renaming the resource entry breaks the match.
                return ResourceManager.GetString("OrdetDateInvalid", resourceCulture);
            }
        }

        public static string OrganizationActivatedBeforeCreateDepartmentOrAssetOverride
        {
            get
            {
                return ResourceManager.GetString("OrganizationActivatedBeforeCreateDepartmentOrAssetOverride", resourceCulture);
            }
        }

        public static string OrganizationAlreadyActive
        {
            get
            {
                return ResourceManager.GetString("OrganizationAlreadyActive", resourceCulture);
            }
        }

        public static string OrganizationError
        {
            get
            {
                return ResourceManager.GetString("OrganizationError", resourceCulture);
            }
        }

        public static string OrganizationNotAssignedToUser
        {
            get
            {
                return ResourceManager.GetString("OrganizationNotAssignedToUser", resourceCulture);
            }
        }

        public static string OrganizationNotAssignedToVendorUser
        {
            get
            {
                return ResourceManager.GetString("OrganizationNotAssignedToVendorUser", resourceCulture);
            }
        }

        public static string OrganizationNotSelected
        {
            get
            {
                return ResourceManager.GetString("OrganizationNotSelected", resourceCulture);
            }
        }

        public static string Other
        {
            get
            {
                return ResourceManager.GetString("Other", resourceCulture);
            }
        }

        public static string OtherChargeAlreadyExists
        {
            get
            {
                return ResourceManager.GetString("OtherChargeAlreadyExists", resourceCulture);
            }
        }

        public static string OtherChargeTypeDoesNotExist
        {
            get
            {
                return ResourceManager.GetString("OtherChargeTypeDoesNotExist", resourceCulture);
            }
        }

        public static string OtherCostIsObsolete
        {
            get
            {
                return ResourceManager.GetString("OtherCostIsObsolete", resourceCulture);
            }
        }

        public static string OtherCostsDisplayText
        {
            get
            {
                return ResourceManager.GetString("OtherCostsDisplayText", resourceCulture);
            }
        }

        public static string OutsourcedInvoiceMessage
        {
            get
            {
                return ResourceManager.GetString("OutsourcedInvoiceMessage", resourceCulture);
            }
        }

        public static string OutsourceMaintenanceAssetKey
        {
            get
            {
                return ResourceManager.GetString("OutsourceMaintenanceAssetKey", resourceCulture);
            }
        }

        public static string OutsourceMaintenanceModuleRegister
        {
            get
            {
                return ResourceManager.GetString("OutsourceMaintenanceModuleRegister", resourceCulture);
            }
        }

        public static string OutsourceMaintenanceProcessInvoicesIntegration
        {
            get
            {
                return ResourceManager.GetString("OutsourceMaintenanceProcessInvoicesIntegration", resourceCulture);
            }
        }

        public static string OutsourceMaintenancePurchaseOrderAccountKey
        {
            get
            {
                return ResourceManager.GetString("OutsourceMaintenancePurchaseOrderAccountKey", resourceCulture);
            }
        }

        public static string OutsourceMaintenancePurchaseOrderKey
        {
            get
            {
                return ResourceManager.GetString("OutsourceMaintenancePurchaseOrderKey", resourceCulture);
            }
        }

        public static string OutsourceMaintenanceRepairKey
        {
            get
            {
                return ResourceManager.GetString("OutsourceMaintenanceRepairKey", resourceCulture);
            }
        }

        public static string OutsourceMaintenanceVendorKey
        {
            get
            {
                return ResourceManager.GetString("OutsourceMaintenanceVendorKey", resourceCulture);
            }
        }

        public static string OutsourceMaintenanceWorkOrderKey
        {
            get
            {
                return ResourceManager.GetString("OutsourceMaintenanceWorkOrderKey", resourceCulture);
            }
        }

        public static string OverflowExeption
        {
            get
            {
                // This getter only returns text. It does not create or throw an exception, and it
                // is unrelated to the System.OverflowException type despite the similar name.
                return ResourceManager.GetString("OverflowExeption", resourceCulture);
            }
        }

        public static string OverReturnQty
        {
            get
            {
                return ResourceManager.GetString("OverReturnQty", resourceCulture);
            }
        }

        public static string OverridePostAsValid
        {
            get
            {
                return ResourceManager.GetString("OverridePostAsValid", resourceCulture);
            }
        }

        public static string P2PI003
        {
            get
            {
                // The key is passed as-is, like every other literal in this class, with no parsing
                // or splitting of its parts.
                return ResourceManager.GetString("P2PI003", resourceCulture);
            }
        }

        public static string PackingSlipExistsWithDifferentPaymentType
        {
            get
            {
                return ResourceManager.GetString("PackingSlipExistsWithDifferentPaymentType", resourceCulture);
            }
        }

        public static string PackingSlipNumberExist
        {
            get
            {
                return ResourceManager.GetString("PackingSlipNumberExist", resourceCulture);
            }
        }

        public static string PackingSlipReopened
        {
            get
            {
                return ResourceManager.GetString("PackingSlipReopened", resourceCulture);
            }
        }

        public static string PartAddPerm
        {
            get
            {
                // PartAddPerm, PartAddPermission and PartAddUpdatePerm are three distinct keys.
                // Callers choosing among them get three separately maintained texts.
                return ResourceManager.GetString("PartAddPerm", resourceCulture);
            }
        }

        public static string PartAddPermission
        {
            get
            {
                return ResourceManager.GetString("PartAddPermission", resourceCulture);
            }
        }

        public static string PartAddUpdatePerm
        {
            get
            {
                return ResourceManager.GetString("PartAddUpdatePerm", resourceCulture);
            }
        }

        public static string PartCostDisplayText
        {
            get
            {
                return ResourceManager.GetString("PartCostDisplayText", resourceCulture);
            }
        }

        public static string PartCostGetError
        {
            get
            {
                return ResourceManager.GetString("PartCostGetError", resourceCulture);
            }
        }

        public static string PartiallyReceived
        {
            get
            {
                return ResourceManager.GetString("PartiallyReceived", resourceCulture);
            }
        }

        public static string PartiallyReceivedItem
        {
            get
            {
                return ResourceManager.GetString("PartiallyReceivedItem", resourceCulture);
            }
        }

        public static string PartiallyReceivedItemCannotDelete
        {
            get
            {
                return ResourceManager.GetString("PartiallyReceivedItemCannotDelete", resourceCulture);
            }
        }

        public static string PartIssueCurrentDateValidation
        {
            get
            {
                return ResourceManager.GetString("PartIssueCurrentDateValidation", resourceCulture);
            }
        }

        public static string PartIssueInDateValidation
        {
            get
            {
                return ResourceManager.GetString("PartIssueInDateValidation", resourceCulture);
            }
        }

        public static string PartIssueMessageForWebService
        {
            get
            {
                return ResourceManager.GetString("PartIssueMessageForWebService", resourceCulture);
            }
        }

        public static string PartIssueQuantityError
        {
            get
            {
                return ResourceManager.GetString("PartIssueQuantityError", resourceCulture);
            }
        }

        public static string PartReIssueCoreDepositReturn
        {
            get
            {
                return ResourceManager.GetString("PartReIssueCoreDepositReturn", resourceCulture);
            }
        }

        public static string PartRequestInRequestStatus
        {
            get
            {
                return ResourceManager.GetString("PartRequestInRequestStatus", resourceCulture);
            }
        }

        public static string Parts
        {
            get
            {
                return ResourceManager.GetString("Parts", resourceCulture);
            }
        }

        public static string PartsRequestSearchChildRadGridGuid
        {
            get
            {
                // The value comes back as a plain string. This getter does not parse it into a
                // Guid or check its format, so any conversion and its failure handling belong to
                // the caller.
                return ResourceManager.GetString("PartsRequestSearchChildRadGridGuid", resourceCulture);
            }
        }

        public static string PartsRequestSearchRadGridGuid
        {
            get
            {
                return ResourceManager.GetString("PartsRequestSearchRadGridGuid", resourceCulture);
            }
        }

        public static string PartString
        {
            get
            {
                return ResourceManager.GetString("PartString", resourceCulture);
            }
        }

        public static string PartsWebServiceInterrupted
        {
            get
            {
                return ResourceManager.GetString("PartsWebServiceInterrupted", resourceCulture);
            }
        }

        public static string PasswordAnswerMatchMessage
        {
            get
            {
                return ResourceManager.GetString("PasswordAnswerMatchMessage", resourceCulture);
            }
        }

        public static string PasswordChangeConfirmation
        {
            get
            {
                return ResourceManager.GetString("PasswordChangeConfirmation", resourceCulture);
            }
        }

        public static string PasswordHidden
        {
            get
            {
                return ResourceManager.GetString("PasswordHidden", resourceCulture);
            }
        }

        public static string PasswordLengthInsufficient
        {
            get
            {
                return ResourceManager.GetString("PasswordLengthInsufficient", resourceCulture);
            }
        }

        public static string PasswordLengthRegex
        {
            get
            {
                // The entry is returned as a string only. No Regex is built or compiled here, so
                // any pattern errors show up only where a caller uses the text.
                return ResourceManager.GetString("PasswordLengthRegex", resourceCulture);
            }
        }

        public static string PasswordMinlengthMessage
        {
            get
            {
                return ResourceManager.GetString("PasswordMinlengthMessage", resourceCulture);
            }
        }

        public static string PasswordNotGenerated
        {
            get
            {
                return ResourceManager.GetString("PasswordNotGenerated", resourceCulture);
            }
        }

        public static string PasswordNotMatch
        {
            get
            {
                return ResourceManager.GetString("PasswordNotMatch", resourceCulture);
            }
        }

        public static string PasswordReconfirmFailed
        {
            get
            {
                return ResourceManager.GetString("PasswordReconfirmFailed", resourceCulture);
            }
        }

        public static string PathFormat
        {
            get
            {
                // No formatting arguments are applied in this getter. Any placeholders in the
                // returned text remain for the caller to fill.
                return ResourceManager.GetString("PathFormat", resourceCulture);
            }
        }

        public static string PathIncorrectForReviewError
        {
            get
            {
                return ResourceManager.GetString("PathIncorrectForReviewError", resourceCulture);
            }
        }

        public static string PaymentExceedsBalancedue
        {
            get
            {
                // PaymentExceedsBalancedue and PaymentExceedsBalancedueEdit are looked up under
                // their own literals. Both must keep the exact casing and spelling of their
                // resource entries.
                return ResourceManager.GetString("PaymentExceedsBalancedue", resourceCulture);
            }
        }

        public static string PaymentExceedsBalancedueEdit
        {
            get
            {
                return ResourceManager.GetString("PaymentExceedsBalancedueEdit", resourceCulture);
            }
        }

        public static string PaymentTypeDisplayText
        {
            get
            {
                return ResourceManager.GetString("PaymentTypeDisplayText", resourceCulture);
            }
        }

        public static string PaymentTypeInvalidMessage
        {
            get
            {
                return ResourceManager.GetString("PaymentTypeInvalidMessage", resourceCulture);
            }
        }

        public static string PendingExist
        {
            get
            {
                return ResourceManager.GetString("PendingExist", resourceCulture);
            }
        }

        public static string PendingRepairComboTextAll
        {
            get
            {
                return ResourceManager.GetString("PendingRepairComboTextAll", resourceCulture);
            }
        }

        public static string PendingRepairComboTextNotCalendar
        {
            get
            {
                return ResourceManager.GetString("PendingRepairComboTextNotCalendar", resourceCulture);
            }
        }

        public static string PendingRepairComboTextOnCalendar
        {
            get
            {
                return ResourceManager.GetString("PendingRepairComboTextOnCalendar", resourceCulture);
            }
        }

        public static string PendingRepairFromAlertEmailTemplate
        {
            get
            {
                // The template text is returned raw, with nothing substituted here. Filling it in
                // is left to whoever reads the property.
                return ResourceManager.GetString("PendingRepairFromAlertEmailTemplate", resourceCulture);
            }
        }

        public static string PendingRepairString
        {
            get
            {
                return ResourceManager.GetString("PendingRepairString", resourceCulture);
            }
        }

        public static string PercentOfCharge
        {
            get
            {
                return ResourceManager.GetString("PercentOfCharge", resourceCulture);
            }
        }

        public static string PercentOfChargeMaxLimitError
        {
            get
            {
                return ResourceManager.GetString("PercentOfChargeMaxLimitError", resourceCulture);
            }
        }

        public static string PermissionDenied
        {
            get
            {
                return ResourceManager.GetString("PermissionDenied", resourceCulture);
            }
        }

        public static string PermissionDeniedToPostValidReading
        {
            get
            {
                return ResourceManager.GetString("PermissionDeniedToPostValidReading", resourceCulture);
            }
        }

        public static string PerpetualException
        {
            get
            {
                return ResourceManager.GetString("PerpetualException", resourceCulture);
            }
        }

        public static string PersonDoesNotExist
        {
            get
            {
                return ResourceManager.GetString("PersonDoesNotExist", resourceCulture);
            }
        }

        public static string PersonDuplicateEmail
        {
            get
            {
                return ResourceManager.GetString("PersonDuplicateEmail", resourceCulture);
            }
        }

        public static string PersonEmailNotFound
        {
            get
            {
                return ResourceManager.GetString("PersonEmailNotFound", resourceCulture);
            }
        }

        public static string PersonEmailRequired
        {
            get
            {
                return ResourceManager.GetString("PersonEmailRequired", resourceCulture);
            }
        }

        public static string PersonImport
        {
            get
            {
                return ResourceManager.GetString("PersonImport", resourceCulture);
            }
        }

        public static string PersonInfoInvalidEmail
        {
            get
            {
                return ResourceManager.GetString("PersonInfoInvalidEmail", resourceCulture);
            }
        }

        public static string PersonInfoInvalidMobilePhone
        {
            get
            {
                return ResourceManager.GetString("PersonInfoInvalidMobilePhone", resourceCulture);
            }
        }

        public static string PersonOrEmailAddressAlreadyExist
        {
            get
            {
                return ResourceManager.GetString("PersonOrEmailAddressAlreadyExist", resourceCulture);
            }
        }

        public static string PickListValueCanNotDeleted
        {
            get
            {
                return ResourceManager.GetString("PickListValueCanNotDeleted", resourceCulture);
            }
        }

        public static string PickupDirectoryFromIIS
        {
            get
            {
                // The returned string is not checked as a path. No file system access happens in
                // this getter.
                return ResourceManager.GetString("PickupDirectoryFromIIS", resourceCulture);
            }
        }

        public static string PIL
        {
            get
            {
                return ResourceManager.GetString("PIL", resourceCulture);
            }
        }

        public static string PINCodeLengthInsufficient
        {
            get
            {
                return ResourceManager.GetString("PINCodeLengthInsufficient", resourceCulture);
            }
        }

        public static string PINCodeNotConfirmed
        {
            get
            {
                return ResourceManager.GetString("PINCodeNotConfirmed", resourceCulture);
            }
        }

        public static string PlannedIndirectLabor
        {
            get
            {
                return ResourceManager.GetString("PlannedIndirectLabor", resourceCulture);
            }
        }

        public static string PlannedIndirectLaborDateValidation
        {
            get
            {
                return ResourceManager.GetString("PlannedIndirectLaborDateValidation", resourceCulture);
            }
        }

        public static string PlannedIndirectLaborHourMessage
        {
            get
            {
                return ResourceManager.GetString("PlannedIndirectLaborHourMessage", resourceCulture);
            }
        }

        public static string PlannedIndirectLaborSaveMessage
        {
            get
            {
                return ResourceManager.GetString("PlannedIndirectLaborSaveMessage", resourceCulture);
            }
        }

        public static string PlannedIndirectLaborSingleOccurrenceDateValidation
        {
            get
            {
                return ResourceManager.GetString("PlannedIndirectLaborSingleOccurrenceDateValidation", resourceCulture);
            }
        }

        public static string PlannedIndirectLaborSingleOccurrenceTimeValidation
        {
            get
            {
                return ResourceManager.GetString("PlannedIndirectLaborSingleOccurrenceTimeValidation", resourceCulture);
            }
        }

        public static string PleaseConfirmDelete
        {
            get
            {
                return ResourceManager.GetString("PleaseConfirmDelete", resourceCulture);
            }
        }

        public static string PleaseTryAgainMessage
        {
            get
            {
                return ResourceManager.GetString("PleaseTryAgainMessage", resourceCulture);
            }
        }

        public static string PmAutoEmailTemplate
        {
            get
            {
                return ResourceManager.GetString("PmAutoEmailTemplate", resourceCulture);
            }
        }

        public static string PMComplianceKPI
        {
            get
            {
                // The key casing varies among the PM entries: PMComplianceKPI, PmDescExist, PMType
                // and PmString. Each literal must keep its exact casing to match its own resource
                // entry.
                return ResourceManager.GetString("PMComplianceKPI", resourceCulture);
            }
        }

        public static string PmDescExist
        {
            get
            {
                return ResourceManager.GetString("PmDescExist", resourceCulture);
            }
        }

        public static string PMHierarchicalCheck
        {
            get
            {
                return ResourceManager.GetString("PMHierarchicalCheck", resourceCulture);
            }
        }

        public static string PMOutofSequence
        {
            get
            {
                return ResourceManager.GetString("PMOutofSequence", resourceCulture);
            }
        }

        public static string PMRepairNotAllow
        {
            get
            {
                return ResourceManager.GetString("PMRepairNotAllow", resourceCulture);
            }
        }

        public static string PmSchedulerDoesNotExist
        {
            get
            {
                return ResourceManager.GetString("PmSchedulerDoesNotExist", resourceCulture);
            }
        }

        public static string PmString
        {
            get
            {
                return ResourceManager.GetString("PmString", resourceCulture);
            }
        }

        public static string PMType
        {
            get
            {
                return ResourceManager.GetString("PMType", resourceCulture);
            }
        }

        public static string POExistForVendorMessage
        {
            get
            {
                return ResourceManager.GetString("POExistForVendorMessage", resourceCulture);
            }
        }

        public static string PoExpiredMessage
        {
            get
            {
                return ResourceManager.GetString("PoExpiredMessage", resourceCulture);
            }
        }

        public static string POInsufficientFunds
        {
            get
            {
                return ResourceManager.GetString("POInsufficientFunds", resourceCulture);
            }
        }

        public static string PoNotExistForVendorMessage
        {
            get
            {
                return ResourceManager.GetString("PoNotExistForVendorMessage", resourceCulture);
            }
        }

        public static string Portal
        {
            get
            {
                // Portal and the Portal-prefixed keys after it are separate entries. Each getter
                // reads only its own full key.
                return ResourceManager.GetString("Portal", resourceCulture);
            }
        }

        public static string PortalAllServiceItemsScheduled
        {
            get
            {
                return ResourceManager.GetString("PortalAllServiceItemsScheduled", resourceCulture);
            }
        }

        public static string PortalAssetNotFound
        {
            get
            {
                return ResourceManager.GetString("PortalAssetNotFound", resourceCulture);
            }
        }

        public static string PortalMultipleAssetRecords
        {
            get
            {
                return ResourceManager.GetString("PortalMultipleAssetRecords", resourceCulture);
            }
        }

        public static string PortalMultipleRecords
        {
            get
            {
                return ResourceManager.GetString("PortalMultipleRecords", resourceCulture);
            }
        }

        public static string PortalRequestAddedEmailNotSent
        {
            get
            {
                return ResourceManager.GetString("PortalRequestAddedEmailNotSent", resourceCulture);
            }
        }

        public static string PortalRequestAddedEmailSent
        {
            get
            {
                return ResourceManager.GetString("PortalRequestAddedEmailSent", resourceCulture);
            }
        }

        public static string PortalServiceItemAlreadyScheduled
        {
            get
            {
                return ResourceManager.GetString("PortalServiceItemAlreadyScheduled", resourceCulture);
            }
        }

        public static string PortalServiceItemsAlreadyScheduled
        {
            get
            {
                return ResourceManager.GetString("PortalServiceItemsAlreadyScheduled", resourceCulture);
            }
        }

        public static string PortalServiceItemsScheduledSelectRepair
        {
            get
            {
                return ResourceManager.GetString("PortalServiceItemsScheduledSelectRepair", resourceCulture);
            }
        }

        public static string PortalSettingNotAvailable
        {
            get
            {
                return ResourceManager.GetString("PortalSettingNotAvailable", resourceCulture);
            }
        }

        public static string PortalUserOrganizationError
        {
            get
            {
                return ResourceManager.GetString("PortalUserOrganizationError", resourceCulture);
            }
        }

        public static string PowerBIAddOnHistoricalData
        {
            get
            {
                return ResourceManager.GetString("PowerBIAddOnHistoricalData", resourceCulture);
            }
        }

        public static string PowerBiAuthorityUrl
        {
            get
            {
                // The value is returned as a string and is not parsed or validated as a Uri here.
                // A malformed entry would surface only where a caller uses it.
                return ResourceManager.GetString("PowerBiAuthorityUrl", resourceCulture);
            }
        }
    }
}
