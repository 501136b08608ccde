// Stands in for Telerik UI for ASP.NET AJAX (grid items): written from the project's calls. Each
// item is a table row of its table view; commands raised inside it go to the grid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public class GridItem : TableRow, INamingContainer, IDataItemContainer
    {
        private readonly Dictionary<string, TableCell> _cells = new Dictionary<string, TableCell>();

        internal GridItem(GridTableView ownerTableView, GridItemType itemType, int itemIndex, int dataSetIndex)
        {
            OwnerTableView = ownerTableView;
            ItemType = itemType;
            ItemIndex = itemIndex;
            DataSetIndex = dataSetIndex;
        }

        public GridTableView OwnerTableView { get; private set; }
        public GridItemType ItemType { get; internal set; }
        public int ItemIndex { get; private set; }
        public int DataSetIndex { get; private set; }
        public object DataItem { get; set; }

        /// <summary>The cell of the column with this unique name, or null.</summary>
        public TableCell this[string columnUniqueName]
        {
            get
            {
                TableCell cell;
                return columnUniqueName != null && _cells.TryGetValue(columnUniqueName, out cell) ? cell : null;
            }
        }

        internal void MapCell(string uniqueName, TableCell cell)
        {
            if (!string.IsNullOrEmpty(uniqueName))
                _cells[uniqueName] = cell;
        }

        public virtual bool Selected
        {
            get { return false; }
            set { }
        }

        public virtual bool Expanded
        {
            get { return false; }
            set { }
        }

        int IDataItemContainer.DataItemIndex
        {
            get { return DataSetIndex; }
        }

        int IDataItemContainer.DisplayIndex
        {
            get { return ItemIndex; }
        }

        /// <summary>Raises a grid command from this item, as if one of its buttons had been clicked.</summary>
        public void FireCommandEvent(string commandName, object commandArgument)
        {
            OwnerTableView.OwnerGrid.HandleCommand(new GridCommandEventArgs(this, this, new CommandEventArgs(commandName, commandArgument)));
        }

        protected override bool OnBubbleEvent(object source, EventArgs args)
        {
            var command = args as CommandEventArgs;
            if (command == null || args is GridCommandEventArgs)
                return false;
            OwnerTableView.OwnerGrid.HandleCommand(new GridCommandEventArgs(this, source, command));
            return true;
        }

        protected virtual string ItemCssClass
        {
            get { return string.Empty; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // An "id" put into Attributes by the page replaces the generated one.
            if (Attributes["id"] == null && !string.IsNullOrEmpty(ID))
                writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            string css = (ItemCssClass + " " + CssClass).Trim();
            if (css.Length > 0)
                writer.AddAttribute(HtmlTextWriterAttribute.Class, css);
            if (ControlStyleCreated)
            {
                CssStyleCollection style = ControlStyle.GetStyleAttributes(this);
                if (style.Count > 0)
                    writer.AddAttribute(HtmlTextWriterAttribute.Style, style.Value);
            }
            foreach (string key in Attributes.Keys)
                writer.AddAttribute(key, Attributes[key]);
        }
    }

    public class GridHeaderItem : GridItem
    {
        internal GridHeaderItem(GridTableView owner) : base(owner, GridItemType.Header, -1, -1)
        {
        }

        protected override string ItemCssClass
        {
            get { return "rgHeader"; }
        }
    }

    public class GridFilteringItem : GridItem
    {
        internal GridFilteringItem(GridTableView owner) : base(owner, GridItemType.FilteringItem, -1, -1)
        {
        }

        protected override string ItemCssClass
        {
            get { return "rgFilterRow"; }
        }
    }

    public class GridCommandItem : GridItem
    {
        internal GridCommandItem(GridTableView owner) : base(owner, GridItemType.CommandItem, -1, -1)
        {
        }

        protected override string ItemCssClass
        {
            get { return "rgCommandRow"; }
        }
    }

    /// <summary>A row whose bound cells become text boxes while it is edited.</summary>
    public class GridEditableItem : GridItem
    {
        internal GridEditableItem(GridTableView owner, GridItemType itemType, int itemIndex, int dataSetIndex)
            : base(owner, itemType, itemIndex, dataSetIndex)
        {
        }

        public virtual bool IsInEditMode
        {
            get { return false; }
        }

        /// <summary>Puts the edited values of the row's editable bound columns into newValues.</summary>
        public void ExtractValues(IDictionary newValues)
        {
            // Only GridBoundColumn cells whose editor is a TextBox found by EditorID are read
            // here; template, check box, drop-down and other column editors give no value in this
            // stub, whereas Telerik's ExtractValues collects the values of every editable column.
            foreach (GridColumn column in OwnerTableView.Columns)
            {
                var bound = column as GridBoundColumn;
                if (bound == null || bound.ReadOnly || string.IsNullOrEmpty(bound.DataField))
                    continue;
                TableCell cell = this[bound.UniqueName];
                var box = cell == null ? null : cell.FindControl(bound.EditorID) as TextBox;
                if (box != null)
                    newValues[bound.DataField] = box.Text;
            }
        }
    }

    /// <summary>The row for a new record, shown after the InitInsert command.</summary>
    public class GridDataInsertItem : GridEditableItem
    {
        internal GridDataInsertItem(GridTableView owner) : base(owner, GridItemType.EditItem, -1, -1)
        {
        }

        public override bool IsInEditMode
        {
            get { return true; }
        }

        protected override string ItemCssClass
        {
            get { return "rgEditRow rgInsertRow"; }
        }
    }

    /// <summary>A data row: one record of the table view's data.</summary>
    public class GridDataItem : GridEditableItem
    {
        private readonly Dictionary<string, object> _keys = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private GridNestedViewItem _childItem;

        internal GridDataItem(GridTableView owner, int itemIndex, int dataSetIndex)
            : base(owner, itemIndex % 2 == 0 ? GridItemType.Item : GridItemType.AlternatingItem, itemIndex, dataSetIndex)
        {
        }

        internal void SetDataKeyValue(string keyName, object value)
        {
            _keys[keyName] = value;
        }

        /// <summary>The value of a DataKeyNames field for this row (read from the row's data when not a key).</summary>
        public object GetDataKeyValue(string keyName)
        {
            object value;
            if (_keys.TryGetValue(keyName, out value))
                return value;
            return DataItem == null ? null : GridTableView.FieldValue(DataItem, keyName);
        }

        internal IOrderedDictionary DataKeys()
        {
            var keys = new OrderedDictionary();
            foreach (KeyValuePair<string, object> pair in _keys)
                keys[pair.Key] = pair.Value;
            return keys;
        }

        /// <summary>The row's current bound values, for data sources that compare old values.</summary>
        internal IOrderedDictionary OldValues()
        {
            var values = new OrderedDictionary();
            if (DataItem == null)
                return values;
            foreach (GridColumn column in OwnerTableView.Columns)
            {
                var bound = column as GridBoundColumn;
                if (bound != null && !string.IsNullOrEmpty(bound.DataField) && !values.Contains(bound.DataField))
                    values[bound.DataField] = GridTableView.FieldValue(DataItem, bound.DataField);
            }
            return values;
        }

        public override bool Selected
        {
            get { return OwnerTableView.IsSelected(ItemIndex); }
            set { OwnerTableView.SetSelected(ItemIndex, value); }
        }

        public override bool Expanded
        {
            get { return OwnerTableView.IsExpanded(ItemIndex); }
            set { OwnerTableView.SetExpanded(ItemIndex, value); }
        }

        public bool Edit
        {
            get { return OwnerTableView.IsEdited(ItemIndex); }
            set { OwnerTableView.SetEdited(ItemIndex, value); }
        }

        public override bool IsInEditMode
        {
            get { return Edit; }
        }

        /// <summary>The row under this one holding the detail table views.</summary>
        public GridNestedViewItem ChildItem
        {
            get { return _childItem; }
            internal set { _childItem = value; }
        }

        public bool HasChildItems
        {
            get { return _childItem != null; }
        }

        protected override string ItemCssClass
        {
            get
            {
                string css = ItemType == GridItemType.AlternatingItem ? "rgAltRow" : "rgRow";
                if (IsInEditMode)
                    css += " rgEditRow";
                if (Selected)
                    css += " rgSelectedRow";
                return css;
            }
        }
    }

    public class GridNestedViewItem : GridItem
    {
        internal GridNestedViewItem(GridTableView owner, int itemIndex, GridTableView[] nestedTableViews)
            : base(owner, GridItemType.NestedView, itemIndex, -1)
        {
            NestedTableViews = nestedTableViews;
        }

        public GridTableView[] NestedTableViews { get; private set; }
        public GridDataItem ParentItem { get; internal set; }
    }

    public class GridGroupHeaderItem : GridItem
    {
        internal GridGroupHeaderItem(GridTableView owner, int itemIndex) : base(owner, GridItemType.GroupHeader, itemIndex, -1)
        {
            DataCell = new TableCell();
        }

        /// <summary>The cell holding the group's caption.</summary>
        public TableCell DataCell { get; private set; }

        protected override string ItemCssClass
        {
            get { return "rgGroupHeader"; }
        }
    }

    /// <summary>Paging figures of a table view, as the pager shows them.</summary>
    public class GridPagingManager
    {
        internal GridPagingManager(int dataSourceCount, int pageSize, int currentPageIndex, int virtualCount)
        {
            DataSourceCount = dataSourceCount;
            PageSize = pageSize;
            CurrentPageIndex = currentPageIndex;
            VirtualCount = virtualCount;
        }

        public int DataSourceCount { get; private set; }
        public int PageSize { get; private set; }
        public int CurrentPageIndex { get; private set; }
        public int VirtualCount { get; private set; }

        public int PageCount
        {
            get { return PageSize <= 0 ? 1 : Math.Max(1, (DataSourceCount + PageSize - 1) / PageSize); }
        }

        public bool IsFirstPage
        {
            get { return CurrentPageIndex == 0; }
        }

        public bool IsLastPage
        {
            get { return CurrentPageIndex >= PageCount - 1; }
        }
    }

    public class GridPagerItem : GridItem
    {
        internal GridPagerItem(GridTableView owner, GridPagingManager paging) : base(owner, GridItemType.Pager, -1, -1)
        {
            Paging = paging;
        }

        public GridPagingManager Paging { get; private set; }

        protected override string ItemCssClass
        {
            get { return "rgPager"; }
        }
    }

    /// <summary>The data rows of a table view.</summary>
    public class GridDataItemCollection : IEnumerable
    {
        private readonly List<GridDataItem> _list = new List<GridDataItem>();

        public int Count
        {
            get { return _list.Count; }
        }

        public GridDataItem this[int index]
        {
            get { return _list[index]; }
        }

        internal void Add(GridDataItem item)
        {
            _list.Add(item);
        }

        internal void Clear()
        {
            _list.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }
}
