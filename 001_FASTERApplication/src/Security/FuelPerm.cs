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
        ImportSiteDispenserMappings
    }
}
