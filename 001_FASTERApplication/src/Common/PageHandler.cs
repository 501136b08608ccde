/*
 * Supplies WebForms pages that inherit from it with query-string parsing (optionally decrypted),
 * message and colour helpers, Telerik grid export, a pager with Show More, Reset and Show All
 * links, client scripts for focus and scrolling, and per-user saving of grid sort, grouping and
 * column order. Encrypt and Decrypt read a pass phrase that SetEncryptionGuid stores in the
 * session, so that call has to come first. Sort, reorder and pager commands gather each nested
 * level's table view and cache its position as JSON through SaveGridPosition. RadGrid_PreRender
 * reads the positions back through LoadGridPosition and recursive helpers that descend one nested
 * level per call. Three ViewState flags, IsLoadGridPosition, IsPersistCache and IsChildGrid, carry
 * that load and save state across postbacks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FASTER.Application.FieldConfiguration;
using FASTER.Application.Resources;
using FASTER.Application.Security;
using FASTER.Application.Grid.BusinessEntities;
using FASTER.Host.View;
using Csla;
using Telerik.Web.UI;

namespace FASTER.Application.Common
{
    /// <summary>
    /// It implements IExceptionHandler and IEncryption by forwarding to the private
    /// _exceptionHandler and _encryption instances. Labels and pass phrases set through this page
    /// therefore apply to those objects for the life of the page instance.
    /// </summary>
    public class PageHandler : Page, IExceptionHandler, IEncryption
    {
        #region Class ExceptionHandler
        /// <summary>
        /// One handler per page instance. SetExceptionLabels chooses the labels it writes to, and
        /// every HandleException overload forwards to it.
        /// </summary>
        private readonly ExceptionHandler _exceptionHandler = new ExceptionHandler();

        #endregion

        #region Class Encryption
        /// <summary>
        /// Its PassPhrase is overwritten from the session on every Encrypt and Decrypt call, so the
        /// instance keeps no key of its own between calls.
        /// </summary>
        private readonly Encryption _encryption = new Encryption();

        #endregion

        #region ZENNOTIAIdentity
        /// <summary>
        /// The identity is read from CSLA's ApplicationContext.User on each access, so it always
        /// reflects the principal for the current request. The code below uses its Name for
        /// per-user cookie names and its UserId for grid-position records and cache keys.
        /// </summary>
        public ZENNOTIAIdentity _ZENNOTIAIdentity
        {
            get
            {
                try
                {
                    // Returns null and logs if the CSLA principal's identity is not a
                    // ZENNOTIAIdentity. Callers that dereference .Name or .UserId will then throw.
                    return (ZENNOTIAIdentity)ApplicationContext.User.Identity;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
                return null;
            } 
        }

        #endregion

        /// <summary>
        /// This value is set only through the write-only IsEncrypted property and is not kept in
        /// ViewState. A page that receives encrypted query values must therefore set it on every
        /// request before calling any QueryStringParse method.
        /// </summary>
        private bool _isEncrypted;
        /// <summary>
        /// Each Export method sets this to true just before it starts the grid export. This class
        /// never sets it back to false.
        /// </summary>
        protected bool _isExport;

        /// <summary>
        /// Kept in ViewState, so it survives postbacks of the same page but not a fresh navigation.
        /// It reads null until a value is assigned.
        /// </summary>
        protected string _guid
        {
            // Equals against null guards the cast, so an unset ViewState entry gives null rather
            // than an exception.
            get { return !Equals(ViewState["_guid"], null) ? (string)ViewState["_guid"] : null; }
            set { ViewState["_guid"] = value; }
        }

        /// <summary>
        /// Decides whether LoadGridPosition reapplies saved sort, grouping and column order on a
        /// postback. GridSavePositionEventHandler and AddCustomPager set it true on the first
        /// request, and RadGrid_PreRender then leaves it true only for grids with nested levels. An
        /// unset value reads as false.
        /// </summary>
        protected bool IsLoadGridPosition
        {
            get { return !Equals(ViewState["IsLoadGridPosition"], null) && (bool)ViewState["IsLoadGridPosition"]; }
            set { ViewState["IsLoadGridPosition"] = value; }
        }

        /// <summary>
        /// False until RadGrid_PreRender first loads a position. While it is false,
        /// LoadGridPosition removes each grid's cache entry before calling
        /// UserGridSavePosition.Get.
        /// </summary>
        protected bool IsPersistCache
        {
            get { return !Equals(ViewState["IsPersistCache"], null) && (bool)ViewState["IsPersistCache"]; }
            set { ViewState["IsPersistCache"] = value; }
        }

        /// <summary>
        /// Becomes true after RadGrid_PreRender handles a grid with nested levels. It makes
        /// LoadGridPosition start counting at level 1, and it makes the next PreRender drop the
        /// first GUID from the list. RadGrid_ColumnsReorder clears it when the dragged column
        /// belongs to the master table.
        /// </summary>
        protected bool IsChildGrid
        {
            get { return !Equals(ViewState["IsChildGrid"], null) && (bool)ViewState["IsChildGrid"]; }
            set { ViewState["IsChildGrid"] = value; }
        }

        #region Private Members

        /// <summary>
        /// Assigned from CacheManager.Instance when the page object is constructed. Every cache
        /// helper below goes through this field.
        /// </summary>
        protected FasterCache objFasterCache = CacheManager.Instance;

        #endregion

        /// <summary>
        /// Handles the page's Error event. The last server error is logged together with the
        /// current HttpContext, and request-validation failures are then sent to a dedicated page.
        /// </summary>
        protected void Page_Error(object sender, EventArgs e) {

            Exception exception = Server.GetLastError();
            Logger.Error(exception, this.Context);
            CheckRequestValidation(exception);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The script is registered through ScriptManager on every render, so the client
            // function AnnounceMessageLabel runs after full loads and after partial postbacks
            // alike. The fixed key keeps it from being added twice to one response.
            ScriptManager.RegisterStartupScript(this, this.GetType(), "AnnounceMessageLabel", "AnnounceMessageLabel();", true);
        }

        /// <summary>
        /// GetBaseException unwraps the error, so a validation failure wrapped inside another
        /// exception is still recognised. The one-argument Response.Redirect ends the current
        /// response.
        /// </summary>
        private void CheckRequestValidation(Exception exception)
        {
            if (exception.GetBaseException() is HttpRequestValidationException)
            {
                Response.Redirect("~/Login/RequestValidation.aspx");
            }
        }

        #region Public Members

        /// <summary>
        /// Write-only switch. When true, the QueryStringParse methods pass each raw value through
        /// Decrypt before parsing it.
        /// </summary>
        public bool IsEncrypted
        {
            set
            {
                _isEncrypted = value;
            }
        }

        /// <summary>
        /// App-relative paths. The leading tilde is resolved against the application root when the
        /// path is passed to Response.Redirect.
        /// </summary>
        private static readonly string _loginUrl = "~/Login";
        private static readonly string _errorUrl = "~/Login/ErrorPage.aspx";
        private static readonly string _NoPermissionUrl = "~/Domains/Home/NoPermission.aspx";
        private static readonly string _NoPermissionWindowUrl = "~/Domains/Home/NoPermissionWindow.aspx";
        private static readonly string _portalUrl = "~/Portal/Login";

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns 0 for an empty name, a parameter absent from the query string, or a value that
        /// fails decryption or int.Parse, so a returned 0 cannot be told apart from a real zero.
        /// Example: ?id=42 gives 42 and ?id=4x gives 0.
        /// </summary>
        public int QueryStringParseInt(string name)
        {
            int val;
            if (string.IsNullOrEmpty(name))
                val = 0;
            else
            {
                try
                {
                    string toBeParseValue = HttpContext.Current.Request.QueryString[name];
                    // int.Parse uses the current culture and accepts surrounding whitespace and a
                    // leading sign, so ' -7 ' gives -7. Any exception, including one from Decrypt,
                    // lands in the catch below.
                    val = toBeParseValue == null ? 0 : int.Parse(_isEncrypted ? Decrypt(toBeParseValue) : toBeParseValue);
                }
                catch
                {
                    val = 0;
                }
            }
            return val;
        }

        /// <summary>
        /// Same contract as QueryStringParseInt, except that an empty value is turned into 0 before
        /// parsing. decimal.Parse follows the current thread culture, so the decimal separator it
        /// expects depends on that culture.
        /// </summary>
        public decimal QueryStringParseDecimal(string name)
        {
            decimal val;
            if (string.IsNullOrEmpty(name))
                val = 0;
            else
            {
                try
                {
                    string toBeParseValue = HttpContext.Current.Request.QueryString[name];
                    if (string.IsNullOrEmpty(toBeParseValue))
                        val = 0;
                    else
                        val = decimal.Parse(_isEncrypted ? Decrypt(toBeParseValue) : toBeParseValue);
                }
                catch
                {
                    val = 0;
                }
            }
            return val;
        }

        /// <summary>
        /// Returns string.Empty for an empty name, an absent parameter, or a value that fails
        /// decryption. A parameter named ReturnUrl, in any casing, gets an extra check afterwards
        /// that can end the request instead of returning a value.
        /// </summary>
        public string QueryStringParseString(string name)
        {
            string val;
            if (string.IsNullOrEmpty(name))
                val = string.Empty;
            else
            {
                try
                {
                    string toBeParseValue = Request.QueryString[name];
                    val = toBeParseValue == null ? string.Empty : (_isEncrypted ? Decrypt(toBeParseValue) : toBeParseValue);
                }
                catch
                {
                    val = string.Empty;
                }
            }
            // A non-blank ReturnUrl that Function.IsLocalUrl rejects sends the user to Logout.aspx
            // instead of being returned. A request is treated as a portal request when its
            // lower-cased path contains 'portal/', and those requests get the app=portal variant.
            if (!string.IsNullOrWhiteSpace(val) && string.Compare(name, "ReturnUrl", StringComparison.OrdinalIgnoreCase) == 0 && !Function.IsLocalUrl(val)) {

                if (Request.Url.AbsolutePath.ToLower().Contains("portal/"))
                    Response.Redirect("~/Logout.aspx?app=portal");

                Response.Redirect("~/Logout.aspx");
            }
            return val;
        }

        /// <summary>
        /// bool.Parse accepts only 'True' or 'False', in any casing and with surrounding
        /// whitespace. So ?flag=1 or ?flag=yes falls into the catch and gives false, just as an
        /// absent parameter or an empty name does.
        /// </summary>
        public bool QueryStringParseBool(string name)
        {
            bool val;
            if (string.IsNullOrEmpty(name))
                val = false;
            else
            {
                try
                {
                    string toBeParseValue = Request.QueryString[name];
                    val = toBeParseValue != null && bool.Parse(_isEncrypted ? Decrypt(toBeParseValue) : toBeParseValue);
                }
                catch
                {
                    val = false;
                }
            }
            return val;
        }

        /// <summary>
        /// Three defaults apply here. An empty name, or a value that cannot be parsed or decrypted,
        /// gives DateTime.MinValue, while a parameter absent from the query string gives
        /// DateTime.MaxValue. DateTime.Parse follows the current culture, so ?d=03/04/2020 is read
        /// day-first or month-first depending on that culture.
        /// </summary>
        public DateTime QueryStringParseDate(string name)
        {
            DateTime val;
            if (string.IsNullOrEmpty(name))
                val = DateTime.MinValue;
            else
            {
                try
                {
                    string toBeParseValue = Request.QueryString[name];
                    val = toBeParseValue == null ? DateTime.MaxValue : DateTime.Parse(_isEncrypted ? Decrypt(toBeParseValue) : toBeParseValue);
                }
                catch
                {
                    val = DateTime.MinValue;
                }
            }
            return val;
        }

        /// <summary>
        /// The HandleException overloads only forward to the shared handler, which writes to the
        /// labels chosen by SetExceptionLabels.
        /// </summary>
        public void HandleException(Exception ex, string message)
        {
            _exceptionHandler.HandleException(ex, message);
        }

        public void HandleException(SecurityException ex)
        {
            _exceptionHandler.HandleException(ex);
        }

        public void HandleException(DataPortalException ex)
        {
            _exceptionHandler.HandleException(ex);
        }

        public void HandleException(Exception ex, string message, params object[] args)
        {
            _exceptionHandler.HandleException(ex, message, args);
        }

        /// <summary>
        /// The first label becomes the top exception label and the second the bottom one. Any
        /// further labels are counted but ignored, and passing no labels leaves both as they were.
        /// </summary>
        public void SetExceptionLabels(params Label[] labels)
        {
            int index = 0, max = 2;
            foreach (Label label in labels)
            {
                if (index < max)
                {
                    if (index == 0)
                        _exceptionHandler.ExceptionLabelTop = label;

                    if (index == 1)
                        _exceptionHandler.ExceptionLabelBottom = label;
                }

                index++;
            }
        }

        /// <summary>
        /// SetEncryptionGuid must have run earlier in the session, because the pass phrase comes
        /// from Session["EncryptionGuid"] and ToString on an absent entry throws. The result of
        /// Encryption.Encrypt is URL-encoded again here, whatever isUrlEncoded requested.
        /// </summary>
        public string Encrypt(string plainText, bool isUrlEncoded)
        {
            _encryption.PassPhrase = Session["EncryptionGuid"].ToString();
            return  Server.UrlEncode(_encryption.Encrypt(plainText, isUrlEncoded));
        }

        /// <summary>
        /// Reads the same session pass phrase as Encrypt. The QueryStringParse methods call it
        /// inside try blocks, so any failure here becomes their default value.
        /// </summary>
        public string Decrypt(string cipherText)
        {
            _encryption.PassPhrase = Session["EncryptionGuid"].ToString();
            return _encryption.Decrypt(cipherText);
        }
      
        /// <summary>
        /// Looks the form up in the master page by ID and points its DefaultButton at the control's
        /// UniqueID, so pressing Enter in the form submits that control. A page without a master,
        /// or an ID that matches no HtmlForm, makes the lookup or the assignment throw.
        /// </summary>
        public void SetDefaultButton(string form, Control control)
        {
            HtmlForm htmlForm = Master.FindControl(form) as HtmlForm;
            htmlForm.DefaultButton = control.UniqueID; 
        }

        /// <summary>
        /// Removes the literal placeholder '[{0}]' instead of formatting it. A resource such as
        /// 'Saved [{0}]' is shown as 'Saved ' when there is no argument to fill it.
        /// </summary>
        public void SetMessage(Label label, string message)
        {
            label.Text = message.Replace("[{0}]", "");
            label.Visible = true;
        }

        /// <summary>
        /// string.Format throws FormatException when the message refers to more arguments than are
        /// passed. The label is made visible only after formatting succeeds.
        /// </summary>
        public void SetMessage(Label label, string message, params object[] args)
        {
            label.Text = string.Format(message, args);
            label.Visible = true;
        }

        /// <summary>
        /// Applies visibility and text exactly as given, so a caller can also hide a label by
        /// passing showLabel false.
        /// </summary>
        public void SetMessage(Label messageLabel, bool showLabel, string message)
        {
            messageLabel.Visible = showLabel;
            messageLabel.Text = message;
        }

        /// <summary>
        /// Gives the top and bottom labels the same text and the same visibility.
        /// </summary>
        public void SetMessage(Label messageLabelTop, Label messageLabelBottom, bool showLabel, string message)
        {
            messageLabelTop.Visible = showLabel;
            messageLabelBottom.Visible = showLabel;
            messageLabelTop.Text = message;
            messageLabelBottom.Text = message;
        }

        /// <summary>
        /// RadLabel counterpart of SetMessage(Label, string), with the same '[{0}]' removal.
        /// </summary>
        public void SetMessageWithRadLabel(RadLabel label, string message)
        {
            label.Text = message.Replace("[{0}]", "");
            label.Visible = true;
        }

        public void SetMessageWithRadLabel(RadLabel messageLabel, bool showLabel, string message)
        {
            messageLabel.Visible = showLabel;
            messageLabel.Text = message;
        }

        /// <summary>
        /// RadLabel counterpart of the formatting SetMessage overload. It throws the same
        /// FormatException on a mismatched argument count.
        /// </summary>
        public void SetMessageWithRadLabel(RadLabel label, string message, params object[] args)
        {
            label.Text = string.Format(message, args);
            label.Visible = true;
        }

        #region Control BackColor

        /// <summary>
        /// The colour used to mark required or invalid inputs, taken from
        /// Function.requiredBackColor.
        /// </summary>
        public Color RequiredBackColor
        {
            get
            {
                return Function.requiredBackColor;
            }
        }

        /// <summary>
        /// Color.Empty leaves the style property unset, so the control falls back to its skin or
        /// CSS colour.
        /// </summary>
        public Color DefaultBackColor
        {
            get
            {
                return Color.Empty;
            }
        }

        /// <summary>
        /// Both the picker and its inner DateInput are coloured, because the DateInput renders the
        /// text box the user types in. isValid true restores the default colour, and false applies
        /// the required colour.
        /// </summary>
        public void SetBackColor(RadDatePicker control, bool isValid)
        {
            control.BackColor = isValid ? DefaultBackColor : RequiredBackColor;
            control.DateInput.BackColor = isValid ? DefaultBackColor : RequiredBackColor;
        }

        /// <summary>
        /// RadNumericTextBox styles its normal and negative states separately. Both are set so that
        /// a negative value does not show a different background.
        /// </summary>
        public void SetBackColor(RadNumericTextBox control, bool isValid)
        {
            control.EnabledStyle.BackColor = isValid ? DefaultBackColor : RequiredBackColor;
            control.NegativeStyle.BackColor = isValid ? DefaultBackColor : RequiredBackColor;
        }

        public void SetBackColor(RadDateTimePicker control, bool isValid)
        {
            control.BackColor = isValid ? DefaultBackColor : RequiredBackColor;
            control.DateInput.BackColor = isValid ? DefaultBackColor : RequiredBackColor;
        }

        #endregion
        public string LoginUrl
        {
            get { return _loginUrl; }
        }

        public string ErrorUrl
        {
            get { return _errorUrl; }
        }

        public string PortalUrl
        {
            get { return _portalUrl; }
        }

        /// <summary>
        /// Redirects when securityCheck is false. Pages shown inside a RadWindow pass isRadWindow
        /// true to get the window-sized no-permission page. The redirect ends the response, so no
        /// code after a failing call runs.
        /// </summary>
        public void ValidateCredentials(bool securityCheck, bool isRadWindow)
        {
            if (!securityCheck) Response.Redirect(isRadWindow ? _NoPermissionWindowUrl : _NoPermissionUrl);
        }

        /// <summary>
        /// Creates the session's encryption pass phrase on the first call in a session. Later calls
        /// keep the existing GUID, so every Encrypt and Decrypt in that session uses the same
        /// phrase.
        /// </summary>
        public void SetEncryptionGuid()
        {
            if (Session["EncryptionGuid"] == null)
            {
                Session["EncryptionGuid"] = Guid.NewGuid().ToString();
                Logger.Info("Setting encryption GUID.");
                Logger.Diagnostics("Identity: {0}", _ZENNOTIAIdentity.Name) ;
            }
        }

        #region Dock Layout

        /// <summary>
        /// Reads a JSON array of strings from the named request cookie and returns null when the
        /// cookie is absent. Deserialisation errors propagate to the caller, and LoadDockLayout
        /// catches them. The strings are the per-dock values written by SetDockStateCookie.
        /// </summary>
        internal List<string> GetDockStateCookie(string cookieName)
        {
            List<string> objList = null;
            HttpCookie dockCookie = Request.Cookies[cookieName];
            if (!Equals(dockCookie, null))
            {
                string cookieValue = dockCookie.Value;
                // The cookie text is turned back into bytes as UTF-16 (Encoding.Unicode), while
                // SetDockStateCookie produced that text with Encoding.Default. The two conversions
                // have to be changed together.
                using (MemoryStream stream = new MemoryStream(Encoding.Unicode.GetBytes(cookieValue)))
                {
                    var ser = new DataContractJsonSerializer(typeof(List<string>));
                    objList = (List<string>)ser.ReadObject(stream);
                }

            }
            return objList;
        }

        /// <summary>
        /// Stores each DockState in its ToString form, serialises the list to JSON and writes it to
        /// a cookie that expires one year from now. DockState.Deserialize in LoadDockLayout reads
        /// the same strings back.
        /// </summary>
        internal void SetDockStateCookie(List<DockState> list, string cookieName)
        {
            List<string> objList = new List<string>();
            foreach (DockState obj in list)
            {
                objList.Add(obj.ToString());
            }
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(List<string>));
            string writerString = string.Empty;
            using (MemoryStream stream = new MemoryStream())
            {
                ser.WriteObject(stream, objList);
                writerString = Encoding.Default.GetString(stream.ToArray());
            }
            HttpCookie dockCookie = new HttpCookie(cookieName, writerString);
            dockCookie.Expires = DateTime.Now.AddYears(1);
            Response.Cookies.Add(dockCookie);
        }

        /// <summary>
        /// Restores dock positions only on the first request; on postbacks the layout keeps its own
        /// posted state. For each saved state it records the zone and index in the event's
        /// Positions and Indices, keyed by UniqueName. It also applies the full state to the dock
        /// in dockZone whose ID equals that UniqueName. Errors are logged and swallowed, which
        /// leaves the default layout.
        /// </summary>
        public void LoadDockLayout(RadDockZone dockZone, DockLayoutEventArgs e, string cookieName)
        {
            if (IsPostBack)
                return;

            // The cookie name is made per user by putting the identity name, then a colon, in
            // front of cookieName. Two users sharing a browser therefore keep separate layouts.
            string cookieNamePerUser = string.Format("{0}:{1}", _ZENNOTIAIdentity.Name, cookieName);
            try
            {
                List<string> dockStateList = GetDockStateCookie(cookieNamePerUser);
                if (!Equals(dockStateList, null))
                {
                    foreach (string paneState in dockStateList)
                    {
                        DockState state = DockState.Deserialize(paneState);

                        e.Positions[state.UniqueName] = state.DockZoneID;
                        e.Indices[state.UniqueName] = state.Index;

                        foreach (RadDock dock in dockZone.Docks)
                        {
                            // Only docks inside the passed zone receive ApplyState. States for
                            // docks elsewhere still set Positions and Indices above.
                            if (dock.ID.Equals(state.UniqueName))
                            {
                                dock.ApplyState(state);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("LoadDockLayout[{0}]: {1}", cookieName, ex.Message));
            }
        }
        /// <summary>
        /// Saves every registered dock's state under the same per-user cookie name that
        /// LoadDockLayout reads. On failure the error is logged and no cookie is written.
        /// </summary>
        public void SaveDockLayout(RadDockLayout dockLayout, string cookieName)
        {
            string cookieNamePerUser = string.Format("{0}:{1}", _ZENNOTIAIdentity.Name, cookieName);
            try
            {
                SetDockStateCookie(dockLayout.GetRegisteredDocksState(), cookieNamePerUser);
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("SaveDockLayout[{0}]: {1}", cookieName, ex.Message));
            }

        }

        #endregion Dock Layout

        /// <summary>
        /// Collapses the dock, appends the no-permission text to its title and strips its commands
        /// so the user cannot expand it. Removing index 0 twice takes off the first two commands,
        /// because each removal shifts the rest down. DefaultCommands None stops the default
        /// command set from reappearing.
        /// </summary>
        protected void DisableRadDock(RadDock radDock)
        {
            radDock.Collapsed = true;
            radDock.Title += PermissionResources.NoSectionPermission;
            if (radDock.Commands.Count > 0)
            {
                radDock.Commands.Remove(radDock.Commands[0]); //Expand Remove
                radDock.Commands.Remove(radDock.Commands[0]); //Collapse Remove
            }
            radDock.DefaultCommands = Telerik.Web.UI.Dock.DefaultCommands.None;
        }

        /// <summary>
        /// Selects the item whose text equals the combo box's current Text. Nothing changes when no
        /// item matches, and a null combo box throws.
        /// </summary>
        protected void SetItemSelected(RadComboBox comboBox)
        {
            if (Equals(comboBox, null))
            {
                throw new Exception("PageHander.SetItemSelected: Error - comboBox reference is null");
            }
            string text = comboBox.Text;
            SetItemSelected(comboBox, text);
        }

        protected void SetItemSelected(RadComboBox comboBox, string text)
        {
            if (Equals(comboBox, null))
            {
                throw new Exception("PageHander.SetItemSelected: Error - comboBox reference is null");
            }
            RadComboBoxItem item = comboBox.FindItemByText(text);
            if (!Equals(item, null))
            {
                item.Selected = true;
            }
        }

        /// <summary>
        /// byValue true matches on the item's Value and false on its Text. As in the other
        /// overloads, no match leaves the selection unchanged.
        /// </summary>
        protected void SetItemSelected(RadComboBox comboBox, string text, bool byValue)
        {
            if (Equals(comboBox, null))
            {
                throw new Exception("PageHander.SetItemSelected(byValue): Error - comboBox reference is null");
            }
            RadComboBoxItem item = byValue ? comboBox.FindItemByValue(text) : comboBox.FindItemByText(text);
            if (!Equals(item, null))
            {
                item.Selected = true;
            }
        }

        /// <summary>
        /// Escapes single quotes so the text can sit inside a single-quoted JavaScript string; for
        /// example it's becomes it\'s. Null text throws.
        /// </summary>
        protected string SetQuotedText(string text)
        {
            return text.Replace("'", @"\'");
        }

        /// <summary>
        /// First removes any existing 'line-height: 100%;' and then inserts it at the start of
        /// every style attribute, so repeated calls do not stack it. For example style="color:red"
        /// becomes style="line-height: 100%; color:red".
        /// </summary>
        protected string SetNoteTextHeight(string noteText)
        {
            noteText = noteText.Replace("line-height: 100%;", "");
            noteText = noteText.Replace("style=\"", "style=\"line-height: 100%; ");
            return noteText;
        }

        /// <summary>
        /// Exports the master table to Word with every page included and all nested levels
        /// expanded. When isActionColumn is true, each comma-separated unique name in
        /// columnUniqueName is first hidden on the master table. Detail tables lose their command
        /// bars and paging through SetGridCommandItemDisplayNone.
        /// </summary>
        protected void ExportToWord(RadGrid searchRadGrid, string fileName, bool isActionColumn, string columnUniqueName)
        {
            List<string> columns = GetColumnList(columnUniqueName);

            if (isActionColumn && columns != null && columns.Count > 0)
            {
                foreach (string column in columns)
                {
                    searchRadGrid.MasterTableView.Columns.FindByUniqueName(column).Display = false;
                }
            }

            searchRadGrid.MasterTableView.HierarchyDefaultExpanded = true;

            // Turn off header and footer
            var gridTableView = searchRadGrid.MasterTableView;
            SetGridCommandItemDisplayNone(gridTableView);

            searchRadGrid.ExportSettings.ExportOnlyData = true;
            searchRadGrid.ExportSettings.IgnorePaging = true;
            searchRadGrid.ExportSettings.OpenInNewWindow = true;
            searchRadGrid.ExportSettings.FileName = fileName;
            _isExport = true;

            // The ExportSettings above must be assigned before ExportToWord is called, because the
            // export rendering that follows reads them.
            searchRadGrid.MasterTableView.ExportToWord();


        }

        /// <summary>
        /// Cleans the rendered export text. nobr tags are removed only for Excel output, and em
        /// tags for every export type. ExportToCsv subscribes this handler to the grid's
        /// GridExporting event.
        /// </summary>
        protected void RadGrid_GridExporting(object source, GridExportingArgs e)
        {
            if (e.ExportType == ExportType.Excel)
            {
                e.ExportOutput = Regex.Replace(e.ExportOutput, "<nobr>|</nobr>", string.Empty);
            }

            e.ExportOutput = Regex.Replace(e.ExportOutput, "<em>|</em>", string.Empty);
        }

        /// <summary>
        /// Works like the four-argument ExportToWord. It also hooks
        /// SearchRadGrid_ExcelExportCellFormatting for per-cell alignment and sizing, and hides the
        /// grid's structure columns in the file.
        /// </summary>
        protected void ExportToExcel(RadGrid searchRadGrid, string fileName, bool isActionColumn, string columnUniqueName)
        {
            List<string> columns = GetColumnList(columnUniqueName);

            if (isActionColumn && columns != null && columns.Count > 0)
            {
                foreach (string column in columns)
                {
                    searchRadGrid.MasterTableView.Columns.FindByUniqueName(column).Display = false;
                }
            }

            searchRadGrid.MasterTableView.HierarchyDefaultExpanded = true;

            // Turn off header and footer
            var gridTableView = searchRadGrid.MasterTableView;
            SetGridCommandItemDisplayNone(gridTableView);

            // Each call adds one more subscription, so calling this twice on one grid in a request
            // formats every cell twice.
            searchRadGrid.ExportCellFormatting += SearchRadGrid_ExcelExportCellFormatting;
            searchRadGrid.ExportSettings.HideStructureColumns = true;
            searchRadGrid.ExportSettings.ExportOnlyData = true;
            searchRadGrid.ExportSettings.IgnorePaging = true;
            searchRadGrid.ExportSettings.OpenInNewWindow = true;
            searchRadGrid.ExportSettings.FileName = fileName;
            _isExport = true;

            searchRadGrid.MasterTableView.ExportToExcel();
        }

        /// <summary>
        /// Walks every detail level recursively, turning off paging and command bars and expanding
        /// each level so the export contains all nested rows. The master table's own settings are
        /// left to the caller.
        /// </summary>
        protected void SetGridCommandItemDisplayNone(GridTableView masterGridTableView)
        {
            if (masterGridTableView.HasDetailTables)
            {
                foreach (GridTableView detailGridTableView in masterGridTableView.DetailTables)
                {
                    detailGridTableView.AllowPaging = false;
                    detailGridTableView.HierarchyDefaultExpanded = true;
                    detailGridTableView.CommandItemDisplay = GridCommandItemDisplay.None;
                    SetGridCommandItemDisplayNone(detailGridTableView);
                }
            }
        }

        /// <summary>
        /// With isChildTable true, the named action columns are hidden in the first detail table
        /// instead of the master table. With isChildTable false, nothing is hidden. Only the direct
        /// detail tables lose paging, and command bars are not changed here.
        /// </summary>
        protected void ExportToWord(RadGrid searchRadGrid, string fileName, bool isActionColumn, string columnUniqueName, bool isChildTable)
        {
            List<string> columns = GetColumnList(columnUniqueName);

            if (isActionColumn && isChildTable && columns != null && columns.Count > 0)
            {
                foreach (string column in columns)
                {
                    searchRadGrid.MasterTableView.DetailTables[0].Columns.FindByUniqueName(column).Display = false;
                }
            }

            if (searchRadGrid.MasterTableView.HasDetailTables)
            {
                foreach (GridTableView detailGridTableView in searchRadGrid.MasterTableView.DetailTables)
                {
                    detailGridTableView.AllowPaging = false;
                    detailGridTableView.HierarchyDefaultExpanded = true;
                }
            }

            searchRadGrid.MasterTableView.HierarchyDefaultExpanded = true;
            searchRadGrid.ExportSettings.ExportOnlyData = true;
            searchRadGrid.ExportSettings.IgnorePaging = true;
            searchRadGrid.ExportSettings.OpenInNewWindow = true;
            searchRadGrid.ExportSettings.FileName = fileName;
            _isExport = true;

            searchRadGrid.MasterTableView.ExportToWord();


        }

        /// <summary>
        /// Passes isChildTable as false.
        /// </summary>
        protected void ExportToCsv(RadGrid searchRadGrid, string fileName, bool isActionColumn, string columnUniqueName)
        {
            ExportToCsv(searchRadGrid, fileName, isActionColumn, columnUniqueName, false);
        }

        /// <summary>
        /// Passes isExportOnlydata as true.
        /// </summary>
        protected void ExportToCsv(RadGrid searchRadGrid, string fileName, bool isActionColumn, string columnUniqueName, bool isChildTable)
        {
            ExportToCsv(searchRadGrid, fileName, isActionColumn, columnUniqueName, isChildTable, true);
        }

        /// <summary>
        /// Hides the named columns on the master table, or on the first detail table when
        /// isChildTable is true. It expands all direct detail tables and hooks
        /// RadGrid_GridExporting to strip em tags from the output. Unlike the Word and Excel
        /// exports, it leaves paging on the detail tables as it is, and isExportOnlydata is passed
        /// straight to ExportOnlyData.
        /// </summary>
        protected void ExportToCsv(RadGrid searchRadGrid, string fileName, bool isActionColumn, string columnUniqueName, bool isChildTable, bool isExportOnlydata)
        {
            List<string> columns = GetColumnList(columnUniqueName);

            if (isActionColumn && columns != null && columns.Count > 0)
            {
                foreach (string column in columns)
                {
                    if (!isChildTable)
                    {
                        searchRadGrid.MasterTableView.Columns.FindByUniqueName(column).Display = false;
                    }
                    else
                    {
                        searchRadGrid.MasterTableView.DetailTables[0].Columns.FindByUniqueName(column).Display = false;
                    }
                }
            }
            if (searchRadGrid.MasterTableView.HasDetailTables)
            {
                foreach (GridTableView detailGridTableView in searchRadGrid.MasterTableView.DetailTables)
                {
                    detailGridTableView.HierarchyDefaultExpanded = true;
                }
            }
            searchRadGrid.MasterTableView.HierarchyDefaultExpanded = true;

            searchRadGrid.GridExporting += RadGrid_GridExporting;

            searchRadGrid.ExportSettings.ExportOnlyData = isExportOnlydata;
            searchRadGrid.ExportSettings.IgnorePaging = true;
            searchRadGrid.ExportSettings.OpenInNewWindow = true;
            searchRadGrid.ExportSettings.FileName = fileName;
            _isExport = true;

            searchRadGrid.MasterTableView.ExportToCSV();
        }

        /// <summary>
        /// Excel counterpart of the five-argument ExportToWord. Column hiding applies to the first
        /// detail table, and only when isChildTable is true, and the direct detail tables lose
        /// paging.
        /// </summary>
        protected void ExportToExcel(RadGrid searchRadGrid, string fileName, bool isActionColumn, string columnUniqueName, bool isChildTable)
        {
            List<string> columns = GetColumnList(columnUniqueName);

            if (isActionColumn && isChildTable && columns != null && columns.Count > 0)
            {
                foreach (string column in columns)
                {
                    searchRadGrid.MasterTableView.DetailTables[0].Columns.FindByUniqueName(column).Display = false;
                }
            }

            if (searchRadGrid.MasterTableView.HasDetailTables)
            {
                foreach (GridTableView detailGridTableView in searchRadGrid.MasterTableView.DetailTables)
                {
                    detailGridTableView.AllowPaging = false;
                    detailGridTableView.HierarchyDefaultExpanded = true;
                }
            }
            searchRadGrid.MasterTableView.HierarchyDefaultExpanded = true;

            searchRadGrid.ExportCellFormatting += SearchRadGrid_ExcelExportCellFormatting;
            searchRadGrid.ExportSettings.HideStructureColumns = true;
            searchRadGrid.ExportSettings.ExportOnlyData = true;
            searchRadGrid.ExportSettings.IgnorePaging = true;
            searchRadGrid.ExportSettings.OpenInNewWindow = true;
            searchRadGrid.ExportSettings.FileName = fileName;
            _isExport = true;

            searchRadGrid.MasterTableView.ExportToExcel();
        }

        /// <summary>
        /// Runs once for each exported cell. String-typed columns are left-aligned, with a fixed
        /// width of 200 in PartReceiveSearchRadGrid. For InventoryInformationRadGrid every call
        /// also bolds and unwraps all group headers and then sizes the cell. Blank or
        /// non-breaking-space text gets width 80, any other text width 200, and text containing
        /// 'Img src' (exact casing) also gets height 57.
        /// </summary>
        protected void SearchRadGrid_ExcelExportCellFormatting(object source, ExportCellFormattingEventArgs e)
        {
            if (e.FormattedColumn.DataType.Name.Equals("String"))
            {
                e.Cell.HorizontalAlign = HorizontalAlign.Left;
                if (((RadGrid)source).ID.Equals("PartReceiveSearchRadGrid"))
                {
                    e.Cell.Width = 200;
                }
            }

            if (((RadGrid)source).ID.Equals("InventoryInformationRadGrid"))
            {
                // This lookup is repeated for every cell, so its cost grows with the number of
                // cells times the number of group headers.
                var groupedItems = ((RadGrid)source).MasterTableView.GetItems(GridItemType.GroupHeader);
                foreach (GridGroupHeaderItem item in groupedItems)
                {
                    item.DataCell.Font.Bold = true;
                    item.DataCell.Wrap = false;
                }

                if (e.Cell.Text == string.Empty || e.Cell.Text == "&nbsp;")
                {
                    e.Cell.Width = 80;
                }
                else
                {
                    e.Cell.Width = 200;

                    if (e.Cell.Text.Contains("Img src"))
                    {
                        e.Cell.Height = 57;
                    }
                }
            }

        }

        /// <summary>
        /// Hides the master page's menu pane and bottom split bar when they exist. A control the
        /// master does not have is skipped without error.
        /// </summary>
        protected void HideNavigationUserControl()
        {
            var pane = Master.FindControl("RadPane_Menu") as RadPane;
            if (pane != null)
            {
                pane.Visible = false;
            }

            var splitBar = Master.FindControl("RadSplitBar_Bottom") as RadSplitBar;
            if (splitBar != null)
            {
                splitBar.Visible = false;
            }

        }

        /// <summary>
        /// Switches the grid to client scrolling with static headers and wires two client handlers.
        /// RadGrid_Scroll grows the page size when the user reaches the bottom. RadGrid_Created
        /// sizes the data area to the dock's height minus the header height. The block is
        /// registered once per request under one key, so only the first dock passed in a request
        /// has its ClientID written into the script.
        /// </summary>
        private void OnScroll(RadGrid radGrid, RadDock radDock)
        {
            radGrid.ClientSettings.Scrolling.AllowScroll = true;
            radGrid.ClientSettings.Scrolling.UseStaticHeaders = true;
            radGrid.ClientSettings.ClientEvents.OnScroll = "RadGrid_Scroll";
            radGrid.ClientSettings.ClientEvents.OnGridCreated = "RadGrid_Created";
            if (!ClientScript.IsClientScriptBlockRegistered("RadGrid_Scroll"))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(" <script language='JavaScript' type='text/javascript'>");
                // Example: at page size 10 and page index 0, the displayed count is 10. If
                // PageCount times PageSize is larger than that, the next scroll to the bottom sets
                // the page size to 20. Script errors are swallowed by the empty catch.
                sb.Append("function RadGrid_Scroll(sender, args) {" + @"
                    try { 
                            if(args.get_isOnBottom())
                            {
                                var currentPageIndex = sender.get_masterTableView().get_currentPageIndex();
                                var currentlyDisplayedRecords = sender.get_masterTableView().get_pageSize() * (sender.get_masterTableView().get_currentPageIndex() + 1);
                                if(currentlyDisplayedRecords < sender.get_masterTableView().PageCount * sender.get_masterTableView().PageSize)
                                {
                                     var newPageSize = sender.get_masterTableView().get_pageSize() + 10;                                     
                                     sender.get_masterTableView().set_pageSize(newPageSize);                                                                         
                                }
                            }
                        }
                catch (er) {}return false;   }");
                sb.Append("   function RadGrid_Created(sender, args) {");
                sb.Append(string.Format(" var radDock = $get('{0}');", radDock.ClientID));
                sb.Append(@" var scrollArea = sender.GridDataDiv;
                 var gridHeader = sender.GridHeaderDiv;
                 if (gridHeader != null && gridHeader != '')
                     scrollArea.style.height = radDock.clientHeight - gridHeader.clientHeight + 'px';
                else
                    scrollArea.style.height = radDock.clientHeight + 'px';

        }
                  </script>");
                ClientScript.RegisterClientScriptBlock(this.GetType(), "RadGrid_Scroll", sb.ToString());
            }
        }

        /// <summary>
        /// Adds the standard custom pager with default sizes and, when isAllowScroll is true, the
        /// scroll-based paging from OnScroll. radDock is used only in the scroll case.
        /// </summary>
        protected void AddCustomPager(RadGrid radGrid,
            bool isAllowScroll,
            RadDock radDock)
        {
            AddCustomPager(radGrid);
            if (isAllowScroll)
            {
                OnScroll(radGrid, radDock);
            }
        }

        /// <summary>
        /// Turns on paging with an always-visible pager for the master table and every direct
        /// detail table. It then hooks the handlers that replace the page-size box with the custom
        /// links. Each call adds new subscriptions, so it should run once per grid per request. For
        /// PartsRequestSearchRadGrid, userGridsGuid is counted without a null check. With two or
        /// more GUIDs, sort and reorder handlers that persist the grid position are also attached.
        /// </summary>
        public void AddCustomPager(RadGrid radGrid,
            int pageSize = 10,
            List<string> userGridsGuid = null,
            int childGridPageSize = 10)
        {
            /*Set Main Grid Settings*/
            radGrid.PageSize = pageSize;
            radGrid.AllowPaging = true;
            radGrid.MasterTableView.PagerStyle.AlwaysVisible = true;

            /*Set Nested Grid Settings*/
            foreach (GridTableView nestedGrid in radGrid.MasterTableView.DetailTables)
            {
                nestedGrid.PageSize = childGridPageSize;
                nestedGrid.AllowPaging = true;
                nestedGrid.PagerStyle.AlwaysVisible = true;
            }

            radGrid.ItemCreated += RadGrid_ItemCreated;
            // InventoryInformationRadGrid gets no ItemCommand handler here. Its pager links
            // therefore do not change its page size through RadGrid_ItemCommand.
            if (radGrid.ID != "InventoryInformationRadGrid")
            {
                radGrid.ItemCommand += (sender, e) => RadGrid_ItemCommand(sender, e, userGridsGuid);
            }
            if (radGrid.ID == "PartsRequestSearchRadGrid")
            {
                if (!IsPostBack)
                {
                    IsLoadGridPosition = true;
                }
                if (userGridsGuid.Count - 1 >= 1)
                {
                    radGrid.SortCommand += (sender, e) => RadGrid_SortCommand(sender, e, userGridsGuid);
                    radGrid.ColumnsReorder += (sender, e) => RadGrid_ColumnsReorder(sender, e, userGridsGuid);
                }
            }
        }

        /// <summary>
        /// Adds Show More, Reset and Show All links to each pager item after hiding the built-in
        /// page-size label and combo box. The grids named below, and the DetailTable level of
        /// ProcessErrorsRadGrid, keep the standard pager. The base size is 30 for
        /// PartsRequestSearchRadGrid, 10 for its PartsRequestNote table and for all other grids,
        /// and 4 for the Labors table of OutstandingRepairSearchRadGrid. These sizes must match the
        /// ones RadGrid_ItemCommand restores for BackRecords.
        /// </summary>
        protected void RadGrid_ItemCreated(object sender, GridItemEventArgs e)
        {
            if (e.Item != null && e.Item is GridPagerItem)
            {
                string gridId = (sender as RadGrid).ID;
                if (gridId == "ProcessErrorsRadGrid" && e.Item.OwnerTableView.Name == "DetailTable") return;
                if (gridId == "SAEAlertRadGrid" || gridId == "ManufacturerAlertRadGrid" || gridId == "PreviouslyImportedRadGrid" || gridId == "ManuallyAddedRadGrid" || gridId == "AcquisitionPlanNotificationRadGrid" || gridId == "VeuScheduleRadGrid") return;
                GridPagerItem pagerItem = e.Item as GridPagerItem;

                if (pagerItem != null)
                {
                    //Hide the RadComboBox
                    Label changePageSizeControl = pagerItem.FindControl("ChangePageSizeLabel") as Label;
                    if (changePageSizeControl != null)
                        changePageSizeControl.Visible = false;

                    RadComboBox pageSizeComboBox = pagerItem.FindControl("PageSizeComboBox") as RadComboBox;
                    if (pageSizeComboBox != null)
                        pageSizeComboBox.Visible = false;

                    if (changePageSizeControl != null)
                    {
                        // The links go into the panel that held the hidden page-size label. When
                        // that label is absent, or its parent is not a Panel, no links are added.
                        WebControl container = changePageSizeControl.Parent as Panel;
                        if (container != null)
                        {
                            int numberOfRecordsDisplayed = gridId == "PartsRequestSearchRadGrid" ? 30 : 10;
                            if (string.Equals(pagerItem.OwnerTableView.Name, "PartsRequestNote", StringComparison.Ordinal))
                            {
                                numberOfRecordsDisplayed = 10;
                            }
                            if (gridId == "OutstandingRepairSearchRadGrid" && e.Item.OwnerTableView.Name == "Labors")
                            {
                                numberOfRecordsDisplayed = 4;
                            }
                            Table pagerButtonsTable = CreateCustomPagerButtons(pagerItem.Paging.DataSourceCount,
                                pagerItem.Paging.PageSize, numberOfRecordsDisplayed);

                            if (pagerButtonsTable.Rows.Count > 0)
                            {
                                container.Controls.Add(pagerButtonsTable);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the row of pager links. Example with 45 records and base 10: page size 10 gives
        /// Show More and Show All, page size 20 adds 'Reset to 10' between them, and page size 50
        /// gives Reset and Show All. When pageSize is below the base, for example 5, only Show All
        /// is offered. With 10 or fewer records no row is added, and the caller then skips the
        /// empty table.
        /// </summary>
        private Table CreateCustomPagerButtons(int totalRecords,
            int pageSize,
            int recordsToBeDisplayed = 10)
        {
            Table table = new Table();
            TableRow tableRow = new TableRow();

            if (totalRecords > recordsToBeDisplayed)
            {
                if (pageSize >= totalRecords)
                {
                    tableRow.Cells.Add(BackRecordsTableCell(recordsToBeDisplayed));
                    tableRow.Cells.Add(SeparatorTableCell());
                }
                else if (pageSize >= recordsToBeDisplayed)
                {
                    tableRow.Cells.Add(ShowMoreTableCell());
                    tableRow.Cells.Add(SeparatorTableCell());

                    if (pageSize > recordsToBeDisplayed)
                    {
                        tableRow.Cells.Add(BackRecordsTableCell(recordsToBeDisplayed));
                        tableRow.Cells.Add(SeparatorTableCell());
                    }
                }

                // Show All is always the last link, and its command argument is the total record
                // count.
                tableRow.Cells.Add(ShowAllResultsTableCell(totalRecords));
            }

            if (tableRow.Cells.Count > 0)
            {
                table.Rows.Add(tableRow);
            }
            return table;
        }

        /// <summary>
        /// Narrow spacer cell placed between two links.
        /// </summary>
        private TableCell SeparatorTableCell()
        {
            return new TableCell
            {
                Width = Unit.Pixel(2)
            };
        }

        /// <summary>
        /// The command argument carries the record count. RadGrid_ItemCommand parses it and sets
        /// the page size so every record fits on one page.
        /// </summary>
        private TableCell ShowAllResultsTableCell(int totalRecords)
        {
            TableCell tableCell = new TableCell { VerticalAlign = VerticalAlign.Top };
            LinkButton linkButton = new LinkButton();
            linkButton.Text = "Show All Results";
            linkButton.ID = "ShowAll";
            linkButton.CommandName = "ShowAll";
            linkButton.CssClass = "SmallLinkButton";
            linkButton.CommandArgument = totalRecords.ToString();
            tableCell.Controls.Add(linkButton);
            return tableCell;
        }

        private TableCell ShowMoreTableCell()
        {
            TableCell tableCell = new TableCell { VerticalAlign = VerticalAlign.Top };
            LinkButton linkButton = new LinkButton();
            linkButton.Text = "Show More per Page ";
            linkButton.ID = "ShowMore";
            linkButton.CommandName = "ShowMore";
            linkButton.CssClass = "SmallLinkButton";
            tableCell.Controls.Add(linkButton);
            return tableCell;
        }

        /// <summary>
        /// The link text shows the base size, for example 'Reset to 30 per Page' on
        /// PartsRequestSearchRadGrid.
        /// </summary>
        private TableCell BackRecordsTableCell(int recordsToBeDisplayed)
        {
            TableCell tableCell = new TableCell { VerticalAlign = VerticalAlign.Top };
            LinkButton linkButton = new LinkButton();
            linkButton.Text = string.Format("Reset to {0} per Page", recordsToBeDisplayed);
            linkButton.ID = "BackRecords";
            linkButton.CommandName = "BackRecords";
            linkButton.CssClass = "SmallLinkButton";
            tableCell.Controls.Add(linkButton);
            return tableCell;
        }

        /// <summary>
        /// Handles the pager link commands and, for grids with saved positions, persists the
        /// position first. The table view comes from the item that raised the command, so a link in
        /// a detail table's pager resizes that detail table. Commands without an item fall back to
        /// the master table. Any other command name returns before the rebind at the end.
        /// </summary>
        protected void RadGrid_ItemCommand(object source, GridCommandEventArgs e, List<string> userGridsGuid = null)
        {
            GridTableView gridTableView = null;

            if (e.Item != null && e.Item.OwnerTableView != null)
            {
                gridTableView = e.Item.OwnerTableView;
            }
            else
            {
                RadGrid radGrid = source as RadGrid;
                if (radGrid != null)
                {
                    gridTableView = radGrid.MasterTableView;
                }
            }

            if (gridTableView == null)
                return;

            // Sort commands are skipped here because RadGrid_SortCommand persists them itself.
            // ExpandCollapse only stops the next PreRender from reloading saved positions. Every
            // other command caches the child levels through PersistGridPosition, without the
            // parent level.
            if (userGridsGuid != null && userGridsGuid.Count > 0 && !e.CommandName.Contains("Sort"))
            {
                if (e.CommandName == "ExpandCollapse")
                {
                    IsLoadGridPosition = false;
                }
                else
                {
                    PersistGridPosition(gridTableView, userGridsGuid);
                }
            }
            string gridId = (source as RadGrid).ID;
            switch (e.CommandName)
            {
                // Example: argument '45' sets page size 45 and returns to page 0. A missing or
                // unparsable argument falls back to 10.
                case "ShowAll":
                    int recordsToBeDisplayed = 0;
                    int.TryParse((string)e.CommandArgument, out recordsToBeDisplayed);

                    if (recordsToBeDisplayed == 0)
                    {
                        recordsToBeDisplayed = 10;
                    }

                    gridTableView.PageSize = recordsToBeDisplayed;
                    gridTableView.CurrentPageIndex = 0;

                    /*************************************Show More***********************************/

                    break;
                // Returns to the first page and grows the page size. The step is 30 on
                // PartsRequestSearchRadGrid tables other than PartsRequestNote, and 10 everywhere
                // else, including the Labors table whose base is 4.
                case "ShowMore":
                    /******************************************Page*********************************/
                    if (gridTableView.CurrentPageIndex > 0)
                        gridTableView.CurrentPageIndex = 0;

                    /******************************************Size*********************************/
                    if (gridId == "PartsRequestSearchRadGrid")
                    {
                        gridTableView.PageSize += string.Equals(gridTableView.Name, "PartsRequestNote", StringComparison.Ordinal) ? 10 : 30;
                    }
                    else
                    {
                        gridTableView.PageSize += 10;
                    }
                    break;

                /*************************************Back Records***********************************/

                case "BackRecords":
                    /******************************************Size*********************************/
                    if (gridId == "PartsRequestSearchRadGrid")
                    {
                        // BackRecords steps the size down toward the same base sizes that
                        // RadGrid_ItemCreated uses. SetGridTablePageSize decides how far each step
                        // goes.
                        int pageSize;

                        if (string.Equals(gridTableView.Name, "PartsRequestNote", StringComparison.Ordinal))
                        {
                            pageSize = 10;
                        }
                        else
                        {
                            pageSize = 30;
                        }
                        SetGridTablePageSize(gridTableView, pageSize);
                    }
                    else if (gridId == "OutstandingRepairSearchRadGrid" && e.Item.OwnerTableView.Name == "Labors")
                    {
                        SetGridTablePageSize(gridTableView, 4);
                    }
                    else
                    {
                        SetGridTablePageSize(gridTableView, 10);
                    }

                    break;
                default:
                    // Commands other than the three pager links leave paging unchanged and skip
                    // the rebind.
                    return;
            }

            /*********************************Get Back to the last page if current page items display empty **************************/
            if (gridTableView.AllowCustomPaging && ((gridTableView.CurrentPageIndex + 1) * gridTableView.PageSize) > gridTableView.VirtualItemCount)
            {
                // With custom paging, a page index past the end moves to VirtualItemCount divided
                // by PageSize. For example, 45 items, page size 20 and page index 3 end on index
                // 2, which shows items 40 to 44. Rebind then reloads the table with the new size
                // and page.
                gridTableView.CurrentPageIndex = gridTableView.VirtualItemCount / gridTableView.PageSize;
            }
            gridTableView.Rebind();
        }

        /// <summary>
        /// Moves a page size down by one base step, never below the base. With base 10: 30 is more
        /// than twice the base and drops straight to 10, and 20 becomes 10. 15 becomes 5 and is
        /// raised back to 10. 10 becomes 0, which either throws and is caught or is raised to 10,
        /// so 10 stays 10.
        /// </summary>
        private void SetGridTablePageSize(GridTableView gridTableView, int pageSize)
        {
            if (gridTableView.PageSize <= (pageSize * 2))
            {
                try
                {
                    gridTableView.PageSize -= pageSize;
                }
                catch (ArgumentOutOfRangeException)
                {
                    gridTableView.PageSize = pageSize;
                }

                if (gridTableView.PageSize < pageSize)
                {
                    gridTableView.PageSize = pageSize;
                }
            }
            else
            {
                gridTableView.PageSize = pageSize;
            }
        }

        /// <summary>
        /// Registers, once per request, a script that restores the vertical scroll of the given
        /// splitter pane on window load, using the 'top' value in the query string. The script acts
        /// only when a client variable named setScrollPosistion is truthy. Assigning window.onload
        /// replaces any handler set earlier the same way. The pane's ClientID is inserted between
        /// the two halves of the script, so only the first ClientID passed in a request is used.
        /// </summary>
        protected void SetScrollPosition(string radPaneClientID)
        {
            if (!ClientScript.IsClientScriptBlockRegistered("SetScrollPosition"))
            {
                StringBuilder sb = new StringBuilder();
                // QueryStringParam returns the raw text after 'name=' up to the next & or #, or an
                // empty string when the parameter is absent. The value is not URL-decoded.
                string strScript = @"<script language=""JavaScript"">              
                  function QueryStringParam(param) {
                try {
                    param = param.replace(/[\[]/, ""\\\["").replace(/[\]]/, ""\\\]"");
                    var regexS = ""[\\?&]"" + param + ""=([^&#]*)"";
                    var regex = new RegExp(regexS);
                    var results = regex.exec(window.location.href);
                    if (results == null)
                        return """";
                    else
                        return results[1];
                }
                catch (er) { }
            }

            function pageLoad() {
                if (setScrollPosistion) {
                    var paneBottom = $find('";
                sb.Append(strScript);

                sb.Append(radPaneClientID);
                // If 'top' is present and the pane already has a non-zero scroll position, that
                // position is kept. Otherwise the pane is scrolled to the query value, which is an
                // empty string when 'top' is absent.
                strScript = @"');
                    if (paneBottom) {
                        var top = QueryStringParam('top');
                        var  currentTop = 0;
                    if (top != """")
                       currentTop  = paneBottom.GetScrollPos().top;
                        if(currentTop != 0)
                            paneBottom.SetScrollPos(0, currentTop);
                        else
                            paneBottom.SetScrollPos(0, top);
                    }
                }
            }
            window.onload = pageLoad;
               </script>";
                sb.Append(strScript);


                ClientScript.RegisterClientScriptBlock(typeof(Page), "SetScrollPosition", sb.ToString());

            }
        }

        /// <summary>
        /// Walks the control tree and wires client events so that scrolling the given pane closes
        /// any open combo drop-down or date-picker popup. Controls are matched by exact runtime
        /// type name, so subclasses of these Telerik controls are not wired, and the children of a
        /// matched control are not visited. PageSizeComboBox is excluded, and nothing happens when
        /// radSplitter is null.
        /// </summary>
        protected void HideComboboxDropDownListOnScroll(Control page, RadSplitter radSplitter, RadPane radPane)
        {
            //In Case Of No Grids
            if (radSplitter == null)
                return;
            foreach (Control childControl in page.Controls)
            {
                switch (childControl.GetType().ToString())
                {

                    case "Telerik.Web.UI.RadComboBox":
                        RadComboBox radComboBox = childControl as RadComboBox;
                        if (radComboBox.ID != "PageSizeComboBox")
                        {
                            radComboBox.OnClientDropDownOpened = "DropDownOpened";
                            radComboBox.OnClientSelectedIndexChanged = "OnClientSelectedIndexChanged";
                        }
                        break;
                    case "Telerik.Web.UI.RadDatePicker":
                        RadDatePicker radDatePicker = childControl as RadDatePicker;
                        radDatePicker.ClientEvents.OnPopupOpening = "RadDatePickerPopupOpening";
                        break;
                    case "Telerik.Web.UI.RadDateTimePicker":
                        RadDateTimePicker radDateTimePicker = childControl as RadDateTimePicker;
                        radDateTimePicker.ClientEvents.OnPopupOpening = "RadDateTimePickerPopupOpening";
                        break;
                    default:
                        if (childControl.Controls.Count > 0)
                        {
                            HideComboboxDropDownListOnScroll(childControl, radSplitter, radPane);
                        }
                        break;
                }
            }

            //Event That Will Be Fired When PageIsLoaded.
            radSplitter.OnClientLoad = "HideDropDownList";

            // The splitter's OnClientLoad, set on every recursive call just above, runs
            // HideDropDownList once the splitter loads. The script below is emitted once per
            // request, so the splitter and pane from the first call fix the IDs it uses.
            if (!ClientScript.IsClientScriptBlockRegistered("HideDropDownList"))
            {
                StringBuilder sb = new StringBuilder(@" <script language='JavaScript' type='text/javascript'> ");
                // These globals hold the last combo box or picker that opened. DropDownOpened and
                // the PopupOpening handlers set them, and the scroll handler uses them to know
                // what to close.
                sb.Append(" var radCombobox; var datePicker; var dateTimePicker;");
                sb.Append("function HideDropDownList()");
                sb.Append("{ ");
                sb.Append("try { ");
                sb.Append(string.Format(" var radSplitter = $find('{0}');", radSplitter.ClientID));
                sb.Append(string.Format(" var radPane =radSplitter.getPaneById('{0}');", radPane.ClientID));
                sb.Append(" var contentElem = radPane.getContentElement(); ");
                sb.Append(@"
                    contentElem.onscroll =function HideScroll() {
                    if(radCombobox!=null)
                    {
                     var dropDown = radCombobox.get_dropDownElement();
                     if(dropDown)
                     {
                     if (dropDown.style.display != 'none') 
                     {
                         radCombobox.hideDropDown(); 
                     }
                    }
                    }
                    if(datePicker!=null)
                    {
                     if (datePicker.isPopupVisible())   
                        {  
                            datePicker.togglePopup();   
                        }                      
                    }
                    if(dateTimePicker!=null)
                    {
                     if (dateTimePicker.isPopupVisible())   
                        {  
                            dateTimePicker.togglePopup();   
                        } 
                     if (dateTimePicker.isTimePopupVisible()) {
                            dateTimePicker.toggleTimePopup();
                        }
                    }");

                sb.Append(" } }catch (er) { }return false;   }");

                sb.Append(@" 
                    function DropDownOpened(sender) 
                     { 
                        radCombobox = sender;
                     }");
                // The popup-opening handlers put today's date into an empty picker before its
                // calendar opens.
                sb.Append(@"
                    function RadDatePickerPopupOpening(sender,eventArgs)
                    {
                        if (sender.get_textBox().value == '') 
                         {
                            sender.set_selectedDate(new Date());
                         }
                        datePicker=sender;
                    }
                    function RadDateTimePickerPopupOpening(sender,eventArgs)
                    {
                        if (sender.get_textBox().value == '') 
                        {
                            sender.set_selectedDate(new Date());
                         }
                        dateTimePicker=sender;
                    }
                   function OnClientSelectedIndexChanged(sender, args) {
                   var combo = sender;
                   var input = combo.get_inputDomElement();
                   if (input.setSelectionRange) {                  //native browswer
                       input.setSelectionRange(0, 0);
                   }
                   else if (input.createTextRange) {               //browser set to compatibility
                    var range = input.createTextRange();
                    range.collapse(true);
                    range.moveEnd('character', 0);
                    range.moveStart('character', 0);
                    range.select();
                }
            }
                    </script>");

                // OnClientSelectedIndexChanged moves the caret to the start of the combo box's
                // input, so long selected text shows from its first character.
                // AlignRadComboBoxTextLeft registers a function with the same name and body under
                // a different key.
                ClientScript.RegisterClientScriptBlock(this.GetType(), "HideDropDownList", sb.ToString());
            }
        }

        /// <summary>
        /// Wires only the left-align handler, without the scroll-closing behaviour, onto every
        /// RadComboBox except PageSizeComboBox, recursing into containers. Its script block is
        /// emitted once per request.
        /// </summary>
        protected void AlignRadComboBoxTextLeft(Control page)
        {
            foreach (Control childControl in page.Controls)
            {

                if (childControl.GetType().ToString() == "Telerik.Web.UI.RadComboBox")
                {

                    RadComboBox radComboBox = childControl as RadComboBox;
                    if (radComboBox.ID != "PageSizeComboBox")
                    {
                        radComboBox.OnClientSelectedIndexChanged = "OnClientSelectedIndexChanged";
                    }
                }
                else if (childControl.Controls.Count > 0)
                {
                    AlignRadComboBoxTextLeft(childControl);
                }
            }

            if (!ClientScript.IsClientScriptBlockRegistered("AlignComboBoxTextLeft"))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(" <script language='JavaScript' type='text/javascript'> ");
                sb.Append(@"function OnClientSelectedIndexChanged(sender, args) {
                   var combo = sender;
                   var input = combo.get_inputDomElement();
                   if (input.setSelectionRange) {                  //native browswer
                       input.setSelectionRange(0, 0);
                   }
                   else if (input.createTextRange) {               //browser set to compatibility
                    var range = input.createTextRange();
                    range.collapse(true);
                    range.moveEnd('character', 0);
                    range.moveStart('character', 0);
                    range.select();
                }
            }</script>");
                ClientScript.RegisterClientScriptBlock(this.GetType(), "AlignComboBoxTextLeft", sb.ToString());

            }
        }

        /// <summary>
        /// ////For Setting focus to nextControl RadComboBox,RadTextBox and Task Menu
        /// </summary>
        /// <param name="radDatePicker"></param>
        /// <param name="nextControl">Control for Setting Focus..</param>
        /// <param name="setDefaultDate"></param>
        protected void SetFocus(RadDatePicker radDatePicker, Control nextControl, bool setDefaultDate)
        {

            // A null picker returns at once. setDefaultDate puts today's local date from
            // Function.GetCurrentLocalDate into the picker on the server side.
            if (radDatePicker == null) return;

            if (setDefaultDate)
            {
                radDatePicker.SelectedDate = Function.GetCurrentLocalDate();
            }

            // controlIsDate is false only when nextControl is a RadDatePicker. That case focuses
            // the picker's date input through SetFocusToDateRadDatePicker. Any other control is
            // focused by element ID, with '_Input' appended for combo boxes. With a null
            // nextControl only the popup-opening handler is set.
            bool controlIsDate = true;
            string suffix = string.Empty;
            if (nextControl != null)
            {
                if (nextControl is RadDatePicker)
                {
                    controlIsDate = false;
                }
                else if (nextControl is RadComboBox)
                {
                    suffix = "_Input";
                }
            }

            RegisterDatePickerRequiredScripts();
            radDatePicker.ClientEvents.OnPopupOpening = "DefaultCalendar";

            if (!controlIsDate)
            {

                if (nextControl != null)
                {
                    // The function name and script key use the server ID. Two next controls with
                    // the same ID in different naming containers would therefore share the first
                    // generated function.
                    radDatePicker.ClientEvents.OnPopupClosing = nextControl.ID + "_SetFocus";
                    if (!ClientScript.IsClientScriptBlockRegistered(nextControl.ID + "_SetFocus"))
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(@"<script language='JavaScript'>");
                        sb.Append(String.Format("function {0}_SetFocus()", nextControl.ID));
                        sb.Append("{");
                        sb.Append(string.Format(@"return SetFocusToDateRadDatePicker('{0}');", nextControl.ClientID + suffix));
                        sb.Append("}</script>");
                        ClientScript.RegisterClientScriptBlock(this.GetType(), nextControl.ID + "_SetFocus", sb.ToString());
                    }
                }
            }
            else
            {
                if (nextControl != null)
                {
                    radDatePicker.ClientEvents.OnPopupClosing = nextControl.ID + "_SetFocus";
                    if (!ClientScript.IsClientScriptBlockRegistered(nextControl.ID + "_SetFocus"))
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(@"<script language='JavaScript'>");
                        sb.Append(String.Format("function {0}_SetFocus()", nextControl.ID));
                        sb.Append("{");
                        sb.Append(@"try {");
                        sb.Append(string.Format(@"var control = document.getElementById('{0}');", nextControl.ClientID + suffix));
                        sb.Append(@"
                                        if(control)
                                           { 
                                             control.focus();
                                           }
                                        return false;
                                      }
                                    catch (er) { }
                                }
                            </script>");
                        ClientScript.RegisterClientScriptBlock(this.GetType(), nextControl.ID + "_SetFocus", sb.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// This method will set focus to secondNextControl if nextControl is disabled.
        /// </summary>
        /// <param name="radDatePicker"></param>
        /// <param name="nextControl">Next control to set focus.</param>
        /// <param name="secondNextControl">Next control to set focus if nextControl is disabled</param>
        /// <param name="setDefaultDate">Set Default date to current.</param>
        protected void SetFocus(RadDatePicker radDatePicker, Control nextControl, Control secondNextControl, bool setDefaultDate)
        {
            // Nothing is wired for closing unless both controls are given and neither is a
            // RadDatePicker. Element IDs take the suffix from GetControlSuffix, so combo boxes are
            // targeted through their '_Input' element.
            if (radDatePicker == null) return;
            if (setDefaultDate)
            {
                radDatePicker.SelectedDate = Function.GetCurrentLocalDate();
            }
            RegisterDatePickerRequiredScripts();
            radDatePicker.ClientEvents.OnPopupOpening = "DefaultCalendar";
            if (!(nextControl is RadDatePicker) && !(secondNextControl is RadDatePicker))
            {
                if (nextControl != null && secondNextControl != null)
                {
                    radDatePicker.ClientEvents.OnPopupClosing = nextControl.ID + "_SetFocus";
                    if (!ClientScript.IsClientScriptBlockRegistered(nextControl.ID + "_SetFocus"))
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(@"<script language='JavaScript'>");
                        sb.Append(String.Format("function {0}_SetFocus()", nextControl.ID));
                        sb.Append("{");
                        sb.Append(@"try {");
                        sb.Append(string.Format(@"var control = document.getElementById('{0}');", nextControl.ClientID + GetControlSuffix(nextControl)));
                        sb.Append(string.Format(@"var control2 = document.getElementById('{0}');", secondNextControl.ClientID + GetControlSuffix(secondNextControl)));

                        sb.Append(@"
                                        if(!control.disabled)
                                           { 
                                             control.focus();
                                             return false;
                                           }
                                        if(!control2.disabled)
                                           { 
                                             control2.focus();
                                             return false;
                                           }
                                      }
                                    catch (er) { }
                                }
                            </script>");
                        ClientScript.RegisterClientScriptBlock(this.GetType(), nextControl.ID + "_SetFocus", sb.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Register required scripts for datepicker.
        /// </summary>
        private void RegisterDatePickerRequiredScripts()
        {
            // Each block has its own key and is emitted once per request.
            // SetFocusToDateRadDatePicker finds the next picker as a client component and focuses
            // its date input. DefaultCalendar puts today's date into an empty picker as its popup
            // opens.
            if (!ClientScript.IsClientScriptBlockRegistered("DatePickerSetFocusScripts"))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(@"<script language='JavaScript'>");
                sb.Append(@" function SetFocusToDateRadDatePicker(nextControlClientID) 
                                     { 
                                        try {
                                                var control=$find(nextControlClientID);
                                                var dateinput = control.get_dateInput();
                                                if(dateinput)
                                                   {
                                                     dateinput.focus();
                                                   }
                                                return false;
                                              }
                                           catch (er) { }  
                                     }");
                sb.Append(@" </script>");
                ClientScript.RegisterClientScriptBlock(this.GetType(), "DatePickerSetFocusScripts", sb.ToString());
            }
            if (!ClientScript.IsClientScriptBlockRegistered("DefaultCalendarScripts"))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(@"<script language='JavaScript'>");
                sb.Append(@" function DefaultCalendar(sender,eventArgs) 
                                      {
                                        try {
                                                if (sender.get_textBox().value == '') 
                                                {
                                                    sender.set_selectedDate(new Date());
                                                }
                                            }
                                           catch (er) { }
                                       }");
                sb.Append(@" </script>");
                ClientScript.RegisterClientScriptBlock(this.GetType(), "DefaultCalendarScripts", sb.ToString());
            }
        }

        /// <summary>
        /// Asks the AJAX panel to focus the control after the response. For combo boxes and date
        /// pickers the client ID gets the suffix of the inner input. A null argument is logged
        /// through Logger.Bug rather than thrown.
        /// </summary>
        protected void SetFocus(RadAjaxPanel radAjaxPanel, Control control)
        {
            if (control != null && radAjaxPanel != null)
            {
                radAjaxPanel.FocusControl(control.ClientID + GetControlSuffix(control));
            }
            if (control == null)
            {
                Logger.Bug("PageHandler::SetFocus() contol parameter is null.");
            }

            if (radAjaxPanel == null)
            {
                Logger.Bug("PageHandler::SetFocus() radAjaxPanel parameter is null.");
            }
        }

        /// <summary>
        /// Same as the RadAjaxPanel overload, but it goes through the page's RadAjaxManager.
        /// </summary>
        protected void SetFocus(RadAjaxManager radAjaxManager, Control control)
        {
            if (control != null && radAjaxManager != null)
            {
                radAjaxManager.FocusControl(control.ClientID + GetControlSuffix(control));
            }
            if (control == null)
            {
                Logger.Bug("PageHandler::SetFocus() contol parameter is null.");
            }

            if (radAjaxManager == null)
            {
                Logger.Bug("PageHandler::SetFocus() radAjaxManager parameter is null.");
            }
        }

        /// <summary>
        /// Returns '_Input' for a RadComboBox, '_dateInput' for a RadDatePicker, and an empty
        /// string otherwise. For a date picker it also makes the input select all its text on
        /// focus, so building a focus target changes the control.
        /// </summary>
        private string GetControlSuffix(Control control)
        {
            string suffix = string.Empty;

            if (control != null)
            {
                if (control is RadComboBox)
                {
                    suffix = "_Input";
                }
                else if (control is RadDatePicker)
                {
                    suffix = "_dateInput";
                    ((RadDatePicker)control).DateInput.SelectionOnFocus = SelectionOnFocus.SelectAll;
                }
            }
            return suffix;
        }

        /// <summary>
        /// Greys out pager image buttons that cannot be used. The record total is VirtualCount
        /// under custom paging and DataSourceCount otherwise; if it fits on one page, all four
        /// buttons are disabled. Otherwise the first page disables First and Previous, and the last
        /// page disables Next and Last. Example: 25 records at page size 10 on page 0 disables
        /// First and Previous only. Buttons are never re-enabled here, and a branch changes nothing
        /// unless all of its buttons were found.
        /// </summary>
        protected void SetGridPager(GridPagerItem gridPagerItem, int pageSize, bool isCustomPagingTrue,
            bool isUserControl = false, string customControlID = "GridCustomPagerUserControl")
        {
            if (gridPagerItem != null)
            {
                ImageButton imageButtonFirst = null;
                ImageButton imageButtonPrev = null;
                ImageButton imageButtonNext = null;
                ImageButton imageButtonLast = null;

                if (isUserControl)
                {
                    // With isUserControl the buttons are looked up inside the named pager user
                    // control. If that control is absent, FindControl returns null and the chained
                    // call throws.
                    imageButtonFirst = gridPagerItem.FindControl(customControlID).FindControl("FirstImageButton") as ImageButton;
                    imageButtonPrev = gridPagerItem.FindControl(customControlID).FindControl("PrevImageButton") as ImageButton;
                    imageButtonNext = gridPagerItem.FindControl(customControlID).FindControl("NextImageButton") as ImageButton;
                    imageButtonLast = gridPagerItem.FindControl(customControlID).FindControl("LastImageButton") as ImageButton;
                }
                else
                {
                    imageButtonFirst = gridPagerItem.FindControl("FirstImageButton") as ImageButton;
                    imageButtonPrev = gridPagerItem.FindControl("PrevImageButton") as ImageButton;
                    imageButtonNext = gridPagerItem.FindControl("NextImageButton") as ImageButton;
                    imageButtonLast = gridPagerItem.FindControl("LastImageButton") as ImageButton;
                }

                if ((isCustomPagingTrue) ? gridPagerItem.Paging.VirtualCount <= pageSize : gridPagerItem.Paging.DataSourceCount <= pageSize)
                {
                    if (imageButtonFirst != null && imageButtonPrev != null && imageButtonNext != null && imageButtonLast != null)
                    {
                        imageButtonFirst.Enabled = false;
                        imageButtonFirst.ImageUrl = "~/Images/FirstDisable.gif";

                        imageButtonPrev.Enabled = false;
                        imageButtonPrev.ImageUrl = "~/Images/PrevDisable.gif";

                        imageButtonLast.Enabled = false;
                        imageButtonLast.ImageUrl = "~/Images/LastDisable.gif";

                        imageButtonNext.Enabled = false;
                        imageButtonNext.ImageUrl = "~/Images/NextDisable.gif";
                    }
                }
                else if (gridPagerItem.Paging.IsFirstPage)
                {
                    if (imageButtonFirst != null && imageButtonPrev != null)
                    {
                        imageButtonFirst.Enabled = false;
                        imageButtonFirst.ImageUrl = "~/Images/FirstDisable.gif";

                        imageButtonPrev.Enabled = false;
                        imageButtonPrev.ImageUrl = "~/Images/PrevDisable.gif";
                    }
                }
                else if (gridPagerItem.Paging.IsLastPage)
                {
                    if (imageButtonLast != null && imageButtonNext != null)
                    {
                        imageButtonLast.Enabled = false;
                        imageButtonLast.ImageUrl = "~/Images/LastDisable.gif";

                        imageButtonNext.Enabled = false;
                        imageButtonNext.ImageUrl = "~/Images/NextDisable.gif";
                    }
                }
            }
        }
        #region Cache Manager

        /// <summary>
        /// The cache wrappers log and swallow every exception, so the caller never sees a failed
        /// add or remove.
        /// </summary>
        protected void AddCache(string keyName, object cacheObject)
        {
            try
            {
                Logger.Info("Added Cache Starts " + keyName);
                objFasterCache.Add(keyName, cacheObject);
                Logger.Info("Successfully Added Cache " + keyName);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        protected void AddSlidingCache(string keyName, object cacheObject)
        {
            try
            {
                Logger.Info("Added Cache Starts " + keyName);
                // Differs from AddCache only in the extra third argument, true, passed to
                // FasterCache.Add.
                objFasterCache.Add(keyName, cacheObject, true);
                Logger.Info("Successfully Added Cache " + keyName);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        
        protected void RemoveCache(string keyName)
        {
            try
            {
                objFasterCache.Remove(keyName);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// A read that throws is logged and returns null. Callers such as SaveGridPosition treat
        /// that null as an empty cache and create a new record.
        /// </summary>
        protected object GetCache(string keyName)
        {
            try
            {
                return objFasterCache.Get(keyName);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// A lookup that throws is logged and reported as false.
        /// </summary>
        protected bool IsExistsCache(string keyName)
        {
            try
            {
                return objFasterCache.Exists(keyName);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return false;
            }
        }

        #endregion Cache Manager

        /// <summary>
        /// Formats the message with args and uses the notification type's name as the content icon.
        /// AutoCloseDelay is set to 0 so the notification stays until the user closes it.
        /// </summary>
        public void ShowNotification(RadNotification control, NotificationType type, string message, params object[] args)
        {
            control.Text = string.Format(message, args);
            control.ContentIcon = type.ToString();
            control.AutoCloseDelay = 0;
            control.Show();
        }

        /// <summary>
        /// Splits a comma list of column unique names after trimming leading and trailing commas,
        /// so ',Edit,Delete,' gives Edit and Delete. Spaces are kept, so 'Edit, Delete' yields '
        /// Delete' with a leading space. Null or empty input gives null, which the export methods
        /// treat as nothing to hide.
        /// </summary>
        private static List<string> GetColumnList(string columnUniqueName)
        {
            List<string> columns = null;
            if (!string.IsNullOrEmpty(columnUniqueName))
            {
                columns = columnUniqueName.TrimStart(',').TrimEnd(',').Split(',').ToList();
            }

            return columns;
        }

        #endregion

        #region Grid Position

        /// <param name="radGrid"></param>
        /// <param name="userGridsGuid">In case of Nested grids, put reference of PersistID based on Hierarchy 
        /// Sample userGridsGuid = {ParentGUID, ChildGUID etc..}</param>
        public void GridSavePositionEventHandler(RadGrid radGrid, List<string> userGridsGuid)
        {
            // Wires saved grid positions for one grid. On the first request loading is enabled,
            // and a list with two or more GUIDs (nested levels) also persists sorts and column
            // reorders. Every grid loads its saved position in PreRender. The handlers capture the
            // list by reference, so they see RadGrid_PreRender's removal of the first GUID.
            if (!IsPostBack)
            {
                IsLoadGridPosition = true;
            }

            // Level 0 is the master table, so a two-entry list of parent and child GUIDs gives
            // level 1.
            int hierarchyLevel = userGridsGuid.Count - 1;

            if (hierarchyLevel >= 1)
            {
                radGrid.SortCommand += (sender, e) => RadGrid_SortCommand(sender, e, userGridsGuid);
                radGrid.ColumnsReorder += (sender, e) => RadGrid_ColumnsReorder(sender, e, userGridsGuid);
            }

            radGrid.PreRender += (sender, e) => RadGrid_PreRender(sender, e, hierarchyLevel, userGridsGuid);
        }

        protected void RadGrid_PreRender(object sender, EventArgs e, int hierarchyLevel, List<string> userGridsGuid)
        {
            // A nested grid waits until the master table has rows, because the nested levels are
            // reached through its items. Every GUID is mapped to the master table view, and
            // LoadGridPosition descends to each level by position. Afterwards reloading stays on
            // only for nested grids, the cache is kept, and IsChildGrid records whether nested
            // levels exist. GridExporting runs on every PreRender whatever the outcome.
            RadGrid radGrid = sender as RadGrid;

            if (hierarchyLevel == 0 || radGrid.MasterTableView.Items.Count > 0)
            {
                if (IsChildGrid && userGridsGuid.Count > 1)
                {
                    // On later PreRenders of a nested grid the first GUID is removed from the list
                    // passed in. The parent level is then no longer reloaded, and every handler
                    // holding the list sees the shorter version.
                    userGridsGuid.RemoveAt(0);
                }
                Dictionary<string, GridTableView> gridTableViewCollection = new Dictionary<string, GridTableView>();
                userGridsGuid.ForEach((userGridGuid) =>
                {
                    // Dictionary.Add throws on a repeated GUID, so each level needs its own GUID.
                    gridTableViewCollection.Add(userGridGuid, radGrid.MasterTableView);
                });
                LoadGridPosition(gridTableViewCollection, IsLoadGridPosition);
                IsLoadGridPosition = hierarchyLevel > 0;
                IsPersistCache = true;
                IsChildGrid = hierarchyLevel > 0;
            }

            GridExporting();
        }

        /// <summary>
        /// Virtual hook for derived pages. It is called at the end of every grid PreRender wired by
        /// GridSavePositionEventHandler and is empty here.
        /// </summary>
        protected virtual void GridExporting()
        {                
            
        }
        /// <summary>
        /// Handles a column drag by working out the new order itself. It finds the level that holds
        /// the dragged column, cancels the grid's own reorder and rewrites the OrderIndex values.
        /// It then applies them through ReorderColumns and caches the position of every level. The
        /// OrderIndex values of that level must be consecutive from their minimum, because they are
        /// used as list positions.
        /// </summary>
        protected void RadGrid_ColumnsReorder(object sender, GridColumnsReorderEventArgs e, List<string> userGridsGuid)
        {
            RadGrid radGrid = sender as RadGrid;
            int hierarchyLevel = userGridsGuid.Count;
            // GetGridTableView starts from the GUID count and returns the first level, counting
            // from the master table, whose columns contain the dragged column's unique name. It
            // rewrites hierarchyLevel to that depth.
            GridTableView gridTableView = GetGridTableView(radGrid.MasterTableView, e.Source.UniqueName, ref hierarchyLevel);

            if (hierarchyLevel == 0)
            {
                IsChildGrid = false;
            }

            e.Canceled = true;

            List<FieldOrder> columnsOrder = new List<FieldOrder>();
            foreach (GridColumn column in gridTableView.Columns)
            {
                columnsOrder.Add(new FieldOrder { UniqueName = column.UniqueName, OrderIndex = column.OrderIndex });
            }

            //Sorting
            columnsOrder = columnsOrder.OrderBy(x => x.OrderIndex).ToList();

            int minOrderIndex = columnsOrder[0].OrderIndex;

            // Worked example: columns A, B, C, D have indices 2, 3, 4, 5, the source is B (3) and
            // the target is D (5). Their list positions are 1 and 3. D gets 3, then B and C go up
            // one to 4 and 5, leaving the order A, D, B, C. A move to the left runs the second
            // loop instead: D onto B gives B 5, C 3 and D 4, so the order becomes A, C, D, B.
            int sourceColumnOrderIndex = e.Source.OrderIndex - minOrderIndex;
            int targetColumnOrderIndex = e.Target.OrderIndex - minOrderIndex;

            columnsOrder[targetColumnOrderIndex].OrderIndex = e.Source.OrderIndex;

            if (targetColumnOrderIndex > sourceColumnOrderIndex)
            {

                for (int i = sourceColumnOrderIndex; i < targetColumnOrderIndex; i++)
                {
                    columnsOrder[i].OrderIndex += 1;
                }
            }
            else
            {
                for (int i = sourceColumnOrderIndex; i > targetColumnOrderIndex; i--)
                {
                    columnsOrder[i].OrderIndex -= 1;
                }
            }

            ReorderColumns(columnsOrder, radGrid.MasterTableView, hierarchyLevel);
            PersistGridPosition(radGrid.MasterTableView, userGridsGuid, true);
        }

        /// <summary>
        /// For nested grids, the grid's own sort is cancelled and the new expression is applied by
        /// ApplySortExpressionsOnEachGrid. That method descends as many levels as the list
        /// currently holds, and RadGrid_PreRender may already have shortened the list. The position
        /// of every level is cached afterwards.
        /// </summary>
        protected void RadGrid_SortCommand(object sender, GridSortCommandEventArgs e, List<string> userGridsGuid)
        {
            RadGrid radGrid = sender as RadGrid;

            int hierarchyLevel = userGridsGuid.Count;

            if (hierarchyLevel != 0)
            {
                e.Canceled = true;
                GridSortExpression sortExpression = new GridSortExpression();

                sortExpression.SortOrder = e.NewSortOrder;
                sortExpression.FieldName = Convert.ToString(e.CommandArgument);

                ApplySortExpressionsOnEachGrid(sortExpression, radGrid.MasterTableView, hierarchyLevel);
            }

            PersistGridPosition(radGrid.MasterTableView, userGridsGuid, true);
        }

        /// <summary>
        /// Applies saved sort, grouping and column order to each table view in the dictionary, and
        /// does nothing on a postback unless isLoadGridPosition is true. Each GUID key is parsed
        /// before the try block, so a malformed key throws out of the method. Other failures, such
        /// as a saved column name that matches no column, are logged and the loop moves on. Only
        /// the level-0 table is rebound here; deeper levels are rebound inside the helpers when
        /// their parent item is expanded.
        /// </summary>
        public void LoadGridPosition(Dictionary<string, GridTableView> gridTableViewCollection, bool isLoadGridPosition)
        {
            if (IsPostBack && !isLoadGridPosition)
                return;

            // Pairs are processed in hierarchy order, with the first one at level 0 unless this is
            // a child grid. hierarchyLevel is incremented for every pair, whether or not it
            // throws.
            int hierarchyLevel = IsChildGrid ? 1 : 0;

            foreach (var pair in gridTableViewCollection)
            {
                Guid userGridGuid = new Guid(pair.Key);

                try
                {
                    if (!IsPersistCache)
                    {
                        string cacheKey = string.Format(CacheKeyResources.UserGridSavePosition_UserID_UserGridGuid, _ZENNOTIAIdentity.UserId, userGridGuid);
                        RemoveCache(cacheKey);
                    }
                    // Reads the record for the current user and grid GUID. Its
                    // GridConfigurationsJson holds the JSON that SaveGridPosition wrote.
                    UserGridSavePosition persistPosition = UserGridSavePosition.Get(_ZENNOTIAIdentity.UserId, userGridGuid);
                    GridPosition gridPosition = Newtonsoft.Json.JsonConvert.DeserializeObject<GridPosition>(persistPosition.GridConfigurationsJson);

                    if (gridPosition != null)
                    {
                        if (gridPosition.SortExpressions.Count > 0)
                        {
                            AddSortExpressions(gridPosition.SortExpressions, pair.Value, hierarchyLevel);
                        }

                        if (gridPosition.GroupByExpressions.Count > 0)
                        {
                            GroupByColumns(gridPosition, pair.Value, hierarchyLevel);
                        }

                        if (gridPosition.ColumnsOrder.Count > 0)
                        {
                            ReorderColumns(gridPosition.ColumnsOrder, pair.Value, hierarchyLevel);
                        }
                    }

                    if (hierarchyLevel == 0)
                    {
                        pair.Value.Rebind();
                    }

                    hierarchyLevel++;
                }
                catch (Exception ex)
                {
                    FasterExceptionHandler.Instance.LogException(ex, ex.Message);
                    hierarchyLevel++;
                }
            }
        }

        /// <summary>
        /// At level 0 each saved expression string is added to the table. At higher levels the
        /// method recurses into the first nested table of every item, one level per call. Nested
        /// tables whose item is expanded are rebound so the new sort shows.
        /// </summary>
        private void AddSortExpressions(List<string> sortExpressions, GridTableView gridTableView, int hierarchyLevel)
        {
            if (hierarchyLevel == 0)
            {
                foreach (string sortExpression in sortExpressions)
                {
                    gridTableView.SortExpressions.AddSortExpression(sortExpression);
                }
            }
            else
            {
                hierarchyLevel--;

                foreach (GridDataItem item in gridTableView.Items)
                {
                    AddSortExpressions(sortExpressions, item.ChildItem.NestedTableViews[0], hierarchyLevel);
                    if (item.Expanded)
                    {
                        item.ChildItem.NestedTableViews[0].Rebind();
                    }
                }
            }
        }

        /// <summary>
        /// A SortOrder of None removes the expression and any other order adds it. The
        /// level-by-level descent is the same as in AddSortExpressions.
        /// </summary>
        private void ApplySortExpressionsOnEachGrid(GridSortExpression gridSortExpression, GridTableView gridTableView, int hierarchyLevel)
        {
            if (hierarchyLevel == 0)
            {
                if (gridSortExpression.SortOrder == GridSortOrder.None)
                {
                    gridTableView.SortExpressions.RemoveSortExpression(gridSortExpression);
                }
                else
                {
                    gridTableView.SortExpressions.AddSortExpression(gridSortExpression);
                }
            }
            else
            {
                hierarchyLevel--;

                foreach (GridDataItem item in gridTableView.Items)
                {
                    ApplySortExpressionsOnEachGrid(gridSortExpression, item.ChildItem.NestedTableViews[0], hierarchyLevel);
                    if (item.Expanded)
                    {
                        item.ChildItem.NestedTableViews[0].Rebind();
                    }
                }
            }
        }

        /// <summary>
        /// At the target level each saved column gets its OrderIndex through FindByDataFieldSafe. A
        /// name that matches no column yields null and throws, and the callers above catch and log
        /// that.
        /// </summary>
        private void ReorderColumns(List<FieldOrder> columnsOrder, GridTableView gridTableView, int hierarchyLevel)
        {
            if (hierarchyLevel == 0)
            {
                foreach (FieldOrder columnOrder in columnsOrder)
                {
                    FindByDataFieldSafe(gridTableView, columnOrder.UniqueName).OrderIndex = columnOrder.OrderIndex;
                }
            }
            else
            {
                hierarchyLevel--;

                foreach (GridDataItem item in gridTableView.Items)
                {
                    ReorderColumns(columnsOrder, item.ChildItem.NestedTableViews[0], hierarchyLevel);
                    if (item.Expanded)
                    {
                        item.ChildItem.NestedTableViews[0].Rebind();
                    }
                }
            }
        }

        /// <summary>
        /// Adds only the saved group expressions the table does not already have, matched by
        /// position. For example, a table with one grouping and three saved adds saved entries 1
        /// and 2. Each new group's header text is copied from the matching column. Unlike the other
        /// helpers it descends only through the first item of each level, and that item must exist.
        /// </summary>
        private void GroupByColumns(GridPosition gridPosition, GridTableView gridTableView, int hierarchyLevel)
        {
            if (hierarchyLevel == 0)
            {
                for (int i = gridTableView.GroupByExpressions.Count; i < gridPosition.GroupByExpressions.Count; i++)
                {
                    GridGroupByExpression groupByExpression = new GridGroupByExpression
                    {
                        Expression = gridPosition.GroupByExpressions[i]
                    };

                    gridTableView.GroupByExpressions.Add(groupByExpression);

                    GridGroupByField groupByField = gridTableView.GroupByExpressions[gridTableView.GroupByExpressions.Count - 1].SelectFields[0];
                    groupByField.HeaderText = FindByDataFieldSafe(gridTableView, groupByField.FieldName).HeaderText;
                }
            }
            else
            {
                GroupByColumns(gridPosition, gridTableView.Items[0].ChildItem.NestedTableViews[0], --hierarchyLevel);
            }
        }

        /// <summary>
        /// Tries the data field first and the unique name second, so a saved name works whichever
        /// one the column was stored under. Returns null when neither matches.
        /// </summary>
        public GridColumn FindByDataFieldSafe(GridTableView gridTableView, string dataField)
        {
            return gridTableView.Columns.FindByDataFieldSafe(dataField) ?? gridTableView.Columns.FindByUniqueNameSafe(dataField);
        }

        /// <summary>
        /// Builds a GridPosition from each table's sort expressions, group expressions and the
        /// OrderIndex of every column, and stores it as JSON. With isCacheable it only updates the
        /// per-user cache entry, creating a new record object when none is cached. Otherwise it
        /// loads the stored record, starts a new one when its ID is 0, and saves it. Each pair is
        /// handled separately, so one failure is logged without stopping the rest, but a malformed
        /// GUID key throws.
        /// </summary>
        public void SaveGridPosition(Dictionary<string, GridTableView> gridTableViewCollection, bool isCacheable = false)
        {
            foreach (var pair in gridTableViewCollection)
            {
                Guid userGridGuid = new Guid(pair.Key);

                try
                {
                    GridPosition gridPosition = new GridPosition();

                    if (pair.Value.SortExpressions.Count > 0)
                    {
                        foreach (GridSortExpression sortExpression in pair.Value.SortExpressions)
                        {
                            gridPosition.SortExpressions.Add(Convert.ToString(sortExpression));
                        }
                    }

                    if (pair.Value.GroupByExpressions.Count > 0)
                    {
                        foreach (GridGroupByExpression groupByExpression in pair.Value.GroupByExpressions)
                        {
                            gridPosition.GroupByExpressions.Add(groupByExpression.Expression);
                        }
                    }

                    foreach (GridColumn column in pair.Value.Columns)
                    {
                        gridPosition.ColumnsOrder.Add(new FieldOrder { UniqueName = column.UniqueName, OrderIndex = column.OrderIndex });
                    }

                    if (isCacheable)
                    {
                        string cacheKey = string.Format(CacheKeyResources.UserGridSavePosition_UserID_UserGridGuid, _ZENNOTIAIdentity.UserId, userGridGuid);
                        // Records on this path stay in the cache only and are not saved to the
                        // store. The cache key combines user ID and grid GUID, the same key
                        // LoadGridPosition clears.
                        UserGridSavePosition persistPosition = (UserGridSavePosition)GetCache(cacheKey) ?? UserGridSavePosition.NewUserGridSavePosition();
                        persistPosition.GridConfigurationsJson = Newtonsoft.Json.JsonConvert.SerializeObject(gridPosition);
                        AddSlidingCache(cacheKey, persistPosition);
                    }
                    else
                    {
                        UserGridSavePosition persistPosition = UserGridSavePosition.Get(_ZENNOTIAIdentity.UserId, userGridGuid);
                        if (persistPosition.UserGridSavePositionID == 0)
                        {
                            persistPosition = UserGridSavePosition.NewUserGridSavePosition();
                        }
                        persistPosition.GridConfigurationsJson = Newtonsoft.Json.JsonConvert.SerializeObject(gridPosition);
                        persistPosition.UserGridGuid = userGridGuid;
                        persistPosition.Save();
                    }
                }
                catch (Exception ex)
                {
                    FasterExceptionHandler.Instance.LogException(ex, ex.Message);
                }
            }
        }

        /// <summary>
        /// Collects the table view for each GUID and caches their positions. The parent (the first
        /// GUID) is included only when isPersistParent is true. Each further GUID maps to the first
        /// nested table of the first row of the previous level. When a level has no rows or no
        /// child item, its GUID is skipped and the walk stays at that level, so every later GUID is
        /// skipped as well.
        /// </summary>
        private void PersistGridPosition(GridTableView gridTableView, List<string> userGridsGuid, bool isPersistParent = false)
        {
            Dictionary<string, GridTableView> gridTableViewCollection = new Dictionary<string, GridTableView>();
            if (isPersistParent)
            {
                gridTableViewCollection.Add(userGridsGuid[0], gridTableView);
            }
            for (int i = 1; i < userGridsGuid.Count; i++)
            {
                if (gridTableView.Items.Count > 0 && gridTableView.Items[0].HasChildItems)
                {
                    gridTableView = gridTableView.Items[0].ChildItem.NestedTableViews[0];
                    gridTableViewCollection.Add(userGridsGuid[i], gridTableView);
                }
            }
            SaveGridPosition(gridTableViewCollection, true);
        }

        /// <summary>
        /// Descends from the master table through the first row's first nested table until a level
        /// holds a column matching dataField. hierarchyLevel is then set to that level's depth, 0
        /// for the master table. If no level within the starting count matches, hierarchyLevel is
        /// left unchanged and the table one level past the last one checked is returned. A level
        /// without rows makes the descent throw.
        /// </summary>
        private GridTableView GetGridTableView(GridTableView gridTableView, string dataField, ref int hierarchyLevel)
        {
            for (int i = 0; i < hierarchyLevel; i++)
            {
                if (FindByDataFieldSafe(gridTableView, dataField) != null)
                {
                    hierarchyLevel = i;
                    break;
                }
                gridTableView = gridTableView.Items[0].ChildItem.NestedTableViews[0];
            }
            return gridTableView;
        }
        #endregion
    }
}
