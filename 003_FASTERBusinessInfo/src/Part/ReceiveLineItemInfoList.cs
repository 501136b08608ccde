/*
 * Loads read-only lists of received line items through the CSLA data portal. Each public factory
 * passes one criteria value to DataPortal.Fetch, which calls the private DataPortal_Fetch overload
 * whose parameter type matches it: a bare int for an order line item, InvoiceCriteria for an
 * invoice, Criteria for the vendor and invoice search, and DateTime for a receive date. Every
 * overload runs a stored procedure and wraps its reader in a NullableDataReader. It then builds
 * one ReceiveLineItemInfo per row and adds it. While it adds rows, the list is unlocked and change
 * notifications are off; both are set back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using Csla;
using System.Security;
using System.Data.SqlClient;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Part
{
    #region Lists

    [Serializable()]
    public class ReceiveLineItemInfoList : ReadOnlyListBase<ReceiveLineItemInfoList, ReceiveLineItemInfo>
    {
        #region Business Methods

        #region Parent load methods
        #endregion Parent Load Methods

        #region Factory Methods

        /// <summary>
        /// Callers cannot construct the list directly, so every instance comes back from the data
        /// portal already filled and locked.
        /// </summary>
        private ReceiveLineItemInfoList() { /* require use of factory methods */ }

        public static bool CanGetObject()
        {
            return true;
        }

        public static ReceiveLineItemInfoList GetInfoList(int orderLineItemID)
        {
            // When the check fails, the SecurityException message is built from the
            // ObjectViewNotAllowed resource with the "Receive LineItems List" label.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Receive LineItems List"));

            // A plain int argument makes the data portal choose DataPortal_Fetch(int), which
            // treats the value as an order line item ID.
            return DataPortal.Fetch<ReceiveLineItemInfoList>(orderLineItemID);
        }

        public static ReceiveLineItemInfoList GetInfoListByInvoiceID(int invoiceID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Receive LineItems List"));

            // The invoice ID is wrapped in InvoiceCriteria because a bare int would be sent to the
            // order line item overload instead; the wrapper type is what selects
            // DataPortal_Fetch(InvoiceCriteria).
            return DataPortal.Fetch<ReceiveLineItemInfoList>(new InvoiceCriteria(invoiceID));
        }

        public static ReceiveLineItemInfoList GetInfoList(int vendorID, string invoiceNumber, int? purchaseOrderID, int? creditCardID, int? orderReceiveStatusID, int packingSlipID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Receive LineItems List"));
            // Arguments go into Criteria in the same order as this method's parameters. Null
            // optional values are kept as null, so DataPortal_Fetch(Criteria) can leave them off
            // the command.
            return DataPortal.Fetch<ReceiveLineItemInfoList>(new Criteria(vendorID, invoiceNumber, purchaseOrderID, creditCardID, orderReceiveStatusID, packingSlipID));
        }

        public static ReceiveLineItemInfoList GetInfoList(DateTime receiveDate)
        {
            // A DateTime argument selects DataPortal_Fetch(DateTime), which reads from the webapi
            // procedure rather than the Inventory one.
            return DataPortal.Fetch<ReceiveLineItemInfoList>(receiveDate);
        }
        #endregion  // Factory Methods

        #endregion  // Business Methods

        #region Data Access

        /// <summary>
        /// Fetches ReceiveLineItemInfoList with orderLineItemID.
        /// </summary>
        /// <param name="criteria">The criteria for the fetch.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Notifications are switched off so that filling the list raises no ListChanged event
            // per row. IsReadOnly is cleared because the read-only base rejects Add while it is
            // set.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var command = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.ReceiveLineItemGet"))
            {
                // Only the order line item ID is sent, so the procedure filters on that value
                // alone.
                command.Parameters.Add(manager.CreateParameter("@p_OrderLineItemID", criteria));

                using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                {
                    while (dr.Read())
                    {
                        var item = new ReceiveLineItemInfo(dr);
                        // Add succeeds here only because IsReadOnly was cleared above; each row
                        // from the reader becomes one item in result order.
                        Add(item);
                    }
                }
            }

            // The list is locked again before notifications resume, so subscribers never see an
            // editable list; an empty result set leaves a locked, empty list.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Fetches ReceiveLineItemInfoList with any combination of any combination of the following parameters:<br/>
        /// vendorID, invoiceNumber, purchaseOrderID, creditCardID, orderReceiveStatusID, or packingSlip.
        /// </summary>
        /// <param name="criteria">The criteria for the fetch.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            // The same unlock and relock pattern as the order line item fetch applies here.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var command = manager.CreateCommand(System.Data.CommandType.StoredProcedure,"Inventory.ReceiveLineItemGet"))
            {
                // Packing slip and vendor IDs are non-nullable, so they are always sent, even when
                // zero.
                command.Parameters.Add(manager.CreateParameter("@p_PackingSlipID", criteria.PackingSlipID));
                command.Parameters.Add(manager.CreateParameter("@p_VendorID", criteria.VendorID));

                // Each optional filter is added only when it has a value; a missing one is left
                // off the command rather than passed as null. For example, a search with only a
                // vendor and a purchase order sends just the packing slip, vendor and purchase
                // order parameters.
                if (criteria.OrderReceiveStatusID.HasValue)
                {
                    command.Parameters.Add(manager.CreateParameter("@p_OrderReceiveStatusID", criteria.OrderReceiveStatusID));
                }
                // Only a null invoice number is skipped; an empty string is still sent as a
                // parameter.
                if (criteria.InvoiceNumber != null)
                {
                    command.Parameters.Add(manager.CreateParameter("@p_InvoiceNumber", criteria.InvoiceNumber));
                }
                if (criteria.PurchaseOrderID.HasValue)
                {
                    command.Parameters.Add(manager.CreateParameter("@p_PurchaseOrderID", criteria.PurchaseOrderID.Value));
                }
                if (criteria.CreditCardID.HasValue)
                {
                    command.Parameters.Add(manager.CreateParameter("@p_CreditCardID", criteria.CreditCardID.Value));
                }

                using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                {
                    // Rows are read the same way as in the other overloads, one
                    // ReceiveLineItemInfo per row.
                    while (dr.Read())
                    {
                        var item = new ReceiveLineItemInfo(dr);
                        Add(item);
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Fetches ReceiveLineItemInfoList InvoiceCriteria object.
        /// </summary>
        /// <param name="criteria">An instance of the InvoiceCriteria object.</param>
        private void DataPortal_Fetch(InvoiceCriteria criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var command = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.ReceiveLineItemGet"))
            {
                // The invoice ID is the only parameter, passed to the same
                // Inventory.ReceiveLineItemGet procedure used by the other Inventory lookups.
                command.Parameters.Add(manager.CreateParameter("@p_InvoiceID", criteria.InvoiceID));

                using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                {
                    while (dr.Read())
                    {
                        var item = new ReceiveLineItemInfo(dr);
                        Add(item);
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Fetches a ReceiveLineItemInfoList by a specified receiveDate.
        /// </summary>
        /// <param name="receiveDate">Date of receive transaction to be fetched to list.</param>
        private void DataPortal_Fetch(DateTime receiveDate)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var command = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "webapi.ReceiveLineItemGet"))
            {
                // The date is converted with ToUtc before it is passed, so the value sent is the
                // converted one and not the caller's DateTime as given.
                command.Parameters.Add(manager.CreateParameter("@p_ReceiveDate", receiveDate.ToUtc()));

                using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                {
                    while (dr.Read())
                    {
                        // Rows from the webapi procedure are built with isWebApi set to true,
                        // which selects the item constructor's handling for this result shape.
                        var item = new ReceiveLineItemInfo(dr, isWebApi: true);
                        Add(item);
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion //Data Access

        #region  helper classes

        /// <summary>
        /// Object containing any combination of criteria.<br/>
        /// Possible criteria can be:<br/>
        /// Vendor, InvoiceNumber, PurchaseOrderID, CreditCardID OrderReceiveStatusID, or PackingSlipID
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            /// <summary>
            /// The fields are readonly and set only in the constructor, so a Criteria instance
            /// cannot change after the factory builds it.
            /// </summary>
            readonly int _vendorID;
            readonly int? _purchaseOrderID;
            readonly int? _creditCardID;
            readonly string _invoiceNumber;
            readonly int? _orderReceiveStatusID;
            /// <summary>
            /// Packing slip and vendor are plain ints and therefore always carry a value, unlike
            /// the nullable filters.
            /// </summary>
            readonly int _packingSlipID;


            public int PackingSlipID
            {
                get { return _packingSlipID; }

            }

            public int VendorID
            {
                get { return _vendorID; }
            }

            public string InvoiceNumber
            {
                get { return _invoiceNumber; }
            }

            public int? PurchaseOrderID
            {
                get { return _purchaseOrderID; }
            }
            public int? CreditCardID
            {
                get { return _creditCardID; }
            }

            public int? OrderReceiveStatusID
            {
                get { return _orderReceiveStatusID; }
            }


            /// <summary>
            /// Initializes a new instance of the <see cref="Criteria"/> class.
            /// </summary>
            public Criteria(int vendorID, string invoiceNumber, int? purchaseOrderID, int? creditCardID, int? orderReceiveStatusID, int packingSlipID)
            {
                _vendorID = vendorID;
                _invoiceNumber = invoiceNumber;
                _purchaseOrderID = purchaseOrderID;
                _creditCardID = creditCardID;
                _orderReceiveStatusID = orderReceiveStatusID;
                _packingSlipID = packingSlipID;
            }
        }

        /// <summary>
        /// The Serializable attribute lets the criteria object be passed through the data portal.
        /// Its distinct type routes the fetch to the invoice overload instead of the int overload.
        /// </summary>
        [Serializable()]
        private class InvoiceCriteria
        {
            readonly int _invoiceID;
            public int InvoiceID
            {
                get { return _invoiceID; }
            }

            public InvoiceCriteria(int invoiceID)
            {
                _invoiceID = invoiceID;
            }
        }
        #endregion // Helper classes
    }
    #endregion // Lists
}
