/*
 * Numbers start at 1: TransactionNumber 1 through FuelType 15, VendorAssetNumber 32 and Tax 33,
 * then MeterType2 36 up to TransactionDatetime 41; 16 to 31 and 34 to 35 belong to no member.
 */
namespace FASTER.Application.Common
{
    public enum TransactionErrorColumns
    {
        TransactionNumber = 1,
        Site,
        Tank,
        Dispenser,
        TransactionType,
        TransactionDate,
        TransactionTime,
        FuelerID,
        AssetNumber,
        ProductCode,
        UnitCost,
        Quantity,
        MeterType1,
        MeterReading1,
        FuelType,
        VendorAssetNumber = 32,
        Tax,
        MeterType2 = 36,
        MeterReading2,
        MeterType3,
        MeterReading3,
        TotalCost,
        TransactionDatetime
    }
}
