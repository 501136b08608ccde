/*
 * Setup permission codes from 80001, counted implicitly to SetupDataExport at 80013, then
 * restarted at 80048 and counted again to SetupMigrationImport at 80068; the last six members have
 * explicit values 80069 to 80074.
 */
namespace FASTER.Application.Security
{
    public enum SetupPerm
    {
        SetupManageUsers = 80001,
        SetupManageRoles,
        SetupApplicationSettings,

        SetupFieldView,
        SetupFieldEdit,
        SetupFieldDelete,

        SetupApplicationPortalConfigEdit,

        SetupPmSchedulerView,
        SetupPmSchedulerEdit,
        
        /// <summary>
        /// SetupEmailLogDelete is 80010, while SetupEmailLogView further down is 80058.
        /// </summary>
        SetupEmailLogDelete,
        SetupManagePersons,
        SetupDataImport,
        SetupDataExport,

        /// <summary>
        /// Pinning 80048 leaves 80014 to 80047 without any member.
        /// </summary>
        SetupWebServiceVendorEdit = 80048,
        SetupWebServiceLogView,
        SetupWebServiceLogDelete,
        SetupWebServicePartsSettingsEdit,
        SetupWebServiceAccountingExport,
        SetupWebServiceAssetExport,        
        SetupMassUpdateAssets,
        SetupMassUpdateParts,
        SetupEmailSettingsView,
        SetupEmailSettingsEdit,
        SetupEmailLogView,
        SetupWebServiceErrorLogDelete,
        SetupWebServiceErrorLogView,
        SetupLdapSettingsView,
        SetupLdapSettingsEdit,
        SetupGlobalSecuritySettingsView,
        SetupGlobalSecuritySettingsEdit,
        SetupAddOnView,
        SetupAddOnRegisterEdit,
        SetupApplyToUserMappings,
        /// <summary>
        /// This is 80068, one below Can_Add_Integration_Setup; a further implicit member here would
        /// get 80069 and duplicate it.
        /// </summary>
        SetupMigrationImport,

        /// <summary>
        /// Codes the business objects of parts 002 and 003 check; each has its own value, on from 80069.
        /// </summary>
        Can_Add_Integration_Setup = 80069,
        Can_Edit_Integration_Setup = 80070,
        EIManager = 80071,
        ImportExportModuleSetup = 80072,
        PortalConfiguration = 80073,
        VendorSecurity = 80074
    }
}
