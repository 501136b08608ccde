// Stands in for Telerik UI for ASP.NET AJAX (grid event arguments and handlers): written from the
// project's calls.
using System;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public delegate void GridItemEventHandler(object sender, GridItemEventArgs e);
    public delegate void GridCommandEventHandler(object sender, GridCommandEventArgs e);
    public delegate void GridSortCommandEventHandler(object sender, GridSortCommandEventArgs e);
    public delegate void GridColumnsReorderEventHandler(object sender, GridColumnsReorderEventArgs e);
    public delegate void GridInsertedEventHandler(object sender, GridInsertedEventArgs e);
    public delegate void GridUpdatedEventHandler(object sender, GridUpdatedEventArgs e);
    public delegate void GridDeletedEventHandler(object sender, GridDeletedEventArgs e);
    public delegate void GridNeedDataSourceEventHandler(object sender, GridNeedDataSourceEventArgs e);
    public delegate void GridDetailTableDataBindEventHandler(object sender, GridDetailTableDataBindEventArgs e);
    public delegate void OnGridExportingEventHandler(object source, GridExportingArgs e);

    public class GridItemEventArgs : EventArgs
    {
        public GridItemEventArgs(GridItem item)
        {
            Item = item;
        }

        public GridItem Item { get; private set; }
        public bool Canceled { get; set; }
    }

    public class GridCommandEventArgs : CommandEventArgs
    {
        public GridCommandEventArgs(GridItem item, object commandSource, CommandEventArgs originalArgs)
            : base(originalArgs)
        {
            Item = item;
            CommandSource = commandSource;
        }

        public GridItem Item { get; private set; }
        public object CommandSource { get; private set; }
        public bool Canceled { get; set; }
    }

    public class GridSortCommandEventArgs : GridCommandEventArgs
    {
        public GridSortCommandEventArgs(GridItem item, object commandSource, CommandEventArgs originalArgs, GridSortOrder oldSortOrder, GridSortOrder newSortOrder)
            : base(item, commandSource, originalArgs)
        {
            OldSortOrder = oldSortOrder;
            NewSortOrder = newSortOrder;
        }

        public string SortExpression
        {
            get { return Convert.ToString(CommandArgument); }
        }

        public GridSortOrder OldSortOrder { get; private set; }
        public GridSortOrder NewSortOrder { get; private set; }
    }

    public class GridColumnsReorderEventArgs : EventArgs
    {
        public GridColumnsReorderEventArgs(GridColumn source, GridColumn target)
        {
            Source = source;
            Target = target;
        }

        public GridColumn Source { get; private set; }
        public GridColumn Target { get; private set; }
        public bool Canceled { get; set; }
    }

    /// <summary>Result of an automatic data source operation; set ExceptionHandled to keep the error from being thrown.</summary>
    public abstract class GridDataOperationEventArgs : EventArgs
    {
        protected GridDataOperationEventArgs(GridEditableItem item, int affectedRows, Exception exception)
        {
            Item = item;
            AffectedRows = affectedRows;
            Exception = exception;
        }

        public GridEditableItem Item { get; private set; }
        public int AffectedRows { get; private set; }
        public Exception Exception { get; private set; }
        public bool ExceptionHandled { get; set; }
    }

    public class GridInsertedEventArgs : GridDataOperationEventArgs
    {
        public GridInsertedEventArgs(GridEditableItem item, int affectedRows, Exception exception)
            : base(item, affectedRows, exception)
        {
        }

        public bool KeepInInsertMode { get; set; }
    }

    public class GridUpdatedEventArgs : GridDataOperationEventArgs
    {
        public GridUpdatedEventArgs(GridEditableItem item, int affectedRows, Exception exception)
            : base(item, affectedRows, exception)
        {
        }

        public bool KeepInEditMode { get; set; }
    }

    public class GridDeletedEventArgs : GridDataOperationEventArgs
    {
        public GridDeletedEventArgs(GridEditableItem item, int affectedRows, Exception exception)
            : base(item, affectedRows, exception)
        {
        }
    }

    public class GridNeedDataSourceEventArgs : EventArgs
    {
        public GridNeedDataSourceEventArgs(GridRebindReason rebindReason)
        {
            RebindReason = rebindReason;
        }

        public GridRebindReason RebindReason { get; private set; }
    }

    public class GridDetailTableDataBindEventArgs : EventArgs
    {
        public GridDetailTableDataBindEventArgs(GridTableView detailTableView)
        {
            DetailTableView = detailTableView;
        }

        public GridTableView DetailTableView { get; private set; }
    }

    /// <summary>The export text before it is sent; handlers may rewrite ExportOutput.</summary>
    public class GridExportingArgs : EventArgs
    {
        public GridExportingArgs(ExportType exportType, string exportOutput)
        {
            ExportType = exportType;
            ExportOutput = exportOutput;
        }

        public ExportType ExportType { get; private set; }
        public string ExportOutput { get; set; }
    }

    /// <summary>Raised for each data cell of an Excel export, before the cell is written.</summary>
    public class ExportCellFormattingEventArgs : EventArgs
    {
        public ExportCellFormattingEventArgs(GridDataItem item, GridColumn column, TableCell cell)
        {
            Row = item;
            FormattedColumn = column;
            Cell = cell;
        }

        public GridDataItem Row { get; private set; }
        public GridColumn FormattedColumn { get; private set; }
        public TableCell Cell { get; private set; }
    }
}
