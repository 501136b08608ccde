/*
 * Report permissions are counted implicitly from 70001 to AddOnReportDeployment at 70017;
 * ReportExportsView is then pinned at 70019, leaving 70018 unused.
 */
namespace FASTER.Application.Security
{
    public enum ReportPerm
    {
        ReportAccountingView = 70001,
        ReportAssetView,
        ReportFuelView,
        ReportMaintenanceView,
        ReportPartView,
        ReportSetupView,

        /// <summary>
        /// The custom report group continues the count at 70007.
        /// </summary>
        CustomReportAccountingView,
        CustomReportAssetView,
        CustomReportFuelView,
        CustomReportMaintenanceView,
        CustomReportPartView,
        CustomReportSetupView,
        CustomReportDeployment,

        MSReportBuilderLinkView,
        AddOnReportsView,
        ReportExportAndSchedule,
        AddOnReportDeployment,
        ReportExportsView = 70019,

    }
}
