/*
 * Loads and saves a CSLA editable list of Sublet items. A caller gets a filled list from
 * GetSubletList, which passes a Criteria object through the data portal to DataPortal_Fetch. That
 * method runs the Maint.SubletGet stored procedure and adds one Sublet for each row read.
 * NewSubletList returns an empty list through DataPortal_Create, which runs locally and adds
 * nothing. Saving goes through DataPortal_Update.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Data;
using System.Data.SqlClient;

namespace FASTER.Business.Maintenance
{
    [Serializable()]
    public class SubletList : BusinessListBase<SubletList, Sublet>
    {
        #region Data access

        #region Create

        /// <summary>
        /// The constructor is private, so lists are built only through the data portal, which the
        /// factory methods call.
        /// </summary>
        private SubletList() { /* require use of factory method */ }

        internal static SubletList NewSubletList()
        {
            return DataPortal.Create<SubletList>();
        }

        [RunLocal()]
        protected override void DataPortal_Create()
        {
        }


        #endregion

        #region Fetch

        internal static SubletList GetSubletList(int vendorID, string invoiceNumbers, string recordType, string paymentMethodIDList)
        {
            var list = DataPortal.Fetch<SubletList>(new Criteria(vendorID, invoiceNumbers, recordType, paymentMethodIDList));
            return list;
        }
        private void DataPortal_Fetch(Criteria criteria)
        {
            // List-changed notifications stay off while rows are added, so bound consumers are not
            // told about each Add; they are turned back on after the reader is done.
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.SubletGet"))
                {
                    // The string comparison is case-sensitive. With "Vendor", VendorID and
                    // PaymentMethodIDList go out as vendor and purchase order IDs. With
                    // "CreditCardType", the same two values go out as credit card type and credit
                    // card IDs. Any other value sends only the invoice numbers.
                    if (criteria.RecordType == "Vendor")
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_VendorID", criteria.VendorID));
                        cmd.Parameters.Add(mgr.CreateParameter("@p_PurchaseOrderIDs", criteria.PaymentMethodIDList));
                    }
                    else if (criteria.RecordType == "CreditCardType")
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_CreditCardTypeID", criteria.VendorID));
                        cmd.Parameters.Add(mgr.CreateParameter("@p_CreditCardIDs", criteria.PaymentMethodIDList));
                    }

                    // Invoice numbers are sent whatever the record type is.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_InvoiceNumbers", criteria.InvoiceNumbers));
                    

                    using (var data = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (data.Read())
                        {
                            // Each row becomes a Sublet built straight from the reader.
                            this.Add(new Sublet(data, true));
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
        }

        #endregion

        #region Criteria

        /// <summary>
        /// Serializable so the fetch arguments can cross the data portal. The field defaults are
        /// replaced by whatever the constructor receives, null included.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            // typically this is marked as readonly, but
            // it is not required. However, if you make it
            // read/write you should validate the value as
            // part of the 'set' operation to ensure that 
            // it is valid
            private readonly int _vendorID;
            public int VendorID
            {
                get { return _vendorID; }
            }

            private readonly string _invoiceNumbers = string.Empty;
            public string InvoiceNumbers
            {
                get { return _invoiceNumbers; }
            }

            private readonly string _recordType = string.Empty;
            public string RecordType
            {
                get { return _recordType; }
            }

            private readonly string _paymentMethodIDList = string.Empty;
            public string PaymentMethodIDList
            {
                get { return _paymentMethodIDList; }
            }


            public Criteria(int vendorID, string invoiceNumbers, string recordType, string paymentMethodIDList)
            {
                this._vendorID = vendorID;
                this._invoiceNumbers = invoiceNumbers;
                this._recordType = recordType;
                this._paymentMethodIDList = paymentMethodIDList;
            }
        }

        #endregion

        #endregion
        #region DataPortal

        /// <summary>
        /// Saving is handed to the base list's Child_Update, which processes the list's children.
        /// </summary>
        protected override void DataPortal_Update()
        {
            Child_Update();
        }

        #endregion
    }
}
