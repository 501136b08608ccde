// Stands in for Telerik UI for ASP.NET AJAX (Telerik.Web.UI.RadGrid): written from the project's
// calls. The grid renders its master table view as an HTML table of its data source's rows and
// carries out the commands raised from the rows: sort, page, select, edit, insert, update, delete,
// expand and filter; insert, update and delete go to the DataSourceID control when allowed.
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    [ParseChildren(true), PersistChildren(false)]
    public class RadGrid : WebControl, INamingContainer
    {
        private readonly GridTableView _masterTableView;
        private readonly GridExportSettings _exportSettings = new GridExportSettings();
        private readonly GridClientSettings _clientSettings = new GridClientSettings();

        public event GridNeedDataSourceEventHandler NeedDataSource;
        public event GridDetailTableDataBindEventHandler DetailTableDataBind;
        public event GridItemEventHandler ItemCreated;
        public event GridItemEventHandler ItemDataBound;
        public event GridCommandEventHandler ItemCommand;
        public event GridSortCommandEventHandler SortCommand;
        public event GridColumnsReorderEventHandler ColumnsReorder;
        public event GridCommandEventHandler InsertCommand;
        public event GridCommandEventHandler UpdateCommand;
        public event GridCommandEventHandler DeleteCommand;
        public event GridInsertedEventHandler ItemInserted;
        public event GridUpdatedEventHandler ItemUpdated;
        public event GridDeletedEventHandler ItemDeleted;
        public event OnGridExportingEventHandler GridExporting;
        public event EventHandler<ExportCellFormattingEventArgs> ExportCellFormatting;

        public RadGrid() : base(HtmlTextWriterTag.Div)
        {
            _masterTableView = new GridTableView(this) { ID = "mtv" };
        }

        #region Settings

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridTableView MasterTableView
        {
            get { return _masterTableView; }
        }

        public GridColumnCollection Columns
        {
            get { return _masterTableView.Columns; }
        }

        public string DataSourceID { get; set; }

        [Browsable(false)]
        public object DataSource { get; set; }

        public bool AllowPaging
        {
            get { return _masterTableView.AllowPaging; }
            set { _masterTableView.AllowPaging = value; }
        }

        public int PageSize
        {
            get { return _masterTableView.PageSize; }
            set { _masterTableView.PageSize = value; }
        }

        public int CurrentPageIndex
        {
            get { return _masterTableView.CurrentPageIndex; }
            set { _masterTableView.CurrentPageIndex = value; }
        }

        public bool AllowSorting { get; set; }
        public bool AllowFilteringByColumn { get; set; }
        public bool AllowMultiRowSelection { get; set; }
        public bool AllowMultiRowEdit { get; set; }
        public bool AllowAutomaticInserts { get; set; }
        public bool AllowAutomaticUpdates { get; set; }
        public bool AllowAutomaticDeletes { get; set; }

        private bool? _autoGenerateColumns;

        public bool AutoGenerateColumns
        {
            get { return _autoGenerateColumns ?? true; }
            set { _autoGenerateColumns = value; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridExportSettings ExportSettings
        {
            get { return _exportSettings; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridClientSettings ClientSettings
        {
            get { return _clientSettings; }
        }

        public GridItem[] SelectedItems
        {
            get { return _masterTableView.GetSelectedItems(); }
        }

        public GridDataItemCollection Items
        {
            get { return _masterTableView.Items; }
        }

        #endregion

        #region Life cycle

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Controls.Add(_masterTableView);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Rows are built on load so that the controls inside them exist when post data and
            // postback events are processed.
            _masterTableView.EnsureBound();
        }

        public void Rebind()
        {
            _masterTableView.Rebind();
        }

        public override void DataBind()
        {
            OnDataBinding(EventArgs.Empty);
            _masterTableView.Rebind();
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            GridScrollingSettings scrolling = _clientSettings.Scrolling;
            if (scrolling.AllowScroll)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Overflow, "auto");
                if (!string.IsNullOrEmpty(scrolling.ScrollHeight))
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Height, scrolling.ScrollHeight);
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "rgDataDiv");
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                base.RenderContents(writer);
                writer.RenderEndTag();
            }
            else
                base.RenderContents(writer);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Class, ("RadGrid " + CssClass).Trim());
        }

        #endregion

        #region Events

        internal bool HasNeedDataSource
        {
            get { return NeedDataSource != null; }
        }

        internal void RaiseNeedDataSource(GridNeedDataSourceEventArgs e)
        {
            if (NeedDataSource != null)
                NeedDataSource(this, e);
        }

        internal void RaiseDetailTableDataBind(GridDetailTableDataBindEventArgs e)
        {
            if (DetailTableDataBind != null)
                DetailTableDataBind(this, e);
        }

        internal void RaiseItemCreated(GridItemEventArgs e)
        {
            if (ItemCreated != null)
                ItemCreated(this, e);
        }

        internal void RaiseItemDataBound(GridItemEventArgs e)
        {
            if (ItemDataBound != null)
                ItemDataBound(this, e);
        }

        internal void RaiseGridExporting(GridExportingArgs e)
        {
            if (GridExporting != null)
                GridExporting(this, e);
        }

        internal void RaiseExportCellFormatting(ExportCellFormattingEventArgs e)
        {
            if (ExportCellFormatting != null)
                ExportCellFormatting(this, e);
        }

        #endregion

        #region Commands

        /// <summary>Raises ItemCommand, then carries out the built-in command unless it was cancelled.</summary>
        internal void HandleCommand(GridCommandEventArgs e)
        {
            if (ItemCommand != null)
                ItemCommand(this, e);
            if (e.Canceled)
                return;

            GridTableView view = e.Item != null ? e.Item.OwnerTableView : _masterTableView;
            var dataItem = e.Item as GridDataItem;
            var editable = e.Item as GridEditableItem;
            switch (e.CommandName)
            {
                case "Sort":
                    Sort(view, e);
                    break;
                case "Page":
                    ChangePage(view, Convert.ToString(e.CommandArgument, CultureInfo.InvariantCulture));
                    break;
                // This stub sets the new page size and returns to the first page without raising
                // PageSizeChanged, which RadGrid raises for this command.
                case "ChangePageSize":
                    int size;
                    if (int.TryParse(Convert.ToString(e.CommandArgument, CultureInfo.InvariantCulture), out size) && size > 0)
                    {
                        view.PageSize = size;
                        view.CurrentPageIndex = 0;
                        view.Rebind();
                    }
                    break;
                // Selection here only sets the item's Selected flag and raises no
                // SelectedIndexChanged event, which RadGrid provides for a change of selection.
                case "Select":
                case "Deselect":
                    if (dataItem != null)
                        dataItem.Selected = e.CommandName == "Select";
                    break;
                case "Edit":
                    if (dataItem != null)
                    {
                        view.IsItemInserted = false;
                        dataItem.Edit = true;
                        view.Rebind();
                    }
                    break;
                case "Cancel":
                    view.IsItemInserted = false;
                    view.ClearEditItems();
                    view.Rebind();
                    break;
                case "InitInsert":
                    view.ClearEditItems();
                    view.IsItemInserted = true;
                    view.Rebind();
                    break;
                case "PerformInsert":
                    if (RaiseDataCommand(InsertCommand, e) && AllowAutomaticInserts && editable != null)
                        PerformInsert(view, editable);
                    else
                        view.IsItemInserted = false;
                    view.Rebind();
                    break;
                case "Update":
                    if (RaiseDataCommand(UpdateCommand, e) && AllowAutomaticUpdates && dataItem != null)
                        PerformUpdate(view, dataItem);
                    else
                        view.ClearEditItems();
                    view.Rebind();
                    break;
                case "Delete":
                    if (RaiseDataCommand(DeleteCommand, e) && AllowAutomaticDeletes && dataItem != null)
                        PerformDelete(view, dataItem);
                    view.ClearSelectedItems();
                    view.Rebind();
                    break;
                case "ExpandCollapse":
                    if (dataItem != null)
                    {
                        dataItem.Expanded = !dataItem.Expanded;
                        view.Rebind();
                    }
                    break;
                case "Filter":
                    Filter(view, e);
                    break;
                case "ColumnsReorder":
                    Reorder(view, Convert.ToString(e.CommandArgument, CultureInfo.InvariantCulture));
                    break;
                case "RebindGrid":
                    view.Rebind();
                    break;
            }
        }

        private bool RaiseDataCommand(GridCommandEventHandler handler, GridCommandEventArgs e)
        {
            if (handler != null)
                handler(this, e);
            return !e.Canceled;
        }

        private void Sort(GridTableView view, GridCommandEventArgs e)
        {
            string field = Convert.ToString(e.CommandArgument, CultureInfo.InvariantCulture);
            GridSortOrder oldOrder = view.SortExpressions.GetSortOrder(field);
            GridSortOrder newOrder = oldOrder == GridSortOrder.None ? GridSortOrder.Ascending
                : oldOrder == GridSortOrder.Ascending ? GridSortOrder.Descending : GridSortOrder.None;
            var args = new GridSortCommandEventArgs(e.Item, e.CommandSource, new CommandEventArgs("Sort", field), oldOrder, newOrder);
            if (SortCommand != null)
                SortCommand(this, args);
            if (!args.Canceled)
                view.SortExpressions.AddSortExpression(new GridSortExpression { FieldName = field, SortOrder = newOrder });
            view.ClearSelectedItems();
            view.Rebind();
        }

        /// <summary>
        /// Page commands move straight to the clamped index in this stub; RadGrid also raises its
        /// cancellable PageIndexChanged event first, and no such event exists here.
        /// </summary>
        private static void ChangePage(GridTableView view, string argument)
        {
            int pageCount = view.PageCount;
            int page;
            switch (argument)
            {
                case "First": page = 0; break;
                case "Prev": page = view.CurrentPageIndex - 1; break;
                case "Next": page = view.CurrentPageIndex + 1; break;
                case "Last": page = pageCount - 1; break;
                default:
                    page = int.TryParse(argument, out page) ? page - 1 : view.CurrentPageIndex;
                    break;
            }
            view.CurrentPageIndex = Math.Max(0, Math.Min(page, pageCount - 1));
            view.ClearSelectedItems();
            view.Rebind();
        }

        /// <summary>The Filter argument is a Pair (filter function, column unique name) or the unique name alone.</summary>
        private static void Filter(GridTableView view, GridCommandEventArgs e)
        {
            var pair = e.CommandArgument as Pair;
            string function = pair != null ? Convert.ToString(pair.First, CultureInfo.InvariantCulture) : "Contains";
            string uniqueName = pair != null ? Convert.ToString(pair.Second, CultureInfo.InvariantCulture) : Convert.ToString(e.CommandArgument, CultureInfo.InvariantCulture);
            GridColumn column = view.Columns.FindByUniqueNameSafe(uniqueName);
            GridItem[] filterItems = view.GetItems(GridItemType.FilteringItem);
            if (column == null || filterItems.Length == 0)
                return;
            TableCell cell = filterItems[0][uniqueName];
            string value = cell == null ? null : column.GetCurrentFilterValueFromControl(cell);
            column.CurrentFilterFunction = function;
            column.CurrentFilterValue = value ?? string.Empty;
            view.CurrentPageIndex = 0;
            view.ClearSelectedItems();
            view.Rebind();
        }

        /// <summary>The argument is "sourceUniqueName,targetUniqueName".</summary>
        private void Reorder(GridTableView view, string argument)
        {
            string[] names = (argument ?? string.Empty).Split(',');
            if (names.Length != 2)
                return;
            GridColumn source = view.Columns.FindByUniqueNameSafe(names[0]);
            GridColumn target = view.Columns.FindByUniqueNameSafe(names[1]);
            if (source == null || target == null)
                return;
            var args = new GridColumnsReorderEventArgs(source, target);
            if (ColumnsReorder != null)
                ColumnsReorder(this, args);
            if (!args.Canceled)
            {
                int sourceIndex = source.OrderIndex;
                source.OrderIndex = target.OrderIndex;
                target.OrderIndex = sourceIndex;
            }
            view.Rebind();
        }

        private void PerformInsert(GridTableView view, GridEditableItem item)
        {
            var values = new OrderedDictionary();
            item.ExtractValues(values);
            view.GetDataSourceView().Insert(values, (affected, exception) =>
            {
                var args = new GridInsertedEventArgs(item, affected, exception);
                if (ItemInserted != null)
                    ItemInserted(this, args);
                view.IsItemInserted = args.KeepInInsertMode;
                return args.ExceptionHandled;
            });
        }

        private void PerformUpdate(GridTableView view, GridDataItem item)
        {
            var values = new OrderedDictionary();
            item.ExtractValues(values);
            view.GetDataSourceView().Update(item.DataKeys(), values, item.OldValues(), (affected, exception) =>
            {
                var args = new GridUpdatedEventArgs(item, affected, exception);
                if (ItemUpdated != null)
                    ItemUpdated(this, args);
                if (!args.KeepInEditMode)
                    view.ClearEditItems();
                return args.ExceptionHandled;
            });
        }

        private void PerformDelete(GridTableView view, GridDataItem item)
        {
            view.GetDataSourceView().Delete(item.DataKeys(), item.OldValues(), (affected, exception) =>
            {
                var args = new GridDeletedEventArgs(item, affected, exception);
                if (ItemDeleted != null)
                    ItemDeleted(this, args);
                return args.ExceptionHandled;
            });
        }

        #endregion
    }
}
