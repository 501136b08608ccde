/*
 * Holds thirteen rule set names for imports. Each string equals its own identifier, so nameof on a
 * constant yields the same text. Being const, the strings are copied into calling assemblies at
 * compile time, so a changed value reaches a caller only after that caller is recompiled.
 */
namespace FASTER.Application.Common
{
    public static class ImportConstants
    {
        public const string DirectChargeMasterImportRuleSet = "DirectChargeMasterImportRuleSet";

        public const string DirectChargeOtherCostImportRuleSet = "DirectChargeOtherCostImportRuleSet";

        public const string DirectChargePartIssueImportRuleSet = "DirectChargePartIssueImportRuleSet";

        public const string DirectChargeRepairImportRuleSet = "DirectChargeRepairImportRuleSet";

        public const string NoteImportRuleSet = "NoteImportRuleSet";

        public const string PartInventoryLevelImportRuleSet = "PartInventoryLevelImportRuleSet";

        public const string PurchaseOrderImportRuleSet = "PurchaseOrderImportRuleSet";

        public const string SubletMasterImportRuleSet = "SubletMasterImportRuleSet";

        public const string WorkOrderLaborImportRuleSet = "WorkOrderLaborImportRuleSet";

        public const string WorkOrderMasterImportRuleSet = "WorkOrderMasterImportRuleSet";

        public const string WorkOrderOtherCostImportRuleSet = "WorkOrderOtherCostImportRuleSet";

        public const string WorkOrderPartIssueImportRuleSet = "WorkOrderPartIssueImportRuleSet";

        public const string WorkOrderRepairImportRuleSet = "WorkOrderRepairImportRuleSet";
    }
}
