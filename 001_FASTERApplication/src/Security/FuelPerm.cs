namespace FASTER.Application.Security
{
    public enum FuelPerm
    {
        /// <summary>
        /// Fuel codes number in order from 50001 to 50009; add new ones only at the end.
        /// </summary>
        FuelTransactionImport = 50001,
        FuelTransactionCreate,
        FuelTransactionView,
        FuelTransactionEdit,
        FuelTransactionDelete,
        FuelMeterReadingOverride,
        MergeFuelSiteDispenserMapping,
        FuelFileRecordsParse,
        ImportSiteDispenserMappings,

        /// <summary>
        /// Codes the business objects of parts 002 and 003 check; each has its own value, on from 50010.
        /// </summary>
        FuelCardTransactionReplacementAdd = 50010,
        FuelClassify_Edit = 50011,
        FuelImportConfiguration = 50012,
        FuelManage = 50013,
        FuelTransactionChange = 50014,
        Layout = 50015,
        TransactionGet = 50016
    }
}
