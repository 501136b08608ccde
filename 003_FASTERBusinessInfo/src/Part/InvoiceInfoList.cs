/*
 * Builds read-only lists of InvoiceInfo rows from the Inventory.InvoiceGet stored procedure. A
 * list can be unfiltered, filtered by vendor and invoice number, or filtered by those plus
 * optional purchase-order and credit-card IDs. Each public GetInfoList overload checks
 * CanGetObject, then passes a criteria object (or none) to the CSLA DataPortal. The DataPortal
 * then calls the private DataPortal_Fetch overload whose parameter type matches. Every fetch
 * unlocks the list and silences ListChanged events, adds one InvoiceInfo per reader row, then
 * restores both flags.
 */
using System;
using System.Data;
using System.Security.Permissions;

using FASTER.Application.Common;

using Csla;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// InvoiceInfoList (read only list).<br/>
    /// </summary>
    [Serializable()]
    public class InvoiceInfoList : ReadOnlyListBase<InvoiceInfoList, InvoiceInfo>
    {
        #region Authorization Rules


        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether the current user can retrieve the object
        /// </summary>
        /// <returns>A value indicating if the user can get the object</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Retrieves all Invoices.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="InvoiceInfoList"/>.</returns>
        public static InvoiceInfoList GetInfoList()
        {
            
            // The permission check runs before any data access, so a refusal throws
            // SecurityException without opening a connection.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "InvoiceInfoList"));

            // With no criteria argument, the DataPortal routes to the parameterless
            // DataPortal_Fetch, which sends no filter parameters.
            return DataPortal.Fetch<InvoiceInfoList>();
        }
        /// <summary>
        /// Factory method. Loads a <see cref="InvoiceInfoList"/> collection.
        /// </summary>
        public static InvoiceInfoList GetInfoList(int vendorID, string invoiceNumber)
        {
            
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "InvoiceInfoList"));

            // The Criteria type is what selects DataPortal_Fetch(Criteria) on the server side.
            return DataPortal.Fetch<InvoiceInfoList>(new Criteria(vendorID, invoiceNumber));
        }

        /// <summary>
        /// Factory method. Loads a <see cref="InvoiceInfoList"/> collection.
        /// </summary>
        public static InvoiceInfoList GetInfoList(int vendorID, string invoiceNumber, int? purchaseOrderID, int? creditCardID)
        {
            
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "InvoiceInfoList"));

            // The nullable IDs travel inside InvoiceCriteria unchanged, and
            // DataPortal_Fetch(InvoiceCriteria) decides which of them reach the command.
            return DataPortal.Fetch<InvoiceInfoList>(new InvoiceCriteria(vendorID, invoiceNumber, purchaseOrderID, creditCardID));
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initialize a <see cref="InvoiceInfoList"/> object instance.
        /// </summary>
        private InvoiceInfoList()
        { 
            // Prevent direct creation
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="InvoiceInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // set a flag that disables the raising of ListChanged events
            RaiseListChangedEvents = false;

            // ReadOnlyListBase rejects Add while IsReadOnly is true, so the list is unlocked for
            // loading and locked again after the reader is drained.
            IsReadOnly = false; 

            // The nested usings dispose the reader first, then the command, then the connection
            // manager.
            using (ZennotiaConnectionManager com = ZennotiaConnectionManager.GetMultiTennantManager())
            {
            using (CommandWrapper cmd = com.CreateCommand(CommandType.StoredProcedure, "Inventory.InvoiceGet"))
            {
                using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    while (rdr.Read())
                    {
                            // Each row becomes one InvoiceInfo built directly from the reader's
                            // current row, and an empty result leaves the list empty.
                            Add(new InvoiceInfo(rdr));
                    }
                } //using
            } //using
            } //using

            IsReadOnly = true;
            // Events are re-enabled only after all rows are in, so bound consumers see the
            // finished list rather than one change per row.
            RaiseListChangedEvents = true;

        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            // set a flag that disables the raising of ListChanged events
            RaiseListChangedEvents = false;

            IsReadOnly = false; 

            using (ZennotiaConnectionManager com = ZennotiaConnectionManager.GetMultiTennantManager())
            {
            using (CommandWrapper cmd = com.CreateCommand(CommandType.StoredProcedure, "Inventory.InvoiceGet"))
            {
                // Both parameters are always sent, whatever their values.
                cmd.Parameters.Add(com.CreateParameter("@p_VendorID",criteria.VendorID));
                cmd.Parameters.Add(com.CreateParameter("@p_InvoiceNumber",criteria.InvoiceNumber));

                using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    while (rdr.Read())
                    {
                            Add(new InvoiceInfo(rdr));
                    }
                } //using
            } //using
            } //using

            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }

        private void DataPortal_Fetch(InvoiceCriteria criteria)
        {
            // set a flag that disables the raising of ListChanged events
            RaiseListChangedEvents = false;

            IsReadOnly = false; 

            using (ZennotiaConnectionManager com = ZennotiaConnectionManager.GetMultiTennantManager())
            {
            using (CommandWrapper cmd = com.CreateCommand(CommandType.StoredProcedure, "Inventory.InvoiceGet"))
            {
                cmd.Parameters.Add(com.CreateParameter("@p_VendorID", criteria.VendorID));
                cmd.Parameters.Add(com.CreateParameter("@p_InvoiceNumber", criteria.InvoiceNumber));

                // A null PurchaseOrderID leaves @p_PurchaseOrderID off the command entirely rather
                // than sending a null value. For example, (5, "A1", null, 7) sends vendor, invoice
                // number and @p_CreditCardID only.
                if (criteria.PurchaseOrderID.HasValue)
                {
                    cmd.Parameters.Add(com.CreateParameter("@p_PurchaseOrderID", criteria.PurchaseOrderID.Value));
                }

                // The same omit-when-null rule applies to @p_CreditCardID, independently of the
                // purchase-order ID.
                if (criteria.CreditCardID.HasValue)
                {
                    cmd.Parameters.Add(com.CreateParameter("@p_CreditCardID", criteria.CreditCardID.Value));
                }

                using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    while (rdr.Read())
                    {
                        Add(new InvoiceInfo(rdr));
                    }
                } //using
            } //using
            } //using

            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }

        #endregion

        #region Nested Classes
        /// <summary>
        /// Criteria objects are marked Serializable because the DataPortal may carry them to the
        /// server side before the fetch runs.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _vendorID;
            public int VendorID { get { return _vendorID; } }

            private readonly string _invoiceNumber = String.Empty;
            public string InvoiceNumber { get { return _invoiceNumber; } }

            public Criteria(int vendorID, string invoiceNumber)
            {
                _vendorID = vendorID;
                _invoiceNumber = invoiceNumber;
            }
        }

        [Serializable()]
        private class InvoiceCriteria
        {
            private readonly int _vendorID;
            public int VendorID { get { return _vendorID; } }

            private readonly string _invoiceNumber = String.Empty;
            public string InvoiceNumber { get { return _invoiceNumber; } }

            /// <summary>
            /// These stay null unless the caller supplies a value, which is what lets the fetch
            /// skip the matching parameter.
            /// </summary>
            private readonly int? _purchaseOrderID = null;
            public int? PurchaseOrderID { get { return _purchaseOrderID; } }

            private readonly int? _creditCardID = null;
            public int? CreditCardID { get { return _creditCardID; } }

            public InvoiceCriteria(int vendorID, string invoiceNumber, int? purchaseOrderID, int? creditCardID)
            {
                _vendorID = vendorID;
                _invoiceNumber = invoiceNumber;
                _purchaseOrderID = purchaseOrderID;
                _creditCardID = creditCardID;
            }
        }

        #endregion

    }
}
