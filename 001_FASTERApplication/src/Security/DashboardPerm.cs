/*
 * Dashboard permission codes numbered implicitly from 100001: each chart has a View then an Edit
 * member, so Views land on odd values and Edits on even ones, up to DashboardAverageAgeOfAssetEdit
 * at 100024.
 */
namespace FASTER.Application.Security
{
    public enum DashboardPerm
    {
        DashboardAssetAvailabilityView = 100001,
        DashboardAssetAvailabilityEdit,
        DashboardShopTurnAroundView,
        DashboardShopTurnAroundEdit,
        DashboardPmComplianceView,
        DashboardPmComplianceEdit,
        DashboardCostPerMeterView,
        DashboardCostPerMeterEdit,
        DashboardUtilizationView,
        DashboardUtilizationEdit,
        DashboardOpenWoByStatusView,
        DashboardOpenWoByStatusEdit,
        DashboardTechnicianProductivityView,
        DashboardTechnicianProductivityEdit,
        DashboardScheduledNonScheduledRepairView,
        DashboardScheduledNonScheduledRepairEdit,
        DashboardComebackRepairsView,
        DashboardComebackRepairsEdit,
        DashboardVendorComplianceView,
        DashboardVendorComplianceEdit,
        DashboardInventoryTurnsView,
        DashboardInventoryTurnsEdit,
        DashboardAverageAgeOfAssetView,
        DashboardAverageAgeOfAssetEdit,

        /// <summary>
        /// DashboardCreateView and DashboardSaveChartAsImage take 100025 and 100026, just below the
        /// explicit KpiSettings at 100027; one more implicit member here would duplicate it.
        /// </summary>
        DashboardCreateView,
        DashboardSaveChartAsImage,

        /// <summary>
        /// Codes the business objects of parts 002 and 003 check; each has its own value, on from 100027.
        /// </summary>
        KpiSettings = 100027
    }
}
