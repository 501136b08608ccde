/*
 * Maps nine names onto three values: FuelTypeN, FuelN and QtyN all equal N, for N from 1 to 3. All
 * names that share a value carry the same EnumMember text, "Fuel Type N", so that text is the same
 * whichever alias a value resolves to.
 */
namespace FASTER.Application.Common
{
    using System.Runtime.Serialization;

    public enum HistoryQtyReference
    {
        [EnumMember(Value = "Fuel Type 1")]
        FuelType1 = 1,
        [EnumMember(Value = "Fuel Type 2")]
        FuelType2 = 2,
        [EnumMember(Value = "Fuel Type 3")]
        FuelType3 = 3,
        [EnumMember(Value = "Fuel Type 1")] Fuel1 = FuelType1,
        [EnumMember(Value = "Fuel Type 2")] Fuel2 = FuelType2,
        [EnumMember(Value = "Fuel Type 3")] Fuel3 = FuelType3,
        [EnumMember(Value = "Fuel Type 1")] Qty1 = FuelType1,
        [EnumMember(Value = "Fuel Type 2")] Qty2 = FuelType2,
        [EnumMember(Value = "Fuel Type 3")] Qty3 = FuelType3
    }
}
