namespace FASTER.Business.Part
{
    using System;
    using System.Data;

    using Csla;

    using FASTER.Application.Common;

    /// <summary>
    /// Represents list of <see cref="Invoice"/>.
    /// </summary>
    [Serializable]
    public class InvoiceList : BusinessListBase<InvoiceList, Invoice>
    {
        /// <summary>
        /// The <see cref="InvoiceList"/> constructor.
        /// </summary>
        private InvoiceList()
        {
        }

        /// <summary>
        /// Create new <see cref="InvoiceList"/>.
        /// </summary>
        /// <returns>Returns <see cref="InvoiceList"/> instance.</returns>
        internal static InvoiceList NewInvoiceList()
        {
            // The list starts empty; DataPortal_Create does no database work and is marked
            // RunLocal, so creation stays on the client.
            return DataPortal.Create<InvoiceList>();
        }

        /// <summary>
        /// Gets list of <see cref="Invoice"/> by specified criteria.
        /// </summary>
        /// <param name="vendorID">The vendor ID as criteria.</param>
        /// <param name="invoiceNumbers">The invoice numbers as criteria.</param>
        /// <param name="recordType">The record type as criteria.</param>
        /// <param name="paymentMethodIDList">The list of payment method ID, can be vendor or credit card type ID, as criteria.</param>
        /// <returns>Returns <see cref="InvoiceList"/> instance.</returns>
        internal static InvoiceList GetInvoiceList(int vendorID, string invoiceNumbers, string recordType, string paymentMethodIDList)
        {
            // All four criteria travel to the data portal in one serializable Criteria object,
            // because the portal passes a single criteria argument to DataPortal_Fetch.
            return DataPortal.Fetch<InvoiceList>(new Criteria(vendorID, invoiceNumbers, recordType, paymentMethodIDList));
        }

        /// <summary>
        /// Create new <see cref="InvoiceList"/> instance.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
        }

        /// <summary>
        /// Update <see cref="Invoice"/> as child to database.
        /// </summary>
        protected override void DataPortal_Update()
        {
            // Saving the list saves each child Invoice through the child data portal; the list
            // itself writes no row.
            Child_Update();
        }

        /// <summary>
        /// Load <see cref="Invoice"/> instance by criteria.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            // List change events are suppressed while rows load, so bound controls are not
            // notified once per added invoice; they are turned back on at the end.
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager innerCon = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper innerCmd = innerCon.CreateCommand(CommandType.StoredProcedure, "Inventory.InvoiceGet"))
                {
                    // The vendor or card ID and the ID list are bound to different parameter names
                    // depending on the record type. RecordType is compared case-sensitively, so
                    // any value other than "Vendor" or "CreditCardType" adds neither pair and
                    // filters only by invoice numbers.
                    if (criteria.RecordType == "Vendor")
                    {
                        innerCmd.Parameters.Add(innerCon.CreateParameter("@p_VendorID", criteria.VendorID));
                        innerCmd.Parameters.Add(innerCon.CreateParameter("@p_PurchaseOrderIDs", criteria.PaymentMethodIDList));
                    }
                    else if (criteria.RecordType == "CreditCardType")
                    {
                        // For credit-card records the VendorID criterion carries the credit card
                        // type ID.
                        innerCmd.Parameters.Add(innerCon.CreateParameter("@p_CreditCardTypeID", criteria.VendorID));
                        innerCmd.Parameters.Add(innerCon.CreateParameter("@p_CreditCardIDs", criteria.PaymentMethodIDList));
                    }
                    innerCmd.Parameters.Add(innerCon.CreateParameter("@p_InvoiceNumbers", criteria.InvoiceNumbers));

                    using (NullableDataReader rdr = new NullableDataReader(innerCmd.ExecuteReader()))
                    {
                        while (rdr.Read())
                        {
                            // The second argument is passed to every Invoice built from a reader
                            // row.
                            Add(new Invoice(rdr, true));
                        }
                    }
                }
            }
            // If the query throws, this line is skipped and change events stay off for this list
            // instance.
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// The hidden <see cref="InvoiceList"/> criteria.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _vendorID;
            /// <summary>
            /// These empty defaults are overwritten by the constructor, so a null argument still
            /// leaves the field null.
            /// </summary>
            private readonly string _invoiceNumbers = string.Empty;
            private readonly string _recordType = string.Empty;
            private readonly string _paymentMethodIDList = string.Empty;

            /// <summary>
            /// Gets the vendor ID as criteria.
            /// </summary>
            public int VendorID
            {
                get
                {
                    return _vendorID;
                }
            }

            /// <summary>
            /// Gets the invoice numbers as criteria.
            /// </summary>
            public string InvoiceNumbers
            {
                get
                {
                    return _invoiceNumbers;
                }
            }

            /// <summary>
            /// Gets the payment type as criteria.
            /// </summary>
            public string RecordType
            {
                get
                {
                    return _recordType;
                }
            }

            /// <summary>
            /// Gets the list of payment method ID as criteria.
            /// </summary>
            public string PaymentMethodIDList
            {
                get
                {
                    return _paymentMethodIDList;
                }
            }

            /// <summary>
            /// The <see cref="InvoiceList"/> criteria constructor.
            /// </summary>
            /// <param name="vendorID">The vendor ID for list as criteria.</param>
            /// <param name="invoiceNumbers">The invoice numbers for list as criteria.</param>
            /// <param name="recordType">The record type for list as criteria.</param>
            /// <param name="paymentMethodIDList">The list of payment method ID, can be vendor or credit card type ID, as criteria.</param>
            public Criteria(int vendorID, string invoiceNumbers, string recordType, string paymentMethodIDList)
            {
                _vendorID = vendorID;
                _invoiceNumbers = invoiceNumbers;
                _recordType = recordType;
                _paymentMethodIDList = paymentMethodIDList;
            }
        }
    }
}
