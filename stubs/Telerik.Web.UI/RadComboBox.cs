// Stands in for Telerik UI for ASP.NET AJAX (Telerik.Web.UI.RadComboBox): written from the
// project's calls. Rendered as a select element; its items are kept in view state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    /// <summary>
    /// Holds the items as a plain list and keeps each item's text, value and selected flag in view
    /// state. The items render as a select element whose posted option value is matched back to an
    /// item, and SelectedIndexChanged is raised when the text or value changed. Setting Text
    /// selects the item with that text; text that matches no item is shown as an extra option. With
    /// load on demand, ItemsRequested runs before rendering only when the list is empty.
    /// </summary>
    public class RadComboBoxItem
    {
        public RadComboBoxItem()
        {
        }

        public RadComboBoxItem(string text) : this(text, text)
        {
        }

        public RadComboBoxItem(string text, string value)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; set; }
        public string Value { get; set; }
        public bool Selected { get; set; }
        public object DataItem { get; internal set; }
    }

    public class RadComboBoxItemCollection : List<RadComboBoxItem>
    {
        public RadComboBoxItem FindItemByText(string text)
        {
            return this.FirstOrDefault(i => string.Equals(i.Text, text, StringComparison.Ordinal));
        }

        public RadComboBoxItem FindItemByValue(string value)
        {
            return this.FirstOrDefault(i => string.Equals(i.Value, value, StringComparison.Ordinal));
        }
    }

    public delegate void RadComboBoxItemsRequestedEventHandler(object sender, RadComboBoxItemsRequestedEventArgs e);

    public class RadComboBoxItemsRequestedEventArgs : EventArgs
    {
        public RadComboBoxItemsRequestedEventArgs(string text)
        {
            Text = text;
        }

        /// <summary>The text typed so far.</summary>
        public string Text { get; private set; }
    }

    public delegate void RadComboBoxSelectedIndexChangedEventHandler(object sender, RadComboBoxSelectedIndexChangedEventArgs e);

    public class RadComboBoxSelectedIndexChangedEventArgs : EventArgs
    {
        public RadComboBoxSelectedIndexChangedEventArgs(string text, string oldText, string value, string oldValue)
        {
            Text = text;
            OldText = oldText;
            Value = value;
            OldValue = oldValue;
        }

        public string Text { get; private set; }
        public string OldText { get; private set; }
        public string Value { get; private set; }
        public string OldValue { get; private set; }
    }

    /// <summary>
    /// A drop-down list. Text is the selected item's text (or the text set on it). DataBind fills
    /// the items from DataSource through DataTextField and DataValueField. With load on demand and
    /// no items, ItemsRequested is raised before rendering so the page can fill them.
    /// </summary>
    [ParseChildren(true, "Items")]
    public class RadComboBox : WebControl, IPostBackDataHandler
    {
        private RadComboBoxItemCollection _items = new RadComboBoxItemCollection();
        private string _oldText;
        private string _oldValue;

        public event RadComboBoxItemsRequestedEventHandler ItemsRequested;
        public event RadComboBoxSelectedIndexChangedEventHandler SelectedIndexChanged;

        /// <summary>
        /// Renders a native select element. The Telerik control renders its own input and drop-down
        /// markup driven by client script, so free typing in the browser is not possible here.
        /// </summary>
        public RadComboBox() : base(HtmlTextWriterTag.Select)
        {
        }

        [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
        public RadComboBoxItemCollection Items
        {
            get { return _items; }
        }

        public object DataSource { get; set; }

        public string DataTextField
        {
            get { return (string)ViewState["DataTextField"] ?? string.Empty; }
            set { ViewState["DataTextField"] = value; }
        }

        public string DataValueField
        {
            get { return (string)ViewState["DataValueField"] ?? string.Empty; }
            set { ViewState["DataValueField"] = value; }
        }

        public bool AutoPostBack
        {
            get { return (bool?)ViewState["AutoPostBack"] ?? false; }
            set { ViewState["AutoPostBack"] = value; }
        }

        /// <summary>
        /// ShowToggleImage and MarkFirstMatch are only stored. Nothing here draws the toggle arrow
        /// or highlights a typed match, as the Telerik control does in the browser.
        /// </summary>
        public bool ShowToggleImage
        {
            get { return (bool?)ViewState["ShowToggleImage"] ?? true; }
            set { ViewState["ShowToggleImage"] = value; }
        }

        public bool MarkFirstMatch
        {
            get { return (bool?)ViewState["MarkFirstMatch"] ?? false; }
            set { ViewState["MarkFirstMatch"] = value; }
        }

        public bool EnableLoadOnDemand
        {
            get { return (bool?)ViewState["EnableLoadOnDemand"] ?? false; }
            set { ViewState["EnableLoadOnDemand"] = value; }
        }

        /// <summary>
        /// This and OnClientSelectedIndexChanged are never written to the page, so the named client
        /// handlers do not run. Telerik calls them from its client script.
        /// </summary>
        public string OnClientDropDownOpened
        {
            get { return (string)ViewState["OnClientDropDownOpened"] ?? string.Empty; }
            set { ViewState["OnClientDropDownOpened"] = value; }
        }

        public string OnClientSelectedIndexChanged
        {
            get { return (string)ViewState["OnClientSelectedIndexChanged"] ?? string.Empty; }
            set { ViewState["OnClientSelectedIndexChanged"] = value; }
        }

        public RadComboBoxItem SelectedItem
        {
            get { return _items.FirstOrDefault(i => i.Selected); }
        }

        public string SelectedValue
        {
            get { return SelectedItem == null ? string.Empty : SelectedItem.Value; }
        }

        /// <summary>The selected item's text; setting it selects the item with that text.</summary>
        public string Text
        {
            get
            {
                RadComboBoxItem selected = SelectedItem;
                return selected != null ? selected.Text : ((string)ViewState["Text"] ?? string.Empty);
            }
            set
            {
                ViewState["Text"] = value;
                RadComboBoxItem match = _items.FindItemByText(value);
                foreach (RadComboBoxItem item in _items)
                    item.Selected = item == match;
            }
        }

        public RadComboBoxItem FindItemByText(string text)
        {
            return _items.FindItemByText(text);
        }

        public RadComboBoxItem FindItemByValue(string value)
        {
            return _items.FindItemByValue(value);
        }

        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);
            IEnumerable data = DataSource is IListSource ? ((IListSource)DataSource).GetList() : DataSource as IEnumerable;
            if (data == null)
                return;
            string text = Text;
            _items.Clear();
            foreach (object dataItem in data)
            {
                string itemText = string.IsNullOrEmpty(DataTextField) ? Convert.ToString(dataItem) : Convert.ToString(DataBinder.GetPropertyValue(dataItem, DataTextField));
                string itemValue = string.IsNullOrEmpty(DataValueField) ? itemText : Convert.ToString(DataBinder.GetPropertyValue(dataItem, DataValueField));
                _items.Add(new RadComboBoxItem(itemText, itemValue) { DataItem = dataItem, Selected = itemText == text && !string.IsNullOrEmpty(text) });
            }
        }

        protected override object SaveViewState()
        {
            var items = _items.Select(i => new object[] { i.Text, i.Value, i.Selected }).ToArray();
            return new Pair(base.SaveViewState(), items);
        }

        protected override void LoadViewState(object savedState)
        {
            var pair = savedState as Pair;
            if (pair == null)
            {
                base.LoadViewState(savedState);
                return;
            }
            base.LoadViewState(pair.First);
            var items = pair.Second as object[];
            if (items == null)
                return;
            _items.Clear();
            foreach (object[] item in items)
                _items.Add(new RadComboBoxItem((string)item[0], (string)item[1]) { Selected = (bool)item[2] });
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Telerik raises ItemsRequested from a client callback as the user types or opens the
            // list. Here it fires in PreRender, only when the list is empty, and passes the
            // current Text.
            if (EnableLoadOnDemand && _items.Count == 0 && ItemsRequested != null)
            {
                ItemsRequested(this, new RadComboBoxItemsRequestedEventArgs(Text));
                // Keep the typed text selected when the requested items hold it.
                string text = (string)ViewState["Text"];
                if (!string.IsNullOrEmpty(text) && SelectedItem == null)
                {
                    RadComboBoxItem match = _items.FindItemByText(text);
                    if (match != null)
                        match.Selected = true;
                }
            }
            if (Page != null)
                Page.RegisterRequiresPostBack(this);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            if (AutoPostBack && Page != null)
                writer.AddAttribute(HtmlTextWriterAttribute.Onchange, Page.ClientScript.GetPostBackEventReference(this, string.Empty));
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            RadComboBoxItem selected = SelectedItem;
            if (selected == null && (!string.IsNullOrEmpty((string)ViewState["Text"]) || _items.Count == 0))
            {
                // Text that matches no item is kept as the selected option.
                string text = (string)ViewState["Text"] ?? string.Empty;
                writer.AddAttribute(HtmlTextWriterAttribute.Value, text);
                writer.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
                writer.RenderBeginTag(HtmlTextWriterTag.Option);
                writer.WriteEncodedText(text);
                writer.RenderEndTag();
            }
            foreach (RadComboBoxItem item in _items)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Value, item.Value ?? string.Empty);
                if (item == selected)
                    writer.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
                writer.RenderBeginTag(HtmlTextWriterTag.Option);
                writer.WriteEncodedText(item.Text ?? string.Empty);
                writer.RenderEndTag();
            }
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey];
            if (posted == null)
                return false;
            _oldText = Text;
            _oldValue = SelectedValue;
            RadComboBoxItem match = _items.FindItemByValue(posted);
            foreach (RadComboBoxItem item in _items)
                item.Selected = item == match;
            ViewState["Text"] = match != null ? match.Text : posted;
            return _oldValue != SelectedValue || _oldText != Text;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
            if (SelectedIndexChanged != null)
                SelectedIndexChanged(this, new RadComboBoxSelectedIndexChangedEventArgs(Text, _oldText, SelectedValue, _oldValue));
        }
    }
}
