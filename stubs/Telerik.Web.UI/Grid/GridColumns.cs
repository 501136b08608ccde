// Stands in for Telerik UI for ASP.NET AJAX (grid columns): written from the project's calls.
// A column fills one cell per row: bound columns show a data field, command columns show links.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public abstract class GridColumn
    {
        private StateBag _ownState;
        private string _uniqueName;
        private int _orderIndex = -1;
        private bool _display = true;
        private bool _visible = true;

        /// <summary>The table view holding the column.</summary>
        public GridTableView Owner { get; internal set; }

        public string OwnerGridID
        {
            get { return Owner != null && Owner.OwnerGrid != null ? Owner.OwnerGrid.ID : string.Empty; }
        }

        /// <summary>State kept across postbacks, stored with the owning table view.</summary>
        protected StateBag ViewState
        {
            get
            {
                if (Owner != null)
                    return Owner.ColumnState;
                return _ownState ?? (_ownState = new StateBag());
            }
        }

        public virtual string UniqueName
        {
            get { return _uniqueName ?? DefaultUniqueName ?? string.Empty; }
            set { _uniqueName = value; }
        }

        protected virtual string DefaultUniqueName
        {
            get { return null; }
        }

        public string HeaderText { get; set; }

        /// <summary>False hides the column's cells (display:none) and leaves it out of exports.</summary>
        public bool Display
        {
            get { return _display; }
            set { _display = value; }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        /// <summary>Position of the column when rendered; columns are shown by ascending OrderIndex.</summary>
        public int OrderIndex
        {
            get
            {
                if (_orderIndex >= 0 || Owner == null)
                    return _orderIndex;
                return Owner.Columns.IndexOf(this) + 2;
            }
            set { _orderIndex = value; }
        }

        public Type DataType { get; set; }

        public string SortExpression { get; set; }

        public string CurrentFilterValue
        {
            get { return (string)ViewState["CurrentFilterValue$" + UniqueName] ?? string.Empty; }
            set { ViewState["CurrentFilterValue$" + UniqueName] = value; }
        }

        public string CurrentFilterFunction
        {
            // This stub keeps the filter function as a string that defaults to "Contains". In
            // Telerik, CurrentFilterFunction is a GridKnownFunction value that defaults to
            // NoFilter.
            get { return (string)ViewState["CurrentFilterFunction$" + UniqueName] ?? "Contains"; }
            set { ViewState["CurrentFilterFunction$" + UniqueName] = value; }
        }

        /// <summary>True for columns showing data (kept when exporting only data).</summary>
        public virtual bool IsDataColumn
        {
            get { return false; }
        }

        /// <summary>Fills the column's cell of an item.</summary>
        protected internal virtual void InitializeCell(TableCell cell, GridItem item)
        {
        }

        protected internal virtual void SetupFilterControls(TableCell cell)
        {
        }

        protected internal virtual void SetCurrentFilterValueToControl(TableCell cell)
        {
        }

        protected internal virtual string GetCurrentFilterValueFromControl(TableCell cell)
        {
            return null;
        }

        protected internal virtual string GetFilterDataField()
        {
            return null;
        }

        /// <summary>The cell's text in an export, unencoded.</summary>
        internal virtual string GetExportText(GridDataItem item)
        {
            return string.Empty;
        }

        internal static LinkButton CommandLink(string id, string text, string commandName, string commandArgument)
        {
            return new LinkButton { ID = id, Text = text, CommandName = commandName, CommandArgument = commandArgument ?? string.Empty, CausesValidation = false };
        }
    }

    /// <summary>Shows a data field; in edit and insert rows, a text box for it unless ReadOnly.</summary>
    public class GridBoundColumn : GridColumn
    {
        public string DataField { get; set; }
        public string DataFormatString { get; set; }
        public bool ReadOnly { get; set; }

        protected override string DefaultUniqueName
        {
            get { return DataField; }
        }

        public override bool IsDataColumn
        {
            get { return true; }
        }

        internal string EditorID
        {
            get { return "TB_" + UniqueName; }
        }

        internal string FormatValue(object value)
        {
            if (value == null || value == DBNull.Value)
                return string.Empty;
            return string.IsNullOrEmpty(DataFormatString) ? Convert.ToString(value) : string.Format(DataFormatString, value);
        }

        protected internal override void InitializeCell(TableCell cell, GridItem item)
        {
            var editable = item as GridEditableItem;
            if (editable != null && editable.IsInEditMode && !ReadOnly)
            {
                object value = item.DataItem == null ? null : GridTableView.FieldValue(item.DataItem, DataField);
                cell.Controls.Add(new TextBox { ID = EditorID, Text = value == null ? string.Empty : Convert.ToString(value) });
                return;
            }
            if (item is GridDataItem && item.DataItem != null)
            {
                string text = FormatValue(GridTableView.FieldValue(item.DataItem, DataField));
                cell.Text = text.Length == 0 ? "&nbsp;" : HttpUtility.HtmlEncode(text);
            }
        }

        /// <summary>A text box for the filter value and a button that applies it.</summary>
        protected internal override void SetupFilterControls(TableCell cell)
        {
            cell.Controls.Add(new TextBox { ID = "FilterTextBox_" + UniqueName });
            // This stub's filter cell holds only a text box and a plain button that raises
            // "Filter" with the column's UniqueName as its argument. Telerik's filter cell also
            // offers a menu for picking the filter function.
            cell.Controls.Add(new Button { ID = "Filter_" + UniqueName, Text = "Filter", CommandName = "Filter", CommandArgument = UniqueName, CausesValidation = false });
        }

        protected internal override void SetCurrentFilterValueToControl(TableCell cell)
        {
            TextBox box = cell.Controls.Count > 0 ? cell.Controls[0] as TextBox : null;
            if (box != null)
                box.Text = CurrentFilterValue;
        }

        protected internal override string GetCurrentFilterValueFromControl(TableCell cell)
        {
            TextBox box = cell.Controls.Count > 0 ? cell.Controls[0] as TextBox : null;
            return box == null ? null : box.Text;
        }

        protected internal override string GetFilterDataField()
        {
            return DataField;
        }

        internal override string GetExportText(GridDataItem item)
        {
            return item.DataItem == null ? string.Empty : FormatValue(GridTableView.FieldValue(item.DataItem, DataField));
        }
    }

    /// <summary>Edit link on rows; Update/Insert and Cancel links on edit and insert rows.</summary>
    public class GridEditCommandColumn : GridColumn
    {
        public GridEditCommandColumn()
        {
            EditText = "Edit";
            UpdateText = "Update";
            InsertText = "Insert";
            CancelText = "Cancel";
        }

        public string EditText { get; set; }
        public string UpdateText { get; set; }
        public string InsertText { get; set; }
        public string CancelText { get; set; }

        protected override string DefaultUniqueName
        {
            get { return "EditCommandColumn"; }
        }

        protected internal override void InitializeCell(TableCell cell, GridItem item)
        {
            var editable = item as GridEditableItem;
            if (editable == null)
                return;
            if (item is GridDataInsertItem)
            {
                cell.Controls.Add(CommandLink("PerformInsertButton", InsertText, "PerformInsert", null));
                cell.Controls.Add(new LiteralControl(" "));
                cell.Controls.Add(CommandLink("CancelButton", CancelText, "Cancel", null));
            }
            else if (editable.IsInEditMode)
            {
                cell.Controls.Add(CommandLink("UpdateButton", UpdateText, "Update", null));
                cell.Controls.Add(new LiteralControl(" "));
                cell.Controls.Add(CommandLink("CancelButton", CancelText, "Cancel", null));
            }
            else
            {
                cell.Controls.Add(CommandLink("EditButton", EditText, "Edit", null));
            }
        }
    }

    /// <summary>A link raising CommandName for the row (for example Delete), after ConfirmText is confirmed.</summary>
    public class GridButtonColumn : GridColumn
    {
        public string CommandName { get; set; }
        public string CommandArgument { get; set; }
        public string Text { get; set; }
        public string ConfirmText { get; set; }

        protected override string DefaultUniqueName
        {
            get { return CommandName + "Column"; }
        }

        protected internal override void InitializeCell(TableCell cell, GridItem item)
        {
            if (!(item is GridDataItem) || ((GridDataItem)item).IsInEditMode)
                return;
            LinkButton link = CommandLink(UniqueName + "Button", string.IsNullOrEmpty(Text) ? CommandName : Text, CommandName, CommandArgument);
            if (!string.IsNullOrEmpty(ConfirmText))
                link.OnClientClick = "return confirm('" + HttpUtility.JavaScriptStringEncode(ConfirmText) + "');";
            cell.Controls.Add(link);
        }
    }

    /// <summary>Cells built from ItemTemplate (EditItemTemplate in edit and insert rows), bound to the row's data.</summary>
    public class GridTemplateColumn : GridColumn
    {
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridItem)), Browsable(false)]
        public ITemplate ItemTemplate { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridItem)), Browsable(false)]
        public ITemplate EditItemTemplate { get; set; }

        public string DataField { get; set; }

        protected override string DefaultUniqueName
        {
            get { return DataField; }
        }

        public override bool IsDataColumn
        {
            get { return true; }
        }

        protected internal override void InitializeCell(TableCell cell, GridItem item)
        {
            var editable = item as GridEditableItem;
            ITemplate template = editable != null && editable.IsInEditMode && EditItemTemplate != null ? EditItemTemplate : ItemTemplate;
            // Only editable items get template content in this stub, so header and footer cells
            // stay empty. Insert rows use EditItemTemplate. Telerik also has HeaderTemplate,
            // FooterTemplate and InsertItemTemplate, and uses InsertItemTemplate for insert rows
            // when it is set.
            if (template != null && item is GridEditableItem)
                template.InstantiateIn(cell);
        }

        internal override string GetExportText(GridDataItem item)
        {
            if (!string.IsNullOrEmpty(DataField) && item.DataItem != null)
                return Convert.ToString(GridTableView.FieldValue(item.DataItem, DataField));
            TableCell cell = item[UniqueName];
            return cell == null ? string.Empty : HttpUtility.HtmlDecode(cell.Text);
        }
    }

    /// <summary>The columns of a table view, in declaration order.</summary>
    public class GridColumnCollection : Collection<GridColumn>
    {
        private readonly GridTableView _owner;

        public GridColumnCollection()
        {
        }

        internal GridColumnCollection(GridTableView owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, GridColumn item)
        {
            if (_owner != null)
                item.Owner = _owner;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, GridColumn item)
        {
            if (_owner != null)
                item.Owner = _owner;
            base.SetItem(index, item);
        }

        /// <summary>The column with this unique name, or null.</summary>
        public GridColumn FindByUniqueName(string uniqueName)
        {
            // In this stub, a name that matches no column gives null, the same as
            // FindByUniqueNameSafe. Telerik's FindByUniqueName throws in that case; only its Safe
            // variant returns null.
            return FindByUniqueNameSafe(uniqueName);
        }

        public GridColumn FindByUniqueNameSafe(string uniqueName)
        {
            return this.FirstOrDefault(c => string.Equals(c.UniqueName, uniqueName, StringComparison.Ordinal));
        }

        /// <summary>The bound column showing this data field, or null.</summary>
        public GridColumn FindByDataFieldSafe(string dataField)
        {
            return this.FirstOrDefault(c =>
                (c is GridBoundColumn && string.Equals(((GridBoundColumn)c).DataField, dataField, StringComparison.Ordinal)) ||
                (c is GridTemplateColumn && !string.IsNullOrEmpty(((GridTemplateColumn)c).DataField) && string.Equals(((GridTemplateColumn)c).DataField, dataField, StringComparison.Ordinal)));
        }
    }
}
