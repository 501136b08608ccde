namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Names used by the control chart table-lookup pages: their form label.
    /// </summary>
    public static class TLControlChartsTable
    {
        public const string FormLabel = "Control Charts";
    }
}
