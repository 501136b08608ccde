/*
 * Loads read-only lists of payable invoice vendor rows by running one of four stored procedures
 * and wrapping each result row in a PayableInvoiceVendorsInfo. Callers use the static factory
 * methods, which check CanGetObject and pass a criteria value to the CSLA DataPortal. The
 * DataPortal then calls the private DataPortal_Fetch overload whose parameter type matches that
 * value: bool, int, PayableInvoiceSearchCriteria or PayableInvoiceSearchCriteriaAPI. Each fetch
 * unlocks the list, adds rows as the reader yields them, and then locks it again. The two criteria
 * classes carry the search filters across the DataPortal and are Serializable so they can make
 * that trip.
 */
using System;
using System.Security;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// PayableInvoiceVendorsInfoList (read only list).<br/>
    /// This is a generated <see cref="PayableInvoiceVendorsInfoList"/> business object.
    /// </summary>
    /// <remarks>
    /// PayableInvoiceVendorsInfoList
    /// This is the root business object.
    /// </remarks> 
    [Serializable]
    public class PayableInvoiceVendorsInfoList : ReadOnlyListBase<PayableInvoiceVendorsInfoList, PayableInvoiceVendorsInfo>
    {
        #region Authorization Rules

        /// <summary>
        /// Determines whether the user is able to get a reference to the <see cref="PayableInvoiceVendorsInfoList"/>.
        /// </summary>
        /// <returns>A value indicating the user's access.</returns>
        public static bool CanGetObject()
        {
            // Access is granted unconditionally, so as the code stands the SecurityException
            // branches in the factory methods are never taken.
            return true;
        }
        #endregion



        #region Factory Methods

        /// <summary>
        /// Get PayableInvoiceVendorsInfoList object.
        /// </summary>
        /// <param name="isUnpaidInvoice"> Value determinig whether the returned list has all upaid invoice or not </param>
        /// <returns>reference to the fetched <see cref="PayableInvoiceVendorsInfoList"/>.</returns>
        public static PayableInvoiceVendorsInfoList GetVendorsInfoList(bool isUnpaidInvoice)
        {
            // The check runs before any database work; a false result throws with the
            // ObjectViewNotAllowed message formatted with the class name.
            if (!PayableInvoiceVendorsInfoList.CanGetObject())
                throw new SecurityException(string.Format(global::FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "PayableInvoiceVendorsInfoList"));

            // A bool criteria routes to DataPortal_Fetch(bool), which picks a vendor procedure
            // from it: true selects the unpaid procedure and false the paid one.
            return DataPortal.Fetch<PayableInvoiceVendorsInfoList>(isUnpaidInvoice);
        }

        /// <summary>
        /// Get PayableInvoiceVendorsInfoList object.
        /// </summary>
        /// <param name="payableID">PayableID</param>
        /// <returns>Reference to the fetched <see cref="PayableInvoiceVendorsInfoList"/>.</returns>
        public static PayableInvoiceVendorsInfoList GetInfoList(int payableID)
        {
            if (!PayableInvoiceVendorsInfoList.CanGetObject())
                throw new SecurityException(string.Format(global::FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "PayableInvoiceVendorsInfoList"));

            // An int criteria routes to DataPortal_Fetch(int), which runs the paid-invoice
            // procedure filtered only by this payable ID.
            return DataPortal.Fetch<PayableInvoiceVendorsInfoList>(payableID);
        }

        /// <summary> 
        /// Get Paid/Unpaid Invoice Info ReadOnlyList.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="PayableInvoiceVendorsInfoList"/>.</returns>
        public static PayableInvoiceVendorsInfoList GetInfoList(int vendorID, String invoiceNumber, int accountID, int? payableID, DateTime? startDate, DateTime? endDate, bool exactMatch, bool isPaidInvoice)
        {
            if (!PayableInvoiceVendorsInfoList.CanGetObject())
                throw new SecurityException(string.Format(global::FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "PayableInvoiceVendorsInfoList"));

            // paymentMethod is passed as null, replacing the field's string.Empty default; none of
            // the fetch overloads here read it.
            PayableInvoiceSearchCriteria payablePaidInvoiceSearchCriteria = new PayableInvoiceSearchCriteria(vendorID, invoiceNumber, accountID, payableID, startDate, endDate, exactMatch, isPaidInvoice, null);
            // Routes to DataPortal_Fetch(PayableInvoiceSearchCriteria), where isPaidInvoice
            // chooses the procedure and the other values become optional parameters.
            return DataPortal.Fetch<PayableInvoiceVendorsInfoList>(payablePaidInvoiceSearchCriteria);
        }

        /// <summary> 
        /// Get Paid/Unpaid Invoice Info ReadOnlyList.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="PayableInvoiceVendorsInfoList"/>.</returns>
        public static PayableInvoiceVendorsInfoList GetInfoList(int vendorID, String invoiceNumber, int accountID, int? payableID, DateTime? startDate, DateTime? endDate, bool exactMatch, bool isPaidInvoice, bool isWebApi)
        {
            if (!PayableInvoiceVendorsInfoList.CanGetObject())
                throw new SecurityException(string.Format(global::FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "PayableInvoiceVendorsInfoList"));

            // Using the API criteria type selects a different fetch overload: dates are sent only
            // for paid searches, and every row is built with the criteria object as well as the
            // reader.
            PayableInvoiceSearchCriteriaAPI payablePaidInvoiceSearchCriteria = new PayableInvoiceSearchCriteriaAPI(vendorID, invoiceNumber, accountID, payableID, startDate, endDate, exactMatch, isPaidInvoice, null, isWebApi);
            return DataPortal.Fetch<PayableInvoiceVendorsInfoList>(payablePaidInvoiceSearchCriteria);
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Being private, the constructor forces callers through the factories; the CSLA DataPortal
        /// still creates instances itself when it runs a fetch.
        /// </summary>
        private PayableInvoiceVendorsInfoList()
        { /* Require use of factory methods */ }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a PayableInvoiceVendorsInfoList collection.
        /// </summary>
        private void DataPortal_Fetch(bool isUnpaidInvoice)
        {
            // Events are switched off so that adding rows does not raise a ListChanged per row,
            // and IsReadOnly must be false because ReadOnlyListBase rejects Add while it is
            // locked.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            // The connection, command and reader are each in a using block, so they are disposed
            // even if execution or reading throws.
            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // No parameters are added and no timeout is set here, unlike the other three
                // fetches.
                using (CommandWrapper command = connection.CreateCommand(CommandType.StoredProcedure, this.GetStoredProcedureForVendor(isUnpaidInvoice)))
                {
                    using (NullableDataReader dataReader = new NullableDataReader(command.ExecuteReader()))
                    {
                        while (dataReader.Read())
                        {
                            // Each result row becomes one item, kept in reader order; a result
                            // with no rows leaves the list empty.
                            this.Add(new PayableInvoiceVendorsInfo(dataReader));
                        }
                    }
                }
            }

            // The list is locked again before events are re-enabled, so listeners are only
            // notified once loading has finished.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a PayableInvoiceVendorsInfoList collection.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Passing true always selects the paid-invoice procedure, whatever the payable is.
                using (CommandWrapper command = connection.CreateCommand(CommandType.StoredProcedure, GetStoredProcedure(true)))
                {
                    // The same 180 timeout is set in both criteria fetches, while the bool fetch
                    // keeps the command's default.
                    command.CommandTimeout = 180;
                    command.Parameters.Add(connection.CreateParameter("@p_PayableID", criteria));


                    using (NullableDataReader dataReader = new NullableDataReader(command.ExecuteReader()))
                    {
                        while (dataReader.Read())
                        {
                            this.Add(new PayableInvoiceVendorsInfo(dataReader));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a PayableInvoiceVendorsInfoList collection.
        /// </summary>
        private void DataPortal_Fetch(PayableInvoiceSearchCriteria payablePaidInvoiceSearchCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // IsPaidInvoice true runs Accounting.PayablePaidInvoiceVendorsGet; false runs
                // Accounting.PayableUnpaidInvoiceVendorsGet.
                using (CommandWrapper command = connection.CreateCommand(CommandType.StoredProcedure, GetStoredProcedure(payablePaidInvoiceSearchCriteria.IsPaidInvoice)))
                {
                    command.CommandTimeout = 180;
                    // ExactMatch is always sent, while each remaining filter is added only when it
                    // carries a value.
                    command.Parameters.Add(connection.CreateParameter("@p_ExactMatch", payablePaidInvoiceSearchCriteria.ExactMatch));

                    // A zero ID is treated as not given and its parameter is left off. For
                    // example, vendorID 0 and accountID 12 with no dates sends only @p_ExactMatch
                    // and @p_AccountID.
                    if (payablePaidInvoiceSearchCriteria.VendorID != 0)
                        command.Parameters.Add(connection.CreateParameter("@p_VendorID", payablePaidInvoiceSearchCriteria.VendorID));

                    // Only an exact string.Empty is skipped; a null or whitespace invoice number
                    // compares unequal and is still added as a parameter.
                    if (payablePaidInvoiceSearchCriteria.InvoiceNumber != string.Empty)
                        command.Parameters.Add(connection.CreateParameter("@p_InvoiceNumber", payablePaidInvoiceSearchCriteria.InvoiceNumber));

                    if (payablePaidInvoiceSearchCriteria.AccountID != 0)
                        command.Parameters.Add(connection.CreateParameter("@p_AccountID", payablePaidInvoiceSearchCriteria.AccountID));

                    // Each date bound is added only when it has a value, so a one-sided range
                    // sends a single bound.
                    if (payablePaidInvoiceSearchCriteria.StartDate != null)
                        command.Parameters.Add(connection.CreateParameter("@p_StartDate", payablePaidInvoiceSearchCriteria.StartDate));

                    if (payablePaidInvoiceSearchCriteria.EndDate != null)
                        command.Parameters.Add(connection.CreateParameter("@p_EndDate", payablePaidInvoiceSearchCriteria.EndDate));

                    // PayableID is sent only for paid searches. Under C# lifted comparison a null
                    // PayableID is unequal to 0, so for a paid search a null value is added too.
                    if (payablePaidInvoiceSearchCriteria.IsPaidInvoice && payablePaidInvoiceSearchCriteria.PayableID != 0)
                        command.Parameters.Add(connection.CreateParameter("@p_PayableID", payablePaidInvoiceSearchCriteria.PayableID));

                    using (NullableDataReader dataReader = new NullableDataReader(command.ExecuteReader()))
                    {
                        while (dataReader.Read())
                        {
                            this.Add(new PayableInvoiceVendorsInfo(dataReader));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        ///<summary> Loads a PayableInvoiceVendorsInfoList API
        ///</summary>
        private void DataPortal_Fetch(PayableInvoiceSearchCriteriaAPI payablePaidInvoiceSearchCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connection.CreateCommand(CommandType.StoredProcedure, GetStoredProcedure(payablePaidInvoiceSearchCriteria.IsPaidInvoice)))
                {
                    command.CommandTimeout = 180;
                    command.Parameters.Add(connection.CreateParameter("@p_ExactMatch", payablePaidInvoiceSearchCriteria.ExactMatch));

                    if (payablePaidInvoiceSearchCriteria.VendorID != 0)
                        command.Parameters.Add(connection.CreateParameter("@p_VendorID", payablePaidInvoiceSearchCriteria.VendorID));

                    if (payablePaidInvoiceSearchCriteria.InvoiceNumber != string.Empty)
                        command.Parameters.Add(connection.CreateParameter("@p_InvoiceNumber", payablePaidInvoiceSearchCriteria.InvoiceNumber));

                    if (payablePaidInvoiceSearchCriteria.AccountID != 0)
                        command.Parameters.Add(connection.CreateParameter("@p_AccountID", payablePaidInvoiceSearchCriteria.AccountID));

                    // Unlike the non-API fetch, dates are sent only inside this paid branch. An
                    // unpaid API search therefore sends at most ExactMatch, VendorID,
                    // InvoiceNumber and AccountID.
                    if (payablePaidInvoiceSearchCriteria.IsPaidInvoice)
                    {
                        if (payablePaidInvoiceSearchCriteria.PayableID != 0)
                            command.Parameters.Add(connection.CreateParameter("@p_PayableID", payablePaidInvoiceSearchCriteria.PayableID));

                        if (payablePaidInvoiceSearchCriteria.StartDate != null)
                            command.Parameters.Add(connection.CreateParameter("@p_StartDate", payablePaidInvoiceSearchCriteria.StartDate));

                        if (payablePaidInvoiceSearchCriteria.EndDate != null)
                            command.Parameters.Add(connection.CreateParameter("@p_EndDate", payablePaidInvoiceSearchCriteria.EndDate));
                    }

                    using (NullableDataReader dataReader = new NullableDataReader(command.ExecuteReader()))
                    {
                        while (dataReader.Read())
                        {
                            // Each row is built with the whole criteria object as well as the
                            // reader, which is how IsWebApi and the other filters reach the item.
                            this.Add(new PayableInvoiceVendorsInfo(dataReader, payablePaidInvoiceSearchCriteria));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Maps true to the paid procedure and false to the unpaid one; it is used by the int fetch
        /// (always true) and by both criteria fetches.
        /// </summary>
        private string GetStoredProcedure(bool isPaidInvoice)
        {
            if (isPaidInvoice)
                return "Accounting.PayablePaidInvoiceVendorsGet";
            else
                return "Accounting.PayableUnpaidInvoiceVendorsGet";
        }

        /// <summary>
        /// The flag's sense is the reverse of GetStoredProcedure: true here selects the unpaid
        /// procedure. Only the bool fetch calls this method.
        /// </summary>
        private string GetStoredProcedureForVendor(bool isUnpaidInvoice)
        {
            if (isUnpaidInvoice)
                return "Accounting.VendorPayableUnPaidInvoiceGet";
            else
                return "Accounting.VendorPayablePaidInvoicesGet";
        }

        #endregion
    }

    /// <summary>
    /// This class is used as a search criteria when retrieving payable invoices
    /// </summary>
    [Serializable]
    public class PayableInvoiceSearchCriteria
    {
        #region Private Fields

        /// <summary>
        /// Filters for DataPortal_Fetch(PayableInvoiceSearchCriteria), which treats zero IDs, a
        /// string.Empty invoice number and null dates as absent.
        /// </summary>
        private int _vendorID;
        /// <summary>
        /// The string.Empty default is always overwritten by the constructor with whatever the
        /// caller passes, including null.
        /// </summary>
        private string _invoiceNumber = string.Empty;
        private int _accountID;
        private int? _payableID;
        private DateTime? _startDate;
        private DateTime? _endDate;
        private bool _exactMatch;
        private bool _isPaidInvoice;
        /// <summary>
        /// The factory passes null here, and no fetch in this class reads the value.
        /// </summary>
        private string _paymentMethod = string.Empty;

        #endregion

        #region Public Fields

        /// <summary>
        /// These properties are internal, so they are readable only within this assembly; their
        /// setters store values without any validation.
        /// </summary>
        internal int VendorID
        {
            get { return _vendorID; }
            set { _vendorID = value; }
        }

        internal string InvoiceNumber
        {
            get { return _invoiceNumber; }
            set { _invoiceNumber = value; }
        }

        internal int AccountID
        {
            get { return _accountID; }
            set { _accountID = value; }
        }

        internal int? PayableID
        {
            get { return _payableID; }
            set { _payableID = value; }
        }

        internal DateTime? StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }

        internal DateTime? EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }

        internal bool ExactMatch
        {
            get { return _exactMatch; }
            set { _exactMatch = value; }
        }

        internal bool IsPaidInvoice
        {
            get { return _isPaidInvoice; }
            set { _isPaidInvoice = value; }
        }

        internal string paymentMethod
        {
            get { return _paymentMethod; }
            set { _paymentMethod = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Parameterized constructor initialization of <see cref="PayableInvoiceSearchCriteria"/>
        /// </summary>
        public PayableInvoiceSearchCriteria(int vendorID, string invoiceNumber, int accountID, int? payableID, DateTime? startDate, DateTime? endDate, bool exactMatch, bool isPaidInvoice, string paymentMethod)
        {
            // Every argument is stored exactly as given, with no range or null checks.
            _vendorID = vendorID;
            _invoiceNumber = invoiceNumber;
            _accountID = accountID;
            _payableID = payableID;
            _startDate = startDate;
            _endDate = endDate;
            _exactMatch = exactMatch;
            _isPaidInvoice = isPaidInvoice;
            _paymentMethod = paymentMethod;
        }


        #endregion
    }

    /// <summary>
    /// This class is used as a search criteria when retrieving payable invoices
    /// </summary>
    [Serializable]
    public class PayableInvoiceSearchCriteriaAPI
    {
        #region Private Fields

        /// <summary>
        /// Holds the same fields as PayableInvoiceSearchCriteria plus _isWebApi; being a separate
        /// type gives it its own DataPortal_Fetch overload with different date handling.
        /// </summary>
        private int _vendorID;
        private string _invoiceNumber = string.Empty;
        private int _accountID;
        private int? _payableID;
        private DateTime? _startDate;
        private DateTime? _endDate;
        private bool _exactMatch;
        private bool _isPaidInvoice;
        private string _paymentMethod = string.Empty;
        /// <summary>
        /// DataPortal_Fetch never reads this flag directly; it reaches PayableInvoiceVendorsInfo
        /// only as part of the criteria object passed to that constructor.
        /// </summary>
        private bool _isWebApi;

        #endregion

        #region Public Fields

        internal int VendorID
        {
            get { return _vendorID; }
            set { _vendorID = value; }
        }

        internal string InvoiceNumber
        {
            get { return _invoiceNumber; }
            set { _invoiceNumber = value; }
        }

        internal int AccountID
        {
            get { return _accountID; }
            set { _accountID = value; }
        }

        internal int? PayableID
        {
            get { return _payableID; }
            set { _payableID = value; }
        }

        internal DateTime? StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }

        internal DateTime? EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }

        internal bool ExactMatch
        {
            get { return _exactMatch; }
            set { _exactMatch = value; }
        }

        internal bool IsPaidInvoice
        {
            get { return _isPaidInvoice; }
            set { _isPaidInvoice = value; }
        }

        internal string paymentMethod
        {
            get { return _paymentMethod; }
            set { _paymentMethod = value; }
        }

        internal bool IsWebApi
        {
            get { return _isWebApi; }
            set { _isWebApi = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Parameterized constructor initialization of <see cref="PayableInvoiceSearchCriteriaAPI"/>
        /// </summary>
        public PayableInvoiceSearchCriteriaAPI(int vendorID, string invoiceNumber, int accountID, int? payableID, DateTime? startDate, DateTime? endDate, bool exactMatch, bool isPaidInvoice, string paymentMethod, bool isWebApi)
        {
            // Arguments are stored unchanged, including the null paymentMethod supplied by the
            // factory.
            _vendorID = vendorID;
            _invoiceNumber = invoiceNumber;
            _accountID = accountID;
            _payableID = payableID;
            _startDate = startDate;
            _endDate = endDate;
            _exactMatch = exactMatch;
            _isPaidInvoice = isPaidInvoice;
            _paymentMethod = paymentMethod;
            _isWebApi = isWebApi;
        }

        #endregion
    }
}
