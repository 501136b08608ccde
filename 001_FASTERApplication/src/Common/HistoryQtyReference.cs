namespace FASTER.Application.Common
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The data contract serializer writes the EnumMember text, such as "Fuel Type 1", not the
    /// member name.
    /// </summary>
    public enum HistoryQtyReference
    {
        [EnumMember(Value = "Fuel Type 1")]
        FuelType1 = 1,
        [EnumMember(Value = "Fuel Type 2")]
        FuelType2 = 2,
        [EnumMember(Value = "Fuel Type 3")]
        FuelType3 = 3
    }
}
