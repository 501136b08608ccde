/*
 * Replaces the text filter of a Telerik grid bound column with an auto-postback, load-on-demand
 * RadComboBox, and turns a selection into a grid "Filter" command. The combo's items come either
 * from a caller-supplied custom table (first column text, second column value) or from a list
 * table shared by the grid. In the list case, rows are first narrowed by the other columns'
 * current filter values, then reduced to distinct values that start with the typed text, and
 * sorted. Filter criteria and the custom flag live in ViewState; the two tables live in the cache,
 * under keys built from the column name, owner grid ID and guid.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

using FasterCache = FASTER.Host.View.FasterCache;

namespace FASTER.Application.Common
{
    /// <summary>
    /// FilteringColumn
    /// </summary>
    public class FilteringColumn : GridBoundColumn
    {
        #region Private Fields

        /// <summary>
        /// Set by the two-argument constructor and not read anywhere else in this class.
        /// </summary>
        private readonly Page _page = null;
        /// <summary>
        /// Suffix for every ViewState and cache key, so the same column in separate grid instances
        /// keeps separate state. With the parameterless constructor it stays null, and
        /// string.Format writes null as empty.
        /// </summary>
        private readonly string _guid = null;

        /// <summary>
        /// Taken from CacheManager.Instance when the column is created; the two data source
        /// properties read and write through it.
        /// </summary>
        protected FasterCache objFasterCache = CacheManager.Instance;

        #endregion

        #region Private Properties

        /// <summary>
        /// _filteringCriteria
        /// initial filteringCriteria = EqualTo
        /// </summary>
        private FilterCriteria _filteringCriteria
        {
            get
            {
                // The key combines UniqueName, OwnerGridID and _guid, so each column of each grid
                // stores its own criteria.
                if (ViewState[string.Format("_filteringCriteria{0}{1}{2}", this.UniqueName, OwnerGridID, _guid)] != null)
                {
                    return ((FilterCriteria)ViewState[string.Format("_filteringCriteria{0}{1}{2}", this.UniqueName, OwnerGridID, _guid)]);
                }
                else
                {
                    // With nothing stored, the filter command fired on selection uses EqualTo.
                    return FilterCriteria.EqualTo;
                }
            }
            set
            {
                ViewState[string.Format("_filteringCriteria{0}{1}{2}", this.UniqueName, OwnerGridID, _guid)] = value;
            }
        }
        /// <summary>
        /// _listDataSource
        /// </summary>
        private object _listDataSource
        {
            get
            {
                // This key leaves out UniqueName, so every column of one grid with the same guid
                // reads the same list table.
                if (objFasterCache[string.Format("_listDataSource{0}{1}", this.OwnerGridID, _guid)] != null)
                {
                    // The getter casts to DataTable, so the setter, which accepts any object, must
                    // be given a DataTable or null; anything else throws InvalidCastException
                    // here.
                    return (DataTable)objFasterCache[string.Format("_listDataSource{0}{1}", this.OwnerGridID, _guid)];
                }
                return null;
            }
            set
            {
                AddCache(string.Format("_listDataSource{0}{1}", this.OwnerGridID, _guid), value);
            }
        }
        /// <summary>
        /// _customDataSource
        /// </summary>
        private DataTable _customDataSource
        {
            get
            {
                // Unlike the list table, the custom table is keyed per column.
                if (objFasterCache[string.Format("_customDataSource{0}{1}{2}", this.UniqueName, this.OwnerGridID, _guid)] != null)
                {
                    return (DataTable)objFasterCache[string.Format("_customDataSource{0}{1}{2}", this.UniqueName, this.OwnerGridID, _guid)];
                }
                return null;
            }
            set
            {
                AddCache(string.Format("_customDataSource{0}{1}{2}", this.UniqueName, this.OwnerGridID, _guid), value);
            }
        }
        /// <summary>
        /// _isCustomSetting
        /// </summary>
        private bool _isCustomSetting
        {
            get
            {
                // Missing entries read as false, so a new column uses the shared list table until
                // this is set.
                if (ViewState[string.Format("_isCustomSetting{0}{1}{2}", this.UniqueName, this.OwnerGridID, _guid)] != null)
                {
                    return (bool)ViewState[string.Format("_isCustomSetting{0}{1}{2}", this.UniqueName, this.OwnerGridID, _guid)];
                }
                return false;
            }
            set
            {
                ViewState[string.Format("_isCustomSetting{0}{1}{2}", this.UniqueName, this.OwnerGridID, _guid)] = value;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// IsCustomSetting
        /// When set, the filter list is bound to CustomDataSource instead of ListDataSource.
        /// </summary>
        public bool IsCustomSetting
        {
            get { return _isCustomSetting; }
            set { _isCustomSetting = value; }
        }
        /// <summary>
        /// CustomDataSource
        /// </summary>
        public DataTable CustomDataSource
        {
            get { return _customDataSource; }
            set { _customDataSource = value; }
        }
        /// <summary>
        /// FilteringCriteria
        /// </summary>
        public FilterCriteria FilteringCriteria
        {
            get { return _filteringCriteria; }
            set { _filteringCriteria = value; }
        }
        /// <summary>
        /// ListDataSource
        /// </summary>
        public object ListDataSource
        {
            get { return _listDataSource; }
            set { _listDataSource = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// FilteringColumn
        /// </summary>
        public FilteringColumn()
        {

        }

        /// <summary>
        /// FilteringColumn
        /// </summary>
        /// <param name="page"></param>
        /// <param name="guid"></param>
        public FilteringColumn(Page page, string guid)
        {
            _page = page;
            _guid = guid;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// SetupFilterControls
        /// </summary>
        /// <param name="tableCell"></param>
        protected override void SetupFilterControls(TableCell tableCell)
        {
            base.SetupFilterControls(tableCell);

            //Clear controls
            tableCell.Controls.RemoveAt(0);

            // Built on each call, with an ID taken from UniqueName so postbacks and load-on-demand
            // requests reach the same control.
            RadComboBox combo = new RadComboBox();
            combo.ID = string.Format("{0}RadComboBox", this.UniqueName);
            combo.Width = Unit.Pixel(130);
            // AutoPostBack makes a selection post back straight away, which raises
            // SelectedIndexChanged and so the filter command.
            combo.AutoPostBack = true;
            combo.ShowToggleImage = false;
            combo.MarkFirstMatch = true;
            // With load on demand, items come from ItemsRequested rather than from the binding set
            // up below.
            combo.EnableLoadOnDemand = true;
            combo.ItemsRequested += new RadComboBoxItemsRequestedEventHandler(FilteringColumnRadComboBox_ItemsRequested);
            combo.SelectedIndexChanged += new RadComboBoxSelectedIndexChangedEventHandler(FilteringColumnRadComboBox_SelectedIndexChanged);

            // The base call's first control was removed above; the combo now takes index 0, and
            // the control that slid to index 1 is removed next. The value get/set methods below
            // depend on the combo being at index 0.
            tableCell.Controls.AddAt(0, combo);
            tableCell.Controls.RemoveAt(1);

            // Only the text and value fields are set here; no DataBind is called, so the items are
            // loaded by ItemsRequested.
            if (IsCustomSetting)
            {
                if (CustomDataSource != null)
                {
                    combo.DataSource = CustomDataSource;

                    // Column 0 supplies the text and column 1 the value; a one-column table sets
                    // only the text field.
                    if (CustomDataSource.Columns.Count > 0)
                        combo.DataTextField = CustomDataSource.Columns[0].ColumnName;

                    if (CustomDataSource.Columns.Count > 1)
                        combo.DataValueField = CustomDataSource.Columns[1].ColumnName;
                }
            }
            else
            {
                // In list mode the combo shows and returns the column's own DataField value.
                combo.DataTextField = DataField;
                combo.DataValueField = DataField;
            }
        }

        /// <summary>
        /// SetCurrentFilterValueToControl
        /// </summary>
        /// <param name="tableCell"></param>
        protected override void SetCurrentFilterValueToControl(TableCell tableCell)
        {
            base.SetCurrentFilterValueToControl(tableCell);

            if (tableCell.Controls.Count > 0)
            {
                RadComboBox combo = tableCell.Controls[0] as RadComboBox;

                // An empty filter value leaves the combo text unchanged, so a cleared filter does
                // not overwrite what the user typed.
                if (this.CurrentFilterValue != string.Empty && combo != null)
                {
                    combo.Text = this.CurrentFilterValue;
                }
            }
        }

        /// <summary>
        /// GetCurrentFilterValueFromControl
        /// </summary>
        /// <param name="tableCell"></param>
        /// <returns></returns>
        protected override string GetCurrentFilterValueFromControl(TableCell tableCell)
        {
            if (tableCell.Controls.Count > 0)
            {
                RadComboBox comboBox = tableCell.Controls[0] as RadComboBox;
                if (comboBox != null)
                {
                    // The grid filters on whatever text the combo holds, typed or selected.
                    return comboBox.Text;
                }
            }

            // Returned when there is no combo at index 0.
            return null;
        }

        /// <summary>
        /// GetFilterDataField
        /// </summary>
        /// <returns></returns>
        protected override string GetFilterDataField()
        {
            return this.DataField;
        }

        #endregion

        #region Private Methods

        #region EventHandler

        /// <summary>
        /// FilteringColumnRadComboBox_ItemsRequested
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FilteringColumnRadComboBox_ItemsRequested(object sender, RadComboBoxItemsRequestedEventArgs e)
        {
            // In custom mode the custom table is bound as a whole and e.Text is ignored; a
            // CustomDataSource of null would throw when Columns is read.
            RadComboBox combo = sender as RadComboBox;

            if (IsCustomSetting)
            {
                combo.DataSource = CustomDataSource;

                if (CustomDataSource.Columns.Count > 0)
                    combo.DataTextField = CustomDataSource.Columns[0].ColumnName;

                if (CustomDataSource.Columns.Count > 1)
                    combo.DataValueField = CustomDataSource.Columns[1].ColumnName;
            }
            else
            {
                combo.DataTextField = this.DataField;
                combo.DataValueField = this.DataField;
                // DataTextField was set to DataField just above, so GetDropDownListItems leaves
                // this column out of the cross-column filter and narrows only by the other
                // columns.
                combo.DataSource = GetDropDownListItems((DataTable)_listDataSource, combo.DataTextField, e.Text, sender);
            }

            combo.DataBind();
        }

        /// <summary>
        /// FilteringColumnRadComboBox_SelectedIndexChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FilteringColumnRadComboBox_SelectedIndexChanged(object sender, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            RadComboBox combo = sender as RadComboBox;
            if (combo != null)
            {
                // The combo's naming container is the grid's filtering row; the check lets a combo
                // placed anywhere else do nothing.
                GridFilteringItem filteringItem = combo.NamingContainer as GridFilteringItem;
                if (filteringItem != null)
                {
                    // Sends a Filter command whose pair holds the criteria name (e.g. "EqualTo")
                    // and this column's UniqueName, so the grid filters with the value
                    // GetCurrentFilterValueFromControl reads.
                    filteringItem.FireCommandEvent("Filter", new Pair(FilteringCriteria.ToString(), this.UniqueName));
                }
            }
        }

        #endregion

        #region DataSource

        /// <summary>
        /// SelectDistinct
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="sourceTable"></param>
        /// <param name="fieldName"></param>
        /// <param name="startText"></param>
        /// <returns></returns>
        public DataTable SelectDistinct(String tableName, DataTable sourceTable, string fieldName, string startText)
        {
            var fullname = fieldName;

            DataTable dt = new DataTable(tableName);
            // The output has one column with the source column's type, but values are read with
            // Field<string>, so the column must hold strings.
            dt.Columns.Add(fullname, sourceTable.Columns[fullname].DataType);

            DataRow drNew = dt.NewRow();
            // The empty row is added before the distinct values, so the list gets a blank entry
            // for clearing the filter, even when nothing matches.
            drNew[fullname] = string.Empty;
            dt.Rows.InsertAt(drNew, 0);

            if (startText.Equals(string.Empty))
            {
                // With no typed text, every distinct value is added in the source order; the
                // caller sorts them.
                foreach (string str in sourceTable.AsEnumerable().Select(sourceRow => sourceRow.Field<string>(fullname)).Distinct())
                {
                    dt.Rows.Add(str);
                }
            }
            else
            {
                // Prefix match: typed "Ea" gives the expression Region LIKE 'Ea%', with LIKE
                // wildcards and quotes in the typed text escaped first.
                foreach (string str in sourceTable.Select(string.Format("{0} LIKE '{1}%'", fullname, EscapeLikeValue(startText))).AsEnumerable().Select(sourceRow => sourceRow.Field<string>(fullname)).Distinct())
                {
                    dt.Rows.Add(str);
                }
            }
            return dt;
        }

        /// <summary>
        /// GetDropDownListItems
        /// </summary>
        /// <param name="sourceDataTable"></param>
        /// <param name="columnName"></param>
        /// <param name="startText"></param>
        /// <param name="sender"></param>
        private DataView GetDropDownListItems(DataTable sourceDataTable, string columnName, string startText, object sender)
        {
            string strDatatableFilter = string.Empty;

            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            // Builds an AND expression from every other column that has a filter value, e.g.
            // Region "East" and Status "Open" give "Region= 'East' AND Status= 'Open' ".
            for (int i = 0; i < this.Owner.OwnerGrid.Columns.Count; i++)
            {
                // Columns are named by UniqueName in the expression, so a column's UniqueName must
                // match a column name in the list table.
                if (!this.Owner.OwnerGrid.Columns[i].UniqueName.Equals(((RadComboBox)sender).DataTextField) &&
                    !(this.Owner.OwnerGrid.Columns[i].CurrentFilterValue == ""))
                {
                    if (string.IsNullOrWhiteSpace(builder.ToString()))
                    {
                        builder.Append(string.Format("{0}= '{1}' ", this.Owner.OwnerGrid.Columns[i].UniqueName, EscapeFilterValue(this.Owner.OwnerGrid.Columns[i].CurrentFilterValue)));
                    }
                    else
                    {
                        builder.Append(string.Format("AND {0}= '{1}' ", this.Owner.OwnerGrid.Columns[i].UniqueName, EscapeFilterValue(this.Owner.OwnerGrid.Columns[i].CurrentFilterValue)));
                    }
                }
            }

            strDatatableFilter = builder.ToString();

            DataTable dt = new DataTable(columnName);

            if (!string.IsNullOrEmpty(strDatatableFilter))
            {
                dt.Columns.Add(columnName, sourceDataTable.Columns[columnName].DataType);
                // The same expression is evaluated again on the next line; with no matching rows
                // dt stays empty apart from the blank row SelectDistinct adds.
                if (sourceDataTable.Select(strDatatableFilter).Length > 0)
                {
                    DataRow[] results = sourceDataTable.Select(strDatatableFilter);

                    foreach (DataRow row in results)
                    {
                        dt.Rows.Add(row[columnName]);
                    }
                }
            }
            else
            {
                // Without other filters every row's value is copied, duplicates included;
                // SelectDistinct removes them.
                dt.Columns.Add(columnName, sourceDataTable.Columns[columnName].DataType);
                foreach (DataRow drRow in sourceDataTable.Rows)
                {
                    dt.Rows.Add(drRow[columnName]);
                }
            }

            // Sorting ascending on the view orders the items by value, e.g. "", "East", "North",
            // "West".
            DataView dv = SelectDistinct(dt.TableName, dt, columnName, startText).DefaultView;
            dv.Sort = string.Format("{0} ASC", columnName);

            return dv;
        }

        /// <summary>
        /// EscapeFilterValue
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeFilterValue(string value)
        {
            // Doubling single quotes keeps a value such as O'Brien inside its quoted literal:
            // O''Brien.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// EscapeLikeValue
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeLikeValue(string value)
        {
            if (value == null)
                return value;

            StringBuilder escaped = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                // In a DataTable LIKE pattern these characters are wrapped in brackets to be taken
                // literally, so "50%" becomes "50[%]"; single quotes are doubled as in
                // EscapeFilterValue.
                if (c == '[' || c == ']' || c == '*' || c == '%')
                    escaped.Append('[').Append(c).Append(']');
                else if (c == '\'')
                    escaped.Append("''");
                else
                    escaped.Append(c);
            }
            return escaped.ToString();
        }

        #endregion

        #region AddCache

        /// <summary>
        /// AddCache
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="cacheObject"></param>
        protected void AddCache(string keyName, object cacheObject)
        {
            // Stores the value under the built key; what happens when the key is already present
            // depends on the cache's Add.
            objFasterCache.Add(keyName, cacheObject);
        }

        #endregion

        #endregion
    }
}
