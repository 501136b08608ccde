// Stands in for Telerik UI for ASP.NET AJAX (RadDatePicker, RadDateTimePicker, RadDateInput,
// RadNumericTextBox): written from the project's calls. The pickers render an HTML date / datetime
// input and read the posted value back into SelectedDate.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public enum SelectionOnFocus
    {
        None = 0,
        CaretToBeginning,
        CaretToEnd,
        SelectAll
    }

    /// <summary>Names of client functions called around the picker's popup.</summary>
    public class DatePickerClientEvents
    {
        public string OnPopupOpening { get; set; }
        public string OnPopupClosing { get; set; }
    }

    /// <summary>The text box part of a picker: carries its colours and focus behaviour.</summary>
    public class RadDateInput : TextBox
    {
        public SelectionOnFocus SelectionOnFocus { get; set; }
    }

    /// <summary>
    /// Renders one HTML input of type date, unlike Telerik's RadDatePicker, which renders a text
    /// input with a popup calendar; the function names set on ClientEvents are never written out,
    /// so the popup client events do not run in this stub.
    /// </summary>
    public class RadDatePicker : WebControl, IPostBackDataHandler
    {
        private readonly RadDateInput _dateInput = new RadDateInput();
        private readonly DatePickerClientEvents _clientEvents = new DatePickerClientEvents();

        public event EventHandler SelectedDateChanged;

        public RadDatePicker() : base(HtmlTextWriterTag.Input)
        {
        }

        public RadDateInput DateInput
        {
            get { return _dateInput; }
        }

        public DatePickerClientEvents ClientEvents
        {
            get { return _clientEvents; }
        }

        public DateTime? SelectedDate
        {
            get { return (DateTime?)ViewState["SelectedDate"]; }
            set { ViewState["SelectedDate"] = value; }
        }

        public bool AutoPostBack
        {
            get { return (bool?)ViewState["AutoPostBack"] ?? false; }
            set { ViewState["AutoPostBack"] = value; }
        }

        protected virtual string InputType
        {
            get { return "date"; }
        }

        protected virtual string ValueFormat
        {
            get { return "yyyy-MM-dd"; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, InputType);
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            if (SelectedDate.HasValue)
                writer.AddAttribute(HtmlTextWriterAttribute.Value, SelectedDate.Value.ToString(ValueFormat, CultureInfo.InvariantCulture));
            if (AutoPostBack && Page != null)
                writer.AddAttribute(HtmlTextWriterAttribute.Onchange, Page.ClientScript.GetPostBackEventReference(this, string.Empty));
            // The input part's colour shows on the rendered input.
            if (!_dateInput.BackColor.IsEmpty && BackColor.IsEmpty)
                ControlStyle.BackColor = _dateInput.BackColor;
            // Of the SelectionOnFocus values only SelectAll has an effect here; Telerik's control
            // also places the caret for CaretToBeginning and CaretToEnd.
            if (_dateInput.SelectionOnFocus == SelectionOnFocus.SelectAll)
                writer.AddAttribute("onfocus", "if(this.select){this.select();}");
            base.AddAttributesToRender(writer);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null)
                Page.RegisterRequiresPostBack(this);
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey];
            if (posted == null)
                return false;
            DateTime? old = SelectedDate;
            DateTime parsed;
            if (string.IsNullOrWhiteSpace(posted))
                SelectedDate = null;
            else if (DateTime.TryParseExact(posted, new[] { ValueFormat, "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed)
                     || DateTime.TryParse(posted, CultureInfo.CurrentCulture, DateTimeStyles.None, out parsed))
                SelectedDate = parsed;
            return old != SelectedDate;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
            if (SelectedDateChanged != null)
                SelectedDateChanged(this, EventArgs.Empty);
        }
    }

    public class RadDateTimePicker : RadDatePicker
    {
        protected override string InputType
        {
            get { return "datetime-local"; }
        }

        protected override string ValueFormat
        {
            get { return "yyyy-MM-ddTHH:mm"; }
        }
    }

    /// <summary>A number input; EnabledStyle applies normally, NegativeStyle when the value is below zero.</summary>
    public class RadNumericTextBox : TextBox
    {
        private readonly Style _enabledStyle = new Style();
        private readonly Style _negativeStyle = new Style();

        public Style EnabledStyle
        {
            get { return _enabledStyle; }
        }

        public Style NegativeStyle
        {
            get { return _negativeStyle; }
        }

        public double? Value
        {
            get
            {
                double value;
                return double.TryParse(Text, NumberStyles.Any, CultureInfo.CurrentCulture, out value) ? value : (double?)null;
            }
            set { Text = value.HasValue ? value.Value.ToString(CultureInfo.CurrentCulture) : string.Empty; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            double? value = Value;
            ControlStyle.MergeWith(value.HasValue && value.Value < 0 ? _negativeStyle : _enabledStyle);
            base.AddAttributesToRender(writer);
        }
    }
}
