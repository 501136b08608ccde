// Stands in for Telerik UI for ASP.NET AJAX (grid export, client and pager settings): written from
// the project's calls.
using System.ComponentModel;
using System.Web.UI;

namespace Telerik.Web.UI
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridExportSettings
    {
        public GridExportSettings()
        {
            FileName = "RadGridExport";
        }

        /// <summary>Leaves out command, edit and other non-data columns.</summary>
        public bool ExportOnlyData { get; set; }

        /// <summary>Exports every row, not only the current page.</summary>
        public bool IgnorePaging { get; set; }

        /// <summary>Sends the file as an attachment rather than inline.</summary>
        public bool OpenInNewWindow { get; set; }

        public string FileName { get; set; }

        public bool HideStructureColumns { get; set; }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridScrollingSettings
    {
        public bool AllowScroll { get; set; }
        public bool UseStaticHeaders { get; set; }
        public string ScrollHeight { get; set; }
    }

    /// <summary>Names of client functions; kept for pages that supply their own script.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridClientEvents
    {
        public string OnScroll { get; set; }
        public string OnGridCreated { get; set; }
        public string OnRowSelected { get; set; }
        public string OnRowDblClick { get; set; }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridSelectingSettings
    {
        /// <summary>Shows a Select link on each row; the chosen rows are the grid's selected items.</summary>
        public bool AllowRowSelect { get; set; }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridClientSettings
    {
        private readonly GridScrollingSettings _scrolling = new GridScrollingSettings();
        private readonly GridClientEvents _clientEvents = new GridClientEvents();
        private readonly GridSelectingSettings _selecting = new GridSelectingSettings();

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridScrollingSettings Scrolling
        {
            get { return _scrolling; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridClientEvents ClientEvents
        {
            get { return _clientEvents; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridSelectingSettings Selecting
        {
            get { return _selecting; }
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GridPagerStyle
    {
        /// <summary>Shows the pager even when everything fits on one page.</summary>
        public bool AlwaysVisible { get; set; }
    }
}
