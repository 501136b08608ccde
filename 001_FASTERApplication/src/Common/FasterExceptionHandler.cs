/*
 * Turns exceptions caught in the web layer into a message shown on up to two page labels and a log
 * entry whose level depends on the exception. The labels are either plain ASP.NET Labels or
 * Telerik RadLabels, and the two paths are parallel copies of the same logic. One lazily created
 * instance serves all callers. For a CSLA DataPortalException, the innermost message is shown
 * HTML-encoded and matched against known text fragments to pick warning, info or error logging.
 * Security exceptions show their own message, and anything else shows the caller's message,
 * optionally formatted with args.
 */
using System;
using System.Security;
using System.Web;
using System.Web.UI.WebControls;
using Csla;
using Telerik.Web.UI;

namespace FASTER.Application.Common
{
    public sealed class FasterExceptionHandler : IFasterExceptionHandler
    {
        /// <summary>
        /// Private so that callers can only reach the class through Instance.
        /// </summary>
        private FasterExceptionHandler()
        {
        }

        public static FasterExceptionHandler Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both saw null from each creating one.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new FasterExceptionHandler();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Handles the Exception and displays using label
        /// </summary>
        public void HandleException(Exception ex, string message, Label exceptionLabelTop, Label exceptionLabelBottom)
        {
            // Passing null as args sends non-portal exceptions down the unformatted branch, so the
            // message is never run through string.Format.
            HandleException(ex, message, exceptionLabelTop, exceptionLabelBottom, null);
        }

        /// <summary>
        /// Handles the Exception and displays using label
        /// </summary>
        public void HandleException(Exception ex, string message, Label exceptionLabelTop, Label exceptionLabelBottom,
            params object[] args)
        {
            // For portal exceptions the caller's message and args are ignored; only the
            // exception's own text is shown.
            if (ex is DataPortalException)
            {
                var caughtMessage = LastDataPortalMessage((DataPortalException)ex);
                // The displayed text is HTML-encoded, while the classification below tests the raw
                // innermost message.
                SetExceptionMessage(HttpUtility.HtmlEncode(caughtMessage), exceptionLabelTop, exceptionLabelBottom);

                // Order matters: the general warning fragments are tested first, then the
                // asset-meter foreign key case, then the info case. Anything unmatched is logged
                // as an error, so a message containing "already exists" logs as a warning and
                // never reaches the info test.
                if (IsWarningMessage(caughtMessage))
                {
                    Logger.Warning(ex);
                }
                else if (IsWarningMessage(caughtMessage, ex))
                {
                    Logger.Warning(ex);
                }
                else if (IsInfoMessage(caughtMessage))
                {
                    // The info case logs only the message text, not the exception.
                    Logger.Info(caughtMessage);
                }
                else
                {
                    Logger.Error(ex);
                }
            }
            else if (ex is SecurityException)
            {
                // Unlike the portal branch, the security message is shown without HTML encoding.
                SetExceptionMessage(ex.Message, exceptionLabelTop, exceptionLabelBottom);
                Logger.Error(ex);
            }
            else
            {
                // With args, message must be a valid composite format for them. For example, "Save
                // failed [{0}]" with args {"Unit 5"} shows and logs "Save failed [Unit 5]".
                if (args != null && args.Length > 0)
                {
                    SetExceptionMessage(string.Format(message, args), exceptionLabelTop, exceptionLabelBottom);
                    Logger.Info(string.Format(message, args));
                }
                else
                {
                    SetExceptionMessage(message, exceptionLabelTop, exceptionLabelBottom);
                    // Without args, the " [{0}]" placeholder suffix is removed from the logged
                    // text; SetExceptionMessage strips it from the displayed text too. A null
                    // message would throw here.
                    Logger.Info(message.Replace(" [{0}]", ""));
                }

                // In both sub-branches the exception itself is logged as an error after the info
                // line.
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Writes a message out to the log file
        /// </summary>
        public void LogException(Exception ex, string message)
        {
            // Logs only, with no display: the placeholder-stripped message goes to info, then the
            // exception goes to error.
            Logger.Info(message.Replace(" [{0}]", ""));
            Logger.Error(ex);
        }

        /// <summary>
        /// Writes a warning message out to the log file
        /// </summary>
        public void LogWarning(Exception ex, string message)
        {
            // Same as LogException, except the exception is logged as a warning rather than an
            // error.
            Logger.Info(message.Replace(" [{0}]", ""));
            Logger.Warning(ex);
        }

        /// <summary>
        /// Sets the message to the label and makes it visible
        /// </summary>
        public void SetExceptionMessage(string message, Label exceptionLabelTop, Label exceptionLabelBottom)
        {
            // Deadlock or commit-transaction text anywhere in the message replaces the whole
            // message with a fixed one. This test runs before the placeholder removal below.
            if (message.Contains(StringResources.DeadlockError) ||
                message.Contains(StringResources.CommitTransactionException))
            {
                message = StringResources.DeadlockErrorMessage;
            }

            // Either label may be null; each non-null label is made visible and given the same
            // text.
            if (exceptionLabelTop != null)
            {
                exceptionLabelTop.Visible = true;
                // Only the exact substring " [{0}]", leading space included, is removed. For
                // example, "Record not found [{0}]" becomes "Record not found".
                exceptionLabelTop.Text = message.Replace(" [{0}]", "");
            }

            if (exceptionLabelBottom != null)
            {
                exceptionLabelBottom.Visible = true;
                exceptionLabelBottom.Text = message.Replace(" [{0}]", "");
            }
        }

        /// <summary>
        /// Handles the Exception and displays using RadLabel
        /// </summary>
        public void HandleExceptionWithRadLabel(Exception ex, string message, RadLabel exceptionLabelTop,
            RadLabel exceptionLabelBottom)
        {
            HandleExceptionWithRadLabel(ex, message, exceptionLabelTop, exceptionLabelBottom, null);
        }

        /// <summary>
        /// Handles the Exception and displays using RadLabel
        /// </summary>
        public void HandleExceptionWithRadLabel(Exception ex, string message, RadLabel exceptionLabelTop,
            RadLabel exceptionLabelBottom, params object[] args)
        {
            // Mirrors HandleException step for step, but writes to RadLabel controls.
            if (ex is DataPortalException)
            {
                var caughtMessage = LastDataPortalMessage((DataPortalException)ex);
                SetExceptionMessageWithRadLabel(HttpUtility.HtmlEncode(caughtMessage), exceptionLabelTop, exceptionLabelBottom);

                if (IsWarningMessage(caughtMessage))
                {
                    Logger.Warning(ex);
                }
                else if (IsWarningMessage(caughtMessage, ex))
                {
                    Logger.Warning(ex);
                }
                else if (IsInfoMessage(caughtMessage))
                {
                    Logger.Info(caughtMessage);
                }
                else
                {
                    Logger.Error(ex);
                }
            }
            else if (ex is SecurityException)
            {
                SetExceptionMessageWithRadLabel(ex.Message, exceptionLabelTop, exceptionLabelBottom);
                Logger.Error(ex);
            }
            else
            {
                if (args != null && args.Length > 0)
                {
                    SetExceptionMessageWithRadLabel(string.Format(message, args), exceptionLabelTop,
                        exceptionLabelBottom);
                    Logger.Info(string.Format(message, args));
                }
                else
                {
                    SetExceptionMessageWithRadLabel(message, exceptionLabelTop, exceptionLabelBottom);
                    Logger.Info(message.Replace(" [{0}]", ""));
                }

                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Sets the message to the RadLabel and makes it visible
        /// </summary>
        public void SetExceptionMessageWithRadLabel(string message, RadLabel exceptionLabelTop,
            RadLabel exceptionLabelBottom)
        {
            // The substitution and null handling are the same as in SetExceptionMessage.
            if (message.Contains(StringResources.DeadlockError) ||
                message.Contains(StringResources.CommitTransactionException))
            {
                message = StringResources.DeadlockErrorMessage;
            }

            if (exceptionLabelTop != null)
            {
                exceptionLabelTop.Visible = true;
                exceptionLabelTop.Text = message.Replace(" [{0}]", "");
            }

            if (exceptionLabelBottom != null)
            {
                exceptionLabelBottom.Visible = true;
                exceptionLabelBottom.Text = message.Replace(" [{0}]", "");
            }
        }

        /// <summary>
        /// Walks the InnerException chain to the deepest exception and returns its message. For A
        /// wrapping B wrapping C, C's message is returned; with no inner exception, the portal
        /// exception's own message is returned.
        /// </summary>
        private string LastDataPortalMessage(DataPortalException dataPortalException)
        {
            Exception ex = dataPortalException;
            var message = ex.Message;

            while (!Equals(null, ex.InnerException))
            {
                message = ex.InnerException.Message;
                ex = ex.InnerException;
            }

            return message;
        }

        /// <summary>
        /// Both parts must hold: the innermost message reports a foreign key error, and the outer
        /// exception's message names the asset meter delete path. A foreign key error anywhere else
        /// falls through to the info and error tests.
        /// </summary>
        private bool IsWarningMessage(string message, Exception ex)
        {
            if (message.Contains(ExceptionResources.DatabaseForeignKeyError) &&
                ex.Message.Contains("FASTER.Business.Asset.AssetMeter.DataPortal_Delete"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Every test is a case-sensitive substring match on the unencoded innermost message, and
        /// any single match makes it a warning. The KPI test trims both strings so surrounding
        /// whitespace does not block the match. The ObjectAddNotAllowed test formats the resource
        /// with "IndirectLabor", so only that object type matches.
        /// </summary>
        private bool IsWarningMessage(string message)
        {
            if (message.Contains("already exists") ||
                message.Contains("by another user") ||
                message.Contains("Too many results") ||
                message.Contains("could not be retrieved") ||
                message.Contains(StringResources.InvalidReadingBasedOnPrevOrNextTransaction) ||
                message.Contains(StringResources.ReadingExceedMaxMeterLimit) ||
                message.Contains(StringResources.CorrectInvalidReadingBasedOnPrevOrNextTransaction) ||
                message.Contains(StringResources.TransactionDateBeforeAcquireReadingTransaction) ||
                message.Contains(StringResources.SubletPurchaseOrderInsufficientFunds) ||
                message.Contains(StringResources.SubletPurchaseOrderAmountExceedsMaxPurchaseLimit) ||
                message.Contains(StringResources.POInsufficientFunds) ||
                message.Contains(StringResources.PurchaseOrderAmountExceedsMaxPurchaseLimit) ||
                message.Contains(StringResources.CreditCardInsufficientUnencumberedBudget) ||
                message.Contains(StringResources.CreditCardAmountExceedsMaxPurchaseLimit) ||
                message.Contains(StringResources.CreditCardOtherChargeReceiveInsufficientFunds) ||
                message.Contains(StringResources.CreditCardOtherChargeExceedMaxPurchaseLimit) ||
                message.Contains(StringResources.PurchaseOrderOtherChargeReceiveInsufficientFunds) ||
                message.Contains(StringResources.PurchaseOrderOtherChargeExceedMaxPurchaseLimit) ||
                message.Contains(StringResources.PurchaseOrderReceiveInsufficientFunds) ||
                message.Contains(StringResources.PurchaseOrderReceiveAmountExceedsMaxPurchaseLimit) ||
                message.Contains(StringResources.CreditCardReceiveInsufficientFunds) ||
                message.Contains(StringResources.CreditCardReceiveAmountExceedsMaxPurchaseLimit) ||
                message.Contains(ExceptionResources.BillingTypeNotMapped) ||
                message.Contains(string.Format(ExceptionResources.ObjectAddNotAllowed, "IndirectLabor")) ||
                message.Contains(StringResources.PMRepairNotAllow) ||
                message.Contains(StringResources.MaxPurchaseLimitExceedsFundedAmount) ||
                message.Contains(StringResources.RepairInWorkingMode) ||
                message.Trim().Contains(StringResources.KpiSettingsDoesnotExistMessage.Trim()) ||
                message.Contains(StringResources.RefineSearch) ||
                message.Contains(StringResources.AmountExceedsAvailableFunds) ||
                message.Contains(StringResources.CannotDeleteDefaultFuelsiteMessage) ||
                message.Contains(StringResources.AssetHasOpenWorkOrderDirectCharge) ||
                message.Contains(StringResources.PercentOfChargeMaxLimitError) ||
                message.Contains("CreditCardAccount does not exist in the system.") ||
                message.Contains(StringResources.CorrectInvalidReadingExceedMaxMeterLimit) ||
                message.Contains(StringResources.ActivityTypeAndOrganizationAlreadyExist))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A single fragment marks a message as info, and it is tested only after both warning
        /// tests fail.
        /// </summary>
        private bool IsInfoMessage(string message)
        {
            if (message.Contains(StringResources.ReadingAlreadyExistForDateAndTime))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Holds the singleton; volatile so that a thread reading it outside the lock sees a fully
        /// constructed object.
        /// </summary>
        private static volatile FasterExceptionHandler instance;
        /// <summary>
        /// A private lock object, so no outside code can lock on it and block instance creation.
        /// </summary>
        private static readonly object syncRoot = new object();
    }
}
