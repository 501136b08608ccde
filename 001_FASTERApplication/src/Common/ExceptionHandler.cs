using System;
using System.Security;
using System.Web;
using System.Web.UI.WebControls;
using Csla;

namespace FASTER.Application.Common
{
    /// <summary>
    /// Logs exceptions and, when a page has set its exception labels, shows the message there.
    /// A data portal failure shows the innermost message, a security failure its own message,
    /// and any other failure the caller's message (formatted with the arguments, if any).
    /// </summary>
    public class ExceptionHandler : IExceptionHandler
    {
        /// <summary>
        /// Label at the top of the page that shows the message; may be null.
        /// </summary>
        public Label ExceptionLabelTop { get; set; }

        /// <summary>
        /// Label at the bottom of the page that shows the message; may be null.
        /// </summary>
        public Label ExceptionLabelBottom { get; set; }

        public void HandleException(DataPortalException ex)
        {
            // The data portal wraps the real failure; the innermost message is the one the user
            // can act on.
            Exception inner = ex;
            while (inner.InnerException != null)
                inner = inner.InnerException;

            SetExceptionMessage(HttpUtility.HtmlEncode(inner.Message));
            Logger.Error(ex);
        }

        public void HandleException(SecurityException ex)
        {
            SetExceptionMessage(ex.Message);
            Logger.Error(ex);
        }

        public void HandleException(Exception ex, string message)
        {
            HandleException(ex, message, null);
        }

        public void HandleException(Exception ex, string message, params object[] args)
        {
            if (ex is DataPortalException)
            {
                HandleException((DataPortalException)ex);
                return;
            }
            if (ex is SecurityException)
            {
                HandleException((SecurityException)ex);
                return;
            }

            string text = args != null && args.Length > 0 ? string.Format(message, args) : message;
            SetExceptionMessage(text);
            Logger.Info(text.Replace(" [{0}]", ""));
            Logger.Error(ex);
        }

        /// <summary>
        /// Shows the message in the labels that are set. Deadlock and commit failures show one
        /// friendly message, and an unfilled " [{0}]" placeholder is removed.
        /// </summary>
        private void SetExceptionMessage(string message)
        {
            message = message ?? string.Empty;
            if (message.Contains(StringResources.DeadlockError) ||
                message.Contains(StringResources.CommitTransactionException))
            {
                message = StringResources.DeadlockErrorMessage;
            }
            message = message.Replace(" [{0}]", "");

            if (ExceptionLabelTop != null)
            {
                ExceptionLabelTop.Visible = true;
                ExceptionLabelTop.Text = message;
            }

            if (ExceptionLabelBottom != null)
            {
                ExceptionLabelBottom.Visible = true;
                ExceptionLabelBottom.Text = message;
            }
        }
    }
}
