/*
 * Accounting permission codes, every member with an explicit value in the 60000 range. The values
 * come in groups with gaps, 60001 to 60010, 60021 to 60029 and 60032 to 60046, then a gapless run
 * from 60047 to 60068. Because nothing is implicit, members can be reordered without changing any
 * value, but a new one needs a value no other member already holds, as C# accepts duplicate enum
 * values without complaint.
 */
namespace FASTER.Application.Security
{
    public enum AccountingPerm
    {
        AccountingCreate = 60001,
        AccountingView = 60002,

        AccountingBudgetCreate = 60003,
        AccountingBudgetView = 60004,

        AccountingSearchView = 60005,

        AccountingCreditCardView = 60006,
        AccountingCreditCardEdit = 60007,
        AccountingBillingAdjustmentAdd = 60008,
        AccountingBillingAdjustmentView = 60009,
        AccountingBillingAdjustmentSearchView = 60010,

        /// <summary>
        /// Numbering resumes at 60021, so 60011 to 60020 are used by no member.
        /// </summary>
        AccountingCreditCardDelete = 60021,
        AccountingVendorCreditView = 60022,
        AccountingVendorCreditEdit = 60023,
        AccountingVendorCreditDelete = 60024,
        AccountingBillingStatementsView = 60025,
        AccountingBillingStatementsEdit = 60026,
        AccountingReceivablePaymentView = 60027,
        AccountingReceivablePaymentEdit = 60028,
        AccountingReceivablePaymentDelete = 60029,

        /// <summary>
        /// 60030 and 60031 are skipped; this group starts at 60032.
        /// </summary>
        AccountingSnapshotAdd = 60032,
        AccountingSnapshotView = 60033,
        AccountingPartCloseoutAdd = 60034,
        AccountingPartCloseoutView = 60035,

        AccountingPayableView = 60036,
        AccountingPayableAdd = 60037,
        /// <summary>
        /// Budget edit sits at 60038, apart from budget create and view at 60003 and 60004.
        /// </summary>
        AccountingBudgetEdit=60038,

        AccountingBillingAccountsManage = 60039,

        AccountingManualInvoiceEdit = 60040,
        AccountingManualInvoiceView = 60041,
        AccountingBeginFYMeterReadingsView = 60042,
        AccountingBeginFYMeterReadingsAdd = 60043,

        AccountingCloseoutVehicleEquivalencyUnitScheduleView = 60044,
        AccountingCloseoutVehicleEquivalencyUnitScheduleEdit = 60045,

        AccountingBillingStatementDelete = 60046,

        /// <summary>
        /// Codes the business objects of parts 002 and 003 check; each has its own value, on from 60047.
        /// </summary>
        Account = 60047,
        /// <summary>
        /// This run is dense up to UseAccountingStatementProcess at 60068, so the next free value
        /// is 60069.
        /// </summary>
        AccountChargeTypeGet = 60048,
        AccountRevisionAdd = 60049,
        AdjustmentGet = 60050,
        AdjustmentNew = 60051,
        AdjustmentView = 60052,
        BillingView = 60053,
        BillPricebookActiveEdit = 60054,
        ChargeFetch = 60055,
        ChargePercentGet = 60056,
        CreditDelete = 60057,
        CreditRead = 60058,
        CreditWrite = 60059,
        GeneralLedger = 60060,
        New_CreditCardAccount = 60061,
        PoolVehicleChargeView = 60062,
        ReceivablesDelete = 60063,
        ReceivablesInquiry = 60064,
        ReceivablesManagement = 60065,
        Remove_CreditCardAccount = 60066,
        StatementView = 60067,
        UseAccountingStatementProcess = 60068
    }
}
