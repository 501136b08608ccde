// Stands in for Telerik UI for ASP.NET AJAX (Telerik.Web.UI.GridTableView): written from the
// project's calls. A table view selects its rows (NeedDataSource, DataSource or DataSourceID),
// filters, sorts, groups and pages them, and builds one GridItem row per record under a header.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public class GridTableViewCollection : Collection<GridTableView>
    {
        private readonly GridTableView _owner;

        public GridTableViewCollection()
        {
        }

        internal GridTableViewCollection(GridTableView owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, GridTableView item)
        {
            if (_owner != null && item.OwnerGrid == null)
                item.OwnerGrid = _owner.OwnerGrid;
            base.InsertItem(index, item);
        }
    }

    [ParseChildren(true), PersistChildren(false)]
    public class GridTableView : WebControl, INamingContainer
    {
        private readonly GridColumnCollection _columns;
        private readonly GridTableViewCollection _detailTables;
        private readonly GridSortExpressionCollection _sortExpressions = new GridSortExpressionCollection();
        private readonly GridGroupByExpressionCollection _groupByExpressions = new GridGroupByExpressionCollection();
        private readonly GridPagerStyle _pagerStyle = new GridPagerStyle();
        private readonly GridDataItemCollection _items = new GridDataItemCollection();
        private readonly List<GridItem> _allItems = new List<GridItem>();
        private List<GridColumn> _autoColumns = new List<GridColumn>();
        private bool _bound;
        private bool _ignorePaging;
        private int _dataSourceCount;

        public GridTableView() : base(HtmlTextWriterTag.Table)
        {
            _columns = new GridColumnCollection(this);
            _detailTables = new GridTableViewCollection(this);
        }

        public GridTableView(RadGrid ownerGrid) : this()
        {
            OwnerGrid = ownerGrid;
        }

        public RadGrid OwnerGrid { get; internal set; }

        /// <summary>The data row this (detail) view belongs to; null for the master table view.</summary>
        public GridDataItem ParentItem { get; internal set; }

        internal StateBag ColumnState
        {
            get { return ViewState; }
        }

        internal bool IsMaster
        {
            get { return OwnerGrid != null && OwnerGrid.MasterTableView == this; }
        }

        #region Settings

        public string Name { get; set; }

        public string DataSourceID { get; set; }

        public string DataMember { get; set; }

        [Browsable(false)]
        public object DataSource { get; set; }

        [TypeConverter(typeof(StringArrayConverter))]
        public string[] DataKeyNames { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridColumnCollection Columns
        {
            get { return _columns; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridTableViewCollection DetailTables
        {
            get { return _detailTables; }
        }

        public GridSortExpressionCollection SortExpressions
        {
            get { return _sortExpressions; }
        }

        public GridGroupByExpressionCollection GroupByExpressions
        {
            get { return _groupByExpressions; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridPagerStyle PagerStyle
        {
            get { return _pagerStyle; }
        }

        public bool HasDetailTables
        {
            get { return _detailTables.Count > 0; }
        }

        public bool AllowPaging
        {
            get { return (bool?)ViewState["AllowPaging"] ?? (OwnerGrid != null && !IsMaster && OwnerGrid.AllowPaging); }
            set { ViewState["AllowPaging"] = value; }
        }

        public int PageSize
        {
            get { return (int?)ViewState["PageSize"] ?? 10; }
            set
            {
                if (value < 1)
                    throw new ArgumentOutOfRangeException("value", "PageSize must be at least 1.");
                ViewState["PageSize"] = value;
            }
        }

        public int CurrentPageIndex
        {
            get { return (int?)ViewState["CurrentPageIndex"] ?? 0; }
            set { ViewState["CurrentPageIndex"] = Math.Max(0, value); }
        }

        public bool AllowCustomPaging
        {
            get { return (bool?)ViewState["AllowCustomPaging"] ?? false; }
            set { ViewState["AllowCustomPaging"] = value; }
        }

        /// <summary>The total number of records when the data source returns one page (custom paging).</summary>
        public int VirtualItemCount
        {
            get { return (int?)ViewState["VirtualItemCount"] ?? 0; }
            set { ViewState["VirtualItemCount"] = value; }
        }

        public bool AllowSorting
        {
            get { return (bool?)ViewState["AllowSorting"] ?? (OwnerGrid != null && OwnerGrid.AllowSorting); }
            set { ViewState["AllowSorting"] = value; }
        }

        public bool AllowFilteringByColumn
        {
            get { return (bool?)ViewState["AllowFilteringByColumn"] ?? (OwnerGrid != null && OwnerGrid.AllowFilteringByColumn); }
            set { ViewState["AllowFilteringByColumn"] = value; }
        }

        public bool AutoGenerateColumns
        {
            get { return (bool?)ViewState["AutoGenerateColumns"] ?? (OwnerGrid == null || OwnerGrid.AutoGenerateColumns); }
            set { ViewState["AutoGenerateColumns"] = value; }
        }

        public bool HierarchyDefaultExpanded
        {
            get { return (bool?)ViewState["HierarchyDefaultExpanded"] ?? false; }
            set { ViewState["HierarchyDefaultExpanded"] = value; }
        }

        public GridCommandItemDisplay CommandItemDisplay
        {
            get { return (GridCommandItemDisplay?)ViewState["CommandItemDisplay"] ?? GridCommandItemDisplay.None; }
            set { ViewState["CommandItemDisplay"] = value; }
        }

        public bool IsItemInserted
        {
            get { return (bool?)ViewState["IsItemInserted"] ?? false; }
            set { ViewState["IsItemInserted"] = value; }
        }

        public int PageCount
        {
            get { return !AllowPaging ? 1 : Math.Max(1, (_dataSourceCount + PageSize - 1) / PageSize); }
        }

        #endregion

        #region Items

        public GridDataItemCollection Items
        {
            get
            {
                EnsureBound();
                return _items;
            }
        }

        public GridItem[] GetItems(GridItemType itemType)
        {
            EnsureBound();
            return _allItems.Where(i => i.ItemType == itemType).ToArray();
        }

        public GridItem[] GetSelectedItems()
        {
            EnsureBound();
            return _items.Cast<GridDataItem>().Where(i => i.Selected).Cast<GridItem>().ToArray();
        }

        public void ClearSelectedItems()
        {
            ViewState["Selected"] = null;
        }

        public void ClearEditItems()
        {
            ViewState["Edited"] = null;
        }

        internal bool IsSelected(int itemIndex)
        {
            return IndexSet("Selected").Contains(itemIndex);
        }

        internal void SetSelected(int itemIndex, bool selected)
        {
            bool multiple = OwnerGrid != null && OwnerGrid.AllowMultiRowSelection;
            SetIndex("Selected", itemIndex, selected, !multiple);
        }

        internal bool IsEdited(int itemIndex)
        {
            return IndexSet("Edited").Contains(itemIndex);
        }

        internal void SetEdited(int itemIndex, bool edited)
        {
            SetIndex("Edited", itemIndex, edited, OwnerGrid == null || !OwnerGrid.AllowMultiRowEdit);
        }

        internal bool IsExpanded(int itemIndex)
        {
            if (IndexSet("Expanded").Contains(itemIndex))
                return true;
            if (IndexSet("Collapsed").Contains(itemIndex))
                return false;
            return HierarchyDefaultExpanded;
        }

        internal void SetExpanded(int itemIndex, bool expanded)
        {
            SetIndex("Expanded", itemIndex, expanded, false);
            SetIndex("Collapsed", itemIndex, !expanded, false);
        }

        private List<int> IndexSet(string key)
        {
            return ((int[])ViewState[key] ?? new int[0]).ToList();
        }

        private void SetIndex(string key, int itemIndex, bool on, bool single)
        {
            List<int> set = single && on ? new List<int>() : IndexSet(key);
            set.Remove(itemIndex);
            if (on)
                set.Add(itemIndex);
            ViewState[key] = set.ToArray();
        }

        #endregion

        #region View state

        protected override object SaveViewState()
        {
            return new Triplet(base.SaveViewState(), _sortExpressions.Count > 0 ? _sortExpressions.ToString() : null, _groupByExpressions.Count > 0 ? _groupByExpressions.Save() : null);
        }

        protected override void LoadViewState(object savedState)
        {
            var triplet = savedState as Triplet;
            if (triplet == null)
            {
                base.LoadViewState(savedState);
                return;
            }
            base.LoadViewState(triplet.First);
            _sortExpressions.Load((string)triplet.Second);
            _groupByExpressions.Load((string[])triplet.Third);
        }

        #endregion

        #region Binding

        /// <summary>Selects the data again and rebuilds the rows.</summary>
        public void Rebind()
        {
            DataBindView(GridRebindReason.ExplicitRebind);
        }

        internal void EnsureBound()
        {
            if (!_bound && OwnerGrid != null && Page != null)
                DataBindView(Page.IsPostBack ? GridRebindReason.PostBackEvent : GridRebindReason.InitialLoad);
        }

        internal void DataBindView(GridRebindReason reason)
        {
            _bound = true;
            List<object> rows = SelectRows(reason);
            GenerateColumns(rows);
            rows = Filter(rows);
            rows = Sort(rows);
            _dataSourceCount = AllowCustomPaging ? VirtualItemCount : rows.Count;
            int pageCount = PageCount;
            if (CurrentPageIndex > pageCount - 1)
                CurrentPageIndex = pageCount - 1;
            int start = 0;
            if (AllowPaging && !_ignorePaging && !AllowCustomPaging)
            {
                start = CurrentPageIndex * PageSize;
                rows = rows.Skip(start).Take(PageSize).ToList();
            }
            BuildItems(rows, start);
        }

        internal static object FieldValue(object dataItem, string field)
        {
            if (dataItem == null || string.IsNullOrEmpty(field))
                return null;
            object value = DataBinder.GetPropertyValue(dataItem, field);
            return value == DBNull.Value ? null : value;
        }

        private List<object> SelectRows(GridRebindReason reason)
        {
            object data = null;
            if (IsMaster)
            {
                if (OwnerGrid.HasNeedDataSource)
                {
                    OwnerGrid.RaiseNeedDataSource(new GridNeedDataSourceEventArgs(reason));
                    data = OwnerGrid.DataSource;
                }
                else if (DataSource != null || OwnerGrid.DataSource != null)
                    data = DataSource ?? OwnerGrid.DataSource;
                else
                    data = SelectFromDataSourceControl();
            }
            else
            {
                if (OwnerGrid != null)
                    OwnerGrid.RaiseDetailTableDataBind(new GridDetailTableDataBindEventArgs(this));
                data = DataSource ?? SelectFromDataSourceControl();
            }
            if (data is IListSource)
                data = ((IListSource)data).GetList();
            var enumerable = data as IEnumerable;
            return enumerable == null || data is string ? new List<object>() : enumerable.Cast<object>().ToList();
        }

        private string EffectiveDataSourceID
        {
            get { return !string.IsNullOrEmpty(DataSourceID) ? DataSourceID : (IsMaster ? OwnerGrid.DataSourceID : null); }
        }

        /// <summary>The data source control named by DataSourceID, searched for up the naming containers.</summary>
        internal IDataSource FindDataSource()
        {
            string id = EffectiveDataSourceID;
            if (string.IsNullOrEmpty(id) || OwnerGrid == null)
                return null;
            Control container = OwnerGrid.NamingContainer;
            while (container != null)
            {
                var found = container.FindControl(id) as IDataSource;
                if (found != null)
                    return found;
                container = container.NamingContainer;
            }
            if (OwnerGrid.Page != null)
                return OwnerGrid.Page.FindControl(id) as IDataSource;
            return null;
        }

        internal DataSourceView GetDataSourceView()
        {
            IDataSource source = FindDataSource();
            if (source == null)
                throw new HttpException(string.Format("The data source control '{0}' of grid '{1}' was not found.", EffectiveDataSourceID, OwnerGrid == null ? string.Empty : OwnerGrid.ID));
            return source.GetView(DataMember ?? string.Empty);
        }

        private IEnumerable SelectFromDataSourceControl()
        {
            if (string.IsNullOrEmpty(EffectiveDataSourceID))
                return null;
            IEnumerable result = null;
            GetDataSourceView().Select(DataSourceSelectArguments.Empty, data => result = data);
            return result;
        }

        private void GenerateColumns(List<object> rows)
        {
            if (_columns.Count > 0 || !AutoGenerateColumns || rows.Count == 0)
            {
                if (_columns.Count > 0)
                    _autoColumns = new List<GridColumn>();
                InferDataTypes(rows);
                return;
            }
            if (_autoColumns.Count == 0)
            {
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(rows[0]))
                {
                    var column = new GridBoundColumn { DataField = property.Name, HeaderText = property.Name, SortExpression = property.Name, DataType = property.PropertyType };
                    column.Owner = this;
                    _autoColumns.Add(column);
                }
            }
        }

        private void InferDataTypes(List<object> rows)
        {
            if (rows.Count == 0)
                return;
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(rows[0]);
            foreach (GridColumn column in _columns)
            {
                var bound = column as GridBoundColumn;
                if (bound == null || bound.DataType != null || string.IsNullOrEmpty(bound.DataField))
                    continue;
                PropertyDescriptor property = properties.Find(bound.DataField, true);
                bound.DataType = property != null ? property.PropertyType : typeof(string);
            }
        }

        /// <summary>The columns in display order, generated ones included.</summary>
        internal List<GridColumn> RenderColumns
        {
            get { return _columns.Concat(_autoColumns).Where(c => c.Visible).OrderBy(c => c.OrderIndex).ToList(); }
        }

        private List<object> Filter(List<object> rows)
        {
            foreach (GridColumn column in _columns.Concat(_autoColumns))
            {
                string value = column.CurrentFilterValue;
                string field = column.GetFilterDataField();
                if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(field))
                    continue;
                string function = column.CurrentFilterFunction;
                // Each row's value is turned into current-culture text before matching, so numbers
                // and dates are compared as strings in this stub, unlike Telerik, which filters
                // typed columns by their values.
                rows = rows.Where(row => Matches(Convert.ToString(FieldValue(row, field), CultureInfo.CurrentCulture), function, value)).ToList();
            }
            return rows;
        }

        private static bool Matches(string actual, string function, string filter)
        {
            actual = actual ?? string.Empty;
            // Only EqualTo, NotEqualTo, StartsWith, EndsWith and DoesNotContain are told apart.
            // Every other function name, such as GreaterThan, LessThan, IsNull or Between, which
            // Telerik evaluates as named, falls through to a case-insensitive Contains test in
            // this stub.
            switch (function)
            {
                case "EqualTo": return string.Equals(actual, filter, StringComparison.CurrentCultureIgnoreCase);
                case "NotEqualTo": return !string.Equals(actual, filter, StringComparison.CurrentCultureIgnoreCase);
                case "StartsWith": return actual.StartsWith(filter, StringComparison.CurrentCultureIgnoreCase);
                case "EndsWith": return actual.EndsWith(filter, StringComparison.CurrentCultureIgnoreCase);
                case "DoesNotContain": return actual.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) < 0;
                default: return actual.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0;
            }
        }

        private List<object> Sort(List<object> rows)
        {
            var keys = new List<GridSortExpression>();
            foreach (GridGroupByExpression group in _groupByExpressions)
                foreach (GridGroupByField field in group.GroupByFields)
                    keys.Add(new GridSortExpression { FieldName = field.FieldName, SortOrder = GridSortOrder.Ascending });
            foreach (GridSortExpression expression in _sortExpressions)
                keys.Add(expression);
            if (keys.Count == 0)
                return rows;
            IOrderedEnumerable<object> ordered = null;
            foreach (GridSortExpression key in keys.Where(k => k.SortOrder != GridSortOrder.None))
            {
                string field = key.FieldName;
                Func<object, object> selector = row => FieldValue(row, field);
                bool descending = key.SortOrder == GridSortOrder.Descending;
                if (ordered == null)
                    ordered = descending ? rows.OrderByDescending(selector, ValueComparer.Instance) : rows.OrderBy(selector, ValueComparer.Instance);
                else
                    ordered = descending ? ordered.ThenByDescending(selector, ValueComparer.Instance) : ordered.ThenBy(selector, ValueComparer.Instance);
            }
            return ordered == null ? rows : ordered.ToList();
        }

        private sealed class ValueComparer : IComparer<object>
        {
            internal static readonly ValueComparer Instance = new ValueComparer();

            public int Compare(object x, object y)
            {
                if (x == null)
                    return y == null ? 0 : -1;
                if (y == null)
                    return 1;
                if (x.GetType() == y.GetType() && x is IComparable)
                    return ((IComparable)x).CompareTo(y);
                return string.Compare(Convert.ToString(x), Convert.ToString(y), StringComparison.CurrentCultureIgnoreCase);
            }
        }

        #endregion

        #region Building the rows

        private void BuildItems(List<object> rows, int start)
        {
            Controls.Clear();
            _items.Clear();
            _allItems.Clear();
            List<GridColumn> columns = RenderColumns;
            bool select = OwnerGrid != null && OwnerGrid.ClientSettings.Selecting.AllowRowSelect;
            int span = columns.Count + (HasDetailTables ? 1 : 0) + (select ? 1 : 0);

            if (CommandItemDisplay == GridCommandItemDisplay.Top || CommandItemDisplay == GridCommandItemDisplay.TopAndBottom)
                AddItem(CreateCommandItem("cmd", span));

            var header = new GridHeaderItem(this) { ID = "h" };
            AddLeadingCells(header, true, select, null);
            foreach (GridColumn column in columns)
            {
                var cell = new TableHeaderCell();
                string sortField = column.SortExpression;
                if (string.IsNullOrEmpty(sortField) && column is GridBoundColumn)
                    sortField = ((GridBoundColumn)column).DataField;
                string text = !string.IsNullOrEmpty(column.HeaderText) ? column.HeaderText : column.IsDataColumn ? column.UniqueName : string.Empty;
                if (AllowSorting && !string.IsNullOrEmpty(sortField))
                {
                    GridSortOrder order = _sortExpressions.GetSortOrder(sortField);
                    string arrow = order == GridSortOrder.Ascending ? " \u25B2" : order == GridSortOrder.Descending ? " \u25BC" : string.Empty;
                    cell.Controls.Add(GridColumn.CommandLink("Sort_" + column.UniqueName, text + arrow, "Sort", sortField));
                }
                else
                    cell.Text = HttpUtility.HtmlEncode(text);
                HideIfNotDisplayed(column, cell);
                header.Cells.Add(cell);
                header.MapCell(column.UniqueName, cell);
            }
            AddItem(header);

            if (AllowFilteringByColumn)
            {
                var filter = new GridFilteringItem(this) { ID = "flt" };
                AddLeadingCells(filter, false, select, null);
                AddItem(filter);
                foreach (GridColumn column in columns)
                {
                    var cell = new TableCell();
                    filter.Cells.Add(cell);
                    filter.MapCell(column.UniqueName, cell);
                    HideIfNotDisplayed(column, cell);
                    column.SetupFilterControls(cell);
                    column.SetCurrentFilterValueToControl(cell);
                }
            }

            if (IsItemInserted)
            {
                var insert = new GridDataInsertItem(this) { ID = "ins" };
                AddLeadingCells(insert, false, select, null);
                AddColumnCells(insert, columns);
                AddItem(insert);
            }

            List<GridGroupByField> groupFields = _groupByExpressions.Cast<GridGroupByExpression>().SelectMany(g => g.SelectFields).ToList();
            string lastGroup = null;
            for (int i = 0; i < rows.Count; i++)
            {
                object row = rows[i];
                if (groupFields.Count > 0)
                {
                    string caption = string.Join("; ", groupFields.Select(f => f.HeaderText + ": " + Convert.ToString(FieldValue(row, f.FieldName))));
                    if (caption != lastGroup)
                    {
                        lastGroup = caption;
                        var groupHeader = new GridGroupHeaderItem(this, i) { ID = "g" + i };
                        groupHeader.DataCell.ColumnSpan = span;
                        groupHeader.DataCell.Text = HttpUtility.HtmlEncode(caption);
                        groupHeader.Cells.Add(groupHeader.DataCell);
                        AddItem(groupHeader);
                    }
                }

                var item = new GridDataItem(this, i, start + i) { ID = "r" + i, DataItem = row };
                foreach (string key in DataKeyNames ?? new string[0])
                    item.SetDataKeyValue(key, FieldValue(row, key));
                AddLeadingCells(item, false, select, item);
                AddColumnCells(item, columns);
                _items.Add(item);
                AddItem(item);
                item.DataBind();
                if (OwnerGrid != null)
                    OwnerGrid.RaiseItemDataBound(new GridItemEventArgs(item));

                if (HasDetailTables)
                {
                    GridTableView[] nested = _detailTables.Select((template, j) => CreateDetailView(template, item, j)).ToArray();
                    var nestedItem = new GridNestedViewItem(this, i, nested) { ID = "n" + i, ParentItem = item };
                    item.ChildItem = nestedItem;
                    var holder = new TableCell { ColumnSpan = span };
                    nestedItem.Cells.Add(holder);
                    foreach (GridTableView view in nested)
                        holder.Controls.Add(view);
                    nestedItem.Visible = item.Expanded;
                    AddItem(nestedItem);
                    if (item.Expanded)
                        foreach (GridTableView view in nested)
                            view.DataBindView(GridRebindReason.ExplicitRebind);
                }
            }

            if (AllowPaging && (PageCount > 1 || PagerStyle.AlwaysVisible))
                AddItem(CreatePagerItem(span));

            if (CommandItemDisplay == GridCommandItemDisplay.Bottom || CommandItemDisplay == GridCommandItemDisplay.TopAndBottom)
                AddItem(CreateCommandItem("cmdb", span));
        }

        private void AddItem(GridItem item)
        {
            Controls.Add(item);
            _allItems.Add(item);
            if (OwnerGrid != null)
                OwnerGrid.RaiseItemCreated(new GridItemEventArgs(item));
        }

        private void AddLeadingCells(GridItem item, bool header, bool select, GridDataItem dataItem)
        {
            if (HasDetailTables)
            {
                var cell = new TableCell();
                if (dataItem != null)
                    cell.Controls.Add(GridColumn.CommandLink("ExpandCollapseButton", dataItem.Expanded ? "-" : "+", "ExpandCollapse", null));
                item.Cells.Add(cell);
            }
            if (select)
            {
                var cell = new TableCell();
                if (dataItem != null)
                    cell.Controls.Add(GridColumn.CommandLink("SelectButton", "Select", dataItem.Selected ? "Deselect" : "Select", null));
                item.Cells.Add(cell);
            }
        }

        private void AddColumnCells(GridItem item, List<GridColumn> columns)
        {
            foreach (GridColumn column in columns)
            {
                var cell = new TableCell();
                column.InitializeCell(cell, item);
                HideIfNotDisplayed(column, cell);
                item.Cells.Add(cell);
                item.MapCell(column.UniqueName, cell);
            }
        }

        private static void HideIfNotDisplayed(GridColumn column, TableCell cell)
        {
            if (!column.Display)
                cell.Style[HtmlTextWriterStyle.Display] = "none";
        }

        private GridCommandItem CreateCommandItem(string id, int span)
        {
            var item = new GridCommandItem(this) { ID = id };
            var cell = new TableCell { ColumnSpan = span };
            if (!IsItemInserted)
                cell.Controls.Add(GridColumn.CommandLink("InitInsertButton", "Add new record", "InitInsert", null));
            cell.Controls.Add(new LiteralControl(" "));
            cell.Controls.Add(GridColumn.CommandLink("RebindGridButton", "Refresh", "RebindGrid", null));
            item.Cells.Add(cell);
            return item;
        }

        private GridPagerItem CreatePagerItem(int span)
        {
            var paging = new GridPagingManager(_dataSourceCount, PageSize, CurrentPageIndex, AllowCustomPaging ? VirtualItemCount : _dataSourceCount);
            var item = new GridPagerItem(this, paging) { ID = "pg" };
            var cell = new TableCell { ColumnSpan = span };
            int pageCount = paging.PageCount;
            cell.Controls.Add(GridColumn.CommandLink("FirstPage", "\u00AB", "Page", "First"));
            cell.Controls.Add(GridColumn.CommandLink("PrevPage", "\u2039", "Page", "Prev"));
            for (int page = 0; page < pageCount; page++)
            {
                if (page == CurrentPageIndex)
                    cell.Controls.Add(new LiteralControl(" <span class=\"rgCurrentPage\">" + (page + 1) + "</span> "));
                else
                    cell.Controls.Add(GridColumn.CommandLink("Page" + page, (page + 1).ToString(CultureInfo.InvariantCulture), "Page", (page + 1).ToString(CultureInfo.InvariantCulture)));
            }
            cell.Controls.Add(GridColumn.CommandLink("NextPage", "\u203A", "Page", "Next"));
            cell.Controls.Add(GridColumn.CommandLink("LastPage", "\u00BB", "Page", "Last"));

            var sizePanel = new Panel { ID = "PageSizePanel", CssClass = "rgAdvPart" };
            sizePanel.Controls.Add(new Label { ID = "ChangePageSizeLabel", Text = "Page size:" });
            var sizeCombo = new RadComboBox { ID = "PageSizeComboBox", AutoPostBack = true };
            foreach (int size in new[] { 10, 20, 50 }.Union(new[] { PageSize }).OrderBy(s => s))
                sizeCombo.Items.Add(new RadComboBoxItem(size.ToString(CultureInfo.InvariantCulture)) { Selected = size == PageSize });
            sizeCombo.SelectedIndexChanged += (sender, e) => item.FireCommandEvent("ChangePageSize", e.Value);
            sizePanel.Controls.Add(sizeCombo);
            cell.Controls.Add(sizePanel);
            cell.Controls.Add(new LiteralControl(string.Format(CultureInfo.InvariantCulture,
                " <span class=\"rgInfoPart\">{0} items in {1} pages</span>", paging.DataSourceCount, pageCount)));
            item.Cells.Add(cell);
            return item;
        }

        private GridTableView CreateDetailView(GridTableView template, GridDataItem parent, int index)
        {
            var view = new GridTableView(OwnerGrid)
            {
                ID = "dt" + index,
                Name = template.Name,
                DataSourceID = template.DataSourceID,
                DataMember = template.DataMember,
                DataKeyNames = template.DataKeyNames,
                ParentItem = parent
            };
            view.ViewState["PageSize"] = template.PageSize;
            view.ViewState["AllowPaging"] = template.AllowPaging;
            view.ViewState["HierarchyDefaultExpanded"] = template.HierarchyDefaultExpanded;
            view.ViewState["CommandItemDisplay"] = template.CommandItemDisplay;
            foreach (GridColumn column in template.Columns)
                view._columns.Add(column);
            foreach (GridTableView detail in template.DetailTables)
                view._detailTables.Add(detail);
            // The columns are shared by every detail view made from the template; their state stays with it.
            foreach (GridColumn column in template.Columns)
                column.Owner = template;
            return view;
        }

        #endregion

        #region Rendering

        protected override void OnPreRender(EventArgs e)
        {
            EnsureBound();
            base.OnPreRender(e);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Class, ((IsMaster ? "rgMasterTable " : "rgDetailTable ") + CssClass).Trim());
        }

        #endregion

        #region Export

        public void ExportToExcel()
        {
            Export(ExportType.Excel);
        }

        public void ExportToWord()
        {
            Export(ExportType.Word);
        }

        public void ExportToCSV()
        {
            Export(ExportType.Csv);
        }

        private List<GridColumn> ExportColumns(GridExportSettings settings)
        {
            return RenderColumns.Where(c => c.Display && (!settings.ExportOnlyData || c.IsDataColumn) && (!settings.HideStructureColumns || c.IsDataColumn)).ToList();
        }

        private void Export(ExportType type)
        {
            RadGrid grid = OwnerGrid;
            GridExportSettings settings = grid.ExportSettings;
            _ignorePaging = settings.IgnorePaging;
            try
            {
                DataBindView(GridRebindReason.ExplicitRebind);
            }
            finally
            {
                _ignorePaging = false;
            }

            string output = type == ExportType.Csv ? BuildCsv(settings) : BuildHtml(type, settings);
            var args = new GridExportingArgs(type, output);
            grid.RaiseGridExporting(args);

            string extension = type == ExportType.Excel ? ".xls" : type == ExportType.Word ? ".doc" : ".csv";
            string contentType = type == ExportType.Excel ? "application/vnd.ms-excel" : type == ExportType.Word ? "application/msword" : "text/csv";
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = contentType;
            response.ContentEncoding = Encoding.UTF8;
            response.AddHeader("Content-Disposition", string.Format("{0}; filename=\"{1}{2}\"", settings.OpenInNewWindow ? "attachment" : "inline", settings.FileName, extension));
            response.Write(args.ExportOutput);
            response.End();
        }

        private string BuildCsv(GridExportSettings settings)
        {
            List<GridColumn> columns = ExportColumns(settings);
            var text = new StringBuilder();
            text.AppendLine(string.Join(",", columns.Select(c => CsvField(string.IsNullOrEmpty(c.HeaderText) ? c.UniqueName : c.HeaderText))));
            foreach (GridDataItem item in _items)
                text.AppendLine(string.Join(",", columns.Select(c => CsvField(c.GetExportText(item)))));
            return text.ToString();
        }

        private static string CsvField(string value)
        {
            value = value ?? string.Empty;
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            return value;
        }

        private string BuildHtml(ExportType type, GridExportSettings settings)
        {
            var text = new StringWriter(CultureInfo.InvariantCulture);
            var writer = new HtmlTextWriter(text);
            writer.Write("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /></head><body>");
            WriteHtmlTable(writer, type, settings);
            writer.Write("</body></html>");
            writer.Flush();
            return text.ToString();
        }

        private void WriteHtmlTable(HtmlTextWriter writer, ExportType type, GridExportSettings settings)
        {
            List<GridColumn> columns = ExportColumns(settings);
            writer.Write("<table border=\"1\"><tr>");
            foreach (GridColumn column in columns)
                writer.Write("<th>" + HttpUtility.HtmlEncode(string.IsNullOrEmpty(column.HeaderText) ? column.UniqueName : column.HeaderText) + "</th>");
            writer.Write("</tr>");
            foreach (GridItem item in _allItems)
            {
                if (item is GridGroupHeaderItem)
                {
                    var group = (GridGroupHeaderItem)item;
                    var cell = new TableCell { Text = group.DataCell.Text, ColumnSpan = Math.Max(1, columns.Count) };
                    cell.ControlStyle.CopyFrom(group.DataCell.ControlStyle);
                    cell.Wrap = group.DataCell.Wrap;
                    writer.Write("<tr>");
                    cell.RenderControl(writer);
                    writer.Write("</tr>");
                    continue;
                }
                var dataItem = item as GridDataItem;
                if (dataItem == null)
                    continue;
                writer.Write("<tr>");
                foreach (GridColumn column in columns)
                {
                    var cell = new TableCell { Text = HttpUtility.HtmlEncode(column.GetExportText(dataItem)) };
                    if (type == ExportType.Excel)
                        OwnerGrid.RaiseExportCellFormatting(new ExportCellFormattingEventArgs(dataItem, column, cell));
                    cell.RenderControl(writer);
                }
                writer.Write("</tr>");
                if (dataItem.HasChildItems && dataItem.Expanded)
                {
                    foreach (GridTableView nested in dataItem.ChildItem.NestedTableViews)
                    {
                        writer.Write(string.Format(CultureInfo.InvariantCulture, "<tr><td colspan=\"{0}\">", Math.Max(1, columns.Count)));
                        nested.WriteHtmlTable(writer, type, settings);
                        writer.Write("</td></tr>");
                    }
                }
            }
            writer.Write("</table>");
        }

        #endregion
    }
}
