namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Names used by the asset shop table-lookup page: its form label and its key column.
    /// </summary>
    public static class TLAssetShopTable
    {
        public const string FormLabel = "Asset Shop";

        public const string AssetShopID = "AssetShopID";
    }
}
