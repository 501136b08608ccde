// Stands in for Telerik UI for ASP.NET AJAX (grid enumerations): written from the project's calls.
namespace Telerik.Web.UI
{
    public enum GridItemType
    {
        Header,
        FilteringItem,
        CommandItem,
        Item,
        AlternatingItem,
        EditItem,
        SelectedItem,
        GroupHeader,
        NestedView,
        Pager,
        Footer
    }

    public enum GridSortOrder
    {
        None = 0,
        Ascending = 1,
        Descending = 2
    }

    public enum GridCommandItemDisplay
    {
        None = 0,
        Top,
        Bottom,
        TopAndBottom
    }

    public enum ExportType
    {
        Excel,
        Word,
        Csv,
        Pdf
    }

    public enum GridRebindReason
    {
        InitialLoad,
        PostBackEvent,
        ExplicitRebind
    }
}
